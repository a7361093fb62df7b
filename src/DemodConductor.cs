/*
 * Demodulates one captured Bluetooth burst, given as interleaved I/Q floats, and locates its
 * packet fields. Go runs a fixed sequence over shared fields. It resamples to 10 samples per
 * symbol and filters into a narrow and a wide copy. It then finds the burst in the wide copy's
 * power and turns the narrow copy into instantaneous frequency. FindPreamble correlates that
 * frequency to find the packet start and to recognize LE reference, advertising and coded packets;
 * BR and EDR types come later from header bits and an EDR sync search. Header parsing turns the
 * start and length into symbol counts and sample markers, and LE reference packets are first
 * redone at 32 samples per symbol. Buffers come from PrepareResources, each Go empties and refills
 * them, and callers read the results and ErrorStatus through the properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Agilent.SA.GpsaTypes;            // Agilent.SA.GpsaTypes.dll
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;                // Agilent.SA.Types.dll
using Agilent.SA.Types.Internal.Unified;
using Keysight.NativeMemory.Arrays;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Every result and working buffer is an instance field that Go overwrites, so the properties
    /// describe only the most recent Go call.
    /// </summary>
    public class DemodConductor
    {
        // Public Constants

        public const int MARKER_INVALID = -1;
        /// <summary>
        /// GetPacketInfo sets -1 here for unknown packet types or a failed coded-header decode.
        /// ResetResults also clears every marker and payload field to -1 before each run.
        /// </summary>
        public const int PAYLOAD_START_SYMBOL_INVALID = -1;
        public const int PAYLOAD_LENGTH_INVALID = -1;

        // Private Constants

        private const int PREFERRED_OVERSAMPLING = 10;
        /// <summary>
        /// Samples per symbol for the second pass, which Go runs only for LE reference packets. At
        /// this rate the cosine correlation target is 3*32+1 = 97 points long.
        /// </summary>
        private const int LE_OVERSAMPLING = 32;
        /// <summary>
        /// FindPreamble divides its dot product by the target length. This threshold therefore
        /// applies to a per-sample mean of (frequency / 157 kHz) times the cosine target.
        /// </summary>
        private const double COS_CORRELATION_THRESH = 0.37;
        /// <summary>
        /// Starting from the rising edge, the bursted search spans 800 samples at 10 samples per
        /// symbol and 2560 at 32.
        /// </summary>
        private const int CORRELATOR_BURSTED_SEARCH_SYMBOLS = 80;           // 40 preamble + 40 Access Address
        private const double EDR_SYNC_CORRELATION_THRESH = 1e7;             // Needs some fine-tuning (correlator gain depends on SNR)
        private const double PI_BY_TWO = Math.PI / 2.0;
        private const double TWO_PI = Math.PI * 2.0;
        /// <summary>
        /// Symbol-rate boundary between 1M and 2M LE handling. Above it, Go sets an 8-symbol offset
        /// and FindPreamble expects a 16-bit preamble; only at or below it does the advertising
        /// check run.
        /// </summary>
        private const double MIN_LE_BW = 1.5e6;
        /// <summary>
        /// DeWhitening keeps a 7-bit register and takes each output bit from bit 6. After each left
        /// shift it XORs in WHITEN_TAPS whenever that output bit was 1.
        /// </summary>
        private const int WHITEN_SHIFT = 6;
        private const int WHITEN_TAPS = 0x91;
        /// <summary>
        /// Equal to int.MaxValue. VitDecode uses it as the metric of a state not yet reached and
        /// skips such states, so pm + dist is never formed from it.
        /// </summary>
        private const int MAXINT = 2147483647;

        // FIR Coeffs

        private static double[] m_FIR1M3FilterV =
        {
            -0.00233570, -0.00311330, -0.00324410, -0.00241630, -0.00051001,  0.00230820,  0.00555100,  0.00845720,
             0.01012700,  0.00972500,  0.00671980,  0.00109630, -0.00650690, -0.01478600, -0.02191000, -0.02579500,
            -0.02448900, -0.01657300, -0.00152290,  0.02006500,  0.04644000,  0.07487700,  0.10205000,  0.12453000,
             0.13936000,  0.14454000,  0.13936000,  0.12453000,  0.10205000,  0.07487700,  0.04644000,  0.02006500,
            -0.00152290, -0.01657300, -0.02448900, -0.02579500, -0.02191000, -0.01478600, -0.00650690,  0.00109630,
             0.00671980,  0.00972500,  0.01012700,  0.00845720,  0.00555100,  0.00230820, -0.00051001, -0.00241630,
            -0.00324410, -0.00311330, -0.00233570
        };

        /// <summary>
        /// Both tap tables hold 51 symmetric taps. DoFilter applies them after resampling to 10
        /// samples per symbol, so their frequency response scales with the symbol rate.
        /// </summary>
        private static double[] m_FIR3MFilterV =
        {
            0.00047501,  0.00082572,  0.00017885, -0.00144050, -0.00223990, -0.00030055,  0.00334880,  0.00438560,
           -0.00019610, -0.00686310, -0.00728300,  0.00208380,  0.01275600,  0.01071100, -0.00666190, -0.02224400,
           -0.01425000,  0.01646500,  0.03823900,  0.01735500, -0.03897400, -0.07260400, -0.01948700,  0.12491000,
            0.28425000,  0.35358000,  0.28425000,  0.12491000, -0.01948700, -0.07260400, -0.03897400,  0.01735500,
            0.03823900,  0.01646500, -0.01425000, -0.02224400, -0.00666190,  0.01071100,  0.01275600,  0.00208380,
           -0.00728300, -0.00686310, -0.00019610,  0.00438560,  0.00334880, -0.00030055, -0.00223990, -0.00144050,
            0.00017885,  0.00082572,  0.00047501
        };

        /// <summary>
        /// FindEDRSync multiplies these ten ±1 weights against frequency samples spaced one symbol
        /// apart. The frequencies are not normalized, so the score is a sum in Hz.
        /// </summary>
        private static double[] m_EDRSyncTargetV = { 1, -1, 1, -1, 1, -1, -1, 1, 1, 1 };
        /// <summary>
        /// One ±1 weight per symbol for the coded-LE search. Read as bits (-1 as 0, +1 as 1), the
        /// pattern is 00111100 = 0x3c, the same value the candidate check then requires in each of
        /// ten 8-symbol groups.
        /// </summary>
        private static double[] m_preambleBitTargetV = { -1, -1, 1, 1, 1, 1, -1, -1 };


        /// <summary>
        /// Supplies the storage behind every ArraySegmentEx working buffer in PrepareResources.
        /// </summary>
        private ArrayManager<float> m_ArrayMgrFloat;     // NPS array manager

        /// <summary>
        /// The caller's capture for the current Go. Only DoResample reads it.
        /// </summary>
        private ArraySegmentEx<float> _iqDataV;
        /// <summary>
        /// Complex data at 10 samples per symbol after DoResample, stored as interleaved I,Q
        /// floats, so Length counts floats and Length/2 counts pairs. Go later reuses it as the
        /// input copy when raising the rate to 32.
        /// </summary>
        private ArraySegmentEx<float> _resampV = new ArraySegmentEx<float>();
        /// <summary>
        /// This buffer and the next two are scratch for GetEDRPayloadLength only: offset-removed
        /// IQ, RRC-filtered IQ and per-symbol phase differences.
        /// </summary>
        private ArraySegmentEx<float> _freqCompV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _rrcFiltV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _diffPhaseV = new ArraySegmentEx<float>();
        /// <summary>
        /// Narrow copy. GenerateFreqModVector reads it, so every preamble and bit decision comes
        /// from this data.
        /// </summary>
        private ArraySegmentEx<float> m_IQ1M3V = new ArraySegmentEx<float>();
        /// <summary>
        /// Wide copy. It feeds the power envelope and burst edges, the EDR phase demodulation, and
        /// IQWideBwV.
        /// </summary>
        private ArraySegmentEx<float> m_IQ3MV = new ArraySegmentEx<float>();
        /// <summary>
        /// Cosine targets for 10 and 32 samples per symbol, built once by the constructor.
        /// FindPreamble picks one by the current oversampling.
        /// </summary>
        private double[] m_CosCorrTargetV;
        private double[] m_CosCorrTargetLEV;
        /// <summary>
        /// Dewhitened advertising header plus payload bits. GetLEAdvInfo reallocates it only when
        /// the needed length changes.
        /// </summary>
        private int[] _deWhitenPDUV;
        /// <summary>
        /// The 16 dewhitened advertising header bits filled by DeWhiteningPDUHeader. Bits 0–3 give
        /// the PDU type, and bits 8–13 give the length GetPacketInfo uses; GetLEAdvInfo also copies
        /// all 16 into AdvA.
        /// </summary>
        private int[] _deWhitenHeaderV = new int[16];
        /// <summary>
        /// Viterbi output of the first coded block, 37 bits. Bits 0–31 are compared with a fixed
        /// value, bits 32–33 select the coding scheme, and the last 3 must be zero for the decode
        /// to be accepted.
        /// </summary>
        private int[] _deCodeFecBlock1V = new int[5 + 32];
        /// <summary>
        /// 296 hard-decided symbols (37 × 8). DecodeFECBlock1 groups them by four into 74 code
        /// bits.
        /// </summary>
        private int[] _demodFecBlock1V = new int[37 * 8];
        /// <summary>
        /// 16 decoded header bits of the second coded block, also exposed by PayloadHeaderDecodeV.
        /// Bits 8–15 give the payload length in octets.
        /// </summary>
        private int[] _decodeFecBlock2HeaderV = new int[16];
        /// <summary>
        /// S8 fills all 128 entries; S2 fills only the first 32.
        /// </summary>
        private int[] _demodFecBlock2HeaderV = new int[16 * 8];        // 16bits * 8 octets

        private double _initialSampleRate;
        /// <summary>
        /// Sample rate of the current pass in Hz (oversampling × symbol rate).
        /// GenerateFreqModVector scales phase steps by it, so Go sets it before each SyncAndDemod.
        /// </summary>
        private double _resampleRate;
        private double _infoBW;
        /// <summary>
        /// Passed to the resamplers in the argument position where Go elsewhere passes Length/2,
        /// i.e. as a count of IQ pairs.
        /// </summary>
        private int _actualAcqPts;
        /// <summary>
        /// 8 for symbol rates above MIN_LE_BW, otherwise 0. It shifts every LE reference symbol
        /// index past the longer preamble; for example, the 32 address symbols start at 16 instead
        /// of 8.
        /// </summary>
        private int _le2MOffset;
        private double _symbolRate;
        /// <summary>
        /// Samples per symbol of the current pass, 10 or 32. Every symbol-to-sample conversion
        /// multiplies by it.
        /// </summary>
        private int _overSampleRatio;
        /// <summary>
        /// Its integer value is used as symbols per coded bit (2 for S2, 8 for S8, per the comment
        /// in DecodeFECBlock2Header); Invalid is negative. ResetResults does not touch it; only the
        /// coded-LE search sets it.
        /// </summary>
        private BTEnums.LECodingScheme _codingScheme = BTEnums.LECodingScheme.Invalid;

        /// <summary>
        /// AutoDetect lets FindPreamble and GetPacketInfo choose the type. Any other value replaces
        /// the detected type.
        /// </summary>
        private BTEnums.PacketTypeEnum _packetTypeInput;
        private BTEnums.PacketTypeEnum m_PacketType;

        /// <summary>
        /// When set, GetPacketInfo takes the full 8-bit LE reference length field, skipping the
        /// limit of 37 and the 6-bit read.
        /// </summary>
        private bool m_BluetoothBFPEnable;
        /// <summary>
        /// Read only by GetAdvChannelIndex, which derives the whitening seed channel from it.
        /// </summary>
        private int _centerFreqMHz;

        public bool BluetoothBFPEnable
        {
            set
            {
                m_BluetoothBFPEnable = value;
            }
        }

        public int CenterFreqMHz
        {
            set
            {
                _centerFreqMHz = value;
            }
        }

        /// <summary>
        /// 10 after the first pass, or 32 if the LE reference second pass ran. Every sample marker
        /// below is counted at this rate.
        /// </summary>
        public int Oversampling
        {
            get
            {
                return _overSampleRatio;
            }
        }

        private int m_BurstRisingEdge;
        /// <summary>
        /// Index into PowerV and FreqModV from the last SyncAndDemod pass, or -1 when no burst was
        /// found.
        /// </summary>
        public int BurstRisingEdge
        {
            get
            {
                return m_BurstRisingEdge;
            }
        }

        private int m_BurstFallingEdge;
        public int BurstFallingEdge
        {
            get
            {
                return m_BurstFallingEdge;
            }
        }

        private int m_Preamble;
        /// <summary>
        /// Sample index of the first symbol's decision point. Symbol n of the packet is read at
        /// Preamble + n × Oversampling. For advertising packets it is moved one symbol earlier than
        /// the correlation peak.
        /// </summary>
        public int Preamble
        {
            get
            {
                return m_Preamble;
            }
        }

        private int m_EdrSync;
        /// <summary>
        /// Sample index one symbol before the peak found by FindEDRSync, or -1 when no EDR sync was
        /// found.
        /// </summary>
        public int EdrSync
        {
            get
            {
                return m_EdrSync;
            }
        }

        public BTEnums.PacketTypeEnum PacketType
        {
            get
            {
                return m_PacketType;
            }
        }

        private int m_BitsPerSymbol = 1;
        /// <summary>
        /// 1 for GFSK packets; 2 or 3 for EDR types, as set per type by GetPacketInfo.
        /// </summary>
        public int BitsPerSymbol
        {
            get
            {
                return m_BitsPerSymbol;
            }
        }

        private int m_PayloadDataStartSymbol;
        /// <summary>
        /// Count of symbols from Preamble (or from EdrSync for EDR types) to the first payload
        /// symbol, or -1.
        /// </summary>
        public int PayloadDataStartSymbol
        {
            get
            {
                return m_PayloadDataStartSymbol;
            }
        }

        private int m_PayloadDataLength;
        /// <summary>
        /// Payload length in bits, or -1 when the type or header could not be parsed.
        /// </summary>
        public int PayloadDataLength
        {
            get
            {
                return m_PayloadDataLength;
            }
        }

        private int m_PayloadDataStart;
        /// <summary>
        /// Sample index in FreqModV of the first payload symbol; -1 if it was not derived or lies
        /// beyond the captured data.
        /// </summary>
        public int PayloadDataStart
        {
            get
            {
                return m_PayloadDataStart;
            }
        }

        private int m_PayloadDataEnd;
        public int PayloadDataEnd
        {
            get
            {
                return m_PayloadDataEnd;
            }
        }

        private int m_PacketLength;
        /// <summary>
        /// Number of hard-decided symbols written to DemodBits by the last Go.
        /// </summary>
        public int PacketLength
        {
            get
            {
                return m_PacketLength;
            }
        }

        private double m_PeakPower;
        public double PeakPower
        {
            get
            {
                return m_PeakPower;
            }
        }

        private double m_CarrierFreqOffset;
        /// <summary>
        /// Offset in Hz. Only GetEDRPayloadLength sets it, so it stays NaN for non-EDR packets.
        /// </summary>
        public double CarrierFreqOffset
        {
            get
            {
                return m_CarrierFreqOffset;
            }
        }

        public BTEnums.LECodingScheme CodingScheme
        {
            get
            {
                return _codingScheme;
            }
        }

        /// <summary>
        /// Rate-1/2 code table built once in the constructor and shared by both coded-block
        /// decodes.
        /// </summary>
        private Trellis _trellis;

        private BTEnums.ErrorStatus m_ErrorStatus;
        /// <summary>
        /// Go sets this to NoError at the start. Stages overwrite it on failure, and Go stops early
        /// after DoResample or DoFilter on InvalidParameters and after SyncAndDemod on any error.
        /// </summary>
        public BTEnums.ErrorStatus ErrorStatus
        {
            get
            {
                return m_ErrorStatus;
            }
        }

        private ArraySegmentEx<float> m_PowerV = new ArraySegmentEx<float>();
        /// <summary>
        /// Power envelope computed from the wide copy. The code indexes it on the same timeline as
        /// FreqModV and the burst edges.
        /// </summary>
        public ArraySegmentEx<float> PowerV
        {
            get
            {
                return m_PowerV;
            }
        }

        private ArraySegmentEx<float> m_FreqModV = new ArraySegmentEx<float>();
        /// <summary>
        /// Instantaneous frequency in Hz, one value per IQ pair of the narrow copy. It ends at the
        /// burst's falling edge when one was found.
        /// </summary>
        public ArraySegmentEx<float> FreqModV
        {
            get
            {
                return m_FreqModV;
            }
        }

        private ArraySegmentEx<float> _demodBits = new ArraySegmentEx<float>();
        /// <summary>
        /// One float per symbol from Preamble: 1 where frequency &gt; 0, otherwise 0. It is filled
        /// only for basic and LE packets.
        /// </summary>
        public ArraySegmentEx<float> DemodBits
        {
            get
            {
                return _demodBits;
            }
        }

        public ArraySegmentEx<float> IQWideBwV
        {
            get
            {
                return m_IQ3MV;
            }
        }

        private float[] _advA = new float[48 + 16];
        /// <summary>
        /// 64 values: the 48 dewhitened address bits from the PDU followed by the 16 dewhitened
        /// header bits. Written only for LE advertising packets.
        /// </summary>
        public float[] AdvA
        {
            get
            {
                return _advA;
            }
        }

        public int[] PayloadHeaderDecodeV
        {
            get
            {
                return _decodeFecBlock2HeaderV;
            }
        }

        public bool IsPacketEDR
        {
            get
            {
                if (m_PacketType != BTEnums.PacketTypeEnum.Invalid &&
                    ((int)m_PacketType & 0x10) != 0)
                {
                    // All EDR packets have their PacketType value with 0x10 set in the value
                    return true;
                }
                return false;
            }
        }

        public bool IsPacketULP
        {
            get
            {
                if (m_PacketType != BTEnums.PacketTypeEnum.Invalid &&
                    ((int)m_PacketType & 0x20) != 0)
                {
                    // All ULP packets have their PacketType value with 0x20 set in the value
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Go uses this to decide whether to run the second pass at 32 samples per symbol.
        /// SyncAndDemod uses it to choose which pass parses the header.
        /// </summary>
        public bool IsPacketLERef
        {
            get
            {
                if (m_PacketType == BTEnums.PacketTypeEnum.ULPRef1MCoded ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULPReference2M ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULPReference)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// These are exactly the types DeWhiteningPDUHeader can return. For them Go calls
        /// GetLEAdvInfo after building DemodBits.
        /// </summary>
        public bool IsPacketLEAdv
        {
            get
            {
                if (m_PacketType == BTEnums.PacketTypeEnum.ULP_ADV_DIRECT_IDN ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULP_ADV_IDN ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULP_ADV_NONCONN_IDN ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULP_ADV_SCAN_IDN ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULP_CONNECT_REQ ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULP_SCAN_REQ ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULP_SCAN_RSP)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// BR GFSK packets: a valid type with neither the EDR nor the ULP flag set.
        /// </summary>
        public bool IsPacketBasic
        {
            get
            {
                if (m_PacketType != BTEnums.PacketTypeEnum.Invalid &&
                    ((int)m_PacketType & 0x20) == 0 &&   // bit 5 (0x20) value determines a ULP type packet
                    ((int)m_PacketType & 0x10) == 0)     // bit 4 (0x10) value indicates an EDR Mod packet
                {
                    return true;
                }
                return false;
            }
        }

        // Public Methods

        // Constructor

        public DemodConductor(ArrayManager<float> arrayMgrFloat)
        {
            m_ArrayMgrFloat = arrayMgrFloat;
            // Rate 1/2 with constraint length 4 gives 8 states. Generators 0xf and 0xb produce
            // output bits u^s0^s1^s2 and u^s1^s2, as Poly2Trellis works out.
            Poly2Trellis(new int[] { 4 }, new int[] { 0xf, 0xb }, 2, 1, out _trellis);
            // Both targets are built up front, so FindPreamble can switch between 10 and 32
            // samples per symbol without rebuilding.
            InitCosCorrelatorTarget(PREFERRED_OVERSAMPLING, ref m_CosCorrTargetV);
            InitCosCorrelatorTarget(LE_OVERSAMPLING, ref m_CosCorrTargetLEV);
        }

        /// <summary>
        /// Runs the whole pipeline for one capture and leaves every result in fields. It reads no
        /// previous results, because ResetResults clears them first.
        /// </summary>
        public void Go(ArraySegmentEx<float> iqDataV,
                    double sampleRate,
                    double infoBW,
                    int actualAcqPts,
                    BTEnums.PacketTypeEnum packetTypeInput,
                    double symbolRate)
        {
            _iqDataV = iqDataV;
            _initialSampleRate = sampleRate;
            _infoBW = infoBW;
            _actualAcqPts = actualAcqPts;
            _packetTypeInput = packetTypeInput;
            _symbolRate = symbolRate;
            // For example, 2e6 symbols/s gives 8 and 1e6 gives 0.
            _le2MOffset = _symbolRate > MIN_LE_BW ? 8 : 0;

            // Results and buffer lengths are cleared before anything else, so a run that stops
            // early cannot report values from the previous capture.
            ResetResults();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;

            DoResample();

            // DoResample can only set InvalidParameters, so that is the only status checked here.
            if (m_ErrorStatus == BTEnums.ErrorStatus.InvalidParameters)
            {
                return;
            }

            DoFilter();

            if (m_ErrorStatus == BTEnums.ErrorStatus.InvalidParameters)
            {
                return;
            }

            // Set after filtering because DoResample always yields 10 samples per symbol.
            // GenerateFreqModVector in SyncAndDemod needs _resampleRate; for example, 1e6
            // symbols/s gives 1e7 Hz.
            _overSampleRatio = PREFERRED_OVERSAMPLING;
            _resampleRate = _overSampleRatio * _symbolRate;

            SyncAndDemod();

            if (m_ErrorStatus != BTEnums.ErrorStatus.NoError)
            {
                return;
            }

            // IsPacketLERef reads the type FindPreamble set on the first pass. Both filtered
            // copies are raised from 10 to 32 samples per symbol, and sync and header parsing are
            // redone at the finer rate.
            if (IsPacketLERef)
            {
                // We need to do a second pass to get more accurate results for LE packets
                m_IQ3MV.CopyTo(_resampV);

                // The copy in _resampV is the input. m_IQ3MV, whose contents were just copied out,
                // receives the resampled output; the same is then done for m_IQ1M3V.
                if (!BTDSPUtils.ArbResamplerComplex(_resampV, _resampV.Length / 2,
                                                    BTDSPUtils.ResampFiltHalfLength,
                                                    _overSampleRatio, LE_OVERSAMPLING, m_IQ3MV))
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                    return;
                }

                m_IQ1M3V.CopyTo(_resampV);

                if (!BTDSPUtils.ArbResamplerComplex(_resampV, _resampV.Length / 2,
                                                    BTDSPUtils.ResampFiltHalfLength,
                                                    _overSampleRatio, LE_OVERSAMPLING, m_IQ1M3V))
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                    return;
                }

                // Changed only after both resamples succeed, so an early return leaves the ratio
                // at 10.
                _overSampleRatio = LE_OVERSAMPLING;
                _resampleRate = _overSampleRatio * _symbolRate;

                // On this pass SyncAndDemod's XOR test lets GetPacketInfo run, because the type is
                // LE reference and the ratio is no longer 10.
                SyncAndDemod();
            }

            if (m_ErrorStatus == BTEnums.ErrorStatus.NoError)
            {
                // EDR packets get no DemodBits vector. GetLEAdvInfo reads DemodBits, so it has to
                // run after GetPacketDemodBitsVector.
                if (IsPacketBasic || IsPacketULP)
                {
                    m_PacketLength = GetPacketDemodBitsVector();

                    if (IsPacketLEAdv)
                    {
                        GetLEAdvInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gives each working segment MaxIQPoints floats from the shared array manager and then a
        /// length of 0. Go only resizes these segments afterwards and never allocates them.
        /// </summary>
        public void PrepareResources()
        {
            m_ArrayMgrFloat.AllocSegment(m_IQ1M3V, TransmitAnalysis.MaxIQPoints);
            m_IQ1M3V.Resize(0);

            m_ArrayMgrFloat.AllocSegment(m_IQ3MV, TransmitAnalysis.MaxIQPoints);
            m_IQ3MV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(m_FreqModV, TransmitAnalysis.MaxIQPoints);
            m_FreqModV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(m_PowerV, TransmitAnalysis.MaxIQPoints);
            m_PowerV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(_resampV, TransmitAnalysis.MaxIQPoints);
            _resampV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(_freqCompV, TransmitAnalysis.MaxIQPoints);
            _freqCompV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(_rrcFiltV, TransmitAnalysis.MaxIQPoints);
            _rrcFiltV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(_diffPhaseV, TransmitAnalysis.MaxIQPoints);
            _diffPhaseV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(_demodBits, TransmitAnalysis.MaxIQPoints);
            _demodBits.Resize(0);
        }

        public void ReleaseResources()
        {
        }

        // Private Methods

        private void SyncAndDemod()
        {
            // Power comes from the wide copy and frequency from the narrow copy. The code indexes
            // both and the burst edges on one timeline of IQ pairs.
            m_PeakPower = BTDSPUtils.GeneratePowerVector(m_IQ3MV, m_IQ3MV.Length / 2, m_PowerV);

            int risingEdgePowerThreshold = 5;
            // The minimum duration is 5 symbols at the current rate: 50 samples at 10x, 160 at
            // 32x.
            int risingEdgeDurationThreshold = _overSampleRatio * risingEdgePowerThreshold;

            if (!BTDSPUtils.FindBurstEdges(m_PowerV, m_PeakPower, risingEdgeDurationThreshold, ref m_BurstRisingEdge, ref m_BurstFallingEdge, false))
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PowerBurstNotFound;
                return;
            }

            // Frequency is generated only up to the falling edge, so samples after the burst are
            // left out of m_FreqModV and of every later bounds test against its length. A falling
            // edge of 0 or -1 uses the whole narrow copy.
            if (m_BurstFallingEdge > 0)
            {
                GenerateFreqModVector(m_IQ1M3V, m_BurstFallingEdge);
            }
            else
            {
                GenerateFreqModVector(m_IQ1M3V, m_IQ1M3V.Length / 2);
            }

            if (FindPreamble())
            {
                // Requires 156 symbols after the preamble inside the power vector. For example, a
                // preamble at 300 with ratio 10 needs a power vector longer than 1860.
                if ((m_Preamble + 156 * _overSampleRatio) >= m_PowerV.Length)
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataStartNotCaptured;
                    return;
                }

                // True on the 10x pass for non-reference packets and on the 32x pass for LE
                // reference packets, so the header is parsed at most once per Go. A reference
                // packet found at 10x is parsed only after Go repeats the pass at 32x.
                if (IsPacketLERef ^ (PREFERRED_OVERSAMPLING == _overSampleRatio))
                {
                    GetPacketInfo();
                    GetPayloadMarkers();
                }
            }
        }

        /// <summary>
        /// Brings the capture to 10 samples per symbol in _resampV by one of three routes, chosen
        /// by exact comparison of the sample rate with multiples of the symbol rate.
        /// </summary>
        private void DoResample()
        {
            // For example, 15e6 Hz at 1e6 symbols/s takes the dedicated 15-to-10 resampler. Rates
            // that are neither 15× nor 10× go to the arbitrary resampler with input ratio
            // sampleRate/symbolRate, e.g. 12.5.
            if (_initialSampleRate == 15 * _symbolRate)
            {
                if (!BTDSPUtils.ResamplerComplex15to10(_iqDataV, _actualAcqPts, _resampV))
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                    return;
                }
            }
            else if (_initialSampleRate != 10 * _symbolRate)  // Other values have no need for resampling
            {
                // figure out resample ratio
                if (!BTDSPUtils.ArbResamplerComplex(_iqDataV, _actualAcqPts,
                                                    BTDSPUtils.ResampFiltHalfLength,
                                                    _initialSampleRate / _symbolRate, PREFERRED_OVERSAMPLING, _resampV))
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                    return;
                }
            }
            else
            {
                // Already at 10 samples per symbol, e.g. 20e6 Hz at 2e6 symbols/s, so the data are
                // copied unchanged.
                _resampV.CopyFrom(_iqDataV);
            }
        }

        /// <summary>
        /// Fills m_IQ3MV (wide) and m_IQ1M3V (narrow) from _resampV. The amount of filtering
        /// depends on the analysis bandwidth relative to the symbol rate.
        /// </summary>
        private void DoFilter()
        {
            int pairs = _resampV.Length / 2;

            // Filter the data with two filters
            // The input filter is for preserving the data's bandwidth and should be used if there is sufficient samples
            if (_infoBW > 3 * _symbolRate) 
            {
                // Bandwidth above 3× the symbol rate, e.g. 5e6 at 1e6 symbols/s, gets both
                // filters.
                if (!BTDSPUtils.FIRComplexReal(_resampV, pairs, m_FIR3MFilterV, m_IQ3MV))
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                }

                if (!BTDSPUtils.FIRComplexReal(_resampV, pairs, m_FIR1M3FilterV, m_IQ1M3V))
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                    return;
                }
            }
            else
            {
                if (_infoBW > 1.3 * _symbolRate) // Only one filter is needed for the specific case of 1.3M BW
                {
                    if (!BTDSPUtils.FIRComplexReal(_resampV, pairs, m_FIR1M3FilterV, m_IQ1M3V))
                    {
                        m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                    }
                    // Between 1.3× and 3× the symbol rate only the narrow filter runs. The wide
                    // copy is given the narrow copy's length and filled with unfiltered samples.
                    if (m_IQ3MV.Length != m_IQ1M3V.Length)
                    {
                        m_IQ3MV.Resize(m_IQ1M3V.Length);
                    }
                    // Starts 25 pairs (50 floats) into _resampV, half the 51 taps, which is the
                    // group delay of a symmetric 51-tap filter.
                    int startIdx = m_FIR1M3FilterV.Length / 2 * 2;
                    for (int i = 0; i < m_IQ3MV.Length; i++)
                    {
                        m_IQ3MV[i] = _resampV[startIdx + i];
                    }
                }
                else
                {
                    // At or below 1.3× the symbol rate, e.g. 1.2e6 at 1e6 symbols/s, both copies
                    // are the unfiltered resampled data.
                    m_IQ1M3V.CopyFrom(_resampV);
                    m_IQ3MV.CopyFrom(_resampV);
                }
            }
        }

        /// <summary>
        /// Converts IQ pairs to instantaneous frequency. Each pair's phase minus the previous
        /// pair's phase is wrapped into [-π, π] and scaled by _resampleRate/2π. For example, a step
        /// of 2π/64 at 1e7 Hz gives 156250 Hz.
        /// </summary>
        private void GenerateFreqModVector(Agilent.Common.MemoryManager.ArraySegmentEx<float> inputV, int inputPairs)
        {
            // The output has one value per input pair, so m_FreqModV shares the IQ pair index used
            // by the power vector.
            if (m_FreqModV == null || m_FreqModV.Length != inputPairs)
            {
                m_FreqModV.Resize(inputPairs);
            }
            // initialize first sample to what we know is valid
            double iqPhaseValue;
            double phaseDiff;
            double prevPhaseValue;
            if ((inputV[0] >= 0) && (inputV[0] < double.MinValue))
            {
                prevPhaseValue = Math.PI / 2;
            }
            else if ((inputV[1] >= 0) && (inputV[1] < double.MinValue))
            {
                prevPhaseValue = 0;
            }
            else
            {
                prevPhaseValue = Math.Atan2(inputV[1], inputV[0]);
            }

            // inIndex walks floats two at a time, outIndex walks pairs. Output slot 0 has no
            // predecessor and is filled from slot 1 at the end.
            int inIndex = 2;
            int outIndex = 1;
            // for each output sample
            while (inIndex < inputPairs * 2)
            {
                // get phase values from IQ pair
                if ((inputV[inIndex] >= 0) && (inputV[inIndex] < double.MinValue))
                {
                    iqPhaseValue = Math.PI / 2;
                }
                else if ((inputV[inIndex + 1] >= 0) && (inputV[inIndex + 1] < double.MinValue))
                {
                    iqPhaseValue = 0;
                }
                else
                {
                    iqPhaseValue = Math.Atan2(inputV[inIndex + 1], inputV[inIndex]);
                }
                // calc diff and adjust for +-TWOPI
                phaseDiff = iqPhaseValue - prevPhaseValue;
                prevPhaseValue = iqPhaseValue;
                // Unwraps a jump across ±π. For example, phases 3.0 then -3.0 give a difference of
                // -6.0, which becomes about 0.283 rad.
                if (phaseDiff > Math.PI)
                {
                    phaseDiff -= TWO_PI;
                }
                else if (phaseDiff < -Math.PI)
                {
                    phaseDiff += TWO_PI;
                }
                // convert to freq and put in output
                m_FreqModV[outIndex] = (float)(phaseDiff * _resampleRate / TWO_PI);
                inIndex += 2;
                outIndex += 1;
            }
            m_FreqModV[0] = m_FreqModV[1];    // fil in first sample
        }

        /// <summary>
        /// Finds the packet start in m_FreqModV and sets m_Preamble. It returns true on the first
        /// candidate that passes one of four checks: BR access-code bits at 10x, LE reference
        /// preamble and address, LE advertising preamble and address, or the coded-LE prefix with a
        /// valid first FEC block. The search stays within the burst window.
        /// </summary>
        private bool FindPreamble()
        {
            double dotProd, cosCorr;
            double cosCorrMax = -1e9;   // Initial value's important
            int searchLength, cosCorrMaxIdx = 0;
            int searchIdx = 0, sampIdx = 0, preambleBitIdx = 0, preambleExists = 0;
            int searchCount = 0;
            int startPos;
            int bitIdx = 0, payloadAccessAddress = 0;
            bool foundPreamble = false;

            double nominalFreqDeviation = 157000.0;
            // Multiplying a frequency by symbolTime (1/157000) scales it relative to 157 kHz. For
            // example, a 150 kHz sample becomes about 0.955.
            double symbolTime = 1 / nominalFreqDeviation;

            // With a rising edge, the search covers 80 symbols from it; without one, it covers the
            // whole vector from sample 0.
            if (m_BurstRisingEdge != MARKER_INVALID)
            {
                startPos = m_BurstRisingEdge;
                searchLength = CORRELATOR_BURSTED_SEARCH_SYMBOLS * _overSampleRatio;
            }
            else
            {
                startPos = 0;
                searchLength = m_FreqModV.Length;
            }

            // Clips the window at the falling edge. For example, rising edge 200, falling edge 900
            // and ratio 10 give 200+800 = 1000 > 900, so the length becomes 700.
            if ((m_BurstFallingEdge != MARKER_INVALID) &&
                (m_BurstFallingEdge > m_BurstRisingEdge) &&
                (startPos + searchLength > m_BurstFallingEdge))
            {
                searchLength = m_BurstFallingEdge - startPos;
            }

            if (searchLength <= 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PowerBurstNotFound;
                return false;
            }

            // The 97-point target is used at 32x and the 31-point one otherwise. oneBySumOfABS is
            // 1/97 or 1/31, making the score a per-sample mean.
            double[] cosCorrTargetV = _overSampleRatio == LE_OVERSAMPLING ?
                m_CosCorrTargetLEV : m_CosCorrTargetV;
            double oneBySumOfABS = 1.0 / cosCorrTargetV.Length;

            searchIdx = startPos;
            while ((searchCount < searchLength) && !foundPreamble)
            {
                dotProd = 0;
                for (sampIdx = 0; sampIdx < cosCorrTargetV.Length; sampIdx++)
                {
                    var normV = m_FreqModV[searchIdx + sampIdx] * symbolTime;
                    double product = normV * cosCorrTargetV[sampIdx];
                    // A single product below -0.2 means the frequency opposes the target's sign.
                    // It rejects this offset at once and marks it with the -1e9 sentinel.
                    if (product < -0.2)
                    {
                        dotProd = -1e9;
                        break;
                    }
                    dotProd += product;
                }

                // A rejected offset also resets the running maximum, so a peak has to build up
                // again from offsets that pass the -0.2 test.
                if (dotProd == -1e9)
                {
                    // Notification correlation value was < 0, indicating we're not
                    // in the preamble, move on.
                    searchCount++;
                    searchIdx++;
                    sampIdx = 0;
                    cosCorrMax = -1e9;
                    continue;
                }

                dotProd *= oneBySumOfABS;
                cosCorr = dotProd;
                if (cosCorr > cosCorrMax)
                {
                    cosCorrMax = cosCorr;
                    cosCorrMaxIdx = searchIdx;
                }


                // A candidate is taken once the running maximum exceeds 0.37 and the current score
                // has started to fall, i.e. one offset after the peak. The index of the peak, not
                // the current offset, becomes m_Preamble.
                if (cosCorrMax > COS_CORRELATION_THRESH && cosCorr < cosCorrMax && cosCorr > 0)
                {
                    m_Preamble = cosCorrMaxIdx;
                    // BR check, only at 10x with 151 symbols of room. It tests the candidate one
                    // symbol early (61) and in place (62). The 6-bit word must be 13 or 50 and the
                    // next 5-bit word 10 or 21; each pair are bitwise complements, so a pattern or
                    // its inverse passes. The type is left for GetPacketInfo.
                    if (PREFERRED_OVERSAMPLING == _overSampleRatio && (m_Preamble + 151 * _overSampleRatio) <= m_FreqModV.Length)
                    {
                        for (bitIdx = 61; bitIdx <= 62; bitIdx++)
                        {
                            preambleExists = GetDemodBits(bitIdx, bitIdx + 5);
                            if (preambleExists == 13 || preambleExists == 50)
                            {
                                // Starts at bitIdx+5, so this word shares its first symbol with
                                // the last symbol of the 6-bit word.
                                payloadAccessAddress = GetDemodBits(bitIdx + 5, bitIdx + 9);
                                if (payloadAccessAddress == 10 || payloadAccessAddress == 21)
                                {
                                    // Bit 61 moves m_Preamble back one symbol; bit 62 leaves it
                                    // unchanged.
                                    m_Preamble = m_Preamble + (bitIdx - 62) * _overSampleRatio;
                                    return true;
                                }
                            }
                        }
                    }

                    // LE reference check, needing 64 symbols of room. Symbols 0 to 7+_le2MOffset,
                    // with the first as most significant bit, must equal 0x00AA (8 bits at 1M) or
                    // 0xAAAA (16 bits at 2M). The 32 symbols after them must equal a fixed value.
                    if ((m_Preamble + 64 * _overSampleRatio <= m_FreqModV.Length))
                    {
                        // need to check the packet type
                        int preambleBits = GetDemodBits(0, 7 + _le2MOffset);
                        int expectedPreamble = _symbolRate > MIN_LE_BW ? 0xAAAA : 0x00AA;
                        if (preambleBits == expectedPreamble)
                        {
                            payloadAccessAddress = GetDemodBits(_le2MOffset + 8, _le2MOffset + 8 + 31);
                            if (payloadAccessAddress == unchecked((int)0x94826E8Eu))
                            {
                                // AutoDetect picks the 2M type above 1e6 symbols/s and the 1M type
                                // otherwise. Any other input type is kept as given.
                                m_PacketType = _packetTypeInput == BTEnums.PacketTypeEnum.AutoDetect ?
                                    _symbolRate > 1000000 ? BTEnums.PacketTypeEnum.ULPReference2M :
                                        BTEnums.PacketTypeEnum.ULPReference : _packetTypeInput;
                                return true;
                            }
                        }

                        // Advertising check, 1M only. The preamble is taken one symbol before the
                        // candidate, and symbols -1 to 6 must read 0x55. The 32 address symbols 7
                        // to 38 are read the other way round, with the first symbol as least
                        // significant bit.
                        if (_symbolRate <= MIN_LE_BW)
                        {
                            preambleBits = GetDemodBits(-1, 6);
                            if (preambleBits == 0x55)
                            {
                                payloadAccessAddress = GetDemodBits(38, 7);
                                if (payloadAccessAddress == unchecked((int)0x8E89BED6u))
                                {
                                    // Moves m_Preamble to that earlier symbol. The PDU header then
                                    // starts at symbol 40 (8 preamble + 32 address), where
                                    // DeWhiteningPDUHeader reads it.
                                    m_Preamble += -1 * _overSampleRatio;
                                    if (_packetTypeInput == BTEnums.PacketTypeEnum.AutoDetect)
                                    {
                                        // An unknown type or an invalid channel stops the main
                                        // search entirely. Control then falls through to the coded
                                        // search below instead of trying later offsets.
                                        m_PacketType = DeWhiteningPDUHeader();
                                        if (m_PacketType == BTEnums.PacketTypeEnum.Invalid)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Dewhitening still runs with a forced type, because
                                        // GetPacketInfo and GetLEAdvInfo read _deWhitenHeaderV.
                                        DeWhiteningPDUHeader();
                                        m_PacketType = _packetTypeInput;
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                    // The candidate failed every check, so the maximum is reset and scanning
                    // continues from the next offset.
                    cosCorrMax = -1e9;
                }
                ++searchCount;
                ++searchIdx;
            }

            // special handle of 125k
            if (_symbolRate < 2e6)
            {
                // Coded-LE search, reached below 2e6 symbols/s whenever the main loop returned
                // nothing. Each score uses 8 samples one symbol apart against the 0x3c pattern, so
                // it matches a symbol sequence rather than one symbol's shape.
                double oneBySumOfABS125K = 1.0 / m_preambleBitTargetV.Length;
                foundPreamble = false;
                searchCount = 0;
                cosCorrMaxIdx = 0;
                cosCorrMax = -1e9;
                searchIdx = startPos;
                while ((searchCount < searchLength) && !foundPreamble)
                {
                    dotProd = 0;
                    for (sampIdx = 0; sampIdx < m_preambleBitTargetV.Length; sampIdx++)
                    {
                        double v2 = m_FreqModV[searchIdx + sampIdx * _overSampleRatio] * symbolTime * m_preambleBitTargetV[sampIdx];
                        if (v2 < -0.2)
                        {
                            dotProd = -1e9;
                            break;
                        }
                        dotProd += v2;
                    }

                    if (dotProd == -1e9)
                    {
                        searchCount++;
                        searchIdx++;
                        sampIdx = 0;
                        cosCorrMax = -1e9;
                        continue;
                    }

                    cosCorr = dotProd * oneBySumOfABS125K;
                    if (cosCorr > cosCorrMax)
                    {
                        cosCorrMax = cosCorr;
                        cosCorrMaxIdx = searchIdx;
                    }

                    if (cosCorrMax > COS_CORRELATION_THRESH && cosCorr < cosCorrMax && cosCorr > 0)
                    {
                        m_Preamble = cosCorrMaxIdx;
                        // Needs 504 symbols (63×8) of room. Ten 8-symbol groups at symbols 0–79
                        // must each read 0x3c with the first symbol most significant, and then
                        // DecodeFECBlock1 must accept the next 296 symbols.
                        if (m_Preamble + 63 * 8 * _overSampleRatio <= m_FreqModV.Length)
                        {
                            int check_seq_1_125k = 0x3c;
                            bool preFixExists = true;

                            for (int k = 0; k < 80; k += 8)
                            {
                                preambleExists = GetDemodBits(k, k + 7);
                                if (preambleExists == check_seq_1_125k)
                                {
                                    preFixExists &= true;
                                }
                                else
                                {
                                    preFixExists = false;
                                    break;
                                }
                            }

                            if (preFixExists && DecodeFECBlock1())
                            {
                                // The first 32 decoded bits must equal a fixed value. The 2 bits
                                // at offset 32 pick the scheme: 0 gives S8, 2 gives S2, and
                                // anything else gives Invalid, which later makes
                                // DecodeFECBlock2Header return false.
                                preambleExists = BTDSPUtils.Bin2Deci(_deCodeFecBlock1V, 32);
                                if (preambleExists == unchecked((int)0x94826E8Eu))
                                {
                                    m_PacketType = _packetTypeInput == BTEnums.PacketTypeEnum.AutoDetect ?
                                    BTEnums.PacketTypeEnum.ULPRef1MCoded : _packetTypeInput;
                                    int cod_temp = BTDSPUtils.Bin2Deci(_deCodeFecBlock1V, 2, 32);
                                    if (cod_temp == 0)
                                    {
                                        _codingScheme = BTEnums.LECodingScheme.S8;
                                    }
                                    else if (2 == cod_temp)
                                    {
                                        _codingScheme = BTEnums.LECodingScheme.S2;
                                    }
                                    else
                                    {
                                        _codingScheme = BTEnums.LECodingScheme.Invalid;
                                    }
                                    return true;
                                }
                            }
                        }
                        cosCorrMax = -1e9;
                    }
                    ++searchCount;
                    ++searchIdx;
                }
            } // end of 125k

            // Every success returns from inside a loop, so reaching here means no candidate
            // passed.
            if (!foundPreamble)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PreambleNotFound;
                m_Preamble = MARKER_INVALID;
            }
            return foundPreamble;
        }

        /// <summary>
        /// Hard-decides 296 symbols starting 80 symbols after m_Preamble and turns each 4-symbol
        /// group into one code bit. It Viterbi-decodes the 74 code bits into 37 message bits and
        /// accepts the result only if the last three are 0.
        /// </summary>
        private bool DecodeFECBlock1()
        {
            for (int bitIdx = 0; bitIdx < _demodFecBlock1V.Length; bitIdx++)
            {
                _demodFecBlock1V[bitIdx] = m_FreqModV[m_Preamble + (bitIdx + 80) * _overSampleRatio] > 0 ? 1 : 0;
            }


            // Each 4-symbol value is compared with 12 and 3: nearer to 3 gives 0, otherwise 1,
            // ties included. For example, 10 is 2 from both and gives 1; 7 is 3 from 12 and 1 from
            // 3 and gives 0.
            var CORRECT_SYNDROME_1 = 12;
            var CORRECT_SYNDROME_2 = 3;
            int[] codeBits = new int[37 * 2];

            for (int i = 0; i < _demodFecBlock1V.Length / 4; i++)
            {
                var syndromeValue = BTDSPUtils.Bin2Deci(_demodFecBlock1V, 4, 4 * i);

                if (GetHammingDist(syndromeValue, CORRECT_SYNDROME_1, 4) >
                    GetHammingDist(syndromeValue, CORRECT_SYNDROME_2, 4))
                {
                    codeBits[i] = 0;
                }
                else
                {
                    codeBits[i] = 1;
                }
            }
            // Viterbi decode FEC1
            ClearIntTrace(_deCodeFecBlock1V);
            // Traceback depth 20 over 37 steps: the first bit is emitted at step 19, and the last
            // step flushes the remaining 19.
            VitDecode(codeBits, codeBits.Length, _trellis, 20, _deCodeFecBlock1V);

            // The trellis has 3 memory bits, so a block whose encoder ended in state 0 decodes to
            // three trailing 0 bits. A nonzero tail rejects the block.
            if ((_deCodeFecBlock1V[_deCodeFecBlock1V.Length - 1] != 0 ||
                _deCodeFecBlock1V[_deCodeFecBlock1V.Length - 2] != 0 ||
                _deCodeFecBlock1V[_deCodeFecBlock1V.Length - 3] != 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decodes the 16-bit header of the second coded block, starting at symbol 376 (80 prefix +
        /// 296 first-block symbols). S8 groups 128 symbols by four as DecodeFECBlock1 does; S2
        /// takes 32 symbols directly as code bits. It returns false only for an Invalid scheme.
        /// </summary>
        private bool DecodeFECBlock2Header()
        {
            // Invalid is negative, so this check also keeps the loop bound 16 × scheme from being
            // used with it.
            if ((int)_codingScheme < 0)
            {
                return false;
            }


            var CORRECT_SYNDROME_1 = 12;
            var CORRECT_SYNDROME_2 = 3;
            int[] codeBits = new int[32];    // 8 octets

            // S2 reads 32 symbols and S8 reads 128. codeBits always holds 32 code bits, so the Viterbi
            // output is always 16 header bits.
            for (int i = 0; i < 16 * (int)_codingScheme; i++)
            {
                _demodFecBlock2HeaderV[i] = m_FreqModV[m_Preamble + (i + 376) * _overSampleRatio] > 0 ? 1 : 0;
            }

            if (BTEnums.LECodingScheme.S8 == _codingScheme)
            {
                for (int i = 0; i < 32; i++)
                {
                    var syndromeValue = BTDSPUtils.Bin2Deci(_demodFecBlock2HeaderV, 4, 4 * i);

                    if (GetHammingDist(syndromeValue, CORRECT_SYNDROME_1, 4) >
                        GetHammingDist(syndromeValue, CORRECT_SYNDROME_2, 4))
                    {
                        codeBits[i] = 0;
                    }
                    else
                    {
                        codeBits[i] = 1;
                    }
                }
            }
            else if (BTEnums.LECodingScheme.S2 == _codingScheme)
            {
                for (int i = 0; i < 32; i++)
                {
                    codeBits[i] = _demodFecBlock2HeaderV[i];
                }
            }

            // Viterbi decode FEC2
            ClearIntTrace(_decodeFecBlock2HeaderV);
            // codeLen 32 gives 16 steps and the traceback is 16, so all 16 bits come out at the
            // final step in a single traceback.
            VitDecode(codeBits, codeBits.Length, _trellis, 16, _decodeFecBlock2HeaderV);

            return true;
        }

        // De-Whitening Functions

        private BTEnums.PacketTypeEnum DeWhiteningPDUHeader()
        {
            // Hard-decides the 16 header symbols at 40–55 after m_Preamble and dewhitens them with
            // the channel seed. A frequency with no channel index returns Invalid.
            for (int i = 0; i < _deWhitenHeaderV.Length; i++)
            {
                _deWhitenHeaderV[i] = (m_FreqModV[m_Preamble + (40 + i) * _overSampleRatio] > 0) ? 1 : 0;
            }
            if (!DeWhitening(_deWhitenHeaderV, GetAdvChannelIndex()))
            {
                return BTEnums.PacketTypeEnum.Invalid;
            }
            int packetType = 0;
            // The first four dewhitened bits form the PDU type, bit 0 least significant. For
            // example, bits 1,0,1,0 give 5, ULP_CONNECT_REQ; 7 and above give Invalid.
            for (int i = 0; i < 4; i++)
            {
                packetType += _deWhitenHeaderV[0 + i] << i;
            }
            switch (packetType)
            {
                case 0x00:
                    return BTEnums.PacketTypeEnum.ULP_ADV_IDN;
                case 0x01:
                    return BTEnums.PacketTypeEnum.ULP_ADV_DIRECT_IDN;
                case 0x02:
                    return BTEnums.PacketTypeEnum.ULP_ADV_NONCONN_IDN;
                case 0x03:
                    return BTEnums.PacketTypeEnum.ULP_SCAN_REQ;
                case 0x04:
                    return BTEnums.PacketTypeEnum.ULP_SCAN_RSP;
                case 0x05:
                    return BTEnums.PacketTypeEnum.ULP_CONNECT_REQ;
                case 0x06:
                    return BTEnums.PacketTypeEnum.ULP_ADV_SCAN_IDN;
                default:
                    return BTEnums.PacketTypeEnum.Invalid;
            }
        }
        // Helper Methods

        private void InitCosCorrelatorTarget(int sampleRatio, ref double[] cosCorrTargetV)
        {
            // Three symbols plus one point: 31 at 10x, 97 at 32x.
            var correlatorLength = (3 * sampleRatio) + 1;

            // Returns early when the array already has the right length, so a repeated call keeps
            // the existing target.
            if (cosCorrTargetV != null && cosCorrTargetV.Length == correlatorLength)
            {
                return;     // Already done
            }
            else
            {
                cosCorrTargetV = new double[correlatorLength];
            }

            double angle;
            int idx;
            // Angles step evenly from 0 to 540 degrees. At 10x the step is 18 degrees, so the
            // target is +1 at points 0 and 20 and -1 at points 10 and 30.
            double angleFraction = 540.0 / (correlatorLength - 1);   // 540 is "magic" to get the 3 lobes of cos
            for (idx = 0; idx < cosCorrTargetV.Length; idx++)
            {
                angle = idx * angleFraction;
                cosCorrTargetV[idx] = Math.Cos(angle * Math.PI / 180.0);
            }
        }

        /// <summary>
        /// Packs hard decisions (frequency &gt; 0 gives 1) for symbols startBit..stopBit, taken at
        /// m_Preamble + index × ratio, into one int. stopBit becomes bit 0 and startBit the top
        /// bit. So GetDemodBits(0,7) puts symbol 0 in bit 7, while GetDemodBits(135,129) puts
        /// symbol 129 in bit 0. Indices may be negative or reversed.
        /// </summary>
        private int GetDemodBits(int startBit, int stopBit)
        {
            int dataBitsValue = 0;
            int dataBitsWeight = 0;

            int stepChange = -1;
            int stepIdx = stopBit;
            // Steps from stopBit toward startBit; the direction depends only on which index is
            // larger.
            if (startBit < stopBit) stepChange = -1; else stepChange = 1;

            // A range reaching past either end of m_FreqModV returns 0 without reading anything.
            if (((m_Preamble + Math.Max(startBit, stopBit) * _overSampleRatio) >= m_FreqModV.Length) ||
                ((m_Preamble + Math.Min(startBit, stopBit) * _overSampleRatio) < 0))
            {
                return dataBitsValue;
            }

            while (stepIdx != startBit)
            {
                dataBitsValue += (m_FreqModV[m_Preamble + stepIdx * _overSampleRatio] > 0 ? 1 : 0) << dataBitsWeight++;
                stepIdx += stepChange;
            }
            // The loop stops before startBit, so its symbol is added here as the highest bit.
            // Equal start and stop give a 1-bit value.
            dataBitsValue += (m_FreqModV[m_Preamble + stepIdx * _overSampleRatio] > 0 ? 1 : 0) << dataBitsWeight;

            return dataBitsValue;
        }

        /// <summary>
        /// Works out how many symbols the packet spans and clips that to the captured frequency
        /// vector. It writes one 0/1 float per symbol into _demodBits; the return value becomes
        /// PacketLength.
        /// </summary>
        private int GetPacketDemodBitsVector()
        {
            int packetDemodLength;

            if (IsPacketULP)
            {
                if (m_PacketType == BTEnums.PacketTypeEnum.ULPRef1MCoded)
                {
                    // Coded: each payload bit plus 27 more bits takes scheme-many symbols. For
                    // example, S8, start 504 and 80 bits give 504 + (80+24+3)×8 = 1360 symbols.
                    packetDemodLength = m_PayloadDataStartSymbol + (m_PayloadDataLength + 24 + 3) * (int)_codingScheme;
                }
                else // ST_PER_ULP_REF
                {
                    // Uncoded LE. For example, a 1M reference packet with start 56 and 40 payload
                    // bits gives 56+40+24 = 120 symbols.
                    packetDemodLength = m_PayloadDataStartSymbol + m_PayloadDataLength + 24;
                }
            }
            else
            {
                var syncWordAndTrailerLength = 16;  // Sync Word Length + Trailer Length
                var headerLength = m_PacketType == BTEnums.PacketTypeEnum.DM1 ? 8 :
                    16;   // DM1: 8 bit header; Other: 16-bit header

                // The below packet types have no center header
                if (m_PacketType == BTEnums.PacketTypeEnum.AUX1 || m_PacketType == BTEnums.PacketTypeEnum.HV3)
                {
                    syncWordAndTrailerLength = 0;
                }

                // Special handling for FEC packets

                if (m_PacketType == BTEnums.PacketTypeEnum.DM1 ||
                    m_PacketType == BTEnums.PacketTypeEnum.DM3 ||
                    m_PacketType == BTEnums.PacketTypeEnum.DM5)   // ST_PER_2_3_FEC
                {
                    // 2/3-rate FEC turns each 10 data bits into 15 symbols, rounded up to whole
                    // blocks. For example, DM3 with start 142 and 800 bits: ceil((16+800+16)/10) =
                    // 84 blocks, and 142-16+84×15 = 1386 symbols.
                    packetDemodLength = m_PayloadDataStartSymbol - headerLength +
                        (int)(Math.Ceiling((double)(headerLength + m_PayloadDataLength + syncWordAndTrailerLength) / 10.0)) * 15;
                }
                else
                {
                    packetDemodLength = m_PayloadDataStartSymbol + m_PayloadDataLength + syncWordAndTrailerLength;
                }
            }

            // Counts the symbols that fit between half a symbol before m_Preamble and the end of
            // the vector. For example, preamble 500, ratio 10 and length 2000 give (2000-495)/10 =
            // 150.
            if (m_Preamble - _overSampleRatio / 2 + packetDemodLength * _overSampleRatio > m_FreqModV.Length)
            {
                packetDemodLength = (m_FreqModV.Length - (m_Preamble - _overSampleRatio / 2)) / _overSampleRatio;
            }

            _demodBits.Resize(packetDemodLength);

            for (int packetDemodLengthIndex = 0; packetDemodLengthIndex < packetDemodLength; packetDemodLengthIndex++)
            {
                _demodBits[packetDemodLengthIndex] =
                    m_FreqModV[m_Preamble + packetDemodLengthIndex * _overSampleRatio] > 0 ? 1 : 0;
            }

            return packetDemodLength;
        }

        /// <summary>
        /// Rebuilds the advertising PDU from DemodBits: header plus payload bits from symbol 40,
        /// dewhitened together from the seed. It then copies 48 address bits and the 16 header bits
        /// into _advA.
        /// </summary>
        private void GetLEAdvInfo()
        {
            int payloadHeaderValue = 0;
            // Adds the 16 header bits that come before the payload.
            int newLength = m_PayloadDataLength + 16;

            if (_deWhitenPDUV == null || _deWhitenPDUV.Length != newLength)
            {
                _deWhitenPDUV = new int[newLength];
            }

            int demodBitsIdx;
            for (demodBitsIdx = 0; demodBitsIdx < _deWhitenPDUV.Length; demodBitsIdx++)
            {
                _deWhitenPDUV[demodBitsIdx] = (int)_demodBits[40 + demodBitsIdx];
            }

            DeWhitening(_deWhitenPDUV, GetAdvChannelIndex());

            payloadHeaderValue = 0;

            // SCAN_REQ and CONNECT_REQ use offset 64, skipping the 16 header bits and the first 48
            // payload bits. The other listed types take the 48 bits right after the header.
            switch (m_PacketType)
            {
                case BTEnums.PacketTypeEnum.ULP_SCAN_REQ:
                case BTEnums.PacketTypeEnum.ULP_CONNECT_REQ:
                    payloadHeaderValue = 64;
                    break;
                case BTEnums.PacketTypeEnum.ULP_ADV_IDN:
                case BTEnums.PacketTypeEnum.ULP_ADV_DIRECT_IDN:
                case BTEnums.PacketTypeEnum.ULP_ADV_NONCONN_IDN:
                case BTEnums.PacketTypeEnum.ULP_ADV_SCAN_IDN:
                case BTEnums.PacketTypeEnum.ULP_SCAN_RSP:
                    payloadHeaderValue = 16; // 16 - 31 : advA payload[0:6]
                    break;
                default:    // We should never hit this unless the list above is miss-modded.
                    break;
            }

            for (int advIdx = 0; advIdx < 48; advIdx++)
            {
                _advA[advIdx] = _deWhitenPDUV[payloadHeaderValue + advIdx];
            }

            // The header bits are copied from _deWhitenHeaderV, which FindPreamble filled, not
            // from the freshly dewhitened copy.
            for (int payIdx = 0; payIdx < 16; payIdx++)
            {
                _advA[48 + payIdx] = _deWhitenHeaderV[payIdx];
            }
        }

        // LE CRC & Whitening
        // de-whitening phy PDU 
        // 1 - left-shift, first 7 bits: 0 + ch_idx
        // 2 - from right to left, the rightmost bit is 1, then the 8th 0, and add 17,1c by 1
        // 3 - for data, right shift, xor first, then left shift xor 0 if right shift bit is 0, 0x91 if right shift bit is 1
        private bool DeWhitening(int[] data, int channelIndex)
        {
            // -1 means no advertising channel matched the center frequency, and the data are left
            // unchanged.
            if (channelIndex == -1)
                return false;

            int whiten_temp = 0;
            // Seed: the six channel-index bits go in lowest first, and each later bit pushes the
            // earlier ones up, so bit 0 ends up highest. A 1 is then appended. For example,
            // channel 37 (100101) gives 101001, then 1010011 = 0x53.
            for (int i = 0; i < 6; i++)
            {
                whiten_temp = (whiten_temp << 1) | (((channelIndex >> i) & 0x01) & 1);
            }
            whiten_temp = (whiten_temp << 1) | 1;
            // Each data bit is XORed with register bit 6; the register then shifts left and takes
            // 0x91 if that bit was 1. The top bit of 0x91 clears the bit shifted into position 7,
            // keeping 7 bits. From 0x53 the first output is 1 and the next register is 0x37.
            for (int i = 0; i < data.Length; i++)
            {
                int xorBit = (whiten_temp >> WHITEN_SHIFT) & 1;
                data[i] = (data[i]) ^ xorBit;
                whiten_temp = whiten_temp << 1;
                if (xorBit == 1)
                {
                    whiten_temp ^= WHITEN_TAPS;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps an even center frequency in MHz to the channel index used as the whitening seed.
        /// 2402, 2426 and 2480 give 37, 38 and 39; 2404–2424 give 0–10 and 2428–2478 give 11–36,
        /// e.g. 2440 gives 17. Odd or out-of-range values give -1.
        /// </summary>
        private int GetAdvChannelIndex()
        {
            // Clearing the low bit changes only odd values, so this rejects odd frequencies.
            if (_centerFreqMHz >> 1 << 1 != _centerFreqMHz)
            {
                return -1;
            }
            if (_centerFreqMHz == 2402)
            {
                return 37;
            }
            else if (_centerFreqMHz == 2426)
            {
                return 38;
            }
            else if (_centerFreqMHz == 2480)
            {
                return 39;
            }
            else if (_centerFreqMHz > 2402 && _centerFreqMHz < 2426)
            {
                return (_centerFreqMHz - 2404) / 2;
            }
            else if (_centerFreqMHz > 2426 && _centerFreqMHz < 2480)
            {
                return (_centerFreqMHz - 2428) / 2 + 11;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Joins two ranges read least-significant first: symbols 129–135 as bits 0–6 and symbols
        /// 141–143 shifted up by 7. Symbols 136–140 are skipped. GetPacketInfo multiplies the
        /// result by 8.
        /// </summary>
        private int DecodePayloadLength()
        {
            int l0_6 = GetDemodBits(135, 129);      // L0 - L6 (129 - 135)
            int l7_8 = GetDemodBits(143, 141) << 7; // L7 - L8 (141 - 143)
            return l0_6 + l7_8;
        }

        // Used to find and decode the packet header locations
        // BT header assumes the data order as follows:
        // |--- Preamble ----| |-------- FEC 2-3 encoded 18-bits --------|
        // | 4-bits | AC-bits| | 3rd bit | 2nd bit  | 1st bit                   
        // | 5 | 4 | 3 | 2 | 1 | 0 | x | x | 5 | 4 | 3 | 2 | 1 | 0 | x |
        // datum (starting from LSB) is starting bit with FEC
        // datum (starting at MSB) is starting bit without FEC

        private int GetDemodHdrBits(int startBit, int stopBit)
        {
            int headerData = 0;

            var lsb = 7;
            // Each header bit is sent as three symbols from symbol 72, so header bit b covers
            // symbols 72+3b to 72+3b+2. The +2 extends whichever end is larger to include its last
            // repeat.
            int startIdx = startBit * 3;
            int stopIdx = stopBit * 3;
            if (startBit > stopBit)
            {
                startIdx = startIdx + 2;
            }
            else
            {
                stopIdx = stopIdx + 2;
            }

            // For GetDemodHdrBits(6,3) this reads symbols 81–92, with symbol 81 in bit 0.
            var fecData = GetDemodBits(72 + startIdx, 72 + stopIdx);

            for (int fecIdx = 0; fecIdx <= Math.Abs(stopBit - startBit); ++fecIdx)
            {
                // Each 3-bit group becomes one header bit by majority, since 3, 5, 6 and 7 are the
                // values with at least two ones. For example, groups 7,0,6,1 for header bits 3–6
                // give 1,0,1,0, so the result is 5.
                int data = (fecData & lsb << fecIdx * 3) >> fecIdx * 3;
                if (data >= 5 || data == 3)
                {
                    headerData += 1 << fecIdx;
                }
            }
            return headerData;
        }

        /// <summary>
        /// Sets packet type, bits per symbol, payload start symbol and payload length. LE types use
        /// fixed layouts or the headers decoded in FindPreamble. BR/EDR packets first search for an
        /// EDR sync, take the type from header bits 3–6 when auto-detecting, then use per-type
        /// start symbols and length fields. Unknown types get InvalidPacketType and -1 values.
        /// </summary>
        private void GetPacketInfo()
        {
            if (IsPacketULP)
            {
                switch (m_PacketType)
                {
                    case BTEnums.PacketTypeEnum.ULPReference:
                    case BTEnums.PacketTypeEnum.ULPReference2M:
                        // Gives 56 at 1M and 64 at 2M.
                        m_PayloadDataStartSymbol = _le2MOffset + 8 + 32 + 8 + 8; // preamble + access_addr + CRC + PDU
                        if (m_BluetoothBFPEnable)    // LE future enhancement support
                        {
                            // The length byte is read least-significant first from symbols 48–55
                            // after the offset. For example, symbols 1,0,1,0,0,0,0,0 give 5, so
                            // the length is 40 bits.
                            m_PayloadDataLength = GetDemodBits(_le2MOffset + 55, _le2MOffset + 48) * 8;  // PDU Length in Quadlets
                        }
                        else
                        {
                            // Without BFP the full byte must be at most 37, and then only its low
                            // six symbols (48–53) form the length.
                            if (GetDemodBits(_le2MOffset + 55, _le2MOffset + 48) <= 37)
                            {
                                m_PayloadDataLength = GetDemodBits(_le2MOffset + 53, _le2MOffset + 48) * 8;  // PDU Length in Quadlets
                            }
                            else
                            {
                                m_ErrorStatus = BTEnums.ErrorStatus.InvalidPacketType;
                                m_PayloadDataStartSymbol = PAYLOAD_START_SYMBOL_INVALID;
                                m_PayloadDataLength = PAYLOAD_LENGTH_INVALID;
                                // BT v 4.2 NOT supported in Ref modulation, so IGNORE parsing further
                                IMessageService _instMsgSvc = InstrumentServiceProvider.GetService<IMessageService>();
                                // The message is posted only when the service is available; the
                                // markers are already -1 either way.
                                if (_instMsgSvc != null)
                                {
                                    _instMsgSvc.PostErrorMsg(Keysight.Ccl.Api.ScpiStatusNumber.E_settings_conflict, "Bluetooth v4.2 is not licensed");
                                }
                            }
                        }
                        break;
                    case BTEnums.PacketTypeEnum.ULPRef1MCoded:
                        if (DecodeFECBlock2Header())
                        {
                            // Gives 376+128 = 504 for S8 and 376+32 = 408 for S2.
                            m_PayloadDataStartSymbol = 376 + 16*(int)_codingScheme; // preamble + CI + TERM1 + access_addr + FEC2 + dewhiting
                            // Eight decoded header bits starting at bit 8, multiplied by 8 to get
                            // bits.
                            m_PayloadDataLength = BTDSPUtils.Bin2Deci(_decodeFecBlock2HeaderV, 8, 8, true) * 8;
                        }
                        else
                        {
                            m_PayloadDataStartSymbol = PAYLOAD_START_SYMBOL_INVALID;
                            m_PayloadDataLength = PAYLOAD_LENGTH_INVALID;
                        }
                        break;
                    case BTEnums.PacketTypeEnum.ULP_ADV_IDN:
                    case BTEnums.PacketTypeEnum.ULP_ADV_DIRECT_IDN:
                    case BTEnums.PacketTypeEnum.ULP_ADV_NONCONN_IDN:
                    case BTEnums.PacketTypeEnum.ULP_ADV_SCAN_IDN:
                    case BTEnums.PacketTypeEnum.ULP_SCAN_REQ:
                    case BTEnums.PacketTypeEnum.ULP_SCAN_RSP:
                    case BTEnums.PacketTypeEnum.ULP_CONNECT_REQ:
                        // The header follows 8 preamble and 32 address symbols, so the payload
                        // starts at 40+16 = 56.
                        m_PayloadDataStartSymbol = 56;
                        m_PayloadDataLength = 0;
                        // The length comes from dewhitened header bits 8–13, bit 8 least
                        // significant. For example, a value of 12 gives 96 bits.
                        for (int idx = 0; idx < 6; ++idx)
                        {
                            m_PayloadDataLength += (_deWhitenHeaderV[8 + idx] << idx);  // Length of PDU in Octets
                        }
                        m_PayloadDataLength *= 8;   // LUT fix: need length in bits
                        break;
                    default:
                        m_ErrorStatus = BTEnums.ErrorStatus.InvalidPacketType;
                        if (_packetTypeInput == BTEnums.PacketTypeEnum.AutoDetect)
                        {
                            m_PacketType = BTEnums.PacketTypeEnum.Invalid;
                        }
                        m_PayloadDataStartSymbol = PAYLOAD_START_SYMBOL_INVALID;
                        m_PayloadDataLength = PAYLOAD_LENGTH_INVALID;
                        break;
                }
            }
            else
            {
                // Runs before the type is read so that m_EdrSync is set for GetEDRPayloadLength
                // and GetPayloadMarkers. EDR is decided by the sync search, not by the header.
                bool packetIsEDR = DetectEDRPacket();

                if (_packetTypeInput == BTEnums.PacketTypeEnum.AutoDetect)
                {
                    // Majority-decoded header bits 3–6 give the BR type code. The EDR flag 0x10 is
                    // added below when a sync was found.
                    m_PacketType = (BTEnums.PacketTypeEnum)GetDemodHdrBits(6, 3);
                }
                else
                {
                    m_PacketType = _packetTypeInput;
                }

                if (!packetIsEDR)
                {
                    m_BitsPerSymbol = 1;

                    switch (m_PacketType)
                    {
                        case BTEnums.PacketTypeEnum.DM1:
                            m_PayloadDataStartSymbol = 134;
                            // 5 bits from symbols 129–133, least significant first, multiplied by
                            // 8.
                            m_PayloadDataLength = GetDemodBits(126 + 7, 126 + 3) * 8; // Data length comes after sync word
                            break;
                        case BTEnums.PacketTypeEnum.DH1:
                        case BTEnums.PacketTypeEnum.AUX1:

                            m_PayloadDataStartSymbol = 134;
                            m_PayloadDataLength = GetDemodBits(126 + 7, 126 + 3) * 8; // Data length comes after sync word
                            break;

                        case BTEnums.PacketTypeEnum.HV3:
                            m_PayloadDataStartSymbol = 126;
                            m_PayloadDataLength = 240;
                            break;
                        case BTEnums.PacketTypeEnum.DM3:
                        case BTEnums.PacketTypeEnum.DM5:
                            m_PayloadDataStartSymbol = 142;
                            m_PayloadDataLength = (DecodePayloadLength() * 8);
                            break;
                        case BTEnums.PacketTypeEnum.DH3:
                            m_PayloadDataStartSymbol = 142;
                            // 10 bits from symbols 129–138, least significant first.
                            m_PayloadDataLength = GetDemodBits(126 + 12, 126 + 3) * 8;
                            break;
                        case BTEnums.PacketTypeEnum.DH5:
                            m_PayloadDataStartSymbol = 142;
                            m_PayloadDataLength = GetDemodBits(126 + 12, 126 + 3) * 8;
                            break;
                        default:
                            m_ErrorStatus = BTEnums.ErrorStatus.InvalidPacketType;
                            if (_packetTypeInput == BTEnums.PacketTypeEnum.AutoDetect)
                            {
                                m_PacketType = BTEnums.PacketTypeEnum.Invalid;
                            }
                            m_PayloadDataStartSymbol = PAYLOAD_START_SYMBOL_INVALID;
                            m_PayloadDataLength = PAYLOAD_LENGTH_INVALID;
                            break;
                    }
                }
                else
                {
                    if (_packetTypeInput == BTEnums.PacketTypeEnum.AutoDetect)
                    {
                        m_PacketType = (BTEnums.PacketTypeEnum)((int)m_PacketType + 0x10);  // ST_PER_EDR is the '0x10' bit!!
                    }

                    // Start symbols here count from m_EdrSync, not m_Preamble.
                    switch (m_PacketType)
                    {
                        case BTEnums.PacketTypeEnum.EDR2DH1:
                        case BTEnums.PacketTypeEnum.EDR2DH3:
                        case BTEnums.PacketTypeEnum.EDR2DH5:
                            m_BitsPerSymbol = 2;
                            m_PayloadDataStartSymbol = 11 + 8;
                            break;
                        case BTEnums.PacketTypeEnum.EDR3DH1:
                        case BTEnums.PacketTypeEnum.EDR3DH3:
                        case BTEnums.PacketTypeEnum.EDR3DH5:
                            m_BitsPerSymbol = 3;
                            m_PayloadDataStartSymbol = 11 + 5;
                            break;
                        case BTEnums.PacketTypeEnum.EDR2EV3:
                            m_BitsPerSymbol = 2;
                            m_PayloadDataStartSymbol = 11 + 0;
                            break;
                        case BTEnums.PacketTypeEnum.EDR3EV3:
                            m_BitsPerSymbol = 3;
                            m_PayloadDataStartSymbol = 11 - 1;
                            break;
                        case BTEnums.PacketTypeEnum.EDR2EV5:
                            m_BitsPerSymbol = 2;
                            m_PayloadDataStartSymbol = 11 + 0;
                            break;
                        case BTEnums.PacketTypeEnum.EDR3EV5:
                            m_BitsPerSymbol = 3;
                            m_PayloadDataStartSymbol = 11 - 1;
                            break;
                        default:
                            m_ErrorStatus = BTEnums.ErrorStatus.InvalidPacketType;
                            if (_packetTypeInput == BTEnums.PacketTypeEnum.AutoDetect)
                            {
                                m_PacketType = BTEnums.PacketTypeEnum.Invalid;
                            }
                            m_PayloadDataStartSymbol = PAYLOAD_START_SYMBOL_INVALID;
                            m_PayloadDataLength = PAYLOAD_LENGTH_INVALID;
                            // Returns before the length step, which needs a known bits-per-symbol.
                            return;
                    }
                    m_PayloadDataLength = GetEDRPayloadLength(m_BitsPerSymbol) * 8;
                }
            }
        }

        /// <summary>
        /// Converts the start symbol and bit length into sample indices in m_FreqModV: the first
        /// and the last payload symbol, one ratio step per symbol. Types without a known layout get
        /// -1. A marker beyond the captured data becomes -1 with an error status; the end check
        /// runs last, so its status wins when both fail.
        /// </summary>
        private void GetPayloadMarkers()
        {
            if (IsPacketULP)
            {
                if (m_PacketType == BTEnums.PacketTypeEnum.ULPReference ||
                    m_PacketType == BTEnums.PacketTypeEnum.ULPReference2M ||
                    IsPacketLEAdv)
                {
                    m_PayloadDataStart = m_Preamble + m_PayloadDataStartSymbol * _overSampleRatio;
                    // For example, preamble 1000, ratio 32, start 56 and length 40 give start 2792
                    // and end 2792+39×32 = 4040.
                    m_PayloadDataEnd = m_PayloadDataStart + ((m_PayloadDataLength - 1) * _overSampleRatio);
                }
                else if (m_PacketType == BTEnums.PacketTypeEnum.ULPRef1MCoded)
                {
                    m_PayloadDataStart = m_Preamble + m_PayloadDataStartSymbol * _overSampleRatio;
                    // Coded payload symbols are bits × scheme; for example, 80 bits at S8 span 640
                    // symbols.
                    m_PayloadDataEnd = m_PayloadDataStart + ((m_PayloadDataLength * (int)_codingScheme - 1) * _overSampleRatio);
                }
                else
                {
                    m_PayloadDataStart = MARKER_INVALID;
                    m_PayloadDataEnd = MARKER_INVALID;
                    return;
                }
            }
            else
            {
                bool packetIsEDR = IsPacketEDR;

                // A zero-length payload also takes this branch, and then the end is one ratio step
                // before the start.
                if ((!packetIsEDR &&
                     (m_PacketType == BTEnums.PacketTypeEnum.AUX1 || m_PacketType == BTEnums.PacketTypeEnum.HV3 ||    // No Payload Length Header
                      m_PacketType == BTEnums.PacketTypeEnum.DH1 || m_PacketType == BTEnums.PacketTypeEnum.DH3 ||
                      m_PacketType == BTEnums.PacketTypeEnum.DH5 || m_PacketType == BTEnums.PacketTypeEnum.DM1 ||    // With Payload Length Header
                      m_PacketType == BTEnums.PacketTypeEnum.DM3 || m_PacketType == BTEnums.PacketTypeEnum.DM5)) ||
                    m_PayloadDataLength == 0)
                {
                    m_PayloadDataStart = m_Preamble + m_PayloadDataStartSymbol * _overSampleRatio;
                    m_PayloadDataEnd = m_PayloadDataStart + ((m_PayloadDataLength - 1) * _overSampleRatio);
                }
                else if (packetIsEDR && m_EdrSync != MARKER_INVALID)
                {
                    // We're pointing to difference phase vectors.
                    // GetEDRPayloadLength() sets the end position by computing the difference phase from a number of vectors,
                    // so it's unnecessary to set it here, just the start position. The end position must be used as a 
                    // temporary variable when calling GetEDRPayloadLength(), however.
                    // Since m_BitsPerSymbol and GetEDRPayloadLength() depends on the Payload Header, we want these values
                    // explicitly set per packet-type. So it's necessary that we look at m_PacketType, after GetEDRPayloadLengh() has been
                    // called during GetPacketInfo().
                    m_PayloadDataStart = m_EdrSync + m_PayloadDataStartSymbol * _overSampleRatio;
                    int newDataLength;
                    // For 2 bits per symbol the length is halved (80 bits give 40 symbols).
                    // Otherwise it is (len-2)/3 + 1.7, truncated, so 80 bits give 27.
                    if (m_BitsPerSymbol == 2)
                    {
                        newDataLength = m_PayloadDataLength >> 1;
                    }
                    else
                    {
                        newDataLength = (int)(((m_PayloadDataLength - 2.0) / 3.0) + 0.7 + 1);
                    }
                    m_PayloadDataEnd = m_PayloadDataStart + (newDataLength - 1) * _overSampleRatio;
                }
                else
                {
                    m_PayloadDataStart = MARKER_INVALID;
                    m_PayloadDataEnd = MARKER_INVALID;
                    return;
                }
            }

            // Any error set here is seen by Go after SyncAndDemod returns, so it blocks the
            // demod-bit stage.
            if (m_PayloadDataStart > m_FreqModV.Length - 1)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataStartNotCaptured;
                m_PayloadDataStart = MARKER_INVALID;
            }
            if (m_PayloadDataEnd > m_FreqModV.Length - 1)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataEndNotCaptured;
                m_PayloadDataEnd = MARKER_INVALID;
            }
        }

        /// <summary>
        /// Searches for the EDR sync pattern from 126 symbols after the preamble over a window of
        /// 10 × ratio samples (100 at 10x). Only a successful search sets m_EdrSync.
        /// </summary>
        private bool DetectEDRPacket()
        {
            // GFSK modulation for EDR Guard transitions from - to + (rising)
            int edrSyncStartingPoint = m_Preamble + 126 * _overSampleRatio;    // start searching at end of received header

            int edrSyncPosition = FindEDRSync(m_FreqModV, edrSyncStartingPoint, PREFERRED_OVERSAMPLING * _overSampleRatio);

            if (edrSyncPosition == MARKER_INVALID)   // EDR Sync word not found
            {
                return false;
            }
            else
            {
                m_EdrSync = edrSyncPosition - _overSampleRatio;   // This offset helps us to more accurately line-us up on a given symbol for diff_phase measurements.
                return true;
            }
        }

        /// <summary>
        /// Returns the EDR payload length in octets. It estimates the carrier offset and removes it
        /// from a span of the wide IQ around 8 symbols from 11 symbols after m_EdrSync. The span is
        /// RRC-filtered and turned into per-symbol phase differences. The listed EDR types then
        /// take the length from burst duration; other types decode it from those 8 phases.
        /// </summary>
        private int GetEDRPayloadLength(int bitsPerSymbol)
        {
            int payloadStart = m_EdrSync + 11 * _overSampleRatio;
            int tempPayloadLength = 8;     // We use 8 symbols to determine the end of the PDU
            // Frequency track and demodulate the segment of data that we're interested in
            m_CarrierFreqOffset = CalculateCarrierFreqOffset();

            var halfSymbolTime = _overSampleRatio / 2;
            var filterLengthOffset = BTDSPUtils.RRCFiltShortHalfLength;
            var postLengthOffset = BTDSPUtils.RRCFiltShortLength - 1;
            // The span starts half a symbol plus the RRC half-length early and ends 8 symbols plus
            // one RRC length minus one later. At ratio 10 that is 80 samples plus
            // RRCFiltShortLength-1.
            var demodStart = payloadStart - halfSymbolTime - filterLengthOffset;
            var demodEnd = demodStart + tempPayloadLength * _overSampleRatio + postLengthOffset;

            BTDSPUtils.RemoveFrequencyOffset(m_IQ3MV, demodStart, demodEnd,
                _symbolRate * _overSampleRatio, m_CarrierFreqOffset, _freqCompV);
            BTDSPUtils.FIRComplexReal(_freqCompV, _freqCompV.Length / 2, BTDSPUtils.RRCFiltShort, _rrcFiltV);

            BTDSPUtils.GenerateDiffPhase(_rrcFiltV, _overSampleRatio, _diffPhaseV);

            uint[] groupPhaseV = null; // index stands for group, like 0,1,2-3,4-5,6,7 for diff modes and 0,2-4,5-7,1 for 8psk.
            uint[] grayCodeV8PSK = { 0x00000000, 0x80000000, 0xC0000000, 0x40000000, 0x60000000, 0xE0000000, 0xA0000000, 0x20000000 };
            uint[] grayCodeVDIFF = { 0x00000000, 0x00000000, 0x80000000, 0x80000000, 0xC0000000, 0xC0000000, 0x40000000, 0x40000000 };
            int grayCodeIdx;

            // Calculate the header of the demodulated packet and shift-in the bytes
            if (bitsPerSymbol == 2)
            {
                groupPhaseV = grayCodeVDIFF;
            }
            else
            {
                groupPhaseV = grayCodeV8PSK;
            }

            uint edrPayloadLengthValue = 0;

            switch (m_PacketType)
            {
                // EDR DH and EV packets don't have a header until a guard followed by a sync sequence
                case BTEnums.PacketTypeEnum.EDR2EV3:
                case BTEnums.PacketTypeEnum.EDR2EV5:
                    // burstLength counts whole symbols from the preamble to the falling edge. For
                    // example, falling edge 4500, preamble 500 and ratio 10 give 400 symbols and
                    // (2×256-16)/8 = 62 octets.
                    var burstLength = (m_BurstFallingEdge - m_Preamble) / _overSampleRatio;
                    // Burst length minus the 144 symbols before the payload, times 2 bits per
                    // symbol, minus 16 CRC bits. The result is in octets. A short burst gives
                    // zero.
                    edrPayloadLengthValue = (uint)Math.Max((2 * (burstLength - 144) - 16) / 8, 0);
                    break;

                case BTEnums.PacketTypeEnum.EDR3EV3:
                case BTEnums.PacketTypeEnum.EDR3EV5:
                    var burstLength3EV = (m_BurstFallingEdge - m_Preamble) / _overSampleRatio;
                    // For example, 400 symbols give 3×252/8 = 756/8, truncated to 94.
                    edrPayloadLengthValue = (uint)Math.Max(3 * (burstLength3EV - 148) / 8, 0);
                    break;

                case BTEnums.PacketTypeEnum.EDR2DH1:
                case BTEnums.PacketTypeEnum.EDR2DH3:
                case BTEnums.PacketTypeEnum.EDR2DH5:
                    var burstLength2DH = (m_BurstFallingEdge - m_Preamble) / _overSampleRatio;
                    // Like 2-EV but with 32 bits subtracted: 400 symbols give (512-32)/8 = 60.
                    edrPayloadLengthValue = (uint)Math.Max((2 * (burstLength2DH - 144) - 16 - 16) / 8, 0);
                    break;

                case BTEnums.PacketTypeEnum.EDR3DH1:
                case BTEnums.PacketTypeEnum.EDR3DH3:
                case BTEnums.PacketTypeEnum.EDR3DH5:
                    var burstLength3DH = (m_BurstFallingEdge - m_Preamble) / _overSampleRatio;
                    // For example, 400 symbols give (768-32)/8 = 92.
                    edrPayloadLengthValue = (uint)Math.Max((3 * (burstLength3DH - 144) - 16 - 16) / 8, 0);
                    break;

                default:
                    for (int edrPayloadIdx = 0; edrPayloadIdx < tempPayloadLength; ++edrPayloadIdx)
                    {
                        // Each phase difference is rounded to a multiple of 45 degrees and masked
                        // to 0–7, so -π/4 gives -1 & 7 = 7. The register shifts right by
                        // bitsPerSymbol and the Gray value is added in the top bits, so the latest
                        // symbol ends up highest. For example, +π/2 gives index 2, which adds
                        // 0x80000000 with 2 bits or 0xC0000000 with 3 bits.
                        grayCodeIdx = (int)(Math.Round(4 * _diffPhaseV[edrPayloadIdx * _overSampleRatio] / Math.PI)) & 0x07;
                        edrPayloadLengthValue = edrPayloadLengthValue >> bitsPerSymbol;
                        edrPayloadLengthValue += groupPhaseV[grayCodeIdx];
                    }

                    // After 8 symbols, 2-bit mode fills bits 16–31 and 3-bit mode bits 8–31. The
                    // shift and the 0x3FF mask keep 10 of those bits.
                    if (bitsPerSymbol == 2)
                    {
                        edrPayloadLengthValue = (edrPayloadLengthValue >> 19) & 0x3FF;
                    }
                    else
                    {
                        edrPayloadLengthValue = (edrPayloadLengthValue >> 11) & 0x3FF;
                    }
                    break;
            }

            return (int)edrPayloadLengthValue;
        }

        /// <summary>
        /// Estimates the carrier offset in Hz from 52 symbols starting at symbol 73 after the
        /// preamble. A symbol whose two neighbors share its sign adds its ratio samples, half a
        /// symbol either side of its center, to the positive or the negative sum. The result is the
        /// mean of the two averages, or the one available, or 0 if neither.
        /// </summary>
        private double CalculateCarrierFreqOffset()
        {
            int ptr1, ptr2, aCount = 0, bCount = 0;
            double sum1 = 0.0, sum2 = 0.0;
            double aFit = 0.0, bFit = 0.0, tempFit = 0.0;
            int edrHeaderLocation = m_Preamble + 73 * _overSampleRatio;  // Mid-Point of Title Header
            int demodStart = edrHeaderLocation - _overSampleRatio / 2;
            for (ptr1 = 0; ptr1 < 52; ptr1++)
            {
                if ((m_FreqModV[edrHeaderLocation - _overSampleRatio] > 0) &&
                    (m_FreqModV[edrHeaderLocation] > 0) &&
                    (m_FreqModV[edrHeaderLocation + _overSampleRatio] > 0))
                {
                    // most likely "1"
                    for (ptr2 = 0; ptr2 < _overSampleRatio; ptr2++)
                    {
                        sum1 += m_FreqModV[demodStart + ptr2];
                    }
                    aCount++;
                }
                else if ((m_FreqModV[edrHeaderLocation - _overSampleRatio] < 0) &&
                       (m_FreqModV[edrHeaderLocation] < 0) &&
                       (m_FreqModV[edrHeaderLocation + _overSampleRatio] < 0))
                {
                    // most likely "0"
                    for (ptr2 = 0; ptr2 < _overSampleRatio; ptr2++)
                    {
                        sum2 += m_FreqModV[demodStart + ptr2];
                    }
                    bCount++;
                }
                edrHeaderLocation += _overSampleRatio;
                demodStart += _overSampleRatio;
            }

            if (aCount > 0)
            {
                aFit = sum1 / (aCount * _overSampleRatio);
                tempFit += aFit;
            }

            if (bCount > 0)
            {
                bFit = sum2 / (bCount * _overSampleRatio);
                tempFit += bFit;
            }

            // For example, a positive average of 170 kHz and a negative average of -150 kHz give
            // (170-150)/2 = 10 kHz.
            if (aCount > 0 && bCount > 0)
            {
                tempFit /= 2.0;
            }

            return tempFit;
        }

        /// <summary>
        /// Slides over freqModV from startIdx for searchLength samples. Each offset scores ten
        /// samples one symbol apart against m_EDRSyncTargetV. The first offset after a peak above
        /// 9e6 ends the search, and the peak index is returned. With no such peak, or too little
        /// data for the window plus the pattern, it returns -1.
        /// </summary>
        private int FindEDRSync(ArraySegmentEx<float> freqModV, int startIdx, int searchLength)
        {
            // For example, start 1760, window 100 and ratio 10 need at least 1760+100+100 = 1960
            // samples.
            if ((startIdx + searchLength + (m_EDRSyncTargetV.Length * _overSampleRatio)) > freqModV.Length)
            {
                return MARKER_INVALID;
            }

            var endingPoint = startIdx + searchLength;
            double syncCorr;
            double syncCorrMax = -1e9;

            int syncCorrMaxLocation = MARKER_INVALID;
            bool foundSync = false;
            for (var searchIdx = startIdx; searchIdx < endingPoint; ++searchIdx)
            {
                syncCorr = 0;

                for (var syncIdx = 0; syncIdx < m_EDRSyncTargetV.Length; syncIdx++)
                {
                    if (searchIdx + syncIdx * _overSampleRatio > freqModV.Length)
                    {
                        return MARKER_INVALID;
                    }
                    syncCorr += freqModV[searchIdx + syncIdx * _overSampleRatio] * m_EDRSyncTargetV[syncIdx];
                }

                if (syncCorr > syncCorrMax)
                {
                    syncCorrMax = syncCorr;
                    syncCorrMaxLocation = searchIdx;
                }

                // The score is a plain sum in Hz, so passing 9e6 takes ten matching-sign samples
                // averaging 900 kHz.
                if (syncCorrMax > 9e6 && syncCorr < syncCorrMax)
                {
                    foundSync = true;
                    break;
                }
            }

            if (!foundSync)
            {
                return MARKER_INVALID;
            }

            return syncCorrMaxLocation;
        }

        /// <summary>
        /// Marks every position -1, sets the type to Invalid and the power and offset to NaN, and
        /// sets each working buffer's length to 0.
        /// </summary>
        private void ResetResults()
        {
            m_BurstRisingEdge = MARKER_INVALID;
            m_BurstFallingEdge = MARKER_INVALID;
            m_Preamble = MARKER_INVALID;
            m_EdrSync = MARKER_INVALID;
            m_PacketType = BTEnums.PacketTypeEnum.Invalid;
            m_PayloadDataStartSymbol =
                m_PayloadDataLength =
                m_PayloadDataStart =
                m_PayloadDataEnd = MARKER_INVALID;
            m_BitsPerSymbol = 1;
            m_PeakPower = double.NaN;
            m_CarrierFreqOffset = double.NaN;

            m_IQ1M3V.Resize(0);
            m_IQ3MV.Resize(0);
            m_FreqModV.Resize(0);
            m_PowerV.Resize(0);

            _resampV.Resize(0);
            _freqCompV.Resize(0);
            _rrcFiltV.Resize(0);
            _diffPhaseV.Resize(0);
            _demodBits.Resize(0);
        }

        /// <summary>
        /// Table form of a convolutional code. For state s and input u, index s×numInputSymbols+u
        /// gives the next state and the n output bits packed into one int.
        /// </summary>
        private struct Trellis
        {
            public int n;
            public int k;
            public int numInputSymbols;
            public int numOutputSymbols;
            public int numStates;
            public int[] nextStates;
            public int[] outputs;
        };

        /// <summary>
        /// Builds the trellis from constraint lengths and generator polynomials. For each state and
        /// input it unpacks both to bits. Each output bit is the XOR of the input (if the
        /// generator's top bit is set) and the register bits picked by the lower generator bits;
        /// the input is then shifted into the register.
        /// </summary>
        bool Poly2Trellis(int[] constraintLength, int[] codeGenerator, int n, int k, out Trellis trellis)
        {
            trellis.n = n;
            trellis.k = k;

            trellis.numInputSymbols = 1 << k;
            trellis.numOutputSymbols = 1 << n;

            // get numStates
            int sumConstraintLength = 0;
            int[] states;
            int[] input;
            int[] output;
            for (int idx = 0; idx < k; idx++)
            {
                sumConstraintLength += constraintLength[idx] - 1;
            }
            // The memory bits add up to 3 here, giving 8 states.
            trellis.numStates = 1 << sumConstraintLength;

            // initialize
            states = new int[sumConstraintLength];
            for (int idx = 0; idx < sumConstraintLength; idx++)
            {
                states[idx] = 0;
            }

            input = new int[k];
            for (int idx = 0; idx < k; idx++)
            {
                input[idx] = 0;
            }

            output = new int[n];
            for (int idx = 0; idx < n; idx++)
            {
                output[idx] = 0;
            }

            trellis.nextStates = new int[trellis.numStates * trellis.numInputSymbols];
            trellis.outputs = new int[trellis.numStates * trellis.numInputSymbols];

            int nextConstLen, sumConstLen;
            for (int stateNum = 0; stateNum < trellis.numStates; stateNum++)
            {
                for (int inputNum = 0; inputNum < trellis.numInputSymbols; inputNum++)
                {
                    BTDSPUtils.Deci2Bin(stateNum, sumConstraintLength, states, 0);
                    BTDSPUtils.Deci2Bin(inputNum, k, input, 0);
                    for (int i = 0; i < n; i++)
                    {
                        output[i] = 0;
                    }
                    sumConstLen = 0;
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            // The top generator bit (bit constraintLength-1) selects the current
                            // input. Lower bits select register cells from newest to oldest.
                            if (((codeGenerator[i * n + j] >> (constraintLength[i] - 1)) & 0x1) != 0)
                            {
                                output[j] ^= input[i];
                            }
                            for (int x = 0; x < constraintLength[i] - 1; x++)
                            {
                                if (((codeGenerator[i * n + j] >> (constraintLength[i] - 2 - x)) & 0x1) != 0)
                                {
                                    output[j] ^= states[sumConstLen + x];
                                }
                            }
                        }
                        // Every register bit moves one place toward the old end, and the new input
                        // enters at position 0.
                        for (int j = constraintLength[i] - 2; j > 0; j--)
                        {
                            states[sumConstLen + j] = states[sumConstLen + j - 1];
                        }
                        states[sumConstLen] = input[i];
                        sumConstLen += constraintLength[i] - 1;
                    }

                    trellis.outputs[stateNum * trellis.numInputSymbols + inputNum] =
                        BTDSPUtils.Bin2Deci(output, n, 0);
                    trellis.nextStates[stateNum * trellis.numInputSymbols + inputNum] =
                        BTDSPUtils.Bin2Deci(states, sumConstraintLength, 0);
                }
            }
            return true;
        }

        /// <summary>
        /// Hard-decision Viterbi decoder with a sliding traceback window. Each step takes n code
        /// bits and updates the path metrics by Hamming distance. From step traceback-1 onward it
        /// emits one k-bit input traced back from the best state, and the final step emits the rest
        /// of the window. msg must hold codeLen/n × k bits.
        /// </summary>
        bool VitDecode(int[] code, int codeLen, Trellis trellis, int traceback, int[] msg)
        {
            // INPUTS[from×numStates+to] holds the input that causes that transition, so a traced
            // state path can be turned back into bits.
            int[] INPUTS = new int[trellis.numStates * trellis.numStates];
            ClearIntTrace(INPUTS);

            // Two metrics per state: [2s] for the current step and [2s+1] for the next, the latter
            // starting at MAXINT.
            int[] pm = new int[trellis.numStates * 2];
            for (int i = 0; i < trellis.numStates; i++)
            {
                pm[i * 2] = 0;
                pm[i * 2 + 1] = MAXINT;
            }
            // Circular buffer: column step % traceback stores each state's best predecessor for
            // that step.
            int[] trace = new int[trellis.numStates * traceback];
            ClearIntTrace(trace);

            int[] statePath = new int[traceback + 1];
            ClearIntTrace(statePath);

            for (int i = 0; i < trellis.numStates; ++i)
            {
                for (int j = 0; j < trellis.numInputSymbols; j++)
                {
                    INPUTS[i * trellis.numStates + trellis.nextStates[i * trellis.numInputSymbols + j]] = j;
                }
            }

            int codePos = 0;
            int step = 0;
            while (codePos < codeLen)
            {
                int receive = BTDSPUtils.Bin2Deci(code, trellis.n, codePos);
                int dist,
                    pairMetric,
                    minMetric,
                    pairState,
                    stateMin;
                int traceColumn = step % traceback;
                for (int i = 0; i < trellis.numStates; i++)
                {
                    for (int j = 0; j < trellis.numInputSymbols; j++)
                    {
                        // On the first step only state 0 expands, so decoding starts from state 0;
                        // later, states still at MAXINT are skipped.
                        if ((codePos == 0 && i == 0) ||
                            (codePos != 0 && pm[i * 2] != MAXINT))
                        {
                            dist = GetHammingDist(trellis.outputs[i * trellis.numInputSymbols + j], receive, trellis.n);
                            if (pm[trellis.nextStates[i * trellis.numInputSymbols + j] * 2 + 1] >
                                pm[i * 2] + dist)
                            {
                                pm[trellis.nextStates[i * trellis.numInputSymbols + j] * 2 + 1] =
                                    pm[i * 2] + dist;
                                trace[trellis.nextStates[i * trellis.numInputSymbols + j] * traceback + traceColumn] = i;
                            }
                        }
                    }
                }

                for (int i = 0; i < trellis.numStates; i++)
                {
                    pm[i * 2] = pm[i * 2 + 1];
                    pm[i * 2 + 1] = MAXINT;
                }

                if (step >= traceback - 1)
                {
                    ClearIntTrace(statePath);
                    // traceback and Viterbi decoding
                    minMetric = MAXINT;
                    stateMin = 0;

                    // Compares each state i with its mirror numStates-1-i and keeps the smaller
                    // across pairs. Within a pair a tie picks the mirror; across pairs the earlier
                    // pair wins. With 8 states the pairs are (0,7), (1,6), (2,5) and (3,4).
                    for (int i = 0; i < trellis.numStates / 2; i++)
                    {
                        if (pm[i * 2] < pm[(trellis.numStates - 1 - i) * 2])
                        {
                            pairMetric = pm[i * 2];
                            pairState = i;
                        }
                        else
                        {
                            pairMetric = pm[(trellis.numStates - 1 - i) * 2];
                            pairState = trellis.numStates - 1 - i;
                        }
                        if (pairMetric < minMetric)
                        {
                            minMetric = pairMetric;
                            stateMin = pairState;
                        }
                    }

                    statePath[traceback] = stateMin;

                    // Walks back traceback steps from the best state, wrapping around the circular
                    // buffer. For example, traceback 20, traceColumn 3 and i=5 give 5+3-20 = -12,
                    // which wraps to 8.
                    for (int i = traceback; i > 0; i--)
                    {
                        int pathColumn = i + (traceColumn - traceback);
                        if (pathColumn < 0)
                        {
                            pathColumn += traceback;
                        }
                        statePath[i - 1] = trace[statePath[i] * traceback + pathColumn];
                    }
                    // Emits the input of the oldest transition in the window at bit position
                    // k×(step-traceback+1).
                    BTDSPUtils.Deci2Bin(INPUTS[statePath[0] * trellis.numStates + statePath[1]],
                        trellis.k, msg, trellis.k * (step - traceback + 1));
                    // On the last step the rest of the window is emitted so that no message bits
                    // are left unwritten.
                    if (step == codeLen / trellis.n - 1)
                    {
                        for (int i = 1; i < traceback; i++)
                        {
                            BTDSPUtils.Deci2Bin(INPUTS[statePath[i] *
                                trellis.numStates + statePath[i + 1]], trellis.k, msg,
                                trellis.k * (step - traceback + 1 + i));
                        }
                    }
                }
                codePos += trellis.n;
                step++;
            }
            return true;
        }

        /// <summary>
        /// Counts the differing bits among the lowest size bits. For example, 10 and 12 with size
        /// 4: 1010 xor 1100 = 0110, a distance of 2.
        /// </summary>
        int GetHammingDist(int a, int b, int size)
        {
            int hammingDist = 0;
            int diff = a ^ b;
            for (int i = 0; i < size; i++)
            {
                if (((diff >> i) & 0x01) == 1)
                {
                    hammingDist++;
                }
            }
            return hammingDist;
        }

        /// <summary>
        /// Zeroes the array in place. It is applied to the fresh arrays in VitDecode and to decode
        /// buffers that are reused between calls.
        /// </summary>
        void ClearIntTrace(int[] trace)
        {
            for (int i = 0; i < trace.Length; i++)
            {
                trace[i] = 0;
            }
        }
    }
}
