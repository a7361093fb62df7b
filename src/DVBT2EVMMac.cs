/*
 * Holds the constants, state and properties of a DVB-T2 EVM measurement class, which derives from
 * MacIQMeasBase and is registered with MacEngineAttribute as a measurement engine. Most properties
 * are thin typed views over the m_Variables store, keyed mainly by
 * DVBT2EvmBebopHandler.NameStrings entries and in a few cases by string literals. The rest are
 * backed by private fields. Signalling state is kept three times over: a common L1-Pre/L1-Post
 * set, a Base set and a Lite set, each with raw int buffers plus decoded fields. P1 results
 * likewise have base, lite and combined slots, so the values for each profile can be held at the
 * same time.
 */
using System;
using System.ComponentModel;
using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;
using Agilent.Physics;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.Physics;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SA.RathMath;
using Agilent.SA.InstInterfaces.Backups;

using System.Runtime.InteropServices.ComTypes;
using Agilent.SA.PlatformDatabase;


namespace Agilent.SA.MAC
{
    [MacEngineAttribute("DVBT2EVM Measurement Class", "Measurement")]
    public partial class DVBT2EVMMac : MacIQMeasBase
    {
        /// <summary>
        /// Defaults are in hertz: 474 MHz centre, 8 MHz IF bandwidth, a 7 MHz prefilter inside that
        /// IF bandwidth, and 15 MHz sampling. They are double constants, so storing one into a
        /// float-typed property such as SamplingFrequency needs an explicit cast.
        /// </summary>
        public const double DEFAULT_CENTER_FREQUENCY = 474.0e6;
        public const double DEFAULT_IFBW = 8e6;
        public const double DEFAULT_PREFILTER_BW = 7e6;
        public const double DEFAULT_SAMPLING_RATE = 15e6;

        // Memory Sizes
        public const int MAX_ACQUISITION_POINTS = 4000000;  // approximate - based on memory size
        public const int MAX_RESULT_POINTS = 2000000;       // approximate - output from trigger to trigger
        /// <summary>
        /// 32768 is 2^15, the top of the carrier range this class sizes for.
        /// </summary>
        public const int MAX_CARRIER_NUM = 32768;           // approximate - based on number of carriers in 32k mode
        public const int MAX_ROT_LEN = 5120;           // maximum rotated constellation length
        public const int MAX_PLPNum = 256;              // maximum PLP number
        public const int MAX_L1Post_Len_IQ = 10240;         // L1Post length for FFT162048 64QAM 600R data carriers: 1431 symblos*7200 data carriers
        public const int MAX_P1P2Len_inT = 39680;         // P1,P2 symbols length for FFT23408: 2048*4 + 1404*2(extended)
		// modulation scale factors
        public const float scaleQPSK = (float)0.707106781186548;       // QPSK scale factor
        public const float scale16QAM = (float)0.316227766016838;       // 16QAM scale factor
        public const float scale64QAM = (float)0.154303349962092;       // 64QAM scale factor
        /// <summary>
        /// The rotated-constellation factors are plain ratios written as decimal literals and then
        /// cast to float. Only about seven significant digits survive the cast, so 1.333333333
        /// keeps no more precision than 4/3 computed in float.
        /// </summary>
        public const float scale4_3 = (float)1.333333333;        // Rotated QPSK scale factor: 4/3
        public const float scale7_4 = (float)1.75;               // Rotated 16QAM scale factor: 7/4
        public const float scale7_3 = (float)2.333333333;        // Rotated 64QAM scale factor: 7/3
        /// <summary>
        /// Check of the labelled formula: 4 × 1.414214 = 5.656854, and 5.656854 / 3 ≈ 1.885618.
        /// </summary>
        public const float scale4SQRT2_3 = (float)1.885618083;    // Rotated 256QAM scale factor: 4*sqrt(2)/3
        public const float scale8_3 = (float)2.666666667;        // Rotated 1024QAM scale factor: 8/3
        /// <summary>
        /// Check of the labelled formulas: sqrt(37) ≈ 6.082763 and /5 gives 1.216553. On the next
        /// line, sqrt(31) ≈ 5.567764 and /5 gives 1.113553.
        /// </summary>
        public const float scaleSQRT37_5 = (float)1.216552506;    // Rotated 4096QAM scale factor: sqrt(37)/5
        public const float scaleSQRT31_5 = (float)1.113552873;    // Rotated 4096QAM scale factor: sqrt(31)/5
        public const int L1Post_Config_RF_FREQ_Unit = 35;        // L1 Post Config: No. RF frequency 
        public const int L1Post_Config_FEF_Unit = 34;        // L1 Post Config: FEF
        public const int L1Post_Config_PLP_Unit = 89;        // L1 Post Config: No. PLP
        public const int L1Post_Dynamic_PLP_Unit = 48;        // L1 Post Dynamic

        // Epsilon: 1e-5, prevent divide by zero
        public const double EPSILON = 0.00001;

        /// <summary>
        /// The handler plus a completion delegate held in a field. Keeping the same delegate
        /// instance allows it to be removed from an event later, because C# event removal matches
        /// on delegate equality.
        /// </summary>
        private DVBT2EvmBebopHandler m_Bebop;
        private EventHandler m_BebopCompletedEventHandler;
        private float[] m_idealConstln;

        /// <summary>
        /// The fields below are marked either persisted or not persisted. Only the ones tagged
        /// persisted are meant to survive a save/restore. Scratch values like the scaled trigger
        /// delay and the decode flags are rebuilt at run time.
        /// </summary>
        private bool m_forceDecode;                // persisted
        private double m_baseTrigDelay;             // persisted - user input trig delay for Base(miliseconds)
        private double m_liteTrigDelay;             // persisted - user input trig delay for Lite(miliseconds)
        private double m_TrigDelayComp;             // not persisted (scaled trig delay)
        private int m_S1_FromMeas;                 // not persisted
        private bool m_L1DecodedFlag;              // not persisted
        private bool m_AutoDetectKeyValue;         // not persisted
        /// <summary>
        /// Has no persisted tag, unlike its neighbours. It is exposed read/write through
        /// EnforceDecodeP1P2.
        /// </summary>
        private bool m_enforceDecodeP1P2;
        private double m_fftStartPosition;         // not persisted
        private bool m_isMixed;                    // not persisted
        private bool m_hasBaseL1Flag;              // not persisted - true if base L1 is decoded by P1 S2
        private bool m_hasLiteL1Flag;              // not persisted - true if lite L1 is decoded by P1 S2

        /// <summary>
        /// Exposed through Period. Like the frame lengths below, it is a plain field, not an
        /// m_Variables entry.
        /// </summary>
        private double m_period;
        private double m_frameLenBase;             // not persisted
        private double m_frameLenLite;             // not persisted

        /// <summary>
        /// The raw L1-Pre buffer has 28 ints. The L1-Post buffer is 28 slots for each of up to
        /// MAX_PLPNum (256) PLPs plus 25 more: 256 × 28 + 25 = 7193 ints. Both are allocated once
        /// with the object and are never resized here.
        /// </summary>
        private int[] m_L1Pre = new int[28];
        private int[] m_L1Post = new int[MAX_PLPNum * 28 + 25];

        // Common L1-Pre fileds
        private int m_L1_Pre_TxInput;
        /// <summary>
        /// Decoded common L1-Pre values, with flags held as bool and the rest as int. ExtCarr_L1
        /// and TxInput_L1 at the end of the class read from this set rather than from m_Variables.
        /// </summary>
        private bool m_L1_Pre_ExtCarrier;
        private int m_L1_Pre_S1;
        private int m_L1_Pre_FFTSize;
        private bool m_L1_Pre_S2_Mix;
        private int m_L1_Pre_GI;
        private int m_L1_Pre_PAPRType;
        private bool m_L1_Pre_TR;
        private int m_L1_Pre_L1PostMod;
        private int m_L1_Pre_L1PostCodeRate;
        private int m_L1_Pre_L1PostFECType;
        private int m_L1_Pre_L1PostSize;
        private int m_L1_Pre_L1PostInfoSize;
        private int m_L1_Pre_PilotPattern;
        private int m_L1_Pre_CellID;
        private int m_L1_Pre_NetworkID;
        private int m_L1_Pre_T2SysID;
        private int m_L1_Pre_T2Frames;
        private int m_L1_Pre_NumDataSymbols;
        private bool m_L1_Pre_L1PostExt;
        private int m_L1_Pre_Num_RF;
        private int m_L1_Pre_T2Version;
        private bool m_L1_Pre_L1PostScrambled;
        private bool m_L1_Pre_T2BaseLite;

        // Common L1-Post configurable fields
        private int m_L1_Post_SubSlices;
        private int m_L1_Post_NumPLP;
        private int m_L1_Post_NumAux;
        private int m_L1_Post_FEFLen;
        private int m_L1_Post_FEFIntvl;
        private int[] m_L1_Post_PLPID;
        private int[] m_L1_Post_PLPType;
        private int[] m_L1_Post_PLPPayloadType;
        private int[] m_L1_Post_PLPGroupID;
        private int[] m_L1_Post_PLPCodeRate;
        private int[] m_L1_Post_PLPMod;
        private bool[] m_L1_Post_PLPRotation;
        private bool[] m_L1_Post_PLPShortFEC;
        private int[] m_L1_Post_PLPNumBlocksMax;
        private int[] m_L1_Post_TimeILLength;
        private int[] m_L1_Post_TimeILType;
        private int[] m_L1_Post_StaticFlag;

        // Common L1-Post Dynamic Signaling fields
        private int m_L1_Post_FEFLenMSB;
        /// <summary>
        /// Dynamic L1-Post values that can change from frame to frame: the start position, frame
        /// index and sub-slice interval, plus per-PLP start and block counts.
        /// </summary>
        private int m_L1_Post_Dynamic_Start;
        private int m_L1_Post_FrameIdx;
        private int m_L1_Post_SubSliceIntvl;
        private int[] m_L1_Post_PLPStart;
        private int[] m_L1_Post_PLPNumBlocks;

        // Base(For mixed mode) L1-Pre signaling fields
        private int[] m_L1Pre_Base = new int[21];
        private int[] m_L1Post_Base = new int[MAX_PLPNum * 28 + 25];

        /// <summary>
        /// The Base fields mirror the common L1-Pre set one-for-one under a _Base suffix. Adding a
        /// field to one set without the others leaves common, Base and Lite out of step.
        /// </summary>
        private int m_L1_Pre_TxInput_Base;
        private bool m_L1_Pre_ExtCarrier_Base;
        private int m_L1_Pre_S1_Base;
        private int m_L1_Pre_FFTSize_Base;
        private bool m_L1_Pre_S2_Mix_Base;
        private int m_L1_Pre_GI_Base;
        private int m_L1_Pre_PAPRType_Base;
        private bool m_L1_Pre_TR_Base;
        private int m_L1_Pre_L1PostMod_Base;
        private int m_L1_Pre_L1PostCodeRate_Base;
        private int m_L1_Pre_L1PostFECType_Base;
        private int m_L1_Pre_L1PostSize_Base;
        private int m_L1_Pre_L1PostInfoSize_Base;
        private int m_L1_Pre_PilotPattern_Base;
        private int m_L1_Pre_CellID_Base;
        private int m_L1_Pre_NetworkID_Base;
        private int m_L1_Pre_T2SysID_Base;
        private int m_L1_Pre_T2Frames_Base;
        private int m_L1_Pre_NumDataSymbols_Base;
        private bool m_L1_Pre_L1PostExt_Base;
        private int m_L1_Pre_Num_RF_Base;
        private int m_L1_Pre_T2Version_Base;
        private bool m_L1_Pre_L1PostScrambled_Base;
        private bool m_L1_Pre_T2BaseLite_Base;

        /// <summary>
        /// Base L1-Post configurable fields. As with the common set, the per-PLP arrays start out
        /// null.
        /// </summary>
        private int m_L1_Post_SubSlices_Base;
        private int m_L1_Post_NumPLP_Base;
        private int m_L1_Post_NumAux_Base;
        private int m_L1_Post_FEFLen_Base;
        private int m_L1_Post_FEFIntvl_Base;
        private int[] m_L1_Post_PLPID_Base;
        private int[] m_L1_Post_PLPType_Base;
        private int[] m_L1_Post_PLPPayloadType_Base;
        private int[] m_L1_Post_PLPGroupID_Base;
        private int[] m_L1_Post_PLPCodeRate_Base;
        private int[] m_L1_Post_PLPMod_Base;
        private bool[] m_L1_Post_PLPRotation_Base;
        private bool[] m_L1_Post_PLPShortFEC_Base;
        private int[] m_L1_Post_PLPNumBlocksMax_Base;
        private int[] m_L1_Post_TimeILLength_Base;
        private int[] m_L1_Post_TimeILType_Base;
        private int[] m_L1_Post_StaticFlag_Base;

        private int m_L1_Post_Dynamic_Start_Base;
        private int m_L1_Post_FrameIdx_Base;
        private int m_L1_Post_SubSliceIntvl_Base;
        private int[] m_L1_Post_PLPStart_Base;
        private int[] m_L1_Post_PLPNumBlocks_Base;

        // Lite(For mixed mode) L1-Pre signaling fields
        private int[] m_L1Pre_Lite = new int[21];
        private int[] m_L1Post_Lite = new int[MAX_PLPNum * 28 + 25];

        /// <summary>
        /// Lite fields, again one-for-one with the common L1-Pre set under a _Lite suffix.
        /// </summary>
        private int m_L1_Pre_TxInput_Lite;
        private bool m_L1_Pre_ExtCarrier_Lite;
        private int m_L1_Pre_S1_Lite;
        private int m_L1_Pre_FFTSize_Lite;
        private bool m_L1_Pre_S2_Mix_Lite;
        private int m_L1_Pre_GI_Lite;
        private int m_L1_Pre_PAPRType_Lite;
        private bool m_L1_Pre_TR_Lite;
        private int m_L1_Pre_L1PostMod_Lite;
        private int m_L1_Pre_L1PostCodeRate_Lite;
        private int m_L1_Pre_L1PostFECType_Lite;
        private int m_L1_Pre_L1PostSize_Lite;
        private int m_L1_Pre_L1PostInfoSize_Lite;
        private int m_L1_Pre_PilotPattern_Lite;
        private int m_L1_Pre_CellID_Lite;
        private int m_L1_Pre_NetworkID_Lite;
        private int m_L1_Pre_T2SysID_Lite;
        private int m_L1_Pre_T2Frames_Lite;
        private int m_L1_Pre_NumDataSymbols_Lite;
        private bool m_L1_Pre_L1PostExt_Lite;
        private int m_L1_Pre_Num_RF_Lite;
        private int m_L1_Pre_T2Version_Lite;
        private bool m_L1_Pre_L1PostScrambled_Lite;
        private bool m_L1_Pre_T2BaseLite_Lite;

        private int m_L1_Post_SubSlices_Lite;
        private int m_L1_Post_NumPLP_Lite;
        private int m_L1_Post_NumAux_Lite;
        private int m_L1_Post_FEFLen_Lite;
        private int m_L1_Post_FEFIntvl_Lite;
        private int[] m_L1_Post_PLPID_Lite;
        private int[] m_L1_Post_PLPType_Lite;
        private int[] m_L1_Post_PLPPayloadType_Lite;
        private int[] m_L1_Post_PLPGroupID_Lite;
        private int[] m_L1_Post_PLPCodeRate_Lite;
        private int[] m_L1_Post_PLPMod_Lite;
        private bool[] m_L1_Post_PLPRotation_Lite;
        private bool[] m_L1_Post_PLPShortFEC_Lite;
        private int[] m_L1_Post_PLPNumBlocksMax_Lite;
        private int[] m_L1_Post_TimeILLength_Lite;
        private int[] m_L1_Post_TimeILType_Lite;
        private int[] m_L1_Post_StaticFlag_Lite;

        /// <summary>
        /// Lite dynamic L1-Post values, including the FEF length MSB, with per-PLP arrays that
        /// start out null.
        /// </summary>
        private int m_L1_Post_FEFLenMSB_Lite;
        private int m_L1_Post_Dynamic_Start_Lite;
        private int m_L1_Post_FrameIdx_Lite;
        private int m_L1_Post_SubSliceIntvl_Lite;
        private int[] m_L1_Post_PLPStart_Lite;
        private int[] m_L1_Post_PLPNumBlocks_Lite;

        /// <summary>
        /// A plain field-backed flag. It lives outside m_Variables, so code that enumerates
        /// m_Variables will not see it.
        /// </summary>
        private bool m_useExtTrig;
        public bool UseExtTrig { get { return m_useExtTrig; } set { m_useExtTrig = value; } }

        /// <summary>
        /// Field-backed, like UseExtTrig. The public name carries an InMac suffix that the field
        /// lacks.
        /// </summary>
        private bool m_gotL1Signalling;
        public bool GotL1SignallingInMac { get { return m_gotL1Signalling; } set { m_gotL1Signalling = value; } }

        /// <summary>
        /// P1 results come in base, lite and combined slots for S1, FFT size and the S2 mixed flag.
        /// Only the combined slots are exposed publicly, through S1_P1, FFTSize_P1 and S2Mixed_P1.
        /// </summary>
        private int m_P1_S1Base;
        private int m_P1_S1Lite;
        private int m_P1_S1;                                  // S1 Value From P1
        private int m_P1_FFTSizeBase;
        private int m_P1_FFTSizeLite;
        private int m_P1_FFTSize;                             // FFT Size From P1
        private bool m_P1_S2MixedBase;
        private bool m_P1_S2MixedLite;
        private bool m_P1_S2Mixed;                            // Mixed value From P1

        /// <summary>
        /// Get-only, reading the literal key "TotalNumSymbols" rather than a NameStrings entry. The
        /// (int) cast is an unbox, so the stored object must be a boxed int exactly. A boxed long
        /// or double would throw InvalidCastException.
        /// </summary>
        [Category("DVBT2EVM Parameters")]
        public int TotalNumSymbols { get { return (int)m_Variables["TotalNumSymbols"].Value; } }

        /// <summary>
        /// Also uses a literal key, "AutoTuneFlag". The getter and setter go through the same
        /// entry, so a set value is what the next get returns, provided the entry stores it
        /// unchanged.
        /// </summary>
        public bool AutoTuneFlag
        {
            get { return (bool)m_Variables["AutoTuneFlag"].Value; }
            set { m_Variables["AutoTuneFlag"].Value = value; }
        }
        /// <summary>
        /// This property and the ones following it down to HasLiteL1Flag wrap private fields
        /// directly. They do no validation and are not mirrored into m_Variables.
        /// </summary>
        public bool L1DecodedFlag
        {
            get { return m_L1DecodedFlag; }
            set { m_L1DecodedFlag = value; }
        }
        public bool AutoDetectKeyValue
        {
            get { return m_AutoDetectKeyValue; }
            set { m_AutoDetectKeyValue = value; }
        }
        /// <summary>
        /// Wraps m_validSettings, which its own comment ties to a user setting having changed.
        /// </summary>
        public bool ValidSettings // user set changed
        {
            get { return m_validSettings; }
            set { m_validSettings = value; }
        }
        public bool EnforceDecodeP1P2
        {
            get { return m_enforceDecodeP1P2; }
            set { m_enforceDecodeP1P2 = value; }
        }
        public double FFTStartPosition
        {
            get { return m_fftStartPosition; }
            set { m_fftStartPosition = value; }
        }
        public int T2Version_UserSetting
        {
            get { return m_T2VersionUserSetting; }
            set { m_T2VersionUserSetting = value; }
        }
        /// <summary>
        /// Write-only. No getter exists, so callers can set m_clockRateState but cannot read it
        /// back through this class's public surface.
        /// </summary>
        public bool ClockRateState { set { m_clockRateState = value; } }

        /// <summary>
        /// Is the signal a mixed signal.
        /// </summary>
        public bool IsMixed
        {
            get { return m_isMixed; }
            set { m_isMixed = value; }
        }
        // Got Base L1
        public bool HasBaseL1Flag
        {
            get { return m_hasBaseL1Flag; }
            set { m_hasBaseL1Flag = value; }
        }
        // Got Lite L1
        public bool HasLiteL1Flag
        {
            get { return m_hasLiteL1Flag; }
            set { m_hasLiteL1Flag = value; }
        }

        /// <summary>
        /// A reference cast: a null entry comes back as null, and an object that does not implement
        /// IBebopServer throws InvalidCastException.
        /// </summary>
        [Category("DVBT2EVMMac BebopServer")]
        public IBebopServer BebopServer { get { return (IBebopServer)(m_Variables["BebopServer"].Value); } set { m_Variables["BebopServer"].Value = value; } }

        #region DVBT2Mac Parameters

        /// <summary>
        /// From here the parameters store their values in m_Variables under keys from
        /// DVBT2EvmBebopHandler.NameStrings. Renaming a key there changes which entry each property
        /// reads and writes.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public int T2Mode { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.T2Mode].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.T2Mode].Value = value; } }

        /// <summary>
        /// Unboxed as float. A value stored as a boxed double, for example a DEFAULT_SAMPLING_RATE
        /// assigned without a cast, would make this getter throw.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public float SamplingFrequency { get { return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.SamplingFrequency].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.SamplingFrequency].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public float SystemBandwidth { get { return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.SystemBandwidth].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.SystemBandwidth].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool ExtCarrier { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.ExtCarrier].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.ExtCarrier].Value = value; } }

        /// <summary>
        /// Field-backed, unlike the m_Variables-based parameters around it, so it is not part of
        /// the shared variable store.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public int S1_FromMeas { get { return m_S1_FromMeas; } set { m_S1_FromMeas = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int FFTSize { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.FFTSize].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.FFTSize].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int GuardInterval { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.GuardInterval].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.GuardInterval].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool TR { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.TR].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.TR].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int L1PostMod { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostMod].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostMod].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int L1PostSize { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostSize].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostSize].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int L1PostInfoSize { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostInfoSize].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostInfoSize].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int PilotPattern { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.PilotPattern].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PilotPattern].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int NumDataSymbols { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.NumDataSymbols].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.NumDataSymbols].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool L1PostScrambled { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostScrambled].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostScrambled].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int NumSlices { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.NumSlices].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.NumSlices].Value = value; } }

        /// <summary>
        /// Per-PLP values are carried as float segments even where the field is an integer code or
        /// a flag, such as type, modulation, rotation and short FEC. Readers must convert each
        /// element back.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> PLPType { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPType].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPType].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> PLPMod { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPMod].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPMod].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> PLPRotation { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPRotation].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPRotation].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> PLPShortFEC { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPShortFEC].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPShortFEC].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> TimeILLength { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.TimeILLength].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.TimeILLength].Value = value; } }

        /// <summary>
        /// The property name SubSliceIntvl differs from its key SubSliceInterval. Search by key
        /// when tracing who writes it.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public int SubSliceIntvl { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.SubSliceInterval].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.SubSliceInterval].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool StaticScheduling { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.StaticScheduling].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.StaticScheduling].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> PLPStart { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPStart].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPStart].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> PLPNumBlocks { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPNumBlocks].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPNumBlocks].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> PLPNumBlocksMax { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPNumBlocksMax].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPNumBlocksMax].Value = value; } }

        /// <summary>
        /// Stored under the MirrorFreq key even though the property is called MirrorSpectrumFlag.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public bool MirrorSpectrumFlag { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.MirrorFreq].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.MirrorFreq].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool EqTraining { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.EqTraining].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.EqTraining].Value = value; } }

        /// <summary>
        /// Unboxed as double, unlike the float-typed SamplingFrequency and SystemBandwidth, so the
        /// stored type must match for each one separately.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public double ClockRate { get { return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.ClockRate].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.ClockRate].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool AntiAliasFilter { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.AntiAliasFilter].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.AntiAliasFilter].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public double SymTimeAdj { get { return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.SymTimeAdj].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.SymTimeAdj].Value = value; } }

        /// <summary>
        /// Backed by m_forceDecode, which is marked persisted. It does not live in m_Variables,
        /// unlike the neighbouring parameters.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public bool ForceDecode { get { return m_forceDecode; } set { m_forceDecode = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool GotTrigPeriod { get { return m_gotTrigPeriod; } set { m_gotTrigPeriod = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool GotTrigDelay { get { return m_gotTrigDelay; } set { m_gotTrigDelay = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool TriggerDtc { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerDtc].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerDtc].Value = value; } }

        /// <summary>
        /// FrameLen is kept in m_Variables, while the per-profile FrameLenBase and FrameLenLite
        /// below are plain fields. Writing one does not update the others.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public double FrameLen { get { return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.FrameLen].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.FrameLen].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public bool GotFrameLen { get { return m_gotFrameLen; } set { m_gotFrameLen = value; } }

        /// <summary>
        /// Period and the two trigger delays that follow are field-backed. Per their field
        /// comments, the Base and Lite delays are user inputs in milliseconds.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public double Period { get { return m_period; } set { m_period = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public double BaseTrigDelay { get { return m_baseTrigDelay; } set { m_baseTrigDelay = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public double LiteTrigDelay { get { return m_liteTrigDelay; } set { m_liteTrigDelay = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public double FrameLenBase { get { return m_frameLenBase; } set { m_frameLenBase = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public double FrameLenLite { get { return m_frameLenLite; } set { m_frameLenLite = value; } }

        /// <summary>
        /// BER-related settings: an enable flag, the PLP index to measure and an LDPC iteration
        /// limit. All three are read and written through m_Variables.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public bool BERFlag { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.BERFlag].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.BERFlag].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int PLPIndexForBER { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPIndexForBER].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPIndexForBER].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public int LDPCMaxIterNum { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.LDPCMaxIterNum].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.LDPCMaxIterNum].Value = value; } }

        [Category("DVBT2EVMMac Parameters")]
        public ArraySegmentEx<float> PLPCodeRate { get { return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPCodeRate].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPCodeRate].Value = value; } }

        /// <summary>
        /// Stored as a boxed bool under its NameStrings key, like the other flag parameters.
        /// </summary>
        [Category("DVBT2EVMMac Parameters")]
        public bool BaseProfileAnalysis { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.BaseProfileAnalysis].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.BaseProfileAnalysis].Value = value; } }
        #endregion

        #region Other Output

        /// <summary>
        /// Read-only outputs taken from m_Variables. Callers can read S1 and S2 here but not set
        /// them.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int S1Value { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.S1Value].Value; } }
        [Category("DVBT2EVMMac Outputs")]
        public int S2Value { get { return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.S2Value].Value; } }

        /// <summary>
        /// Expose the combined P1 slots only. The base and lite P1 fields have no public accessors
        /// in this class.
        /// </summary>
        public int S1_P1 { get { return m_P1_S1; } }
        public int FFTSize_P1 { get { return m_P1_FFTSize; } }
        public bool S2Mixed_P1 { get { return m_P1_S2Mixed; } }

        [Category("DVBT2EVMMac Outputs")]
        public bool L1PreCRC { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PreCRC].Value; } }
        [Category("DVBT2EVMMac Outputs")]
        public bool L1PostCRC { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostCRC].Value; } }
        /// <summary>
        /// Unlike the other outputs in this region, P1Check has a setter, so the entry can be
        /// written from outside as well as read.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool P1Check { get { return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.P1Check].Value; } set { m_Variables[DVBT2EvmBebopHandler.NameStrings.P1Check].Value = value; } }

        /// <summary>
        /// Unboxed as double, so the entry must hold a boxed double.
        /// </summary>
        [Category("DVBT2EVMMax Outputs")]
        public double ClockErrFromDecode { get { return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.ClockErrFromDecode].Value; } }

        /// <summary>
        /// Uses the literal key "L1DecodeErrFlag" rather than a NameStrings entry, and is settable.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool L1DecodeErrFlag { get { return (bool)m_Variables["L1DecodeErrFlag"].Value; } set { m_Variables["L1DecodeErrFlag"].Value = value; } }
        /// <summary>
        /// These two outputs return the common decoded L1-Pre fields directly. They reflect
        /// whatever was last written to m_L1_Pre_ExtCarrier and m_L1_Pre_TxInput, not the Base or
        /// Lite copies.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool ExtCarr_L1 { get { return m_L1_Pre_ExtCarrier; } }
        [Category("DVBT2EVMMac Outputs")]
        public int TxInput_L1 { get { return m_L1_Pre_TxInput; } }
        #endregion
    }
}
