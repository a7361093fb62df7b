/*
 * Configures and reads back a TD-SCDMA bit error rate measurement through the Bebop server.
 * ConstructVariables registers BER-specific named entries in m_Variables on top of the base
 * TD-SCDMA set, and the typed properties read and write those entries by name.
 * SetBebopParameterHashtable copies current values into m_parameterData under the key names Bebop
 * uses, and SetBebopMeasurement selects the "BER" measurement. PrepareOutputData seeds
 * m_outputData with the BER result slots, and GetBebopResultHashtable copies those slots back into
 * the result variables that the read-only properties expose. Each property's cast assumes the
 * value type registered in ConstructVariables, so the two must be changed together.
 */
using System.Diagnostics;

using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.GpsaTypes;
using Agilent.SA.BackusDsp;

using Bebop;

namespace Agilent.SA.MAC {
    /// <summary>
    /// Adds BER inputs and results to the TD-SCDMA handler; the base class's own variables and name
    /// keys stay available and are sent alongside the BER ones.
    /// </summary>
    public class LseqTdscdmaBerBebopHandler : LseqTdscdmaBebopHandler {

        /// <summary>
        /// Each accessor reads or writes the m_Variables entry under the matching BerNameStrings
        /// key. The getter's cast only succeeds if the stored value is of exactly this type, and
        /// the default of 4 set in ConstructVariables is an int.
        /// </summary>
        public int DemodAnalysisCodeLevel {
            get { return (int)m_Variables[BerNameStrings.DemodAnalysisCodeLevel].Value; }
            set { m_Variables[BerNameStrings.DemodAnalysisCodeLevel].Value = value; }
        }

        public int DemodAnalysisCodeIndex {
            get { return (int)m_Variables[BerNameStrings.DemodAnalysisCodeIndex].Value; }
            set { m_Variables[BerNameStrings.DemodAnalysisCodeIndex].Value = value; }
        }
        public int SpreadCodeLen {
            get { return (int)m_Variables[BerNameStrings.SpreadCodeLen].Value; }
            set { m_Variables[BerNameStrings.SpreadCodeLen].Value = value; }
        }
        public int CodeChannel {
            get { return (int)m_Variables[BerNameStrings.CodeChannel].Value; }
            set { m_Variables[BerNameStrings.CodeChannel].Value = value; }
        }

        public string mediator {
            get { return (string)m_Variables[BerNameStrings.mediator].Value; }
            set { m_Variables[BerNameStrings.mediator].Value = value; }
        }

        public bool singleCodeRMC {
            get { return (bool)m_Variables[BerNameStrings.singleCodeRMC].Value; }
            set { m_Variables[BerNameStrings.singleCodeRMC].Value = value; }
        }

        public int berAnalysisCodeLevel {
            get { return (int)m_Variables[BerNameStrings.berAnalysisCodeLevel].Value; }
            set { m_Variables[BerNameStrings.berAnalysisCodeLevel].Value = value; }
        }

        public int berAnalysisCodeIndex0 {
            get { return (int)m_Variables[BerNameStrings.berAnalysisCodeIndex0].Value; }
            set { m_Variables[BerNameStrings.berAnalysisCodeIndex0].Value = value; }
        }		

        public int berAnalysisCodeIndex1 {
            get { return (int)m_Variables[BerNameStrings.berAnalysisCodeIndex1].Value; }
            set { m_Variables[BerNameStrings.berAnalysisCodeIndex1].Value = value; }
        }		

        public bool tdscdmaAutoDetectionTFCI {
            get { return (bool)m_Variables[BerNameStrings.tdscdmaAutoDetectionTFCI].Value; }
            set { m_Variables[BerNameStrings.tdscdmaAutoDetectionTFCI].Value = value; }
        }

        public int TFCIWord {
            get { return (int)m_Variables[BerNameStrings.TFCIWord].Value; }
            set { m_Variables[BerNameStrings.TFCIWord].Value = value; }
        }

        /// <summary>
        /// Stored under the DTCHBitsInformation key rather than a key matching the property name.
        /// It defaults to null, which GetBitPatternIDVector sends as a zero-length vector.
        /// </summary>
        public bool [] ReferenceDTCHBitsPattern {
            get { return (bool [])m_Variables[BerNameStrings.DTCHBitsInformation].Value; }
            set { m_Variables[BerNameStrings.DTCHBitsInformation].Value = value; }
        }

        /// <summary>
        /// The read-only results below keep their ConstructVariables defaults (0 or false) until
        /// GetBebopResultHashtable copies values from m_outputData.
        /// </summary>
        public int NumberOfTotalDecodeBits {
            get { return (int)m_Variables[BerNameStrings.DTCHTotalBits].Value; }
        }

        public int NumberOfFailedBits {
            get { return (int)m_Variables[BerNameStrings.DTCHBitErrors].Value; }
        }

        public bool DTCHCRCFlag {
            get { return (bool)m_Variables[BerNameStrings.DTCHCRCFlag].Value; }
        }

        /// <summary>
        /// Kept separate from the TFCIWord input: the "TFCI" output is written here, so reading
        /// results does not overwrite the TFCI value that SetBebopParameterHashtable sends.
        /// </summary>
        public int TFCIWordOutput {
            get { return (int)m_Variables[BerNameStrings.TFCIWordOutput].Value; }
        }

        // constructor
        public LseqTdscdmaBerBebopHandler(IBebopServer bebopServer)
            : base(bebopServer) {
		
            Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "LseqTdscdmaBerBebopHandler", "LseqTdscdmaBerBebopHandler");
        }
		
        /// <summary>
        /// Holds the m_Variables keys for the BER entries. Because it derives from NameStrings, the
        /// base keys can also be reached through it. Some values contain spaces, and TFCIWord and
        /// DTCHCRCFlag map to "TFCI" and "DTCHCRC", so each key is the string value, not the
        /// constant's name.
        /// </summary>
        public class BerNameStrings : LseqTdscdmaBebopHandler.NameStrings {
            public const string DemodAnalysisCodeLevel = "DemodAnalysisCodeLevel";
            public const string DemodAnalysisCodeIndex = "DemodAnalysisCodeIndex";
			
            public const string SpreadCodeLen = "Spread Code Length";
            public const string CodeChannel = "Code Channel";
			
            public const string mediator = "mediator";
            public const string singleCodeRMC = "singleCodeRMC";
			
            public const string berAnalysisCodeLevel = "berAnalysisCodeLevel";
            public const string berAnalysisCodeIndex0 = "berAnalysisCodeIndex0";
            public const string berAnalysisCodeIndex1 = "berAnalysisCodeIndex1";
			
            public const string tdscdmaAutoDetectionTFCI = "tdscdmaAutoDetectionTFCI";
            public const string TFCIWord = "TFCI";
            public const string DTCHBitsInformation = "DTCHBitsInformation";
			
            public const string DTCHTotalBits = "DTCHTotalBits";
            public const string DTCHBitErrors = "DTCHBitErrors";
            public const string DTCHCRCFlag = "DTCHCRC";
			
            public const string TFCIWordOutput = "TFCIWordOutput";
		
            public BerNameStrings() {
            }

        }
		
        /// <summary>
        /// The base set is registered first so the base variables exist before the BER ones are
        /// added. The type of each default value (int, string, bool, or null for the bit pattern)
        /// fixes what the matching property getter casts to.
        /// </summary>
        protected override void ConstructVariables() {
			
            base.ConstructVariables();
			
            // Analysis
            m_Variables.Add(BerNameStrings.SpreadCodeLen, 16);
            m_Variables.Add(BerNameStrings.CodeChannel, 0);
            m_Variables.Add(BerNameStrings.DemodAnalysisCodeLevel, 4);
            m_Variables.Add(BerNameStrings.DemodAnalysisCodeIndex, 0);
			
            m_Variables.Add(BerNameStrings.mediator, "TDSCDMA");
            m_Variables.Add(BerNameStrings.singleCodeRMC, true);

            m_Variables.Add(BerNameStrings.berAnalysisCodeLevel, 3);
            m_Variables.Add(BerNameStrings.berAnalysisCodeIndex0, 0);
            m_Variables.Add(BerNameStrings.berAnalysisCodeIndex1, 0);

            m_Variables.Add(BerNameStrings.tdscdmaAutoDetectionTFCI, true);
            m_Variables.Add(BerNameStrings.TFCIWord, 0);
            // A null entry makes ReferenceDTCHBitsPattern return null until a pattern is assigned.
            m_Variables.Add(BerNameStrings.DTCHBitsInformation, null);
			
            // Result
            m_Variables.Add(BerNameStrings.DTCHTotalBits, 0);
            m_Variables.Add(BerNameStrings.DTCHBitErrors, 0);
            m_Variables.Add(BerNameStrings.DTCHCRCFlag, false);
            m_Variables.Add(BerNameStrings.TFCIWordOutput, 0);			
        }
		
        // Set up the Bebop hashtable
        protected override void SetBebopParameterHashtable() {
		
            // Copies each setting into the Bebop parameter table under Bebop's key names, which
            // often differ in spelling or case from the m_Variables keys (for example
            // PreFrequencyFlag is sent as "doPreFreqEstimation").
            m_parameterData["phaseRotateEstimateFlag"] = m_Variables[NameStrings.PhaseRotateEstimateFlag].Value;
            m_parameterData["tdscdmaSubFrameUnderTest"] = m_Variables[NameStrings.TdscdmaSubFrameUnderTest].Value;
            m_parameterData["tdscdmaMaxUserNum2"] = m_Variables[NameStrings.TdscdmaMaxUserNum2].Value;
            m_parameterData["tdscdmaMaxUserNum6"] = m_Variables[NameStrings.TdscdmaMaxUserNum6].Value;

            // The per-code-channel midamble shift vector is sent only when MidambleShiftPowerMode
            // is Preset; the user-entry vector below depends on MidambleShiftMode instead.
            if (MidambleShiftPowerMode == (int)TdscdmaBebopHandler.MidambleShiftModeTypes.Preset) {				
                PutVariableIntoBebopVector(NameStrings.MidambleShiftsCodeChannelEntryV, "midambleShiftsCodeChannelEntryV");
            }
			
            m_parameterData["berAnalysisCodeLevel"] = m_Variables[BerNameStrings.berAnalysisCodeLevel].Value;
            m_parameterData["activeIDMode"] = m_Variables[NameStrings.ActiveIDMode].Value;

            if (MidambleShiftMode == (int)TdscdmaBebopHandler.MidambleShiftModeTypes.Preset) {				
                PutVariableIntoBebopVector(NameStrings.MidambleShiftsUserEntryV, "midambleShiftsUserEntryV");  
            }
			
            m_parameterData["tdscdmaSubFrameBoundaryStart"] = m_Variables[NameStrings.TdscdmaSubFrameBoundaryStart].Value;
            // The bool array is wrapped in a ManagedBitVector, because the pattern has to reach
            // Bebop as a vector and not as a raw array.
            m_parameterData["DTCHBitsInformation"] = GetBitPatternIDVector(ReferenceDTCHBitsPattern);
            m_parameterData["tdscdmaAutoDetectionTFCI"] = m_Variables[BerNameStrings.tdscdmaAutoDetectionTFCI].Value;
            m_parameterData["singleCodeRMC"] = m_Variables[BerNameStrings.singleCodeRMC].Value;
            m_parameterData["enable8PSKFeatures"] = m_Variables[NameStrings.Enable8PSKFeatures].Value;

            // The modulation format mode is sent only with HSDPA features enabled, and its
            // user-entry vector only when that mode is also Preset.
            if (EnableHSDPAFeatures) {
                m_parameterData["modFormatIDMode"] = m_Variables[NameStrings.ModFormatIDMode].Value;

                if (ModFormatIDMode == (int)TdscdmaBebopHandler.ModFormatIDModeTypes.Preset) {                   
                    PutVariableIntoBebopVector(NameStrings.ModFormatUserEntryV, "modFormatUserEntryV");
                }
            }
			
            m_parameterData["midambleShiftMode"] = m_Variables[NameStrings.MidambleShiftMode].Value;
            m_parameterData["carrierFreqOffset"] = m_Variables[NameStrings.CarrierFreqOffset].Value;
            m_parameterData["activeIDThresholdSettingMode"] = m_Variables[NameStrings.ActiveIDThresholdSettingMode].Value;
            m_parameterData["tdscdmaSubFrameNumberUnderTest"] = m_Variables[NameStrings.TdscdmaSubFrameNumberUnderTest].Value;
            m_parameterData["tdscdmaULPilotID"] = m_Variables[NameStrings.TdscdmaULPilotID].Value;
            m_parameterData["tdscdmaRelativeTimingReference"] = m_Variables[NameStrings.TdscdmaRelativeTimingReference].Value;
            m_parameterData["tdscdmaScrambleCodeID"] = m_Variables[NameStrings.TdscdmaScrambleCodeID].Value;
			
            // When phase rotation is estimated, the ManagedVector already stored under
            // "phaseRotateCodeChannelEntryV" is reused and filled with zeros. Its length matches
            // the configured array, so with a 16-element setting Bebop receives 16 zeros.
            // Otherwise the configured values are copied in.
            if ((bool)m_parameterData["phaseRotateEstimateFlag"] == true) {
				
                // This cast depends on an earlier step having stored a ManagedVector under this
                // key, and on the variable holding a float array.
                ManagedVector tempManagedVector = (ManagedVector)m_parameterData["phaseRotateCodeChannelEntryV"];
                float[] tempData = (float[])m_Variables[NameStrings.PhaseRotateCodeChannelEntryV].Value;
                float[] tempData2 = new float[tempData.Length];
				
                for (int index = 0; index < tempData2.Length; index++) {
                    tempData2[index] = 0;
                }
                // Data, Length and DataStartIndex are set together, so the vector describes the
                // whole new array starting at element 0.
                tempManagedVector.Data = tempData2;
                tempManagedVector.Length = tempData2.Length;
                tempManagedVector.DataStartIndex = 0;
            } else {
                PutVariableIntoBebopVector(NameStrings.PhaseRotateCodeChannelEntryV, "phaseRotateCodeChannelEntryV");  
            }
			
            m_parameterData["tdscdmaMaxUserNum1"] = m_Variables[NameStrings.TdscdmaMaxUserNum1].Value;
            m_parameterData["tdscdmaMaxUserNum0"] = m_Variables[NameStrings.TdscdmaMaxUserNum0].Value;
            m_parameterData["tdscdmaMaxUserNum5"] = m_Variables[NameStrings.TdscdmaMaxUserNum5].Value;
            m_parameterData["tdscdmaMidAmbleDerivationDirection"] = m_Variables[NameStrings.TdscdmaMidAmbleDerivationDirection].Value;
            m_parameterData["tdscdmaSubFrameOffset"] = m_Variables[NameStrings.TdscdmaSubFrameOffset].Value;
            m_parameterData["tdscdmaMaxUserNum3"] = m_Variables[NameStrings.TdscdmaMaxUserNum3].Value;
            m_parameterData["tdscdmaDLPilotID"] = m_Variables[NameStrings.TdscdmaDLPilotID].Value;
            m_parameterData["enableHSDPAFeatures"] = m_Variables[NameStrings.EnableHSDPAFeatures].Value;
            m_parameterData["noPilot"] = m_Variables[NameStrings.NoPilot].Value;
            m_parameterData["activeIDPowerThreshold"]= m_Variables[NameStrings.ActiveIDPowerThreshold].Value;
            m_parameterData["carrierFreqShiftFlag"] = m_Variables[NameStrings.CarrierFreqShiftFlag].Value;
            m_parameterData["signalChipRate"] = m_Variables[NameStrings.SignalChipRate].Value;
            m_parameterData["TFCI"] = m_Variables[BerNameStrings.TFCIWord].Value;
            m_parameterData["frameTriggerDelayInSeconds"] = m_Variables[NameStrings.FrameTriggerDelayInSeconds].Value;
            m_parameterData["doPreFreqEstimation"] = m_Variables[NameStrings.PreFrequencyFlag].Value;
            m_parameterData["frameTriggerOn"] = m_Variables[NameStrings.FrameTriggerOn].Value;
            m_parameterData["tdscdmaSlotUnderTest"] = m_Variables[NameStrings.TdscdmaSlotUnderTest].Value;
            m_parameterData["UpDnSwitchPoint"] = m_Variables[NameStrings.UpDnSwitchPoint].Value;
            m_parameterData["spectralInversion"] = m_Variables[NameStrings.SpectralInversion].Value;
            m_parameterData["frequencyReference"] = m_Variables[NameStrings.FrequencyReference].Value;
            m_parameterData["berAnalysisCodeIndex0"] = m_Variables[BerNameStrings.berAnalysisCodeIndex0].Value;
            m_parameterData["berAnalysisCodeIndex1"] = m_Variables[BerNameStrings.berAnalysisCodeIndex1].Value;
            m_parameterData["tdscdmaBaseMidAmbleID"] = m_Variables[NameStrings.TdscdmaBaseMidAmbleID].Value;
            m_parameterData["activeSlotThresholdIndB"] = m_Variables[NameStrings.ActiveSlotThresholdIndB].Value;

            // The active-status array is sent as "activeFlagUserEntryV", and only in Preset
            // active-ID mode.
            if (ActiveIDMode == (int)TdscdmaBebopHandler.ActiveIDModeTypes.Preset) {
                PutVariableIntoBebopVector(NameStrings.ActiveStatusV, "activeFlagUserEntryV");  
            }
			
            m_parameterData["tdscdmaMaxUserNum4"] = m_Variables[NameStrings.TdscdmaMaxUserNum4].Value;
            m_parameterData["TDSCDMAMultiCarrierFilterOn"] = m_Variables[NameStrings.TDSCDMAMultiCarrierFilterOn].Value;
            m_parameterData["MBDFlag"] = m_Variables[NameStrings.MBDFlag].Value;
            // The sampling frequency comes from the local variable SamplingFrequencyLocal.
            m_parameterData["samplingFrequency"] = m_Variables[NameStrings.SamplingFrequencyLocal].Value;  
        }
		
        // Set up Bebop meas
        protected override void SetBebopMeasurement() {
			
            // A false return from setMeasurement records error id 10001 and calls reportError. The
            // method does not throw, so later steps see the failure only through m_noError and
            // BebopErrorId.
            m_noError = BebopInterface.setMeasurement("BER");
            if (m_noError == false)
            {
                m_Variables[NameStrings.BebopErrorId].Value = 10001; //returned from dsp error
                int numErrors = BebopInterface.reportError();
                Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqTdsdmaBerBebopHandler");
            }
			
        }
		
        protected override void  PrepareOutputData() {
            
            // The base slots are added first, then the BER ones. Their keys must match the ones
            // GetBebopResultHashtable reads, and their initial values (int, bool) match the types
            // the result properties cast to.
            base.PrepareOutputData();

            // add BER unique ones here
            m_outputData.Add("DTCHTotalBits", 0);
            m_outputData.Add("DTCHBitErrors", 0);
            m_outputData.Add("DTCHCRC", false);
            m_outputData.Add("TFCI", 0);
			
        }
		
        // This reads the Bebop output structure
        protected override void GetBebopResultHashtable() {
			
            // The literal keys equal the BerNameStrings values (DTCHCRC for DTCHCRCFlag). Bebop's
            // "TFCI" output goes to TFCIWordOutput, not to the TFCIWord input.
            m_Variables["DTCHTotalBits"].Value = m_outputData["DTCHTotalBits"];
            m_Variables["DTCHBitErrors"].Value = m_outputData["DTCHBitErrors"];
            m_Variables["DTCHCRC"].Value = m_outputData["DTCHCRC"];
            m_Variables["TFCIWordOutput"].Value = m_outputData["TFCI"];
			
        }		
		
        /// <summary>
        /// Wraps the array without copying it, with one bit per code word. Length follows the
        /// array, so a 240-element pattern gives Length 240, while null gives Length 0 and null
        /// Data.
        /// </summary>
        private ManagedBitVector GetBitPatternIDVector(bool [] bitPatternIDArray) {
            
            ManagedBitVector bitPatternIDArrayVector = new ManagedBitVector();
            bitPatternIDArrayVector.CodeWordLength = 1;  // Not very useful for this bit input
            bitPatternIDArrayVector.Data = bitPatternIDArray;
				
            if (bitPatternIDArray == null)
                bitPatternIDArrayVector.Length = 0;
            else
                bitPatternIDArrayVector.Length = bitPatternIDArray.Length;
			
            return bitPatternIDArrayVector;
        }
		
    }
}
