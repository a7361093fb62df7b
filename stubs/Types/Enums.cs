// Stand-in for the analyzer platform's shared types (Agilent.SA.Types): enums with the members src names.
// Where src holds an enum of the same name, members of the same name keep its numbers (src casts between them).
namespace Agilent.SA.Types
{
    // Swept and FFT have the numbers of src's PhysicsEnums.SweepMode (SASweepAcqHandler casts between them).
    public enum AcquisitionTech
    {
        Swept = 0,
        FFT = 1,
        ChannelCorrectedFFT = 2,
        Default = 12,
        FastPower = 3,
        FftOptimized = 4,
        Lo2fIntegerN = 5,
        None = 6,
        Normal = 7,
        SCREEN_TECHNOLOGY = 8,
        SigToMem = 9,
        Spectrum = 10,
        SteppedBucket = 11,
        Time = 13,
        VectorFFT = 14,
        XobtFft = 15,
        Ytf = 16,
        ZeroSpanRbw = 17,
        SpuriousEmission = 18,
        Apd = 19,
        Digitize = 20,
        FFTwithPeak = 21,
        FFTwithPeakAndAverage = 22,
        Fft = 23,
        SAT = 24,
        SmallSpanFft = 25,
        SpectrumAnalysis = 26,
        Sweep = 27,
        SweptIF = 28,
        ZeroSpan = 29,
    }

    public enum AnalogOutMode
    {
        FmDemod = 0,
        Off = 1,
        PhaseNoise = 2,
        Tuning = 3,
    }

    public enum AuxIFOutMode
    {
        IFOut = 0,
        IFPresel = 1,
        Off = 2,
        SGram = 3,
        Trigger = 4,
        VRIFOutput = 5,
        Video = 6,
    }

    public enum BbiqGainRange
    {
        Auto = 0,
        Range1 = 1,
        Range2 = 2,
        Range4 = 3,
        Range8 = 4,
    }

    public enum BbiqInputConfig
    {
        Differential = 0,
        SingleEnded = 1,
    }

    public enum BbiqInputImpedance
    {
        FiftyOhm = 0,
        OneMOhm = 1,
    }

    public enum BbiqSignalInput
    {
        ComplexOutput = 0,
        IQ = 1,
        IndIQ = 2,
        Input1 = 3,
        Input1And2 = 4,
        Input2 = 5,
        InputDisabled = 6,
    }

    public enum CaptureType
    {
        CaptureVideoAndDistributedUltraPower = 0,
        CaptureVideo = 1,
    }

    public enum DemodType
    {
        FM = 0,
        FMStereo = 1,
        Fm = 2,
    }

    public enum Detector
    {
        AVG_POWER_MODE = 0,
        Av = 1,
        Average = 2,
        CcEmiAverage = 3,
        CcEmiPeak = 4,
        CcEmiPit = 5,
        EmiAv = 6,
        EmiAverage = 7,
        EmiPeak = 8,
        EmiRms = 9,
        MaxMin = 10,
        NORMAL_MODE = 11,
        Neg = 12,
        Neg_Peak = 13,
        NegativePeak = 14,
        Normal = 15,
        Peak = 16,
        Pos = 17,
        PosNegSmpAv = 18,
        Pos_Peak = 19,
        QuasiPeak = 20,
        ReportingPeak = 21,
        RmsAverage = 22,
        RosenFell = 23,
        Sample = 24,
        Sample2 = 25,
        Scan = 26,
        Smp = 27,
        Emi = 28,
        LogPwrAvg = 29,
        Negative = 30,
        Positive = 31,
        PowerAverage = 32,
        RootMeanSquare = 33,
        Unknown = 34,
    }

    public enum DigDemodErrors
    {
        BurstNotFound = 0,
        SyncNotFound = 1,
        TscNotFound = 2,
        TscPeakNotFound = 3,
        RachSyncNotFound = 4,
    }

    public enum Direction
    {
        UPLINK = 0,
    }

    public enum EmcStandard
    {
        Bc = 0,
        EmiMilStd4462 = 1,
    }

    public enum EqualizerResponseLinkType
    {
        Downlink = 0,
        Uplink = 1,
    }

    public enum ErrorMessage
    {
        E1084 = 0,
    }

    public enum Errors
    {
        InvalidTriggerEncountered = 0,
    }

    public enum EvmAnalysisBoundaryAdjust
    {
        FRAME = 0,
        HALF_FRAME = 1,
        SUBFRAME = 2,
        SLOT = 3,
    }

    public enum EvmCyclicPrefixMode
    {
        EXTENDED = 0,
        NORMAL = 1,
    }

    public enum EvmSyncType
    {
        SRS = 0,
        UL_DMRS_PUSCH = 1,
        PUCCH_PORT_0 = 2,
        PUCCH_PORT_1 = 3,
        PUCCH_PORT_2 = 4,
        PUCCH_PORT_3 = 5,
    }

    // Numbers as PhysicsEnums/PhysicsEnums.cs where the names match.
    public enum ExtRefLockBwType
    {
        Narrow = 0,
        Wide = 1,
    }

    public enum FastCaptureDataFormatType
    {
        Bits12 = 0,
        Bits14 = 1,
        Bits16 = 2,
        Bits18 = 3,
        Reserved = 4,
    }

    /// <summary>What a fast-capture data request does with the recorded data (FastCaptureRequests.DataMode).</summary>
    public enum FastCaptureOperation
    {
        Read = 0,
        Write = 1,
    }

    public enum FastCaptureRequests
    {
        Length = 0,
        Offset = 1,
        IndexStart = 2,
        RequestedAcquisitionCount = 3,
        BlockSize = 4,
        IqSize = 5,
        StartIndex = 6,
        DataMode = 7,
        DataFormat = 8,
    }

    public enum FftConfigType
    {
        Auto = 0,
        BlockIQSweptSa = 1,
        FFTTYPE_VARIABLERBW = 2,
        Normal = 3,
        TfifSplitFftMux = 4,
        NoOverlapFft = 5,
    }

    public enum FmtAmplitudeType
    {
        LogScale = 0,
    }

    // Numbers as PhysicsEnums/PhysicsEnums.cs where the names match.
    public enum GateControl
    {
        Edge = 0,
        Level = 1,
    }

    public enum GateDelayCompensation
    {
        GDelay = 0,
        Off = 1,
        Settling = 2,
    }

    public enum GateHoldOffMode
    {
        Auto = 0,
        Manual = 1,
    }

    // Numbers as PhysicsEnums/PhysicsEnums.cs where the names match.
    public enum GateMethod
    {
        Sweep = 3,
        Lo = 1,
        Video = 0,
        Fft = 2,
    }

    public enum GsmBtsClass
    {
        BaseStation = 0,
        BaseStationMwr = 1,
        Bspc = 2,
        Bts2 = 3,
        Bts3 = 4,
        BtsMsr = 5,
        Macro = 6,
        MultiCarrier = 7,
        NormalBts = 8,
        VAMOSMixed = 9,
    }

    public enum GsmBtsType
    {
        Gsm = 0,
        MicroBts1 = 1,
        MicroBts2 = 2,
        MicroBts3 = 3,
        MicroBts4 = 4,
        NormalBts = 5,
    }

    public enum GsmBurstMode
    {
        ACCESS = 0,
        Access = 1,
        AccessBurst = 2,
        Auto = 3,
        EDGE = 4,
        EdgeModeHighSymbolRateQam16 = 5,
        EdgeModeHighSymbolRateQam32 = 6,
        EdgeModeHighSymbolRateQpsk = 7,
        EdgeModeNormalQam16 = 8,
        EdgeModeNormalQam32 = 9,
        EdgeModeNormalQpsk = 10,
        Edge_AQPSK_OSC = 11,
        EnhancedBurst = 12,
        GMSK = 13,
        HighSymbolRateModeBurst = 14,
        HsrNormalOptimized8bitBb16 = 15,
        HsrNormalOptimized8bitBb32 = 16,
        HsrNormalOptimized8bitQpsk = 17,
        MOD_8PSK = 18,
        MOD_GMSK = 19,
        MOD_QAM16 = 20,
        MOD_QAM16_AS = 21,
        MOD_QAM32 = 22,
        MOD_QPSK = 23,
        None = 24,
        Normal = 25,
        NormalBurst = 26,
        NormalEdgeBurst = 27,
        NormalEdgeBurstBb16 = 28,
        NormalEdgeBurstBb32 = 29,
        NormalEdgeDownlinkAqpskBurst = 30,
        NormalGmskBurst = 31,
        PACKET_GMSK = 32,
        QAM_16_HSR = 33,
        QAM_16_NORMAL = 34,
        QAM_16_NORMAL_AS = 35,
        QAM_32_HSR = 36,
        QAM_32_NORMAL = 37,
        QPSK = 38,
        Sync = 39,
        SyncBurst = 40,
        UNKNOWN = 41,
        access = 42,
        accessFormatGmsk = 43,
        formatEdge = 44,
        formatGmsk = 45,
        highRate = 46,
        highRateNb16Qam = 47,
        highRateNb32Qam = 48,
        highRateQpsk = 49,
        normalFormatGmsk = 50,
        normalNb16Qam = 51,
        normalNb32Qam = 52,
        normalNb8Psk = 53,
        normalNbOscDownlink = 54,
        sync = 55,
        syncFormatGmsk = 56,
    }

    public enum GsmBurstSyncType
    {
        BurstWithRapidSyncOnly = 0,
        BurstWithRapidSyncTrigger = 1,
    }

    public enum GsmBurstType
    {
        // Normal, Enhanced, Access and HighSymbolRate index GsmDefs.BurstTimes (in that order); the list
        // sequencer's PvT indexes it by normal, access, sync (a sync burst is as long as a normal one) and highRate.
        Normal = 0,
        Enhanced = 1,
        Access = 2,
        HighSymbolRate = 3,
        normal = Normal,
        sync = Enhanced,
        access = Access,
        highRate = HighSymbolRate,
        AccessBurst = 4,
        EdgeCombinedBurst = 5,
        Hsr = 6,
        NormalBurst = 7,
        SynchronizationBurst = 8,
        AqpskMidamble = 9,
        AqpskNormal = 10,
        EdgeMixBurst = 11,
        None = 12,
        all = 14,
    }

    public enum GsmCarrFreqAllocation
    {
        Adjacent = 0,
        Contiguous = 1,
        EqualSpacing = 2,
        NonContiguous = 3,
        NonContiguousFCUtility = 4,
    }

    public enum GsmHsrModSchemeType
    {
        HSR16QAM = 0,
        HSR32QAM = 1,
        QPSK = 2,
    }

    public enum GsmHsrPulseShapeFilter
    {
        Rc5 = 0,
    }

    public enum GsmManualMethod
    {
        ModScheme = 0,
        TSC = 1,
        ncb = 2,
        tsc = 3,
    }

    public enum GsmMaskRefPowerType
    {
        ESTIMATED = 0,
        MIDAMBLE = 1,
        TAIL_BITS = 2,
    }

    public enum GsmMeasurement
    {
        Rach = 0,
    }

    public enum GsmModScheme
    {
        GMSK = 0,
        AQPSK = 1,
        PSK8 = 2,
        QAM16 = 3,
        QAM32 = 4,
        QPSK = 5,
        HbQAM16 = 6,
        HbQAM32 = 7,
        HsrQPSK = 8,
        HsrQAM16 = 9,
        HsrQAM32 = 10,
        SyncGMSK = 11,
        AccessGMSK = 12,
        Unknown = 13,
    }

    public enum GsmModSchemeType
    {
        EDGE16PSK = 0,
        EDGE32PSK = 1,
        EDGE8PSK = 2,
        Gmsk = 3,
    }

    public enum GsmRadioBand
    {
        DCS1800 = 0,
        DCS1800GSM = 1,
        DCS1900 = 2,
        Dcs = 3,
        E = 4,
        E900GSM = 5,
        E_GSM900 = 6,
        GSM = 7,
        GSM450 = 8,
        GSM480 = 9,
        GSM700 = 10,
        GSM750 = 11,
        GSM850 = 12,
        GSM900 = 13,
        L = 14,
        L410 = 15,
        Ll = 16,
        Lo450 = 17,
        P = 18,
        P900A = 19,
        PCS1900 = 20,
        PCS1900GSM = 21,
        PGSM900 = 22,
        Pcs = 23,
        R = 24,
        T1800GSM = 25,
        T1900GSM = 26,
        T850GSM = 27,
        T900GSM = 28,
        Ul = 29,
    }

    public enum GsmSyncType
    {
        SyncBurstMideal = 0,
        SyncBurstMfree = 1,
    }

    public enum GsmTimeSlotLength
    {
        _0_557_ms = 0,
        _157_156_Bits = 1,
        normal = 2,
    }

    public enum ImageShiftFrequency
    {
        MinusShift = 0,
        NoShift = 1,
        PlusShift = 2,
        User = 3,
    }

    public enum ImageShiftMixingLockEnum
    {
        Auto = 0,
        Normal = 1,
        Off = 2,
        OffsetMinus250MHz = 3,
        OffsetPlus250MHz = 4,
        UserDefined = 5,
        ZeroHz = 6,
    }

    public enum InputCoupling
    {
        AC = 0,
        DC = 1,
    }

    public enum LimitMaskType
    {
        STANDARD = 0,
        LimitMask3GppRel8 = 1,
        standard = 2,
        custom1 = 3,
        MobileStation = 4,
        CustomLimitMask = 5,
        CustHCP10 = 6,
    }

    public enum ListSequencerAutoRfLevelRules
    {
        HighAccuracy = 0,
        MaxPower = 1,
    }

    public enum ListSequencerBandwidthFilterType
    {
        Blackman = 0,
        EXTERNAL = 1,
        FFT = 2,
        FIXED_LTE = 3,
        Gaussian = 4,
        GaussianChannelFilter = 5,
        RRC = 6,
        RRCFilter = 7,
        Rectangular = 8,
    }

    public enum ListSequencerBasicDiscretePAvTMeasType
    {
        SlotMeasurement = 0,
    }

    public enum ListSequencerBasicEvmModulationFormat
    {
        Fixed = 0,
        NFSK = 1,
        OQPSK = 2,
    }

    public enum ListSequencerBasicEvmRefFilter
    {
        GAUSSIAN = 0,
        HALF_SINE = 1,
        RAISED_COSINE = 2,
        RECT = 3,
        ROOT_RAISED_COSINE = 4,
    }

    public enum ListSequencerBasicIQDataMeasType
    {
        AmplPhase = 0,
        SlowCapture = 1,
        VoltFreq = 2,
    }

    public enum ListSequencerCooperationType
    {
        // No cooperation is the default: the WLAN acquisition factory leaves CooperationType unset.
        NONE = 0,
        Excurate = 1,
        Improved = PRIMARY,
        AutoMode = 3,
        NO_COOPERATION = NONE,
        None = NONE,
        OPT_AUX = 6,
        OPT_LOWER_PXA = 7,
        OPT_UPPER_AUX = 8,
        Ok = NONE,
        OneTrigsAll = 10,
        PRIMARY = 11,
        PRIMARY_ACQUISITION = PRIMARY,
        Preceding = 13,
        // The measurement descriptors name the acquisition's roles: the primary, and (switched MIMO) an aux antenna.
        Primary = PRIMARY,
        Push = 15,
        RANGE = 16,
        SEQUENCE_COOPERATION_NONE = NONE,
        Secondary = 18,
        SECONDARY = 19,
        Cooperated = OPT_AUX,
    }

    public enum ListSequencerDiscretePAvTFilterType
    {
        // One filter a value: the engine's name (and its length in taps), the channel filter the acquisition loads
        // for it (same tap count), and the 7.5 MHz EVM filter that the common filter is.
        Common = 0,
        RRC_143_TAPS = Common,
        DISCRETE_PAVT_EVM_35MHz = Common,
        ENarrow = 2,
        RRC_385_TAPS = ENarrow,
        Wider = 3,
        GAUSS_13p5_TAPS = Wider,
        Narrow = 4,
        RRC_65_TAPS = Narrow,
        OnAir = 5,
        VNarrow = 10,
        RRC_99_TAPS = VNarrow,
    }

    public enum ListSequencerIFGain
    {
        AutoHigh = 0,
        AutoLow = 1,
        Low = 2,
        RFRangeOnly = 3,
    }

    public enum ListSequencerInstrumentGain
    {
        ElectronicAtt = 0,
        SpecificPreAmp = 1,
    }

    public enum ListSequencerOperationMode
    {
        IQ = 0,
        IqCapture = IQ,
        NORMAL = Normal,
        Normal = 3,
        PerformSequence = Normal,
    }

    public enum ListSequencerParmMode
    {
        FromMeasSetup = 0,
        Global = 1,
        Independent = 2,
        Sequenced = 3,
    }

    public enum ListSequencerRadioBand
    {
        Block500 = 0,
        DCS1800 = 1,
        DCS1900 = 2,
        EGSM900 = 3,
        E_GSM900 = 4,
        GD = 5,
        GSM450 = 6,
        GSM480 = 7,
        GSM700 = 8,
        GSM750 = 9,
        GSM800 = 10,
        GSM850 = 11,
        GSM900 = 12,
        MultiBand = 13,
        P1 = 14,
        PCS1900 = 15,
        PGSM900 = 16,
        RD = 17,
        RDE = 18,
        RDP = 19,
        RGD = 20,
        RRD = 21,
        RRDE = 22,
        RRDP = 23,
        RRGD = 24,
        R_GSM900 = 25,
        USER_SPECIFIED = 26,
    }

    public enum ListSequencerRadioStandard
    {
        // One value a standard under each spelling src uses (the mode-interface lookup and the step switch use different ones).
        AC160 = 0,
        AC20 = 1,
        AC40 = 2,
        AC80 = 3,
        AWGN = 4,
        AX_160 = 5,
        AX_20 = 6,
        AX_40 = 7,
        AX_80 = 8,
        AX_80_80 = 9,
        BT = Bluetooth,
        Bluetooth = 11,
        CDMA1X = 12,
        CDMA1_XEVDO_FWD = 13,
        CDMA2000 = 14,
        CDMA2K_REV = 15,
        CDMA2K_SYNC = 16,
        CW = 17,
        Cdma2k = CDMA2000,
        CdmaOne = CDMA2000,
        DSSS = 20,
        Dsss = 21,
        Dynamic = 22,
        EDGE = 23,
        EDGE_EVOLUTION = 24,
        EGPRS = 25,
        EVDO = 26,
        EdgeEvo = 27,
        Evdo = EVDO,
        GSM = 29,
        GSM_EDGE = 30,
        Gmsk = 31,
        Gsm = GSM,
        IS95A = 33,
        LTE_FDD = 34,
        LTE_TDD = 35,
        LteFdd = LTE_FDD,
        LteTdd = LTE_TDD,
        Manual = 38,
        N1206MG_OFDM = 39,
        N20_20 = 40,
        N20_40 = 41,
        N40_40 = 42,
        NONE = 43,
        N_AC_160 = 44,
        N_AC_20 = 45,
        N_AC_20_NONHT = 46,
        N_AC_40 = 47,
        N_AC_40_NONHT = 48,
        N_AC_80 = 49,
        N_MIMO_20 = 50,
        N_MIMO_40 = 51,
        None = NONE,
        OFDM = 53,
        OFDM11A = 54,
        OFDM11AC = 55,
        OFDM11AD = 56,
        OFDM11AX = 57,
        OFDM11AX_160 = 58,
        OFDM11AX_MFP = 59,
        OFDM11AX_MFP_160 = 60,
        OFDM11AY = 61,
        OFDM11J = 62,
        OFDM11N = 63,
        OFDM11P = 64,
        OFDM_11AG = 65,
        ONEEV_DX = 66,
        ONEXEVDO = 67,
        ON_NEXT_AC = 68,
        ON_NEXT_AC_160 = 69,
        ON_NEXT_AC_MFP = 70,
        Ofdm = 71,
        Ofdm11BG = 72,
        P25 = 73,
        PHS_FWD = 74,
        PHS_REV = 75,
        TDSCDMA = 76,
        TD_SCDMA = TDSCDMA,
        TEST_APPLICATION_RADIO_STD_EGPRS = 78,
        TEST_APPLICATION_RADIO_STD_GSM = 79,
        Tdscdma = TDSCDMA,
        User = 81,
        WA = 82,
        WCDMA = 83,
        WCDMAENV = 84,
        WG = 85,
        WLAN = 86,
        WLAN_11B = 87,
        W_CDMA = WCDMA,
        Wcdma = WCDMA,
        Wlan = WLAN,
        Wlan11ac20M = 91,
        Wlan11ac40M = 92,
        Wlan11n20M = 93,
        Wlan11n40M = 94,
        Wlan_80211a = 95,
        Wlan_WS3 = 96,
        // The WLAN sequencer's standards (step and acquisition switches) are the ones the mode lookup names.
        WlessLAN11a = Ofdm,
        WlessLAN11ac20M = Wlan11ac20M,
        WlessLAN11ac40M = Wlan11ac40M,
        WlessLAN11b = Ofdm11BG,
        WlessLAN11n20M = Wlan11n20M,
        WlessLAN11n40M = Wlan11n40M,
        WlessLANdsssofdm = Dsss,
        k80211ac160 = 104,
        k80211ac20 = 105,
        k80211ac40 = 106,
        k80211ac80 = 107,
        k80211acTest = 108,
        k80211axMora = 109,
        k80211axTestHeErSu = 110,
        k80211axTestHeMu = 111,
        k80211axTestHeMu2x = 112,
        k80211axTestHeSu = 113,
        k80211axTestHeTrig = 114,
        k80211gWlanFullPacket = 115,
        k80211nFullPacket = 116,
        k80211nMora = 117,
    }

    public enum ListSequencerSpectrumFftMethod
    {
        // XOBT (the spectral engines' own default) is the value of a method nobody set.
        XOBT = 0,
        MULTIPARALLEL = 1,
        NonStitchedFft = 2,
    }

    public enum ListSequencerSwitchMimoType
    {
        None = 0,
        Stream2 = 1,
        Stream3 = 2,
        Stream4 = 3,
        // The descriptor names the switched-MIMO types by antenna count, the engine by stream count: one value each.
        SwitchedMimo2 = Stream2,
        SwitchedMimo3 = Stream3,
        SwitchedMimo4 = Stream4,
    }

    public enum ListSequencerTrigHoldoffType
    {
        GlitchRejection = 0,
        ResetHoldoffToSlotTime = 1,
        UseWithMVSAPwrSweep = 2,
    }

    public enum ListSequencerTriggerInput
    {
        Immediate = 0,
        Video = 1,
        RFBurst = 2,
        IFPulse = 3,
        RFFrame = 4,
        FixedInterval = 5,
        External2 = 6,
        External = 7,
        External3 = 8,
        External4 = 9,
        RFBurstAtFixedBW = 10,
        ExternalDelay = 11,
    }

    public enum ListSequencerTriggerOutput
    {
        External1 = 0,
        Internal = 1,
        None = 2,
        SendHardareTrigger = 3,
    }

    public enum ListSequencerTriggerOutputType
    {
        ConditionTrue = 0,
        PeriodicPulse = 1,
        RFBurst = 2,
        Video = 3,
    }

    public enum LteBWType
    {
        BW_10 = 0,
        BW_15 = 1,
        BW_1_PT4 = 2,
        BW_20 = 3,
        BW_3 = 4,
        BW_5 = 5,
        LteBw_10MHz = 6,
        LteBw_15MHz = 7,
        LteBw_1_4MHz = 8,
        LteBw_20MHz = 9,
        LteBw_3MHz = 10,
        LteBw_5MHz = 11,
    }

    public enum ManualAutoOff
    {
        Auto = 0,
        Manual = 1,
        OFF = 2,
        Off = 3,
        On = 4,
    }

    public enum MeasKeys
    {
        // Cast to ListSequencerMeasBitMap by the WLAN descriptors: the value is the measurement's bit, the one
        // the WLAN sequencer looks the spectrum up by (ListSequencerMeas_Spectrum); Tx power takes the next.
        TxPower = 1 << 20,
        Spectrum = 1 << 19,
    }

    public enum MeasurementType
    {
        // Cast to ListSequencerMeasBitMap by the list sequencer: the value is the measurement's bit.
        BasicIQData = 1 << 3,
    }

    public enum MfgTestRadioMeasure
    {
        // A WLAN step selects measurement n by bit 1 << n: the bit the list sequencer gives that measurement
        // (ListSequencerMeasBitMap TxPower, WLANEvm, ListSequencerMeas_Spectrum), clear of power accumulation's.
        TxPower = 20,
        EVM = 24,
        Spectrum = 19,
    }

    public enum MultiportAdapterInputPort
    {
        Eight = 0,
        Five = 1,
        Four = 2,
        One = 3,
        Port0 = 4,
        Port1 = 5,
        Port2 = 6,
        Port3 = 7,
        Port4 = 8,
        Port5 = 9,
        Port6 = 10,
        Port7 = 11,
        Port8 = 12,
        RF1 = 13,
        RF_IN = 14,
        Seven = 15,
        Six = 16,
        Three = 17,
        Two = 18,
    }

    /// <summary>
    /// A noise figure result the algorithms compute. The result traces the calc results ask for are those results
    /// under their trace names (the algorithms hold only NoiseFigure, Gain, PHot, PCold...).
    /// </summary>
    public enum NFTraceDataType
    {
        Gain = 0,
        GainTrace = Gain,
        GenericNoisePower = 2,
        LowerBoundTrace = 3,
        NoiseFactor = 4,
        NoiseFigure = 5,
        NoiseFigureTrace = NoiseFigure,
        PCold = 7,
        PHot = 8,
        PowerPcoldTrace = PCold,
        PowerPhotTrace = PHot,
        Te = 11,
        UpperBoundTrace = 12,
        YFactor = 13,
    }

    public enum NonConFreqRegionType
    {
        Lower = 0,
    }

    public enum NonFractionFsIndex
    {
        IQ_1000 = 0,
        N01 = 1,
        FsThird = 2,
    }

    public enum NormalHigh
    {
        Normal = 0,
    }

    public enum OnOffAuto
    {
        Auto = 0,
        Off = 1,
        On = 2,
    }

    public enum OnOffHighAuto
    {
        Auto = 0,
        High = 1,
        Off = 2,
        On = 3,
    }

    // A measurement's overall pass/fail as the list sequencer stores it: -1 none yet, 0 pass, 1 fail.
    public enum PassFailStatus
    {
        PASSFAIL_NOT_AVAILABLE = -1,
        PASS = 0,
        FAIL = 1,
    }

    // Numbers as PhysicsEnums/PhysicsEnums.InputTriggerAndSweep.cs where the names match.
    public enum PeriodTrigSyncSource
    {
        Pxi = 4,
        ExtRear = 2,
        ExtFront = 1,
        RFBurst = 3,
        None = 0,
    }

    public enum PhaseNoiseOpt
    {
        LowNoise = 0,
        LowPhaseNoise = 1,
        LowPhaseNoise2 = 2,
        On = 3,
        Opt010 = 4,
        Optimal = 5,
        PNMax = 6,
    }

    public enum PowerRangingMode
    {
        Highest = 0,
    }

    public enum PowerSpectralDensityUnit
    {
        DbmPerHz = 0,
        DbmPerMHz = 1,
    }

    public enum PreampBand
    {
        AllOff = 0,
        Low = 1,
        LowBand = 2,
        Std_HighBand = 3,
    }

    public enum RFPreselBandLock
    {
    }

    public enum RFSignalInput
    {
        Fp322pt5MHzCOMB = 0,
        Fp4800MHzCW = 1,
        Fp50MHzCW = 2,
        FpExternalIF = 3,
        FpMainRf = 4,
        HI = 5,
        Hardware_IF_Input = 6,
        LB = 7,
        LFInput = 8,
        RF = 9,
        RFInput = 10,
        UnknownInput = 11,
        Port1 = 12,
    }

    public enum RadioDevice
    {
        // One value a device under each spelling src uses: the sequencer's licence check passes UE or BTS, and the
        // code behind it tests the same device as MS, MOB_STATION, RADIO_MS, UserEquipment or BaseStation; the
        // mobile-only loopback BER steps set their engine up for Bebop (GSM) and BBIQ (EDGE), the UE they run for.
        MS = UE,
        BTS = 1,
        BaseStation = BTS,
        Bts = BTS,
        Ms = UE,
        UE = 5,
        UserEquipment = UE,
        BBIQ = UE,
        RADIO_MS = UE,
        Bebop = UE,
        VXA = 10,
        Ue = UE,
        ESA = 12,
        CellPortRfIn = 13,
        A89600 = 14,
        MOB_STATION = UE,
    }

    public enum ReferenceOscillator
    {
        External = 0,
        Internal = 1,
        Pulse = 2,
        Sense = 3,
        Auto = 4,
        PulseInput = 5,
    }

    public enum RegistryKeys
    {
        SA = 0,
    }

    public enum RfBurstTriggerBandwidth
    {
        Wideband = 0,
        Wide = 1,
        Auto = 2,
        Narrowband = 3,
        Normal = 4,
        Narrow = 5,
        Band1 = 6,
        FiftyKHz = 7,
        OneMHz = 8,
        Standard = 9,
    }

    public enum RfBurstTriggerLevelType
    {
        Relative = 0,
        Absolute = 1,
        FixedThreshold = 2,
        Fixed = 3,
        Average = 4,
    }

    public enum RfInputPort
    {
        MMWAVE_PORT = 0,
        MULTIPORTADAPTER_PORT = 1,
        RF1_50_Ohms = 2,
        RF2 = 3,
        RF_PORT = 4,
    }

    public enum RfPreselCalibratorType
    {
    }

    public enum ScaleType
    {
        Log = 0,
        SCALE_LOG = 1,
        Swept = 2,
    }

    public enum ServiceLoModeType
    {
        CIA = 0,
        DLN = 1,
        DLW = 2,
        Default = 3,
        Disabled = 4,
        FLL = 5,
        LNW = 6,
        Normal = 7,
        SLM = 8,
        SLN = 9,
        WBM = 10,
        WBW = 11,
        XO = 12,
    }

    // Numbers as PhysicsEnums/PhysicsEnums.InputTriggerAndSweep.cs where the names match.
    public enum Slope
    {
        LowToHigh = 2,
        Neg = 3,
        Positive = 0,
        Negative = 1,
    }

    public enum TVTriggerField
    {
        Both = 0,
        Odd = 1,
    }

    public enum TVTriggerStandard
    {
        NTSCM = 0,
        NTSCPAL = 1,
    }

    public enum TaskStatus
    {
    }

    public enum TdscdmaRelativeTimingReference
    {
        TdscdmaMidambleTiming = 0,
    }

    // Numbers as PhysicsEnums/PhysicsEnums.InputTriggerAndSweep.cs where the names match.
    public enum TrigOutMode
    {
        Gate = 4,
        GateTrigger = 3,
        MainTrigger = 2,
        Measuring = 1,
        NoTrigOut = 11,
        OddEvenTracePoint = 7,
        Off = 10,
        Other = 12,
        Programmable = 9,
        RfBurst = 13,
        SourcePatternTrigger = 6,
        SourcePointTrigger = 5,
        SquaredUpVideo = 8,
        Sweeping = 0,
        Video = 14,
    }

    public enum TriggerHoldoffType
    {
        None = 0,
        Time = 1,
        PreTrigger = 2,
        PostTrigger = 3,
        Delay = 4,
        Period = 5,
        MaxInputFrequency = 6,
        MaxInputTime = 7,
        Off = 8,
        ByTime = 9,
        ByNegativeEdge = 10,
        Internal = 11,
        External = 12,
        RFBurst = 13,
        Standard = 14,
    }

    // Numbers as PhysicsEnums/PhysicsEnums.InputTriggerAndSweep.cs where the names match.
    public enum TriggerSource
    {
        Auto = 53,
        Baseband = 54,
        Ext1 = 55,
        Ext2 = 56,
        Ext3 = 47,
        Ext4 = 48,
        ExtBack = 57,
        ExtFront = 2,
        ExtRear = 3,
        External1 = 58,
        External2 = 59,
        ExternalFront = 60,
        ExternalRear = 61,
        Frame = 8,
        FrameTrigger = 62,
        Free = 0,
        TriggerFreeRun = Free,
        FreeRun = 63,
        IFDetect = 64,
        IFMag = 65,
        Immediate = 66,
        Internal = 44,
        Itri = 67,
        Line = 1,
        Lxi1_Alarm = 68,
        Lxi2_LanEvent = 69,
        LxiAlarm = 29,
        LxiLanEvent = 30,
        None = 70,
        Period = 7,
        Periodic = 71,
        ProtChDetEvt = 72,
        ProtFrameEvt = 73,
        ProtocolBestChannel = 74,
        ProtocolChannelDetection = 75,
        ProtocolEvent = 51,
        ProtocolFrameDataAligned = 50,
        ProtocolFrameOrDataAligned = 76,
        Pxi = 77,
        Pxi0 = 52,
        PxiBackplane = 78,
        RFBurst = 6,
        RFPeriod = 79,
        RfBurstIf = 80,
        Rfburst = 81,
        TvSync = 82,
        VidHw = 83,
        Video = 4,
        VideoRes = 84,
        ProtChDet = 85,
        ProtEvt = 86,
        RfBurst = 87,
        TV = 9,
    }

    public enum TunedRfLvlMeas
    {
        Search = 0,
        Switching = 1,
    }

    public enum TunedRfLvlMeasMode
    {
        Cal23 = 0,
        CalFactor1 = 1,
        RangeCal = 2,
        Search = 3,
        Snr = 4,
        Stable = 5,
        Switching = 6,
    }

    public enum TunedRfLvlRangeCalMode
    {
        Range12 = 0,
        Range21 = 1,
        Range23 = 2,
        Range32 = 3,
    }

    public enum TunedRfLvlStableAvgMeas
    {
        Multiple = 0,
        Single = 1,
    }

    public enum WLANRadioStandard
    {
        A = 0,
        AC160 = 1,
        AC20 = 2,
        AC40 = 3,
        AC80 = 4,
        AC80p80 = 5,
        AF6 = 6,
        AF7 = 7,
        AF8 = 8,
        AH1 = 9,
        AH1DUP = 10,
        AH2 = 11,
        AH4 = 12,
        AH8 = 13,
        APClientOnly160MHz = 14,
        APOnly160MHz = 15,
        AX160 = 16,
        AX80 = 17,
        AX80p80 = 18,
        AXLower40 = 19,
        AXLower80 = 20,
        AgA5 = 21,
        AgP10 = 22,
        AgP20 = 23,
        AgP5 = 24,
        CUSTOMWIFI = 25,
        DSSS = 26,
        DYNAMIC = 27,
        Dsss11Mbps = 28,
        Dsss11gOFDM = 29,
        Ext11J = 30,
        IEEE80211p_OFDM = 31,
        Ieee80211Ag = 32,
        Ieee802_11ax160MhzMcsRange = 33,
        J = 34,
        Meas11Ah = 35,
        N = 36,
        NLower40 = 37,
        OFDM = 38,
        OFDM11A = 39,
        OFDM11AC = 40,
        OFDM11AD = 41,
        OFDM11AX = 42,
        OFDM11AX_160 = 43,
        OFDM11AX_MFP = 44,
        OFDM11AX_MFP_160 = 45,
        OFDM11AY = 46,
        OFDM11J = 47,
        OFDM11N = 48,
        OFDM11P = 49,
        ON_NEXT_AC = 50,
        ON_NEXT_AC_160 = 51,
        ON_NEXT_AC_MFP = 52,
        PacketTrainFullRate = 53,
        PacketTrainHalfRate = 54,
        Std80211a = 55,
        Std80211ac = 56,
        Std80211ac160 = 57,
        Std80211ac80p80 = 58,
        Std80211acD1_0 = 59,
        Std80211acD1_1_80p80 = 60,
        Std80211acFinal = 61,
        Std80211ah = 62,
        Std80211ahD6_0 = 63,
        Std80211ahD7_0 = 64,
        Std80211ahTurbo = 65,
        Std80211ahVHT = 66,
        Std80211ax = 67,
        Std80211ax_RU = 68,
        Std80211axdl_MU = 69,
        Std80211axdl_SU = 70,
        Std80211axul_SU = 71,
        Std80211bg = 72,
        Std80211g = 73,
        Std80211jp10M = 74,
        Std80211n = 75,
        Std80211nD1_0 = 76,
        Std80211p = 77,
        StdJapan = 78,
        WLAN11Ac = 79,
        WLAN11Ad = 80,
        // The WLAN EVM interface's 802.11a default, which the acquisition's IF bandwidth reads as WLAN_11A.
        WLANRadioStandard_80211a = WLAN_11A,
        WLAN_11A = 82,
        WLAN_11AC = 83,
        WLAN_11AC_160 = 84,
        WLAN_11AC_80 = 85,
        WLAN_11AC_80_MHZ_PRESET = 86,
        WLAN_11B = 87,
        WLAN_11J = 88,
        WLAN_11N = 89,
        WLAN_11P = 90,
        WLAN_80211P_10_mhz_preset = 91,
        WLAN_80211P_20_mhz_preset = 92,
        WLAN_HT_VHT_160_MHZ_PRESET = 93,
        WlanAG = 94,
        WlanNone = 95,
        WlanOFDM = 96,
        WlanP = 97,
        WlanT = 98,
        B = 99,
        G = 100,
        N20_20 = 101,
        N20_40 = 102,
        N40_40 = 103,
    }
}
