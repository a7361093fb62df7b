namespace Agilent.SA.MAC {
    using System;
    using Agilent.SA.MAC;

    // Custom Enums for OFDMA user defined Burst definition
    // Enumerations for Uplink and Downlink burst definition begin
    /// <summary>
    /// Specifies how the OFDMA burst definition is obtained.
    /// </summary>
    public enum WiMaxVsaOFDMADefinition {
        /// <summary>
        /// Map file
        /// </summary>
        vsaOFDMADefinitionMapFile = 0,
        /// <summary>
        /// User defined
        /// </summary>
        vsaOFDMADefinitionManual = 1,
        /// <summary>
        /// Auto detection
        /// </summary>
        vsaOFDMADefinitionAuto = 2,
    } // WiMaxVsaOFDMADefinition
    /// <summary>
    /// Specifies the number of FFT Size for OFDMA.
    /// </summary>
    public enum WiMaxVsaOFDMAFftSize {
        /// <summary>
        /// 2048 FFT
        /// </summary>
        vsaOFDMAFftSize2048 = 11,
        /// <summary>
        /// default
        /// 1024 FFT
        /// </summary>
        vsaOFDMAFftSizeDef = 10,
        /// <summary>
        /// 1024 FFT
        /// </summary>
        vsaOFDMAFftSize1024 = 10,
        /// <summary>
        /// 512 FFT
        /// </summary>
        vsaOFDMAFftSize512 = 9,
        /// <summary>
        /// 128 FFT
        /// </summary>
        vsaOFDMAFftSize128 = 7,
    } // WiMaxVsaOFDMAFftSize
    /// <summary>
    /// Specifies the WiMax Forum profile for OFDMA Demodulation.
    /// </summary>
    public enum WiMaxVsaOFDMAProfile {
        /// <summary>
        /// Equivalent to vsaOFDMAProf802_16_10MHz
        /// </summary>
        vsaOFDMAProfDefault = 0,
        /// <summary>
        /// default
        /// Equivalent to vsaOFDMAProf802_16_10MHz
        /// </summary>
        vsaOFDMAProfDef = 0,
        /// <summary>
        /// Equivalent to default of 10MHz FFT size of 1024, offset center
        /// </summary>
        vsaOFDMAProf802_16_10MHz = 0,
        /// <summary>
        /// 5 MHz channel profile
        /// </summary>
        vsaOFDMAProf802_16_5MHz = 2,
        /// <summary>
        /// Same as vsaOFDMAProfTTA_P2
        /// </summary>
        vsaOFDMAProfWiBro = 1,
        /// <summary>
        /// TTA phase 2 profile
        /// Same as vsaOFDMAProfWiBro
        /// </summary>
        vsaOFDMAProfTTA_P2 = 1,
    } // WiMaxVsaOFDMAProfile
    /// <summary>
    /// Specifies the WiMax release for OFDMA
    /// </summary>
    public enum WiMaxVsaOFDMAStandards {
        /// <summary>
        /// P802.16-2004 WiMax release, Apr 05 (Application objective 1.6.7)
        /// </summary>
        vsaOFDMAStaP80216_Apr05 = 0,
        /// <summary>
        /// P802.16-2004 WiMax release, Jun 05 (Application objective 2.05)
        /// </summary>
        vsaOFDMAStaP80216_Jun05 = 1,
        /// <summary>
        /// default
        /// 802.16e WiMax release
        /// </summary>
        vsaOFDMAStaDef = 1,
        /// <summary>
        /// 802.16e WiMax release
        /// </summary>
        vsaOFDMASta80216e = 1,
    } // WiMaxVsaOFDMAStandards
    /// <summary>
    /// Specifies the number of tones in random and distributed burst allocation.
    /// </summary>
    public enum WiMaxVsaOFDMABurstAllocType {
        /// <summary>
        /// default
        /// Rectangular
        /// </summary>
        vsaOFDMABurstAllocTypeDef = 0,
        /// <summary>
        /// Rectangular
        /// </summary>
        vsaOFDMABurstAllocTypeRect = 0,
        /// <summary>
        /// Wrapping
        /// </summary>
        vsaOFDMABurstAllocTypeWrap = 1,
    } // WiMaxVsaOFDMABurstAllocType
    /// <summary>
    /// Specifies the modulation type of data tones for OFDMA.
    /// </summary>
    public enum WiMaxVsaOFDMADataToneModFmt {
        /// <summary>
        /// default
        /// 16 QAM
        /// </summary>
        Def = 0,
        /// <summary>
        /// 16 QAM
        /// </summary>
        QAM16 = 0,
        /// <summary>
        /// QPSK
        /// </summary>
        QPSK = 4,
        /// <summary>
        /// 64 QAM
        /// </summary>
        QAM64 = 2,
        /// <summary>
        /// Unknown Modulation Format
        /// </summary>
        Unknown = 99,
    }   // WiMaxVsaOFDMADataToneModFmt
    /// <summary>
    /// Specifies the AMC subchannel type (bins x symbols) for OFDMA.
    /// </summary>
    public enum WiMaxVsaOFDMAAmcType
    {
        /// <summary>
        /// 2x3
        /// </summary>
        Def = 0,
        /// <summary>
        /// 1X6
        /// </summary>
        Type1_6 = 1,
        /// <summary>
        /// 4*2
        /// </summary>
        Type4_2 = 2,
        /// <summary>
        /// 2x3
        /// </summary>
        Type2_3 = 0,
        /// <summary>
        /// 3x2
        /// </summary>
        Type3_2 = 3,
    }// WiMaxVsaOFDMAAmcType

    /// <summary>
    /// Specifies the modulation and coding type downlink burst for OFDMA.
    /// </summary>
    public enum WiMaxVsaOFDMADataToneModFmtWithCR {
        /// <summary>
        /// QPSK rate 1/2
        /// </summary>
        QPSK_1_2 = 0,
        /// <summary>
        /// QPSK 3/4
        /// </summary>
        QPSK_3_4 = 1,
        /// <summary>
        /// Unknown modulation in QPSK CLass 
        /// </summary>
        QPSK_Unknown = 9,

        /// <summary>
        /// 1/2 CTC with 16-QAM
        /// </summary>
        QAM16_1_2 = 10,
        /// <summary>
        /// 3/4 CTC with 16-QAM
        /// </summary>
        QAM16_3_4 = 11,
        /// <summary>
        /// Unknown modulation in 16QAM Class
        /// </summary>
        QAM16_Unknown = 19,

        /// <summary>
        ///  64-QAM rate 1/2
        /// </summary>
        QAM64_1_2 = 20,
        /// <summary>
        /// 2/3
        /// </summary>
        QAM64_2_3 = 21,
        /// <summary>
        /// 3/4
        /// </summary>
        QAM64_3_4 = 22,
        /// <summary>
        /// Unknown modulation in 64 QAM Class
        /// </summary>
        QAM64_Unknown = 29,
        /// <summary>
        /// Unknown Modulation Format
        /// </summary>
        Unknown = 99,
    }// end of WiMaxVsaOFDMADataToneModFmtWithCR

    /// <summary>
    /// Specifies the downlink burst zone type.
    /// </summary>
    public enum WiMaxVsaOFDMADownlinkZoneType {
        /// <summary>
        /// default
        /// PUSC mode
        /// </summary>
        vsaOFDMADownlinkZoneTypeDef = 0,
        /// <summary>
        /// PUSC mode
        /// </summary>
        vsaOFDMADownlinkZoneTypePUSC = 0,
        /// <summary>
        /// AMC mode
        /// </summary>
        vsaOFDMADownlinkZoneTypeAMC = 1,
        /// <summary>
        /// FUSC mode
        /// </summary>
        vsaOFDMADownlinkZoneTypeFUSC = 2,
        /// <summary>
        /// OFUSC mode
        /// </summary>
        vsaOFDMADownlinkZoneTypeOFUSC = 3,
    } // WiMaxVsaOFDMADownlinkZoneType
    /// <summary>
    /// Specifies the subchannel groups as a bit mask.
    /// </summary>
    public enum WiMaxVsaOFDMASubchannelGroup {
        /// <summary>
        /// default
        /// All six subchannel groups (bit mask 0x3F)
        /// </summary>
        vsaOFDMASubchannelGroupDef = 0x3F,
        /// <summary>
        /// Subchannel group 0 (bit 0)
        /// </summary>
        vsaOFDMASubchannelGroup0 = 0x01,
        /// <summary>
        /// Subchannel group 1 (bit 1)
        /// </summary>
        vsaOFDMASubchannelGroup1 = 0x02,
        /// <summary>
        /// Subchannel group 2 (bit 2)
        /// </summary>
        vsaOFDMASubchannelGroup2 = 0x04,
        /// <summary>
        /// Subchannel group 3 (bit 3)
        /// </summary>
        vsaOFDMASubchannelGroup3 = 0x08,
        /// <summary>
        /// Subchannel group 4 (bit 4)
        /// </summary>
        vsaOFDMASubchannelGroup4 = 0x10,
        /// <summary>
        /// Subchannel group 5 (bit 5)
        /// </summary>
        vsaOFDMASubchannelGroup5 = 0x20,
    } // WiMaxVsaOFDMASubchannelGroup
    // Enumerations for Uplink and Downlink burst definition ends

    /// <summary>
    /// Specifies the downlink burst type.
    /// </summary>
    public enum WiMaxVsaOFDMADownlinkBurstType {
        /// <summary>
        /// default
        /// Normal burst type
        /// </summary>
        vsaOFDMADownlinkBurstTypeDef = 0,
        /// <summary>
        /// Normal burst type
        /// </summary>
        vsaOFDMADownlinkBurstTypeNormal = 0,
        /// <summary>
        /// Fast feedback channel burst type
        /// </summary>
        vsaOFDMADownlinkBurstTypeFCH = 1,
        /// <summary>
        /// DLMAP burst type
        /// </summary>
        vsaOFDMADownlinkBurstTypeDLMAP = 2,
    } // WiMaxVsaOFDMADownlinkBurstType
    /// <summary>
    /// Specifies the OFDMA uplink burst type.
    /// </summary>
    public enum WiMaxVsaOFDMAUplinkBurstType {
        /// <summary>
        /// default
        /// Normal burst type
        /// </summary>
        vsaOFDMAUplinkBurstTypeDef = 0,
        /// <summary>
        /// Normal burst type
        /// </summary>
        vsaOFDMAUplinkBurstTypeNormal = 0,
        /// <summary>
        /// CDMA bandwidth request range ranging burst type
        /// </summary>
        vsaOFDMAUplinkBurstTypeCDMA = 1,
        /// <summary>
        /// PAPR protected CDMA bandwidth request and range
        /// ranging burst type
        /// </summary>
        vsaOFDMAUplinkBurstTypePAPR = 2,
        /// <summary>
        /// Fast feedback burst type
        /// </summary>
        vsaOFDMAUplinkBurstTypeFFB = 3,
    } // WiMaxVsaOFDMAUplinkBurstType
    /// <summary>
    /// Specifies the uplink synchronization type.
    /// </summary>
    public enum WiMaxVsaOFDMAUplinkSyncType {
        /// <summary>
        /// default
        /// Pilot detection
        /// </summary>
        vsaOFDMAUplinkSyncTypeDef = 1,
        /// <summary>
        /// Range channel
        /// </summary>
        vsaOFDMAUplinkSyncTypeRangeChan = 0,
        /// <summary>
        /// Pilot detection
        /// </summary>
        vsaOFDMAUplinkSyncTypePilot = 1,
    } // WiMaxVsaOFDMAUplinkSyncType
    /// <summary>
    /// Specifies the uplink subframe zone type.
    /// </summary>
    public enum WiMaxVsaOFDMAUplinkZoneType {
        /// <summary>
        /// default
        /// PUSC mode
        /// </summary>
        vsaOFDMAUplinkZoneTypeDef = 0,
        /// <summary>
        /// PUSC mode
        /// </summary>
        vsaOFDMAUplinkZoneTypePUSC = 0,
        /// <summary>
        /// OPUSC mode
        /// </summary>
        vsaOFDMAUplinkZoneTypeOPUSC = 1,
        /// <summary>
        /// AMC mode
        /// </summary>
        vsaOFDMAUplinkZoneTypeAMC = 2,
    } // WiMaxVsaOFDMAUplinkZoneType
    /// <summary>
    /// Specifies the subframe type.
    /// </summary>
    public enum WiMaxVsaOFDMASubFrameType {
        /// <summary>
        /// default
        /// downlink subframe
        /// </summary>
        vsaOFDMASubFrameTypeDef = 0,
        /// <summary>
        /// downlink subframe
        /// </summary>
        vsaOFDMASubFrameTypeDown = 0,
        /// <summary>
        /// uplink subframe
        /// </summary>
        vsaOFDMASubFrameTypeUp = 1,
    } // WiMaxVsaOFDMASubFrameType
    /// <summary>
    /// Specifies the downlink STC matrix.
    /// </summary>
    public enum WiMaxVsaOFDMADownlinkStcMatrix {
        /// <summary>
        /// Matrix A
        /// </summary>
        MatrixA = 0,
        /// <summary>
        /// Matrix B
        /// </summary>
        MatrixB = 1,
        /// <summary>
        /// Matrix C
        /// </summary>
        MatrixC = 2,
    } // WiMaxVsaOFDMADownlinkStcMatrix
    /// <summary>
    /// Specifies type of STC Matrix used.
    /// </summary>
    public enum WiMaxVsaOFDMADownlinkStcType {
        /// <summary>
        /// No STC
        /// </summary>
        None,
        /// <summary>
        /// STC Mode 2 ( MATRIX B with Alamouti rows )
        /// </summary>
        Stc2,
        /// <summary>
        /// STC Mode 3 ( MATRIX B with accompanying repetition and zero rows)
        /// </summary>
        Stc3,
        /// <summary>
        /// STC Mode 4    ( MATRIX C with accompanying repetition and zero rows)
        /// </summary>
        Stc4,
        /// <summary>
        /// Fully Hierarchical Diversity Coding (FHDC) Mode 2
        /// (FHDC Matrix of Figure 45 for Two Antenna)
        /// </summary>
        FHDC2
    } // WiMaxVsaOFDMADownlinkStcType
    /// <summary>
    /// Specifies the type of uplink burst STC mode.
    /// </summary>
    public enum WiMaxVsaOFDMAUplinkBurstStcMode
    {
        /// <summary>
        /// No STC
        /// </summary>
        None,
        /// <summary>
        /// Spatial Multiplexing
        /// </summary>
        SM,
        /// <summary>
        /// Space-Time Transmit Diversity
        /// </summary>
        STTD,
    } // WiMaxVsaOFDMAUplinkBurstStcMode
    /// <summary>
    /// Specifies the synchornization type.
    /// </summary>
    public enum WiMaxVsaOFDMADownlinkSyncType {
        /// <summary>
        /// default
        /// Preamble
        /// </summary>
        vsaOFDMADownlinkSyncTypeDef = 0,
        /// <summary>
        /// Preamble
        /// </summary>
        vsaOFDMADownlinkSyncTypePmbl = 0,
        /// <summary>
        /// Autocorrelation
        /// </summary>
        vsaOFDMADownlinkSyncTypeAcorr = 1,
        /// <summary>
        /// Autocorrelation if preamble fails
        /// </summary>
        vsaOFDMADownlinkSyncTypeAcorrOnPmblFail = 2,
    } // WiMaxVsaOFDMADownlinkSyncType
    /// <summary>
    /// Specifies the wrap type.
    /// </summary>
    public enum WiMaxVsaOFDMAWrapType {
        /// <summary>
        /// default
        /// Wrap first subchannel per symbol
        /// </summary>
        vsaOFDMAWrapTypeDef = 0,
        /// <summary>
        /// Wrap first subchannel per symbol
        /// </summary>
        vsaOFDMAWrapTypeSubch = 0,
        /// <summary>
        /// Translate wrap offset per symbol
        /// </summary>
        vsaOFDMAWrapTypeSym = 1,
    } // WiMaxVsaOFDMAWrapType
    /// <summary>
    /// Specifies the number of sub carriers tones.
    /// </summary>
    public enum WiMaxVsaOFDMASubCarrierSelect {
        /// <summary>
        /// default
        /// All subcarrier in the subchannel(full spectrum)
        /// </summary>
        vsaOFDMASubCarrierSelectDef = 0,
        /// <summary>
        /// All subcarrier in the subchannel(full spectrum)
        /// </summary>
        vsaOFDMASubCarrierSelectAll = 0,
        /// <summary>
        /// A subset of data subcarrier in the subchannel (less margin for spectrum analysis)
        /// </summary>
        vsaOFDMASubCarrierSelectSubset = 1,
    } // WiMaxVsaOFDMASubCarrierSelect
    /// <summary>
    /// Specifies the preamble region.
    /// </summary>
    public enum WiMaxVsaOFDMAPreDemodRegion {
        /// <summary>
        /// default
        /// Entire Measure Interval of downlink burst
        /// </summary>
        vsaOFDMAPreDemodRegionDef = 2,
        /// <summary>
        /// Entire frame of downlink burst
        /// </summary>
        vsaOFDMAPreDemodRegionFrame = 0,
        /// <summary>
        /// Entire zone of downlink burst
        /// </summary>
        vsaOFDMAPreDemodRegionZone = 1,
        /// <summary>
        /// Entire Measure Interval of downlink burst
        /// </summary>
        vsaOFDMAPreDemodRegionMeasInterval = 2,
    } // WiMaxVsaOFDMAPreDemodRegion
    /// <summary>
    /// Specifies how to align the trigger.
    /// </summary>
    public enum WiMaxVsaOFDMATriggerAlign {
        /// <summary>
        /// default
        /// Align to frame
        /// </summary>
        vsaOFDMATriggerAlignDef = 0,
        /// <summary>
        /// Align to frame
        /// </summary>
        vsaOFDMATriggerAlignFrame = 0,
        /// <summary>
        /// Align to subframe
        /// </summary>
        vsaOFDMATriggerAlignSubframe = 1,
    } // WiMaxVsaOFDMATriggerAlign
    /// <summary>
    /// Specifies the range channel type.
    /// </summary>
    public enum WiMaxVsaOFDMARangeChannelType {
        /// <summary>
        /// default
        /// Setting an burst region as initial ranging
        /// and ranging burst 1 in X subframe
        /// </summary>
        vsaOFDMARngChanTypeDef = 1,
        /// <summary>
        /// Setting an burst region as periodic ranging
        /// </summary>
        vsaOFDMARngChanTypePeriodic = 0,
        /// <summary>
        /// Setting an burst region as initial ranging
        /// and ranging burst 1 in X subframe
        /// </summary>
        vsaOFDMARngChanTypeInitial_1 = 1,
        /// <summary>
        /// Setting an burst region as initial ranging
        /// and ranging burst 2 in X subframe
        /// </summary>
        vsaOFDMARngChanTypeInitial_2 = 2,
        /// <summary>
        /// Setting an burst region as initial ranging
        /// and ranging burst 3 in X subframe
        /// </summary>
        vsaOFDMARngChanTypeInitial_3 = 3,
    } // WiMaxVsaOFDMARangeChannelType
}
