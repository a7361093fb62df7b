using System;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;
using Agilent.SA.PlatformDatabase;
using Keysight.Ccl.Api;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	// MeasEngine for the ListSequencer Tdm Ber Loopback measurement
	internal class TdscdmaLoopbackBerMeasEngine : MeasEngineBase
	{
		#region Public Fields

		// Time slot numbers
		public const int TIMESLOT_NUMBER = 9;
		/// <summary>
		/// Passed as-is to the handler on every run and compared against the decoded bits.
		/// </summary>
		public bool[] ReferenceDTCHBitsPattern { get; set; } 
		/// <summary>
		/// These four results are only updated when the run's integrity is OK; otherwise they keep
		/// the values from the last good run.
		/// </summary>
		public Int32 TotalBits { get; private set; }
		public Int32 FailedBits { get; private set; }
		public bool DTCHCRCFlag { get; private set; }
		public Int32 TFCIWordOutput { get; private set; }

		#endregion

		#region Private Data For Bebop

		private LseqTdscdmaBerBebopHandler m_TdLBerBebopHandler;
		/// <summary>
		/// One shared instance per process, created by CreateInstance.
		/// </summary>
		private static TdscdmaLoopbackBerMeasEngine mTdLBerMeasEngineInstance = null;

		#endregion

		#region Public Properties
		public bool DisableFilterDelayTruncation { get; set; }
		public float Alpha { get; set; }

		public float SignalChipRate { get; set; }

		public bool SpectralInversion { get; set; }

		public bool Enable8PSKFeatures { get; set; }
		public bool EnableHSDPAFeatures { get; set; }

		public Int32 ModFormatIDMode { get; set; }

		public Int32[] ModFormatUserEntryV { get; set; }

		public Int32 TdscdmaSubFrameNumberUnderTest { get; set; }

		public Int32 TdscdmaRelativeTimingReference { get; set; }

		public Int32 TdscdmaSubFrameUnderTest { get; set; }

		public string TdscdmaSlotUnderTest { get; set; }

		public Int32 TdscdmaMaxUserNum { get; set; }

		public Int32 TdscdmaMaxUserNum0 { get; set; }

		public Int32 TdscdmaMaxUserNum1 { get; set; }

		public Int32 TdscdmaMaxUserNum2 { get; set; }

		public Int32 TdscdmaMaxUserNum3 { get; set; }

		public Int32 TdscdmaMaxUserNum4 { get; set; }

		public Int32 TdscdmaMaxUserNum5 { get; set; }

		public Int32 TdscdmaMaxUserNum6 { get; set; }

		public Int32 ActiveIDThresholdSettingMode { get; set; }

		public float ActiveIDPowerThreshold { get; set; }

		public Int32 TdscdmaScrambleCodeID { get; set; }

		public Int32 TdscdmaBaseMidAmbleID { get; set; }

		public bool PhaseRotateEstimateFlag { get; set; }

		public Int32 FrequencyReference { get; set; }

		public Int32 UpDnSwitchPoint { get; set; }

		public Int32 TdscdmaDLPilotID { get; set; }

		public bool EvmIncludingIQOffset { get; set; }

		public bool UseMultiChannelEstimator { get; set; }

		public Int32 ActiveIDMode { get; set; }

		public Int32[] ActiveStatusV { get; set; }

		public Int32 MidambleShiftPowerMode { get; set; }

		public Int32[] MidambleShiftsCodeChannelEntryV { get; set; }

		public float[] PhaseRotateCodeChannelEntryV { get; set; }

		public bool TdscdmaMidAmbleDerivationDirection { get; set; }

		public Int32 TdscdmaSubFrameBoundaryStart { get; set; }
		
		public Int32 TdscdmaSubFrameOffset { get; set; }

		public Int32 TdscdmaSOADLPilotID { get; set; }

		public Int32 TdscdmaULPilotID { get; set; }

		public float ActiveSlotThresholdIndB { get; set; }

		public bool NoPilot { get; set; }

		public bool TDSCDMAMultiCarrierFilterOn { get; set; }

		public Int32 MidambleShiftMode { get; set; }

		public Int32[] MidambleShiftsUserEntryV { get; set; }

		public bool FrameTriggerOn { get; set; } // Issue I-040 in TDM PVT LE COnfig TCAS

		public float FrameTriggerDelayInSeconds { get; set; }

		public bool CarrierFreqShiftFlag { get; set; }

		public float CarrierFreqOffset { get; set; }

		#endregion

		// Variables to be passed to demod bebop handler
		public Int32 AnalysisSubFrame { get; set; }
		public bool MBDFlag { get; set; }
		public bool Normalize { get; set; }
		public Int32 SpreadCodeLen { get; set; }
		public Int32 CodeChannel { get; set; }
		public Int32 DemodAnalysisCodeLevel { get; set; }
		public Int32 DemodAnalysisCodeIndex { get; set; }

		public string mediator { get; set; }
		public bool singleCodeRMC { get; set; }
		public int berAnalysisCodeLevel { get; set; }
		public int berAnalysisCodeIndex0 { get; set; }
		public int berAnalysisCodeIndex1 { get; set; }

		public bool tdscdmaAutoDetectionTFCI { get; set; }
		public Int32 TFCIWord { get; set; }

		
		#region Factory

		/// <summary>
		/// This method is used by the MAC Sequencer.
		/// </summary>
		/// <param name="name">Global measurement manager variable name</param>
		/// <param name="triggerDelay">Tdscdma frame trigger delay in seconds.
		/// May be NegativeInfnity when trigger has been disabled.</param>
		/// <returns></returns>
		public static TdscdmaLoopbackBerMeasEngine CreateInstance(string name, double triggerDelay)
		{
			if (mTdLBerMeasEngineInstance == null)
			{
				// The name and trigger delay are used only on the first call; later calls return
				// the existing engine unchanged.
				mTdLBerMeasEngineInstance = new TdscdmaLoopbackBerMeasEngine(name, triggerDelay);
			}
			return mTdLBerMeasEngineInstance;
		}
		#endregion

		#region Construction
		// This contains the frame trigger delay.
		// It is negative infinity when trigger has been disabled.
		private double m_triggerDelay = double.NegativeInfinity;
		private TdscdmaLoopbackBerMeasEngine(string name, double triggerDelay)
			: base(name)
		{
			// Bebop handler only needs to be instantiated once since it is a singleton.
			IBebopServer bebopServerSvc = InstrumentServiceProvider.GetService<IBebopServer>();
			m_TdLBerBebopHandler = new LseqTdscdmaBerBebopHandler(bebopServerSvc);
			// The handler must be initialised before it is registered with the array manager
			// observer and handed to the base class.
			m_TdLBerBebopHandler.Initialize(null);

			// This ensures the correct array management mode in the Bebop handler.
			m_TdLBerBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
			// Let the base class know of the bebop handler model object being used.
			m_BebopHandlerBase = m_TdLBerBebopHandler;

			m_triggerDelay = triggerDelay;
			ConstructVariables();
		}

		/// <summary>
		/// The finalizer only disables the handler; it does not release it.
		/// </summary>
		~TdscdmaLoopbackBerMeasEngine()
		{
			m_TdLBerBebopHandler.Enabled = false;
		}

		private void ConstructVariables()
		{
			m_Variables.Clear();
		}
		#endregion

		#region Meas Setup

		public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
		{
			// Setup the Bebop handler.
			SetupBebopHandler();

			// Initialize segments.
			m_TdLBerBebopHandler.Data = iqSamples;
			// iqSamples is interleaved I/Q, so the point count is half its float length.
			m_TdLBerBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
			// Compute and send sample rate.
			double sampleRate = 1.0 / sampleInterval;
			m_TdLBerBebopHandler.SamplingFrequencyLocal = (float)sampleRate;
			// Do the Bebop processing.
			m_TdLBerBebopHandler.Execute();

			// Process the integrity results.
			mIntegrityResult = IntegrityResult.INTEGRITY_OK;
			int bebopId = m_TdLBerBebopHandler.BebopErrorId;
			mIntegrityResult |= BebopErrorToIntegrityResult(bebopId);

			// Results are copied only when the run is clean, so readers see the last valid counts.
			if (mIntegrityResult == IntegrityResult.INTEGRITY_OK)
			{
				TotalBits = m_TdLBerBebopHandler.NumberOfTotalDecodeBits;
				FailedBits = m_TdLBerBebopHandler.NumberOfFailedBits;
				DTCHCRCFlag = m_TdLBerBebopHandler.DTCHCRCFlag;
				TFCIWordOutput = m_TdLBerBebopHandler.TFCIWordOutput;
			}
		}


		/// <summary>
		/// Sets up the bebop handler each time the instrument is run.
		/// </summary>
		private void SetupBebopHandler()
		{
			// These don't change between measurement points.
			m_TdLBerBebopHandler.Alpha = Alpha;
			m_TdLBerBebopHandler.DisableFilterDelayTruncation = DisableFilterDelayTruncation;
			m_TdLBerBebopHandler.SignalChipRate = SignalChipRate;
			m_TdLBerBebopHandler.SpectralInversion = SpectralInversion;
			m_TdLBerBebopHandler.Enable8PSKFeatures = Enable8PSKFeatures;
			m_TdLBerBebopHandler.EnableHSDPAFeatures = EnableHSDPAFeatures;
			m_TdLBerBebopHandler.TdscdmaSubFrameNumberUnderTest = TdscdmaSubFrameNumberUnderTest;
			m_TdLBerBebopHandler.TdscdmaSubFrameUnderTest = TdscdmaSubFrameUnderTest;
			m_TdLBerBebopHandler.TdscdmaSlotUnderTest = TdscdmaSlotUnderTest;
			m_TdLBerBebopHandler.TdscdmaMaxUserNum = TdscdmaMaxUserNum;
			m_TdLBerBebopHandler.TdscdmaMaxUserNum0 = TdscdmaMaxUserNum0;
			m_TdLBerBebopHandler.TdscdmaMaxUserNum1 = TdscdmaMaxUserNum1;
			m_TdLBerBebopHandler.TdscdmaMaxUserNum2 = TdscdmaMaxUserNum2;
			m_TdLBerBebopHandler.TdscdmaMaxUserNum3 = TdscdmaMaxUserNum3;
			m_TdLBerBebopHandler.TdscdmaMaxUserNum4 = TdscdmaMaxUserNum4;
			m_TdLBerBebopHandler.TdscdmaMaxUserNum5 = TdscdmaMaxUserNum5;
			m_TdLBerBebopHandler.TdscdmaMaxUserNum6 = TdscdmaMaxUserNum6;
			m_TdLBerBebopHandler.TdscdmaRelativeTimingReference = TdscdmaRelativeTimingReference;
			m_TdLBerBebopHandler.ActiveIDThresholdSettingMode = ActiveIDThresholdSettingMode;
			m_TdLBerBebopHandler.ActiveIDPowerThreshold = ActiveIDPowerThreshold;
			m_TdLBerBebopHandler.ModFormatIDMode = ModFormatIDMode;
			m_TdLBerBebopHandler.ModFormatUserEntryV = ModFormatUserEntryV;
			m_TdLBerBebopHandler.TdscdmaScrambleCodeID = TdscdmaScrambleCodeID;
			m_TdLBerBebopHandler.TdscdmaBaseMidAmbleID = TdscdmaBaseMidAmbleID;
			m_TdLBerBebopHandler.PhaseRotateEstimateFlag = PhaseRotateEstimateFlag;
			m_TdLBerBebopHandler.FrequencyReference = FrequencyReference;
			m_TdLBerBebopHandler.UpDnSwitchPoint = UpDnSwitchPoint;
			m_TdLBerBebopHandler.TdscdmaDLPilotID = TdscdmaDLPilotID;
			m_TdLBerBebopHandler.EvmIncludingIQOffset = EvmIncludingIQOffset;
			m_TdLBerBebopHandler.UseMultiChannelEstimator = UseMultiChannelEstimator;
			m_TdLBerBebopHandler.ActiveIDMode = ActiveIDMode;
			m_TdLBerBebopHandler.ActiveStatusV = ActiveStatusV;
			m_TdLBerBebopHandler.MidambleShiftPowerMode = MidambleShiftPowerMode;
			m_TdLBerBebopHandler.TdscdmaMidAmbleDerivationDirection = TdscdmaMidAmbleDerivationDirection;
			m_TdLBerBebopHandler.TdscdmaSubFrameBoundaryStart = TdscdmaSubFrameBoundaryStart;
			m_TdLBerBebopHandler.TdscdmaSubFrameOffset = TdscdmaSubFrameOffset;
			m_TdLBerBebopHandler.TdscdmaSOADLPilotID = TdscdmaSOADLPilotID;
			m_TdLBerBebopHandler.TdscdmaULPilotID = TdscdmaULPilotID;
			m_TdLBerBebopHandler.ActiveSlotThresholdIndB = ActiveSlotThresholdIndB;
			m_TdLBerBebopHandler.NoPilot = NoPilot;
			m_TdLBerBebopHandler.TDSCDMAMultiCarrierFilterOn = TDSCDMAMultiCarrierFilterOn;
			m_TdLBerBebopHandler.MidambleShiftMode = MidambleShiftMode;
			m_TdLBerBebopHandler.MidambleShiftsUserEntryV = MidambleShiftsUserEntryV;
			m_TdLBerBebopHandler.MidambleShiftsCodeChannelEntryV = MidambleShiftsCodeChannelEntryV;
			m_TdLBerBebopHandler.PhaseRotateCodeChannelEntryV = PhaseRotateCodeChannelEntryV;
			m_TdLBerBebopHandler.FrameTriggerOn = FrameTriggerOn; // Issue I-040 in TDM PVT LE COnfig TCAS

			// Issue here as trigger delay is dynamic.
			if (FrameTriggerOn) // Issue I-040 in TDM PVT LE COnfig TCAS
			{
				// Only when the frame trigger is on and the source is not input 1 is the run's
				// trigger delay applied, negated. In every other case the handler gets zero.
				if (TriggerSource != (ListSequencerTriggerInput)1)
				{
					m_TdLBerBebopHandler.FrameTriggerDelayInSeconds = // Issue I-040 in TDM PVT LE COnfig TCAS
						(float)(-TriggerDelay);
				}
				else
				{
					m_TdLBerBebopHandler.FrameTriggerDelayInSeconds = 0.0f; // Issue I-040 in TDM PVT LE COnfig TCAS
				}
			}
			else
			{
				m_TdLBerBebopHandler.FrameTriggerDelayInSeconds = 0.0f; // Issue I-040 in TDM PVT LE COnfig TCAS
			}

			m_TdLBerBebopHandler.CarrierFreqShiftFlag = CarrierFreqShiftFlag;
			m_TdLBerBebopHandler.CarrierFreqOffset = CarrierFreqOffset;
			
			// Variables to be passed to the demodulator bebop handler
			m_TdLBerBebopHandler.MBDFlag = MBDFlag;
			m_TdLBerBebopHandler.DemodAnalysisCodeLevel = DemodAnalysisCodeLevel;
			m_TdLBerBebopHandler.DemodAnalysisCodeIndex = DemodAnalysisCodeIndex;
			m_TdLBerBebopHandler.CodeChannel = CodeChannel;
			m_TdLBerBebopHandler.SpreadCodeLen = SpreadCodeLen;
			m_TdLBerBebopHandler.mediator = mediator;
			m_TdLBerBebopHandler.berAnalysisCodeIndex0 = berAnalysisCodeIndex0;
			m_TdLBerBebopHandler.berAnalysisCodeIndex1 = berAnalysisCodeIndex1;
			m_TdLBerBebopHandler.berAnalysisCodeLevel = berAnalysisCodeLevel;
			m_TdLBerBebopHandler.tdscdmaAutoDetectionTFCI = tdscdmaAutoDetectionTFCI;
			m_TdLBerBebopHandler.TFCIWord = TFCIWord;
			m_TdLBerBebopHandler.singleCodeRMC = singleCodeRMC;
			
			// This is the same array reference the caller set, not a copy of it.
			m_TdLBerBebopHandler.ReferenceDTCHBitsPattern = ReferenceDTCHBitsPattern;

		}

		#endregion
	}	
}
