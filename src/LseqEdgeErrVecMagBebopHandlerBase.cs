/*
 * Configures and runs an EDGE2 error-vector-magnitude measurement through a Bebop interface,
 * either on the caller's thread or on a private EngineThread. User-facing parameters live in
 * m_Variables. Apply copies them into m_parameterData, adds tail symbols packed from per-format
 * bit strings, sends the table to the library and calls init. ExecuteTask skips that full
 * re-initialization unless IsInitNeeded finds a value that differs from the
 * m_parameterDataLastlook snapshot written by UpdateLastlook. When only the sampling frequency
 * changed, it re-sends that one value instead. A working sequence is: set Enabled to true (which
 * runs PrepareResources), call Setup, then call Execute.
 */
using System;
using System.Collections;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Container class that hosts the EDGE2 Composite Analysis
	/// of the BEBOP signal analysis library.
	/// </summary>
    public class LseqEdgeErrVecMagBebopHandlerBase : LseqBebopHandlerBase
	{

		// Name strings
		public class NameStrings
		{
			public static readonly string Parameters = "Parameters";
			public static readonly string Traces     = "Traces";

            /// <summary>
            /// These three constants serve as the keys in m_Variables, m_parameterData and
            /// m_parameterDataLastlook alike. Using one constant for all three tables keeps a
            /// parameter's entries aligned; a typo in a literal key would split one parameter into
            /// two unrelated entries.
            /// </summary>
            public static readonly string enableContinuousBurstFlag = "enableContinuousBurst";
            public static readonly string PhaseErrCalcMode = "PhaseErrCalcMode";
            public static readonly string Reset95PercentEVMFlag = "reset95PercentEVMFlag";
		}

        /// <summary>
        /// Equals 156.25 periods of DefaultSymbolRate: 156.25 / 270833.333 ≈ 0.000576923 seconds.
        /// </summary>
        public const double GsmSlotPeriodInSec        = 0.000576923076923077;
        /// <summary>
        /// Initial samplingFrequency for both the GUI variable and the last-look snapshot. The code
        /// does not derive it from DefaultSymbolRate × DefaultSamplesPerSymbol (270833.33 × 4 ≈
        /// 1.083e6); sampling rate and samples per symbol are separate entries.
        /// </summary>
        public const double DefaultSamplingRate       = 2.5e6;
        public const double DefaultSymbolRate         = 270833.3333333333;
        public const int    DefaultSamplesPerSymbol   = 4;
		/// <summary>
		/// Default for burstThresholdInDB, applied at construction and again by
		/// ResetTracesAndScalarResults.
		/// </summary>
		public const double DefaultBurstThresholdInDb = -30.0;
		/// <summary>
		/// Both curve-fit orders start at 7 and return to 7 on reset; they are separate parameters
		/// that can later diverge.
		/// </summary>
		public const int AmPmCurveFitOrder = 7;
		public const int AmAmCurveFitOrder = 7;
		/// <summary>
		/// Integer codes for the sync parameters: slotSyncMode and syncMode start at
		/// BURST_SYNC_AUTO (0), and tscSyncMode starts at FRAME_SYNC_AUTO (2). The properties store
		/// plain ints, so nothing limits them to these four values.
		/// </summary>
		public const int BURST_SYNC_AUTO = 0;
		public const int BURST_SYNC_MAN = 1;
		public const int FRAME_SYNC_AUTO = 2;
		public const int FRAME_SYNC_MAN = 3;
		/// <summary>
		/// PrepareResources and Initialize pass these names to setMediator and setMeasurement.
		/// PrepareResources sets both before getParameterData fetches the parameter table.
		/// </summary>
		public static readonly string MediatorEdge2 = "EDGE2";
		public static readonly string FacdeEdge2Evm = "EDGE2_EVM";

		/// <summary>
		/// Named integer codes, consecutive from 1000 through 1007.
		/// </summary>
		public class BebopError
		{
			public const int BEBOP_GSM_ERROR_RC_NO_BURST = 1000;
			public const int BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND = 1001;
			public const int BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT = 1002;
			public const int BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT = 1003;
			public const int BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY = 1004;
			public const int BEBOP_GSMEDGE_ERROR_BER_INVALID_REF_BITS = 1005;
			public const int BEBOP_GSMEDGE_ERROR_MISMATCH_MCS_BITPATTERN_LENGTH = 1006;
			public const int BEBOP_GSM_ERROR_INVALID_LOOPBACK_BER_MODE = 1007;

		}
		/// <summary>
		/// True when Execute runs ExecuteTask directly on the caller's thread; false when the work
		/// is signalled to m_thread. It is set once in the constructor.
		/// </summary>
		protected bool m_isSyncMode;
		/// <summary>
		/// Created only in asynchronous mode and otherwise left null. AbortTask guards its use with
		/// m_isSyncMode, and Dispose checks for null. Execute(string) calls it unconditionally, so
		/// that method requires asynchronous mode.
		/// </summary>
		protected EngineThread m_thread;
		/// <summary>
		/// Thread for the Bebop Handler
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		protected EngineThread BebopHandlerThread
		{
			get
			{
				// Null when the handler was built in synchronous mode.
				return m_thread;
			}
		}


		// These parameter variables share values with user interface
		[System.ComponentModel.Category("EdgeEvm Bebop Handler Parameters")]
		public float[] DataFloat
		{
			get
			{
				// Read-only view of the Data variable. It starts as a one-element array, and
				// ResetTracesAndScalarResults puts a one-element array back.
				return (float[])m_Variables["Data"].Value;
			}
		}
		/// <summary>
		/// Each property from here on reads and writes one m_Variables entry by its key string. The
		/// getter casts the stored Value, and for a boxed value that cast must name exactly the
		/// stored type, or it throws InvalidCastException. That is why ConstructVariables stores
		/// each default with the type the property declares. The key must match the one registered
		/// there.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double SymbolRate
		{
			get
			{
				return (double)m_Variables["symbolRate"].Value;
			}
			set
			{
				m_Variables["symbolRate"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int SamplesPerSymbol
		{
			get
			{
				return (int)m_Variables["samplesPerSymbol"].Value;
			}
			set
			{
				m_Variables["samplesPerSymbol"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool MultiCarrierTolerantFilterOnFlag
		{
			get
			{
				return (bool)m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
			}
			set
			{
				m_Variables["multiCarrierTolerantFilterOnFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool UseDefaultGrayCodeWords
		{
			get
			{
				return (bool)m_Variables["useDefaultGrayCodeWords"].Value;
			}
			set
			{
				m_Variables["useDefaultGrayCodeWords"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int AmpmCurveFitOrder
		{
			get
			{
				return (int)m_Variables["ampmCurveFitOrder"].Value;
			}
			set
			{
				m_Variables["ampmCurveFitOrder"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool GatedAnalysisFlag
		{
			get
			{
				return (bool)m_Variables["gatedAnalysisFlag"].Value;
			}
			set
			{
				m_Variables["gatedAnalysisFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int CodeWordLength
		{
			get
			{
				return (int)m_Variables["codeWordLength"].Value;
			}
			set
			{
				m_Variables["codeWordLength"].Value = value;
			}
		}
		/// <summary>
		/// Starts at BURST_SYNC_AUTO (0); any int is accepted and passed through by Apply.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int SlotSyncMode
		{
			get
			{
				return (int)m_Variables["slotSyncMode"].Value;
			}
			set
			{
				m_Variables["slotSyncMode"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SpectralInversionFlag
		{
			get
			{
				return (bool)m_Variables["spectralInversionFlag"].Value;
			}
			set
			{
				m_Variables["spectralInversionFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int ManualTscIndex
		{
			get
			{
				return (int)m_Variables["manualTscIndex"].Value;
			}
			set
			{
				m_Variables["manualTscIndex"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool UseClientCodeWords
		{
			get
			{
				return (bool)m_Variables["useClientCodeWords"].Value;
			}
			set
			{
				m_Variables["useClientCodeWords"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DerivedSpecFlag
		{
			get
			{
				return (bool)m_Variables["derivedSpecFlag"].Value;
			}
			set
			{
				m_Variables["derivedSpecFlag"].Value = value;
			}
		}
		/// <summary>
		/// Starts at BURST_SYNC_AUTO (0), like SlotSyncMode, but it is a separate key and is
		/// compared separately by IsInitNeeded.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int SyncMode
		{
			get
			{
				return (int)m_Variables["syncMode"].Value;
			}
			set
			{
				m_Variables["syncMode"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool CompensatePolarTimeSkew
		{
			get
			{
				return (bool)m_Variables["compensatePolarTimeSkew"].Value;
			}
			set
			{
				m_Variables["compensatePolarTimeSkew"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int ManualSlotIndex
		{
			get
			{
				return (int)m_Variables["manualSlotIndex"].Value;
			}
			set
			{
				m_Variables["manualSlotIndex"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int ManualSymbolDelay
		{
			get
			{
				return (int)m_Variables["manualSymbolDelay"].Value;
			}
			set
			{
				m_Variables["manualSymbolDelay"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int OnePortNAMode
		{
			get
			{
				return (int)m_Variables["onePortNAMode"].Value;
			}
			set
			{
				m_Variables["onePortNAMode"].Value = value;
			}
		}
		/// <summary>
		/// Starts at FRAME_SYNC_AUTO (2), the only sync parameter whose default is a frame-sync
		/// code.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int TscSyncMode
		{
			get
			{
				return (int)m_Variables["tscSyncMode"].Value;
			}
			set
			{
				m_Variables["tscSyncMode"].Value = value;
			}
		}
		/// <summary>
		/// The stored value must stay a boxed double. Assigning through this setter guarantees
		/// that, because the int argument of a caller is converted to double before boxing.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double MAryModemPhaseOffset
		{
			get
			{
				return (double)m_Variables["mAryModemPhaseOffset"].Value;
			}
			set
			{
				m_Variables["mAryModemPhaseOffset"].Value = value;
			}
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int AmamCurveFitOrder
		{
			get
			{
				return (int)m_Variables["amamCurveFitOrder"].Value;
			}
			set
			{
				m_Variables["amamCurveFitOrder"].Value = value;
			}
		}

		/// <summary>
		/// Compared exactly in IsInitNeeded. Moving the threshold from -30.0 to -30.01 counts as a
		/// change and triggers a full Apply on the next run.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double BurstThresholdInDB
		{
			get
			{
				return (double)m_Variables["burstThresholdInDB"].Value;
			}
			set
			{
				m_Variables["burstThresholdInDB"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool LeastSignificantBitFirst
		{
			get
			{
				return (bool)m_Variables["leastSignificantBitFirst"].Value;
			}
			set
			{
				m_Variables["leastSignificantBitFirst"].Value = value;
			}
		}

		/// <summary>
		/// Stored as float, not double. Both this getter and IsInitNeeded cast to float, so a
		/// double placed directly into the entry would make both casts throw.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public float IqVectorRatio
		{
			get
			{
				return (float)m_Variables["iqVectorRatio"].Value;
			}
			set
			{
				m_Variables["iqVectorRatio"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool CompensateDroop
		{
			get
			{
				return (bool)m_Variables["compensateDroop"].Value;
			}
			set
			{
				m_Variables["compensateDroop"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool FastT0ModeFlag
		{
			get
			{
				return (bool)m_Variables["fastT0ModeFlag"].Value;
			}
			set
			{
				m_Variables["fastT0ModeFlag"].Value = value;
			}
		}
		/// <summary>
		/// Slot-selection flags: at construction and reset, only demodEdgeSlotFlag is true and the
		/// other demod flags are false. Each flag is its own key and takes part in the IsInitNeeded
		/// comparison.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodEdgeSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodEdgeSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodGsmNormalSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodGsmNormalSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodGsmNormalSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodGsmAccessSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodGsmAccessSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodGsmAccessSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodGsmSyncSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodGsmSyncSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodGsmSyncSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb16QamSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodEdgeNb16QamSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodEdgeNb16QamSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb32QamSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodEdgeNb32QamSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodEdgeNb32QamSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeHbQpskSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodEdgeHbQpskSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodEdgeHbQpskSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeHb16QamSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodEdgeHb16QamSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodEdgeHb16QamSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeHb32QamSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodEdgeHb32QamSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodEdgeHb32QamSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodOscDLSlotFlag
		{
			get
			{
				return (bool)m_Variables["demodOscDLSlotFlag"].Value;
			}
			set
			{
				m_Variables["demodOscDLSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool HighSymbolRateModeFlag
		{
			get
			{
				return (bool)m_Variables["highSymbolRateModeFlag"].Value;
			}
			set
			{
				m_Variables["highSymbolRateModeFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool EnableEvoFeatures
		{
			get
			{
				return (bool)m_Variables["enableEvoFeatures"].Value;
			}
			set
			{
				m_Variables["enableEvoFeatures"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool CalculateAllGsmT0Flag
		{
			get
			{
				return (bool)m_Variables["calculateAllGsmT0Flag"].Value;
			}
			set
			{
				m_Variables["calculateAllGsmT0Flag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool CalculateAllEcpFlag
		{
			get
			{
				return (bool)m_Variables["calculateAllEcpFlag"].Value;
			}
			set
			{
				m_Variables["calculateAllEcpFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool FlexibleInputLengthFlag
		{
			get
			{
				return (bool)m_Variables["flexibleInputLengthFlag"].Value;
			}
			set
			{
				m_Variables["flexibleInputLengthFlag"].Value = value;
			}
		}
		/// <summary>
		/// The tailSymbolV entry is visible here, but Apply does not send it. Apply overwrites
		/// m_parameterData["tailSymbolV"] with m_tailBitsV, which it builds from the tail-bit
		/// strings below.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public float[] TailSymbolV
		{
			get
			{
				return (float[])m_Variables["tailSymbolV"].Value;
			}
			set
			{
				m_Variables["tailSymbolV"].Value = value;
			}
		}
		/// <summary>
		/// Backed by the key highSymbolRateFilterType, not a key named after the property.
		/// According to the comments where it is set, 0 selects RRC and 1 Gaussian. IsInitNeeded
		/// and UpdateLastlook use the same key.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int HsrPulseShapeFilter
		{
			get
			{
				return (int)m_Variables["highSymbolRateFilterType"].Value;
			}
			set
			{
				m_Variables["highSymbolRateFilterType"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool AutoModFmt_NonTscSync
		{
			get
			{
				return (bool)m_Variables["autoModFmt_NonTscSync"].Value;
			}
			set
			{
				m_Variables["autoModFmt_NonTscSync"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int BurstFormatForNonTsc
		{
			get
			{
				return (int)m_Variables["burstFormatForNonTsc"].Value;
			}
			set
			{
				m_Variables["burstFormatForNonTsc"].Value = value;
			}
		}
		/// <summary>
		/// Selective-sync groups: a master flag for TSC sync and a master flag for non-TSC sync,
		/// each followed by per-format selection flags. All of them default to false and are
		/// compared individually by IsInitNeeded.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SelectiveSyncForTscSyncFlag
		{
			get
			{
				return (bool)m_Variables["SelectiveSyncForTscSyncFlag"].Value;
			}
			set
			{
				m_Variables["SelectiveSyncForTscSyncFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb8PskSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb16QamSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb32QamSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHbQpskSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHb16QamSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHb32QamSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNbGmskSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectAccessGmskSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectSyncGmskSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNbOscDLSlotFlag
		{
			get
			{
				return (bool)m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;
			}
			set
			{
				m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SelectiveSyncForNonTscSyncFlag
		{
			get
			{
				return (bool)m_Variables["SelectiveSyncForNonTscSyncFlag"].Value;
			}
			set
			{
				m_Variables["SelectiveSyncForNonTscSyncFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsrGmskFlag
		{
			get
			{
				return (bool)m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;
			}
			set
			{
				m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr8PskFlag
		{
			get
			{
				return (bool)m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;
			}
			set
			{
				m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr16QamFlag
		{
			get
			{
				return (bool)m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;
			}
			set
			{
				m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr32QamFlag
		{
			get
			{
				return (bool)m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;
			}
			set
			{
				m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsrOscDlFlag
		{
			get
			{
				return (bool)m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;
			}
			set
			{
				m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsrQpskFlag
		{
			get
			{
				return (bool)m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;
			}
			set
			{
				m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsr16QamFlag
		{
			get
			{
				return (bool)m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;
			}
			set
			{
				m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsr32QamFlag
		{
			get
			{
				return (bool)m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;
			}
			set
			{
				m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = value;
			}
		}

		/// <summary>
		/// Integer method selector, default 0. Like the other int parameters, it is copied
		/// unchanged by Apply.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int FreqEstMethodInTscSyncBlock
		{
			get
			{
				return (int)m_Variables["freqEstMethodInTscSyncBlock"].Value;
			}
			set
			{
				m_Variables["freqEstMethodInTscSyncBlock"].Value = value;
			}
		}
  
		/// <summary>
		/// Keyed through NameStrings rather than a literal; the default is 1.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int PhaseErrCalcMode
		{
			get
			{
                return (int)m_Variables[NameStrings.PhaseErrCalcMode].Value;
			}
			set
			{
                m_Variables[NameStrings.PhaseErrCalcMode].Value = value;
			}
		}
		/// <summary>
		/// Keyed through NameStrings; the default is true, both at construction and on reset.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool Reset95PercentEVMFlag
		{
			get
			{
                return (bool)m_Variables[NameStrings.Reset95PercentEVMFlag].Value;
			}
			set
			{
                m_Variables[NameStrings.Reset95PercentEVMFlag].Value = value;
			}
		}

		/// <summary>
		/// Keyed through NameStrings.enableContinuousBurstFlag, whose string starts with a
		/// lowercase letter to match this property's name; the default is false.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool enableContinuousBurstFlag
		{
			get
			{
                return (bool)m_Variables[NameStrings.enableContinuousBurstFlag].Value;
			}
			set
			{
                m_Variables[NameStrings.enableContinuousBurstFlag].Value = value;
			}
		}

		/// <summary>
		/// Listed under outputs. The entry must stay a boxed float, which is why ConstructVariables
		/// and the reset store (float)0.0 instead of 0.0.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float GSMT0
		{
			get
			{
				return (float)m_Variables["GSMT0"].Value;
			}
			set
			{
				m_Variables["GSMT0"].Value = value;
			}
		}

		/// <summary>
		/// The tail-bit properties are backed by private string fields, not by m_Variables.
		/// stringToTailBits reads each string most significant bit first, and the string must hold
		/// at least symbols × bits per symbol characters: 9 for NB8PSK (3 × 3), 12 for NB16QAM (3 ×
		/// 4), 15 for NB32QAM (3 × 5), 8 for HBQPSK (4 × 2), 16 for HB16QAM (4 × 4) and 20 for
		/// HB32QAM (4 × 5). Only the first that many characters are read.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB8PSK_1
		{
			get
			{
				return m_tailBitsStr_NB8PSK_1;
			}
			set
			{
				m_tailBitsStr_NB8PSK_1 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB8PSK_2
		{
			get
			{
				return m_tailBitsStr_NB8PSK_2;
			}
			set
			{
				m_tailBitsStr_NB8PSK_2 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB16QAM_1
		{
			get
			{
				return m_tailBitsStr_NB16QAM_1;
			}
			set
			{
				m_tailBitsStr_NB16QAM_1 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB16QAM_2
		{
			get
			{
				return m_tailBitsStr_NB16QAM_2;
			}
			set
			{
				m_tailBitsStr_NB16QAM_2 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB32QAM_1
		{
			get
			{
				return m_tailBitsStr_NB32QAM_1;
			}
			set
			{
				m_tailBitsStr_NB32QAM_1 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB32QAM_2
		{
			get
			{
				return m_tailBitsStr_NB32QAM_2;
			}
			set
			{
				m_tailBitsStr_NB32QAM_2 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHBQPSK_1
		{
			get
			{
				return m_tailBitsStr_HBQPSK_1;
			}
			set
			{
				m_tailBitsStr_HBQPSK_1 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHBQPSK_2
		{
			get
			{
				return m_tailBitsStr_HBQPSK_2;
			}
			set
			{
				m_tailBitsStr_HBQPSK_2 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHB16QAM_1
		{
			get
			{
				return m_tailBitsStr_HB16QAM_1;
			}
			set
			{
				m_tailBitsStr_HB16QAM_1 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHB16QAM_2
		{
			get
			{
				return m_tailBitsStr_HB16QAM_2;
			}
			set
			{
				m_tailBitsStr_HB16QAM_2 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHB32QAM_1
		{
			get
			{
				return m_tailBitsStr_HB32QAM_1;
			}
			set
			{
				m_tailBitsStr_HB32QAM_1 = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHB32QAM_2
		{
			get
			{
				return m_tailBitsStr_HB32QAM_2;
			}
			set
			{
				m_tailBitsStr_HB32QAM_2 = value;
			}
		}
		/// <summary>
		/// Protected copies of each tail-bit string as it was at the last full Apply.
		/// UpdateLastlook writes them, and IsInitNeeded compares them to the live strings by value.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsNB8PSK_1_lastlook
		{
			get
			{
				return m_tailBitsStr_NB8PSK_1_lastlook;
			}
			set
			{
				m_tailBitsStr_NB8PSK_1_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsNB8PSK_2_lastlook
		{
			get
			{
				return m_tailBitsStr_NB8PSK_2_lastlook;
			}
			set
			{
				m_tailBitsStr_NB8PSK_2_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsNB16QAM_1_lastlook
		{
			get
			{
				return m_tailBitsStr_NB16QAM_1_lastlook;
			}
			set
			{
				m_tailBitsStr_NB16QAM_1_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsNB16QAM_2_lastlook
		{
			get
			{
				return m_tailBitsStr_NB16QAM_2_lastlook;
			}
			set
			{
				m_tailBitsStr_NB16QAM_2_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsNB32QAM_1_lastlook
		{
			get
			{
				return m_tailBitsStr_NB32QAM_1_lastlook;
			}
			set
			{
				m_tailBitsStr_NB32QAM_1_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsNB32QAM_2_lastlook
		{
			get
			{
				return m_tailBitsStr_NB32QAM_2_lastlook;
			}
			set
			{
				m_tailBitsStr_NB32QAM_2_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsHBQPSK_1_lastlook
		{
			get
			{
				return m_tailBitsStr_HBQPSK_1_lastlook;
			}
			set
			{
				m_tailBitsStr_HBQPSK_1_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsHBQPSK_2_lastlook
		{
			get
			{
				return m_tailBitsStr_HBQPSK_2_lastlook;
			}
			set
			{
				m_tailBitsStr_HBQPSK_2_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsHB16QAM_1_lastlook
		{
			get
			{
				return m_tailBitsStr_HB16QAM_1_lastlook;
			}
			set
			{
				m_tailBitsStr_HB16QAM_1_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsHB16QAM_2_lastlook
		{
			get
			{
				return m_tailBitsStr_HB16QAM_2_lastlook;
			}
			set
			{
				m_tailBitsStr_HB16QAM_2_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsHB32QAM_1_lastlook
		{
			get
			{
				return m_tailBitsStr_HB32QAM_1_lastlook;
			}
			set
			{
				m_tailBitsStr_HB32QAM_1_lastlook = value;
			}
		}
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		protected string TailBitsHB32QAM_2_lastlook
		{
			get
			{
				return m_tailBitsStr_HB32QAM_2_lastlook;
			}
			set
			{
				m_tailBitsStr_HB32QAM_2_lastlook = value;
			}
		}

        /// <summary>
        /// Snapshot of the values in effect at the last full Apply, keyed like m_Variables. Every
        /// key IsInitNeeded reads must be present, because a Hashtable returns null for a missing
        /// key and unboxing that null throws NullReferenceException.
        /// </summary>
        protected Hashtable m_parameterDataLastlook = new Hashtable(); // Use this data structure to save user input parameters.
		/// <summary>
		/// Use this data structure to save user input parameters.
		/// </summary>
        protected Hashtable m_parameterData = new Hashtable(); // Use this data structure to save user input parameters.
		/// <summary>
		/// Use this data structure to save the result from Bebop backend calculation
		/// </summary>
		protected Hashtable m_outputData = new Hashtable(); // Use this data structure to save library output.

		// Tail bits, as symbols sent to the library and as bit strings entered by the user.
		private Bebop.ManagedVector m_tailBitsV = new Bebop.ManagedVector();
		/// <summary>
		/// 42 slots: six groups of 3 symbols for the NB formats plus six groups of 4 for the HB
		/// formats, 18 + 24 = 42. stringToTailBits writes by absolute offset, so changing any
		/// group's symbol count means resizing this array and shifting later offsets in
		/// createTailBitsV.
		/// </summary>
		private float[] m_tailBitsFloatV = new float[42];
		/// <summary>
		/// Default strings are all ones. With most-significant-first packing, an all-ones 3-bit
		/// word is 7, which the 8PSK remapping turns into 0; an all-ones 4-bit word stays 15 and a
		/// 5-bit word stays 31.
		/// </summary>
		private string m_tailBitsStr_NB8PSK_1 = "111111111";
		private string m_tailBitsStr_NB8PSK_2 = "111111111";
		private string m_tailBitsStr_NB16QAM_1 = "111111111111";
		private string m_tailBitsStr_NB16QAM_2 = "111111111111";
		private string m_tailBitsStr_NB32QAM_1 = "111111111111111";
		private string m_tailBitsStr_NB32QAM_2 = "111111111111111";
		private string m_tailBitsStr_HBQPSK_1 = "111111111111";
		private string m_tailBitsStr_HBQPSK_2 = "111111111111";
		private string m_tailBitsStr_HB16QAM_1 = "1111111111111111";
		private string m_tailBitsStr_HB16QAM_2 = "1111111111111111";
		private string m_tailBitsStr_HB32QAM_1 = "11111111111111111111";
		private string m_tailBitsStr_HB32QAM_2 = "11111111111111111111";
		/// <summary>
		/// The last-look copies start equal to the live strings, so at first the tail bits alone
		/// never make IsInitNeeded return true.
		/// </summary>
		private string m_tailBitsStr_NB8PSK_1_lastlook = "111111111";
		private string m_tailBitsStr_NB8PSK_2_lastlook = "111111111";
		private string m_tailBitsStr_NB16QAM_1_lastlook = "111111111111";
		private string m_tailBitsStr_NB16QAM_2_lastlook = "111111111111";
		private string m_tailBitsStr_NB32QAM_1_lastlook = "111111111111111";
		private string m_tailBitsStr_NB32QAM_2_lastlook = "111111111111111";
		private string m_tailBitsStr_HBQPSK_1_lastlook = "111111111111";
		private string m_tailBitsStr_HBQPSK_2_lastlook = "111111111111";
		private string m_tailBitsStr_HB16QAM_1_lastlook = "1111111111111111";
		private string m_tailBitsStr_HB16QAM_2_lastlook = "1111111111111111";
		private string m_tailBitsStr_HB32QAM_1_lastlook = "11111111111111111111";
		private string m_tailBitsStr_HB32QAM_2_lastlook = "11111111111111111111";

        [System.ComponentModel.Category("EdgeEvm Bebop Handler Results")]
        public int Error {
            get {
                // Raw value returned by reportError after the most recent go. It is recorded
                // before the abort check in EvmAnalysis, so it also reflects a run that was
                // aborted.
                return m_error;
            }
        }
        protected int m_error;

		/// <summary>
		/// Create the handler. In asynchronous mode the task runs on its own engine thread.
		/// </summary>
		public LseqEdgeErrVecMagBebopHandlerBase(bool isSync, IBebopServer bebopServer) : base(bebopServer)
		{
			// The mode is fixed for the object's lifetime. In asynchronous mode the thread is
			// named from ToString() and registers ExecuteTask under the event name "Execute",
			// which Execute() signals.
			m_isSyncMode = isSync;
			if (!isSync)
			{
				m_thread = new EngineThread(this.ToString());
				m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
			}
			// This is a virtual call from a constructor, so a derived override runs before the
			// derived constructor body. It can add keys but must not rely on state that the
			// derived constructor body sets up. Hashtable.Add throws on a duplicate key, so each
			// output key may be added only once per cleared table.
			AddElementsOutputData();
		}

		/// <summary>
		/// This method clear user input structure and library output structure.
		/// Called by ReleaseResources().
		/// </summary>
		public void ClearBebopInterface()
		{
			// Emptying m_parameterData makes the next PrepareResources fetch a fresh table from
			// the library. m_outputData is cleared before AddElementsOutputData runs again,
			// because re-adding an existing key would throw ArgumentException.
			m_parameterData.Clear();
			m_outputData.Clear();
			AddElementsOutputData();
		}

		/// <summary>
		/// Set by PrepareResources. ExecuteTask clears it on its next run after asking
		/// IsInitNeeded; while it stays clear, later runs check only the sampling frequency.
		/// </summary>
		protected bool m_ApplyBebopNeeded;
		/// <summary>
		/// Reset bebop interface when needed. Calls ClearBebopInterface().
		/// </summary>
		public void ResetBebopInterface()
		{
			// Same effect as ClearBebopInterface; the GUI variables and the last-look snapshot are
			// left untouched.
			ClearBebopInterface();
		}

		/// <summary>
		/// Construct variables that are part of interface with GUI.
		/// </summary>
        protected override void ConstructVariables()
		{
			double[] tempArray = new double[1];
			// This single one-element array becomes the value of both the tailSymbolV variable and
			// the tailSymbolV last-look entry, so those two entries refer to the same object.
			float[] tempfArray = new float[1];
			// Every key registered here is also written by ResetTracesAndScalarResults and, for
			// parameters, copied by Apply. A parameter that should trigger re-initialization also
			// needs an entry in the last-look defaults below, a check in IsInitNeeded and a line
			// in UpdateLastlook. Adding a parameter in only some of these places leaves the tables
			// out of step.
			m_Variables.Add("symbolRate", DefaultSymbolRate);
			m_Variables.Add("samplesPerSymbol", DefaultSamplesPerSymbol);
			m_Variables.Add("multiCarrierTolerantFilterOnFlag", false);
			m_Variables.Add("useDefaultGrayCodeWords", false);
			m_Variables.Add("samplingFrequency", DefaultSamplingRate);	// this variables's value will be set by GUI.
			m_Variables.Add("ampmCurveFitOrder", AmPmCurveFitOrder);
			m_Variables.Add("gatedAnalysisFlag", false);
			m_Variables.Add("codeWordLength", 2);
			m_Variables.Add("slotSyncMode", BURST_SYNC_AUTO);
			m_Variables.Add("spectralInversionFlag", false);
			m_Variables.Add("manualTscIndex", 0);
			m_Variables.Add("useClientCodeWords", false);
			m_Variables.Add("derivedSpecFlag", false);
			m_Variables.Add("syncMode", BURST_SYNC_AUTO);
			m_Variables.Add("compensatePolarTimeSkew", false);
			m_Variables.Add("manualSlotIndex", 0);
			m_Variables.Add("manualSymbolDelay", 0);
			m_Variables.Add("onePortNAMode", 0);
			m_Variables.Add("tscSyncMode", FRAME_SYNC_AUTO);
			// The explicit (double) cast matters: a plain 0 would be boxed as int, and the
			// property's double cast, like the one in IsInitNeeded, would throw
			// InvalidCastException on it.
			m_Variables.Add("mAryModemPhaseOffset", (double)0);
			m_Variables.Add("amamCurveFitOrder", AmAmCurveFitOrder);

			m_Variables.Add("burstThresholdInDB", DefaultBurstThresholdInDb);
			m_Variables.Add("leastSignificantBitFirst", false);

			// The f suffix keeps the boxed type float to match IqVectorRatio's cast.
			m_Variables.Add("iqVectorRatio", 1.0f);
			m_Variables.Add("compensateDroop", true);
			m_Variables.Add("fastT0ModeFlag", false);
			m_Variables.Add("demodEdgeSlotFlag", true);
			m_Variables.Add("demodGsmNormalSlotFlag", false);
			m_Variables.Add("demodGsmAccessSlotFlag", false);
			m_Variables.Add("demodGsmSyncSlotFlag", false);
			m_Variables.Add("demodEdgeNb16QamSlotFlag", false);
			m_Variables.Add("demodEdgeNb32QamSlotFlag", false);
			m_Variables.Add("demodEdgeHbQpskSlotFlag", false);
			m_Variables.Add("demodEdgeHb16QamSlotFlag", false);
			m_Variables.Add("demodEdgeHb32QamSlotFlag", false);
			m_Variables.Add("demodOscDLSlotFlag", false);
			m_Variables.Add("highSymbolRateModeFlag", false);

			// Evo-related defaults: enableEvoFeatures is on and calculateAllGsmT0Flag is off,
			// matching the values ResetTracesAndScalarResults restores.
			m_Variables.Add("enableEvoFeatures", true);
			m_Variables.Add("calculateAllGsmT0Flag", false);
			m_Variables.Add("flexibleInputLengthFlag", true);

			m_Variables.Add("tailSymbolV", tempfArray);

			m_Variables.Add("highSymbolRateFilterType", 0); // 0: RRC        1: Gaussian

			m_Variables.Add("calculateAllEcpFlag", false);

			m_Variables.Add("autoModFmt_NonTscSync", false);
			m_Variables.Add("burstFormatForNonTsc", 0);

			m_Variables.Add("SelectiveSyncForTscSyncFlag", false);
			m_Variables.Add("SSyncTsc_selectNb8PskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectNb16QamSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectNb32QamSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectHbQpskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectHb16QamSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectHb32QamSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectNbGmskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectAccessGmskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectSyncGmskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectNbOscDLSlotFlag", false);

			m_Variables.Add("SelectiveSyncForNonTscSyncFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsrGmskFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsr8PskFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsr16QamFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsr32QamFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsrOscDlFlag", false);
			m_Variables.Add("SSyncNonTsc_selectHsrQpskFlag", false);
			m_Variables.Add("SSyncNonTsc_selectHsr16QamFlag", false);
			m_Variables.Add("SSyncNonTsc_selectHsr32QamFlag", false);

			m_Variables.Add("freqEstMethodInTscSyncBlock", 0);
            m_Variables.Add(NameStrings.enableContinuousBurstFlag, false);
            m_Variables.Add(NameStrings.PhaseErrCalcMode, 1);
            m_Variables.Add(NameStrings.Reset95PercentEVMFlag, true);

			// Boxed as float so that the GSMT0 property's float cast succeeds.
			m_Variables.Add("GSMT0", (float)0.0);

            // For Display Data Only
			float[] DataFloatV = new float[1];
			// Display entries only: Apply copies neither Data nor AcquisitionPoints into
			// m_parameterData.
			m_Variables.Add("Data", DataFloatV);
            m_Variables.Add("AcquisitionPoints", 0);

			// For data saving.
			m_parameterDataLastlook.Add("symbolRate", DefaultSymbolRate);
			m_parameterDataLastlook.Add("samplesPerSymbol", DefaultSamplesPerSymbol);
			m_parameterDataLastlook.Add("multiCarrierTolerantFilterOnFlag", false);
			m_parameterDataLastlook.Add("useDefaultGrayCodeWords", false);
			m_parameterDataLastlook.Add("samplingFrequency", DefaultSamplingRate);
			m_parameterDataLastlook.Add("ampmCurveFitOrder", AmPmCurveFitOrder);
			m_parameterDataLastlook.Add("gatedAnalysisFlag", false);
			m_parameterDataLastlook.Add("codeWordLength", 2);
			m_parameterDataLastlook.Add("slotSyncMode", BURST_SYNC_AUTO);
			m_parameterDataLastlook.Add("spectralInversionFlag", false);
			m_parameterDataLastlook.Add("manualTscIndex", 0);
			m_parameterDataLastlook.Add("useClientCodeWords", false);
			m_parameterDataLastlook.Add("derivedSpecFlag", false);
			m_parameterDataLastlook.Add("syncMode", BURST_SYNC_AUTO);
			m_parameterDataLastlook.Add("compensatePolarTimeSkew", false);
			m_parameterDataLastlook.Add("manualSlotIndex", 0);
			m_parameterDataLastlook.Add("manualSymbolDelay", 0);
			m_parameterDataLastlook.Add("onePortNAMode", 0);
			m_parameterDataLastlook.Add("tscSyncMode", FRAME_SYNC_AUTO);
			m_parameterDataLastlook.Add("mAryModemPhaseOffset", (double)0);
			m_parameterDataLastlook.Add("amamCurveFitOrder", AmAmCurveFitOrder);

			m_parameterDataLastlook.Add("burstThresholdInDB", DefaultBurstThresholdInDb);

			m_parameterDataLastlook.Add("leastSignificantBitFirst", false);

			m_parameterDataLastlook.Add("iqVectorRatio", 1.0f);
			m_parameterDataLastlook.Add("compensateDroop", true);
			m_parameterDataLastlook.Add("fastT0ModeFlag", false);
			// Alternative Demodulation Slot Selection
			m_parameterDataLastlook.Add("demodEdgeSlotFlag", true);
			m_parameterDataLastlook.Add("demodGsmNormalSlotFlag", false);
			m_parameterDataLastlook.Add("demodGsmAccessSlotFlag", false);
			m_parameterDataLastlook.Add("demodGsmSyncSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeNb16QamSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeNb32QamSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeHbQpskSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeHb16QamSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeHb32QamSlotFlag", false);
			m_parameterDataLastlook.Add("demodOscDLSlotFlag", false);
			m_parameterDataLastlook.Add("highSymbolRateModeFlag", false);
			// EDGE Evo parameters
			m_parameterDataLastlook.Add("enableEvoFeatures", true);
			m_parameterDataLastlook.Add("calculateAllGsmT0Flag", false);
			m_parameterDataLastlook.Add("flexibleInputLengthFlag", false);
			// The same array instance as the tailSymbolV variable. IsInitNeeded never reads this
			// entry.
			m_parameterDataLastlook.Add("tailSymbolV", tempfArray);

			m_parameterDataLastlook.Add("highSymbolRateFilterType", 0); // 0: RRC        1: Gaussian

			m_parameterDataLastlook.Add("calculateAllEcpFlag", false);
			m_parameterDataLastlook.Add("autoModFmt_NonTscSync", false);
			m_parameterDataLastlook.Add("burstFormatForNonTsc", 0);

			m_parameterDataLastlook.Add("SelectiveSyncForTscSyncFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb8PskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb16QamSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb32QamSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHbQpskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHb16QamSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHb32QamSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNbGmskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectAccessGmskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectSyncGmskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNbOscDLSlotFlag", false);


			m_parameterDataLastlook.Add("SelectiveSyncForNonTscSyncFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsrGmskFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr8PskFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr16QamFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr32QamFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsrOscDlFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsrQpskFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsr16QamFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsr32QamFlag", false);

			m_parameterDataLastlook.Add("freqEstMethodInTscSyncBlock", 0);
            m_parameterDataLastlook.Add(NameStrings.enableContinuousBurstFlag, false);
            m_parameterDataLastlook.Add(NameStrings.PhaseErrCalcMode, 1);
            m_parameterDataLastlook.Add(NameStrings.Reset95PercentEVMFlag, true);
		}
		/// <summary>
		/// Enable this method.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				// The base setter runs first. PrepareResources runs under m_lock only when
				// enabling, so two threads cannot interleave its check-then-fetch of
				// m_parameterData. Disabling leaves every table as it is.
				base.Enabled = value;
				lock (m_lock)
				{
					if (value)
					{
						PrepareResources();
					}
				}
				m_Enabled = value;
			}
		}

        /// <summary>
        /// Abort method to stop current EVM computation
        /// </summary>
		protected override void AbortTask()
		{
			// Set before anything is stopped, so an EvmAnalysis that returns from go after this
			// point skips getOutputData.
			m_aborted = true;
			if (!m_isSyncMode)
			{
				// Only asynchronous mode has a thread to stop; in synchronous mode m_thread is
				// null.
				m_thread.SafeAbort();
			}
			// Guarded because the interface may be absent; the abort flag is still set in that
			// case.
			if (BebopInterface != null)
			{
				BebopInterface.abortMeas();
			}
		}


        /// <summary>
        /// Step 2 of object contruction: Setup object
        /// </summary>
        /// <param name="obj"></param>
		public override void Initialize(IMac obj)
		{
			// Only writes a trace line; the library setup is done by the parameterless overload.
			System.Diagnostics.Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqEdgeErrVecMagBebopHandlerBase");
		}
		public virtual void Initialize()
		{
			// Does nothing without an interface. Otherwise it empties both tables before selecting
			// the mediator and measurement, so the next PrepareResources fetches a parameter table
			// after that selection.
			if (BebopInterface != null)
			{
				ClearBebopInterface();
                BebopInterface.setMediator(MediatorEdge2);
                BebopInterface.setMeasurement(FacdeEdge2Evm);
			}
		}
		/// <summary>
		/// Release all resources to stop current computation 
		/// </summary>
		public override void ReleaseResources()
		{
			// Empties the parameter and output tables and restores every GUI variable to its
			// default. m_parameterDataLastlook is left as it was, so the next IsInitNeeded
			// compares those defaults with the values last applied.
			ClearBebopInterface();
			ResetTracesAndScalarResults();
		}

		/// <summary>
        /// Set Bebop parameters before running measurement 
		/// </summary>
        public override void PrepareResources()
		{
			// Fetches the library's parameter table only when the table is empty, that is, on
			// first use or after ClearBebopInterface. Enabling again reuses the table already
			// filled. BebopInterface is used here without a null check, so it must exist by the
			// time the handler is enabled.
			if (m_parameterData.Count == 0)
			{
				BebopInterface.setMediator(MediatorEdge2);
				BebopInterface.setMeasurement(FacdeEdge2Evm);
				m_noError = BebopInterface.getParameterData(m_parameterData, true);
			}
			// Makes the next ExecuteTask consult IsInitNeeded instead of checking only the
			// sampling frequency.
			m_ApplyBebopNeeded = true;
		}

		/// <summary>
		/// Setup Bebop analysis and sync types. 
		/// </summary>
		public override void Setup()
		{
			if (!m_Enabled)
			{
				return;
			}
			// Clears any abort left from a previous run; when disabled, the flag is left as it
			// was.
			m_aborted = false;
		}
		/// <summary>
		/// Execute the task in its thread
		/// </summary>
		public override void Execute()
		{
			if (!m_Enabled)
			{
				return;
			}
			// In synchronous mode the whole measurement, including any Apply, runs before Execute
			// returns.
			if (m_isSyncMode)
			{
				ExecuteTask();
				return;
			}
			// Returns at once; ExecuteTask runs on m_thread and ends with OnCompleted.
			m_thread.SignalEvent("Execute"); // Start to run task using non-blocking mode.
		}

		/// <summary>
		/// Execute the task in its thread based commands for different procedures.
		/// </summary>
		public void Execute(string command)
		{
			if (!m_Enabled)
			{
				return;
			}
			// The event name is "Execute" followed by command. For example, an empty command gives
			// "Execute", the same event Execute() signals. Only "Execute" is registered in the
			// constructor, and m_thread exists only in asynchronous mode.
			string cmd = "Execute" + command;
			m_thread.SignalEvent(cmd); // Start to run task using non-blocking mode.
		}

		/// <summary>
		/// Clear result traces.
		/// </summary>
		protected void ResetTracesAndScalarResults()
		{
			// Writes back the same defaults ConstructVariables registered, for every GUI key, and
			// resets Data as well. It does not touch m_parameterDataLastlook or the tail-bit
			// strings.
			double[] tempArray = new double[1];
			float[] tempfArray = new float[1];
			m_Variables["symbolRate"].Value = DefaultSymbolRate;
			m_Variables["samplesPerSymbol"].Value = DefaultSamplesPerSymbol;
			m_Variables["multiCarrierTolerantFilterOnFlag"].Value = false;
			m_Variables["useDefaultGrayCodeWords"].Value = false;
			m_Variables["samplingFrequency"].Value = DefaultSamplingRate;
			m_Variables["ampmCurveFitOrder"].Value = AmPmCurveFitOrder;
			m_Variables["gatedAnalysisFlag"].Value = false;
			m_Variables["codeWordLength"].Value = 2;
			m_Variables["slotSyncMode"].Value = BURST_SYNC_AUTO;
			m_Variables["spectralInversionFlag"].Value = false;
			m_Variables["manualTscIndex"].Value = 0;
			m_Variables["useClientCodeWords"].Value = false;
			m_Variables["derivedSpecFlag"].Value = false;
			m_Variables["syncMode"].Value = BURST_SYNC_AUTO;
			m_Variables["compensatePolarTimeSkew"].Value = false;
			m_Variables["manualSlotIndex"].Value = 0;
			m_Variables["manualSymbolDelay"].Value = 0;
			m_Variables["onePortNAMode"].Value = 0;
			m_Variables["tscSyncMode"].Value = FRAME_SYNC_AUTO;
			m_Variables["mAryModemPhaseOffset"].Value = (double)0;
			m_Variables["amamCurveFitOrder"].Value = AmAmCurveFitOrder;

			m_Variables["burstThresholdInDB"].Value = DefaultBurstThresholdInDb;
			m_Variables["leastSignificantBitFirst"].Value = false;

			m_Variables["iqVectorRatio"].Value = 1.0f;
			m_Variables["compensateDroop"].Value = true;
			m_Variables["fastT0ModeFlag"].Value = false;
			m_Variables["demodEdgeSlotFlag"].Value = true;
			m_Variables["demodGsmNormalSlotFlag"].Value = false;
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
			m_Variables["tailSymbolV"].Value = tempfArray;
			m_Variables["highSymbolRateFilterType"].Value = 0; // 0: RRC        1: Gaussian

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
            m_Variables[NameStrings.enableContinuousBurstFlag].Value = false;
            m_Variables[NameStrings.PhaseErrCalcMode].Value = 1;
            m_Variables[NameStrings.Reset95PercentEVMFlag].Value = true;

			m_Variables["GSMT0"].Value = (float)0.0;

			// Data and tailSymbolV now refer to the same new one-element array.
			m_Variables["Data"].Value = tempfArray;
		}

        /// <summary>
        /// Apply bebop interface
        /// </summary>
		public virtual void Apply()
		{
			System.Diagnostics.Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqEdgeErrVecMagBebopHandlerBase");

			// Copies each GUI variable into the library's table by key. Keys that getParameterData
			// supplied but that are not listed here keep the library's values. samplingFrequency
			// is copied here too, which the short path later compares against.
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
			m_parameterData["highSymbolRateFilterType"] = m_Variables["highSymbolRateFilterType"].Value; // 0: RRC        1: Gaussian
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
            m_parameterData[NameStrings.enableContinuousBurstFlag] = m_Variables[NameStrings.enableContinuousBurstFlag].Value;
            m_parameterData[NameStrings.PhaseErrCalcMode] = m_Variables[NameStrings.PhaseErrCalcMode].Value;
            m_parameterData[NameStrings.Reset95PercentEVMFlag] = m_Variables[NameStrings.Reset95PercentEVMFlag].Value;

			// Rebuilds all 42 tail symbols from the current strings, then stores the vector under
			// tailSymbolV, replacing the value fetched from the library.
			createTailBitsV();
			m_parameterData["tailSymbolV"] = m_tailBitsV;

			// Parameters are sent before init is called. m_noError ends up holding only init's
			// return value, because the second assignment overwrites the first.
			m_noError = BebopInterface.setParameterData(m_parameterData);
			m_noError = BebopInterface.init();
		}

		public void ApplyCompositeAnalysisShort()
		{
			System.Diagnostics.Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqGMSKPferBebopHandlerBase");
			// Below list parameters that will be used during re-initialization. Anything not listed here will be kept the same.
			m_parameterData["samplingFrequency"] = m_Variables["samplingFrequency"].Value;

			// Sends the whole table again with only samplingFrequency refreshed from m_Variables.
			// Other GUI changes made since the last full Apply stay unsent until IsInitNeeded
			// detects them.
			m_noError = BebopInterface.setParameterData(m_parameterData);
			m_noError = BebopInterface.init();
		}
		
		/// <summary>
		/// Add the name and data type of elements in library output data structure.
		/// </summary>
		protected virtual void AddElementsOutputData()
		{
			// Boxed as float. A derived override that adds further keys must still add each key
			// only once per cleared table, because Hashtable.Add throws on duplicates.
			m_outputData.Add("GSMT0", (float)0.0);
		}

		protected override void Dispose(bool disposing)
		{
			// The thread is disposed only during explicit disposal, but the reference is dropped
			// in both cases, so later calls find m_thread null.
			if (disposing)
			{
				if (m_thread != null)
					m_thread.Dispose();
			}
			m_thread = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Task method to run by Env thread.
		/// </summary>
		public void ExecuteTask()
		{
			System.Diagnostics.Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "LseqEdgeErrVecMagBebopHandlerBase");
			// On the first run after PrepareResources, a full re-initialization happens only if
			// some compared value changed since the last Apply. The flag is cleared even when
			// IsInitNeeded returns false.
			if (m_ApplyBebopNeeded)
			{
                if (IsInitNeeded())
                {
				    Apply(); // init_T_0 to mimimize messages
                    // The snapshot is taken after Apply, so the next comparison is against what
                    // was actually sent.
                    UpdateLastlook();
                }
				m_ApplyBebopNeeded = false;
			}
			else
			{
                double sampleRateInBebop = (double)m_parameterData["samplingFrequency"];
				double sampleRateInSW = Convert.ToDouble(m_Variables["samplingFrequency"].Value);
				if (sampleRateInSW != sampleRateInBebop)
				{
					ApplyCompositeAnalysisShort();
					UpdateLastlookSamplingFreq();
				}
			}
			// Runs whether or not anything was re-applied. OnCompleted follows even when
			// EvmAnalysis returned early after an abort.
			EvmAnalysis();
			OnCompleted();
			System.Diagnostics.Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "LseqEdgeErrVecMagBebopHandlerBase");
		}

		/// <summary>
		/// EvmAnalysis method
		/// </summary>
		public virtual void EvmAnalysis()
		{
			System.Diagnostics.Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "LseqEdgeErrVecMagBebopHandlerBase");
			SetInputData();
			BebopInterface.go();
			// The error code is read before the abort check, so Error also describes an aborted
			// run. After an abort, m_outputData keeps the results of the previous run.
			m_error = BebopInterface.reportError();
			if (m_aborted)
				return;
			m_noError = BebopInterface.getOutputData(m_outputData, false);
			System.Diagnostics.Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "LseqEdgeErrVecMagBebopHandlerBase");
		}
		/// <summary>
		/// Setup method for engine thread
		/// </summary>
		public void SetupTask()
		{
			System.Diagnostics.Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "Setup", "LseqEdgeErrVecMagBebopHandlerBase");
			// Unlike Setup, this clears the abort flag even when the handler is disabled.
			m_aborted = false;
		}
        // Check whether another init is needed. If another init will be done, just set the init needed to true. No need to decide again.
		protected virtual bool IsInitNeeded() // To make code faster by not calling BEBOP INIT method all the time.
		{
			// Compares each current value with the last-look snapshot and returns true at the
			// first difference, so the order of checks affects only speed. Comparisons are exact:
			// a double going from 2.5e6 to 2.5000001e6 counts as a change. Each cast must name the
			// type boxed in m_parameterDataLastlook.
			if (SymbolRate != (double)m_parameterDataLastlook["symbolRate"])
			{
				return true;
			}
			if (SamplesPerSymbol != (int)m_parameterDataLastlook["samplesPerSymbol"])
			{
				return true;
			}
			if (MultiCarrierTolerantFilterOnFlag != (bool)m_parameterDataLastlook["multiCarrierTolerantFilterOnFlag"])
			{
				return true;
			}
			if (UseDefaultGrayCodeWords != (bool)m_parameterDataLastlook["useDefaultGrayCodeWords"])
			{
				return true;
			}
			// SamplingFrequency is inherited. After a short re-apply, UpdateLastlookSamplingFreq
			// refreshes this entry, which keeps this check from firing again on the next full
			// comparison.
			if (SamplingFrequency != (double)m_parameterDataLastlook["samplingFrequency"])
			{
				return true;
			}
			if (AmpmCurveFitOrder != (int)m_parameterDataLastlook["ampmCurveFitOrder"])
			{
				return true;
			}
			if (GatedAnalysisFlag != (bool)m_parameterDataLastlook["gatedAnalysisFlag"])
			{
				return true;
			}
			if (CodeWordLength != (int)m_parameterDataLastlook["codeWordLength"])
			{
				return true;
			}
			if (SlotSyncMode != (int)m_parameterDataLastlook["slotSyncMode"])
			{
				return true;
			}
			if (SpectralInversionFlag != (bool)m_parameterDataLastlook["spectralInversionFlag"])
			{
				return true;
			}
			if (ManualTscIndex != (int)m_parameterDataLastlook["manualTscIndex"])
			{
				return true;
			}
			if (UseClientCodeWords != (bool)m_parameterDataLastlook["useClientCodeWords"])
			{
				return true;
			}
			if (DerivedSpecFlag != (bool)m_parameterDataLastlook["derivedSpecFlag"])
			{
				return true;
			}
			if (SyncMode != (int)m_parameterDataLastlook["syncMode"])
			{
				return true;
			}
			if (CompensatePolarTimeSkew != (bool)m_parameterDataLastlook["compensatePolarTimeSkew"])
			{
				return true;
			}
			if (ManualSlotIndex != (int)m_parameterDataLastlook["manualSlotIndex"])
			{
				return true;
			}
			if (ManualSymbolDelay != (int)m_parameterDataLastlook["manualSymbolDelay"])
			{
				return true;
			}
			if (OnePortNAMode != (int)m_parameterDataLastlook["onePortNAMode"])
			{
				return true;
			}
			if (TscSyncMode != (int)m_parameterDataLastlook["tscSyncMode"])
			{
				return true;
			}
			if (MAryModemPhaseOffset != (double)m_parameterDataLastlook["mAryModemPhaseOffset"])
			{
				return true;
			}
			if (AmamCurveFitOrder != (int)m_parameterDataLastlook["amamCurveFitOrder"])
			{
				return true;
			}
			if (BurstThresholdInDB != (double)m_parameterDataLastlook["burstThresholdInDB"])
			{
				return true;
			}
			if (LeastSignificantBitFirst != (bool)m_parameterDataLastlook["leastSignificantBitFirst"])
			{
				return true;
			}
			if (IqVectorRatio != (float)m_parameterDataLastlook["iqVectorRatio"])
			{
				return true;
			}
			if (CompensateDroop != (bool)m_parameterDataLastlook["compensateDroop"])
			{
				return true;
			}
			if (FastT0ModeFlag != (bool)m_parameterDataLastlook["fastT0ModeFlag"])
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
			// The property and the snapshot key differ in name: HsrPulseShapeFilter pairs with
			// highSymbolRateFilterType.
			if (HsrPulseShapeFilter != (int)m_parameterDataLastlook["highSymbolRateFilterType"])
			{
				return true;
			}
			if (CalculateAllEcpFlag != (bool)m_parameterDataLastlook["calculateAllEcpFlag"])
			{
				return true;
			}
			if (AutoModFmt_NonTscSync != (bool)m_parameterDataLastlook["autoModFmt_NonTscSync"])
			{
				return true;
			}
			if (BurstFormatForNonTsc != (int)m_parameterDataLastlook["burstFormatForNonTsc"])
			{
				return true;
			}
			if (SelectiveSyncForTscSyncFlag != (bool)m_parameterDataLastlook["SelectiveSyncForTscSyncFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectNb8PskSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectNb8PskSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectNb16QamSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectNb16QamSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectNb32QamSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectNb32QamSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectHbQpskSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectHbQpskSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectHb16QamSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectHb16QamSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectHb32QamSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectHb32QamSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectNbGmskSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectNbGmskSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectAccessGmskSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectAccessGmskSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectSyncGmskSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectSyncGmskSlotFlag"])
			{
				return true;
			}
			if (SSyncTsc_selectNbOscDLSlotFlag != (bool)m_parameterDataLastlook["SSyncTsc_selectNbOscDLSlotFlag"])
			{
				return true;
			}

			if (SelectiveSyncForNonTscSyncFlag != (bool)m_parameterDataLastlook["SelectiveSyncForNonTscSyncFlag"])
			{
				return true;
			}
			if (SSyncNonTsc_selectNsrGmskFlag != (bool)m_parameterDataLastlook["SSyncNonTsc_selectNsrGmskFlag"])
			{
				return true;
			}
			if (SSyncNonTsc_selectNsr8PskFlag != (bool)m_parameterDataLastlook["SSyncNonTsc_selectNsr8PskFlag"])
			{
				return true;
			}
			if (SSyncNonTsc_selectNsr16QamFlag != (bool)m_parameterDataLastlook["SSyncNonTsc_selectNsr16QamFlag"])
			{
				return true;
			}
			if (SSyncNonTsc_selectNsr32QamFlag != (bool)m_parameterDataLastlook["SSyncNonTsc_selectNsr32QamFlag"])
			{
				return true;
			}
			if (SSyncNonTsc_selectNsrOscDlFlag != (bool)m_parameterDataLastlook["SSyncNonTsc_selectNsrOscDlFlag"])
			{
				return true;
			}
			if (SSyncNonTsc_selectHsrQpskFlag != (bool)m_parameterDataLastlook["SSyncNonTsc_selectHsrQpskFlag"])
			{
				return true;
			}
			if (SSyncNonTsc_selectHsr16QamFlag != (bool)m_parameterDataLastlook["SSyncNonTsc_selectHsr16QamFlag"])
			{
				return true;
			}
			if (SSyncNonTsc_selectHsr32QamFlag != (bool)m_parameterDataLastlook["SSyncNonTsc_selectHsr32QamFlag"])
			{
				return true;
			}
			if (FreqEstMethodInTscSyncBlock != (int)m_parameterDataLastlook["freqEstMethodInTscSyncBlock"])
			{
				return true;
			}
			if (enableContinuousBurstFlag != (bool)m_parameterDataLastlook[NameStrings.enableContinuousBurstFlag])
			{
				return true;
			}
			if (PhaseErrCalcMode != (int)m_parameterDataLastlook[NameStrings.PhaseErrCalcMode])
			{
				return true;
			}
			if (Reset95PercentEVMFlag != (bool)m_parameterDataLastlook[NameStrings.Reset95PercentEVMFlag])
			{
				return true;
			}

			// Strings compare by value. Editing any one of them makes Apply rebuild and resend all
			// 42 tail symbols, not only that group.
			if (TailBitsNB8PSK_1 != TailBitsNB8PSK_1_lastlook)
			{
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
		
			// Reached only when every compared value matches; ExecuteTask then skips Apply and
			// keeps the library's current configuration.
			return false;
		}
        // Update last values to be used in next doing analysis.
		protected virtual void UpdateLastlook()
		{
			// Writes the keys IsInitNeeded reads, taking the values through the typed properties
			// so that the boxed types match the casts there. A parameter checked in IsInitNeeded
			// but not written here would be reported as changed on every run.
			m_parameterDataLastlook["symbolRate"] = SymbolRate;
			m_parameterDataLastlook["samplesPerSymbol"] = SamplesPerSymbol;
			m_parameterDataLastlook["multiCarrierTolerantFilterOnFlag"] = MultiCarrierTolerantFilterOnFlag;
			m_parameterDataLastlook["useDefaultGrayCodeWords"] = UseDefaultGrayCodeWords;
			m_parameterDataLastlook["samplingFrequency"] = SamplingFrequency;
			m_parameterDataLastlook["ampmCurveFitOrder"] = AmpmCurveFitOrder;
			m_parameterDataLastlook["gatedAnalysisFlag"] = GatedAnalysisFlag;
			m_parameterDataLastlook["codeWordLength"] = CodeWordLength;
			m_parameterDataLastlook["slotSyncMode"] = SlotSyncMode;
			m_parameterDataLastlook["spectralInversionFlag"] = SpectralInversionFlag;
			m_parameterDataLastlook["manualTscIndex"] = ManualTscIndex;
			m_parameterDataLastlook["useClientCodeWords"] = UseClientCodeWords;
			m_parameterDataLastlook["derivedSpecFlag"] = DerivedSpecFlag;
			m_parameterDataLastlook["syncMode"] = SyncMode;
			m_parameterDataLastlook["compensatePolarTimeSkew"] = CompensatePolarTimeSkew;
			m_parameterDataLastlook["manualSlotIndex"] = ManualSlotIndex;
			m_parameterDataLastlook["manualSymbolDelay"] = ManualSymbolDelay;
			m_parameterDataLastlook["onePortNAMode"] = OnePortNAMode;
			m_parameterDataLastlook["tscSyncMode"] = TscSyncMode;
			m_parameterDataLastlook["mAryModemPhaseOffset"] = MAryModemPhaseOffset;
			m_parameterDataLastlook["amamCurveFitOrder"] = AmamCurveFitOrder;
			m_parameterDataLastlook["burstThresholdInDB"] = BurstThresholdInDB;
			m_parameterDataLastlook["leastSignificantBitFirst"] = LeastSignificantBitFirst;
			m_parameterDataLastlook["iqVectorRatio"] = IqVectorRatio;
			m_parameterDataLastlook["compensateDroop"] = CompensateDroop;
			m_parameterDataLastlook["fastT0ModeFlag"] = FastT0ModeFlag;
			m_parameterDataLastlook["demodEdgeSlotFlag"] = DemodEdgeSlotFlag;
			m_parameterDataLastlook["demodGsmNormalSlotFlag"] = DemodGsmNormalSlotFlag;
			m_parameterDataLastlook["demodGsmAccessSlotFlag"] = DemodGsmAccessSlotFlag;
			m_parameterDataLastlook["demodGsmSyncSlotFlag"] = DemodGsmSyncSlotFlag;
			m_parameterDataLastlook["demodEdgeNb16QamSlotFlag"] = DemodEdgeNb16QamSlotFlag;
			m_parameterDataLastlook["demodEdgeNb32QamSlotFlag"] = DemodEdgeNb32QamSlotFlag;
			m_parameterDataLastlook["demodEdgeHbQpskSlotFlag"] = DemodEdgeHbQpskSlotFlag;
			m_parameterDataLastlook["demodEdgeHb16QamSlotFlag"] = DemodEdgeHb16QamSlotFlag;
			m_parameterDataLastlook["demodEdgeHb32QamSlotFlag"] = DemodEdgeHb32QamSlotFlag;
			m_parameterDataLastlook["demodOscDLSlotFlag"] = DemodOscDLSlotFlag;
			m_parameterDataLastlook["highSymbolRateModeFlag"] = HighSymbolRateModeFlag;
			m_parameterDataLastlook["enableEvoFeatures"] = EnableEvoFeatures;
			m_parameterDataLastlook["calculateAllGsmT0Flag"] = CalculateAllGsmT0Flag;
			m_parameterDataLastlook["highSymbolRateFilterType"] = HsrPulseShapeFilter;
			m_parameterDataLastlook["calculateAllEcpFlag"] = CalculateAllEcpFlag;
			m_parameterDataLastlook["autoModFmt_NonTscSync"] = AutoModFmt_NonTscSync;
			m_parameterDataLastlook["burstFormatForNonTsc"] = BurstFormatForNonTsc;

			m_parameterDataLastlook["SelectiveSyncForTscSyncFlag"] = SelectiveSyncForTscSyncFlag;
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
            m_parameterDataLastlook[NameStrings.enableContinuousBurstFlag] = enableContinuousBurstFlag;
            m_parameterDataLastlook[NameStrings.PhaseErrCalcMode] = PhaseErrCalcMode;
            m_parameterDataLastlook[NameStrings.Reset95PercentEVMFlag] = Reset95PercentEVMFlag;

			// Strings are immutable, so copying the reference records the value.
			TailBitsNB8PSK_1_lastlook = TailBitsNB8PSK_1;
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
		private void UpdateLastlookSamplingFreq() // quick way to update when only sampling frequency is changed.
		{
			// Refreshes only the rate, so the next full comparison does not treat the rate as
			// changed.
			m_parameterDataLastlook["samplingFrequency"] = SamplingFrequency;
		}

		private void createTailBitsV()
		{
			// Layout of the 42-entry array: the NB formats use 3 symbols each at offsets 0, 3, 6,
			// 9, 12 and 15; the HB formats use 4 symbols each at offsets 18, 22, 26, 30, 34 and
			// 38, with the last group ending at index 41.
			int symbolLen = 3;
			int symbolOffset = 0;
			// The assertion checks only the first 8PSK string (3 symbols × 3 bits = 9 characters).
			// A string that is too short elsewhere surfaces as an IndexOutOfRangeException in
			// stringToTailBits.
			Agilent.SA.Utils.AssertUtil.DebugAssert("MacMeasEngineLibrary", TailBitsNB8PSK_1.Length == 3 * 3, "");
			stringToTailBits(m_tailBitsStr_NB8PSK_1, 3, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_NB8PSK_2, 3, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			// The second argument is bits per symbol: 3 for the 8PSK strings, 4 for 16QAM, 5 for
			// 32QAM and 2 for QPSK.
			stringToTailBits(m_tailBitsStr_NB16QAM_1, 4, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_NB16QAM_2, 4, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_NB32QAM_1, 5, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_NB32QAM_2, 5, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			// From here on each group holds 4 symbols.
			symbolLen = 4;
			stringToTailBits(m_tailBitsStr_HBQPSK_1, 2, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_HBQPSK_2, 2, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_HB16QAM_1, 4, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_HB16QAM_2, 4, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_HB32QAM_1, 5, symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;
			stringToTailBits(m_tailBitsStr_HB32QAM_2, 5, symbolOffset, symbolLen, ref m_tailBitsV);
		}
		private void stringToTailBits(string inStr, int codeWordLen, int symbolOffset, int symbolLen, ref Bebop.ManagedVector TailBitsSymbolV)
		{
			// Packs symbolLen code words from inStr into m_tailBitsFloatV starting at
			// symbolOffset. Word i comes from characters i × codeWordLen onward, read most
			// significant first. Example with codeWordLen 4: "1011" gives 8 + 0 + 2 + 1 = 11.
			int i, k;
			char c;
			char p = Convert.ToChar("1");
			char z = Convert.ToChar("0");
			for (i = 0 ; i < symbolLen ; i++)
			{
				// The mask starts at the top bit (1 << 2 = 4 for 3-bit words) and shifts right
				// once per character.
				int codeWord = 1 << (codeWordLen - 1);
				int temp = 0;
				for (k = 0 ; k < codeWordLen; k++)
				{
					// Only '1' adds its bit, and any other character counts as zero. inStr must
					// hold at least symbolLen × codeWordLen characters, or the indexer throws
					// IndexOutOfRangeException.
					c = inStr[i * codeWordLen + k];
					if (c == p)
					{
						temp += codeWord;
					}
					codeWord >>= 1;
				}
				// Only 3-bit words are remapped. For example, "101" packs to 5 and stays 5, while
				// "011" packs to 3 and becomes 1.
				if (codeWordLen == 3) // this is a 8PSK case
				{
					temp = changeSymbolMapping8Psk(temp);
				}
				// The int converts implicitly to float.
				m_tailBitsFloatV[i + symbolOffset] = temp;
			}
			// Assigned after every group. The array is reused across builds, so an entry not
			// written in this build keeps its earlier value.
			TailBitsSymbolV.Data = m_tailBitsFloatV;
		}
		private int changeSymbolMapping8Psk(int inSymbol)
		{
			// Every input from 0 to 7 maps to a different output, and inputs outside that range
			// return 0. stringToTailBits passes only 0 to 7, since a 3-bit word cannot exceed 7.
			int outSymbol = 0;
			switch (inSymbol)
			{
				case 0 :
					outSymbol = 3;
					break;
				case 1 :
					outSymbol = 4;
					break;
				case 2 :
					outSymbol = 2;
					break;
				case 3 :
					outSymbol = 1;
					break;
				case 4 :
					outSymbol = 6;
					break;
				case 5 :
					outSymbol = 5;
					break;
				case 6 :
					outSymbol = 7;
					break;
				case 7 :
					outSymbol = 0;
					break;
			}
			return outSymbol;
		}
	}
}
