/*
 * Exposes the TD-SCDMA loopback BER, EVM-handler and demod-analysis settings as typed properties
 * over a keyed variable table that lives in the base class. DoConstructVariables registers each
 * key with Add<T>, giving it a type and a default. Every property except RadioLink reads and
 * writes through the indexer using that same key string, then casts the stored Value back to its
 * declared type. Registration and accessor must therefore agree on both the key text and the type.
 * Several properties use a key that differs from their own name. The result entries at the end of
 * registration have no property and can only be reached by key.
 */
using System.ComponentModel;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Types;
using System;

namespace Agilent.SA.MAC.Sequencer
{
    //---------------------------------------------------------
    public class TdscdmaLberInterface : MeasInterfaceBase
    {
        /// <summary>
        /// Passes the base the TdscdmaModMeas value from ListSequencerMeasBitMap. The body is empty
        /// because the variables are created in DoConstructVariables, which this class overrides
        /// and does not call itself.
        /// </summary>
        public TdscdmaLberInterface() : base(ListSequencerMeasBitMap.TdscdmaModMeas)
        {
        }
        #region TdscdmaLber user Parameters
        /// <summary>
        /// A category attribute applies only to the property directly after it, so
        /// ShowTFCIAndCRCFlag below has none and a property grid lists it without a category. This
        /// property is backed by the key DTCHBitsInformation, not by its own name.
        /// </summary>
        [CategoryAttribute("Tdscdma LBER Bebop Handler Parameters")]
        public bool[] ReferenceDTCHBitsPattern
        {
            // DTCHBitsInformation is registered with null, so until a caller assigns a pattern
            // this getter returns null. Casting a null reference to bool[] does not throw.
            get { return ((bool[])this["DTCHBitsInformation"].Value); }
            set { this["DTCHBitsInformation"].Value = value;}
        }
        public bool ShowTFCIAndCRCFlag
        {
            // The key contains spaces and is registered among the result variables with a default
            // of false. Renaming either this string or the registered one breaks the lookup.
            get { return ((bool)this["Advanced Tdscdma LBER Show CRC Flag and TFCI Word"].Value); }
            set { this["Advanced Tdscdma LBER Show CRC Flag and TFCI Word"].Value = value; }
        }
        #endregion

        #region BER user Parameters
        /// <summary>
        /// RadioLink is a plain auto-property and is never added in DoConstructVariables. It
        /// therefore starts as null, is not held in the keyed table, and cannot be read through the
        /// indexer like the other settings.
        /// </summary>
        [CategoryAttribute("TDSCDMA Loopback Ber Parameters")]
        public string RadioLink { get; set; }
        #endregion

        #region Evm Handler Parameters
        [CategoryAttribute("Evm Handler Parameters")]
        public bool DisableFilterDelayTruncation
        {
            // Every accessor below follows this pattern: the getter casts this[key].Value to the
            // declared type. The cast succeeds only if the stored value has that type, and
            // DoConstructVariables registers this key with Add<bool> so the two agree.
            get { return ((bool)this["DisableFilterDelayTruncation"].Value); }
            set { this["DisableFilterDelayTruncation"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float Alpha
        {
            // Defaults to 0.220f at registration.
            get { return ((float)this["Alpha"].Value); }
            set { this["Alpha"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float SamplingFrequencyLocal
        {
            // The default 1.875f * 1000000 evaluates to 1,875,000. Against the SignalChipRate
            // default of 1,280,000, the ratio of the two defaults is 1.875 / 1.28 = 1.46484375.
            get { return ((float)this["SamplingFrequencyLocal"].Value); }
            set { this["SamplingFrequencyLocal"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float SignalChipRate
        {
            get { return ((float)this["SignalChipRate"].Value); }
            set { this["SignalChipRate"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool SpectralInversion
        {
            get { return ((bool)this["SpectralInversion"].Value); }
            set { this["SpectralInversion"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool Enable8PSKFeatures
        {
            get { return ((bool)this["Enable8PSKFeatures"].Value); }
            set { this["Enable8PSKFeatures"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool EnableHSDPAFeatures
        {
            get { return ((bool)this["EnableHSDPAFeatures"].Value); }
            set { this["EnableHSDPAFeatures"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int ModFormatIDMode
        {
            // The integer codes for this mode are listed in the registration comment. Together
            // with ModFormatUserEntryV it decides where slot modulation formats come from.
            get { return ((int)this["ModFormatIDMode"].Value); }
            set { this["ModFormatIDMode"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int[] ModFormatUserEntryV
        {
            // The registered default is an empty array, not the 14-element layout the registration
            // comment describes. The getter returns a zero-length array until a caller assigns
            // one.
            get { return ((int[])this["ModFormatUserEntryV"].Value); }
            set { this["ModFormatUserEntryV"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSubFrameUnderTest
        {
            // This key is separate from TdscdmaSubFrameNumberUnderTest further down. Both default
            // to 0, and setting one leaves the other unchanged.
            get { return ((int)this["TdscdmaSubFrameUnderTest"].Value); }
            set { this["TdscdmaSubFrameUnderTest"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public string TdscdmaSlotUnderTest
        {
            // The setter accepts any string. Nothing here checks it against the slot names listed
            // in the registration comment, and the default is "TS0".
            get { return ((string)this["TdscdmaSlotUnderTest"].Value); }
            set { this["TdscdmaSlotUnderTest"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum
        {
            // This is a single key, independent of the seven numbered TdscdmaMaxUserNum0 to
            // TdscdmaMaxUserNum6 entries that follow.
            get { return ((int)this["TdscdmaMaxUserNum"].Value); }
            set { this["TdscdmaMaxUserNum"].Value = value; }
        }
        public int TdscdmaMaxUserNum0
        {
            // The numbered properties 0 through 6 each have their own key with a default of 0.
            // None carries a category attribute, so they fall outside the Evm Handler Parameters
            // group.
            get { return ((int)this["TdscdmaMaxUserNum0"].Value); }
            set { this["TdscdmaMaxUserNum0"].Value = value; }
        }
        public int TdscdmaMaxUserNum1
        {
            get { return ((int)this["TdscdmaMaxUserNum1"].Value); }
            set { this["TdscdmaMaxUserNum1"].Value = value; }
        }
        public int TdscdmaMaxUserNum2
        {
            get { return ((int)this["TdscdmaMaxUserNum2"].Value); }
            set { this["TdscdmaMaxUserNum2"].Value = value; }
        }
        public int TdscdmaMaxUserNum3
        {
            get { return ((int)this["TdscdmaMaxUserNum3"].Value); }
            set { this["TdscdmaMaxUserNum3"].Value = value; }
        }
        public int TdscdmaMaxUserNum4
        {
            get { return ((int)this["TdscdmaMaxUserNum4"].Value); }
            set { this["TdscdmaMaxUserNum4"].Value = value; }
        }
        public int TdscdmaMaxUserNum5
        {
            get { return ((int)this["TdscdmaMaxUserNum5"].Value); }
            set { this["TdscdmaMaxUserNum5"].Value = value; }
        }
        public int TdscdmaMaxUserNum6
        {
            get { return ((int)this["TdscdmaMaxUserNum6"].Value); }
            set { this["TdscdmaMaxUserNum6"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int ActiveIDThresholdSettingMode
        {
            // Selects among the three threshold sources listed in the registration comment.
            // ActiveIDPowerThreshold is the user-defined value that the registration comment pairs
            // with that choice.
            get { return ((int)this["ActiveIDThresholdSettingMode"].Value); }
            set { this["ActiveIDThresholdSettingMode"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float ActiveIDPowerThreshold
        {
            get { return ((float)this["ActiveIDPowerThreshold"].Value); }
            set { this["ActiveIDPowerThreshold"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaScrambleCodeID
        {
            get { return ((int)this["TdscdmaScrambleCodeID"].Value); }
            set { this["TdscdmaScrambleCodeID"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaBaseMidAmbleID
        {
            get { return ((int)this["TdscdmaBaseMidAmbleID"].Value); }
            set { this["TdscdmaBaseMidAmbleID"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool PhaseRotateEstimateFlag
        {
            // The key starts with a lowercase p while the property starts with an uppercase P. The
            // accessor must keep the lowercase spelling that DoConstructVariables registers.
            get { return ((bool)this["phaseRotateEstimateFlag"].Value); }
            set { this["phaseRotateEstimateFlag"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int FrequencyReference
        {
            get { return ((int)this["FrequencyReference"].Value); }
            set { this["FrequencyReference"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int UpDnSwitchPoint
        {
            get { return ((int)this["UpDnSwitchPoint"].Value); }
            set { this["UpDnSwitchPoint"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaDLPilotID
        {
            get { return ((int)this["TdscdmaDLPilotID"].Value); }
            set { this["TdscdmaDLPilotID"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool EvmIncludingIQOffset
        {
            get { return ((bool)this["EvmIncludingIQOffset"].Value); }
            set { this["EvmIncludingIQOffset"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool UseMultiChannelEstimator
        {
            get { return ((bool)this["UseMultiChannelEstimator"].Value); }
            set { this["UseMultiChannelEstimator"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int ActiveIDMode
        {
            get { return ((int)this["ActiveIDMode"].Value); }
            set { this["ActiveIDMode"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int[] ActiveStatusV
        {
            // Registered as an empty int array.
            get { return ((int[])this["ActiveStatusV"].Value); }
            set { this["ActiveStatusV"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int MidambleShiftPowerMode
        {
            get { return ((int)this["MidambleShiftPowerMode"].Value); }
            set { this["MidambleShiftPowerMode"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int[] MidambleShiftsCodeChannelEntryV
        {
            // Registered as an empty int array, like the other vector entries in this group.
            get { return ((int[])this["MidambleShiftsCodeChannelEntryV"].Value); }
            set { this["MidambleShiftsCodeChannelEntryV"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float[] PhaseRotateCodeChannelEntryV
        {
            // Registered as an empty float array.
            get { return ((float[])this["PhaseRotateCodeChannelEntryV"].Value); }
            set { this["PhaseRotateCodeChannelEntryV"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool TdscdmaMidAmbleDerivationDirection
        {
            get { return ((bool)this["TdscdmaMidAmbleDerivationDirection"].Value); }
            set { this["TdscdmaMidAmbleDerivationDirection"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSubFrameBoundaryStart
        {
            get { return ((int)this["TdscdmaSubFrameBoundaryStart"].Value); }
            set { this["TdscdmaSubFrameBoundaryStart"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSubFrameOffset
        {
            get { return ((int)this["TdscdmaSubFrameOffset"].Value); }
            set { this["TdscdmaSubFrameOffset"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSOADLPilotID
        {
            get { return ((int)this["TdscdmaSOADLPilotID"].Value); }
            set { this["TdscdmaSOADLPilotID"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaULPilotID
        {
            get { return ((int)this["TdscdmaULPilotID"].Value); }
            set { this["TdscdmaULPilotID"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaRelativeTimingReference
        {
            get { return ((int)this["TdscdmaRelativeTimingReference"].Value); }
            set { this["TdscdmaRelativeTimingReference"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float ActiveSlotThresholdIndB
        {
            get { return ((float)this["ActiveSlotThresholdIndB"].Value); }
            set { this["ActiveSlotThresholdIndB"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool NoPilot
        {
            get { return ((bool)this["NoPilot"].Value); }
            set { this["NoPilot"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool TDSCDMAMultiCarrierFilterOn
        {
            // The key is spelled Tdscdma while the property name uses TDSCDMA. Lookups use the key
            // string exactly as DoConstructVariables adds it.
            get { return ((bool)this["TdscdmaMultiCarrierFilterOn"].Value); }
            set { this["TdscdmaMultiCarrierFilterOn"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int MidambleShiftMode
        {
            // Values follow the enum in the registration comment. Its last name, DATADERIVATION,
            // has no explicit value, so by C# enum numbering it would be 3.
            get { return ((int)this["MidambleShiftMode"].Value); }
            set { this["MidambleShiftMode"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public int[] MidambleShiftsUserEntryV
        {
            // Registered as an empty int array, which the getter returns until a caller assigns
            // entries.
            get { return ((int[])this["MidambleShiftsUserEntryV"].Value); }
            set { this["MidambleShiftsUserEntryV"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool FrameTriggerOn
        {
            get { return ((bool)this["FrameTriggerOn"].Value); }
            set { this["FrameTriggerOn"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float FrameTriggerDelayInSeconds
        {
            // A float number of seconds, registered with a default of 0f.
            get { return ((float)this["FrameTriggerDelayInSeconds"].Value); }
            set { this["FrameTriggerDelayInSeconds"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public bool CarrierFreqShiftFlag
        {
            get { return ((bool)this["CarrierFreqShiftFlag"].Value); }
            set { this["CarrierFreqShiftFlag"].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float CarrierFreqOffset
        {
            // A float offset, registered with a default of 0f. CarrierFreqShiftFlag defaults to
            // false.
            get { return ((float)this["CarrierFreqOffset"].Value); }
            set { this["CarrierFreqOffset"].Value = value; }
        }
        public int TdscdmaSubFrameNumberUnderTest
        {
            // No category attribute precedes this property. It is the key the registration comment
            // describes as the sub frame the slot under test belongs to.
            get { return ((int)this["TdscdmaSubFrameNumberUnderTest"].Value); }
            set { this["TdscdmaSubFrameNumberUnderTest"].Value = value; }
        }
        #endregion

        #region TdEvm Calculating Parameters
        [CategoryAttribute("TdEvm Calculating Parameters")]
        public int AnalysisSubFrame
        {
            // Registered in the CalculateEvmModExt group of DoConstructVariables with a default of
            // 0.
            get { return ((int)this["AnalysisSubFrame"].Value); }
            set { this["AnalysisSubFrame"].Value = value; }
        }
        [CategoryAttribute("TdEvm Calculating Parameters")]
        public bool Normalize
        {
            get { return ((bool)this["Normalize"].Value); }
            set { this["Normalize"].Value = value; }
        }
        [CategoryAttribute("TdEvm Calculating Parameters")]
        public int SpreadCodeLen
        {
            // Registered with a default of 16. Every other integer in this group defaults to 0.
            get { return ((int)this["SpreadCodeLen"].Value); }
            set { this["SpreadCodeLen"].Value = value; }
        }
        [CategoryAttribute("TdEvm Calculating Parameters")]
        public int CodeChannel
        {
            get { return ((int)this["CodeChannel"].Value); }
            set { this["CodeChannel"].Value = value; }
        }
        [CategoryAttribute("TdEvm Calculating Parameters")]
        public bool MBDFlag
        {
            // Backed by a key that is registered among the result variables, with a default of
            // true.
            get { return ((bool)this["MBDFlag"].Value); }
            set { this["MBDFlag"].Value = value; }
        }
        public int DemodAnalysisCodeLevel
        {
            // This property has no category attribute, unlike the other properties in this region.
            get { return ((int)this["DemodAnalysisCodeLevel"].Value); }
            set { this["DemodAnalysisCodeLevel"].Value = value; }
        }
        /// <summary>
        /// Its category is Ber Handler Parameters even though it sits in the TdEvm region.
        /// Property-grid grouping follows the attribute, not the region.
        /// </summary>
        [CategoryAttribute("Ber Handler Parameters")]
        public int DemodAnalysisCodeIndex
        {
            get { return ((int)this["DemodAnalysisCodeIndex"].Value); }
            set { this["DemodAnalysisCodeIndex"].Value = value; }
        }
        #endregion

        #region Extended Customization
        /// <summary>
        /// These property names mirror their keys exactly, including the lowercase first letters.
        /// None of the properties in this region carries a category attribute.
        /// </summary>
        public string mediator
        {
            get { return ((string)this["mediator"].Value); }
            set { this["mediator"].Value = value; }
        }
        public bool singleCodeRMC
        {
            get { return ((bool)this["singleCodeRMC"].Value); }
            set { this["singleCodeRMC"].Value = value; }
        }
        public int berAnalysisCodeLevel
        {
            get { return ((int)this["berAnalysisCodeLevel"].Value); }
            set { this["berAnalysisCodeLevel"].Value = value; }
        }
        public int berAnalysisCodeIndex0
        {
            get { return ((int)this["berAnalysisCodeIndex0"].Value); }
            set { this["berAnalysisCodeIndex0"].Value = value; }
        }
        public int berAnalysisCodeIndex1
        {
            get { return ((int)this["berAnalysisCodeIndex1"].Value); }
            set { this["berAnalysisCodeIndex1"].Value = value; }
        }
        public bool tdscdmaAutoDetectionTFCI
        {
            get { return ((bool)this["tdscdmaAutoDetectionTFCI"].Value); }
            set { this["tdscdmaAutoDetectionTFCI"].Value = value; }
        }
        public int TFCIWord
        {
            // Reads the input key TFCI. This is a different entry from TFCIWordOutput, which this
            // class exposes through no property.
            get { return ((int)this["TFCI"].Value); }
            set { this["TFCI"].Value = value; }
        }
        #endregion

        /// <summary>
        /// Overrides the base hook that fills the variable table. Each Add&lt;T&gt; here fixes a
        /// key, its stored type and its default. Every property above depends on its key being
        /// added here with the same type it casts to. Removing an entry or changing its type
        /// parameter makes the matching accessor fail when it is used.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // -,   EvmTheoryFindErrorVectors()
            this.Add<bool >   ("DisableFilterDelayTruncation" , true);//	whether to truncate extra signal introduced due to demoduation filter. The length of truncation is the same as the filter delay. It works only when the value is set to false; default to be true.
            this.Add<float>   ("Alpha"                        , 0.220f);    //	Alpha value for pulse-shaping filter
            // The product is computed in float and stored as 1,875,000.
            this.Add<float>   ("SamplingFrequencyLocal"       , 1.875f * 1000000); //Local value of SamplingTime  
            // Stored as 1,280,000.
            this.Add<float>   ("SignalChipRate"               , 1.28f * 1000000);    //	chip rate of the signal
            this.Add<bool >   ("SpectralInversion"            , true);  //	whether the spectrum is inversed
            this.Add<bool>    ("Enable8PSKFeatures"           ,false);//	whether 8PSK features are enabled, when it is enabled the modulation format of the slots is specified by "ModFormatEntryV".    
            this.Add<bool>    ("EnableHSDPAFeatures"          ,true);//	whether HSDPA features are included; this input should only be true when performing HSDPA measurement. When it is false 16QAM and 8PSK modulations are persumably not used. 
            this.Add<int>     ("ModFormatIDMode"              , 0); //0 -- Auto detect; 1 -- UserEntry
            // The default stays an empty array, even though the comment describes a 1 x 14 layout.
            this.Add<int[]>   ("ModFormatUserEntryV"          , new int[0]);//1 x 14, valid entries are 0, 1, 2 , for QPSK, 16QAM and 8PSK respectively. The first two elements are for S0 and S1 and last 12 are for RS,TS1,TTG,TPCH,P and TS7-11 respectively. 
            // -,   EvmTheorySlotCode() and the calls out from it
            this.Add<int>     ("TdscdmaSubFrameNumberUnderTest", 0); //Sub Frame SlotUnderTest belongs to
            this.Add<int>     ("TdscdmaSubFrameUnderTest", 0); //Obsolete; will not be used
            this.Add<string>  ("TdscdmaSlotUnderTest", "TS0");    //Indicate the which time slot is under test. It can be set to: TS0 ~ TS6, DwPTS, or UpPTS, default is TS0    
            this.Add<int>     ("TdscdmaMaxUserNum", 0);//Not used 
            this.Add<int>     ("TdscdmaMaxUserNum0" , 0);
            this.Add<int>     ("TdscdmaMaxUserNum1" , 0);
            this.Add<int>     ("TdscdmaMaxUserNum2" , 0);
            this.Add<int>     ("TdscdmaMaxUserNum3" , 0);
            this.Add<int>     ("TdscdmaMaxUserNum4" , 0);
            this.Add<int>     ("TdscdmaMaxUserNum5" , 0);
            this.Add<int>     ("TdscdmaMaxUserNum6" , 0);
            this.Add<int>     ("ActiveIDThresholdSettingMode"  ,0);	//Mode to determine the threshold; 0 -- use radio framework information (PatternStatus); 1 -- use default threshold (-70dB wrt each slot peak); 2 -- use user entry
            this.Add<float>   ("ActiveIDPowerThreshold"       , 0f); 	//User defined threshold wrt. peak value of the slot
            this.Add<int>     ("TdscdmaScrambleCodeID"         , 0); //Scramble Code ID (0 ~ 128 for  NodeB case; 0 ~ 32 for UE case) 
            this.Add<int>     ("TdscdmaBaseMidAmbleID"         , 0);//Basic Mid Amble ID (0 ~ 128 for NodeB case; 0~ 32 for UE case) 
            // Registered with a lowercase first letter, which the PhaseRotateEstimateFlag property
            // relies on.
            this.Add<bool>    ("phaseRotateEstimateFlag"      , true);
            this.Add<int>     ("FrequencyReference"           , 0);	//frequency offset mode for LCR, 0- no frequency offset included in the demodulation, 1- frequency offset included in the demodulation  
            this.Add<int>     ("UpDnSwitchPoint"              , 0);	//No used
            this.Add<int>     ("TdscdmaDLPilotID"             , 0); 	//Down link Pilot ID; (0 ~ 95)
            this.Add<bool>    ("EvmIncludingIQOffset"         , true);//	whether UE side IQ offset is included—when it is true or IQ offset is suppressed when it is false.     
            this.Add<bool>    ("UseMultiChannelEstimator"     , true);  //Obsolete;	whether a multi-channel estimator is used or a single channel estimator is used in the mid-ambles spaced algorithm. Multi-channel estimator is the default and should always be used.  
            // -,  CalculateSignalLengthMod()
            this.Add<int>     ("ActiveIDMode"                 , 0);
            // The vector entries registered in this group all start as zero-length arrays.
            this.Add<int[]>   ("ActiveStatusV"  , new int[0]);
            this.Add<int>     ("MidambleShiftPowerMode"       , 0);
            this.Add<int[]>   ("MidambleShiftsCodeChannelEntryV" , new int[0]);
            this.Add<float[]> ("PhaseRotateCodeChannelEntryV"  , new float[0]);
            this.Add<bool>    ("TdscdmaMidAmbleDerivationDirection",      false);
            this.Add<int>     ("TdscdmaSubFrameBoundaryStart"  , 0);
            this.Add<int>     ("TdscdmaSubFrameOffset"         , 0);
            this.Add<int>     ("TdscdmaSOADLPilotID"           , 0);
            this.Add<int>     ("TdscdmaULPilotID"              , 0);             // Not necessarily used
            this.Add<int>     ("TdscdmaRelativeTimingReference",  0);
            // The integer literal 0 converts implicitly to float because the call is Add<float>.
            this.Add<float>   ("ActiveSlotThresholdIndB"        , 0); //if the diff value less than the threshold, there will be no available data to test!
            this.Add<bool>    ("NoPilot",                         false);
            // The key uses Tdscdma casing, which the TDSCDMAMultiCarrierFilterOn property must
            // match.
            this.Add<bool>    ("TdscdmaMultiCarrierFilterOn"   , true);		//whether the multi-carrier filtering effect was on the signal to be measured; when it is true a 2MHz filtering operation will be avoided in the Evm calculation process. 

            this.Add<int>     ("MidambleShiftMode", 0);  //enum ModShiftMode { USERENTRY = 0, DATAPATTERN = 1,MIDAMBLEDERIVATION = 2, DATADERIVATION };
            // Registered as an empty int array.
            this.Add<int[]>   ("MidambleShiftsUserEntryV", new int[0]);
            this.Add<bool>    ("FrameTriggerOn", false);
            this.Add<float>   ("FrameTriggerDelayInSeconds", 0f);
            this.Add<bool>    ("CarrierFreqShiftFlag", false);
            this.Add<float>   ("CarrierFreqOffset", 0f);

            //-,  CalculateEvmModExt()
            this.Add<int>     ("AnalysisSubFrame", 0);
            this.Add<int>     ("DemodAnalysisCodeLevel", 0);
            this.Add<int>     ("DemodAnalysisCodeIndex", 0);
            this.Add<bool>    ("Normalize", true);
            // The only entry in this group with a nonzero integer default.
            this.Add<int>     ("SpreadCodeLen", 16);
            this.Add<int>     ("CodeChannel", 0);

            #region Extended Customization
            // Registered with the string TDSCDMA as its default.
            this.Add<string>("mediator", @"TDSCDMA");
            this.Add<bool>("singleCodeRMC", true);
            this.Add<int>("berAnalysisCodeLevel", 0);
            this.Add<int>("berAnalysisCodeIndex0", 0);
            this.Add<int>("berAnalysisCodeIndex1", 0);
            // Defaults to true, while the TFCI value registered below starts at 0.
            this.Add<bool>("tdscdmaAutoDetectionTFCI", true);
            this.Add<int>("TFCI", 0);
            #endregion
            #region Results variables
            // Added without a type argument and with null, unlike every other entry.
            // ReferenceDTCHBitsPattern therefore reads null until it is set.
            this.Add("DTCHBitsInformation", null);//Obsolease;
            this.Add<bool>("MBDFlag", true);      //Obsolease
            // This entry and the three below start at 0 or false. No property in this class
            // exposes them, so they can only be read through the indexer by key.
            this.Add<int>("DTCHTotalBits", 0);
            this.Add<int>("DTCHBitErrors", 0);
            this.Add<bool>("DTCHCRC", false);
            // The output counterpart to the TFCI input key. It is kept separate so writing a
            // result does not overwrite the input setting.
            this.Add<int>("TFCIWordOutput", 0);
            // Backs ShowTFCIAndCRCFlag. The long key with spaces must match the accessor's string
            // character for character.
            this.Add<bool>("Advanced Tdscdma LBER Show CRC Flag and TFCI Word", false);
            #endregion
        }


    }
}//end namespace
