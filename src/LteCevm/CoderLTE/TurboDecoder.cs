/*
 * Decodes a turbo-coded block with two max-log MAP constituent decoders that exchange extrinsic
 * values through a quadratic permutation interleaver, and can stop early once a 24-bit CRC over
 * the hard decisions matches. TurboDecoder.Init builds the interleaver table, initialises both
 * ML_MAP instances and sizes the working buffers. Decode then scales and splits the three received
 * streams and gives each decoder its systematic and parity values with a linear Eb/N0. It then
 * loops: the first decoder works in natural order, the second in interleaved order, and each
 * overwrites its prior array with new extrinsic values. ML_MAP keeps log-domain forward, backward
 * and branch metric tables per block and uses max in place of log-sum throughout.
 */
using System;
using System.Linq;

namespace Agilent.SA.MAC.LteCevm.CoderLTE
{
    /// <summary>
    /// implements MAP algorithm
    /// </summary>
    internal class ML_MAP
    {
        /// <summary>
        /// Register length; the trellis has 2^_regLen states, and _regLen tail steps follow the
        /// information bits.
        /// </summary>
        ushort _regLen = 3;
        /// <summary>
        /// State count, recomputed in generateTrellis; the unrolled fast loops are written for
        /// exactly 8 states.
        /// </summary>
        int _nState = 8;
        /// <summary>
        /// Number of information bits; the metrics cover _codeBlockSize + _regLen steps, but
        /// reliabilities cover only the first _codeBlockSize.
        /// </summary>
        int _codeBlockSize;

        /// <summary>
        /// When true, decode uses hand-unrolled 8-state recursions, and generateTrellis leaves the
        /// trellis tables unbuilt.
        /// </summary>
        bool _useFastLoop = false;

        /// <summary>
        /// Systematic inputs kept by reference from SetReceivedData and subtracted when the
        /// extrinsic output is formed.
        /// </summary>
        float[] _sysBits;
        /// <summary>
        /// Four branch metrics per step, indexed (k &lt;&lt; 2) | (input &lt;&lt; 1) | parity, so
        /// input 0 reads +systematic, input 1 reads -systematic, and parity 0 reads +parity.
        /// </summary>
        float[] _distance;
        /// <summary>
        /// Forward metrics _alpha[k][state], with _codeBlockSize + _regLen + 1 rows so the row
        /// after the final step exists.
        /// </summary>
        float[][] _alpha;
        /// <summary>
        /// Backward metrics, shaped like _alpha; the last row is seeded from _initialAlphaBeta.
        /// </summary>
        float[][] _beta;
        /// <summary>
        /// Branch metrics per step, one row per transition (one fewer row than alpha and beta),
        /// indexed (state &lt;&lt; 1) | input.
        /// </summary>
        float[][] _gamma;
        /// <summary>
        /// Boundary metrics: 0 for state 0 and float.MinValue elsewhere, which pins both recursions
        /// to start in state zero.
        /// </summary>
        float[] _initialAlphaBeta;

        /// <summary>
        /// _nextState and _parityBit are indexed (state &lt;&lt; 1) | input; _prevState is indexed
        /// (next &lt;&lt; 1) | input.
        /// </summary>
        int[] _nextState;
        int[] _prevState;
        int[] _parityBit;

        /// <summary>
        /// Full reliability p0 - p1 for each information bit; a positive value favours input 0.
        /// Exposed through Result.
        /// </summary>
        float[] _ratio;

        internal ML_MAP()
        {
        }

        /// <summary>
        /// coder holds the register length followed by the two generator values passed to
        /// generateTrellis. This must run before SetReceivedData, because initMemory sizes
        /// _distance and the metric arrays from dataSize and the register length.
        /// </summary>
        internal void Init(int[] coder, int dataSize)
        {
            _codeBlockSize = dataSize;
            _regLen = (ushort)coder[0];

            // A match on any one of these three values selects the unrolled 8-state path.
            if (_regLen == 3 || coder[1] == 11 || coder[2] == 13)
            {
                _useFastLoop = true;
            }

            // The trellis is built first because it sets _nState, which initMemory uses for every
            // row size.
            generateTrellis((ushort)coder[1], (ushort)coder[2]);
            initMemory();
        }

        /// <summary>
        /// Drops the buffers, so Init must run again before the next SetReceivedData or decode.
        /// </summary>
        internal void Close()
        {
            _ratio = null;
            _distance = null;
            _beta = null;
            _alpha = null;
            _initialAlphaBeta = null;
            _sysBits = null;
            _parityBit = null;
            _prevState = null;
            _nextState = null;
        }

        /// <summary>
        /// Precomputes the four branch metrics per step from one systematic and one parity value;
        /// par must be at least as long as sys, and sys.Length steps must fit _distance. Example
        /// with sys 0.5, par -0.25 and ebN0 1: the entries are 0.5, 1.5, -1.5 and -0.5.
        /// </summary>
        internal void SetReceivedData(float[] sys, float[] par, float ebN0)
        {
            // Kept by reference, so any later change to the caller's array affects the extrinsic
            // step in decode.
            _sysBits = sys;

            int ii = 0;
            for (int k = 0; k < sys.Length; k++)
            {
                _distance[ii++] = ((sys[k] + par[k]) * ebN0 * 4) / 2;
                _distance[ii++] = ((sys[k] - par[k]) * ebN0 * 4) / 2;
                _distance[ii++] = ((-sys[k] + par[k]) * ebN0 * 4) / 2;
                _distance[ii++] = ((-sys[k] - par[k]) * ebN0 * 4) / 2;
            }
        }

        // allocate memory for alpha, beta and gamma
        private void initMemory()
        {
            // Each buffer is reused when its size already matches, so repeated Init calls with the
            // same block size do not reallocate.
            if (_initialAlphaBeta == null || _initialAlphaBeta.Length != _nState)
            {
                _initialAlphaBeta = new float[_nState];
            }
            _initialAlphaBeta[0] = 0;
            for (int i = 1; i < _nState; i++)
            {
                _initialAlphaBeta[i] = float.MinValue;
            }

            if (_alpha == null || _alpha.Length != _codeBlockSize + _regLen + 1)
            {
                _alpha = new float[_codeBlockSize + _regLen + 1][];
            }

            for (int ii = 0; ii < _alpha.Length; ii++)
            {
                if (_alpha[ii] == null || _alpha[ii].Length != _nState)
                {
                    _alpha[ii] = new float[_nState];
                }
            }

            if (_beta == null || _beta.Length != _codeBlockSize + _regLen + 1)
            {
                _beta = new float[_codeBlockSize + _regLen + 1][];
            }

            for (int ii = 0; ii < _beta.Length; ii++)
            {
                if (_beta[ii] == null || _beta[ii].Length != _nState)
                {
                    _beta[ii] = new float[_nState];
                }
            }

            // Each gamma row holds two branches per state, for inputs 0 and 1.
            if (_gamma == null || _gamma.Length != _codeBlockSize + _regLen)
            {
                _gamma = new float[_codeBlockSize + _regLen][];
            }

            for (int ii = 0; ii < _gamma.Length; ii++)
            {
                if (_gamma[ii] == null || _gamma[ii].Length != _nState * 2)
                {
                    _gamma[ii] = new float[_nState * 2];
                }
            }

            if (_distance == null || _distance.Length != (_codeBlockSize + _regLen) * 4)
            {
                _distance = new float[(_codeBlockSize + _regLen) * 4];
            }

            if (_ratio == null || _ratio.Length != _codeBlockSize)
            {
                _ratio = new float[_codeBlockSize];
            }
        }

        /// <summary>
        /// generate trellis structure
        /// </summary>
        /// <param name="g0"></param>
        /// <param name="g1"></param>
        private void generateTrellis(ushort g0, ushort g1)
        {
            // For example, a register length of 3 gives 8 states.
            _nState = Convert.ToInt32(Math.Pow(2, _regLen));

            if (!_useFastLoop)
            {
                _parityBit = new int[_nState * 2];
                _nextState = new int[_nState * 2];
                _prevState = new int[_nState * 2];

                for (int state = 0; state < _nState; state++)
                {
                    for (int input = 0; input <= 1; input++)
                    {
                        // The feedback bit starts as the input and is XORed with every state bit
                        // selected by g0.
                        int parity = input;

                        for (int i = 0; i < _regLen; i++)
                        {
                            parity = parity ^ (((state & g0) >> i) & 1);
                        }
                        // The state shifts right and the feedback bit enters at the top; with 3
                        // bits, state 5 (101) and feedback 1 give next state 6 (110).
                        int next = ((parity << (_regLen - 1)) | (state >> 1));

                        // The output parity keeps accumulating on top of the feedback bit, adding
                        // every state bit selected by g1.
                        for (int i = 0; i < _regLen; i++)
                        {
                            parity = parity ^ (((state & g1) >> i) & 1);
                        }

                        _nextState[(state << 1) | input] = next;
                        // Keyed by the arriving state and the input that led there, so the forward
                        // recursion can find both predecessors of a state.
                        _prevState[(next << 1) | input] = state;
                        _parityBit[(state << 1) | input] = parity;
                    }
                }
            }
        }

        /// <summary>
        /// decoding main
        /// </summary>
        /// <param name="prior"></param>
        internal void decode(ref float[] prior)
        {
            // Runs one max-log MAP pass. prior enters holding a priori values per information bit
            // and leaves holding extrinsic values, overwritten in place; _ratio keeps the full
            // reliabilities for Result. SetReceivedData must have been called first.
            float[] tempGamma;
            int datasize = _codeBlockSize + _regLen;

            float[] alpha_k, alpha_kp1, beta_k, beta_kp1, gamma_k;

            // compute gamma
            if (_useFastLoop)
            {
                for (int k = 0; k < datasize; k++)
                {
                    tempGamma = _gamma[k];

                    // Tail steps carry no a priori value. Half the prior is added for input 0 and
                    // subtracted for input 1, so the difference between the two branches carries
                    // the full prior.
                    float prior_k = ((k < _codeBlockSize) ? prior[k] * 0.5f : 0);

                    int kk = k << 2;
                    float p1 = _distance[kk++] + prior_k;
                    float p2 = _distance[kk++] + prior_k;
                    float p3 = _distance[kk++] - prior_k;
                    float p4 = _distance[kk] - prior_k;

                    // Unrolled form of the general loop: each pair of entries is input 0 then
                    // input 1 for one state, with p1 to p4 chosen by that branch's fixed parity
                    // bit.
                    tempGamma[0] = p1;
                    tempGamma[1] = p4;
                    tempGamma[2] = p1;
                    tempGamma[3] = p4;
                    tempGamma[4] = p2;
                    tempGamma[5] = p3;
                    tempGamma[6] = p2;
                    tempGamma[7] = p3;
                    tempGamma[8] = p2;
                    tempGamma[9] = p3;
                    tempGamma[10] = p2;
                    tempGamma[11] = p3;
                    tempGamma[12] = p1;
                    tempGamma[13] = p4;
                    tempGamma[14] = p1;
                    tempGamma[15] = p4;
                }
            }
            else
            {
                for (int k = 0; k < datasize; k++)
                {
                    tempGamma = _gamma[k];

                    float prior_k = ((k < _codeBlockSize) ? prior[k] * 0.5f : 0);

                    for (int state = 0; state < _nState; state++)
                    {
                        // Input 0 reads the +systematic pair and input 1 the -systematic pair,
                        // each offset by the parity bit of that branch.
                        tempGamma[(state << 1) | 0] = _distance[(k << 2) | 0 | _parityBit[(state << 1) | 0]] + prior_k;
                        tempGamma[(state << 1) | 1] = _distance[(k << 2) | 2 | _parityBit[(state << 1) | 1]] - prior_k;
                    }
                }
            }

            // Initialize
            Array.Copy(_initialAlphaBeta, 0, _alpha[0], 0, _nState);
            // Alpha starts at row 0 and beta at the final row, both pinned to state zero.
            Array.Copy(_initialAlphaBeta, 0, _beta[_beta.Length - 1], 0, _nState);

            datasize = _codeBlockSize + _regLen;

            if (_useFastLoop)
            {
                for (int k = 0; k < datasize; k++)
                {
                    alpha_k = _alpha[k];
                    alpha_kp1 = _alpha[k + 1];
                    tempGamma = _gamma[k];

                    // Beta runs backward inside the same loop: at step k, row goodloc is derived
                    // from row goodloc + 1, so both recursions complete in datasize passes.
                    int goodloc = datasize - 1 - k;
                    beta_k = _beta[goodloc];
                    beta_kp1 = _beta[goodloc + 1];
                    gamma_k = _gamma[goodloc];


                    // compute alpha and beta
                    alpha_kp1[0] = Math.Max(alpha_k[0] + tempGamma[0], alpha_k[1] + tempGamma[3]);
                    // Each alpha entry takes the better of its two incoming branches, and each
                    // beta entry the better of its two outgoing branches, using the fixed 8-state
                    // connections.
                    beta_k[0] = Math.Max(beta_kp1[0] + gamma_k[0], beta_kp1[4] + gamma_k[1]);

                    alpha_kp1[1] = Math.Max(alpha_k[3] + tempGamma[6], alpha_k[2] + tempGamma[5]);
                    beta_k[1] = Math.Max(beta_kp1[4] + gamma_k[2], beta_kp1[0] + gamma_k[3]);

                    alpha_kp1[2] = Math.Max(alpha_k[4] + tempGamma[8], alpha_k[5] + tempGamma[11]);
                    beta_k[2] = Math.Max(beta_kp1[5] + gamma_k[4], beta_kp1[1] + gamma_k[5]);

                    alpha_kp1[3] = Math.Max(alpha_k[7] + tempGamma[14], alpha_k[6] + tempGamma[13]);
                    beta_k[3] = Math.Max(beta_kp1[1] + gamma_k[6], beta_kp1[5] + gamma_k[7]);

                    alpha_kp1[4] = Math.Max(alpha_k[1] + tempGamma[2], alpha_k[0] + tempGamma[1]);
                    beta_k[4] = Math.Max(beta_kp1[2] + gamma_k[8], beta_kp1[6] + gamma_k[9]);

                    alpha_kp1[5] = Math.Max(alpha_k[2] + tempGamma[4], alpha_k[3] + tempGamma[7]);
                    beta_k[5] = Math.Max(beta_kp1[6] + gamma_k[10], beta_kp1[2] + gamma_k[11]);

                    alpha_kp1[6] = Math.Max(alpha_k[5] + tempGamma[10], alpha_k[4] + tempGamma[9]);
                    beta_k[6] = Math.Max(beta_kp1[7] + gamma_k[12], beta_kp1[3] + gamma_k[13]);

                    alpha_kp1[7] = Math.Max(alpha_k[6] + tempGamma[12], alpha_k[7] + tempGamma[15]);
                    beta_k[7] = Math.Max(beta_kp1[3] + gamma_k[14], beta_kp1[7] + gamma_k[15]);
                }
            }
            else
            {
                for (int k = 0; k < datasize; k++)
                {
                    alpha_k = _alpha[k];
                    alpha_kp1 = _alpha[k + 1];
                    tempGamma = _gamma[k];

                    int goodloc = datasize - 1 - k;
                    beta_k = _beta[goodloc];
                    beta_kp1 = _beta[goodloc + 1];
                    gamma_k = _gamma[goodloc];

                    for (int state = 0; state < _nState; state++)
                    {
                        // For each arriving state, both predecessors are looked up by input, and
                        // the branch metric is read from the predecessor's gamma row.
                        alpha_kp1[state] = Math.Max(alpha_k[_prevState[(state << 1) | 0]] + tempGamma[(_prevState[(state << 1) | 0] << 1) | 0],
                                                         alpha_k[_prevState[(state << 1) | 1]] + tempGamma[(_prevState[(state << 1) | 1] << 1) | 1]);

                        // Beta follows this state's two outgoing branches to their successor
                        // states.
                        beta_k[state] = Math.Max(beta_kp1[_nextState[(state << 1) | 0]] + gamma_k[(state << 1) | 0],
                                                      beta_kp1[_nextState[(state << 1) | 1]] + gamma_k[(state << 1) | 1]);
                    }
                }
            }

            // compute reliability
            if (_useFastLoop)
            {
                // Only information steps get reliabilities; tail steps only shape alpha and beta.
                for (int k = 0; k < _codeBlockSize; k++)
                {
                    // Both maxima start at zero rather than at the lowest float, so neither p0 nor
                    // p1 can come out below zero.
                    float p0 = 0;
                    float p1 = 0;

                    alpha_k = _alpha[k];
                    beta_kp1 = _beta[k + 1];
                    tempGamma = _gamma[k];

                    // Each state adds its input-0 path metric (forward + branch + backward) to p0
                    // and its input-1 path metric to p1.
                    p0 = Math.Max(p0, alpha_k[0] + tempGamma[0] + beta_kp1[0]);
                    p1 = Math.Max(p1, alpha_k[0] + tempGamma[1] + beta_kp1[4]);

                    p0 = Math.Max(p0, alpha_k[1] + tempGamma[2] + beta_kp1[4]);
                    p1 = Math.Max(p1, alpha_k[1] + tempGamma[3] + beta_kp1[0]);

                    p0 = Math.Max(p0, alpha_k[2] + tempGamma[4] + beta_kp1[5]);
                    p1 = Math.Max(p1, alpha_k[2] + tempGamma[5] + beta_kp1[1]);

                    p0 = Math.Max(p0, alpha_k[3] + tempGamma[6] + beta_kp1[1]);
                    p1 = Math.Max(p1, alpha_k[3] + tempGamma[7] + beta_kp1[5]);

                    p0 = Math.Max(p0, alpha_k[4] + tempGamma[8] + beta_kp1[2]);
                    p1 = Math.Max(p1, alpha_k[4] + tempGamma[9] + beta_kp1[6]);

                    p0 = Math.Max(p0, alpha_k[5] + tempGamma[10] + beta_kp1[6]);
                    p1 = Math.Max(p1, alpha_k[5] + tempGamma[11] + beta_kp1[2]);

                    p0 = Math.Max(p0, alpha_k[6] + tempGamma[12] + beta_kp1[7]);
                    p1 = Math.Max(p1, alpha_k[6] + tempGamma[13] + beta_kp1[3]);

                    p0 = Math.Max(p0, alpha_k[7] + tempGamma[14] + beta_kp1[3]);
                    p1 = Math.Max(p1, alpha_k[7] + tempGamma[15] + beta_kp1[7]);

                    // Subtracting the stored systematic value and the incoming prior leaves the
                    // extrinsic part, which replaces prior[k] for the other decoder.
                    _ratio[k] = p0 - p1;
                    prior[k] = _ratio[k] - _sysBits[k] - prior[k];
                }
            }
            else
            {
                for (int k = 0; k < _codeBlockSize; k++)
                {
                    float p0 = 0;
                    float p1 = 0;

                    alpha_k = _alpha[k];
                    beta_kp1 = _beta[k + 1];
                    tempGamma = _gamma[k];

                    for (int state = 0; state < _nState; state++)
                    {
                        p0 = Math.Max(p0, alpha_k[state] + tempGamma[(state << 1) | 0] + beta_kp1[_nextState[(state << 1) | 0]]);
                        p1 = Math.Max(p1, alpha_k[state] + tempGamma[(state << 1) | 1] + beta_kp1[_nextState[(state << 1) | 1]]);
                    }

                    _ratio[k] = p0 - p1;
                    prior[k] = _ratio[k] - _sysBits[k] - prior[k];
                }
            }
        }

        /// <summary>
        /// Full reliabilities from the latest decode; this is the decoder's own array, overwritten
        /// by the next call.
        /// </summary>
        internal float[] Result
        {
            get
            {
                return _ratio;
            }
        }
    }

    /// <summary>
    /// Turbo decoder for LTE
    /// </summary>
    internal class TurboDecoder
    {
        /// <summary>
        /// The first constituent decoder works in natural bit order, the second in interleaved
        /// order.
        /// </summary>
        ML_MAP m_siso1;
        ML_MAP m_siso2;

        /// <summary>
        /// Maximum number of iterations, each running both decoders; early termination may stop
        /// sooner.
        /// </summary>
        int m_nIteration = 8;
        /// <summary>
        /// Received values are multiplied by the reciprocal of this; zero leaves them unscaled.
        /// </summary>
        float m_inputRange = 70000;

        /// <summary>
        /// When set, a CRC check after each iteration except the last can end decoding early.
        /// </summary>
        bool m_earlyTermination;

        /// <summary>
        /// table for Turbo-Interleaver
        /// </summary>
        ushort[] m_turboTbl;

        /// <summary>
        /// Per-decoder inputs of block size plus register length: data positions followed by tail
        /// positions.
        /// </summary>
        float[] m_sysData1;
        float[] m_parData1;
        float[] m_sysData2;
        float[] m_parData2;
        /// <summary>
        /// Prior and extrinsic values in natural order (1) and interleaved order (2), passed by ref
        /// and overwritten by each decoder.
        /// </summary>
        float[] m_apriori1;
        float[] m_apriori2;

        /// <summary>
        /// Hard decisions in natural order, returned directly to the caller.
        /// </summary>
        bool[] m_result;

        internal int nIteration
        {
            get
            {
                return m_nIteration;
            }
            set
            {
                m_nIteration = value;
            }
        }

        internal float InputRange
        {
            get
            {
                return m_inputRange;
            }
            set
            {
                m_inputRange = value;
            }
        }

        internal bool EarlyTermination
        {
            get
            {
                return m_earlyTermination;
            }
            set
            {
                m_earlyTermination = value;
            }
        }

        /// <summary>
        /// CRC width, index of the register's top bit, and a mask for the low 24 bits; Init
        /// replaces the taps.
        /// </summary>
        const int m_crcSize = 24;
        const int m_crcShift = 23;
        const UInt32 m_crcMask = 0xFFFFFF;
        UInt32 m_crcTaps = 0x800063;

        internal TurboDecoder()
        {
        }

        /// <summary>
        /// Creates the interleaver table, the two constituent decoders and the working buffers
        /// </summary>
        /// <param name="ilTblSize"></param>
        /// <param name="regLen1"></param>
        /// <param name="coder1"></param>
        /// <param name="regLen2"></param>
        /// <param name="coder2"></param>
        /// <param name="crcTap"></param>
        internal void Init(int ilTblSize, int regLen1, int[] coder1, int regLen2, int[] coder2, UInt32 crcTap)
        {
            // regLen1 and regLen2 set each decoder's tail length; coder1 and coder2 each supply
            // two generator values.
            int dataSize = ilTblSize;

            m_crcTaps = crcTap;

            // The table's length becomes the block size used by initializeData and Decode.
            TurboInterleaver.CreateTurboInterleaverTable(dataSize, ref m_turboTbl);

            // One array is reused for both decoders, holding the register length and then two
            // generators; ML_MAP.Init copies the values into its fields during the call.
            int[] coder = new int[3];

            coder[0] = regLen1;
            coder[1] = coder1[0];
            coder[2] = coder1[1];
            if (m_siso1 == null)
            {
                m_siso1 = new ML_MAP();
            }
            m_siso1.Init(coder, dataSize);

            coder[0] = regLen2;
            coder[1] = coder2[0];
            coder[2] = coder2[1];
            if (m_siso2 == null)
            {
                m_siso2 = new ML_MAP();
            }
            m_siso2.Init(coder, dataSize);

            // Buffers hold block size plus tail length and are reused when the sizes already
            // match.
            if (m_sysData1 == null || m_sysData1.Length != dataSize + regLen1)
            {
                m_sysData1 = new float[dataSize + regLen1];
            }
            if (m_parData1 == null || m_parData1.Length != dataSize + regLen1)
            {
                m_parData1 = new float[dataSize + regLen1];
            }
            if (m_sysData2 == null || m_sysData2.Length != dataSize + regLen2)
            {
                m_sysData2 = new float[dataSize + regLen2];
            }
            if (m_parData2 == null || m_parData2.Length != dataSize + regLen2)
            {
                m_parData2 = new float[dataSize + regLen2];
            }
            if (m_apriori1 == null || m_apriori1.Length != dataSize)
            {
                m_apriori1 = new float[dataSize];
            }
            if (m_apriori2 == null || m_apriori2.Length != dataSize)
            {
                m_apriori2 = new float[dataSize];
            }
            if (m_result == null || m_result.Length != dataSize)
            {
                m_result = new bool[dataSize];
            }
        }

        /// <summary>
        /// Releases this decoder's buffers and both constituent decoders' buffers, so Init must run
        /// before the next Decode.
        /// </summary>
        internal void Close()
        {
            m_result = null;
            m_apriori2 = null;
            m_apriori1 = null;
            if (m_siso2 != null)
            {
                m_siso2.Close();
            }
            if (m_siso1 != null)
            {
                m_siso1.Close();
            }
            m_parData2 = null;
            m_sysData2 = null;
            m_parData1 = null;
            m_sysData1 = null;
            m_turboTbl = null;
        }

        /// <summary>
        /// Converts the in data to filled data arrays
        /// </summary>
        /// <param name="inputData"></param>
        private void initializeData(float[][] inputData)
        {
            // inputData holds three streams, each with at least block size + 4 entries: stream 0
            // is systematic, and streams 1 and 2 are parity for the first and second encoder, with
            // the last four positions carrying tail values.
            int dataSize = m_turboTbl.Length;
            float range = 1;

            // Example: with the default range of 70000, a received 35000 becomes 0.5.
            if (m_inputRange != 0)
            {
                range = 1 / m_inputRange;
            }

            for (int i = 0; i < dataSize; i++)
            {
                m_sysData1[i] = inputData[0][i] * range;
                m_parData1[i] = inputData[1][i] * range;
                m_parData2[i] = inputData[2][i] * range;
            }

            // The second decoder sees the systematic values in interleaved order: position i takes
            // natural position m_turboTbl[i].
            for (int i = 0; i < dataSize; i++)
            {
                m_sysData2[i] = m_sysData1[m_turboTbl[i]];
            }

            // Tail values are gathered across all three streams. Columns dataSize and dataSize + 1
            // fill the first decoder's three systematic and three parity tail positions, and
            // columns dataSize + 2 and dataSize + 3 fill the second decoder's; only three tail
            // positions are written per decoder.
            m_sysData1[dataSize] = inputData[0][dataSize] * range;
            m_sysData1[dataSize + 1] = inputData[2][dataSize] * range;
            m_sysData1[dataSize + 2] = inputData[1][dataSize + 1] * range;
            m_parData1[dataSize] = inputData[1][dataSize] * range;
            m_parData1[dataSize + 1] = inputData[0][dataSize + 1] * range;
            m_parData1[dataSize + 2] = inputData[2][dataSize + 1] * range;

            m_sysData2[dataSize] = inputData[0][dataSize + 2] * range;
            m_sysData2[dataSize + 1] = inputData[2][dataSize + 2] * range;
            m_sysData2[dataSize + 2] = inputData[1][dataSize + 3] * range;
            m_parData2[dataSize] = inputData[1][dataSize + 2] * range;
            m_parData2[dataSize + 1] = inputData[0][dataSize + 3] * range;
            m_parData2[dataSize + 2] = inputData[2][dataSize + 3] * range;
        }

        /// <summary>
        /// main Turbo decoding
        /// </summary>
        /// <param name="inDat"></param>
        /// <param name="EbN0_dB"></param>
        /// <returns></returns>
        internal bool[] Decode(float[][] inDat, float EbN0_dB)
        {
            // inDat has the three-stream layout read by initializeData, and EbN0_dB is converted
            // to a linear ratio for the branch metrics.
            int dataSize = m_turboTbl.Length;

            initializeData(inDat);

            // Example: 3 dB gives a linear factor of about 2.0.
            m_siso1.SetReceivedData(m_sysData1, m_parData1, (float)Math.Pow(10, EbN0_dB / 10.0));
            m_siso2.SetReceivedData(m_sysData2, m_parData2, (float)Math.Pow(10, EbN0_dB / 10.0));

            float[] ratio2;

            for (int i = 0; i < m_nIteration; i++)
            {
                // The first iteration starts with no a priori knowledge.
                if (i == 0)
                {
                    Array.Clear(m_apriori1, 0, m_apriori1.Length);
                }
                else
                {
                    // Later iterations de-interleave the second decoder's extrinsic output back
                    // into natural order.
                    for (int k = 0; k < dataSize; k++)
                    {
                        m_apriori1[m_turboTbl[k]] = m_apriori2[k];
                    }
                }

                // Overwrites m_apriori1 with the first decoder's extrinsic values.
                m_siso1.decode(ref m_apriori1);

                // Interleaves those values to form the second decoder's priors.
                for (int k = 0; k < dataSize; k++)
                {
                    m_apriori2[k] = m_apriori1[m_turboTbl[k]];
                }

                // Overwrites m_apriori2 with the second decoder's extrinsic values, which feed the
                // next iteration.
                m_siso2.decode(ref m_apriori2);

                // Early termination
                if (m_earlyTermination)
                {
                    // calculate CRC
                    ratio2 = m_siso2.Result;
                    // Hard decisions, de-interleaved into natural order: a negative reliability
                    // means bit 1.
                    for (int k = 0; k < dataSize; k++)
                    {
                        m_result[m_turboTbl[k]] = (ratio2[k] < 0);
                    }

                    // No need to calculate CRC for last iteration
                    if (i == m_nIteration - 1)
                    {
                        break;
                    }

                    // The last 24 decisions are the received CRC; the bits before them are shifted
                    // through a bitwise CRC register.
                    int prefix = m_result.Length - m_crcSize;
                    UInt32 calCRC = 0;
                    for (int k = 0; k < prefix; k++)
                    {
                        // Feedback is the incoming bit XOR the register's top bit; the register
                        // then shifts left and, when the feedback is 1, XORs in the taps.
                        UInt32 awIn = Convert.ToUInt32(m_result[k]) ^ (calCRC >> m_crcShift & 0x1);
                        calCRC <<= 1;
                        if (awIn == 1)
                        {
                            calCRC ^= m_crcTaps;
                        }
                    }

                    // Keeps 24 bits, because the shifts push older bits above bit 23.
                    UInt32 prefixCRC = calCRC & m_crcMask;

                    // Reads the received CRC from the last 24 decisions, most significant bit
                    // first.
                    UInt32 rxCRC = 0;
                    for (int k = 0; k < m_crcSize; k++)
                    {
                        rxCRC = (rxCRC << 1) | Convert.ToUInt32(m_result[prefix + k]);
                    }

                    // On a match the loop ends, and m_result already holds this iteration's
                    // decisions.
                    if (prefixCRC == rxCRC)
                    {
                        break;
                    }
                }
            }

            // Without early termination, the decisions come only from the final pass of the second
            // decoder.
            if (!EarlyTermination)
            {
                // for non-early termination
                ratio2 = m_siso2.Result;
                for (int k = 0; k < dataSize; k++)
                {
                    m_result[m_turboTbl[k]] = (ratio2[k] < 0);
                }
            }

            // The same array is returned on every call, so a caller that keeps it sees it
            // overwritten by the next Decode.
            return m_result;
        }
    }

    /// <summary>
    /// define Turbo-Interleaver
    /// </summary>
    class TurboInterleaver
    {
        /// <summary>
        /// Column 1 is the block size searched for, and columns 2 and 3 give f1 and f2; column 0 is
        /// not read here.
        /// </summary>
        static int[,] interleaverParameters =
            {{1,  40,   3,  10},{2,  48,  7,  12},{3,  56,  19,  42},{4,  64,  7,  16},{5,  72,  7,  18},
             {6,  80,   11, 20},{7,  88,  5,  22},{8,  96,  11,  24},{9,  104, 7,  26},{10, 112, 41,  84},
             {11, 120,  103,90},{12, 128, 15,  32},{13, 136, 9,   34},{14, 144, 17,  108},{15, 152, 9,   38},
             {16, 160, 21,  120},{17, 168, 101, 84},{18, 176, 21,  44},{19, 184, 57,  46},{20, 192, 23,  48},
             {21, 200, 13,  50},{22, 208, 27,  52},{23, 216, 11,  36},{24, 224, 27,  56},{25, 232, 85,  58},
             {26, 240, 29,  60},{27, 248, 33,  62},{28, 256, 15,  32},{29, 264, 17, 198},{30, 272, 33,  68},
             {31, 280, 103,210},{32, 288, 19,  36},{33, 296, 19,  74},{34, 304, 37,  76},{35, 312, 19,  78},
             {36,320,21,120},{37,328,21,82},{38,336,115,84},{39,344,193,86},{40,352,21,44},
             {41,360,133,90},{42,368,81,46},{43,376,45,94},{44,384,23,48},{45,392,243,98},
             {46,400,151,40},{47,408,155,102},{48,416,25,52},{49,424,51,106},{50,432,47,72},
             {51,440,91,110},{52,448,29,168},{53,456,29,114},{54,464,247,58},{55,472,29,118},
             {56,480,89,180},{57,488,91,122},{58,496,157,62},{59,504,55,84},{60,512,31,64},
             {61,528,17,66},{62,544,35,68},{63,560,227,420},{64,576,65,96},{65,592,19,74},
             {66,608,37,76},{67,624,41,234},{68,640,39,80},{69,656,185,82},{70,672,43,252},
             {71,688,21,86},{72,704,155,44},{73,720,79,120},{74,736,139,92},{75,752,23,94},
             {76,768,217,48},{77,784,25,98},{78,800,17,80},{79,816,127,102},{80,832,25,52},
             {81,848,239,106},{82,864,17,48},{83,880,137,110},{84,896,215,112},{85,912,29,114},
             {86,928,15,58},{87,944,147,118},{88,960,29,60},{89,976,59,122},{90,992,65,124},
             {91,1008,55,84},{92,1024,31,64},{93,1056,17,66},{94,1088,171,204},{95,1120,67,140},
             {96,1152,35,72},{97,1184,19,74},{98,1216,39,76},{99,1248,19,78},{100,1280,199,240},
             {101,1312,21,82},{102,1344,211,252},{103,1376,21,86},{104,1408,43,88},{105,1440,149,60},
             {106,1472,45,92},{107,1504,49,846},{108,1536,71,48},{109,1568,13,28},{110,1600,17,80},
             {111,1632,25,102},{112,1664,183,104},{113,1696,55,954},{114,1728,127,96},{115,1760,27,110},
             {116,1792,29,112},{117,1824,29,114},{118,1856,57,116},{119,1888,45,354},{120,1920,31,120},
             {121,1952,59,610},{122,1984,185,124},{123,2016,113,420},{124, 2048,31,  64},{125,2112,17,  66},
             {126,2176,171,136},{127,2240,209,420},{128,2304,253,216},{129,2368,367,444},{130,2432,265,456},
             {131,2496,181,468},{132,2560,39,  80},{133,2624,27,  164},{134,2688,127,504},{135,2752,143,172},
             {136,2816,43,  88},{137,2880,29,  300},{138,2944,45,  92},{139,3008,157,188},{140,3072,47,  96},
             {141,3136,13,  28},{142,3200,111,240},{143,3264,443,204},{144,3328,51,  104},{145,3392,51,  212},
             {146,3456,451,192},{147,3520,257,220},{148,3584,57,  336},{149,3648,313,228},{150,3712,271,232},
             {151,3776,179,236},{152,3840,331,120},{153,3904,363,244},{154,3968,375,248},{155,4032,127,168},
             {156,4096,31,  64},{157,4160,33,  130},{158,4224,43,  264},{159,4288,33,  134},{160,4352,477,408},
             {161,4416,35,  138},{162,4480,233,280},{163,4544,357,142},{164,4608,337,480},{165,4672,37,  146},
             {166,4736,71, 444},{167,4800,71,  120},{168,4864,37,  152},{169,4928,39, 462},{170,4992,127,234},
             {171,5056,39,158},{172,5120,39,  80},{173,5184,31,  96},{174,5248,113, 902},{175,5312,41,  166},
             {176,5376,251,336},{177,5440,43,  170},{178,5504,21,  86},{179,5568,43,  174},{180,5632,45,  176},
             {181,5696,45,178},{182,5760,161,120},{183,5824,89,182},{184,5888,323,184},{185,5952,47,  186},
             {186,6016,23,  94},{187,6080,47,  190},{188,6144,263,480}
             };

        /// <summary>
        /// Builds the permutation i -&gt; (f1*i + f2*i*i) mod k and reuses tbl when it already has
        /// length k. A k of zero returns an empty table; a k with no matching row throws
        /// ApplicationException.
        /// </summary>
        internal static void CreateTurboInterleaverTable(int k, ref ushort[] tbl)
        {
            if (tbl == null || tbl.Length != k)
            {
                tbl = new ushort[k];
            }

            int f1 = 0;
            int f2 = 0;
            if (k == 0)
            {
                return;
            }
            for (int ii = 0; ii < interleaverParameters.Length / 4; ii++)
            {
                if (interleaverParameters[ii, 1] == k)
                {
                    f1 = interleaverParameters[ii, 2];
                    f2 = interleaverParameters[ii, 3];
                    break;
                }
            }

            // f1 and f2 both still zero means no row matched k.
            if (f1 == 0 && f2 == 0)
            {
                throw new System.ApplicationException("Can't generate turbo interleaver.");
            }

            for (int i = 0; i < k; i++)
            {
                // f2*i is reduced mod k before it is multiplied by i again, which keeps the square
                // term from growing as f2*i*i. Example with k 40, f1 3, f2 10: i 1 gives (3 + 10)
                // % 40 = 13, and i 2 gives (6 + 0) % 40 = 6.
                int val = ((f1 * i) % k + (f2 * i) % k * i % k) % k;
                tbl[i] = (ushort)val;
            }
        }
    }
}
