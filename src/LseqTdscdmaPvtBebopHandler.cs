using System;
using System.Runtime.Remoting;

using System.Collections;

using Bebop;

using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Diagnostics;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SA.RathMath;
using Agilent.SA.MAC;
using Agilent.Common.MemoryManager;


namespace Agilent	.SA	.MAC				{
	/// <summary>
	/// Summary description for LSEQ TDSCDMA PVT Bebop Handler.
	/// </summary>
	public class LseqTdscdmaPvtBebopHandler : LseqBebopHandlerBase		{
	    private bool m_needInit = true;
	    private Hashtable m_inputData = new Hashtable();
	    private Hashtable m_parameterData = new Hashtable();
	    private Hashtable m_outputData = new Hashtable();
		private ManagedVector m_inputVector = new ManagedVector();

		/// <summary>
		/// Maximum number of points for TDSCDMA PVT Bebop Handler
		/// </summary>
		const int MAX_POINTS = 500000;

		/// <summary>
		/// Indicate the Bebop Parameter need to be apply
		/// </summary>
		bool           m_applyBebopParamsNeeded = false;

		#region pvt Parameter		
		/// <summary>
		/// Disable Filter Delay Truncation inside of the PVT bebop 
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool DisableFilterDelayTruncation {
			get {
				return (bool) m_Variables["DisableFilterDelayTruncation"].Value; 
			}
			set {
				m_Variables["DisableFilterDelayTruncation"].Value = value; 
			}
		}

		/// <summary>
		/// Indicates the roll-off factor for the data modulation raised cosine filter 
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public float Alpha {
			get {
				return (float) m_Variables["Alpha"].Value; 
			}
			set {
				m_Variables["Alpha"].Value = value; 
			}
		}

		/// <summary>
		/// Sampling Frequency of the input signal
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public float SamplingFrequencyLocal {
			get {
				return (float) m_Variables["SamplingFrequency"].Value; 
			}
			set {
				m_Variables["SamplingFrequency"].Value = value; 
			}
		}

		/// <summary>
		/// Chip Rate in the Modulation Signal
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public float SignalChipRate {
			get {
				return (float) m_Variables["SignalChipRate"].Value; 
			}
			set {
				m_Variables["SignalChipRate"].Value = value; 
			}
		}

		/// <summary>
		/// Indicates whether it is Spectral Inversion.
		/// Default TRUE.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool SpectralInversion {
			get {
				return (bool) m_Variables["SpectralInversion"].Value; 
			}
			set {
				m_Variables["SpectralInversion"].Value = value; 
			}
		}

		/// <summary>
		/// Indicates whether the 8PSK features are enabled.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool Enable8PSKFeatures {
			get {
				return (bool) m_Variables["Enable8PSKFeatures"].Value; 
			}
			set {
				m_Variables["Enable8PSKFeatures"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates whether the HSDPA features are enabled.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool EnableHSDPAFeatures {
			get {
				return (bool) m_Variables["EnableHSDPAFeatures"].Value; 
			}
			set {
				m_Variables["EnableHSDPAFeatures"].Value = value; 
			}
		}

		/// <summary>
		/// Indicates the modulation format ID generation mode
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int ModFormatIDMode {
			get {
				return (int) m_Variables["ModFormatIDMode"].Value; 
			}
			set {
				m_Variables["ModFormatIDMode"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the user entry point for modulation codes configured in the UE under test
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int[] ModFormatUserEntryV {
			get {
				return (int[]) m_Variables["ModFormatUserEntryV"].Value; 
			}
			set {
				m_Variables["ModFormatUserEntryV"].Value = value; 
			}
		}
					
		/// <summary>
		/// Indicating which sub-frame will be used to measure pvt.
		/// Need be to configured by user equipment.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaSubFrameNumberUnderTest {
			get {
				return (int) m_Variables["TdscdmaSubFrameNumberUnderTest"].Value; 
			}
			set {
				m_Variables["TdscdmaSubFrameNumberUnderTest"].Value = value; 
			}
		}
		
		/// <summary>
		/// The sub-frame under test.
		/// Normal it is 0.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaSubFrameUnderTest {	
			get {
				return (int) m_Variables["TdscdmaSubFrameUnderTest"].Value; 
			}
			set {
				m_Variables["TdscdmaSubFrameUnderTest"].Value = value; 
			}
		}
				
		/// <summary>
		/// Indicates the slot number under test.
		/// User enter.
		/// For example ,it is TS0.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public string TdscdmaSlotUnderTest {
			get {
				return (string) m_Variables["TdscdmaSlotUnderTest"].Value; 
			}
			set {
				m_Variables["TdscdmaSlotUnderTest"].Value = value; 
			}
		}	
			
		/// <summary>
		/// Indicates the maximum number of physical layer users (both SCCH and DCH) found within any active time slot,
		/// default 1.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaMaxUserNum {
			get {
				return (int) m_Variables["TdscdmaMaxUserNum"].Value; 
			}
			set {
				m_Variables["TdscdmaMaxUserNum"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the whether user entry of threshold for auto activity ID estimation.
		/// Default 0 means relative threshold.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int ActiveIDThresholdSettingMode {
			get {
				return (int) m_Variables["ActiveIDThresholdSettingMode"].Value; 
			}
			set {
				m_Variables["ActiveIDThresholdSettingMode"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the user entry threshold of active ID determination.
		/// The value is in dBm.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public float ActiveIDPowerThreshold {
			get {
				return (float) m_Variables["ActiveIDPowerThreshold"].Value; 
			}
			set {
				m_Variables["ActiveIDPowerThreshold"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the scramble code ID.
		/// The code ID range from 0 to 127.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaScrambleCodeID {
			get {
				return (int) m_Variables["TdscdmaScrambleCodeID"].Value; 
			}
			set {
				m_Variables["TdscdmaScrambleCodeID"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the mid-amble ID.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaBaseMidAmbleID {
			get {
				return (int) m_Variables["TdscdmaBaseMidAmbleID"].Value; 
			}
			set {
				m_Variables["TdscdmaBaseMidAmbleID"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the flag to permit the channel phase rotation estimation
		/// Default is true.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool PhaseRotateEstimateFlag {
			get {
				return (bool) m_Variables["phaseRotateEstimateFlag"].Value; 
			}
			set {
				m_Variables["phaseRotateEstimateFlag"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the frequency reference mode
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int FrequencyReference {
			get {
				return (int) m_Variables["FrequencyReference"].Value; 
			}
			set {
				m_Variables["FrequencyReference"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates downlink/uplink switch point used by user equipment.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int UpDnSwitchPoint {
			get {
				return (int) m_Variables["UpDnSwitchPoint"].Value; 
			}
			set {
				m_Variables["UpDnSwitchPoint"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates which position is middle pilot code channel.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaDLPilotID {
			get {
				return (int) m_Variables["TdscdmaDLPilotID"].Value; 
			}
			set {
				m_Variables["TdscdmaDLPilotID"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates whether including IQ offset in EVM calculation.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool EvmIncludingIQOffset {
			get {
				return (bool) m_Variables["EvmIncludingIQOffset"].Value; 
			}
			set {
				m_Variables["EvmIncludingIQOffset"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates whether using multi channel estimation in PVT.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool UseMultiChannelEstimator {
			get {
				return (bool) m_Variables["UseMultiChannelEstimator"].Value; 
			}
			set {
				m_Variables["UseMultiChannelEstimator"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the activity flag ID generation mode
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int ActiveIDMode {
			get {
				return (int) m_Variables["ActiveIDMode"].Value; 
			}
			set {
				m_Variables["ActiveIDMode"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the user entry vector of physical channel.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int[] ActiveStatusV {
			get {
				return (int[]) m_Variables["ActiveStatusV"].Value; 
			}
			set {
				m_Variables["ActiveStatusV"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the mid-amble shift power mode.
		/// 0 means midambleShiftMode = PTTS_AUTO_ON_SHIFT_POWER_MODE.
		/// 1 means midambleShiftMode = PTTS_USER_ENTRY_SHIFT_POWER_MODE.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int MidambleShiftPowerMode {
			get {
				return (int) m_Variables["MidambleShiftPowerMode"].Value; 
			}
			set {
				m_Variables["MidambleShiftPowerMode"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the user entry vector of midamble shift codes.
		/// the thirty-two code values will produce the input values for the 32k observed channel response to the 2k expected midamble 
		/// mid-amble code allocations. 
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int[] MidambleShiftsCodeChannelEntryV {
			get {
				return (int[]) m_Variables["MidambleShiftsCodeChannelEntryV"].Value; 
			}
			set {
				m_Variables["MidambleShiftsCodeChannelEntryV"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the user entry vector of phase rotation estimaion;
		/// note: This function is user-inposed and is used to manually steers channel responses in Walsh code space.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public float[] PhaseRotateCodeChannelEntryV {
			get {
				return (float[]) m_Variables["PhaseRotateCodeChannelEntryV"].Value; 
			}
			set {
				m_Variables["PhaseRotateCodeChannelEntryV"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the mid-amble derivation direction.
		/// If true means drive mid-amble from current to future.
		/// If false means drive mid-amble from current to past.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool TdscdmaMidAmbleDerivationDirection {
			get {
				return (bool) m_Variables["TdscdmaMidAmbleDerivationDirection"].Value; 
			}
			set {
				m_Variables["TdscdmaMidAmbleDerivationDirection"].Value = value; 
			}
		}

		/// <summary>
		/// Indicates the sub-frame boundary start.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaSubFrameBoundaryStart {
			get {
				return (int) m_Variables["TdscdmaSubFrameBoundaryStart"].Value; 
			}
			set {
				m_Variables["TdscdmaSubFrameBoundaryStart"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the sub-frame offset, which will be used to Measure ModAccuracy.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaSubFrameOffset	 {
			get {
				return (int) m_Variables["TdscdmaSubFrameOffset"].Value; 
			}
			set {
				m_Variables["TdscdmaSubFrameOffset"].Value = value; 
			}
		}		
		
		/// <summary>
		/// Indicates the Midmble subsystem will use.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaSOADLPilotID	 {
			get {
				return (int) m_Variables["TdscdmaSOADLPilotID"].Value; 
			}
			set {
				m_Variables["TdscdmaSOADLPilotID"].Value = value; 
			}
		}		
		
		/// <summary>
		/// Indicates the Midmble Setting for uplink
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaULPilotID	 {
			get {
				return (int) m_Variables["TdscdmaULPilotID"].Value; 
			}
			set {
				m_Variables["TdscdmaULPilotID"].Value = value; 
			}
		}		
		
		/// <summary>
		/// Indicates the reference point for relative timing
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaRelativeTimingReference	 {
			get {
				return (int) m_Variables["TdscdmaRelativeTimingReference"].Value; 
			}
			set {
				m_Variables["TdscdmaRelativeTimingReference"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the max user number of time slot 0
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaMaxUserNum0 {
			get {
				return (int) m_Variables["TdscdmaMaxUserNum0"].Value; 
			}
			set {
				m_Variables["TdscdmaMaxUserNum0"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the max user number of time slot 1
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaMaxUserNum1 {
			get {
				return (int) m_Variables["TdscdmaMaxUserNum1"].Value; 
			}
			set {
				m_Variables["TdscdmaMaxUserNum1"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the max user number of time slot 2
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaMaxUserNum2 {
			get {
				return (int) m_Variables["TdscdmaMaxUserNum2"].Value; 
			}
			set {
				m_Variables["TdscdmaMaxUserNum2"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the max user number of time slot 3
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaMaxUserNum3 {
			get {
				return (int) m_Variables["TdscdmaMaxUserNum3"].Value; 
			}
			set {
				m_Variables["TdscdmaMaxUserNum3"].Value = value; 
			}
		}	
			
		/// <summary>
		/// Indicates the max user number of time slot 4
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaMaxUserNum4 {
			get {
				return (int) m_Variables["TdscdmaMaxUserNum4"].Value; 
			}
			set {
				m_Variables["TdscdmaMaxUserNum4"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the max user number of time slot 5
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaMaxUserNum5 {
			get {
				return (int) m_Variables["TdscdmaMaxUserNum5"].Value; 
			}
			set {
				m_Variables["TdscdmaMaxUserNum5"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the max user number of time slot 6
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int TdscdmaMaxUserNum6 {
			get {
				return (int) m_Variables["TdscdmaMaxUserNum6"].Value; 
			}
			set {
				m_Variables["TdscdmaMaxUserNum6"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates Active slot threshold in dB
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public float ActiveSlotThresholdIndB {
			get {
				return (float) m_Variables["ActiveSlotThresholdIndB"].Value; 
			}
			set {
				m_Variables["ActiveSlotThresholdIndB"].Value = value; 
			}
		}
			
		/// <summary>
		/// Indicates No pilot missing flag
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool NoPilot {
			get {
				return (bool) m_Variables["NoPilot"].Value; 
			}
			set {
				m_Variables["NoPilot"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates TDSCDMA Multi-Carrier Filter switch.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool TDSCDMAMultiCarrierFilterOn {
			get {
				return (bool) m_Variables["TdscdmaMultiCarrierFilterOn"].Value; 
			}
			set {
				m_Variables["TdscdmaMultiCarrierFilterOn"].Value = value; 
			}
		}

		/// <summary>
		/// Indicates distortion subsystem mid-amble shift mode.
		/// 0 means midambleShiftMode = PTTS_SPECIAL_RESOLVED_MIDAMBLE
		/// 1 means midambleShiftMode = PTTS_USER_ENTRY_MIDAMBLE
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int MidambleShiftMode {
			get {
				return (int) m_Variables["MidambleShiftMode"].Value; 
			}
			set {
				m_Variables["MidambleShiftMode"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the user entry vector of mid-amble shift codes.
		/// The thirty-two code values will produce the input values for the 32k observed channel response to the 2k expected midamble 
		/// mid-amble code allocations.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public int[] MidambleShiftsUserEntryV {
			get {
				return (int[]) m_Variables["MidambleShiftsUserEntryV"].Value; 
			}
			set {
				m_Variables["MidambleShiftsUserEntryV"].Value = value; 
			}
		}	
		
		/// <summary>
		/// Indicates sync mode.
		/// false means SYNC_MODE_FREE_RUN
		/// true means SYNC_MODE_FRAME_TRIGGER
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool FrameTriggerOn {
			get {
				return (bool) m_Variables["FrameTriggerOn"].Value; 
			}
			set {
				m_Variables["FrameTriggerOn"].Value = value; 
			}
		}
		
		/// <summary>
		/// Indicates the length of measured delay of trigger signal. 
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public float FrameTriggerDelayInSeconds {
			get {
				return (float) m_Variables["FrameTriggerDelayInSeconds"].Value; 
			}
			set {
				m_Variables["FrameTriggerDelayInSeconds"].Value = value; 
			}
		}	
			
		/// <summary>
		/// Indicates whether carrier frequency shift is allowed when active TS doesn't contain long midamble.Default is true
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool CarrierFreqShiftFlag {
			get {
				return (bool) m_Variables["CarrierFreqShiftFlag"].Value; 
			}
			set {
				m_Variables["CarrierFreqShiftFlag"].Value = value; 
			}
		}	
		
		/// <summary>
		/// Indicates the carrier frequency offset of test signal relative to the ideal carrier  
		/// If CarrierFreqShiftFlag is FALSE, this parameter should be zero;
		/// If CarrierFreqShiftFlag is TRUE, this parameter should be MODACCS global carrier frequency.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public float CarrierFreqOffset {
			get {
				return (float) m_Variables["CarrierFreqOffset"].Value; 
			}
			set {
				m_Variables["CarrierFreqOffset"].Value = value; 
			}
		}	
		
		/// <summary>
		/// Indicates the condition to determine which process path will be chosen for the calculations of TDSCDMA PVT.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool MBDFlag {
			get {
				return (bool) m_Variables["TDSCDMA PVT MBDFlag"].Value; 
			}
			set {
				m_Variables["TDSCDMA PVT MBDFlag"].Value = value; 
			}
		}	

		/// <summary>
		/// Indicates the if bebop create resampled vector.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Parameters")]
		public bool CreateResampledVectorFlag {
			get {
				return (bool) m_Variables["TDSCDMA PVT Create Resampled Vector Flag"].Value; 
			}
			set {
				m_Variables["TDSCDMA PVT Create Resampled Vector Flag"].Value = value; 
			}
		}	
		#endregion

		#region Pvt result
		/// <summary>
		/// Global correlation of the signal. Bound from [0, 1], 1 = perfect correlation.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalRho {
			get {
				return (double) m_Variables["GlobalRho"].Value;
			}
		}

		/// <summary>
		/// Root mean square EVM (final averaged). Expressed as percentage.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalRmsEVM {
			get {
				return (double) m_Variables["GlobalRmsEVM"].Value;
			}
		}

		/// <summary>
		/// Peak EVM (final averaged). Expressed as percentage.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalPeakEVM {
			get {
				return (double) m_Variables["GlobalPeakEVM"].Value;
			}
		}
		
		/// <summary>
		/// Root mean square magnitude error (final averaged). Expressed as percentage.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalRmsMagnitudeError {
			get {
				return (double) m_Variables["GlobalRmsMagnitudeError"].Value;
			}
		}

		/// <summary>
		/// Peak magnitude error (final averaged). Expressed as percentage.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalPeakMagnitudeError {
			get {
				return (double) m_Variables["GlobalPeakMagnitudeError"].Value;
			}
		}

		/// <summary>
		/// Root mean square phase error (final averaged). Expressed in degrees.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalRmsPhaseError {
			get {
				return (double) m_Variables["GlobalRmsPhaseError"].Value;
			}
		}

		/// <summary>
		/// Peak phase error (final averaged). Expressed in degrees.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalPeakPhaseError {
			get {
				return (double) m_Variables["GlobalPeakPhaseError"].Value;
			}
		}

		/// <summary>
		/// Root mean square frequency error (final averaged). Expressed in Hz.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalRmsFrequencyError {
			get {
				return (double) m_Variables["GlobalRmsFrequencyError"].Value;
			}
		}

		/// <summary>
		/// Global IQ Origin Offset (final averaged). Expressed as a power referenced to input power in dBm.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double GlobalIQOffset {
			get {
				return (double) m_Variables["GlobalIQOffset"].Value;
			}
		}

		/// <summary>
		/// Average IQ Gain Quadrature Skew (final averaged). Expressed in degrees.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public float GlobalIqQuadratureSkewInDegs {
			get {
				return (float) m_Variables["GlobalIqQuadratureSkewInDegs"].Value;
			}
		}

        /// <summary>
		/// Average IQ Gain Imbalance (final averaged). Expressed in dB
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public float GlobalIqGainImbalanceInDb {
			get {
				return (float) m_Variables["GlobalIqGainImbalanceInDb"].Value;
			}
		}

		/// <summary>
		/// Peak CDE level (ValuredInMeasInterval).
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public float PeakCdeValue {
			get {
				return (float) m_Variables["PeakCdeValue"].Value;
			}
		}

		/// <summary>
		/// Code Level where peak CDE was found(ValuredInMeasInterval).
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public int PeakCdeCodeLevel {
			get {
				return (int) m_Variables["PeakCdeCodeLevel"].Value;
			}
		}

		[System.ComponentModel.Category("Pvt Handler Results")]
		public int PeakCdeCodeIndex {
			get {
				return (int) m_Variables["PeakCdeCodeIndex"].Value;
			}
		}

		/// <summary>
		/// Peak CDE level for Active Codes (ValuredInMeasInterval).
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public float PeakActiveCdeValue {
			get {
				return (float) m_Variables["PeakActiveCdeValue"].Value;
			}
		}

		/// <summary>
		/// Code Level where peak CDE was found (ValuredInMeasInterval).
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public int PeakActiveCdeCodeLevel {
			get {
				return (int) m_Variables["PeakActiveCdeCodeLevel"].Value;
			}
		}

		[System.ComponentModel.Category("Pvt Handler Results")]
		public int PeakActiveCdeCodeIndex {
			get {
				return (int) m_Variables["PeakActiveCdeCodeIndex"].Value;
			}
		}
		
		/// <summary>
		/// SOA Timing results detect flow id.
		/// </summary>
		public float[] TdscdmaSubFrameRoughTimingV {
			get {
				return (float[]) m_Variables["TdscdmaSubFrameRoughTimingV"].Value;
			}
		}
					
		/// <summary>
		/// SOA Timing results for one time slot out of 7
		/// </summary>
		public float[] TdscdmaAbsSubFrameRoughTimingV {
			get {
				return (float[]) m_Variables["TdscdmaAbsSubFrameRoughTimingV"].Value;
			}
		}
						
		/// <summary>
		/// Indicates the algorithm flow id where failed
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public int TdscdmaFailedFlowId {
			get {
				return (int) m_Variables["TdscdmaFailedFlowId"].Value;
			}
		}
		
		/// <summary>
		/// Pass/Fail judgement.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public bool PassFail {
			get {
				return (bool) m_Variables["PassFail"].Value; 
			}
		}

		/// <summary>
		/// Error ID reported by Bebop.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public int BebopErrorId {
			get {
				return (int) m_Variables["Bebop Error ID"].Value;
			}
		}
		
		/// <summary>
		/// Timing of time slot 1.
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public float TS1Timing {	
			get {
				return (float) m_Variables["TS1Timing"].Value; 
			}
		}
		
		[System.ComponentModel.Category("Pvt Handler Results")]
		public float[] DataFloat {
			get {
				return (float[]) m_Variables["Data"].Value;
			}
		}
		
		/// <summary>
		/// Indicates the filtered data after resample. 
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public float[] TdscdmaFilteredResampledV {
			get {
				return (float[]) m_Variables["tdscdmaFilteredResampledV"].Value; 
			}
		}
		
		/// <summary>
		/// Indicates the delay of filterd resampled vector. 
		/// </summary>
		[System.ComponentModel.Category("Pvt Handler Results")]
		public double TdscdmaFilteredResampledVDelay { 
			get {
				return (double) m_Variables["tdscdmaFilteredResampledVDelay"].Value; 
			}
		}
		#endregion

		#region OutputData
		public Hashtable OutputData {
			get	{
				return m_outputData;
			}
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public LseqTdscdmaPvtBebopHandler( IBebopServer bebopServer):base(bebopServer)
		{
			System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo,"LseqTdPvtBebopHandler", "LseqTdPvtBebopHandler");
		}
    
		#region Construct Variable and arraysegments
		protected override void ConstructVariables() {
			// One-element placeholders give the array-typed variables a non-null value of the
			// right type before any run.
			float[] dataInit = new float[1];
			int[] initIntArray = new int[1];
			ArrayManager<float>  initArraySegF = new ArrayManager<float>( dataInit);
			// The segment is sized to the placeholder array's length of 1, while MAX_POINTS is not
			// used here.
			initArraySegF.AllocSegment( initArraySegF, dataInit.Length);
			
			#region Pvt Result
			// Negative infinity, or int.MinValue for integers, marks "no result". ClearCDEResults
			// resets to the same values.
			m_Variables.Add("GlobalRho", double.NegativeInfinity);
			m_Variables.Add("GlobalRmsEVM", double.NegativeInfinity);
			m_Variables.Add("GlobalPeakEVM", double.NegativeInfinity);
			
			m_Variables.Add("GlobalRmsMagnitudeError", double.NegativeInfinity);
			m_Variables.Add("GlobalPeakMagnitudeError", double.NegativeInfinity);
			m_Variables.Add("GlobalRmsPhaseError", double.NegativeInfinity);
			
			m_Variables.Add("GlobalPeakPhaseError", double.NegativeInfinity);
			m_Variables.Add("GlobalRmsFrequencyError", double.NegativeInfinity);
			m_Variables.Add("GlobalIQOffset", double.NegativeInfinity);
			
			m_Variables.Add("GlobalIqQuadratureSkewInDegs", float.NegativeInfinity);
			m_Variables.Add("GlobalIqGainImbalanceInDb", float.NegativeInfinity);
			m_Variables.Add("PeakCdeValue", float.NegativeInfinity);
			
			m_Variables.Add("PeakCdeCodeLevel", int.MinValue);
			m_Variables.Add("PeakCdeCodeIndex", int.MinValue);
			m_Variables.Add("PeakActiveCdeValue", float.NegativeInfinity);
			
			m_Variables.Add("PeakActiveCdeCodeLevel", int.MinValue);
			m_Variables.Add("PeakActiveCdeCodeIndex", int.MinValue);
			
			// The rough timing and resampled vector start as the shared one-element placeholder.
			// After a clear they become empty arrays, so a caller can tell "never run" (length 1)
			// from "cleared" (length 0).
			m_Variables.Add("TdscdmaAbsSubFrameRoughTimingV", dataInit);
			m_Variables.Add("TdscdmaSubFrameRoughTimingV", dataInit);
			m_Variables.Add("TdscdmaFailedFlowId", 0);
			m_Variables.Add("PassFail", false);
			
			m_Variables.Add("Bebop Error ID", 0);
			m_Variables.Add("TS1Timing", 0.0f);
			m_Variables.Add("tdscdmaFilteredResampledV", dataInit);
			m_Variables.Add("tdscdmaFilteredResampledVDelay", 0.0);
			#endregion
			
			#region pvt params
			m_Variables.Add("DisableFilterDelayTruncation", true); // default is true
			m_Variables.Add("Alpha", 0.22f);
			// The default chip rate is 1.28 Mchip/s. At the default 7.5 MHz sampling rate this
			// gives about 5.86 samples per chip.
			m_Variables.Add("SignalChipRate", 1.28e6f);
			m_Variables.Add("SpectralInversion", true);
			m_Variables.Add("Enable8PSKFeatures", false);
			m_Variables.Add("EnableHSDPAFeatures", true);

			m_Variables.Add("ModFormatIDMode", 0);
			m_Variables.Add("ModFormatUserEntryV",initIntArray);
			m_Variables.Add("TdscdmaSubFrameNumberUnderTest", 0);
			m_Variables.Add("TdscdmaSubFrameUnderTest", 0);
			m_Variables.Add("TdscdmaSlotUnderTest", "TS0");
			m_Variables.Add("TdscdmaMaxUserNum", 0);
			m_Variables.Add("ActiveIDThresholdSettingMode", 0);
			m_Variables.Add("ActiveIDPowerThreshold", 0.0f);
			m_Variables.Add("TdscdmaScrambleCodeID", 0);
			m_Variables.Add("TdscdmaBaseMidAmbleID", 0);
			
			m_Variables.Add("phaseRotateEstimateFlag", true);
			m_Variables.Add("FrequencyReference", 0);
			m_Variables.Add("UpDnSwitchPoint", 0);
			
			m_Variables.Add("TdscdmaDLPilotID", 0);
			m_Variables.Add("EvmIncludingIQOffset", true);
			m_Variables.Add("UseMultiChannelEstimator", true);
			
			m_Variables.Add("TdscdmaMidAmbleDerivationDirection", false);
			m_Variables.Add("ActiveIDMode", 0);
			m_Variables.Add("ActiveStatusV", initIntArray);
			
			m_Variables.Add("MidambleShiftPowerMode", 0);
			m_Variables.Add("MidambleShiftsCodeChannelEntryV", initIntArray);
			m_Variables.Add("PhaseRotateCodeChannelEntryV",dataInit);
			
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
			m_Variables.Add("MidambleShiftsUserEntryV", initIntArray);
			
			m_Variables.Add("FrameTriggerOn", false);
			
			m_Variables.Add("FrameTriggerDelayInSeconds", 0.0f);
			m_Variables.Add("CarrierFreqShiftFlag", false);
			
			m_Variables.Add("CarrierFreqOffset", 0.0f);
			
			m_Variables.Add("TDSCDMA PVT MBDFlag", true);
			m_Variables.Add("TDSCDMA PVT Create Resampled Vector Flag", true);
			#endregion

			// Both spellings are registered. Only "SamplingFrequency" is read by the property and
			// sent to the engine.
			m_Variables.Add("samplingFrequency", 7.5e6f); 
			m_Variables.Add("SamplingFrequency", 7.5e6f);
			m_Variables.Add("Data", initArraySegF);
			m_Variables.Add("AcquisitionPoints", 0);
		}
		#endregion

		#region Clear Internal Calculation Results
		/// <summary>
		/// Resetting m_noError here lets a later enable start without the last session's error.
		/// </summary>
		private void ClearBebopInterface(){
			m_noError = true;
			m_inputData.Clear();
			m_parameterData.Clear();
			m_outputData.Clear();
		}
		/// <summary>
		/// Clear All Result
		/// </summary>
		public void ClearAllResults()	{
			ClearSOAResults();
			ClearCDEResults();
			// PassFail and the failed flow ID are reset together with the vectors, so a failed run
			// never leaves a pass beside old results.
			m_Variables[ "PassFail"].Value = false;
			m_Variables[ "TdscdmaFailedFlowId"].Value = 0;
			m_outputData.Clear(); 
		}

		#endregion
		
		/// <summary>
		/// For preparing array segments
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args) {
			base.OnAllocateArraySegments(sender, args);
		}

		private void ConstructArraySegmentVariables() {
		}				

		/// <summary>
		/// Restores the "no result" markers that ConstructVariables sets, so readers can tell
		/// cleared values from measured zeros.
		/// </summary>
		private void ClearCDEResults()
		{	
			m_Variables[ "GlobalRho"] .Value = double.NegativeInfinity;
			m_Variables[ "GlobalRmsEVM"] .Value = double.NegativeInfinity;
			m_Variables[ "GlobalPeakEVM"] .Value = double.NegativeInfinity;
				
			m_Variables[ "GlobalRmsMagnitudeError"] .Value = double.NegativeInfinity;
			m_Variables[ "GlobalPeakMagnitudeError"] .Value = double.NegativeInfinity;
			m_Variables[ "GlobalRmsPhaseError"] .Value = double.NegativeInfinity;
				
			m_Variables[ "GlobalPeakPhaseError"] .Value = double.NegativeInfinity;
			m_Variables[ "GlobalRmsFrequencyError"] .Value = double.NegativeInfinity;
			m_Variables[ "GlobalIQOffset"] .Value = double.NegativeInfinity;
				
			m_Variables[ "GlobalIqQuadratureSkewInDegs"] .Value = float.NegativeInfinity;
			m_Variables[ "GlobalIqGainImbalanceInDb"] .Value = float.NegativeInfinity;
			m_Variables[ "PeakCdeValue"] .Value = float.NegativeInfinity;
				
			m_Variables[ "PeakCdeCodeLevel"] .Value = int.MinValue;
			m_Variables[ "PeakCdeCodeIndex"] .Value = int.MinValue;
			m_Variables[ "PeakActiveCdeValue"] .Value = float.NegativeInfinity;
				
			m_Variables[ "PeakActiveCdeCodeLevel"] .Value = int.MinValue;
			m_Variables[ "PeakActiveCdeCodeIndex"] .Value = int.MinValue;
		}      

		private void ClearSOAResults()
		{
			// The same empty array is shared by both vector variables.
			float[] dataInit = new float[0];	
			m_Variables[ "TdscdmaAbsSubFrameRoughTimingV"] .Value = dataInit;							
			m_Variables[ "TS1Timing"] .Value = 0.0f;
			m_Variables[ "tdscdmaFilteredResampledV"] .Value = dataInit;
			m_Variables[ "tdscdmaFilteredResampledVDelay"] .Value = 0.0;
		}  

		#region Apply Execute
		/// <summary>
		/// This Function will update the parameters to Bebop only when 
		/// on of the parameters has been changed.
		/// </summary>
		private void Apply(){
				
			System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "Apply",  "LseqTdPvtBebopHandler");
			m_Variables[ "Bebop Error ID"] .Value = 0;
			m_Variables[ "PassFail"] .Value = false;
			
			// Once a run has succeeded, m_needInit is false and the engine keeps its last
			// parameters, so later parameter changes reach it only after Setup, Enabled or a
			// failed run sets m_needInit again. The error ID and PassFail above are still reset on
			// every call.
			if (m_needInit == false) {
				return;
			}
			
			// A failure here only records error 10001. The code still goes on to read the
			// parameter data, and that result overwrites m_noError.
			m_noError = BebopInterface.setMeasurement( "SOA");

			if (!m_noError) {
				m_Variables[ "Bebop Error ID"] .Value = 10001;
				int err = BebopInterface.reportError();
				System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "Apply", "LseqTdPvtBebopHandler");
			}		
			
			m_parameterData.Clear();
			// The engine fills this table with its current parameters, including the vector
			// objects that PutVariableIntoBebopVector edits in place. Only the keys set below are
			// changed, and every other engine parameter is sent back as it was read.
			m_noError = BebopInterface.getParameterData( m_parameterData, true);
		
			if (!m_noError) {
				m_Variables[ "Bebop Error ID"] .Value = 10002;
				int err = BebopInterface.reportError();
				System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "Apply", "LseqTdPvtBebopHandler");
			}	

			// Setting parameters and init are skipped after an abort or an earlier failure. The
			// failure stays in m_noError, and ExecuteTask then reports it and forces a new init on
			// the next run.
			if(!m_Aborted && m_noError){
				lock( m_lock){
					m_parameterData[ "phaseRotateEstimateFlag"] = m_Variables[ "phaseRotateEstimateFlag"].Value;
					
					m_parameterData[ "tdscdmaMaxUserNum2"] = m_Variables["TdscdmaMaxUserNum2"].Value;
					
                    // This branch tests the flag just copied into the engine parameters, so the
                    // engine and this branch always agree on the mode. When the flag is true the
                    // engine gets an all-zero vector as long as the user entry, and the user
                    // values are not sent at all.
                    if((bool) m_parameterData[ "phaseRotateEstimateFlag"])
                    {
                        // The engine's own vector object from the parameter table is edited in
                        // place, so the zeros go out with the next setParameterData call. A
                        // missing entry under this key makes the cast give null and the next
                        // assignment throws.
                        ManagedVector managedVector = (ManagedVector)m_parameterData["phaseRotateCodeChannelEntryV"];
                        float[] v = (float[])m_Variables[ "PhaseRotateCodeChannelEntryV"].Value;
                        float[] testE = new float[v.Length];

                        for (int i = 0; i < testE.Length; i++)
                        {
                            testE[i] = 0.0f;
                        }

                        managedVector.Data = (object)testE;
                        managedVector.Length = testE.Length;
                        managedVector.DataStartIndex = 0;
                    }
                    else
                    {
                        // The user phase rotation vector reaches the engine only when the phase
                        // rotation estimate flag is false.
                        PutVariableIntoBebopVector("PhaseRotateCodeChannelEntryV","phaseRotateCodeChannelEntryV");
                    }
                    m_parameterData["tdscdmaMaxUserNum6"] = m_Variables["TdscdmaMaxUserNum6"].Value;
                    if ((int)m_Variables["MidambleShiftPowerMode"].Value == 1)
                    {
                        PutVariableIntoBebopVector("MidambleShiftsCodeChannelEntryV", "midambleShiftsCodeChannelEntryV");
                    }

                    m_parameterData["frameTriggerOn"] = m_Variables["FrameTriggerOn"].Value;
                        
                    if((int) m_Variables[ "MidambleShiftMode"].Value == 1) {	// PTTS_USER_ENTRY_MODE
					    PutVariableIntoBebopVector("MidambleShiftsUserEntryV", "midambleShiftsUserEntryV");
				    }

                    m_parameterData["tdscdmaSubFrameBoundaryStart"] = m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
                    m_parameterData["midambleShiftMode"] = m_Variables["MidambleShiftMode"].Value;
                    m_parameterData[ "carrierFreqOffset"] = m_Variables[ "CarrierFreqOffset"].Value;
					
					m_parameterData[ "tdscdmaSubFrameNumberUnderTest"] = m_Variables[ "TdscdmaSubFrameNumberUnderTest"].Value;
					// The sync mode is always sent as 2. The FrameTriggerOn setting is passed on
					// separately as frameTriggerOn and does not change this value.
					m_parameterData[ "syncMode"] = 2;
					m_parameterData[ "tdscdmaULPilotID"] = m_Variables[ "TdscdmaULPilotID"].Value;
					m_parameterData[ "tdscdmaMaxUserNum1"] = m_Variables[ "TdscdmaMaxUserNum1"].Value;
					m_parameterData[ "noPilot"] = m_Variables[ "NoPilot"].Value;
					m_parameterData[ "tdscdmaMidAmbleDerivationDirection"] = m_Variables[ "TdscdmaMidAmbleDerivationDirection"].Value;
					
					m_parameterData[ "tdscdmaSubFrameOffset"] = m_Variables[ "TdscdmaSubFrameOffset"].Value;
					m_parameterData[ "frequencyReference"] = m_Variables[ "FrequencyReference"].Value;
					
					m_parameterData[ "tdscdmaMaxUserNum3"] = m_Variables[ "TdscdmaMaxUserNum3"].Value;
					m_parameterData[ "carrierFreqShiftFlag"] = m_Variables[ "CarrierFreqShiftFlag"].Value;
					m_parameterData[ "tdscdmaDLPilotID"] = m_Variables[ "TdscdmaDLPilotID"].Value;
					
					m_parameterData[ "signalChipRate"] = m_Variables[ "SignalChipRate"].Value;
					m_parameterData[ "tdscdmaMaxUserNum5"] = m_Variables[ "TdscdmaMaxUserNum5"].Value;
					m_parameterData[ "tdscdmaRelativeTimingReference"] = m_Variables[ "TdscdmaRelativeTimingReference"].Value;
					
					m_parameterData[ "frameTriggerDelayInSeconds"] = m_Variables[ "FrameTriggerDelayInSeconds"].Value;
					m_parameterData[ "tdscdmaMaxUserNum0"] = m_Variables[ "TdscdmaMaxUserNum0"].Value;
					m_parameterData[ "tdscdmaSlotUnderTest"] = m_Variables[ "TdscdmaSlotUnderTest"].Value;
					
					m_parameterData[ "UpDnSwitchPoint"] = m_Variables[ "UpDnSwitchPoint"].Value;
					// The engine key is spelled "creatResampledVectorFlag" here. It must match the
					// engine's own name exactly, or the flag is never applied.
					m_parameterData[ "creatResampledVectorFlag"] = m_Variables["TDSCDMA PVT Create Resampled Vector Flag"].Value;
					m_parameterData[ "spectralInversion"] = m_Variables[ "SpectralInversion"].Value;
					
					m_parameterData[ "tdscdmaScrambleCodeID"] = m_Variables[ "TdscdmaScrambleCodeID"].Value;
					
					// The engine reads "SamplingFrequency", not the lower-case "samplingFrequency"
					// variable that is also registered. Execute compares against this table entry
					// later to decide whether to resend the frequency alone.
					m_parameterData[ "samplingFrequency"] = m_Variables[ "SamplingFrequency"].Value;
					m_parameterData[ "tdscdmaBaseMidAmbleID"] = m_Variables[ "TdscdmaBaseMidAmbleID"].Value;
					
					m_parameterData[ "activeSlotThresholdIndB"] = m_Variables[ "ActiveSlotThresholdIndB"].Value;
					if((int) m_Variables[ "ActiveIDMode"].Value == 1)	// PTTS_USER_ENTRY_MODE
					{
						PutVariableIntoBebopVector("ActiveStatusV", "activeFlagUserEntryV");
					}
					
					m_parameterData[ "tdscdmaMaxUserNum4"] = m_Variables[ "TdscdmaMaxUserNum4"].Value;
					m_parameterData["TDSCDMAMultiCarrierFilterOn"] = m_Variables["TdscdmaMultiCarrierFilterOn"].Value;
					m_parameterData[ "alpha"] = m_Variables[ "Alpha"].Value;
					m_parameterData[ "MBDFlag"] = m_Variables[ "TDSCDMA PVT MBDFlag"].Value;

					try {
						m_noError = BebopInterface.setParameterData( m_parameterData);

						if (!m_noError) {
							m_Variables[ "Bebop Error ID"] .Value = 10003;
							int err = BebopInterface.reportError();
							System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo,"Apply", "LseqTdPvtBebopHandler");
						}
					}
					catch( System.Exception e ) {
						System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo,e.Message, "LseqTdPvtBebopHandler");
						m_noError = false;
					}
				
				}
			}
			
			// The engine init runs only after all parameters are accepted, so it always starts
			// with the complete set.
			if (!m_Aborted && m_noError) { 	
				// initialization
				m_noError = BebopInterface.init();
				if (!m_noError) {
					m_Variables[ "Bebop Error ID"] .Value = 10004;
					int err = BebopInterface.reportError();
					System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "Apply", "LseqTdPvtBebopHandler");
				}
			}		
		} 

		private void ExecuteTask() {		
			// The name reads backwards. While true, the timing vectors are copied out. A failed
			// go() sets it false, so a run that went wrong never publishes partial timing, even
			// when getOutputData succeeds.
			bool ignoreTimingInfo = true; 
			
			System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask Begin", "LseqTdPvtBebopHandler");
			// When the run is aborted before it starts, the results are cleared and completion is
			// still signalled, so the caller is never left waiting.
			if( m_Aborted == true){
				System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdPvtBebopHandler");
				ClearAllResults();
				OnCompleted();
				return;
			}
			// A failure in Apply lands here. m_needInit is set so the next Apply rebuilds the
			// engine state.
			if (m_noError == false) {
				System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask find error", "LseqTdPvtBebopHandler");
				m_needInit = true;
				m_Variables[ "PassFail"] .Value = false;
				ClearAllResults();
				OnCompleted();
				return;
			}
		    			
			//Start running SOA subsystem first
			if (m_noError) {
				// The measurement is selected again before every go(), so another measurement
				// chosen on the shared engine since Apply does not carry over.
				m_noError = BebopInterface.setMeasurement( "SOA");
				if( !m_noError) { 	
					System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask set cdei error", "LseqTdPvtBebopHandler");
					m_Variables[ "Bebop Error ID"] .Value = 10001;
					int err = BebopInterface.reportError();
					m_Variables[ "PassFail"] .Value = false;
					ClearAllResults();
					OnCompleted();
					return;					
				}	

				// execute bebop core and report errors
				m_noError = BebopInterface.go();
				
				if( !m_noError) {
					System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask go cdei error", "LseqTdPvtBebopHandler");
					int err = BebopInterface.reportError(); 
					// Only a positive engine error code replaces the error ID. Otherwise the ID
					// keeps the value left from earlier.
					if (err > 0) {
						m_Variables[ "Bebop Error ID"] .Value = err;
					} 
					m_Variables[ "PassFail"] .Value = false;
					ClearAllResults();
					ignoreTimingInfo = false;
				}
				else {					
					m_Variables[ "PassFail"] .Value = true;
					m_Variables[ "Bebop Error ID"] .Value = 0;
				}
				
				// Stale keys are cleared first, so the Get*FromBebop helpers see null, not values
				// from an earlier run, for anything the engine leaves out.
				PrepareOutputData();
				m_noError = BebopInterface.getOutputData( m_outputData, true);
				// An abort is checked after the output fetch, because it may have arrived while
				// the engine was running.
				if( m_Aborted == true) {
					System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdPvtBebopHandler");
					ClearAllResults();
				}
				else if( !m_noError) { 	// Bebop failure
					System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask failed in CDE", "LseqTdPvtBebopHandler");
					m_Variables[ "Bebop Error ID"] .Value = 10005;
					int err = BebopInterface.reportError(); 
					m_Variables[ "PassFail"] .Value = false;
					ClearAllResults();
					m_needInit = true;
				}
				
				else { // run Bebop successfully
					// A successful fetch turns off re-initialisation, so the following Execute
					// calls skip Apply's engine setup and go straight to go().
					m_needInit = false;
					lock( m_lock) {		
						// A missing output reads as 0 here. A missing TS1Timing reads as negative
						// infinity, and a missing vector reads as an empty array.
						m_Variables[ "TdscdmaFailedFlowId"] .Value = GetIntFromBebop( "tdscdmaFailedFlowID");
						
						if (ignoreTimingInfo == true) {
							m_Variables[ "TS1Timing"] .Value = GetFloatFromBebop( "TS1Timing");	
							PutBebopVectorIntoVariable( "TdscdmaAbsSubFrameRoughTimingV", "tdscdmaAbsSubFrameRoughTimingV");			
							PutBebopVectorIntoVariable( "tdscdmaFilteredResampledV", "tdscdmaFilteredResampledV");
							m_Variables[ "tdscdmaFilteredResampledVDelay"] .Value = GetDoubleFromBebop( "tdscdmaFilteredResampledVDelay");
						}
					}
				}
			}
			
			// On abort, OnCompleted is not called on this path, unlike the early abort return
			// above.
			if( m_Aborted == true) {
				System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdPvtBebopHandler");
				return;
			}
			OnCompleted();
			System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ExecuteTask End", "LseqTdPvtBebopHandler");
		}

		private void PrepareOutputData() {
			m_outputData.Clear();			
		} 
			
		private double GetDoubleFromBebop( string bebopString) {
			// A missing key returns negative infinity, the same "no result" value that
			// ClearCDEResults uses. If the key is present but boxed as another numeric type, the
			// unboxing cast throws.
			if (m_outputData[bebopString] == null) {
				return double.NegativeInfinity;
			}
			else {
				return (double) m_outputData[bebopString]; 
			} 
		}

		private float GetFloatFromBebop( string bebopString) {
			if (m_outputData[bebopString] == null) {
				return float.NegativeInfinity;
			}
			else {
				return (float) m_outputData[bebopString]; 
			} 
		}

		private int GetIntFromBebop( string bebopString) {
			if (m_outputData[bebopString] == null) {
				return 0;
			}
			else {
				return (int) m_outputData[bebopString]; 
			} 
		}

		/// <summary>
		/// Convert .NET integer array into a float vector and then pass into parameter data of bebop (Flag =0)
		/// </summary>
		private void PutVariableIntoBebopVector( string variableKey, string bebopString) {
			// Integer arrays are widened element by element to float, because the engine vectors
			// here hold float data.
			if (m_Variables[ variableKey].Value is int[]) {
				int[] v = (int[]) m_Variables[ variableKey].Value;
				ManagedVector managedVector = (ManagedVector) m_parameterData[ bebopString];
				// If the engine has no vector under this key, nothing is sent and no error is
				// raised.
				if (managedVector == null) {
					return;
				}
				
				float[] floatVec;
				// The engine's existing buffer is reused only when its length matches. Otherwise a
				// new array is made, so an old longer buffer never leaves stale trailing values.
				if (managedVector.Data == null || (managedVector.Length != v.Length)) {
					floatVec = new float[v.Length];
				}
				else {
					floatVec = (float[]) managedVector.Data;
				}
				for (int i = 0; i < v.Length; i++) {
					floatVec[i] = v[i];
				}
				managedVector.Data = floatVec;
				managedVector.Length = floatVec.Length;
				managedVector.DataStartIndex = 0;
			}
			else if (m_Variables[ variableKey].Value is float[]) {
				float[] v = (float[]) m_Variables[ variableKey].Value;
				ManagedVector managedVector = (ManagedVector) m_parameterData[ bebopString];
				if (managedVector == null) {
					return;
				}
				
				float[] floatVec;
				if (managedVector.Data == null || (managedVector.Length != v.Length)) {
					floatVec = new float[v.Length];
				}
				else {
					floatVec = (float[]) managedVector.Data;
				}
				for (int i = 0; i < v.Length; i++) {
					floatVec[i] = v[i];
				}
				managedVector.Data = floatVec;
				managedVector.Length = floatVec.Length;
				managedVector.DataStartIndex = 0;
				
			}
		} 

		private void PutBebopVectorIntoVariable( string variableKey, string bebopString) {
			if (m_outputData[ bebopString] is Bebop.ManagedVector) {
				if (((ManagedVector) m_outputData[ bebopString]).Data is float[]) {
					// The engine's own float array is stored without copying, so a later engine
					// run may overwrite what readers of the variable see.
					m_Variables[ variableKey].Value = ((ManagedVector) m_outputData[ bebopString]).Data;
				}
				else {
					// Output that is missing or not float data becomes an empty array, never null,
					// so array readers need no null check.
					m_Variables[ variableKey].Value = new float[0];
				}
			}
			else {
				m_Variables[ variableKey].Value = new float[0];
			}
		} 

		/// <summary>
		/// Convert .NET integer array or float vector into a float vector in arraysegment.
		/// For parameter data of bebop (Flag =0)
		/// </summary>
		private void PutBebopVectorIntoArraySegment( string variableKey, string bebopString) {
			ArraySegmentEx<float> segment = m_Variables[ variableKey].Value as ArraySegmentEx<float>;
			if (segment == null) {
				return;
			}
			
			// output from bebop
			if ((m_outputData[bebopString] != null) && (m_outputData[bebopString] is Bebop.ManagedVector)) {
				if (((ManagedVector) m_outputData[ bebopString]).Data is float[]) {
					float[] engineData = ((ManagedVector) m_outputData[ bebopString]).Data as float[];
					int length = engineData.Length;
					// The copy is cut off at the segment's MaxLength, so a longer engine vector is
					// truncated and does not overflow. For example, 600000 points into a 500000
					// segment keep the first 500000.
					if (length > segment.MaxLength) {
						length = segment.MaxLength;
					}
					segment.Resize( length);
					for (int i = 0; i < length; i++) {
						segment[i] = engineData[i];
					}
				}
				else {
					segment.Resize( 0);
				}
			}
			else {
				segment.Resize( 0);
			}
		}	

		public override bool Enabled {
			get { 
				return m_Enabled;	 
			}
			set {
				// The base setter runs before the lock. m_Enabled is written last, so Execute and
				// Setup still see the old state while resources are being prepared or released.
				base.Enabled = value;
				lock( m_lock) {
					if( value == true) {
						// Re-enabling forces a full Apply and clears any earlier error.
						m_needInit = true;
						m_noError = true;
						PrepareResources();
					}
					else {
						ReleaseResources();
					}		
				}
				m_Enabled = value;
			}
		}

		public override void Initialize( IMac obj){
			System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "Initialize", "LseqTdPvtBebopHandler");
			m_applyBebopParamsNeeded = true;
			ConstructArraySegmentVariables();	
				
			InitBebopInterface();
			m_noError = true;
		}

		public override void Setup(){		
			if( m_Enabled == false) {
				return;
			}
			
			lock( m_lock) { 
				// Each new measurement clears the abort and forces the engine to be set up again.
				// It has no effect while the handler is disabled.
				m_Aborted = false;
				m_needInit = true;

				m_noError = true;
			}			
		}

		public override void Execute() {
			if( m_Enabled == false) {
				return;
			}
					
            if (m_Aborted == false)
            {
				// The full parameter push runs after Initialize or PrepareResources, and again
				// whenever Setup, Enabled or a failed run sets m_needInit. Otherwise only a
				// change in sampling frequency is sent, through ApplySamplingFrequency.
				if (m_applyBebopParamsNeeded || m_needInit){
					Apply();
					m_applyBebopParamsNeeded = false;
				} else {
					// This reads the frequency last written into the parameter table. The first
					// pass goes through Apply, so by the time this branch runs the key has already
					// been filled.
					float sFreq = (float) m_parameterData["samplingFrequency"];
					float globalSFreq = (float) m_Variables["SamplingFrequency"].Value;
					if (globalSFreq != sFreq) {
						ApplySamplingFrequency();
					}
				}

				if (m_noError) {
					SetInputData();
				}
				ExecuteTask();
			}
		} 

		public void ApplySamplingFrequency(){
			System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "ApplySamplingFrequency", "LseqTdPvtBebopHandler");
			//RBW has been changed, so update
			m_parameterData[ "samplingFrequency"] =  m_Variables["SamplingFrequency"].Value;
			// The result of setParameterData is overwritten by init's result, so a failed
			// parameter set is hidden when init succeeds.
			m_noError = BebopInterface.setParameterData( m_parameterData);
			m_noError = BebopInterface.init();					
		}

		public override void ReleaseResources() {
			ClearBebopInterface();
			ClearAllResults();
		} 

		public override void PrepareResources(){
			m_applyBebopParamsNeeded = true;
			InitBebopInterface();
		}

		private void InitBebopInterface(){
			if( BebopInterface != null) { 
				// The mediator is chosen before any measurement or parameter call. A failure
				// records error 10000, but Initialize then resets m_noError to true.
				m_noError = BebopInterface.setMediator( "TDSCDMA");
				if (!m_noError) {
					m_Variables[ "Bebop Error ID"] .Value = 10000;
					int err = BebopInterface.reportError();
					System.Diagnostics.Trace.WriteLineIf(TraceSwitch.TraceInfo, "Initialize", "LseqTdPvtBebopHandler");
				}		
			}	
		}

		#endregion

		#region Name Class
		public class NameStrings {
			public const string TS1Timing = "TS1Timing";
			public const string TdscdmaFilteredResampledV = "tdscdmaFilteredResampledV";	
			public const string TdscdmaFilteredResampledVDelay = "tdscdmaFilteredResampledVDelay";	
			}
		#endregion
	} 
}
