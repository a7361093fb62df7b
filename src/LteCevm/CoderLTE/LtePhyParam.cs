using System;

namespace Agilent.SA.MAC.LteCevm.CoderLTE {
    /// <summary>
    /// Parameters of one LTE uplink shared channel (PUSCH, data only, one layer) as the decoder
    /// needs them: the transport block size from I_TBS and N_PRB (3GPP TS 36.213 7.1.7.2.1), the
    /// code block segmentation, turbo coding and rate matching sizes (TS 36.212 5.1.2 to 5.1.4) and
    /// the channel interleaver size (TS 36.212 5.2.2.8). The derived values follow the settable
    /// ones and are worked out again when one of those changes.
    /// </summary>
    internal class LtePhyParam {

        private const int Z = 6144;             // Largest turbo code block (36.212 5.1.2)
        private const int L = 24;               // CRC bits of a transport block and of each code block
        private const int SubblockColumns = 32; // Sub-block interleaver columns (36.212 5.1.4.1.1)

        private int _iTbs;
        private int _nPrb = 1;
        private enum_SRS _srs = enum_SRS.none;
        private enum_CP _cp = enum_CP.normal;
        private enum_Modulation _modulation = enum_Modulation.QPSK;
        private bool _dirty = true;

        private int _tbs;
        private int _b;
        private int[] _k;
        private int[] _d;
        private int[] _kpi;
        private int[] _kw;
        private int[] _e;
        private int _h;
        private int _qm;
        private int _nPuschSymb;

        /// <summary>Transport block size index (0 to 26).</summary>
        internal int I_TBS {
            get { return _iTbs; }
            set { _iTbs = value; _dirty = true; }
        }

        /// <summary>Number of allocated resource blocks (1 to 110).</summary>
        internal int N_PRB {
            get { return _nPrb; }
            set { _nPrb = value; _dirty = true; }
        }

        /// <summary>Whether a sounding reference symbol takes one SC-FDMA symbol of the subframe.</summary>
        internal enum_SRS SRS {
            get { return _srs; }
            set { _srs = value; _dirty = true; }
        }

        internal enum_CP CP {
            get { return _cp; }
            set { _cp = value; _dirty = true; }
        }

        internal enum_Modulation Modulation {
            get { return _modulation; }
            set { _modulation = value; _dirty = true; }
        }

        /// <summary>Redundancy version (0 to 3): where rate matching starts in the circular buffer.</summary>
        internal int RV_Index { get; set; }

        /// <summary>Transport block size A in bits.</summary>
        internal int TransportBlockSize { get { Derive(); return _tbs; } }

        /// <summary>Transport block with its CRC: B = A + 24.</summary>
        internal int B { get { Derive(); return _b; } }

        /// <summary>Number of code blocks.</summary>
        internal int C { get { Derive(); return _k.Length; } }

        /// <summary>Size K of each code block (with its CRC when there are several).</summary>
        internal int[] K { get { Derive(); return _k; } }

        /// <summary>Length D = K + 4 of each of the three turbo coder output streams.</summary>
        internal int[] D { get { Derive(); return _d; } }

        /// <summary>Sub-block interleaver length K_Pi = 32 * ceil(D / 32) of each code block.</summary>
        internal int[] Kpi { get { Derive(); return _kpi; } }

        /// <summary>Circular buffer length K_w = 3 * K_Pi of each code block.</summary>
        internal int[] Kw { get { Derive(); return _kw; } }

        /// <summary>Rate matching output length E of each code block.</summary>
        internal int[] E { get { Derive(); return _e; } }

        /// <summary>Coded bits of the transport block in the subframe (G = H, no control information).</summary>
        internal int H { get { Derive(); return _h; } }

        /// <summary>Bits per modulation symbol: 2, 4 or 6.</summary>
        internal int Qm { get { Derive(); return _qm; } }

        /// <summary>SC-FDMA symbols of the subframe that carry data (the channel interleaver's columns).</summary>
        internal int nPuschSymb { get { Derive(); return _nPuschSymb; } }

        private void Derive() {
            if (!_dirty) {
                return;
            }
            if (_nPrb < 1 || _nPrb > LteTbsTable.MaxPrb) {
                throw new ArgumentOutOfRangeException("N_PRB", _nPrb, "1 to " + LteTbsTable.MaxPrb + " resource blocks");
            }

            switch (_modulation) {
                case enum_Modulation.QAM16: _qm = 4; break;
                case enum_Modulation.QAM64: _qm = 6; break;
                default: _qm = 2; break;
            }

            // An uplink subframe has 14 symbols (12 with extended CP), two of them demodulation
            // reference symbols; a sounding reference symbol takes one more.
            _nPuschSymb = (_cp == enum_CP.extended ? 12 : 14) - 2;
            if (_srs != enum_SRS.none) {
                _nPuschSymb -= 1;
            }
            _h = _nPrb * 12 * _nPuschSymb * _qm;

            _tbs = LteTbsTable.Lookup(_iTbs, _nPrb);
            _b = _tbs + L;

            // Code block segmentation (36.212 5.1.2).
            int c;
            int bPrime;
            if (_b <= Z) {
                c = 1;
                bPrime = _b;
            } else {
                c = (_b + (Z - L) - 1) / (Z - L);
                bPrime = _b + c * L;
            }
            int kPlus = SmallestTurboBlockSize((bPrime + c - 1) / c);
            int cMinus = 0;
            int kMinus = 0;
            if (c > 1) {
                kMinus = LargestTurboBlockSizeBelow(kPlus);
                if (kMinus > 0) {
                    cMinus = (c * kPlus - bPrime) / (kPlus - kMinus);
                }
            }
            _k = new int[c];
            _d = new int[c];
            _kpi = new int[c];
            _kw = new int[c];
            for (int r = 0; r < c; r++) {
                _k[r] = r < cMinus ? kMinus : kPlus;
                _d[r] = _k[r] + 4;
                _kpi[r] = SubblockColumns * ((_d[r] + SubblockColumns - 1) / SubblockColumns);
                _kw[r] = 3 * _kpi[r];
            }

            // Rate matching output sizes (36.212 5.1.4.1.2), one layer.
            int gPrime = _h / _qm;
            int gamma = gPrime % c;
            _e = new int[c];
            for (int r = 0; r < c; r++) {
                _e[r] = r <= c - gamma - 1 ? _qm * (gPrime / c) : _qm * ((gPrime + c - 1) / c);
            }
            _dirty = false;
        }

        /// <summary>Turbo interleaver sizes of 36.212 table 5.1.3-3: 40 to 512 by 8, to 1024 by 16, to 2048 by 32, to 6144 by 64.</summary>
        private static bool IsTurboBlockSize(int k) {
            if (k < 40 || k > Z) {
                return false;
            }
            if (k <= 512) {
                return k % 8 == 0;
            }
            if (k <= 1024) {
                return k % 16 == 0;
            }
            if (k <= 2048) {
                return k % 32 == 0;
            }
            return k % 64 == 0;
        }

        private static int SmallestTurboBlockSize(int atLeast) {
            for (int k = Math.Max(40, atLeast); k <= Z; k++) {
                if (IsTurboBlockSize(k)) {
                    return k;
                }
            }
            return Z;
        }

        private static int LargestTurboBlockSizeBelow(int k) {
            for (int j = k - 1; j >= 40; j--) {
                if (IsTurboBlockSize(j)) {
                    return j;
                }
            }
            return 0;
        }
    }
}
