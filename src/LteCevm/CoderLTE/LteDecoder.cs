/*
 * Turns a flat array of soft values into decoded bits plus a CRC pass flag by undoing, in order, a
 * row-column channel interleave, a flatten into per-code-block slices, circular-buffer rate
 * matching with a sub-block interleave, turbo decoding, code-block concatenation and a 24-bit CRC.
 * Init must be called first: it sizes every working buffer from the LtePhyParam, clearing and
 * reusing arrays whose lengths already match. It also builds a per-block template of the circular
 * buffer, with filler positions marked by float.MinValue. run then pushes the data through the
 * stages with one TurboDecoder per code block, decoding blocks in parallel on the thread pool when
 * there is more than one. The returned array and CRCresult are overwritten by the next run.
 */
using Agilent.SA.Instrument.Shared;
using System;
using System.Threading;

namespace Agilent.SA.MAC.LteCevm.CoderLTE {
    internal class LteDecoder : DisposableBase {

        /// <summary>
        /// Generator parameters handed to both constituent decoders of every TurboDecoder in
        /// applyParam; the two sets are identical.
        /// </summary>
        private static int[] coder1 = new int[] { 11, 13 };
        private static int[] coder2 = new int[] { 11, 13 };
        /// <summary>
        /// Iteration count copied into each TurboDecoder before every decode.
        /// </summary>
        private int     _nIterationTDec = 8;
        private bool    _earlyTerminationTDec = false;

        /// <summary>
        /// Together with _EbN0, stored by run so that thread-pool workers can read the values
        /// passed to that call.
        /// </summary>
        private float   _inputRange = 1;

        private LtePhyParam _param;

        /// <summary>
        /// Working buffers, one per stage: _a_data is the payload run returns, _b_data the
        /// CRC-protected block, _c_data the hard bits per code block, _d_data the three soft
        /// streams per block fed to the turbo decoder, _e_data the rate-matched soft values per
        /// block, _f_data the flattened stream and _g_data the deinterleaved rows of Qm values.
        /// </summary>
        private bool[]      _a_data;
        private bool[]      _b_data;
        private bool[][]    _c_data;
        private float[][][] _d_data;
        private float[][][] _sbIl_buf;
        private float[][]   _e_data;
        /// <summary>
        /// _ir_buf_ini holds each block's circular-buffer template of zeros and float.MinValue
        /// filler markers; _ir_buf is the copy that de_rateMatching accumulates into, so the
        /// template stays untouched across runs.
        /// </summary>
        private float[][]   _ir_buf_ini;
        private float[][]   _ir_buf;
        private float[]     _f_data;
        private float[][]   _g_data;
        private bool        _crcResult;

        private static int _C_tc_subblock     = 32; // Fixed parameter defined in 36.212 5.1.4.1.1, 3GPP TS36.212 v10.1.0
        /// <summary>
        /// Column permutation shared by generateIrBuffer and de_rateMatching; both must use the
        /// same table or filler positions and soft values fall out of step.
        /// </summary>
        private static int[] permutePattern  = new int[]{ 0,16,8,24,4,20,12,28,2,18,10,26,6,22,14,30,1,17,9,25,5,21,13,29,3,19,11,27,7,23,15,31};

        private const int _crcSize  = 24;
        private const int _crcShift = _crcSize - 1; // Parameter defined for CRC computation and LFSR
        private const uint _crcTaps = 0x864cfb;     // Parameter defined for CRC computation and LFSR
        private const uint _crcMask = (1 << _crcSize) - 1;
        
        private TurboDecoder[]  _tbdec;
        private float[] _q_data;
        private float[] _ri_data;
        private float[] _ack_data;

        /// <summary>
        /// One event per code block, each set by its own worker; created only when there are two or
        /// more blocks.
        /// </summary>
        private System.Threading.AutoResetEvent[]   _autoEvents;
        /// <summary>
        /// Carries the code block index into the thread-pool callback.
        /// </summary>
        internal class SomeState {
            internal int Cookie; 
            internal SomeState(int iCookie) {
                Cookie = iCookie;
            }
        }

        private bool _useMultiThreading = false;
        private float _EbN0;

        internal LteDecoder() {
        }
        /// <summary>
        /// Explicit disposal closes the events and releases the buffers; the event array reference
        /// is dropped on either path.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (_autoEvents != null) {
                    for (int i = 0; i < _autoEvents.Length; i++) {
                        _autoEvents[i].Close();
                        _autoEvents[i] = null;
                    }
                }
                Close();
            }
            _autoEvents = null;
            base.Dispose(disposing);
        }
        internal void  Init(LtePhyParam param) {
            _param = param;
            applyParam();
        }

        internal int    nIterationTDec {
            get { return _nIterationTDec; }
            // Zero or negative values become 1, so at least one iteration is requested.
            set { if (value <= 0) { _nIterationTDec = 1; } else { _nIterationTDec = value; } }
        }
                
        internal bool   EarlyTerminationTDec {
            get { return _earlyTerminationTDec; }
            set { _earlyTerminationTDec = value; }
        }

        /// <summary>
        /// True when the last run's computed CRC matched the block's trailing 24 bits; false until
        /// the first run.
        /// </summary>
        internal bool   CRCresult {
            get { return _crcResult; }
        }

        /// <summary>
        /// Sizes every buffer from _param. Arrays that already have the right length are cleared
        /// instead of reallocated, so calling Init again with unchanged parameters mostly reuses
        /// memory.
        /// </summary>
        private void applyParam() {
            if (_e_data == null || _e_data.Length != _param.E.Length) {
                _e_data = new float[_param.E.Length][];
            }
            for (int i = 0; i < _e_data.Length; i++) {
                if (_e_data[i] == null || _e_data[i].Length != _param.E[i]) {
                    _e_data[i] = new float[_param.E[i]];
                } else {
                    Array.Clear(_e_data[i], 0, _e_data[i].Length);
                }
            }
            if (_d_data == null || _d_data.Length != _e_data.Length) {
                _d_data   = new float[_e_data.Length][][];
            }
            if (_sbIl_buf == null || _sbIl_buf.Length != _e_data.Length) {
                _sbIl_buf = new float[_e_data.Length][][];
            }
            for (int i = 0; i < _d_data.Length; i++) {
                if (_d_data[i] == null || _d_data[i].Length != 3) {
                    _d_data[i] = new float[3][];
                }
                if (_sbIl_buf[i] == null || _sbIl_buf[i].Length != 3) {
                    _sbIl_buf[i] = new float[3][];
                }
                for (int j = 0; j < _d_data[i].Length; j++) {
                    if (_d_data[i][j] == null || _d_data[i][j].Length != _param.D[i]) {
                        _d_data[i][j] = new float[_param.D[i]];
                    } else {
                        Array.Clear(_d_data[i][j], 0, _d_data[i][j].Length);
                    }
                    if (_sbIl_buf[i][j] == null || _sbIl_buf[i][j].Length != _param.Kpi[i]) {
                        _sbIl_buf[i][j] = new float[_param.Kpi[i]];
                    } else {
                        Array.Clear(_sbIl_buf[i][j], 0, _sbIl_buf[i][j].Length);
                    }
                }
            }
            if (_c_data == null || _c_data.Length != _e_data.Length) {
                _c_data = new bool[_e_data.Length][];
            }
            if (_b_data == null || _b_data.Length != _param.B) {
                _b_data = new bool[_param.B];
            } else {
                Array.Clear(_b_data, 0, _b_data.Length);
            }
            if (_a_data == null || _a_data.Length != _param.TransportBlockSize) {
                _a_data = new bool[_param.TransportBlockSize];
            } else {
                Array.Clear(_a_data, 0, _a_data.Length);
            }
            uint crcTaps;
            // With more than one code block, each TurboDecoder gets a tap set that differs from
            // _crcTaps; de_crc still checks the whole block with _crcTaps.
            if (_c_data.Length > 1) {
                crcTaps = 0x800063u;
            } else {
                crcTaps = _crcTaps;
            }
            if (_tbdec == null || _tbdec.Length != _e_data.Length) {
                _tbdec = new TurboDecoder[_e_data.Length];
            }
            for (int i = 0; i < _tbdec.Length; i++) {
                if (_tbdec[i] == null) {
                    _tbdec[i] = new TurboDecoder();
                }
                // Runs on every Init, including for reused decoders, so a changed K[i] takes
                // effect.
                _tbdec[i].Init(_param.K[i], 3, coder1, 3, coder2, crcTaps);
            }

            // One row per group of Qm soft values; H / Qm is integer division, so any remainder of
            // H gets no row.
            if (_g_data == null || _g_data.Length != (_param.H / _param.Qm)) {
                _g_data = new float[_param.H / _param.Qm][];
            }
            for (int i = 0; i < _g_data.Length; i++) {
                if (_g_data[i] == null || _g_data[i].Length != _param.Qm) {
                    _g_data[i] = new float[_param.Qm];
                } else {
                    Array.Clear(_g_data[i], 0, _g_data[i].Length);
                }
            }
            _q_data = new float[0];
            _ri_data = new float[0];
            _ack_data = new float[0];
            if (_f_data == null || _f_data.Length != (_g_data.Length * _param.Qm)) {
                _f_data = new float[_g_data.Length * _param.Qm];
            } else {
                Array.Clear(_f_data, 0, _f_data.Length);
            }
            if (_ir_buf_ini == null || _ir_buf_ini.Length != _e_data.Length) {
                _ir_buf_ini = new float[_e_data.Length][];
            }
            if (_ir_buf == null || _ir_buf.Length != _e_data.Length) {
                _ir_buf = new float[_e_data.Length][];
            }
            for (int i = 0; i < _ir_buf_ini.Length; i++) {
                // ref lets generateIrBuffer replace the array when Kw[i] has changed.
                generateIrBuffer(_param.D[i], _param.Kw[i], ref _ir_buf_ini[i]);
                if (_ir_buf[i] == null || _ir_buf[i].Length != _ir_buf_ini[i].Length) {
                    _ir_buf[i] = new float[_ir_buf_ini[i].Length];
                } else {
                    Array.Clear(_ir_buf[i], 0, _ir_buf[i].Length);
                }
            }
            // Threading is used only for two or more blocks; existing events are kept when the
            // block count is unchanged.
            if (_e_data.Length > 1) {
                _useMultiThreading = true;
                if (_autoEvents == null || _autoEvents.Length != _e_data.Length) {
                    _autoEvents = new System.Threading.AutoResetEvent[_e_data.Length]; 
                }
                for (int i = 0; i < _autoEvents.Length; i++) {
                    if (_autoEvents[i] == null) {
                        _autoEvents[i] = new System.Threading.AutoResetEvent(false);
                    }
                }
            } else {
                _useMultiThreading = false;
            }
        }
        /// <summary>
        /// Drops the buffers and closes each TurboDecoder but keeps the _tbdec array, so a later
        /// Init re-initialises those same instances; run needs Init again after this.
        /// </summary>
        internal void    Close() {
            _ir_buf = null;
            _ir_buf_ini = null;
            _f_data = null;
            _ack_data = null;
            _ri_data = null;
            _q_data = null;
            _g_data = null;
            if (_tbdec != null) {
                for (int i = 0; i < _tbdec.Length; i++) {
                    _tbdec[i].Close();
                }
            }
            _a_data = null;
            _b_data = null;
            _c_data = null;
            _sbIl_buf = null;
            _d_data = null;
            _e_data = null;
        }

        /// <summary>
        /// Each stage reads the buffer the previous one filled, so the order is fixed. The returned
        /// array is the decoder's own _a_data, overwritten by the next call.
        /// </summary>
        internal bool[] run(float[] inDat, float inputRange, float EbN0) {

            _inputRange = inputRange;
            _EbN0 = EbN0;
            de_channelInterleave(inDat);
            de_dataAndControlMultiplexing(_g_data);
            de_codeBlockConcatenation(_f_data);
            if (_useMultiThreading) {
                // Multi-threading for turbo decoding.
                for (int r = 0; r < _e_data.Length; r++) {
                    // Each worker writes only the entries indexed by its own r, so the blocks can
                    // be processed concurrently without locking.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(turboDecoderLoop), new SomeState(r) ); //cookie is the state
                }
                WaitHandle[] waitHandles = _autoEvents;
                // Blocks until every worker has set its event; auto-reset events return to
                // unsignalled once released, so the same array serves the next run.
                WaitHandle.WaitAll(waitHandles);
            } else {
                // Sequential processing without using multi-threading
                for (int r = 0; r < _e_data.Length; r++) {
                    de_rateMatching(r);
                    turbo_decoding(r, _inputRange, _EbN0);
                }
            }
            de_cdBlkSeg(_c_data);
            de_crc(_b_data);
            return _a_data;
        }

        private void turboDecoderLoop(Object state) {
            int r = ((SomeState)state).Cookie;
            // Rate-matching inverse operation
            de_rateMatching(r);
            // Turbo decoding
            turbo_decoding(r, _inputRange, _EbN0);
            // Set only after _c_data[r] is written, so run continues only when this block is
            // decoded.
            _autoEvents[r].Set();
        }

        /// <summary>
        /// Feeds all bits except the last 24 MSB-first through a 24-bit LFSR: the feedback bit is
        /// the input XOR register bit 23, the register shifts left, and the taps are XORed in when
        /// the feedback is 1. The result is compared with the trailing 24 bits read as a big-endian
        /// number. Example: for a 40-bit block, bits 0 to 15 drive the register and bits 16 to 39
        /// form crcr.
        /// </summary>
        private void de_crc(bool[] b_data) {
            int dataLength = b_data.Length - _crcSize;
            uint r2 = 0;
            for (int i = 0; i < dataLength; i++) {
                uint fb = Convert.ToUInt32(b_data[i]) ^ ((r2 >> _crcShift) & 1);
                r2 <<= 1;
                if (fb == 1) {
                    r2 ^= _crcTaps;
                }          
            }
            // Masking only at the end suffices because bits above 23 never shift back down into
            // the tested bit.
            uint crc = r2 & _crcMask;
            uint crcr = 0;
            for (int i = 0; i < _crcSize; i++) {
                crcr = (crcr << 1) | Convert.ToUInt32(b_data[dataLength + i]);
            }
            // The payload is copied whether or not the CRC matches; callers read CRCresult to
            // tell.
            Array.Copy(b_data, _a_data, dataLength);

            _crcResult =  (crc == crcr);
        }
        /// <summary>
        /// With more than one block, the last 24 bits of each block are that block's own CRC and
        /// are dropped. A single block is copied whole, because its trailing bits are the CRC that
        /// de_crc checks. Example: two 3000-bit blocks give 2*(3000-24)=5952 bits.
        /// </summary>
        private void de_cdBlkSeg(bool[][] c_data) {
            int crcSize = c_data.Length > 1 ? _crcSize : 0;

            int cnt = 0;
            for (int r = 0; r < c_data.Length; r++) {
                Array.Copy(c_data[r], 0, _b_data, cnt, c_data[r].Length - crcSize);
                cnt += c_data[r].Length - crcSize;
            }
        }
        private void turbo_decoding(int r, float inputRange, float EbN0_dB) {
            _tbdec[r].nIteration = _nIterationTDec;
            _tbdec[r].InputRange = inputRange;
            _tbdec[r].EarlyTermination = _earlyTerminationTDec;
            // Settings are pushed on every call, so property changes between runs take effect.
            _c_data[r] = _tbdec[r].Decode( _d_data[r], EbN0_dB );
       }
        /// <summary>
        /// Starting from the filler template, this adds each received soft value at successive
        /// circular-buffer positions from k0, skipping filler slots and wrapping at Ncb, so values
        /// received more than once are summed. It then undoes the sub-block interleave into three
        /// streams and strips the filler, leaving D[r] values per stream.
        /// </summary>
        private void de_rateMatching(int r) {
            float[] e        = _e_data[r];
            int bitNormal    = _param.D[r];
            int tcSubblock   = (int)Math.Ceiling(bitNormal / (double)_C_tc_subblock);
            Array.Copy(_ir_buf_ini[r], _ir_buf[r], _ir_buf[r].Length);
            float[]  circularBuf;
            int cnt;

            circularBuf = _ir_buf[r];
            int Kw   = circularBuf.Length;
            int NcbR = Kw / 3;
            int Ncb  = Kw;
            // Example: D=100 gives tcSubblock=4; with Kw=384, RV_Index 0 gives k0=4*2=8, and
            // RV_Index 1 gives ceil(384/32)=12, so k0=4*(2*12+2)=104.
            int k0 = tcSubblock*(2*(int)Math.Ceiling(Ncb / (8d*tcSubblock))*_param.RV_Index+2);
            int v = 0;
            int k;
            cnt = 0;
            while (v < e.Length) {
                k = (k0+cnt)%Ncb;
                // A filler slot is skipped without consuming an input value, so filler slots keep
                // their float.MinValue marker.
                if (circularBuf[k] != float.MinValue) {
                    circularBuf[k] += e[v];
                    v += 1;
                }
                cnt += 1;
            }
            float[][] sbStreamIlvd = _sbIl_buf[r];
            k = 0;
            int m;
            // Reads the buffer back column by column in permuted order: the first NcbR entries are
            // stream 0, and the rest alternate between streams 1 and 2, with stream 2 offset by
            // one position, matching what generateIrBuffer wrote.
            for (int p = 0; p < _C_tc_subblock; p++) {
                m = permutePattern[p];
                for (int s = 0; s < tcSubblock; s++) {
                    sbStreamIlvd[0][m] = circularBuf[k];
                    sbStreamIlvd[1][m] = circularBuf[NcbR + 2 * k];
                    sbStreamIlvd[2][(m + 1) % NcbR] = circularBuf[NcbR + 2 * k + 1];
                    m += _C_tc_subblock;
                    k += 1;
                }
            }
            for (int p = 0; p < _d_data[r].Length; p++) {
                float[] sbIl = _sbIl_buf[r][p];
                float[] data = _d_data[r][p];
                k = 0;
                v = 0;
                while (v < bitNormal) {
                    // Filler markers carry over from the template, so skipping them leaves exactly
                    // the D[r] real values in order.
                    while (sbIl[k] == float.MinValue) {
                        k++;
                    }
                    data[v] = sbIl[k++];
                    v++;
                }
            }
       }
        /// <summary>
        /// Builds one block's template: NcbR-Dr filler slots marked float.MinValue at the front of
        /// an NcbR-long stream and zeros elsewhere, laid out through the same permutation that
        /// de_rateMatching reads. Example: Dr=100 and Kw=384 give NcbR=128, 28 filler slots and 4
        /// rows per column.
        /// </summary>
        private void generateIrBuffer(int Dr, int Kw, ref float[] output) {
            int NcbR              = Kw / 3;
            int C_tc_subblock     = 32; // Fixed parameter based on 36.212 5.1.4.1.1, 3GPP TS36.212 v10.1.0
            int columnsRequired   = NcbR / C_tc_subblock;
            int nullSlots         = NcbR - Dr;

            float[] d_tc = new float[NcbR];

            // Initialize the output buffer
            if (output == null || output.Length != Kw) {
                output = new float[Kw];
            } else {
                Array.Clear(output, 0, output.Length); // No need to format the output again
            }

            // Format the soft bits in the input decode model inside of the input buffer along with NULL characters
            for (int i = 0; i < nullSlots; i++) {
                d_tc[i] = float.MinValue;
            }
            for (int i = nullSlots; i < d_tc.Length; i++) {
                d_tc[i] = 0;
            }

            int index = 0;
            // Interleave the outputs
            for (int r = 0; r < _C_tc_subblock; r++) {
                int permuteIndex = permutePattern[r];
                for (int c = 0; c < columnsRequired; c++) {
                    output[index] = d_tc[permuteIndex];
                    // Streams 1 and 2 share stream 0's filler pattern, with stream 2 shifted by
                    // one, and are stored in pairs after the first NcbR entries.
                    output[NcbR + index * 2] = d_tc[permuteIndex];
                    output[NcbR + 2 * index + 1] = d_tc[(permuteIndex + 1) % NcbR];
                    index++;
                    permuteIndex += _C_tc_subblock;
                }
            }
            d_tc = null;
        }

        /// <summary>
        /// Splits the flat stream into consecutive slices of E[r] values, one per block; the sum of
        /// E must not exceed the length of the input.
        /// </summary>
        private void de_codeBlockConcatenation(float[] inDat) {
            int cnt = 0;
            for (int r = 0; r < _e_data.Length; r++) {
                Array.Copy(inDat, cnt, _e_data[r], 0, _e_data[r].Length);
                cnt += _e_data[r].Length;
            }
        }

        /// <summary>
        /// Flattens the rows back into one stream, Qm values per row, in row order.
        /// </summary>
        private void de_dataAndControlMultiplexing(float[][] inDat) {
            int cntD = 0;
            for (int j = 0; j < inDat.Length; j++) {
                for (int k = 0; k < _param.Qm; k++) {
                    _f_data[cntD++] = inDat[j][k];
                }
            }
        }

        /// <summary>
        /// Reads the input sequentially and writes rows spaced nPuschSymb apart, so symbol i fills
        /// rows i, i+nPuschSymb and so on. Example: nPuschSymb=12 with 24 rows gives inc=2, so the
        /// first 2*Qm values go to rows 0 and 12 and the next to rows 1 and 13.
        /// </summary>
        private void de_channelInterleave(float[] inDat) {
            int cnt = 0;
            int inc = _g_data.Length / _param.nPuschSymb;
            for (int i = 0; i < _param.nPuschSymb; i++) {
                int offset = i;
                for (int k = 0; k < inc; k++) {
                    for (int j = 0; j < _param.Qm; j++) {
                        _g_data[offset][j] = inDat[cnt++];
                    }
                    offset += _param.nPuschSymb;
                }
            }
        }
    }
}
