/*
 * Measures power versus time for GMSK and EDGE bursts: it searches a magnitude-squared capture
 * slot by slot, and each found burst gets useful, midamble and tail point ranges with their
 * average power. FindBursts sends RF-amplitude and symbol sync to FindBurstGsmEdge, and no sync to
 * DontFindBurs, which lays slots at fixed spacing. With symbol sync, ProcessResultsBebop runs the
 * m_Edge2Bebop demodulator; its Completed handler stores per-slot T0 and TSC indices, which
 * ExmineReturnedTSCs checks against tables built in SetupTask. Slot-indexed arrays and
 * m_BurstFoundIndexMap, which maps found order to slot index, tie these steps together. Initialize
 * must run first, since it creates the demodulator handler.
 */
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces12;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces20;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces30;
using Agilent.SAPhysics.Interfaces9;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// A MAC measurement class for GsmPvT measurements
    ///
    /// </summary>
    [MacEngineAttribute("GMSK EDGE PvT Measurement Class", "Measurement")]
    public class GmskEdgePvT : PvT
    {
        /// <summary>
        /// Keys under which ConstructGsmEdgePvTSpecificVariables adds this class's settings to the
        /// Variables dictionary. The properties below read them back by casting Value, so the
        /// default stored for a key fixes the type that every later setter must use. The keys for
        /// the demodulator flags are written as string literals instead of constants in this class.
        /// </summary>
        public class NameStrings : PvT.NameStrings
        {
            public const string BebopServer = "BebopServer";
            public const string StatusBits = "StatusBits";
            public const string BurstType = "BurstType";
            public const string TimeslotLength = "TimeslotLength";
            public const string RfSyncDelay = "RfSyncDelay";
            public const string Carrier = "Carrier";
            public const string BurstAlign = "BurstAlign";
            public const string CarrierBandpassFilter = "CarrierBandpassFilter";
            public const string BurstSearchThreshold = "BurstSearchThreshold";
            public const string BurstSearchAmplitudeDelta = "BurstSearchAmplitudeDelta";
            public const string TimeSlot = "TimeSlot";
            public const string TimeSlotStateOn = "TimeSlotStateOn";
            public const string Tsc = "TSC";
            public const string TscStateAutoDet = "TSCStateAutoDet";
            public const string EventErrorId = "EventErrorId";
            public const string DetectedTsc = "DetectedTsc";
            public const string SyncWordFound = "SyncWordFound";
            public const string ManualMethod = "ManualMethod";
            public const string ManualMethodStateOn = "ManualMethodStateOn";
            public const string ManualModSchemeForNormal = "ManualModSchemeForNormal";
            public const string ManualModSchemeForHsr = "ManualModSchemeForHsr";
            public const string TanAqpskAlpha = "TanAqpskAlpha";
            public const string AqpskAutoDet = "AqpskAutoDet";
            public const string ModSchemeAuto = "ModSchemeAuto";
        }
        #region Enumeration

        /// <summary>
        /// Result code kept in Variables under EventErrorId. FindBursts sets it after each search
        /// from burstFound, syncWordFound and the sync settings. NeedToUpdateBurstTimingInfo reads
        /// it back and skips the timing update when it holds SyncNotFound. The numeric values are
        /// what the variable stores, so renumbering them changes what readers of the variable see.
        /// </summary>
        public enum EventErrorEnum
        {
            NoError = 0,
            BurstNotFound = 1, //"Burst not found",
            TimeSlotBurstNotFound = 2, //"Specified Time Slot was not found.",
            SyncNotFound = 3, //"Sync not found",
            ModSchemeAutoDetNotAvailable = 4,
        }

        /// <summary>
        /// Chooses between GMSK-only and EDGE handling wherever bursts are classified. It affects
        /// the burst-mode presets in FindBurstGsmEdge and DontFindBurs, the demodulator slot flags
        /// in ProcessResultsBebop, the expected-TSC tables in InitializeExpectedTscBoolV, and the
        /// half-symbol T0 shift in OnBebopEdge2DoneNew, which applies in GMSK mode only.
        /// </summary>
        public enum MeasModeEnum
        {
            GMSK = 0,
            EDGE = 1,
        }

        // Burst Demod Sync State Machine
        // This enum is coped from GsmPvt class which handles error events.
        private enum BurstDemodSyncStateType
        {
            Inactive = 0,
            ActiveUnsync,
            ExpectedSync,
            UnexpectedSync,
        }

        /// <summary>
        /// Inclusive index ranges in the 198-entry TSC index space that the demodulator returns in
        /// tscIndexFoundV. The expected-TSC tables, the manual Tsc offsets and the
        /// SetBurstModeFromBebopTsc overloads all write these bounds as literal numbers, so
        /// changing a range here means changing it there as well. Example: a returned index of 27
        /// lies in the 16QAM normal-burst range 22 to 29, and a manual Tsc of 5 reaches 27 through
        /// the offset 22.
        /// </summary>
        private enum GsmTscIndexEnum
        {
            TscIndexNb8PskStart = 0,
            TscIndexNb8PskEnd = 7,
            TscIndexNbGmskStart = 8,
            TscIndexNbGmskEnd = 15,
            TscIndexSyncGmskStart = 16,
            TscIndexSyncGmskEnd = 18,
            TscIndexRachGmskStart = 19,
            TscIndexRachGmskEnd = 21,
            TscIndexNb16QamStart = 22,
            TscIndexNb16QamEnd = 29,
            TscIndexNb32QamStart = 30,
            TscIndexNb32QamEnd = 37,
            TscIndexHbQpskStart = 38,
            TscIndexHbQpskEnd = 45,
            TscIndexHb16QamStart = 46,
            TscIndexHb16QamEnd = 53,
            TscIndexHb32QamStart = 54,
            TscIndexHb32QamEnd = 61,
            TscIndexNbGmsk2Start = 62,
            TscIndexNbGmsk2End = 69,
            TscIndexNbAqpskStart = 70,
            TscIndexNbAqpskEnd = 197,
        }
        #endregion

        #region Data

        /// <summary>
        /// True at each slot index where FindBurstGsmEdge or DontFindBurs placed a burst. It is
        /// indexed by slot, not by found order; m_BurstFoundIndexMap and
        /// MapFromSlotIndexToBurstIndex translate between the two.
        /// </summary>
        private bool[] m_BurstFoundArray;
        /// <summary>
        /// Per-slot burst mode as an int cast of GsmBurstMode. It is preset from BurstType and the
        /// demod flags before each search. When auto detection is on, the SetBurstModeFromBebopTsc
        /// overloads then overwrite it from the returned TSC indices. FindBurstGsmEdge tests bits
        /// 0x100, 0x4 and 0x2 of it to pick the timing layout for an EdgeMixBurst slot.
        /// </summary>
        private int[] m_BurstModeArray;
        /// <summary>
        /// Average magnitude squared over each slot's useful part, indexed by slot. It is zeroed at
        /// the start of each search, so slots without a burst read 0.0.
        /// </summary>
        private double[] m_BurstUsefulMaqSqArray;
        /// <summary>
        /// Average magnitude squared over each slot's midamble part, zeroed and indexed like the
        /// useful-part array.
        /// </summary>
        private double[] m_BurstMidambleMaqSqArray;
        /// <summary>
        /// Length-weighted average magnitude squared of each slot's two tail parts.
        /// </summary>
        private double[] m_BurstTailMaqSqArray;
        /// <summary>
        /// Squared RMS amplitude per slot from the demodulator's estimatedRmsAmpV. It is filled
        /// only when m_IsEstimatedCarrierPwrMode is set, and entries with no positive amplitude
        /// hold 0.0.
        /// </summary>
        private double[] m_EstimatedMagSqArray;
        /// <summary>
        /// Set to false when the slot grid in FindBurstGsmEdge, or the display start chosen in
        /// CalculateLatestDisplayStartPoint, leaves less than a display margin at a slot edge,
        /// meaning the last slot may be cut short.
        /// </summary>
        private bool m_IsLastSlotValid;

        // used to map from m_GsmT0ByBebopArray to others
        private Hashtable m_BurstFoundIndexMap;

        /// <summary>
        /// Per found burst, in found order rather than by slot. These point ranges start in the
        /// capture's indexing. ShiftBurstStartWidthInfo subtracts m_LatestDisplayStartPoint from
        /// the first NumOfBurstsFound entries, after which they are relative to the display start.
        /// </summary>
        private int[] m_GsmBurstUsefulStartPointArray;
        private int[] m_GsmBurstUsefulStopPointArray;
        private int[] m_GsmBurstMidambleStartPointArray;
        private int[] m_GsmBurstMidambleStopPointArray;
        /// <summary>
        /// Per found burst: the sync mode reported by GsmDefs.CalcTscAndModFormat, or -1 under RF
        /// amplitude sync with an automatic modulation scheme.
        /// </summary>
        private int[] m_GsmDetectedModSchemeArray;
        /// <summary>
        /// Per found burst: the TSC number from GsmDefs.CalcTscAndModFormat. When a time slot is
        /// selected and that slot's entry is negative, CalcValidBurstForMaskArray leaves the whole
        /// mask cleared.
        /// </summary>
        private int[] m_GsmDetectedTscArray;
        /// <summary>
        /// Per slot: whether the burst counts for the mask. It is built by
        /// CalcValidBurstForMaskArray, or at the end of DontFindBurs.
        /// </summary>
        private bool[] m_GsmValidBurstForMaskArray;
        /// <summary>
        /// Width in points of the first burst. CalculateGsmBurstWidth takes it from the accumulated
        /// trigger widths the first time a nonzero width appears. A value of 0 means no width was
        /// measured, and FindBurstGsmEdge then reports a first-burst width time of 0.0.
        /// </summary>
        private int m_Gsm1stBurstWidthPoint;
        /// <summary>
        /// Time between the -3 dB crossings around the first or selected burst, from
        /// CalculateGsmFirstBurstWidthTime. It is reset to 0.0 when it exceeds the slot time
        /// multiplied by MaxNumOfBurstsToFind.
        /// </summary>
        private double m_Gsm1stBurstWidthTime;
        /// <summary>
        /// Start and stop points of the selected slot window. FindBurstGsmEdge sets both to -1
        /// before choosing a start. ShiftBurstStartWidthInfo then rebases the start and derives the
        /// stop from the slot time and m_SlotMarginTime.
        /// </summary>
        private int m_GsmSelectedSlotStartPoint;
        private int m_GsmSelectedSlotStopPoint;
        /// <summary>
        /// Found-order index of the selected burst, or -1; m_GsmSelectedSlotIndex holds the same
        /// burst's slot index.
        /// </summary>
        private int m_GsmSelectedBurstIndex;
        private int m_GsmSelectedSlotIndex;
        /// <summary>
        /// Extra time kept on each side of the selected slot in ShiftBurstStartWidthInfo, so the
        /// window grows by twice this value.
        /// </summary>
        private double m_SlotMarginTime;

        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iqRawDataForBebop = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        // this data is cleared out during Dispose().
        private BebopPferHandler m_Bebop;
        /// <summary>
        /// Demodulator handler, created once in Initialize and reused afterwards. Its Completed
        /// event runs OnBebopEdge2DoneNew, which fills the T0 and TSC index arrays.
        /// </summary>
        private EdgeEvmBebopHandler m_Edge2Bebop;
        /// <summary>
        /// The exact delegate attached to Completed, kept so that Initialize and Dispose can detach
        /// it.
        /// </summary>
        private EventHandler m_BebopCompletedEventHandler;
        /// <summary>
        /// Scalar T0 read from the handler's GSMT0 output on each completion.
        /// </summary>
        private float m_GsmT0Bebop;
        // tolerance for comparing BurstStartPoints with T0s returned from Bebop runs
        private const double T0_DELAY_TOLERANCE = 10E-6;
        /// <summary>
        /// Number of complex points cut from the front of the capture before the I/Q data goes to
        /// the demodulator. OnBebopEdge2DoneNew adds it back to each positive T0, so the T0 values
        /// refer to the full capture.
        /// </summary>
        private int m_bebopInputOffsetPoints;

        // this data is constructed locally
        private MeasModeEnum m_measMode;
        /// <summary>
        /// Recomputed by InitializeDemodFlags on each SetupTask from the demod flag variables, so a
        /// value written through the property lasts only until the next setup.
        /// </summary>
        private bool m_NormalBurstAutoDetected;
        private bool m_HighRateBurstAutoDetected;
        private bool m_MixBurstAutoDetected;
        /// <summary>
        /// These two flags switch extra TSC ranges on in the expected-TSC tables and in the
        /// TSC-to-mode mapping. m_IsEdgeEvo covers the 16QAM, 32QAM, high-symbol-rate and VAMOS1
        /// ranges; m_IsEdgeEvoOsc covers the AQPSK range 70 to 197.
        /// </summary>
        private bool m_IsEdgeEvo;
        private bool m_IsEdgeEvoOsc;
        /// <summary>
        /// When set, the demodulator is asked for per-burst RMS amplitudes instead of running in
        /// fast T0 mode, and OnBebopEdge2DoneNew fills m_EstimatedMagSqArray from them.
        /// </summary>
        private bool m_IsEstimatedCarrierPwrMode;
        /// <summary>
        /// Per-slot T0 in points, from the handler's GSMT0V output. OnBebopEdge2DoneNew replaces
        /// the array allocated in AllocateArray with the handler's own array, so from then on its
        /// length follows the handler. A value not above 0 means no T0 for that slot.
        /// </summary>
        private float[] m_GsmT0ByBebopArray;
        /// <summary>
        /// Per-slot TSC index from tscIndexFoundV, stored as float and cast to int when read.
        /// Negative values fall outside every range checked when modes and TSCs are assigned.
        /// </summary>
        private float[] m_GsmTscIndexArray; // at present, this is TSC index
        /// <summary>
        /// Per-slot RMS amplitudes from estimatedRmsAmpV, which are squared into
        /// m_EstimatedMagSqArray.
        /// </summary>
        private float[] m_EstimatedRmsAmpArray;
        /// <summary>
        /// Size of the TSC index space: indices 0 to 197, where 197 is the end of the AQPSK range
        /// in GsmTscIndexEnum.
        /// </summary>
        const int m_numTscIndices = 198;
        /// <summary>
        /// These tables mark which TSC indices are accepted: in the slot checked first
        /// (ExmineReturnedTSCs) and in all other slots (GetSelectedSlotIndex).
        /// InitializeExpectedTscBoolV rebuilds both from the burst type, the sync settings and the
        /// demod flags on each SetupTask that uses symbol sync.
        /// </summary>
        private bool[] m_ExpectedTscAtFirstLookSlotBoolV = new bool[m_numTscIndices];
        private bool[] m_ExpectedTscAtOtherSlotsBoolV = new bool[m_numTscIndices];

        /// <summary>
        /// Filter tables whose longest length sizes m_FilterStateArray in OnAllocateArraySegments;
        /// the high-rate pair counts only on hardware where the receiver frequency and power range
        /// are not settable. Static fields are initialized before any instance initializer runs, so
        /// the referenced tables are already set when these arrays are built.
        /// </summary>
        private object[] m_filters = new object[] { m_edgeMCFilter_coeffs_5000kHzSmpl, m_edgeMCFilter_coeffs_3750kHzSmpl };
        private object[] m_highrate_filters = new object[] { m_edgeMCFilter_coeffs_30720kHzSmpl, m_edgeLPFilter_coeffs_30720kHzSmpl };

        /// <summary>
        /// Tail-bit patterns, one pair per modulation. They are kept in fields rather than
        /// Variables, so InitializeVariables does not reset them. ProcessResultsBebop copies all
        /// twelve to the demodulator handler before each run.
        /// </summary>
        private string m_tailBitsStr_NB8PSK_1 = "111111111";
        private string m_tailBitsStr_NB8PSK_2 = "111111111";
        private string m_tailBitsStr_NB16QAM_1 = "111111111111";
        private string m_tailBitsStr_NB16QAM_2 = "111111111111";
        private string m_tailBitsStr_NB32QAM_1 = "111111111111111";
        private string m_tailBitsStr_NB32QAM_2 = "111111111111111";
        private string m_tailBitsStr_HBQPSK_1 = "111111111111";
        private string m_tailBitsStr_HBQPSK_2 = "111111111111";
        private string m_tailBitsStr_HB16QAM_1 = "1111111111111111";
        private string m_tailBitsStr_HB16QAM_2 = "1111111111111111";
        private string m_tailBitsStr_HB32QAM_1 = "11111111111111111111";
        private string m_tailBitsStr_HB32QAM_2 = "11111111111111111111";

        #endregion

        #region Property
        /// <summary>
        /// Passes the enabled state to the I/Q acquisition handler and to the demodulator handler.
        /// It then allocates or frees the result arrays under m_lock, so this swap cannot overlap
        /// ProcessResults, which ExecutePostAcqProcess runs under the same lock. m_Edge2Bebop must
        /// already exist, so Initialize has to run before this setter.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                m_IQAcqHandler.Enabled = value;
                m_Edge2Bebop.Enabled = value;
                // The same lock that guards ProcessResults, so result arrays are never replaced in
                // the middle of processing.
                lock (m_lock)
                {
                    if (value) // use the variable directly, because the Enabled was set in the superclass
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
        /// Server passed to the demodulator handler when Initialize first constructs it; this class
        /// does not pass later changes on to an existing handler.
        /// </summary>
        [CategoryAttribute("BebopServer")]
        public IBebopServer BebopServer
        {
            get
            {
                return (IBebopServer)Variables[NameStrings.BebopServer].Value;
            }
            set
            {
                Variables[NameStrings.BebopServer].Value = value;
            }
        }

        /// <summary>
        /// Shift applied to the display start in RfSyncDelayAdjust. It is divided by the sample
        /// interval there, so it must be in the same time unit as that interval.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public double RfSyncDelay
        {
            get
            {
                return (double)Variables[NameStrings.RfSyncDelay].Value;
            }
            set
            {
                Variables[NameStrings.RfSyncDelay].Value = value;
            }
        }

        /// <summary>
        /// Forwarded to the demodulator in ProcessResultsBebop, and passed to
        /// GsmDefs.CalcTscAndModFormat whenever TSC numbers are derived. InitializeVariables resets
        /// it to 2.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public int CodeWordLength
        {
            get { return (int)Variables["codeWordLength"].Value; }
            set { Variables["codeWordLength"].Value = value; }
        }

        /// <summary>
        /// Read only by the first-look summary call to GsmDefs.CalcTscAndModFormat at the end of
        /// FindBurstGsmEdge. The demodulator's own tscSyncMode is set from TscStateAutoDet in
        /// ProcessResultsBebop, so this property never reaches it.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public int TscSyncMode
        {
            get { return (int)Variables["tscSyncMode"].Value; }
            set { Variables["tscSyncMode"].Value = value; }
        }

        /// <summary>
        /// The demod slot flags from here on select which modulations the demodulator tries and
        /// which TSC ranges are expected. InitializeDemodFlags combines them into the normal,
        /// high-rate and mixed auto-detect states. InitializeVariables resets all of them, leaving
        /// only the 8PSK flag demodEdgeSlotFlag true.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public bool DemodGsmNormalSlot
        {
            get { return (bool)Variables["demodGsmNormalSlotFlag"].Value; }
            set { Variables["demodGsmNormalSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodGsmNormalVamos1SlotFlag
        {
            get { return (bool)Variables["demodGsmNormalVamos1SlotFlag"].Value; }
            set { Variables["demodGsmNormalVamos1SlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodGsmAccessSlot
        {
            get { return (bool)Variables["demodGsmAccessSlotFlag"].Value; }
            set { Variables["demodGsmAccessSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodGsmSyncSlot
        {
            get { return (bool)Variables["demodGsmSyncSlotFlag"].Value; }
            set { Variables["demodGsmSyncSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodEdgeNb8PskSlot
        {
            get { return (bool)Variables["demodEdgeSlotFlag"].Value; }
            set { Variables["demodEdgeSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodEdgeNb16QamSlot
        {
            get { return (bool)Variables["demodEdgeNb16QamSlotFlag"].Value; }
            set { Variables["demodEdgeNb16QamSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodEdgeNb32QamSlot
        {
            get { return (bool)Variables["demodEdgeNb32QamSlotFlag"].Value; }
            set { Variables["demodEdgeNb32QamSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodEdgeHbQpskSlot
        {
            get { return (bool)Variables["demodEdgeHbQpskSlotFlag"].Value; }
            set { Variables["demodEdgeHbQpskSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodEdgeHb16QamSlot
        {
            get { return (bool)Variables["demodEdgeHb16QamSlotFlag"].Value; }
            set { Variables["demodEdgeHb16QamSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodEdgeHb32QamSlot
        {
            get { return (bool)Variables["demodEdgeHb32QamSlotFlag"].Value; }
            set { Variables["demodEdgeHb32QamSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool DemodOscDLSlot
        {
            get { return (bool)Variables["demodOscDLSlotFlag"].Value; }
            set { Variables["demodOscDLSlotFlag"].Value = value; }
        }

        /// <summary>
        /// Forwarded to the demodulator, and passed to GsmDefs.CalcTscAndModFormat for each found
        /// burst and for the first-look summary.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public bool HighSymbolRateModeFlag
        {
            get { return (bool)Variables["highSymbolRateModeFlag"].Value; }
            set { Variables["highSymbolRateModeFlag"].Value = value; }
        }

        /// <summary>
        /// Cast to int when forwarded in ProcessResultsBebop, so the variable must hold an int.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public int HsrPulseShapeFilter
        {
            get { return (int)Variables["highSymbolRateFilterType"].Value; }
            set { Variables["highSymbolRateFilterType"].Value = value; }
        }

        [CategoryAttribute("EdgeEvm Parameters")]
        public int NsrPulseShapeFilter
        {
            get { return (int)Variables["normalSymbolRateFilterType"].Value; }
            set { Variables["normalSymbolRateFilterType"].Value = value; }
        }

        /// <summary>
        /// Null by default, and forwarded unchanged to the demodulator.
        /// </summary>
        [CategoryAttribute("EdgeEvm Parameters")]
        public float[] UserDefinedFilterCoefNsrV
        {
            get { return (float[])Variables["userDefinedFilterCoefNsrV"].Value; }
            set { Variables["userDefinedFilterCoefNsrV"].Value = value; }
        }

        /// <summary>
        /// When true, GetBurstMode lists only the modes whose SSyncTsc_select flag is set, and the
        /// flag-taking SetBurstModeFromBebopTsc overloads honour those flags. When false, every
        /// mode is listed and the plain overload assigns modes by range alone.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public bool SelectiveSyncForTscSyncFlag
        {
            get { return (bool)Variables["SelectiveSyncForTscSyncFlag"].Value; }
            set { Variables["SelectiveSyncForTscSyncFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectNb8PskSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectNb8PskSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectNb16QamSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectNb16QamSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectNb32QamSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectNb32QamSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectHbQpskSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectHbQpskSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectHb16QamSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectHb16QamSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectHb32QamSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectHb32QamSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectNbGmskSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectNbGmskSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectAccessGmskSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectSyncGmskSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncTsc_selectNbOscDLSlotFlag
        {
            get { return (bool)Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value; }
            set { Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = value; }
        }

        /// <summary>
        /// This flag and the SSyncNonTsc_select flags below are only forwarded to the demodulator;
        /// no logic in this class reads them.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public bool SelectiveSyncForNonTscSyncFlag
        {
            get { return (bool)Variables["SelectiveSyncForNonTscSyncFlag"].Value; }
            set { Variables["SelectiveSyncForNonTscSyncFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncNonTsc_selectNsrGmskFlag
        {
            get { return (bool)Variables["SSyncNonTsc_selectNsrGmskFlag"].Value; }
            set { Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncNonTsc_selectNsr8PskFlag
        {
            get { return (bool)Variables["SSyncNonTsc_selectNsr8PskFlag"].Value; }
            set { Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncNonTsc_selectNsr16QamFlag
        {
            get { return (bool)Variables["SSyncNonTsc_selectNsr16QamFlag"].Value; }
            set { Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncNonTsc_selectNsr32QamFlag
        {
            get { return (bool)Variables["SSyncNonTsc_selectNsr32QamFlag"].Value; }
            set { Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncNonTsc_selectNsrOscDlFlag
        {
            get { return (bool)Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value; }
            set { Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncNonTsc_selectHsrQpskFlag
        {
            get { return (bool)Variables["SSyncNonTsc_selectHsrQpskFlag"].Value; }
            set { Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncNonTsc_selectHsr16QamFlag
        {
            get { return (bool)Variables["SSyncNonTsc_selectHsr16QamFlag"].Value; }
            set { Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public bool SSyncNonTsc_selectHsr32QamFlag
        {
            get { return (bool)Variables["SSyncNonTsc_selectHsr32QamFlag"].Value; }
            set { Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = value; }
        }

        /// <summary>
        /// Tail-bit strings are plain field-backed properties; whatever is set here is sent to the
        /// demodulator on the next ProcessResultsBebop.
        /// </summary>
        [CategoryAttribute("BebopParameter")]
        public string TailBitsNB8PSK_1
        {
            get { return m_tailBitsStr_NB8PSK_1; }
            set { m_tailBitsStr_NB8PSK_1 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsNB8PSK_2
        {
            get { return m_tailBitsStr_NB8PSK_2; }
            set { m_tailBitsStr_NB8PSK_2 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsNB16QAM_1
        {
            get { return m_tailBitsStr_NB16QAM_1; }
            set { m_tailBitsStr_NB16QAM_1 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsNB16QAM_2
        {
            get { return m_tailBitsStr_NB16QAM_2; }
            set { m_tailBitsStr_NB16QAM_2 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsNB32QAM_1
        {
            get { return m_tailBitsStr_NB32QAM_1; }
            set { m_tailBitsStr_NB32QAM_1 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsNB32QAM_2
        {
            get { return m_tailBitsStr_NB32QAM_2; }
            set { m_tailBitsStr_NB32QAM_2 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsHBQPSK_1
        {
            get { return m_tailBitsStr_HBQPSK_1; }
            set { m_tailBitsStr_HBQPSK_1 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsHBQPSK_2
        {
            get { return m_tailBitsStr_HBQPSK_2; }
            set { m_tailBitsStr_HBQPSK_2 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsHB16QAM_1
        {
            get { return m_tailBitsStr_HB16QAM_1; }
            set { m_tailBitsStr_HB16QAM_1 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsHB16QAM_2
        {
            get { return m_tailBitsStr_HB16QAM_2; }
            set { m_tailBitsStr_HB16QAM_2 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsHB32QAM_1
        {
            get { return m_tailBitsStr_HB32QAM_1; }
            set { m_tailBitsStr_HB32QAM_1 = value; }
        }

        [CategoryAttribute("BebopParameter")]
        public string TailBitsHB32QAM_2
        {
            get { return m_tailBitsStr_HB32QAM_2; }
            set { m_tailBitsStr_HB32QAM_2 = value; }
        }

        /// <summary>
        /// Drives the burst time, useful time, midamble time and tolerance lookups, the burst-mode
        /// presets and the expected-TSC tables. InitializeVariables derives ExpectedBurstWidthTime
        /// from it, so after a change that width keeps the old type's value until Initialize runs
        /// again.
        /// </summary>
        public GsmBurstType BurstType
        {
            get
            {
                return (GsmBurstType)Variables[NameStrings.BurstType].Value;
            }
            set
            {
                Variables[NameStrings.BurstType].Value = value;
            }
        }

        /// <summary>
        /// Used only by DontFindBurs, to choose the slot spacing and the slot length over which the
        /// first-burst width is measured.
        /// </summary>
        public GsmTimeSlotLength TimeslotLength
        {
            get
            {
                return (GsmTimeSlotLength)Variables[NameStrings.TimeslotLength].Value;
            }
            set
            {
                Variables[NameStrings.TimeslotLength].Value = value;
            }
        }

        public GsmCarrier Carrier
        {
            get
            {
                return (GsmCarrier)Variables[NameStrings.Carrier].Value;
            }
            set
            {
                Variables[NameStrings.Carrier].Value = value;
            }
        }

        /// <summary>
        /// In GMSK measurement mode, the value T0 makes OnBebopEdge2DoneNew move each positive T0
        /// back by half a symbol's worth of points.
        /// </summary>
        public GsmBurstAlign BurstAlign
        {
            get
            {
                return (GsmBurstAlign)Variables[NameStrings.BurstAlign].Value;
            }
            set
            {
                Variables[NameStrings.BurstAlign].Value = value;
            }
        }

        /// <summary>
        /// Slot index of interest when TimeSlotStateOn is true; a burst then counts as found only
        /// if this slot holds one. It must lie in 0 to MaxNumOfBurstsToFind - 1 to be selected, and
        /// in the TSC tables it indexes by slot.
        /// </summary>
        public int TimeSlot
        {
            get { return (int)Variables[NameStrings.TimeSlot].Value; }
            set { Variables[NameStrings.TimeSlot].Value = value; }
        }

        public bool TimeSlotStateOn
        {
            get { return (bool)Variables[NameStrings.TimeSlotStateOn].Value; }
            set { Variables[NameStrings.TimeSlotStateOn].Value = value; }
        }

        public GsmCarrierBandpassFilter CarrierBandpassFilter
        {
            get { return (GsmCarrierBandpassFilter)Variables[NameStrings.CarrierBandpassFilter].Value; }
            set { Variables[NameStrings.CarrierBandpassFilter].Value = value; }
        }

        /// <summary>
        /// When false, ProcessResultsBebop sends tscSyncMode 6, and InitializeExpectedTscBoolV
        /// accepts only the Tsc-derived indices in the first-look slot.
        /// </summary>
        public bool TscStateAutoDet
        {
            get { return (bool)Variables[NameStrings.TscStateAutoDet].Value; }
            set { Variables[NameStrings.TscStateAutoDet].Value = value; }
        }

        /// <summary>
        /// Manual TSC number, added to the start of each TSC index range. setAqpskManTscFlags also
        /// uses 70 + 16 * Tsc to 70 + 16 * Tsc + 15, so only values 0 to 7 keep every derived index
        /// inside the 198-entry tables. For example, 7 gives 7 + 62 = 69 and the block 182 to 197.
        /// </summary>
        public int Tsc
        {
            get { return (int)Variables[NameStrings.Tsc].Value; }
            set { Variables[NameStrings.Tsc].Value = value; }
        }

        /// <summary>
        /// Level used both as the burst search Level in SetBurstSpec and as the demodulator's
        /// burstThresholdInDB.
        /// </summary>
        public double BurstSearchThreshold
        {
            get { return (double)Variables[NameStrings.BurstSearchThreshold].Value; }
            set { Variables[NameStrings.BurstSearchThreshold].Value = value; }
        }

        /// <summary>
        /// Copied to the burst search's TrigDelta in SetBurstSpec.
        /// </summary>
        public double BurstSearchAmplitudeDelta
        {
            get { return (double)Variables[NameStrings.BurstSearchAmplitudeDelta].Value; }
            set { Variables[NameStrings.BurstSearchAmplitudeDelta].Value = value; }
        }

        /// <summary>
        /// Together with ManualMethodStateOn, this picks the mode mapping after demodulation. TSC
        /// selects the TSC-filtered SetBurstModeFromBebopTsc overload, and ModScheme selects the
        /// overload that falls back to the manual modes. ModScheme also lets the symbol-sync
        /// presets in FindBurstGsmEdge take fixed modes from the demod flags.
        /// </summary>
        public GsmManualMethod ManualMethod
        {
            get { return (GsmManualMethod)Variables[NameStrings.ManualMethod].Value; }
            set { Variables[NameStrings.ManualMethod].Value = value; }
        }

        public bool ManualMethodStateOn
        {
            get { return (bool)Variables[NameStrings.ManualMethodStateOn].Value; }
            set { Variables[NameStrings.ManualMethodStateOn].Value = value; }
        }

        /// <summary>
        /// Mode preset for normal bursts in EDGE mode without symbol sync. It is also the fallback
        /// for normal-type TSC ranges in the ModScheme overload of SetBurstModeFromBebopTsc.
        /// </summary>
        public GsmBurstMode ManualModSchemeForNormal
        {
            get { return (GsmBurstMode)Variables[NameStrings.ManualModSchemeForNormal].Value; }
            set { Variables[NameStrings.ManualModSchemeForNormal].Value = value; }
        }

        /// <summary>
        /// Plays the same role as ManualModSchemeForNormal, for EdgeCombinedBurst and the
        /// high-symbol-rate TSC ranges.
        /// </summary>
        public GsmBurstMode ManualModSchemeForHsr
        {
            get { return (GsmBurstMode)Variables[NameStrings.ManualModSchemeForHsr].Value; }
            set { Variables[NameStrings.ManualModSchemeForHsr].Value = value; }
        }

        /// <summary>
        /// Held in a field, not in Variables, so InitializeVariables does not reset it.
        /// </summary>
        public MeasModeEnum MeasMode
        {
            get
            {
                return m_measMode;
            }
            set
            {
                m_measMode = value;
            }
        }

        /// <summary>
        /// This property and HighRateBurstAutoDetected are overwritten by InitializeDemodFlags on
        /// each SetupTask.
        /// </summary>
        public bool NormalBurstAutoDetected
        {
            get{return m_NormalBurstAutoDetected;}
            set{m_NormalBurstAutoDetected = value;}
        }

        public bool HighRateBurstAutoDetected
        {
            get{return m_HighRateBurstAutoDetected;}
            set{m_HighRateBurstAutoDetected = value;}
        }

        public bool IsEdgeEvo
        {
            get { return m_IsEdgeEvo; }
            set { m_IsEdgeEvo = value; }
        }

        public bool IsEdgeEvoOsc
        {
            get { return m_IsEdgeEvoOsc; }
            set { m_IsEdgeEvoOsc = value; }
        }

        public bool IsEstimatedCarrierPwrMode
        {
            get { return m_IsEstimatedCarrierPwrMode; }
            set { m_IsEstimatedCarrierPwrMode = value; }
        }

        /// <summary>
        /// Margin added on both sides of the selected slot window in ShiftBurstStartWidthInfo, in
        /// the sample interval's time unit.
        /// </summary>
        public double SlotMarginTime
        {
            get { return m_SlotMarginTime; }
            set { m_SlotMarginTime = value; }
        }

        /// <summary>
        /// Forwarded to the demodulator only when m_IsEdgeEvoOsc is set and AqpskAutoDet is
        /// Include, after conversion by GsmDefs.calcOldAqpskAlphaFromTanAlpha.
        /// </summary>
        public double TanAqpskAlpha
        {
            get
            {
                double tanVal = (double)Variables[NameStrings.TanAqpskAlpha].Value;
                return tanVal;
            }
            set { Variables[NameStrings.TanAqpskAlpha].Value = value;}
        }

        /// <summary>
        /// Include, together with m_IsEdgeEvoOsc, lets the AQPSK demod flag and the alpha values
        /// reach the demodulator. In every other case demodOscDLSlotFlag is sent as false.
        /// </summary>
        public GsmIncludeExclude AqpskAutoDet
        {
            get { return (GsmIncludeExclude)Variables[NameStrings.AqpskAutoDet].Value; }
            set { Variables[NameStrings.AqpskAutoDet].Value = value; }
        }

        /// <summary>
        /// With RF amplitude sync, true presets every normal-burst slot to Auto and reports -1 for
        /// the detected TSC and mode. FindBursts then reports ModSchemeAutoDetNotAvailable whenever
        /// a burst is found.
        /// </summary>
        public bool ModSchemeAuto
        {
            get { return (bool)Variables[NameStrings.ModSchemeAuto].Value; }
            set { Variables[NameStrings.ModSchemeAuto].Value = value; }
        }

        /// <summary>
        /// Scalar T0 from the handler, stored on each completion.
        /// </summary>
        protected float GsmT0IndexByBebop
        {
            get { return m_GsmT0Bebop; }
            set { m_GsmT0Bebop = value; }
        }

        /// <summary>
        /// Set by CopyBebopIQDataPoints before each demodulator run, and read back in
        /// OnBebopEdge2DoneNew to restore T0 to capture indexing.
        /// </summary>
        protected int BebopInputOffsetPoints
        {
            get { return m_bebopInputOffsetPoints; }
            set { m_bebopInputOffsetPoints = value; }
        }

        /// <summary>
        /// Stored in Variables as the enum. IsEdge2SyncFailDetected resets it to NoError before
        /// mapping the handler's error, and FindBursts overwrites it after each search.
        /// </summary>
        public EventErrorEnum EventErrorId
        {
            get
            {
                return (EventErrorEnum)Variables[NameStrings.EventErrorId].Value;
            }
            set
            {
                Variables[NameStrings.EventErrorId].Value = value;
            }
        }
        #endregion // Property

        #region OutputPropaerty
        /// <summary>
        /// Mirror of the last syncWordFound from the search, written at the end of FindBursts; it
        /// is false after searches without symbol sync.
        /// </summary>
        [CategoryAttribute("PvT Results")]
        private bool SyncWordFound
        {
            get { return (bool)Variables[NameStrings.SyncWordFound].Value; }
            set { Variables[NameStrings.SyncWordFound].Value = value; }
        }

        /// <summary>
        /// The value -999 stands for no TSC. It is written whenever the sync word was not found,
        /// and at the start of DontFindBurs.
        /// </summary>
        public int DetectedTsc
        {
            get { return (int)Variables[NameStrings.DetectedTsc].Value; }
            set { Variables[NameStrings.DetectedTsc].Value = value; }
        }

        /// <summary>
        /// These result properties return the internal arrays themselves. Callers therefore see
        /// later searches overwrite them, and a caller writing into them changes this object's
        /// state.
        /// </summary>
        public bool[] BurstFoundArray
        {
            get
            {
                return m_BurstFoundArray;
            }
        }

        public int[] BurstModeArray
        {
            get
            {
                return m_BurstModeArray;
            }
        }

        public bool IsLastSlotValid
        {
            get
            {
                return m_IsLastSlotValid;
            }
        }

        /// <summary>
        /// Returns the same array as BurstUsefulMaqSqArray.
        /// </summary>
        public double[] BurstMaqSqArray
        {
            // kept for backcompatibility
            get
            {
                return m_BurstUsefulMaqSqArray;
            }
        }

        public double[] BurstUsefulMaqSqArray
        {
            get
            {
                return m_BurstUsefulMaqSqArray;
            }
        }

        public double[] BurstMidambleMaqSqArray
        {
            get
            {
                return m_BurstMidambleMaqSqArray;
            }
        }

        public double[] BurstTailMaqSqArray
        {
            get
            {
                return m_BurstTailMaqSqArray;
            }
        }

        public double[] EstimatedMagSqArray
        {
            get
            {
                return m_EstimatedMagSqArray;
            }
        }

        /// <summary>
        /// Returns the same array as GsmBurstUsefulStartPointArray.
        /// </summary>
        public int[] GsmBurstStartPointArray
        {
            // kept for backcompatibility
            get
            {
                return m_GsmBurstUsefulStartPointArray;
            }
        }

        public int[] GsmBurstUsefulStartPointArray
        {
            get
            {
                return m_GsmBurstUsefulStartPointArray;
            }
        }

        /// <summary>
        /// Returns the same array as GsmBurstUsefulStopPointArray.
        /// </summary>
        public int[] GsmBurstStopPointArray
        {
            // kept for backcompatibiility
            get
            {
                return m_GsmBurstUsefulStopPointArray;
            }
        }

        public int[] GsmBurstUsefulStopPointArray
        {
            get
            {
                return m_GsmBurstUsefulStopPointArray;
            }
        }

        public int[] GsmBurstMidambleStartPointArray
        {
            get
            {
                return m_GsmBurstMidambleStartPointArray;
            }
        }

        public int[] GsmBurstMidambleStopPointArray
        {
            get
            {
                return m_GsmBurstMidambleStopPointArray;
            }
        }

        public int[] GsmDetectedModSchemeArray
        {
            get
            {
                return m_GsmDetectedModSchemeArray;
            }
        }

        public int[] GsmDetectedTscArray
        {
            get
            {
                return m_GsmDetectedTscArray;
            }
        }

        public bool[] GsmValidBurstForMaskArray
        {
            get
            {
                return m_GsmValidBurstForMaskArray;
            }
        }

        /// <summary>
        /// Reads 0.0 when no width was measured or the width exceeded the slot time multiplied by
        /// MaxNumOfBurstsToFind.
        /// </summary>
        public double Gsm1stBurstWidthTime
        {
            get
            {
                return m_Gsm1stBurstWidthTime;
            }
        }

        /// <summary>
        /// After ShiftBurstStartWidthInfo these points are relative to the display start and
        /// include m_SlotMarginTime on each side.
        /// </summary>
        public int GsmSelectedSlotStartPoint
        {
            get
            {
                return m_GsmSelectedSlotStartPoint;
            }
        }

        public int GsmSelectedSlotStopPoint
        {
            get
            {
                return m_GsmSelectedSlotStopPoint;
            }
        }

        /// <summary>
        /// Reads -1 when no burst was selected, for instance when the sync word was not found.
        /// </summary>
        public int GsmSelectedBurstIndex
        {
            get
            {
                return m_GsmSelectedBurstIndex;
            }
        }

        /// <summary>
        /// Float TSC indices per slot, replaced by the demodulator's array on each completion.
        /// </summary>
        public float[] GsmTscIndexArray
        {
            get
            {
                return m_GsmTscIndexArray;
            }
        }
        #endregion // OutputPropaerty

        #region Static
        // The coefficients passed to Bebop for Fir Filter was obtained from following MATLAB script
        // [b, a2] = butter(3,0.009,'low');
        // [z, a1] = butter(2,3/5);
        // [b1,a1] = zp2tf(zeros(1,1),[roots(z)' roots(z)],1);
        // b = conv(b,b1);
        // mybw=0.009*15e6;
        // % ------------------------------------------------------------------------
        private static float[] m_edgeMCFilter_coeffs_5000kHzSmpl =
        {   // 3rd butterworth, 1650 kHz, sampled at 150 MHz, 0.011 , 0.0143, 0.0173 normalized*f_nyquist* 0.00545 * 150e6
			//Fs =5000000, fpass = 20460
          9.6384e-05f,
          0.00025055287f,
          0.00013384805f,
          0.00023551797f,
          0.00022895598f,
          0.0002462032f,
          0.00022276139f,
          0.0001801546f,
          0.00010551238f,
          4.2453075e-06f,
          -0.00012176762f,
          -0.00026444753f,
          -0.00041369957f,
          -0.00055613084f,
          -0.000676668f,
          -0.00075945084f,
          -0.00078937685f,
          -0.00075371796f,
          -0.00064374664f,
          -0.00045635688f,
          -0.0001951661f,
          0.00012856214f,
          0.0004959734f,
          0.00088100345f,
          0.0012520322f,
          0.0015735815f,
          0.0018095701f,
          0.0019258803f,
          0.0018944455f,
          0.0016960253f,
          0.001323833f,
          0.0007851937f,
          0.000103412436f,
          -0.00068269647f,
          -0.0015198338f,
          -0.0023431734f,
          -0.0030805292f,
          -0.0036575429f,
          -0.00400431f,
          -0.004061377f,
          -0.003786698f,
          -0.003160814f,
          -0.0021916693f,
          -0.0009170484f,
          0.0005950353f,
          0.0022482688f,
          0.0039230897f,
          0.0054833377f,
          0.006785785f,
          0.0076907827f,
          0.00807409f,
          0.00783879f,
          0.006925621f,
          0.005322543f,
          0.0030707924f,
          0.00026818673f,
          -0.0029320458f,
          -0.0063263676f,
          -0.009669598f,
          -0.012688216f,
          -0.015096186f,
          -0.016612992f,
          -0.016982699f,
          -0.015992735f,
          -0.013491273f,
          -0.009401324f,
          -0.0037308172f,
          0.0034214999f,
          0.011866931f,
          0.021332612f,
          0.03147275f,
          0.04188576f,
          0.052134667f,
          0.061770767f,
          0.07035861f,
          0.07750083f,
          0.08286111f,
          0.08618391f,
          0.08730962f,
          0.08618391f,
          0.08286111f,
          0.07750083f,
          0.07035861f,
          0.061770767f,
          0.052134667f,
          0.04188576f,
          0.03147275f,
          0.021332612f,
          0.011866931f,
          0.0034214999f,
          -0.0037308172f,
          -0.009401324f,
          -0.013491273f,
          -0.015992735f,
          -0.016982699f,
          -0.016612992f,
          -0.015096186f,
          -0.012688216f,
          -0.009669598f,
          -0.0063263676f,
          -0.0029320458f,
          0.00026818673f,
          0.0030707924f,
          0.005322543f,
          0.006925621f,
          0.00783879f,
          0.00807409f,
          0.0076907827f,
          0.006785785f,
          0.0054833377f,
          0.0039230897f,
          0.0022482688f,
          0.0005950353f,
          -0.0009170484f,
          -0.0021916693f,
          -0.003160814f,
          -0.003786698f,
          -0.004061377f,
          -0.00400431f,
          -0.0036575429f,
          -0.0030805292f,
          -0.0023431734f,
          -0.0015198338f,
          -0.00068269647f,
          0.000103412436f,
          0.0007851937f,
          0.001323833f,
          0.0016960253f,
          0.0018944455f,
          0.0019258803f,
          0.0018095701f,
          0.0015735815f,
          0.0012520322f,
          0.00088100345f,
          0.0004959734f,
          0.00012856214f,
          -0.0001951661f,
          -0.00045635688f,
          -0.00064374664f,
          -0.00075371796f,
          -0.00078937685f,
          -0.00075945084f,
          -0.000676668f,
          -0.00055613084f,
          -0.00041369957f,
          -0.00026444753f,
          -0.00012176762f,
          4.2453075e-06f,
          0.00010551238f,
          0.0001801546f,
          0.00022276139f,
          0.0002462032f,
          0.00022895598f,
          0.00023551797f,
          0.00013384805f,
          0.00025055287f,
          9.6384e-05f

        };

        /// <summary>
        /// Selected in SetupForMultiCarrierFilter when a carrier filter state is on and the sample
        /// rate is within 1 Hz of 3.75e6. Its tap count then sets MultiCarrierFilterSettleTime.
        /// </summary>
        private static float[] m_edgeMCFilter_coeffs_3750kHzSmpl =
        {   // 3rd butterworth, 1650 kHz, sampled at 150 MHz, 0.011 , 0.0143, 0.0173 normalized*f_nyquist* 0.00545 * 150e6
			// fs = 3750000, fpass = 15470.0291262136
          0.00012744401f,
          0.00030459007f,
          0.00022337209f,
          0.00034165973f,
          0.0003059289f,
          0.0002692538f,
          0.00013727123f,
          -4.6295325e-05f,
          -0.00028884798f,
          -0.0005515333f,
          -0.00079960865f,
          -0.0009822536f,
          -0.0010518702f,
          -0.0009664524f,
          -0.0007018571f,
          -0.00025879568f,
          0.00033115342f,
          0.0010045127f,
          0.0016700377f,
          0.0022181512f,
          0.002535817f,
          0.0025245666f,
          0.002119665f,
          0.0013071795f,
          0.00013536481f,
          -0.001281139f,
          -0.0027680683f,
          -0.004108348f,
          -0.0050692316f,
          -0.0054356446f,
          -0.0050467085f,
          -0.0038298576f,
          -0.0018262024f,
          0.0007968927f,
          0.0037507007f,
          0.0066488157f,
          0.0090488065f,
          0.010508987f,
          0.01065224f,
          0.0092309825f,
          0.0061830226f,
          0.001669106f,
          -0.0039138817f,
          -0.009949716f,
          -0.015650004f,
          -0.020129092f,
          -0.022499429f,
          -0.021976802f,
          -0.017984327f,
          -0.010240061f,
          0.0011820713f,
          0.015827492f,
          0.032879207f,
          0.051216826f,
          0.06951315f,
          0.086358964f,
          0.10040053f,
          0.110476695f,
          0.115738824f,
          0.115738824f,
          0.110476695f,
          0.10040053f,
          0.086358964f,
          0.06951315f,
          0.051216826f,
          0.032879207f,
          0.015827492f,
          0.0011820713f,
          -0.010240061f,
          -0.017984327f,
          -0.021976802f,
          -0.022499429f,
          -0.020129092f,
          -0.015650004f,
          -0.009949716f,
          -0.0039138817f,
          0.001669106f,
          0.0061830226f,
          0.0092309825f,
          0.01065224f,
          0.010508987f,
          0.0090488065f,
          0.0066488157f,
          0.0037507007f,
          0.0007968927f,
          -0.0018262024f,
          -0.0038298576f,
          -0.0050467085f,
          -0.0054356446f,
          -0.0050692316f,
          -0.004108348f,
          -0.0027680683f,
          -0.001281139f,
          0.00013536481f,
          0.0013071795f,
          0.002119665f,
          0.0025245666f,
          0.002535817f,
          0.0022181512f,
          0.0016700377f,
          0.0010045127f,
          0.00033115342f,
          -0.00025879568f,
          -0.0007018571f,
          -0.0009664524f,
          -0.0010518702f,
          -0.0009822536f,
          -0.00079960865f,
          -0.0005515333f,
          -0.00028884798f,
          -4.6295325e-05f,
          0.00013727123f,
          0.0002692538f,
          0.0003059289f,
          0.00034165973f,
          0.00022337209f,
          0.00030459007f,
          0.00012744401f
        };

        /// <summary>
        /// Selected at 30.72e6 samples per second when MultiCarrierFilterState is on; with only
        /// SingleCarrierFilterState on, the low-pass table that follows is used instead. It is also
        /// one of the two high-rate tables that can size the filter state buffer.
        /// </summary>
        private static float[] m_edgeMCFilter_coeffs_30720kHzSmpl =
        {   // 3rd butterworth, 1650 kHz, sampled at 960 MHz, 0.011 , 0.0143, 0.0173 normalized*f_nyquist* 0.00545 * 960e6
			// fs = 30720000, fpass = 167854.166666667
		-7.979787e-05f,
        0.000117296135f,
        6.620863e-05f,
        4.21124e-05f,
        3.1043397e-05f,
        2.6274742e-05f,
        2.4539162e-05f,
        2.4274615e-05f,
        2.4708525e-05f,
        2.5482574e-05f,
        2.6404634e-05f,
        2.739799e-05f,
        2.8405642e-05f,
        2.9415492e-05f,
        3.0402305e-05f,
        3.1370942e-05f,
        3.230131e-05f,
        3.320184e-05f,
        3.4054512e-05f,
        3.4868463e-05f,
        3.5626275e-05f,
        3.6337125e-05f,
        3.6982554e-05f,
        3.7573493e-05f,
        3.8090642e-05f,
        3.8545077e-05f,
        3.8916587e-05f,
        3.9217386e-05f,
        3.9427963e-05f,
        3.9560622e-05f,
        3.9593946e-05f,
        3.9543134e-05f,
        3.9384973e-05f,
        3.913539e-05f,
        3.877142e-05f,
        3.83108e-05f,
        3.772865e-05f,
        3.704535e-05f,
        3.6234174e-05f,
        3.5319074e-05f,
        3.426972e-05f,
        3.3114175e-05f,
        3.1820124e-05f,
        3.041946e-05f,
        2.8875029e-05f,
        2.7226608e-05f,
        2.5428782e-05f,
        2.3533521e-05f,
        2.1480671e-05f,
        1.9344097e-05f,
        1.702993e-05f,
        1.4673473e-05f,
        1.2081619e-05f,
        9.532051e-06f,
        6.679712e-06f,
        3.8724224e-06f,
        9.1425227e-07f,
        -2.2630704e-06f,
        -5.348691e-06f,
        -8.645865e-06f,
        -1.2070342e-05f,
        -1.5511638e-05f,
        -1.8996378e-05f,
        -2.2656428e-05f,
        -2.6373453e-05f,
        -3.0101874e-05f,
        -3.3862416e-05f,
        -3.773661e-05f,
        -4.166242e-05f,
        -4.559391e-05f,
        -4.9505383e-05f,
        -5.3454616e-05f,
        -5.7437235e-05f,
        -6.143523e-05f,
        -6.5388405e-05f,
        -6.929694e-05f,
        -7.3164185e-05f,
        -7.701561e-05f,
        -8.08277e-05f,
        -8.4579275e-05f,
        -8.8230685e-05f,
        -9.178096e-05f,
        -9.522562e-05f,
        -9.85775e-05f,
        -0.00010182289f,
        -0.00010494855f,
        -0.000107924454f,
        -0.00011073701f,
        -0.00011336952f,
        -0.000115823554f,
        -0.0001180951f,
        -0.00012018132f,
        -0.000122068515f,
        -0.00012374132f,
        -0.00012518172f,
        -0.0001263739f,
        -0.00012730739f,
        -0.00012797312f,
        -0.00012837119f,
        -0.00012849059f,
        -0.00012833698f,
        -0.00012789089f,
        -0.00012716185f,
        -0.00012611726f,
        -0.00012477944f,
        -0.00012310433f,
        -0.000121123245f,
        -0.000118805525f,
        -0.00011614606f,
        -0.00011318775f,
        -0.00010983966f,
        -0.000106213905f,
        -0.00010221448f,
        -9.788406e-05f,
        -9.3236784e-05f,
        -8.8248176e-05f,
        -8.290926e-05f,
        -7.727636e-05f,
        -7.1304516e-05f,
        -6.5005406e-05f,
        -5.8401187e-05f,
        -5.15083e-05f,
        -4.4294804e-05f,
        -3.679598e-05f,
        -2.9026965e-05f,
        -2.0996948e-05f,
        -1.2688713e-05f,
        -4.1410617e-06f,
        4.6310147e-06f,
        1.36147855e-05f,
        2.2818744e-05f,
        3.2207605e-05f,
        4.1763236e-05f,
        5.1462164e-05f,
        6.130903e-05f,
        7.127559e-05f,
        8.134038e-05f,
        9.1469585e-05f,
        0.00010165853f,
        0.000111884896f,
        0.00012213315f,
        0.00013236278f,
        0.00014255589f,
        0.00015268744f,
        0.00016274654f,
        0.00017270095f,
        0.0001825265f,
        0.00019218633f,
        0.00020166532f,
        0.0002109377f,
        0.00021998551f,
        0.00022877382f,
        0.00023727593f,
        0.0002454629f,
        0.000253315f,
        0.00026080792f,
        0.00026792067f,
        0.00027462124f,
        0.0002808886f,
        0.00028668324f,
        0.0002920086f,
        0.0002968074f,
        0.0003011083f,
        0.00030483413f,
        0.00030800892f,
        0.00031057993f,
        0.0003125343f,
        0.0003138667f,
        0.0003145514f,
        0.00031456855f,
        0.00031392532f,
        0.00031257657f,
        0.0003105237f,
        0.00030775752f,
        0.00030426384f,
        0.0003000265f,
        0.00029506304f,
        0.00028935025f,
        0.00028288452f,
        0.0002756632f,
        0.00026769526f,
        0.00025896187f,
        0.00024947635f,
        0.00023924546f,
        0.00022828105f,
        0.00021657452f,
        0.00020414956f,
        0.00019101368f,
        0.00017718063f,
        0.00016265205f,
        0.00014745868f,
        0.00013161627f,
        0.00011515017f,
        9.807062e-05f,
        8.04149e-05f,
        6.220557e-05f,
        4.347447e-05f,
        2.4238192e-05f,
        4.536064e-06f,
        -1.5603238e-05f,
        -3.6135836e-05f,
        -5.7038676e-05f,
        -7.826776e-05f,
        -9.978761e-05f,
        -0.00012154647f,
        -0.00014351093f,
        -0.00016563304f,
        -0.00018787767f,
        -0.00021018587f,
        -0.00023252136f,
        -0.00025482275f,
        -0.00027706273f,
        -0.00029917128f,
        -0.00032112014f,
        -0.0003428273f,
        -0.00036427026f,
        -0.0003853778f,
        -0.000406111f,
        -0.0004264135f,
        -0.0004462235f,
        -0.00046549828f,
        -0.000484183f,
        -0.0005022206f,
        -0.00051957386f,
        -0.00053617253f,
        -0.00055197463f,
        -0.0005669303f,
        -0.0005809892f,
        -0.00059410057f,
        -0.0006062284f,
        -0.0006173103f,
        -0.0006273095f,
        -0.0006361831f,
        -0.00064389093f,
        -0.00065038586f,
        -0.00065564224f,
        -0.000659614f,
        -0.0006622674f,
        -0.00066356815f,
        -0.00066349865f,
        -0.00066202064f,
        -0.0006591138f,
        -0.0006547542f,
        -0.0006489272f,
        -0.0006416036f,
        -0.00063278043f,
        -0.00062244455f,
        -0.0006105926f,
        -0.00059720984f,
        -0.0005823031f,
        -0.00056586904f,
        -0.0005479166f,
        -0.0005284451f,
        -0.0005074784f,
        -0.000485026f,
        -0.0004611106f,
        -0.00043574534f,
        -0.00040896414f,
        -0.00038079f,
        -0.00035126318f,
        -0.00032040797f,
        -0.00028827717f,
        -0.00025490415f,
        -0.00022034848f,
        -0.00018464254f,
        -0.00014785297f,
        -0.000110025234f,
        -7.1232396e-05f,
        -3.152825e-05f,
        9.018571e-06f,
        5.0335046e-05f,
        9.23548e-05f,
        0.00013499547f,
        0.00017818515f,
        0.00022184773f,
        0.00026589038f,
        0.00031023682f,
        0.0003547881f,
        0.0003994619f,
        0.0004441673f,
        0.0004888088f,
        0.0005332873f,
        0.0005775152f,
        0.00062138605f,
        0.000664809f,
        0.00070768024f,
        0.0007498974f,
        0.00079135614f,
        0.0008319643f,
        0.0008716119f,
        0.0009102029f,
        0.00094763335f,
        0.0009838052f,
        0.0010186121f,
        0.0010519646f,
        0.0010837598f,
        0.0011139018f,
        0.0011422902f,
        0.0011688408f,
        0.0011934544f,
        0.0012160459f,
        0.001236528f,
        0.0012548226f,
        0.0012708395f,
        0.0012845083f,
        0.0012957517f,
        0.0013045052f,
        0.0013106931f,
        0.0013142589f,
        0.0013151402f,
        0.0013132863f,
        0.0013086402f,
        0.0013011679f,
        0.0012908212f,
        0.0012775717f,
        0.0012613798f,
        0.0012422311f,
        0.0012201013f,
        0.0011949817f,
        0.0011668613f,
        0.0011357403f,
        0.0011016252f,
        0.0010645222f,
        0.0010244525f,
        0.0009814369f,
        0.0009355086f,
        0.0008867057f,
        0.0008350608f,
        0.0007806337f,
        0.00072347216f,
        0.0006636453f,
        0.0006012182f,
        0.00053626706f,
        0.0004688729f,
        0.00039912807f,
        0.0003271199f,
        0.0002529564f,
        0.0001767382f,
        9.8583005e-05f,
        1.8610732e-05f,
        -6.305147e-05f,
        -0.00014628003f,
        -0.00023093072f,
        -0.00031686653f,
        -0.00040393558f,
        -0.00049198803f,
        -0.0005808633f,
        -0.00067040406f,
        -0.0007604353f,
        -0.0008507905f,
        -0.0009412925f,
        -0.0010317678f,
        -0.0011220259f,
        -0.0012118852f,
        -0.0013011533f,
        -0.0013896402f,
        -0.0014771477f,
        -0.0015634879f,
        -0.0016484547f,
        -0.0017318509f,
        -0.0018134738f,
        -0.0018931269f,
        -0.0019706006f,
        -0.0020456961f,
        -0.0021182075f,
        -0.0021879396f,
        -0.0022546838f,
        -0.0023182463f,
        -0.0023784272f,
        -0.0024350304f,
        -0.0024878588f,
        -0.0025367225f,
        -0.002581435f,
        -0.002621809f,
        -0.0026576647f,
        -0.0026888254f,
        -0.0027151178f,
        -0.0027363761f,
        -0.0027524321f,
        -0.0027631382f,
        -0.0027683324f,
        -0.0027678784f,
        -0.0027616292f,
        -0.002749458f,
        -0.0027312394f,
        -0.0027068565f,
        -0.0026761955f,
        -0.00263916f,
        -0.0025956505f,
        -0.0025455875f,
        -0.002488888f,
        -0.0024254886f,
        -0.002355328f,
        -0.002278359f,
        -0.0021945357f,
        -0.0021038363f,
        -0.0020062344f,
        -0.0019017241f,
        -0.0017903025f,
        -0.0016719804f,
        -0.0015467732f,
        -0.0014147183f,
        -0.0012758515f,
        -0.0011302277f,
        -0.0009779042f,
        -0.0008189575f,
        -0.0006534667f,
        -0.00048152974f,
        -0.00030324608f,
        -0.00011873316f,
        7.1889095e-05f,
        0.00026847867f,
        0.000470897f,
        0.00067898905f,
        0.0008925914f,
        0.0011115244f,
        0.0013356111f,
        0.0015646532f,
        0.0017984535f,
        0.0020367983f,
        0.0022794725f,
        0.0025262453f,
        0.002776881f,
        0.0030311395f,
        0.003288771f,
        0.0035495132f,
        0.0038131047f,
        0.004079274f,
        0.0043477495f,
        0.0046182415f,
        0.0048904703f,
        0.0051641352f,
        0.005438948f,
        0.0057145986f,
        0.0059907916f,
        0.0062672147f,
        0.006543559f,
        0.0068195118f,
        0.0070947604f,
        0.0073689846f,
        0.0076418733f,
        0.007913104f,
        0.0081823645f,
        0.008449336f,
        0.008713704f,
        0.008975152f,
        0.009233373f,
        0.009488052f,
        0.009738887f,
        0.009985566f,
        0.0102277985f,
        0.010465286f,
        0.010697738f,
        0.0109248655f,
        0.011146395f,
        0.011362045f,
        0.0115715545f,
        0.011774657f,
        0.011971104f,
        0.012160648f,
        0.012343052f,
        0.012518084f,
        0.012685528f,
        0.012845168f,
        0.012996806f,
        0.013140246f,
        0.013275309f,
        0.01340182f,
        0.013519622f,
        0.013628562f,
        0.013728505f,
        0.013819318f,
        0.013900886f,
        0.013973108f,
        0.014035889f,
        0.0140891485f,
        0.014132818f,
        0.0141668385f,
        0.014191174f,
        0.014205784f,
        0.014210658f,
        0.014205784f,
        0.014191174f,
        0.0141668385f,
        0.014132818f,
        0.0140891485f,
        0.014035889f,
        0.013973108f,
        0.013900886f,
        0.013819318f,
        0.013728505f,
        0.013628562f,
        0.013519622f,
        0.01340182f,
        0.013275309f,
        0.013140246f,
        0.012996806f,
        0.012845168f,
        0.012685528f,
        0.012518084f,
        0.012343052f,
        0.012160648f,
        0.011971104f,
        0.011774657f,
        0.0115715545f,
        0.011362045f,
        0.011146395f,
        0.0109248655f,
        0.010697738f,
        0.010465286f,
        0.0102277985f,
        0.009985566f,
        0.009738887f,
        0.009488052f,
        0.009233373f,
        0.008975152f,
        0.008713704f,
        0.008449336f,
        0.0081823645f,
        0.007913104f,
        0.0076418733f,
        0.0073689846f,
        0.0070947604f,
        0.0068195118f,
        0.006543559f,
        0.0062672147f,
        0.0059907916f,
        0.0057145986f,
        0.005438948f,
        0.0051641352f,
        0.0048904703f,
        0.0046182415f,
        0.0043477495f,
        0.004079274f,
        0.0038131047f,
        0.0035495132f,
        0.003288771f,
        0.0030311395f,
        0.002776881f,
        0.0025262453f,
        0.0022794725f,
        0.0020367983f,
        0.0017984535f,
        0.0015646532f,
        0.0013356111f,
        0.0011115244f,
        0.0008925914f,
        0.00067898905f,
        0.000470897f,
        0.00026847867f,
        7.1889095e-05f,
        -0.00011873316f,
        -0.00030324608f,
        -0.00048152974f,
        -0.0006534667f,
        -0.0008189575f,
        -0.0009779042f,
        -0.0011302277f,
        -0.0012758515f,
        -0.0014147183f,
        -0.0015467732f,
        -0.0016719804f,
        -0.0017903025f,
        -0.0019017241f,
        -0.0020062344f,
        -0.0021038363f,
        -0.0021945357f,
        -0.002278359f,
        -0.002355328f,
        -0.0024254886f,
        -0.002488888f,
        -0.0025455875f,
        -0.0025956505f,
        -0.00263916f,
        -0.0026761955f,
        -0.0027068565f,
        -0.0027312394f,
        -0.002749458f,
        -0.0027616292f,
        -0.0027678784f,
        -0.0027683324f,
        -0.0027631382f,
        -0.0027524321f,
        -0.0027363761f,
        -0.0027151178f,
        -0.0026888254f,
        -0.0026576647f,
        -0.002621809f,
        -0.002581435f,
        -0.0025367225f,
        -0.0024878588f,
        -0.0024350304f,
        -0.0023784272f,
        -0.0023182463f,
        -0.0022546838f,
        -0.0021879396f,
        -0.0021182075f,
        -0.0020456961f,
        -0.0019706006f,
        -0.0018931269f,
        -0.0018134738f,
        -0.0017318509f,
        -0.0016484547f,
        -0.0015634879f,
        -0.0014771477f,
        -0.0013896402f,
        -0.0013011533f,
        -0.0012118852f,
        -0.0011220259f,
        -0.0010317678f,
        -0.0009412925f,
        -0.0008507905f,
        -0.0007604353f,
        -0.00067040406f,
        -0.0005808633f,
        -0.00049198803f,
        -0.00040393558f,
        -0.00031686653f,
        -0.00023093072f,
        -0.00014628003f,
        -6.305147e-05f,
        1.8610732e-05f,
        9.8583005e-05f,
        0.0001767382f,
        0.0002529564f,
        0.0003271199f,
        0.00039912807f,
        0.0004688729f,
        0.00053626706f,
        0.0006012182f,
        0.0006636453f,
        0.00072347216f,
        0.0007806337f,
        0.0008350608f,
        0.0008867057f,
        0.0009355086f,
        0.0009814369f,
        0.0010244525f,
        0.0010645222f,
        0.0011016252f,
        0.0011357403f,
        0.0011668613f,
        0.0011949817f,
        0.0012201013f,
        0.0012422311f,
        0.0012613798f,
        0.0012775717f,
        0.0012908212f,
        0.0013011679f,
        0.0013086402f,
        0.0013132863f,
        0.0013151402f,
        0.0013142589f,
        0.0013106931f,
        0.0013045052f,
        0.0012957517f,
        0.0012845083f,
        0.0012708395f,
        0.0012548226f,
        0.001236528f,
        0.0012160459f,
        0.0011934544f,
        0.0011688408f,
        0.0011422902f,
        0.0011139018f,
        0.0010837598f,
        0.0010519646f,
        0.0010186121f,
        0.0009838052f,
        0.00094763335f,
        0.0009102029f,
        0.0008716119f,
        0.0008319643f,
        0.00079135614f,
        0.0007498974f,
        0.00070768024f,
        0.000664809f,
        0.00062138605f,
        0.0005775152f,
        0.0005332873f,
        0.0004888088f,
        0.0004441673f,
        0.0003994619f,
        0.0003547881f,
        0.00031023682f,
        0.00026589038f,
        0.00022184773f,
        0.00017818515f,
        0.00013499547f,
        9.23548e-05f,
        5.0335046e-05f,
        9.018571e-06f,
        -3.152825e-05f,
        -7.1232396e-05f,
        -0.000110025234f,
        -0.00014785297f,
        -0.00018464254f,
        -0.00022034848f,
        -0.00025490415f,
        -0.00028827717f,
        -0.00032040797f,
        -0.00035126318f,
        -0.00038079f,
        -0.00040896414f,
        -0.00043574534f,
        -0.0004611106f,
        -0.000485026f,
        -0.0005074784f,
        -0.0005284451f,
        -0.0005479166f,
        -0.00056586904f,
        -0.0005823031f,
        -0.00059720984f,
        -0.0006105926f,
        -0.00062244455f,
        -0.00063278043f,
        -0.0006416036f,
        -0.0006489272f,
        -0.0006547542f,
        -0.0006591138f,
        -0.00066202064f,
        -0.00066349865f,
        -0.00066356815f,
        -0.0006622674f,
        -0.000659614f,
        -0.00065564224f,
        -0.00065038586f,
        -0.00064389093f,
        -0.0006361831f,
        -0.0006273095f,
        -0.0006173103f,
        -0.0006062284f,
        -0.00059410057f,
        -0.0005809892f,
        -0.0005669303f,
        -0.00055197463f,
        -0.00053617253f,
        -0.00051957386f,
        -0.0005022206f,
        -0.000484183f,
        -0.00046549828f,
        -0.0004462235f,
        -0.0004264135f,
        -0.000406111f,
        -0.0003853778f,
        -0.00036427026f,
        -0.0003428273f,
        -0.00032112014f,
        -0.00029917128f,
        -0.00027706273f,
        -0.00025482275f,
        -0.00023252136f,
        -0.00021018587f,
        -0.00018787767f,
        -0.00016563304f,
        -0.00014351093f,
        -0.00012154647f,
        -9.978761e-05f,
        -7.826776e-05f,
        -5.7038676e-05f,
        -3.6135836e-05f,
        -1.5603238e-05f,
        4.536064e-06f,
        2.4238192e-05f,
        4.347447e-05f,
        6.220557e-05f,
        8.04149e-05f,
        9.807062e-05f,
        0.00011515017f,
        0.00013161627f,
        0.00014745868f,
        0.00016265205f,
        0.00017718063f,
        0.00019101368f,
        0.00020414956f,
        0.00021657452f,
        0.00022828105f,
        0.00023924546f,
        0.00024947635f,
        0.00025896187f,
        0.00026769526f,
        0.0002756632f,
        0.00028288452f,
        0.00028935025f,
        0.00029506304f,
        0.0003000265f,
        0.00030426384f,
        0.00030775752f,
        0.0003105237f,
        0.00031257657f,
        0.00031392532f,
        0.00031456855f,
        0.0003145514f,
        0.0003138667f,
        0.0003125343f,
        0.00031057993f,
        0.00030800892f,
        0.00030483413f,
        0.0003011083f,
        0.0002968074f,
        0.0002920086f,
        0.00028668324f,
        0.0002808886f,
        0.00027462124f,
        0.00026792067f,
        0.00026080792f,
        0.000253315f,
        0.0002454629f,
        0.00023727593f,
        0.00022877382f,
        0.00021998551f,
        0.0002109377f,
        0.00020166532f,
        0.00019218633f,
        0.0001825265f,
        0.00017270095f,
        0.00016274654f,
        0.00015268744f,
        0.00014255589f,
        0.00013236278f,
        0.00012213315f,
        0.000111884896f,
        0.00010165853f,
        9.1469585e-05f,
        8.134038e-05f,
        7.127559e-05f,
        6.130903e-05f,
        5.1462164e-05f,
        4.1763236e-05f,
        3.2207605e-05f,
        2.2818744e-05f,
        1.36147855e-05f,
        4.6310147e-06f,
        -4.1410617e-06f,
        -1.2688713e-05f,
        -2.0996948e-05f,
        -2.9026965e-05f,
        -3.679598e-05f,
        -4.4294804e-05f,
        -5.15083e-05f,
        -5.8401187e-05f,
        -6.5005406e-05f,
        -7.1304516e-05f,
        -7.727636e-05f,
        -8.290926e-05f,
        -8.8248176e-05f,
        -9.3236784e-05f,
        -9.788406e-05f,
        -0.00010221448f,
        -0.000106213905f,
        -0.00010983966f,
        -0.00011318775f,
        -0.00011614606f,
        -0.000118805525f,
        -0.000121123245f,
        -0.00012310433f,
        -0.00012477944f,
        -0.00012611726f,
        -0.00012716185f,
        -0.00012789089f,
        -0.00012833698f,
        -0.00012849059f,
        -0.00012837119f,
        -0.00012797312f,
        -0.00012730739f,
        -0.0001263739f,
        -0.00012518172f,
        -0.00012374132f,
        -0.000122068515f,
        -0.00012018132f,
        -0.0001180951f,
        -0.000115823554f,
        -0.00011336952f,
        -0.00011073701f,
        -0.000107924454f,
        -0.00010494855f,
        -0.00010182289f,
        -9.85775e-05f,
        -9.522562e-05f,
        -9.178096e-05f,
        -8.8230685e-05f,
        -8.4579275e-05f,
        -8.08277e-05f,
        -7.701561e-05f,
        -7.3164185e-05f,
        -6.929694e-05f,
        -6.5388405e-05f,
        -6.143523e-05f,
        -5.7437235e-05f,
        -5.3454616e-05f,
        -4.9505383e-05f,
        -4.559391e-05f,
        -4.166242e-05f,
        -3.773661e-05f,
        -3.3862416e-05f,
        -3.0101874e-05f,
        -2.6373453e-05f,
        -2.2656428e-05f,
        -1.8996378e-05f,
        -1.5511638e-05f,
        -1.2070342e-05f,
        -8.645865e-06f,
        -5.348691e-06f,
        -2.2630704e-06f,
        9.1425227e-07f,
        3.8724224e-06f,
        6.679712e-06f,
        9.532051e-06f,
        1.2081619e-05f,
        1.4673473e-05f,
        1.702993e-05f,
        1.9344097e-05f,
        2.1480671e-05f,
        2.3533521e-05f,
        2.5428782e-05f,
        2.7226608e-05f,
        2.8875029e-05f,
        3.041946e-05f,
        3.1820124e-05f,
        3.3114175e-05f,
        3.426972e-05f,
        3.5319074e-05f,
        3.6234174e-05f,
        3.704535e-05f,
        3.772865e-05f,
        3.83108e-05f,
        3.877142e-05f,
        3.913539e-05f,
        3.9384973e-05f,
        3.9543134e-05f,
        3.9593946e-05f,
        3.9560622e-05f,
        3.9427963e-05f,
        3.9217386e-05f,
        3.8916587e-05f,
        3.8545077e-05f,
        3.8090642e-05f,
        3.7573493e-05f,
        3.6982554e-05f,
        3.6337125e-05f,
        3.5626275e-05f,
        3.4868463e-05f,
        3.4054512e-05f,
        3.320184e-05f,
        3.230131e-05f,
        3.1370942e-05f,
        3.0402305e-05f,
        2.9415492e-05f,
        2.8405642e-05f,
        2.739799e-05f,
        2.6404634e-05f,
        2.5482574e-05f,
        2.4708525e-05f,
        2.4274615e-05f,
        2.4539162e-05f,
        2.6274742e-05f,
        3.1043397e-05f,
        4.21124e-05f,
        6.620863e-05f,
        0.000117296135f,
        -7.979787e-05f

        };


        // 3rd butterworth, 800 kHz, sampled at 960 MHz, 0.004167 normalized*f_nyquist
		// Fs = 30720000, fpass = 63726.8024064171
        private static float[] m_edgeLPFilter_coeffs_30720kHzSmpl =
        {   3.256984e-06f,
            4.0570153e-06f,
            4.9616424e-06f,
            5.975625e-06f,
            7.103101e-06f,
            8.3474815e-06f,
            9.711339e-06f,
            1.1196297e-05f,
            1.2802914e-05f,
            1.45305685e-05f,
            1.6377344e-05f,
            1.8339913e-05f,
            2.0413427e-05f,
            2.2591395e-05f,
            2.486559e-05f,
            2.7225935e-05f,
            2.9660407e-05f,
            3.215495e-05f,
            3.469338e-05f,
            3.7257334e-05f,
            3.9826173e-05f,
            4.2376952e-05f,
            4.488438e-05f,
            4.732076e-05f,
            4.9656024e-05f,
            5.1857693e-05f,
            5.3890915e-05f,
            5.5718505e-05f,
            5.7300982e-05f,
            5.859665e-05f,
            5.956171e-05f,
            6.015033e-05f,
            6.031483e-05f,
            6.0005805e-05f,
            5.917232e-05f,
            5.7762092e-05f,
            5.572175e-05f,
            5.299704e-05f,
            4.953312e-05f,
            4.5274843e-05f,
            4.0167066e-05f,
            3.4154993e-05f,
            2.7184513e-05f,
            1.9202595e-05f,
            1.015766e-05f,
            0,
            -1.1317795e-05f,
            -2.38404e-05f,
            -3.7609305e-05f,
            -5.2662344e-05f,
            -6.903322e-05f,
            -8.675105e-05f,
            -0.00010583984f,
            -0.00012631802f,
            -0.00014819793f,
            -0.00017148542f,
            -0.00019617921f,
            -0.00022227061f,
            -0.00024974288f,
            -0.00027857092f,
            -0.00030872072f,
            -0.000340149f,
            -0.00037280296f,
            -0.00040661954f,
            -0.0004415255f,
            -0.00047743687f,
            -0.00051425875f,
            -0.000551885f,
            -0.0005901982f,
            -0.00062906934f,
            -0.00066835777f,
            -0.0007079112f,
            -0.0007475656f,
            -0.00078714517f,
            -0.0008264627f,
            -0.0008653194f,
            -0.0009035053f,
            -0.00094079954f,
            -0.0009769705f,
            -0.0010117764f,
            -0.0010449655f,
            -0.0010762768f,
            -0.0011054407f,
            -0.0011321792f,
            -0.0011562069f,
            -0.001177232f,
            -0.0011949564f,
            -0.001209077f,
            -0.0012192866f,
            -0.001225275f,
            -0.0012267295f,
            -0.0012233364f,
            -0.001214782f,
            -0.0012007535f,
            -0.0011809405f,
            -0.0011550363f,
            -0.0011227385f,
            -0.0010837507f,
            -0.0010377842f,
            -0.0009845581f,
            -0.000923802f,
            -0.0008552562f,
            -0.0007786737f,
            -0.0006938208f,
            -0.0006004792f,
            -0.0004984467f,
            -0.0003875385f,
            -0.00026758862f,
            -0.00013845085f,
            0,
            0.00014786706f,
            0.00030523035f,
            0.00047214588f,
            0.0006486447f,
            0.0008347319f,
            0.0010303863f,
            0.0012355592f,
            0.0014501743f,
            0.0016741266f,
            0.0019072827f,
            0.00214948f,
            0.0024005265f,
            0.0026602007f,
            0.0029282516f,
            0.0032043993f,
            0.003488334f,
            0.0037797173f,
            0.0040781824f,
            0.004383335f,
            0.0046947515f,
            0.0050119846f,
            0.005334559f,
            0.0056619756f,
            0.0059937113f,
            0.0063292203f,
            0.0066679358f,
            0.00700927f,
            0.0073526185f,
            0.0076973583f,
            0.008042851f,
            0.008388446f,
            0.008733478f,
            0.009077275f,
            0.009419154f,
            0.009758427f,
            0.010094401f,
            0.010426383f,
            0.010753675f,
            0.011075587f,
            0.011391427f,
            0.011700513f,
            0.01200217f,
            0.012295732f,
            0.012580548f,
            0.012855981f,
            0.013121406f,
            0.013376221f,
            0.013619844f,
            0.013851713f,
            0.014071293f,
            0.014278072f,
            0.014471566f,
            0.014651323f,
            0.014816916f,
            0.014967955f,
            0.015104081f,
            0.015224969f,
            0.015330332f,
            0.015419917f,
            0.015493509f,
            0.015550933f,
            0.015592048f,
            0.015616757f,
            0.015625f,
            0.015616757f,
            0.015592048f,
            0.015550933f,
            0.015493509f,
            0.015419917f,
            0.015330332f,
            0.015224969f,
            0.015104081f,
            0.014967955f,
            0.014816916f,
            0.014651323f,
            0.014471566f,
            0.014278072f,
            0.014071293f,
            0.013851713f,
            0.013619844f,
            0.013376221f,
            0.013121406f,
            0.012855981f,
            0.012580548f,
            0.012295732f,
            0.01200217f,
            0.011700513f,
            0.011391427f,
            0.011075587f,
            0.010753675f,
            0.010426383f,
            0.010094401f,
            0.009758427f,
            0.009419154f,
            0.009077275f,
            0.008733478f,
            0.008388446f,
            0.008042851f,
            0.0076973583f,
            0.0073526185f,
            0.00700927f,
            0.0066679358f,
            0.0063292203f,
            0.0059937113f,
            0.0056619756f,
            0.005334559f,
            0.0050119846f,
            0.0046947515f,
            0.004383335f,
            0.0040781824f,
            0.0037797173f,
            0.003488334f,
            0.0032043993f,
            0.0029282516f,
            0.0026602007f,
            0.0024005265f,
            0.00214948f,
            0.0019072827f,
            0.0016741266f,
            0.0014501743f,
            0.0012355592f,
            0.0010303863f,
            0.0008347319f,
            0.0006486447f,
            0.00047214588f,
            0.00030523035f,
            0.00014786706f,
            0,
            -0.00013845085f,
            -0.00026758862f,
            -0.0003875385f,
            -0.0004984467f,
            -0.0006004792f,
            -0.0006938208f,
            -0.0007786737f,
            -0.0008552562f,
            -0.000923802f,
            -0.0009845581f,
            -0.0010377842f,
            -0.0010837507f,
            -0.0011227385f,
            -0.0011550363f,
            -0.0011809405f,
            -0.0012007535f,
            -0.001214782f,
            -0.0012233364f,
            -0.0012267295f,
            -0.001225275f,
            -0.0012192866f,
            -0.001209077f,
            -0.0011949564f,
            -0.001177232f,
            -0.0011562069f,
            -0.0011321792f,
            -0.0011054407f,
            -0.0010762768f,
            -0.0010449655f,
            -0.0010117764f,
            -0.0009769705f,
            -0.00094079954f,
            -0.0009035053f,
            -0.0008653194f,
            -0.0008264627f,
            -0.00078714517f,
            -0.0007475656f,
            -0.0007079112f,
            -0.00066835777f,
            -0.00062906934f,
            -0.0005901982f,
            -0.000551885f,
            -0.00051425875f,
            -0.00047743687f,
            -0.0004415255f,
            -0.00040661954f,
            -0.00037280296f,
            -0.000340149f,
            -0.00030872072f,
            -0.00027857092f,
            -0.00024974288f,
            -0.00022227061f,
            -0.00019617921f,
            -0.00017148542f,
            -0.00014819793f,
            -0.00012631802f,
            -0.00010583984f,
            -8.675105e-05f,
            -6.903322e-05f,
            -5.2662344e-05f,
            -3.7609305e-05f,
            -2.38404e-05f,
            -1.1317795e-05f,
            0,
            1.015766e-05f,
            1.9202595e-05f,
            2.7184513e-05f,
            3.4154993e-05f,
            4.0167066e-05f,
            4.5274843e-05f,
            4.953312e-05f,
            5.299704e-05f,
            5.572175e-05f,
            5.7762092e-05f,
            5.917232e-05f,
            6.0005805e-05f,
            6.031483e-05f,
            6.015033e-05f,
            5.956171e-05f,
            5.859665e-05f,
            5.7300982e-05f,
            5.5718505e-05f,
            5.3890915e-05f,
            5.1857693e-05f,
            4.9656024e-05f,
            4.732076e-05f,
            4.488438e-05f,
            4.2376952e-05f,
            3.9826173e-05f,
            3.7257334e-05f,
            3.469338e-05f,
            3.215495e-05f,
            2.9660407e-05f,
            2.7225935e-05f,
            2.486559e-05f,
            2.2591395e-05f,
            2.0413427e-05f,
            1.8339913e-05f,
            1.6377344e-05f,
            1.45305685e-05f,
            1.2802914e-05f,
            1.1196297e-05f,
            9.711339e-06f,
            8.3474815e-06f,
            7.103101e-06f,
            5.975625e-06f,
            4.9616424e-06f,
            4.0570153e-06f,
            3.256984e-06f
        };

        // No filter
        private static float[] m_edgeMCFilter_coeffs_NoFilter =
        {   1
        };
        #endregion // Static
        /// <summary>
        /// Variables are not created here but in the ConstructVariables override.
        /// </summary>
        public GmskEdgePvT()
        {
        }

        /// <summary>
        /// The base variables are added first, so the base keys exist before this class adds its
        /// own.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            ConstructGsmEdgePvTSpecificVariables();
        }

        /// <summary>
        /// Adds each key once, with its default. Property getters cast Value directly, so each
        /// default fixes the type: RfSyncDelay must stay a double (0.0, not 0), and
        /// alphaOfAlphaQpsk must stay a float.
        /// </summary>
        private void ConstructGsmEdgePvTSpecificVariables()
        {
            Variables.Add(NameStrings.BurstType, GsmBurstType.NormalBurst);
            Variables.Add(NameStrings.TimeslotLength, GsmTimeSlotLength._157_156_Bits);
            Variables.Add(NameStrings.RfSyncDelay, 0.0); // us
            Variables.Add(NameStrings.BebopServer, null);
            Variables.Add(NameStrings.Carrier, GsmCarrier.GSM);
            Variables.Add(NameStrings.BurstAlign, GsmBurstAlign.Right);
            Variables.Add(NameStrings.CarrierBandpassFilter, GsmCarrierBandpassFilter.BandPassOff);
            Variables.Add(NameStrings.BurstSearchThreshold, -30.0);
            Variables.Add(NameStrings.BurstSearchAmplitudeDelta, 22.0);
            Variables.Add(NameStrings.TimeSlot, 0);
            Variables.Add(NameStrings.TimeSlotStateOn, true);
            Variables.Add(NameStrings.Tsc, 0);
            Variables.Add(NameStrings.TscStateAutoDet, true);
            Variables.Add(NameStrings.EventErrorId, EventErrorEnum.NoError);
            // -999 is the no-TSC sentinel, also written by FindBurstGsmEdge and DontFindBurs.
            Variables.Add(NameStrings.DetectedTsc, -999); // "--"
            Variables.Add(NameStrings.SyncWordFound, false);
            Variables.Add(NameStrings.ManualMethod, GsmManualMethod.TSC);
            Variables.Add(NameStrings.ManualMethodStateOn, false);
            Variables.Add(NameStrings.ManualModSchemeForNormal, GsmBurstMode.EdgeModeNormalQpsk);
            Variables.Add(NameStrings.ManualModSchemeForHsr, GsmBurstMode.EdgeModeHighSymbolRateQpsk);
            Variables.Add(NameStrings.TanAqpskAlpha, 1.0);
            Variables.Add(NameStrings.AqpskAutoDet, GsmIncludeExclude.Exclude);
            Variables.Add(NameStrings.ModSchemeAuto, true);
            #region edge evm variables

            // Variables for EDGE EVM Bebop
            Variables.Add("codeWordLength", 2);
            // Default for the variable only; ProcessResultsBebop sends the handler a tscSyncMode
            // derived from TscStateAutoDet instead.
            Variables.Add("tscSyncMode", 0x02);
            Variables.Add("demodEdgeSlotFlag", true);
            Variables.Add("demodGsmNormalSlotFlag", false);
            Variables.Add("demodGsmNormalVamos1SlotFlag", false);
            Variables.Add("demodGsmAccessSlotFlag", false);
            Variables.Add("demodGsmSyncSlotFlag", false);
            Variables.Add("demodEdgeNb16QamSlotFlag", false);
            Variables.Add("demodEdgeNb32QamSlotFlag", false);
            Variables.Add("demodEdgeHbQpskSlotFlag", false);
            Variables.Add("demodEdgeHb16QamSlotFlag", false);
            Variables.Add("demodEdgeHb32QamSlotFlag", false);
            Variables.Add("demodOscDLSlotFlag", false);
            Variables.Add("highSymbolRateModeFlag", false);
            Variables.Add("highSymbolRateFilterType", 0);
            Variables.Add("normalSymbolRateFilterType", 0);
            // A null default; the getter casts to float[], which null passes.
            Variables.Add("userDefinedFilterCoefNsrV", null);
            Variables.Add("SelectiveSyncForTscSyncFlag", false);
            Variables.Add("SSyncTsc_selectNb8PskSlotFlag", false);
            Variables.Add("SSyncTsc_selectNb16QamSlotFlag", false);
            Variables.Add("SSyncTsc_selectNb32QamSlotFlag", false);
            Variables.Add("SSyncTsc_selectHbQpskSlotFlag", false);
            Variables.Add("SSyncTsc_selectHb16QamSlotFlag", false);
            Variables.Add("SSyncTsc_selectHb32QamSlotFlag", false);
            Variables.Add("SSyncTsc_selectNbGmskSlotFlag", false);
            Variables.Add("SSyncTsc_selectAccessGmskSlotFlag", false);
            Variables.Add("SSyncTsc_selectSyncGmskSlotFlag", false);
            Variables.Add("SSyncTsc_selectNbOscDLSlotFlag", false);
            Variables.Add("SelectiveSyncForNonTscSyncFlag", false);
            Variables.Add("SSyncNonTsc_selectNsrGmskFlag", false);
            Variables.Add("SSyncNonTsc_selectNsr8PskFlag", false);
            Variables.Add("SSyncNonTsc_selectNsr16QamFlag", false);
            Variables.Add("SSyncNonTsc_selectNsr32QamFlag", false);
            Variables.Add("SSyncNonTsc_selectNsrOscDlFlag", false);
            Variables.Add("SSyncNonTsc_selectHsrQpskFlag", false);
            Variables.Add("SSyncNonTsc_selectHsr16QamFlag", false);
            Variables.Add("SSyncNonTsc_selectHsr32QamFlag", false);
            // These three keys have no property; ProcessResultsBebop forwards
            // freqEstMethodInTscSyncBlock and the two alpha keys to the handler by name.
            Variables.Add("freqEstMethodInTscSyncBlock", 0);
            Variables.Add("alphaOfAlphaQpsk", (float)1.0);
            Variables.Add("alphaQpskSymbolRotationInPiRad", (float)0.5);

            #endregion
        }

        /// <summary>
        /// The order matters. The base is initialized first, then InitializeVariables resets the
        /// measurement variables, then the demodulator handler is created if it is missing and its
        /// completion delegate is re-attached, and finally the filter-state flag is chosen from the
        /// hardware.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            InitializeVariables();

            // The demodulator handler is created once and kept across Initialize calls. Its
            // completion handler is attached here, in place of an earlier call's, and detached in
            // Dispose.
            if (m_Edge2Bebop == null)
            {
                // The handler is built in EDGE mode with this object's server and registered with
                // this object's array manager observer.
                bool isEdge = true;
                m_Edge2Bebop = new EdgeEvmBebopHandler(isEdge, this.BebopServer);
                m_Edge2Bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            }
            (m_Edge2Bebop as IMacEngine).Initialize(null);
            (m_Edge2Bebop as IMacEngine).Completed -= m_BebopCompletedEventHandler;
            // A new delegate is created on each call, so the detach just above must use the
            // previous field value before this assignment replaces it; otherwise, repeated
            // Initialize calls would leave several delegates attached.
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnBebopEdge2DoneNew),true);
            (m_Edge2Bebop as IMacEngine).Completed += m_BebopCompletedEventHandler;

            // For the previous HW, MC filter state creating was disallowed.
            if (IoUtils.HwRxCFreqAndPwrRangeSettable())
            {
                // Together with MultiCarrierFilterState, this flag decides whether
                // SetupForMultiCarrierFilter picks a filter table, whether FindBursts recomputes
                // the capture time from the magnitude array, and whether CopyBebopIQDataPoints
                // reads the filtered buffer.
                SingleCarrierFilterState = false;
            }
            else // for PXISG, MC filter state creation is carried out in FPGA's fast-path.
            {
                SingleCarrierFilterState = true;
            }
        }

        /// <summary>
        /// On explicit disposal, each handler is disabled and disposed; the completion delegate is
        /// detached from m_Edge2Bebop before it is disposed. Both references are cleared in every
        /// case, and then the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Bebop != null)
                {
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }

                if (m_Edge2Bebop != null)
                {
                    (m_Edge2Bebop as IMacEngine).Completed -= m_BebopCompletedEventHandler;
                    m_Edge2Bebop.Enabled = false;
                    m_Edge2Bebop.Dispose();
                }
            }

            m_Bebop = null;
            m_Edge2Bebop = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Resets settings on each Initialize: the step selection, the display margin, the expected
        /// burst width and slot time, RF burst triggering, and the demodulator flag variables.
        /// Values set earlier in these keys are overwritten. The tail-bit fields, MeasMode and the
        /// two alpha keys are left alone.
        /// </summary>
        private void InitializeVariables()
        {
            m_StepsToExecute = StepsToExecuteType.IqAcqAndBurstSync;

            Variables[NameStrings.DisplayMarginTime].Value = 0.0;
            double burstTimeWidth = GetTimeFromBurstType(this.BurstType);
            // The expected width is the burst time from GsmDefs.BurstTimes plus 2e-05, in the same
            // time unit, and it is fixed from the BurstType current at Initialize.
            Variables[NameStrings.ExpectedBurstWidthTime].Value = burstTimeWidth + 2e-05;
            Variables[NameStrings.ExpectedBurstSlotTime].Value = 0.000576923076923077; // for normal bursts
            Variables[NameStrings.TriggerSource].Value = Agilent.SA.MAC.PhysicsEnums.TriggerSource.RFBurst;

            // Variables for EDGE EVM Bebop
            Variables["codeWordLength"].Value = 2;
            Variables["tscSyncMode"].Value = 0x02;
            Variables["demodEdgeSlotFlag"].Value = true;
            Variables["demodGsmNormalSlotFlag"].Value = false;
            Variables["demodGsmNormalVamos1SlotFlag"].Value = false;
            Variables["demodGsmAccessSlotFlag"].Value = false;
            Variables["demodGsmSyncSlotFlag"].Value = false;
            Variables["demodEdgeNb16QamSlotFlag"].Value = false;
            Variables["demodEdgeNb32QamSlotFlag"].Value = false;
            Variables["demodEdgeHbQpskSlotFlag"].Value = false;
            Variables["demodEdgeHb16QamSlotFlag"].Value = false;
            Variables["demodEdgeHb32QamSlotFlag"].Value = false;
            Variables["demodOscDLSlotFlag"].Value = false;
            Variables["highSymbolRateModeFlag"].Value = false;
            Variables["highSymbolRateFilterType"].Value = 0;
            Variables["normalSymbolRateFilterType"].Value = 0;
            Variables["userDefinedFilterCoefNsrV"].Value = null;
            Variables["SelectiveSyncForTscSyncFlag"].Value = false;
            Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = false;
            Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = false;
            Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = false;
            Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = false;
            Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = false;
            Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = false;
            Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = false;
            Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = false;
            Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = false;
            Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = false;
            Variables["SelectiveSyncForNonTscSyncFlag"].Value = false;
            Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = false;
            Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = false;
            Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = false;
            Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = false;
            Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = false;
            Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = false;
            Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = false;
            Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = false;
            Variables["freqEstMethodInTscSyncBlock"].Value = 0;
        }

        /// <summary>
        /// Sizes the buffers this class owns after the base allocation, then binds the measurement,
        /// result and state DSP vectors to them. InitializeDspVectors must already have created
        /// those vectors.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // Need to alloc the new memory space because actual filtered points will increase due to pulse shape filter
            // Those memory spaces are shared and are used in this class only
            AllocSegment(m_iqRawDataForBebop, 2 * m_MaxAcqPoints);
            // Adds 2000 floats, which is 1000 complex points, of headroom over the interleaved
            // acquisition length for the filter output.
            AllocSegment(m_MCFilteredIqAcqData, MaxAcqPoints * 2 + 2000);


            int MaxNumTapOfMCFilter = 1; // "1" means the "no filter" case which uses only one tap.
            // Finds the longest normal-rate table. The result, which is at least 1, sizes the
            // filter state below.
            foreach (float[] filt in m_filters)
            {
                int numTapOfFilter = filt.Length;
                if (MaxNumTapOfMCFilter < numTapOfFilter)
                {
                    MaxNumTapOfMCFilter = numTapOfFilter;
                }
            }

            // The high-rate tables are counted only on hardware where the receiver frequency and
            // power range are not settable, which is the same case in which Initialize turns
            // SingleCarrierFilterState on.
            if (!IoUtils.HwRxCFreqAndPwrRangeSettable())
            {
                foreach (float[] filt in m_highrate_filters)
                {
                    int numTaoFilter = filt.Length;
                    if (MaxNumTapOfMCFilter < numTaoFilter)
                    {
                        MaxNumTapOfMCFilter = numTaoFilter;
                    }
                }
            }
            // "2 *" is multiplied because "complex" state is required
            AllocSegment(m_FilterStateArray, 2 * (MaxNumTapOfMCFilter + 10));

            // Scratch buffer for the measured I/Q that feeds the filter, two floats per point;
            // m_dspV_meas wraps it.
            AllocSegment(m_tempFloatIqBuffer, MaxAcqPoints * 2);
            m_dspV_meas.SetData(m_tempFloatIqBuffer, true);
            m_dspV_result.SetData(m_MCFilteredIqAcqData, true);
            m_dspV_state.SetData(m_FilterStateArray, true);
        }

        /// <summary>
        /// Create dsp vector objects that are used to apply Multi-Carrier filter
        /// Must be executed after m_MCFilteredIqAcqData and m_FilterStateArray are ready to set to
        /// corresponding vector objects
        /// </summary>
        protected override void InitializeDspVectors()
        {
            // The coefficient vector is created here but bound to a table later, in
            // SetupForMultiCarrierFilter.
            m_dspV_meas = new DspVector();
            m_dspV_result = new DspVector();
            m_dspV_state = new DspVector();
            m_dspV_lpf = new DspVector();
        }

        /// <summary>
        /// Binds m_dspV_lpf to a coefficient table chosen by sample rate, and sets the settle time
        /// to (taps - 1) sample intervals. With both filter states off, the settle time is 0.
        /// Example: the one-tap pass-through table gives 1 - 1 = 0 taps, and so also a settle time
        /// of 0.
        /// </summary>
        protected override void SetupForMultiCarrierFilter()
        {
            float MSA_EDGEEVM_TAPS = 0; // preset to be 0 because no filter

            if (MultiCarrierFilterState || SingleCarrierFilterState)
            {
                // Multi-carrier filter design modeling is dependent on the sampling rate
                double fs = 1.0 / m_IQAcqHandler.SampleInterval;

                // For 30.72msps, two filter types can be selected. For other sampling rates, only multi-carrier filter.
                if (Math.Abs(fs - 30.72e6) < 1.0)
                {
                    // At 30.72e6 the multi-carrier table is used whenever MultiCarrierFilterState
                    // is on; the low-pass table is used only when single-carrier filtering alone
                    // is active.
                    if (MultiCarrierFilterState)
                    {
                        m_dspV_lpf.SetData(m_edgeMCFilter_coeffs_30720kHzSmpl, false);
                    }
                    else
                    {
                        m_dspV_lpf.SetData(m_edgeLPFilter_coeffs_30720kHzSmpl, false);
                    }
                }
                else if (Math.Abs(fs - 5e6) < 1.0)
                {
                    m_dspV_lpf.SetData(m_edgeMCFilter_coeffs_5000kHzSmpl, false);
                }
                else if (Math.Abs(fs - 3.75e6) < 1.0)
                {
                    m_dspV_lpf.SetData(m_edgeMCFilter_coeffs_3750kHzSmpl, false);
                }
                else
                {
                    // Any other rate gets the one-tap table with coefficient 1, which passes the
                    // data through unchanged.
                    m_dspV_lpf.SetData(m_edgeMCFilter_coeffs_NoFilter, false);
                }

                // Taps minus one is the length of the filter's delay line, the same state length
                // that ApplyMultiCarrierFilter fills.
                MSA_EDGEEVM_TAPS = m_dspV_lpf.Points - 1;
                this.MultiCarrierFilterSettleTime = MSA_EDGEEVM_TAPS * m_IQAcqHandler.SampleInterval;
            }
            else
            {
                this.MultiCarrierFilterSettleTime = 0.0;
            }
        }

        /// <summary>
        /// Starts every result array at zero length and creates an empty map, so code that reads
        /// them between enabling and AllocateArray sees empty arrays rather than null.
        /// AllocateArray later sizes them to MaxNumOfBurstsToFind.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
            m_iqRawDataForBebop.Resize(0);

            m_BurstFoundArray = new bool[0];
            m_BurstModeArray = new int[0];
            m_BurstUsefulMaqSqArray = new double[0];
            m_BurstMidambleMaqSqArray = new double[0];
            m_BurstTailMaqSqArray = new double[0];
            m_EstimatedMagSqArray = new double[0];

            m_GsmT0ByBebopArray = new float[0];
            m_GsmTscIndexArray = new float[0];
            m_EstimatedRmsAmpArray = new float[0];

            m_BurstFoundIndexMap = new Hashtable();
            m_GsmBurstUsefulStartPointArray = new int[0];
            m_GsmBurstUsefulStopPointArray = new int[0];
            m_GsmBurstMidambleStartPointArray = new int[0];
            m_GsmBurstMidambleStopPointArray = new int[0];
            m_GsmDetectedModSchemeArray = new int[0];
            m_GsmDetectedTscArray = new int[0];
            m_GsmValidBurstForMaskArray = new bool[0];
        }

        /// <summary>
        /// Drops the result arrays and the map. A search needs PrepareResources and AllocateArray
        /// to run again before it can index them.
        /// </summary>
        public override void ReleaseResources()
        {
            base.ReleaseResources();

            m_BurstFoundArray = null;
            m_BurstModeArray = null;
            m_BurstUsefulMaqSqArray = null;
            m_BurstMidambleMaqSqArray = null;
            m_BurstTailMaqSqArray = null;
            m_EstimatedMagSqArray = null;

            m_GsmT0ByBebopArray = null;
            m_GsmTscIndexArray = null;
            m_EstimatedRmsAmpArray = null;

            m_BurstFoundIndexMap = null;
            m_GsmBurstUsefulStartPointArray = null;
            m_GsmBurstUsefulStopPointArray = null;
            m_GsmBurstMidambleStartPointArray = null;
            m_GsmBurstMidambleStopPointArray = null;
            m_GsmDetectedModSchemeArray = null;
            m_GsmDetectedTscArray = null;
            m_GsmValidBurstForMaskArray = null;
        }

        /// <summary>
        /// Sizes every slot-indexed and found-order array to MaxNumOfBurstsToFind, which is also
        /// the bound that the search loops rely on when indexing them.
        /// </summary>
        protected override void AllocateArray()
        {
            base.AllocateArray();
            Utilities.AllocateArray<bool>(ref m_BurstFoundArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<int>(ref m_BurstModeArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<double>(ref m_BurstUsefulMaqSqArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<double>(ref m_BurstMidambleMaqSqArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<double>(ref m_BurstTailMaqSqArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<double>(ref m_EstimatedMagSqArray, MaxNumOfBurstsToFind);

            Utilities.AllocateArray<float>(ref m_GsmT0ByBebopArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<float>(ref m_EstimatedRmsAmpArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<float>(ref m_GsmTscIndexArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<int>(ref m_GsmBurstUsefulStartPointArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<int>(ref m_GsmBurstUsefulStopPointArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<int>(ref m_GsmBurstMidambleStartPointArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<int>(ref m_GsmBurstMidambleStopPointArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<int>(ref m_GsmDetectedModSchemeArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<int>(ref m_GsmDetectedTscArray, MaxNumOfBurstsToFind);
            Utilities.AllocateArray<bool>(ref m_GsmValidBurstForMaskArray, MaxNumOfBurstsToFind);
        }

        /// <summary>
        /// When the final trigger delay state is on, copies the final delay into the acquisition
        /// handler and turns its delay on. When it is off, the handler's delay settings are left as
        /// they are.
        /// </summary>
        protected override void SetupPreTrigger()
        {
            base.SetupPreTrigger();

            if ((bool)Variables["FinalTriggerDelayState"].Value)
            {
                m_IQAcqHandler.Variables["TriggerDelayState"].Value = true;
                m_IQAcqHandler.Variables["TriggerDelay"].Value = (double)Variables["FinalTriggerDelay"].Value;
            }
        }

        /// <summary>
        /// After acquisition, runs ProcessResults under m_lock for the three sync types handled
        /// here. An aborted run returns without processing, and any other sync type is ignored.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            if (m_Aborted)
            {
                return;
            }

            // got I-Q data, so execute DSP stuff on them
            switch (BurstSync)
            {
                case BurstSyncType.Symbol:
                case BurstSyncType.RFAmptd:
                case BurstSyncType.None:
                    lock (m_lock)
                    {
                        ProcessResults();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Initial burst search settings: edge triggering, the T0 tolerance as hold-off, and up to
        /// 100 attempts. FindBurstGsmEdge later switches the search to hybrid triggering, and
        /// SetBurstSpec restores edge triggering on the next search.
        /// </summary>
        protected override void InitializeBurstSpec()
        {
            m_burstSearchMop.TrigMode = BurstSearchMop.TrigModeEnum.TRIGedge;

            m_burstSearchMop.TrigHoldOff = T0_DELAY_TOLERANCE;
            m_burstSearchMop.Attempts = 100;
            // Added to search a reference position using a RefValue on the higher edge of the burst and Slope of waves in NB.
            m_burstSearchMop.AlwaysCalcSlope = AlwaysCalcSlope;
        }

        /// <summary>
        /// Builds the demodulator's input and parameters for a symbol-sync run, then starts it. The
        /// GMSK slot-type flags come from BurstType, the auto-detect states and MeasMode; the
        /// remaining flags, filter types, selective-sync choices and tail bits are copied from this
        /// object. FindBurstGsmEdge reads the T0 and TSC arrays right after this returns, so it
        /// relies on OnBebopEdge2DoneNew having filled them by then.
        /// </summary>
        protected virtual void ProcessResultsBebop()
        {
            if (m_Aborted)
            {
                return;
            }

            if (BurstSync != BurstSyncType.Symbol)
            {
                // The assert reports the call, but processing continues.
                AssertUtil.DebugAssert(Name, false, "ProcessResultsBebop() is called when sync type is not Symbol");
            }

            // Rate sent to the handler, derived from the acquisition's sample interval.
            double sampFreqHz = 1.0 / m_IQAcqHandler.SampleInterval;
            // Symbol rate sent to the handler; OnBebopEdge2DoneNew uses the same value to size its
            // half-symbol T0 shift.
            double symRateHz = 270833.333333333333; // sps
            // Fills m_iqRawDataForBebop and sets BebopInputOffsetPoints, which OnBebopEdge2DoneNew
            // later adds back to each T0.
            CopyBebopIQDataPoints();

            if (m_Aborted)
            {
                return;
            }

            // construct the flags
            bool edgeFlag = false;
            bool gsmNormal = false;
            bool gsmNormalVamos1 = false;
            bool gsmSync = false;
            bool gsmAccess = false;

            // Example: NormalBurst in EDGE mode without normal auto detection takes the GMSK,
            // VAMOS1 and 8PSK flags from the variables, and VAMOS1 additionally requires
            // m_IsEdgeEvo. With normal auto detection, all three are forced true. Sync and access
            // bursts set just their own flag.
            switch (BurstType)
            {
                case GsmBurstType.NormalBurst:
                case GsmBurstType.EdgeCombinedBurst:
                case GsmBurstType.EdgeMixBurst:
                    if (m_NormalBurstAutoDetected) 
                    {
                        gsmNormal = true;
                        gsmNormalVamos1 = true;
                        edgeFlag = true;
                    }
                    else if (MeasMode == MeasModeEnum.GMSK) 
                    {
                        gsmNormal = true;
                    } 
                    else if (MeasMode == MeasModeEnum.EDGE)
                    {
                        bool demodGsmNormalSlotFlag = (bool)(Variables["demodGsmNormalSlotFlag"].Value);
                        bool demodGsmNormalVamos1SlotFlag = (bool)(Variables["demodGsmNormalVamos1SlotFlag"].Value) && m_IsEdgeEvo;
                        bool demodEdgeSlotFlag = (bool)(Variables["demodEdgeSlotFlag"].Value);
 
                        gsmNormal = demodGsmNormalSlotFlag;
                        gsmNormalVamos1 = demodGsmNormalVamos1SlotFlag;
                        edgeFlag = demodEdgeSlotFlag;
                    }
                    break;
                case GsmBurstType.SynchronizationBurst:
                    gsmSync = true;                    
                    break;
                case GsmBurstType.AccessBurst:
                    gsmAccess = true;
                    break;
            }
            
            // tscSyncMode sent to the handler: 0 when TscStateAutoDet is on, and 6 when it is off,
            // in which case manualTscIndex carries Tsc. The TscSyncMode property is not used here.
            int subMode = 0;
            if (!TscStateAutoDet)
            {
                subMode = 6; // sync on all TSCs
            }
            // The handler gets the interleaved buffer, and AcquisitionPoints counts complex
            // points, so it is half the float length.
            m_Edge2Bebop.Variables["Data"].Value = m_iqRawDataForBebop;
            m_Edge2Bebop.Variables["AcquisitionPoints"].Value = m_iqRawDataForBebop.Length / 2;
            m_Edge2Bebop.Variables["samplingFrequency"].Value = (float)sampFreqHz;
            m_Edge2Bebop.Variables["symbolRate"].Value = symRateHz;
            m_Edge2Bebop.Variables["samplesPerSymbol"].Value = 4; // usually 4 samples per symbol for VSA
            // This later assignment replaces the float value written above, so the handler ends up
            // with the rate as a double.
            m_Edge2Bebop.Variables["samplingFrequency"].Value = sampFreqHz;
            m_Edge2Bebop.Variables["slotSyncMode"].Value = 0; // Only explicit sync search mode exists in PXI MSA version
            m_Edge2Bebop.Variables["spectralInversionFlag"].Value = false; // no spectral inversion
            m_Edge2Bebop.Variables["manualTscIndex"].Value = Tsc; // used only for explicit sync search
            m_Edge2Bebop.Variables["tscSyncMode"].Value = subMode;
            m_Edge2Bebop.Variables["manualSlotIndex"].Value = 0; // not used in actual MSA

            // T0 is requested for every slot, which the per-slot T0 array read in
            // OnBebopEdge2DoneNew depends on.
            m_Edge2Bebop.Variables["calculateAllGsmT0Flag"].Value = true;

            // Estimated carrier power needs per-burst RMS amplitudes, so fast T0 mode is turned
            // off and all ECP values are requested; otherwise only the fast T0 path is requested.
            if (m_IsEstimatedCarrierPwrMode)
            {
                m_Edge2Bebop.Variables["fastT0ModeFlag"].Value = false;
                m_Edge2Bebop.Variables["calculateAllEcpFlag"].Value = true;
            }
            else
            {
                m_Edge2Bebop.Variables["fastT0ModeFlag"].Value = true;
                m_Edge2Bebop.Variables["calculateAllEcpFlag"].Value = false;
            }

            m_Edge2Bebop.Variables["demodEdgeSlotFlag"].Value = edgeFlag;
            m_Edge2Bebop.Variables["demodGsmNormalSlotFlag"].Value = gsmNormal;
            m_Edge2Bebop.Variables["demodGsmNormalVamos1SlotFlag"].Value = gsmNormalVamos1;
            m_Edge2Bebop.Variables["demodGsmSyncSlotFlag"].Value = gsmSync;
            m_Edge2Bebop.Variables["demodGsmAccessSlotFlag"].Value = gsmAccess;
            m_Edge2Bebop.Variables["burstThresholdInDB"].Value = BurstSearchThreshold;
            m_Edge2Bebop.Variables["multiCarrierTolerantFilterOnFlag"].Value = false;
            m_Edge2Bebop.Variables["tscSyncMode"].Value = subMode;
            m_Edge2Bebop.Variables["codeWordLength"].Value = Variables["codeWordLength"].Value;
            m_Edge2Bebop.Variables["demodEdgeSlotFlag"].Value = Variables["demodEdgeSlotFlag"].Value;
            m_Edge2Bebop.Variables["demodEdgeNb16QamSlotFlag"].Value = Variables["demodEdgeNb16QamSlotFlag"].Value;
            m_Edge2Bebop.Variables["demodEdgeNb32QamSlotFlag"].Value = Variables["demodEdgeNb32QamSlotFlag"].Value;
            m_Edge2Bebop.Variables["demodEdgeHbQpskSlotFlag"].Value = Variables["demodEdgeHbQpskSlotFlag"].Value;
            m_Edge2Bebop.Variables["demodEdgeHb16QamSlotFlag"].Value = Variables["demodEdgeHb16QamSlotFlag"].Value;
            m_Edge2Bebop.Variables["demodEdgeHb32QamSlotFlag"].Value = Variables["demodEdgeHb32QamSlotFlag"].Value;
            // AQPSK demodulation is offered only when m_IsEdgeEvoOsc is set and AqpskAutoDet is
            // Include. The alpha sent is converted from the tangent form held in TanAqpskAlpha.
            if (m_IsEdgeEvoOsc && AqpskAutoDet == GsmIncludeExclude.Include) {
                m_Edge2Bebop.Variables["demodOscDLSlotFlag"].Value = Variables["demodOscDLSlotFlag"].Value;
                m_Edge2Bebop.Variables["alphaOfAlphaQpsk"].Value = (float)GsmDefs.calcOldAqpskAlphaFromTanAlpha(TanAqpskAlpha);
                m_Edge2Bebop.Variables["alphaQpskSymbolRotationInPiRad"].Value = Variables["alphaQpskSymbolRotationInPiRad"].Value;
            } else {
                m_Edge2Bebop.Variables["demodOscDLSlotFlag"].Value = false;
            }
            m_Edge2Bebop.Variables["highSymbolRateModeFlag"].Value = Variables["highSymbolRateModeFlag"].Value;
            // Cast to int before forwarding, so the variable must already hold an int.
            m_Edge2Bebop.Variables["highSymbolRateFilterType"].Value = (int)Variables["highSymbolRateFilterType"].Value;
            m_Edge2Bebop.Variables["normalSymbolRateFilterType"].Value = Variables["normalSymbolRateFilterType"].Value;
            m_Edge2Bebop.Variables["userDefinedFilterCoefNsrV"].Value = Variables["userDefinedFilterCoefNsrV"].Value;
            m_Edge2Bebop.Variables["SelectiveSyncForTscSyncFlag"].Value = Variables["SelectiveSyncForTscSyncFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;
            m_Edge2Bebop.Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;
            m_Edge2Bebop.Variables["SelectiveSyncForNonTscSyncFlag"].Value = Variables["SelectiveSyncForNonTscSyncFlag"].Value;
            m_Edge2Bebop.Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;
            m_Edge2Bebop.Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;
            m_Edge2Bebop.Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;
            m_Edge2Bebop.Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;
            m_Edge2Bebop.Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;
            m_Edge2Bebop.Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;
            m_Edge2Bebop.Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;
            m_Edge2Bebop.Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;
            m_Edge2Bebop.Variables["freqEstMethodInTscSyncBlock"].Value = Variables["freqEstMethodInTscSyncBlock"].Value;

            // Tail-bit strings are set as handler properties rather than through its Variables.
            m_Edge2Bebop.TailBitsNB8PSK_1 = TailBitsNB8PSK_1;
            m_Edge2Bebop.TailBitsNB8PSK_2 = TailBitsNB8PSK_2;
            m_Edge2Bebop.TailBitsNB16QAM_1 = TailBitsNB16QAM_1;
            m_Edge2Bebop.TailBitsNB16QAM_2 = TailBitsNB16QAM_2;
            m_Edge2Bebop.TailBitsNB32QAM_1 = TailBitsNB32QAM_1;
            m_Edge2Bebop.TailBitsNB32QAM_2 = TailBitsNB32QAM_2;
            m_Edge2Bebop.TailBitsHBQPSK_1 = TailBitsHBQPSK_1;
            m_Edge2Bebop.TailBitsHBQPSK_2 = TailBitsHBQPSK_2;
            m_Edge2Bebop.TailBitsHB16QAM_1 = TailBitsHB16QAM_1;
            m_Edge2Bebop.TailBitsHB16QAM_2 = TailBitsHB16QAM_2;
            m_Edge2Bebop.TailBitsHB32QAM_1 = TailBitsHB32QAM_1;
            m_Edge2Bebop.TailBitsHB32QAM_2 = TailBitsHB32QAM_2;

            // Starts the demodulator; its Completed event runs OnBebopEdge2DoneNew.
            m_Edge2Bebop.ExecuteTask();
        }

        /// <summary>
        /// With symbol sync, a burst found without its sync word (EventErrorId SyncNotFound) does
        /// not update the burst timing. Every other case keeps the base decision.
        /// </summary>
        protected override bool NeedToUpdateBurstTimingInfo(bool burstFound)
        {
            bool baseNeedUpdate = base.NeedToUpdateBurstTimingInfo(burstFound);

            if (baseNeedUpdate && (BurstSync == BurstSyncType.Symbol))
            {
                if (EventErrorId == EventErrorEnum.SyncNotFound)
                {
                    baseNeedUpdate = false;
                }
                else
                {
                    baseNeedUpdate = true;
                }
            }

            return baseNeedUpdate;
        }
        /// <summary>
        /// Searches magSqArray for bursts on the slot grid and fills the slot-indexed and
        /// found-order arrays. It rejects empty or sub-noise captures, finds a first burst past the
        /// display margin, presets burst modes, and walks the capture one slot at a time, giving
        /// each burst a slot index. With symbol sync it then runs the demodulator and checks TSCs.
        /// Finally it derives part ranges, powers, the first-burst width, TSCs and the mask.
        /// </summary>
        protected void FindBurstGsmEdge(ArraySegmentEx<float> magSqArray, double entireCaptureTime, out bool burstFound, out bool syncWordFound, out int numOfBurstsFound)
        {
            syncWordFound = false;
            burstFound = false;
            // Cleared here so that CalculateGsmBurstWidth can record the first width measured in
            // this search.
            m_Gsm1stBurstWidthPoint = 0;
            m_Gsm1stBurstWidthTime = 0.0;

            int numPoints = magSqArray.Length;
            // An empty capture reports nothing found, and no arrays are touched.
            if (numPoints == 0)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }

            // where is the burst - is it above the noise?
            double maxMagSq = Agilent.SA.Dsp.MathUtilities.Max(magSqArray);
            // The peak is converted to dBm with LIMIT_LEVEL so it can be compared with NoiseFloor.
            maxMagSq = m_slopeMop.magSqTodBm(maxMagSq, LIMIT_LEVEL);

            // Make sure the signal is above the noisefloor
            if (maxMagSq < NoiseFloor)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }

            // Times are converted to points with Convert.ToInt32, which rounds to the nearest
            // integer and sends exact halves to the even neighbour.
            int displayMarginPoints = Convert.ToInt32(DisplayMarginTime / m_IQAcqHandler.SampleInterval);
            int extraHeadingCapturePoints = Convert.ToInt32(ExtraHeadingCaptureTime / m_IQAcqHandler.SampleInterval);
            int expectedBurstSlotPoints = Convert.ToInt32(ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval);
            // Allowed early and late deviation, in points, of a later burst from its expected slot
            // start; used below when later bursts are given slot indices.
            GsmPvTDefs.BurstToleranceTime burstTol = GsmPvTDefs.GetBurstToleranceTime(BurstSync, BurstType);
            int toleranceBack = Convert.ToInt32(burstTol.Negative / m_IQAcqHandler.SampleInterval);
            int toleranceForward = Convert.ToInt32(burstTol.Positive / m_IQAcqHandler.SampleInterval);


            // The first search starts at the display margin, so the first burst taken leaves room
            // for a margin before it.
            SetBurstSpec();
            numOfBurstsFound = 0;
            int burstStartPoint = -1;
            m_burstSearchMop.Offset = displayMarginPoints;
            m_burstSearchMop.operate(magSqArray, entireCaptureTime);
            if (m_burstSearchMop.R_error == BurstSearchMop.ErrorTypeEnum.BurstFound)
            {
                burstStartPoint = m_burstSearchMop.R_start;
            }

            // No burst, or a first burst inside the leading margin, ends the search with nothing
            // found; the per-slot arrays keep their previous contents.
            if ((burstStartPoint == -1) || (burstStartPoint < displayMarginPoints))
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }

            // Every slot is reset and given a preset burst mode before the slot search. With
            // symbol sync and auto detection the presets are Auto, and they are replaced after the
            // demodulator run.
            for (int i = 0; i < m_BurstFoundArray.Length; i++)
            {
                m_BurstFoundArray[i] = false;
                m_BurstUsefulMaqSqArray[i] = 0.0;
                m_BurstMidambleMaqSqArray[i] = 0.0;
                m_BurstTailMaqSqArray[i] = 0.0;

                if (BurstSync != BurstSyncType.Symbol)
                {
                    switch (BurstType)
                    {
                        case GsmBurstType.NormalBurst:
                            // RF amplitude sync with ModSchemeAuto leaves the slot Auto;
                            // FindBursts then reports ModSchemeAutoDetNotAvailable for a found
                            // burst.
                            if (BurstSync == BurstSyncType.RFAmptd && ModSchemeAuto)
                            {
                                m_BurstModeArray[i] = (int)GsmBurstMode.Auto;
                            }
                            else if (m_measMode == MeasModeEnum.EDGE)
                            {
                                m_BurstModeArray[i] = (int)ManualModSchemeForNormal;
                            }
                            else
                            {
                                m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                            }
                            break;
                        case GsmBurstType.AccessBurst:
                            m_BurstModeArray[i] = (int)GsmBurstMode.Access;
                            break;
                        case GsmBurstType.SynchronizationBurst:
                            m_BurstModeArray[i] = (int)GsmBurstMode.Sync;
                            break;
                        // Outside EDGE mode, an EdgeCombinedBurst slot keeps whatever mode it held
                        // before.
                        case GsmBurstType.EdgeCombinedBurst:
                            if (m_measMode == MeasModeEnum.EDGE)
                            {
                                m_BurstModeArray[i] = (int)ManualModSchemeForHsr;
                            }
                            break;
                        default:
                            m_BurstModeArray[i] = (int)GsmBurstMode.Auto;
                            break;
                    }
                }
                else
                {
                    // Symbol BurstSync
                    if (m_NormalBurstAutoDetected || m_HighRateBurstAutoDetected)
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Auto;
                    }
                    else
                    {
                        switch (BurstType)
                        {
                            case GsmBurstType.NormalBurst:
                                if (m_measMode == MeasModeEnum.EDGE)
                                {
                                    // Auto Det is not selected
                                    bool gsmNormalFlag = (bool)Variables["demodGsmNormalSlotFlag"].Value;
                                    bool edgeFlag = (bool)Variables["demodEdgeSlotFlag"].Value;
                                    bool edgeNb16QamFlag = (bool)Variables["demodEdgeNb16QamSlotFlag"].Value;
                                    bool edgeNb32QamFlag = (bool)Variables["demodEdgeNb32QamSlotFlag"].Value;
                                    bool oscDlFlag = (bool)Variables["demodOscDLSlotFlag"].Value;

                                    // The slot stays Auto unless the manual method is ModScheme.
                                    // In that case the first set flag wins, in the order 8PSK,
                                    // GMSK, 16QAM, 32QAM, AQPSK. Example: with both the 8PSK and
                                    // the GMSK flag set, the slot becomes EdgeModeNormalQpsk.
                                    m_BurstModeArray[i] = (int)GsmBurstMode.Auto;
                                    if (ManualMethodStateOn && (ManualMethod == GsmManualMethod.ModScheme))
                                    {
                                        if (edgeFlag)
                                        {
                                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQpsk;
                                        }
                                        else if (gsmNormalFlag)
                                        {
                                            m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                                        }
                                        else if (edgeNb16QamFlag)
                                        {
                                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQam16;
                                        }
                                        else if (edgeNb32QamFlag)
                                        {
                                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQam32;
                                        }
                                        else if (oscDlFlag)
                                        {
                                            m_BurstModeArray[i] = (int)GsmBurstMode.Edge_AQPSK_OSC;
                                        }
                                    }
                                }
                                else
                                {
                                    m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                                }
                                break;
                            case GsmBurstType.AccessBurst:
                                m_BurstModeArray[i] = (int)GsmBurstMode.Access;
                                break;
                            case GsmBurstType.SynchronizationBurst:
                                m_BurstModeArray[i] = (int)GsmBurstMode.Sync;
                                break;
                            case GsmBurstType.EdgeCombinedBurst:
                                {
                                    // Outside EDGE mode, the continue leaves this slot's mode
                                    // unchanged, as in the non-symbol branch.
                                    if (m_measMode != MeasModeEnum.EDGE) continue;
                                    // Auto Det is not selected
                                    bool edgeHbQpskFlag = (bool)Variables["demodEdgeHbQpskSlotFlag"].Value;
                                    bool edgeHb16QamFlag = (bool)Variables["demodEdgeHb16QamSlotFlag"].Value;
                                    bool edgeHb32QamFlag = (bool)Variables["demodEdgeHb32QamSlotFlag"].Value;

                                    // Only the manual ModScheme method gives a fixed high-rate
                                    // mode, with the first set flag winning; otherwise the slot is
                                    // Auto.
                                    if (edgeHbQpskFlag && ManualMethodStateOn && (ManualMethod == GsmManualMethod.ModScheme))
                                    {
                                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQpsk;
                                    }
                                    else if (edgeHb16QamFlag && ManualMethodStateOn && (ManualMethod == GsmManualMethod.ModScheme))
                                    {
                                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQam16;
                                    }
                                    else if (edgeHb32QamFlag && ManualMethodStateOn && (ManualMethod == GsmManualMethod.ModScheme))
                                    {
                                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQam32;
                                    }
                                    else
                                    {
                                        m_BurstModeArray[i] = (int)GsmBurstMode.Auto;
                                    }
                                }
                                break;
                            default:
                                m_BurstModeArray[i] = (int)GsmBurstMode.Auto;
                                break;
                        }
                    }
                }
            }

            // The last slot is assumed valid until the slot grid below, or
            // CalculateLatestDisplayStartPoint, shows it lacks its margin. The map is rebuilt from
            // scratch for this search.
            m_IsLastSlotValid = true;
            m_BurstFoundIndexMap.Clear();

            //-----Normal Search for Trigger Interval------------------
            int w0 = burstStartPoint % expectedBurstSlotPoints;
            // w0 is the first burst's offset within the slot grid, and the slot walk starts there.
            // If it leaves less than a margin before the slot edge, the walk starts one slot later
            // and the last slot is marked invalid. If the space after it is too short, only the
            // flag is cleared. Example: slot 2000, margin 500, first burst at 4300 gives w0 = 300,
            // so the walk starts at 2300.
            if (w0 < displayMarginPoints)
            {
                w0 += expectedBurstSlotPoints;
                m_IsLastSlotValid = false;
            }
            else
            {
                int w1 = expectedBurstSlotPoints - w0;
                if (w1 < displayMarginPoints)
                {
                    m_IsLastSlotValid = false;
                }
            }

            // Hybrid triggering is used for the slot walk; SetBurstSpec restores edge triggering
            // on the next search.
            m_burstSearchMop.TrigMode = BurstSearchMop.TrigModeEnum.TRIGhybrid;
            int burstSlotOffset1 = 0;
            int burstSlotOffset0 = 0;
            int accumulatedBurstWidthPoints = 0;
            int startTrgPoint = w0;
            // Latest start a burst may have and still leave a slot plus a margin in the capture.
            // Example: 20000 points, slot 2000 and margin 500 give 20000 - 2000 - 500 - 1 = 17499.
            int magSqArrayLastPoint = numPoints - expectedBurstSlotPoints - displayMarginPoints - 1;
            // Each pass searches one slot window starting at startTrgPoint. The count bounds the
            // slots visited, not the bursts found, and the loop also stops once a full slot no
            // longer fits in the capture.
            for (int cnt = 0; cnt < MaxNumOfBurstsToFind && ((startTrgPoint + expectedBurstSlotPoints) < magSqArray.Length); cnt++)
            {
                // Search a burst using spacing triggering
                m_burstSearchMop.Offset = startTrgPoint;
                // R_start is where the search found the next burst from Offset onward; it can lie
                // beyond the current window.
                m_burstSearchMop.operate(magSqArray, entireCaptureTime);
                int burstSearchSectionStart = startTrgPoint;
                int burstSearchSectionEnd = startTrgPoint + expectedBurstSlotPoints;
                if (m_burstSearchMop.R_error == BurstSearchMop.ErrorTypeEnum.BurstFound)
                {
                    // A burst outside the window is not taken. A burst before the window advances
                    // the walk by one slot, and a burst beyond it skips all the whole slots in
                    // between, counting them against the loop. Example: window start 2300, slot
                    // 2000, burst at 6500 gives (6500 - 2300) / 2000 = 2, so the next window
                    // starts at 6300 and cnt rises by 2 in total.
                    if (m_burstSearchMop.R_start < burstSearchSectionStart || burstSearchSectionEnd < m_burstSearchMop.R_start)
                    {
                        int multiple = 1;
                        if (burstSearchSectionEnd < m_burstSearchMop.R_start)
                        {
                            multiple = (m_burstSearchMop.R_start - startTrgPoint) / expectedBurstSlotPoints;
                        }

                        startTrgPoint = startTrgPoint + expectedBurstSlotPoints * multiple;
                        cnt = cnt + multiple - 1;
                        continue;
                    }

                    // CalculateBurstWidth
                    CalculateGsmBurstWidth(expectedBurstSlotPoints, numOfBurstsFound, ref accumulatedBurstWidthPoints);
                    // CalculateGsmBurstWidth has just stored this burst at index numOfBurstsFound.
                    // A burst too close to either end is dropped without being counted, so the
                    // next accepted burst overwrites that entry.
                    int burstStart = m_BurstStartPoint[numOfBurstsFound];
                    if (burstStart < displayMarginPoints || burstStart > magSqArrayLastPoint)
                    {
                        startTrgPoint += expectedBurstSlotPoints;
                        continue;
                    }

                    bool isBurstSlot = true;
                    // Find the current burst slot index
                    if (numOfBurstsFound == 0)
                    {
                        // The first accepted burst's slot index is its distance from the grid
                        // start, in whole slots. Example: burst at 6350, w0 = 2300, slot 2000
                        // gives 4050 / 2000 = 2, so it is slot 2, and burstSlotOffset0 keeps 2 as
                        // the base for later bursts.
                        int curBurstIndex = (burstStart - w0) / expectedBurstSlotPoints;
                        burstSlotOffset1 += curBurstIndex;
                        burstSlotOffset0 = burstSlotOffset1;
                    }
                    else
                    {
                        // A later burst is matched against the expected starts
                        // m_BurstStartPoint[0] + k slots, for k from 1 upward. At the first
                        // expected start not before the burst, a burst less than toleranceBack
                        // early gets slot base + k. Otherwise, from k = 2, a burst less than
                        // toleranceForward past the previous expected start gets base + k - 1.
                        // Anything else is not a slot. Example: base 2, first burst 6350, slot
                        // 2000, tolerance 50: a burst at 8340 is 10 early, so slot 3.
                        int lastBurstStart = m_BurstStartPoint[0] + expectedBurstSlotPoints;
                        for (int cntChk = 1; cntChk <= MaxNumOfBurstsToFind; cntChk++)
                        {
                            if (burstStart <= lastBurstStart)
                            {
                                int slotPntDiffSum = lastBurstStart - burstStart;
                                if (cntChk < MaxNumOfBurstsToFind && slotPntDiffSum < toleranceBack)
                                {
                                    // Bust slot index = burstSlotOffset1 + (BurstSlotIndex for searched burst using spacing triggering(To be found))
                                    burstSlotOffset1 = burstSlotOffset0 + cntChk;
                                    break;
                                }
                                else if (cntChk > 1 && (burstStart - (lastBurstStart - expectedBurstSlotPoints)) < toleranceForward)
                                {
                                    // Bust slot index = burstSlotOffset1 + (BurstSlotIndex for searched burst using spacing triggering(To be found))
                                    burstSlotOffset1 = burstSlotOffset0 + cntChk - 1;
                                    break;
                                }
                                else
                                {
                                    isBurstSlot = false;
                                    break;
                                }
                            }
                            lastBurstStart += expectedBurstSlotPoints;
                        }
                    }

                    // Slots at or beyond the array length are dropped. An accepted burst is
                    // flagged by slot, and its found order is mapped to that slot.
                    if (isBurstSlot)
                    {
                        if (burstSlotOffset1 < m_BurstFoundArray.Length)
                        {
                            m_BurstFoundArray[burstSlotOffset1] = true;
                            m_BurstFoundIndexMap.Add(numOfBurstsFound, burstSlotOffset1);
                            numOfBurstsFound = numOfBurstsFound + 1;
                        }
                    }
                    // The next window starts one slot after this burst's measured start, so the
                    // grid follows the bursts as they are found.
                    startTrgPoint = burstStart + expectedBurstSlotPoints;
                }
                else
                {
                    startTrgPoint += expectedBurstSlotPoints;
                }
            }
            //-----Normal Search for Trigger Interval------------------

            m_GsmSelectedBurstIndex = -1;
            // -1 marks no selection, and both stay -1 unless a burst is found.
            m_GsmSelectedSlotIndex = -1;
            int detectedTscOfTheFirstLookSlot = -999;
            if (numOfBurstsFound > 0)
            {
                // With a time slot selected, the search succeeds only if that slot holds a burst;
                // otherwise any found burst is enough.
                if (TimeSlotStateOn)
                {
                    if (TimeSlot >= 0 && TimeSlot < m_BurstFoundArray.Length && m_BurstFoundArray[TimeSlot])
                    {
                        burstFound = true;
                    }
                    else
                    {
                        burstFound = false;
                    }
                }
                else
                {
                    burstFound = true;
                }

                if (burstFound && (BurstSync == BurstSyncType.Symbol))
                {
                    // With symbol sync, the demodulator runs and then the returned TSCs are
                    // checked. With TimeSlotStateOn, allTSCsOK follows the selected slot's TSC;
                    // without it, a failed check also sets the selected slot to -1.
                    ProcessResultsBebop();
                    bool allTSCsOK = false;
                    bool firstLookSlotTscIsOK = false;
                    m_GsmSelectedSlotIndex = ExmineReturnedTSCs(out firstLookSlotTscIsOK, out allTSCsOK,
                        out detectedTscOfTheFirstLookSlot);
                    // MapFromSlotIndexToBurstIndex turns the slot index into the found-order index
                    // used by the point arrays; -1 stays -1.
                    m_GsmSelectedBurstIndex = MapFromSlotIndexToBurstIndex(m_GsmSelectedSlotIndex);

                    if (allTSCsOK)
                    {
                        syncWordFound = true;
                    }
                    else
                    {
                        syncWordFound = false;
                    }

                }
                else // when burst sync is not symbol
                {
                    m_GsmSelectedSlotIndex = GetSelectedSlotIndex();
                    m_GsmSelectedBurstIndex = MapFromSlotIndexToBurstIndex(m_GsmSelectedSlotIndex);
                    syncWordFound = false;
                }
            }
            else
            {
                burstFound = false;
                syncWordFound = false;
            }

            // Ranges and powers are computed for searches without symbol sync, and for symbol sync
            // only when the sync word was found. In the other case the power arrays stay at the
            // zeros set above, and the point arrays keep their earlier values.
            if ((burstFound && (BurstSync == BurstSyncType.Symbol) && syncWordFound)
                || (BurstSync != BurstSyncType.Symbol))
            {
                // else if statement is added to get T0 for EDGE evo slots.
                int midamble_TimeLengthPoint;
                for (int i = 0; i < numOfBurstsFound; i++)
                {
                    int burstUsefulT0 = 0;
                    int burstUsefulStart = 0;
                    int burstUsefulStop = 0;
                    int burstTail1Start = 0;
                    int burstTail1Stop = 0;
                    int burstTail2Start = 0;
                    int burstTail2Stop = 0;
                    int burstMidT0 = 0;
                    int burstMidStart = 0;
                    int burstMidStop = 0;

                    // RF amplitude sync centres the useful and midamble parts on the middle of the
                    // measured burst, then replaces the stored start and width with those of the
                    // useful part.
                    if (BurstSync == BurstSyncType.RFAmptd)
                    {
                        CalculateStartStopPointOfUsefulPart(m_BurstStartPoint[i], m_BurstWidthPoint[i], out burstUsefulT0, out burstUsefulStart, out burstUsefulStop);
                        CalculateStartStopPointOfMidamblePart(m_BurstStartPoint[i], m_BurstWidthPoint[i], out burstMidT0, out burstMidStart, out burstMidStop);

                        // overwrites with adjusted values, actually used parts
                        m_BurstStartPoint[i] = burstUsefulStart;
                        m_BurstWidthPoint[i] = burstUsefulStop - burstUsefulStart;
                    }
                    else if (BurstSync == BurstSyncType.Symbol)
                    {
                        // T0 arrays are indexed by slot, so the found-order index is first mapped
                        // to its slot.
                        int realBurstIndex = (int)m_BurstFoundIndexMap[i];
                        float t0Bebop = m_GsmT0ByBebopArray[realBurstIndex];
                        // A positive T0 from the demodulator places the parts around it. Without
                        // one, the parts are centred on the amplitude-based burst, as in the
                        // fallback below.
                        if (t0Bebop > 0)
                        {
                            GsmBurstType burstTypeForUsefulPoints = BurstType;

                            // EDGE Evo
                            if (BurstType == GsmBurstType.EdgeMixBurst)
                            {
                                // For a mixed burst type, the slot's own mode picks the timing
                                // layout: bit 0x100 gives the combined layout, then 0x4 gives
                                // access, then 0x2 gives sync, and anything else gives normal. The
                                // selected burst is tested the same way further down.
                                if ((m_BurstModeArray[realBurstIndex] & 0x100) == 0x100)
                                {
                                    burstTypeForUsefulPoints = GsmBurstType.EdgeCombinedBurst;
                                }
                                else if ((m_BurstModeArray[realBurstIndex] & 0x4) == 0x4)
                                {
                                    burstTypeForUsefulPoints = GsmBurstType.AccessBurst;
                                }
                                else if ((m_BurstModeArray[realBurstIndex] & 0x2) == 0x2)
                                {
                                    burstTypeForUsefulPoints = GsmBurstType.SynchronizationBurst;
                                }
                                else
                                {
                                    burstTypeForUsefulPoints = GsmBurstType.NormalBurst;
                                }
                            }

                            CalculateGsmBurstUsefulAndTailPointsFromT0(
                                m_GsmT0ByBebopArray[realBurstIndex], burstTypeForUsefulPoints,
                                out burstUsefulStart, out burstUsefulStop,
                                out burstTail1Start, out burstTail1Stop, out burstTail2Start, out burstTail2Stop);
                            CalculateGsmBurstMidamblePointsFromT0(m_GsmT0ByBebopArray[realBurstIndex], burstTypeForUsefulPoints, out burstMidStart, out burstMidStop);

                            // overwrites with adjusted values, actual used parts extracted by BSW
                            m_BurstStartPoint[i] = burstUsefulStart;
                            m_BurstWidthPoint[i] = burstUsefulStop - burstUsefulStart;
                        }
                        else
                        {
                            // If extraHeadingCapturePoints is not sufficient, T0 does not return -1.
                            // so check it and calculate useful points separately for each pieces if T0 = -1 happened.
                            int T0;
                            CalculateStartStopPointOfUsefulAndTailParts(m_BurstStartPoint[i], m_BurstWidthPoint[i], out T0, out burstUsefulStart, out burstUsefulStop, out burstTail1Start, out burstTail1Stop, out burstTail2Start, out burstTail2Stop);
                            CalculateStartStopPointOfMidamblePart(m_BurstStartPoint[i], m_BurstWidthPoint[i], out T0, out burstMidStart, out burstMidStop);

                            // overwrites with adjusted values, actually used parts
                            m_BurstStartPoint[i] = burstUsefulStart;
                            m_BurstWidthPoint[i] = burstUsefulStop - burstUsefulStart;
                        }
                    }

                    // A useful part running past the capture end stops the loop. Bursts from this
                    // one on are dropped by cutting numOfBurstsFound, and burstFound stays true
                    // only if an earlier burst remains.
                    if (burstUsefulStop >= magSqArray.Length)
                    {
                        numOfBurstsFound = i;
                        if (i != 0)
                        {
                            burstFound = true;
                        }
                        else
                        {
                            burstFound = false;
                        }
                        break;
                    }

                    m_GsmBurstUsefulStartPointArray[i] = burstUsefulStart;
                    m_GsmBurstUsefulStopPointArray[i] = burstUsefulStop;
                    m_GsmBurstMidambleStartPointArray[i] = burstMidStart;
                    m_GsmBurstMidambleStopPointArray[i] = burstMidStop;
                           
                    // Averages include both end points; see CalculateAvgMagSqr.
                    double burstUsefulAvgMagSqr = CalculateAvgMagSqr(magSqArray, burstUsefulStart, burstUsefulStop);
                    double burstMidAvgMagSqr = CalculateAvgMagSqr(magSqArray, burstMidStart, burstMidStop);

                    double burstTail1AvgMagSqr = CalculateAvgMagSqr(magSqArray, burstTail1Start, burstTail1Stop);
                    double burstTail2AvgMagSqr = CalculateAvgMagSqr(magSqArray, burstTail2Start, burstTail2Stop);
                    int burstTail1Length = burstTail1Stop - burstTail1Start + 1;
                    int burstTail2Length = burstTail2Stop - burstTail2Start + 1;
                    // Tail power weights each tail by its length. Example: 2.0 over 10 points and
                    // 4.0 over 30 points give (20 + 120) / 40 = 3.5.
                    double burstTailAvgMagSqr = (burstTail1AvgMagSqr * burstTail1Length + burstTail2AvgMagSqr * burstTail2Length) / (burstTail1Length + burstTail2Length);
                    
                    // Powers are stored by slot, while the point arrays above are stored by found
                    // order.
                    int arrayIndex = (int)m_BurstFoundIndexMap[i];
                    m_BurstUsefulMaqSqArray[arrayIndex] = burstUsefulAvgMagSqr;
                    m_BurstMidambleMaqSqArray[arrayIndex] = burstMidAvgMagSqr;
                    m_BurstTailMaqSqArray[arrayIndex] = burstTailAvgMagSqr;
                }

                // Clear SelectedSlotStartPoint and StopPoint, so it will be calculated by R_Start and R_Width of BurstSearchR2 in ProcessResults.
                // This value will be updated in ProcessResults.
                m_GsmSelectedSlotStartPoint = -1; 
                // Without a time slot, the first-burst width is measured around the selected
                // burst, and only if CalculateGsmBurstWidth recorded a width. With a time slot, it
                // is measured around that slot over one slot length.
                m_GsmSelectedSlotStopPoint = -1;
                // update 1st width
                if (!TimeSlotStateOn)
                {
                    // if 1st width calc'd, use it
                    if (m_Gsm1stBurstWidthPoint != 0)
                    {
                        int T0 = 0;
                        int usefulPartStartPoint = 0;
                        int usefulPartStopPoint = 0;

                        // With RF amplitude sync, the useful part starts at the stored start of
                        // the first found burst, and T0 is its middle.
                        if (BurstSync == BurstSyncType.RFAmptd)
                        {
                            usefulPartStartPoint = m_BurstStartPoint[0];
                            double usefulTime = GetUsefulTimeFromBurstType(BurstType);
                            usefulPartStopPoint = usefulPartStartPoint + Convert.ToInt32(usefulTime / m_IQAcqHandler.SampleInterval);
                           
                            T0 = (usefulPartStartPoint + usefulPartStopPoint) / 2;
                        }
                        else if (BurstSync == BurstSyncType.Symbol)
                        {
                            // With symbol sync, the selected burst's slot supplies the T0 and the
                            // burst type used for the useful range.
                            int realBurstIndex = (int)m_BurstFoundIndexMap[m_GsmSelectedBurstIndex];
                            GsmBurstType burstTypeForUsefulPoints = BurstType;

                            // EDGE Evo
                            if (BurstType == GsmBurstType.EdgeMixBurst)
                            {
                                if ((m_BurstModeArray[realBurstIndex] & 0x100) == 0x100)
                                {
                                    burstTypeForUsefulPoints = GsmBurstType.EdgeCombinedBurst;
                                }
                                else if ((m_BurstModeArray[realBurstIndex] & 0x4) == 0x4)
                                {
                                    burstTypeForUsefulPoints = GsmBurstType.AccessBurst;
                                }
                                else if ((m_BurstModeArray[realBurstIndex] & 0x2) == 0x2)
                                {
                                    burstTypeForUsefulPoints = GsmBurstType.SynchronizationBurst;
                                }
                                else
                                {
                                    burstTypeForUsefulPoints = GsmBurstType.NormalBurst;
                                }
                            }

                            CalculateGsmBurstUsefulPointsFromT0(m_GsmT0ByBebopArray[realBurstIndex], burstTypeForUsefulPoints, out usefulPartStartPoint, out usefulPartStopPoint);
                            T0 = (int)m_GsmT0ByBebopArray[realBurstIndex];
                        }

                        // Only the start is set here; ShiftBurstStartWidthInfo derives the stop.
                        m_GsmSelectedSlotStartPoint = usefulPartStartPoint;
                        double usefulMagSqr = CalculateAvgMagSqr(magSqArray, usefulPartStartPoint, usefulPartStopPoint);
                        double gsmFirstBurstWidthTime = CalculateGsmFirstBurstWidthTime(magSqArray, T0, m_Gsm1stBurstWidthPoint, usefulMagSqr);
                        // A width longer than all the slots searched is treated as a failed
                        // measurement and reported as 0.0.
                        if (gsmFirstBurstWidthTime > (ExpectedBurstSlotTime * MaxNumOfBurstsToFind))
                        {
                            gsmFirstBurstWidthTime = 0.0;
                        }
                        m_Gsm1stBurstWidthTime = gsmFirstBurstWidthTime;
                    }
                    else
                    {
                        m_Gsm1stBurstWidthTime = 0.0;
                    }
 
                }
                else
                {
                    // if 1st width calc'd, use it
                    if (burstFound)
                    {
                        // Finds the found-order index whose slot is TimeSlot. If there is none,
                        // the burst is reported as not found after all.
                        int timeSlotIndex = 0;
                        while (timeSlotIndex < numOfBurstsFound)
                        {
                            if (TimeSlot == (int)m_BurstFoundIndexMap[timeSlotIndex])
                            {
                                break;
                            }
                            else
                            {
                                timeSlotIndex++;
                            }
                        }

                        if (timeSlotIndex == numOfBurstsFound)
                        {
                            burstFound = false;
                        }
                        else
                        {
                            m_GsmSelectedSlotStartPoint = m_GsmBurstUsefulStartPointArray[timeSlotIndex];

                            double usefulMagSqr = CalculateAvgMagSqr(magSqArray, m_GsmBurstUsefulStartPointArray[timeSlotIndex], m_GsmBurstUsefulStopPointArray[timeSlotIndex]);
                            // T0 is the middle of the slot's useful part, and the crossing search
                            // spans one slot length around it.
                            int T0 = (m_GsmBurstUsefulStartPointArray[timeSlotIndex] + m_GsmBurstUsefulStopPointArray[timeSlotIndex]) / 2;
                            expectedBurstSlotPoints = Convert.ToInt32(ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval);
                            double gsmFirstBurstWidthTime = CalculateGsmFirstBurstWidthTime(magSqArray, T0, expectedBurstSlotPoints, usefulMagSqr);
                            if (gsmFirstBurstWidthTime > (ExpectedBurstSlotTime * MaxNumOfBurstsToFind))
                            {
                                gsmFirstBurstWidthTime = 0.0;
                            }
                            m_Gsm1stBurstWidthTime = gsmFirstBurstWidthTime;
                        }
                    }
                }

                // Third argument for GsmDefs.CalcTscAndModFormat: 0 with symbol sync and 5
                // otherwise.
                if (BurstSync == BurstSyncType.Symbol)
                {
                    midamble_TimeLengthPoint = 0;
                }
                else
                {
                    midamble_TimeLengthPoint = 5;
                }

                // calc modulationIndex and tsc from burstMode for display
                for (int cnt = 0; cnt < numOfBurstsFound; cnt++)
                {
                    // For each found burst, derives the TSC number and sync mode from the
                    // demodulator's TSC index. Without symbol sync, midambleIndex stays -1.
                    String modSchemeStr;
                    int txPowIndex = 1;
                    int detectedSyncMode = -1;
                    bool edgeMeas = (m_measMode == MeasModeEnum.EDGE);
                    int arrayIndex = (int)m_BurstFoundIndexMap[cnt];
                    int midambleIndex = -1;
                    if (BurstSync == BurstSyncType.Symbol)
                    {
                        midambleIndex = (int)m_GsmTscIndexArray[arrayIndex];
                    }
                    // Under RF amplitude sync with automatic scheme there is no demodulated index,
                    // so both results are set to -1.
                    if (BurstSync == BurstSyncType.RFAmptd && ModSchemeAuto)
                    {
                        m_GsmDetectedTscArray[cnt] = -1;
                        m_GsmDetectedModSchemeArray[cnt] = -1;
                    }
                    else
                    {
                        GsmDefs.CalcTscAndModFormat(
                            midambleIndex,
                            CodeWordLength,
                            midamble_TimeLengthPoint,
                            HighSymbolRateModeFlag,
                            2,
                            m_NormalBurstAutoDetected,
                            m_HighRateBurstAutoDetected,
                            edgeMeas,
                            out m_GsmDetectedTscArray[cnt],
                            out modSchemeStr,
                            out txPowIndex,
                            out detectedSyncMode);
                        m_GsmDetectedModSchemeArray[cnt] = detectedSyncMode;
                    }
                }
            }

            // Update valid bursts array
            CalcValidBurstForMaskArray();

            // Summary for the first-look slot, with TscSyncMode as the third argument. Its TSC is
            // published only when the sync word was found.
            String tgtModeStr = "";
            int power = 1;
            int sync = -1;
            int detectedTsc;
            bool edgeMode = false;
            if (m_measMode == MeasModeEnum.EDGE)
            {
                edgeMode = true;
            }
            GsmDefs.CalcTscAndModFormat(
                detectedTscOfTheFirstLookSlot,
                CodeWordLength,
                TscSyncMode,
                HighSymbolRateModeFlag,
                2,
                m_NormalBurstAutoDetected,
                m_HighRateBurstAutoDetected,
                edgeMode,
                out detectedTsc,
                out tgtModeStr,
                out power,
                out sync);

            if (syncWordFound)
            {
                DetectedTsc = detectedTsc;
            }
            else
            {
                DetectedTsc = -999; // means "--"
            }

        }

        /// <summary>
        /// Builds the per-slot mask of bursts that count. Without a time slot, or when the selected
        /// slot maps to a found burst with a non-negative detected TSC, symbol sync marks slots
        /// that have a returned TSC index and other sync types mark found slots. Otherwise the mask
        /// stays all false.
        /// </summary>
        private void CalcValidBurstForMaskArray()
        {
            int arrayLen = m_BurstFoundArray.Length;
            for (int i = 0; i < arrayLen; i++)
            {
                m_GsmValidBurstForMaskArray[i] = false;
            }

            int detBurstIdx = -1;
            if (TimeSlotStateOn)
            {
                // Found-order index whose slot is TimeSlot, or -1 if there is none.
                detBurstIdx = GetBurstIndexFromTimeSlotIndex(m_BurstFoundIndexMap, TimeSlot);
            }

            bool detDone = (TimeSlotStateOn &&
                (TimeSlot < arrayLen) &&
                (detBurstIdx >= 0) &&
                (m_GsmDetectedTscArray[detBurstIdx] >= 0));

            if (!TimeSlotStateOn || detDone)
            {
                if (BurstSync == BurstSyncType.Symbol)
                {
                    for (int i = 0; i < arrayLen; i++)
                    {
                        // A slot counts when the demodulator returned any TSC index for it; the
                        // expected-TSC tables are not consulted here.
                        m_GsmValidBurstForMaskArray[i] = (m_GsmTscIndexArray[i] >= 0.0);
                    }
                }
                else
                {
                    for (int i = 0; i < arrayLen; i++)
                    {
                        m_GsmValidBurstForMaskArray[i] = m_BurstFoundArray[i];
                    }
                }
            }
        }

        /// <summary>
        /// Reverse lookup in m_BurstFoundIndexMap: returns the found-order key whose slot value
        /// equals timeSlot, or -1 after checking every key.
        /// </summary>
        private int GetBurstIndexFromTimeSlotIndex(Hashtable burstFoundIndexMap, int timeSlot)
        {
            foreach (int key in burstFoundIndexMap.Keys)
            {
                int curValue = (int)burstFoundIndexMap[key];
                if (curValue == timeSlot)
                {
                    return key;
                }
            }
            return -1;
        }
        // search & demod TSC with only No to bebop
        protected override void DontFindBurs(ArraySegmentEx<float> magSqArray,
                                    int numOfBurstsToFind,
                                    out bool burstFound,
                                    out int numOfBurstsFound
                                    )
        {
            // No-sync path. Slots are laid at fixed spacing from the start of the capture instead
            // of being searched, and a slot counts as a burst when the sample at its centre is
            // above the noise floor. The found-index map is not filled on this path.
            int numPoints = magSqArray.Length;
            if (numPoints == 0)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }
            // No demodulation runs on this path, so the TSC is reported as none.
            DetectedTsc = -999; // means "--"
            // initialize burst-mode & burst-found arrays

            for (int i = 0; i < m_BurstFoundArray.Length; i++)
            {
                m_BurstFoundArray[i] = false;
                m_BurstUsefulMaqSqArray[i] = 0.0;
                m_BurstMidambleMaqSqArray[i] = 0.0;
                m_BurstTailMaqSqArray[i] = 0.0;

                // The same presets as the non-symbol branch of FindBurstGsmEdge, without the
                // automatic-scheme case.
                switch (BurstType)
                {
                    case GsmBurstType.NormalBurst:
                        if (m_measMode == MeasModeEnum.EDGE)
                        {
                            m_BurstModeArray[i] = (int)ManualModSchemeForNormal;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                        }
                        break;
                    case GsmBurstType.AccessBurst:
                        m_BurstModeArray[i] = (int)GsmBurstMode.Access;
                        break;
                    case GsmBurstType.SynchronizationBurst:
                        m_BurstModeArray[i] = (int)GsmBurstMode.Sync;
                        break;
                    case GsmBurstType.EdgeCombinedBurst:
                        if (m_measMode == MeasModeEnum.EDGE)
                        {
                            m_BurstModeArray[i] = (int)ManualModSchemeForHsr;
                        }
                        break;
                    default:
                        m_BurstModeArray[i] = (int)GsmBurstMode.Auto;
                        break;
                }
            }

            int displayMarginPoints = Convert.ToInt32(DisplayMarginTime / m_IQAcqHandler.SampleInterval);
            int extraHeadingCapturePoints = Convert.ToInt32(ExtraHeadingCaptureTime / m_IQAcqHandler.SampleInterval);
            int expectedBurstSlotPoints =  Convert.ToInt32(ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval) ;
            int expectedBurstWidthPoints = Convert.ToInt32(ExpectedBurstWidthTime / m_IQAcqHandler.SampleInterval);
           
            // Useful time for the whole capture, taken from BurstType; every slot is given this
            // length.
            double burstUsefulTime = GetUsefulTimeFromBurstType(BurstType);

            // 1st burst width time out
            m_GsmSelectedSlotStartPoint = -1;
            // Stays -1 unless the selected slot is reached below.
            m_GsmSelectedSlotStopPoint = -1;

            // Clip level for the dBm conversion of each slot's centre sample.
            double powerClip = ActiveInput.GetVoltsSqToDbm();
            // The first slot is placed after the extra heading capture and the display margin.
            int burstStartPoint = extraHeadingCapturePoints + displayMarginPoints; // hard-coded
            int pt = 0;
            for (int i = 0; i < numOfBurstsToFind; i++)
            {
                // Example: a useful time of 0.5e-3 at a 1e-6 interval gives 500 points. The parts
                // below are then centred 250 points after burstStartPoint, so the useful part
                // starts at burstStartPoint.
                int usefulPartTimeLengthPoint = (int)(burstUsefulTime / m_IQAcqHandler.SampleInterval);
                int T0;
                int usefulPartStartPoint;
                int usefulPartStopPoint;
                int tail1StartPoint;
                int tail1StopPoint;
                int tail2StartPoint;
                int tail2StopPoint;

                // Get useful part and tail
                CalculateStartStopPointOfUsefulAndTailParts(burstStartPoint, usefulPartTimeLengthPoint,
                    out T0, out usefulPartStartPoint, out usefulPartStopPoint,
                    out tail1StartPoint, out tail1StopPoint, out tail2StartPoint, out tail2StopPoint);
                
                // Get midamble part
                int midamblePartStartPoint;
                int midamblePartStopPoint;
                // The midamble is centred on the same T0.
                CalculateStartStopPointOfMidamblePart(burstStartPoint, usefulPartTimeLengthPoint,
                    out T0, out midamblePartStartPoint, out midamblePartStopPoint);


                // Check if the calculated burst width is valid for magSqArray capacity
                if (usefulPartStopPoint >= magSqArray.Length)
                {
                    // The first slot whose useful part overruns the capture ends the layout.
                    break;
                }

                // check that power is above the threshold
                if ((0 <= T0) && (T0 < magSqArray.Length))
                {
                    // Only the single sample at T0 is tested against the noise floor.
                    double burstPow = magSqArray[T0];
                    burstPow = m_slopeMop.magSqTodBm(burstPow, LIMIT_LEVEL, powerClip);
                    if (burstPow > NoiseFloor)
                    {
                        // pt counts found bursts and indexes the start, width and range arrays; i
                        // is the slot index used for the found flag and the powers.
                        m_BurstStartPoint[pt] = usefulPartStartPoint;
                        m_BurstWidthPoint[pt] = usefulPartTimeLengthPoint;
                        // -999 is stored as the threshold result on this path.
                        m_BurstThresholdResult[pt] = -999;
                        m_BurstFoundArray[i] = true;

                        // for EDGE Evo
                        m_GsmBurstUsefulStartPointArray[pt] = usefulPartStartPoint;
                        m_GsmBurstUsefulStopPointArray[pt] = usefulPartStopPoint;
                        m_GsmBurstMidambleStartPointArray[pt] = midamblePartStartPoint;
                        m_GsmBurstMidambleStopPointArray[pt] = midamblePartStopPoint;

                        double burstUsefulAvgMagSqr = CalculateAvgMagSqr(magSqArray, m_GsmBurstUsefulStartPointArray[pt], m_GsmBurstUsefulStopPointArray[pt]);
                        double burstMidAvgMagSqr = CalculateAvgMagSqr(magSqArray, m_GsmBurstMidambleStartPointArray[pt], m_GsmBurstMidambleStopPointArray[pt]);
                        double burstTail1AvgMagSqr = CalculateAvgMagSqr(magSqArray, tail1StartPoint, tail1StopPoint);
                        double burstTail2AvgMagSqr = CalculateAvgMagSqr(magSqArray, tail2StartPoint, tail2StopPoint);
                        int burstTail1Length = tail1StopPoint - tail1StartPoint + 1;
                        int burstTail2Length = tail2StopPoint - tail2StartPoint + 1;
                        double burstTailAvgMagSqr = (burstTail1AvgMagSqr * burstTail1Length + burstTail2AvgMagSqr * burstTail2Length) / (burstTail1Length + burstTail2Length);
                    

                        m_BurstUsefulMaqSqArray[i] = burstUsefulAvgMagSqr;
                        m_BurstMidambleMaqSqArray[i] = burstMidAvgMagSqr;
                        m_BurstTailMaqSqArray[i] = burstTailAvgMagSqr;
                        // The first found burst gets its width measured over one slot length,
                        // chosen from TimeslotLength.
                        if (pt == 0)
                        {
                            double slotTimeLength;
                            if (TimeslotLength == GsmTimeSlotLength._0_557_ms)
                                slotTimeLength = 0.0005769230769230769; // for normal burst
                            else
                                slotTimeLength = 0.0005796923076923078; // for the longer slot
                            int slotPointLength = Convert.ToInt32(slotTimeLength / m_IQAcqHandler.SampleInterval);

                            m_Gsm1stBurstWidthTime =
                                CalculateGsmFirstBurstWidthTime(magSqArray, T0, slotPointLength, burstUsefulAvgMagSqr);

                        }
                        pt++;
                    }

                    int nextBurstStartPointLength;
                    // Spacing to the next slot. With _0_557_ms every step uses the same constant;
                    // otherwise slots whose index is a multiple of 4 advance by the larger
                    // constant and the rest by the smaller one.
                    if (TimeslotLength == GsmTimeSlotLength._0_557_ms)
                        nextBurstStartPointLength = Convert.ToInt32(0.0005769230769230769 / m_IQAcqHandler.SampleInterval);
                    else
                    {
                        if ((i % 4) == 0)
                            nextBurstStartPointLength = Convert.ToInt32(57.96923076923078e-5 / m_IQAcqHandler.SampleInterval);
                        else
                            nextBurstStartPointLength = Convert.ToInt32(57.6e-5 / m_IQAcqHandler.SampleInterval);
                    }

                    // record time slot index advance
                    if ((!TimeSlotStateOn && i == 0) || (TimeSlotStateOn && i == TimeSlot))
                    {
                        // The selected slot starts half a useful length before T0, clamped at 0;
                        // ShiftBurstStartWidthInfo derives the stop.
                        m_GsmSelectedSlotStartPoint = Math.Max(0, T0 - usefulPartTimeLengthPoint / 2);
                    }

                    // The position advances whether or not this slot held a burst.
                    burstStartPoint += nextBurstStartPointLength;
                }

                if (burstStartPoint >= magSqArray.Length)
                {
                    break;
                }
            }

            // The same found rule as FindBurstGsmEdge: with a time slot selected, that slot must
            // hold a burst.
            if (pt != 0)
            {
                if (TimeSlotStateOn)
                {
                    if (TimeSlot >= 0 && TimeSlot < m_BurstFoundArray.Length && m_BurstFoundArray[TimeSlot])
                    {
                        burstFound = true;
                    }
                    else
                    {
                        burstFound = false;
                    }
                }
                else
                {
                    burstFound = true;
                }
            }
            else
            {
                burstFound = false;
            }

            // The found count equals the number of slots that passed the noise check.
            numOfBurstsFound = pt;


            // Update valid bursts array
            int arrayLen = m_BurstFoundArray.Length;
            // The mask copies the found flags when the search succeeded, and is all false
            // otherwise.
            for (int i = 0; i < arrayLen; i++)
            {
                m_GsmValidBurstForMaskArray[i] = false;
            }
            if (burstFound)
            {
                for (int i = 0; i < arrayLen; i++)
                {
                    m_GsmValidBurstForMaskArray[i] = m_BurstFoundArray[i];
                }
            }

        }
        /// <summary>
        /// Centres the useful part on the middle of the given burst. Example: start 1000, width
        /// 600, useful time 500 points gives T0 = 1300, start 1300 - 250 = 1050 and stop 1550. The
        /// range is inclusive, so it holds one point more than the useful length.
        /// </summary>
        private void CalculateStartStopPointOfUsefulPart(int burstStartPoint, int burstWidth, out int T0,
            out int startPoint, out int stopPoint)
        {
            T0 = burstStartPoint + burstWidth / 2;

            double usefulPartTimeLength = GetUsefulTimeFromBurstType(BurstType);
            startPoint = T0 - Convert.ToInt32(usefulPartTimeLength / 2.0 / m_IQAcqHandler.SampleInterval);
            stopPoint = startPoint + Convert.ToInt32(usefulPartTimeLength / m_IQAcqHandler.SampleInterval);
        }

        /// <summary>
        /// Adds two tails of tail-bit length at the inclusive ends of the useful part. Example: a
        /// useful part from 1050 to 1550 with 12-point tails gives tails 1050 to 1061 and 1539 to
        /// 1550.
        /// </summary>
        private void CalculateStartStopPointOfUsefulAndTailParts(int burstStartPoint, int burstWidth, out int T0,
            out int usefulPartStartPoint, out int usefulPartStopPoint,
            out int tail1StartPoint, out int tail1StopPoint, out int tail2StartPoint, out int tail2StopPoint)
        {
            // Get useful part start/stop point
            CalculateStartStopPointOfUsefulPart(burstStartPoint, burstWidth, out T0, out usefulPartStartPoint, out usefulPartStopPoint);
            
            // Get tail part start/stop point
            T0 = burstStartPoint + burstWidth / 2;
            // The tail length comes from the burst mode mapped from BurstType, not from the slot's
            // detected mode.
            GsmBurstMode burstMode = GsmDefs.getBurstModeFromBurstType(BurstType);
            double tailbitsTimeLength = GsmDefs.GetTailbitsTimeFromBurstMode(burstMode);
            int tailTimeLengthPoint = Convert.ToInt32(tailbitsTimeLength / m_IQAcqHandler.SampleInterval);
            tail1StartPoint = usefulPartStartPoint;
            tail1StopPoint = usefulPartStartPoint + (tailTimeLengthPoint - 1);
            tail2StartPoint = usefulPartStopPoint - (tailTimeLengthPoint - 1);
            tail2StopPoint = usefulPartStopPoint;
        }

        /// <summary>
        /// Centres the midamble on the burst middle, like the useful part, using GsmDefs' midamble
        /// time for BurstType.
        /// </summary>
        private void CalculateStartStopPointOfMidamblePart(int burstStartPoint, int burstWidth, out int T0,
            out int startPoint, out int stopPoint)
        {
            T0 = burstStartPoint + burstWidth / 2;
            double usefulPartTimeLength = GetMidambleTimeFromBurstType(BurstType);
            startPoint = T0 - Convert.ToInt32(usefulPartTimeLength / 2.0 / m_IQAcqHandler.SampleInterval);
            stopPoint = startPoint + Convert.ToInt32(usefulPartTimeLength / m_IQAcqHandler.SampleInterval);
        }

        /// <summary>
        /// Burst types whose enum value is above EdgeCombinedBurst read entry 0 of
        /// GsmDefs.BurstTimes. The others index the table by their enum value, so the table's order
        /// must follow the enum.
        /// </summary>
        private double GetUsefulTimeFromBurstType(GsmBurstType burstType)
        {
            if (burstType > GsmBurstType.EdgeCombinedBurst)
            {
                return GsmDefs.BurstTimes[0].UsefulTime;
            }
            return GsmDefs.BurstTimes[(int)burstType].UsefulTime;

        }

        /// <summary>
        /// Types above EdgeCombinedBurst use the normal-burst midamble time.
        /// </summary>
        private double GetMidambleTimeFromBurstType(GsmBurstType burstType)
        {
            if (burstType > GsmBurstType.EdgeCombinedBurst)
            {
                return GsmDefs.GetMidambleTimeFromBurstType(GsmBurstType.NormalBurst);
            }
            return GsmDefs.GetMidambleTimeFromBurstType(burstType);

        }

        /// <summary>
        /// The same fallback rule as GetUsefulTimeFromBurstType, here for the burst duration.
        /// </summary>
        private double GetTimeFromBurstType(GsmBurstType burstType)
        {
            if (burstType > GsmBurstType.EdgeCombinedBurst)
            {
                return GsmDefs.BurstTimes[0].Time;
            }
            return GsmDefs.BurstTimes[(int)BurstType].Time;
        }

        /// <summary>
        /// The same fallback again, for the duration tolerance used by SetBurstSpec.
        /// </summary>
        private double GetToleranceFromBurstType(GsmBurstType burstType)
        {
            if (burstType > GsmBurstType.EdgeCombinedBurst)
            {
                return GsmDefs.BurstTimes[0].Tolerance;
            }
            return GsmDefs.BurstTimes[(int)BurstType].Tolerance;

        }

        /// <summary>
        /// Returns only the useful range; the tail outputs are collapsed to T0 and discarded.
        /// </summary>
        private void CalculateGsmBurstUsefulPointsFromT0(float T0, GsmBurstType burstType, out int gsmBurstStartPoint, out int gsmBurstStopPoint)
        {
            int tail1Start, tail1Stop, tail2Start, tail2Stop;
            bool calcTailPoints = false;
            CalculateGsmBurstUsefulAndTailPointsFromT0(T0, burstType, out gsmBurstStartPoint, out gsmBurstStopPoint, out tail1Start, out tail1Stop, out tail2Start, out tail2Stop, calcTailPoints);
        }

        private void CalculateGsmBurstUsefulAndTailPointsFromT0(float T0, GsmBurstType burstType, out int gsmBurstStartPoint, out int gsmBurstStopPoint, out int gsmBurstTail1StartPoint, out int gsmBurstTail1StopPoint, out int gsmBurstTail2StartPoint, out int gsmBurstTail2StopPoint)
        {
            bool calcTailPoints = true;
            CalculateGsmBurstUsefulAndTailPointsFromT0(T0, burstType, out gsmBurstStartPoint, out gsmBurstStopPoint, out gsmBurstTail1StartPoint, out gsmBurstTail1StopPoint, out gsmBurstTail2StartPoint, out gsmBurstTail2StopPoint, calcTailPoints);
        }

        /// <summary>
        /// Centres the useful part on the demodulator's fractional T0 using Math.Round, which
        /// rounds exact halves to even. Example: T0 = 1000.4 with 1480 useful points gives start
        /// round(260.4) = 260 and stop 1740. A negative start collapses every output to T0, so
        /// averages over it read a single sample.
        /// </summary>
        private void CalculateGsmBurstUsefulAndTailPointsFromT0(float T0, GsmBurstType burstType, 
            out int gsmBurstStartPoint, out int gsmBurstStopPoint,
            out int gsmBurstTail1StartPoint, out int gsmBurstTail1StopPoint, out int gsmBurstTail2StartPoint, out int gsmBurstTail2StopPoint,
            bool calcTailPoints)
        {
            
            double usefulTime = GetUsefulTimeFromBurstType(burstType);
            gsmBurstStartPoint = (int)Math.Round(T0 - (usefulTime / 2.0 / m_IQAcqHandler.SampleInterval));
            gsmBurstStopPoint = (int)Math.Round(gsmBurstStartPoint + (usefulTime / m_IQAcqHandler.SampleInterval));

            if (calcTailPoints)
            {
                // Get tail points
                GsmBurstMode burstMode = GsmDefs.getBurstModeFromBurstType(burstType);
                double tailbitsTimeLength = GsmDefs.GetTailbitsTimeFromBurstMode(burstMode);
                int tailTimeLengthPoint = Convert.ToInt32(tailbitsTimeLength / m_IQAcqHandler.SampleInterval);
                gsmBurstTail1StartPoint = gsmBurstStartPoint;
                gsmBurstTail1StopPoint = gsmBurstStartPoint + (tailTimeLengthPoint - 1);
                gsmBurstTail2StartPoint = gsmBurstStopPoint - (tailTimeLengthPoint - 1);
                gsmBurstTail2StopPoint = gsmBurstStopPoint;
            }
            else
            {
                // When no tails are requested, each tail is just the point T0.
                gsmBurstTail1StartPoint = (int)T0;
                gsmBurstTail1StopPoint = (int)T0;
                gsmBurstTail2StartPoint = (int)T0;
                gsmBurstTail2StopPoint = (int)T0;
            }

            if (gsmBurstStartPoint < 0)
            {
                gsmBurstStartPoint = (int)T0;
                gsmBurstStopPoint = (int)T0;

                gsmBurstTail1StartPoint = (int)T0;
                gsmBurstTail1StopPoint = (int)T0;
                gsmBurstTail2StartPoint = (int)T0;
                gsmBurstTail2StopPoint = (int)T0;
            }
        }

        /// <summary>
        /// Midamble half-widths are truncated toward zero by the int casts, not rounded. A negative
        /// start collapses the range to T0.
        /// </summary>
        private void CalculateGsmBurstMidamblePointsFromT0(float T0, GsmBurstType burstType, out int midambleStartPoint, out int midambleStopPoint)
        {
            double usefulTime = GsmDefs.GetMidambleTimeFromBurstType(burstType);
            midambleStartPoint = (int)(T0 - (usefulTime / 2.0 / m_IQAcqHandler.SampleInterval));
            midambleStopPoint = (int)(T0 + (usefulTime / 2.0 / m_IQAcqHandler.SampleInterval));

            if (midambleStartPoint < 0)
            {
                midambleStartPoint = (int)T0;
                midambleStopPoint = (int)T0;
            }
        }

        /// <summary>
        /// Mean over the inclusive range startPoint to stopPoint. Example: values 1, 2 and 3 at
        /// points 10 to 12 give 6 / 3 = 2; equal start and stop average a single sample.
        /// </summary>
        private double CalculateAvgMagSqr(ArraySegmentEx<float> magSqArray, int startPoint, int stopPoint)
        {
            double sumMagSqr = 0.0;
            for (int i = startPoint; i <= stopPoint; i++)
            {
                sumMagSqr += magSqArray[i];
            }
            return (sumMagSqr / (stopPoint - startPoint + 1));
        }


        /// <summary>
        /// Measures the span around T0 where the level stays at or above half of avgMagSqr, which
        /// is -3 dB. Each edge is searched inward from half a slot away and stops at the first
        /// sample at or above that level, or at T0. The result counts one extra point beyond each
        /// crossing. Example: crossings at 100 and 300 give 301 - 99 = 202 points times the sample
        /// interval.
        /// </summary>
        private double CalculateGsmFirstBurstWidthTime(ArraySegmentEx<float> magSqArray, int T0, int slotPointLength, double avgMagSqr)
        {
            // -3 dB from the average level
            double slotMaxMagSqr = avgMagSqr * Math.Pow(10.0, -3.0 / 10.0);

            int burstStartPointsES;
            int burstStopPointsES;

            // search inward from the slot start for the first point above the level
            burstStartPointsES = T0 - (slotPointLength / 2);
            // The start is clamped to the capture, like the stop below, so the inward searches
            // stay in range.
            if (burstStartPointsES < 0)
            {
                burstStartPointsES = 0;
            }
            for (; burstStartPointsES < T0; burstStartPointsES++)
                if (magSqArray[burstStartPointsES] >= slotMaxMagSqr)
                    break;

            // search inward from the slot stop for the last point above the level
            burstStopPointsES = T0 + (slotPointLength / 2);
            if (burstStopPointsES > (magSqArray.Length - 1))
            {
                burstStopPointsES = (magSqArray.Length - 1);
            }
            for (; burstStopPointsES > T0; burstStopPointsES--)
                if (magSqArray[burstStopPointsES] >= slotMaxMagSqr)
                    break;

            int crossingPointLength = (burstStopPointsES + 1) - (burstStartPointsES - 1);
            return crossingPointLength * m_IQAcqHandler.SampleInterval;
        }

        /// <summary>
        /// Moves the display start by RfSyncDelay, converted to points with truncation toward zero.
        /// A target outside the capture keeps the old start and flags SettingModified in the status
        /// bits. Searches without sync ignore the delay.
        /// </summary>
        protected override int RfSyncDelayAdjust()
        {
            if (BurstSync == BurstSyncType.None) return m_LatestDisplayStartPoint;

            // convert us to points
            int rfSyncDelayPoints = (int)(RfSyncDelay / m_IQAcqHandler.SampleInterval);

            // Example: a delay of 2e-06 at a 1e-07 interval gives 20 points added to the latest
            // display start.
            int newTgtPnt = m_LatestDisplayStartPoint + rfSyncDelayPoints;

            // check for index + offset off array
            if (newTgtPnt < 0)
            {
                // SettingModified Status bits has been added to restart measurement
                Hashtable statusBits = (DicUtil.SafeBind(Variables, NameStrings.StatusBits, typeof(ValObject)) as ValObject).Value as Hashtable;
                statusBits.Add(StatusQuestionableIntegrity.SettingModified, String.Empty);
                newTgtPnt = m_LatestDisplayStartPoint;
            }
            else if (newTgtPnt >= m_EntireMagSqr.Length)
            {
                // SettingModified Status bits has been added to restart measurement
                Hashtable statusBits = (DicUtil.SafeBind(Variables, NameStrings.StatusBits, typeof(ValObject)) as ValObject).Value as Hashtable;
                statusBits.Add(StatusQuestionableIntegrity.SettingModified, String.Empty);
                newTgtPnt = m_LatestDisplayStartPoint;
            }
            return newTgtPnt;
        }

        /// <summary>
        /// [Based on GsmLSSynth]Compute the index of the first burst found in the magnitude squared data
        /// that was passed to the FindBurst() function.  In other words, what index in the input data
        /// corresponds to the point on the graph where the first burst starts.  This index is not the
        /// same as the burst index because the first burst might not be the first burst that's displayed.
        /// </summary>
        protected override int CalculateLatestDisplayStartPoint(int firstBurstStartPoint, int displayMarginPoints)
        {
            // The display starts one margin before the first burst, and not below 0.
            int latestDisplayStartPoint = firstBurstStartPoint - displayMarginPoints;
            if (latestDisplayStartPoint < 0)
            {
                latestDisplayStartPoint = 0;
            }

            // Check If the burst slot start fram valid
            int expectedBurstSlotPoints = Convert.ToInt32(ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval);
            if (m_BurstFoundIndexMap.Count > 0)
            {
                // Check the 1st burst
                int burstSlotIndex = (int)m_BurstFoundIndexMap[0];
                // The first found burst may sit in slot k > 0, so the display start backs up to
                // show earlier slots. Each step moves one slot back from the already-moved
                // start. A step that would land below the margin snaps to the margin and ends the
                // loop. Example with slot number 1: 4900 - 2163 = 2737.
                for (int i = 0; i < burstSlotIndex; i++)
                {
                    int shftPoint = latestDisplayStartPoint - expectedBurstSlotPoints;
                    if (shftPoint < displayMarginPoints)
                    {
                        // Reset the shift point to the display margin
                        latestDisplayStartPoint = displayMarginPoints;
                        break;
                    }
                    latestDisplayStartPoint = shftPoint;
                }

                // Check the last burst
                int maxShftPoint = m_EntireMagSqr.Length - expectedBurstSlotPoints * MaxNumOfBurstsToFind - 2 * displayMarginPoints - 1;
                // If the display start is so late that all MaxNumOfBurstsToFind slots plus both
                // margins no longer fit, it falls back to the margin and the last slot is marked
                // invalid. Example: 30000 points, slot 2000, 8 bursts and margin 500 give a limit
                // of 30000 - 16000 - 1000 - 1 = 12999.
                if (latestDisplayStartPoint > maxShftPoint)
                {
                    m_IsLastSlotValid = false;
                    latestDisplayStartPoint = displayMarginPoints;
                }
            }

            return latestDisplayStartPoint;
        }

        protected override void ShiftBurstStartWidthInfo()
        {
            // Shift base member elements
            base.ShiftBurstStartWidthInfo();

            // Shift adding members
            for (int i = 0; i < NumOfBurstsFound; i++)
            {
                // Point ranges become relative to the display start; only the first
                // NumOfBurstsFound entries are shifted.
                m_GsmBurstUsefulStartPointArray[i] = m_GsmBurstUsefulStartPointArray[i] - m_LatestDisplayStartPoint;
                m_GsmBurstUsefulStopPointArray[i] = m_GsmBurstUsefulStopPointArray[i] - m_LatestDisplayStartPoint;
                m_GsmBurstMidambleStartPointArray[i] = m_GsmBurstMidambleStartPointArray[i] - m_LatestDisplayStartPoint;
                m_GsmBurstMidambleStopPointArray[i] = m_GsmBurstMidambleStopPointArray[i] - m_LatestDisplayStartPoint;
            }

            // m_GsmSelectedSlotStartPoint and m_GsmSelectedSlotStopPoint are added in Fpga-MSA for having MarginTime in stateWaveform.
            // This step is done in this class, not FPGA.
            // Margin Time is added to m_GsmSelectedSlotStartPoint.
            m_GsmSelectedSlotStartPoint -= m_LatestDisplayStartPoint;

            // Example: a selected start of 3000 after the shift with a 50-point margin gives a
            // window starting at 2950. The window then spans one slot plus 100 points, ending no
            // later than the last capture point.
            int marginPoint = Convert.ToInt32(m_SlotMarginTime / m_IQAcqHandler.SampleInterval);
            m_GsmSelectedSlotStartPoint = Math.Max(0, m_GsmSelectedSlotStartPoint - marginPoint);

            // And Stop point is calculated by slot val.
            int slotPointLength = Convert.ToInt32((ExpectedBurstSlotTime + m_SlotMarginTime * 2.0) / m_IQAcqHandler.SampleInterval);
            m_GsmSelectedSlotStopPoint = Math.Min(m_GsmSelectedSlotStartPoint + slotPointLength - 1, m_EntireMagSqr.Length - 1);
        }

        /// <summary>
        /// Capture time to request: the requested time, plus a margin at each end, plus one T0
        /// tolerance for each burst after the first. Example: 8 bursts add 7 * 10e-6 to
        /// RequestedCaptureTime + 2 * DisplayMarginTime.
        /// </summary>
        protected override double CalculateTimeToPickup()
        {
            if (MaxNumOfBurstsToFind > 1)
            {
                return RequestedCaptureTime + 2.0 * DisplayMarginTime + (MaxNumOfBurstsToFind - 1) * T0_DELAY_TOLERANCE;
            }
            return RequestedCaptureTime + 2.0 * DisplayMarginTime;
        }

        // takes the burst found by the burst search and records its start, width and level
        private void CalculateGsmBurstWidth(int expectedBurstSlotPoints, int numOfBurstsFound, ref int accumulatedBurstWidthPoints)
        {
            // Be careful, this is the start point of the trigger point
            int trgStartPoint = m_burstSearchMop.R_start;
            // Stores the search result at index numOfBurstsFound. A zero width is replaced by the
            // useful time plus 2e-05 in points, and a whole slot is added to the running total. A
            // nonzero width w is folded as floor(w - S/2 + 0.5) mod S + floor(S/2 + 0.5). Example
            // with S = 2000: 3700 becomes 2700 mod 2000 + 1000 = 1700, and 1500 stays 1500.
            int trgWidth = m_burstSearchMop.R_width;
            double trgThsd = m_burstSearchMop.R_level;

            // R_width is measured actual burst width means raising and falling edge distance which has to be corrected
            // so that it is consistent with the expected slot width.
            if (trgWidth == 0)
            {
                trgWidth = (int)Math.Floor(((GetUsefulTimeFromBurstType(BurstType) + 2e-05) / Actual_SampleInterval) + 0.5);

                // A zero-width burst adds a whole slot to the running total.
                accumulatedBurstWidthPoints = accumulatedBurstWidthPoints + expectedBurstSlotPoints;
            }
            else
            {
                // spacing of the triggers
                trgWidth = (int)Math.Floor(trgWidth - (0.5 * expectedBurstSlotPoints) + 0.5) % expectedBurstSlotPoints + (int)Math.Floor((0.5 * expectedBurstSlotPoints) + 0.5);

                // sum up each burst width.
                accumulatedBurstWidthPoints = accumulatedBurstWidthPoints + trgWidth;

                // check the 1 burst width if it is not set yet.
                if (m_Gsm1stBurstWidthPoint == 0)
                {
                    // Records the running total at the first nonzero width, so each zero-width
                    // burst before it adds a whole slot. Example: one zero-width burst followed by
                    // a width of 1500, with slot 2000, gives 3500.
                    m_Gsm1stBurstWidthPoint = accumulatedBurstWidthPoints;
                }
            }

            m_BurstStartPoint[numOfBurstsFound] = trgStartPoint;
            m_BurstWidthPoint[numOfBurstsFound] = trgWidth;
            m_BurstThresholdResult[numOfBurstsFound] = trgThsd;
        }
        /// <summary>
        /// Search settings from the properties: level, delta, noise floor, an allowed on-time of
        /// the burst duration plus or minus its tolerance, rising-edge detection and edge
        /// triggering. Example: a duration of 0.55e-3 with a tolerance of 0.02e-3 gives MinOn
        /// 0.53e-3 and MaxOn 0.57e-3.
        /// </summary>
        protected override void SetBurstSpec()
        {
            m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.DBDownMax;
            m_burstSearchMop.Level = BurstSearchThreshold; // dBm
            m_burstSearchMop.TrigDelta = BurstSearchAmplitudeDelta;
            m_burstSearchMop.EdgeTime = T0_DELAY_TOLERANCE;
            m_burstSearchMop.NoiseFloor = NoiseFloor;

            double durationTime = GetTimeFromBurstType( BurstType);
            double tol = GetToleranceFromBurstType( BurstType);
            m_burstSearchMop.MinOn = durationTime - tol;
            m_burstSearchMop.MaxOn = durationTime + tol;
            m_burstSearchMop.TrigMode = BurstSearchMop.TrigModeEnum.TRIGedge; //to avoid using trigger in the slotlength
            m_burstSearchMop.DetectEdge = BurstSearchMop.DetectEdgeEnum.DetectRising;
        }

        /// <summary>
        /// Any type whose enum value is above AccessBurst maps to NormalBurst's index.
        /// </summary>
        private int GetGsmBurstTypeIndex(GsmBurstType burstType)
        {
            if (burstType > GsmBurstType.AccessBurst)
            {
                burstType = GsmBurstType.NormalBurst;
            }
            return (int)burstType;
        }

        #region Handle BebopComplete event
        /// <summary>
        /// Completion handler for the demodulator. It copies the T0 and TSC index outputs and, if
        /// requested, the RMS amplitudes. It then corrects T0 for GMSK T0 alignment and for the
        /// input offset, and moves per-slot entries so they line up with the first found slot.
        /// Finally, when any auto detection is on, it reassigns burst modes from the TSCs.
        /// </summary>
        private void OnBebopEdge2DoneNew(object source, EventArgs args)
        {
            int cnt = 0;

            GsmT0IndexByBebop = (float)m_Edge2Bebop.Variables["GSMT0"].Value;
            // The handler's arrays replace the allocated ones, so indexing by slot from now on
            // follows the handler's array length.
            m_GsmT0ByBebopArray = m_Edge2Bebop.Variables["GSMT0V"].Value as float[];
            m_GsmTscIndexArray = m_Edge2Bebop.Variables["tscIndexFoundV"].Value as float[];
            if (m_IsEstimatedCarrierPwrMode)
            {
                m_EstimatedRmsAmpArray = m_Edge2Bebop.Variables["estimatedRmsAmpV"].Value as float[];
                // Squares each positive RMS amplitude into the magnitude-squared array; missing or
                // non-positive entries become 0.0. Example: 0.3 gives 0.09.
                for (int i = 0; i < MaxNumOfBurstsToFind; i++)
                {
                    if (i < m_EstimatedRmsAmpArray.Length && m_EstimatedRmsAmpArray[i] > 0.0)
                    {
                        m_EstimatedMagSqArray[i] = m_EstimatedRmsAmpArray[i] * m_EstimatedRmsAmpArray[i];
                    }
                    else
                    {
                        m_EstimatedMagSqArray[i] = 0.0;
                    }
                }
            }

            // BurstLength is added to T0 to satisfy Bebop's Input specification.
            if (m_measMode == MeasModeEnum.GMSK && BurstAlign == GsmBurstAlign.T0)
            {
                // Get the number of samples for the burst-width
                double symbolRate = 270833.333333333333; // sps
                // SampleRate here is samples per symbol, and half of it is subtracted. Example: an
                // interval of 1 / (4 * 270833.33) gives 4 samples per symbol, so each positive T0
                // moves back 2 points.
                double SampleRate = 1.0 / (m_IQAcqHandler.SampleInterval * symbolRate);
                double burstPointLength = SampleRate / 2.0;
                cnt = 0;
                while (cnt < m_GsmT0ByBebopArray.Length)
                {
                    if (m_GsmT0ByBebopArray[cnt] > 0.0)
                    {
                        m_GsmT0ByBebopArray[cnt] -= (float)burstPointLength;
                    }
                    cnt++;
                }
            }

            // Undoes the trimming done by CopyBebopIQDataPoints, so T0 indexes the full capture.
            // Values at or below 0 mean no T0 and are left alone.
            if (BebopInputOffsetPoints > 0)
            {
                // Check the 1st burst
                int firstFoundBurstIndex = -1;
                // First slot that holds a burst; the shift below moves entries up by this slot
                // index.
                cnt = 0;
                while (true)
                {
                    if (m_BurstFoundArray[cnt])
                    {
                        firstFoundBurstIndex = cnt;
                        break;
                    }
                    cnt++;
                }

                // Move Bebop resluts to correct the trigger timings.
                cnt = 0;
                while (cnt < m_GsmT0ByBebopArray.Length)
                {
                    if (m_GsmT0ByBebopArray[cnt] > 0.0)
                    {
                        m_GsmT0ByBebopArray[cnt] += BebopInputOffsetPoints;
                    }
                    cnt++;
                }

                // Move T0 Index
                if (firstFoundBurstIndex > 0)
                {
                    // Shifts entries up by firstFoundBurstIndex, walking from the end so no entry
                    // is overwritten before it has moved. Vacated entries become -1, and entries
                    // whose target falls past the end are lost. Example with length 8 and shift 2:
                    // old entries 0 to 5 land in 2 to 7, and entries 0 and 1 become -1.
                    cnt = m_GsmT0ByBebopArray.Length - 1;
                    while (cnt > -1)
                    {
                        int cnt_1 = cnt + firstFoundBurstIndex;
                        if (cnt_1 < m_GsmT0ByBebopArray.Length)
                        {
                            m_GsmT0ByBebopArray[cnt_1] = m_GsmT0ByBebopArray[cnt];
                            m_GsmTscIndexArray[cnt_1] = m_GsmTscIndexArray[cnt];
                            m_GsmT0ByBebopArray[cnt] = -1;
                            m_GsmTscIndexArray[cnt] = -1;
                        }
                        cnt--;
                    }

                    // Estimated Magsq is added to correct the trigger timings.
                    if (m_IsEstimatedCarrierPwrMode)
                    {
                        // Amplitudes are re-read from the handler and squared into their shifted
                        // positions in the same way; each source slot is set to 0.0.
                        m_EstimatedRmsAmpArray = m_Edge2Bebop.Variables["estimatedRmsAmpV"].Value as float[];
                        cnt = m_EstimatedRmsAmpArray.Length - 1;
                        while (cnt > -1)
                        {
                            int cnt_1 = cnt + firstFoundBurstIndex;
                            if (cnt_1 < m_EstimatedMagSqArray.Length)
                            {
                                m_EstimatedMagSqArray[cnt_1] = m_EstimatedRmsAmpArray[cnt] * m_EstimatedRmsAmpArray[cnt];
                                m_EstimatedMagSqArray[cnt] = 0.0;
                            }
                            cnt--;
                        }
                    }

                }
            }

            // if the user selected e.g. normal burst and auto detection uses only 1 slot for EDGE GMSK,
            // hybrid TSC results are not correct because burst mode remains to normal burst.
            // [03-027] define StateWaveform to extract correct TSC-Gmsk MagSq
            if (m_NormalBurstAutoDetected || m_HighRateBurstAutoDetected || m_MixBurstAutoDetected)
            {
                // Without a manual method, each TSC range maps to its mode. The manual TSC method
                // makes the mapping honour the selective-sync flags. The manual ModScheme method
                // also falls back to the manual modes for unselected ranges.
                if (!ManualMethodStateOn)
                {
                    SetBurstModeFromBebopTsc();  // auto
                }
                else if (ManualMethodStateOn && (ManualMethod == GsmManualMethod.TSC))
                {
                    SetBurstModeFromBebopTsc(SelectiveSyncForTscSyncFlag); // manual
                }
                else
                {
                    SetBurstModeFromBebopTsc(SelectiveSyncForTscSyncFlag,
                        ManualModSchemeForNormal, ManualModSchemeForHsr);
                }
            }
        }

        private bool IsBebopSyncFailDetected()
        {
            // Maps two slot-sync error codes of the m_Bebop handler to a sync failure.
            if (m_Bebop.Error == (int)BebopSlotSyncHandler.BebopSlotSyncError.ExplicitTSCSyncIndexGsmNoSync ||
            m_Bebop.Error == (int)BebopSlotSyncHandler.BebopSlotSyncError.Normal_2ndSlotSearch_NoSync)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Translates the demodulator's error into EventErrorId and returns true for the three
        /// failure codes; any other code gives NoError.
        /// </summary>
        private bool IsEdge2SyncFailDetected()
        {
            bool isFail = false;
            EventErrorId = EventErrorEnum.NoError;

            switch (m_Edge2Bebop.Error)
            {
                case (int)BebopEdgeEVMHandler.BebopEdgeEvmError.NoBurstFound:
                    EventErrorId = EventErrorEnum.BurstNotFound;
                    isFail = true;
                    break;
                case (int)BebopEdgeEVMHandler.BebopEdgeEvmError.NoSyncWordFound:
                    EventErrorId = EventErrorEnum.SyncNotFound;
                    isFail = true;
                    break;
                case (int)BebopEdgeEVMHandler.BebopEdgeEvmError.NoTimeSlotFoundForTDMA:
                    EventErrorId = EventErrorEnum.TimeSlotBurstNotFound;
                    isFail = true;
                    break;
                default:
                    isFail = false;
                    EventErrorId = EventErrorEnum.NoError;
                    break;
            }

            return isFail;
        }
        #endregion

        /// <summary>
        /// Per-run setup. The auto-detect states are recomputed first, because
        /// InitializeExpectedTscBoolV reads them. The tables are rebuilt only for symbol sync, and
        /// then the demodulator is set up.
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();

            InitializeDemodFlags();

            // Common Settings
            InitializeBurstSpec();
            if (BurstSync == BurstSyncType.Symbol)
            {
                InitializeExpectedTscBoolV();
            }

            // The handler's own setup runs last, after this object's settings are prepared.
            m_Edge2Bebop.SetupTask();
        }

        protected void CopyBebopIQDataPoints()
        {
            // if the selected burst is the normal burst and the demodulation slot is not in the 1st place,
            // bebop's 1st slot index does not correspond to the 1st tsc slot of the demodulation.
            // To adjust the 1st tsc slot of the bebop input to that of the demodulation,
            // the Bebop input data needs to be shifted.
            BebopInputOffsetPoints = 0;

            // find the first found burst
            int firstFoundBurstIndex = -1;
            // ProcessResultsBebop is reached from FindBurstGsmEdge only after at least one burst
            // was accepted, so a flagged slot exists for this scan to find.
            int cnt = 0;
            while (true)
            {
                if (m_BurstFoundArray[cnt])
                {
                    firstFoundBurstIndex = cnt;
                    break;
                }
                cnt++;
            }

            // Calculate BebopInputOffset
            if (firstFoundBurstIndex >= 0)
            {
                // Start of the first accepted burst in the capture.
                int firstBurstStart = m_BurstStartPoint[0];

                // Make firstFoundBurst's start point near to 0.5 slot
                int midSlotStart = (int)(ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval * 0.5);
                int expectedBebopStart = (int)(firstFoundBurstIndex * ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval + midSlotStart);
                // The input is trimmed so the first burst starts half a slot into the data.
                // Example: slot 2000 points and first burst at 2600 give a half slot of 1000, so
                // 1600 points are cut. A burst already within the first half slot leaves the
                // offset at 0.
                if (midSlotStart < firstBurstStart)
                {
                    BebopInputOffsetPoints = firstBurstStart - midSlotStart;
                }
            }

            int BDInAcquisitionPoints;
            // When a carrier filter ran, the filtered data is used, and its length, not the
            // acquisition count, sets the point count.
            if (MultiCarrierFilterState || SingleCarrierFilterState)
            {
                BDInAcquisitionPoints = m_MCFilteredIqAcqData.Length / 2;
            }
            else
            {
                BDInAcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            }
            // copy the Bebop input data from the Bebop input offset point to the last acq points
            int effBebopPoints = BDInAcquisitionPoints - BebopInputOffsetPoints;
            // Copies from the offset to the end: twice the remaining points, counted as floats.
            int bebopPoints = 2 * effBebopPoints; // since we are copying complex values, the points are doubled
            m_iqRawDataForBebop.Resize(bebopPoints);
            int bebopIndex = 0;
            int rawIndex = BebopInputOffsetPoints * 2;

            if (MultiCarrierFilterState || SingleCarrierFilterState)
            {
                for (int i = 0; i < bebopPoints; i++) // DataFloat H,V                
                {
                    m_iqRawDataForBebop[bebopIndex++] = m_MCFilteredIqAcqData[rawIndex++];
                }
            }
            else
            {
                for (int i = 0; i < bebopPoints; i++) // DataFloat H,V
                {
                    m_iqRawDataForBebop[bebopIndex] = m_IQAcqHandler.DataFloat[rawIndex];
                    bebopIndex++;
                    rawIndex++;
                }
            }
        }

        /// <summary>
        /// Derives the three auto-detect states from the demod flags. Normal: without EDGE Evo, the
        /// 8PSK or the GMSK flag alone is enough; with EDGE Evo, GMSK, 8PSK, 16QAM, 32QAM and AQPSK
        /// must all be set. High rate: all three high-rate flags. Mixed: at least one normal-rate
        /// flag plus at least one high-rate flag. Example: the InitializeVariables defaults, 8PSK
        /// only, give normal auto detection when m_IsEdgeEvo is false.
        /// </summary>
        private void InitializeDemodFlags()
        {
            // InitAutoDetDemodFlag()
            bool demodGsmNormalSlotFlag = (bool)(Variables["demodGsmNormalSlotFlag"].Value);
            bool demodEdgeSlotFlag = (bool)(Variables["demodEdgeSlotFlag"].Value);
            bool demodEdgeNb16QamSlotFlag = (bool)(Variables["demodEdgeNb16QamSlotFlag"].Value);
            bool demodEdgeNb32QamSlotFlag = (bool)(Variables["demodEdgeNb32QamSlotFlag"].Value);
            bool demodOscDLSlotFlag = (bool)(Variables["demodOscDLSlotFlag"].Value);
            if (!m_IsEdgeEvo && demodEdgeSlotFlag ||
                !m_IsEdgeEvo && demodGsmNormalSlotFlag ||
                m_IsEdgeEvo && demodGsmNormalSlotFlag && demodEdgeSlotFlag && demodEdgeNb16QamSlotFlag && demodEdgeNb32QamSlotFlag && demodOscDLSlotFlag)
            {
                m_NormalBurstAutoDetected = true;
            }
            else
            {
                m_NormalBurstAutoDetected = false;
            }

            // check for HSR auto-detect
            bool demodEdgeHbQpskSlotFlag = (bool)(Variables["demodEdgeHbQpskSlotFlag"].Value);
            bool demodEdgeHb16QamSlotFlag = (bool)(Variables["demodEdgeHb16QamSlotFlag"].Value);
            bool demodEdgeHb32QamSlotFlag = (bool)(Variables["demodEdgeHb32QamSlotFlag"].Value);
            if (demodEdgeHbQpskSlotFlag && demodEdgeHb16QamSlotFlag && demodEdgeHb32QamSlotFlag)
            {
                m_HighRateBurstAutoDetected = true;
            }
            else
            {
                m_HighRateBurstAutoDetected = false;
            }

            // InitMixAutoDetDemodFlag()
            if ((demodGsmNormalSlotFlag || demodEdgeSlotFlag || demodEdgeNb16QamSlotFlag || demodEdgeNb32QamSlotFlag || demodOscDLSlotFlag) &&
                (demodEdgeHbQpskSlotFlag || demodEdgeHb16QamSlotFlag || demodEdgeHb32QamSlotFlag))
            {
                m_MixBurstAutoDetected = true;
            }
            else
            {
                m_MixBurstAutoDetected = false;
            }

        }

        /// <summary>
        /// Marks the 16 AQPSK indices for the manual Tsc, from 70 + 16 * Tsc to 70 + 16 * Tsc + 15.
        /// Example: Tsc 2 marks 102 to 117. The local length of 16 is separate from CodeWordLength.
        /// </summary>
        private void setAqpskManTscFlags(ref bool[] tscFlags)
        {

            int codeWordLength = 16;
            int firstIndex = 70 + codeWordLength * Tsc;
            for (int i = firstIndex + codeWordLength - 1; i >= firstIndex; i--)
            {
                tscFlags[i] = true;
            }
        }

        /// <summary>
        /// Rebuilds both expected-TSC tables from scratch. The first-look table follows
        /// TscStateAutoDet: whole ranges with auto detection, only Tsc-derived indices without it.
        /// The other-slots table marks whole ranges of the enabled modulations. Normal auto
        /// detection covers the normal-rate ranges, EDGE mode follows the individual demod flags,
        /// and GMSK mode uses the range 8 to 15.
        /// </summary>
        private void InitializeExpectedTscBoolV()
        {

            for (int i = 0; i < m_numTscIndices; i++)
            {
                m_ExpectedTscAtFirstLookSlotBoolV[i] = false;
                m_ExpectedTscAtOtherSlotsBoolV[i] = false;
            }

            switch (BurstType)
            {
                case GsmBurstType.NormalBurst:
                {
                    if (TscStateAutoDet)
                    {
                        // expected TSCs at 1st sync slot
                        if (m_NormalBurstAutoDetected)
                        {
                            // With normal auto detection, the 8PSK and GMSK ranges are always
                            // accepted, 16QAM, 32QAM and VAMOS1 only with m_IsEdgeEvo, and AQPSK
                            // only with m_IsEdgeEvoOsc.
                            for (int i = 0; i <= 7; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (int i = 8; i <= 15; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (int i = 22; i <= 29; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = m_IsEdgeEvo;
                            }
                            for (int i = 30; i <= 37; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = m_IsEdgeEvo;
                            }
                            for (int i = 62; i <= 69; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = m_IsEdgeEvo;
                            }
                            for (int i = 70; i <= 197; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = m_IsEdgeEvoOsc;
                            }
                        }
                        else if (MeasMode == MeasModeEnum.EDGE)
                        {
                            // In EDGE mode without auto detection, each set demod flag adds its
                            // own range.
                            if ((bool)Variables["demodGsmNormalSlotFlag"].Value)
                            {
                                for (int i = 8; i < 16; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodGsmNormalVamos1SlotFlag"].Value)
                            {
                                for (int i = 62; i <= 69; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeSlotFlag"].Value)
                            {
                                for (int i = 0; i < 8; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeNb16QamSlotFlag"].Value)
                            {
                                for (int i = 22; i < 30; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeNb32QamSlotFlag"].Value)
                            {
                                for (int i = 30; i < 38; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodOscDLSlotFlag"].Value)
                            {
                                for (int i = 70; i <= 197; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                        }
                        else if (MeasMode == MeasModeEnum.GMSK)
                        {
                            for (int i = 8; i < 16; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                        }
                    }
                    else // TscStateAutoDet is not selected
                    {
                        if (m_NormalBurstAutoDetected)
                        {
                            // Manual Tsc offset into each range: 0 for 8PSK, 8 for GMSK, 62 for
                            // VAMOS1, 22 for 16QAM and 30 for 32QAM, plus the AQPSK block.
                            // Example: Tsc 3 marks 3, 11, 65, 25 and 33. These are not gated by
                            // m_IsEdgeEvo.
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 8] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 62] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 22] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 30] = true;
                            setAqpskManTscFlags(ref m_ExpectedTscAtFirstLookSlotBoolV);
                        }
                        else if (MeasMode == MeasModeEnum.EDGE)
                        {
                            if ((bool)Variables["demodGsmNormalSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 8] = true;
                            }
                            if ((bool)Variables["demodGsmNormalVamos1SlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 62] = true;
                            }
                            if ((bool)Variables["demodEdgeSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc] = true;
                            }
                            if ((bool)Variables["demodEdgeNb16QamSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 22] = true;
                            }
                            if ((bool)Variables["demodEdgeNb32QamSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 30] = true;
                            }
                            if ((bool)Variables["demodOscDLSlotFlag"].Value)
                            {
                                setAqpskManTscFlags(ref m_ExpectedTscAtFirstLookSlotBoolV);
                            }
                        }
                        else if (MeasMode == MeasModeEnum.GMSK)
                        {
                            // GMSK mode accepts only the GMSK index of the manual Tsc.
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 8] = true;
                        }
                    }

                    // expected TSCs at other sync slots
                    if (m_NormalBurstAutoDetected)
                    {
                        // Other slots accept any TSC of the enabled modulations whatever
                        // TscStateAutoDet says, so different slots in one capture may carry
                        // different TSCs.
                        for (int i = 0; i <= 7; i++)    // 8PSK
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (int i = 8; i <= 15; i++)    // GMSK
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (int i = 22; i <= 29; i++)   // 16QAM
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = m_IsEdgeEvo;
                        }
                        for (int i = 30; i <= 37; i++)   // 32QAM
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = m_IsEdgeEvo;
                        }
                        for (int i = 62; i <= 69; i++)    // GMSK_VAMOS1
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = m_IsEdgeEvo;
                        }
                        for (int i = 70; i <= 197; i++)   // AQPSK_OSC
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = m_IsEdgeEvoOsc;
                        }
                    }
                    else if (MeasMode == MeasModeEnum.EDGE)
                    {
                        if ((bool)Variables["demodGsmNormalSlotFlag"].Value)  // GMSK
                        {
                            for (int i = 8; i <= 15; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodGsmNormalVamos1SlotFlag"].Value) // GMSK_VAMOS1
                        {
                            for (int i = 62; i <= 69; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = m_IsEdgeEvo;
                            }
                        }
                        if ((bool)Variables["demodEdgeSlotFlag"].Value) // NB_8PSK
                        {
                            for (int i = 0; i < 8; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeNb16QamSlotFlag"].Value) // NB_QAM16
                        {
                            for (int i = 22; i < 30; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeNb32QamSlotFlag"].Value) // NB_QAM32
                        {
                            for (int i = 30; i < 38; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodOscDLSlotFlag"].Value) // NB_AQPSK
                        {
                            for (int i = 70; i <= 197; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = m_IsEdgeEvoOsc;
                            }
                        }
                        
                    }
                    else if (MeasMode == MeasModeEnum.GMSK)
                    {
                        for (int i = 8; i < 16; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                    }

                    break;
                }
                case GsmBurstType.SynchronizationBurst:
                {
                    // Sync bursts: the three sync-burst TSC indices are accepted in every slot,
                    // whatever Tsc or TscStateAutoDet say.
                    for (int i = 16; i < 19; i++)
                    {
                        m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                        m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                    }
                    break;
                }
                case GsmBurstType.AccessBurst:
                {
                    // Access bursts: likewise, the three access-burst indices are accepted in
                    // every slot.
                    for (int i = 19; i < 22; i++)
                    {
                        m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                        m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                    }
                    break;
                }
                case GsmBurstType.EdgeCombinedBurst:
                {
                    if (TscStateAutoDet)
                    {
                        if (m_HighRateBurstAutoDetected)
                        {
                            // High-rate auto detection accepts all three high-rate ranges, 38 to
                            // 61.
                            for (int i = 38; i < 62; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                        }
                        else if (MeasMode == MeasModeEnum.EDGE)
                        {
                            if ((bool)Variables["demodEdgeHbQpskSlotFlag"].Value)
                            {
                                for (int i = 38; i < 46; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeHb16QamSlotFlag"].Value)
                            {
                                for (int i = 46; i < 54; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeHb32QamSlotFlag"].Value)
                            {
                                for (int i = 54; i < 62; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                        }
                    }
                    else  // TscStateAutoDet No Selected
                    {
                        if (m_HighRateBurstAutoDetected)
                        {
                            // Manual Tsc offsets for the high-rate ranges: 38 for QPSK, 46 for
                            // 16QAM and 54 for 32QAM.
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 38] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 46] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 54] = true;
                        }
                        else if (MeasMode == MeasModeEnum.EDGE)
                        {
                            if ((bool)Variables["demodEdgeHbQpskSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 38] = true;
                            }
                            if ((bool)Variables["demodEdgeHb16QamSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 46] = true;
                            }
                            if ((bool)Variables["demodEdgeHb32QamSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 54] = true;
                            }
                        }
                    }

                    // expected TSC at other slots
                    if (m_HighRateBurstAutoDetected)
                    {
                        for (int i = 38; i < 62; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                    }
                    else if (MeasMode == MeasModeEnum.EDGE)
                    {
                        if ((bool)Variables["demodEdgeHbQpskSlotFlag"].Value)
                        {
                            for (int i = 38; i < 46; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeHb16QamSlotFlag"].Value)
                        {
                            for (int i = 46; i < 54; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeHb32QamSlotFlag"].Value)
                        {
                            for (int i = 54; i < 62; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                    }
                    break;
                }
                // Mixed bursts combine the normal-burst and combined-burst rules. Here normal auto
                // detection marks the 16QAM, 32QAM, VAMOS1 and AQPSK ranges without checking the
                // EDGE Evo flags.
                case GsmBurstType.EdgeMixBurst:
                {
                    // expected TSCs at 1st sync slot
                    if (TscStateAutoDet)
                    {
                        if (m_NormalBurstAutoDetected)  // normal and hsr
                        {
                            for (int i = 0; i <= 7; i++)    // 8PSK
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (int i = 8; i <= 15; i++)    // GMSK
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (int i = 62; i <= 69; i++)    // GMSK_VAMOS1
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (int i = 22; i <= 29; i++)   // 16QAM
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (int i = 30; i <= 37; i++)   // 32QAM
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (int i = 70; i <= 197; i++)   // AQPSK_OSC
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                        }
                        else if (MeasMode == MeasModeEnum.EDGE)
                        {
                            if ((bool)Variables["demodGsmNormalSlotFlag"].Value)    // GMSK
                            {
                                for (int i = 8; i < 16; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodGsmNormalVamos1SlotFlag"].Value)  // GMSK_VAMOS1
                            {
                                for (int i = 62; i <= 69; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeSlotFlag"].Value)   // NB_8PSK
                            {
                                for (int i = 0; i < 8; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeNb16QamSlotFlag"].Value)  // NB_QAM16
                            {
                                for (int i = 22; i < 30; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeNb32QamSlotFlag"].Value)  // NB_QAM32
                            {
                                for (int i = 30; i < 38; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodOscDLSlotFlag"].Value)    // NB_AQPSK
                            {
                                for (int i = 70; i <= 197; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                        }
                        else if (MeasMode == MeasModeEnum.GMSK)
                        {
                            for (int i = 8; i < 16; i++)    // GMSK
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                        }
                        if (m_HighRateBurstAutoDetected)
                        {
                            for (int i = 38; i < 62; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                        }
                        else if (MeasMode == MeasModeEnum.EDGE)
                        {
                            if ((bool)Variables["demodEdgeHbQpskSlotFlag"].Value)
                            {
                                for (int i = 38; i < 46; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeHb16QamSlotFlag"].Value)
                            {
                                for (int i = 46; i < 54; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if ((bool)Variables["demodEdgeHb32QamSlotFlag"].Value)
                            {
                                for (int i = 54; i < 62; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                        }
                    }
                    else  // No TscAuto-Detact
                    {
                        if (m_NormalBurstAutoDetected)  // normal and hsr
                        {
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 8] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 62] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 22] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 30] = true;
                            setAqpskManTscFlags(ref m_ExpectedTscAtFirstLookSlotBoolV);
                        }
                        else if (MeasMode == MeasModeEnum.EDGE)
                        {
                            if ((bool)Variables["demodGsmNormalSlotFlag"].Value)    // GMSK
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 8] = true;
                            }
                            if ((bool)Variables["demodGsmNormalVamos1SlotFlag"].Value)  // GMSK_VAMOS1
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 62] = true;
                            }
                            if ((bool)Variables["demodEdgeSlotFlag"].Value)   // NB_8PSK
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc] = true;
                            }
                            if ((bool)Variables["demodEdgeNb16QamSlotFlag"].Value)  // NB_QAM16
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 22] = true;
                            }
                            if ((bool)Variables["demodEdgeNb32QamSlotFlag"].Value)  // NB_QAM32
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 30] = true;
                            }
                            if ((bool)Variables["demodOscDLSlotFlag"].Value)    // NB_AQPSK
                            {
                                setAqpskManTscFlags(ref m_ExpectedTscAtFirstLookSlotBoolV);
                            }
                        }
                        else if (MeasMode == MeasModeEnum.GMSK)
                        {
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 8] = true;     // GMSK
                        }
                        if (m_HighRateBurstAutoDetected)
                        {
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 38] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 46] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 54] = true;
                        }
                        else if (MeasMode == MeasModeEnum.EDGE)
                        {
                            if ((bool)Variables["demodEdgeHbQpskSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 38] = true;
                            }
                            if ((bool)Variables["demodEdgeHb16QamSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 46] = true;
                            }
                            if ((bool)Variables["demodEdgeHb32QamSlotFlag"].Value)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[Tsc + 54] = true;
                            }
                        }
                    }

                    // expected TSCs at other sync slots
                    if (m_NormalBurstAutoDetected)
                    {
                        for (int i = 8; i <= 15; i++)    // GMSK
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (int i = 62; i <= 69; i++)    // GMSK_VAMOS1
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (int i = 0; i <= 7; i++)     // 8PSK
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (int i = 22; i <= 29; i++)   // 16QAM
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (int i = 30; i <= 37; i++)   // 32QAM
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (int i = 70; i <= 197; i++)   // AQPSK_OSC
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                    }
                    else if (MeasMode == MeasModeEnum.EDGE)
                    {
                        if ((bool)Variables["demodGsmNormalSlotFlag"].Value)    // GMSK
                        {
                            for (int i = 8; i < 16; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodGsmNormalVamos1SlotFlag"].Value)  // GMSK_VAMOS1
                        {
                            for (int i = 62; i <= 69; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeSlotFlag"].Value)  // NB_8PSK
                        {
                            for (int i = 0; i < 8; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeNb16QamSlotFlag"].Value)  // NB_QAM16
                        {
                            for (int i = 22; i < 30; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeNb32QamSlotFlag"].Value)  // NB_QAM32
                        {
                            for (int i = 30; i < 38; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodOscDLSlotFlag"].Value)    // NB_AQPSK
                        {
                            for (int i = 70; i <= 197; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                    }
                    else if (MeasMode == MeasModeEnum.GMSK)
                    {
                        for (int i = 8; i < 16; i++)    // GMSK
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                    }
                    if (m_HighRateBurstAutoDetected)
                    {
                        for (int i = 38; i < 62; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                    }
                    else if (MeasMode == MeasModeEnum.EDGE)
                    {
                        if ((bool)Variables["demodEdgeHbQpskSlotFlag"].Value)
                        {
                            for (int i = 38; i < 46; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeHb16QamSlotFlag"].Value)
                        {
                            for (int i = 46; i < 54; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if ((bool)Variables["demodEdgeHb32QamSlotFlag"].Value)
                        {
                            for (int i = 54; i < 62; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                    }
                    break;
                }
            }
        }
        #region FindBurts
        /// <summary>
        /// Runs the search for the sync type, then sets EventErrorId and SyncWordFound from the
        /// outcome. Found with symbol sync gives NoError or SyncNotFound. Found otherwise gives
        /// ModSchemeAutoDetNotAvailable for RF amplitude with automatic scheme, and NoError in all
        /// other cases. Not found gives TimeSlotBurstNotFound with a time slot selected, else
        /// BurstNotFound.
        /// </summary>
        protected override void FindBursts(out bool burstFound, out int numOfBurstsFound)
        {

            bool syncWordFound = false;
            burstFound = false;
            numOfBurstsFound = 0;

            switch (BurstSync)
            {
                case BurstSyncType.RFAmptd:
                case BurstSyncType.Symbol:
                {
                    double captureTime = m_IQAcqHandler.AcquisitionTime;
                    if (MultiCarrierFilterState || SingleCarrierFilterState)
                    {
                        // re-calc capture time here.
                        captureTime = m_EntireMagSqr.Length * m_IQAcqHandler.SampleInterval;
                    }
                    // With a carrier filter the magnitude array's length can differ from the
                    // acquisition's, so the capture time passed to the search is recomputed from
                    // it.
                    FindBurstGsmEdge(m_EntireMagSqr, captureTime,
                        out burstFound, out syncWordFound, out numOfBurstsFound);
                    break;
                }
                case BurstSyncType.None:
                {
                    DontFindBurs(m_EntireMagSqr, MaxNumOfBurstsToFind,
                        out burstFound, out numOfBurstsFound);
                    break;
                }
                default:
                {
                    // An unknown sync type triggers the assert, and the search is reported as not
                    // found.
                    AssertUtil.DebugAssert(Name, false, "BurstSync out of range");
                    break;
                }
            }


            // EventErrorId is cleared when searching burst executed successfully.
            if (burstFound)
            {
                if (BurstSync == BurstSyncType.Symbol)
                {
                    if (syncWordFound)
                    {
                        EventErrorId = EventErrorEnum.NoError;
                    }
                    else
                    {
                        EventErrorId = EventErrorEnum.SyncNotFound;
                    }
                }
                else // BurstSync != BurstSyncType.Symbol
                {
                    if (BurstSync == BurstSyncType.RFAmptd && ModSchemeAuto)
                    {
                        EventErrorId = EventErrorEnum.ModSchemeAutoDetNotAvailable;
                    }
                    else
                    {
                        EventErrorId = EventErrorEnum.NoError;
                    }
                }
            }
            else
            {
                if (TimeSlotStateOn)
                {
                    EventErrorId = EventErrorEnum.TimeSlotBurstNotFound;
                }
                else
                {
                    EventErrorId = EventErrorEnum.BurstNotFound;
                }
            }

            SyncWordFound = syncWordFound;

        }
        #endregion FindBurts

        /// <summary>
        /// Checks the slot picked by GetSelectedSlotIndex against the first-look table. It returns
        /// that slot, or -1 when no slot qualified, or when there is no time slot and the slot's
        /// TSC failed the check. The accepted TSC index is handed back for the summary call in
        /// FindBurstGsmEdge.
        /// </summary>
        private int ExmineReturnedTSCs(out bool firstLookSlotTscIsOK, out bool allTSCsAreOK, out int detectedTscOfTheFirstLookSlot)
        {
            detectedTscOfTheFirstLookSlot = -999;

            bool myAllTSCsAreOK = false;
            bool myFirstLookSlotTscIsOK = false;

            int selectedSlotIndex = GetSelectedSlotIndex();
            if (selectedSlotIndex == -1)
            {
                firstLookSlotTscIsOK = myFirstLookSlotTscIsOK;
                allTSCsAreOK = myAllTSCsAreOK;
                return selectedSlotIndex;
            }


            if (selectedSlotIndex < m_GsmTscIndexArray.Length)
            {
                // The float index is truncated to int. Negative indices, indices outside the table
                // and unexpected indices all fail the check.
                int detectedTscIndex = (int)m_GsmTscIndexArray[selectedSlotIndex];
                if ((detectedTscIndex >= 0) &&
                    (detectedTscIndex < m_ExpectedTscAtFirstLookSlotBoolV.Length) &&
                    (m_ExpectedTscAtFirstLookSlotBoolV[detectedTscIndex]))
                {
                    myFirstLookSlotTscIsOK = true;
                    detectedTscOfTheFirstLookSlot = detectedTscIndex;
                }
            }


            if (TimeSlotStateOn)
            {
                myAllTSCsAreOK = myFirstLookSlotTscIsOK;
            }
            else
            {
                if (myFirstLookSlotTscIsOK)
                {
                    myAllTSCsAreOK = true;
                }
                else
                {
                    selectedSlotIndex = -1;
                }
            }
            firstLookSlotTscIsOK = myFirstLookSlotTscIsOK;
            allTSCsAreOK = myAllTSCsAreOK;
            return selectedSlotIndex;
        }

        /// <summary>
        /// With symbol sync, a slot qualifies when it holds a mode listed by GetBurstMode (Auto is
        /// never listed) and a TSC index accepted by the other-slots table. It checks TimeSlot when
        /// one is selected, else returns the first qualifying found slot. Other sync types return
        /// TimeSlot if it is in range, else the first found slot, or 0 when no slot is flagged.
        /// </summary>
        private int GetSelectedSlotIndex()
        {
            int selectedSlotIndex = -1;

            if (BurstSync == BurstSyncType.Symbol)
            {
                IList<GsmBurstMode> expectedBurstMode = GetBurstMode();

                if (TimeSlotStateOn)
                {
                    if ((TimeSlot >= 0) && 
                        (TimeSlot < MaxNumOfBurstsToFind))
                    {
                        foreach (GsmBurstMode aBurstMode in expectedBurstMode)
                        {
                            if (m_BurstModeArray[TimeSlot] == (int)aBurstMode)
                            {
                                int burstIndex = (int)m_GsmTscIndexArray[TimeSlot];
                                if ((burstIndex >= 0) &&
                                    (burstIndex < m_ExpectedTscAtOtherSlotsBoolV.Length) &&
                                    (m_ExpectedTscAtOtherSlotsBoolV[burstIndex]))
                                {
                                    selectedSlotIndex = TimeSlot;
                                    return selectedSlotIndex;
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_BurstFoundArray.Length; i++)
                    {
                        if (m_BurstFoundArray[i])
                        {
                            foreach (GsmBurstMode aBurstMode in expectedBurstMode)
                            {
                                if (m_BurstModeArray[i] == (int)aBurstMode)
                                {
                                    int burstIndex = (int)m_GsmTscIndexArray[i];
                                    if ((burstIndex >= 0) &&
                                        (burstIndex < m_ExpectedTscAtOtherSlotsBoolV.Length) &&
                                        (m_ExpectedTscAtOtherSlotsBoolV[burstIndex]))
                                    {
                                        return i;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (TimeSlotStateOn)
                {
                    if ((TimeSlot >= 0) && (TimeSlot < MaxNumOfBurstsToFind))
                    {
                        selectedSlotIndex = TimeSlot;
                    }
                }
                else
                {
                    // return 1st burst index
                    selectedSlotIndex = 0;
                    for (int i = 0; i < m_BurstFoundArray.Length; i++)
                    {
                        if (m_BurstFoundArray[i])
                        {
                            selectedSlotIndex = i;
                            break;
                        }
                    }
                }
            }
            return selectedSlotIndex;
        }

        private int GetBurstIndexFromTimeSlot()
        {
            return MapFromSlotIndexToBurstIndex(TimeSlot);
        }

        /// <summary>
        /// Counts the found slots before slotIndex to give its found-order index, or -1 if that
        /// slot holds no burst. Example: found flags F, T, F, T, T and slot 3 give 1.
        /// </summary>
        private int MapFromSlotIndexToBurstIndex(int slotIndex)
        {
            int ret = -1;
            int maxCheckCount = m_BurstFoundArray.Length;
            int burstIndex = 0;
            for (int i = 0; i < maxCheckCount; i++)
            {
                if (m_BurstFoundArray[i])
                {
                    if (i == slotIndex)
                    {
                        ret = burstIndex;
                        break;
                    }
                    else
                    {
                        burstIndex++;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Modes accepted in GetSelectedSlotIndex. Without selective TSC sync, all ten listed here
        /// are accepted. With it, only modes whose SSyncTsc_select flag is set are accepted, so an
        /// empty selection lets no slot qualify.
        /// </summary>
        public IList<GsmBurstMode> GetBurstMode()
        {
            List<GsmBurstMode> expectedBurstMode = new List<GsmBurstMode>();

            if (SelectiveSyncForTscSyncFlag)
            {
                // for GSM Normal Burst(default)
                if (SSyncTsc_selectNbGmskSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.Normal);
                }

                // for Normal Burst of EDGE mode
                if (SSyncTsc_selectNb8PskSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.EdgeModeNormalQpsk);
                }
                if (SSyncTsc_selectNb16QamSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.EdgeModeNormalQam16);
                }
                if (SSyncTsc_selectNb32QamSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.EdgeModeNormalQam32);
                }

                // for Hsr of EDGE mode
                if (SSyncTsc_selectHbQpskSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.EdgeModeHighSymbolRateQpsk);
                }
                if (SSyncTsc_selectHb16QamSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.EdgeModeHighSymbolRateQam16);
                }
                if (SSyncTsc_selectHb32QamSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.EdgeModeHighSymbolRateQam32);
                }

                // for AQPSK_OSC Burst
                if (SSyncTsc_selectNbOscDLSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.Edge_AQPSK_OSC);
                }

                // for GSM synch slot burst
                if (SSyncTsc_selectSyncGmskSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.Sync);
                }
                if (SSyncTsc_selectAccessGmskSlotFlag)
                {
                    expectedBurstMode.Add(GsmBurstMode.Access);
                }
            }
            else
            {
                expectedBurstMode.Add(GsmBurstMode.Normal);

                expectedBurstMode.Add(GsmBurstMode.EdgeModeNormalQpsk);
                expectedBurstMode.Add(GsmBurstMode.EdgeModeNormalQam16);
                expectedBurstMode.Add(GsmBurstMode.EdgeModeNormalQam32);

                expectedBurstMode.Add(GsmBurstMode.EdgeModeHighSymbolRateQpsk);
                expectedBurstMode.Add(GsmBurstMode.EdgeModeHighSymbolRateQam16);
                expectedBurstMode.Add(GsmBurstMode.EdgeModeHighSymbolRateQam32);

                expectedBurstMode.Add(GsmBurstMode.Edge_AQPSK_OSC);

                expectedBurstMode.Add(GsmBurstMode.Sync);
                expectedBurstMode.Add(GsmBurstMode.Access);
            }
            return expectedBurstMode;
        }

        /// <summary>
        /// When BurstMode is auto detect, the BurstMode corresponding to TSC when tsc is selective sync. mode.
        /// </summary>
        /// <param name="selectiveSyncForTscSyncFlag"></param>
        private void SetBurstModeFromBebopTsc(bool selectiveSyncForTscSyncFlag)
        {
            // Without selective sync, this falls back to the plain mapping. With it, a slot's mode
            // changes only when its TSC lies in a range whose select flag is set; the EDGE Evo
            // ranges also need m_IsEdgeEvo, and AQPSK needs m_IsEdgeEvoOsc. All other slots keep
            // their preset mode.
            if (selectiveSyncForTscSyncFlag == false)
            {
                SetBurstModeFromBebopTsc();
                return;
            }

            if (m_GsmTscIndexArray != null)
            {
                for (int i = 0; i < m_GsmTscIndexArray.Length && i <  m_BurstModeArray.Length; i++)
                {
                    int index = (int)m_GsmTscIndexArray[i];
                    // Negative indices mean the slot has no TSC, and its mode is left as it is.
                    if (index < 0)
                    {
                        continue;
                    }
                    if ((0 <= index) && (index <= 7) &&
                        SSyncTsc_selectNb8PskSlotFlag)   // Normal burst of N-QPSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQpsk;
                    }
                    else if ((8 <= index) && (index <= 15) &&
                        SSyncTsc_selectNbGmskSlotFlag)   // Normal burst of GMSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                    }
                    else if ((16 <= index) && (index <= 18) &&
                        SSyncTsc_selectSyncGmskSlotFlag)   // Synchronize burst of GMSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Sync;
                    }
                    else if ((19 <= index) && (index <= 21) &&
                        SSyncTsc_selectAccessGmskSlotFlag)   // Access burst of GMSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Access;
                    }
                    else if (m_IsEdgeEvo && (22 <= index) && (index <= 29) &&
                        SSyncTsc_selectNb16QamSlotFlag)   // Normal burst of 16QAM
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQam16;
                    }
                    else if (m_IsEdgeEvo && (30 <= index) && (index <= 37) &&
                        SSyncTsc_selectNb32QamSlotFlag)   // Normal burst of 32QAM
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQam32;
                    }
                    else if (m_IsEdgeEvo && (38 <= index) && (index <= 45) &&
                        SSyncTsc_selectHbQpskSlotFlag)   // Hsr burst of HQPSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQpsk;
                    }
                    else if (m_IsEdgeEvo && (46 <= index) && (index <= 53) &&
                        SSyncTsc_selectHb16QamSlotFlag)   // HSR burst of HQAM16
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQam16;
                    }
                    else if (m_IsEdgeEvo && (54 <= index) && (index <= 61) &&
                        SSyncTsc_selectHb32QamSlotFlag)   // Hsr burst of HQAM32
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQam32;
                    }
                    else if (m_IsEdgeEvo && (62 <= index) && (index <= 69) &&
                        SSyncTsc_selectNbGmskSlotFlag)   // GMSK_VAMOS1
                    {
                        // VAMOS1 indices map to Normal and share the GMSK select flag.
                        m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                    }
                    else if (m_IsEdgeEvoOsc && (70 <= index) && (index <= 197) &&
                        SSyncTsc_selectNbOscDLSlotFlag)   // DL burst of AQPSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Edge_AQPSK_OSC;
                    }
                }
            }
        }

        /// <summary>
        /// When BurstMode is auto detect, the BurstMode corresponding to TSC when NonTsc is selective sync. mode.
        /// </summary>
        /// <param name="selectiveSyncForTscSyncFlag"></param>
        private void SetBurstModeFromBebopTsc(bool selectiveSyncForTscSyncFlag,
            GsmBurstMode modeForNormal, GsmBurstMode modeForHsr)
        {
            // Like the TSC-filtered overload, but a slot whose range is not selected gets a
            // fallback from GetBurstMode, based on the range's burst type and the manual modes. An
            // index outside every range, including a negative one, becomes Auto.
            if (selectiveSyncForTscSyncFlag == false)
            {
                SetBurstModeFromBebopTsc();
                return;
            }

            if (m_GsmTscIndexArray != null)
            {
                for (int i = 0; i < m_GsmTscIndexArray.Length && i < m_BurstModeArray.Length; i++)
                {
                    int index = (int)m_GsmTscIndexArray[i];

                    if (0 <= index && index <= 7)   // Normal burst of N-QPSK
                    {
                        if (SSyncTsc_selectNb8PskSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQpsk;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.NormalBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (8 <= index && index <= 15)   // Normal burst of GMSK
                    {
                        if (SSyncTsc_selectNbGmskSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.NormalBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (16 <= index && index <= 18)   // Synchronize burst of GMSK
                    {
                        if (SSyncTsc_selectSyncGmskSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.Sync;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.SynchronizationBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (19 <= index && index <= 21)   // Access burst of GMSK
                    {
                        if (SSyncTsc_selectAccessGmskSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.Access;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.AccessBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (22 <= index && index <= 29)   // Normal burst of 16QAM
                    {
                        if (m_IsEdgeEvo && SSyncTsc_selectNb16QamSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQam16;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.NormalBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (30 <= index && index <= 37)   // Normal burst of 32QAM
                    {
                        if (m_IsEdgeEvo && SSyncTsc_selectNb32QamSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQam32;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.NormalBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (38 <= index && index <= 45)   // Hsr burst of HQPSK
                    {
                        if (m_IsEdgeEvo && SSyncTsc_selectHbQpskSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQpsk;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.EdgeCombinedBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (46 <= index && index <= 53)   // HSR burst of HQAM16
                    {
                        if (m_IsEdgeEvo && SSyncTsc_selectHb16QamSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQam16;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.EdgeCombinedBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (54 <= index && index <= 61)   // Hsr burst of HQAM32
                    {
                        if (m_IsEdgeEvo && SSyncTsc_selectHb32QamSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQam32;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.EdgeCombinedBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (62 <= index && index <= 69)   // GMSK_VAMOS1
                    {
                        if (m_IsEdgeEvo && SSyncTsc_selectNbGmskSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.NormalBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else if (70 <= index && index <= 197)   // DL burst of AQPSK
                    {
                        if (m_IsEdgeEvoOsc && SSyncTsc_selectNbOscDLSlotFlag)
                        {
                            m_BurstModeArray[i] = (int)GsmBurstMode.Edge_AQPSK_OSC;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GetBurstMode(Agilent.SA.Types.GsmBurstType.NormalBurst, modeForNormal, modeForHsr);
                        }
                    }
                    else
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Auto;
                    }
                }
            }
        }

        /// <summary>
        /// Fallback mode. For the normal, combined, access and sync types, this object's BurstType
        /// decides; only for other types, such as mixed, does the range's burstType decide.
        /// Example: with BurstType NormalBurst, a high-rate TSC still gets modeForNormal.
        /// </summary>
        private GsmBurstMode GetBurstMode(GsmBurstType burstType, GsmBurstMode modeForNormal, GsmBurstMode modeForHsr)
        {
            switch (BurstType)
            {
                case GsmBurstType.NormalBurst:
                    return modeForNormal;
                case GsmBurstType.EdgeCombinedBurst:
                    return modeForHsr;
                case GsmBurstType.AccessBurst:
                    return GsmBurstMode.Access;
                case GsmBurstType.SynchronizationBurst:
                    return GsmBurstMode.Sync;
                default:
                    if (burstType == GsmBurstType.NormalBurst)
                    {
                        return modeForNormal;
                    }
                    if (burstType == GsmBurstType.EdgeCombinedBurst)
                    {
                        return modeForHsr;
                    }
                    return GsmBurstMode.Auto;
            }
        }

        /// <summary>
        /// When BurstMode is auto detect, the BurstMode corresponding to TSC.
        /// </summary>
        private void SetBurstModeFromBebopTsc()
        {
            // Plain TSC-to-mode mapping for every slot. The EDGE Evo ranges need m_IsEdgeEvo and
            // AQPSK needs m_IsEdgeEvoOsc. Indices outside every enabled range, including -1, leave
            // the slot's mode unchanged, and VAMOS1 indices map to Normal.
            if (m_GsmTscIndexArray != null)
            {
                for (int i = 0; i < m_GsmTscIndexArray.Length && i < m_BurstModeArray.Length; i++)
                {
                    int index = (int)m_GsmTscIndexArray[i];

                    if (0 <= index && index <= 7)   // Normal burst of N-QPSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQpsk;
                    }
                    else if (8 <= index && index <= 15)   // Normal burst of GMSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                    }
                    else if (16 <= index && index <= 18)   // Synchronize burst of GMSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Sync;
                    }
                    else if (19 <= index && index <= 21)   // Access burst of GMSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Access;
                    }
                    else if (m_IsEdgeEvo && 22 <= index && index <= 29)   // Normal burst of 16QAM
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQam16;
                    }
                    else if (m_IsEdgeEvo && 30 <= index && index <= 37)   // Normal burst of 32QAM
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeNormalQam32;
                    }
                    else if (m_IsEdgeEvo && 38 <= index && index <= 45)   // Hsr burst of HQPSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQpsk;
                    }
                    else if (m_IsEdgeEvo && 46 <= index && index <= 53)   // HSR burst of HQAM16
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQam16;
                    }
                    else if (m_IsEdgeEvo && 54 <= index && index <= 61)   // Hsr burst of HQAM32
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.EdgeModeHighSymbolRateQam32;
                    }
                    else if (m_IsEdgeEvo && 62 <= index && index <= 69)   // GMSK_VAMOS1
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Normal;
                    }
                    else if (m_IsEdgeEvoOsc && 70 <= index && index <= 197)   // DL burst of AQPSK
                    {
                        m_BurstModeArray[i] = (int)GsmBurstMode.Edge_AQPSK_OSC;
                    }
                }
            }
        }

        /// <summary>
        /// Debug helpers that write the demodulator's parameters, input signal and outputs to files
        /// through BebopDebug.
        /// </summary>
        public void StoreBebopParams(string filePath)
        {
            BebopDebug.StoreBebopParams(m_Edge2Bebop, filePath);
            BebopDebug.StoreBebopInputSignal(m_Edge2Bebop, filePath);
        }

        public void StoreBebopOutputs(string filePath)
        {
            BebopDebug.StoreBebopOutputs(m_Edge2Bebop, filePath);
        }

        /// <summary>
        /// Writes the raw acquisition as text: the sample interval on the first line, then one "I
        /// Q" pair per line. It stops after ActualAcquisitionPoints pairs even if the float array
        /// is longer.
        /// </summary>
        private void SaveIqDataToFile(string path)
        {
            double sampleInterval = m_IQAcqHandler.SampleInterval;
            long acquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;

            using (StreamWriter writer = new StreamWriter(path))
            {
                writer.WriteLine(sampleInterval);
                bool firstValue = true;

                float[] iqSamples = m_IQAcqHandler.DataFloat;
                float real = 0;
                float imag = 0;
                long pointCounter = 0;
                foreach (float value in iqSamples)
                {
                    if (firstValue)
                    {
                        real = value;
                        firstValue = false;
                    }
                    else
                    {
                        imag = value;
                        writer.WriteLine("{0} {1}", real, imag);
                        firstValue = true;
                        pointCounter++;
                        if (pointCounter >= acquisitionPoints)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the FIR over the acquisition. The first taps - 1 complex samples become the
        /// filter's initial state, and the remaining Entire_AcquisitionPoints - (taps - 1) samples
        /// are filtered into m_dspV_result. Example: 121 taps and 10000 points give a 120-point
        /// state and 9880 filtered points. The result buffer is then resized to twice its point
        /// count in floats.
        /// </summary>
        protected override void ApplyMultiCarrierFilter()
        {
            // WARNING: The wrapper vector's length is not the IqHander's one. Actual data length are refreshed each time "Execute" time.
            // Hence, this is called in every time this function is called.
            int lpfTaps = (int)m_dspV_lpf.Points;

            // Get Filter State
            // Fill filter state length until filled lpf length.
            int state_idx = 0;
            int inputIqIdx = 0;
            int dspVMeasIdx = 0;

            m_dspV_state.IsComplex = true;
            // (lpfTaps - 1) is the state length
            m_dspV_state.Points = (int)(lpfTaps - 1);

            // The state is filled from the start of the same data, two floats per complex point;
            // the measured samples continue from where the state ends.
            for (state_idx = 0; state_idx < (lpfTaps - 1); state_idx++)
            {
                float val = m_IQAcqHandler.DataFloat[inputIqIdx];
                m_dspV_state.ArraySegmentFloat[dspVMeasIdx] = (float)val; // real
                dspVMeasIdx++;
                inputIqIdx++;
                val = m_IQAcqHandler.DataFloat[inputIqIdx];
                m_dspV_state.ArraySegmentFloat[dspVMeasIdx] = (float)val; // imag
                dspVMeasIdx++;
                inputIqIdx++;
            }
            m_dspV_state.Points = state_idx;

            // Meas IQ data

            int measIqLength = Entire_AcquisitionPoints - (lpfTaps - 1);
            m_dspV_meas.Points = measIqLength;

            dspVMeasIdx = 0;
            for (int i = 0; i < measIqLength; i++)
            {
                float val = m_IQAcqHandler.DataFloat[inputIqIdx];
                m_dspV_meas.ArraySegmentFloat[dspVMeasIdx] = (float)val; // real
                dspVMeasIdx++;
                inputIqIdx++;
                val = m_IQAcqHandler.DataFloat[inputIqIdx];
                m_dspV_meas.ArraySegmentFloat[dspVMeasIdx] = (float)val; // imag
                dspVMeasIdx++;
                inputIqIdx++;
            }

            // execute DSP vector library
            m_dspV_result.DigFilter_Fir(m_dspV_meas, m_dspV_lpf, m_dspV_state);

            // Resize
            m_dspV_result.ArraySegmentFloat.Resize(m_dspV_result.Points * 2);
        }

        /// <summary>
        /// The I/Q data exposed in volts is the demodulator's input buffer, so it starts at
        /// BebopInputOffsetPoints and holds filtered data whenever a carrier filter ran.
        /// </summary>
        protected override void setIqDataVolts()
        {
            IQ_Data_Volts = m_iqRawDataForBebop;
        }

    }
}
