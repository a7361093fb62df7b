namespace Agilent.SA.MAC.Sequencer
{
	#region MeasurementTypeInterface definition.
	//*****************************************************************************

	/// <summary>
	///	EVM sequencer interface
	///	Interface class for SignalAnalysis... namespace. 
	///	All sequencer measurements have a unique interface class. This class 
	///	defines the input and output parameters that are specific to this measurement 
	///	class. 
	/// </summary>
	[System.ComponentModel.Description("Handles MAC Evm measurement functions.")]
    public class TdscdmaEvmInterface : MeasInterfaceBase
	{
		// Constructor
		public TdscdmaEvmInterface()
			: base(Agilent.SA.Types.ListSequencerMeasBitMap.TDSCDMAEvmInterface)
		{  // Set the ListSequencerMeasBitMap to correct bit.
		}

		#region Properties

		/// <summary>
		///	Gets or sets a flag to state if the user wants to perform filter delay truncation
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool DisableFilterDelayTruncation
		{
			get { return (bool)this["DisableFilterDelayTruncation"].Value; }
			set { this["DisableFilterDelayTruncation"].Value = value; }
		}		
		/// <summary>
		///	Gets or sets value of alpha for RRC filter
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public float Alpha
		{
			// The cast is to float, so the stored value must be a boxed float; a double here
			// throws InvalidCastException.
			get { return (float)this["Alpha"].Value; }
			set { this["Alpha"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the sampling frequency of the ADC
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public float SamplingFrequency
		{
			// The value is unboxed as a float and read as a frequency; the default is 7.5e6.
			get { return (float)this["SamplingFrequency"].Value; }
			set { this["SamplingFrequency"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the the signal chip rate
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public float SignalChipRate
		{
			// The value is unboxed as a float; the default is 1.28e6.
			get { return (float)this["SignalChipRate"].Value; }
			set { this["SignalChipRate"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the spectral inversion state of the signal
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool SpectralInversion
		{
			get { return (bool)this["SpectralInversion"].Value; }
			set { this["SpectralInversion"].Value = value; }
		}		
		/// <summary>
		///	Gets or sets the flag whether 8PSK features are enabled
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool Enable8PSKFeatures
		{
			get { return (bool)this["Enable8PSKFeatures"].Value; }
			set { this["Enable8PSKFeatures"].Value = value; }
		}		
		/// <summary>
		///	Gets or sets the flag whether HSDPA features are enabled
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool EnableHSDPAFeatures
		{
			get { return (bool)this["EnableHSDPAFeatures"].Value; }
			set { this["EnableHSDPAFeatures"].Value = value; }
		}		
		/// <summary>
		///	Gets or sets the the modulation format identification mode (auto or manual)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int ModFormatIDMode
		{
			get { return (int)this["ModFormatIDMode"].Value; }
			set { this["ModFormatIDMode"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the user input modulation format for each channel
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
        public int[] ModFormatUserEntryV
		{
            // The value is returned by reference, not copied, so changing elements of the returned
            // array changes the stored setting.
            get { return (int[])this["ModFormatUserEntryV"].Value; }
            set { this["ModFormatUserEntryV"].Value = value; }
		}
		/// <summary>
		///	Gets or sets TDSCDMA subframe number under test
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaSubFrameNumberUnderTest
		{
			get { return (int)this["TdscdmaSubFrameNumberUnderTest"].Value; }
			set { this["TdscdmaSubFrameNumberUnderTest"].Value = value; }
		}

		/// <summary>
		///	Gets or sets TDSCDMA subframe under test
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaSubFrameUnderTest
		{
			get { return (int)this["TdscdmaSubFrameUnderTest"].Value; }
			set { this["TdscdmaSubFrameUnderTest"].Value = value; }
		}
		/// <summary>
		///	Gets or sets TDSCDMA time slot under test
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public string TdscdmaSlotUnderTest
		{
			// The value is stored as a string such as "TS0", unlike the int slot index in
			// TdTimeSlot.
			get { return (string)this["TdscdmaSlotUnderTest"].Value; }
			set { this["TdscdmaSlotUnderTest"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the maximum user number for Tdscdma signal demodulation
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaMaxUserNum
		{
			// This value is separate from TdscdmaMaxUserNum0 through TdscdmaMaxUserNum6, which use
			// keys of their own; setting one does not change the others.
			get { return (int)this["TdscdmaMaxUserNum"].Value; }
			set { this["TdscdmaMaxUserNum"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the setting mode for the active user identification threshold
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int ActiveIDThresholdSettingMode
		{
			get { return (int)this["ActiveIDThresholdSettingMode"].Value; }
			set { this["ActiveIDThresholdSettingMode"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the active user identification threshold manual setting value
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public float ActiveIDPowerThreshold
		{
			get { return (float)this["ActiveIDPowerThreshold"].Value; }
			set { this["ActiveIDPowerThreshold"].Value = value; }
		}
		/// <summary>
		///	Gets TDSCDMA scramble code
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaScrambleCodeID
		{
			get { return (int)this["TdscdmaScrambleCodeID"].Value; }
			set { this["TdscdmaScrambleCodeID"].Value = value; }
		}
		/// <summary>
		///	Gets TDSCDMA base midamble ID
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaBaseMidAmbleID
		{
			get { return (int)this["TdscdmaBaseMidAmbleID"].Value; }
			set { this["TdscdmaBaseMidAmbleID"].Value = value; }
		}
		/// <summary>
		///	Gets or sets flag whether to do phase rotate estimation
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool PhaseRotateEstimateFlag
		{
			// The key is the lowercase "phaseRotateEstimateFlag" registered in
			// DoConstructVariables, not the property name.
			get { return (bool)this["phaseRotateEstimateFlag"].Value; }
			set { this["phaseRotateEstimateFlag"].Value = value; }
		}
		/// <summary>
		///	Gets or sets integer value for primary reference (ded pilot, SCH, rm, cmd_TCP)
		///	[DP = 0, SCH = 1, RM = 2, CMD_TCP = 3]
		///	[GPSA: enumSigPrecTdscdamCohCcReference]
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int FrequencyReference
		{
			get { return (int)this["FrequencyReference"].Value; }
			set { this["FrequencyReference"].Value = value; }
		}
		/// <summary>
		///	Gets or sets switch point in radio subframe (very highly specialized)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int UpDnSwitchPoint
		{
			get { return (int)this["UpDnSwitchPoint"].Value; }
			set { this["UpDnSwitchPoint"].Value = value; }
		}
		/// <summary>
		///	Gets the downlink pilot ID
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaDLPilotID
		{
			get { return (int)this["TdscdmaDLPilotID"].Value; }
			set { this["TdscdmaDLPilotID"].Value = value; }
		}
		/// <summary>
		///	Gets or sets EVM values will include IQ origin offset
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool EvmIncludingIQOffset
		{
			get { return (bool)this["EvmIncludingIQOffset"].Value; }
			set { this["EvmIncludingIQOffset"].Value = value; }
		}
		/// <summary>
		///	Gets or sets flag whether to use multichannel estimation
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool UseMultiChannelEstimator
		{
			get { return (bool)this["UseMultiChannelEstimator"].Value; }
			set { this["UseMultiChannelEstimator"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the ID mode for active status (auto or manual)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int ActiveIDMode
		{
			get { return (int)this["ActiveIDMode"].Value; }
			set { this["ActiveIDMode"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the activation indicator of the local tdscdmaList 
		///	0 - inactive, 1 - active
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int[] ActiveStatusV
		{
			// The same reference is returned, so edits to its elements persist in the stored
			// setting. The default is an empty array.
			get { return (int[])this["ActiveStatusV"].Value; }
			set { this["ActiveStatusV"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the midamble shift power mode (+, -, or custom)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int MidambleShiftPowerMode
		{
			get { return (int)this["MidambleShiftPowerMode"].Value; }
			set { this["MidambleShiftPowerMode"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the midamble shifts per code channel (User entry if custom)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int[] MidambleShiftsCodeChannelEntryV
		{
			// The same array reference is stored and returned; the default is empty.
			get { return (int[])this["MidambleShiftsCodeChannelEntryV"].Value; }
			set { this["MidambleShiftsCodeChannelEntryV"].Value = value; }
		}		
		/// <summary>
		///	Gets or sets the phase rotate per code channel (User entry if not estimated)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public float[] PhaseRotateCodeChannelEntryV
		{
			// The elements are floats; the default is an empty float array, not null.
			get { return (float[])this["PhaseRotateCodeChannelEntryV"].Value; }
			set { this["PhaseRotateCodeChannelEntryV"].Value = value; }
		}		
		/// <summary>
		///	Gets or sets the midamble derivation direction (based on carump or sigpren)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool TdscdmaMidAmbleDerivationDirection
		{
			get { return (bool)this["TdscdmaMidAmbleDerivationDirection"].Value; }
			set { this["TdscdmaMidAmbleDerivationDirection"].Value = value; }
		}
		/// <summary>
		///	Tdscdma subframe boundary start
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaSubFrameBoundaryStart
		{
			get { return (int)this["TdscdmaSubFrameBoundaryStart"].Value; }
			set { this["TdscdmaSubFrameBoundaryStart"].Value = value; }
		}
		/// <summary>
		///	Gets or sets value of SubFrame offset
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaSubFrameOffset
		{
			get { return (int)this["TdscdmaSubFrameOffset"].Value; }
			set { this["TdscdmaSubFrameOffset"].Value = value; }
		}
		/// <summary>
		///	Gets the Sub frame violation downlink pilot ID
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaSOADLPilotID
		{
			get { return (int)this["TdscdmaSOADLPilotID"].Value; }
			set { this["TdscdmaSOADLPilotID"].Value = value; }
		}
		/// <summary>
		///	Gets the uplink pilot ID
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaULPilotID
		{
			get { return (int)this["TdscdmaULPilotID"].Value; }
			set { this["TdscdmaULPilotID"].Value = value; }
		}
		/// <summary>
		///	Gets or sets TDSCDMA time base of measurement.
		///	0 - displacement slot 0 start to measurement boundary, checks frequency accuracy
		///	1 - displacement measurement boundary to measurement boundary, checks Frame/Subframe violation
		///	[GPSA: enumSigPrecTdscdmaTimingBase]
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int TdscdmaRelativeTimingReference
		{
			get { return (int)this["TdscdmaRelativeTimingReference"].Value; }
			set { this["TdscdmaRelativeTimingReference"].Value = value; }
		}
        /// <summary>
        ///	Gets or sets the maximum user number for Tdscdma signal demodulation
        /// </summary> 
        [System.ComponentModel.Category("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum0
        {
            get { return (int)this["TdscdmaMaxUserNum0"].Value; }
            set { this["TdscdmaMaxUserNum0"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets the maximum user number for Tdscdma signal demodulation
        /// </summary> 
        [System.ComponentModel.Category("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum1
        {
            get { return (int)this["TdscdmaMaxUserNum1"].Value; }
            set { this["TdscdmaMaxUserNum1"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets the maximum user number for Tdscdma signal demodulation
        /// </summary> 
        [System.ComponentModel.Category("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum2
        {
            get { return (int)this["TdscdmaMaxUserNum2"].Value; }
            set { this["TdscdmaMaxUserNum2"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets the maximum user number for Tdscdma signal demodulation
        /// </summary> 
        [System.ComponentModel.Category("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum3
        {
            get { return (int)this["TdscdmaMaxUserNum3"].Value; }
            set { this["TdscdmaMaxUserNum3"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets the maximum user number for Tdscdma signal demodulation
        /// </summary> 
        [System.ComponentModel.Category("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum4
        {
            get { return (int)this["TdscdmaMaxUserNum4"].Value; }
            set { this["TdscdmaMaxUserNum4"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets the maximum user number for Tdscdma signal demodulation
        /// </summary> 
        [System.ComponentModel.Category("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum5
        {
            get { return (int)this["TdscdmaMaxUserNum5"].Value; }
            set { this["TdscdmaMaxUserNum5"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets the maximum user number for Tdscdma signal demodulation
        /// </summary> 
        [System.ComponentModel.Category("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum6
        {
            get { return (int)this["TdscdmaMaxUserNum6"].Value; }
            set { this["TdscdmaMaxUserNum6"].Value = value; }
        }
		/// <summary>
		///	Gets or sets value which is entered by user as an active slot threshold (default 8dB)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public float ActiveSlotThresholdIndB
		{
			get { return (float)this["ActiveSlotThresholdIndB"].Value; }
			set { this["ActiveSlotThresholdIndB"].Value = value; }
		}
		/// <summary>
		///	Gets or sets value which flags the signal does not have a pilot
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool NoPilot
		{
			get { return (bool)this["NoPilot"].Value; }
			set { this["NoPilot"].Value = value; }
		}		
		/// <summary>
		///	Gets or sets TDSCDMA muti-carrier filter
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool TDSCDMAMultiCarrierFilterOn
		{
			// The key uses "Tdscdma" casing, matching the Add call, not the upper-case property
			// name.
			get { return (bool)this["TdscdmaMultiCarrierFilterOn"].Value; }
			set { this["TdscdmaMultiCarrierFilterOn"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the midamble shift mode (New or Original)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int MidambleShiftMode
		{
			get { return (int)this["MidambleShiftMode"].Value; }
			set { this["MidambleShiftMode"].Value = value; }
		}
		/// <summary>
		/// Gets or sets the midamble shifts that were used during the acquisition (From up to 8)
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public int[] MidambleShiftsUserEntryV
		{
			// The stored array is returned by reference; the default is empty.
			get { return (int[])this["MidambleShiftsUserEntryV"].Value; }
			set { this["MidambleShiftsUserEntryV"].Value = value; }
		}
		/// <summary>
		///	Gets or sets flag whether Frame Trigger is on or off
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool FrameTriggerOn
		{
			get { return (bool)this["FrameTriggerOn"].Value; }
			set { this["FrameTriggerOn"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the tdscdma frame trigger delay in seconds
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public float FrameTriggerDelayInSeconds
		{
			// The value is unboxed as a float, read in seconds; the default is 0.
			get { return (float)this["FrameTriggerDelayInSeconds"].Value; }
			set { this["FrameTriggerDelayInSeconds"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the carrier frequency shift control flag: true - correct frequency shift(defualt); false - not correct frequency shift
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public bool CarrierFreqShiftFlag
		{
			get { return (bool)this["CarrierFreqShiftFlag"].Value; }
			set { this["CarrierFreqShiftFlag"].Value = value; }
		}
		/// <summary>
		///	Gets or sets the carrier frequency shift quantity
		/// </summary> 
		[System.ComponentModel.Category("Evm Handler Parameters")]
		public float CarrierFreqOffset
		{
			get { return (float)this["CarrierFreqOffset"].Value; }
			// The value is unboxed as a float; the default is 0.
			set { this["CarrierFreqOffset"].Value = value; }
		}
		#region TDSCDMA MODACC
		public bool TdscdmaEvmFastAlgorithm
		{
			// The key is the spaced display-style name registered in DoConstructVariables; the
			// stored value is a bool.
			get { return (bool)this["Advanced Tdscdma Evm Fast Algorithm"].Value; }
			set { this["Advanced Tdscdma Evm Fast Algorithm"].Value = value; }
		}
		public bool TdscdmaEvmPreFrequencyEstimationFlag
		{
			// The key must match the spaced name added in DoConstructVariables exactly.
			get { return (bool)this["Advanced Tdscdma Evm PreFrequency Estimation Flag"].Value; }
			set { this["Advanced Tdscdma Evm PreFrequency Estimation Flag"].Value = value; }
		}
		public bool TdscdmaEvmContinuousBurstMode
		{
			// The key must match the spaced name added in DoConstructVariables exactly.
			get { return (bool)this["Advanced Tdscdma Evm Continuous Burst Mode"].Value; }
			set { this["Advanced Tdscdma Evm Continuous Burst Mode"].Value = value; }
		}
		public double RmsEvmLimit
		{
			// The value is stored as a double, so a setter given a float is boxed as a float and
			// the next get throws InvalidCastException.
			get { return (double)this["TDSCDMA MODACC RMS EVM Limit"].Value; }
			set { this["TDSCDMA MODACC RMS EVM Limit"].Value = value; }
		}
		public double PeakEvmLimit
		{
			// The value is unboxed as a double; the default of 0.0 is a double literal for this
			// reason.
			get { return (double)this["TDSCDMA MODACC Peak EVM Limit"].Value; }
			set { this["TDSCDMA MODACC Peak EVM Limit"].Value = value; }
		}
		public double RhoLimit
		{
			// The value is unboxed as a double, keyed by the composite Rho limit name including
			// the parentheses.
			get { return (double)this["TDSCDMA MODACC Rho (Composite) Limit"].Value; }
			set { this["TDSCDMA MODACC Rho (Composite) Limit"].Value = value; }
		}
		public double PeakCdeLimit
		{
			// The value is unboxed as a double; the key text must match the Add call character for
			// character.
			get { return (double)this["TDSCDMA MODACC Peak CDE Limit"].Value; }
			set { this["TDSCDMA MODACC Peak CDE Limit"].Value = value; }
		}
		public double FreqErrorLimit
		{
			// The value is unboxed as a double; the default is 0.0.
			get { return (double)this["TDSCDMA MODACC Freq Error Limit"].Value; }
			set { this["TDSCDMA MODACC Freq Error Limit"].Value = value; }
		}
        #endregion
        /// <summary>
        ///	Gets or sets Target Subframe for analysis see
        ///	enumTdEvmSubframe for details
        ///	0 = eCProtEvmSf1, 1 = eCProtEvmSf2
        /// </summary> 
        [System.ComponentModel.Category("TdEvm Calculating Parameters")]
        public int AnalysisSubFrame
        {
            // 0 selects the first subframe, which is also the default.
            get { return (int)this["AnalysisSubFrame"].Value; }
            set { this["AnalysisSubFrame"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets Target Time Slot for analysis see
        ///	enumTdEvmTimeSlot for details
        ///	0 = eCProtEvmTs0, 1 = eCProtEvmTs1, 2 = eCProtEvmTs2, 3 = eCProtEvmTs3,
        ///	4 = eCProtEvmTs4, 5 = eCProtEvmTs5, 6 = eCProtEvmTs6, 7 = eCProtEvmTsAll
        /// </summary> 
        [System.ComponentModel.Category("TdEvm Calculating Parameters")]
        public int TdTimeSlot
        {
            get { return (int)this["TdTimeSlot"].Value; }
            set { this["TdTimeSlot"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets EVM will normalize data or not
        /// </summary> 
        [System.ComponentModel.Category("TdEvm Calculating Parameters")]
        public bool Normalize
        {
            get { return (bool)this["Normalize"].Value; }
            set { this["Normalize"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets spread code len
        /// </summary> 
        [System.ComponentModel.Category("TdEvm Calculating Parameters")]
        public int SpreadCodeLen
        {
            get { return (int)this["SpreadCodeLen"].Value; }
            set { this["SpreadCodeLen"].Value = value; }
        }
        /// <summary>
        ///	Gets or sets Target Code channel for analysis see
        ///	enumTdEvmCodeChannel for details
        ///	0 = eCProtEvmC1, 1 = eCProtEvmC2 ... eCProtEvmC16, eCProtEvmCAll
        /// </summary> 
        [System.ComponentModel.Category("TdEvm Calculating Parameters")]
        public int CodeChannel
        {
            // 0 selects the first code channel, which is also the default.
            get { return (int)this["CodeChannel"].Value; }
            set { this["CodeChannel"].Value = value; }
        }
		#endregion

		#region internal code f(x)

		/// <summary>
		///	Constructs variables used in this interface class.
		/// </summary> 
		protected override void DoConstructVariables()
		{
		    // Every key added here is the key its property getter reads, spelled identically. A
		    // lookup by a different spelling does not reach this entry, so a name must be changed
		    // in both places together.
		    Add("DisableFilterDelayTruncation", true);
            // The f suffix matters here. Without it the value boxes as a double, and the (float)
            // cast in the Alpha getter fails.
            Add("Alpha", 0.22f);
            // The f suffix keeps this value a float for the SamplingFrequency getter. Together
            // with the chip-rate default below, it gives about 5.86 samples per chip (7.5e6 /
            // 1.28e6 ≈ 5.859).
            Add("SamplingFrequency", 7.5e+6f);
            // This value is stored as a float, so the SignalChipRate getter can unbox it. The
            // sample rate above is not an integer multiple of this rate.
            Add("SignalChipRate", 1.28e+6f);
            Add("SpectralInversion", true);
		    Add("Enable8PSKFeatures", false);
		    Add("EnableHSDPAFeatures", true);
            Add("ModFormatIDMode", 0);
		    // The array defaults start empty, not null, so a getter called before any set returns
		    // a zero-length array. A setter stores whatever reference it is given, including null.
		    Add<int[]>("ModFormatUserEntryV", new int[0]); //default should be empty
            Add("TdscdmaSubFrameNumberUnderTest", 0);
		    Add("TdscdmaSubFrameUnderTest", 0);
            // This setting is the only string among the slot settings; the subframe settings
            // nearby are ints. Its default is the text "TS0", not an index.
            Add("TdscdmaSlotUnderTest", "TS0");
            Add("TdscdmaMaxUserNum", 0);
            Add("ActiveIDThresholdSettingMode", 0);
            Add("ActiveIDPowerThreshold", 0.0f);
            Add("TdscdmaScrambleCodeID", 0);
            Add("TdscdmaBaseMidAmbleID", 0);
            // This key starts with a lowercase letter, unlike the PhaseRotateEstimateFlag property
            // that reads it. The getter and setter use this exact lowercase spelling.
            Add("phaseRotateEstimateFlag", true);
            Add("FrequencyReference", 0);
            Add("UpDnSwitchPoint", 0);
            Add("TdscdmaDLPilotID", 0);
            Add("EvmIncludingIQOffset", true);
            Add("UseMultiChannelEstimator", true);
            Add("ActiveIDMode", 0);
		    Add<int[]>("ActiveStatusV", new int[0] );   //default empty
            Add("MidambleShiftPowerMode", 0);
		    Add<int[]>("MidambleShiftsCodeChannelEntryV", new int[0]);  //default empty
		    Add<float[]>("PhaseRotateCodeChannelEntryV", new float[0]);  //default empty
            Add("TdscdmaMidAmbleDerivationDirection", false);
            Add("TdscdmaSubFrameBoundaryStart", 0);
            Add("TdscdmaSubFrameOffset", 0);
            Add("TdscdmaSOADLPilotID", 0);
            Add("TdscdmaULPilotID", 0);
            Add("TdscdmaRelativeTimingReference", 0);
            Add("TdscdmaMaxUserNum0", 0);
            Add("TdscdmaMaxUserNum1", 0);
            Add("TdscdmaMaxUserNum2", 0);
            Add("TdscdmaMaxUserNum3", 0);
            Add("TdscdmaMaxUserNum4", 0);
            Add("TdscdmaMaxUserNum5", 0);
            Add("TdscdmaMaxUserNum6", 0);
            Add("ActiveSlotThresholdIndB", 0.0f);
		    Add("NoPilot", false);
            // This key is spelled "Tdscdma…", while the property reading it is named
            // TDSCDMAMultiCarrierFilterOn. The accessors use this exact spelling, not the property
            // name.
            Add("TdscdmaMultiCarrierFilterOn", true);
            Add("MidambleShiftMode", 0);
		    Add<int[]>("MidambleShiftsUserEntryV", new int[0]);   //default empty
            Add("FrameTriggerOn", false);
            Add("FrameTriggerDelayInSeconds", 0.0f);
		    Add("CarrierFreqShiftFlag", false);
            Add("CarrierFreqOffset", 0.0f);
			// Index 0 selects the first slot; the enumeration described on TdTimeSlot uses 7 for
			// all slots.
			Add("TdTimeSlot", 0);
			Add("AnalysisSubFrame", 0);  //analyze 1st subframe
			Add("Normalize", true);
			// The default of 16 agrees with the sixteen code channels listed on the CodeChannel
			// property.
			Add("SpreadCodeLen", 16);
			Add("CodeChannel", 0);   //first channel

			// The limits are added with double literals because their getters cast to double; a
			// float default here would fail to unbox. Every limit starts at 0.0.
			Add("TDSCDMA MODACC RMS EVM Limit", 0.0);
			Add("TDSCDMA MODACC Peak EVM Limit", 0.0);
			Add("TDSCDMA MODACC Rho (Composite) Limit", 0.0);
			Add("TDSCDMA MODACC Peak CDE Limit", 0.0);
			Add("TDSCDMA MODACC Freq Error Limit", 0.0);
			// These keys contain spaces and words that differ from the property names. The
			// properties in the TDSCDMA MODACC region must use these exact strings.
			Add("Advanced Tdscdma Evm Fast Algorithm", false);
			Add("Advanced Tdscdma Evm PreFrequency Estimation Flag", false);
			Add("Advanced Tdscdma Evm Continuous Burst Mode", false);
		}

		#endregion
	}
	//*****************************************************************************
	#endregion

}
