/*
 * Runs a combined WCDMA transmitter measurement. One IQ acquisition covers up to twelve enabled
 * hopping frequencies, and each frequency feeds an adjacent channel power calculation plus either
 * a QPSK EVM or a code-domain (rho) demodulation. Initialize creates the nested AcpCalcEngine,
 * QpskEvmCalcEngine, RhoCalcEngine and a swept-acquisition handler. SetupTask then turns the
 * hopping lists into acquisition settings and configures those engines. ExecutePostAcqProcess
 * copies the capture into m_iqRawDataAllVr, cuts a slice per frequency with GetPartialTrace and
 * stores each frequency's numbers in a CwcdResults entry. Execute can later recompute one
 * frequency, or a new slot offset, from that stored capture.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstrumentEngine;
using Agilent.SA.Physics.InputOutput;
using Agilent.SA.Physics.AgilentInternal;

using Agilent.SA.MAC.FFT;
using Agilent.SA.MAC.CombinedWcdmaMac;

using Agilent.SA.PlatformDatabase;
using Agilent.SA.Dsp;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;
using Agilent.SA.RathMath;
using Agilent.Common.MemoryManager;
using Keysight.NativeMemory.Arrays;
using Keysight.Ccl.Api.UI;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Summary description for CombinedWcdma.
	/// </summary>
	[MacEngine("Combined WCDMA Class", "Measurement")]
	public class CombinedWcdma : MacIQMeasBase
	{
        /// <summary>
        /// Radio-link value that means downlink. The constructor makes it the default RadioLink,
        /// RhoCalcEngine starts with it, and RhoCalcEngine.Execute compares its own radio link with
        /// it to decide whether to store per-slot CPICH power.
        /// </summary>
        public const string DOWNLINK_STRING                    = "WCDMADownlink";

	    /// <summary>
	    /// Upper bound on analysed slots. It sizes IsActiveSlotVr and every CwcdResults trace
	    /// array, caps TotalNumSlots in SetupTask, and is passed to the rho demodulator at
	    /// construction. It is also the number of extra slots that SetupTask subtracts, and
	    /// IsNotConsistentForPostProcess adds, when AnalysisMode is TRIGGERED.
	    /// </summary>
	    private const int NUM_OF_MAX_SLOTS_RHO                 = 15;

	    /// <summary>
	    /// Initial TotalNumSlots value. SetupTask overwrites it from RhoCalcLength whenever the rho
	    /// measurement is enabled.
	    /// </summary>
	    private const int DEFAULT_TOTAL_NUM_SLOTS              = 15;
        /// <summary>
        /// Default for the BaseCodeLevelDownlink variable registered in ConstructVariables; the
        /// uplink default on the next line is one level lower.
        /// </summary>
        private const int DEFAULT_BASE_CODE_LEVEL_DOWNLINK     = 9;
        private const int DEFAULT_BASE_CODE_LEVEL_UPLINK       = 8;
        /// <summary>
        /// Default maximum and minimum code levels registered for the demodulator's
        /// maximumCodeLevel, minimumCodeLevelDownlink and minimumCodeLevelUplink variables.
        /// </summary>
        private const int DEFAULT_MAX_CODE_LEVEL               = 9;
        private const int DEFAULT_MIN_CODE_LEVEL               = 2;
        /// <summary>
        /// Default code level for peak CDE and demod analysis. CalculateCpichPower also uses it as
        /// the level at which it reads each slot's CPICH power, at code index 0.
        /// </summary>
        private const int DEFAULT_COMPOSITE_OFF_CODE_LEVEL     = 8;
        private const double DEFAULT_STD_IMPEDANCE_FOR_BBIQ    = 50.0;

        /// <summary>
        /// Default for the PichCodeIndex variable.
        /// </summary>
        private const int DEFAULT_PICH_CODE_INDEX              = 16;

        /// <summary>
        /// Capacity per frequency in complex samples; the buffers store two floats per sample.
        /// m_iqRawDataVr therefore reserves 666,666 floats and m_iqRawDataAllVr reserves 333,333 ×
        /// 12 × 2 = 7,999,992 floats. SetupTask also limits RhoCalcLength to this many sample
        /// intervals.
        /// </summary>
        public const int MAX_ACQUISITION_POINTS_PER_FREQUENCY  = 333333;
        /// <summary>
        /// Symbol-trace capacity per slot. MAX_SYMBOL_POINTS = 18 × 1280 = 23,040 floats, and
        /// MAX_CHIP_POINTS = 36 × 1280 = 46,080 floats, twice the symbol capacity.
        /// </summary>
        private const int MAX_SYMBOL_POINTS_SLOT               = 1280;
        private const int MAX_SYMBOL_POINTS                    = 18 * MAX_SYMBOL_POINTS_SLOT;
        private const int MAX_CHIP_POINTS                      = 36 * MAX_SYMBOL_POINTS_SLOT;
        
        /// <summary>
        /// The 3.84 MHz bandwidth serves three purposes: the channel-power PSD bandwidth, the RRC
        /// filter symbol rate, and the base of the integration bandwidth (widened by alpha when RRC
        /// filtering is on).
        /// </summary>
        private const double ACP_INTEG_BW                      = 3.84e6;
        /// <summary>
        /// The 5 MHz step. List acquisition captures at the carrier and at ±5 MHz, single
        /// acquisition derives IFBW and span from multiples of it, and AcpCalcEngine's first
        /// default adjacent offset is 5 MHz.
        /// </summary>
        private const double ACP_OFFSET_FREQ                   = 5.0e6;
        /// <summary>
        /// Two offsets on each side plus the carrier give the five-entry channel power table (2 × 2
        /// + 1 = 5) used by AcpCalcEngine and CwcdResults.
        /// </summary>
        public  const int    MAX_ACP_OFFSETS                   = 2;
        /// <summary>
        /// SetupTask only accepts hopping frequency and state lists of exactly this length, and
        /// m_iqRawDataAllVr is sized for this many frequencies.
        /// </summary>
        public  const int    MAX_FREQ_HOPPING_LIST             = 12;

        /// <summary>
        /// Spectrum buffers and the RRC filter engine reserve three times this, 393,216 floats, so
        /// list mode can hold three spectra side by side.
        /// </summary>
        public  const int    MAX_FFT_POINTS                    = 131072;

        /// <summary>
        /// Serializes Execute against Enabled changes, so a recalculation never runs while
        /// resources are being prepared or released.
        /// </summary>
        private object m_lock = new object();
		private bool m_disposed;

        /// <summary>
        /// FFT length handed to AcpCalcEngine by SetupAcpCalcEngine. It is also the slice size once
        /// the ACP window holds at least this many points.
        /// </summary>
        private int m_fftLength = 4096;

        private string m_radioLink;

        /// <summary>
        /// Scratch buffer holding one frequency's slice, cut by GetPartialTrace for the EVM(Q) and
        /// rho engines. ExecutePostAcqProcess also publishes it as the iqRawDataVr variable.
        /// </summary>
        private ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();

        /// <summary>
        /// The whole capture, covering all frequencies, with two floats per sample. Execute's
        /// recalculation modes reread it, so it must hold the last acquisition until
        /// PrepareResources empties it.
        /// </summary>
        private ArraySegmentEx<float> m_iqRawDataAllVr = new ArraySegmentEx<float>();

        /// <summary>
        /// Symbol EVM, magnitude-error and phase-error buffers. ConstructVariables registers these
        /// fields themselves in m_Variables. ResetTracesAndScalarResults later replaces those
        /// entries with a one-element placeholder, but the fields keep their allocated segments.
        /// </summary>
        private ArraySegmentEx<float> m_symbolEvmVr = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_symbolMagErrorVr = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_symbolPhaseErrorVr = new ArraySegmentEx<float>();

        /// <summary>
        /// Corrected IQ buffers sized for MAX_CHIP_POINTS, registered in m_Variables the same way
        /// as the symbol buffers.
        /// </summary>
        private ArraySegmentEx<float> m_correctedIqVr = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_correctedIqDispVr = new ArraySegmentEx<float>();

        /// <summary>
        /// The three calculation engines are created once in Initialize and disposed in Dispose.
        /// The Enabled setter dereferences them without null checks, so Initialize must run before
        /// Enabled is changed.
        /// </summary>
        private RhoCalcEngine m_rhoCalcEngine;
        private QpskEvmCalcEngine m_qpskEvmCalcEngine;
        private AcpCalcEngine m_acpCalcEngine;
        /// <summary>
        /// Selects what the public Execute does: a fresh acquisition, or a recalculation from the
        /// stored capture.
        /// </summary>
        private ExecutionModeType m_executionMode;

        /// <summary>
        /// Swept acquisition used when AcquisitionMethod is MultipleAcquisition. The stored
        /// delegate is kept so Dispose can detach exactly the handler Initialize attached.
        /// </summary>
        private SASweepAcqHandler m_sweepAcqHandler;
        private EventHandler m_sweepAcqCompletedEventHandler;

        /// <summary>
        /// Selects single, list or multiple acquisition. It is read by SetupTask,
        /// IsNotConsistentForPostProcess, ExecutePostAcqProcess and ProcessIqData.
        /// </summary>
        private AcqMethod m_measMethod;
        /// <summary>
        /// One result entry per enabled hopping frequency, indexed like m_internalHoppingFreqList.
        /// </summary>
        private CwcdResults[] m_resultsTable;
        /// <summary>
        /// Number of enabled hops that SetupTask counted; zero marks the settings invalid.
        /// </summary>
        private int m_hoppingFreqCount;

        /// <summary>
        /// Frequency recomputed by Execute in RecalcForNewFrequency mode. Execute ignores the call
        /// when this is not below m_hoppingFreqCount.
        /// </summary>
        private int m_frquencyIndex;

        /// <summary>
        /// Set by SetupTask when the configuration cannot be measured. Execute then returns
        /// immediately.
        /// </summary>
        bool m_isSettingInvalid;
        /// <summary>
        /// Enabled hop frequencies packed to the front in their original order. Only the first
        /// m_hoppingFreqCount entries are meaningful; later entries keep values from earlier
        /// setups.
        /// </summary>
        private double[] m_internalHoppingFreqList;

		/// <summary>
		/// Kept in a field rather than in m_Variables. Only ChangeDeviceType passes it to
		/// RhoCalcEngine, which otherwise keeps its own downlink default.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public string RadioLink
		{
			get
			{
				return m_radioLink;
			}

			set
			{
				m_radioLink = value;
			}
		}

		/// <summary>
		/// Stored in m_Variables with CONSTRUCTION as default. RhoCalcEngine.SetupBebop does not
		/// copy it to the demodulator.
		/// </summary>
		[Category("CdpWcdma Parameters")]
		public WcdmaDemodCommon.InitializeModeType InitializeMode
		{
			get
			{
				return (WcdmaDemodCommon.InitializeModeType)m_Variables[NameStrings.initializeMode].Value;
			}

			set
			{
                m_Variables[NameStrings.initializeMode].Value = value;
			}
		}

	    /// <summary>
	    /// RestartAcquisition makes Execute signal a new acquisition. RecalcForNewFrequency
	    /// reprocesses FrequencyIndex from the stored capture. Any other value reruns only the rho
	    /// slot-offset update.
	    /// </summary>
	    [Category("WCDMA ModAcc Parameters")]
	    public ExecutionModeType ExecutionMode
	    {
	        get
	        {
	            return m_executionMode;
	        }

	        set
	        {
	            m_executionMode = value;
	        }
	    }

        /// <summary>
        /// Read by RhoCalcEngine.Execute. SLOT_BY_SLOT, the default, runs composite analysis or the
        /// STTD measurement; any other value runs symbol demodulation.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public RhoWcdmaMac.DemodFlowModeType DemodFlowMode
		{
			get
			{
				return (RhoWcdmaMac.DemodFlowModeType)m_Variables[NameStrings.demodFlowMode].Value;
			}

			set
			{
                m_Variables[NameStrings.demodFlowMode].Value = value;
			}
		}

	    /// <summary>
	    /// Consulted only in SLOT_BY_SLOT flow. When true, RhoCalcEngine runs the STTD measurement
	    /// and writes SttdDiffResultValid back to m_Variables.
	    /// </summary>
	    [Category("WCDMA ModAcc Parameters")]
	    public bool SttdMode
	    {
	        get
	        {
	            return (bool)m_Variables[NameStrings.SttdMode].Value;
	        }

	        set
	        {
	            m_Variables[NameStrings.SttdMode].Value = value;
	        }
	    }

	    /// <summary>
	    /// Default "NONE", registered in ConstructVariables.
	    /// </summary>
	    [Category("WCDMA ModAcc Parameters")]
		public string UpdateParameterName
		{
			get
			{
				return (string)m_Variables[NameStrings.updateParameterName].Value;
			}

			set
			{
				m_Variables[NameStrings.updateParameterName].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public double RFGain
		{
			get
			{
				return (double)m_Variables[NameStrings.rfGain].Value;
			}

			set
			{
				m_Variables[NameStrings.rfGain].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public double FrameTriggerOffsetOnce
		{
			get
			{
				return (double)m_Variables[NameStrings.frameTrigOffsetOnce].Value;
			}

			set
			{
				m_Variables[NameStrings.frameTrigOffsetOnce].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public PhysicsEnums.PeriodTrigSyncSource FrameTriggerSyncSource
		{
			get
			{
				return (PhysicsEnums.PeriodTrigSyncSource)m_Variables[NameStrings.frameTriggerSync].Value;
			}

			set
			{
				m_Variables[NameStrings.frameTriggerSync].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public double FrameTrigOffset
		{
			get
			{
				return (double)m_Variables[NameStrings.frameTrigOffsetOnce].Value;
			}

			set
			{
				m_Variables[NameStrings.frameTrigOffsetOnce].Value = value;
			}
		}

		/// <summary>
		/// Maps the preAmpMode variable to a flag: any mode other than Off reads as true, and
		/// assigning true selects Full.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public bool Preamp
		{
			get
			{
				return ((uint)((PhysicsEnums.PreAmpMode)m_Variables[NameStrings.preAmpMode].Value) != (uint)PhysicsEnums.PreAmpMode.Off) ? true : false;
			}

			set
			{
				if (value)
				{
                    m_Variables[NameStrings.preAmpMode].Value = PhysicsEnums.PreAmpMode.Full;
				}
				else
				{
                    m_Variables[NameStrings.preAmpMode].Value = PhysicsEnums.PreAmpMode.Off;
				}
			}
		}

		/// <summary>
		/// RhoCalcEngine.SetupBebop sets the demodulator's test model to NO_MODEL and does not read
		/// this value.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public WcdmaTestModelEntry.TestModelIdOf3gpp TestModelId
		{
			get
			{
				return (WcdmaTestModelEntry.TestModelIdOf3gpp)m_Variables[NameStrings.testModelId].Value;
			}

			set
			{
                m_Variables[NameStrings.testModelId].Value = value;
			}
		}

		/// <summary>
		/// Default QPSK, registered in ConstructVariables.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public WcdmaDemodCommon.NextBopModFormatType ModFormatUserEntryValue
		{
			get
			{
				return (WcdmaDemodCommon.NextBopModFormatType)m_Variables[NameStrings.modFormatUserEntryValue].Value;
			}

			set
			{
                m_Variables[NameStrings.modFormatUserEntryValue].Value = value;
			}
		}

		/// <summary>
		/// Most settings from here through UseMultiChannelEstimator are copied unchanged into the
		/// rho demodulator by RhoCalcEngine.SetupBebop during SetupTask; SamplingFrequency and
		/// StateCodeWordBitVCwl are the exceptions. Changes therefore reach the demodulator only at
		/// the next setup, apart from the PCG offset pushed by UpdateSlotOffset.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int DownlinkPrimaryScramblingCodeNumber
		{
			get
			{
				return (int)m_Variables[NameStrings.ddwnlinkPrimaryScramblingCodeNumber].Value;
			}

			set
			{
                m_Variables[NameStrings.ddwnlinkPrimaryScramblingCodeNumber].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int UplinkLongScramblingCodeNumber
		{
			get
			{
				return (int)m_Variables[NameStrings.uplinkLongScramblingCodeNumber].Value;
			}

			set
			{
                m_Variables[NameStrings.uplinkLongScramblingCodeNumber].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int HSDPAConstellationVersion
		{
			get
			{
				return (int)m_Variables[NameStrings.hsdpaConstellationVersion].Value;
			}

			set
			{
                m_Variables[NameStrings.hsdpaConstellationVersion].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int IorQBurst
		{
			get
			{
				return (int)m_Variables[NameStrings.iorQBurst].Value;
			}

			set
			{
                m_Variables[NameStrings.iorQBurst].Value = value;
			}
		}

		/// <summary>
		/// Stored as a float array whose default is a one-element array shared with other entries
		/// in ConstructVariables. Assign a new array rather than editing that shared one in place.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public float[] ActiveFlagUserEntryV
		{
			get
			{
				return (float[])m_Variables[NameStrings.activeFlagUserEntryV].Value;
			}

			set
			{
                m_Variables[NameStrings.activeFlagUserEntryV].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int ActiveIDMode
		{
			get
			{
				return (int)m_Variables[NameStrings.activeIdMode].Value;
			}

			set
			{
                m_Variables[NameStrings.activeIdMode].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public float ActiveIDPowerThresholdInDB
		{
			get
			{
				return (float)m_Variables[NameStrings.activeIdPowerThresholdInDB].Value;
			}

			set
			{
                m_Variables[NameStrings.activeIdPowerThresholdInDB].Value = value;
			}
		}

		/// <summary>
		/// Besides the demodulator, SetupQpskEvmCalcEngine and SetupAcpCalcEngine both read this as
		/// the RRC roll-off. The default is 0.22, which makes the ACP integration bandwidth 3.84
		/// MHz × 1.22 = 4.6848 MHz unless SkipRxFilter is set.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public float Alpha
		{
			get
			{
				return (float)m_Variables[NameStrings.alpha].Value;
			}

			set
			{
                m_Variables[NameStrings.alpha].Value = value;
			}
		}

		/// <summary>
		/// Also becomes AcpCalcEngine.SkipRrcFilter. In that case the averaged spectrum is
		/// integrated directly over 3.84 MHz without the RRC weighting or the alpha widening.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public bool SkipRxFilter
		{
			get
			{
				return (bool)m_Variables[NameStrings.skipRxFilter].Value;
			}

			set
			{
                m_Variables[NameStrings.skipRxFilter].Value = value;
			}
		}

		/// <summary>
		/// Stored as an int. SetupTask and IsNotConsistentForPostProcess compare it with TRIGGERED,
		/// which costs fifteen extra slots of capture length.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int AnalysisMode
		{
			get
			{
				return (int)m_Variables[NameStrings.analysisMode].Value;
			}

			set
			{
                m_Variables[NameStrings.analysisMode].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool CalculateEVMWithoutHeadAndTail
		{
			get
			{
				return (bool)m_Variables[NameStrings.calculateEvmWithoutHeadAndTail].Value;
			}

			set
			{
                m_Variables[NameStrings.calculateEvmWithoutHeadAndTail].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public float ChannelAnalysisPhaseOffset
		{
			get
			{
				return (float)m_Variables[NameStrings.channelAnalysisPhaseOffset].Value;
			}

			set
			{
                m_Variables[NameStrings.channelAnalysisPhaseOffset].Value = value;
			}
		}

		/// <summary>
		/// Default DEFAULT_COMPOSITE_OFF_CODE_LEVEL (8), the same default as
		/// DemodAnalysisCodeLevel.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int CodeLevelForPkCDE
		{
			get
			{
				return (int)m_Variables[NameStrings.codeLevelForPkCDE].Value;
			}

			set
			{
                m_Variables[NameStrings.codeLevelForPkCDE].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int CodeWordLength
		{
			get
			{
				return (int)m_Variables[NameStrings.codeWordLength].Value;
			}

			set
			{
                m_Variables[NameStrings.codeWordLength].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool CompensateIQImpairments
		{
			get
			{
				return (bool)m_Variables[NameStrings.compensateIqImpairments].Value;
			}

			set
			{
                m_Variables[NameStrings.compensateIqImpairments].Value = value;
			}
		}

		/// <summary>
		/// SetupBebop casts the code index and code level to int before copying, so both must hold
		/// boxed ints.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int DemodAnalysisCodeIndex
		{
			get
			{
				return (int)m_Variables[NameStrings.demodAnalysisCodeIndex].Value;
			}

			set
			{
                m_Variables[NameStrings.demodAnalysisCodeIndex].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int DemodAnalysisCodeLevel
		{
			get
			{
				return (int)m_Variables[NameStrings.demodAnalysisCodeLevel].Value;
			}

			set
			{
                m_Variables[NameStrings.demodAnalysisCodeLevel].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public string DemodAnalysisIQPart
		{
			get
			{
				return (string)m_Variables[NameStrings.demodAnalysisIqPart].Value;
			}

			set
			{
                m_Variables[NameStrings.demodAnalysisIqPart].Value = value;
			}
		}

		/// <summary>
		/// IsNotConsistentForPostProcess refuses recalculation when TotalNumSlots is less than
		/// offset plus interval. For example, 5 slots with offset 4 and interval 2 is rejected
		/// because 4 + 2 = 6.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int DemodAnalysisPCGInterval
		{
			get
			{
				return (int)m_Variables[NameStrings.demodAnalysisPcgInterval].Value;
			}

			set
			{
                m_Variables[NameStrings.demodAnalysisPcgInterval].Value = value;
			}
		}

		/// <summary>
		/// The only setting that RecalcForNewOffset pushes to the demodulator without a new setup,
		/// through RhoCalcEngine.UpdateSlotOffset.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int DemodAnalysisPCGOffset
		{
			get
			{
				return (int)m_Variables[NameStrings.demodAnalysisPcgOffset].Value;
			}

			set
			{
                m_Variables[NameStrings.demodAnalysisPcgOffset].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool DerivedSpecFlag
		{
			get
			{
				return (bool)m_Variables[NameStrings.derivedSpecFlag].Value;
			}

			set
			{
                m_Variables[NameStrings.derivedSpecFlag].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int DesiredSlotIndex
		{
			get
			{
				return (int)m_Variables[NameStrings.desiredSlotIndex].Value;
			}

			set
			{
                m_Variables[NameStrings.desiredSlotIndex].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool DisableFrequencyCompensation
		{
			get
			{
				return (bool)m_Variables[NameStrings.disableFrequencyCompensation].Value;
			}

			set
			{
                m_Variables[NameStrings.disableFrequencyCompensation].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool DisablePhaseCompensation
		{
			get
			{
				return (bool)m_Variables[NameStrings.disablePhaseCompensation].Value;
			}

			set
			{
                m_Variables[NameStrings.disablePhaseCompensation].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool DisableSlotBySlotFreqCompen
		{
			get
			{
				return (bool)m_Variables[NameStrings.disableSlotBySlotFreqCompen].Value;
			}

			set
			{
                m_Variables[NameStrings.disableSlotBySlotFreqCompen].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool DoPreFrequencyEstimationFlag
		{
			get
			{
				return (bool)m_Variables[NameStrings.doPreFrequencyEstimationFlag].Value;
			}

			set
			{
                m_Variables[NameStrings.doPreFrequencyEstimationFlag].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool EnableDemodOnlyMode
		{
			get
			{
				return (bool)m_Variables[NameStrings.enableDemodOnlyMode].Value;
			}

			set
			{
                m_Variables[NameStrings.enableDemodOnlyMode].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool EnableHSDPAFeatures
		{
			get
			{
				return (bool)m_Variables[NameStrings.enableHsdpaFeatures].Value;
			}

			set
			{
                m_Variables[NameStrings.enableHsdpaFeatures].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool EnableMultiChannelTimingCompensation
		{
			get
			{
				return (bool)m_Variables[NameStrings.enableMultiChannelTimingCompensation].Value;
			}

			set
			{
                m_Variables[NameStrings.enableMultiChannelTimingCompensation].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool EstimateIQImpairments
		{
			get
			{
				return (bool)m_Variables[NameStrings.estimateIqImpairments].Value;
			}

			set
			{
                m_Variables[NameStrings.estimateIqImpairments].Value = value;
			}
		}

		/// <summary>
		/// Also given to QpskEvmCalcEngine as QpskEvmResultIqOffset. Default true.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public bool EvmIncludingIQOffset
		{
			get
			{
				return (bool)m_Variables[NameStrings.evmIncludingIqOffset].Value;
			}

			set
			{
                m_Variables[NameStrings.evmIncludingIqOffset].Value = value;
			}
		}

		/// <summary>
		/// Copied to the rho demodulator only. QpskEvmCalcEngine always sets its own IQ vector
		/// ratio to 0.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public float IqVectorRatio
		{
			get
			{
				return (float)m_Variables[NameStrings.iqVectorRatio].Value;
			}

			set
			{
                m_Variables[NameStrings.iqVectorRatio].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool LeastSignificantBitFirst
		{
			get
			{
				return (bool)m_Variables[NameStrings.leastSignificantBitFirst].Value;
			}

			set
			{
                m_Variables[NameStrings.leastSignificantBitFirst].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public double MAryModemPhaseOffset
		{
			get
			{
				return (double)m_Variables[NameStrings.mAryModemPhaseOffset].Value;
			}

			set
			{
                m_Variables[NameStrings.mAryModemPhaseOffset].Value = value;
			}
		}

		/// <summary>
		/// Defaults: maximum code level 9, minimum downlink and uplink code levels 2. SetupBebop
		/// casts the minimum levels to int.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int MaximumCodeLevel
		{
			get
			{
				return (int)m_Variables[NameStrings.maximumCodeLevel].Value;
			}

			set
			{
                m_Variables[NameStrings.maximumCodeLevel].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int MinimumCodeLevelDownlink
		{
			get
			{
				return (int)m_Variables[NameStrings.minimumCodeLevelDownlink].Value;
			}

			set
			{
                m_Variables[NameStrings.minimumCodeLevelDownlink].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int MinimumCodeLevelUplink
		{
			get
			{
				return (int)m_Variables[NameStrings.minimumCodeLevelUplink].Value;
			}

			set
			{
                m_Variables[NameStrings.minimumCodeLevelUplink].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int ModFormatIDMode
		{
			get
			{
				return (int)m_Variables[NameStrings.modFormatIdMode].Value;
			}

			set
			{
                m_Variables[NameStrings.modFormatIdMode].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public float[] ModFormatUserEntryV
		{
			get
			{
				return (float[])m_Variables[NameStrings.modFormatUserEntryV].Value;
			}

			set
			{
                m_Variables[NameStrings.modFormatUserEntryV].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool MultiCarrierFilter
		{
			get
			{
				return (bool)m_Variables[NameStrings.multiCarrierFilter].Value;
			}

			set
			{
                m_Variables[NameStrings.multiCarrierFilter].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int PnOffset
		{
			get
			{
				return (int)m_Variables[NameStrings.pnOffset].Value;
			}

			set
			{
                m_Variables[NameStrings.pnOffset].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int PowerBurst
		{
			get
			{
				return (int)m_Variables[NameStrings.powerBurst].Value;
			}

			set
			{
                m_Variables[NameStrings.powerBurst].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int HSDPCCHBurst
		{
			get
			{
				return (int)m_Variables[NameStrings.hsdpcchBurst].Value;
			}

			set
			{
                m_Variables[NameStrings.hsdpcchBurst].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int PreambleSignature
		{
			get
			{
				return (int)m_Variables[NameStrings.preambleSignature].Value;
			}

			set
			{
                m_Variables[NameStrings.preambleSignature].Value = value;
			}
		}

		/// <summary>
		/// Default 7.5 MHz and not forwarded by SetupBebop. RhoCalcEngine.Execute gives the
		/// demodulator 1 / sample interval of the real acquisition instead.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public double SamplingFrequency
		{
			get
			{
                return (double)(m_Variables[NameStrings.samplingFrequency].Value);
			}

			set
			{
                m_Variables[NameStrings.samplingFrequency].Value = value;
			}			
		}

		/// <summary>
		/// Default 3.84e6. QpskEvmCalcEngine uses it as symbol rate, and
		/// IsNotConsistentForPostProcess uses it to convert slots to seconds (2560 chips per slot).
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public float SignalChipRate
		{
			get
			{
				return (float)m_Variables[NameStrings.signalChipRate].Value;
			}

			set
			{
                m_Variables[NameStrings.signalChipRate].Value = value;
			}
		}

		/// <summary>
		/// Also passed to QpskEvmCalcEngine, which maps true to 1 and false to 0 for the spectral
		/// inversion type.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public bool SpectralInversion
		{
			get
			{
				return (bool)m_Variables[NameStrings.spectralInversion].Value;
			}

			set
			{
                m_Variables[NameStrings.spectralInversion].Value = value;
			}
		}

		/// <summary>
		/// Default is a one-element bool array shared with two result entries in
		/// ConstructVariables.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public bool[] StateCodeWordBitV
		{
			get
			{
				return (bool[])m_Variables[NameStrings.stateCodeWordBitV].Value;
			}

			set
			{
                m_Variables[NameStrings.stateCodeWordBitV].Value = value;
			}
		}

		/// <summary>
		/// Not copied by SetupBebop; default 2.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int StateCodeWordBitVCwl
		{
			get
			{
				return (int)m_Variables[NameStrings.stateCodeWordBitVCwl].Value;
			}

			set
			{
                m_Variables[NameStrings.stateCodeWordBitVCwl].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool SuppressSCHFlag
		{
			get
			{
				return (bool)m_Variables[NameStrings.suppressSchFlag].Value;
			}

			set
			{
                m_Variables[NameStrings.suppressSchFlag].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int SymbolBasedSyncCodeIndex
		{
			get
			{
				return (int)m_Variables[NameStrings.symbolBasedSyncCodeIndex].Value;
			}

			set
			{
                m_Variables[NameStrings.symbolBasedSyncCodeIndex].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int SymbolBasedSyncCodeLevel
		{
			get
			{
				return (int)m_Variables[NameStrings.symbolBasedSyncCodeLevel].Value;
			}

			set
			{
                m_Variables[NameStrings.symbolBasedSyncCodeLevel].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int SyncModeSelectionDownlink
		{
			get
			{
				return (int)m_Variables[NameStrings.syncModeSelectionDownlink].Value;
			}

			set
			{
                m_Variables[NameStrings.syncModeSelectionDownlink].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int SyncModeSelectionUplink
		{
			get
			{
				return (int)m_Variables[NameStrings.syncModeSelectionUplink].Value;
			}

			set
			{
                m_Variables[NameStrings.syncModeSelectionUplink].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public string SyncSlotFormat
		{
			get
			{
				return (string)m_Variables[NameStrings.syncSlotFormat].Value;
			}

			set
			{
                m_Variables[NameStrings.syncSlotFormat].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool SyncWithInvertedSCH
		{
			get
			{
				return (bool)m_Variables[NameStrings.syncWithInvertedSch].Value;
			}

			set
			{
                m_Variables[NameStrings.syncWithInvertedSch].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int TDPCHDetectionMode
		{
			get
			{
				return (int)m_Variables[NameStrings.tdpchDetectionMode].Value;
			}

			set
			{
                m_Variables[NameStrings.tdpchDetectionMode].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int TDPCHUserEntryValue
		{
			get
			{
				return (int)m_Variables[NameStrings.tdpchUserEntryValue].Value;
			}

			set
			{
                m_Variables[NameStrings.tdpchUserEntryValue].Value = value;
			}
		}

		/// <summary>
		/// Written by SetupTask whenever rho is enabled, from RhoCalcLength: floor(length / 666.67
		/// µs) − 4, less 15 when triggered. It must end in 1..15.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
		public int TotalNumSlots
		{
			get
			{
				return (int)m_Variables[NameStrings.totalNumSlots].Value;
			}

			set
			{
                m_Variables[NameStrings.totalNumSlots].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public int TxDiversityMode
		{
			get
			{
				return (int)m_Variables[NameStrings.txDiversityMode].Value;
			}

			set
			{
                m_Variables[NameStrings.txDiversityMode].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool UseClientCodeWords
		{
			get
			{
				return (bool)m_Variables[NameStrings.useClientCodeWords].Value;
			}

			set
			{
				m_Variables[NameStrings.useClientCodeWords].Value = value;
			}
		}

		[Category("WCDMA ModAcc Parameters")]
		public bool UseMultiChannelEstimator
		{
			get
			{
				return (bool)m_Variables[NameStrings.useMultiChannelEstimator].Value;
			}

			set
			{
				m_Variables[NameStrings.useMultiChannelEstimator].Value = value;
			}
		}

        [Category("WCDMA ModAcc Parameters")]
        public bool RunSCHProjection
        {
            get
            {
                return (bool)m_Variables[NameStrings.RunSCHProjection].Value;
            }

            set
            {
                m_Variables[NameStrings.RunSCHProjection].Value = value;
            }
        }

	    /// <summary>
	    /// The Composite, MeasType, base code level, composite-off level and DemodBitsPackMode
	    /// entries use literal keys and are not copied by SetupBebop. They live in m_Variables,
	    /// which CalcResultsRhoWcdmaMac.Execute receives as its output table.
	    /// </summary>
	    [Category("WCDMA ModAcc Parameters")]
	    public bool Composite
	    {
	        get
	        {
	            return (bool)m_Variables["Composite"].Value;
	        }

	        set
	        {
	            m_Variables["Composite"].Value = value;
	        }
	    }

	    [Category("WCDMA ModAcc Parameters")]
	    public RhoWcdmaMac.MeasResultsType MeasType
	    {
	        get
	        {
	            return (RhoWcdmaMac.MeasResultsType)m_Variables["MeasType"].Value;
	        }

	        set
	        {
	            m_Variables["MeasType"].Value = value;
	        }
	    }

	    /// <summary>
	    /// Defaults 9 for downlink and 8 for uplink, from the DEFAULT_BASE_CODE_LEVEL constants.
	    /// </summary>
	    [Category("WCDMA ModAcc Parameters")]
	    public int BaseCodeLevelDownlink
	    {
	        get
	        {
	            return (int)m_Variables["BaseCodeLevelDownlink"].Value;
	        }

	        set
	        {
	            m_Variables["BaseCodeLevelDownlink"].Value = value;
	        }
	    }

	    [Category("WCDMA ModAcc Parameters")]
	    public int BaseCodeLevelUplink
	    {
	        get
	        {
	            return (int)m_Variables["BaseCodeLevelUplink"].Value;
	        }

	        set
	        {
	            m_Variables["BaseCodeLevelUplink"].Value = value;
	        }
	    }

	    /// <summary>
	    /// Default 8, the same code level CalculateCpichPower uses.
	    /// </summary>
	    [Category("WCDMA ModAcc Parameters")]
	    public int CompositeOffCodeLevel
	    {
	        get
	        {
	            return (int)m_Variables["CompositeOffCodeLevel"].Value;
	        }

	        set
	        {
	            m_Variables["CompositeOffCodeLevel"].Value = value;
	        }
	    }

	    /// <summary>
	    /// Default PACK_OFF.
	    /// </summary>
	    [Category("WCDMA ModAcc Parameters")]
	    public RhoWcdmaMac.DemodBitsPackModeType DemodBitsPackMode
	    {
	        get
	        {
	            return (RhoWcdmaMac.DemodBitsPackModeType)m_Variables["DemodBitsPackMode"].Value;
	        }

	        set
	        {
	            m_Variables["DemodBitsPackMode"].Value = value;
	        }
	    }

		/// <summary>
		/// MICH entries: disabled by default, with code index 2. Like PichCodeIndex (default 16)
		/// they are stored under literal keys.
		/// </summary>
		[Category("WCDMA ModAcc Parameters")]
        public bool MichCodeEnable
        {
            get
            {
                return (bool)m_Variables["MichCodeEnable"].Value;
            }

            set
            {
                m_Variables["MichCodeEnable"].Value = value;
            }
        }

		[Category("WCDMA ModAcc Parameters")]
        public int MichCodeIndex
		{
			get
			{
                return (int)m_Variables["MichCodeIndex"].Value;
			}

			set
			{
                m_Variables["MichCodeIndex"].Value = value;
			}
		}

        /// <summary>
        /// Default DEFAULT_PICH_CODE_INDEX (16).
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public int PichCodeIndex
        {
            get
            {
                return (int)m_Variables["PichCodeIndex"].Value;
            }

            set
            {
                m_Variables["PichCodeIndex"].Value = value;
            }
        }

        /// <summary>
        /// Stored under a literal key whose default is the shared one-element float array.
        /// CopyResultsFromBebop does not refresh it.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public float[] ActiveChannelListAdjusted
        {
            get
            {
                return (float[])m_Variables["Active Channel List Adjusted"].Value;
            }
        }

		/// <summary>
		/// From here to UnnormalizedSSCHPowerInDBm, all read-only results except the four PeakCde
		/// entries are refreshed by RhoCalcEngine.CopyResultsFromBebop after each rho run. Because
		/// frequencies are processed from last to first, after a full pass they hold the first
		/// frequency's values.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public float[] ActiveChannelListV
		{
			get
			{
				return (float[])m_Variables[NameStrings.activeChannelListV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public bool BurstedChannelFlag
		{
			get
			{
                return (bool)m_Variables[NameStrings.burstedChannelFlag].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public bool[] ChannelAnalysisDemodulatedSymbolBV
		{
			get
			{
                return (bool[])m_Variables[NameStrings.channelAnalysisDemodulatedSymbolBV].Value;
			}
		}

        [Category("WCDMA ModAcc Results")]
        public int ChannelAnalysisDemodulatedSymbolBVCwl
        {
			get
			{
                return (int)m_Variables[NameStrings.channelAnalysisDemodulatedSymbolBVCwl].Value;
			}
		}

        /// <summary>
        /// Array results are views of ArraySegmentEx objects owned by the demodulator. Their
        /// contents can change on the next rho run.
        /// </summary>
        [Category( "WCDMA ModAcc Results" )]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[ NameStrings.channelAnalysisDespreadSymbolPowerV ].Value;
            }
        }

        [Category( "WCDMA ModAcc Results" )]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[ NameStrings.channelAnalysisDespreadSymbolV ].Value;
            }
        }

		[Category("WCDMA ModAcc Results")]
		public WcdmaDemodCommon.NextBopModFormatType ChannelAnalysisModFormat
		{
			get
			{
                return (WcdmaDemodCommon.NextBopModFormatType)m_Variables[NameStrings.channelAnalysisModFormat].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int DetectedPreambleSignature
		{
			get
			{
                return (int)m_Variables[NameStrings.detectedPreambleSignature].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int FirstPcgIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.firstPcgIndex].Value;
			}
		}

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> GlobalDecisionPointV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.globalDecisionPointV].Value;
            }
        }

        [Category("WCDMA ModAcc Results")]
		public int GlobalEVMPointsPerDecision
		{
			get
			{
                return (int)m_Variables[NameStrings.globalEvmPointsPerDecision].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> GlobalEVMV
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.globalEVMV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> GlobalErrorV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.globalErrorV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalGainImbalance
		{
			get
			{
                return (double)m_Variables[NameStrings.globalGainImbalance].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalIQOffset
		{
			get
			{
                return (double)m_Variables[NameStrings.globalIqOffset].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> GlobalMagnitudeErrorV
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.globalMagnitudeErrorV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalPeakEVM
		{
			get
			{
                return (double)m_Variables[NameStrings.globalPeakEVM].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int GlobalPeakEVMIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.globalPeakEvmIndex].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int GlobalPeakMagErrorIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.globalPeakMagErrorIndex].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalPeakMagnitudeError
		{
			get
			{
                return (double)m_Variables[NameStrings.globalPeakMagnitudeError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalPeakPhaseError
		{
			get
			{
                return (double)m_Variables[NameStrings.globalPeakPhaseError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int GlobalPeakPhaseErrorIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.globalPeakPhaseErrorIndex].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> GlobalPhaseErrorV
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.globalPhaseErrorV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalPhaseOffsetInDegs
		{
			get
			{
                return (double)m_Variables[NameStrings.globalPhaseOffsetInDegs].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalQuadratureError
		{
			get
			{
                return (double)m_Variables[NameStrings.globalQuadratureError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> GlobalReferenceV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.globalReferenceV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalRho
		{
			get
			{
                return (double)m_Variables[NameStrings.globalRho].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalRmsEVM
		{
			get
			{
                return (double)m_Variables[NameStrings.globalRmsEVM].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalRmsFrequencyError
		{
			get
			{
                return (double)m_Variables[NameStrings.globalRmsFrequencyError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalRmsMagnitudeError
		{
			get
			{
                return (double)m_Variables[NameStrings.globalRmsMagnitudeError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double GlobalRmsPhaseError
		{
			get
			{
                return (double)m_Variables[NameStrings.globalRmsPhaseError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float[] ModFormatListV
		{
			get
			{
                return (float[])m_Variables[NameStrings.modFormatListV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> NormalizedCDEV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.normalizedCDEV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> NormalizedCDPV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.normalizedCDPV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float NormalizedPSCHPowerInDB
		{
			get
			{
                return (float)m_Variables[NameStrings.normalizedPschPowerInDb].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float NormalizedSSCHPowerInDB
		{
			get
			{
                return (float)m_Variables[NameStrings.normalizedSschPowerInDb].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int NumActiveChannels
		{
			get
			{
                return (int)m_Variables[NameStrings.numActiveChannels].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int PeakActiveCdeCodeIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.peakActiveCdeCodeIndex].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int PeakActiveCdeCodeLevel
		{
			get
			{
                return (int)m_Variables[NameStrings.peakActiveCdeCodeLevel].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int PeakActiveCdeIQPart
		{
			get
			{
                return (int)m_Variables[NameStrings.peakActiveCdeIqPart].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float PeakActiveCdeValue
		{
			get
			{
                return (float)m_Variables[NameStrings.peakActiveCdeValue].Value;
			}
		}

		/// <summary>
		/// The four PeakCde entries are reset by ResetBebopTracesAndScalarResults but are not among
		/// the keys CopyResultsFromBebop copies.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public int PeakCdeCodeIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.peakCdeCodeIndex].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int PeakCdeCodeLevel
		{
			get
			{
                return (int)m_Variables[NameStrings.peakCdeCodeLevel].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int PeakCdeIQPart
		{
			get
			{
                return (int)m_Variables[NameStrings.peakCdeIqPart].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float PeakCdeValue
		{
			get
			{
                return (float)m_Variables[NameStrings.peakCdeValue].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public bool PschIsInverted
		{
			get
			{
                return (bool)m_Variables[NameStrings.pschIsInverted].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public bool SschIsInverted
		{
			get
			{
                return (bool)m_Variables[NameStrings.sschIsInverted].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> SymbolDecisionPointV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolDecisionPointV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> SymbolEVMV
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolEVMV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> SymbolErrorV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolErrorV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> SymbolMagnitudeErrorV
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolMagnitudeErrorV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double SymbolPeakEVM
		{
			get
			{
                return (double)m_Variables[NameStrings.symbolPeakEvm].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int SymbolPeakEVMIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.symbolPeakEvmIndex].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int SymbolPeakMagErrorIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.symbolPeakMagErrorIndex].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double SymbolPeakMagnitudeError
		{
			get
			{
                return (double)m_Variables[NameStrings.symbolPeakMagnitudeError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double SymbolPeakPhaseError
		{
			get
			{
                return (double)m_Variables[NameStrings.symbolPeakPhaseError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int SymbolPeakPhaseErrorIndex
		{
			get
			{
                return (int)m_Variables[NameStrings.symbolPeakPhaseErrorIndex].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> SymbolPhaseErrorV
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolPhaseErrorV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public bool[] SymbolPowerOnOffBV
		{
			get
			{
                return (bool[])m_Variables[NameStrings.symbolPowerOnOffBV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int SymbolPowerOnOffBVCwl
		{
			get
			{
                return (int)m_Variables[NameStrings.symbolPowerOnOffBVCwl].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> SymbolReferenceV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolReferenceV].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double SymbolRho
		{
			get
			{
                return (double)m_Variables[NameStrings.symbolRho].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double SymbolRmsEVM
		{
			get
			{
                return (double)m_Variables[NameStrings.symbolRmsEvm].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double SymbolRmsMagnitudeError
		{
			get
			{
                return (double)m_Variables[NameStrings.symbolRmsMagnitudeError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double SymbolRmsPhaseError
		{
			get
			{
                return (double)m_Variables[NameStrings.symbolRmsPhaseError].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double SyncFrequencyErrorInHz
		{
			get
			{
                return (double)m_Variables[NameStrings.syncFrequencyErrorInHz].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public int SyncSlotFormatUsed
		{
			get
			{
                return (int)m_Variables[NameStrings.syncSlotFormatUsed].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double TDPCHConfidenceLevelInPercent
		{
			get
			{
                return (double)m_Variables[NameStrings.tdpchConfidenceLevelInPercent].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public int TDPCHNumPilotBits
		{
			get
			{
                return (int)m_Variables[NameStrings.tdpchNumPilotBits].Value;

			}
		}

		[Category("WCDMA ModAcc Results")]
        public string TDPCHStatus
		{
			get
			{
                return (string)m_Variables[NameStrings.tdpchStatus].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public int TDPCHValue
		{
			get
			{
                return (int)m_Variables[NameStrings.tdpchValue].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double TimeOffset
		{
			get
			{
                return (double)m_Variables[NameStrings.timeOffset].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float TotalPowerFullLengthInDBm
		{
			get
			{
				return (float)m_Variables[NameStrings.totalPowerFullLengthInDBm].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float TotalPowerInThisSlotInDBm
		{
			get
			{
                return (float)m_Variables[NameStrings.totalPowerInThisSlotInDBm].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> UnnormalizedCDEV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.unnormalizedCdev].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> UnnormalizedCDPV
		{
			get
			{
                return (ArraySegmentEx<float>)m_Variables[NameStrings.unnormalizedCdpv].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float UnnormalizedPSCHPowerInDBm
		{
			get
			{
                return (float)m_Variables[NameStrings.unnormalizedPschPowerInDbm].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public float UnnormalizedSSCHPowerInDBm
		{
			get
			{
                return (float)m_Variables[NameStrings.unnormalizedSschPowerInDbm].Value;
			}
		}

		/// <summary>
		/// Per-slot trace table copied from the demodulator after Execute and UpdateSlotOffset.
		/// RhoCalcEngine indexes it by slot to fill each CwcdResults trace array.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public Variables TracesSlot
		{
			get
			{
				return (Variables)m_Variables[NameStrings.TracesSlot].Value;
			}
		}

		/// <summary>
		/// Points at m_iqRawDataVr after an acquisition. That buffer is refilled only when a slice
		/// is cut, so on the single-frequency full-length path it is not refreshed.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public ArraySegmentEx<float> IqRawDataVr
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.iqRawDataVr].Value;
			}
		}

        /// <summary>
        /// Returns the whole-capture buffer directly, not a copy and not an m_Variables entry.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> IqRawDataAllVr
        {
            get
            {
                return m_iqRawDataAllVr;
            }
        }

		/// <summary>
		/// Set in ExecutePostAcqProcess to the total point count over all frequencies. It is three
		/// times larger in list mode.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public double ActualAcquisitionPointsSr
		{
			get
			{
                return (int)m_Variables[NameStrings.actualAcquisitionPoints_SR].Value;
			}
		}

		/// <summary>
		/// 1 / sample interval from the last acquisition; -999 until then.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public double SampleRateSr
		{
			get
			{
                return (double)m_Variables[NameStrings.sampleRateSR].Value;
			}
		}

		/// <summary>
		/// Actual IF bandwidth reported by the IQ acquisition handler, published in
		/// ExecutePostAcqProcess.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public double IFBWSr
		{
			get
			{
                return (double)m_Variables[NameStrings.iFBW_VR].Value;
			}
		}
		
		/// <summary>
		/// Copied from the IQ acquisition handler's trigger interpolator time; settable so the
		/// value can be overridden.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public double TriggerInterpolatorTimeSr
		{
			get
			{
                return (double)m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value;
			}

            set
            {
                m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value = value;
            }
		}

		/// <summary>
		/// The Vr and Sr result entries from here to ChannelTypeSr are not assigned by the methods
		/// of this class other than resets. They live in m_Variables, the table passed to
		/// CalcResultsRhoWcdmaMac.Execute, and ResetTracesAndScalarResults puts them back to -999
		/// or placeholders.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public double[] CodeDomainPowerVr
		{
            get
            {
                return (double[])m_Variables[NameStrings.codeDomainPowerVr].Value;
            }
        }

		[Category("WCDMA ModAcc Results")]
		public double[] CodeDomainErrorVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.codeDomainErrorVr].Value;
            }
        }

		[Category("WCDMA ModAcc Results")]
        public double[] SymbolRateVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.symbolRateVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double[] SymbolWidthVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.symbolWidthVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double[] ActiveStateVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.activeStateVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolEvmVr
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolEvmVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolMagErrorVr
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolMagErrorVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolPhaseErrorVr
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.symbolPhaseErrorVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> CorrectedIqVr
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.correctedIqVr].Value;
			}
		}
		
		[Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> CorrectedIqDispVr
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.correctedIqDispVr].Value;
			}
		}
		
		[Category("WCDMA ModAcc Results")]
        public double[] SymbolPowerVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.symbolPowerVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double[] SymbolPowerDispVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.symbolPowerDispVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double[] ChipPowerVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.chipPowerVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double[] DemodBitsAllVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.demodBitsAllVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double[] DemodBitsVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.demodBitsVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double[] ModSchemeSlotVr
		{
			get
			{
                return (double[])m_Variables[NameStrings.modSchemeSlotVr].Value;
			}
		}
		
		[Category("WCDMA ModAcc Results")]
        public double SymbolEvmRmsSr
		{
			get
			{
				return (double)m_Variables[NameStrings.symbolEvmRmsSr].Value;
			}
		}
		
		[Category("WCDMA ModAcc Results")]
        public double SymbolEvmPeakSr
		{
			get
			{
				return (double)m_Variables[NameStrings.symbolEvmPeakSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double SymbolMagErrorSr
		{
			get
			{
				return (double)m_Variables[NameStrings.symbolMagErrorSr].Value;
			}
		}
		
		[Category("WCDMA ModAcc Results")]
        public double SymbolPhaseErrorSr
		{
			get
			{
				return (double)m_Variables[NameStrings.symbolPhaseErrorSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double TotalPowerByChipSr
		{
			get
			{
				return (double)m_Variables[NameStrings.totalPowerByChipSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double AvgChanPowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.avgChanPowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double TDpchSr
		{
			get
			{
				return (double)m_Variables[NameStrings.tdpchSr].Value;
			}
		}
		
		[Category("WCDMA ModAcc Results")]
        public double TotalPowerByCdpSr
		{
			get
			{
				return (double)m_Variables[NameStrings.totalPowerByCdpSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double TotalActivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.totalActivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double PilotPowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.pilotPowerSr].Value;
			}
		}
		
		[Category("WCDMA ModAcc Results")]
        public double MaxActivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.maxActivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double AvgActivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.avgActivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double MaxInactivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.maxInactivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double AvgInactivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.avgInactivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double NumOfActiveChannelsSr
		{
			get
			{
				return (double)m_Variables[NameStrings.numOfActiveChannelsSr].Value;
			}
		}
		
		[Category("WCDMA ModAcc Results")]
        public int NumOfActiveSlotsSr
		{
			get
			{
                return (int)m_Variables[NameStrings.NumOfActiveSlotsSr].Value;
			}
		}

		/// <summary>
		/// Fixed-length array of NUM_OF_MAX_SLOTS_RHO flags. RhoCalcEngine reads it to decide which
		/// slots' traces and CPICH power to store, and StoreRhoResults clones it per frequency.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
        public bool[] IsActiveSlotVr
		{
			get
			{
                return (bool[])m_Variables[NameStrings.IsActiveSlotVr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double PSchPowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.pSchPowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double SSchPowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.sSchPowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpcchPowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpcchPowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpcchBetaMeasuredSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpcchBetaMeasuredSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpcchBetaNominalSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpcchBetaNominalSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpdchBetaNominalSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpdchBetaNominalSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpdchBeta1MeasuredSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpdchBeta1MeasuredSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpdchBeta2MeasuredSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpdchBeta2MeasuredSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpdchBeta3MeasuredSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpdchBeta3MeasuredSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpdchBeta4MeasuredSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpdchBeta4MeasuredSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpdchBeta5MeasuredSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpdchBeta5MeasuredSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double DpdchBeta6MeasuredSr
		{
			get
			{
				return (double)m_Variables[NameStrings.dpdchBeta6MeasuredSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double IChanAvgActivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.iChanAvgActivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double QChanAvgActivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.qChanAvgActivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double IChanMaxActivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.iChanMaxActivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double QChanMaxActivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.qChanMaxActivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double IChanMaxInactivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.iChanMaxInactivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double QChanMaxInactivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.qChanMaxInactivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double IChanAvgInactivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.iChanAvgInactivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double QChanAvgInactivePowerSr
		{
			get
			{
				return (double)m_Variables[NameStrings.qChanAvgInactivePowerSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double HsDpcchBetaNominalSr
		{
			get
			{
				return (double)m_Variables[NameStrings.hsDpcchBetaNominalSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public double HsDpcchBetaMeasuredSr
		{
			get
			{
				return (double)m_Variables[NameStrings.hsDpcchBetaMeasuredSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public RhoWcdmaMac.DemodModSchemeType ModSchemeSr
		{
			get
			{
                return (RhoWcdmaMac.DemodModSchemeType)m_Variables[NameStrings.modSchemeSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public int FirstSlotNumSr
		{
			get
			{
                return (int)m_Variables[NameStrings.firstSlotNumSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public int FirstSlotNumChSr
		{
			get
			{
                return (int)m_Variables[NameStrings.firstSlotNumChSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public double ChannelCdeSr
		{
			get
			{
                return (double)m_Variables[NameStrings.channelCdeSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public int PreambleSignatureSr
		{
			get
			{
                return (int)m_Variables[NameStrings.preambleSignatureSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
        public int DpcchSlotFormatSr
		{
			get
			{
                return (int)m_Variables[NameStrings.dpcchSlotFormatSr].Value;
			}
		}

		[Category("WCDMA ModAcc Results")]
		public WcdmaCodeSearch.WcdmaChannelType ChannelTypeSr
		{
			get
			{
                return (WcdmaCodeSearch.WcdmaChannelType)m_Variables[NameStrings.channelTypeSr].Value;
			}
		}

		[Category("CdpWcdma Results")]
		public int NumPilotBitsSr
		{
			get
			{
                return (int)m_Variables[NameStrings.numPilotBitsSr].Value;
			}
        }

		/// <summary>
		/// Written by RhoCalcEngine.Execute after an STTD measurement and copied into each
		/// CwcdResults entry.
		/// </summary>
		[Category("WCDMA ModAcc Results")]
		public bool SttdDiffResultValid
		{
			get
			{
                return (bool)m_Variables[NameStrings.SttdDiffResultValid].Value;
			}
            set
            {
                m_Variables[NameStrings.SttdDiffResultValid].Value = value;
            }
        }

		/// <summary>
		/// Per-slot error codes from the demodulator's composite analysis, written after each rho
		/// run.
		/// </summary>
		[Category("WCDMA Demod Handler Errors And Warnings")]
		public int[] ErrorCompositeAnalysisInSlot
		{
			get
			{
                return (int[])m_Variables[NameStrings.errorCompositeAnalysisInSlot].Value;
			}
		}

		/// <summary>
		/// Execute sets this false at the start of a recalculation and true only when it finishes.
		/// A refused recalculation leaves it false.
		/// </summary>
		[Category("WCDMA Demod Handler Errors And Warnings")]
		public bool IsPassOnPostProcess
		{
			get
			{
                return (bool)m_Variables[NameStrings.isPassOnPostProcess].Value;
			}
		}

        /// <summary>
        /// Default Inputs, registered in ConstructVariables.
        /// </summary>
        [Category( "WCDMA ModAcc Input/Output" )]
        public CaptureBufferEnums.DataSourceType DataSource
        {
            get
            {
                return (CaptureBufferEnums.DataSourceType)m_Variables[ NameStrings.dataSourceType ].Value;
            }

            set
            {
                m_Variables[ NameStrings.dataSourceType ].Value = value;
            }
        }

	    /// <summary>
	    /// Each read refreshes the stored entry with the IQ acquisition handler's current variable
	    /// table, then returns it.
	    /// </summary>
	    [Category( "WCDMA ModAcc Input/Output" )]
        public Hashtable IQAcquisitionTable
        {
            get
            {
                m_Variables[NameStrings.iqAcqTable].Value = ((Variables)m_IQAcqHandler.Variables).Table;
                return (Hashtable)m_Variables[NameStrings.iqAcqTable].Value;
            }
        }

        [Category( "WCDMA ModAcc Input/Output" )]
        public SingleArray CaptureBuffer
        {
            get;
            set;
        }

	    /// <summary>
	    /// Given to RhoCalcEngine and QpskEvmCalcEngine constructors in Initialize, but only when
	    /// those engines are first created. Later changes do not reach existing engines.
	    /// </summary>
	    [Category( "CdpWcdma BebopServer" )]
	    public IBebopServer BebopServer
	    {
	        get
	        {
                return (IBebopServer)m_Variables[NameStrings.BebopServer].Value;
	        }

	        set
	        {
                m_Variables[NameStrings.BebopServer].Value = value;
	        }
	    }

        /// <summary>
        /// Chooses how ACP data is obtained: single wide IQ capture, three-part list capture per
        /// frequency, or a separate swept trace.
        /// </summary>
        [Category("ACP Parameters")]
        public AcqMethod AcquisitionMethod
        {
            get
            {
                return m_measMethod;
            }

            set
            {
                m_measMethod = value;
            }
        }

        /// <summary>
        /// Copied to AcpCalcEngine in SetupAcpCalcEngine. Default 4096.
        /// </summary>
        [Category("ACP Parameters")]
        public int FftLength
        {
            get
            {
                return m_fftLength;
            }

            set
            {
                m_fftLength = value;
            }
        }

	    /// <summary>
	    /// In multiple acquisition the swept trace uses this RBW, and the ACP engine then uses the
	    /// sweep handler's reported RBW as its bin bandwidth.
	    /// </summary>
	    [Category("ACP Parameters")]
	    public double ResolutionBw
	    {
	        get
	        {
	            return (double)m_Variables[NameStrings.resolutionBw].Value;
	        }

	        set
	        {
                m_Variables[NameStrings.resolutionBw].Value = value;
	        }
	    }

	    [Category("ACP Parameters")]
	    public PhysicsEnums.RBWType ResolutionBwType
	    {
	        get
	        {
	            return (PhysicsEnums.RBWType)m_Variables[NameStrings.resolutionBwType].Value;
	        }

	        set
	        {
                m_Variables[NameStrings.resolutionBwType].Value = value;
	        }
	    }

	    [Category("ACP Parameters")]
	    public double VideoBw
	    {
	        get
	        {
                return (double)m_Variables[NameStrings.videoBw].Value;
	        }

	        set
	        {
                m_Variables[NameStrings.videoBw].Value = value;
	        }
	    }

	    /// <summary>
	    /// SetupTask overwrites it in single (25 MHz or 6 MHz) and list (15 MHz) modes, so a user
	    /// value survives only in multiple mode. The default 24.6848 MHz equals 2 × 10 MHz + 3.84
	    /// MHz × 1.22.
	    /// </summary>
	    [Category("ACP Parameters")]
        public double Span
        {
            get
            {
                return (double)m_Variables[NameStrings.tSpan].Value;
            }

            set
            {
                m_Variables[NameStrings.tSpan].Value = value;
            }
        }

        /// <summary>
        /// Sweep settings copied into the swept acquisition in SetupSweepAcqHandler. Defaults are
        /// 1001 points and 7.5 ms.
        /// </summary>
        [Category("ACP Parameters")]
        public int SweepPoints
        {
            get
            {
                return (int)m_Variables[NameStrings.SweepPoints].Value;
            }

            set
            {
                m_Variables[NameStrings.SweepPoints].Value = value;
            }
        }

        [Category("ACP Parameters")]
        public double SweepTime
        {
            get
            {
                return (double)m_Variables[NameStrings.sweepTime].Value;
            }

            set
            {
                m_Variables[NameStrings.sweepTime].Value = value;
            }
        }

        [Category("ACP Parameters")]
        public PhysicsEnums.DetectorMode DetectorMode
        {
            get
            {
                return (PhysicsEnums.DetectorMode)m_Variables[NameStrings.detectorMode].Value;
            }

            set
            {
                m_Variables[NameStrings.detectorMode].Value = value;
            }
        }

        /// <summary>
        /// Read-only view of the two-entry offset array. SetupAcpCalcEngine copies it over the ACP
        /// engine's offsets, and a zero entry makes its two table positions -999.
        /// </summary>
        [Category("ACP Parameters")]
        public double[] AcpOffsetList
        {
			get
			{
                return (double[])m_Variables[NameStrings.AcpOffsetList].Value;
			}
		}

        /// <summary>
        /// The averaged log spectrum kept by AcpCalcEngine, or the copied sweep trace in multiple
        /// mode.
        /// </summary>
        [Category("ACP Results")]
        public ArraySegmentEx<float> SpectrumTrace
        {
            get
            {
                return m_acpCalcEngine.SpectrumTrace;
            }
        }

	    [Category("ACP Results")]
	    public float TotalCarrierPower
	    {
	        get
	        {
                return (float)m_Variables[NameStrings.TotalCarrierPower].Value;
	        }
	    }

        /// <summary>
        /// Duration of each hop's capture, default about 3.3833 ms. It multiplies into the total
        /// acquisition time and bounds every calc window.
        /// </summary>
        [Category("Freq Hopping Parameters")]
        public double StepCaptureInterval
        {
            get
            {
                return (double)m_Variables[NameStrings.StepCaptureInterval].Value;
            }

            set
            {
                m_Variables[NameStrings.StepCaptureInterval].Value = value;
            }
        }

        /// <summary>
        /// Rho window inside each step. SetupTask may clamp the length to
        /// MAX_ACQUISITION_POINTS_PER_FREQUENCY sample intervals, and offset plus length must fit
        /// the step.
        /// </summary>
        [Category("Freq Hopping Parameter")]
        public double RhoCalcLength
        {
            get
            {
                return (double)m_Variables[NameStrings.RhoCalcLength].Value;
            }

            set
            {
                m_Variables[NameStrings.RhoCalcLength].Value = value;
            }
        }

        [Category("Freq Hopping Parameter")]
        public double RhoCalcOffset
        {
            get
            {
                return (double)m_Variables[NameStrings.RhoCalcOffset].Value;
            }

            set
            {
                m_Variables[NameStrings.RhoCalcOffset].Value = value;
            }
        }

        /// <summary>
        /// EVM(Q) window inside each step, default length about 1.333 ms. Offset plus length must
        /// not exceed StepCaptureInterval.
        /// </summary>
        [Category("Freq Hopping Parameter")]
        public double EvmqCalcLength
        {
            get
            {
                return (double)m_Variables[NameStrings.EvmqCalcLength].Value;
            }

            set
            {
                m_Variables[NameStrings.EvmqCalcLength].Value = value;
            }
        }

        [Category("Freq Hopping Parameter")]
        public double EvmqCalcOffset
        {
            get
            {
                return (double)m_Variables[NameStrings.EvmqCalcOffset].Value;
            }

            set
            {
                m_Variables[NameStrings.EvmqCalcOffset].Value = value;
            }
        }

        /// <summary>
        /// ACP window inside each step, default 91.023 µs. AcpCalcEngine converts both offset and
        /// length to whole sample counts.
        /// </summary>
        [Category("Freq Hopping Parameter")]
        public double AcpCalcLength
        {
            get
            {
                return (double)m_Variables[NameStrings.AcpCalcLength].Value;
            }

            set
            {
                m_Variables[NameStrings.AcpCalcLength].Value = value;
            }
        }

        [Category("Freq Hopping Parameter")]
        public double AcpCalcOffset
        {
            get
            {
                return (double)m_Variables[NameStrings.AcpCalcOffset].Value;
            }

            set
            {
                m_Variables[NameStrings.AcpCalcOffset].Value = value;
            }
        }

        /// <summary>
        /// Both lists must have exactly twelve entries, or SetupTask counts no hops and marks the
        /// settings invalid. Only frequencies whose state entry is true are measured, in list
        /// order.
        /// </summary>
        [Category("Freq Hopping Parameters")]
        public double[] HoppingFreqList
        {
            get
            {
                return (double[])m_Variables[NameStrings.HoppingFreqList].Value;
            }

            set
            {
                m_Variables[NameStrings.HoppingFreqList].Value = value;
            }
        }

        /// <summary>
        /// Enable flags paired by index with HoppingFreqList.
        /// </summary>
        [Category("Freq Hopping Parameters")]
        public bool[] HoppingStateList
        {
            get
            {
                return (bool[])m_Variables[NameStrings.HoppingStateList].Value;
            }

            set
            {
                m_Variables[NameStrings.HoppingStateList].Value = value;
            }
        }

        /// <summary>
        /// Gate recovery time and source are copied into every list-acquisition entry SetupTask
        /// builds.
        /// </summary>
        [Category("Freq Hopping Parameters")]
        public double GateRecovery
        {
            get
            {
                return (double)m_Variables[NameStrings.GateRecovery].Value;
            }

            set
            {
                m_Variables[NameStrings.GateRecovery].Value = value;
            }
        }

        [Category("Freq Hopping Parameters")]
        public ListInfo.ListInfoGateSource GateSource
        {
            get
            {
                return (ListInfo.ListInfoGateSource)m_Variables[NameStrings.GateSource].Value;
            }

            set
            {
                m_Variables[NameStrings.GateSource].Value = value;
            }
        }

        [Category("Freq Hopping Parameters")]
        public PhysicsEnums.GateControl GateType
        {
            get
            {
                return (PhysicsEnums.GateControl)m_Variables[NameStrings.GateType].Value;
            }

            set
            {
                m_Variables[NameStrings.GateType].Value = value;
            }
        }

        [Category("Freq Hopping Parameters")]
        public PhysicsEnums.GatePolarity GateSlope
        {
            get
            {
                return (PhysicsEnums.GatePolarity)m_Variables[NameStrings.GateSlope].Value;
            }

            set
            {
                m_Variables[NameStrings.GateSlope].Value = value;
            }
        }

        /// <summary>
        /// Index into the enabled-hop list, used by Execute in RecalcForNewFrequency mode.
        /// </summary>
        [Category("Freq Hopping Parameters")]
        public int FrequencyIndex
        {
            get
            {
                return m_frquencyIndex;
            }

            set
            {
                m_frquencyIndex = value;
            }
        }

        // ACP
        public bool AcpMeasEnabled
        {
            // Default true. It changes video decimation, ACP setup, the per-frequency ACP run and
            // when the completion event fires.
            get
            {
                return (bool)m_Variables[NameStrings.AcpMeasEnabled].Value;
            }

            set
            {
                m_Variables[NameStrings.AcpMeasEnabled].Value = value;
            }
        }

        // Rho or EVM(Q)
        public bool RhoMeasEnabled
        {
            // Default false. Ignored whenever EvmqMeasEnabled is true, because every branch tests
            // EVM(Q) first.
            get
            {
                return (bool)m_Variables[NameStrings.RhoMeasEnabled].Value;
            }
            
            set
            {
                m_Variables[NameStrings.RhoMeasEnabled].Value = value;
            }
        }

        // EVM(Q)
        public bool EvmqMeasEnabled
        {
            // Default false. When set, it takes precedence over the rho measurement.
            get
            {
                return (bool)m_Variables[NameStrings.EvmqMeasEnabled].Value;
            }

            set
            {
                m_Variables[NameStrings.EvmqMeasEnabled].Value = value;
            }
        }

        // Others
        public CwcdResults [] ResultsTable
        {
            get
            {
                return m_resultsTable;
            }
        }

        /// <summary>
        /// True after SetupTask rejects the configuration; Execute then does nothing.
        /// </summary>
        public bool IsSettingInvalid
        {
            get
            {
                return m_isSettingInvalid;
            }
        }

        /// <summary>
        /// Data source settings forwarded only to the swept acquisition in SetupSweepAcqHandler.
        /// </summary>
        public string DataSourceLocationSweep
        {
            get
            {
                return (string)m_Variables[NameStrings.DataSourceLocationSweep].Value;
            }

            set
            {
                m_Variables[NameStrings.DataSourceLocationSweep].Value = value;
            }
        }

        public PhysicsEnums.LocationType DataSourceLocationTypeSweep
        {
            get
            {
                return (PhysicsEnums.LocationType)m_Variables[NameStrings.DataSourceLocationTypeSweep].Value;
            }

            set
            {
                m_Variables[NameStrings.DataSourceLocationTypeSweep].Value = value;
            }
        }

        public PhysicsEnums.SimulationType DataSourceSimulationTypeSweep
        {
            get
            {
                return (PhysicsEnums.SimulationType)m_Variables[NameStrings.DataSourceSimulationTypeSweep].Value;
            }

            set
            {
                m_Variables[NameStrings.DataSourceSimulationTypeSweep].Value = value;
            }
        }

        /// <summary>
        /// Decision points from the last QPSK EVM run; after a full pass, that is the first
        /// frequency's.
        /// </summary>
        public ArraySegmentEx<float> QpskEvmDecisionPoints
        {
            get
            {
                return m_qpskEvmCalcEngine.DecisionPoints;
            }
        }
        
		/// <summary>
		/// Tracing aside, sets the process-wide DspVector cache flag and maps the "SweepAcqDone"
		/// thread event to CalcAcpForSweptTrace. Sweep completion is therefore handled on the
		/// engine thread.
		/// </summary>
		public CombinedWcdma()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CombinedWcdmaMac", "CombinedWcdmaMac");

            DspVector.IsCache = true;

			m_radioLink = CombinedWcdma.DOWNLINK_STRING;

			m_Thread.AddMethod("SweepAcqDone", new EngineThread.EventDelegate(CalcAcpForSweptTrace));
		}

		/// <summary>
		/// Registers every m_Variables entry with its default. The typed properties cast entries
		/// that must already exist, so this has to run before any property is read.
		/// </summary>
		protected override void ConstructVariables()
		{
            base.ConstructVariables();

            // One-element placeholders. The same instances are shared by many entries below, so
            // entries must be replaced rather than edited in place.
            var initArraySegD = new double[1];
            var initArrayF = new float[1];
            var cwlArray = new int[1];
            var activeFlagArraySaveBuffer = new bool[1];
            // Builds a one-element ArraySegmentEx backed by its own ArrayManager to serve as the
            // placeholder for segment-typed results.
            var arrayManager = new ArrayManager<float>(initArrayF);
            var initArraySegF = new ArraySegmentEx<float>();
            arrayManager.AllocSegment(initArraySegF, initArrayF.Length);

            // Parameter defaults. Many are copied into the rho demodulator by SetupBebop at each
            // setup.
            m_Variables.Add(NameStrings.initializeMode, WcdmaDemodCommon.InitializeModeType.CONSTRUCTION);      
            m_Variables.Add(NameStrings.demodFlowMode, RhoWcdmaMac.DemodFlowModeType.SLOT_BY_SLOT);      
            m_Variables.Add(NameStrings.updateParameterName, "NONE");
            m_Variables.Add(NameStrings.iqRawDataVr, null);
            m_Variables.Add(NameStrings.actualAcquisitionPoints_SR, 0);
            m_Variables.Add(NameStrings.sampleRateSR, -999.0);
            m_Variables.Add(NameStrings.iFBW_VR, 0.0);
            m_Variables.Add(NameStrings.TriggerInterpolatorTimeSr, 0.0);
            m_Variables.Add(NameStrings.testModelId, WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL);
            m_Variables.Add(NameStrings.modFormatUserEntryValue, WcdmaDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add(NameStrings.ddwnlinkPrimaryScramblingCodeNumber, 0);
            m_Variables.Add(NameStrings.uplinkLongScramblingCodeNumber, 0);
            m_Variables.Add(NameStrings.hsdpaConstellationVersion, 0);
            m_Variables.Add(NameStrings.iorQBurst, 0);
            // These float-array inputs start as the shared one-element array.
            m_Variables.Add(NameStrings.activeFlagUserEntryV, initArrayF);
            m_Variables.Add(NameStrings.activeIdMode, WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO);
            m_Variables.Add(NameStrings.activeIdPowerThresholdInDB, 0f);
            m_Variables.Add(NameStrings.alpha, 0.22f);
            m_Variables.Add(NameStrings.skipRxFilter, false);
            m_Variables.Add(NameStrings.analysisMode, WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);
            m_Variables.Add(NameStrings.calculateEvmWithoutHeadAndTail, false);
            m_Variables.Add(NameStrings.channelAnalysisPhaseOffset, 0f);
            m_Variables.Add(NameStrings.codeLevelForPkCDE, DEFAULT_COMPOSITE_OFF_CODE_LEVEL);
            m_Variables.Add(NameStrings.codeWordLength, 2);
            m_Variables.Add(NameStrings.compensateIqImpairments, false);
            m_Variables.Add(NameStrings.SlotCpichPower, initArraySegD);
            m_Variables.Add(NameStrings.demodAnalysisCodeIndex, 0);
            m_Variables.Add(NameStrings.demodAnalysisCodeLevel, DEFAULT_COMPOSITE_OFF_CODE_LEVEL);
            m_Variables.Add(NameStrings.demodAnalysisIqPart, "IQ_PART");
            m_Variables.Add(NameStrings.demodAnalysisPcgInterval, 1);
            m_Variables.Add(NameStrings.demodAnalysisPcgOffset, 0);
            m_Variables.Add(NameStrings.derivedSpecFlag, false);
            m_Variables.Add(NameStrings.desiredSlotIndex, 0);
            m_Variables.Add(NameStrings.disableFrequencyCompensation, false);
            m_Variables.Add(NameStrings.disablePhaseCompensation, false);
            m_Variables.Add(NameStrings.disableSlotBySlotFreqCompen, false);
            m_Variables.Add(NameStrings.doPreFrequencyEstimationFlag, false);
            m_Variables.Add(NameStrings.enableDemodOnlyMode, false);
            m_Variables.Add(NameStrings.enableHsdpaFeatures, true);
            m_Variables.Add(NameStrings.enableMultiChannelTimingCompensation, false);
            m_Variables.Add(NameStrings.estimateIqImpairments, false);
            m_Variables.Add(NameStrings.evmIncludingIqOffset, true);
            m_Variables.Add(NameStrings.iqVectorRatio, 1f);
            m_Variables.Add(NameStrings.leastSignificantBitFirst, false);
            m_Variables.Add(NameStrings.mAryModemPhaseOffset, 0.0);
            m_Variables.Add(NameStrings.maximumCodeLevel, DEFAULT_MAX_CODE_LEVEL);
            m_Variables.Add(NameStrings.minimumCodeLevelDownlink, DEFAULT_MIN_CODE_LEVEL);
            m_Variables.Add(NameStrings.minimumCodeLevelUplink, DEFAULT_MIN_CODE_LEVEL);
            m_Variables.Add(NameStrings.modFormatIdMode, WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_Variables.Add(NameStrings.modFormatUserEntryV, initArrayF);
            m_Variables.Add(NameStrings.multiCarrierFilter, true);
            m_Variables.Add(NameStrings.pnOffset, 0);
            m_Variables.Add(NameStrings.powerBurst, 0);
            m_Variables.Add(NameStrings.hsdpcchBurst, 0);
            m_Variables.Add(NameStrings.preambleSignature, 0);
            m_Variables.Add(NameStrings.RunSCHProjection, true);
            // Default sampling frequency 7.5 MHz and chip rate 3.84 MHz.
            m_Variables.Add(NameStrings.samplingFrequency, 7.5e6);
            m_Variables.Add(NameStrings.signalChipRate, 3.84e6f);
            m_Variables.Add(NameStrings.spectralInversion, false);
            m_Variables.Add(NameStrings.stateCodeWordBitV, activeFlagArraySaveBuffer);
            m_Variables.Add(NameStrings.stateCodeWordBitVCwl, 2);
            m_Variables.Add(NameStrings.SttdMode, false);
            m_Variables.Add(NameStrings.SttdDiffResultValid, false);
            m_Variables.Add(NameStrings.suppressSchFlag, true);
            m_Variables.Add(NameStrings.symbolBasedSyncCodeIndex, 0);
            m_Variables.Add(NameStrings.symbolBasedSyncCodeLevel, 9);
            m_Variables.Add(NameStrings.syncModeSelectionDownlink, WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW);
            m_Variables.Add(NameStrings.syncModeSelectionUplink, WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC);
            m_Variables.Add(NameStrings.syncSlotFormat, "0");
            m_Variables.Add(NameStrings.syncWithInvertedSch, true);
            m_Variables.Add(NameStrings.tdpchDetectionMode, WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_Variables.Add(NameStrings.tdpchUserEntryValue, 0);
            m_Variables.Add(NameStrings.totalNumSlots, DEFAULT_TOTAL_NUM_SLOTS);
            m_Variables.Add(NameStrings.txDiversityMode, WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED);
            m_Variables.Add(NameStrings.useClientCodeWords, false);
            m_Variables.Add(NameStrings.useMultiChannelEstimator, false);
            m_Variables.Add(NameStrings.activeChannelListV, initArrayF);
            m_Variables.Add(NameStrings.burstedChannelFlag, false);
            m_Variables.Add(NameStrings.channelAnalysisDemodulatedSymbolBV, activeFlagArraySaveBuffer);
            m_Variables.Add(NameStrings.channelAnalysisDemodulatedSymbolBVCwl, 2);
            m_Variables.Add(NameStrings.channelAnalysisDespreadSymbolPowerV, initArraySegF);
            m_Variables.Add(NameStrings.channelAnalysisDespreadSymbolV, initArraySegF);
            m_Variables.Add(NameStrings.channelAnalysisModFormat, WcdmaDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add(NameStrings.detectedPreambleSignature, 0);
            m_Variables.Add(NameStrings.firstPcgIndex, 0);
            m_Variables.Add(NameStrings.globalDecisionPointV, initArraySegF);
            m_Variables.Add(NameStrings.globalEvmPointsPerDecision, 1);
            m_Variables.Add(NameStrings.globalEVMV, initArraySegF);
            m_Variables.Add(NameStrings.globalErrorV, initArraySegF);
            m_Variables.Add(NameStrings.globalGainImbalance, 0.0);
            m_Variables.Add(NameStrings.globalIqOffset, 0.0);
            m_Variables.Add(NameStrings.globalMagnitudeErrorV, initArraySegF);
            m_Variables.Add(NameStrings.globalPeakEVM, 0.0);
            m_Variables.Add(NameStrings.globalPeakEvmIndex, 0);
            m_Variables.Add(NameStrings.globalPeakMagErrorIndex, 0);
            m_Variables.Add(NameStrings.globalPeakMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.globalPeakPhaseError, 0.0);
            m_Variables.Add(NameStrings.globalPeakPhaseErrorIndex, 0);
            m_Variables.Add(NameStrings.globalPhaseErrorV, initArraySegF);
            m_Variables.Add(NameStrings.globalPhaseOffsetInDegs, 0.0);
            m_Variables.Add(NameStrings.globalQuadratureError, 0.0);
            m_Variables.Add(NameStrings.globalReferenceV, initArraySegF);
            m_Variables.Add(NameStrings.globalRho, 0.0);
            m_Variables.Add(NameStrings.globalRmsEVM, 0.0);
            m_Variables.Add(NameStrings.globalRmsFrequencyError, 0.0);
            m_Variables.Add(NameStrings.globalRmsMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.globalRmsPhaseError, 0.0);
            m_Variables.Add(NameStrings.modFormatListV, initArrayF);
            m_Variables.Add(NameStrings.normalizedCDEV, initArraySegF);
            m_Variables.Add(NameStrings.normalizedCDPV, initArraySegF);
            m_Variables.Add(NameStrings.normalizedPschPowerInDb, 0f);
            m_Variables.Add(NameStrings.normalizedSschPowerInDb, 0f);
            m_Variables.Add(NameStrings.numActiveChannels, 0);
            m_Variables.Add(NameStrings.peakActiveCdeCodeIndex, 0);
            m_Variables.Add(NameStrings.peakActiveCdeCodeLevel, 0);
            m_Variables.Add(NameStrings.peakActiveCdeIqPart, WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            m_Variables.Add(NameStrings.peakActiveCdeValue, 0f);
            m_Variables.Add(NameStrings.peakCdeCodeIndex, 0);
            m_Variables.Add(NameStrings.peakCdeCodeLevel, 0);
            m_Variables.Add(NameStrings.peakCdeIqPart, WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            m_Variables.Add(NameStrings.peakCdeValue, 0f);
            m_Variables.Add(NameStrings.pschIsInverted, true);
            m_Variables.Add(NameStrings.sschIsInverted, true);
            m_Variables.Add(NameStrings.syncSlotFormatUsed, 0);
            m_Variables.Add(NameStrings.symbolDecisionPointV, initArraySegF);
            m_Variables.Add(NameStrings.symbolEVMV, initArraySegF);
            m_Variables.Add(NameStrings.symbolErrorV, initArraySegF);
            m_Variables.Add(NameStrings.symbolMagnitudeErrorV, initArraySegF);
            m_Variables.Add(NameStrings.symbolPeakEvm, 0.0);
            m_Variables.Add(NameStrings.symbolPeakEvmIndex, 0);
            m_Variables.Add(NameStrings.symbolPeakMagErrorIndex, 0);
            m_Variables.Add(NameStrings.symbolPeakMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.symbolPeakPhaseError, 0.0);
            m_Variables.Add(NameStrings.symbolPeakPhaseErrorIndex, 0);
            m_Variables.Add(NameStrings.symbolPhaseErrorV, initArraySegF);
            m_Variables.Add(NameStrings.symbolPowerOnOffBV, activeFlagArraySaveBuffer);
            m_Variables.Add(NameStrings.symbolPowerOnOffBVCwl, 2);
            m_Variables.Add(NameStrings.symbolReferenceV, initArraySegF);
            m_Variables.Add(NameStrings.symbolRho, 0.0);
            m_Variables.Add(NameStrings.symbolRmsEvm, 0.0);
            m_Variables.Add(NameStrings.symbolRmsMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.symbolRmsPhaseError, 0.0);
            m_Variables.Add(NameStrings.syncFrequencyErrorInHz, 0.0);
            m_Variables.Add(NameStrings.tdpchConfidenceLevelInPercent, 0.0);
            m_Variables.Add(NameStrings.tdpchNumPilotBits, 0);
            m_Variables.Add(NameStrings.tdpchStatus, "TBD");
            m_Variables.Add(NameStrings.tdpchValue, 0);
            m_Variables.Add(NameStrings.timeOffset, 0.0);
            m_Variables.Add(NameStrings.totalPowerFullLengthInDBm, 0f);
            m_Variables.Add(NameStrings.totalPowerInThisSlotInDBm, 0f);
            m_Variables.Add(NameStrings.unnormalizedCdev, initArraySegF);
            m_Variables.Add(NameStrings.unnormalizedCdpv, initArraySegF);
            m_Variables.Add(NameStrings.unnormalizedPschPowerInDbm, 0f);
            m_Variables.Add(NameStrings.unnormalizedSschPowerInDbm, 0f);

            // Entries stored under literal keys; the matching properties use the same literals.
            m_Variables.Add("Composite", true);
            m_Variables.Add("MeasType", RhoWcdmaMac.MeasResultsType.RELATIVE);
            m_Variables.Add("BaseCodeLevelDownlink", DEFAULT_BASE_CODE_LEVEL_DOWNLINK);
            m_Variables.Add("BaseCodeLevelUplink", DEFAULT_BASE_CODE_LEVEL_UPLINK);
            m_Variables.Add("CompositeOffCodeLevel", DEFAULT_COMPOSITE_OFF_CODE_LEVEL);
            m_Variables.Add("DemodBitsPackMode", RhoWcdmaMac.DemodBitsPackModeType.PACK_OFF );

            m_Variables.Add("PichCodeIndex", DEFAULT_PICH_CODE_INDEX);
            
            m_Variables.Add("MichCodeEnable", false );
            m_Variables.Add("MichCodeIndex", 2 );
            m_Variables.Add("Active Channel List Adjusted", initArrayF);
            m_Variables.Add(NameStrings.codeDomainPowerVr, initArraySegD);
            m_Variables.Add(NameStrings.codeDomainErrorVr, initArraySegD);
            m_Variables.Add(NameStrings.symbolRateVr, initArraySegD);
            m_Variables.Add(NameStrings.symbolWidthVr, initArraySegD);
            m_Variables.Add(NameStrings.activeStateVr, initArraySegD);

            m_Variables.Add(NameStrings.symbolEvmVr, m_symbolEvmVr);
            m_Variables.Add(NameStrings.symbolMagErrorVr, m_symbolMagErrorVr);
            m_Variables.Add(NameStrings.symbolPhaseErrorVr, m_symbolPhaseErrorVr);
            m_Variables.Add(NameStrings.correctedIqVr, m_correctedIqVr);
            m_Variables.Add(NameStrings.correctedIqDispVr, m_correctedIqDispVr);

            m_Variables.Add(NameStrings.symbolPowerVr, initArraySegD);
            m_Variables.Add(NameStrings.symbolPowerDispVr, initArraySegD);
            m_Variables.Add(NameStrings.chipPowerVr, initArraySegD);
            m_Variables.Add(NameStrings.demodBitsAllVr, initArraySegD);
            m_Variables.Add(NameStrings.demodBitsVr, initArraySegD);
            m_Variables.Add(NameStrings.modSchemeSlotVr, initArraySegD);

            // Sized to NUM_OF_MAX_SLOTS_RHO so any TotalNumSlots that SetupTask accepts can be
            // indexed.
            var isActivVr = new bool[NUM_OF_MAX_SLOTS_RHO];
            m_Variables.Add(NameStrings.IsActiveSlotVr, isActivVr);
            m_Variables.Add(NameStrings.symbolEvmRmsSr, -999.0);
            m_Variables.Add(NameStrings.symbolEvmPeakSr, -999.0);
            m_Variables.Add(NameStrings.symbolMagErrorSr, -999.0);
            m_Variables.Add(NameStrings.symbolPhaseErrorSr, -999.0);
            m_Variables.Add(NameStrings.totalPowerByChipSr, -999.0);
            m_Variables.Add(NameStrings.avgChanPowerSr, -999.0);
            m_Variables.Add(NameStrings.tdpchSr, -999.0);
            m_Variables.Add(NameStrings.totalPowerByCdpSr, -999.0);
            m_Variables.Add(NameStrings.totalActivePowerSr, -999.0);
            m_Variables.Add(NameStrings.pilotPowerSr, -999.0);
            m_Variables.Add(NameStrings.maxActivePowerSr, -999.0);
            m_Variables.Add(NameStrings.avgActivePowerSr, -999.0);
            m_Variables.Add(NameStrings.maxInactivePowerSr, -999.0);
            m_Variables.Add(NameStrings.avgInactivePowerSr, -999.0);
            m_Variables.Add(NameStrings.numOfActiveChannelsSr, -999.0);
            m_Variables.Add(NameStrings.NumOfActiveSlotsSr, 0);
            m_Variables.Add(NameStrings.pSchPowerSr, -999.0);
            m_Variables.Add(NameStrings.sSchPowerSr, -999.0);
            m_Variables.Add(NameStrings.dpcchPowerSr, -999.0);
            m_Variables.Add(NameStrings.dpcchBetaNominalSr, -999.0);
            m_Variables.Add(NameStrings.dpcchBetaMeasuredSr, -999.0);
            m_Variables.Add(NameStrings.dpdchBetaNominalSr, -999.0);
            m_Variables.Add(NameStrings.dpdchBeta1MeasuredSr, -999.0);
            m_Variables.Add(NameStrings.dpdchBeta2MeasuredSr, -999.0);
            m_Variables.Add(NameStrings.dpdchBeta3MeasuredSr, -999.0);
            m_Variables.Add(NameStrings.dpdchBeta4MeasuredSr, -999.0);
            m_Variables.Add(NameStrings.dpdchBeta5MeasuredSr, -999.0);
            m_Variables.Add(NameStrings.dpdchBeta6MeasuredSr, -999.0);
            m_Variables.Add(NameStrings.iChanAvgActivePowerSr, -999.0);
            m_Variables.Add(NameStrings.qChanAvgActivePowerSr, -999.0);
            m_Variables.Add(NameStrings.iChanMaxActivePowerSr, -999.0);
            m_Variables.Add(NameStrings.qChanMaxActivePowerSr, -999.0);
            m_Variables.Add(NameStrings.iChanAvgInactivePowerSr, -999.0);
            m_Variables.Add(NameStrings.qChanAvgInactivePowerSr, -999.0);
            m_Variables.Add(NameStrings.iChanMaxInactivePowerSr, -999.0);
            m_Variables.Add(NameStrings.qChanMaxInactivePowerSr, -999.0);
            m_Variables.Add(NameStrings.hsDpcchBetaNominalSr, -999.0);
            m_Variables.Add(NameStrings.hsDpcchBetaMeasuredSr, -999.0);
            m_Variables.Add(NameStrings.modSchemeSr, RhoWcdmaMac.DemodModSchemeType.QPSK);
            m_Variables.Add(NameStrings.firstSlotNumSr, -999);
            m_Variables.Add(NameStrings.firstSlotNumChSr, -999);
            m_Variables.Add(NameStrings.channelCdeSr, -999.0);
            m_Variables.Add(NameStrings.preambleSignatureSr, -999);
            m_Variables.Add(NameStrings.dpcchSlotFormatSr, -999);
            m_Variables.Add(NameStrings.channelTypeSr, WcdmaCodeSearch.WcdmaChannelType.BASE_CPICH);
            // Stored under the literal "NumPilotBitsSr", which NumPilotBitsSr reads through
            // NameStrings.numPilotBitsSr.
            m_Variables.Add("NumPilotBitsSr", 0);

            m_Variables.Add("Bebop Result Traces by Slot", new Variables ());

            m_Variables.Add(NameStrings.errorCompositeAnalysisInSlot, cwlArray);
            m_Variables.Add(NameStrings.isPassOnPostProcess, false);
            m_Variables.Add(NameStrings.dataSourceType, CaptureBufferEnums.DataSourceType.Inputs);
            m_Variables.Add(NameStrings.iqAcqTable, new Hashtable());
            m_Variables.Add(NameStrings.BebopServer, null);

            // ACP sweep defaults: 390 kHz Gaussian RBW, 1 MHz VBW, 1001 points, 7.5 ms sweep,
            // average detector.
            m_Variables.Add(NameStrings.resolutionBw, 3.9e5);
            m_Variables.Add(NameStrings.resolutionBwType, PhysicsEnums.RBWType.Gaussian);
            m_Variables.Add(NameStrings.videoBw, 1e6);
            // Default span 24.6848 MHz, which is wide enough to include the 10 MHz offsets plus
            // half of a 4.6848 MHz integration bandwidth on each side.
            m_Variables.Add(NameStrings.tSpan, 2.46848e7);
            m_Variables.Add(NameStrings.SweepPoints, 1001);
            m_Variables.Add(NameStrings.sweepTime, 7.5e-3);
            m_Variables.Add(NameStrings.detectorMode, PhysicsEnums.DetectorMode.Average);
            // Two zeroed offsets. Until set, both adjacent channel pairs are reported as -999.
            m_Variables.Add(NameStrings.AcpOffsetList, new double[MAX_ACP_OFFSETS]);
            m_Variables.Add(NameStrings.SpectrumTrace, null);

            m_Variables.Add(NameStrings.TotalCarrierPower, -999f);

            // Hopping and window defaults in seconds: about 3.3833 ms per step, rho and EVM(Q)
            // lengths of about 3.383 ms and 1.333 ms, and an ACP length of 91.023 µs, all at zero
            // offset.
            m_Variables.Add(NameStrings.StepCaptureInterval, 0.00338333333333);
            m_Variables.Add(NameStrings.RhoCalcLength, 0.003383334);
            m_Variables.Add(NameStrings.RhoCalcOffset, 0.0);
            m_Variables.Add(NameStrings.EvmqCalcLength, 0.001333334);
            m_Variables.Add(NameStrings.EvmqCalcOffset, 0.0);
            m_Variables.Add(NameStrings.AcpCalcLength, 9.1023e-5);
            m_Variables.Add(NameStrings.AcpCalcOffset, 0.0);
            // Null lists, so SetupTask marks the settings invalid until both twelve-entry lists
            // are supplied.
            m_Variables.Add(NameStrings.HoppingFreqList, null);
            m_Variables.Add(NameStrings.HoppingStateList, null);
            m_Variables.Add(NameStrings.GateRecovery, 1e-3);
            m_Variables.Add(NameStrings.GateSource, ListInfo.ListInfoGateSource.None);
            m_Variables.Add(NameStrings.GateSlope, PhysicsEnums.GatePolarity.Positive);
            m_Variables.Add(NameStrings.GateType, PhysicsEnums.GateControl.Level);
            // By default only ACP is enabled.
            m_Variables.Add(NameStrings.AcpMeasEnabled, true);
            m_Variables.Add(NameStrings.RhoMeasEnabled, false);
            m_Variables.Add(NameStrings.EvmqMeasEnabled, false);
            m_Variables.Add(NameStrings.DataSourceLocationSweep, String.Empty);
            m_Variables.Add(NameStrings.DataSourceLocationTypeSweep, PhysicsEnums.LocationType.Local);
            m_Variables.Add(NameStrings.DataSourceSimulationTypeSweep, PhysicsEnums.SimulationType.Normal);
        }

		/// <summary>
		/// Idempotent dispose. With disposing true it releases the three engines and the sweep
		/// handler, detaching the Completed handler before disposing the sweep handler, and it
		/// always clears the references before handing off to the base.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_disposed)
				return;

			if (disposing)
			{
                if (m_acpCalcEngine != null)
                {
                    m_acpCalcEngine.Dispose();
                }

                if (m_qpskEvmCalcEngine != null)
                {
                    m_qpskEvmCalcEngine.Dispose();
                }

                if (m_rhoCalcEngine != null)
                {
                    m_rhoCalcEngine.Dispose();
                }

                if (m_sweepAcqHandler != null)
                {
                    m_sweepAcqHandler.Completed -= m_sweepAcqCompletedEventHandler;
                    m_sweepAcqHandler.Dispose();
                }
			}

            m_acpCalcEngine = null;
            m_qpskEvmCalcEngine = null;
			m_rhoCalcEngine = null;
            m_sweepAcqHandler = null;

			// The flag is set after the base dispose, so a repeated call returns at the top
			// without running the base twice.
			base.Dispose( disposing );
			m_disposed = true;
        }

        /// <summary>
        /// Reading returns the base field. Setting propagates to the three engines and the sweep
        /// handler, then prepares or releases buffers under m_lock so Execute cannot run a
        /// recalculation in between.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                // Engines must already exist; this throws if Initialize has not created them.
                base.Enabled = value;
                m_rhoCalcEngine.Enabled = value;
                m_qpskEvmCalcEngine.Enabled = value;
                m_acpCalcEngine.Enabled = value;
                m_sweepAcqHandler.Enabled = value;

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
		/// Aborts the base first, then the sweep handler and each engine that exists. Every
		/// engine's AbortTask raises its Aborted event.
		/// </summary>
		protected override void AbortTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "CombinedWcdmaMac");
			
			base.AbortTask();

            if (m_sweepAcqHandler != null)
            {
                m_sweepAcqHandler.Abort();
            }

            if (m_acpCalcEngine != null)
            {
                m_acpCalcEngine.Abort();
            }

            if (m_qpskEvmCalcEngine != null)
            {
                m_qpskEvmCalcEngine.Abort();
            }

            if (m_rhoCalcEngine != null)
            {
                m_rhoCalcEngine.Abort();
            }
		}

        /// <summary>
        /// Either starts a new acquisition on the engine thread or recomputes from the stored
        /// capture on the caller's thread, under m_lock. Disabled, aborted or invalid setups return
        /// without doing anything.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled || m_Aborted || m_isSettingInvalid)
            {
                return;
            }

            lock (m_lock)
            {
                // Only signals; the acquisition and ExecutePostAcqProcess happen later on the
                // engine thread.
                if (m_executionMode == ExecutionModeType.RestartAcquisition)
                {
                    m_Thread.SignalEvent(Messages.Execute);
                }
                else
                {
                    // Begin post-process
                    m_Variables[NameStrings.isPassOnPostProcess].Value = false;

                    // Check...
                    if (IsNotConsistentForPostProcess())
                    {
                        return;
                    }

                    // Reprocesses one frequency from m_iqRawDataAllVr using the engine settings
                    // from the last SetupTask.
                    if (m_executionMode == ExecutionModeType.RecalcForNewFrequency)
                    {
                        // An index at or beyond the enabled hop count is ignored, leaving
                        // IsPassOnPostProcess false.
                        if (m_frquencyIndex >= m_hoppingFreqCount)
                        {
                            return;
                        }

                        ProcessIqData(m_frquencyIndex);
                    }
                    else
                    {
                        // ExecutionModeType.RecalcForNewOffset
                        if (RhoMeasEnabled)
                        {
                            // Only the rho engine supports an offset update; with rho disabled
                            // this mode just marks the pass done.
                            m_rhoCalcEngine.UpdateSlotOffset();
                        }
                    }

                    // End post-process
                    m_Variables[NameStrings.isPassOnPostProcess].Value = true;
                }
            }
        }

		/// <summary>
		/// Base initialization, result reset and IQ handler setup come first. The engines and the
		/// sweep handler are then created only on the first call, which ties them to the
		/// BebopServer present at that time.
		/// </summary>
		public override void Initialize(IMac handler)
		{
			base.Initialize (handler);

            ResetTracesAndScalarResults();

			base.SetupParameterForIqAcqHandler();

            if (m_rhoCalcEngine == null)
            {
                m_rhoCalcEngine = new RhoCalcEngine(this.BebopServer);
            }
            // The array-manager observer is attached on every call for the three engines, but for
            // the sweep handler only when it is created.
            m_rhoCalcEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            if (m_qpskEvmCalcEngine == null)
            {
                m_qpskEvmCalcEngine = new QpskEvmCalcEngine(this.BebopServer);
            }
            m_qpskEvmCalcEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            if (m_acpCalcEngine == null)
            {
                m_acpCalcEngine = new AcpCalcEngine();
            }
            m_acpCalcEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            if (m_sweepAcqHandler == null)
            {
                m_sweepAcqHandler = new SASweepAcqHandler();
                m_sweepAcqHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
                m_sweepAcqHandler.PlatformDatabase = this.PlatformDatabase;

                // The handler is kept in a field so Dispose can remove the same delegate.
                m_sweepAcqCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnSweepAcqDone), true);
                m_sweepAcqHandler.Completed += m_sweepAcqCompletedEventHandler;
            }
		}

        /// <summary>
        /// Allocates each buffer's full capacity once and immediately resizes it to zero. Later
        /// CopyFrom and Resize calls then work inside reserved memory.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments( sender, args );

            // Capacities in floats: one frequency is 666,666, and all twelve frequencies are
            // 7,999,992.
            this.AllocSegment<float>(m_iqRawDataVr, MAX_ACQUISITION_POINTS_PER_FREQUENCY * 2).Resize( 0 );
            this.AllocSegment<float>(m_iqRawDataAllVr, MAX_ACQUISITION_POINTS_PER_FREQUENCY * MAX_FREQ_HOPPING_LIST * 2).Resize( 0 );

            // Symbol traces reserve 23,040 floats each, and corrected IQ traces reserve 46,080
            // floats each.
            this.AllocSegment<float>(m_symbolEvmVr, MAX_SYMBOL_POINTS).Resize( 0 );
            this.AllocSegment<float>(m_symbolMagErrorVr, MAX_SYMBOL_POINTS).Resize( 0 );
            this.AllocSegment<float>(m_symbolPhaseErrorVr, MAX_SYMBOL_POINTS).Resize( 0 );

            this.AllocSegment<float>(m_correctedIqVr, MAX_CHIP_POINTS).Resize( 0 );
            this.AllocSegment<float>(m_correctedIqDispVr, MAX_CHIP_POINTS).Resize( 0 );
        }

		/// <summary>
		/// Empties every buffer without releasing its capacity, so a stale capture cannot be
		/// reused. After this, IsNotConsistentForPostProcess refuses recalculation until a new
		/// acquisition fills m_iqRawDataAllVr.
		/// </summary>
		public override void PrepareResources()
		{
            m_iqRawDataVr.Resize( 0 );
            m_iqRawDataAllVr.Resize( 0 );

            m_symbolEvmVr.Resize( 0 );
            m_symbolMagErrorVr.Resize( 0 );
            m_symbolPhaseErrorVr.Resize( 0 );

            m_correctedIqVr.Resize( 0 );
            m_correctedIqDispVr.Resize( 0 );
        }

		/// <summary>
		/// Puts both the demodulator results and the slot and scalar results back to placeholders.
		/// </summary>
		public override void ReleaseResources()
		{
            ResetBebopTracesAndScalarResults();
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Replaces trace entries with fresh one-element -999 placeholders and scalars with -999 or
        /// zero. It clears IsActiveSlotVr in place, keeping the fifteen-element array.
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            // New placeholder instances on each call. The ones from ConstructVariables hold 0
            // instead of -999.
            var initArraySegD = new double[1] { -999.0 };
            var initArrayF = new float[1] { -999.0f };
            var arrayManager = new ArrayManager<float>(initArrayF);
            var initArraySegF = new ArraySegmentEx<float>();
            arrayManager.AllocSegment(initArraySegF, initArrayF.Length);

            // The symbol and corrected-IQ entries lose their link to the member buffers here.
            // Those buffers stay allocated, but the properties return the placeholder until the
            // entries are reassigned.
            m_Variables[NameStrings.iqRawDataVr].Value = initArraySegF;
            m_Variables[NameStrings.codeDomainPowerVr].Value = initArraySegD;
            m_Variables[NameStrings.codeDomainErrorVr].Value = initArraySegD;
            m_Variables[NameStrings.symbolRateVr].Value = initArraySegD;
            m_Variables[NameStrings.symbolWidthVr].Value = initArraySegD;
            m_Variables[NameStrings.activeStateVr].Value = initArraySegD;

            m_Variables[NameStrings.symbolEvmVr].Value = initArraySegF;
            m_Variables[NameStrings.symbolMagErrorVr].Value = initArraySegF;
            m_Variables[NameStrings.symbolPhaseErrorVr].Value = initArraySegF;
            m_Variables[NameStrings.correctedIqVr].Value = initArraySegF;
            m_Variables[NameStrings.correctedIqDispVr].Value = initArraySegF;

            m_Variables[NameStrings.symbolPowerVr].Value = initArraySegD;
            m_Variables[NameStrings.symbolPowerDispVr].Value = initArraySegD;
            m_Variables[NameStrings.chipPowerVr].Value = initArraySegD;
            m_Variables[NameStrings.demodBitsAllVr].Value = initArraySegD;
            m_Variables[NameStrings.demodBitsVr].Value = initArraySegD;
            m_Variables[NameStrings.modSchemeSlotVr].Value = initArraySegD;

            // Cleared in place so references already handed out keep the same array.
            var isActivVr = (bool[])m_Variables[NameStrings.IsActiveSlotVr].Value;
            Utilities.InitBoolArray(ref isActivVr, false);
            m_Variables[NameStrings.IsActiveSlotVr].Value = isActivVr;
            m_Variables[NameStrings.actualAcquisitionPoints_SR].Value = 0;
            m_Variables[NameStrings.sampleRateSR].Value = -999.0;
            m_Variables[NameStrings.iFBW_VR].Value = 0.0;
            m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value = 0.0;
            m_Variables[NameStrings.symbolEvmRmsSr].Value = -999.0;
            m_Variables[NameStrings.symbolEvmPeakSr].Value = -999.0;
            m_Variables[NameStrings.symbolMagErrorSr].Value = -999.0;
            m_Variables[NameStrings.symbolPhaseErrorSr].Value = -999.0;
            m_Variables[NameStrings.totalPowerByChipSr].Value = -999.0;
            m_Variables[NameStrings.avgChanPowerSr].Value = -999.0;
            m_Variables[NameStrings.tdpchSr].Value = -999.0;
            m_Variables[NameStrings.totalPowerByCdpSr].Value = -999.0;
            m_Variables[NameStrings.totalActivePowerSr].Value = -999.0;
            m_Variables[NameStrings.pilotPowerSr].Value = -999.0;
            m_Variables[NameStrings.maxActivePowerSr].Value = -999.0;
            m_Variables[NameStrings.avgActivePowerSr].Value = -999.0;
            m_Variables[NameStrings.maxInactivePowerSr].Value = -999.0;
            m_Variables[NameStrings.avgInactivePowerSr].Value = -999.0;
            m_Variables[NameStrings.numOfActiveChannelsSr].Value = -999.0;
            m_Variables[NameStrings.NumOfActiveSlotsSr].Value = 0;
            m_Variables[NameStrings.pSchPowerSr].Value = -999.0;
            m_Variables[NameStrings.sSchPowerSr].Value = -999.0;
            m_Variables[NameStrings.dpcchPowerSr].Value = -999.0;
            m_Variables[NameStrings.dpcchBetaNominalSr].Value = -999.0;
            m_Variables[NameStrings.dpcchBetaMeasuredSr].Value = -999.0;
            m_Variables[NameStrings.dpdchBetaNominalSr].Value = -999.0;
            m_Variables[NameStrings.dpdchBeta1MeasuredSr].Value = -999.0;
            m_Variables[NameStrings.dpdchBeta2MeasuredSr].Value = -999.0;
            m_Variables[NameStrings.dpdchBeta3MeasuredSr].Value = -999.0;
            m_Variables[NameStrings.dpdchBeta4MeasuredSr].Value = -999.0;
            m_Variables[NameStrings.dpdchBeta5MeasuredSr].Value = -999.0;
            m_Variables[NameStrings.dpdchBeta6MeasuredSr].Value = -999.0;
            m_Variables[NameStrings.iChanAvgActivePowerSr].Value = -999.0;
            m_Variables[NameStrings.qChanAvgActivePowerSr].Value = -999.0;
            m_Variables[NameStrings.iChanMaxActivePowerSr].Value = -999.0;
            m_Variables[NameStrings.qChanMaxActivePowerSr].Value = -999.0;
            m_Variables[NameStrings.iChanAvgInactivePowerSr].Value = -999.0;
            m_Variables[NameStrings.qChanAvgInactivePowerSr].Value = -999.0;
            m_Variables[NameStrings.iChanMaxInactivePowerSr].Value = -999.0;
            m_Variables[NameStrings.qChanMaxInactivePowerSr].Value = -999.0;
            m_Variables[NameStrings.hsDpcchBetaNominalSr].Value = -999.0;
            m_Variables[NameStrings.hsDpcchBetaMeasuredSr].Value = -999.0;
            m_Variables[NameStrings.modSchemeSr].Value = RhoWcdmaMac.DemodModSchemeType.QPSK;
            m_Variables[NameStrings.firstSlotNumSr].Value = -999;
            m_Variables[NameStrings.firstSlotNumChSr].Value = -999;
            m_Variables[NameStrings.channelCdeSr].Value = -999.0;
            m_Variables[NameStrings.preambleSignatureSr].Value = -999;
            m_Variables[NameStrings.dpcchSlotFormatSr].Value = -999;
            m_Variables[NameStrings.channelTypeSr].Value = WcdmaCodeSearch.WcdmaChannelType.BASE_CPICH;
            m_Variables[NameStrings.numPilotBitsSr].Value = 0;
        }

        /// <summary>
        /// Resets every result that CopyResultsFromBebop writes, plus the four PeakCde entries, to
        /// the same defaults ConstructVariables used, except that float traces become -999
        /// placeholders.
        /// </summary>
        private void ResetBebopTracesAndScalarResults()
        {
            var initArrayF = new float[1] { -999.0f };
            var activeFlagArraySaveBuffer = new bool[1] { false };
            var arrayManager = new ArrayManager<float>(initArrayF);
            var initArraySegF = new ArraySegmentEx<float>();
            arrayManager.AllocSegment(initArraySegF, initArrayF.Length);

            // The float and bool placeholders are shared by many entries, as in
            // ConstructVariables.
            m_Variables[NameStrings.activeChannelListV].Value = initArrayF;
            m_Variables[NameStrings.burstedChannelFlag].Value = false;
            m_Variables[NameStrings.channelAnalysisDemodulatedSymbolBV].Value = activeFlagArraySaveBuffer;
            m_Variables[NameStrings.channelAnalysisDemodulatedSymbolBVCwl].Value = 2;
            m_Variables[NameStrings.channelAnalysisDespreadSymbolPowerV].Value = initArraySegF;
            m_Variables[NameStrings.channelAnalysisDespreadSymbolV].Value = initArraySegF;
            m_Variables[NameStrings.channelAnalysisModFormat].Value = WcdmaDemodCommon.NextBopModFormatType.QPSK;
            m_Variables[NameStrings.detectedPreambleSignature].Value = 0;
            m_Variables[NameStrings.firstPcgIndex].Value = 0;
            m_Variables[NameStrings.globalDecisionPointV].Value = initArraySegF;
            m_Variables[NameStrings.globalEvmPointsPerDecision].Value = 1;
            m_Variables[NameStrings.globalEVMV].Value = initArraySegF;
            m_Variables[NameStrings.globalErrorV].Value = initArraySegF;
            m_Variables[NameStrings.globalGainImbalance].Value = 0.0;
            m_Variables[NameStrings.globalIqOffset].Value = 0.0;
            m_Variables[NameStrings.globalMagnitudeErrorV].Value = initArraySegF;
            m_Variables[NameStrings.globalPeakEVM].Value = 0.0;
            m_Variables[NameStrings.globalPeakEvmIndex].Value = 0;
            m_Variables[NameStrings.globalPeakMagErrorIndex].Value = 0;
            m_Variables[NameStrings.globalPeakMagnitudeError].Value = 0.0;
            m_Variables[NameStrings.globalPeakPhaseError].Value = 0.0;
            m_Variables[NameStrings.globalPeakPhaseErrorIndex].Value = 0;
            m_Variables[NameStrings.globalPhaseErrorV].Value = initArraySegF;
            m_Variables[NameStrings.globalPhaseOffsetInDegs].Value = 0.0;
            m_Variables[NameStrings.globalQuadratureError].Value = 0.0;
            m_Variables[NameStrings.globalReferenceV].Value = initArraySegF;
            m_Variables[NameStrings.globalRho].Value = 0.0;
            m_Variables[NameStrings.globalRmsEVM].Value = 0.0;
            m_Variables[NameStrings.globalRmsFrequencyError].Value = 0.0;
            m_Variables[NameStrings.globalRmsMagnitudeError].Value = 0.0;
            m_Variables[NameStrings.globalRmsPhaseError].Value = 0.0;
            m_Variables[NameStrings.modFormatListV].Value = initArrayF;
            m_Variables[NameStrings.normalizedCDEV].Value = initArraySegF;
            m_Variables[NameStrings.normalizedCDPV].Value = initArraySegF;
            m_Variables[NameStrings.normalizedPschPowerInDb].Value = 0f;
            m_Variables[NameStrings.normalizedSschPowerInDb].Value = 0f;
            m_Variables[NameStrings.numActiveChannels].Value = 0;
            m_Variables[NameStrings.peakActiveCdeCodeIndex].Value = 0;
            m_Variables[NameStrings.peakActiveCdeCodeLevel].Value = 0;
            m_Variables[NameStrings.peakActiveCdeIqPart].Value = WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART;
            m_Variables[NameStrings.peakActiveCdeValue].Value = 0f;
            m_Variables[NameStrings.peakCdeCodeIndex].Value = 0;
            m_Variables[NameStrings.peakCdeCodeLevel].Value = 0;
            m_Variables[NameStrings.peakCdeIqPart].Value = WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART;
            m_Variables[NameStrings.peakCdeValue].Value = 0f;
            m_Variables[NameStrings.pschIsInverted].Value = true;
            m_Variables[NameStrings.sschIsInverted].Value = true;
            m_Variables[NameStrings.syncSlotFormatUsed].Value = 0;
            m_Variables[NameStrings.symbolDecisionPointV].Value = initArraySegF;
            m_Variables[NameStrings.symbolEVMV].Value = initArraySegF;
            m_Variables[NameStrings.symbolErrorV].Value = initArraySegF;
            m_Variables[NameStrings.symbolMagnitudeErrorV].Value = initArraySegF;
            m_Variables[NameStrings.symbolPeakEvm].Value = 0.0;
            m_Variables[NameStrings.symbolPeakEvmIndex].Value = 0;
            m_Variables[NameStrings.symbolPeakMagErrorIndex].Value = 0;
            m_Variables[NameStrings.symbolPeakMagnitudeError].Value = 0.0;
            m_Variables[NameStrings.symbolPeakPhaseError].Value = 0.0;
            m_Variables[NameStrings.symbolPeakPhaseErrorIndex].Value = 0;
            m_Variables[NameStrings.symbolPhaseErrorV].Value = initArraySegF;
            m_Variables[NameStrings.symbolPowerOnOffBV].Value = activeFlagArraySaveBuffer;
            m_Variables[NameStrings.symbolPowerOnOffBVCwl].Value = 2;
            m_Variables[NameStrings.symbolReferenceV].Value = initArraySegF;
            m_Variables[NameStrings.symbolRho].Value = 0.0;
            m_Variables[NameStrings.symbolRmsEvm].Value = 0.0;
            m_Variables[NameStrings.symbolRmsMagnitudeError].Value = 0.0;
            m_Variables[NameStrings.symbolRmsPhaseError].Value = 0.0;
            m_Variables[NameStrings.syncFrequencyErrorInHz].Value = 0.0;
            m_Variables[NameStrings.tdpchConfidenceLevelInPercent].Value = 0.0;
            m_Variables[NameStrings.tdpchNumPilotBits].Value = 0;
            m_Variables[NameStrings.tdpchStatus].Value = "TBD";
            m_Variables[NameStrings.tdpchValue].Value = 0;
            m_Variables[NameStrings.timeOffset].Value = 0.0;
            m_Variables[NameStrings.totalPowerFullLengthInDBm].Value = 0f;
            m_Variables[NameStrings.totalPowerInThisSlotInDBm].Value = 0f;
            m_Variables[NameStrings.unnormalizedCdev].Value = initArraySegF;
            m_Variables[NameStrings.unnormalizedCdpv].Value = initArraySegF;
            m_Variables[NameStrings.unnormalizedPschPowerInDbm].Value = 0f;
            m_Variables[NameStrings.unnormalizedSschPowerInDbm].Value = 0f;
        }

		/// <summary>
		/// Pushes RadioLink to the rho engine and lets it reconfigure its demodulator. Needed after
		/// changing RadioLink, because SetupTask does not pass it on.
		/// </summary>
		public void ChangeDeviceType()
		{
            m_rhoCalcEngine.RadioLink = RadioLink;
            m_rhoCalcEngine.ChangeDeviceType();
		}

        /// <summary>
        /// Builds the enabled hop list and the acquisition layout, then configures the measurement
        /// engines, and finally runs base setup. It sets m_isSettingInvalid and returns early for
        /// configurations that cannot be measured.
        /// </summary>
        protected override void SetupTask()
        {
            // Always true; it is ORed into m_isSettingInvalid at each rejection point.
            var isError = true;

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "CombinedWcdmaMac");

            // Cleared first so the checks below decide validity afresh.
            m_isSettingInvalid = false;
            SetPhysicsIOParams();

            // Initialize
            AcquisitionPoints = 0;

            // Packs enabled entries to the front. For example, states F,T,F,T and the rest false
            // with frequencies f0..f11 give [f1, f3] and a count of 2.
            m_hoppingFreqCount = 0;
            if (HoppingFreqList != null && HoppingFreqList.Length == MAX_FREQ_HOPPING_LIST 
                                     && HoppingStateList != null && HoppingStateList.Length == MAX_FREQ_HOPPING_LIST)
            {
                if (m_internalHoppingFreqList == null)
                {
                    m_internalHoppingFreqList = new double [MAX_FREQ_HOPPING_LIST];
                }
                for (var i = 0; i < MAX_FREQ_HOPPING_LIST; ++i)
                {
                    if (HoppingStateList[i])
                    {
                        m_internalHoppingFreqList[m_hoppingFreqCount] = HoppingFreqList[i];
                        ++m_hoppingFreqCount;
                    }
                }
            }

            // No enabled hops. Setup stops before base.SetupTask, leaving m_IoSettings marked
            // dirty.
            if (m_hoppingFreqCount == 0)
            {
                m_isSettingInvalid |= isError;
                return;
            }

            // Float data, which ExecutePostAcqProcess reads through DataFloat.
            this.DataFormat = PhysicsEnums.DataFormat.Float;

            // Decimation is 1 when ACP is measured from the IQ capture itself, and 2 otherwise.
            if (AcpMeasEnabled && m_measMethod != AcqMethod.MultipleAcquisition)
            {
				VideoDecimation = 1;
            }
            else
            {
                VideoDecimation = 2;
            }
            
            // One hop without list mode: an ungated single capture of StepCaptureInterval at that
            // frequency, with no list configuration.
            if (m_hoppingFreqCount == 1 && m_measMethod != AcqMethod.ListAcquisition)
            {
                GateMethod = PhysicsEnums.PhysicsGateMethod.None;
                AcquisitionTime = StepCaptureInterval;
                HWAccListIqConfig = null;
                CenterFrequency = m_internalHoppingFreqList[0];
            }
            else
            {
                // Any other case uses an LO-gated list acquisition with zero electronic
                // attenuation and electronic attenuator bypass.
                GateMethod = PhysicsEnums.PhysicsGateMethod.LO;
                // List ACP captures three steps per hop, so total time is StepCaptureInterval × 3
                // × hops. Two hops at 3.3833 ms give about 20.3 ms.
                if (AcpMeasEnabled && m_measMethod == AcqMethod.ListAcquisition)
                {
                    AcquisitionTime = StepCaptureInterval * 3 * m_hoppingFreqCount;

                    var config = new ListInfo.ListIqInfo [3 * m_hoppingFreqCount];

                    for (var i = 0; i < 3 * m_hoppingFreqCount; ++i)
                    {
                        config[i] = new ListInfo.ListIqInfo();

                        config[i].EAtten = 0;
                        // The entry order is f − 5 MHz, f, f + 5 MHz per hop. For f = 2.14 GHz:
                        // i=0 gives 2.135 GHz, i=1 gives 2.14 GHz, i=2 gives 2.145 GHz.
                        // GetPartialTrace later picks segment 3k+1 as the carrier capture.
                        config[i].Frequency = m_internalHoppingFreqList[i / 3] + ((i % 3) - 1) * ACP_OFFSET_FREQ;
                        config[i].GateRecovery = GateRecovery;
                        config[i].GateSource = GateSource;
                        config[i].Time = StepCaptureInterval;
                    }

                    HWAccListIqConfig = config;
                }
                else
                {
                    // Otherwise each hop gets one step at its own frequency.
                    AcquisitionTime = StepCaptureInterval * m_hoppingFreqCount;

                    var config = new ListInfo.ListIqInfo [m_hoppingFreqCount];

                    for (var i = 0; i < m_hoppingFreqCount; ++i)
                    {
                        config[i] = new ListInfo.ListIqInfo();

                        config[i].EAtten = 0;
                        config[i].Frequency = m_internalHoppingFreqList[i];
                        config[i].GateRecovery = GateRecovery;
                        config[i].GateSource = GateSource;
                        config[i].Time = StepCaptureInterval;
                    }

                    HWAccListIqConfig = config;
                }
                ElecAttenuation = 0;
                ElecAttBypass = true;
            }

            // EVM(Q) and rho are mutually exclusive, and EVM(Q) wins when both are enabled.
            if (EvmqMeasEnabled)
            {
                SetupQpskEvmCalcEngine();
            }
            else if (RhoMeasEnabled)
            {
                // With one hop and a rho window equal to the step, the whole capture is used and
                // no clamping is needed.
                if (m_hoppingFreqCount == 1 && RhoCalcLength == StepCaptureInterval)
                {
                    // No need to change
                }
                else
                {
                    // PreviewSettings gives the sample interval the acquisition will use, so the
                    // rho window can be capped at 333,333 samples before any data exists.
                    m_IQAcqHandler.PreviewSettings();
                    var maxRhoCalcLength = MAX_ACQUISITION_POINTS_PER_FREQUENCY * m_IQAcqHandler.SampleInterval;

                    if (RhoCalcLength > maxRhoCalcLength)
                    {
                        RhoCalcLength = maxRhoCalcLength;
                    }
                }

                // Slots fit in the window, less four. A 666.67 µs slot (2560 / 3.84e6) into 13.3
                // ms gives 19.95, truncated to 19, minus 4 = 15. The default 3.383 ms gives 5 − 4
                // = 1.
                var totalNumSlots = (int)(RhoCalcLength / (2560 / 3.84e6)) - 4;
                
                // Triggered analysis reserves a further fifteen slots, so it needs a much longer
                // window to stay positive.
                if (AnalysisMode == (int)WcdmaDemodCommon.AnalysisModeEnum.TRIGGERED)
                {
                    totalNumSlots -= NUM_OF_MAX_SLOTS_RHO;
                }
                
                // The result must fit IsActiveSlotVr and the fifteen-slot trace arrays.
                if (totalNumSlots <= 0 || totalNumSlots > NUM_OF_MAX_SLOTS_RHO )
                {
                    m_isSettingInvalid |= isError;
                    return;
                }
                // Written to m_Variables before SetupRhoCalcEngine, so SetupBebop copies the
                // computed value.
                TotalNumSlots = totalNumSlots;
                
                SetupRhoCalcEngine();
            }

            if (AcpMeasEnabled)
            {
                // Span, and for single mode IFBW, are chosen per acquisition method.
                // SetupAcpCalcEngine then copies the final Span.
                switch ( m_measMethod)
                {
                    case AcqMethod.SingleAcquisition:
                    default:
                        var maxIfbw = this.PlatformDatabase.SafeGet<double>("MaxIFBW");
                        // If the hardware's maximum IF bandwidth exceeds 25 MHz, IFBW and span are
                        // 25 MHz; otherwise both are 6 MHz. Only 25 MHz can hold the 10 MHz
                        // offsets with their integration bandwidth.
                        IFBW = maxIfbw > ACP_OFFSET_FREQ * 5 ? ACP_OFFSET_FREQ * 5 : ACP_OFFSET_FREQ * 1.2;
                        Span = maxIfbw > ACP_OFFSET_FREQ * 5 ? ACP_OFFSET_FREQ * 5 : ACP_OFFSET_FREQ * 1.2;
                        break;

                    case AcqMethod.ListAcquisition:
                        // 15 MHz, three 5 MHz pieces side by side. It matches the three-segment
                        // spectrum AcpCalcEngine builds in list mode.
                        Span = ACP_OFFSET_FREQ * 3;
                        break;

                    case AcqMethod.MultipleAcquisition:
                        // Multiple mode keeps the user Span and configures the separate swept
                        // acquisition.
                        SetupSweepAcqHandler();
                        break;
                }

                SetupAcpCalcEngine();
            }

			// Runs after the acquisition properties above are final, so the base picks up the
			// computed values.
			base.SetupTask();

            // A setup with no measurement enabled is also invalid.
            m_isSettingInvalid |= ( (!EvmqMeasEnabled) && (!RhoMeasEnabled) && (!AcpMeasEnabled) );

            // Entries are reallocated only when the hop count changes. Otherwise earlier results
            // stay in the entries until overwritten.
            if (m_resultsTable == null || m_resultsTable.Length != m_hoppingFreqCount)
            {
                m_resultsTable = new CwcdResults [m_hoppingFreqCount];

                for (var i = 0; i < m_hoppingFreqCount; ++i)
                {
                    m_resultsTable[i] = new CwcdResults();
                }
            }
            // Marks the IO settings as applied; the early returns above skip this.
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Input and output are the same table, so the rho engine reads parameters from m_Variables
        /// and writes results straight back into it.
        /// </summary>
        private void SetupRhoCalcEngine()
        {
            m_rhoCalcEngine.InputVariables = m_Variables;
            m_rhoCalcEngine.OutputVariables = m_Variables;
            m_rhoCalcEngine.Setup();
        }

        /// <summary>
        /// Enables the EVM engine and copies roll-off, chip rate, IQ-offset handling and spectral
        /// inversion before its Setup, which passes them to the handler.
        /// </summary>
        private void SetupQpskEvmCalcEngine()
        {
            m_qpskEvmCalcEngine.Enabled = true;
            m_qpskEvmCalcEngine.Alpha = Alpha;
            m_qpskEvmCalcEngine.ChipRate = SignalChipRate;
            m_qpskEvmCalcEngine.QpskEvmResultIqOffset = EvmIncludingIQOffset;
            m_qpskEvmCalcEngine.SpectralInversion = SpectralInversion;
            m_qpskEvmCalcEngine.Setup();
        }

        /// <summary>
        /// Copies the ACP configuration, including the final Span and hop count, so the engine can
        /// slice m_iqRawDataAllVr itself.
        /// </summary>
        private void SetupAcpCalcEngine()
        {
            m_acpCalcEngine.Enabled = true;
            m_acpCalcEngine.FftLength = FftLength;
            m_acpCalcEngine.AcquisitionMethod = AcquisitionMethod;
            m_acpCalcEngine.NumFreqSegments = m_hoppingFreqCount;
            m_acpCalcEngine.RrcFilterAlpha = Alpha;
            m_acpCalcEngine.SkipRrcFilter = SkipRxFilter;

            m_acpCalcEngine.Span = Span;
            m_acpCalcEngine.CalcOffset = AcpCalcOffset;
            m_acpCalcEngine.CalcLength = AcpCalcLength;

			// Overwrites the engine's default 5 MHz and 10 MHz offsets with AcpOffsetList.
			for (var i = 0; i < MAX_ACP_OFFSETS; ++i)
			{
				m_acpCalcEngine.OffsetFrequencies[i] = AcpOffsetList[i];
			}
            
            m_acpCalcEngine.Setup();
        }

        /// <summary>
        /// Mirrors this MAC's trigger, attenuation, front-end and data source settings onto the
        /// swept acquisition, centred on the first enabled hop.
        /// </summary>
        private void SetupSweepAcqHandler()
        {
            m_sweepAcqHandler.DataAmount = SweepPoints;
            m_sweepAcqHandler.SweepTime = SweepTime;
            m_sweepAcqHandler.CenterFrequency = m_internalHoppingFreqList[0];
            m_sweepAcqHandler.Span = Span;
            m_sweepAcqHandler.DetectorMode = DetectorMode;
            m_sweepAcqHandler.MechAttenuation = MechAttenuation;
            m_sweepAcqHandler.ElecAttenuation = ElecAttenuation;
			// The trigger source is converted both to a sweep trigger type and to a backplane
			// trigger line.
			m_sweepAcqHandler.TriggerType = Utilities.ConvertedTriggerSource(TriggerSource);
            m_sweepAcqHandler.PxiBackplaneTriggerLine = Utilities.ConvertToPxiTriggerLine(TriggerSource);
            m_sweepAcqHandler.TriggerLevel = TriggerLevel;
            m_sweepAcqHandler.TriggerSlope = TriggerSlope;
            m_sweepAcqHandler.TriggerDelayState = TriggerDelayState;
            m_sweepAcqHandler.TriggerDelay = TriggerDelay;
            m_sweepAcqHandler.TriggerHoldoff = TriggerHoldoff;
            m_sweepAcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
            m_sweepAcqHandler.TriggerHoldoffType = TriggerHoldoffType;
            m_sweepAcqHandler.AutoTrigger = AutoTrigger;
            m_sweepAcqHandler.AutoTriggerTime = AutoTriggerTime;
            m_sweepAcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;
            m_sweepAcqHandler.FrameTriggerSync = FrameTriggerSync;
            m_sweepAcqHandler.FrameTrigOffsetOnce = FrameTrigOffsetOnce;
            m_sweepAcqHandler.RFBurstTriggerBandwidth = RfBurstTriggerBandwidth;
            m_sweepAcqHandler.RfBurstTriggerLevelType = RfBurstTriggerLevelType;
            m_sweepAcqHandler.VideoBW = VideoBw;
            m_sweepAcqHandler.ResolutionBW = ResolutionBw;
            m_sweepAcqHandler.ResolutionBWType = Utilities.ConverteRBWType( ResolutionBwType );
            m_sweepAcqHandler.LoMode = PhysicsEnums.LOMode.Auto;
            m_sweepAcqHandler.PreAmpMode = PreAmpMode;
            m_sweepAcqHandler.PreSelectorOffset = PreSelectorOffset;
            m_sweepAcqHandler.UsePreSelector = UsePreSelector;
            m_sweepAcqHandler.LowBandSwitchBypass = LowBandSwitchBypass;
            m_sweepAcqHandler.DataSourceLocation = DataSourceLocationSweep;
            m_sweepAcqHandler.DataSourceLocationType = DataSourceLocationTypeSweep;
            m_sweepAcqHandler.DataSourceSimulationType = DataSourceSimulationTypeSweep;

            // The sweep is shifted by the negated external attenuation value.
            m_sweepAcqHandler.AmplitudeAdjustment = -ExternalAtten;
			
            m_sweepAcqHandler.Setup();
        }

		/// <summary>
		/// Synchronizes the trigger level before the base starts the acquisition.
		/// </summary>
		protected override void ExecuteTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "CombinedWcdmaMac");

			SyncTriggerLevel();

			base.ExecuteTask();
		}

        /// <summary>
        /// Returns true when the stored capture cannot support a recalculation: a calc window
        /// extends past its step, the rho slot settings do not fit the window, or m_iqRawDataAllVr
        /// holds fewer floats than the current setup expects.
        /// </summary>
        private bool IsNotConsistentForPostProcess()
        {
            // Step Capture Interval
            var sampleInterval = SampleInterval;
            // Only the ACP window is checked against the step when ACP is enabled.
            var stepCaptureInterval = StepCaptureInterval;

            // ACP
            if (AcpMeasEnabled && AcpCalcLength + AcpCalcOffset > stepCaptureInterval)
            {
                return true;
            }

            // WCDMA ModAcc: EVM(Q) or Rho
            if (EvmqMeasEnabled)
            {
                // The EVM(Q) window must fit in one step.
                if (EvmqCalcLength + EvmqCalcOffset > stepCaptureInterval)
                {
                    return true;
                }
            }
            else if (RhoMeasEnabled)
            {
                // The PCG offset plus interval must not pass the analysed slot count.
                if (TotalNumSlots < DemodAnalysisPCGOffset + DemodAnalysisPCGInterval)
                {
                    return true;
                }

				var triggeredModeSlot = 0;
                if ( AnalysisMode == (int)WcdmaDemodCommon.AnalysisModeEnum.TRIGGERED )
                {
                    triggeredModeSlot = NUM_OF_MAX_SLOTS_RHO;
                }

				// The window must span TotalNumSlots + 1 (+15 if triggered) slots. One slot at
				// 3.84 Mcps needs 2 × 2560 / 3.84e6 ≈ 1.333 ms.
				if (RhoCalcLength < ((TotalNumSlots + 1 + triggeredModeSlot) * 2560 / SignalChipRate))
				{
					return true;
				}
				
				if (RhoCalcLength + RhoCalcOffset > stepCaptureInterval)
				{
					return true;
				}
			}

            // Expected points: whole samples per step times hops, times three for list captures. A
            // step of 3.3833 ms at 100 ns with two hops gives 33,833 × 2 = 67,666 points.
            int acquisitionPoints;
            if (m_measMethod == AcqMethod.ListAcquisition)
            {
                acquisitionPoints = (int)(stepCaptureInterval / sampleInterval) * m_hoppingFreqCount * 3;
            }
            else
            {
                acquisitionPoints = (int)(stepCaptureInterval / sampleInterval) * m_hoppingFreqCount;
            }

            // The buffer holds two floats per point, so that example needs at least 135,332
            // floats.
            if (m_iqRawDataAllVr.Length < acquisitionPoints * 2)
            {
                return true;
            }

			return false;
		}

		/// <summary>
		/// Runs on the engine thread after the IQ acquisition. It publishes acquisition facts,
		/// copies the capture, processes every hop, and raises Completed, unless multiple mode
		/// defers completion to the sweep.
		/// </summary>
		protected override void ExecutePostAcqProcess()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "CombinedWcdmaMac");

            SpeedMarker.Mark("Entering ExecutePostAcqProcess");

			if (m_Aborted)
			{
				return;
			}

            // The sweep is started before the IQ processing, and its completion arrives later
            // through OnSweepAcqDone.
            if (AcpMeasEnabled && m_measMethod == AcqMethod.MultipleAcquisition)
            {
                m_sweepAcqHandler.Execute();
            }
			
            // These values should be copied for each freq hopping acquisition
            // to store results for each frequency.
			var ifbw = m_IQAcqHandler.ActualIFBw;
			// These acquisition values are captured once and apply to every hop's processing.
			var sampleInterval = m_IQAcqHandler.SampleInterval;
			int acquisitionPoints;
            // Same point count as IsNotConsistentForPostProcess, but using the handler's actual
            // sample interval.
            if (m_measMethod == AcqMethod.ListAcquisition)
            {
                acquisitionPoints = (int)(StepCaptureInterval / sampleInterval) * m_hoppingFreqCount * 3;
            }
            else
            {
                acquisitionPoints = (int)(StepCaptureInterval / sampleInterval) * m_hoppingFreqCount;
            }
            
			// A short acquisition stops processing here, without publishing results or raising
			// Completed.
			if (acquisitionPoints > m_IQAcqHandler.ActualAcquisitionPoints)
			{
				return;
			}

			// Acquisition facts are published to m_Variables for the result properties.
			m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
			m_Variables["ActualIFBW"].Value = ifbw;
			m_Variables[NameStrings.iFBW_VR].Value = ifbw;
			
			m_Variables[NameStrings.iqRawDataVr].Value = m_iqRawDataVr;
			
            // The published count is the total over all hops, not per frequency.
            m_Variables[NameStrings.sampleRateSR].Value = 1.0 / sampleInterval;
			m_Variables[NameStrings.actualAcquisitionPoints_SR].Value = acquisitionPoints;
            m_Variables["ActualAcquisitionPoints"].Value = acquisitionPoints;
			m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value = m_IQAcqHandler.TriggerInterpolatorTime;

			m_Variables["DataFormat"].Value = m_IQAcqHandler.DataFormat;
			m_Variables["SampleInterval"].Value = sampleInterval;

            // Copies acquisitionPoints × 2 floats from the handler into the persistent buffer that
            // later recalculations reuse.
            m_iqRawDataAllVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, acquisitionPoints * 2, true);

            // The ACP engine receives the whole buffer and cuts its own per-hop slices using
            // FreqSegmentIndex.
            if (AcpMeasEnabled)
            {
                m_acpCalcEngine.IqRawData = m_iqRawDataAllVr;
                m_acpCalcEngine.SampleInterval = sampleInterval;
            }
			
            // Only the engine that will run gets the sample interval; EVM(Q) takes precedence over
            // rho.
            if (EvmqMeasEnabled)
            {
                m_qpskEvmCalcEngine.SampleInterval = sampleInterval;
            }
			else if (RhoMeasEnabled)
			{
			    m_rhoCalcEngine.SampleInterval = sampleInterval;
			}

			// Processes the last hop first. The shared m_Variables results and the engines' last
			// outputs therefore end up describing hop 0.
			for (var i = m_hoppingFreqCount - 1; i >= 0; --i)
			{
                ProcessIqData(i);
            }

            if (m_Aborted)
            {
                return;
            }

            // In multiple mode, CalcAcpForSweptTrace raises Completed once the sweep finishes.
            if (!(AcpMeasEnabled && m_measMethod == AcqMethod.MultipleAcquisition))
            {
                SafeInvokeCompletedEvent(this, null);
            }
        }

        /// <param name="freqIndex"></param>
        private void ProcessIqData(int freqIndex)
        {
            // Computes ACP, then EVM(Q) or rho, for one hop and stores each into that hop's
            // CwcdResults entry. In multiple mode, ACP is skipped here because the swept trace is
            // handled in CalcAcpForSweptTrace.
            if (AcpMeasEnabled && m_measMethod != AcqMethod.MultipleAcquisition)
            {
                m_acpCalcEngine.FreqSegmentIndex = freqIndex;
                m_acpCalcEngine.CenterFrequency = m_internalHoppingFreqList[freqIndex];

                SpeedMarker.Mark("ACP Calc Starting " + freqIndex.ToString());
                m_acpCalcEngine.Execute();
                StoreAcpResults(m_resultsTable[freqIndex]);
                SpeedMarker.Mark("ACP Calc Finished " + freqIndex.ToString());
            }
            
            // EVM(Q) is chosen first; rho runs only when EVM(Q) is off.
            if (EvmqMeasEnabled)
            {
                // In list mode the hop's carrier capture is segment 3k+1 of 3 × hops. For example,
                // hop 1 of 2 uses segment 4 of 6.
                if (AcpMeasEnabled && m_measMethod == AcqMethod.ListAcquisition)
                {
                    GetPartialTrace(m_iqRawDataAllVr, m_iqRawDataVr,
                                    freqIndex * 3 + 1, m_hoppingFreqCount * 3,
                                    m_IQAcqHandler.SampleInterval, EvmqCalcOffset, EvmqCalcLength);
                
                    // AcquisitionPoints is the slice length in complex samples, half its float
                    // count.
                    m_qpskEvmCalcEngine.AcquisitionPoints = m_iqRawDataVr.Length / 2;
                    m_qpskEvmCalcEngine.IqRawData = m_iqRawDataVr;
                }
                else
                {
                    // A single hop whose window equals the step uses the whole capture directly
                    // with no copy; otherwise the window is cut into m_iqRawDataVr.
                    if (m_hoppingFreqCount == 1 && EvmqCalcLength == StepCaptureInterval)
                    {
                        m_qpskEvmCalcEngine.AcquisitionPoints = AcquisitionPoints;
                        m_qpskEvmCalcEngine.IqRawData = m_iqRawDataAllVr;
                    }
                    else
                    {
                        GetPartialTrace(m_iqRawDataAllVr, m_iqRawDataVr, 
                                        freqIndex, m_hoppingFreqCount,
                                        m_IQAcqHandler.SampleInterval, EvmqCalcOffset, EvmqCalcLength);
                
                        m_qpskEvmCalcEngine.AcquisitionPoints = m_iqRawDataVr.Length / 2;
                        m_qpskEvmCalcEngine.IqRawData = m_iqRawDataVr;
                    }
                }

                SpeedMarker.Mark("EVMQ Calc Starting " + freqIndex.ToString());
                m_qpskEvmCalcEngine.Execute();
                StoreQpskEvmResults(m_resultsTable[freqIndex]);
                SpeedMarker.Mark("EVMQ Calc Finished " + freqIndex.ToString());
            }
            else
            {
                // The rho path uses the same slicing rules as EVM(Q), applied to the rho window.
                if (RhoMeasEnabled)
                {
                    if (AcpMeasEnabled && m_measMethod == AcqMethod.ListAcquisition)
                    {
                        GetPartialTrace(m_iqRawDataAllVr, m_iqRawDataVr,
                                        freqIndex * 3 + 1, m_hoppingFreqCount * 3,
                                        m_IQAcqHandler.SampleInterval, RhoCalcOffset, RhoCalcLength);
                
                        m_rhoCalcEngine.AcquisitionPoints = m_iqRawDataVr.Length / 2;
                        m_rhoCalcEngine.IqRawData = m_iqRawDataVr;
                    }
                    else
                    {
                        // This full-capture path uses the base class's actual acquisition point
                        // count, where the EVM(Q) path uses AcquisitionPoints.
                        if (m_hoppingFreqCount == 1 && RhoCalcLength == StepCaptureInterval)
                        {
                            m_rhoCalcEngine.AcquisitionPoints = ActualAcquisitionPoints;
                            m_rhoCalcEngine.IqRawData = m_iqRawDataAllVr;
                        }
                        else
                        {
                            GetPartialTrace(m_iqRawDataAllVr, m_iqRawDataVr,
                                            freqIndex, m_hoppingFreqCount,
                                            m_IQAcqHandler.SampleInterval, RhoCalcOffset, RhoCalcLength);
                
                            m_rhoCalcEngine.AcquisitionPoints = m_iqRawDataVr.Length / 2;
                            m_rhoCalcEngine.IqRawData = m_iqRawDataVr;
                        }
                    }
                    
                    // Set before Execute so the engine writes per-slot traces into this hop's own
                    // array rather than a shared one.
                    m_rhoCalcEngine.BebopTraces = m_resultsTable[freqIndex].BebopTraces;
                    
                    SpeedMarker.Mark("Rho Calc Starting " + freqIndex.ToString());
                    m_rhoCalcEngine.Execute();
                    StoreRhoResults(m_resultsTable[freqIndex]);
                    SpeedMarker.Mark("Rho Calc Finished " + freqIndex.ToString());
                }
            }
        }

        /// <param name="results"></param>
        private void StoreAcpResults(CwcdResults results)
        {
            // Copies the five values (carrier and two offsets each side) so the next hop's ACP run
            // does not overwrite them.
            for (var i = 0; i < 2 + 1 + 2; ++i)
            {
                results.ChannelPowerTable[i] = m_acpCalcEngine.ChannelPowerTable[i];
            }
        }

        /// <param name="results"></param>
        private void StoreQpskEvmResults(CwcdResults results)
        {
            // Copies the six QPSK EVM scalars into the entry's fixed six-slot array.
            results.PeakEvm         =  m_qpskEvmCalcEngine.PeakEvm;
            results.RmsEvm          =  m_qpskEvmCalcEngine.RmsEvm;
            results.RmsMagError     =  m_qpskEvmCalcEngine.RmsMagError;
            results.RmsPhaseError   =  m_qpskEvmCalcEngine.RmsPhaseError;
            results.RmsFreqError    =  m_qpskEvmCalcEngine.RmsFreqError;
            results.IqOffset        =  m_qpskEvmCalcEngine.IqOffset;
        }

        /// <param name="results"></param>
        private void StoreRhoResults(CwcdResults results)
        {
            // Copies rho scalars out of the shared m_Variables table. firstPcgIndex is read
            // through a literal key rather than NameStrings.
            results.FirstPcgIndex = (int)m_Variables["firstPcgIndex"].Value;
            results.TimeOffset = (double)m_Variables[NameStrings.timeOffset].Value;
			results.NumOfActiveSlotsSr = (int)m_Variables[NameStrings.NumOfActiveSlotsSr].Value;
			results.PreambleSignatureSr = (int)m_Variables[NameStrings.preambleSignatureSr].Value;
			results.DpcchSlotFormatSr = (int)m_Variables[NameStrings.dpcchSlotFormatSr].Value;
			results.SttdDiffResultValid = (bool)m_Variables[NameStrings.SttdDiffResultValid].Value;

			// Arrays are cloned because the shared entries are rewritten by the next hop's rho
			// run.
			var isActiveSlotV = (bool[])m_Variables[NameStrings.IsActiveSlotVr].Value;
			results.IsActiveSlotVr = (bool[])isActiveSlotV.Clone();
			
			// The value under this key was last stored by CalculateCpichPower, which runs for
			// downlink only. For uplink it is the earlier array.
			var slotCpichPower = (double[])m_Variables[NameStrings.SlotCpichPower].Value;
			results.SlotCpichPower = (double[])slotCpichPower.Clone();
        }

        /// <summary>
        /// Raised by the sweep handler. It signals the engine thread, which then runs
        /// CalcAcpForSweptTrace as mapped in the constructor.
        /// </summary>
        private void OnSweepAcqDone(object sender, EventArgs e)
        {
            m_Thread.SignalEvent("SweepAcqDone");
        }

        /// <summary>
        /// Feeds the valid part of the swept trace to the ACP engine, stores the channel powers for
        /// hop 0, and raises Completed for multiple-mode runs.
        /// </summary>
        private void CalcAcpForSweptTrace()
        {
            // Only buckets the sweep reports as valid are copied, so the trace length follows the
            // sweep.
            var numValidPoints = m_sweepAcqHandler.NumValidBuckets;
            
            m_acpCalcEngine.SpectrumTrace.Resize(numValidPoints);
            m_acpCalcEngine.SpectrumTrace.CopyFrom(m_sweepAcqHandler.Data, 0, 0, numValidPoints);
            
            // In multiple mode the ACP engine uses the sweep's RBW as bin bandwidth with a fixed
            // noise-bandwidth ratio of 1.06.
            m_acpCalcEngine.AcquisitionPoints = numValidPoints;
            m_acpCalcEngine.CenterFrequency = m_internalHoppingFreqList[0];
            m_acpCalcEngine.ResBw = m_sweepAcqHandler.ResolutionBW;

            SpeedMarker.Mark("ACP Calc Starting");
            m_acpCalcEngine.Execute();
            StoreAcpResults(ResultsTable[0]);
            SpeedMarker.Mark("ACP Calc Finished");

            // This is the completion point that ExecutePostAcqProcess skips in multiple mode.
            SafeInvokeCompletedEvent(this, null);
        }

        /// <summary>
        /// Copies a whole segment: zero sample interval makes both offset and length zero, which
        /// the integer overload treats as the full segment.
        /// </summary>
        internal static void GetPartialTrace(ArraySegmentEx<float> entireTrace, ArraySegmentEx<float> partialTrace,
                                             int segmentIndex, int numSegments)
        {
            GetPartialTrace(entireTrace, partialTrace, segmentIndex, numSegments, 0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Converts an offset and length in seconds to float counts, two floats per sample. With
        /// 100 ns samples, 0.1 ms becomes 1000 samples, or 2000 floats.
        /// </summary>
        internal static void GetPartialTrace(ArraySegmentEx<float> entireTrace, ArraySegmentEx<float> partialTrace,
                                             int segmentIndex, int numSegments,
                                             double sampleInterval, double offset, double usefulLength)
        {
            var offsetInPoints = 0;
            var usefulLengthInPoints = 0;
            // With a non-positive sample interval both values stay zero, giving the full segment
            // from its start.
            if (sampleInterval > 0)
            {
                // The offset is truncated to whole samples before doubling, so it stays on an I/Q
                // pair boundary.
                offsetInPoints = (int)(offset / sampleInterval) * 2;
                if (usefulLength > 0)
                {
                    usefulLengthInPoints = (int)(usefulLength / sampleInterval) * 2;
                }
            }
            GetPartialTrace(entireTrace, partialTrace, segmentIndex, numSegments, offsetInPoints, usefulLengthInPoints);
        }

        /// <summary>
        /// Copies part of one equal-sized segment of entireTrace into partialTrace. Offsets and
        /// lengths are in floats.
        /// </summary>
        internal static void GetPartialTrace(ArraySegmentEx<float> entireTrace, ArraySegmentEx<float> partialTrace,
                                             int segmentIndex, int numSegments,
                                             int offsetInPoints, int usefulLengthInPoints)
        {
            // Segment length rounded down to an even float count. For example, 120,001 floats in 3
            // segments gives 40,000 floats each.
            var segmentLength = (entireTrace.Length / numSegments / 2) * 2;

            // A zero length means the rest of the segment after the offset.
            if (usefulLengthInPoints == 0)
            {
                usefulLengthInPoints = segmentLength - offsetInPoints;
            }

            // Segment 1 with a 100-float offset starts at 40,000 + 100 = 40,100 in the example
            // above.
            entireTrace.CopyTo((IArraySegmentEx<float>)partialTrace, (segmentIndex * segmentLength) + offsetInPoints, 0, usefulLengthInPoints, true);
        }

        /// <summary>
        /// Values read by Execute: RestartAcquisition signals a new capture, RecalcForNewFrequency
        /// reprocesses FrequencyIndex, RecalcForNewOffset reruns the rho slot-offset update.
        /// </summary>
        public enum ExecutionModeType
        {
            RestartAcquisition, 
            RecalcForNewFrequency,
            RecalcForNewOffset
        }
        /// <summary>
        /// ACP acquisition styles. Single is one wide IQ capture per hop, List is three 5
        /// MHz-spaced captures per hop, and Multiple is a separate swept trace for the first hop
        /// only.
        /// </summary>
        public enum AcqMethod
        {
            [ScpiName("SINGle")]
            [GuiName("Single")]
            SingleAcquisition,
            
            [ScpiName("LIST")]
            [GuiName("List")]
            ListAcquisition,
            
            [ScpiName("MULTi")]
            [GuiName("Multiple")]
            MultipleAcquisition
        }

        /// <summary>
        /// Per-hop result holder filled by the Store methods. Arrays are allocated in the
        /// constructor, so index-based setters are valid immediately.
        /// </summary>
        public class CwcdResults
        {
			/// <summary>
			/// Per-slot trace objects that RhoCalcEngine fills directly, through the BebopTraces
			/// reference handed to it in ProcessIqData.
			/// </summary>
			private WcdmaBebopTracesSlot[] m_traces;
            private int m_firstPcgIndex;
            private double m_timeOffset;
            private int m_numOfActiveSlots;
            private bool[] m_isActiveSlotVr;
            private int m_preambleSignature;
            private int m_dpcchSlotFormat;
            private double[] m_slotCpichPower;
            private bool m_sttdDiffResultValid;

            /// <summary>
            /// Six QPSK EVM values in fixed order: peak EVM, RMS EVM, RMS magnitude error, RMS
            /// phase error, RMS frequency error, IQ offset.
            /// </summary>
            private double[] m_qpskEvmResults;
            /// <summary>
            /// Five channel powers in AcpCalcEngine order: 0 carrier, 1 and 2 at minus and plus the
            /// first offset, 3 and 4 at minus and plus the second.
            /// </summary>
            private double[] m_channelPowerTable;

            // Bebop Trace Per Slot
			[Category("WCDMA ModAcc Results")]
			public WcdmaBebopTracesSlot[] BebopTraces
			{
				get
				{
					return m_traces;
				}
			}
            
            // Other WCDMA scalar results
			[Category("WCDMA ModAcc Results")]
			public int FirstPcgIndex
			{
				get
				{
					return m_firstPcgIndex;
				}

				set
				{
					m_firstPcgIndex = value;
				}
			}

			[Category("WCDMA ModAcc Results")]
			public double TimeOffset
			{
				get
				{
					return m_timeOffset;
				}

				set
				{
					m_timeOffset = value;
				}
			}

			[Category("WCDMA ModAcc Results")]
			public int NumOfActiveSlotsSr
			{
				get
				{
					return m_numOfActiveSlots;
				}

				set
				{
					m_numOfActiveSlots = value;
				}
			}

			[Category("WCDMA ModAcc Results")]
			public bool[] IsActiveSlotVr
			{
				get
				{
					return m_isActiveSlotVr;
				}

				set
				{
					m_isActiveSlotVr = value;
				}
			}

			[Category("WCDMA ModAcc Results")]
			public int PreambleSignatureSr
			{
				get
				{
					return m_preambleSignature;
				}

				set
				{
					m_preambleSignature = value;
				}
			}

			[Category("WCDMA ModAcc Results")]
			public int DpcchSlotFormatSr
			{
				get
				{
					return m_dpcchSlotFormat;
				}

				set
				{
					m_dpcchSlotFormat = value;
				}
			}

			[Category("WCDMA ModAcc Results")]
			public double[] SlotCpichPower
			{
				get
				{
					return m_slotCpichPower;
				}

				set
				{
					m_slotCpichPower = value;
				}
			}

			[Category("WCDMA ModAcc Results")]
			public bool SttdDiffResultValid
			{
				get
				{
					return m_sttdDiffResultValid;
				}

				set
				{
					m_sttdDiffResultValid = value;
				}
			}

            /// <summary>
            /// Returns the internal array; StoreAcpResults writes into it element by element.
            /// </summary>
            public double[] ChannelPowerTable
            {
                get
                {
                    return m_channelPowerTable;
                }
            }

            /// <summary>
            /// Each EVM property maps to one fixed index of the six-element array.
            /// </summary>
            public double PeakEvm
            {
                get
                {
                    return m_qpskEvmResults[0];
                }
                
                set
                {
                    m_qpskEvmResults[0] = value;
                }
            }

            public double RmsEvm
            {
                get
                {
                    return m_qpskEvmResults[1];
                }
                
                set
                {
                    m_qpskEvmResults[1] = value;
                }
            }

            public double RmsMagError
            {
                get
                {
                    return m_qpskEvmResults[2];
                }
                
                set
                {
                    m_qpskEvmResults[2] = value;
                }
            }

            public double RmsPhaseError
            {
                get
                {
                    return m_qpskEvmResults[3];
                }
                
                set
                {
                    m_qpskEvmResults[3] = value;
                }
            }

            public double RmsFreqError
            {
                get
                {
                    return m_qpskEvmResults[4];
                }
                
                set
                {
                    m_qpskEvmResults[4] = value;
                }
            }

            public double IqOffset
            {
                get
                {
                    return m_qpskEvmResults[5];
                }
                
                set
                {
                    m_qpskEvmResults[5] = value;
                }
            }

            /// <summary>
            /// Sizes: six EVM values, 2 × 2 + 1 = 5 channel powers, and fifteen slot traces.
            /// </summary>
            public CwcdResults()
            {
                m_qpskEvmResults = new double [6];
                m_channelPowerTable = new double [CombinedWcdma.MAX_ACP_OFFSETS * 2 + 1];
				m_traces = new WcdmaBebopTracesSlot [CombinedWcdma.NUM_OF_MAX_SLOTS_RHO];
            }
        }

        /// <summary>
        /// Shared base for the three engines, holding the input buffer, sample interval and point
        /// count that CombinedWcdma sets before each Execute.
        /// </summary>
        private abstract class CalcEngine : MacEngineBase
        {
            protected ArraySegmentEx<float>  m_iqRawData;
            protected double                 m_sampleInterval;
            protected int                    m_acquisitionPoints;

            public ArraySegmentEx<float> IqRawData
            {
                get
                {
                    return m_iqRawData;
                }

                set
                {
                    m_iqRawData = value;
                }
            }

            public double SampleInterval
            {
                get
                {
                    return m_sampleInterval;
                }

                set
                {
                    m_sampleInterval = value;
                }
            }

            public int AcquisitionPoints
            {
                get
                {
                    return m_acquisitionPoints;
                }

                set
                {
                    m_acquisitionPoints = value;
                }
            }

            /// <summary>
            /// Raises Aborted. The derived engines abort their own handlers first and then call
            /// this.
            /// </summary>
            protected override void AbortTask()
            {
                SafeInvokeAbortedEvent(this, EventArgs.Empty);
            }

            /// <summary>
            /// Only raises Completed. AcpCalcEngine, RhoCalcEngine and QpskEvmCalcEngine override
            /// Execute without calling this base version.
            /// </summary>
            public override void Execute()
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }

            /// <summary>
            /// Clears the abort flag so a new run after an abort is not skipped by the m_Aborted
            /// checks.
            /// </summary>
            public override void Setup()
            {
                m_Aborted = false;
            }

            /// <summary>
            /// Engines keep no m_Variables entries of their own.
            /// </summary>
            protected override void ConstructVariables()
            {
            }
        }

        /// <summary>
        /// Computes channel power at the carrier and at ± offsets, from an FFT spectrum of the IQ
        /// capture or from a swept trace. Each result is RRC-weighted unless filtering is skipped.
        /// </summary>
        private class AcpCalcEngine : CalcEngine
        {
            /// <summary>
            /// Switches between single, list and multiple handling in Execute.
            /// </summary>
            private AcqMethod               m_acqMethod;

            /// <summary>
            /// Number of hops in m_iqRawData and which one to slice. Together they choose the
            /// GetPartialTrace segment.
            /// </summary>
            private int                     m_numFreqSegments = 1;
            private int                     m_freqSegmentIndex;

            private int                     m_fftLength = 4096;

            private bool                    m_skipRrcFilter;

            private double                  m_span;
            private double                  m_centerFrequency;
            private double                  m_rrcFilterAlpha;

            private double                  m_calcOffset;
            private double                  m_calcLength;

            private double                  m_resBw;

            /// <summary>
            /// Working buffers: one slice of IQ, the running linear spectrum, and the averaged log
            /// spectrum exposed as SpectrumTrace.
            /// </summary>
            private ArraySegmentEx<float>    m_partialIqRawData = new ArraySegmentEx<float>();
            private ArraySegmentEx<float>    m_fftDataInVolts;
            private ArraySegmentEx<float>    m_linSpectrumTrace = new ArraySegmentEx<float>();
            private ArraySegmentEx<float>    m_averagedSpectrumTrace = new ArraySegmentEx<float>();
            /// <summary>
            /// Channel powers in the index order stored into CwcdResults, and the two positive
            /// offsets used for the ± pairs.
            /// </summary>
            private double[]                 m_channelPowerTable;
            private double[]                 m_offsetFrequencies;

            private FftConductor             m_fftConductor;
            private ResultsConductor         m_resultsConductor;

            private ChannelPowerEngine       m_channelPowerEngine;
            private FreqDomainFilterEngine   m_rrcFilterEngine;
            private bool m_disposed;

            /// <summary>
            /// Prepares or releases the FFT and results conductors, and always empties the three
            /// working buffers so no earlier spectrum survives.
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
                    if (value)
                    {
                        m_fftConductor.PrepareResources();
                        m_resultsConductor.PrepareResources();
                    }
                    else
                    {
                        m_fftConductor.ReleaseResources();
                        m_resultsConductor.ReleaseResources();
                    }
                    m_partialIqRawData.Resize(0);
                    m_linSpectrumTrace.Resize(0);
                    m_averagedSpectrumTrace.Resize(0);
                }
            }

            /// <summary>
            /// Averaged log spectrum. In multiple mode CalcAcpForSweptTrace writes the swept trace
            /// straight into it.
            /// </summary>
            public ArraySegmentEx<float> SpectrumTrace
            {
                get
                {
                    return m_averagedSpectrumTrace;
                }
            }

            public AcqMethod AcquisitionMethod
            {
                get
                {
                    return m_acqMethod;
                }
                set 
                {
                    m_acqMethod = value;
                }
            }

            public int NumFreqSegments
            {
                get
                {
                    return m_numFreqSegments;
                }

                set
                {
                    m_numFreqSegments = value;
                }
            }

            /// <summary>
            /// Segment of the capture to analyse, set per hop by ProcessIqData.
            /// </summary>
            public int FreqSegmentIndex
            {
                get
                {
                    return m_freqSegmentIndex;
                }

                set
                {
                    m_freqSegmentIndex = value;
                }
            }

            public bool SkipRrcFilter
            {
                get
                {
                    return m_skipRrcFilter;
                }

                set
                {
                    m_skipRrcFilter = value;
                }
            }

            public double Span
            {
                get
                {
                    return m_span;
                }

                set
                {
                    m_span = value;
                }
            }

            public double CenterFrequency
            {
                get
                {
                    return m_centerFrequency;
                }

                set
                {
                    m_centerFrequency = value;
                }
            }

            public double RrcFilterAlpha
            {
                get
                {
                    return m_rrcFilterAlpha;
                }

                set
                {
                    m_rrcFilterAlpha = value;
                }
            }

            public int FftLength
            {
                get
                {
                    return m_fftLength;
                }

                set
                {
                    m_fftLength = value;
                }
            }

            /// <summary>
            /// Window offset and length in seconds within a hop, converted to whole samples in
            /// Execute.
            /// </summary>
            public double CalcOffset
            {
                get
                {
                    return m_calcOffset;
                }

                set
                {
                    m_calcOffset = value;
                }
            }

            public double CalcLength
            {
                get
                {
                    return m_calcLength;
                }

                set
                {
                    m_calcLength = value;
                }
            }

            /// <summary>
            /// Bin bandwidth used only in multiple mode.
            /// </summary>
            public double ResBw
            {
                get
                {
                    return m_resBw;
                }

                set
                {
                    m_resBw = value;
                }
            }

            /// <summary>
            /// Returns the internal two-element array, which SetupAcpCalcEngine overwrites in
            /// place.
            /// </summary>
            public double[] OffsetFrequencies
            {
                get
                {
                    return m_offsetFrequencies;
                }
            }

            public double[] ChannelPowerTable
            {
                get
                {
                    return m_channelPowerTable;
                }
            }

            /// <summary>
            /// Creates the FFT and results conductors, the channel-power engine and the RRC filter.
            /// The filter's capacity of 393,216 points matches the three-part spectrum buffers.
            /// </summary>
            public AcpCalcEngine()
                : base()
            {
                // FFT Conductor
                m_fftConductor = new FftConductor();
                m_fftConductor.AddParentArrayManagerObserver(this.ArrayManagerObserver);
                
                // Results Conductor
                m_resultsConductor = new ResultsConductor();
                m_resultsConductor.AddParentArrayManagerObserver(this.ArrayManagerObserver);
                
                // Channel Power Engine
                m_channelPowerEngine = new ChannelPowerEngine();

                // Root Raised Cosine Filter
                m_rrcFilterEngine = new FreqDomainFilterEngine(CombinedWcdma.MAX_FFT_POINTS * 3 );
                // The channel-power engine is not attached to the array-manager observer, unlike
                // the other three helpers.
                m_rrcFilterEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);

                // Five table entries, and default offsets of 5 MHz and 10 MHz until
                // SetupAcpCalcEngine overwrites them.
                m_channelPowerTable = new double [MAX_ACP_OFFSETS * 2 + 1];
                m_offsetFrequencies = new double[] {ACP_OFFSET_FREQ, 10e6};
            }

            /// <summary>
            /// Reserves one frequency of IQ (666,666 floats) and 393,216 floats for each spectrum
            /// buffer.
            /// </summary>
            protected override void OnAllocateArraySegments(object sender, EventArgs args)
            {
                base.OnAllocateArraySegments( sender, args );
                this.AllocSegment<float>(m_partialIqRawData, CombinedWcdma.MAX_ACQUISITION_POINTS_PER_FREQUENCY * 2);
                this.AllocSegment<float>(m_linSpectrumTrace, CombinedWcdma.MAX_FFT_POINTS * 3);
                this.AllocSegment<float>(m_averagedSpectrumTrace, CombinedWcdma.MAX_FFT_POINTS * 3);
            }

            /// <summary>
            /// Builds an averaged spectrum for the window (unless swept), then fills each table
            /// position with its channel power or -999. Returns early on abort, leaving earlier
            /// table values.
            /// </summary>
            public override void Execute()
            {
                if (m_Aborted)
                {
                    return;
                }

                double ifbw;
                double enbw;

                // Window conversion truncates to whole samples. For example, 91.023 µs at 100 ns
                // gives 910 points.
                var calcLengthInPoints = (int)(m_calcLength / m_sampleInterval);
                var calcOffsetInPoints = (int)(m_calcOffset / m_sampleInterval);
                
                // The window is cut into slices of at most one FFT length, and the slices' spectra
                // are averaged.
                var numSlices = 0;
                var slice = 0;
                ArraySegmentEx<float> spec = null;
                
                switch (m_acqMethod)
                {
                case AcqMethod.SingleAcquisition:
                    
                    // A window shorter than the FFT is one slice of the whole window. With 910
                    // points and a 4096-point FFT: one slice of 910 points.
                    if (calcLengthInPoints < m_fftLength)
                    {
                        numSlices = 1;
                        slice = calcLengthInPoints;
                    }
                    else
                    {
                        // Otherwise whole FFT-length slices and any remainder is dropped. 10,000
                        // points with 4096 gives two slices.
                        numSlices = (int)Math.Floor((double)(calcLengthInPoints / (double)m_fftLength));
                        slice = m_fftLength;
                    }

                    for ( var i = 0; i < numSlices; ++i )
                    {
                        if (m_Aborted)
                        {
                            return;
                        }

                        // Slice i starts (offset + i × slice) samples into this hop's segment;
                        // both values are doubled to floats.
                        GetPartialTrace(m_iqRawData, m_partialIqRawData,
                            this.m_freqSegmentIndex, m_numFreqSegments,
                            (calcOffsetInPoints + i * slice) * 2, slice * 2);

                        // The sample rate is recomputed for the current span before each FFT.
                        m_resultsConductor.CalculateSampleRate(m_sampleInterval, m_span);
                        DoFft(m_fftLength, slice);

                        // The first slice initializes the running linear spectrum. Later slices
                        // are passed in with the running trace so they are combined into it.
                        if (i == 0)
                        {
                            m_resultsConductor.CalculateFftResults(m_fftDataInVolts);
                            spec = m_resultsConductor.FftData_MagSqr;
                            
                            var specLength = spec.Length;
                            // Only the averaged buffer is resized here, to the FFT spectrum
                            // length.
                            if (m_averagedSpectrumTrace.Length != specLength)
                            {
                                m_averagedSpectrumTrace.Resize(specLength);
                            }
                            spec.CopyTo(m_linSpectrumTrace);
                        }
                        else
                        {
                            m_resultsConductor.CalculateFftResults(m_fftDataInVolts, m_linSpectrumTrace, 0);
                        }
                    }

                    // Divides the running trace by the slice count and converts it to log,
                    // producing SpectrumTrace.
                    ResultsConductor.DivideAndConvertToLog10(m_linSpectrumTrace, m_averagedSpectrumTrace, numSlices);

                    // Bin bandwidth: sample rate over half the windowed data length. 7.68 MHz over
                    // 8192 / 2 = 4096 gives 1875 Hz.
                    ifbw = m_resultsConductor.SampleRate / (m_fftConductor.WindowedData.Length / 2);
                    enbw = m_fftConductor.ENBW;
                    break;

                // List mode takes three captures per hop (left, right, carrier) and places their
                // spectra side by side into one 15 MHz trace.
                case AcqMethod.ListAcquisition:
                    if (calcLengthInPoints < m_fftLength)
                    {
                        numSlices = 1;
                        slice = calcLengthInPoints;
                    }
                    else
                    {
                        // Slice count follows the same rule as single mode.
                        numSlices = (int)Math.Floor((double)(calcLengthInPoints / (double)m_fftLength));
                        slice = m_fftLength;
                    }

                    for ( var i = 0; i < numSlices; ++i )
                    {
                        if (m_Aborted)
                        {
                            return;
                        }

                        // Left Channel
                        GetPartialTrace(m_iqRawData, m_partialIqRawData,
                            this.m_freqSegmentIndex * 3, m_numFreqSegments * 3,
                            (calcOffsetInPoints + i * slice) * 2, slice * 2); 
                    
                        // Each third is analysed over a 5 MHz span, matching the 5 MHz list steps.
                        m_resultsConductor.CalculateSampleRate(m_sampleInterval, ACP_OFFSET_FREQ);
                        DoFft(m_fftLength, slice);
                    
                        // The first slice sizes both buffers to three spectra. spec keeps the
                        // object obtained here and is copied again after each new
                        // CalculateFftResults call.
                        if (i == 0)
                        {
                            m_resultsConductor.CalculateFftResults(m_fftDataInVolts);
                            
                            spec = m_resultsConductor.FftData_MagSqr;
                            // Three pieces: left at 0, carrier at spec.Length, right at 2 ×
                            // spec.Length.
                            var specLength = spec.Length * 3;
                            if (m_linSpectrumTrace.Length != specLength)
                            {
                                m_linSpectrumTrace.Resize(specLength);
                                m_averagedSpectrumTrace.Resize(specLength);
                            }
                            spec.CopyTo(m_linSpectrumTrace, 0);
                        }
                        else
                        {
                            m_resultsConductor.CalculateFftResults(m_fftDataInVolts, m_linSpectrumTrace, 0);
                        }

                        // Right Channel
                        GetPartialTrace(m_iqRawData, m_partialIqRawData,
                            this.m_freqSegmentIndex * 3 + 2, m_numFreqSegments * 3,
                            (calcOffsetInPoints + i * slice) * 2, slice * 2);
                        
                        // The right capture (segment 3k+2) fills the last third of the trace.
                        m_resultsConductor.CalculateSampleRate(m_sampleInterval, ACP_OFFSET_FREQ);
                        DoFft(m_fftLength, slice);
                        
                        if (i == 0)
                        {
                            m_resultsConductor.CalculateFftResults(m_fftDataInVolts);
                            // The first slice copies the new FFT data into the right third; later
                            // slices combine into it.
                            spec.CopyTo(m_linSpectrumTrace, spec.Length * 2);
                        }
                        else
                        {
                            m_resultsConductor.CalculateFftResults(m_fftDataInVolts, m_linSpectrumTrace, spec.Length * 2);
                        }

                        // Center Channel
                        GetPartialTrace(m_iqRawData, m_partialIqRawData,
                            this.m_freqSegmentIndex * 3 + 1, m_numFreqSegments * 3,
                            (calcOffsetInPoints + i * slice) * 2, slice * 2);
                        
                        m_resultsConductor.CalculateSampleRate(m_sampleInterval, ACP_OFFSET_FREQ);
                        DoFft(m_fftLength, slice);
                        
                        if (i == 0)
                        {
                            m_resultsConductor.CalculateFftResults(m_fftDataInVolts);
                            // The carrier capture (segment 3k+1) fills the middle third, processed
                            // last.
                            spec.CopyTo(m_linSpectrumTrace, spec.Length);
                        }
                        else
                        {
                            m_resultsConductor.CalculateFftResults(m_fftDataInVolts, m_linSpectrumTrace, spec.Length);
                        }
                    }
                    
                    // Average spec
                    ResultsConductor.DivideAndConvertToLog10(m_linSpectrumTrace, m_averagedSpectrumTrace, numSlices);
                    
                    // Same bin-bandwidth formula; the windowed length comes from the carrier's
                    // FFT, the last one run.
                    ifbw = m_resultsConductor.SampleRate / (m_fftConductor.WindowedData.Length / 2);
                    enbw = m_fftConductor.ENBW;
                    break;

                // The swept trace needs no FFT. Its RBW is the bin bandwidth and the
                // noise-bandwidth ratio is fixed at 1.06.
                case AcqMethod.MultipleAcquisition:
                default:
                    ifbw = m_resBw;
                    enbw = 1.06;
                    break;
                }

                if (m_Aborted)
                {
                    return;
                }

                double offsetFrequency;
                // Entry 0 is the carrier. Entries 1 and 3 are −offset[0] and −offset[1]; entries 2
                // and 4 are +offset[0] and +offset[1], since (i − 1) / 2 gives 0, 0, 1, 1.
                for ( var i = 0; i < MAX_ACP_OFFSETS * 2 + 1; ++i )
                {
                    switch (i)
                    {
                        case 0:
                            offsetFrequency = 0;
                            break;
                        case 1:
                        case 3:
                            offsetFrequency = (-1) * m_offsetFrequencies[(i - 1) / 2];
                            break;
                        case 2:
                        case 4:
                            offsetFrequency = m_offsetFrequencies[(i - 1) / 2];
                            break;
                        default:
                            offsetFrequency = 0;
                            break;
                        }
                    
                    // A channel is computed only if it lies fully inside the span. With a 25 MHz
                    // span, 10 MHz + 1.92 MHz ≤ 12.5 MHz qualifies; with 6 MHz, 5 MHz + 1.92 MHz >
                    // 3 MHz does not; zero offsets are skipped.
                    if (i == 0 || (offsetFrequency != 0 && // Center Channel
                        Math.Abs(offsetFrequency) + (ACP_INTEG_BW / 2) <= m_span / 2)) // Adjacent Channel
                    {
                        // Without RRC weighting the averaged spectrum is integrated directly.
                        if ( m_skipRrcFilter )
	                    {
	                        m_channelPowerEngine.TraceDataArraySegmentFloat = m_averagedSpectrumTrace;
	                    }
	                    else
	                    {
	                        // The RRC filter is centred on this channel's offset, and its output
	                        // becomes the channel-power input.
	                        SetupRrcFilterEngine( offsetFrequency, ifbw );
	                        m_rrcFilterEngine.Execute();
	                        m_channelPowerEngine.TraceDataArraySegmentFloat = m_rrcFilterEngine.OutSpectrumArraySegmentFloat;
	                    }

	                    // The channel's absolute centre is the hop's carrier plus the offset.
	                    SetupChannelPowerEngine( m_centerFrequency + offsetFrequency, ifbw, enbw );
						m_channelPowerEngine.Execute( typeof( ArraySegmentEx<float> ) );
						
						m_channelPowerTable[i] = m_channelPowerEngine.ChannelPower;
                    }
                    else
                    {
                        // Channels outside the span, or with a zero offset, are recorded as -999.
                        m_channelPowerTable[i] = -999;
                    }
                }
            }

            /// <summary>
            /// Runs a Kaiser-windowed FFT of the current slice, with the window length set to the
            /// slice and the transform length to the FFT length.
            /// </summary>
            private void DoFft(int fftLength, int windowLength)
            {
                m_fftConductor.RawDataInterval =  m_sampleInterval;
                m_fftConductor.WindowShape = BackusDsp.WindowType.kKaiser4pt46;
                m_fftConductor.FftLengthInPoints = fftLength;
                m_fftConductor.WindowLengthInPoints = windowLength;
                
                // Trims the slice to exactly windowLength samples (two floats each) if the copy
                // left it longer.
                if (m_partialIqRawData.Length > windowLength * 2)
                {
                    m_partialIqRawData.Resize(windowLength * 2);
                }
                m_fftConductor.RawData = m_partialIqRawData;

                m_fftDataInVolts = m_fftConductor.Go();
            }

            /// <summary>
            /// Configures integration over one channel of the current spectrum, whose frequency
            /// limits are the carrier ± span / 2. For example, 2.14 GHz with 25 MHz spans
            /// 2.1275–2.1525 GHz.
            /// </summary>
            private void SetupChannelPowerEngine(double channelCenterFrequency, double rbw, double noiseBwRatio)
            {
                m_channelPowerEngine.IbwCenterFrequency     = channelCenterFrequency;
                m_channelPowerEngine.Enabled                = true;
                m_channelPowerEngine.TraceStartFrequency    = m_centerFrequency - (m_span / 2);
                m_channelPowerEngine.TraceStopFrequency     = m_centerFrequency + (m_span / 2);
                m_channelPowerEngine.ResolutionBW           = rbw;
                // PSD bandwidth 3.84 MHz; the integration bandwidth below widens to 3.84 × (1 +
                // alpha) with RRC filtering on, 4.6848 MHz for alpha 0.22.
                m_channelPowerEngine.PsdBW                  = ACP_INTEG_BW;
                m_channelPowerEngine.NoiseBW                = noiseBwRatio;
				
				// IBW is wider than PSD BW in case of RRC filtering.
				// Partial power of rolloff area is added to the power.
				var integratedBwValue = 1.0;
				
				if (!m_skipRrcFilter)
				{
					integratedBwValue += m_rrcFilterAlpha;
				}
				m_channelPowerEngine.IntegrationBW          = ACP_INTEG_BW * integratedBwValue;
                
                m_channelPowerEngine.Setup();
            }

            /// <summary>
            /// Sets up RRC weighting of the averaged spectrum around one channel offset, with the
            /// roll-off reduced as the RBW nears the reference bandwidth.
            /// </summary>
            private void SetupRrcFilterEngine(double offsetFrequency, double rbw)
            {
                m_rrcFilterEngine.Enabled                   = true;
                m_rrcFilterEngine.CenterFrequency           = m_centerFrequency;
                m_rrcFilterEngine.Span                      = m_span;
                m_rrcFilterEngine.FilterType                = FreqDomainFilterEngine.FilterShape.RRC;
                m_rrcFilterEngine.SymbolRate                = ACP_INTEG_BW;
                m_rrcFilterEngine.FilterOffset              = offsetFrequency;                       
    
                // Reference bandwidth 3.84e6 × (ln 2 / 2)² ≈ 3.84e6 × 0.1201 ≈ 461 kHz.
                var enbw = (ACP_INTEG_BW) * MathUtilities.Square(Math.Log(2.0) / 2);
                // Roll-off is alpha × (1 − (rbw / ref)⁴). An RBW of half the reference gives 0.22
                // × (1 − 0.0625) = 0.206.
                if (enbw > rbw)
                {
                    m_rrcFilterEngine.RollOffFactor =
                        m_rrcFilterAlpha * (1 - Math.Pow((rbw / enbw), 4));
                }
                else // bypassing filter
                {
                    // At or above the reference bandwidth the roll-off becomes zero.
                    m_rrcFilterEngine.RollOffFactor = 0;   
                }     
                
                // The filter reads the whole averaged trace; every point counts as valid.
                m_rrcFilterEngine.InSpectrumArraySegmentFloat = m_averagedSpectrumTrace; 
                m_rrcFilterEngine.ValidSweptPoints = m_averagedSpectrumTrace.Length;
                m_rrcFilterEngine.NumberOfPoints = m_averagedSpectrumTrace.Length;

                m_rrcFilterEngine.Setup();
            }

            /// <summary>
            /// Aborts the channel-power and filter engines before the base raises Aborted.
            /// </summary>
            protected override void AbortTask()
            {
                m_channelPowerEngine.Abort();
                m_rrcFilterEngine.Abort();
                base.AbortTask ();
            }

            /// <summary>
            /// Disposes the conductors and engines once, clears references and calls the base
            /// dispose only the first time.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (m_disposed)
                    return;

                if (disposing)
                {
                    if (m_fftConductor != null)
                    {
                        m_fftConductor.Dispose();
                    }
                    
                    if (m_channelPowerEngine != null)
                    {
                        m_channelPowerEngine.Dispose();
                    }
                    
                    if (m_rrcFilterEngine!= null)
                    {
                        m_rrcFilterEngine.Dispose();
                    }

                    if (m_resultsConductor != null)
                    {
                        m_resultsConductor.Dispose();
                    }
                }

                m_fftConductor      = null;
                m_channelPowerEngine= null;
                m_rrcFilterEngine   = null;
                m_resultsConductor  = null;

                base.Dispose(disposing);
                m_disposed = true;
            }
        }

        /// <summary>
        /// Wraps the WCDMA demodulation handler. Setup copies parameters in, Execute runs the
        /// selected demodulation on one capture, then copies results, slot traces and downlink
        /// CPICH power out into the output table.
        /// </summary>
        private class RhoCalcEngine : CalcEngine
		{
            /// <summary>
            /// Demodulation handler, and the environment table that WcdmaCalcResults and
            /// CalcResultsRhoWcdmaMac use.
            /// </summary>
            private BebopRhoWcdmaHandler m_bebop;
            private Hashtable            m_calcEnvironment;

            /// <summary>
            /// CombinedWcdma sets both to the same m_Variables table in SetupRhoCalcEngine.
            /// </summary>
            private IVariables           m_inputVariables;
            private IVariables           m_outputVariables;

			/// <summary>
			/// Points at the current hop's CwcdResults trace array; ProcessIqData sets it before
			/// each Execute.
			/// </summary>
			private WcdmaBebopTracesSlot[] m_bebopTraces;

            /// <summary>
            /// Default downlink. Only ChangeDeviceType passes a different value to the handler
            /// after construction.
            /// </summary>
            private string               m_radioLink = CombinedWcdma.DOWNLINK_STRING;

			private bool m_disposed;

            /// <summary>
            /// Enables the handler and prepares or releases the calculation environment with it.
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
                    m_bebop.Enabled = value;

                    if (value)
                    {
                        WcdmaCalcResults.PrepareEnvironment( m_calcEnvironment );
                    }
                    else
                    {
                        WcdmaCalcResults.ReleaseEnvironment( m_calcEnvironment );
                    }
                }
            }

            public IVariables InputVariables
            {
                get
                {
                    return m_inputVariables;
                }
                set
                {
                    m_inputVariables = value;
                }
            }

            public string RadioLink
            {
                get
                {
                    return m_radioLink;
                }
                set
                {
                    m_radioLink = value;
                }
            }

            public IVariables OutputVariables
            {
                get
                {
                    return m_outputVariables;
                }

                set
                {
                    m_outputVariables = value;
                }
            }

            public WcdmaBebopTracesSlot[] BebopTraces
            {
                get
                {
                    return m_bebopTraces;
                }

                set
                {
                    m_bebopTraces = value;
                }
            }

			/// <summary>
			/// The handler is initialised for the default radio link and fifteen slots.
			/// </summary>
			public RhoCalcEngine( Agilent.SA.InstInterfaces.IBebopServer bebopServer ) : base()
            {
                m_bebop = new BebopRhoWcdmaHandler( true, bebopServer );
                m_bebop.Initialize(m_radioLink, NUM_OF_MAX_SLOTS_RHO);
                m_bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);

                // The environment is created once here and prepared or released by Enabled.
                m_calcEnvironment = new Hashtable ();
				WcdmaCalcResults.CreateEnvironment(m_calcEnvironment);
			}

			/// <summary>
			/// Reserves the environment's symbol and chip buffers at the same capacities
			/// CombinedWcdma uses.
			/// </summary>
			protected override void OnAllocateArraySegments( object sender, EventArgs args )
			{
				base.OnAllocateArraySegments( sender, args );
				WcdmaCalcResults.OnAllocateArraySegments( m_calcEnvironment, this.ArrayManagerObserver, MAX_SYMBOL_POINTS, CombinedWcdma.MAX_SYMBOL_POINTS, CombinedWcdma.MAX_CHIP_POINTS );
			}
			
            /// <summary>
            /// Parameters are copied into the handler before the handler's own Setup. The base
            /// Setup then clears the abort flag.
            /// </summary>
            public override void Setup()
            {
                SetupBebop();
                m_bebop.Setup();

                base.Setup();
            }

            /// <summary>
            /// Copies each demodulation parameter from the input table into the handler's table
            /// under the same key, forcing the test model to NO_MODEL and applying the engine's
            /// radio link.
            /// </summary>
            private void SetupBebop()
            {
                m_bebop.Variables[NameStrings.testModelId].Value = WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL;
                m_bebop.RadioLink                                   = m_radioLink;

                m_bebop.Variables[NameStrings.ddwnlinkPrimaryScramblingCodeNumber].Value      = m_inputVariables[NameStrings.ddwnlinkPrimaryScramblingCodeNumber].Value;
                m_bebop.Variables[NameStrings.uplinkLongScramblingCodeNumber].Value           = m_inputVariables[NameStrings.uplinkLongScramblingCodeNumber].Value;
                m_bebop.Variables[NameStrings.hsdpaConstellationVersion].Value                = m_inputVariables[NameStrings.hsdpaConstellationVersion].Value;
                m_bebop.Variables[NameStrings.iorQBurst].Value                                 = m_inputVariables[NameStrings.iorQBurst].Value;
                m_bebop.Variables[NameStrings.activeFlagUserEntryV].Value                    = m_inputVariables[NameStrings.activeFlagUserEntryV].Value;
                m_bebop.Variables[NameStrings.activeIdMode].Value                             = m_inputVariables[NameStrings.activeIdMode].Value;
                m_bebop.Variables[NameStrings.activeIdPowerThresholdInDB].Value              = m_inputVariables[NameStrings.activeIdPowerThresholdInDB].Value;
                m_bebop.Variables[NameStrings.alpha].Value                                   = m_inputVariables[NameStrings.alpha].Value;
                m_bebop.Variables[NameStrings.skipRxFilter].Value                                = m_inputVariables[NameStrings.skipRxFilter].Value;
                m_bebop.Variables[NameStrings.analysisMode].Value                         = m_inputVariables[NameStrings.analysisMode].Value;
                m_bebop.Variables[NameStrings.calculateEvmWithoutHeadAndTail].Value       = m_inputVariables[NameStrings.calculateEvmWithoutHeadAndTail].Value;
                m_bebop.Variables[NameStrings.channelAnalysisPhaseOffset].Value             = m_inputVariables[NameStrings.channelAnalysisPhaseOffset].Value;
                m_bebop.Variables[NameStrings.codeLevelForPkCDE].Value                     = m_inputVariables[NameStrings.codeLevelForPkCDE].Value;
                m_bebop.Variables[NameStrings.codeWordLength].Value                       = m_inputVariables[NameStrings.codeWordLength].Value;
                m_bebop.Variables[NameStrings.compensateIqImpairments].Value               = m_inputVariables[NameStrings.compensateIqImpairments].Value;
                // Code index and level, and the minimum code levels, are cast to int during the
                // copy. The mod-format ID mode is cast to its enum type.
                m_bebop.Variables[NameStrings.demodAnalysisCodeIndex].Value                 = (int)m_inputVariables[NameStrings.demodAnalysisCodeIndex].Value;
                m_bebop.Variables[NameStrings.demodAnalysisCodeLevel].Value                 = (int)m_inputVariables[NameStrings.demodAnalysisCodeLevel].Value;
                m_bebop.Variables[NameStrings.demodAnalysisIqPart].Value                    = m_inputVariables[NameStrings.demodAnalysisIqPart].Value;
                m_bebop.Variables[NameStrings.demodAnalysisPcgInterval].Value               = m_inputVariables[NameStrings.demodAnalysisPcgInterval].Value;
                m_bebop.Variables[NameStrings.demodAnalysisPcgOffset].Value                 = m_inputVariables[NameStrings.demodAnalysisPcgOffset].Value;
                m_bebop.Variables[NameStrings.derivedSpecFlag].Value                        = m_inputVariables[NameStrings.derivedSpecFlag].Value;
                m_bebop.Variables[NameStrings.desiredSlotIndex].Value                        = m_inputVariables[NameStrings.desiredSlotIndex].Value;
                m_bebop.Variables[NameStrings.disableFrequencyCompensation].Value           = m_inputVariables[NameStrings.disableFrequencyCompensation].Value;
                m_bebop.Variables[NameStrings.disablePhaseCompensation].Value               = m_inputVariables[NameStrings.disablePhaseCompensation].Value;
                m_bebop.Variables[NameStrings.disableSlotBySlotFreqCompen].Value            = m_inputVariables[NameStrings.disableSlotBySlotFreqCompen].Value;
                m_bebop.Variables[NameStrings.doPreFrequencyEstimationFlag].Value           = m_inputVariables[NameStrings.doPreFrequencyEstimationFlag].Value;
                m_bebop.Variables[NameStrings.enableDemodOnlyMode].Value                    = m_inputVariables[NameStrings.enableDemodOnlyMode].Value;
                m_bebop.Variables[NameStrings.enableHsdpaFeatures].Value                    = m_inputVariables[NameStrings.enableHsdpaFeatures].Value;
                m_bebop.Variables[NameStrings.enableMultiChannelTimingCompensation].Value   = m_inputVariables[NameStrings.enableMultiChannelTimingCompensation].Value;
                m_bebop.Variables[NameStrings.estimateIqImpairments].Value                  = m_inputVariables[NameStrings.estimateIqImpairments].Value;
                m_bebop.Variables[NameStrings.evmIncludingIqOffset].Value                   = m_inputVariables[NameStrings.evmIncludingIqOffset].Value;
                m_bebop.Variables[NameStrings.iqVectorRatio].Value                            = m_inputVariables[NameStrings.iqVectorRatio].Value;
                m_bebop.Variables[NameStrings.leastSignificantBitFirst].Value               = m_inputVariables[NameStrings.leastSignificantBitFirst].Value;
                m_bebop.Variables[NameStrings.mAryModemPhaseOffset].Value                   = m_inputVariables[NameStrings.mAryModemPhaseOffset].Value;
                m_bebop.Variables[NameStrings.maximumCodeLevel].Value                       = m_inputVariables[NameStrings.maximumCodeLevel].Value;
                m_bebop.Variables[NameStrings.minimumCodeLevelDownlink].Value               = (int)m_inputVariables[NameStrings.minimumCodeLevelDownlink].Value;
                m_bebop.Variables[NameStrings.minimumCodeLevelUplink].Value                 = (int)m_inputVariables[NameStrings.minimumCodeLevelUplink].Value;
                m_bebop.Variables[NameStrings.modFormatIdMode].Value                       = (WcdmaDemodCommon.ModFormatIDModeType)m_inputVariables[NameStrings.modFormatIdMode].Value;
                m_bebop.Variables[NameStrings.modFormatUserEntryV].Value                     = m_inputVariables[NameStrings.modFormatUserEntryV].Value;
                m_bebop.Variables[NameStrings.multiCarrierFilter].Value                     = m_inputVariables[NameStrings.multiCarrierFilter].Value;
                m_bebop.Variables[NameStrings.pnOffset].Value                                  = m_inputVariables[NameStrings.pnOffset].Value;
                m_bebop.Variables[NameStrings.powerBurst].Value                                = m_inputVariables[NameStrings.powerBurst].Value;
                m_bebop.Variables[NameStrings.hsdpcchBurst].Value                              = m_inputVariables[NameStrings.hsdpcchBurst].Value;
                m_bebop.Variables[NameStrings.preambleSignature].Value                        = m_inputVariables[NameStrings.preambleSignature].Value;
                m_bebop.Variables[NameStrings.signalChipRate].Value                         = m_inputVariables[NameStrings.signalChipRate].Value;
                m_bebop.Variables[NameStrings.spectralInversion].Value                        = m_inputVariables[NameStrings.spectralInversion].Value;
                m_bebop.Variables[NameStrings.stateCodeWordBitV].Value                        = m_inputVariables[NameStrings.stateCodeWordBitV].Value;
                m_bebop.Variables[NameStrings.suppressSchFlag].Value                       = m_inputVariables[NameStrings.suppressSchFlag].Value;
                m_bebop.Variables[NameStrings.symbolBasedSyncCodeIndex].Value                = m_inputVariables[NameStrings.symbolBasedSyncCodeIndex].Value;
                m_bebop.Variables[NameStrings.symbolBasedSyncCodeLevel].Value                = m_inputVariables[NameStrings.symbolBasedSyncCodeLevel].Value;
                m_bebop.Variables[NameStrings.syncModeSelectionDownlink].Value               = m_inputVariables[NameStrings.syncModeSelectionDownlink].Value;
                m_bebop.Variables[NameStrings.syncModeSelectionUplink].Value                 = m_inputVariables[NameStrings.syncModeSelectionUplink].Value;
                m_bebop.Variables[NameStrings.syncSlotFormat].Value                           = m_inputVariables[NameStrings.syncSlotFormat].Value;
                m_bebop.Variables[NameStrings.syncWithInvertedSch].Value                      = m_inputVariables[NameStrings.syncWithInvertedSch].Value;
                m_bebop.Variables[NameStrings.tdpchDetectionMode].Value                     = m_inputVariables[NameStrings.tdpchDetectionMode].Value;
                m_bebop.Variables[NameStrings.tdpchUserEntryValue].Value                      = m_inputVariables[NameStrings.tdpchUserEntryValue].Value;
                m_bebop.Variables[NameStrings.totalNumSlots].Value                            = m_inputVariables[NameStrings.totalNumSlots].Value;
                m_bebop.Variables[NameStrings.txDiversityMode].Value                          = m_inputVariables[NameStrings.txDiversityMode].Value;
                m_bebop.Variables[NameStrings.useClientCodeWords].Value                       = m_inputVariables[NameStrings.useClientCodeWords].Value;
                m_bebop.Variables[NameStrings.useMultiChannelEstimator].Value              = m_inputVariables[NameStrings.useMultiChannelEstimator].Value;
            }
            
            /// <summary>
            /// Runs the demodulation selected by flow mode and STTD mode on the current capture. It
            /// then copies results and per-slot traces, and for downlink computes CPICH power;
            /// abort checks stop it between stages.
            /// </summary>
            public override void Execute()
            {
                if (m_Aborted)
                {
                    return;
                }
                
                m_bebop.Data = m_iqRawData;
                m_bebop.AcquisitionPoints = m_acquisitionPoints;
                // The handler's sampling frequency comes from the real acquisition, not from the
                // SamplingFrequency setting.
                m_bebop.SamplingFrequency = (1.0 / m_sampleInterval);

                // Slot-by-slot flow runs STTD measurement or composite analysis; other flow modes
                // run symbol demodulation.
                if ((RhoWcdmaMac.DemodFlowModeType)m_inputVariables[NameStrings.demodFlowMode].Value == RhoWcdmaMac.DemodFlowModeType.SLOT_BY_SLOT)
                {
                    if ((bool)m_inputVariables[NameStrings.SttdMode].Value)
                    {
                        m_bebop.ExecuteTaskSttdMeasure();
                        m_outputVariables[NameStrings.SttdDiffResultValid].Value = m_bebop.SttdDiffResultValid;
                    }
                    else
                    {
                        m_bebop.ExecuteTaskCompositeAnalysis();    
                    }
                }
                else
                {
                    m_bebop.ExecuteTaskDemodSymbol();
                }

                if (m_Aborted)
                {
                    return;
                }

                // Results are copied before the calculations below, which read them from the
                // output table.
                CopyResultsFromBebop();
                
				m_outputVariables[NameStrings.errorCompositeAnalysisInSlot].Value = m_bebop.ErrorCompositeAnalysisInSlot;
				
				// The slot table is stored before CalcResultsRhoWcdmaMac.Execute and the per-slot
				// loop read it.
				m_outputVariables[NameStrings.TracesSlot].Value = m_bebop.Variables[NameStrings.TracesSlot].Value;
				
				CalcResultsRhoWcdmaMac.Execute(m_radioLink, m_outputVariables, m_calcEnvironment);

                if (m_Aborted)
                {
                    return;
                }

                // The slot count is read from the output table, which is the same m_Variables
                // table that SetupTask filled, so it stays within 1..15.
                var totalNumSlots = (int)m_outputVariables[NameStrings.totalNumSlots].Value;
                var isDownlink = m_radioLink == CombinedWcdma.DOWNLINK_STRING;
				var isActiveSlotV = (bool[])m_outputVariables[NameStrings.IsActiveSlotVr].Value;
				var outTraces = (Variables)m_outputVariables[NameStrings.TracesSlot].Value;

                // Only active slots are stored. Entries for inactive slots keep whatever an
                // earlier run left.
                for (var slotIndex = 0; slotIndex < totalNumSlots;  ++slotIndex)
                {
					if (isActiveSlotV[slotIndex])
					{
						var bebopSv = (Variables)outTraces[slotIndex];
						m_bebopTraces[slotIndex].StoreTracesSlot(bebopSv, isDownlink);
					}
                }
                
                // Runs after the traces are stored, because it reads NormalizedCDPV from them.
                if (isDownlink)
                {
                    CalculateCpichPower();
                }
            }

            /// <summary>
            /// Pushes only the PCG offset to the handler, reruns its slot-offset update and
            /// recalculates results. Per-slot traces in CwcdResults and CPICH power are not
            /// refreshed.
            /// </summary>
            public void UpdateSlotOffset()
            {
                m_bebop.Variables[NameStrings.demodAnalysisPcgOffset].Value = m_inputVariables[NameStrings.demodAnalysisPcgOffset].Value;

                m_bebop.ExecuteTaskSlotOffsetUpdate();
				m_outputVariables[NameStrings.TracesSlot].Value = m_bebop.Variables[NameStrings.TracesSlot].Value;
				CalcResultsRhoWcdmaMac.Execute(m_radioLink, m_outputVariables, m_calcEnvironment);
            }

            /// <summary>
            /// Copies the handler's results into the output table key by key, updating existing
            /// entries or adding missing ones.
            /// </summary>
            private void CopyResultsFromBebop()
            {
                CopyValueFromBebop(NameStrings.activeChannelListV, NameStrings.activeChannelListV);
                CopyValueFromBebop(NameStrings.burstedChannelFlag, NameStrings.burstedChannelFlag);

                CopyValueFromBebop(NameStrings.channelAnalysisDemodulatedSymbolBV,  NameStrings.channelAnalysisDemodulatedSymbolBV);
                CopyValueFromBebop(NameStrings.channelAnalysisDemodulatedSymbolBVCwl, NameStrings.channelAnalysisDemodulatedSymbolBVCwl);
                CopyValueFromBebop(NameStrings.channelAnalysisDespreadSymbolPowerV, NameStrings.channelAnalysisDespreadSymbolPowerV);
                CopyValueFromBebop(NameStrings.channelAnalysisDespreadSymbolV, NameStrings.channelAnalysisDespreadSymbolV);
                CopyValueFromBebop(NameStrings.channelAnalysisModFormat, NameStrings.channelAnalysisModFormat);
                CopyValueFromBebop(NameStrings.detectedPreambleSignature, NameStrings.detectedPreambleSignature);
                CopyValueFromBebop(NameStrings.firstPcgIndex, NameStrings.firstPcgIndex);
                CopyValueFromBebop(NameStrings.globalDecisionPointV, NameStrings.globalDecisionPointV);
                CopyValueFromBebop(NameStrings.globalErrorV, NameStrings.globalErrorV);
                CopyValueFromBebop(NameStrings.globalEvmPointsPerDecision, NameStrings.globalEvmPointsPerDecision);
                CopyValueFromBebop(NameStrings.globalEVMV, NameStrings.globalEVMV);
                CopyValueFromBebop(NameStrings.globalGainImbalance, NameStrings.globalGainImbalance);
                CopyValueFromBebop(NameStrings.globalIqOffset, NameStrings.globalIqOffset);
                CopyValueFromBebop(NameStrings.globalMagnitudeErrorV, NameStrings.globalMagnitudeErrorV);
                CopyValueFromBebop(NameStrings.globalPeakEVM, NameStrings.globalPeakEVM);
                CopyValueFromBebop(NameStrings.globalPeakEvmIndex, NameStrings.globalPeakEvmIndex);
                CopyValueFromBebop(NameStrings.globalPeakMagErrorIndex, NameStrings.globalPeakMagErrorIndex);
                CopyValueFromBebop(NameStrings.globalPeakMagnitudeError, NameStrings.globalPeakMagnitudeError);
                CopyValueFromBebop(NameStrings.globalPeakPhaseError, NameStrings.globalPeakPhaseError);
                CopyValueFromBebop(NameStrings.globalPeakPhaseErrorIndex, NameStrings.globalPeakPhaseErrorIndex);
                CopyValueFromBebop(NameStrings.globalPhaseErrorV, NameStrings.globalPhaseErrorV);
                CopyValueFromBebop(NameStrings.globalPhaseOffsetInDegs, NameStrings.globalPhaseOffsetInDegs);
                CopyValueFromBebop(NameStrings.globalQuadratureError, NameStrings.globalQuadratureError);
                CopyValueFromBebop(NameStrings.globalReferenceV, NameStrings.globalReferenceV);
                CopyValueFromBebop(NameStrings.globalRho, NameStrings.globalRho);
                CopyValueFromBebop(NameStrings.globalRmsEVM, NameStrings.globalRmsEVM);
                CopyValueFromBebop(NameStrings.globalRmsFrequencyError, NameStrings.globalRmsFrequencyError);
                CopyValueFromBebop(NameStrings.globalRmsMagnitudeError, NameStrings.globalRmsMagnitudeError);
                CopyValueFromBebop(NameStrings.globalRmsPhaseError, NameStrings.globalRmsPhaseError);
                CopyValueFromBebop(NameStrings.modFormatListV, NameStrings.modFormatListV);
                CopyValueFromBebop(NameStrings.normalizedCDEV, NameStrings.normalizedCDEV);
                CopyValueFromBebop(NameStrings.normalizedCDPV, NameStrings.normalizedCDPV);
                CopyValueFromBebop(NameStrings.normalizedPschPowerInDb, NameStrings.normalizedPschPowerInDb);
                CopyValueFromBebop(NameStrings.normalizedSschPowerInDb, NameStrings.normalizedSschPowerInDb);
                CopyValueFromBebop(NameStrings.numActiveChannels, NameStrings.numActiveChannels);
                CopyValueFromBebop(NameStrings.peakActiveCdeCodeIndex, NameStrings.peakActiveCdeCodeIndex);
                CopyValueFromBebop(NameStrings.peakActiveCdeCodeLevel, NameStrings.peakActiveCdeCodeLevel);
                CopyValueFromBebop(NameStrings.peakActiveCdeIqPart, NameStrings.peakActiveCdeIqPart);
                CopyValueFromBebop(NameStrings.peakActiveCdeValue, NameStrings.peakActiveCdeValue);
                CopyValueFromBebop(NameStrings.pschIsInverted, NameStrings.pschIsInverted);
                // The handler's key for this value is "runSCHProjection", written differently from
                // the output key.
                CopyValueFromBebop("runSCHProjection", NameStrings.RunSCHProjection);
                CopyValueFromBebop(NameStrings.sschIsInverted, NameStrings.sschIsInverted);
                CopyValueFromBebop(NameStrings.syncSlotFormatUsed, NameStrings.syncSlotFormatUsed);
                CopyValueFromBebop(NameStrings.symbolDecisionPointV, NameStrings.symbolDecisionPointV);
                CopyValueFromBebop(NameStrings.symbolEVMV, NameStrings.symbolEVMV);
                CopyValueFromBebop(NameStrings.symbolErrorV, NameStrings.symbolErrorV);
                CopyValueFromBebop(NameStrings.symbolMagnitudeErrorV, NameStrings.symbolMagnitudeErrorV);
                CopyValueFromBebop(NameStrings.symbolPeakEvm, NameStrings.symbolPeakEvm);
                CopyValueFromBebop(NameStrings.symbolPeakEvmIndex, NameStrings.symbolPeakEvmIndex);
                CopyValueFromBebop(NameStrings.symbolPeakMagErrorIndex, NameStrings.symbolPeakMagErrorIndex);
                CopyValueFromBebop(NameStrings.symbolPeakMagnitudeError, NameStrings.symbolPeakMagnitudeError);
                CopyValueFromBebop(NameStrings.symbolPeakPhaseError, NameStrings.symbolPeakPhaseError);
                CopyValueFromBebop(NameStrings.symbolPeakPhaseErrorIndex, NameStrings.symbolPeakPhaseErrorIndex);
                CopyValueFromBebop(NameStrings.symbolPhaseErrorV, NameStrings.symbolPhaseErrorV);
                CopyValueFromBebop(NameStrings.symbolPowerOnOffBV, NameStrings.symbolPowerOnOffBV);
                CopyValueFromBebop(NameStrings.symbolPowerOnOffBVCwl, NameStrings.symbolPowerOnOffBVCwl);
                CopyValueFromBebop(NameStrings.symbolReferenceV, NameStrings.symbolReferenceV);
                CopyValueFromBebop(NameStrings.symbolRho, NameStrings.symbolRho);
                CopyValueFromBebop(NameStrings.symbolRmsEvm, NameStrings.symbolRmsEvm);
                CopyValueFromBebop(NameStrings.symbolRmsMagnitudeError, NameStrings.symbolRmsMagnitudeError);
                CopyValueFromBebop(NameStrings.symbolRmsPhaseError, NameStrings.symbolRmsPhaseError);
                CopyValueFromBebop(NameStrings.syncFrequencyErrorInHz, NameStrings.syncFrequencyErrorInHz);
                CopyValueFromBebop(NameStrings.tdpchConfidenceLevelInPercent, NameStrings.tdpchConfidenceLevelInPercent);
                CopyValueFromBebop(NameStrings.tdpchNumPilotBits, NameStrings.tdpchNumPilotBits);
                CopyValueFromBebop(NameStrings.tdpchStatus, NameStrings.tdpchStatus);
                CopyValueFromBebop(NameStrings.tdpchValue, NameStrings.tdpchValue);
                CopyValueFromBebop(NameStrings.timeOffset, NameStrings.timeOffset);
                CopyValueFromBebop(NameStrings.totalPowerFullLengthInDBm, NameStrings.totalPowerFullLengthInDBm);
                CopyValueFromBebop(NameStrings.totalPowerInThisSlotInDBm, NameStrings.totalPowerInThisSlotInDBm);
                CopyValueFromBebop(NameStrings.unnormalizedCdev, NameStrings.unnormalizedCdev);
                CopyValueFromBebop(NameStrings.unnormalizedCdpv, NameStrings.unnormalizedCdpv);
                CopyValueFromBebop(NameStrings.unnormalizedPschPowerInDbm, NameStrings.unnormalizedPschPowerInDbm);
                CopyValueFromBebop(NameStrings.unnormalizedSschPowerInDbm, NameStrings.unnormalizedSschPowerInDbm);

            }
            
            /// <summary>
            /// Update if present, otherwise add, so the output table need not pre-register every
            /// key.
            /// </summary>
            private void CopyValueFromBebop(string srcKey, string dstKey)
            {
                if (m_outputVariables.Contains(dstKey))
                {
                    m_outputVariables[dstKey].Value = m_bebop.Variables[srcKey].Value;
                }
                else
                {
                    m_outputVariables.Add(dstKey, m_bebop.Variables[srcKey].Value);
                }
            }

			/// <summary>
			/// For each slot up to TotalNumSlots, stores the code-domain power at level 8, index 0
			/// in dB; inactive slots get -999. Called for downlink only.
			/// </summary>
			private void CalculateCpichPower()
			{
                var slotMax = (int)m_inputVariables[NameStrings.totalNumSlots].Value;

                var slotCpichPower = new double[slotMax];

				// IsActiveSlotVr has fifteen entries, and TotalNumSlots never exceeds that after
				// SetupTask.
				var isActiveSlotV = (bool[])m_outputVariables[NameStrings.IsActiveSlotVr].Value;
				for (var i = 0; i < slotCpichPower.Length; ++i)
				{
					if (isActiveSlotV[i])
					{
						slotCpichPower[i] = GetSlotCdp(i, DEFAULT_COMPOSITE_OFF_CODE_LEVEL, 0, 0);
					}
					else
					{
						slotCpichPower[i] = -999;
					}
				}

				// This literal is the same key as NameStrings.SlotCpichPower, which
				// StoreRhoResults reads.
				if (m_outputVariables.Contains("ClotCpichPower"))
				{
					m_outputVariables["ClotCpichPower"].Value = slotCpichPower;
				}
				else
				{
					m_outputVariables.Add("ClotCpichPower", slotCpichPower);
				}
			}

			/// <summary>
			/// Reads one code-domain value from a slot's normalized CDP trace. Returns -999 when
			/// the trace has one element or fewer, as the placeholders do.
			/// </summary>
			private double GetSlotCdp(int slotIndex, int level, int index, int iqPart)
			{
				var cdVector = m_bebopTraces[slotIndex].NormalizedCDPV;
				var levelOffset = WcdmaDemodCommon.GetLevelOffset(2, level);
				var cdp = -999.0;
				if (cdVector.Length > 1)
				{
					cdp = GetValueFromCdVector(cdVector, levelOffset, index, iqPart);
				}
					
				return cdp;
			}

			/// <summary>
			/// Converts the linear value at levelOffset + index to dB, with a floor: 0.5 gives
			/// about −3.01 dB, and anything below 1e-120 returns −120.
			/// </summary>
			private double GetValueFromCdVector(ArraySegmentEx<float> cdVector, int levelOffset, int index, int iqPart)
			{
				double linearPower = cdVector[levelOffset + index];
				
				if (linearPower >= 1e-120)
				{
					return 10 * Math.Log10(linearPower);
				}
				
				return -120;
			}
			
            /// <summary>
            /// Aborts the handler before the base raises Aborted.
            /// </summary>
            protected override void AbortTask()
            {
                m_bebop.Abort();
                base.AbortTask();
            }

            /// <summary>
            /// Disables and disposes the handler once, then clears it and calls the base dispose
            /// only the first time.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (m_disposed)
                    return;

                if (disposing)
                {
                    if (m_bebop != null)
                    {
                        m_bebop.Enabled = false;
                        m_bebop.Dispose();
                    }
                }

                m_bebop = null;

                base.Dispose(disposing);
                m_disposed = true;
            }

            /// <summary>
            /// Applies the engine's radio link to the handler and lets it switch device
            /// configuration.
            /// </summary>
            public void ChangeDeviceType()
            {
                m_bebop.RadioLink = m_radioLink;
                m_bebop.SetRadioDevice();
            }
        }

        /// <summary>
        /// Measures QPSK EVM on a capture slice through an EVM handler configured for a fixed
        /// filter and sampling setup.
        /// </summary>
        private class QpskEvmCalcEngine : CalcEngine
        {
            private BebopEvmHandler   m_bebop;
            private float             m_alpha;
            private float             m_chipRate;
            private bool              m_qpskEvmResultIqOffset;
            private bool              m_spectralInversion;
			private bool              m_disposed;

            /// <summary>
            /// The handler is enabled or disabled before the base.
            /// </summary>
            public override bool Enabled
            {
                get
                {
                    return base.Enabled;
                }

                set
                {
                    m_bebop.Enabled = value;
                    base.Enabled = value;
                }
            }

            public float Alpha
            {
                get
                {
                    return m_alpha;
                }

                set
                {
                    m_alpha = value;
                }
            }

            public float ChipRate
            {
                get
                {
                    return m_chipRate;
                }

                set
                {
                    m_chipRate = value;
                }
            }

            public bool QpskEvmResultIqOffset
            {
                get
                {
                    return m_qpskEvmResultIqOffset;
                }
                
                set
                {
                    m_qpskEvmResultIqOffset = value;
                }
            }

            public bool SpectralInversion
            {
                get
                {
                    return m_spectralInversion;
                }
                
                set
                {
                    m_spectralInversion = value;
                }
            }

            /// <summary>
            /// Result properties read the handler's latest values directly, so they change on the
            /// next Execute.
            /// </summary>
            public double PeakEvm
            {
                get
                {
                    return m_bebop.PeakEvm;
                }
            }

            public double RmsEvm
            {
                get
                {
                    return m_bebop.RmsEvm;
                }
            }

            public double RmsMagError
            {
                get
                {
                    return m_bebop.RmsMagError;
                }
            }

            public double RmsPhaseError
            {
                get
                {
                    return m_bebop.RmsPhaseError;
                }
            }

            public double RmsFreqError
            {
                get
                {
                    return m_bebop.RmsFreqError;
                }
            }

            public double IqOffset
            {
                get
                {
                    return m_bebop.IQOffset;
                }
            }

            public ArraySegmentEx<float> DecisionPoints
            {
                get
                {
                    return m_bebop.DecisionPoints;
                }
            }

            /// <summary>
            /// The handler is initialised with capacity for one frequency's maximum samples.
            /// </summary>
            public QpskEvmCalcEngine(Agilent.SA.InstInterfaces.IBebopServer bebopServer)
                : base()
            {
                m_bebop = new BebopEvmHandler(bebopServer);
                m_bebop.Initialize(MAX_ACQUISITION_POINTS_PER_FREQUENCY);
                m_bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            }

            /// <summary>
            /// Applies the fixed configuration: QPSK, RRC measurement filter, raised-cosine
            /// reference filter, four samples per symbol, symbol rate equal to the chip rate, sync
            /// mode 0, IQ vector ratio 0. The user settings are applied first, then the handler's
            /// Setup and the base Setup.
            /// </summary>
            public override void Setup()
            {
                m_bebop.Alpha = m_alpha;
                m_bebop.CodeWordLength = 2;
                m_bebop.FlexModulationFormat = "QPSK"; 
                m_bebop.MeasFilterType = "ROOT_RAISED_COSINE";
                m_bebop.RefFilterType = "RAISED_COSINE";
                m_bebop.SamplesPerSymbol =  4;
                // true maps to inversion type 1 and false to 0.
                m_bebop.SpectralInversionFlag = (SA.MAC.QpskEvmEnum.SpectralInversionType)(m_spectralInversion ? 1 : 0);
                m_bebop.StandardSetup = "NONSTANDARD";
                m_bebop.SymbolRate = m_chipRate;
                m_bebop.SyncMode =  0;

                m_bebop.QPSKEvmResultIQOffset = m_qpskEvmResultIqOffset;
                m_bebop.IqVectorRatio =  0;
                
                m_bebop.Setup();

                base.Setup();
            }

            /// <summary>
            /// Gives the handler the current slice, applies the settings and runs it. Abort checks
            /// skip the remaining steps.
            /// </summary>
            public override void Execute()
            {
                if (m_Aborted)
                {
                    return;
                }

                m_bebop.Data = m_iqRawData;
                m_bebop.AcquisitionPoints = m_acquisitionPoints;
                // Computed from the float length. 20,000 floats at 1/15.36e6 s per sample with
                // 3.84e6 chips per second: 20,000 × 65.1 ns / 4 × 3.84e6 = 1250.
                m_bebop.ResultLengthInSymbol = (int)((m_iqRawData.Length * m_sampleInterval / 4) * m_chipRate);
                // Sampling frequency is the reciprocal of the sample interval, stored as float.
                m_bebop.SamplingFrequency = (float)(1 / m_sampleInterval);

                m_bebop.Apply();

                if (m_Aborted)
                {
                    return;
                }

                m_bebop.Execute();
            }

            protected override void AbortTask()
            {
                m_bebop.Abort();
                base.AbortTask ();
            }

            protected override void Dispose(bool disposing)
            {
                if (m_disposed)
                    return;

                if (disposing)
                {
                    if (m_bebop != null)
                    {
                        m_bebop.Enabled = false;
                        m_bebop.Dispose();
                    }
                }

                m_bebop = null;

                base.Dispose(disposing);
                m_disposed = true;
            }
        }

		/// <summary>
		/// Keys for m_Variables. The first group belongs to this measurement (slot results,
		/// hopping, calc windows, ACP and sweep source); the rest alias common names or give
		/// literal keys.
		/// </summary>
		public class NameStrings : WcdmaDemodCommon.NameStrings
		{
            public const string NumOfActiveSlotsSr                  = "NumOfActiveSlotsSr";
            public const string IsActiveSlotVr                      = "IsActiveSlotVr";

            public const string RunSCHProjection                    = "RunSCHProjection";

            public const string SttdMode                            = "STTD Mode";
            public const string SttdDiffResultValid                 = "STTD Diff Result Valid";

            public const string TracesSlot                          = "Bebop Result Traces by Slot";

            /// <summary>
            /// Holds the same literal key that CalculateCpichPower writes, so StoreRhoResults reads
            /// the values that method stores.
            /// </summary>
            public const string SlotCpichPower                              = "ClotCpichPower";
            public const string TriggerInterpolatorTimeSr                   = "TriggerInterpolatorTimeSr";
            public const string SweepPoints                                 = "SweepPoints";
            public const string SpectrumTrace                               = "SpectrumTrace";
            public const string TotalCarrierPower                           = "TotalCarrierPower";
            /// <summary>
            /// Hopping and window keys, read by the Freq Hopping properties and SetupTask.
            /// </summary>
            public const string StepCaptureInterval                         = "StepCaptureInterval";
            public const string RhoCalcLength                               = "RhoCalcLength";
            public const string RhoCalcOffset                               = "RhoCalcOffset";
            public const string EvmqCalcLength                              = "EvmqCalcLength";
            public const string EvmqCalcOffset                              = "EvmqCalcOffset";
            public const string AcpCalcLength                               = "AcpCalcLength";
            public const string AcpCalcOffset                               = "AcpCalcOffset";
            public const string HoppingFreqList                             = "HoppingFreqList";
            public const string HoppingStateList                            = "HoppingStateList";
            public const string GateRecovery                                = "GateRecovery";
            public const string GateSource                                  = "GateSource";
            public const string GateType                                    = "GateType";
            public const string GateSlope                                   = "GateSlope";
            public const string AcpMeasEnabled                              = "AcpMeasEnabled";
            public const string RhoMeasEnabled                              = "RhoMeasEnabled";
            public const string EvmqMeasEnabled                             = "EvmqMeasEnabled";
			public const string AcpOffsetList								= "AcpOffsetList";

            public const string DataSourceLocationSweep                     = "DataSourceLocationSweep";
            public const string DataSourceLocationTypeSweep                 = "DataSourceLocationTypeSweep";
            public const string DataSourceSimulationTypeSweep               = "DataSourceSimulationTypeSweep";

            // This file writes the names in camel case; they stand for the same variables as the common names.
            public const string BebopServer = "BebopServer";
            public const string activeChannelListV = ActiveChannelListV;
            public const string activeFlagUserEntryV = ActiveFlagUserEntryV;
            public const string activeIdMode = ActiveIDMode;
            public const string activeIdPowerThresholdInDB = ActiveIDPowerThresholdInDB;
            public const string activeStateVr = ActiveStateVr;
            public const string actualAcquisitionPoints_SR = ActualAcquisitionPointsSr;
            public const string alpha = Alpha;
            public const string analysisMode = AnalysisMode;
            public const string avgActivePowerSr = AvgActivePowerSr;
            public const string avgChanPowerSr = AvgChanPowerSr;
            public const string avgInactivePowerSr = AvgInactivePowerSr;
            public const string burstedChannelFlag = BurstedChannelFlag;
            public const string calculateEvmWithoutHeadAndTail = CalculateEVMWithoutHeadAndTail;
            public const string channelAnalysisDemodulatedSymbolBV = ChannelAnalysisDemodulatedSymbolBV;
            public const string channelAnalysisDemodulatedSymbolBVCwl = ChannelAnalysisDemodulatedSymbolBVCwl;
            public const string channelAnalysisDespreadSymbolPowerV = ChannelAnalysisDespreadSymbolPowerV;
            public const string channelAnalysisDespreadSymbolV = ChannelAnalysisDespreadSymbolV;
            public const string channelAnalysisModFormat = ChannelAnalysisModFormat;
            public const string channelAnalysisPhaseOffset = ChannelAnalysisPhaseOffset;
            public const string channelCdeSr = ChannelCdeSr;
            public const string channelTypeSr = ChannelTypeSr;
            public const string chipPowerVr = ChipPowerVr;
            public const string codeDomainErrorVr = CodeDomainErrorVr;
            public const string codeDomainPowerVr = CodeDomainPowerVr;
            public const string codeLevelForPkCDE = CodeLevelForPkCDE;
            public const string codeWordLength = CodeWordLength;
            public const string compensateIqImpairments = CompensateIQImpairments;
            public const string correctedIqDispVr = CorrectedIqDispVr;
            public const string correctedIqVr = CorrectedIqVr;
            public const string dataSourceType = "DataSourceType";
            public const string ddwnlinkPrimaryScramblingCodeNumber = DownlinkPrimaryScramblingCodeNumber;
            public const string demodAnalysisCodeIndex = DemodAnalysisCodeIndex;
            public const string demodAnalysisCodeLevel = DemodAnalysisCodeLevel;
            public const string demodAnalysisIqPart = DemodAnalysisIQPart;
            public const string demodAnalysisPcgInterval = DemodAnalysisPCGInterval;
            public const string demodAnalysisPcgOffset = DemodAnalysisPCGOffset;
            public const string demodBitsAllVr = DemodBitsAllVr;
            public const string demodBitsVr = DemodBitsVr;
            public const string demodFlowMode = DemodFlowMode;
            public const string derivedSpecFlag = DerivedSpecFlag;
            public const string desiredSlotIndex = DesiredSlotIndex;
            public const string detectedPreambleSignature = DetectedPreambleSignature;
            public const string detectorMode = "DetectorMode";
            public const string disableFrequencyCompensation = DisableFrequencyCompensation;
            public const string disablePhaseCompensation = DisablePhaseCompensation;
            public const string disableSlotBySlotFreqCompen = DisableSlotBySlotFreqCompen;
            public const string doPreFrequencyEstimationFlag = DoPreFrequencyEstimationFlag;
            public const string dpcchBetaMeasuredSr = DpcchBetaMeasuredSr;
            public const string dpcchBetaNominalSr = DpcchBetaNominalSr;
            public const string dpcchPowerSr = DpcchPowerSr;
            public const string dpcchSlotFormatSr = DpcchSlotFormatSr;
            public const string dpdchBeta1MeasuredSr = DpdchBeta1MeasuredSr;
            public const string dpdchBeta2MeasuredSr = DpdchBeta2MeasuredSr;
            public const string dpdchBeta3MeasuredSr = DpdchBeta3MeasuredSr;
            public const string dpdchBeta4MeasuredSr = DpdchBeta4MeasuredSr;
            public const string dpdchBeta5MeasuredSr = DpdchBeta5MeasuredSr;
            public const string dpdchBeta6MeasuredSr = DpdchBeta6MeasuredSr;
            public const string dpdchBetaNominalSr = DpdchBetaNominalSr;
            public const string enableDemodOnlyMode = EnableDemodOnlyMode;
            public const string enableHsdpaFeatures = EnableHSDPAFeatures;
            public const string enableMultiChannelTimingCompensation = EnableMultiChannelTimingCompensation;
            public const string errorCompositeAnalysisInSlot = ErrorCompositeAnalysisInSlot;
            public const string estimateIqImpairments = EstimateIQImpairments;
            public const string evmIncludingIqOffset = EvmIncludingIQOffset;
            public const string firstPcgIndex = FirstPcgIndex;
            public const string firstSlotNumChSr = FirstSlotNumChSr;
            public const string firstSlotNumSr = FirstSlotNumSr;
            public const string frameTrigOffsetOnce = "FrameTrigOffsetOnce";
            public const string frameTriggerSync = "FrameTriggerSync";
            public const string globalDecisionPointV = GlobalDecisionPointV;
            public const string globalEVMV = GlobalEVMV;
            public const string globalErrorV = GlobalErrorV;
            public const string globalEvmPointsPerDecision = GlobalEVMPointsPerDecision;
            public const string globalGainImbalance = GlobalGainImbalance;
            public const string globalIqOffset = GlobalIQOffset;
            public const string globalMagnitudeErrorV = GlobalMagnitudeErrorV;
            public const string globalPeakEVM = GlobalPeakEVM;
            public const string globalPeakEvmIndex = GlobalPeakEVMIndex;
            public const string globalPeakMagErrorIndex = GlobalPeakMagErrorIndex;
            public const string globalPeakMagnitudeError = GlobalPeakMagnitudeError;
            public const string globalPeakPhaseError = GlobalPeakPhaseError;
            public const string globalPeakPhaseErrorIndex = GlobalPeakPhaseErrorIndex;
            public const string globalPhaseErrorV = GlobalPhaseErrorV;
            public const string globalPhaseOffsetInDegs = GlobalPhaseOffsetInDegs;
            public const string globalQuadratureError = GlobalQuadratureError;
            public const string globalReferenceV = GlobalReferenceV;
            public const string globalRho = GlobalRho;
            public const string globalRmsEVM = GlobalRmsEVM;
            public const string globalRmsFrequencyError = GlobalRmsFrequencyError;
            public const string globalRmsMagnitudeError = GlobalRmsMagnitudeError;
            public const string globalRmsPhaseError = GlobalRmsPhaseError;
            public const string hsDpcchBetaMeasuredSr = HsDpcchBetaMeasuredSr;
            public const string hsDpcchBetaNominalSr = HsDpcchBetaNominalSr;
            public const string hsdpaConstellationVersion = HSDPAConstellationVersion;
            public const string hsdpcchBurst = HSDPCCHBurst;
            public const string iChanAvgActivePowerSr = IChanAvgActivePowerSr;
            public const string iChanAvgInactivePowerSr = IChanAvgInactivePowerSr;
            public const string iChanMaxActivePowerSr = IChanMaxActivePowerSr;
            public const string iChanMaxInactivePowerSr = IChanMaxInactivePowerSr;
            public const string iFBW_VR = IFBWSr;
            public const string initializeMode = InitializeMode;
            public const string iorQBurst = IorQBurst;
            public const string iqAcqTable = "IQAcqTable";
            public const string iqRawDataVr = IqRawDataVr;
            public const string iqVectorRatio = IqVectorRatio;
            public const string isPassOnPostProcess = IsPassOnPostProcess;
            public const string leastSignificantBitFirst = LeastSignificantBitFirst;
            public const string mAryModemPhaseOffset = MAryModemPhaseOffset;
            public const string maxActivePowerSr = MaxActivePowerSr;
            public const string maxInactivePowerSr = MaxInactivePowerSr;
            public const string maximumCodeLevel = MaximumCodeLevel;
            public const string minimumCodeLevelDownlink = MinimumCodeLevelDownlink;
            public const string minimumCodeLevelUplink = MinimumCodeLevelUplink;
            public const string modFormatIdMode = ModFormatIDMode;
            public const string modFormatListV = ModFormatListV;
            public const string modFormatUserEntryV = ModFormatUserEntryV;
            public const string modFormatUserEntryValue = ModFormatUserEntryValue;
            public const string modSchemeSlotVr = ModSchemeSlotVr;
            public const string modSchemeSr = ModSchemeSr;
            public const string multiCarrierFilter = MultiCarrierFilter;
            public const string normalizedCDEV = NormalizedCDEV;
            public const string normalizedCDPV = NormalizedCDPV;
            public const string normalizedPschPowerInDb = NormalizedPSCHPowerInDB;
            public const string normalizedSschPowerInDb = NormalizedSSCHPowerInDB;
            public const string numActiveChannels = NumActiveChannels;
            public const string numOfActiveChannelsSr = NumOfActiveChannelsSr;
            public const string numPilotBitsSr = NumPilotBitsSr;
            public const string pSchPowerSr = PSchPowerSr;
            public const string peakActiveCdeCodeIndex = PeakActiveCdeCodeIndex;
            public const string peakActiveCdeCodeLevel = PeakActiveCdeCodeLevel;
            public const string peakActiveCdeIqPart = PeakActiveCdeIQPart;
            public const string peakActiveCdeValue = PeakActiveCdeValue;
            public const string peakCdeCodeIndex = PeakCdeCodeIndex;
            public const string peakCdeCodeLevel = PeakCdeCodeLevel;
            public const string peakCdeIqPart = PeakCdeIQPart;
            public const string peakCdeValue = PeakCdeValue;
            public const string pilotPowerSr = PilotPowerSr;
            public const string pnOffset = PnOffset;
            public const string powerBurst = PowerBurst;
            public const string preAmpMode = "PreAmpMode";
            public const string preambleSignature = PreambleSignature;
            public const string preambleSignatureSr = PreambleSignatureSr;
            public const string pschIsInverted = PschIsInverted;
            public const string qChanAvgActivePowerSr = QChanAvgActivePowerSr;
            public const string qChanAvgInactivePowerSr = QChanAvgInactivePowerSr;
            public const string qChanMaxActivePowerSr = QChanMaxActivePowerSr;
            public const string qChanMaxInactivePowerSr = QChanMaxInactivePowerSr;
            public const string resolutionBw = "ResolutionBW";
            public const string resolutionBwType = "ResolutionBwType";
            public const string rfGain = "RFGain";
            public const string sSchPowerSr = SSchPowerSr;
            public const string sampleRateSR = SampleRateSr;
            public const string samplingFrequency = SamplingFrequency;
            public const string signalChipRate = SignalChipRate;
            public const string skipRxFilter = SkipRxFilter;
            public const string spectralInversion = SpectralInversion;
            public const string sschIsInverted = SschIsInverted;
            public const string stateCodeWordBitV = StateCodeWordBitV;
            public const string stateCodeWordBitVCwl = StateCodeWordBitVCwl;
            public const string suppressSchFlag = SuppressSCHFlag;
            public const string sweepTime = "SweepTime";
            public const string symbolBasedSyncCodeIndex = SymbolBasedSyncCodeIndex;
            public const string symbolBasedSyncCodeLevel = SymbolBasedSyncCodeLevel;
            public const string symbolDecisionPointV = SymbolDecisionPointV;
            public const string symbolEVMV = SymbolEVMV;
            public const string symbolErrorV = SymbolErrorV;
            public const string symbolEvmPeakSr = SymbolEvmPeakSr;
            public const string symbolEvmRmsSr = SymbolEvmRmsSr;
            public const string symbolEvmVr = SymbolEvmVr;
            public const string symbolMagErrorSr = SymbolMagErrorSr;
            public const string symbolMagErrorVr = SymbolMagErrorVr;
            public const string symbolMagnitudeErrorV = SymbolMagnitudeErrorV;
            public const string symbolPeakEvm = SymbolPeakEVM;
            public const string symbolPeakEvmIndex = SymbolPeakEVMIndex;
            public const string symbolPeakMagErrorIndex = SymbolPeakMagErrorIndex;
            public const string symbolPeakMagnitudeError = SymbolPeakMagnitudeError;
            public const string symbolPeakPhaseError = SymbolPeakPhaseError;
            public const string symbolPeakPhaseErrorIndex = SymbolPeakPhaseErrorIndex;
            public const string symbolPhaseErrorSr = SymbolPhaseErrorSr;
            public const string symbolPhaseErrorV = SymbolPhaseErrorV;
            public const string symbolPhaseErrorVr = SymbolPhaseErrorVr;
            public const string symbolPowerDispVr = SymbolPowerDispVr;
            public const string symbolPowerOnOffBV = SymbolPowerOnOffBV;
            public const string symbolPowerOnOffBVCwl = SymbolPowerOnOffBVCwl;
            public const string symbolPowerVr = SymbolPowerVr;
            public const string symbolRateVr = SymbolRateVr;
            public const string symbolReferenceV = SymbolReferenceV;
            public const string symbolRho = SymbolRho;
            public const string symbolRmsEvm = SymbolRmsEVM;
            public const string symbolRmsMagnitudeError = SymbolRmsMagnitudeError;
            public const string symbolRmsPhaseError = SymbolRmsPhaseError;
            public const string symbolWidthVr = SymbolWidthVr;
            public const string syncFrequencyErrorInHz = SyncFrequencyErrorInHz;
            public const string syncModeSelectionDownlink = SyncModeSelectionDownlink;
            public const string syncModeSelectionUplink = SyncModeSelectionUplink;
            public const string syncSlotFormat = SyncSlotFormat;
            public const string syncSlotFormatUsed = SyncSlotFormatUsed;
            public const string syncWithInvertedSch = SyncWithInvertedSCH;
            public const string tSpan = "Span";
            public const string tdpchConfidenceLevelInPercent = TDPCHConfidenceLevelInPercent;
            public const string tdpchDetectionMode = TDPCHDetectionMode;
            public const string tdpchNumPilotBits = TDPCHNumPilotBits;
            public const string tdpchSr = TDpchSr;
            public const string tdpchStatus = TDPCHStatus;
            public const string tdpchUserEntryValue = TDPCHUserEntryValue;
            public const string tdpchValue = TDPCHValue;
            public const string testModelId = TestModelId;
            public const string timeOffset = TimeOffset;
            public const string totalActivePowerSr = TotalActivePowerSr;
            public const string totalNumSlots = TotalNumSlots;
            public const string totalPowerByCdpSr = TotalPowerByCdpSr;
            public const string totalPowerByChipSr = TotalPowerByChipSr;
            public const string totalPowerFullLengthInDBm = TotalPowerFullLengthInDBm;
            public const string totalPowerInThisSlotInDBm = TotalPowerInThisSlotInDBm;
            public const string txDiversityMode = TxDiversityMode;
            public const string unnormalizedCdev = UnnormalizedCDEV;
            public const string unnormalizedCdpv = UnnormalizedCDPV;
            public const string unnormalizedPschPowerInDbm = UnnormalizedPSCHPowerInDBm;
            public const string unnormalizedSschPowerInDbm = UnnormalizedSSCHPowerInDBm;
            public const string updateParameterName = UpdatedParameterName;
            public const string uplinkLongScramblingCodeNumber = UplinkLongScramblingCodeNumber;
            public const string useClientCodeWords = UseClientCodeWords;
            public const string useMultiChannelEstimator = UseMultiChannelEstimator;
            public const string videoBw = "VideoBW";
		}
	}
}
