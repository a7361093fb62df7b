using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using Agilent.SA.Physics;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC 
{
  /// <summary>
  /// Names used to pass acquired data to the demodulation engine. These are static readonly fields,
  /// not const, so other assemblies read the values at run time instead of copying them in at build
  /// time.
  /// </summary>
  public class CustomOfdmNames 
  {
    /// <summary>
    /// Key for the raw IQ vector. The string must match what the engine looks up exactly.
    /// </summary>
    public static readonly String IqRawDataV = "IqRawDataV";

    // Bebop FlexOfdm needs these names.
    public static readonly String Data = "Data";
    /// <summary>
    /// Pairs with Data. The engine reads the sample count from this key, so it has to describe the
    /// vector stored under Data.
    /// </summary>
    public static readonly String DataLength = "DataLength";
    /// <summary>
    /// Acquisition size key, set alongside Data and DataLength when feeding the engine.
    /// </summary>
    public static readonly String AcquisitionPoints = "AcquisitionPoints";
 }

  /// <summary>
  /// Engine parameter keys. Property names in CustomOfdmDemodSetting often differ from the wire
  /// string (GuardLowerSubcarriers is sent as "numLeftGrdSc"), so match settings to keys through
  /// these constants, never through property names. These are const, so callers compile the strings
  /// in and must be rebuilt after any change.
  /// </summary>
  public class CustomOfdmBebopParamNames : System.Object
  {
    /// <summary>
    /// Number of FFT bins per symbol. Guard subcarrier counts and resource maps are laid out within
    /// this size.
    /// </summary>
    public const String FftSize = "fftSize";
    public const String GuradInt = "guardInt";	// Guard Interval percentage per symbol =100%, or 50%. Throw an error if user input is not 100% or 50%.
    public const String GuardIntervalPerSymbol = "guardIntsV";	// Guard Interval percentage per symbol : 50% or 100%
    /// <summary>
    /// The guard vector must hold 1 or N entries, where N is this index. With one entry the index
    /// is ignored. Any other length makes the demodulator throw, and the controller does not check
    /// it beforehand.
    /// </summary>
    public const String GuardIntRepeatIndex = "GuardIntRepeatIndex";	// Repeat index as  "The guard interval specified by guardIntS repeats every N symbols".A controller will just pass in whatever it gets. The demodulator will ignore this index if guardIntV contains only one value, or always throw an error if the size of guardIntV is not 1 or N.
    /// <summary>
    /// Lower and upper guard counts are subtracted from the FFT size at opposite edges of the
    /// spectrum. Both default to 0.
    /// </summary>
    public const String GuardLowerSubcarriers = "numLeftGrdSc";	//Number of guard subcarriers on the lower frequency side of the spectrum.The default is 0.
    public const String GuardUpperSubcarriers = "numRightGrdSc";	//Number of guard subcarriers on the higher frequency side of the spectrum.The default is 0.
    /// <summary>
    /// Sent from the bool HalfSubcarrierShift setting; defaults to false.
    /// </summary>
    public const String HalfSubcarrierShift = "halfSubcarShift";	//If set to TRUE, a half sub - carrier shift is specified.The default is FALSE.
    /// <summary>
    /// In Hz, default 1e8. It is a separate key from the acquisition samplingFrequency below.
    /// </summary>
    public const String OfdmSystemSampleFrequency = "systemSampFreq";	//Specify a system sample frequency, the default is 1e8.
    /// <summary>
    /// A flat float array read in I/Q pairs, so its length must be even. For example, 4 pilots need
    /// 8 floats.
    /// </summary>
    public const String PilotIqValues = "pilotValueV";	//Specify the pilot symbol.Each pair represents an I / Q point.
    public const String PreambleIqValues = "pmblValueV";	//Specify the preamble symbol.Each pair represents an I / Q point.
    /// <summary>
    /// The ids use the numeric codes listed below. Each entry applies to one resource-unit mapping
    /// set, so keep it aligned with resrcUnitMappingV.
    /// </summary>
    public const String QamIdentifiers = "qamModIDV";	//For each resource unit mapping set(defined by resrcUnitMappingV), specify its modulation level :
    //    Values :0 -> QPSK 1 -> 16QAM 2-> 64QAM 3->256 QAM 4 ->1024 QAM 5->2048QAM 6->4096QAM 7 Rotated BPSK 8 -> Rotated QPSK, 9-16 PSK(BPSK -> 16PSK), 17-23 APSK[4,12] -> APSK[16, 32, 64], 24-28APSK(4, 8, 16)->APSK(128, 256), 29 -> 8QAM, 30 -> 32QAM, 31 -> 128QAM
    public const String QamLevels = "qamLevelV";	//Specifies the actual QAM level for each modulation ID.For qam or PSK it is the number of constellation points;
    /// <summary>
    /// Order runs from lowest to highest frequency. The entries are read together with
    /// resrcUnitModV, so the two arrays change as a pair.
    /// </summary>
    public const String ResourceMap = "resrcUnitMappingV";	//Specifies the number of time slot for each modulatiomn level within a symbol. The array order specifies the order of modulation levels of the symbols, from lowest frequency to the highest frequency.
    /// <summary>
    /// Stored as a pair with resrcUnitMappingV. Each value is a QAM id taken from the code table on
    /// qamModIDV.
    /// </summary>
    public const String ResourceModulation = "resrcUnitModV";	//Specifies the QAM modulation identifiers within a symbol.Each identifier indicates a particular QAM modulation level, as definedby 
    //    FlexOfdmModificationParam_QAM_Identifiers.Saved together with resrcUnitMappingV
    public const String ResourceRepeatIndex = "RUMapRepeatIndex";//Repeat index as  "if size of resrcUnitMappingV and resrcUnitModV is 1, it is the number of times the symbol defined by these two parameters repeats itself.
                                                                 //If more than one symbol is defined, each symbol is counted once in the index, and the symbols will be repeatedevery N symbols, where N is the number of symbols specified by RUMapRepeatIndex"	//A controller will just pass in whatever it gets. The demodulator will didn't this index if resrcUnitMappingV and resrcUnitModV both has size 1, or always throws an error if the size of ResourceMap and ResourceModulation is not 1 or N.
    public const String IsPulsedSignal = "isBurst";	//When set to TRUE, the analyzer only "sees" one frame after a trigger. The default is FALSE.
    /// <summary>
    /// One gap count per parameter setting, counted in empty symbols placed before that setting.
    /// </summary>
    public const String TimeGaps = "timeGapsV";	//For each parameter setting, specify the number of empty symbols before it
    /// <summary>
    /// Follows the same 1-or-N length rule as the guard interval and resource map repeat indexes.
    /// </summary>
    public const String TimeGapRepeatIndex = "TimeGapRepeatIndex";	// "The time gap specified by timeGapsV repeats every N symbols".	//A controller will just pass in whatever it gets. The demodulator will didn't this index if timeGapsV contains only one value, or always throws an error if the size of TimeGaps is not 1 or N.
    /// <summary>
    /// Default 1. The engine uses it when it processes data across antennas.
    /// </summary>
    public const String NumTxAntennas = "numTxAnt";	//Specify the number of TX Port of a generator or the number of TX antennas. It is used when processing data across the antennas.The default is 1.
    /// <summary>
    /// Beta of the raised-cosine window. A value of 0 is the default.
    /// </summary>
    public const String TxWindowBeta = "windowBeta";	//Specify a constant value to be used as the Beta for raised - cosine window.The default value is 0.
    /// <summary>
    /// There is one boost per unique QAM id, and a repeated id shares a single value. The default
    /// boost is 1 per id.
    /// </summary>
    public const String QamIdBoostLevels = "boostQamModIDV";	// "Boosting for QAM IDs by QAM ID. If the same QAM ID is listed more than once, 
                                                             // a single boost value is used for all instances.This must have the same length 
                                                             // as flexOfdmModificationParam_UniqueQamIds and the ID appearing at. 
                                                             // The default values is 1 for each ID."
    public const String UnknownPilotBoostLevel = "boostUnknownPilots";	// "BoostLevel for unknown pilot levels(i.e.pilots of.FlexOfdmModulationId_None). 
                                                                        // The boosting scale is same as QAM id Boosting.The default value is 1."
    public const String UserBoostLevels = "boostingPwrV";	// "Boosting powers for each user defined in flexOfdmModificationParam_Users.This must equal to the number of users. 
    // The default values is 1 for each user."
    public const String MeasInterval = "measInt";	//Specifies the interval of frames that are measured. 
    // For example, when this value is set to 100, the demodulator will qualify every 100th frame to be processed; other frames of data
    // collected by the analyzer will be ignored.For a measInt value of 1, the demodulator qualifies and measures each frame.The default value is 1.
    public const String MeasOffset = "measOffset";	// The offset of the frame x that would be selected for measurement in a group of frames. 
    // Frames selected for measurement would be Ni + x, where N is the measInt and i is the index of the frame.
    // For example: measInt = 3 and measOffset = 2 will result in frame 0 + 2(frame zero measured),
    // 3 + 2(frame 3 measured), 6 + 2(6 measured), 9 + 2(9 measured), ...The default value is 0.
    public const String ResultLength = "resLen";	// Specifies the length of the result measurement. Must be greater than 0, and will be checked against data length and memory limitations
    /// <summary>
    /// The engine encodes this as 1 for auto and 0 for manual, while the setting is a bool. The
    /// writer has to map true to 1. When auto is on, resLen is not the governing value.
    /// </summary>
    public const String ResultLengthAuto = "autoResLenOn";	// "Specifies if the result length is defined automatically or on manually. The default is AUTO. " AutoLength = 1, Manual = 0
    /// <summary>
    /// Uses 1 for auto and 0 for manual, as autoResLenOn does. When auto is on, pulseThreshIndB is
    /// not the threshold in effect.
    /// </summary>
    public const String PulseSearchThreshAuto = "pulseThreshAuto";	// "Specifies whether the threshold for pulse detection is chosen automatically or manually. 
                                                                    //The default is On. " On = 1, Off = 0 AutoLength = 1, Manual = 0
    public const String PulseSearchOn = "pulseSearchOn";	// "Specifies whether threshold detect is On or Off.(This parameter seems redundant, 
                                                         //since setting pulseThresh to -1 should be the same as passing in OFF, but in fact 
                                                         //ON/OFF may be needed to specify a parameter such as 'pulse width' or 'timeWindow', though none are currently given. 
                                                         //So we need to keep this parameter.) " On = 1

    public const String PulseSearchThreshold = "pulseThreshIndB";	// "The power level in dB that must be surpassed by the signal to be considered a pulse (e.g. '-30'). 
                                                                     //This parameter is only utilized when threshDetect_activeflexOfdmModificationParam_Pulsed_Search_On_Off 
                                                                     //is set ON.This parameter is seen as redundant, with threshDetect_activeflexOfdmModificationParam_Pulsed_Search_On_Off = false  being the same as  
                                                                     //threshDecteDb = -1, however this parameter still exists because other parameters(eg time window) may need this variable to be specified."
    public const String IsEqUseData = "eqUseData";	// The equalizer configured to use the data subcarriers.
    /// <summary>
    /// This only takes effect when pilot equalization is on, so it depends on eqUsePilot.
    /// </summary>
    public const String IsEqUseDcPilot = "useDcPilot";	//"Specifies if the DC pilot is going to be used in the pilot equalization.(Only valid if pilot equalization is on and data subcarriers are a part of the pilot.) ". 
    /// <summary>
    /// Sent from the bool IsEqUsePilot setting.
    /// </summary>
    public const String IsEqUsePilot = "eqUsePilot"; //"Specifies if the equalizer can use the pilot subcarriers.".
    /// <summary>
    /// Sent from the bool IsEqUsePreamble setting.
    /// </summary>
    public const String IsEqUsePreamble = "eqUsePmbl";	//"Specifies if the flexOfdm equalizer can use the preamble subcarriers. ".
    /// <summary>
    /// The mode codes run from 0 to 8 as listed. The setting is an Int32, so a value outside that
    /// range is passed on unchecked.
    /// </summary>
    public const String EqualizerMode = "eqMode";	//"Specifies the equalizer mode. Values for flexOfdmModificationParam_Equalization_Equalizer_Mode_Selection : " Channel_Estimator =  0,  Adaptive_Equalizer = 1, FD_TrainThenHold = 2; FD_TrainThenTrack = 3, FD_TrainNextFewBursts = 4, TD_TrainNextFewSymbols = 5,Z_Forced = 6, X_Forced = 7, None = 8, with default value set as AdaptiveEqualizer.
    /// <summary>
    /// The IsInitEqModeAuto setting is declared as Int32 rather than bool. When auto is on,
    /// initEqSymNum is ignored and the engine picks the count itself.
    /// </summary>
    public const String IsInitEqModeAuto = "initEqSymNumAuto";	// "Sets whether the equalizer uses automatic or manual setup symbol numbers. If set to true, the controller won't need to input a setup symbol number (to flexOfdmModificationParam_Equalization_Setup_Symbol_Number) and the demodulator will automatically set a setup symbol number for the equalizer.
    // The actual setup symbol number used by the equalizer can be retrieved from the flexOfdmOutPut_Equalization_Setup_Symbol_Number measurement. The default is AUTO."
    public const String InitEqSymblNum = "initEqSymNum";	// "Specifies the number of symbols that will be used by the equalizer during the initial setup.(When 'Train Next Few Symbols' or 'TD_TrainNextFewSymbols' is selected as equalizer mode). This parameter will only be used when Equalization Initial Setup Auto is set to MANUAL. The default is 2."
    /// <summary>
    /// True means data subcarriers are tracked and false means pilots are tracked. The default is
    /// pilots.
    /// </summary>
    public const String TrackDataSubcarriers = "pilotTrkData";	// "Specifies if the equalizer should track the data subcarrier(True) or the pilot subcarriers(False). The equalizer tracks the pilot subcarriers by default.".
    /// <summary>
    /// Amplitude tracking changes EVM, so per the key note it is meant only for zero forcing with
    /// channel estimation. The default is false.
    /// </summary>
    public const String TrackAmplitude = "pilotTrkAmp";	//"Specifies if the equalizer should track the amplitude. True allows the equalizer to track amplitude, in addition to phase, since the power plane compensation will affect EVM value, this should only set to true when zero forcing with channel estimation. The default is False."
    /// <summary>
    /// Phase tracking is on by default. It applies to whichever subcarriers pilotTrkData selects.
    /// </summary>
    public const String TrackPhase = "pilotTrkPhase";	//"Specifies if the equalizer should track the phase of the pilot or data subcarriers. By default, the equalizer tracks the phase."
    /// <summary>
    /// Timing tracking is off by default. It applies to whichever subcarriers pilotTrkData selects.
    /// </summary>
    public const String TrackTiming = "pilotTrkTiming";	//"Specifies if the equalizer should track the timing of the pilot or data subcarriers. The default is False".
    /// <summary>
    /// The filter codes are not contiguous: after 4 comes 7. The setting is an Int32, so unlisted
    /// codes pass through unchecked.
    /// </summary>
    public const String MultiCarrierFilterSelection = "flexOfdmMulticarrierFiltSel";
    //"Specifies the filter to be used in extracting signal from the various subcarriers. 
    //Values for flexOfdmModificationParam_Multicarrier_Filter_Selection :
    //None = 0, IdealRaisedCosine = 1, RemezLowPass = 2, WindowedSinc = 3, Arbitrary = 4, IdealMaximumBandwidth = 7.
    //Default is remez low pass. When arbitrary is selected; flexOfdmModificationParam_Multi_Carrier_Filter_Arb_Coefs 
    //and flexOfdmModificationParam_Multi_Carrier_Filter_Arb_Coefs_Sample_Frequency must specify the tap weights of the 
    //filter to be used in digital convolution, and the frequency of operations respectively. 
    //Remez and WindowedSinc: flexOfdmModificationParam_Multi_Carrier_Filter_Remez_Attenuation, 
    //flexOfdmModificationParam_Multi_Carrier_Filter_Remez_Ripple, flexOfdmModificationParam_Multi_Carrier_Filter_Pass_Bandwidth,
    //flexOfdmModificationParam_Multi_Carrier_Filter_Transition_Bandwidth are used in filter tap computations."
    public const String MultiCarrierFilterArbCoefs = "flexOfdmMulticarrierFiltArbCoefs";	// Filter tap weights for digital convolution
    /// <summary>
    /// This key and the coefficient array are only read when the filter selection is Arbitrary (4).
    /// </summary>
    public const String MultiCarrierFilterArbCoefsSampFreq = "flexOfdmMulticarrierFiltArbCoefsSampFreq";
    /// <summary>
    /// Remez attenuation, used in tap computation for Remez and WindowedSinc.
    /// </summary>
    public const String MultiCarrierFilterRemezAtten = "flexOfdmMulticarrierFiltRemezAttenuation";
    /// <summary>
    /// Remez ripple, used in tap computation for Remez and WindowedSinc.
    /// </summary>
    public const String MultiCarrierFilterRemezRipple = "flexOfdmMulticarrierFiltRemezRipple";
    public const String MultiCarrierFilterPassBw = "flexOfdmMulticarrierFiltPassBW";//flexOfdmModificationParam_Multi_Carrier_Filter_Pass_Bandwidth
    public const String MultiCarrierFilterTransBw = "flexOfdmMulticarrierFiltTransitionBW";//flexOfdmModificationParam_Multi_Carrier_Filter_Transition_Bandwidth
    public const String MultiCarrierFilterWndSincLengthMode = "flexOfdmMulticarrierFiltWndSincLenMode";//Windowed Sinc FIR filter length mode
    public const String MultiCarrierFilterWndSincWnd = "flexOfdmMulticarrierFiltWndSincWnd";//flexOfdmModificationParam_Multi_Carrier_Filter_Windowed_Sinc_Window
    /// <summary>
    /// Tap count for the windowed-sinc filter. Its use depends on the length mode key above.
    /// </summary>
    public const String MultiCarrierFilterWndSincLength = "flexOfdmMulticarrierFiltWndSincLen";//Windowed Sinc FIR filter length(number of taps)
    /// <summary>
    /// The value list gives DFT_S_OFDM and SC_FDMA the same code, 1.
    /// </summary>
    public const String ModulationScheme = "ModulationScheme";// "Specifies the modulation scheme to be expected in the signal.
    // Values for flexOfdmModificationParam_Modulation_Scheme : OFDM = 0, DFT_S_OFDM, SC_FDMA = 1"
    public const String MultiAccessScheme = "multipleAccessMode";//"Specifies the multiple access scheme to be expected in the signal.
    //Values for flexOfdmModificationParam_Multi_Access_Scheme :
    //Ofdm = 0, Scma0, Scma1, Scma2, Noma;"
    public const String FilterOverlap = "filteroverlap";
    /// <summary>
    /// Holds a 32 by 32 matrix sent as one flat array, which is 1024 entries.
    /// </summary>
    public const String FreqDomainFilterCoefs = "filtercoefficientV";//"Frequency domain filter coefficients(32 by 32 matrix);"
    /// <summary>
    /// One boost per id in nomaQamModIDV, so keep the two lengths equal.
    /// </summary>
    public const String NomaQamModIdBoostLvls = "nomaBoostQamModIDV";//"Power boosting for each QAM id defined in flexOfdmModificationParam_Noma_Qam_Mod_IDs;"
    public const String NomaQamModIds = "nomaQamModIDV";//"QAM IDs used in NOMA user ordering;
    /// <summary>
    /// Valid range is 1 to 8.
    /// </summary>
    public const String ScmaCodeWordSize = "scmaCodewordSize";//"SCMA Codeword Size(value range: 1 to 8);
    /// <summary>
    /// Length is 16 * 4 * the number of active layers. For example, 6 active layers give 16 * 4 * 6
    /// = 384 values.
    /// </summary>
    public const String ScmaCodeBook = "scmaCodebookV";//"SCMA codebook coefficients, array size: 16 * 4 * DIM(flexOfdmModificationParam_Scma_Active_Layers);
    public const String ScmaActiveLayers = "scmaActiveLayerV";//"SCMA active layers;
    /// <summary>
    /// Valid range is 1 to 16.
    /// </summary>
    public const String ScmaLayerNum = "scmaLayerNum";//"SCMA layer number, value must be between 1 - 16;
    /// <summary>
    /// Valid range is 1 to 8.
    /// </summary>
    public const String ScmaSpreadingFactor = "scmaSpreadFactor";//"SCMA spreading factor, value must be between 1 - 8;
    /// <summary>
    /// Sent from the bool CompensateSymClockError setting.
    /// </summary>
    public const String CompensateSymClockError = "smpClkErrComp";//"To compensate for symbol clock error compensate clock and convert back to signal
    public const String NormalizeEvmByRef = "flexOfdmNormEVMByRef";
    public const String IsExtendedFreqLockRange = "extFreqLock";//"To enable narrow frequency locked range."
    public const String ExtendedFreqLockRangeWidth = "maxFreqLock";//"Extended frequency locked range width "
    public const String MirrorFreqSpectrum = "mirrorFreq";//"Mirror the spectrum before processing data. "
    public const String SymTimeAdjust = "symTimeAdj";//"Adjustment to symbol timing point set by pre-demodulation." 
    public const String IsTimeRefSyncOn = "timeRefSyncOn";
    public const String DisplayDataSubCarr = "flexOfdmDisplayData";//"Enable or disable showing data sub carrier cloud points during constellation."
    public const String DisplayNullSubCarr = "flexOfdmDisplayZero";//"Enable or disable showing null sub carrier cloud points during constellation."
    public const String DisplayPilotSubCarr = "flexOfdmDisplayPilot";//"Enable or disable showing pilot sub carrier cloud points during constellation."
    public const String DisplayPreambleSubCarr = "flexOfdmDisplayPmbl";//"Enable or disable showing preamble sub carrier cloud points during constellation."
    public const String DisplaySubCarrColorByUserId = "flexOfdmDisplayColorByUser";//"Enable or disable showing user color differentiation of sub carrier cloud points."
    public const String SyncRegionSelection = "flexOfdmSyncRegionSelection";//"Specifies the type of frame sync to occur during demodulation."
    public const String SyncReferenceInterval = "flexOfdmReferenceRangeSym";//"Specifies the reference interval length in symbols during pilot sync."
    public const String SyncReferenceOffset = "flexOfdmReferenceOffsetSym";//"Specifies the reference interval offset in symbols before last symbol to look at during pilot sync."
    public const String SyncSearchInterval = "flexOfdmSearchRangeSym";//"Specifies the total interval length in symbols to search for sync reference."
    public const String SyncSearchOffset = "flexOfdmSearchOffsetSym";//"Specifies the offset in symbols before last symbol to search for sync reference."
    /// <summary>
    /// This is an acquisition setting in Hz, not a demodulator parameter, and no property of the
    /// settings class is sent under it.
    /// </summary>
    public const String SamplingFrequency = "samplingFrequency";
    //Acquisition parameters
    //"Specifies the sample frequency to be expected in the signal.It is set in Hz."

  }

  /// <summary>
  /// Keys for reading results back from the engine. Like the parameter keys, they are const strings
  /// compiled into callers.
  /// </summary>
  public class CustomOfdmBebopOutputNames
  {
    //Result parameters
    public const String FOfmdMeasV = "fofdmMeasV";//"Detected Subcarrier values and indices."
    /// <summary>
    /// Contains only the nonzero reference subcarriers, so its indexing differs from a full
    /// FFT-sized vector.
    /// </summary>
    public const String FOfdmRefV = "fofdmRefV";//"Nonzero Reference Subcarrier List"
    /// <summary>
    /// Every burst item is returned as a real number. Sample indices and counts must be converted
    /// to integers before use.
    /// </summary>
    public const String FOfdmBurstInfoV = "flexOfdmBurstInfoV";
    //"Return a vector of burst information.  Each burst will have 6 items.
    //Each item is a real number.The values are:
    //FlexOfdm_BurstInfo_BurstStartSampleIdx : Burst Start Sample Index
    //FlexOfdm_BurstInfo_BurstEndSampleIdx : Burst End Sample Index
    //FlexOfdm_BurstInfo_BurstNumSamples : Burst Number of Samples
    //FlexOfdm_BurstInfo_BurstNumSymbols : Burst Number of OFDM Symbols
    //FlexOfdm_BurstInfo_AvePower : Burst Average Power, in dBm
    //FlexOfdm_BurstInfo_PeakPower : Burst Peak Power, in dBm
    //FlexOfdm_BurstInfo_Iq_Count : Number of Complex IQ values"
    public const String FOfdmEvm = "fofdmEVM";
    public const String FOfdmPeakEvm = "fofdmEVMPk";
    public const String FOfdmPilotEvm = "fofdmPilotEVM";
    public const String FOfdmDataEvm = "fofdmDataEVM";
    /// <summary>
    /// EVM of the preamble points, in percent.
    /// </summary>
    public const String FOfdmPmblEvm = "flexofdmPmblEVM";//"Returns the error vector magnitude of Pmbl points.i.e.averages the error vectors of the Pmbl points. is in [%]";
    /// <summary>
    /// Frequency error, in Hz.
    /// </summary>
    public const String FOfdmFreqError = "fofdmFreqErr";//"Returns the RF frequency difference between the input signal and the equalizer tracking loop center frequency. is in [Hz]";
    /// <summary>
    /// Symbol clock error, in ppm.
    /// </summary>
    public const String FOfdmSymClkError = "fofdmSymClkErr";//"Returns the symbol clock error between the input signal and the local demodulator timing clock. is in [ppm]";
    /// <summary>
    /// One CPE value per symbol, in degrees. The result's length follows the number of symbols
    /// measured.
    /// </summary>
    public const String FOfdmCpe = "fofdmCPE";//"Coherent Phase Error (CPE) of the per symbol demodulation; vector with a value for each symbol is in [degree].";
    public const String FOfdmSyncCorrection = "fofdmSyncCorr";
    public const String FOfdmIqOffset = "fofdmIQOffset";
    public const String FOfdmIqQuadError = "fofdmIQQuadErr";
    public const String FOfdmIqGainImb = "fofdmIQGainImb";
    public const String FOfdmIqTimeSkew = "fofdmIQTimingSkew";
  }
}
