// Stand-in for the DSP library's digital demod helpers (Agilent.SA.BackusDsp DDemodDspUtils): the spreading codes,
// preambles and start-of-frame patterns of IEEE 802.15.4 (O-QPSK 32 and 16 chips, BPSK 15 chips) and ITU-T G.9959
// (Z-Wave R1 Manchester, R2/R3 NRZ), frame sync, chip-to-bit despreading and the frame checks (CRC-16, 8-bit XOR).
// Bits and chips are floats 0/1 (above 0.5 is a one), in the order they are sent.
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.BackusDsp
{
    public static class DDemodDspUtils
    {
        // IEEE 802.15.4 2450 MHz O-QPSK: chips c0..c31 of data symbol 0.
        private const string OqpskChips32 = "11011001110000110101001000101110";
        // IEEE 802.15.4 780 MHz O-QPSK: chips c0..c15 of data symbol 0.
        private const string OqpskChips16 = "0011111000100101";
        // IEEE 802.15.4 868/915 MHz BPSK: chips c0..c14 of bit 0 (bit 1 is its inverse).
        private const string BpskChips15 = "111101011001000";
        private const byte ZigBeeSfd = 0xA7;
        private const byte ZWaveSof = 0xF0;
        private const byte ZWavePreamble = 0x55;

        /// <summary>16 symbols x 32 chips: symbols 1-7 rotate symbol 0 by 4 chips each; 8-15 invert the odd chips of 0-7.</summary>
        public static readonly bool[,] zigBeeSpdCode32 = Oqpsk(OqpskChips32);
        public static readonly bool[,] zigBeeSpdCode16 = Oqpsk(OqpskChips16);
        public static readonly bool[,] zigBeeSpdCode15 = Bpsk(BpskChips15);
        /// <summary>Manchester code of Z-Wave R1: bit 0 is chips 0,1 and bit 1 is chips 1,0.</summary>
        public static readonly bool[,] zWaveSpdCode2 = { { false, true }, { true, false } };
        private static readonly bool[,] NoSpreading = { { false }, { true } };

        // ZigBee: preamble four zero octets, SFD 0xA7; octets go low nibble (one symbol) first, bits LSB first.
        public static readonly bool[] zigBeePbl32 = SpreadNibbles(new byte[4], zigBeeSpdCode32);
        public static readonly bool[] zigBeeSfd32 = SpreadNibbles(new[] { ZigBeeSfd }, zigBeeSpdCode32);
        public static readonly bool[] zigBeePbl16 = SpreadNibbles(new byte[4], zigBeeSpdCode16);
        public static readonly bool[] zigBeeSfd16 = SpreadNibbles(new[] { ZigBeeSfd }, zigBeeSpdCode16);
        public static readonly bool[] zigBeePbl15 = SpreadBits(Bits(new byte[4], false), zigBeeSpdCode15);
        public static readonly bool[] zigBeeSfd15 = SpreadBits(Bits(new[] { ZigBeeSfd }, false), zigBeeSpdCode15);

        // Z-Wave: preamble octets 0x55, start of frame 0xF0, bits MSB first; R1 Manchester coded.
        public static readonly bool[] zWavePblR1 = SpreadBits(Bits(Repeat(ZWavePreamble, 10), true), zWaveSpdCode2);
        public static readonly bool[] zWaveSofR1 = SpreadBits(Bits(new[] { ZWaveSof }, true), zWaveSpdCode2);
        public static readonly bool[] zWavePblR2R3 = SpreadBits(Bits(Repeat(ZWavePreamble, 10), true), NoSpreading);
        public static readonly bool[] zWaveSofR2R3 = SpreadBits(Bits(new[] { ZWaveSof }, true), NoSpreading);

        /// <summary>
        /// Finds the end of the preamble (its last nBytesPblForSync octets) followed by the start-of-frame pattern,
        /// at a start within the first searchLen chips. startIdx is where the start-of-frame pattern begins. The
        /// best match is taken when at most one chip in ten differs.
        /// </summary>
        public static bool frameSync(ArraySegmentEx<float> chips, bool[] preamble, bool[] sfd, int searchLen, int nBytesPblForSync,
            ref int startIdx)
        {
            if (chips == null || preamble == null || sfd == null || sfd.Length == 0)
            {
                return false;
            }
            int pbl = Math.Min(preamble.Length, Math.Max(0, nBytesPblForSync) * sfd.Length);
            int len = pbl + sfd.Length;
            int lastStart = Math.Min(Math.Max(searchLen, 0), chips.Length - len);
            int best = -1;
            int bestErrors = len / 10 + 1;
            for (int p = 0; p <= lastStart; p++)
            {
                int errors = 0;
                for (int i = 0; i < len && errors < bestErrors; i++)
                {
                    bool want = i < pbl ? preamble[preamble.Length - pbl + i] : sfd[i - pbl];
                    if (IsOne(chips[p + i]) != want)
                    {
                        errors++;
                    }
                }
                if (errors < bestErrors)
                {
                    bestErrors = errors;
                    best = p;
                    if (errors == 0)
                    {
                        break;
                    }
                }
            }
            if (best < 0)
            {
                return false;
            }
            startIdx = best + pbl;
            return true;
        }

        /// <summary>
        /// Despreads the chips from startIdx: each block of codeLen chips becomes the symbol of the nearest code row,
        /// written as log2(rows) bits, LSB first. Without a code (codeLen 1) the chips are the bits.
        /// decodeBits is resized to the bits written.
        /// </summary>
        public static bool chip2Bit(ArraySegmentEx<float> chips, int startIdx, bool[,] code, int codeLen, ArraySegmentEx<float> decodeBits)
        {
            if (chips == null || decodeBits == null || startIdx < 0)
            {
                return false;
            }
            if (code == null || codeLen <= 1)
            {
                int n = Math.Max(0, chips.Length - startIdx);
                decodeBits.Resize(n);
                for (int i = 0; i < n; i++)
                {
                    decodeBits[i] = IsOne(chips[startIdx + i]) ? 1f : 0f;
                }
                return n > 0;
            }
            int rows = code.GetLength(0);
            int width = Math.Min(codeLen, code.GetLength(1));
            int bitsPerSymbol = 0;
            while ((1 << (bitsPerSymbol + 1)) <= rows)
            {
                bitsPerSymbol++;
            }
            int symbols = (chips.Length - startIdx) / width;
            if (symbols <= 0 || bitsPerSymbol == 0)
            {
                return false;
            }
            decodeBits.Resize(symbols * bitsPerSymbol);
            for (int s = 0; s < symbols; s++)
            {
                int at = startIdx + s * width;
                int symbol = 0;
                int fewest = int.MaxValue;
                for (int r = 0; r < rows; r++)
                {
                    int errors = 0;
                    for (int c = 0; c < width; c++)
                    {
                        if (IsOne(chips[at + c]) != code[r, c])
                        {
                            errors++;
                        }
                    }
                    if (errors < fewest)
                    {
                        fewest = errors;
                        symbol = r;
                    }
                }
                for (int b = 0; b < bitsPerSymbol; b++)
                {
                    decodeBits[s * bitsPerSymbol + b] = (symbol >> b) & 1;
                }
            }
            return true;
        }

        /// <summary>
        /// CRC-16 (x^16 + x^12 + x^5 + 1, register starting at initRemainder) over nBits bits from start, in the order
        /// they were sent, then over the 16 check bits that follow; fcsPass when the remainder is zero.
        /// </summary>
        public static bool crc16(ArraySegmentEx<float> bits, int start, int nBits, ushort initRemainder, ref bool fcsPass)
        {
            fcsPass = false;
            if (bits == null || start < 0 || nBits < 0 || start + nBits + 16 > bits.Length)
            {
                return false;
            }
            int reg = initRemainder;
            for (int i = start; i < start + nBits + 16; i++)
            {
                int feedback = ((reg >> 15) & 1) ^ (IsOne(bits[i]) ? 1 : 0);
                reg = (reg << 1) & 0xFFFF;
                if (feedback != 0)
                {
                    reg ^= 0x1021;
                }
            }
            fcsPass = reg == 0;
            return true;
        }

        /// <summary>
        /// Z-Wave checksum: 0xFF XOR every octet (MSB first) of the nBits bits from start, against the octet that
        /// follows them.
        /// </summary>
        public static bool fcs8(ArraySegmentEx<float> bits, int start, int nBits, ref bool fcsPass)
        {
            fcsPass = false;
            if (bits == null || start < 0 || nBits < 0 || nBits % 8 != 0 || start + nBits + 8 > bits.Length)
            {
                return false;
            }
            int sum = 0xFF;
            for (int i = start; i < start + nBits; i += 8)
            {
                sum ^= Octet(bits, i);
            }
            fcsPass = sum == Octet(bits, start + nBits);
            return true;
        }

        private static bool IsOne(float v) => v > 0.5f;

        private static int Octet(ArraySegmentEx<float> bits, int at)
        {
            int v = 0;
            for (int i = 0; i < 8; i++)
            {
                v = (v << 1) | (IsOne(bits[at + i]) ? 1 : 0);
            }
            return v;
        }

        private static bool[,] Oqpsk(string symbol0)
        {
            int n = symbol0.Length;
            int shift = n / 8;
            var table = new bool[16, n];
            for (int s = 0; s < 8; s++)
            {
                for (int c = 0; c < n; c++)
                {
                    bool chip = symbol0[((c - s * shift) % n + n) % n] == '1';
                    table[s, c] = chip;
                    table[s + 8, c] = (c & 1) == 1 ? !chip : chip;
                }
            }
            return table;
        }

        private static bool[,] Bpsk(string bit0)
        {
            var table = new bool[2, bit0.Length];
            for (int c = 0; c < bit0.Length; c++)
            {
                table[0, c] = bit0[c] == '1';
                table[1, c] = bit0[c] != '1';
            }
            return table;
        }

        private static byte[] Repeat(byte value, int count)
        {
            var a = new byte[count];
            for (int i = 0; i < count; i++)
            {
                a[i] = value;
            }
            return a;
        }

        private static int[] Bits(byte[] octets, bool msbFirst)
        {
            var bits = new int[octets.Length * 8];
            for (int i = 0; i < bits.Length; i++)
            {
                int b = i % 8;
                bits[i] = (octets[i / 8] >> (msbFirst ? 7 - b : b)) & 1;
            }
            return bits;
        }

        /// <summary>Each octet as two symbols, low nibble first.</summary>
        private static bool[] SpreadNibbles(byte[] octets, bool[,] code)
        {
            int width = code.GetLength(1);
            var chips = new bool[octets.Length * 2 * width];
            for (int i = 0; i < octets.Length * 2; i++)
            {
                int symbol = (octets[i / 2] >> (4 * (i % 2))) & 0xF;
                for (int c = 0; c < width; c++)
                {
                    chips[i * width + c] = code[symbol, c];
                }
            }
            return chips;
        }

        private static bool[] SpreadBits(int[] bits, bool[,] code)
        {
            int width = code.GetLength(1);
            var chips = new bool[bits.Length * width];
            for (int i = 0; i < bits.Length; i++)
            {
                for (int c = 0; c < width; c++)
                {
                    chips[i * width + c] = code[bits[i], c];
                }
            }
            return chips;
        }
    }
}
