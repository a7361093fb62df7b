/*
 * Runs a WLAN modulation-accuracy analysis on captured IQ samples through a handler whose named
 * Variables serve both as input settings and as result slots. RunCalculation first calls
 * SetupBebopHandler, which copies this engine's input properties into handler variables for one of
 * four branches chosen by ModeName (OFDM, 11n/ac, 11ax, otherwise DSSS) and then calls Setup.
 * RunCalculation then writes the samples and sampling rate, calls Execute, and maps the handler's
 * error id to an IntegrityResult. Only on success does it derive data rates, a per-symbol EVM
 * trace, dB-converted user-info fields and mode-specific scalars. The output properties re-read
 * handler variables on every access, so they reflect the most recent Execute. A single shared
 * instance is handed out by CreateInstance.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	/// <summary>
	/// Registers its handler with the base class through m_BebopHandlerBase, so the base class and
	/// this class act on the same handler object and the same variable set.
	/// </summary>
	internal class WlanEvmMeasEngine : MeasEngineBase
	{
		#region Constructor
		/// <summary>
		/// Holds the single shared engine; it stays null until the first CreateInstance call.
		/// </summary>
		private static WlanEvmMeasEngine m_wlanEvmMeasEngineInstance = null;
		private WlanModAccuracyBebopHandler m_wlanEvmBebopHandler = null;
        /// <summary>
        /// Set from the handler's "ofdmEVMErrorVector" on each successful run. It holds interleaved
        /// real/imaginary error values that GenerateEvmSymbolVector reduces to one value per
        /// symbol.
        /// </summary>
        protected ArraySegmentEx<float> m_evmIqV = null;
		/// <summary>
		/// Owned by the engine and reused across runs. Its capacity is reserved on the first
		/// successful run, and its length is reset to the current symbol count each time.
		/// </summary>
		protected ArraySegmentEx<float> m_evmSymbolTraceV = new ArraySegmentEx<float>();
		/// <summary>
		/// Only the first call constructs the engine, so the name argument matters only then. Every
		/// later call returns the existing instance and ignores the name it is given.
		/// </summary>
		public static WlanEvmMeasEngine CreateInstance(string name)
		{
			if (m_wlanEvmMeasEngineInstance == null)
			{
				m_wlanEvmMeasEngineInstance = new WlanEvmMeasEngine(name);
			}
			return m_wlanEvmMeasEngineInstance;
		}

		/// <summary>
		/// Private so that construction goes through CreateInstance. The server comes from
		/// InstrumentServiceProvider, and the handler is initialized and wired to
		/// ArrayManagerObserver before the base-class reference is set.
		/// </summary>
		private WlanEvmMeasEngine(string name) : base(name)
		{
			IBebopServer bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();
			m_wlanEvmBebopHandler = new WlanModAccuracyBebopHandler(bebopServer);
			m_wlanEvmBebopHandler.Initialize(null);
			m_wlanEvmBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
			this.m_BebopHandlerBase = m_wlanEvmBebopHandler;
		}

		/// <summary>
		/// Disables the handler when the engine is collected, so the shared handler is not left
		/// enabled after its owner is gone.
		/// </summary>
		~WlanEvmMeasEngine()
		{
			m_wlanEvmBebopHandler.Enabled = false;
		}
		#endregion Constructor
		#region Interface - inputs
		/// <summary>
		/// Written by RunCalculation and ComputeDataRate rather than read by them. It becomes NaN,
		/// INVALID_RESULT_VALUE or a rate in Mb/s, and it keeps its old value when no
		/// ComputeDataRate branch assigns it.
		/// </summary>
		public double N_Ac_DataRate;
		/// <summary>
		/// One rate per 20-float user record for the 11ax standards. Other standards, and runs
		/// without L-SIG bits, set it to a single NaN.
		/// </summary>
		public double[] Ax_DataRate;
		/// <summary>
		/// Selects which settings SetupBebopHandler sends. OFDM uses the unprefixed properties,
		/// OFDM11N_AC and OFDM11AX share the Ac-prefixed ones, and any other value sends the
		/// Dsss-prefixed ones.
		/// </summary>
		public WlanModAccuracyBebopHandler.ModeName ModeName { get; set; }
		public bool EnableBebopMFG { get; set; }
		public float[] InputDataV { get; set; }
		/// <summary>
		/// Only the 11n/ac and 11ax branches of SetupBebopHandler send this value. RunCalculation
		/// then overwrites the handler variable with half the sample count before Execute runs.
		/// </summary>
		public int AcquisitionPoints { get; set; }
		public bool DataModAuto { get; set; }
		public WlanModAccuracyBebopHandler.DataModFmt DataModFmtIn { get; set; }
		public bool DoBurstSearching { get; set; }
		public WlanModAccuracyBebopHandler.EqTraininType EqTraining { get; set; }
		public float GuardIntervalLength { get; set; }
		public int MaximumResultLength { get; set; }
		public int MeasInterval { get; set; }
		public int MeasOffset { get; set; }
		public bool MirrorFreq { get; set; }
		public bool ResultLengthAuto { get; set; }
		public int ResLenIn { get; set; }
		public float SmpFreq { get; set; }
		public WlanModAccuracyBebopHandler.OfdmStd OfdmStd { get; set; }
		public int SubcarrierIndex { get; set; }
		public WlanModAccuracyBebopHandler.SubCarSelType SubcarrierSel { get; set; }
		public float SubcarrierSpacing { get; set; }
		public float SymTimeAdj { get; set; }
		public WlanModAccuracyBebopHandler.SyncType OfdmSyncType { get; set; }
		public bool TrkAmp { get; set; }
		public bool TrkPhase { get; set; }
		public bool TrkTiming { get; set; }
		public bool UndoEq { get; set; }
		public ListSequencerRadioStandard RadioStd { get; set; }

		/// <summary>
		/// The Ac-prefixed settings are written identically by both the OFDM11N_AC and OFDM11AX
		/// branches of SetupBebopHandler.
		/// </summary>
		public WlanModAccuracyBebopHandler.BurstInfoSel AcDataModSel { get; set; }
		public WlanModAccuracyBebopHandler.DataModFmt AcDataModFmt { get; set; }
		public WlanModAccuracyBebopHandler.EqTraininType AcEqTraining { get; set; }
		public float AcGuardInterval { get; set; }
		public WlanModAccuracyBebopHandler.BurstInfoSel AcGuardIntervalSel { get; set; }
		public int AcMaximumResultLength { get; set; }
		public int AcFftLength { get; set; }
		public int AcMeasInterval { get; set; }
		public int AcMeasOffset { get; set; }
		public bool AcMirrorFreq { get; set; }
		public bool AcResultLengthAuto { get; set; }
		public int AcResLenIn { get; set; }
		public float AcSmpFreq { get; set; }
		public int AcSubcarrierNum { get; set; }
		/// <summary>
		/// Besides being sent to the handler, a value other than ALL makes GenerateEvmSymbolVector
		/// keep every subcarrier instead of skipping the offsets listed by GetDCArray.
		/// </summary>
		public WlanModAccuracyBebopHandler.SubCarSelType AcSubcarrierSel { get; set; }
		public float AcSubcarrierSpacing { get; set; }
		public float AcSymTimeAdj { get; set; }
		public int AcSymTimeAdjSel { get; set; }
		public bool AcTrkAmp { get; set; }
		public bool AcTrkPhase { get; set; }
		public bool AcTrkTiming { get; set; }
		public bool AcUndoEq { get; set; }
		public bool NFromStg { get; set; }
		public bool AcCompensation { get; set; }
		public bool AcIqGainImbalanceCompensation { get; set; }
		public bool AcIqQuadErrorCompensation { get; set; }
		public bool AcIqTimingSkewCompensation { get; set; }
		public bool AcBurstMode { get; set; }
		public int AcFreqSync { get; set; }
		public int AcUserSel { get; set; }
		public bool AcSmoothEqFiltState { get; set; }
		public int AcSmoothEqFiltLen { get; set; }
		public bool AcEqUseLLtf { get; set; }
		public bool AcSymClkErrComp { get; set; }
		/// <summary>
		/// The Dsss-prefixed settings are read only by the final else branch of SetupBebopHandler.
		/// </summary>
		public float DsssChipRate { get; set; }
		public float DsssClockAdjust { get; set; }
		public bool DsssDataModAuto { get; set; }
		public WlanModAccuracyBebopHandler.DsssDataModFormat DsssDataModFmtIn { get; set; }
		public WlanModAccuracyBebopHandler.DescrType DsssDescramble { get; set; }
		public bool DsssEqFilt { get; set; }
		public int DsssEqFiltLen { get; set; }
		public float DsssEqFiltAlpha { get; set; }
		public WlanModAccuracyBebopHandler.MeasFilterType DsssMeasFilter { get; set; }
		public int DsssMeasInterval { get; set; }
		public int DsssMeasOffset { get; set; }
		public bool DsssMirrorFreq { get; set; }
		public WlanModAccuracyBebopHandler.RefFilterType DsssRefFilter { get; set; }
		public bool DsssResultLengthAuto { get; set; }
		public int DsssResLenIn { get; set; }
		public int DsssResLenMax { get; set; }
		public float DsssSmpFreq { get; set; }
		public bool DsssTrkPhase { get; set; }
		public int DsssTrkPhaseLen { get; set; }
		public bool DsssDoBurstSearching { get; set; }
		/// <summary>
		/// The Ax-prefixed settings and the RU vectors are sent only when ModeName is OFDM11AX.
		/// </summary>
		public bool AxRuAllocationAutoDetect { get; set; }
		public int AxHELTFMode { get; set; }
		public int AxHELTFModeSel { get; set; }
		public bool AxIsR80M { get; set; }
		public int AxSIGBSymbols { get; set; }
		/// <summary>
		/// Used twice: it is sent to the handler as the 11ax data subcarrier spacing, and
		/// GetAxDataRate divides by it to get each user's symbol time.
		/// </summary>
		public float HESubcarrierSpacing { get; set; }
		public float[] AxRuSizeV { get; set; }
		public bool[] AxRuStateV { get; set; }
		public float[] AxnumOfUsersPerRuV { get; set; }
		public float[] AxNumOfTxChainsPerRuV { get; set; }
		public float[] AxNumOfStsPerUserV { get; set; }
		public float[] AxModulationFormatPerUserV { get; set; }
		public float[] AxMcsPerUserV { get; set; }
		/// <summary>
		/// When true, the handler's MFG flag is forced off regardless of EnableBebopMFG. In the
		/// 11n/ac and 11ax branches it is also sent as the per-subcarrier IQ estimation flag.
		/// </summary>
		public bool OfdmCarrIQEst { get; set; }
		#endregion Interface - inputs

		#region Interface - outputs
		/// <summary>
		/// Unboxing in C# must match the stored type exactly, so the getter checks whether the
		/// handler stored a float or a double before casting. A null Value throws at GetType(). The
		/// same two-way pattern repeats in the float and double outputs below.
		/// </summary>
		public double IqGainImb 
        {
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmIQGainImb"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["ofdmIQGainImb"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["ofdmIQGainImb"].Value;
			}
        }
		/// <summary>
		/// Unlike its neighbours, this has no type check, so it throws InvalidCastException unless
		/// the stored value is exactly a boxed float.
		/// </summary>
		public float IqOffset
		{
			get
			{
				return (float)m_wlanEvmBebopHandler.Variables["ofdmIQOffset"].Value;
			}
		}
		public double IqQuadErr
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmIQQuadErr"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["ofdmIQQuadErr"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["ofdmIQQuadErr"].Value;
			}
		}
		/// <summary>
		/// This is the mirror of the double-returning pattern: a stored double is unboxed and then
		/// narrowed to float, and anything else is unboxed as float directly.
		/// </summary>
		public float PeakEvm
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmPeakEVM"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmPeakEVM"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmPeakEVM"].Value;
			}
		}
		/// <summary>
		/// Integer results are unboxed directly, so the handler must store them as int or the read
		/// throws.
		/// </summary>
		public int PeakEvmIndex
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["ofdmPeakEVMIndex"].Value;
			}
		}
		public float RmsEvm
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmRMSEVM"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmRMSEVM"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmRMSEVM"].Value;
			}
		}
		public float PilotRmsEvm
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmPilotRMSEvm"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmPilotRMSEvm"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmPilotRMSEvm"].Value;
			}
		}
		public float DataRmsEvm
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmDataRMSEvm"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmDataRMSEvm"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmDataRMSEvm"].Value;
			}
		}
		public float RmsFreqErrInHz
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmRMSFrequencyErrorInHz"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmRMSFrequencyErrorInHz"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmRMSFrequencyErrorInHz"].Value;
			}
		}
		public float SymbolClockError
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmSymbolClockError"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmSymbolClockError"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmSymbolClockError"].Value;
			}
		}
		/// <summary>
		/// Reads the same "ofdmDataRate" variable that the Mora branch of ComputeDataRate turns
		/// into N_Ac_DataRate.
		/// </summary>
		public int DataRate
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["ofdmDataRate"].Value;
			}
		}
		public float AverageBurstPower
		{
			get
			{
				if(m_wlanEvmBebopHandler.Variables["ofdmAveragePower"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmAveragePower"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmAveragePower"].Value;
			}
		}
		public float PeakBurstPower
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmPeakPower"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmPeakPower"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmPeakPower"].Value;
			}
		}
		/// <summary>
		/// ComputeDataRate uses this to pick streams and modulation, and GetDCArray compares it
		/// with 0x20. Both reads happen after Execute.
		/// </summary>
		public int McsIndex
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["ofdm11acMCS"].Value;
			}
		}
		/// <summary>
		/// This is distinct from AcActutalResultLen. GenerateEvmSymbolVector uses the
		/// "fofdmMeasIntOut" value below as the symbol count, not this one.
		/// </summary>
		public int ActutalResultLen
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["ofdmAnalysisResultLength"].Value;
			}
		}
		public WlanModAccuracyBebopHandler.DataModFmt ActuralModeFormat
		{
			get
			{
				return (WlanModAccuracyBebopHandler.DataModFmt)m_wlanEvmBebopHandler.Variables["ofdmModulationFormat"].Value;
			}
		}
		public float OfdmNormFactor
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["ofdmNormalizationFactor"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["ofdmNormalizationFactor"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["ofdmNormalizationFactor"].Value;
			}
		}
		public int numPdsuBytes
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["ofdmSignalSymbolLength"].Value;
			}
		}
		public int numSymbols
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["ofdmSignalSymbolBurstLength"].Value;
			}
		}
		/// <summary>
		/// Taken as the number of symbols in the EVM error vector. Dividing the vector's complex
		/// length by it gives the per-symbol subcarrier count.
		/// </summary>
		public int AcActutalResultLen
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["fofdmMeasIntOut"].Value;
			}
		}
		/// <summary>
		/// GetDCArray selects its wider exclusion lists when this value equals the 40D, 80D or 160D
		/// enum members.
		/// </summary>
		public WlanModAccuracyBebopHandler.SubCarStd11n AcSubCarStdData
		{
			get
			{
				return (WlanModAccuracyBebopHandler.SubCarStd11n)m_wlanEvmBebopHandler.Variables["ofdm11acSubcarStdData"].Value;
			}
		}
		public float AcOfdmNormFactor
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["fofdmNormFactor"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["fofdmNormFactor"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["fofdmNormFactor"].Value;
			}
		}
		public WlanModAccuracyBebopHandler.HdrState11n Ofdm11acHtSigStat
		{
			get
			{
				return (WlanModAccuracyBebopHandler.HdrState11n)m_wlanEvmBebopHandler.Variables["ofdm11acHTSIGstat"].Value;
			}
		}
		public WlanModAccuracyBebopHandler.HdrState11n Ofdm11acLSigStat
		{
			get
			{
				return (WlanModAccuracyBebopHandler.HdrState11n)m_wlanEvmBebopHandler.Variables["ofdm11acLSIGstat"].Value;
			}
		}
		public WlanModAccuracyBebopHandler.Ofdm11nStd Ofdm11acStd
		{
			get
			{
				return (WlanModAccuracyBebopHandler.Ofdm11nStd)m_wlanEvmBebopHandler.Variables["ofdm11acStd"].Value;
			}
		}
		public int Ofdm11acStreamsOut
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["ofdm11acStreamsOut"].Value;
			}
		}
		/// <summary>
		/// ComputeDataRate passes this value to GetDataRate as the guard-interval fraction of the
		/// symbol, and the MCS32 formula uses it directly.
		/// </summary>
		public float AcOfdmGuardIntOut
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["fofdmGuardIntOut"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["fofdmGuardIntOut"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["fofdmGuardIntOut"].Value;
			}
		}
		public ArraySegmentEx<float> EqualizationFreqResponseV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdmEqualizationFrequencyResponseVector"].Value;
			}
		}
		public ArraySegmentEx<float> AcEqFreqErrV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["fofdmEqChanFreqV"].Value;
			}
		}
		public double FreqErrWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanFreqErr"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanFreqErr"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanFreqErr"].Value;
			}
		}
		public double ChipClockErr
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanSymClkErr"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanSymClkErr"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanSymClkErr"].Value;
			}
		}
		public double IqOffsetWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanIqOffset"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanIqOffset"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanIqOffset"].Value;
			}
		}
		public double PeakEvmWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanEvmPk"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanEvmPk"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanEvmPk"].Value;
			}
		}
		public int PeakEvmIndexWlan
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["wlanEvmPkIndex"].Value;
			}
		}
		public double RmsEvmWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanEvmRms"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanEvmRms"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanEvmRms"].Value;
			}
		}
		public double GainImblanceWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanIqGainImb"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanIqGainImb"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanIqGainImb"].Value;
			}
		}
		public double QuadErrWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanIqQuadErr"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanIqQuadErr"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanIqQuadErr"].Value;
			}
		}
		public double RmsMagErrWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanMagErrRms"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanMagErrRms"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanMagErrRms"].Value;
			}
		}
		public double PeakMagErrWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanMagErrPk"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanMagErrPk"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanMagErrPk"].Value;
			}
		}
		public int PeakMagErrIndexWlan
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["wlanMagErrPkIndex"].Value;
			}
		}
		public double RmsPhaseErrWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanPhaseErrRms"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanPhaseErrRms"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanPhaseErrRms"].Value;
			}
		}
		public double PeakPhaseErrWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanPhaseErrPk"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanPhaseErrPk"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanPhaseErrPk"].Value;
			}
		}
		public int PeakPhaseErrIndexWlan
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["wlanPhaseErrPkIndex"].Value;
			}
		}
		public double Chip1000EvmPeakWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlan802112007EvmPk"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlan802112007EvmPk"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlan802112007EvmPk"].Value;
			}
		}
		public float DsssNormFactor
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanNormFactor"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["wlanNormFactor"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["wlanNormFactor"].Value;
			}
		}
		public int ActutalResultLenWlan
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["wlanResLenOut"].Value;
			}
		}
		public WlanModAccuracyBebopHandler.DsssDataModFormat DsssActuralModeFormat
		{
			get
			{
				return (WlanModAccuracyBebopHandler.DsssDataModFormat)m_wlanEvmBebopHandler.Variables["wlanDataModFmtOut"].Value;
			}
		}
		public double DataRateWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanBitRate"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanBitRate"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanBitRate"].Value;
			}
		}
		public float AvgPwrWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanAveragePwr"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["wlanAveragePwr"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["wlanAveragePwr"].Value;
			}
		}
		public double PeakPwrWlan
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanPeakPwr"].Value.GetType() == typeof(float))
					return (float)m_wlanEvmBebopHandler.Variables["wlanPeakPwr"].Value;
				else
					return (double)m_wlanEvmBebopHandler.Variables["wlanPeakPwr"].Value;
			}
		}
		public float WlanHdrStat
		{
			get
			{
				if (m_wlanEvmBebopHandler.Variables["wlanHdrStat"].Value.GetType() == typeof(double))
					return (float)(double)m_wlanEvmBebopHandler.Variables["wlanHdrStat"].Value;
				else
					return (float)m_wlanEvmBebopHandler.Variables["wlanHdrStat"].Value;
			}
		}
		public int WlanOctets
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["wlanOctets"].Value;
			}
		}
		/// <summary>
		/// ComputeDataRate requires at least 24 entries before it decodes a rate, although only the
		/// first four entries are read.
		/// </summary>
		public ArraySegmentEx<float> Ofdm11nLSigBitV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11acLSIGBV"].Value;
			}
		}
		/// <summary>
		/// The setter stores the segment back into the handler variable. RunCalculation reads it,
		/// reassigns it, and then rewrites record fields 9 and 10 through this property.
		/// </summary>
		public ArraySegmentEx<float> UserInfoV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11acUserInfo"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11acUserInfo"].Value = value;
			}
		}
		/// <summary>
		/// Settable so that RunCalculation can write back the value it reads. The setter is a
		/// direct variable write with no range check.
		/// </summary>
		public int ActiveRuIndex
		{
			get
			{
				return (int)m_wlanEvmBebopHandler.Variables["ofdm11axIbemActRuIdx"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11axIbemActRuIdx"].Value = value;
			}
		}
		/// <summary>
		/// These bit-vector properties all read and write the same-named handler variables
		/// directly, with no conversion.
		/// </summary>
		public ArraySegmentEx<float> Ofdm11NBurstInfoV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11acBurstInfo"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11acBurstInfo"].Value = value;
			}
		}
		public ArraySegmentEx<float> Ofdm11nHtSigBitV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11acHTSIGBV"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11acHTSIGBV"].Value = value;
			}
		}
		public ArraySegmentEx<float> Ofdm11acVhtSigABitV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11acVHTSIGABV"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11acVHTSIGABV"].Value = value;
			}
		}
		public ArraySegmentEx<float> Ofdm11acVhtSigBBitV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11acVHTSIGBBV"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11acVHTSIGBBV"].Value = value;
			}
		}
		public ArraySegmentEx<float> Ofdm11axHESigABitV
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11axHESIGABV"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11axHESIGABV"].Value = value;
			}
		}
		public ArraySegmentEx<float> Ofdm11axHESigBBitV1
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11axHESIGBBV1"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11axHESIGBBV1"].Value = value;
			}
		}
		public ArraySegmentEx<float> Ofdm11axHESigBBitV2
		{
			get
			{
				return (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11axHESIGBBV2"].Value;
			}
			set
			{
				m_wlanEvmBebopHandler.Variables["ofdm11axHESIGBBV2"].Value = value;
			}
		}
		public WlanModAccuracyBebopHandler.HdrState11n OFDM11axHESIGAStat
		{
			get
			{
				return (WlanModAccuracyBebopHandler.HdrState11n)m_wlanEvmBebopHandler.Variables["ofdm11axHESIGAStat"].Value;
			}
		}
		public WlanModAccuracyBebopHandler.HdrState11n OFDM11axHESIGBStat
		{
			get
			{
				return (WlanModAccuracyBebopHandler.HdrState11n)m_wlanEvmBebopHandler.Variables["ofdm11axHESIGBStat"].Value;
			}
		}
		/// <summary>
		/// Returns the engine-owned trace filled by GenerateEvmSymbolVector. It is not a handler
		/// variable.
		/// </summary>
		public ArraySegmentEx<float> EvmSymbolTraceV
		{
			get
			{
				return m_evmSymbolTraceV;
			}
		}

		/// <summary>
		/// These scalars are plain properties assigned by RunCalculation on success. They hold NaN,
		/// or INVALID_RESULT_INTVALUE for axMode, when the radio standard does not produce them,
		/// and they keep their old values when a run fails.
		/// </summary>
		public float cpe { get; set; }
		public float cpeDegree { get; set; }
		public float timeOffset { get; set; }
		public float peDuration { get; set; }
		public int axMode { get; set; }
		public float MaxInBandEmission { get; set; }
		public float AvgInBandEmission { get; set; }
		public float MaxInBandEmissionSymbolIdx { get; set; }
		public float MaxInBandEmissionRuIdx {get;set;}

		/// <summary>
		/// Set from "ofdm11acStdMode" for the 11ax standards and set to StdModeUnknown for every
		/// other standard on a successful run.
		/// </summary>
		public WlanModAccuracyBebopHandler.StdModeEnum stdMode{ get; set; }
		#endregion Interface - outputs

		#region Public Methods

		/// <summary>
		/// The order matters: SetupBebopHandler ends with Setup(), and the samples and sample rates
		/// are written only after that and before Execute(). Results are read only when the mapped
		/// integrity is INTEGRITY_OK.
		/// </summary>
		public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
		{
			SetupBebopHandler();
            m_wlanEvmBebopHandler.Variables["InputData"].Value = iqSamples;
			// Two floats per complex sample, so, for example, 2048 floats give 1024 acquisition
			// points. This overwrites the AcquisitionPoints value written during setup.
			m_wlanEvmBebopHandler.Variables["AcquisitionPoints"].Value = iqSamples.Length / 2;
			// The rate is written under three names so that the OFDM, DSSS and 11n/ac/ax
			// configurations all see it. For example, a 1e-8 s interval gives 1e8 Hz.
			m_wlanEvmBebopHandler.Variables["ofdmSamplingFrequency"].Value = 1d / (double)sampleInterval;
			m_wlanEvmBebopHandler.Variables["DsssSmpFreq"].Value = 1d / (double)sampleInterval;
			m_wlanEvmBebopHandler.Variables["fofdmSmpFreq"].Value = 1d / (double)sampleInterval;

			m_wlanEvmBebopHandler.Execute();

			// Reset on every run and then combined by bitwise OR with the mapped handler error, so
			// a previous run's failure does not carry over.
			mIntegrityResult = IntegrityResult.INTEGRITY_OK;
			int bebopErr = m_wlanEvmBebopHandler.BebopErrorID;
			IntegrityResult integrityResult;
			integrityResult = WlanBebopErrorToIntegrityResult(bebopErr);
			mIntegrityResult |= integrityResult;

			if (mIntegrityResult == IntegrityResult.INTEGRITY_OK)
			{
				// Compute Data rate
				if (RadioStd == ListSequencerRadioStandard.k80211gWlanFullPacket
					|| RadioStd == ListSequencerRadioStandard.k80211nFullPacket
					|| RadioStd == ListSequencerRadioStandard.k80211nMora
					|| RadioStd == ListSequencerRadioStandard.k80211axMora
					|| RadioStd == ListSequencerRadioStandard.k80211ac20
					|| RadioStd == ListSequencerRadioStandard.k80211ac40
					|| RadioStd == ListSequencerRadioStandard.k80211ac80
					|| RadioStd == ListSequencerRadioStandard.k80211ac160
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeTrig
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeErSu
					|| RadioStd == ListSequencerRadioStandard.k80211acTest)
				{
					// k80211axTestHeMu2x is not in this list, so for it the else branch sets both
					// rates to NaN, even though ComputeDataRate has an 11ax path for that
					// standard.
					ComputeDataRate();
				}
				else
				{
					N_Ac_DataRate = double.NaN;
					Ax_DataRate = new double[] { double.NaN };
				}

				// Storage is reserved only the first time, with a maximum length of 21848, and the
				// trace is emptied. Later runs reuse it, and GenerateEvmSymbolVector caps the
				// trace length at this maximum.
				if (m_evmSymbolTraceV.MaxLength == 0)
					AllocSegment(m_evmSymbolTraceV, 21848).Resize(0);

				// Must be read before GenerateEvmSymbolVector, which works on m_evmIqV.
				m_evmIqV = (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdmEVMErrorVector"].Value;

				GenerateEvmSymbolVector();

				// ComputeDataRate has already read UserInfoV for the 11ax rates before this point.
				// Fields 3 and 6, which it uses, are not touched by the conversion below.
				UserInfoV = (ArraySegmentEx<float>)m_wlanEvmBebopHandler.Variables["ofdm11acUserInfo"].Value;
				ActiveRuIndex = (int)m_wlanEvmBebopHandler.Variables["ofdm11axIbemActRuIdx"].Value;
				// User info is laid out as records of 20 floats; any trailing partial record is
				// ignored. Field 9 becomes 10*log10(x)+10 and field 10 becomes 20*log10(x)-40. For
				// example, 0.1 gives 0 and 0.01 gives -80. Values of zero or below become -999.
				int elements = 20;
				int elementLen = UserInfoV.Length / elements;
				for (int i = 0; i < elementLen; i++)
				{
					int index1 = 9;
					if (UserInfoV[i * elements + index1] > 0)
						UserInfoV[i * elements + index1] = (float)(10 * Math.Log10(UserInfoV[i * elements + index1]) + 10);
					else
						UserInfoV[i * elements + index1] = -999f;
					int index2 = 10;
					if (UserInfoV[i * elements + index2] > 0)
						UserInfoV[i * elements + index2] = (float)(20 * Math.Log10(UserInfoV[i * elements + index2]) - 40);
					else
						UserInfoV[i * elements + index2] = -999f;
				}
				// CPE and time offset are read only for 11ac and 11ax standards. fofdmCPE must be
				// stored as float and fofdmTimeOffset as double, or the unbox throws.
				if (RadioStd == ListSequencerRadioStandard.k80211axTestHeTrig
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeErSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu2x
					|| RadioStd == ListSequencerRadioStandard.k80211ac20
					|| RadioStd == ListSequencerRadioStandard.k80211ac40
					|| RadioStd == ListSequencerRadioStandard.k80211ac80
					|| RadioStd == ListSequencerRadioStandard.k80211ac160
					|| RadioStd == ListSequencerRadioStandard.k80211acTest)
				{
					cpe = (float)m_wlanEvmBebopHandler.Variables["fofdmCPE"].Value;
					cpeDegree = (float)m_wlanEvmBebopHandler.Variables["fofdmCPEDegree"].Value;
				}
				else
				{
					cpe = float.NaN;
					cpeDegree = float.NaN;
				}
				if (RadioStd == ListSequencerRadioStandard.k80211axTestHeTrig
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeErSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu2x
					|| RadioStd == ListSequencerRadioStandard.k80211ac20
					|| RadioStd == ListSequencerRadioStandard.k80211ac40
					|| RadioStd == ListSequencerRadioStandard.k80211ac80
					|| RadioStd == ListSequencerRadioStandard.k80211ac160
					|| RadioStd == ListSequencerRadioStandard.k80211acTest)
				{
					timeOffset = (float)(double)m_wlanEvmBebopHandler.Variables["fofdmTimeOffset"].Value;
				}
				else
				{
					timeOffset = float.NaN;
				}
				// The mode is unboxed as int and shifted down by 4. For example, a stored 5 gives
				// axMode 1. PE duration must be stored as a double.
				if (RadioStd == ListSequencerRadioStandard.k80211axTestHeTrig
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeErSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu2x)
				{
					stdMode = (WlanModAccuracyBebopHandler.StdModeEnum)(int)m_wlanEvmBebopHandler.Variables["ofdm11acStdMode"].Value;
					axMode = (int)stdMode - 4;
					peDuration = (float)(double)m_wlanEvmBebopHandler.Variables["ofdm11axTPE"].Value;
				}
				else
				{
					axMode = INVALID_RESULT_INTVALUE;
					peDuration = float.NaN;
				}
				// In-band emission is read only for trigger-based 11ax frames and converted with
				// 20*log10(x)-40. For example, 0.1 gives -60, and a stored zero gives negative
				// infinity because Math.Log10(0) is -Infinity.
				if (RadioStd == ListSequencerRadioStandard.k80211axTestHeTrig
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeErSu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu
					|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu2x)
				{
					stdMode = (WlanModAccuracyBebopHandler.StdModeEnum)m_wlanEvmBebopHandler.Variables["ofdm11acStdMode"].Value;
					if (stdMode == WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_TRIG_BASED)
					{
						float tmpAvgInBandEmission = (float)(20*Math.Log10((float)m_wlanEvmBebopHandler.Variables["AvgInBandEmission"].Value)-40);
						AvgInBandEmission = tmpAvgInBandEmission;

						tmpAvgInBandEmission = (float)(20 * Math.Log10((float)m_wlanEvmBebopHandler.Variables["MaxInBandEmission"].Value) - 40);
						MaxInBandEmission = tmpAvgInBandEmission;
						MaxInBandEmissionSymbolIdx = (float)m_wlanEvmBebopHandler.Variables["MaxInBandEmissionSymbolIdx"].Value;
						MaxInBandEmissionRuIdx = (float)m_wlanEvmBebopHandler.Variables["MaxInBandEmissionRuIdx"].Value;
					}
					else
					{
						AvgInBandEmission = float.NaN;
						MaxInBandEmission = float.NaN;
						MaxInBandEmissionSymbolIdx = float.NaN;
						MaxInBandEmissionRuIdx = float.NaN;
					}
				}
				else
				{
					stdMode = WlanModAccuracyBebopHandler.StdModeEnum.StdModeUnknown;
					AvgInBandEmission = float.NaN;
					MaxInBandEmission = float.NaN;
					MaxInBandEmissionSymbolIdx = float.NaN;
					MaxInBandEmissionRuIdx = float.NaN;
				}
			}
			else
			{
				// On failure only N_Ac_DataRate is cleared. Ax_DataRate, the trace and the other
				// scalars keep what the previous successful run left.
				N_Ac_DataRate = double.NaN;
			}
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// NO_SYNC_FOUND breaks without assigning anything, so it counts as INTEGRITY_OK and
        /// results are still read. Codes not listed here map to MEAS_MEASUREMENT_ERROR.
        /// </summary>
        private static IntegrityResult WlanBebopErrorToIntegrityResult(int err)
		{
			IntegrityResult integrityResult = IntegrityResult.INTEGRITY_OK;
			switch ((BebopError)err)
			{
				case BebopError.BEBOP_NO_ERROR:
					integrityResult = IntegrityResult.INTEGRITY_OK;
					break;
				case BebopError.BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT:
				case BebopError.BEBOP_ERROR_ZERO_DATA_LENGTH:
				case BebopError.BEBOP_WLAN_EEROR_DATA_TOO_SHORT:
				case BebopError.BEBOP_WLAN_ERROR_BURST_TOO_SHORT:
					integrityResult = IntegrityResult.MEAS_INSUFFICIENT_DATA;
					break;
				case BebopError.BEBOP_ERROR_MEMORY_FAILURE:
				case BebopError.BEBOP_ERROR_PARM:
				case BebopError.BEBOP_ERROR_GENERIC:
				case BebopError.BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT:
				case BebopError.BEBOP_WLAN_EEROR_NO_SDF_FOUND:
				case BebopError.BEBOP_WLAN_EEROR_INVALID_MOD_FMT:
				case BebopError.BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE:
					integrityResult = IntegrityResult.MEAS_MEASUREMENT_ERROR;
					break;
				case BebopError.BEBOP_ERROR_INCOMPLETE_BURST:
				case BebopError.BEBOP_WLAN_EEROR_NO_BURST_FOUND:
					integrityResult = IntegrityResult.MEAS_BURST_NOT_FOUND;
					break;
				case BebopError.BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY:
					integrityResult = IntegrityResult.MEAS_SIGNAL_TOO_NOISY;
					break;
				case BebopError.BEBOP_WLAN_ERROR_NO_SYNC_FOUND:
					break;
				default:
					integrityResult = IntegrityResult.MEAS_MEASUREMENT_ERROR;
					break;
			}
			return integrityResult;
		}

		/// <summary>
		/// Writes only the variable group for the current ModeName, so variables from other groups
		/// keep whatever was set earlier. Setup() is called last, after every setting is in place.
		/// </summary>
		private void SetupBebopHandler()
		{
			m_wlanEvmBebopHandler.Variables["WlanBebopModeName"].Value = ModeName;
			m_wlanEvmBebopHandler.Variables["WlanBebopEnableMFG"].Value = EnableBebopMFG && !OfdmCarrIQEst;
			// Always false. The 11n/ac and 11ax branches write it again, with the same value.
			m_wlanEvmBebopHandler.Variables["ExternalBurstDetect"].Value = false;

			if (ModeName == WlanModAccuracyBebopHandler.ModeName.OFDM)
			{
				// Configure OFDM
				m_wlanEvmBebopHandler.Variables["ofdmDataModAuto"].Value = DataModAuto;
				m_wlanEvmBebopHandler.Variables["ofdmDataModFmtIn"].Value = DataModFmtIn;
				m_wlanEvmBebopHandler.Variables["ofdmDoBurstSearching"].Value = DoBurstSearching;
				m_wlanEvmBebopHandler.Variables["ofdmEqTraining"].Value = EqTraining;
				// This branch and the DSSS branch widen float settings to double before storing
				// them. The 11n/ac and 11ax branches store their float settings as float.
				m_wlanEvmBebopHandler.Variables["ofdmGuardIntervalLength"].Value = (double)GuardIntervalLength;
				m_wlanEvmBebopHandler.Variables["ofdmMaximumResultLength"].Value = MaximumResultLength;
				m_wlanEvmBebopHandler.Variables["ofdmMeasInt"].Value = MeasInterval;
				m_wlanEvmBebopHandler.Variables["ofdmMeasOffset"].Value = MeasOffset;
				m_wlanEvmBebopHandler.Variables["ofdmMirrorFreq"].Value = MirrorFreq;
				m_wlanEvmBebopHandler.Variables["ofdmResultLengthAuto"].Value = ResultLengthAuto;
				m_wlanEvmBebopHandler.Variables["ofdmResultLengthIn"].Value = ResLenIn;
				m_wlanEvmBebopHandler.Variables["ofdmStd"].Value = OfdmStd;
				m_wlanEvmBebopHandler.Variables["ofdmSubcarrierIndex"].Value = SubcarrierIndex;
				m_wlanEvmBebopHandler.Variables["ofdmSubcarrierSelect"].Value = SubcarrierSel;
				m_wlanEvmBebopHandler.Variables["ofdmSubcarrierSpacing"].Value = (double)SubcarrierSpacing;
				m_wlanEvmBebopHandler.Variables["ofdmSymbolTimeAdjust"].Value = (double)SymTimeAdj;
				m_wlanEvmBebopHandler.Variables["ofdmSyncType"].Value = OfdmSyncType;
				m_wlanEvmBebopHandler.Variables["ofdmTrkAmp"].Value = TrkAmp;
				m_wlanEvmBebopHandler.Variables["ofdmTrkPhase"].Value = TrkPhase;
				m_wlanEvmBebopHandler.Variables["ofdmTrkTiming"].Value = TrkTiming;
				m_wlanEvmBebopHandler.Variables["ofdmUndoEq"].Value = UndoEq;
			}
			else if (ModeName == WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC)
			{
				m_wlanEvmBebopHandler.Variables["fofdmDataModSel"].Value = AcDataModSel;
				m_wlanEvmBebopHandler.Variables["fofdmDataModFmt"].Value = AcDataModFmt;
				m_wlanEvmBebopHandler.Variables["fofdmDoBurstSearch"].Value = AcBurstMode;
				m_wlanEvmBebopHandler.Variables["ExternalBurstDetect"].Value = false;
				m_wlanEvmBebopHandler.Variables["fofdmEqTraining"].Value = AcEqTraining;
				m_wlanEvmBebopHandler.Variables["fofdmGuardInt"].Value = AcGuardInterval;
				m_wlanEvmBebopHandler.Variables["ofdm11acGuardIntervalSel"].Value = AcGuardIntervalSel;
				m_wlanEvmBebopHandler.Variables["fofdmResLenMax"].Value = AcMaximumResultLength;
				m_wlanEvmBebopHandler.Variables["fofdmMeasInt"].Value = AcMeasInterval;
				m_wlanEvmBebopHandler.Variables["fofdmMeasOffset"].Value = AcMeasOffset;
				m_wlanEvmBebopHandler.Variables["fofdmMirrorFreq"].Value = AcMirrorFreq;
				m_wlanEvmBebopHandler.Variables["fofdmResLen"].Value = AcResLenIn;
				m_wlanEvmBebopHandler.Variables["N_FromSTG"].Value = NFromStg;
				m_wlanEvmBebopHandler.Variables["fofdmResLenSel"].Value = AcResultLengthAuto;
				// RunCalculation overwrites this with half the sample count after setup, so the
				// property value does not survive to Execute.
				m_wlanEvmBebopHandler.Variables["AcquisitionPoints"].Value = AcquisitionPoints;
				m_wlanEvmBebopHandler.Variables["ofdm11acFFTLen"].Value = AcFftLength;
				m_wlanEvmBebopHandler.Variables["fofdmSubcarNum"].Value = AcSubcarrierNum;
				m_wlanEvmBebopHandler.Variables["fofdmSubcarSel"].Value = AcSubcarrierSel;
				m_wlanEvmBebopHandler.Variables["fofdmSubcarSpacing"].Value = AcSubcarrierSpacing;
				m_wlanEvmBebopHandler.Variables["fofdmSymTimeAdj"].Value = AcSymTimeAdj;
				m_wlanEvmBebopHandler.Variables["fofdmSymTimeAdjSel"].Value = AcSymTimeAdjSel;
				m_wlanEvmBebopHandler.Variables["fofdmTrkAmp"].Value = AcTrkAmp;
				m_wlanEvmBebopHandler.Variables["fofdmTrkPhase"].Value = AcTrkPhase;
				m_wlanEvmBebopHandler.Variables["fofdmTrkTiming"].Value = AcTrkTiming;
				m_wlanEvmBebopHandler.Variables["fofdmUndoEq"].Value = AcUndoEq;
				m_wlanEvmBebopHandler.Variables["ofdm11acIQCompen"].Value = AcCompensation;
				m_wlanEvmBebopHandler.Variables["fofdmIQGainImbComp"].Value = AcIqGainImbalanceCompensation;
				m_wlanEvmBebopHandler.Variables["fofdmIQQuadErrComp"].Value = AcIqQuadErrorCompensation;
				m_wlanEvmBebopHandler.Variables["fofdmIQTimeSkewComp"].Value = AcIqTimingSkewCompensation;
				m_wlanEvmBebopHandler.Variables["ofdm11acFreqEstOpt"].Value = AcFreqSync;
				m_wlanEvmBebopHandler.Variables["ofdm11acUserSel"].Value = AcUserSel;
				m_wlanEvmBebopHandler.Variables["fofdmEqSmoothingLen"].Value = AcSmoothEqFiltLen;
				m_wlanEvmBebopHandler.Variables["fofdmUseEqSmoothing"].Value = AcSmoothEqFiltState;
				m_wlanEvmBebopHandler.Variables["fofdmEqUseLLtf"].Value = AcEqUseLLtf;
				m_wlanEvmBebopHandler.Variables["fofdmSymClkErrComp"].Value = AcSymClkErrComp;
				m_wlanEvmBebopHandler.Variables["ofdm11acIQEstForSubcar"].Value = OfdmCarrIQEst;
			}
			else if (ModeName == WlanModAccuracyBebopHandler.ModeName.OFDM11AX)
			{
				m_wlanEvmBebopHandler.Variables["fofdmDataModSel"].Value = AcDataModSel;
				m_wlanEvmBebopHandler.Variables["fofdmDataModFmt"].Value = AcDataModFmt;
				m_wlanEvmBebopHandler.Variables["fofdmDoBurstSearch"].Value = AcBurstMode;
				m_wlanEvmBebopHandler.Variables["ExternalBurstDetect"].Value = false;
				m_wlanEvmBebopHandler.Variables["fofdmEqTraining"].Value = AcEqTraining;
				m_wlanEvmBebopHandler.Variables["fofdmGuardInt"].Value = AcGuardInterval;
				m_wlanEvmBebopHandler.Variables["ofdm11acGuardIntervalSel"].Value = AcGuardIntervalSel;
				m_wlanEvmBebopHandler.Variables["fofdmResLenMax"].Value = AcMaximumResultLength;
				m_wlanEvmBebopHandler.Variables["fofdmMeasInt"].Value = AcMeasInterval;
				m_wlanEvmBebopHandler.Variables["fofdmMeasOffset"].Value = AcMeasOffset;
				m_wlanEvmBebopHandler.Variables["fofdmMirrorFreq"].Value = AcMirrorFreq;
				m_wlanEvmBebopHandler.Variables["fofdmResLen"].Value = AcResLenIn;
				m_wlanEvmBebopHandler.Variables["N_FromSTG"].Value = NFromStg;
				m_wlanEvmBebopHandler.Variables["fofdmResLenSel"].Value = AcResultLengthAuto;
				m_wlanEvmBebopHandler.Variables["AcquisitionPoints"].Value = AcquisitionPoints;
				m_wlanEvmBebopHandler.Variables["ofdm11acFFTLen"].Value = AcFftLength;
				m_wlanEvmBebopHandler.Variables["fofdmSubcarNum"].Value = AcSubcarrierNum;
				m_wlanEvmBebopHandler.Variables["fofdmSubcarSel"].Value = AcSubcarrierSel;
				m_wlanEvmBebopHandler.Variables["fofdmSubcarSpacing"].Value = AcSubcarrierSpacing;
				m_wlanEvmBebopHandler.Variables["fofdmSymTimeAdj"].Value = AcSymTimeAdj;
				m_wlanEvmBebopHandler.Variables["fofdmSymTimeAdjSel"].Value = AcSymTimeAdjSel;
				m_wlanEvmBebopHandler.Variables["fofdmTrkAmp"].Value = AcTrkAmp;
				m_wlanEvmBebopHandler.Variables["fofdmTrkPhase"].Value = AcTrkPhase;
				m_wlanEvmBebopHandler.Variables["fofdmTrkTiming"].Value = AcTrkTiming;
				m_wlanEvmBebopHandler.Variables["fofdmUndoEq"].Value = AcUndoEq;
				m_wlanEvmBebopHandler.Variables["ofdm11acIQCompen"].Value = AcCompensation;
				m_wlanEvmBebopHandler.Variables["fofdmIQGainImbComp"].Value = AcIqGainImbalanceCompensation;
				m_wlanEvmBebopHandler.Variables["fofdmIQQuadErrComp"].Value = AcIqQuadErrorCompensation;
				m_wlanEvmBebopHandler.Variables["fofdmIQTimeSkewComp"].Value = AcIqTimingSkewCompensation;
				m_wlanEvmBebopHandler.Variables["ofdm11acFreqEstOpt"].Value = AcFreqSync;
				m_wlanEvmBebopHandler.Variables["ofdm11acUserSel"].Value = AcUserSel;
				m_wlanEvmBebopHandler.Variables["fofdmEqSmoothingLen"].Value = AcSmoothEqFiltLen;
				m_wlanEvmBebopHandler.Variables["fofdmUseEqSmoothing"].Value = AcSmoothEqFiltState;
				m_wlanEvmBebopHandler.Variables["fofdmEqUseLLtf"].Value = AcEqUseLLtf;
				m_wlanEvmBebopHandler.Variables["fofdmSymClkErrComp"].Value = AcSymClkErrComp;
				// On top of the full 11n/ac set, this branch adds the HE-LTF, SIG-B and per-RU and
				// per-user vectors. The arrays are stored as given, including null.
				m_wlanEvmBebopHandler.Variables["ofdm11axRuAllocdAutoDet"].Value = AxRuAllocationAutoDetect;
				m_wlanEvmBebopHandler.Variables["ofdm11axHELTFMode"].Value = AxHELTFMode;
				m_wlanEvmBebopHandler.Variables["ofdm11axHELTFModeSel"].Value = AxHELTFModeSel;
				m_wlanEvmBebopHandler.Variables["ofdm11axIsR80M"].Value = AxIsR80M;
				m_wlanEvmBebopHandler.Variables["ofdm11axDataSubcarSpacing"].Value = HESubcarrierSpacing;
				m_wlanEvmBebopHandler.Variables["ofdm11axSigBNums"].Value = AxSIGBSymbols;
				m_wlanEvmBebopHandler.Variables["ofdm11axRuSizeV"].Value = AxRuSizeV;
				m_wlanEvmBebopHandler.Variables["ofdm11axRuActV"].Value = AxRuStateV;
				m_wlanEvmBebopHandler.Variables["ofdm11axRuUserV"].Value = AxnumOfUsersPerRuV;
				m_wlanEvmBebopHandler.Variables["ofdm11axRuInChanV"].Value = AxNumOfTxChainsPerRuV;
				m_wlanEvmBebopHandler.Variables["ofdm11axRuUserNstsV"].Value = AxNumOfStsPerUserV;
				m_wlanEvmBebopHandler.Variables["ofdm11axRuUserModFmtV"].Value = AxModulationFormatPerUserV;
				m_wlanEvmBebopHandler.Variables["ofdm11axRuUserMcsV"].Value = AxMcsPerUserV;
				m_wlanEvmBebopHandler.Variables["ofdm11acIQEstForSubcar"].Value = OfdmCarrIQEst;
			}
			else
			{
				// Configure direct sequence spread spectrum 802.11 /IEEE
				m_wlanEvmBebopHandler.Variables["wlanDoBurstSearch"].Value = DsssDoBurstSearching;
				m_wlanEvmBebopHandler.Variables["DsssChipRate"].Value = (double)DsssChipRate;
				m_wlanEvmBebopHandler.Variables["DsssClockAdjust"].Value = (double)DsssClockAdjust;
				m_wlanEvmBebopHandler.Variables["DsssDataModAuto"].Value = DsssDataModAuto;
				m_wlanEvmBebopHandler.Variables["DsssDataModFmtIn"].Value = DsssDataModFmtIn;
				m_wlanEvmBebopHandler.Variables["DsssDescramble"].Value = DsssDescramble;
				m_wlanEvmBebopHandler.Variables["DsssEqFilter"].Value = DsssEqFilt;
				m_wlanEvmBebopHandler.Variables["DsssEqFiltLen"].Value = DsssEqFiltLen;
				m_wlanEvmBebopHandler.Variables["DsssEqFiltAlpha"].Value = (double)DsssEqFiltAlpha;
				m_wlanEvmBebopHandler.Variables["DsssMeasInterval"].Value = DsssMeasInterval;
				m_wlanEvmBebopHandler.Variables["DsssMeasOffset"].Value = DsssMeasOffset;
				m_wlanEvmBebopHandler.Variables["DsssMirrorFreq"].Value = DsssMirrorFreq;
				m_wlanEvmBebopHandler.Variables["DsssMeasFilter"].Value = DsssMeasFilter;
				m_wlanEvmBebopHandler.Variables["DsssRefFilter"].Value = DsssRefFilter;
				m_wlanEvmBebopHandler.Variables["DsssResLenIn"].Value = DsssResLenIn;
				m_wlanEvmBebopHandler.Variables["DsssResultLengthAuto"].Value = DsssResultLengthAuto;
				m_wlanEvmBebopHandler.Variables["DsssResLenMax"].Value = DsssResLenMax;
				m_wlanEvmBebopHandler.Variables["DsssTrkPhase"].Value = DsssTrkPhase;
				m_wlanEvmBebopHandler.Variables["DsssTrkPhaseLen"].Value = DsssTrkPhaseLen;
			}
			// Applies the variables written above. Input data and sample rate are written
			// afterwards in RunCalculation.
			m_wlanEvmBebopHandler.Setup();
		}

		/// <summary>
		/// Picks a rate source by RadioStd: the legacy L-SIG rate, a computed MCS rate, the MCS32
		/// formula, the per-user 11ax rates, or the Mora mapping. Paths that match no inner case
		/// leave N_Ac_DataRate unchanged.
		/// </summary>
		private void ComputeDataRate()
		{
			if (Ofdm11nLSigBitV == null || Ofdm11nLSigBitV.Length == 0)
			{
				this.N_Ac_DataRate = INVALID_RESULT_VALUE;
				this.Ax_DataRate = new double[] { double.NaN };
				return;
			}

			int L = Ofdm11nLSigBitV.Length;
			// Stays INVALID_RESULT_INTVALUE when fewer than 24 L-SIG bits are present, and
			// branches that return dataRate then report that value.
			int dataRate = INVALID_RESULT_INTVALUE; // convey invalid value 
			if (L >= 24)
			{
				dataRate = ComputeDataRate(Ofdm11nLSigBitV);
			}

            // Read once, before branching, so this handler variable is accessed even on paths that
            // do not use it.
            float guardInterval = AcOfdmGuardIntOut;

			//hack for 11a
			if (RadioStd == ListSequencerRadioStandard.k80211gWlanFullPacket)
			{
				if (Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211a)
				{
					this.N_Ac_DataRate = dataRate;
					return;
				}
				else if ((Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n20GF || Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n20MM) && McsIndex < 32)
				{
					// 802.11n 20MHz, MCS 0 ~ 31, data rate in Mb/s
					int dataCarrierNum = 52;
					// A 20 MHz HT MCS splits into a stream count and a per-stream MCS. For
					// example, MCS 15 gives nss 1 and mcs 7, so the result is 2 × GetDataRate(52,
					// 7, ...). With spacing 312500 and guard 0.25 that is 2 × 65 = 130 Mb/s.
					int mcs;
					int nss = Math.DivRem(McsIndex, 8, out mcs);
					this.N_Ac_DataRate = (nss + 1) * this.GetDataRate(dataCarrierNum, mcs, guardInterval, AcSubcarrierSpacing, false);
					return ;
				}
			}
			else if (RadioStd == ListSequencerRadioStandard.k80211nFullPacket)
			{
				if (Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40DL)
				{
					this.N_Ac_DataRate = dataRate;
					return;
				}
				else if (Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40GF || Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40MM)
				{
					if (McsIndex < 32)
					{
						// 802.11n 40MHz, MCS 0 ~ 31, data rate in Mb/s
						int dataCarrierNum = 108;
						int mcs;
						int nss = Math.DivRem(McsIndex, 8, out mcs);
						this.N_Ac_DataRate = (nss + 1) * this.GetDataRate(dataCarrierNum, mcs, guardInterval, AcSubcarrierSpacing, false);
						return ;
					}
					else if (McsIndex == 32)
					{
						//MCS32
						double dataRate_32 = 24 / (3.2 + 3.2 * AcOfdmGuardIntOut);
						// Rounded to one decimal. For example, guard 0.25 gives 24/4 = 6.0, and
						// guard 0.125 gives 24/3.6 = 6.67, rounded to 6.7.
						this.N_Ac_DataRate = Math.Round(dataRate_32 * 10) / 10;
						return ;
					}
				}
			}
			else if (RadioStd == ListSequencerRadioStandard.k80211ac20)
			{
				// MCS 0–11 are covered by GetDataRate; from 12 up nothing is assigned.
				if (McsIndex < 12)
				{
					int dataCarrierNum = 52;
					N_Ac_DataRate = GetDataRate(dataCarrierNum, McsIndex, guardInterval, AcSubcarrierSpacing, false);
					return ;
				}
			}
			else if (RadioStd == ListSequencerRadioStandard.k80211ac40)
			{
				if (Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40DL)
				{
					this.N_Ac_DataRate = dataRate;
					return;
				}
				else if (McsIndex < 12)
				{
					int dataCarrierNum = 108;
					N_Ac_DataRate = GetDataRate(dataCarrierNum, McsIndex, guardInterval, AcSubcarrierSpacing, false);
					return ;
				}
			}
			else if (RadioStd == ListSequencerRadioStandard.k80211ac80 || RadioStd == ListSequencerRadioStandard.k80211acTest)
			{
				if (Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac80DL)
				{
					this.N_Ac_DataRate = dataRate;
					return;
				}
				else if (McsIndex < 12)
				{
					int dataCarrierNum = 234;
					N_Ac_DataRate = GetDataRate(dataCarrierNum, McsIndex, guardInterval, AcSubcarrierSpacing, false);
					return ;
				}
			}
			else if (RadioStd == ListSequencerRadioStandard.k80211ac160)
			{
				if (Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac160DL)
				{
					this.N_Ac_DataRate = dataRate;
					return;
				}
				else if (McsIndex < 12)
				{
					int dataCarrierNum = 468;
					N_Ac_DataRate = GetDataRate(dataCarrierNum, McsIndex, guardInterval, AcSubcarrierSpacing, false);
					return ;
				}
			}
			else if (RadioStd == ListSequencerRadioStandard.k80211axTestHeSu
				|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu
				|| RadioStd == ListSequencerRadioStandard.k80211axTestHeTrig
				|| RadioStd == ListSequencerRadioStandard.k80211axTestHeErSu
				|| RadioStd == ListSequencerRadioStandard.k80211axTestHeMu2x)
			{
				// Fills Ax_DataRate from the user records; N_Ac_DataRate is not assigned on this
				// path.
				GetAxDataRate();

				return;
			}
			else if (RadioStd == ListSequencerRadioStandard.k80211nMora
				|| RadioStd == ListSequencerRadioStandard.k80211axMora)
			{
				// Codes 1, 2, 4 and 13 are replaced by the listed values, and any other code
				// passes through unchanged.
				int dataRateTmp = (int)m_wlanEvmBebopHandler.Variables["ofdmDataRate"].Value;
				switch (dataRateTmp)
				{
					case 1: N_Ac_DataRate = 1.5; break;
					case 2: N_Ac_DataRate = 2.25; break;
					case 4: N_Ac_DataRate = 4.5; break;
					case 13: N_Ac_DataRate = 13.5; break;
					default: N_Ac_DataRate = dataRateTmp; break;
				}
			}
		}

		private int ComputeDataRate(ArraySegmentEx<float> OFDM11nLSigBitV)
		{
			int retVal = 0;
			// Bit 0 is the most significant of the four. For example, bits 1,1,0,1 give 8+4+0+1 =
			// 13 = 0x0d, which yields 6. The float entries are truncated by the int cast, so they
			// are expected to be 0 or 1.
			int hexdata = (int)(1 * OFDM11nLSigBitV[3] + 2 * OFDM11nLSigBitV[2] + 4 * OFDM11nLSigBitV[1] + 8 * OFDM11nLSigBitV[0]);

			if (hexdata == 0x0d)
			{
				retVal = 6;
			}
			else if (hexdata == 0x0f)
			{
				retVal = 9;
			}
			else if (hexdata == 0x05)
			{
				retVal = 12;
			}
			else if (hexdata == 0x07)
			{
				retVal = 18;
			}
			else if (hexdata == 0x09)
			{
				retVal = 24;
			}
			else if (hexdata == 0x0b)
			{
				retVal = 36;
			}
			else if (hexdata == 0x01)
			{
				retVal = 48;
			}
			else if (hexdata == 0x03)
			{
				retVal = 54;
			}
			else
			{
				// Any bit pattern not in the table also yields 6, so the result is never 0.
				retVal = 6;
			}
			return retVal;
		}


		/// <summary>
		/// Symbol time in µs is 1e6*(1+guardInterval)/subCarrierSpacing, and the rate is carriers ×
		/// bits per carrier × code rate ÷ symbol time, in Mb/s, rounded to 0.1. For example, 234
		/// carriers at MCS 9 (1560 bits) with spacing 312500 and guard 0.25 (4 µs) give 390.
		/// </summary>
		private double GetDataRate(double dataCarrierNum, int mcs, double guardInterval, double subCarrierSpacing, bool kbps = false)
		{
			double dataRate = INVALID_RESULT_VALUE;
			double symbolTimeWoDft = 1 / subCarrierSpacing * (1 + guardInterval) * 1E6 ;//us

			switch (mcs)
			{
				//{BPSK, 1/2}
				case 0x00:
					{
						dataRate = dataCarrierNum * (1 * 1d / 2) / symbolTimeWoDft;//Mb/s
						break;
					}
				//{QPSK, 1/2}
				case 0x01:
					{
						dataRate = dataCarrierNum * (2 * 1d / 2) / symbolTimeWoDft;
						break;
					}
				//{QPSK, 3/4}
				case 0x02:
					{
						dataRate = dataCarrierNum * (2 * 3d / 4) / symbolTimeWoDft;
						break;
					}
				//{16-QAM, 1/2}
				case 0x03:
					{
						dataRate = dataCarrierNum * (4 * 1d / 2) / symbolTimeWoDft;
						break;
					}
				//{16-QAM, 3/4}
				case 0x04:
					{
						dataRate = dataCarrierNum * (4 * 3d / 4) / symbolTimeWoDft;
						break;
					}
				//{64-QAM, 2/3}
				case 0x05:
					{
						dataRate = dataCarrierNum * (6 * 2d / 3) / symbolTimeWoDft;
						break;
					}
				//{64-QAM, 3/4}
				case 0x06:
					{
						dataRate = dataCarrierNum * (6 * 3d / 4) / symbolTimeWoDft;
						break;
					}
				//{64-QAM, 5/6}
				case 0x07:
					{
						dataRate = dataCarrierNum * (6 * 5d / 6) / symbolTimeWoDft;
						break;
					}
				//{256-QAM, 3/4}
				case 0x08:
					{
						dataRate = dataCarrierNum * (8 * 3d / 4) / symbolTimeWoDft;
						break;
					}
				//{256-QAM, 5/6}
				case 0x09:
					{
						dataRate = dataCarrierNum * (8 * 5d / 6) / symbolTimeWoDft;
						break;
					}
				//{1024-QAM, 3/4}
				case 0x0a:
					{
						// MCS 10 and 11 are computed only for 11ac and 11ax standards. Otherwise,
						// and for any MCS above 11, the rate stays INVALID_RESULT_VALUE before
						// rounding.
						if (Is11ac(this.RadioStd) || Is11ax(this.RadioStd))
						{
							dataRate = dataCarrierNum * (10 * 3d / 4) / symbolTimeWoDft;
						}
						break;
					}
				//{1024-QAM, 5/6}
				case 0x0b:
					{
						if (Is11ac(this.RadioStd) || Is11ax(this.RadioStd))
						{
							dataRate = dataCarrierNum * (10 * 5d / 6) / symbolTimeWoDft;
						}
						break;
					}
			}

			// The kbps form scales to kb/s before rounding to 0.1; the callers in this class pass
			// false.
			if (kbps && dataRate != double.NaN)
				return Math.Round(dataRate * 1E3 * 10) / 10;
			else
				return Math.Round(dataRate * 10) / 10;
		}

		/// <summary>
		/// This membership test is the same set of standards used for the CPE and time-offset reads
		/// in RunCalculation.
		/// </summary>
		public static bool Is11ac(ListSequencerRadioStandard radioStd)
		{
			if (radioStd == ListSequencerRadioStandard.k80211ac20 ||
				radioStd == ListSequencerRadioStandard.k80211ac40 ||
				radioStd == ListSequencerRadioStandard.k80211ac80 ||
				radioStd == ListSequencerRadioStandard.k80211ac160 ||
				radioStd == ListSequencerRadioStandard.k80211acTest)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// This includes k80211axTestHeMu2x, which the data-rate gate in RunCalculation does not
		/// list.
		/// </summary>
		public static bool Is11ax(ListSequencerRadioStandard radioStd)
		{
			if (radioStd == ListSequencerRadioStandard.k80211axTestHeSu ||
				radioStd == ListSequencerRadioStandard.k80211axTestHeMu ||
				radioStd == ListSequencerRadioStandard.k80211axTestHeTrig ||
				radioStd == ListSequencerRadioStandard.k80211axTestHeErSu ||
				radioStd == ListSequencerRadioStandard.k80211axTestHeMu2x)
			{
				return true;
			}
			return false;
		}

		private void GenerateEvmSymbolVector()
		{
            GenerateEvmSymbolVector(m_evmSymbolTraceV, m_evmIqV, AcActutalResultLen);
        }

        /// <summary>
        /// Each symbol's EVM is 20*log10(sqrt(sum|e|² × 10000 / N)) - 40, which equals
        /// 10*log10(mean square error). For example, a mean square of 0.001 gives sqrt(10) = 3.162,
        /// then 10 - 40 = -30 dB. Symbols with no error energy get -999.
        /// </summary>
        protected void GenerateEvmSymbolVector(ArraySegmentEx<float> aseEVS, ArraySegmentEx<float> aseEVIq, int acturalResultLen)
		{
			int numSubcarriers = 1; //default if no overhead exists
			int numSubcarriersExclDC;
			int[] DCArray = GetDCArray();

			bool removeDC;
			if (AcSubcarrierSel != WlanModAccuracyBebopHandler.SubCarSelType.ALL)
				removeDC = false;
			else
				removeDC = true;

			if (acturalResultLen > 0 && aseEVIq.Length > 0)
			{
				// Integer division. For example, 3420 floats over 30 symbols give 57 subcarriers
				// per symbol, and any remainder is dropped.
				numSubcarriers = aseEVIq.Length / 2 / acturalResultLen; //assume EVM is per subcarrier - if not this will cause exception
			}
			else
			{
				// With no symbols or no error data, the trace is emptied so that stale values from
				// an earlier run are not reported.
				if (aseEVS.Length > 0)
					aseEVS.Resize(0);
				return;
			}

			if (removeDC)
			{
				int numDC = DCArray.Length;
				// N counts only the subcarriers that are summed. With 57 subcarriers and {-1, 0,
				// 1} excluded, the sum is divided by 54.
				numSubcarriersExclDC = numSubcarriers - numDC;
			}
			else
			{
				numSubcarriersExclDC = numSubcarriers;
			}

			float meanSquareError = 0;

			int EVSTraceLength = acturalResultLen;
			if (aseEVS.Length != EVSTraceLength && EVSTraceLength > 0)
			{
                // The length follows the symbol count but never exceeds the capacity reserved in
                // RunCalculation.
                if (aseEVS.MaxLength > EVSTraceLength)
                    aseEVS.Resize(EVSTraceLength);
                else
                    aseEVS.Resize(aseEVS.MaxLength);
			}

			for (int loop1 = 0; loop1 < EVSTraceLength; loop1++)
			{
				meanSquareError = 0;
				float EVMrms = 0;
				int DCptr = 0;

				//loop through subcarriers in symbol loop1
				for (int loop2 = 0; loop2 < numSubcarriers; loop2++)
				{
					// Subcarrier loop2 is compared at centre offset loop2-(N-1)/2, so DCArray must
					// be ascending. The pointer stops at the last entry and never moves past it.
					// With N = 57, loop2 values 27, 28 and 29 match -1, 0 and 1.
					if (removeDC && loop2 - (numSubcarriers - 1) / 2 == DCArray[DCptr])
					{
						if (DCptr < DCArray.Length - 1)
							DCptr++;
					}
					else
					{
						// Errors are stored symbol-major as complex pairs, so the real part of
						// symbol s, subcarrier c sits at 2*(s*N+c) and the imaginary part follows
						// it.
						int index = 2 * (loop1 * numSubcarriers + loop2);
						float errorViRE = aseEVIq[index];
						float errorViIM = aseEVIq[index + 1];
						meanSquareError = meanSquareError + (errorViRE * errorViRE + errorViIM * errorViIM);
					}
				}

				if (meanSquareError > 0 && numSubcarriersExclDC > 0)
				{
					EVMrms = (float)Math.Sqrt(meanSquareError * 10000f / numSubcarriersExclDC);
					EVMrms = (float)(20 * Math.Log10(EVMrms) - 40);
					aseEVS[loop1] = EVMrms;
				}
				else
				{
					EVMrms = -999f; //convey invalid value 
					aseEVS[loop1] = EVMrms;
				}
			}
		}

		/// <summary>
		/// Returns the centre-relative subcarrier offsets that GenerateEvmSymbolVector skips when
		/// AcSubcarrierSel is ALL. Every list is in ascending order, which the pointer walk there
		/// relies on. Standards not listed get only offset 0.
		/// </summary>
		private int[] GetDCArray()
		{
			int[] DCArray;

			switch (RadioStd)
			{
				case ListSequencerRadioStandard.k80211nFullPacket:
				case ListSequencerRadioStandard.k80211ac40:
					// The wider list is chosen for MCS 0x20 or the 40D subcarrier standard. Both
					// values are read from the handler's latest results.
					if (this.McsIndex == 0x20
						|| this.AcSubCarStdData == WlanModAccuracyBebopHandler.SubCarStd11n.SubcarStd80211n40D)
					{
						DCArray = new int[] { -32, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 32 };
					}
					else
					{
						DCArray = new int[] { -1, 0, 1 };
					}
					break;
				case ListSequencerRadioStandard.k80211ac80:
				case ListSequencerRadioStandard.k80211acTest:
					if (this.AcSubCarStdData == WlanModAccuracyBebopHandler.SubCarStd11n.SubcarStd80211ac80D)
					{
						DCArray = new int[] { -96, -69, -68, -67, -66, -65, -64, -63, -62, -61, -60, -59, -32, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 32, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 96 };
					}
					else
					{
						DCArray = new int[] { -1, 0, 1 };
					}
					break;
				case ListSequencerRadioStandard.k80211ac160:
					if (this.AcSubCarStdData == WlanModAccuracyBebopHandler.SubCarStd11n.SubcarStd80211ac160D)
					{
						DCArray = new int[] { -224, -197, -196, -195, -194, -193, -192, -191, -190, -189, -188, -187, -160, -133, -132, -131, -130, -129, -128, -127, -126, -125, -124, -123, -96, -69, -68, -67, -66, -65, -64, -63, -62, -61, -60, -59, -32, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 32, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 96, 123, 124, 125, 126, 127, 128, 129, 130, 131, 132, 133, 160, 187, 188, 189, 190, 191, 192, 193, 194, 195, 196, 197, 224 };
					}
					else
					{
						DCArray = new int[] { -129, -128, -127, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 127, 128, 129 };
					}
					break;
				default:
					DCArray = new int[] { 0 };
					break;
			}
			return DCArray;
		}

		/// <summary>
		/// For each 20-float record, field 3 is the MCS and field 6 the RU size. A negative MCS
		/// gives NaN. If there are no full records, Ax_DataRate becomes an empty array.
		/// </summary>
		private void GetAxDataRate()
		{
			int elements = 20;
			int elementLen = UserInfoV.Length / elements;

			double[] rateArray = new double[elementLen];
			for (int i = 0; i < elementLen; i++)
			{
				int index1 = 3;
				int mcs = (int)UserInfoV[i * elements + index1];
				index1 = 6;
				WlanRuSize ruSize = (WlanRuSize)UserInfoV[i * elements + index1];
				int dataCarrierNum = GetValidCarrierNumberForAx(ruSize);
				if (mcs >= 0)
				{
					double guardInterval = AcOfdmGuardIntOut;

					// For example, 980 carriers at MCS 11 with HE spacing 78125 and guard 0.125
					// give a 14.4 µs symbol and 8166.7/14.4 = 567.1 Mb/s.
					rateArray[i] = GetDataRate(dataCarrierNum, mcs, guardInterval, HESubcarrierSpacing, false);
				}
				else
					rateArray[i] = double.NaN;
			}
			Ax_DataRate = rateArray;
		}

		/// <summary>
		/// Maps an RU size to the data-carrier count passed to GetDataRate. S26 and any unlisted
		/// value give 24, and S1992 gives twice the S996 count, 1960.
		/// </summary>
		public static int GetValidCarrierNumberForAx(WlanRuSize ruSize)
		{
			int dataCarrierNum = 0;

			switch (ruSize)
			{
				case WlanRuSize.S26:
				default:
					dataCarrierNum = 24;
					break;
				case WlanRuSize.S52:
					dataCarrierNum = 48;
					break;
				case WlanRuSize.S106:
					dataCarrierNum = 102;
					break;
				case WlanRuSize.S242:
					dataCarrierNum = 234;
					break;
				case WlanRuSize.S484:
					dataCarrierNum = 468;
					break;
				case WlanRuSize.S996:
					dataCarrierNum = 980;
					break;
				case WlanRuSize.S1992:
					dataCarrierNum = 980*2;
					break;
			}

			return dataCarrierNum;
		}
		#endregion
	}
}
