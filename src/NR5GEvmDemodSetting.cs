using System.ComponentModel;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// NR5G Evm demodulation settings
	/// </summary>
	public class NR5GEvmDemodSetting : IMccDemodSetting
	{
		#region NR5G Evm Bebop parameters
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int FftSize { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] GuardIntervalPerSymbol { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int GuardIntervalRepeatIndex { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int GuardLowerSubcarriers { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int GuardUpperSubcarriers { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double OfdmSystemSampleFrequency { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] PilotIqValues { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] PreambleIqValues { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int[] QamIdentifiers { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int[] QamLevels { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int[] ResourceMap { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int[] ResourceModulation { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int ResourceRepeatIndex { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsPulsedSignal { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int[] TimeGaps { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int TimeGapRepeatIndex { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int NumTxAntennas { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double TxWindowBeta { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] QamIdBoostLevels { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double UnknownPilotBoostLevel { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] UserBoostLevels { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int MeasInterval { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int MeasOffset { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int ResultLength { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool ResultLengthAuto { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsPulseSearchThreshAuto { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsPulseSearchOn { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double PulseSearchThreshold { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsEqUseData { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsEqUsePilot { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsEqUseDcPilot { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsEqUsePreamble { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int EqualizerMode { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int IsInitEqModeAuto { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int InitEqSymblNum { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsTrackAmplitude { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsTrackPhase { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsTrackTiming { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int MultiCarrierFilterSelection { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] MultiCarrierFilterArbCoefs { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double MultiCarrierFilterArbCoefsSampFreq { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double MultiCarrierFilterRemezAtten { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double MultiCarrierFilterRemezRipple { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double MultiCarrierFilterPassBw { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double MultiCarrierFilterTransBw { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int MultiCarrierFilterWndSincLengthMode { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int MultiCarrierFilterWndSincLength { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int MultiCarrierFilterWndSincWnd { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int ModulationScheme { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int MultiAccessScheme { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int FilterOverlap { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] FreqDomainFilterCoefs { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] NomaQamModIdBoostLvls { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int[] NomaQamModIds { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int ScmaCodeWordSize { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public float[] ScmaCodeBook { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool[] ScmaActiveLayers { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int ScmaLayerNum { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int ScmaSpreadingFactor { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool CompensateSymClockError { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool NormalizeEvmByReference { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsExtendedFreqLockRange { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int ExtendedFreqLockRangeWidth { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsMirrorFreqSpectrum { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public double SymbolTimeAdjust { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool IsTimeRefSyncOn { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool DisplayDataSubCarr { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool DisplayNullSubCarr { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool DisplayPilotSubCarr { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool DisplayPreambleSubCarr { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public bool DisplaySubCarrColorByUserId { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int SyncRegionSelection { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int SyncReferenceInterval { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int SyncReferenceOffset { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int SyncSearchInterval { get; set; }
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int SyncSearchOffset { get; set; }
		#endregion
		/// <summary>
		/// Get Set
		/// </summary>
		[System.ComponentModel.Category("NR5G Evm Bebop Parameters")]
		public int CcNum { get; set; }
	}

}
