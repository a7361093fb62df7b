using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument.Shared.Data;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Bebop;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;


namespace Agilent.SA.MAC
{
	/// <summary>
	/// Derives from BebopHandlerBase, which supplies m_Variables, BebopInterface, m_Enabled,
	/// m_aborted, AllocSegment and OnCompleted used throughout this class; the measurement and
	/// mediator last set on BebopInterface decide what each go() call computes, so the order in
	/// which the methods below switch them matters.
	/// </summary>
	public class WlanModAccuracyBebopHandler : BebopHandlerBase
	{
		#region NameConstants

		/// <summary>
		/// Keys are matched by exact text in m_Variables and in the engine's parameter and output
		/// tables, so the string value, not the constant name, is what counts; BurstState, for
		/// example, is the text "searchState" and is read back from the burst-detect output table
		/// under that text.
		/// </summary>
		public class NameStrings
		{
			/// <summary>
			/// Key of the variable holding a ModeName value; ApplyEvmInputs, InitBebopMediator and
			/// ExecuteTaskDemodulate each branch on it, and any value those branches do not list
			/// falls through to the DSSS handling.
			/// </summary>
			public const string ModeName = "WlanBebopModeName";
			/// <summary>
			/// Read only in the OFDM11N_AC case of InitBebopMediator, where true adds the "MFG"
			/// argument to setMediator; other modes ignore it.
			/// </summary>
			public const string EnableBebopMFG = "WlanBebopEnableMFG";
			public const string BebopModAccuracyHandlerClassName = "WlanBebopModHandler";
			
			// input vars common to bebop in OFDM and 11N
			public const string InputData = "InputData";
			/// <summary>
			/// Count of complex samples; each input setter sends twice this many floats, and
			/// IFSpanAnalysis overwrites it with half the length of the resampled vector it gets
			/// back.
			/// </summary>
			public const string AcquisitionPoints = "AcquisitionPoints";
			public const string Parameters = "Parameters";
			public const string Traces = "Traces";
			/// <summary>
			/// Key of the burst-location vector in both burst-detect output tables and of the same
			/// vector handed back to the engine as EVM input in SetInputData.
			/// </summary>
			public const string BurstLocation = "burstLoc";
			public const string SkipBurstSearch = "SkipBurstSearch";
			/// <summary>
			/// ExecuteTask only filters, clears burst lists and burst-searches when this is true;
			/// with false the previous burst locations and m_ExternalBurstFound are reused as they
			/// are.
			/// </summary>
			public const string NewAcquistion = "NewAcquistion";
			/// <summary>
			/// DetAllBursts and DetBurstNum are unboxed as bool and int by ApplyMultiBurstInputs
			/// and copied into the burst-detect parameter table under these same keys.
			/// </summary>
			public const string DetAllBursts = "detAllBursts";
			public const string DetBurstNum = "detBurstNum";
			/// <summary>
			/// Passed to the engine as "burstIndx" by both SetInputData and SetIFSpanInputData.
			/// </summary>
			public const string BurstIndex = "BurstIndex";
			/// <summary>
			/// When true, ExecuteTask runs the handler-driven burst search, and every
			/// ApplyEvmInputs branch forces the engine's own burst-search flag to false for the EVM
			/// pass.
			/// </summary>
			public const string ExternalBurstDetect = "ExternalBurstDetect";
			public const string DoBurstSearch = "doBurstSearch";
			/// <summary>
			/// When true, ExecuteTask runs the multicarrier filter first, and both
			/// SetMultiBurstInputData and SetInputData feed the filter output (McFiltOutV) to the
			/// engine instead of InputData.
			/// </summary>
			public const string UseMcFilt = "useMcFilt";
			/// <summary>
			/// PassBandBw and TransBandBw are unboxed as double by ApplyMcFilterInputs; the
			/// filter's input sampling frequency does not come from InSmpFreq but from the legacy
			/// OFDM sampling-frequency variable.
			/// </summary>
			public const string PassBandBw = "passBandBw";
			public const string TransBandBw = "transBandBw";
			public const string InSmpFreq = "inSmpFreq";
			/// <summary>
			/// Names both the variable that holds m_mcFilterOutV and the output-table key whose
			/// wrapper points at the same buffer, so filter output reaches later steps without a
			/// copy.
			/// </summary>
			public const string McFiltOutV = "mcFiltOutV";
			/// <summary>
			/// Like ExternalBurstDetect, a true value makes ExecuteTask run the burst search and
			/// makes ExecuteTaskDemodulate switch the measurement back to EVM.
			/// </summary>
			public const string IgnoreInvalidBurst = "ignoreInvalidBurst";

			// input vars needed for 11n (Two80)
			public const string BurstNumber = "BurstNumber";
			/// <summary>
			/// BurstNumber and BurstNumberSegm2 are set to 1 at the start of each new acquisition
			/// and then to half the length of the matching burst-location vector after a burst
			/// search.
			/// </summary>
			public const string BurstNumberSegm2 = "BurstNumberSegm2";
			/// <summary>
			/// Read back from the burst-detect output; a value of 1 together with an empty location
			/// vector is what ExecuteTaskBurstSearch treats as no burst found.
			/// </summary>
			public const string BurstState = "searchState";
			public const string BurstStateSegm2 = "BurstStateSegm2";
			/// <summary>
			/// Selects which of the two burst buffer sets (m_burstLocationV or
			/// m_burstLocationTwo80V) and which burst-state variable every step of a run uses.
			/// </summary>
			public const string InputDataSegm2 = "InputDataSegm2";
			/// <summary>
			/// Engine input name for the IQ vector in every input setter, and also the output key
			/// IFSpanAnalysis reads the resampled IQ vector from.
			/// </summary>
			public const string VariableSampledV = "variableSampledV";
			/// <summary>
			/// When true, ExecuteTaskDemodulate calls BebopDebug.StoreBebopParams with the log
			/// folder just before go().
			/// </summary>
			public const string BebopDiagLogParameters = "BebopDiagLogParameters";
			/// <summary>
			/// BebopDiagLogOn and BebopDiagLogOverwrite are sent as "bebopLogOn" and
			/// "bebopLogOverwrite" on every ApplyEvmInputs call, outside the change tracking.
			/// </summary>
			public const string BebopDiagLogOn = "BebopLogOn";
			public const string BebopDiagLogOverwrite = "BebopLogOverwrite";
			/// <summary>
			/// Backs the IFSpanSamplingFreq property, which unboxes it as double, so only double
			/// values may be stored here.
			/// </summary>
			public const string IFSpanSamplingFrequency = "IFSpanSamplingFrequency";
			/// <summary>
			/// The key text differs in letter case from the constant name; the variable receives
			/// the resampled IQ data in IFSpanAnalysis.
			/// </summary>
			public const string IFSpanOutputData = "IFSpanOUtputData";
			/// <summary>
			/// Turns on the burst-averaging step in SetInputData, which rewrites the input samples
			/// in place before they reach the engine.
			/// </summary>
			public const string EvmNoiseCorrection = "EvmNoiseCorrection";
		}

		// OFDM handler
		public class OfdmNameStrings
		{ 
			/// <summary>
			/// In the 11n/ac, 11ah and 11ax branches of ApplyEvmInputs, a true value sends 2 for
			/// the result-length selector, ahead of the FofdmResultLengthAuto flag.
			/// </summary>
			public const string NFromStg = "N_FromSTG";
			public const string FofdmBurstMode = "fofdmBurstMode";
			public const string FofdmDataModFmt = "fofdmDataModFmt";
			public const string FofdmDataModSel = "fofdmDataModSel";
			public const string FofdmDoBurstSearch = "fofdmDoBurstSearch";
			public const string FofdmEqTraining = "fofdmEqTraining";
			public const string FofdmEqMode = "fofdmEqMode";
			public const string FofdmGuardInterval = "fofdmGuardInt";
			public const string FofdmMeasInterval = "fofdmMeasInt";
			public const string FofdmMeasOffset = "fofdmMeasOffset";
			public const string FofdmMirrorFreq = "fofdmMirrorFreq";
			public const string FofdmResLenIn = "fofdmResLen";
			public const string FofdmMaximumResultLength = "fofdmResLenMax";
			/// <summary>
			/// The handler variable under this key is a bool, but ApplyEvmInputs sends the engine
			/// an int under the same key: 2 when NFromStg is set, 0 when auto, else 1.
			/// </summary>
			public const string FofdmResultLengthAuto = "fofdmResLenSel";
			public const string FofdmSmpFreq = "fofdmSmpFreq";

			/// <summary>
			/// Not stored in m_Variables; ApplyEvmInputs computes it as AcquisitionPoints divided
			/// by FofdmSmpFreq, a duration in seconds.
			/// </summary>
			public const string FofdmSearchLen = "fofdmSrchLen";
			public const string FofdmSubcarrierNum = "fofdmSubcarNum";
			public const string FofdmSubcarrierSel = "fofdmSubcarSel";
			public const string FofdmSubcarrierSpacing = "fofdmSubcarSpacing";
			public const string FofdmSymTimeAdj = "fofdmSymTimeAdj";
			public const string FofdmSymTimeAdjSel = "fofdmSymTimeAdjSel";
			public const string FofdmTrkAmp = "fofdmTrkAmp";
			public const string FofdmTrkPhase = "fofdmTrkPhase";
			public const string FofdmTrkTiming = "fofdmTrkTiming";
			public const string FofdmUndoEq = "fofdmUndoEq";

			public const string FofdmUseEqSmoothing = "fofdmUseEqSmoothing";
			public const string FofdmEqSmoothingLen = "fofdmEqSmoothingLen";
			public const string FofdmEqUseLLtf = "fofdmEqUseLLtf";
			public const string FofdmSymClkErrComp = "fofdmSymClkErrComp";

			#region NewConstantGeneratorSessionScriptGeneratedConstants
			/// <summary>
			/// Engine output names read from m_outputData or m_outputDataScaler; several handler
			/// variables reuse these texts directly as their own keys, so a rename here changes
			/// both sides.
			/// </summary>
			public const string FofdmDataRmsEvm = "fofdmDataEVM";
			public const string FofdmActuralModeFormat = "fofdmDataModFmtOut";
			public const string FofdmRmsEvm = "fofdmEVM";
			public const string FofdmPeakEvm = "fofdmEVMPk";
			public const string FofdmPeakEvmIndex = "fofdmEVMPkIdx";
			public const string FofdmEvmErrorV = "fofdmErrVectV";
			public const string FofdmRmsFreqErrInHz = "fofdmFreqErr";
			public const string FofdmGuardIntOut = "fofdmGuardIntOut";
			public const string FofdmIqGainImb = "fofdmIQGainImb";
			public const string FofdmIqOffset = "fofdmIQOffset";
			public const string FofdmIqQuadErr = "fofdmIQQuadErr";
			public const string FofdmIqTimingSkew = "fofdmIQTimingSkew";
			public const string FofdmActutalResultLen = "fofdmMeasIntOut";
			/// <summary>
			/// The measured-data, error-vector and equalizer entries are stored as one-element
			/// ManagedVector arrays in m_outputData, unlike the plain ManagedVector entries.
			/// </summary>
			public const string FofdmEvmMeasuredDataV = "fofdmMeasV";
			public const string FofdmNormFactor = "fofdmNormFactor";
			public const string FofdmPilotRmsEvm = "fofdmPilotEVM";
			public const string FofdmPreFreqErrV = "fofdmPmblFreqErrV";
			public const string FofdmEvmRerferenceDataV = "fofdmRefV";
			public const string FofdmStatePosV = "fofdmStatePosV";
			public const string FofdmEvmDemodBitsV = "fofdmSymBV";
			public const string FofdmSymbolClockError = "fofdmSymClkErr";
			public const string FofdmEqFreqErrV = "fofdmEqChanFreqV";
			public const string FofdmIqGainImbV = "fofdmIQGainImbSc";
			public const string FofdmIqQuarErrorV = "fofdmIQQuadErrSc";
			public const string FofdmIqTimeSkewV = "fofdmIQTimingSkewSc";
			/// <summary>
			/// SIGBitsVector and MACHEADERVector are handler-variable and output-table keys at
			/// once, both pointing at the same preallocated buffers.
			/// </summary>
			public const string SIGBitsVector = "SIGBitsVector";
			public const string MACHEADERVector = "MACHEADERVector";
			public const string Ofdm11acIQEstForSubcar = "ofdm11acIQEstForSubcar";
			/// <summary>
			/// The FFT length variable starts at MAX_SUBCARRIER_LENGTH_OFDM (64) and is sent to the
			/// engine for both 11n/ac and 11ax.
			/// </summary>
			public const string Ofdm11acFftLength = "ofdm11acFFTLen";
			public const string Ofdm11acGuardIntervalSel = "ofdm11acGuardIntervalSel";
			public const string Ofdm11acCompensation = "ofdm11acIQCompen";
			public const string OfdmIqGainImbalanceCompensation = "fofdmIQGainImbComp";
			public const string OfdmIqQuadratureErrorCompensation = "fofdmIQQuadErrComp";
			public const string OfdmIqTimingSkewCompensation = "fofdmIQTimeSkewComp";
			public const string Ofdm11acInChains = "ofdm11acInChans";
			public const string Ofdm11acStreams = "ofdm11acStreams";
			public const string Ofdm11acStreamsSel = "ofdm11acStreamsSel";
			public const string Ofdm11acMIMOUsageType = "ofdm11acMIMOUsageType";
			public const string Ofdm11acTxChans = "ofdm11acTxChans";
			public const string Ofdm11acUserSel = "ofdm11acUserSel";
			public const string Ofdm11acTrkMode = "ofdm11acTrkMIMOType";
			public const string Ofdm11acFreqSync = "ofdm11acFreqEstOpt";
			/// <summary>
			/// The MCS output is copied as a boxed value without conversion into the variable of
			/// the same name by GetBebopResultsFor11N_AC.
			/// </summary>
			public const string Ofdm11acMcsIndex = "ofdm11acMCS";
			public const string Ofdm11acSubCarStdData = "ofdm11acSubcarStdData";
			public const string Ofdm11acBurstInfoV = "ofdm11acBurstInfo";
			public const string Ofdm11acUserInfoV = "ofdm11acUserInfo";
			public const string Ofdm11acHtSigBitV = "ofdm11acHTSIGBV";
			public const string Ofdm11acVhtSigABitV = "ofdm11acVHTSIGABV";
			public const string Ofdm11acVhtSigBBitV = "ofdm11acVHTSIGBBV";
			public const string Ofdm11acHtSigStat = "ofdm11acHTSIGstat";
			public const string Ofdm11acVhtSigAStat = "ofdm11acVHTSIGAStat";
			public const string Ofdm11acVhtSigBStat = "ofdm11acVHTSIGBStat";
			public const string Ofdm11acLSigBitV = "ofdm11acLSIGBV";
			public const string Ofdm11acLSigStat = "ofdm11acLSIGstat";
			public const string Ofdm11acStd = "ofdm11acStd";
			public const string Ofdm11acStreamsOut = "ofdm11acStreamsOut";
			public const string Ofdm11acSubcarTypeV = "ofdm11acSubcarType";
			public const string Ofdm11acSyncCorrV = "ofdm11acSyncCorrV";
			/// <summary>
			/// Average and peak power come back as vectors; the readers take element 0 when present
			/// and otherwise leave -999f in ofdmAveragePower and ofdmPeakPower.
			/// </summary>
			public const string Ofdm11acAveragedBurstPower = "ofdm11acAvgPower";
			public const string Ofdm11acPeakBurstPower = "ofdm11acPeakPower";
			public const string Ofdm11acTXBFCalAngleV = "ofdm11acTXBFCalAngleV";
			public const string Ofdm11acTXBFGain = "ofdm11acTXBFGain";
			public const string Ofdm11acTXBFCalMagV = "ofdm11acTXBFCalMagV";
			/// <summary>
			/// The in-band emission outputs are read only when the reported standard mode is
			/// StdModeHE_TRIG_BASED.
			/// </summary>
			public const string Ofdm11axMaxInBandEmission = "ofdm11axMaxInBandEmission";
			public const string Ofdm11axAvgInBandEmission = "ofdm11axAvgInBandEmission";
			public const string Ofdm11axMaxInBandEmissionIdx = "ofdm11axMaxInBandEmissionIdx";
			public const string Ofdm11acStdMode = "ofdm11acStdMode";
			public const string Ofdm11axSubCarTypeV = "ofdm11axSubCarTypeV";
			/// <summary>
			/// The 11ax packet-extension duration is copied only for the four HE standard modes.
			/// </summary>
			public const string Ofdm11axPEDuration = "ofdm11axTPE";
			public const string Ofdm11ahStreams = "ofdm11ahStreams";
			public const string Ofdm11ahFFTLen = "ofdm11ahFFTLen";
			public const string Ofdm11ahAntennaElementSpacing = "ofdm11ahAntennaElementSpacing";
			public const string Ofdm11ahUserSel = "ofdm11ahUserSel";
			public const string Ofdm11ahIQEstForSubcar = "ofdm11ahIQEstForSubcar";
			public const string Ofdm11ahMatrix3D = "ofdm11ahMatrix3D";
			public const string Ofdm11ahTxChans = "ofdm11ahTxChans";
			public const string Ofdm11ahForVSADemod = "ofdm11ahForVSADemod";
			public const string Ofdm11ahIQCompen = "ofdm11ahIQCompen";
			public const string Ofdm11ahStreamsSel = "ofdm11ahStreamsSel";
			public const string Ofdm11ahGuardIntervalSel = "ofdm11ahGuardIntervalSel";
			public const string Ofdm11ahMatrixType = "ofdm11ahMatrixType";
			public const string Ofdm11ahTrkMIMOType = "ofdm11ahTrkMIMOType";
			public const string Ofdm11ahMIMOUsageType = "ofdm11ahMIMOUsageType";
			public const string Ofdm11ahInChans = "ofdm11ahInChans";
			public const string Ofdm11ahTravelPilot = "ofdm11ahTravelPilot";
			public const string Ofdm11ahTravelPilotLocV = "ofdm11ahTravelPilotLocV";
			public const string Ofdm11ahMcsIndex = "ofdm11ahMCS";
			public const string Ofdm11ahSubCarStdData = "ofdm11ahSubcarStdData";
			public const string Ofdm11ahBurstInfoV = "ofdm11ahBurstInfo";
			public const string Ofdm11ahSigBitV = "ofdm11ahSIGBV";
			public const string Ofdm11ahSigABitV = "ofdm11ahSIGABV";
			public const string Ofdm11ahSigBBitV = "ofdm11ahSIGBBV";
			public const string Ofdm11ahSigStat = "ofdm11ahSIGStat";
			public const string Ofdm11ahSigAStat = "ofdm11ahSIGAStat";
			public const string Ofdm11ahSigBStat = "ofdm11ahSIGBStat";
			public const string Ofdm11ahStd = "ofdm11ahStdMode";
			public const string Ofdm11ahStreamsOut = "ofdm11ahStreamsOut";
			public const string Ofdm11ahSubcarTypeV = "ofdm11ahSubcarType";
			public const string Ofdm11ahSyncCorrV = "ofdm11ahSyncCorrV";
			public const string Ofdm11ahAveragedBurstPower = "ofdm11ahAvgPower";
			public const string Ofdm11ahPeakBurstPower = "ofdm11ahPeakPower";
			public const string Ofdm11ahTXBFCalAngleV = "ofdm11ahTXBFCalAngleV";
			public const string Ofdm11ahTXBFGain = "ofdm11ahTXBFGain";
			public const string Ofdm11ahTXBFCalPwrV = "ofdm11ahStrmPwrV";

			/// <summary>
			/// Settings for the legacy OFDM mode; ApplyEvmInputs sends each to the engine under the
			/// same text in its OFDM branch, and ResetBebopTracesAndScalarResults restores most of
			/// them.
			/// </summary>
			public const string DataModAuto = "ofdmDataModAuto";
			public const string DataModFmtIn = "ofdmDataModFmtIn";
			public const string DoBurstSearching = "ofdmDoBurstSearching";
			public const string EqTraining = "ofdmEqTraining";
			public const string GuardIntervalLength = "ofdmGuardIntervalLength";
			public const string MaximumResultLength = "ofdmMaximumResultLength";
			public const string MeasInterval = "ofdmMeasInt";
			public const string MeasOffset = "ofdmMeasOffset";
			public const string MirrorFreq = "ofdmMirrorFreq";
			public const string ResultLengthAuto = "ofdmResultLengthAuto";
			public const string ResLenIn = "ofdmResultLengthIn";
			public const string SmpFreq = "ofdmSamplingFrequency";
			public const string OfdmStd = "ofdmStd";
			public const string SubcarrierIndex = "ofdmSubcarrierIndex";
			public const string SubcarrierSel = "ofdmSubcarrierSelect";
			public const string SubcarrierSpacing = "ofdmSubcarrierSpacing";
			public const string SymTimeAdj = "ofdmSymbolTimeAdjust";
			public const string OfdmSyncType = "ofdmSyncType";
			public const string TrkAmp = "ofdmTrkAmp";
			public const string TrkPhase = "ofdmTrkPhase";
			public const string TrkTiming = "ofdmTrkTiming";
			public const string UndoEq = "ofdmUndoEq";
			public const string OfdmEnableDecode = "ofdmEnableDecode";
			/// <summary>
			/// Result variables shared by several modes: GetBebopResultsForOFDM fills them from
			/// same-named outputs, and GetBebopResultsForFofdmCommon fills them from fofdm outputs.
			/// </summary>
			public const string IqGainImb = "ofdmIQGainImb";
			public const string IqOffset = "ofdmIQOffset";
			public const string IqQuadErr = "ofdmIQQuadErr";
			public const string PeakEvm = "ofdmPeakEVM";
			public const string PeakEvmIndex = "ofdmPeakEVMIndex";
			public const string RmsEvm = "ofdmRMSEVM";
			public const string PilotRmsEvm = "ofdmPilotRMSEvm";
			public const string DataRmsEvm = "ofdmDataRMSEvm";
			public const string RmsFreqErrInHz = "ofdmRMSFrequencyErrorInHz";
			public const string SymbolClockError = "ofdmSymbolClockError";
			public const string DataRate = "ofdmDataRate";
			public const string AverageBurstPower = "ofdmAveragePower";
			public const string PeakBurstPower = "ofdmPeakPower";
			public const string ActutalResultLen = "ofdmAnalysisResultLength";
			public const string ActuralModeFormat = "ofdmModulationFormat";
			public const string OfdmNormFactor = "ofdmNormalizationFactor";
			public const string OfdmSignalSymbolBurstLength = "ofdmSignalSymbolBurstLength";
			public const string OfdmSignalSymbolLength = "ofdmSignalSymbolLength";
			/// <summary>
			/// Time-offset and common-phase-error variables start at -999 and are reset to -999
			/// when resources are released.
			/// </summary>
			public const string FofdmTimeOffset = "fofdmTimeOffset";
			public const string FofdmMimoTimeOffset = "fofdmMimoTimeOffsetV";
			public const string FofdmCPE = "fofdmCPE";
			public const string FofdmCPE_Deg = "fofdmCPEDegree";
			public const string OfdmTimeOffset = "ofdmTimeOffset";
			public const string OfdmEvmMeasuredDataV = "ofdmEVMMeasuredDataVector";
			public const string OfdmEvmRerferenceDataV = "ofdmEVMReferenceDataVector";
			public const string OfdmEvmErrorV = "ofdmEVMErrorVector";
			public const string OfdmEvmDemodBitsV = "ofdmEVMReferenceDataBitVector";
			public const string OfdmPreFreqErrV = "ofdmPreFreqErrV";
			public const string EqualizationFreqResponseV = "ofdmEqualizationFrequencyResponseVector";
			/// <summary>
			/// When true, ExecuteTaskDemodulate reads only m_outputDataScaler, fills the Scaler*
			/// variables and returns before any trace or per-mode reader runs.
			/// </summary>
			public const string ScalerReslutsOnly = "ScalerReslutsOnly";
			/// <summary>
			/// Handler-only keys for the scaler results; GetScalerResultsFor11acTwo80 fills each
			/// from the matching fofdm or ofdm11ac output.
			/// </summary>
			public const string ScalerAcRmsFreqErrInHz = "ScalerAcRmsFreqErrInHz";
			public const string ScalerAcSymbolClockError = "ScalerAcSymbolClockError";
			public const string ScalerAcPeakEvmIndex = "ScalerAcPeakEvmIndex";
			public const string ScalerMcsIndex = "ScalerMcsIndex";
			public const string ScalerAcActutalResultLen = "ScalerAcActutalResultLen";
			public const string ScalerAcSubCarStdData = "ScalerAcSubCarStdData";
			public const string ScalerAcOfdmNormFactor = "ScalerAcOfdmNormFactor";
			public const string ScalerAcActuralModeFormat = "ScalerAcActuralModeFormat";
			public const string ScalerOfdm11acLSigStat = "ScalerOfdm11acLSigStat";
			public const string ScalerOfdm11acStd = "ScalerOfdm11acStd";
			public const string ScalerOfdm11acStreamsOut = "ScalerOfdm11acStreamsOut";
			public const string ScalerAcOfdmGuardIntOut = "ScalerAcOfdmGuardIntOut";
			public const string ScalerAcIqOffset = "ScalerAcIqOffset";
			public const string ScalerAcCPE = "ScalerAcCPE";
			public const string ScalerAcCPE_Deg = "ScalerAcCPE_Deg";
			public const string ScalerAcRmsEvm = "ScalerAcRmsEvm";
			public const string ScalerAcPeakEvm = "ScalerAcPeakEvm";
			public const string ScalerAcIqGainImb = "ScalerAcIqGainImb";
			public const string ScalerAcIqQuadErr = "ScalerAcIqQuadErr";
			public const string ScalerNAveragedBurstPower = "ScalerNAveragedBurstPower";
			public const string ScalerNPeakBurstPower = "ScalerNPeakBurstPower";
			public const string ScalerAcPilotRmsEvm = "ScalerAcPilotRmsEvm";
			public const string ScalerAcDataRmsEvm = "ScalerAcDataRmsEvm";
			public const string ScalerAcIqTimingSkew = "ScalerAcIqTimingSkew";
			/// <summary>
			/// Sent as a double by the 11ax branch of ApplyEvmInputs; its default is 78125d.
			/// </summary>
			public const string Ofdm11axDataSubcarSpacing = "ofdm11axDataSubcarSpacing";
			public const string Ofdm11axHELTFMode = "ofdm11axHELTFMode";
			public const string Ofdm11axHELTFModeSel = "ofdm11axHELTFModeSel";
			public const string Ofdm11axIsR80M = "ofdm11axIsR80M";
			/// <summary>
			/// RU description vectors, stored as float[] (RuActV as bool[]) and copied into
			/// existing ManagedVector or ManagedBitVector slots of the 11ax parameter table.
			/// </summary>
			public const string Ofdm11axRuSizeV = "ofdm11axRuSizeV";
			public const string Ofdm11axRuActV = "ofdm11axRuActV";
			public const string Ofdm11axRuUserV = "ofdm11axRuUserV";
			public const string Ofdm11axRuInChanV = "ofdm11axRuInChanV";
			public const string Ofdm11axRuUserNstsV = "ofdm11axRuUserNstsV";
			public const string Ofdm11axRuUserModFmtV = "ofdm11axRuUserModFmtV";
			public const string Ofdm11axRuUserMcsV = "ofdm11axRuUserMcsV";
			public const string Ofdm11axSigBNums = "ofdm11axSigBNums";
			public const string Ofdm11ax11AXMode = "ofdm11ax11AXMode";
			public const string Ofdm11axRuAllocdAutoDet = "ofdm11axRuAllocdAutoDet";
			/// <summary>
			/// MaxInBandEmission and its two index variables are handler-only keys filled from
			/// ofdm11axMaxInBandEmission and ofdm11axMaxInBandEmissionIdx.
			/// </summary>
			public const string MaxInBandEmissionRuIdx = "MaxInBandEmissionRuIdx";
			public const string MaxInBandEmissionSymbolIdx = "MaxInBandEmissionSymbolIdx";
			public const string MaxInBandEmission = "MaxInBandEmission";
			public const string AvgInBandEmission = "AvgInBandEmission";
			public const string Ofdm11axHESigABitV = "ofdm11axHESIGABV";
			public const string Ofdm11axHESigAStat = "ofdm11axHESIGAStat";
			public const string Ofdm11axHESigBBitV1 = "ofdm11axHESIGBBV1";
			public const string Ofdm11axHESigBBitV2 = "ofdm11axHESIGBBV2";
			public const string Ofdm11axHESigBStat = "ofdm11axHESIGBStat";
			public const string Ofdm11axIbemActRuIdx = "ofdm11axIbemActRuIdx";
			public const string Ofdm11axInBandEmissionV = "ofdm11axInBandEmissionV";
			public const string Ofdm11axUnusedToneEvmV = "ofdm11axUnusedToneEvmV";
			#endregion
		}

		// DSSS Handler
		public class DsssNameStrings
		{
			/// <summary>
			/// Handler variable for the DSSS engine burst search; ApplyEvmInputs sends false in its
			/// place whenever ExternalBurstDetect is true.
			/// </summary>
			public const string DoBurstSearching = "wlanDoBurstSearch";
			/// <summary>
			/// Handler variable names; the DSSS branch of ApplyEvmInputs maps most of them to
			/// different engine names, for example ChipRate to "symbolRate" and ClockAdjust to
			/// "syncTimingAdjust".
			/// </summary>
			public const string ChipRate = "DsssChipRate";
			public const string ClockAdjust = "DsssClockAdjust";
			public const string DataModAuto = "DsssDataModAuto";
			public const string DataModFmtIn = "DsssDataModFmtIn";
			public const string Descramble = "DsssDescramble";
			public const string EqFilt = "DsssEqFilter";
			public const string EqFiltLen = "DsssEqFiltLen";
			public const string EqFiltAlpha = "DsssEqFiltAlpha";
			public const string MeasFilter = "DsssMeasFilter";
			public const string MeasInterval = "DsssMeasInterval";
			public const string MeasOffset = "DsssMeasOffset";
			public const string MirrorFreq = "DsssMirrorFreq";
			public const string RefFilter = "DsssRefFilter";
			public const string ResultLengthAuto = "DsssResultLengthAuto";
			public const string ResLenIn = "DsssResLenIn";
			public const string ResLenMax = "DsssResLenMax";
			public const string SmpFreq = "DsssSmpFreq";
			public const string TrkPhase = "DsssTrkPhase";
			public const string TrkPhaseLen = "DsssTrkPhaseLen";

			#region NewConstantGeneratorSessionScriptGeneratedConstants
			/// <summary>
			/// DSSS result names serve both as output keys and as variable keys;
			/// GetBebopResultsForDSSS copies each output to the variable of the same text.
			/// </summary>
			public const string DataRate = "wlanBitRate";
			public const string FreqErrWlan = "wlanFreqErr";
			public const string ChipClockErr = "wlanSymClkErr";
			public const string IqOffsetWlan = "wlanIqOffset";
			public const string PeakEvmWlan = "wlanEvmPk";
			public const string PeakEvmIndexWlan = "wlanEvmPkIndex";
			public const string RmsevmWlan = "wlanEvmRms";
			public const string GainImblanceWlan = "wlanIqGainImb";
			public const string QuadErrWlan = "wlanIqQuadErr";
			public const string RmsMagErrWlan = "wlanMagErrRms";
			public const string PeakMagErrWlan = "wlanMagErrPk";
			public const string PeakMagErrIndexWlan = "wlanMagErrPkIndex";
			public const string RmsPhaseErrWlan = "wlanPhaseErrRms";
			public const string PeakPhaseErrWlan = "wlanPhaseErrPk";
			public const string PeakPhaseErrIndexWlan = "wlanPhaseErrPkIndex";
			public const string Chip1000EvmPeakWlan = "wlan802112007EvmPk";
			public const string Chip1000EvmPeakWlan1997 = "wlan80211bEvmPk";
			public const string DsssNormFactor = "wlanNormFactor";
			public const string ActutalResultLen = "wlanResLenOut";
			public const string ActuralModeFormat = "wlanDataModFmtOut";
			public const string AvgPwrWlan = "wlanAveragePwr";
			public const string PeakPwrWlan = "wlanPeakPwr";
			public const string WlanHdrStat = "wlanHdrStat";
			/// <summary>
			/// These DSSS trace keys name both the variables holding the buffers and the
			/// output-table slots wrapping them, so engine output lands in the variables directly.
			/// </summary>
			public const string DsssEvmV = "wlanEVMV";
			public const string DsssMagErrV = "wlanIqMagErrV";
			public const string DsssPhaseErrV = "wlanIqPhaseErrV";
			public const string DsssMeasuredDataV = "wlanIqMeasV";
			public const string DsssPreambleDemodBitsV = "wlanPreSymBV";
			public const string DsssHeaderDemodBitsV = "wlanHdrSymBV";
			public const string DsssDataUnitDemodBitsV = "wlanDataSymBV";
			public const string WlanOctets = "wlanOctets";
			public const string WlanTimeOffset = "wlanTimeOffset";
			#endregion
		}
		#endregion NameConstants

		#region Enums
		/// <summary>
		/// Sent as an int for the data-modulation, guard-interval and HE-LTF selectors; the 11ac
		/// and 11ah guard-interval selectors default to Man.
		/// </summary>
		public enum BurstInfoSel
		{
			Auto = 0,
			Man = 1,
			Decode = 2,
			AutoOne = 3,
		}

		/// <summary>
		/// The engine reports 1024-QAM as 6 in fofdmDataModFmtOut while this enum gives it 5, so
		/// both fofdm readers map 6 to QAM1024 explicitly; Unknown is the starting value before any
		/// result.
		/// </summary>
		public enum DataModFmt
		{
			BPSK = 0,
			QPSK = 1,
			QAM16 = 2,
			QAM64 = 3,
			QAM256 = 4,
			QAM1024 = 5,
			Unknown = 997,
		}

		/// <summary>
		/// Cast to int and sent as "wlanDescr"; the constructor default and the reset value are ON.
		/// </summary>
		public enum DescrType
		{
			OFF = 0,
			PRE = 1,
			PRE_HDR = 2,
			ON = 3,
		}

		/// <summary>
		/// wlanDataModFmtOut is cast to this enum by GetBebopResultsForDSSS, and the variable
		/// starts at Unknown.
		/// </summary>
		public enum DsssDataModFormat
		{
			BAKER1 = 0,
			BAKER2 = 1,
			CCK5_5 = 2,
			CCK11 = 3,
			PBCC5_5 = 4,
			PBCC11 = 5,
			PBCC22 = 6,
			PBCC33 = 7,
			Unknown = 997,
		}

		/// <summary>
		/// Only LEAST_SQUARES is ever sent, as a fixed value in the 11n/ac, 11ah and 11ax branches.
		/// </summary>
		public enum EqMode
		{
			EQUAL_WEIGHT = 0,
			LEAST_SQUARES = 1,
		}

		/// <summary>
		/// Sent as an int for both the legacy and the fofdm equalizer-training settings; both
		/// default to CHAN_EST.
		/// </summary>
		public enum EqTraininType
		{
			CHAN_EST = 0,
			CHAN_DATA_EST = 1,
		}

		/// <summary>
		/// HE-LTF size choices; the ofdm11axHELTFMode variable is stored and sent as a plain int.
		/// </summary>
		public enum HELTFSize
		{
			Size_1X = 0,
			Size_2X = 1,
			Size_4X = 2,
			SIG = 3,
			Auto = 4,
		}

		/// <summary>
		/// Header-decode states; every SIG status variable starts at HdrStatOK, and the 11ah SIG-B
		/// status falls back to HdrStatNone when its output vector is empty.
		/// </summary>
		public enum HdrState11n
		{
			HdrStatNone = 0,
			HdrStatUnk = 1,
			HdrStatNotFound = 2,
			HdrStatErrBits = 3,
			HdrStatErrCRC = 4,
			HdrStatOK = 5,
		}

		/// <summary>
		/// The DSSS branch sends "NONE" for NONE and "ROOT_RAISED_COSINE" for any other value.
		/// </summary>
		public enum MeasFilterType
		{
			NONE = 0,
			RRC = 1,
		}

		/// <summary>
		/// Each value picks a mediator in InitBebopMediator, a parameter table in ApplyEvmInputs
		/// and a result reader in ExecuteTaskDemodulate; DSSS and any unlisted value use the "WLAN"
		/// mediator and the DSSS table.
		/// </summary>
		public enum ModeName
		{
			OFDM = 0,
			DSSS = 1,
			OFDM11N_AC = 2,
			OFDM11AH = 3,
			OFDM11AX = 4,
		}

		/// <summary>
		/// Values of the 11ah standard-mode output; the variable starts at StdModeUnknown.
		/// </summary>
		public enum Ofdm11ahStd
		{
			StdModeShort = 0,
			StdModeShortDup = 1,
			StdModeLong = 2,
			StdModeLongDup = 3,
			StdModeS1G1MDup = 4,
			StdModeUnknown = 5,
		}

		/// <summary>
		/// Numeric values are not ordered by standard (Unknown is 16 and Std80211ac20DL is 17), so
		/// compare members by name rather than by range.
		/// </summary>
		public enum Ofdm11nStd
		{
			Std80211a = 0,
			Std80211n20GF = 1,
			Std80211n20MM = 2,
			Std80211n40GF = 3,
			Std80211n40MM = 4,
			Std80211n40DL = 5,
			Std80211ac20 = 6,
			Std80211ac40 = 7,
			Std80211ac80 = 8,
			Std80211ac160 = 9,
			Std80211ac80DL = 10,
			Std80211ac160DL = 11,
			Std80211ax20 = 12,
			Std80211ax40 = 13,
			Std80211ax80 = 14,
			Std80211ax160 = 15,
			Unknown = 16,
			Std80211ac20DL = 17,
		}

		/// <summary>
		/// 802.11ax subcarrier types of the engine's subcarrier type trace; tones from EmptyToneRU
		/// up carry an error vector.
		/// </summary>
		public enum Ofdm11axSubcarType
		{
			Unused = 0,
			EmptyToneRU = 1,
			Pilot = 2,
			Data = 3,
		}

		/// <summary>
		/// Sent as an int under "ofdmStd" in the legacy OFDM branch; default STD_11A.
		/// </summary>
		public enum OfdmStd
		{
			STD_11A = 0,
			STD_HIPERLAN2 = 1,
			STD_11G_DSSSOFDM = 2,
		}

		/// <summary>
		/// Sent as an int for both the 11ac and 11ah MIMO tracking types; both default to PostEQ.
		/// </summary>
		public enum PilotTrackMode
		{
			PostEQ = 0,
			PreEQ = 1,
		}

		/// <summary>
		/// The DSSS branch sends "GAUSSIAN" and "RECT" for the first two values and "RAISED_COSINE"
		/// for every other value.
		/// </summary>
		public enum RefFilterType
		{
			GAUSSIAN = 0,
			RECTANGLE = 1,
			RAISED_COS = 2,
		}

		/// <summary>
		/// GetBebopResultsFor11N_AC reads the packet-extension duration for the four HE values (4
		/// to 7) and the in-band emission results only for StdModeHE_TRIG_BASED.
		/// </summary>
		public enum StdModeEnum
		{
			StdModeNonHT = 0,
			StdModeHT_MM = 1,
			StdModeHT_GF = 2,
			StdModeVHT = 3,
			StdModeHE_SU = 4,
			StdModeHE_MU = 5,
			StdModeHE_EXT = 6,
			StdModeHE_TRIG_BASED = 7,
			StdModeUnknown = 8,
			StdModeNum = 9,
		}

		/// <summary>
		/// Selecting ONE makes the 11n/ac and 11ah readers check the first subcarrier type and set
		/// m_error to 3100 when it is 0.
		/// </summary>
		public enum SubCarSelType
		{
			ALL = 0,
			ONE = 1,
			PILOT = 2,
		}

		/// <summary>
		/// Values of the 11ah subcarrier standard output; the variable starts at SubcarStdUnknow.
		/// </summary>
		public enum SubCarStd11ah
		{
			SubcarStd1M = 0,
			SubcarStd2M = 1,
			SubcarStd2M_D1M = 2,
			SubcarStd2M_Sig = 3,
			SubcarStd4M = 4,
			SubcarStd4M_D1M = 5,
			SubcarStd4M_D2M = 6,
			SubcarStd4M_Sig = 7,
			SubcarStd8M = 8,
			SubcarStd8M_D1M = 9,
			SubcarStd8M_D2M = 10,
			SubcarStd8M_Sig = 11,
			SubcarStd16M = 12,
			SubcarStd16M_D1M = 13,
			SubcarStd16M_D2M = 14,
			SubcarStd16M_Sig = 15,
			SubcarStdUnknow = 16,
		}

		/// <summary>
		/// In the 11n/ac single-subcarrier check, SubcarStd80211a and SubcarStd80211n20L limit the
		/// selected subcarrier index to a magnitude of 26.
		/// </summary>
		public enum SubCarStd11n
		{
			SubcarStd80211a = 0,
			SubcarStd80211n20L = 1,
			SubcarStd80211n20HT = 2,
			SubcarStd80211n40D = 3,
			SubcarStd80211n40HT = 4,
			SubcarStd80211ac80D = 5,
			SubcarStd80211ac80VHT = 6,
			SubcarStd80211ac160D = 7,
			SubcarStd80211ac160VHT = 8,
			SubcarStd80211ax40Sig = 9,
			SubcarStd80211ax80Sig = 10,
			SubcarStd80211ax160Sig = 11,
			SubcarStdUnknow = 12,
			SubcarStdNum = 13,
		}

		/// <summary>
		/// Sent as an int under "ofdmSyncType"; default SHORT.
		/// </summary>
		public enum SyncType
		{
			SHORT = 0,
			LONG = 1,
		}
		#endregion

		#region Variables
		/// <summary>
		/// Used only by the Enabled setter, so two threads toggling Enabled cannot run
		/// PrepareResources and ReleaseResources at the same time.
		/// </summary>
		private object m_lock = new object();

		/// <summary>
		/// Shared accumulator: each Apply* method clears it, ORs in every ApplyBebopParameter
		/// result, and pushes the table when it ends true; OFDM11NChannelConfig adds to it without
		/// clearing, so it must run between the clear and that check.
		/// </summary>
		protected bool m_parameterChanged = false;
		/// <summary>
		/// Indicates whether this handler will be the first handler that will execute on a Bebop handler Bebop session
		/// </summary>
		protected bool m_isRestarted = true;
		/// <summary>
		/// Returns the live 11n/ac parameter table rather than a copy; ClearBebopInterface empties
		/// it, and ApplyEvmInputs refills it from the engine when empty.
		/// </summary>
		public System.Collections.Hashtable ParameterData11n
		{
			get { return m_parameterData11n; }
		}

		/// <summary>
		/// Backed by the IFSpanSamplingFrequency variable; IFSpanAnalysis sets it to 1.28 times the
		/// returned IF span bandwidth, e.g. a bandwidth of 100e6 gives 128e6.
		/// </summary>
		public double IFSpanSamplingFreq
		{
			get { return (double)m_Variables[NameStrings.IFSpanSamplingFrequency].Value; }
			set { m_Variables[NameStrings.IFSpanSamplingFrequency].Value = value; }
		}

		/// <summary>
		/// Per-mode parameter tables: each is filled once from the engine by getParameterData when
		/// empty, then edited in place so that ApplyBebopParameter can compare new values with
		/// those already sent.
		/// </summary>
		private System.Collections.Hashtable m_parameterData11a = new System.Collections.Hashtable();
		protected System.Collections.Hashtable m_parameterData11n = new System.Collections.Hashtable();
		protected System.Collections.Hashtable m_parameterData11ax = new System.Collections.Hashtable();
		private System.Collections.Hashtable m_parameterData11ah = new System.Collections.Hashtable();
		private System.Collections.Hashtable m_parameterDataDsss = new System.Collections.Hashtable();
		/// <summary>
		/// Shared by the multicarrier filter and the burst search, which write opposite values for
		/// UseMcFilt and DoBurstSearch, so switching from one to the other always counts as a
		/// change and reruns init.
		/// </summary>
		protected System.Collections.Hashtable m_paraBurstDetect = new System.Collections.Hashtable();
		/// <summary>
		/// Built by ConstructOutputDataEvm with wrappers around the trace buffers and scalar
		/// placeholders; getOutputData fills it and the per-mode readers copy from it.
		/// </summary>
		protected System.Collections.Hashtable m_outputData = new System.Collections.Hashtable();
		/// <summary>
		/// Built by ConstructOutputDataScaler and read only on the scaler-only path.
		/// </summary>
		protected System.Collections.Hashtable m_outputDataScaler = new System.Collections.Hashtable();
		/// <summary>
		/// One burst-detect output table per segment; each holds a wrapper around its own location
		/// buffer plus the search state under "searchState".
		/// </summary>
		protected System.Collections.Hashtable m_outputBurstDetect = new System.Collections.Hashtable();
		protected System.Collections.Hashtable m_outputBurstDetectTwo80 = new System.Collections.Hashtable();
		/// <summary>
		/// Holds the wrapper around m_mcFilterOutV that ExecuteTaskMcFilter passes to
		/// getOutputData.
		/// </summary>
		protected System.Collections.Hashtable m_outputMcFilter = new System.Collections.Hashtable();
		/// <summary>
		/// A single ManagedVector reused for every IQ input; its Data, Type and Length are
		/// overwritten before each setInputData call, so it must not be held on to between calls.
		/// </summary>
		protected Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();

		/// <summary>
		/// Holds the last reportError value, or 3000 when no burst was found, or 3100 from the
		/// subcarrier checks; BebopErrorID exposes it.
		/// </summary>
		protected int m_error = 0;
		/// <summary>
		/// Holds the return values of the IF-span engine calls; each call overwrites it.
		/// </summary>
		protected bool m_noError = false;
		/// <summary>
		/// Set true at the start of each new acquisition and cleared by the burst search when no
		/// burst is found; it decides whether demodulation runs and keeps its value on runs with no
		/// new acquisition.
		/// </summary>
		protected bool m_ExternalBurstFound = true;
		/// <summary>
		/// Length of the first detected burst, taken from burstLocationV[1], or -999 when no burst
		/// search ran or none was found; BurstLength exposes it.
		/// </summary>
		private float m_BurstLength = 0;
		protected int m_errorIFSpanAnalysis = 0;
		/// <summary>
		/// Number of bursts already folded into m_AveragedInputData, used as the weight of the old
		/// average in the noise-correction step.
		/// </summary>
		private int m_SumBurstNumber = 0;
		private double m_IFSpanTimeOffsetUs = 0;
		/// <summary>
		/// When set through RadioStdAuto, ExecuteTaskDemodulate switches the measurement to EVM on
		/// every run.
		/// </summary>
		private bool m_RadioStdAuto = false;
		/// <summary>
		/// When true, the next noise-corrected SetInputData resizes m_AveragedInputData to one
		/// burst and zeroes it before averaging, then clears this flag.
		/// </summary>
		private bool m_FirstRunBebop = false;

		/// <summary>
		/// Parameter and output tables for the IF-span measurement; ClearBebopInterface does not
		/// clear them, and the parameter table is refetched on every IF-span run.
		/// </summary>
		private System.Collections.Hashtable m_parameterDataIFS = new System.Collections.Hashtable();
		protected System.Collections.Hashtable m_outputDataIFS = new System.Collections.Hashtable();
		#endregion

		#region arraysegmentex
		/// <summary>
		/// Trace buffers are reserved once at a fixed capacity by DoOnAllocateArraySegments and
		/// wrapped by ManagedVector objects in the output tables; Resize(0) empties them between
		/// runs without freeing memory.
		/// </summary>
		private ArraySegmentEx<float> m_ofdmMeasureDataV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ofdmEvmIqV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ofdmDemodBitsV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11nHtSigBitV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11acVhtSigABitV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11axHESigABitV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11axHESigBBitV1 = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11axHESigBBitV2 = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11acVhtSigBBitV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11nLSigBitV = new ArraySegmentEx<float>();
		/// <summary>
		/// Shared by the 11n/ac and 11ah subcarrier-type variables and output keys, so both modes
		/// read and rescale the same buffer.
		/// </summary>
		protected ArraySegmentEx<float> m_ofdm11NSubcarTypeV = new ArraySegmentEx<float>();
		/// <summary>
		/// The burst-info and SIG bit buffers are also shared between 11n/ac and 11ah keys, so only
		/// one mode's results can be held at a time.
		/// </summary>
		protected ArraySegmentEx<float> m_ofdm11NBurstInfoV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11acUserInfoV = new ArraySegmentEx<float>();

		protected ArraySegmentEx<float> m_ofdmPreambleFreqErrV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdmIqImbalanceV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdmIqQuarErrorV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdmIqTimeSkewV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdmStatePositionV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11ahTravelPilotLocV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_sigBitsVector = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_macHeaderByteV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11axSubcarTypeV = new ArraySegmentEx<float>();


		private ArraySegmentEx<float> m_dsssEvmV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_dsssMagErrorV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_dsssPhaseErrorV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_dsssMeasureDataV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_dsssPreambleDemodBitsV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_dsssHeaderDemodBitsV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_dsssDataUnitDemodBitsV = new ArraySegmentEx<float>();

		private ArraySegmentEx<float> m_equalizationFreqResponseV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_eqFreqVFor11NV = new ArraySegmentEx<float>();
		/// <summary>
		/// Holds two floats per burst, a start sample index and a length in samples; Length / 2 is
		/// the burst count, e.g. [1200, 800, 5000, 800] describes two bursts.
		/// </summary>
		protected ArraySegmentEx<float> m_burstLocationV = new ArraySegmentEx<float>();
		/// <summary>
		/// Same layout as m_burstLocationV, used when InputDataSegm2 is true.
		/// </summary>
		protected ArraySegmentEx<float> m_burstLocationTwo80V = new ArraySegmentEx<float>();
		/// <summary>
		/// Filter output buffer with room for 2 * IoUtils.MaxIQPoints floats, the same capacity as
		/// the raw input.
		/// </summary>
		protected ArraySegmentEx<float> m_mcFilterOutV = new ArraySegmentEx<float>();

		/// <summary>
		/// Running per-float mean of one burst for EVM noise correction; its length is set on the
		/// first corrected run to twice the first burst's sample count.
		/// </summary>
		private ArraySegmentEx<float> m_AveragedInputData = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ofdm11acTxBFAngleV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ofdm11acTxBFMagV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11axInBandEmissionV = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_ofdm11axUnusedToneEvmV = new ArraySegmentEx<float>();

		#endregion

		#region MaxVectorLengths
		/// <summary>
		/// Equals 2505000; the measured-data and error-vector buffers get twice this (5010000
		/// floats) and the demodulated-bit buffer eight times (20040000).
		/// </summary>
		public const int MAX_SUBFRAME_INFO_LENGTH = 5010000 / 2;
		/// <summary>
		/// Half of MAX_SUBFRAME_INFO_LENGTH, i.e. 1252500.
		/// </summary>
		public const int MAX_SUBFRAME_INFO_LENGTH_MIMO = MAX_SUBFRAME_INFO_LENGTH / 2;

		/// <summary>
		/// useful for OFDM, 802.11n/ac/ah/ax vector max size
		/// </summary>
		public const int MAX_SYMBOL_LENGTH = 21848;

		/// <summary>
		/// = bebop constants.h   MAX_SUBCARRIER_LENGTH
		/// </summary>
		public const int MAX_SUBCARRIER_LENGTH = 2048;

		/// <summary>
		/// Capacity of the DSSS chip traces; the measured-data trace gets twice this because it
		/// holds two floats per complex chip.
		/// </summary>
		public const int MAX_CHIP_LENGTH = 96360;
		public const int MAX_Preamble_LENGTH = 144;
		/// <summary>
		/// Evaluates to 144, the capacity of the DSSS header bit trace.
		/// </summary>
		public const int MAX_Header_LENGTH = 12 * 6 * 2;
		public const int MAX_HISTG_LENGTH = 48;
		public const int MAX_HESTGA_LENGTH = 52;
		public const int MAX_LSTG_LENGTH = 24;
		/// <summary>
		/// Capacities of the burst-info and user-info traces; the Put* helpers clamp any copy into
		/// a buffer to its MaxLength.
		/// </summary>
		public const int MAX_BURSTINFO_LENGTH = 100;
		public const int MAX_USERINFO_LENGTH = 1200;
		public const int MAX_PreambleFreqErr_LENGTH = 2536;

		/// <summary>
		/// The 11ac and 11ah FFT length variables start at this value.
		/// </summary>
		public const int MAX_SUBCARRIER_LENGTH_OFDM = 64;
		public const int MAX_SUBCARRIER_LENGTH_FOFDM = 2048;
		public const int MAX_ANTENNA_PORT_NUM = 8;
		public const int MAX_CONSTELLATION = 4096;
		public const int MAX_TRAVEL_PILOT_LOC = 500;
		public const int MAX_MAC_HEADER_LENGTH = 30;
		public const int MAX_CHAIN_NUMBER = 8;
		public const int MAX_RU_LENGTH = 74;
		public const int MAX_HESIGB_CH_LENGTH = 1492;
		#endregion MaxVectorLengths

		#region BebopHandlerImplementation
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="bebopServer">a reference to the bebop server</param>
		public WlanModAccuracyBebopHandler(IBebopServer bebopServer) : base(bebopServer)
		{
			// The log folder below is kept in the static m_LogFilePath, so every instance shares
			// it; Directory.CreateDirectory does nothing when the folder already exists.
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ModAccuracyBebopHandler", "WlanBebopModHandler");
			m_LogFilePath = FileUtils.GetPersonalFolder();
			// The path ends with a separator because BebopDebug.StoreBebopParams receives this
			// folder path as it is.
			m_LogFilePath = m_LogFilePath + @"\WLAN\data\Log\";
			Directory.CreateDirectory(m_LogFilePath);
		}
		#endregion
		#region BebopHandlers
		/// <summary>
		/// Constructs all variables
		/// </summary>
		protected override void ConstructVariables()
		{
			// Every key read later with a cast must be added here holding a value of the type that
			// cast unboxes to, e.g. AcquisitionPoints as a boxed int read with (int).
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "WlanBebopModHandler");
			m_Variables.Add(NameStrings.ModeName, ModeName.OFDM);
			m_Variables.Add(NameStrings.EnableBebopMFG, false);
			// A one-element placeholder; SetInputData casts the input data to
			// ArraySegmentEx<float>, so callers store that type here before a demodulation run.
			m_Variables.Add(NameStrings.InputData, new float[1]);
			m_Variables.Add(NameStrings.AcquisitionPoints, 0);
			m_Variables.Add(NameStrings.DoBurstSearch, false);
			m_Variables.Add(NameStrings.SkipBurstSearch, false);
			m_Variables.Add(NameStrings.DetAllBursts, false);
			m_Variables.Add(NameStrings.DetBurstNum, 1);
			m_Variables.Add(NameStrings.BurstIndex, 0);
			m_Variables.Add(NameStrings.NewAcquistion, false);
			m_Variables.Add(NameStrings.UseMcFilt, false);
			// PassBandBw and TransBandBw start at 20 MHz and 4 MHz as doubles, matching the
			// (double) unboxing in ApplyMcFilterInputs.
			m_Variables.Add(NameStrings.PassBandBw, 20e6);
			m_Variables.Add(NameStrings.TransBandBw, 4.0e6);
			m_Variables.Add(NameStrings.InSmpFreq, 10e6);
			// Stores the filter buffer object itself, so the filter output is visible through this
			// variable as soon as getOutputData fills it.
			m_Variables.Add(NameStrings.McFiltOutV, m_mcFilterOutV);
			m_Variables.Add(NameStrings.IFSpanSamplingFrequency, 10e6);
			m_Variables.Add(NameStrings.IFSpanOutputData, new float[1]);
			m_Variables.Add(NameStrings.EvmNoiseCorrection, false);

			m_Variables.Add(OfdmNameStrings.ScalerReslutsOnly, false);

			// Legacy OFDM settings are added under literal texts equal to the OfdmNameStrings
			// values, so a change to either must be made in both places.
			m_Variables.Add("ofdmDataModAuto", true);
			m_Variables.Add("ofdmDataModFmtIn", DataModFmt.BPSK);
			m_Variables.Add("ofdmDoBurstSearching", false);
			m_Variables.Add("ofdmEqTraining", EqTraininType.CHAN_EST);
			m_Variables.Add("ofdmGuardIntervalLength", 0.25f);
			m_Variables.Add("ofdmMaximumResultLength", 60);
			m_Variables.Add("ofdmMeasInt", 60);
			m_Variables.Add("ofdmMeasOffset", 0);
			m_Variables.Add("ofdmMirrorFreq", false);
			m_Variables.Add("ofdmResultLengthAuto", true);
			m_Variables.Add("ofdmResultLengthIn", 60);
			m_Variables.Add("ofdmSamplingFrequency", 40e6f);
			m_Variables.Add("ofdmStd", OfdmStd.STD_11A);
			m_Variables.Add("ofdmSubcarrierIndex", 2);
			m_Variables.Add("ofdmSubcarrierSelect", SubCarSelType.ALL);
			m_Variables.Add("ofdmSubcarrierSpacing", 312.5e3f);
			m_Variables.Add("ofdmSymbolTimeAdjust", -3.125f);
			m_Variables.Add("ofdmSyncType", SyncType.SHORT);
			m_Variables.Add("ofdmTrkAmp", false);
			m_Variables.Add("ofdmTrkPhase", true);
			m_Variables.Add("ofdmTrkTiming", false);
			m_Variables.Add("ofdmUndoEq", false);
			m_Variables.Add("ofdmEnableDecode", false);
			// fofdm settings are shared by the 11n/ac, 11ah and 11ax branches of ApplyEvmInputs.
			m_Variables.Add("fofdmDataModSel", BurstInfoSel.Auto);
			m_Variables.Add("fofdmDataModFmt", DataModFmt.BPSK);
			m_Variables.Add("fofdmEqTraining", EqTraininType.CHAN_EST);
			m_Variables.Add("fofdmGuardInt", 0.25f);
			m_Variables.Add("fofdmResLenMax", 60);
			m_Variables.Add("fofdmMeasInt", 60);
			m_Variables.Add("fofdmMeasOffset", 0);
			m_Variables.Add("fofdmMirrorFreq", false);
			m_Variables.Add("fofdmResLenSel", true);
			m_Variables.Add("fofdmResLen", 60);
			m_Variables.Add("fofdmSmpFreq", 40e6f);
			m_Variables.Add("fofdmSubcarNum", 2);
			m_Variables.Add("fofdmSubcarSel", SubCarSelType.ALL);
			m_Variables.Add("fofdmSubcarSpacing", 312.5e3f);
			m_Variables.Add("fofdmSymTimeAdj", -3.125);
			m_Variables.Add("fofdmSymTimeAdjSel", 1);
			m_Variables.Add("fofdmTrkAmp", false);
			m_Variables.Add("fofdmTrkPhase", true);
			m_Variables.Add("fofdmTrkTiming", false);
			m_Variables.Add("fofdmUndoEq", false);
			m_Variables.Add("N_FromSTG", false);
			m_Variables.Add("fofdmDoBurstSearch", false);
			// 11ac settings, also used by the 11ax branch, which has no separate guard-interval,
			// FFT, tracking or MIMO variables.
			m_Variables.Add("ofdm11acGuardIntervalSel", BurstInfoSel.Man);
			m_Variables.Add("ofdm11acFFTLen", MAX_SUBCARRIER_LENGTH_OFDM);
			m_Variables.Add("ofdm11acTrkMIMOType", PilotTrackMode.PostEQ);
			m_Variables.Add("ofdm11acIQEstForSubcar", false);
			m_Variables.Add("ofdm11acIQCompen", false);
			m_Variables.Add("fofdmIQGainImbComp", true);
			m_Variables.Add("fofdmIQQuadErrComp", true);
			m_Variables.Add("fofdmIQTimeSkewComp", true);
			m_Variables.Add("fofdmEqSmoothingLen", 5);
			m_Variables.Add("fofdmUseEqSmoothing", true);
			m_Variables.Add("fofdmEqUseLLtf", true);
			m_Variables.Add("fofdmSymClkErrComp", false);
			m_Variables.Add("ofdm11acMIMOUsageType", 0);
			m_Variables.Add("ofdm11acTxChans", 1);
			m_Variables.Add("ofdm11acStreams", 1);
			m_Variables.Add("ofdm11acUserSel", 2);
			m_Variables.Add("ofdm11acFreqEstOpt", 1);
			m_Variables.Add("ofdm11ahGuardIntervalSel", BurstInfoSel.Man);
			m_Variables.Add("ofdm11ahFFTLen", MAX_SUBCARRIER_LENGTH_OFDM);
			m_Variables.Add("ofdm11ahTrkMIMOType", PilotTrackMode.PostEQ);
			m_Variables.Add("ofdm11ahIQEstForSubcar", false);
			m_Variables.Add("ofdm11ahIQCompen", false);
			m_Variables.Add("ofdm11ahMIMOUsageType", 0);
			m_Variables.Add("ofdm11ahTxChans", 1);
			m_Variables.Add("ofdm11ahStreams", 1);
			m_Variables.Add("ofdm11ahUserSel", 2);
			// One array instance is stored under five RU variables, so until a caller replaces
			// them they all refer to the same single-element array.
			float[] ruDefault = new float[1];
			bool[] ruActDefault = new bool[1];
			// 11ax settings; HELTFMode is a plain int, while HELTFModeSel holds a BurstInfoSel.
			m_Variables.Add("ofdm11axDataSubcarSpacing", 78125d);
			m_Variables.Add("ofdm11axSigBNums", 1);
			m_Variables.Add("ofdm11axHELTFMode", 2);
			m_Variables.Add("ofdm11axHELTFModeSel", BurstInfoSel.Man);
			m_Variables.Add("ofdm11axIsR80M", false);
			m_Variables.Add("ofdm11axRuSizeV", ruDefault);
			m_Variables.Add("ofdm11axRuActV", ruActDefault);
			m_Variables.Add("ofdm11axRuUserV", ruDefault);
			m_Variables.Add("ofdm11axRuInChanV", ruDefault);
			m_Variables.Add("ofdm11axRuUserNstsV", ruDefault);
			m_Variables.Add("ofdm11axRuUserModFmtV", ruDefault);
			m_Variables.Add("ofdm11axRuUserMcsV", ruDefault);
			m_Variables.Add("ofdm11axRuAllocdAutoDet", true);
			// DSSS defaults; ResetBebopTracesAndScalarResults writes the same values back.
			m_Variables.Add("DsssChipRate", 11.0e6f);
			m_Variables.Add("DsssClockAdjust", 0);
			m_Variables.Add("DsssDataModAuto", true);
			m_Variables.Add("DsssDataModFmtIn", DsssDataModFormat.BAKER1);
			m_Variables.Add("DsssDescramble", DescrType.ON);
			m_Variables.Add("DsssEqFilter", false);
			m_Variables.Add("DsssEqFiltLen", 21);
			m_Variables.Add("DsssEqFiltAlpha", 0.22f);
			m_Variables.Add("DsssMeasFilter", MeasFilterType.NONE);
			m_Variables.Add("DsssMeasInterval", 2794);
			m_Variables.Add("DsssMeasOffset", 22);
			m_Variables.Add("DsssMirrorFreq", false);
			m_Variables.Add("DsssRefFilter", RefFilterType.RECTANGLE);
			m_Variables.Add("DsssResultLengthAuto", true);
			m_Variables.Add("DsssResLenIn", 2816);
			m_Variables.Add("DsssResLenMax", 2816);
			m_Variables.Add("DsssSmpFreq", 44e6f);
			m_Variables.Add("DsssTrkPhase", false);
			m_Variables.Add("DsssTrkPhaseLen", 221);
			m_Variables.Add("wlanDoBurstSearch", false);
			// Result variables start at 0 or at -999 placeholders and keep their last values until
			// a result reader overwrites them.
			m_Variables.Add("ofdmIQGainImb", 0f);
			m_Variables.Add("ofdmIQOffset", 0f);
			m_Variables.Add("ofdmIQQuadErr", 0f);
			m_Variables.Add("fofdmIQTimingSkew", 0f);
			m_Variables.Add("ofdmPeakEVM", 0f);
			m_Variables.Add("ofdmPeakEVMIndex", 0);
			m_Variables.Add("ofdmRMSEVM", 0f);
			m_Variables.Add("ofdmPilotRMSEvm", 0f);
			m_Variables.Add("ofdmDataRMSEvm", 0f);
			m_Variables.Add("ofdmRMSFrequencyErrorInHz", 0f);
			m_Variables.Add("ofdmSymbolClockError", 0f);
			m_Variables.Add("ofdmDataRate", 0);
			m_Variables.Add("ofdmAveragePower", 0f);
			m_Variables.Add("ofdmPeakPower", 0f);
			m_Variables.Add("ofdm11acMCS", 0);
			m_Variables.Add("ofdmAnalysisResultLength", 0);
			m_Variables.Add("ofdmModulationFormat", DataModFmt.Unknown);
			m_Variables.Add("ofdmNormalizationFactor", 1f);
			m_Variables.Add("fofdmMeasIntOut", 0);
			// Starts at SubcarStd80211n20HT; the subcarrier check reads this variable before
			// GetBebopResultsFor11N_AC overwrites it with the engine output.
			m_Variables.Add("ofdm11acSubcarStdData", SubCarStd11n.SubcarStd80211n20HT);
			m_Variables.Add("fofdmNormFactor", 1d);
			m_Variables.Add("fofdmDataModFmtOut", DataModFmt.Unknown);
			m_Variables.Add("ofdm11acHTSIGstat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11acVHTSIGAStat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11axHESIGAStat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11axHESIGBStat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11acVHTSIGBStat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11acLSIGstat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11acStd", Ofdm11nStd.Std80211n20GF);
			m_Variables.Add("ofdm11acStreamsOut", 1);
			m_Variables.Add("fofdmGuardIntOut", 0d);
			m_Variables.Add("ofdm11acTXBFGain", -999d);
			m_Variables.Add("ofdmSignalSymbolLength", -999);
			m_Variables.Add("ofdmSignalSymbolBurstLength", -999);
			m_Variables.Add("fofdmTimeOffset", -999d);
			m_Variables.Add("fofdmMimoTimeOffsetV", -999d);
			m_Variables.Add("AvgInBandEmission", -999f);
			m_Variables.Add("MaxInBandEmission", -999f);
			m_Variables.Add("MaxInBandEmissionRuIdx", -999f);
			m_Variables.Add("MaxInBandEmissionSymbolIdx", -999f);
			m_Variables.Add("fofdmCPE", -999f);
			m_Variables.Add("fofdmCPEDegree", -999f);
			m_Variables.Add("ofdmTimeOffset", -999d);
			m_Variables.Add("wlanFreqErr", 0d);
			m_Variables.Add("wlanSymClkErr", 0d);
			m_Variables.Add("wlanIqOffset", 0d);
			m_Variables.Add("wlanEvmPk", 0d);
			m_Variables.Add("wlanEvmPkIndex", 0);
			m_Variables.Add("wlanEvmRms", 0d);
			m_Variables.Add("wlanIqGainImb", 0d);
			m_Variables.Add("wlanIqQuadErr", 0d);
			m_Variables.Add("wlanMagErrRms", 0d);
			m_Variables.Add("wlanMagErrPk", 0d);
			m_Variables.Add("wlanMagErrPkIndex", 0);
			m_Variables.Add("wlanPhaseErrRms", 0d);
			m_Variables.Add("wlanPhaseErrPk", 0d);
			m_Variables.Add("wlanPhaseErrPkIndex", 0);
			m_Variables.Add("wlan802112007EvmPk", 0d);
			m_Variables.Add("wlan80211bEvmPk", 0d);
			m_Variables.Add("wlanNormFactor", 0d);
			m_Variables.Add("wlanResLenOut", 0);
			m_Variables.Add("wlanDataModFmtOut", DsssDataModFormat.Unknown);
			m_Variables.Add("wlanBitRate", -999d);
			m_Variables.Add("wlanAveragePwr", 0f);
			m_Variables.Add("wlanPeakPwr", 0f);
			m_Variables.Add("wlanHdrStat", 0);
			m_Variables.Add("wlanOctets", 0);
			m_Variables.Add("wlanTimeOffset", -999d);
			m_Variables.Add("ofdm11acStdMode", StdModeEnum.StdModeNonHT);
			// Trace variables hold the ArraySegmentEx buffers themselves, which the output-table
			// wrappers also point to, so result traces need no copy.
			m_Variables.Add("fofdmStatePosV", m_ofdmStatePositionV);
			m_Variables.Add("ofdmEVMMeasuredDataVector", m_ofdmMeasureDataV);
			m_Variables.Add("ofdmEVMErrorVector", m_ofdmEvmIqV);
			m_Variables.Add("ofdmEVMReferenceDataBitVector", m_ofdmDemodBitsV);
			m_Variables.Add("ofdm11acHTSIGBV", m_ofdm11nHtSigBitV);
			m_Variables.Add("ofdm11acVHTSIGABV", m_ofdm11acVhtSigABitV);
			m_Variables.Add("ofdm11axHESIGABV", m_ofdm11axHESigABitV);
			m_Variables.Add("ofdm11axHESIGBBV1", m_ofdm11axHESigBBitV1);
			m_Variables.Add("ofdm11axHESIGBBV2", m_ofdm11axHESigBBitV2);
			m_Variables.Add("ofdm11acVHTSIGBBV", m_ofdm11acVhtSigBBitV);
			m_Variables.Add("ofdm11acLSIGBV", m_ofdm11nLSigBitV);
			m_Variables.Add("ofdm11acSubcarType", m_ofdm11NSubcarTypeV);
			m_Variables.Add("ofdm11acBurstInfo", m_ofdm11NBurstInfoV);
			m_Variables.Add("ofdm11acUserInfo", m_ofdm11acUserInfoV);
			m_Variables.Add("ofdmEqualizationFrequencyResponseVector", m_equalizationFreqResponseV);
			m_Variables.Add("fofdmEqChanFreqV", m_eqFreqVFor11NV);
			m_Variables.Add("SIGBitsVector", m_sigBitsVector);
			m_Variables.Add("MACHEADERVector", m_macHeaderByteV);
			m_Variables.Add("ofdm11axSubCarTypeV", m_ofdm11axSubcarTypeV);
			m_Variables.Add("ofdm11acTXBFCalAngleV", m_ofdm11acTxBFAngleV);
			m_Variables.Add("ofdm11acTXBFCalMagV", m_ofdm11acTxBFMagV);
			m_Variables.Add("ofdmPreFreqErrV", m_ofdmPreambleFreqErrV);
			m_Variables.Add("fofdmIQGainImbSc", m_ofdmIqImbalanceV);
			m_Variables.Add("fofdmIQQuadErrSc", m_ofdmIqQuarErrorV);
			m_Variables.Add("fofdmIQTimingSkewSc", m_ofdmIqTimeSkewV);
			m_Variables.Add("ofdm11ahMCS", 0);
			m_Variables.Add("ofdm11ahSubcarStdData", SubCarStd11ah.SubcarStdUnknow);
			// The 11ah trace variables reuse the 11n/ac buffers, so switching mode leaves the
			// previous mode's data visible until the next run overwrites it.
			m_Variables.Add("ofdm11ahBurstInfo", m_ofdm11NBurstInfoV);
			m_Variables.Add("ofdm11ahSIGBV", m_ofdm11nHtSigBitV);
			m_Variables.Add("ofdm11ahSIGABV", m_ofdm11acVhtSigABitV);
			m_Variables.Add("ofdm11ahSIGBBV", m_ofdm11acVhtSigBBitV);
			m_Variables.Add("ofdm11ahSubcarType", m_ofdm11NSubcarTypeV);
			m_Variables.Add("ofdm11ahSIGStat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11ahSIGAStat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11ahSIGBStat", HdrState11n.HdrStatOK);
			m_Variables.Add("ofdm11ahStdMode", Ofdm11ahStd.StdModeUnknown);
			m_Variables.Add("ofdm11ahStreamsOut", 1);
			m_Variables.Add("ofdm11ahTravelPilotLocV", m_ofdm11ahTravelPilotLocV);
			m_Variables.Add("ofdm11ahTravelPilot", false);
			// DSSS trace variables mapped to their own chip-length buffers.
			m_Variables.Add("wlanEVMV", m_dsssEvmV);
			m_Variables.Add("wlanIqMagErrV", m_dsssMagErrorV);
			m_Variables.Add("wlanIqPhaseErrV", m_dsssPhaseErrorV);
			m_Variables.Add("wlanIqMeasV", m_dsssMeasureDataV);
			m_Variables.Add("wlanPreSymBV", m_dsssPreambleDemodBitsV);
			m_Variables.Add("wlanHdrSymBV", m_dsssHeaderDemodBitsV);
			m_Variables.Add("wlanDataSymBV", m_dsssDataUnitDemodBitsV);
			// Scaler-only results, filled by GetScalerResultsFor11acTwo80 and zeroed by
			// ResetBebopTracesAndScalarResults.
			m_Variables.Add("ScalerAcRmsFreqErrInHz", 0d);
			m_Variables.Add("ScalerAcSymbolClockError", 0d);
			m_Variables.Add("ScalerAcPeakEvmIndex", 0);
			m_Variables.Add("ScalerMcsIndex", 0);
			m_Variables.Add("ScalerAcActutalResultLen", 0);
			m_Variables.Add("ScalerAcSubCarStdData", 0);
			m_Variables.Add("ScalerAcOfdmNormFactor", 0d);
			m_Variables.Add("ScalerAcActuralModeFormat", 0);
			m_Variables.Add("ScalerOfdm11acLSigStat", 0);
			m_Variables.Add("ScalerOfdm11acStd", 0);
			m_Variables.Add("ScalerOfdm11acStreamsOut", 0);
			m_Variables.Add("ScalerAcOfdmGuardIntOut", 0d);
			m_Variables.Add("ScalerAcIqOffset", 0f);
			m_Variables.Add("ScalerAcIqTimingSkew", 0f);
			m_Variables.Add("ScalerAcCPE", 0f);
			m_Variables.Add("ScalerAcCPE_Deg", 0f);
			m_Variables.Add("ScalerAcRmsEvm", 0f);
			m_Variables.Add("ScalerAcPeakEvm", 0f);
			m_Variables.Add("ScalerAcIqGainImb", 0f);
			m_Variables.Add("ScalerAcIqQuadErr", 0f);
			m_Variables.Add("ScalerNAveragedBurstPower", 0f);
			m_Variables.Add("ScalerNPeakBurstPower", 0f);
			m_Variables.Add("ScalerAcPilotRmsEvm", 0f);
			m_Variables.Add("ScalerAcDataRmsEvm", 0f);
			// Diagnostic logging defaults: parameter dump off, engine logging off, overwrite on.
			m_Variables.Add(NameStrings.BebopDiagLogParameters, false);
			m_Variables.Add(NameStrings.BebopDiagLogOn, false);
			m_Variables.Add(NameStrings.BebopDiagLogOverwrite, true);
			// Burst counters and search states for the two segments, plus the segment selector and
			// the external-detection switch, which defaults to true.
			m_Variables.Add(NameStrings.BurstNumber, 0);
			m_Variables.Add(NameStrings.BurstNumberSegm2, 0);
			m_Variables.Add(NameStrings.BurstState, 0);
			m_Variables.Add(NameStrings.BurstStateSegm2, 0);
			m_Variables.Add(NameStrings.InputDataSegm2, false);
			m_Variables.Add(NameStrings.ExternalBurstDetect, true);
			// 11ax in-band emission trace, unused-tone trace and index variables.
			m_Variables.Add("ofdm11axInBandEmissionV", m_ofdm11axInBandEmissionV);
			m_Variables.Add("ofdm11axUnusedToneEvmV", m_ofdm11axUnusedToneEvmV);
			m_Variables.Add("ofdm11axIbemActRuIdx", 0);
			m_Variables.Add("ofdm11axTPE", 0d);
			m_Variables.Add(NameStrings.IgnoreInvalidBurst, false);
		}

		/// <summary>
		/// allocate/re-allocate array segment buffers to some arrays, which indicates that OnAllocateArraySegments
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			// Runs the base allocation before reserving this class's buffers.
			base.OnAllocateArraySegments(sender, args);
			DoOnAllocateArraySegments();
		}
		/// <summary>
		/// allocate/re-allocate array segment buffers to internal arrays
		/// </summary>
		protected virtual void DoOnAllocateArraySegments()
		{
			// AllocSegment reserves each buffer's capacity and Resize(0) leaves its length at 0,
			// so the MaxLength clamps in the Put* helpers come from these sizes.
			AllocSegment(m_mcFilterOutV, 2 * IoUtils.MaxIQPoints).Resize(0);
			AllocSegment(m_ofdmMeasureDataV, MAX_SUBFRAME_INFO_LENGTH * 2).Resize(0);
			AllocSegment(m_ofdmEvmIqV, MAX_SUBFRAME_INFO_LENGTH * 2).Resize(0);
			// Eight times MAX_SUBFRAME_INFO_LENGTH, i.e. 20040000 floats for the demodulated bits.
			AllocSegment(m_ofdmDemodBitsV, MAX_SUBFRAME_INFO_LENGTH * 8).Resize(0);
			AllocSegment(m_ofdm11nHtSigBitV, MAX_HISTG_LENGTH).Resize(0);
			AllocSegment(m_ofdm11acVhtSigABitV, MAX_HISTG_LENGTH).Resize(0);
			AllocSegment(m_ofdm11axHESigABitV, MAX_HESTGA_LENGTH).Resize(0);
			AllocSegment(m_ofdm11axHESigBBitV1, MAX_HESIGB_CH_LENGTH).Resize(0);
			AllocSegment(m_ofdm11axHESigBBitV2, MAX_HESIGB_CH_LENGTH).Resize(0);
			// Capacity 192 for the VHT-SIG-B bits, set inline.
			AllocSegment(m_ofdm11acVhtSigBBitV, 192).Resize(0);
			AllocSegment(m_ofdm11nLSigBitV, MAX_LSTG_LENGTH).Resize(0);
			AllocSegment(m_ofdm11NSubcarTypeV, MAX_SUBCARRIER_LENGTH).Resize(0);
			AllocSegment(m_ofdm11axSubcarTypeV, MAX_SUBCARRIER_LENGTH).Resize(0);

			AllocSegment(m_ofdm11NBurstInfoV, MAX_BURSTINFO_LENGTH).Resize(0);
			AllocSegment(m_ofdm11acUserInfoV, MAX_USERINFO_LENGTH).Resize(0);

			AllocSegment(m_ofdmPreambleFreqErrV, MAX_PreambleFreqErr_LENGTH).Resize(0);
			AllocSegment(m_ofdmIqImbalanceV, MAX_SUBCARRIER_LENGTH).Resize(0);
			AllocSegment(m_ofdmIqQuarErrorV, MAX_SUBCARRIER_LENGTH).Resize(0);
			AllocSegment(m_ofdmIqTimeSkewV, MAX_SUBCARRIER_LENGTH).Resize(0);
			AllocSegment(m_ofdmStatePositionV, MAX_CONSTELLATION).Resize(0);
			AllocSegment(m_ofdm11ahTravelPilotLocV, MAX_TRAVEL_PILOT_LOC).Resize(0);
			AllocSegment(m_sigBitsVector, MAX_LSTG_LENGTH).Resize(0);
			AllocSegment(m_macHeaderByteV, MAX_MAC_HEADER_LENGTH).Resize(0);

			// DSSS chip traces; the measured data is twice MAX_CHIP_LENGTH for its two floats per
			// chip.
			AllocSegment(m_dsssEvmV, MAX_CHIP_LENGTH).Resize(0);
			AllocSegment(m_dsssMagErrorV, MAX_CHIP_LENGTH).Resize(0);
			AllocSegment(m_dsssPhaseErrorV, MAX_CHIP_LENGTH).Resize(0);
			AllocSegment(m_dsssMeasureDataV, MAX_CHIP_LENGTH * 2).Resize(0);
			AllocSegment(m_dsssPreambleDemodBitsV, MAX_Preamble_LENGTH).Resize(0);
			AllocSegment(m_dsssHeaderDemodBitsV, MAX_Header_LENGTH).Resize(0);
			AllocSegment(m_dsssDataUnitDemodBitsV, MAX_CHIP_LENGTH).Resize(0);

			// Capacity 128 for the legacy equalizer response.
			AllocSegment(m_equalizationFreqResponseV, 1 * 128).Resize(0);
			AllocSegment(m_eqFreqVFor11NV, MAX_CONSTELLATION).Resize(0);
			// Room for 20000 floats, i.e. up to 10000 start and length pairs per segment.
			AllocSegment(m_burstLocationV, 20000).Resize(0);
			AllocSegment(m_burstLocationTwo80V, 20000).Resize(0);
			// Sized like the input data, since the noise-correction average holds one burst of
			// interleaved samples.
			AllocSegment(m_AveragedInputData, 2 * IoUtils.MaxIQPoints).Resize(0);

			// 16384 floats for each beamforming calibration trace.
			AllocSegment(m_ofdm11acTxBFAngleV, 16384).Resize(0);
			AllocSegment(m_ofdm11acTxBFMagV, 16384).Resize(0);
			AllocSegment(m_ofdm11axInBandEmissionV, MAX_SUBCARRIER_LENGTH_FOFDM).Resize(0);
			AllocSegment(m_ofdm11axUnusedToneEvmV, MAX_RU_LENGTH).Resize(0);
		}
		/// <summary>
		/// initialize arrays, including arraysegmentex and non-arraysegmentex arrays.
		/// </summary>
		protected virtual void InitializeArrays()
		{
			// Sets every buffer's length to 0 and keeps its capacity; variables and table entries
			// are left as they are.
			m_ofdmMeasureDataV.Resize(0);
			m_ofdmEvmIqV.Resize(0);
			m_ofdmDemodBitsV.Resize(0);
			m_ofdm11nHtSigBitV.Resize(0);
			m_ofdm11acVhtSigABitV.Resize(0);
			m_ofdm11axHESigABitV.Resize(0);
			m_ofdm11axHESigBBitV1.Resize(0);
			m_ofdm11axHESigBBitV2.Resize(0);
			m_ofdm11acVhtSigBBitV.Resize(0);
			m_ofdm11nLSigBitV.Resize(0);
			m_ofdm11NSubcarTypeV.Resize(0);
			m_ofdm11axSubcarTypeV.Resize(0);
			m_ofdm11NBurstInfoV.Resize(0);
			m_ofdm11acUserInfoV.Resize(0);

			m_ofdmPreambleFreqErrV.Resize(0);
			m_ofdmIqImbalanceV.Resize(0);
			m_ofdmIqQuarErrorV.Resize(0);
			m_ofdmIqTimeSkewV.Resize(0);
			m_ofdmStatePositionV.Resize(0);
			m_ofdm11ahTravelPilotLocV.Resize(0);
			m_sigBitsVector.Resize(0);
			m_macHeaderByteV.Resize(0);

			m_dsssEvmV.Resize(0);
			m_dsssMagErrorV.Resize(0);
			m_dsssPhaseErrorV.Resize(0);
			m_dsssMeasureDataV.Resize(0);
			m_dsssPreambleDemodBitsV.Resize(0);
			m_dsssHeaderDemodBitsV.Resize(0);
			m_dsssDataUnitDemodBitsV.Resize(0);

			m_equalizationFreqResponseV.Resize(0);
			m_eqFreqVFor11NV.Resize(0);
			m_burstLocationV.Resize(0);
			m_burstLocationTwo80V.Resize(0);
			// The filter output is emptied here as well, although DoOnAllocateArraySegments also
			// empties it.
			m_mcFilterOutV.Resize(0);
			m_AveragedInputData.Resize(0);

			m_ofdm11acTxBFAngleV.Resize(0);
			m_ofdm11acTxBFMagV.Resize(0);
			m_ofdm11axInBandEmissionV.Resize(0);
			m_ofdm11axUnusedToneEvmV.Resize(0);
		}

		/// <summary>
		/// notifies the handler that he is enabled/disabled
		/// </summary>
		public override bool Enabled
		{
			// Returns the base field that base.Enabled sets in the setter.
			get { return m_Enabled; }
			set
			{
				// The base flag is set before the lock, so Execute may see the new value while
				// resources are still being prepared or released.
				base.Enabled = value;
				// we use m_lock only here to make sure that PrepareResources and ReleaseResources are ensured to be always called
				// no matter when handler being disabled, cause in this way we can resotre some other things. 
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

		/// <summary>
		/// Is called right after a measurement is chosen. Therefore the measurement can inform the handlers which 
		/// panels are visible, which are hidden and which panels are enabled.
		/// </summary>
		/// <param name="obj"></param>
		public override void Initialize(IMac obj)
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "WlanBebopModHandler");

			// Buffers are emptied even without an engine interface; the output tables are rebuilt
			// only when one exists, because Hashtable.Add throws on a duplicate key and
			// ClearBebopInterface must empty them first.
			InitializeArrays();
			if (BebopInterface != null)
			{
				ClearBebopInterface();
				ConstructOutputDataEvm(m_outputData);
				ConstructOutputDataScaler(m_outputDataScaler);
				ConstructOutputDataBurstDetect(m_outputBurstDetect, m_burstLocationV);
				ConstructOutputDataBurstDetect(m_outputBurstDetectTwo80, m_burstLocationTwo80V);
				ConstructOutputDataMcFilter(m_outputMcFilter);
				// Picks the mediator for the current mode, so Initialize must follow any change to
				// WlanBebopModeName.
				InitBebopMediator();
			}
		}

		/// <summary>
		/// function to be executed in the very first run
		/// </summary>
		public override void Setup()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "WlanBebopModHandler");
			// Mediator and EVM measurement are set even when the handler is disabled; only the run
			// flags below depend on m_Enabled.
			InitBebopMediator();
			InitBebopEvm();

			if (!m_Enabled)
			{
				return;
			}

			m_aborted = false;
			// Clearing m_aborted re-arms every step that checks it, and m_isRestarted makes the
			// next Apply* call push its full table and call init.
			m_isRestarted = true;
		}

		/// <summary>
		/// handler action on an incoming acquisition
		/// </summary>
		public override void Execute()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "WlanBebopModHandler");
			// A disabled or aborted handler skips the run entirely, so OnCompleted is not raised.
			if (!m_Enabled || m_aborted)
			{
				return;
			}

			ExecuteTask();
		}

		/// <summary>
		/// task to be executed upon a change in the traces
		/// </summary>
		protected virtual void ExecuteTask()
		{
			// Filtering, burst-list clearing and burst search happen only for a new acquisition;
			// later passes over the same data go straight to demodulation.
			if ((bool)m_Variables[NameStrings.NewAcquistion].Value)
			{
				// The filter runs first because burst search and SetInputData both read its output
				// when UseMcFilt is true.
				if ((bool)m_Variables[NameStrings.UseMcFilt].Value)
				{
					ExecuteTaskMcFilter();
				}
				// Only the active segment's burst list is cleared, so the other segment keeps its
				// bursts from earlier runs.
				if (!(bool)m_Variables[NameStrings.InputDataSegm2].Value)
				{
					m_burstLocationV.Resize(0);
				}
				else {
					m_burstLocationTwo80V.Resize(0);
				}

				// Both counts default to 1 and are replaced by the detected count when the burst
				// search runs.
				m_Variables[NameStrings.BurstNumber].Value = 1;
				m_Variables[NameStrings.BurstNumberSegm2].Value = 1;
				m_ExternalBurstFound = true;																	//default true
				// When neither flag is set no search runs, m_BurstLength keeps its previous value
				// and demodulation proceeds with the current burst lists.
				if (((bool)m_Variables[NameStrings.ExternalBurstDetect].Value) || (bool)m_Variables[NameStrings.IgnoreInvalidBurst].Value)
				{
					m_BurstLength = -999;
					ExecuteTaskBurstSearch();
				}	
			}

			// When the search found nothing, demodulation is skipped but OnCompleted still fires,
			// and BebopErrorID then returns 3000.
			if (m_ExternalBurstFound)
			{
				ExecuteTaskDemodulate();
			}

			// Cleared only after a full pass, so from now on each Apply* method pushes its table
			// only when a value changed.
			m_isRestarted = false;

			OnCompleted();
		}
		/// <summary>
		/// Task for the multicarrier filtering followed by a burstSearch
		/// </summary>
		protected void ExecuteTaskMcFilter()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute multi-carrier filter", "WlanBebopModHandler");
			// The multicarrier filter runs inside the burst-detect measurement with UseMcFilt true
			// and DoBurstSearch false.
			InitBebopMultiBurst();
			ApplyMcFilterInputs();

			SetMcFilterInputData();

			// The abort check comes after the inputs are set, so an abort during setup still stops
			// go() from running.
			if (m_aborted)
			{
				return;
			}
			BebopInterface.go();
			m_error = BebopInterface.reportError();
			// getOutputData fills m_mcFilterOutV through the wrapper built by
			// ConstructOutputDataMcFilter.
			BebopInterface.getOutputData(m_outputMcFilter);
		}
		/// <summary>
		/// Task to be executed when BurstSearching is enabled and MultiCarr Filter is disabled
		/// </summary>
		protected virtual void ExecuteTaskBurstSearch()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute Burst Search", "WlanBebopModHandler");
			if(!(bool)m_Variables[NameStrings.UseMcFilt].Value)  //avoid double initialization of iqmc filt
			{
				InitBebopMultiBurst();
			}
			// Parameters are applied before input data, matching the order in the filter and EVM
			// tasks.
			ApplyMultiBurstInputs();
			SetMultiBurstInputData();

			if (m_aborted)
			{
				return;
			}
			// go() runs the search over the data set by SetMultiBurstInputData, which is the
			// filter output when UseMcFilt is true.
			BebopInterface.go();
			m_error = BebopInterface.reportError();
			//Segment after 80
			if ((bool)m_Variables[NameStrings.InputDataSegm2].Value)
			{
				// Reading into the Two80 table fills m_burstLocationTwo80V through its wrapper.
				BebopInterface.getOutputData(m_outputBurstDetectTwo80);

				// Each burst takes two floats, so e.g. 6 floats give 3 bursts.
				m_Variables[NameStrings.BurstNumberSegm2].Value = m_burstLocationTwo80V.Length / 2;
				// Stored as a boxed value here; SetInputData later unboxes it as int, so the
				// engine must report an int.
				m_Variables[NameStrings.BurstStateSegm2].Value = m_outputBurstDetectTwo80[NameStrings.BurstState];
				// Only an empty list together with state 1 counts as no burst; an empty list with
				// any other state leaves m_ExternalBurstFound true and demodulation still runs.
				if ((m_burstLocationTwo80V.Length == 0) && ((int)m_outputBurstDetectTwo80[NameStrings.BurstState] == 1))
				{
					m_error = 3000;
					m_ExternalBurstFound = false;
				}
			}

			//Segment before 80
			else
			{
				BebopInterface.getOutputData(m_outputBurstDetect);

				// Same steps as the Two80 branch, for the first segment's buffer and counters.
				m_Variables[NameStrings.BurstNumber].Value = m_burstLocationV.Length / 2;
				m_Variables[NameStrings.BurstState].Value = m_outputBurstDetect[NameStrings.BurstState];
				if ((m_burstLocationV.Length == 0) && ((int)m_outputBurstDetect[NameStrings.BurstState] == 1))
				{
					m_error = 3000;
					m_ExternalBurstFound = false;
				}
			}

			ArraySegmentEx<float> burstLocationV;
			int numBurst = 0;
			if ((bool)m_Variables[NameStrings.InputDataSegm2].Value)
			{
				burstLocationV = m_burstLocationTwo80V;
			}
			else
			{
				burstLocationV = m_burstLocationV;
			}
			// Recomputed from the active buffer so m_BurstLength matches the segment just
			// searched.
			numBurst = burstLocationV.Length / 2;
			if (m_ExternalBurstFound && numBurst >= 1)
			{
				// Element 1 is the first burst's length, e.g. [1200, 800, 5000, 800] gives 800.
				m_BurstLength = burstLocationV[1];
			}
			else
			{
				m_BurstLength = -999;
			}
		}

		/// <summary>
		/// Execute EVM Measurements
		/// </summary>
		protected void ExecuteTaskDemodulate()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute demoluate task", "WlanBebopModHandler");
			// Switches back to EVM only when this run's filter or burst search switched to
			// burstdetect, or when RadioStdAuto is set; otherwise the EVM measurement stays from
			// the previous run.
			if (((bool)m_Variables[NameStrings.NewAcquistion].Value && ((bool)m_Variables[NameStrings.ExternalBurstDetect].Value || (bool)m_Variables[NameStrings.UseMcFilt].Value || (bool)m_Variables[NameStrings.IgnoreInvalidBurst].Value)) || m_RadioStdAuto)
			{
				InitBebopEvm();
			}

			// Parameters go in before the IQ data and burst locations, so an init triggered by
			// ApplyEvmInputs happens before the inputs are set.
			ApplyEvmInputs();

			if (m_aborted)
			{
				return;
			}
			SetInputData();

			// The diagnostic parameter dump runs after the parameters and inputs are set, just
			// before go().
			bool dbg = (bool)m_Variables["BebopDiagLogParameters"].Value;
			if (dbg == true)
			{
				BebopDebug.StoreBebopParams(this, m_LogFilePath);
			}

			BebopInterface.go();
			// The error code is kept even when an abort follows, so BebopErrorID reports what the
			// engine returned.
			m_error = BebopInterface.reportError();
			if (m_aborted)
			{
				return;
			}

			// The scaler path returns before m_outputData is read, so trace buffers and non-scaler
			// variables keep their previous contents.
			if ((bool)m_Variables[OfdmNameStrings.ScalerReslutsOnly].Value)
			{
				BebopInterface.getOutputData(m_outputDataScaler);

				GetScalerResultsFor11acTwo80();
				return;
			}
			BebopInterface.getOutputData(m_outputData);

			// OFDM is compared as an int and the other modes as ModeName; DSSS and every unlisted
			// mode use the DSSS reader.
			if ((int)m_Variables["WlanBebopModeName"].Value == (int)ModeName.OFDM)
			{
				GetBebopResultsForOFDM();
			}
			else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N_AC)
			{
				GetBebopResultsFor11N_AC();
			}
			else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11AX)
			{
				// The 11ax reader delegates fully to the 11n/ac reader.
				GetBebopResultsFor11ax();
			}
			else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11AH)
			{
				GetBebopResultsFor11AH();
			}
			else
			{
				GetBebopResultsForDSSS();
			}
		}
		/// <summary>
		/// Prepares all required resources .e.g. arrays
		/// </summary>
		public override void PrepareResources()
		{
			// Same rebuild as Initialize but without checking for a missing interface first;
			// InitBebopMediator performs that check itself.
			InitializeArrays();
			// Clearing the tables first is required because the Construct methods use
			// Hashtable.Add, which throws on existing keys.
			ClearBebopInterface();
			ConstructOutputDataEvm(m_outputData);
			ConstructOutputDataScaler(m_outputDataScaler);
			ConstructOutputDataBurstDetect(m_outputBurstDetect, m_burstLocationV);
			ConstructOutputDataBurstDetect(m_outputBurstDetectTwo80, m_burstLocationTwo80V);
			ConstructOutputDataMcFilter(m_outputMcFilter);
			InitBebopMediator();
		}
		/// <summary>
		/// Releases all required resources
		/// </summary>
		public override void ReleaseResources()
		{
			// Emptying the parameter tables makes the next Apply* call refetch defaults from the
			// engine; output tables stay empty until PrepareResources or Initialize rebuilds them.
			ClearBebopInterface();
			ResetBebopTracesAndScalarResults();
			InitializeArrays();
			// The input variables get fresh one-element arrays, releasing any large acquisition
			// buffer they held.
			m_Variables[NameStrings.InputData].Value = new float[1];
			m_Variables[NameStrings.IFSpanOutputData].Value = new float[1];      //Added for IF Span
		}

		/// <summary>
		/// aborts task execution
		/// </summary>
		protected override void AbortTask()
		{
			// The flag is set first so steps that check it stop before calling go(); abortMeas
			// then stops a measurement already running, and Setup clears the flag again.
			m_aborted = true;
			if (BebopInterface != null)
			{
				BebopInterface.abortMeas();
			}
		}
		#endregion

		#region BebopSupportFunctions

		/// <summary>
		/// sets input data to bebop object, only creating manaevedvector once class scope 
		/// </summary>
		protected virtual void SetMultiBurstInputData()
		{
			if (m_aborted)
			{
				return;
			}
			// With the filter on, burst detection searches the filtered signal rather than the raw
			// acquisition.
			if ((bool)m_Variables[NameStrings.UseMcFilt].Value)
			{
				m_inputVector.Data = m_Variables[NameStrings.McFiltOutV].Value;
			}
			else
			{
				m_inputVector.Data = m_Variables[NameStrings.InputData].Value;
			}
			m_inputVector.Type = "Complex";
			// Two floats per complex sample, e.g. 1000 acquisition points give a length of 2000.
			m_inputVector.Length = ((int)m_Variables[NameStrings.AcquisitionPoints].Value * 2);
			object iqData = m_inputVector;
			BebopInterface.setInputData(NameStrings.VariableSampledV, iqData);
		}
		protected void SetMcFilterInputData()
		{
			if (m_aborted)
			{
				return;
			}
			// Always reads raw InputData, since this feeds the filter itself.
			m_inputVector.Data = m_Variables[NameStrings.InputData].Value;
			m_inputVector.Type = "Complex";
			m_inputVector.Length = ((int)m_Variables[NameStrings.AcquisitionPoints].Value * 2);
			object iqData = m_inputVector;
			BebopInterface.setInputData(NameStrings.VariableSampledV, iqData);
		}
		protected void SetInputData()
		{
			// Same input selection as SetMultiBurstInputData, followed by the burst locations the
			// EVM measurement needs.
			if ((bool)m_Variables[NameStrings.UseMcFilt].Value)
			{
				m_inputVector.Data = m_Variables[NameStrings.McFiltOutV].Value;
			}
			else
			{
				m_inputVector.Data = m_Variables[NameStrings.InputData].Value;
			}
			m_inputVector.Type = "Complex";
			m_inputVector.Length = ((int)m_Variables[NameStrings.AcquisitionPoints].Value * 2);
			object iqData = m_inputVector;
			// The abort check is after the vector is filled but before any samples are changed or
			// sent.
			if (m_aborted)
			{
				return;
			}

			bool evmNoiseCorrection = false;
			evmNoiseCorrection = (bool)m_Variables[NameStrings.EvmNoiseCorrection].Value;
			// This is the same buffer object the input variable holds, so the noise-correction
			// code below rewrites the caller's samples in place.
			ArraySegmentEx<float> arrayIqData = (ArraySegmentEx<float>)m_inputVector.Data;

			ArraySegmentEx<float> burstLocationV;
			int inputIqDataLen = m_inputVector.Length;
			int burstLocationLen = 0;
			int numBurst = 0;
			// The burst list must come from the same segment the burst search used, or the
			// averaging reads the wrong offsets.
			if ((bool)m_Variables[NameStrings.InputDataSegm2].Value)
			{
				burstLocationV = m_burstLocationTwo80V;
			}
			else
			{
				burstLocationV = m_burstLocationV;
			}
			burstLocationLen = burstLocationV.Length;
			numBurst = burstLocationV.Length / 2;

			// Averages all bursts of this acquisition together with earlier ones into one burst,
			// writes that average into the first burst, then copies it over every other burst
			// before sending the data.
			if (evmNoiseCorrection)
			{
				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "evmNoiseCorrection", "WlanBebopModHandler");
				// Burst length in samples taken from element 1 and doubled to count floats, e.g.
				// 800 samples become 1600; with an empty list it is 0 and every loop below does
				// nothing.
				int onebusrstLen = burstLocationLen > 1 ? (int)burstLocationV[1] : 0;
				onebusrstLen = onebusrstLen * 2;
				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "onebusrstLen = " + onebusrstLen);

				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "m_SumBurstNumber = " + m_SumBurstNumber);

				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "m_SumBurstNumber = " + numBurst);
				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "m_AveragedInputData.Length = " + m_AveragedInputData.Length);
				for (int i = 0; i < numBurst; i++)
				{
					System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "burstLocationV[" + (2 * i).ToString() + " ] = " + burstLocationV[(2 * i)]);
					System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "burstLocationV[" + (2 * i + 1).ToString() + " ] = " + burstLocationV[(2 * i + 1)]);
				}

				// The average buffer is sized and zeroed only when FirstRunBebop was set; later
				// runs reuse that length.
				if (m_FirstRunBebop)
				{
					System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "in FirstRunBbeop = " + m_FirstRunBebop);
					m_AveragedInputData.Resize(onebusrstLen);
					for (int i = 0; i < onebusrstLen; i++)
					{
						m_AveragedInputData[i] = 0;
					}
					m_FirstRunBebop = false;
				}

				int repIndex = 0;

				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "calculate averaged inputdata");
				for (int i = 0; i < onebusrstLen; i++)
				{
					float waveMean = 0;
					for (int j = 0; j < numBurst; j++)
					{
						// Burst j starts at float 2 * start, so offset i of burst j is 2 *
						// burstLocationV[2j] + i.
						repIndex = (int)burstLocationV[(j) * 2] * 2 + i;
						waveMean += arrayIqData[repIndex];
					}
					// Running mean weighted by burst counts: with 2 bursts already averaged at 0.5
					// and two new values 1.0 and 2.0, the result is (3.0 + 0.5 * 2) / 4 = 1.0.
					waveMean = (waveMean + m_AveragedInputData[i] * m_SumBurstNumber) / (m_SumBurstNumber + numBurst);
					// The mean replaces the first burst's sample and is kept as the new running
					// average.
					repIndex = (int)burstLocationV[0] * 2 + i;
					arrayIqData[repIndex] = waveMean;
					m_AveragedInputData[i] = waveMean;
				}
				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "End calculate averaged inputdata End");
				// Updated after the loop so every offset in this pass uses the same old weight.
				m_SumBurstNumber = m_SumBurstNumber + numBurst;
				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "copy oneburst to other bursts", "WlanBebopModHandler");
				// After this loop every burst in the acquisition holds the same averaged samples.
				for (int i = 0; i < onebusrstLen; i++)
				{
					repIndex = (int)burstLocationV[0] * 2 + i;
					float onBurstValue = arrayIqData[repIndex];
					for (int j = 1; j < numBurst; j++)
					{
						repIndex = (int)burstLocationV[(j) * 2] * 2 + i;
						arrayIqData[repIndex] = onBurstValue;
					}
				}
				System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "End copy oneburst to other bursts End", "WlanBebopModHandler");
			}
			else
			{
				// Turning correction off discards the running count, so a later corrected run
				// starts a new average once FirstRunBebop is set again.
				m_FirstRunBebop = false;
				m_SumBurstNumber = 0;
			}

			// iqData is the reused m_inputVector, now holding any averaged samples.
			BebopInterface.setInputData(NameStrings.VariableSampledV, iqData);

			// Burst locations are sent as a new wrapper around the segment's buffer, and the state
			// goes in under "burstState", a different text from the "searchState" output key.
			if ((bool)m_Variables[NameStrings.InputDataSegm2].Value)										//Segment TWO
			{
				BebopInterface.setInputData(NameStrings.BurstLocation, new ManagedVector() { Data = m_burstLocationTwo80V });
				BebopInterface.setInputData("burstState", (int)m_Variables[NameStrings.BurstStateSegm2].Value);
			}
			else																							//Segment 1 only
			{
				BebopInterface.setInputData(NameStrings.BurstLocation, new ManagedVector() { Data = m_burstLocationV });
				BebopInterface.setInputData("burstState", (int)m_Variables[NameStrings.BurstState].Value);

			}

			BebopInterface.setInputData("burstIndx", (int)m_Variables[NameStrings.BurstIndex].Value);
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "burstIndx = " + (int)m_Variables[NameStrings.BurstIndex].Value);
		}

		/// <summary>
		/// sets and applies the multiburst detection parated, wlan EVM mediator interprets the burstsearch boolean
		/// </summary>
		protected virtual void ApplyMultiBurstInputs()
		{
			if (m_aborted)
			{
				return;
			}
			// The burst-detect table is fetched from the engine only while empty, after which it
			// is edited in place.
			if (m_paraBurstDetect.Count == 0)
			{
				BebopInterface.getParameterData(m_paraBurstDetect, true);
			}
			m_parameterChanged = false;
			// Search-mode values are the opposite of those set by ApplyMcFilterInputs, so after a
			// filter run this always reports a change and reruns init.
			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.DoBurstSearch, true);
			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.UseMcFilt, false);
			// DetBurstNum must be a boxed int and DetAllBursts a boxed bool, or the unboxing casts
			// throw.
			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.DetBurstNum, (int)m_Variables[NameStrings.DetBurstNum].Value);
			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.DetAllBursts, (bool)m_Variables[NameStrings.DetAllBursts].Value);

			if (!(m_aborted))
			{
				// setParameterData and init run together and only when needed, because init
				// follows each push.
				if (m_isRestarted || m_parameterChanged)
				{
					BebopInterface.setParameterData(m_paraBurstDetect);
					BebopInterface.init();
				}
			}
		}

		/// <summary>
		/// set and applies parameters to the mcFilter
		/// </summary>
		private void ApplyMcFilterInputs()
		{
			if (m_aborted)
			{
				return;
			}
			if (m_paraBurstDetect.Count == 0)
			{
				BebopInterface.getParameterData(m_paraBurstDetect, true);
			}
			// Reset here so only changes made by this method decide whether init reruns.
			m_parameterChanged = false;

			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.UseMcFilt, true);							//Set to multicarr filt spec
			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.DoBurstSearch, false);						//Don't detect bursts within burstsearch functionality
			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.PassBandBw, (double)m_Variables[NameStrings.PassBandBw].Value);
			// The filter's input sampling frequency comes from the legacy OFDM sampling-frequency
			// variable, not from the InSmpFreq variable.
			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.InSmpFreq, (double)m_Variables[OfdmNameStrings.SmpFreq].Value);
			m_parameterChanged |= ApplyBebopParameter(m_paraBurstDetect, NameStrings.TransBandBw, (double)m_Variables[NameStrings.TransBandBw].Value);

			// Pushes the filter settings only on the first pass after Setup or when one of the
			// values above changed.
			if (!(m_aborted))
			{
				if (m_isRestarted || m_parameterChanged)
				{
					BebopInterface.setParameterData(m_paraBurstDetect);
					BebopInterface.init();
				}
			}
		}
		/// <summary>
		/// sets and applies EVM measurement based actions on input data, internal bursts are detectable, but what we use internal detection the radioStandard is implicit
		/// </summary>
		public virtual void ApplyEvmInputs()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "WlanBebopModHandler");
			if (m_aborted)
			{
				return;
			}

			// Logging flags go straight to the engine on each call and do not count toward
			// m_parameterChanged.
			BebopInterface.setParameterData("bebopLogOn", (bool)m_Variables[NameStrings.BebopDiagLogOn].Value);	
			BebopInterface.setParameterData("bebopLogOverwrite", (bool)m_Variables[NameStrings.BebopDiagLogOverwrite].Value);

			// Each branch below fills its own table: fetch defaults when empty, clear the change
			// flag, apply values, then push and init only when restarted or changed.
			if ((int)m_Variables["WlanBebopModeName"].Value == (int)ModeName.OFDM)
			{
				if (m_parameterData11a.Count == 0)
				{
					BebopInterface.getParameterData(m_parameterData11a, true);
				}
				m_parameterChanged = false;

				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.DataModAuto, (bool)m_Variables[OfdmNameStrings.DataModAuto].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.DataModFmtIn, (int)m_Variables[OfdmNameStrings.DataModFmtIn].Value);
				// With handler-side detection the engine's own search is turned off, because the
				// burst locations are supplied by SetInputData.
				if ((bool)m_Variables[NameStrings.ExternalBurstDetect].Value)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.DoBurstSearching, false);
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.DoBurstSearching, (bool)m_Variables[OfdmNameStrings.DoBurstSearching].Value);
				}
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.EqTraining, (int)m_Variables[OfdmNameStrings.EqTraining].Value);
				// Guard interval, sampling frequency, subcarrier spacing and symbol-time adjust
				// are sent as float after unboxing as double.
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.GuardIntervalLength, (float)(double)m_Variables[OfdmNameStrings.GuardIntervalLength].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.MaximumResultLength, (int)m_Variables[OfdmNameStrings.MaximumResultLength].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.MeasInterval, (int)m_Variables[OfdmNameStrings.MeasInterval].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.MeasOffset, (int)m_Variables[OfdmNameStrings.MeasOffset].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.MirrorFreq, (bool)m_Variables[OfdmNameStrings.MirrorFreq].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.ResultLengthAuto, (bool)m_Variables[OfdmNameStrings.ResultLengthAuto].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.ResLenIn, (int)m_Variables[OfdmNameStrings.ResLenIn].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.SmpFreq, (float)(double)m_Variables[OfdmNameStrings.SmpFreq].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.OfdmStd, (int)m_Variables[OfdmNameStrings.OfdmStd].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.SubcarrierIndex, (int)m_Variables[OfdmNameStrings.SubcarrierIndex].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.SubcarrierSel, (int)m_Variables[OfdmNameStrings.SubcarrierSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.SubcarrierSpacing, (float)(double)m_Variables[OfdmNameStrings.SubcarrierSpacing].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.SymTimeAdj, (float)(double)m_Variables[OfdmNameStrings.SymTimeAdj].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.OfdmSyncType, (int)m_Variables[OfdmNameStrings.OfdmSyncType].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.TrkAmp, (bool)m_Variables[OfdmNameStrings.TrkAmp].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.TrkPhase, (bool)m_Variables[OfdmNameStrings.TrkPhase].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.TrkTiming, (bool)m_Variables[OfdmNameStrings.TrkTiming].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.UndoEq, (bool)m_Variables[OfdmNameStrings.UndoEq].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11a, OfdmNameStrings.OfdmEnableDecode, (bool)m_Variables[OfdmNameStrings.OfdmEnableDecode].Value);

				if (!(m_aborted))
				{
					if (m_isRestarted || (m_parameterChanged))
					{
						BebopInterface.setParameterData(m_parameterData11a);
						BebopInterface.init();
					}
				}
			}
			else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N_AC)
			{
				if (m_parameterData11n.Count == 0)
				{
					BebopInterface.getParameterData(m_parameterData11n, true);
				}
				m_parameterChanged = false;

				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmDataModSel, (int)m_Variables[OfdmNameStrings.FofdmDataModSel].Value);
				// Sends the engine's format code rather than the enum value, e.g. QAM1024 becomes
				// 6 and BPSK becomes 0.
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmDataModFmt, GetModFmtInBebop(true));
				if ((bool)m_Variables[NameStrings.ExternalBurstDetect].Value)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmDoBurstSearch, false);
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmDoBurstSearch, (bool)m_Variables[OfdmNameStrings.FofdmDoBurstSearch].Value);
				}
				// Burst mode is fixed to true, and the equalizer mode on the next lines is fixed
				// to LEAST_SQUARES for this branch.
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmBurstMode, true);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmEqTraining, (int)m_Variables[OfdmNameStrings.FofdmEqTraining].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmEqMode, (int)EqMode.LEAST_SQUARES);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmGuardInterval, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmGuardInterval].Value));
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acGuardIntervalSel, (int)m_Variables[OfdmNameStrings.Ofdm11acGuardIntervalSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmMaximumResultLength, (int)m_Variables[OfdmNameStrings.FofdmMaximumResultLength].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmMeasInterval, (int)m_Variables[OfdmNameStrings.FofdmMeasInterval].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmMeasOffset, (int)m_Variables[OfdmNameStrings.FofdmMeasOffset].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmMirrorFreq, (bool)m_Variables[OfdmNameStrings.FofdmMirrorFreq].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmResLenIn, (int)m_Variables[OfdmNameStrings.FofdmResLenIn].Value);
				// The selector sent to the engine is 2 when NFromStg is set, 0 when auto,
				// otherwise 1; e.g. NFromStg false and auto false give 1.
				bool bIsN = (bool)m_Variables[OfdmNameStrings.NFromStg].Value;
				bool resultLengthAuto = (bool)m_Variables[OfdmNameStrings.FofdmResultLengthAuto].Value;
				if (bIsN)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmResultLengthAuto, 2);
				}
				else if (resultLengthAuto)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmResultLengthAuto, 0);
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmResultLengthAuto, 1);
				}
				int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
				double sampleFreq = Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSmpFreq].Value);
				// Search length in seconds: 400000 points at 40e6 Hz give 0.01; the division is
				// done in double because sampleFreq is double.
				double searchLen = acquisitionPoints / sampleFreq;
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSmpFreq, sampleFreq);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSearchLen, searchLen);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acFftLength, (int)m_Variables[OfdmNameStrings.Ofdm11acFftLength].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSubcarrierNum, (int)m_Variables[OfdmNameStrings.FofdmSubcarrierNum].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSubcarrierSel, (int)m_Variables[OfdmNameStrings.FofdmSubcarrierSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSubcarrierSpacing, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSubcarrierSpacing].Value));
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSymTimeAdj, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSymTimeAdj].Value));
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSymTimeAdjSel, (int)m_Variables[OfdmNameStrings.FofdmSymTimeAdjSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmTrkAmp, (bool)m_Variables[OfdmNameStrings.FofdmTrkAmp].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmTrkPhase, (bool)m_Variables[OfdmNameStrings.FofdmTrkPhase].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmTrkTiming, (bool)m_Variables[OfdmNameStrings.FofdmTrkTiming].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acTrkMode, (int)m_Variables[OfdmNameStrings.Ofdm11acTrkMode].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acIQEstForSubcar, (bool)m_Variables[OfdmNameStrings.Ofdm11acIQEstForSubcar].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acCompensation, (bool)m_Variables[OfdmNameStrings.Ofdm11acCompensation].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.OfdmIqGainImbalanceCompensation, (bool)m_Variables[OfdmNameStrings.OfdmIqGainImbalanceCompensation].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.OfdmIqQuadratureErrorCompensation, (bool)m_Variables[OfdmNameStrings.OfdmIqQuadratureErrorCompensation].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.OfdmIqTimingSkewCompensation, (bool)m_Variables[OfdmNameStrings.OfdmIqTimingSkewCompensation].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acMIMOUsageType, (int)m_Variables[OfdmNameStrings.Ofdm11acMIMOUsageType].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acUserSel, (int)m_Variables[OfdmNameStrings.Ofdm11acUserSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acFreqSync, (int)m_Variables[OfdmNameStrings.Ofdm11acFreqSync].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmUseEqSmoothing, (bool)m_Variables[OfdmNameStrings.FofdmUseEqSmoothing].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmEqSmoothingLen, (int)m_Variables[OfdmNameStrings.FofdmEqSmoothingLen].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmEqUseLLtf, (bool)m_Variables[OfdmNameStrings.FofdmEqUseLLtf].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSymClkErrComp, (bool)m_Variables[OfdmNameStrings.FofdmSymClkErrComp].Value);
				// Adds the channel and stream settings into the same change flag, so it must run
				// before the push check below.
				OFDM11NChannelConfig();
				
				if (!(m_aborted))
				{
					if (m_isRestarted || (m_parameterChanged))
					{
						BebopInterface.setParameterData(m_parameterData11n);
						BebopInterface.init();
					}
				}
			}
			else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11AH)
			{
				if (m_parameterData11ah.Count == 0)
				{
					BebopInterface.getParameterData(m_parameterData11ah, true);
				}
				m_parameterChanged = false;

				// The 11ah branch follows the 11n/ac steps but uses the 11ah guard-interval, FFT,
				// tracking, IQ and MIMO keys, without the equalizer-smoothing and IQ-compensation
				// keys.
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmDataModSel, (int)m_Variables[OfdmNameStrings.FofdmDataModSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmDataModFmt, GetModFmtInBebop(true));
				if ((bool)m_Variables[NameStrings.ExternalBurstDetect].Value)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmDoBurstSearch, false);
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmDoBurstSearch, (bool)m_Variables[OfdmNameStrings.FofdmDoBurstSearch].Value);
				}
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmBurstMode, true);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmEqTraining, (int)m_Variables[OfdmNameStrings.FofdmEqTraining].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmEqMode, (int)EqMode.LEAST_SQUARES);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmGuardInterval, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmGuardInterval].Value));
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahGuardIntervalSel, (int)m_Variables[OfdmNameStrings.Ofdm11ahGuardIntervalSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmMaximumResultLength, (int)m_Variables[OfdmNameStrings.FofdmMaximumResultLength].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmMeasInterval, (int)m_Variables[OfdmNameStrings.FofdmMeasInterval].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmMeasOffset, (int)m_Variables[OfdmNameStrings.FofdmMeasOffset].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmMirrorFreq, (bool)m_Variables[OfdmNameStrings.FofdmMirrorFreq].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmResLenIn, (int)m_Variables[OfdmNameStrings.FofdmResLenIn].Value);
				bool bIsN = (bool)m_Variables[OfdmNameStrings.NFromStg].Value;
				bool resultLengthAuto = (bool)m_Variables[OfdmNameStrings.FofdmResultLengthAuto].Value;
				if (bIsN)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmResultLengthAuto, 2);
				}
				else if (resultLengthAuto)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmResultLengthAuto, 0);
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmResultLengthAuto, 1);
				}
				int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
				double sampleFreq = Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSmpFreq].Value);
				double searchLen = acquisitionPoints / sampleFreq;
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmSmpFreq, sampleFreq);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmSearchLen, searchLen);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahFFTLen, (int)m_Variables[OfdmNameStrings.Ofdm11ahFFTLen].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmSubcarrierNum, (int)m_Variables[OfdmNameStrings.FofdmSubcarrierNum].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmSubcarrierSel, (int)m_Variables[OfdmNameStrings.FofdmSubcarrierSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmSubcarrierSpacing, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSubcarrierSpacing].Value));
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmSymTimeAdj, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSymTimeAdj].Value));
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmSymTimeAdjSel, (int)m_Variables[OfdmNameStrings.FofdmSymTimeAdjSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmTrkAmp, (bool)m_Variables[OfdmNameStrings.FofdmTrkAmp].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmTrkPhase, (bool)m_Variables[OfdmNameStrings.FofdmTrkPhase].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.FofdmTrkTiming, (bool)m_Variables[OfdmNameStrings.FofdmTrkTiming].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahTrkMIMOType, (int)m_Variables[OfdmNameStrings.Ofdm11ahTrkMIMOType].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahIQEstForSubcar, (bool)m_Variables[OfdmNameStrings.Ofdm11ahIQEstForSubcar].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahIQCompen, (bool)m_Variables[OfdmNameStrings.Ofdm11ahIQCompen].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahMIMOUsageType, (int)m_Variables[OfdmNameStrings.Ofdm11ahMIMOUsageType].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahUserSel, (int)m_Variables[OfdmNameStrings.Ofdm11ahUserSel].Value);
				// Writes the 11ah stream and channel keys into the 11ah table.
				OFDM11NChannelConfig(ModeName.OFDM11AH);													
				
				if (!(m_aborted))
				{
					if (m_isRestarted || (m_parameterChanged))
					{
						BebopInterface.setParameterData(m_parameterData11ah);
						BebopInterface.init();
					}
				}
			}
			else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11AX)
			{
				if (m_parameterData11ax.Count == 0)
				{
					BebopInterface.getParameterData(m_parameterData11ax, true);
				}
				m_parameterChanged = false;
				// The 11ax branch reuses the 11ac variable names for guard-interval selection, FFT
				// length, tracking, IQ estimation and MIMO settings.
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmDataModSel, (int)m_Variables[OfdmNameStrings.FofdmDataModSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmDataModFmt, GetModFmtInBebop(true));
				if ((bool)m_Variables[NameStrings.ExternalBurstDetect].Value)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmDoBurstSearch, false);
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmDoBurstSearch, (bool)m_Variables[OfdmNameStrings.FofdmDoBurstSearch].Value);
				}
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmBurstMode, true);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmEqTraining, (int)m_Variables[OfdmNameStrings.FofdmEqTraining].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmEqMode, (int)EqMode.LEAST_SQUARES);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmGuardInterval, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmGuardInterval].Value));
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acGuardIntervalSel, (int)m_Variables[OfdmNameStrings.Ofdm11acGuardIntervalSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmMaximumResultLength, (int)m_Variables[OfdmNameStrings.FofdmMaximumResultLength].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmMeasInterval, (int)m_Variables[OfdmNameStrings.FofdmMeasInterval].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmMeasOffset, (int)m_Variables[OfdmNameStrings.FofdmMeasOffset].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmMirrorFreq, (bool)m_Variables[OfdmNameStrings.FofdmMirrorFreq].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmResLenIn, (int)m_Variables[OfdmNameStrings.FofdmResLenIn].Value);
				// RU allocation auto-detect is an 11ax-only setting.
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11axRuAllocdAutoDet, (bool)m_Variables[OfdmNameStrings.Ofdm11axRuAllocdAutoDet].Value);

				bool bIsN = (bool)m_Variables[OfdmNameStrings.NFromStg].Value;
				bool resultLengthAuto = (bool)m_Variables[OfdmNameStrings.FofdmResultLengthAuto].Value;
				if (bIsN)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmResultLengthAuto, 2);
				}
				else if (resultLengthAuto)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmResultLengthAuto, 0);
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmResultLengthAuto, 1);
				}
				int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
				double sampleFreq = Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSmpFreq].Value);
				double searchLen = acquisitionPoints / sampleFreq;
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmSmpFreq, sampleFreq);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmSearchLen, searchLen);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acFftLength, (int)m_Variables[OfdmNameStrings.Ofdm11acFftLength].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmSubcarrierNum, (int)m_Variables[OfdmNameStrings.FofdmSubcarrierNum].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmSubcarrierSel, (int)m_Variables[OfdmNameStrings.FofdmSubcarrierSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmSubcarrierSpacing, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSubcarrierSpacing].Value));
				// Unboxed as double, matching the 78125d default.
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11axDataSubcarSpacing, (double)m_Variables[OfdmNameStrings.Ofdm11axDataSubcarSpacing].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmSymTimeAdj, Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSymTimeAdj].Value));
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmSymTimeAdjSel, (int)m_Variables[OfdmNameStrings.FofdmSymTimeAdjSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmTrkAmp, (bool)m_Variables[OfdmNameStrings.FofdmTrkAmp].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmTrkPhase, (bool)m_Variables[OfdmNameStrings.FofdmTrkPhase].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmTrkTiming, (bool)m_Variables[OfdmNameStrings.FofdmTrkTiming].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acTrkMode, (int)m_Variables[OfdmNameStrings.Ofdm11acTrkMode].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acIQEstForSubcar, (bool)m_Variables[OfdmNameStrings.Ofdm11acIQEstForSubcar].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acCompensation, (bool)m_Variables[OfdmNameStrings.Ofdm11acCompensation].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.OfdmIqGainImbalanceCompensation, (bool)m_Variables[OfdmNameStrings.OfdmIqGainImbalanceCompensation].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.OfdmIqQuadratureErrorCompensation, (bool)m_Variables[OfdmNameStrings.OfdmIqQuadratureErrorCompensation].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.OfdmIqTimingSkewCompensation, (bool)m_Variables[OfdmNameStrings.OfdmIqTimingSkewCompensation].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acMIMOUsageType, (int)m_Variables[OfdmNameStrings.Ofdm11acMIMOUsageType].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acUserSel, (int)m_Variables[OfdmNameStrings.Ofdm11acUserSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acFreqSync, (int)m_Variables[OfdmNameStrings.Ofdm11acFreqSync].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11axHELTFMode, (int)m_Variables[OfdmNameStrings.Ofdm11axHELTFMode].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11axHELTFModeSel, (int)m_Variables[OfdmNameStrings.Ofdm11axHELTFModeSel].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11axIsR80M, (bool)m_Variables[OfdmNameStrings.Ofdm11axIsR80M].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11axSigBNums, (int)m_Variables[OfdmNameStrings.Ofdm11axSigBNums].Value);
				// The 11ax mode flag is fixed to true.
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11ax11AXMode, true);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmUseEqSmoothing, (bool)m_Variables[OfdmNameStrings.FofdmUseEqSmoothing].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmEqSmoothingLen, (int)m_Variables[OfdmNameStrings.FofdmEqSmoothingLen].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmEqUseLLtf, (bool)m_Variables[OfdmNameStrings.FofdmEqUseLLtf].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.FofdmSymClkErrComp, (bool)m_Variables[OfdmNameStrings.FofdmSymClkErrComp].Value);
				// Writes the 11ac stream and channel keys into the 11ax table.
				OFDM11NChannelConfig(ModeName.OFDM11AX);
				// The RU helpers report a change whenever the table already has a vector slot
				// under the key, so these lines make every 11ax run push the table and call init.
				m_parameterChanged |= ApplyBebopParameterManagedVector(m_parameterData11ax, OfdmNameStrings.Ofdm11axRuSizeV, (float[])m_Variables[OfdmNameStrings.Ofdm11axRuSizeV].Value);
				m_parameterChanged |= ApplyBebopParameterManagedBitVector(m_parameterData11ax, OfdmNameStrings.Ofdm11axRuActV, (bool[])m_Variables[OfdmNameStrings.Ofdm11axRuActV].Value);
				m_parameterChanged |= ApplyBebopParameterManagedVector(m_parameterData11ax, OfdmNameStrings.Ofdm11axRuUserV, (float[])m_Variables[OfdmNameStrings.Ofdm11axRuUserV].Value);
				m_parameterChanged |= ApplyBebopParameterManagedVector(m_parameterData11ax, OfdmNameStrings.Ofdm11axRuInChanV, (float[])m_Variables[OfdmNameStrings.Ofdm11axRuInChanV].Value);
				m_parameterChanged |= ApplyBebopParameterManagedVector(m_parameterData11ax, OfdmNameStrings.Ofdm11axRuUserNstsV, (float[])m_Variables[OfdmNameStrings.Ofdm11axRuUserNstsV].Value);
				m_parameterChanged |= ApplyBebopParameterManagedVector(m_parameterData11ax, OfdmNameStrings.Ofdm11axRuUserModFmtV, (float[])m_Variables[OfdmNameStrings.Ofdm11axRuUserModFmtV].Value);
				m_parameterChanged |= ApplyBebopParameterManagedVector(m_parameterData11ax, OfdmNameStrings.Ofdm11axRuUserMcsV, (float[])m_Variables[OfdmNameStrings.Ofdm11axRuUserMcsV].Value);
				
				if (!(m_aborted))
				{
					if (m_isRestarted || (m_parameterChanged))
					{
						BebopInterface.setParameterData(m_parameterData11ax);
						BebopInterface.init();
					}
				}
			}
			else //WLAN
			{
				if (m_parameterDataDsss.Count == 0)
				{
					BebopInterface.getParameterData(m_parameterDataDsss, true);
				}
				m_parameterChanged = false;

				// The DSSS branch maps handler variables to engine names spelled out in literals
				// here, not to the DsssNameStrings texts.
				if ((bool)m_Variables[NameStrings.ExternalBurstDetect].Value)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, DsssNameStrings.DoBurstSearching, false);
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, DsssNameStrings.DoBurstSearching, (bool)m_Variables[DsssNameStrings.DoBurstSearching].Value);
				}
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "symbolRate", (float)(double)m_Variables[DsssNameStrings.ChipRate].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "syncTimingAdjust", (double)m_Variables[DsssNameStrings.ClockAdjust].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanDataModAuto", (bool)m_Variables[DsssNameStrings.DataModAuto].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanDataModFmt", (int)m_Variables[DsssNameStrings.DataModFmtIn].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanDescr", (int)m_Variables[DsssNameStrings.Descramble].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanEqFilt", (bool)m_Variables[DsssNameStrings.EqFilt].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanEqFiltLen", (int)m_Variables[DsssNameStrings.EqFiltLen].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "alpha", (float)(double)m_Variables[DsssNameStrings.EqFiltAlpha].Value);
				// Both filter enums become engine strings; ApplyBebopParameter compares strings by
				// value, so an unchanged choice is not a change.
				MeasFilterType measFilterType = (MeasFilterType)m_Variables[DsssNameStrings.MeasFilter].Value;
				if (measFilterType == MeasFilterType.NONE)
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "measFilterType", "NONE");
				}
				else
				{
					m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "measFilterType", "ROOT_RAISED_COSINE");
				}
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanMeasInt", (int)m_Variables[DsssNameStrings.MeasInterval].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanMeasOffset", (int)m_Variables[DsssNameStrings.MeasOffset].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "spectralInversionFlag", (bool)m_Variables[DsssNameStrings.MirrorFreq].Value);
				RefFilterType refFilterType = (RefFilterType)m_Variables[DsssNameStrings.RefFilter].Value;
				switch (refFilterType)
				{
					case RefFilterType.GAUSSIAN:
						m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "refFilterType", "GAUSSIAN");
						break;
					case RefFilterType.RECTANGLE:
						m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "refFilterType", "RECT");
						break;
					default:
						m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "refFilterType", "RAISED_COSINE");
						break;
				}
				// Result length, auto flag and maximum are sent as given; MeasInterval and
				// MeasOffset above are also sent without checks.
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanResLen", (int)m_Variables[DsssNameStrings.ResLenIn].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanResLenAuto", (bool)m_Variables[DsssNameStrings.ResultLengthAuto].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanResLenMax", (int)m_Variables[DsssNameStrings.ResLenMax].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "samplingFrequency", (float)(double)m_Variables[DsssNameStrings.SmpFreq].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanTrkPhase", (bool)m_Variables[DsssNameStrings.TrkPhase].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterDataDsss, "wlanTrkPhaseLen", (int)m_Variables[DsssNameStrings.TrkPhaseLen].Value);


				if (!(m_aborted))
				{
					if (m_isRestarted || (m_parameterChanged))
					{
						BebopInterface.setParameterData(m_parameterDataDsss);
						BebopInterface.init();
					}
				}
			}
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs End", "WlanBebopModHandler");
		}
		public virtual void Apply11nAcSmpFreq()
		{
			// Refreshes only the sampling frequency of the 11n/ac table, and only in OFDM11N_AC
			// mode, calling init when it changed or after a restart.
			if (m_aborted)
			{
				return;
			}
			if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N_AC)
			{
				if (m_parameterData11n.Count == 0)
				{
					BebopInterface.getParameterData(m_parameterData11n, true);
				}
				// Clearing the flag here drops any change recorded by an earlier Apply* call that
				// has not been pushed.
				m_parameterChanged = false;
				double sampleFreq = Convert.ToDouble(m_Variables[OfdmNameStrings.FofdmSmpFreq].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.FofdmSmpFreq, sampleFreq);
				if (!(m_aborted))
				{
					if (m_isRestarted || (m_parameterChanged))
					{
						BebopInterface.setParameterData(m_parameterData11n);
						BebopInterface.init();
					}
				}
			}
		}
		protected virtual void OFDM11NChannelConfig(ModeName mode = ModeName.OFDM11N_AC)
		{
			// Input chains are fixed at 1 and stream selection at 2; this method adds to
			// m_parameterChanged without clearing it, leaving the push to the caller.
			if (mode == ModeName.OFDM11N_AC)
			{
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acInChains, 1);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acStreams, (int)m_Variables[OfdmNameStrings.Ofdm11acStreams].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acStreamsSel, 2);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, OfdmNameStrings.Ofdm11acTxChans, (int)m_Variables[OfdmNameStrings.Ofdm11acTxChans].Value);
			}
			else if (mode == ModeName.OFDM11AH)
			{
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahInChans, 1);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahStreams, (int)m_Variables[OfdmNameStrings.Ofdm11ahStreams].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahStreamsSel, 2);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ah, OfdmNameStrings.Ofdm11ahTxChans, (int)m_Variables[OfdmNameStrings.Ofdm11ahTxChans].Value);
			}
			else if (mode == ModeName.OFDM11AX)
			{
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acInChains, 1);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acStreams, (int)m_Variables[OfdmNameStrings.Ofdm11acStreams].Value);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acStreamsSel, 2);
				m_parameterChanged |= ApplyBebopParameter(m_parameterData11ax, OfdmNameStrings.Ofdm11acTxChans, (int)m_Variables[OfdmNameStrings.Ofdm11acTxChans].Value);
			}
		}
		#endregion

		#region IF Span

		/// <summary>
		/// Task to be executed when IF Span Analysis is enabled
		/// </summary>
		/// <param name="outputIFBW"></param>
		public void ExecuteTaskIFSpan(double outputIFBW)
		{
			// Switches the measurement to IFSPAN; the mediator is set to OFDM11ac in
			// ApplyIFSpanAnalysis, and both stay set after the call until something switches them
			// again.
			BebopInterface.setMeasurement("IFSPAN");
			ApplyIFSpanAnalysis(outputIFBW);
			IFSpanAnalysis();
		}

		private void ApplyIFSpanAnalysis(double outputIFBW)
		{
			// Unlike the EVM path, the IF-span table is refetched from the engine on every call,
			// and then only the two entries below are overwritten.
			BebopInterface.setMediator("OFDM11ac");                                   
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyIFSpanAnalysis", "WlanModAccuracyBebopHandler");
			m_noError = BebopInterface.getParameterData(m_parameterDataIFS, true);
			// Input sampling frequency and requested output bandwidth for the resampler.
			m_parameterDataIFS["IFSpanInputSamplingFreq"] = IFSpanSamplingFreq;                      
			m_parameterDataIFS["IFSpanBW"] = outputIFBW;
			// Input data is set before the parameters are pushed and init runs.
			SetIFSpanInputData();
			m_noError = BebopInterface.setParameterData(m_parameterDataIFS);
			m_noError = BebopInterface.init();
		}

		private void IFSpanAnalysis()
		{
			// initFPU is called before go() on this path only.
			BebopInterface.initFPU();
			BebopInterface.go();
			m_errorIFSpanAnalysis = BebopInterface.reportError();

			// When aborted, the output is not read and the previous IF-span results stay in the
			// variables.
			if (m_aborted)
			{
				return;
			}
			m_noError = BebopInterface.getOutputData(m_outputDataIFS, true);
			// The new sampling frequency is 1.28 times the returned bandwidth, e.g. 80e6 gives
			// 102.4e6.
			IFSpanSamplingFreq = (double)m_outputDataIFS["IFSpanBW"] * 1.28;                                              
			ManagedVector outputIFSpanData = new ManagedVector();                                     
			outputIFSpanData = (ManagedVector)m_outputDataIFS[NameStrings.VariableSampledV];                       
			// Replaces the IF-span output data and changes AcquisitionPoints to half the vector
			// length, e.g. 256000 floats give 128000 points, so later input setters use the
			// resampled count.
			m_Variables[NameStrings.IFSpanOutputData].Value = outputIFSpanData.Data;                  
			m_Variables[NameStrings.AcquisitionPoints].Value = (int)(outputIFSpanData.Length / 2);    
			// The returned time offset is kept in m_IFSpanTimeOffsetUs.
			m_IFSpanTimeOffsetUs = (double)m_outputDataIFS["IfspanTimeOffset"];
		}
		protected void SetIFSpanInputData()
		{
			// The IF-span input is always the raw acquisition, never the filter output.
			m_inputVector.Data = m_Variables[NameStrings.InputData].Value;
			m_inputVector.Type = "Complex";
			m_inputVector.Length = ((int)m_Variables[NameStrings.AcquisitionPoints].Value * 2);
			object iqData = m_inputVector;
			if (m_aborted)
			{
				return;
			}
			BebopInterface.setInputData(NameStrings.VariableSampledV, iqData);
			BebopInterface.setInputData("burstIndx", (int)m_Variables[NameStrings.BurstIndex].Value);
		}
		#endregion
		#region Initialization
		/// <summary>
		/// initializes bebop interface to multiburster measurement configuration
		/// </summary>
		protected void InitBebopMultiBurst()
		{
			// Used by both the multicarrier filter and the burst search.
			BebopInterface.setMeasurement("burstdetect");
		}
		/// <summary>
		/// Initializes the bebop interface to the evm measurement configuration
		/// </summary>
		protected void InitBebopEvm()
		{
			// Called by Setup and by ExecuteTaskDemodulate to return from burstdetect to EVM.
			BebopInterface.setMeasurement("EVM");
		}
		/// <summary>
		/// sets the appropriate measurement mediator based the radio standard and the MIMO computation configuration
		/// </summary>
		protected void InitBebopMediator()
		{
			// Without an interface this does nothing, so mediator selection is skipped until one
			// is attached.
			if (BebopInterface != null)
			{
				if ((int)m_Variables["WlanBebopModeName"].Value == (int)ModeName.OFDM)
				{
					BebopInterface.setMediator("OFDM");
				}
				else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N_AC)
				{
					// MFG selects a variant of the 11ac mediator through the second argument.
					if (((bool)m_Variables["WlanBebopEnableMFG"].Value) == true)
					{
						BebopInterface.setMediator("OFDM11ac", "MFG");
					}
					else
					{
						BebopInterface.setMediator("OFDM11ac");
					}
				}
				else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11AH)
				{
				    BebopInterface.setMediator("OFDM11ah");
				}
				else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11AX)
				{
					BebopInterface.setMediator("OFDM11ax");
				}
				else // default mode
				{
					// DSSS and any mode not listed above use the "WLAN" mediator.
					BebopInterface.setMediator("WLAN");
				}
			}
		}
		#endregion
		#region Output Data Construction
		/// <summary>
		/// clears all related parameter hashtables
		/// </summary>
		protected void ClearBebopInterface()
		{
			// Empty parameter tables make the next Apply* call fetch fresh defaults and treat
			// every value as changed; the IF-span tables are not touched here.
			m_parameterData11a.Clear();
			m_parameterData11n.Clear();
			m_parameterData11ax.Clear();
			m_parameterData11ah.Clear();
			m_parameterDataDsss.Clear();
			m_paraBurstDetect.Clear();
			m_outputData.Clear();
			m_outputDataScaler.Clear();
			m_outputBurstDetect.Clear();
			m_outputMcFilter.Clear();
			m_outputBurstDetectTwo80.Clear();
		}

		/// <summary>
		/// constructs burstdetect output hashtable vectors
		/// </summary>
		/// <param name="outputDataBurstDetect"></param>
		/// <param name="burstLocationV"></param>
		protected void ConstructOutputDataBurstDetect(System.Collections.Hashtable outputDataBurstDetect, ArraySegmentEx<float> burstLocationV)
		{
			// Wraps the buffer passed in, but the Resize below acts on m_burstLocationV whichever
			// buffer was passed; m_burstLocationTwo80V is emptied by InitializeArrays instead.
			ManagedVector vBurstLoc = new ManagedVector() { Data = burstLocationV };
			m_burstLocationV.Resize(0);
			outputDataBurstDetect.Add(NameStrings.BurstLocation, vBurstLoc);
			// The state starts as a boxed int, matching the (int) casts applied after each search.
			outputDataBurstDetect.Add(NameStrings.BurstState, 0);
		}

		/// <summary>
		/// constructs mcfilter output hashtable vector
		/// </summary>
		/// <param name="outputDataMcFilter"></param>
		protected void ConstructOutputDataMcFilter(System.Collections.Hashtable outputDataMcFilter)
		{
			// The filter output buffer is emptied as its wrapper is registered.
			ManagedVector vMcFiltOut = new ManagedVector() { Data = m_mcFilterOutV };
			m_mcFilterOutV.Resize(0);

			outputDataMcFilter.Add(NameStrings.McFiltOutV, vMcFiltOut);
		}

		/// <summary>
		/// constructs scaler-only output default hashtable
		/// </summary>
		/// <param name="outputDataScaler"></param>
		protected void ConstructOutputDataScaler(System.Collections.Hashtable outputDataScaler)
		{
			// Scalar slots hold typed defaults and vector slots hold empty ManagedVector objects,
			// so the scaler reader's casts to ManagedVector and null checks on Data work before
			// the engine fills them.
			outputDataScaler.Add("fofdmFreqErr", 0.0);
			outputDataScaler.Add("fofdmSymClkErr", 0.0);
			outputDataScaler.Add("fofdmEVMPkIdx", 0);
			outputDataScaler.Add("ofdm11acMCS", 0);
			outputDataScaler.Add("fofdmMeasIntOut", 0);
			outputDataScaler.Add("ofdm11acSubcarStdData", 0);
			outputDataScaler.Add("fofdmNormFactor", 0.0);
			outputDataScaler.Add("fofdmDataModFmtOut", 0);
			outputDataScaler.Add("ofdm11acLSIGstat", 0);
			outputDataScaler.Add("ofdm11acStd", 0);
			outputDataScaler.Add("ofdm11acStreamsOut", 0);
			outputDataScaler.Add("fofdmGuardIntOut", 0.0);
			outputDataScaler.Add("ofdmSignalSymbolLength", -999);
			outputDataScaler.Add("ofdmSignalSymbolBurstLength", -999);
			outputDataScaler.Add("fofdmTimeOffset", -999.0);
			outputDataScaler.Add("ofdm11acStdMode", 0);
			outputDataScaler.Add("fofdmIQTimingSkew", new ManagedVector());
			outputDataScaler.Add("fofdmCPE", new ManagedVector());
			outputDataScaler.Add("fofdmCPEDegree", new ManagedVector());
			outputDataScaler.Add("fofdmIQOffset", new ManagedVector());
			outputDataScaler.Add("fofdmEVM", new ManagedVector());
			outputDataScaler.Add("fofdmEVMPk", new ManagedVector());
			outputDataScaler.Add("fofdmIQGainImb", new ManagedVector());
			outputDataScaler.Add("fofdmIQQuadErr", new ManagedVector());
			outputDataScaler.Add("ofdm11acAvgPower", new ManagedVector());
			outputDataScaler.Add("ofdm11acPeakPower", new ManagedVector());
			outputDataScaler.Add("fofdmPilotEVM", new ManagedVector());
			outputDataScaler.Add("fofdmDataEVM", new ManagedVector());
		}
		// constructs evm output hashtable
		protected virtual void ConstructOutputDataEvm(System.Collections.Hashtable outputData)
		{
			// Wrappers point at the preallocated buffers; some buffers get two wrappers
			// (m_ofdmMeasureDataV has one on its own and one inside an array), and some wrappers
			// are registered under several keys.
			ManagedVector vOfdmMeasV = new ManagedVector() { Data = m_ofdmMeasureDataV };
			ManagedVector vOfdmEvmI = new ManagedVector() { Data = m_ofdmEvmIqV };
			ManagedVector vOfdmFreqErr = new ManagedVector() { Data = m_ofdmPreambleFreqErrV };
			ManagedVector vOfdmEqChanFreq = new ManagedVector() { Data = m_equalizationFreqResponseV };
			ManagedVector vOfdm11nSubType = new ManagedVector() { Data = m_ofdm11NSubcarTypeV };
			ManagedVector vOfdm11axSubType = new ManagedVector() { Data = m_ofdm11axSubcarTypeV };
			ManagedVector vOfdm11nBurstInfo = new ManagedVector() { Data = m_ofdm11NBurstInfoV };
			ManagedVector vOfdm11acUserInfo = new ManagedVector() { Data = m_ofdm11acUserInfoV };
			ManagedVector vOfdm11acIqImbalance = new ManagedVector() { Data = m_ofdmIqImbalanceV };
			ManagedVector vOfdm11acIqQuarError = new ManagedVector() { Data = m_ofdmIqQuarErrorV };
			ManagedVector vOfdm11acIqTimeSkew = new ManagedVector() { Data = m_ofdmIqTimeSkewV };
			ManagedVector vOfdm11nStatePos = new ManagedVector() { Data = m_ofdmStatePositionV };
			ManagedVector vOfdm11ahTravelPilotLocV = new ManagedVector() { Data = m_ofdm11ahTravelPilotLocV };
			ManagedVector vOfdm11bEvm = new ManagedVector() { Data = m_dsssEvmV };
			ManagedVector vOfdm11bErr = new ManagedVector() { Data = m_dsssMagErrorV };
			ManagedVector vOfdm11bPhErr = new ManagedVector() { Data = m_dsssPhaseErrorV };
			ManagedVector vOfdm11bMeasured = new ManagedVector() { Data = m_dsssMeasureDataV };
			ManagedBitVector vOfdm11bPreDemodBits = new ManagedBitVector() { Data = m_dsssPreambleDemodBitsV };
			ManagedBitVector vOfdm11bHdrDemodBits = new ManagedBitVector() { Data = m_dsssHeaderDemodBitsV };
			ManagedBitVector vOfdm11bDataDemodBits = new ManagedBitVector() { Data = m_dsssDataUnitDemodBitsV };
			// Multi-chain outputs are one-element wrapper arrays; PutBebop2DVectorIntoArraySegment
			// reads one element by index.
			ManagedVector[] vOfdmMeasured = new ManagedVector[] { new ManagedVector() { Data = m_ofdmMeasureDataV } };
			ManagedVector[] vOfdmEvmIq = new ManagedVector[] { new ManagedVector() { Data = m_ofdmEvmIqV } };
			ManagedBitVector vOfdmDemodBits = new ManagedBitVector() { Data = m_ofdmDemodBitsV };
			ManagedBitVector vHtSigBIts = new ManagedBitVector() { Data = m_ofdm11nHtSigBitV };
			ManagedBitVector vVhtSigABits = new ManagedBitVector() { Data = m_ofdm11acVhtSigABitV };
			ManagedBitVector vHESigABits = new ManagedBitVector() { Data = m_ofdm11axHESigABitV };
			ManagedBitVector vHESigBBits1 = new ManagedBitVector() { Data = m_ofdm11axHESigBBitV1 };
			ManagedBitVector vHESigBBits2 = new ManagedBitVector() { Data = m_ofdm11axHESigBBitV2 };
			ManagedBitVector vVhtSigBBits = new ManagedBitVector() { Data = m_ofdm11acVhtSigBBitV };
			ManagedBitVector vLSigBits = new ManagedBitVector() { Data = m_ofdm11nLSigBitV };
			ManagedVector[] vOfdm11nEqFreq = new ManagedVector[] { new ManagedVector() { Data = m_eqFreqVFor11NV } };
			ManagedBitVector vOfdmSigBits = new ManagedBitVector() { Data = m_sigBitsVector };
			ManagedVector vOfdmMacHeader = new ManagedVector() { Data = m_macHeaderByteV };
			ManagedVector vOfdm11acTxBFCalAngleV = new ManagedVector() { Data = m_ofdm11acTxBFAngleV };
			ManagedVector vOfdm11acTxBFCalMagV = new ManagedVector() { Data = m_ofdm11acTxBFMagV };
			ManagedVector vOfdm11axInBandEmissionV = new ManagedVector() { Data = m_ofdm11axInBandEmissionV };
			ManagedVector vOfdm11axUnusedToneEvmV = new ManagedVector() { Data = m_ofdm11axUnusedToneEvmV };

			// Every wrapped buffer starts empty, so a reader sees no stale trace data before the
			// first getOutputData.
			m_ofdmMeasureDataV.Resize(0);
			m_ofdmEvmIqV.Resize(0);
			m_ofdmPreambleFreqErrV.Resize(0);                       
			m_equalizationFreqResponseV.Resize(0);                  
			m_ofdm11NSubcarTypeV.Resize(0);                         
			m_ofdm11axSubcarTypeV.Resize(0);                        
			m_ofdm11NBurstInfoV.Resize(0);                          
			m_ofdm11acUserInfoV.Resize(0);                          
			m_ofdmIqImbalanceV.Resize(0);                           
			m_ofdmIqTimeSkewV.Resize(0);                            
			m_ofdmIqQuarErrorV.Resize(0);                           
			m_ofdmStatePositionV.Resize(0);                         
			m_ofdm11ahTravelPilotLocV.Resize(0);                    
			m_dsssEvmV.Resize(0);                                   
			m_dsssMagErrorV.Resize(0);                              
			m_dsssPhaseErrorV.Resize(0);                            
			m_dsssMeasureDataV.Resize(0);                           
			m_dsssPreambleDemodBitsV.Resize(0);                     
			m_dsssHeaderDemodBitsV.Resize(0);                       
			m_dsssDataUnitDemodBitsV.Resize(0);                     
			m_ofdmDemodBitsV.Resize(0);                             
			m_ofdm11nHtSigBitV.Resize(0);                           
			m_ofdm11acVhtSigABitV.Resize(0);                        
			m_ofdm11axHESigABitV.Resize(0);
			m_ofdm11axHESigBBitV1.Resize(0);
			m_ofdm11axHESigBBitV2.Resize(0);
			m_ofdm11acVhtSigBBitV.Resize(0);
			m_ofdm11nLSigBitV.Resize(0);                            
			m_eqFreqVFor11NV.Resize(0);                             
			m_sigBitsVector.Resize(0);                              
			m_macHeaderByteV.Resize(0);                             
			m_ofdm11acTxBFAngleV.Resize(0);                         
			m_ofdm11acTxBFMagV.Resize(0);
			m_ofdm11axInBandEmissionV.Resize(0);
			m_ofdm11axUnusedToneEvmV.Resize(0);

			// The same preamble frequency-error wrapper is registered under both the fofdm and the
			// legacy key, so either mode writes m_ofdmPreambleFreqErrV.
			outputData.Add("fofdmPmblFreqErrV", vOfdmFreqErr);
			outputData.Add("fofdmMeasV", vOfdmMeasured);
			outputData.Add("fofdmErrVectV", vOfdmEvmIq);
			outputData.Add("fofdmSymBV", vOfdmDemodBits);
			outputData.Add("fofdmEqChanFreqV", vOfdm11nEqFreq);
			outputData.Add("fofdmIQGainImbSc", vOfdm11acIqImbalance);
			outputData.Add("fofdmIQQuadErrSc", vOfdm11acIqQuarError);
			outputData.Add("fofdmIQTimingSkewSc", vOfdm11acIqTimeSkew);
			// Starts as the int value of Unknown (997) so that the int unboxing in the fofdm
			// readers works before a result arrives.
			outputData.Add("fofdmDataModFmtOut", (int)DataModFmt.Unknown);
			// Null entries are placeholders for getOutputData; GetBebopResultsForFofdmCommon casts
			// several of them to ManagedVector and reads Data, so they must be filled before it
			// runs.
			outputData.Add("fofdmIQTimingSkew", null);
			outputData.Add("fofdmIQOffset", null);
			outputData.Add("fofdmEVM", null);
			outputData.Add("fofdmEVMPk", null);
			outputData.Add("fofdmIQGainImb", null);
			outputData.Add("fofdmIQQuadErr", null);
			outputData.Add("fofdmPilotEVM", null);
			outputData.Add("fofdmDataEVM", null);
			outputData.Add("fofdmGuardIntOut", null);
			outputData.Add("fofdmFreqErr", null);
			outputData.Add("fofdmSymClkErr", null);
			outputData.Add("fofdmEVMPkIdx", null);
			outputData.Add("fofdmMeasIntOut", null);
			outputData.Add("fofdmNormFactor", null);
			outputData.Add("fofdmStatePosV", vOfdm11nStatePos);
			outputData.Add("SIGBitsVector", vOfdmSigBits);
			outputData.Add("MACHEADERVector", vOfdmMacHeader);
			outputData.Add("fofdmCPE", null);
			outputData.Add("fofdmCPEDegree", null);
			outputData.Add("ofdm11acSubcarType", vOfdm11nSubType);
			outputData.Add("ofdm11acBurstInfo", vOfdm11nBurstInfo);
			outputData.Add("ofdm11acHTSIGBV", vHtSigBIts);
			outputData.Add("ofdm11acVHTSIGABV", vVhtSigABits);
			outputData.Add("ofdm11acVHTSIGBBV", vVhtSigBBits);
			outputData.Add("ofdm11acLSIGBV", vLSigBits);
			outputData.Add("ofdm11acHTSIGstat", null);
			outputData.Add("ofdm11acVHTSIGAStat", null);
			outputData.Add("ofdm11acVHTSIGBStat", null);
			outputData.Add("ofdm11acLSIGstat", null);
			outputData.Add("ofdm11acStd", null);
			outputData.Add("ofdm11acStreamsOut", null);
			outputData.Add("ofdm11acMCS", null);
			outputData.Add("ofdm11acSubcarStdData", null);
			outputData.Add("ofdm11acAvgPower", null);
			outputData.Add("ofdm11acPeakPower", null);
			outputData.Add("ofdm11axAvgInBandEmission", null);
			outputData.Add("ofdm11axMaxInBandEmission", null);
			outputData.Add("ofdm11axMaxInBandEmissionIdx", null);
			outputData.Add("ofdm11acStdMode", null);
			outputData.Add("ofdm11axSubCarTypeV", vOfdm11axSubType);
			outputData.Add("ofdm11acTXBFCalAngleV", vOfdm11acTxBFCalAngleV);
			outputData.Add("ofdm11acTXBFGain", null);
			outputData.Add("ofdm11acTXBFCalMagV", vOfdm11acTxBFCalMagV);
			outputData.Add("ofdm11acUserInfo", vOfdm11acUserInfo);
			outputData.Add("ofdm11axHESIGABV", vHESigABits);
			outputData.Add("ofdm11axHESIGBBV1", vHESigBBits1);
			outputData.Add("ofdm11axHESIGBBV2", vHESigBBits2);
			outputData.Add("ofdm11axHESIGAStat", null);
			outputData.Add("ofdm11axHESIGBStat", null);
			outputData.Add("ofdm11axIbemActRuIdx", null);
			outputData.Add("ofdm11axInBandEmissionV", vOfdm11axInBandEmissionV);
			outputData.Add("ofdm11axUnusedToneEvmV", vOfdm11axUnusedToneEvmV);
			outputData.Add("ofdm11axTPE", null);
			// 11ah keys reuse the 11n/ac wrappers, so the engine writes 11ah traces into the same
			// buffers.
			outputData.Add("ofdm11ahSubcarType", vOfdm11nSubType);
			outputData.Add("ofdm11ahBurstInfo", vOfdm11nBurstInfo);
			outputData.Add("ofdm11ahSIGBV", vHtSigBIts);
			outputData.Add("ofdm11ahSIGABV", vVhtSigABits);
			outputData.Add("ofdm11ahSIGBBV", vVhtSigBBits);
			outputData.Add("ofdm11ahSIGStat", null);
			outputData.Add("ofdm11ahSIGAStat", null);
			outputData.Add("ofdm11ahSIGBStat", null);
			outputData.Add("ofdm11ahStdMode", null);
			outputData.Add("ofdm11ahStreamsOut", null);
			outputData.Add("ofdm11ahMCS", null);
			outputData.Add("ofdm11ahSubcarStdData", null);
			outputData.Add("ofdm11ahAvgPower", null);
			outputData.Add("ofdm11ahPeakPower", null);
			outputData.Add("ofdm11ahTravelPilotLocV", vOfdm11ahTravelPilotLocV);
			outputData.Add("ofdm11ahTravelPilot", null);

			// Legacy OFDM trace keys with their own wrappers over the measured and error buffers
			// also used by the fofdm array wrappers.
			outputData.Add("ofdmEVMMeasuredDataVector", vOfdmMeasV);
			outputData.Add("ofdmEVMErrorVector", vOfdmEvmI);
			outputData.Add("ofdmPreFreqErrV", vOfdmFreqErr);
			// Starts as the int value of Unknown, which GetBebopResultsForOFDM casts to
			// DataModFmt.
			outputData.Add("ofdmModulationFormat", (int)DataModFmt.Unknown);
			outputData.Add("ofdmEVMReferenceDataBitVector", vOfdmDemodBits);
			outputData.Add("ofdmEqualizationFrequencyResponseVector", vOfdmEqChanFreq);
			outputData.Add("ofdmRMSFrequencyErrorInHz", null);
			outputData.Add("ofdmSymbolClockError", null);
			outputData.Add("ofdmIQOffset", null);
			outputData.Add("ofdmIQGainImb", null);
			outputData.Add("ofdmIQQuadErr", null);
			outputData.Add("ofdmRMSEVM", null);
			outputData.Add("ofdmPeakEVM", null);
			outputData.Add("ofdmPeakEVMIndex", null);
			outputData.Add("ofdmDataRate", null);
			outputData.Add("ofdmAveragePower", null);
			outputData.Add("ofdmPeakPower", null);
			outputData.Add("ofdmAnalysisResultLength", null);
			outputData.Add("ofdmNormalizationFactor", null);
			outputData.Add("ofdmPilotRMSEvm", null);
			outputData.Add("ofdmDataRMSEvm", null);
			outputData.Add("ofdmSignalSymbolLength", null);
			outputData.Add("ofdmSignalSymbolBurstLength", null);
			outputData.Add("fofdmTimeOffset", null);
			outputData.Add("ofdmTimeOffset", null);
			// DSSS trace wrappers; the three bit vectors use ManagedBitVector.
			outputData.Add("wlanEVMV", vOfdm11bEvm);
			outputData.Add("wlanIqMagErrV", vOfdm11bErr);
			outputData.Add("wlanIqPhaseErrV", vOfdm11bPhErr);
			outputData.Add("wlanIqMeasV", vOfdm11bMeasured);
			outputData.Add("wlanDataModFmtOut", null);
			outputData.Add("wlanFreqErr", null);
			outputData.Add("wlanSymClkErr", null);
			outputData.Add("wlanEvmPk", null);
			outputData.Add("wlanEvmPkIndex", null);
			outputData.Add("wlanEvmRms", null);
			outputData.Add("wlanIqOffset", null);
			outputData.Add("wlanIqGainImb", null);
			outputData.Add("wlanIqQuadErr", null);
			outputData.Add("wlanMagErrRms", null);
			outputData.Add("wlanMagErrPk", null);
			outputData.Add("wlanMagErrPkIndex", null);
			outputData.Add("wlanPhaseErrRms", null);
			outputData.Add("wlanPhaseErrPk", null);
			outputData.Add("wlanPhaseErrPkIndex", null);
			outputData.Add("wlan802112007EvmPk", null);
			outputData.Add("wlan80211bEvmPk", null);
			outputData.Add("wlanNormFactor", null);
			outputData.Add("wlanResLenOut", null);
			outputData.Add("wlanBitRate", null);
			outputData.Add("wlanAveragePwr", null);
			outputData.Add("wlanPeakPwr", null);
			outputData.Add("wlanHdrStat", null);
			outputData.Add("wlanOctets", null);
			outputData.Add("wlanTimeOffset", null);
			outputData.Add("wlanPreSymBV", vOfdm11bPreDemodBits);
			outputData.Add("wlanHdrSymBV", vOfdm11bHdrDemodBits);
			outputData.Add("wlanDataSymBV", vOfdm11bDataDemodBits);
		}

		/// <summary>
		/// Resets traces related to the evm measurement scaler strings and imput variables
		/// </summary>
		protected virtual void ResetBebopTracesAndScalarResults()
		{
			// Restores the legacy OFDM and DSSS input settings and zeroes results; fofdm, 11ac,
			// 11ah and 11ax input settings are left as they are.
			m_Variables[OfdmNameStrings.DataModAuto].Value = true;
			m_Variables[OfdmNameStrings.DataModFmtIn].Value = DataModFmt.BPSK;
			m_Variables[OfdmNameStrings.DoBurstSearching].Value = false;
			m_Variables[OfdmNameStrings.EqTraining].Value = EqTraininType.CHAN_EST;
			m_Variables[OfdmNameStrings.GuardIntervalLength].Value = 0.25f;
			m_Variables[OfdmNameStrings.MaximumResultLength].Value = 60;
			m_Variables[OfdmNameStrings.MeasInterval].Value = 60;
			m_Variables[OfdmNameStrings.MeasOffset].Value = 0;
			m_Variables[OfdmNameStrings.MirrorFreq].Value = false;
			m_Variables[OfdmNameStrings.ResultLengthAuto].Value = true;
			m_Variables[OfdmNameStrings.ResLenIn].Value = 60;
			m_Variables[OfdmNameStrings.SmpFreq].Value = 40e6f;
			m_Variables[OfdmNameStrings.SubcarrierIndex].Value = 1;
			m_Variables[OfdmNameStrings.SubcarrierSel].Value = SubCarSelType.ALL;
			m_Variables[OfdmNameStrings.SubcarrierSpacing].Value = 312.5e3f;
			m_Variables[OfdmNameStrings.SymTimeAdj].Value = -3.125f;
			m_Variables[OfdmNameStrings.OfdmSyncType].Value = SyncType.SHORT;
			m_Variables[OfdmNameStrings.TrkAmp].Value = false;
			m_Variables[OfdmNameStrings.TrkPhase].Value = true;
			m_Variables[OfdmNameStrings.TrkTiming].Value = false;
			m_Variables[OfdmNameStrings.UndoEq].Value = false;
			m_Variables[OfdmNameStrings.OfdmEnableDecode].Value = false;

			m_Variables[DsssNameStrings.ChipRate].Value = 11.0e6f;
			m_Variables[DsssNameStrings.ClockAdjust].Value = 0;
			m_Variables[DsssNameStrings.DataModAuto].Value = true;
			m_Variables[DsssNameStrings.DataModFmtIn].Value = DsssDataModFormat.BAKER1;
			m_Variables[DsssNameStrings.Descramble].Value = DescrType.ON;
			m_Variables[DsssNameStrings.EqFilt].Value = false;
			m_Variables[DsssNameStrings.EqFiltLen].Value = 21;
			m_Variables[DsssNameStrings.EqFiltAlpha].Value = 0.22f;
			m_Variables[DsssNameStrings.MeasFilter].Value = MeasFilterType.NONE;
			m_Variables[DsssNameStrings.MeasInterval].Value = 2794;
			m_Variables[DsssNameStrings.MeasOffset].Value = 22;
			m_Variables[DsssNameStrings.MirrorFreq].Value = false;
			m_Variables[DsssNameStrings.RefFilter].Value = RefFilterType.RECTANGLE;
			m_Variables[DsssNameStrings.ResultLengthAuto].Value = true;
			m_Variables[DsssNameStrings.ResLenIn].Value = 2816;
			m_Variables[DsssNameStrings.ResLenMax].Value = 2816;
			m_Variables[DsssNameStrings.SmpFreq].Value = 44e6f;
			m_Variables[DsssNameStrings.TrkPhase].Value = false;
			m_Variables[DsssNameStrings.TrkPhaseLen].Value = 221;


			// Scalar results go back to zero or -999 so a released handler shows no old
			// measurement.
			m_Variables["ofdmIQGainImb"].Value = 0.0f;
			m_Variables["ofdmIQOffset"].Value = 0.0f;
			m_Variables["ofdmIQQuadErr"].Value = 0.0f;
			m_Variables["fofdmIQTimingSkew"].Value = 0.0f;
			m_Variables["fofdmCPE"].Value = 0.0f;
			m_Variables["fofdmCPEDegree"].Value = 0.0f;
			m_Variables["ofdmPeakEVM"].Value = 0.0f;
			m_Variables["ofdmPeakEVMIndex"].Value = 0;
			m_Variables["ofdmRMSEVM"].Value = 0.0f;
			m_Variables["ofdmPilotRMSEvm"].Value = 0.0f;
			m_Variables["ofdmDataRMSEvm"].Value = 0.0f;
			m_Variables["ofdmRMSFrequencyErrorInHz"].Value = 0.0f;
			m_Variables["ofdmSymbolClockError"].Value = 0.0f;
			m_Variables["wlanFreqErr"].Value = 0.0;
			m_Variables["wlanSymClkErr"].Value = 0.0;
			m_Variables["wlanEvmPk"].Value = 0.0;
			m_Variables["wlanEvmPkIndex"].Value = 0;
			m_Variables["wlanEvmRms"].Value = 0.0;
			m_Variables["wlanIqOffset"].Value = 0.0;
			m_Variables[DsssNameStrings.DoBurstSearching].Value = false;

			// fofdmCPE and fofdmCPEDegree are written above as 0.0f and again here; the second
			// write wins, leaving -999.0.
			m_Variables["ofdmSignalSymbolLength"].Value = -999;
			m_Variables["ofdmSignalSymbolBurstLength"].Value = -999;
			m_Variables["fofdmTimeOffset"].Value = -999.0;
			m_Variables["ofdmTimeOffset"].Value = -999.0;
			m_Variables["wlanTimeOffset"].Value = -999.0;
			m_Variables["fofdmCPE"].Value = -999.0;
			m_Variables["fofdmCPEDegree"].Value = -999.0;

			m_Variables["AvgInBandEmission"].Value = 0f;
			m_Variables["MaxInBandEmission"].Value = 0f;
			m_Variables["MaxInBandEmissionRuIdx"].Value = 0f;
			m_Variables["MaxInBandEmissionSymbolIdx"].Value = 0f;

			// After release BurstNumber is 0 and BurstNumberSegm2 is 1.
			m_Variables[NameStrings.BurstNumber].Value = 0;
			m_Variables[NameStrings.BurstNumberSegm2].Value = 1;

			// The octet count is reset to -999, while the constructor starts it at 0.
			m_Variables["wlanOctets"].Value = -999;

			// Scaler results are zeroed here; the scaler reader later writes -999f for any absent
			// vector result.
			m_Variables["ScalerAcRmsFreqErrInHz"].Value = 0.0;
			m_Variables["ScalerAcSymbolClockError"].Value = 0.0;
			m_Variables["ScalerAcPeakEvmIndex"].Value = 0;
			m_Variables["ScalerMcsIndex"].Value = 0;
			m_Variables["ScalerAcActutalResultLen"].Value = 0;
			m_Variables["ScalerAcSubCarStdData"].Value = 0;
			m_Variables["ScalerAcOfdmNormFactor"].Value = 0.0;
			m_Variables["ScalerAcActuralModeFormat"].Value = 0;
			m_Variables["ScalerOfdm11acLSigStat"].Value = 0;
			m_Variables["ScalerOfdm11acStd"].Value = 0;
			m_Variables["ScalerOfdm11acStreamsOut"].Value = 0;
			m_Variables["ScalerAcOfdmGuardIntOut"].Value = 0.0;
			m_Variables["ScalerAcIqOffset"].Value = 0.0f;
			m_Variables["ScalerAcIqTimingSkew"].Value = 0.0f;
			m_Variables["ScalerAcCPE"].Value = 0.0f;
			m_Variables["ScalerAcCPE_Deg"].Value = 0.0f;
			m_Variables["ScalerAcRmsEvm"].Value = 0.0f;
			m_Variables["ScalerAcPeakEvm"].Value = 0.0f;
			m_Variables["ScalerAcIqGainImb"].Value = 0.0f;
			m_Variables["ScalerAcIqQuadErr"].Value = 0.0f;
			m_Variables["ScalerNAveragedBurstPower"].Value = 0.0f;
			m_Variables["ScalerNPeakBurstPower"].Value = 0.0f;
			m_Variables["ScalerAcPilotRmsEvm"].Value = 0.0f;
			m_Variables["ScalerAcDataRmsEvm"].Value = 0.0f;
		}

		/// <summary>
		/// Check if parameter is already the same and update if required.
		/// </summary>
		/// <typeparam name="T">a Value type, such as int, bool</typeparam>
		/// <param name="parameters">The list of parameters to update.</param>
		/// <param name="key">The parameter to be checked and updated</param>
		/// <param name="src">The parameter value from the acquisition</param>
		/// <returns>True if the parameter value changed.</returns>
		protected bool ApplyBebopParameter<T> (System.Collections.Hashtable parameters, string key, T src)
		{
			// object.Equals compares the boxed type as well as the value, so an int 1 against a
			// stored double 1.0 counts as a change; an absent key reads as null, so it also counts
			// as a change and is added.
			bool changed = !object.Equals(parameters[key], src);
			if (changed)
			{
				parameters[key] = src;
			}
			return changed;
		}

		protected bool ApplyBebopParameterManagedVector(System.Collections.Hashtable parameters, string key, Single[] src)
		{
			// Returns true whenever the slot already holds a ManagedVector, whether or not the
			// contents differ; an absent or other-typed slot is left alone and false is returned.
			bool changed = true;
			if (parameters[key] is ManagedVector)
			{
				((ManagedVector)parameters[key]).Data = src;
				((ManagedVector)parameters[key]).Length = src.Length;
			}
			else
			{
				changed = false;
			}
			return changed;
		}

		protected bool ApplyBebopParameterManagedBitVector(System.Collections.Hashtable parameters, string key, bool[] src)
		{
			// Same rule as the vector helper; each bool is one code word, so CodeWordLength is set
			// to 1.
			bool changed = true;
			if (parameters[key] is ManagedBitVector)
			{
				((ManagedBitVector)parameters[key]).Data = src;
				((ManagedBitVector)parameters[key]).Length = src.Length;
				((ManagedBitVector)parameters[key]).CodeWordLength = 1;
			}
			else
			{
				changed = false;
			}
			return changed;
		}

		private void GetScalerResultsFor11acTwo80()
		{
			// Scalars are copied as boxed values without conversion, so the variables take
			// whatever type the engine reports.
			m_Variables["ScalerAcRmsFreqErrInHz"].Value = m_outputDataScaler["fofdmFreqErr"];                          
			m_Variables["ScalerAcSymbolClockError"].Value = m_outputDataScaler["fofdmSymClkErr"];                      
			m_Variables["ScalerAcPeakEvmIndex"].Value = m_outputDataScaler["fofdmEVMPkIdx"];                           
			m_Variables["ScalerMcsIndex"].Value = m_outputDataScaler["ofdm11acMCS"];                                   
			m_Variables["ScalerAcActutalResultLen"].Value = m_outputDataScaler["fofdmMeasIntOut"];                     
			m_Variables["ScalerAcSubCarStdData"].Value = m_outputDataScaler["ofdm11acSubcarStdData"];                  
			m_Variables["ScalerAcOfdmNormFactor"].Value = m_outputDataScaler["fofdmNormFactor"];                       
			// The engine's code 6 is mapped to QAM1024 (enum value 5); any other code is cast
			// directly.
			if ((int)m_outputDataScaler["fofdmDataModFmtOut"] == 6)  
			{
				m_Variables["ScalerAcActuralModeFormat"].Value = DataModFmt.QAM1024;   
			}
			else
			{
				m_Variables["ScalerAcActuralModeFormat"].Value = (DataModFmt)m_outputDataScaler["fofdmDataModFmtOut"];
			}
			m_Variables["ScalerOfdm11acLSigStat"].Value = m_outputDataScaler["ofdm11acLSIGstat"];                      
			m_Variables["ScalerOfdm11acStd"].Value = m_outputDataScaler["ofdm11acStd"];                                
			m_Variables["ScalerOfdm11acStreamsOut"].Value = m_outputDataScaler["ofdm11acStreamsOut"];                  
			m_Variables["ScalerAcOfdmGuardIntOut"].Value = m_outputDataScaler["fofdmGuardIntOut"];                     
			m_Variables["fofdmTimeOffset"].Value = m_outputDataScaler["fofdmTimeOffset"];
			// Each vector result takes element 0, or -999f when the vector's data is null or
			// empty.
			object valIqTimeingSkew = (((ManagedVector)m_outputDataScaler["fofdmIQTimingSkew"]).Data);
			if (valIqTimeingSkew != null && ((float[])valIqTimeingSkew).Length != 0)
			{
				m_Variables["ScalerAcIqTimingSkew"].Value = ((float[])valIqTimeingSkew)[0];
			}
			else
			{
				m_Variables["ScalerAcIqTimingSkew"].Value = -999f;
			}
			object valCpe = (((ManagedVector)m_outputDataScaler["fofdmCPE"]).Data);
			if (valCpe != null && ((float[])valCpe).Length != 0)
			{
				m_Variables["ScalerAcCPE"].Value = ((float[])valCpe)[0];
			}
			else
			{
				m_Variables["ScalerAcCPE"].Value = -999f;
			}
			object valCpeDeg = (((ManagedVector)m_outputDataScaler["fofdmCPEDegree"]).Data);
			if (valCpeDeg != null && ((float[])valCpeDeg).Length != 0)
			{
				m_Variables["ScalerAcCPE_Deg"].Value = ((float[])valCpeDeg)[0];
			}
			else
			{
				m_Variables["ScalerAcCPE_Deg"].Value = -999f;
			}
			object val = (((ManagedVector)m_outputDataScaler["fofdmIQOffset"]).Data);
			if (val != null && ((float[])val).Length != 0)
			{
				m_Variables["ScalerAcIqOffset"].Value = ((float[])val)[0];
			}
			else
			{
				m_Variables["ScalerAcIqOffset"].Value = -999f;
			}
			object valEvm = (((ManagedVector)m_outputDataScaler["fofdmEVM"]).Data);
			if (valEvm != null && ((float[])valEvm).Length != 0)
			{
				m_Variables["ScalerAcRmsEvm"].Value = ((float[])valEvm)[0];
			}
			else
			{
				m_Variables["ScalerAcRmsEvm"].Value = -999f;
			}
			object valEvmPk = (((ManagedVector)m_outputDataScaler["fofdmEVMPk"]).Data);
			if (valEvmPk != null && ((float[])valEvmPk).Length != 0)
			{
				m_Variables["ScalerAcPeakEvm"].Value = ((float[])valEvmPk)[0];
			}
			else
			{
				m_Variables["ScalerAcPeakEvm"].Value = -999f;
			}
			object valIqGainImb = (((ManagedVector)m_outputDataScaler["fofdmIQGainImb"]).Data);
			if (valIqGainImb != null && ((float[])valIqGainImb).Length != 0)
			{
				m_Variables["ScalerAcIqGainImb"].Value = ((float[])valIqGainImb)[0];
			}
			else
			{
				m_Variables["ScalerAcIqGainImb"].Value = -999f;
			}
			object valIqQuadErr = (((ManagedVector)m_outputDataScaler["fofdmIQQuadErr"]).Data);
			if (valIqQuadErr != null && ((float[])valIqQuadErr).Length != 0)
			{
				m_Variables["ScalerAcIqQuadErr"].Value = ((float[])valIqQuadErr)[0];
			}
			else
			{
				m_Variables["ScalerAcIqQuadErr"].Value = -999f;
			}
			// The power results write -999f into the non-scaler power variables, while the Scaler*
			// power variables keep their previous values when no power vector came back.
			m_Variables["ofdmAveragePower"].Value = -999f;
			ManagedVector outputPwr = m_outputDataScaler["ofdm11acAvgPower"] as ManagedVector;
			if (outputPwr != null && ((float[])outputPwr.Data).Length != 0)
			{
				m_Variables["ScalerNAveragedBurstPower"].Value = ((float[])outputPwr.Data)[0];
			}
			m_Variables["ofdmPeakPower"].Value = -999f;
			ManagedVector outputPwrPk = m_outputDataScaler["ofdm11acPeakPower"] as ManagedVector;
			if (outputPwrPk != null && ((float[])outputPwrPk.Data).Length != 0)
			{
				m_Variables["ScalerNPeakBurstPower"].Value = ((float[])outputPwrPk.Data)[0];
			}
			object valPilotEvm = (((ManagedVector)m_outputDataScaler["fofdmPilotEVM"]).Data);
			if (valPilotEvm != null && ((float[])valPilotEvm).Length != 0)
			{
				m_Variables["ScalerAcPilotRmsEvm"].Value = ((float[])valPilotEvm)[0];
			}
			else
			{
				m_Variables["ScalerAcPilotRmsEvm"].Value = -999f;
			}
			object valDataEvm = (((ManagedVector)m_outputDataScaler["fofdmDataEVM"]).Data);
			if (valDataEvm != null && ((float[])valDataEvm).Length != 0)
			{
				m_Variables["ScalerAcDataRmsEvm"].Value = ((float[])valDataEvm)[0];
			}
			else
			{
				m_Variables["ScalerAcDataRmsEvm"].Value = -999f;
			}
		}

		private void GetBebopResultsForOFDM()
		{
			// The legacy OFDM reader copies scalars unconverted; only the modulation format is
			// cast to DataModFmt.
			m_Variables["ofdmRMSFrequencyErrorInHz"].Value = m_outputData["ofdmRMSFrequencyErrorInHz"];
			m_Variables["ofdmSymbolClockError"].Value = m_outputData["ofdmSymbolClockError"];
			m_Variables["ofdmIQOffset"].Value = m_outputData["ofdmIQOffset"];
			m_Variables["ofdmIQGainImb"].Value = m_outputData["ofdmIQGainImb"];
			m_Variables["ofdmIQQuadErr"].Value = m_outputData["ofdmIQQuadErr"];
			m_Variables["ofdmRMSEVM"].Value = m_outputData["ofdmRMSEVM"];
			m_Variables["ofdmPeakEVM"].Value = m_outputData["ofdmPeakEVM"];
			m_Variables["ofdmPeakEVMIndex"].Value = m_outputData["ofdmPeakEVMIndex"];
			m_Variables["ofdmDataRate"].Value = m_outputData["ofdmDataRate"];
			m_Variables["ofdmAveragePower"].Value = m_outputData["ofdmAveragePower"];
			m_Variables["ofdmPeakPower"].Value = m_outputData["ofdmPeakPower"];
			m_Variables["ofdmAnalysisResultLength"].Value = m_outputData["ofdmAnalysisResultLength"];
			m_Variables["ofdmModulationFormat"].Value = (DataModFmt)m_outputData["ofdmModulationFormat"];
			m_Variables["ofdmNormalizationFactor"].Value = m_outputData["ofdmNormalizationFactor"];
			m_Variables["ofdmPilotRMSEvm"].Value = m_outputData["ofdmPilotRMSEvm"];
			m_Variables["ofdmDataRMSEvm"].Value = m_outputData["ofdmDataRMSEvm"];
			m_Variables["ofdmSignalSymbolLength"].Value = m_outputData["ofdmSignalSymbolLength"];
			m_Variables["ofdmSignalSymbolBurstLength"].Value = m_outputData["ofdmSignalSymbolBurstLength"];
			m_Variables["ofdmTimeOffset"].Value = m_outputData["ofdmTimeOffset"];
			m_Variables["ofdm11acStdMode"].Value = m_outputData["ofdm11acStdMode"];
		}

		private void GetBebopResultsForFofdmCommon()
		{
			// fofdm results are copied into the legacy ofdm* variable names, so the same variables
			// serve every OFDM mode.
			m_Variables["ofdmRMSFrequencyErrorInHz"].Value = m_outputData["fofdmFreqErr"];
			m_Variables["ofdmSymbolClockError"].Value = m_outputData["fofdmSymClkErr"];
			m_Variables["ofdmPeakEVMIndex"].Value = m_outputData["fofdmEVMPkIdx"];
			m_Variables["fofdmMeasIntOut"].Value = m_outputData["fofdmMeasIntOut"];
			m_Variables["fofdmNormFactor"].Value = m_outputData["fofdmNormFactor"];
			m_Variables["fofdmTimeOffset"].Value = m_outputData["fofdmTimeOffset"];
			m_Variables["ofdm11acStdMode"].Value = m_outputData["ofdm11acStdMode"];
			// Same 6-to-QAM1024 mapping as the scaler reader.
			if ((int)m_outputData["fofdmDataModFmtOut"] == 6)   
			{
				m_Variables["fofdmDataModFmtOut"].Value = DataModFmt.QAM1024;
			}
			else
			{
				m_Variables["fofdmDataModFmtOut"].Value = (DataModFmt)m_outputData["fofdmDataModFmtOut"];
			}
			m_Variables["fofdmGuardIntOut"].Value = m_outputData["fofdmGuardIntOut"];
			// Vector results take element 0 or -999f when the data is null or empty.
			object valIqTimeingSkew = (((ManagedVector)m_outputData["fofdmIQTimingSkew"]).Data);
			if (valIqTimeingSkew != null && ((float[])valIqTimeingSkew).Length != 0)
			{
				m_Variables["fofdmIQTimingSkew"].Value = ((float[])valIqTimeingSkew)[0];
			}
			else
			{
				m_Variables["fofdmIQTimingSkew"].Value = -999f;
			}
			object valCpe = (((ManagedVector)m_outputData["fofdmCPE"]).Data);
			if (valCpe != null && ((float[])valCpe).Length != 0)
			{
				m_Variables["fofdmCPE"].Value = ((float[])valCpe)[0];
			}
			else
			{
				m_Variables["fofdmCPE"].Value = -999f;
			}
			object val = (((ManagedVector)m_outputData["fofdmIQOffset"]).Data);
			if (val != null && ((float[])val).Length != 0)
			{
				m_Variables["ofdmIQOffset"].Value = ((float[])val)[0];
			}
			else
			{
				m_Variables["ofdmIQOffset"].Value = -999f;
			}
			object valEvm = (((ManagedVector)m_outputData["fofdmEVM"]).Data);
			if (valEvm != null && ((float[])valEvm).Length != 0)
			{
				m_Variables["ofdmRMSEVM"].Value = ((float[])valEvm)[0];
			}
			else
			{
				m_Variables["ofdmRMSEVM"].Value = -999f;
			}
			object valEvmPk = (((ManagedVector)m_outputData["fofdmEVMPk"]).Data);
			if (valEvmPk != null && ((float[])valEvmPk).Length != 0)
			{
				m_Variables["ofdmPeakEVM"].Value = ((float[])valEvmPk)[0];
			}
			else
			{
				m_Variables["ofdmPeakEVM"].Value = -999f;
			}
			object valIqGainImb = (((ManagedVector)m_outputData["fofdmIQGainImb"]).Data);
			if (valIqGainImb != null && ((float[])valIqGainImb).Length != 0)
			{
				m_Variables["ofdmIQGainImb"].Value = ((float[])valIqGainImb)[0];
			}
			else
			{
				m_Variables["ofdmIQGainImb"].Value = -999f;
			}
			object valIqQuadErr = (((ManagedVector)m_outputData["fofdmIQQuadErr"]).Data);
			if (valIqQuadErr != null && ((float[])valIqQuadErr).Length != 0)
			{
				m_Variables["ofdmIQQuadErr"].Value = ((float[])valIqQuadErr)[0];
			}
			else
			{
				m_Variables["ofdmIQQuadErr"].Value = -999f;
			}
			object valPilotEvm = (((ManagedVector)m_outputData["fofdmPilotEVM"]).Data);
			if (valPilotEvm != null && ((float[])valPilotEvm).Length != 0)
			{
				m_Variables["ofdmPilotRMSEvm"].Value = ((float[])valPilotEvm)[0];
			}
			else
			{
				m_Variables["ofdmPilotRMSEvm"].Value = -999f;
			}
			object valDataEvm = (((ManagedVector)m_outputData["fofdmDataEVM"]).Data);
			if (valDataEvm != null && ((float[])valDataEvm).Length != 0)
			{
				m_Variables["ofdmDataRMSEvm"].Value = ((float[])valDataEvm)[0];
			}
			else
			{
				m_Variables["ofdmDataRMSEvm"].Value = -999f;
			}
		}

		private void GetBebopResultsFor11AH()
		{
			GetBebopResultsForFofdmCommon();
			// Runs the shared fofdm reader first, then the 11ah-specific scalars.
			m_Variables["ofdm11ahMCS"].Value = m_outputData["ofdm11ahMCS"];
			m_Variables["ofdm11ahSubcarStdData"].Value = m_outputData["ofdm11ahSubcarStdData"];
			m_Variables["ofdm11ahSIGStat"].Value = m_outputData["ofdm11ahSIGStat"];
			m_Variables["ofdm11ahSIGAStat"].Value = m_outputData["ofdm11ahSIGAStat"];
			m_Variables["ofdm11ahStdMode"].Value = m_outputData["ofdm11ahStdMode"];
			m_Variables["ofdm11ahStreamsOut"].Value = m_outputData["ofdm11ahStreamsOut"];
			m_Variables["ofdm11ahTravelPilot"].Value = m_outputData["ofdm11ahTravelPilot"];
			// The SIG-B status comes back as a float vector; element 0 is truncated to int, and
			// the status stays HdrStatNone when the vector is empty.
			m_Variables["ofdm11ahSIGBStat"].Value = HdrState11n.HdrStatNone;
			ManagedVector outputSigbStat = m_outputData["ofdm11ahSIGBStat"] as ManagedVector;
			if (outputSigbStat != null && ((float[])outputSigbStat.Data).Length != 0)
			{
				m_Variables["ofdm11ahSIGBStat"].Value = (int)((float[])outputSigbStat.Data)[0];
			}
			// Power falls back to -999f unless the 11ah vectors hold at least one value.
			m_Variables["ofdmAveragePower"].Value = -999f;
			ManagedVector outputPwr = m_outputData["ofdm11ahAvgPower"] as ManagedVector;
			if (outputPwr != null && ((float[])outputPwr.Data).Length != 0)
			{
				m_Variables["ofdmAveragePower"].Value = ((float[])outputPwr.Data)[0];
			}
			m_Variables["ofdmPeakPower"].Value = -999f;
			ManagedVector outputPwrPk = m_outputData["ofdm11ahPeakPower"] as ManagedVector;
			if (outputPwrPk != null && ((float[])outputPwrPk.Data).Length != 0)
			{
				m_Variables["ofdmPeakPower"].Value = ((float[])outputPwrPk.Data)[0];
			}
			if (m_ofdm11NSubcarTypeV.Length != 0)
			{
				for (int k = 0; k < m_ofdm11NSubcarTypeV.Length; k++)
				{
					// Each subcarrier-type value is multiplied by 1e+45 in double arithmetic,
					// truncated to an int and stored back as a float, rewriting the shared buffer
					// in place.
					int subcarType = (int)(m_ofdm11NSubcarTypeV[k] * 1e+45);
					m_ofdm11NSubcarTypeV[k] = (float)subcarType;
				}
				// With a single subcarrier selected, a first type of 0 sets m_error to 3100
				// without stopping the run.
				if ((SubCarSelType)m_Variables[OfdmNameStrings.FofdmSubcarrierSel].Value == SubCarSelType.ONE && m_ofdm11NSubcarTypeV[0] == 0)
				{
					m_error = 3100;
				}
			}
		}	

		private void GetBebopResultsFor11N_AC()
		{
			GetBebopResultsForFofdmCommon();
			// Runs the shared fofdm reader first, then copies the 11ac and HE signal-field
			// statuses unconverted.
			m_Variables["ofdm11acMCS"].Value = m_outputData["ofdm11acMCS"];
			m_Variables["ofdm11acSubcarStdData"].Value = m_outputData["ofdm11acSubcarStdData"];
			m_Variables["ofdm11acHTSIGstat"].Value = m_outputData["ofdm11acHTSIGstat"];
			m_Variables["ofdm11acVHTSIGAStat"].Value = m_outputData["ofdm11acVHTSIGAStat"];
			m_Variables["ofdm11axHESIGAStat"].Value = m_outputData["ofdm11axHESIGAStat"];
			m_Variables["ofdm11axHESIGBStat"].Value = m_outputData["ofdm11axHESIGBStat"];
			m_Variables["ofdm11acVHTSIGBStat"].Value = m_outputData["ofdm11acVHTSIGBStat"];
			m_Variables["ofdm11acLSIGstat"].Value = m_outputData["ofdm11acLSIGstat"];
			m_Variables["ofdm11acStd"].Value = m_outputData["ofdm11acStd"];
			m_Variables["ofdm11acStreamsOut"].Value = m_outputData["ofdm11acStreamsOut"];
			m_Variables["ofdm11acStdMode"].Value = m_outputData["ofdm11acStdMode"];
			// Power is -999f unless the 11ac power vectors hold at least one value.
			m_Variables["ofdmAveragePower"].Value = -999f;
			ManagedVector outputPwr = m_outputData["ofdm11acAvgPower"] as ManagedVector;
			if (outputPwr != null && ((Single[])outputPwr.Data).Length != 0)
			{
				m_Variables["ofdmAveragePower"].Value = ((Single[])outputPwr.Data)[0];
			}
			m_Variables["ofdmPeakPower"].Value = -999f;
			ManagedVector outputPwrPk = m_outputData["ofdm11acPeakPower"] as ManagedVector;
			if (outputPwrPk != null && ((Single[])outputPwrPk.Data).Length != 0)
			{
				m_Variables["ofdmPeakPower"].Value = ((Single[])outputPwrPk.Data)[0];
			}
			if (m_ofdm11NSubcarTypeV.Length != 0)
			{

				// Same in-place rescaling of the subcarrier types as the 11ah reader.
				for (int k = 0; k < m_ofdm11NSubcarTypeV.Length; k++)
				{
					int subcarType = (int)(m_ofdm11NSubcarTypeV[k] * 1e+45);             
					m_ofdm11NSubcarTypeV[k] = (float)subcarType;
				}

				if ((SubCarSelType)m_Variables[OfdmNameStrings.FofdmSubcarrierSel].Value == SubCarSelType.ONE)
				{
					if (m_ofdm11NSubcarTypeV[0] == 0)
					{
						m_error = 3100;
					}
					else
					{
						SubCarStd11n stdSubCar = (SubCarStd11n)m_Variables[OfdmNameStrings.Ofdm11acSubCarStdData].Value;
						// For these two subcarrier standards an index above 26 in magnitude sets
						// error 3100, e.g. -27 does and 26 does not; the standard read here is the
						// variable's value before this reader updates it below the shown
						// assignments, i.e. after GetBebopResultsFor11N_AC copied it above.
						if (stdSubCar == SubCarStd11n.SubcarStd80211a || stdSubCar == SubCarStd11n.SubcarStd80211n20L)
						{
							int subCarIdx = (int)m_Variables[OfdmNameStrings.FofdmSubcarrierNum].Value;
							if (Math.Abs(subCarIdx) > 26)
							{
								m_error = 3100;
							}

						}

					}

				}
			}
			// The beamforming gain is read only for MIMO usage type 2 and must come back as a
			// boxed double.
			if ((int)m_Variables[OfdmNameStrings.Ofdm11acMIMOUsageType].Value == 2)
			{
				object output = m_outputData["ofdm11acTXBFGain"];
				m_Variables["ofdm11acTXBFGain"].Value = (double)output;
			}
			// CPE in degrees is read only by this reader; other modes leave the variable
			// unchanged.
			object CPEdeg = (((ManagedVector)m_outputData["fofdmCPEDegree"]).Data);
			if (CPEdeg != null && ((float[])CPEdeg).Length != 0)
			{
				m_Variables["fofdmCPEDegree"].Value = ((float[])CPEdeg)[0];
			}
			else
			{
				m_Variables["fofdmCPEDegree"].Value = -999f;
			}
			// Falls back to StdModeUnknown when the variable entry is null, which skips both HE
			// blocks below.
			StdModeEnum mode = StdModeEnum.StdModeUnknown;
			if (m_Variables["ofdm11acStdMode"] != null)
			{
				mode = (StdModeEnum)m_Variables["ofdm11acStdMode"].Value;
			}
			if (mode == StdModeEnum.StdModeHE_SU || 
				mode == StdModeEnum.StdModeHE_MU || 
				mode == StdModeEnum.StdModeHE_EXT ||
				mode == StdModeEnum.StdModeHE_TRIG_BASED)
			{
				m_Variables["ofdm11axTPE"].Value = m_outputData["ofdm11axTPE"];
			}

			// In-band emission results are read only in trigger-based mode; the index vector needs
			// at least two values, element 0 the symbol and element 1 the RU.
			if(mode == StdModeEnum.StdModeHE_TRIG_BASED)
			{
				m_Variables["MaxInBandEmission"].Value = -999f;
				ManagedVector outputDataMaxInBandEmission = m_outputData["ofdm11axMaxInBandEmission"] as ManagedVector;
				if (outputDataMaxInBandEmission != null && ((Single[])outputDataMaxInBandEmission.Data).Length != 0)
				{
					m_Variables["MaxInBandEmission"].Value = ((Single[])outputDataMaxInBandEmission.Data)[0];
				}
				m_Variables["AvgInBandEmission"].Value = -999f;
				ManagedVector outputDataAvgInBandEmission = m_outputData["ofdm11axAvgInBandEmission"] as ManagedVector;
				if (outputDataAvgInBandEmission != null && ((Single[])outputDataAvgInBandEmission.Data).Length != 0)
				{
					m_Variables["AvgInBandEmission"].Value = ((Single[])outputDataAvgInBandEmission.Data)[0];
				}
				m_Variables["MaxInBandEmissionRuIdx"].Value = -999f;
				m_Variables["MaxInBandEmissionSymbolIdx"].Value = -999f;
				ManagedVector outputDataMaxInBandEmissionIdx = m_outputData["ofdm11axMaxInBandEmissionIdx"] as ManagedVector;
				if (outputDataMaxInBandEmissionIdx != null && ((Single[])outputDataMaxInBandEmissionIdx.Data).Length > 1)
				{
					m_Variables["MaxInBandEmissionSymbolIdx"].Value = ((Single[])outputDataMaxInBandEmissionIdx.Data)[0];
					m_Variables["MaxInBandEmissionRuIdx"].Value = ((Single[])outputDataMaxInBandEmissionIdx.Data)[1];
				}
				// Copied unconverted from the output table.
				m_Variables["ofdm11axIbemActRuIdx"].Value = m_outputData["ofdm11axIbemActRuIdx"];
			}
		}

		private void GetBebopResultsFor11ax()
		{
			// 11ax results use the same keys as 11n/ac, so the 11n/ac reader covers them.
			GetBebopResultsFor11N_AC();
		}
	
		private void GetBebopResultsForDSSS()
		{
			// Scalars are copied unconverted; only the modulation format is cast to
			// DsssDataModFormat.
			m_Variables["wlanFreqErr"].Value = m_outputData["wlanFreqErr"];
			m_Variables["wlanSymClkErr"].Value = m_outputData["wlanSymClkErr"];
			m_Variables["wlanEvmPk"].Value = m_outputData["wlanEvmPk"];
			m_Variables["wlanEvmPkIndex"].Value = m_outputData["wlanEvmPkIndex"];
			m_Variables["wlanEvmRms"].Value = m_outputData["wlanEvmRms"];
			m_Variables["wlanIqOffset"].Value = m_outputData["wlanIqOffset"];
			m_Variables["wlanIqGainImb"].Value = m_outputData["wlanIqGainImb"];
			m_Variables["wlanIqQuadErr"].Value = m_outputData["wlanIqQuadErr"];
			m_Variables["wlanMagErrRms"].Value = m_outputData["wlanMagErrRms"];
			m_Variables["wlanMagErrPk"].Value = m_outputData["wlanMagErrPk"];
			m_Variables["wlanMagErrPkIndex"].Value = m_outputData["wlanMagErrPkIndex"];
			m_Variables["wlanPhaseErrRms"].Value = m_outputData["wlanPhaseErrRms"];
			m_Variables["wlanPhaseErrPk"].Value = m_outputData["wlanPhaseErrPk"];
			m_Variables["wlanPhaseErrPkIndex"].Value = m_outputData["wlanPhaseErrPkIndex"];
			m_Variables["wlan802112007EvmPk"].Value = m_outputData["wlan802112007EvmPk"];
			m_Variables["wlan80211bEvmPk"].Value = m_outputData["wlan80211bEvmPk"];
			m_Variables["wlanNormFactor"].Value = m_outputData["wlanNormFactor"];
			m_Variables["wlanResLenOut"].Value = m_outputData["wlanResLenOut"];
			m_Variables["wlanDataModFmtOut"].Value = (DsssDataModFormat)m_outputData["wlanDataModFmtOut"];
			m_Variables["wlanBitRate"].Value = m_outputData["wlanBitRate"];
			m_Variables["wlanAveragePwr"].Value = m_outputData["wlanAveragePwr"];
			m_Variables["wlanPeakPwr"].Value = m_outputData["wlanPeakPwr"];
			m_Variables["wlanHdrStat"].Value = m_outputData["wlanHdrStat"];
			m_Variables["wlanOctets"].Value = m_outputData["wlanOctets"];
			m_Variables["wlanTimeOffset"].Value = m_outputData["wlanTimeOffset"];
		}

		/// <summary>
		///  gets the modulation format code used by the bebop engine.
		/// </summary>
		/// <returns>The modulation format in bebop.</returns>
		protected int GetModFmtInBebop(bool isN)
		{
			// The true branch maps QPSK, QAM16, QAM64 and QAM256 to 1 through 4 and QAM1024 to 6;
			// BPSK and Unknown fall to 0.
			if (isN)
			{
				DataModFmt modFmt = (DataModFmt)m_Variables[OfdmNameStrings.FofdmDataModFmt].Value;
				int value = 0;
				switch (modFmt)
				{
					case DataModFmt.QPSK:
						value = 1;
						break;
					case DataModFmt.QAM16:
						value = 2;
						break;
					case DataModFmt.QAM64:
						value = 3;
						break;
					case DataModFmt.QAM256:
						value = 4;
						break;
					case DataModFmt.QAM1024:
						value = 6;
						break;
				}
				return value;
			}
			else
			{
				// The false branch reads the legacy format variable and maps QAM16 to 2 and QAM64
				// to 3; every other value, BPSK included, gives 1.
				DataModFmt modFmt = (DataModFmt)m_Variables[OfdmNameStrings.DataModFmtIn].Value;
				int value = 0;
				switch (modFmt)
				{
					case DataModFmt.QAM16:
						value = 2;
						break;
					case DataModFmt.QAM64:
						value = 3;
						break;
					default:
						value = 1;
						break;
				}

				return value;

			}
		}

		/// <summary>
		/// helper utility to convert a bebop type bitVector into an arraysegmentex.
		/// </summary>
		/// <param name="variableKey"></param>
		/// <param name="bebopString"></param>
		protected void PutBebopBitVectorIntoArraySegment(string variableKey, string bebopString)
		{
			// Does nothing when the variable does not hold an ArraySegmentEx<float>; otherwise the
			// trace is filled or emptied according to the output entry.
			ArraySegmentEx<float> traceData = m_Variables[variableKey].Value as ArraySegmentEx<float>;
			if (traceData == null)
			{
				return;
			}
			if (m_outputData[bebopString] != null && m_outputData[bebopString] is ManagedBitVector)
			{
				object data = ((ManagedBitVector)m_outputData[bebopString]).Data;
				int codewordLen = ((ManagedBitVector)m_outputData[bebopString]).CodeWordLength;
				int length = ((ManagedBitVector)m_outputData[bebopString]).Length;
				// Bit count is code-word length times length, clamped to the buffer's MaxLength
				// and the array length, e.g. 2 × 100 = 200 with MaxLength 144 gives 144.
				int totalLen = codewordLen * length;

				if (data is bool[])
				{

					bool[] arrayData = (bool[])data as bool[];
					if (totalLen > traceData.MaxLength)
					{
						totalLen = traceData.MaxLength;
					}
					if (totalLen > arrayData.Length)
					{
						totalLen = arrayData.Length;
					}
					traceData.Resize(totalLen);
					for (int i = 0; i < totalLen; i++)
					{
						// Each bool becomes 1.0f or 0.0f so the bits can be shown as a float
						// trace.
						if (arrayData[i])
						{
							traceData[i] = 1.0f;
						}
						else
						{
							traceData[i] = 0.0f;
						}
					}
				}
				else
				{
					// Data that is not bool[], or an absent or non-bit-vector entry, leaves the
					// trace empty.
					traceData.Resize(0);
				}
			}
			else
			{
				traceData.Resize(0);
			}
		}
		/// <summary>
		/// helper utility to convert a bebop type vector into an arraysegmentex
		/// </summary>
		/// <param name="variableKey"></param>
		/// <param name="bebopString"></param>
		private void PutBebopVectorIntoArraySegment(string variableKey, string bebopString)
		{
			// The length comes from the array itself, clamped to the buffer's MaxLength; anything
			// other than a Single[] inside a ManagedVector leaves the trace empty.
			ArraySegmentEx<float> traceData = m_Variables[variableKey].Value as ArraySegmentEx<float>;
			if (traceData == null)
			{
				return;
			}
			if (m_outputData[bebopString] != null && m_outputData[bebopString] is ManagedVector)
			{
				object data = ((ManagedVector)m_outputData[bebopString]).Data;
				if (data is Single[])
				{

					Single[] arrayData = data as Single[];
					int length = arrayData.Length;
					if (length > traceData.MaxLength)
					{
						length = traceData.MaxLength;
					}
					traceData.Resize(length);
					for (int i = 0; i < length; i++)
					{
						traceData[i] = arrayData[i];
					}
				}
				else
				{
					traceData.Resize(0);
				}
			}
			else
			{
				traceData.Resize(0);
			}
		}

		/// <summary>
		/// helper utility to convert a 2D bebop float vector into an array segment
		/// </summary>
		/// <param name="variableKey"></param>
		/// <param name="bebopString"></param>
		/// <param name="intIndex"></param>
		protected void PutBebop2DVectorIntoArraySegment(string variableKey, string bebopString, int intIndex = 0)
		{
			// Reads the wrapper at intIndex; its reported Length is clamped to both the buffer's
			// MaxLength and the real array length before copying.
			ArraySegmentEx<float> traceData = m_Variables[variableKey].Value as ArraySegmentEx<float>;
			if (traceData == null)
			{
				return;
			}
			if (m_outputData[bebopString] != null && m_outputData[bebopString] is ManagedVector[])
			{
				object data = ((ManagedVector[])m_outputData[bebopString])[intIndex].Data;
				int length = ((ManagedVector[])m_outputData[bebopString])[intIndex].Length;
				if (data is Single[])
				{

					Single[] arrayData = data as Single[];
					if (length > traceData.MaxLength)
					{
						length = traceData.MaxLength;
					}
					if (length > arrayData.Length)
					{
						length = arrayData.Length;
					}
					traceData.Resize(length);
					for (int i = 0; i < length; i++)
					{
						float aData = arrayData[i];
						traceData[i] = aData;
					}
				}
				else
				{
					traceData.Resize(0);
				}
			}
			else
			{
				traceData.Resize(0);
			}
		}

		/// <summary>
		/// Holds the last engine error or a handler-set code; it is not reset at the start of a
		/// run, so a skipped demodulation leaves the burst-search value.
		/// </summary>
		[CategoryAttribute("Bebop Wlan ModAccuracy Handler Results")]
		public int BebopErrorID
		{
			get
			{
				return m_error;
			}
		}
		/// <summary>
		/// -999 when no burst is known, otherwise the first burst's length in samples.
		/// </summary>
		[CategoryAttribute("Bebop Wlan ModAccuracy Handler Results")]
		public float BurstLength
		{
			get
			{
				return m_BurstLength;
			}
		}
		
		/// <summary>
		/// Write-only; when true every demodulation switches the measurement to EVM first.
		/// </summary>
		public bool RadioStdAuto
		{
			set
			{
				m_RadioStdAuto = value;
			}
		}

		/// <summary>
		/// Set true by callers to restart the noise-correction average; SetInputData clears it
		/// after sizing the buffer or when correction is off.
		/// </summary>
		public bool FirstRunBebop
		{
			get
			{
				return m_FirstRunBebop;
			}
			set
			{
				m_FirstRunBebop = value;
			}
		}
		
		/// <summary>
		/// Lets callers read or preset the number of bursts already averaged, which sets the weight
		/// of the old average in the next pass.
		/// </summary>
		public int SumBurstNumber
		{
			get
			{
				return m_SumBurstNumber;
			}
			set
			{
				m_SumBurstNumber = value;
			}
		}
		#endregion BebopSupportFunctions

		/// <summary>
		/// Static, so all instances share one log folder; each constructor reassigns it, and
		/// ExecuteTaskDemodulate passes it to BebopDebug.StoreBebopParams.
		/// </summary>
		private static string m_LogFilePath;

	}
}
