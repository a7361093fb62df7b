/*
 * Measures delta f1 and delta f2 modulation characteristics from a capture of demodulated
 * frequency samples. The caller sets the input properties and calls ExecuteTask. ExecuteTask
 * clears the results and decodes a payload value from the sign of one sample per symbol. It then
 * takes one of two paths. The LE path walks fixed 8-symbol groups after the payload start, and the
 * basic-rate path slides a search over the payload span given by GetBasciPayloadInfo. On both
 * paths, 00001111/11110000 groups are scored by per-symbol mean against the group mean (delta f1),
 * and alternating groups by per-symbol peak deviation (delta f2); results stay NaN, or -1 for
 * counts, until a calculation accepts at least one group.
 */
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Engine to calculate modulation characteristic parameters (delta f1 and
    /// delta f2) from the demodulated frequency deviation of the packet payload.
    /// </summary>
    public class BTModCharEngine
    {
        #region constructor

        /// <summary>
        /// Constructor - initialize parameters to defaults. All parameters
        /// must be set by caller.
        /// </summary>
        public BTModCharEngine()
        {
            // Sets every result to NaN or -1, so reading results before the first ExecuteTask
            // shows no measurement.
            ResetResults();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Demodulated frequency samples. Symbol s is read at index Preamble + s * Oversampling,
        /// and averaging windows start half a symbol earlier.
        /// </summary>
        public ArraySegmentEx<float> FreqModV
        {
            set { m_FreqModV = value; }
        }

        /// <summary>
        /// Samples per symbol, used by every symbol-to-index conversion; zero makes the integer
        /// division in GetBasciPayloadInfo throw when it derives the length from the capture.
        /// </summary>
        public int Oversampling
        {
            set { m_Oversampling = value; }
        }

        /// <summary>
        /// Sample index of symbol 0; a negative value makes either path report InvalidParameters.
        /// </summary>
        public int Preamble
        {
            set { m_Preamble = value; }
        }

        /// <summary>
        /// Symbol index of the first payload data symbol, counted from Preamble. The basic path
        /// searches from this value minus the header symbols, and the LE path starts a fixed offset
        /// past it.
        /// </summary>
        public int PayloadDataStartSymbol
        {
            set { m_PayloadDataStartSymbol = value; }
        }

        /// <summary>
        /// Payload length in symbols. Zero makes the basic path derive the length from the capture
        /// end, but makes both LE calculations report PayloadDataTooShort.
        /// </summary>
        public int PayloadDataLength
        {
            set { m_PayloadDataLength = value; }
        }
        /// <summary>
        /// Selects the LE or basic path through the LEFlag bit, and within each path selects the
        /// payload decoding, header size, tail size and delta f2 limit.
        /// </summary>
        public BTEnums.PacketTypeEnum PacketType
        {
            set { m_PacketType = value; }
        }

        /// <summary>
        /// Read only for ULPRef1MCoded: its integer value multiplies PayloadDataLength, and delta
        /// f1 accepts only S8.
        /// </summary>
        public BTEnums.LECodingScheme CodingScheme
        {
            set { _codingScheme = value; }
        }

        /// <summary>
        /// Read only for ULPRef1MCoded, where BTDSPUtils.Bin2Deci turns it into the payload value.
        /// </summary>
        public int[] PayloadHeaderDecodeV
        {
            set { _payloadHeaderDecodeV = value; }
        }
        /// <summary>
        /// Mean of the absolute difference between symbol mean and group mean, over the four inner
        /// symbols of every accepted delta f1 group.
        /// </summary>
        public double DeltaF1Avg
        {
            get { return m_DeltaF1Avg; }
        }

        /// <summary>
        /// Smallest single delta f1 value across all accepted groups; MaxDeltaF1Max is the largest.
        /// </summary>
        public double MinDeltaF1Max
        {
            get { return m_MinDeltaF1Max; }
        }

        public double MaxDeltaF1Max
        {
            get { return m_MaxDeltaF1Max; }
        }

        /// <summary>
        /// Number of accepted delta f1 groups; -1 until a delta f1 calculation succeeds.
        /// </summary>
        public int NumDeltaF1Groups
        {
            get { return m_NumDeltaF1Groups; }
        }

        /// <summary>
        /// Mean of the per-symbol peak deviations, eight per accepted delta f2 group.
        /// </summary>
        public double DeltaF2Avg
        {
            get { return m_DeltaF2Avg; }
        }

        public double MinDeltaF2Max
        {
            get { return m_MinDeltaF2Max; }
        }

        public double MaxDeltaF2Max
        {
            get { return m_MaxDeltaF2Max; }
        }

        /// <summary>
        /// Number of delta f2 values measured, eight per accepted group.
        /// </summary>
        public int DeltaF2MaxNumMeas
        {
            get { return m_DeltaF2MaxNumMeas; }
        }

        /// <summary>
        /// How many delta f2 values reached the lower limit: 115000 on the basic path, 370000 for
        /// ULPReference2M and 185000 for other LE types.
        /// </summary>
        public int DeltaF2MaxNumPasses
        {
            get { return m_DeltaF2MaxNumPasses; }
        }

        public int NumDeltaF2Groups
        {
            get { return m_NumDeltaF2Groups; }
        }

        /// <summary>
        /// Value decoded from the first payload symbols in ExecuteTask; the LE calculations compare
        /// it with their expected values before measuring.
        /// </summary>
        public int PayLoad
        {
            get { return m_payLoad; }
        }

        public BTEnums.ErrorStatus ErrorStatus
        {
            get { return m_ErrorStatus; }
        }
        #endregion
        #region public methods

        /// <summary>
        /// Execute Modulation Characteristics Measurement.  The demodulation of the bit sequence is required for the
        /// next set of calculations and as such is done here.
        /// </summary>
        public void ExecuteTask()
        {
            // Clears both result sets only; ErrorStatus and the payload value are left for the
            // chosen path to set.
            ResetResults();

            // Invalid is tested separately, so it takes the basic path even if its value carries
            // the LEFlag bit.
            if (m_PacketType != BTEnums.PacketTypeEnum.Invalid && ((uint)m_PacketType & (uint)BTEnums.PacketTypeEnum.LEFlag) != 0)
            {
                m_payLoad = -1;
                if (m_PacketType == BTEnums.PacketTypeEnum.ULPReference)
                {
                    // Reads four symbols with 43 as the most significant bit and 40 as bit 0,
                    // because GetDemodBits puts stopBit in bit 0.
                    m_payLoad = GetDemodBits(43, 40);
                }
                else if (m_PacketType == BTEnums.PacketTypeEnum.ULPReference2M)
                {
                    // Same four-bit read, from symbol 51 down to symbol 48.
                    m_payLoad = GetDemodBits(51, 48);
                }
                else if (m_PacketType == BTEnums.PacketTypeEnum.ULPRef1MCoded)
                {
                    // For the coded packet, the payload value comes from the separately decoded
                    // header bits rather than from raw symbol signs.
                    m_payLoad = BTDSPUtils.Bin2Deci(_payloadHeaderDecodeV, 4, 0, true);
                }
                else
                {
                    // Sixteen symbols, with the first one as the most significant bit.
                    m_payLoad = GetDemodBits(m_PayloadDataStartSymbol, m_PayloadDataStartSymbol + 15);
                }
                CalcLEModCharDeltaF1();
                // Both LE calculations run even if the first one fails, and delta f2 starts again
                // from NoError, so ErrorStatus is the delta f2 result.
                CalcLEModCharDeltaF2();
            }
            else
            {
                // The basic path starts from NoError. The two calculations below only ever set
                // UnexpectedPayloadDataPattern, so a failure in either one shows in ErrorStatus.
                m_ErrorStatus = BTEnums.ErrorStatus.NoError;

                // verify parameters
                if (m_FreqModV == null
                    || m_Preamble < 0
                    || m_PayloadDataStartSymbol < 0
                    || m_PayloadDataLength < 0)
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                    return;
                }

                if (m_PacketType == BTEnums.PacketTypeEnum.DM1
                    || m_PacketType == BTEnums.PacketTypeEnum.DM3
                    || m_PacketType == BTEnums.PacketTypeEnum.DM5)
                {
                    // DM payloads are read through Decode16BitsDMData, which skips the last five
                    // symbols of each 15-symbol block.
                    m_payLoad = Decode16BitsDMData(m_PayloadDataStartSymbol);
                }
                else
                {
                    m_payLoad = GetDemodBits(m_PayloadDataStartSymbol, m_PayloadDataStartSymbol + 15); //Inside, the bit range is inclusive.
                }
                
                // Sets the header size and the full payload span that bound both searches below.
                GetBasciPayloadInfo(out _payloadHeader, out _payloadLength);
                // Fewer than 8 symbols cannot hold one group, so this returns with NoError and the
                // results still NaN or -1.
                if (_payloadLength < 8) return;               
                // Both searches cover the same span. Delta f2 does not reset ErrorStatus, so a
                // delta f1 failure stays visible.
                CalcModCharDeltaF1();
                CalcModCharDeltaF2();

            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Steps through back-to-back 8-symbol groups after the payload start and keeps those that
        /// decode to 00001111 or 11110000. Neither neighbour is checked and the walk never shifts,
        /// so a pattern is found only if it is aligned to this 8-symbol grid.
        /// </summary>
        void CalcLEModCharDeltaF1()
        {
            ResetDeltaF1Results();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;

            // verify parameters
            if (m_FreqModV == null
                || m_Preamble < 0
                || m_PayloadDataStartSymbol < 0
                || m_PayloadDataLength < 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                return;
            }

            int i, repeats = 0, iterationLength = 0, preambleStartSpan = 0, symbolLength = 0;
            int bitsToBeChecked = 0, group = 0, nGroups = 0, payloadOffSet = 0;
            double deltaF1, avg = 0.0;
            double minDev1 = double.MaxValue;
            double maxDev1 = double.MinValue;
            if (m_PacketType == BTEnums.PacketTypeEnum.ULPRef1MCoded)
            {
                // Coded packets skip 30 symbols and remove 34 more from the usable length, while
                // uncoded packets skip 4 and remove 4.
                payloadOffSet = 30;     // Skip the payload header
                preambleStartSpan = 34;
                // The length is multiplied by the integer value of the coding scheme.
                symbolLength = m_PayloadDataLength * (int)_codingScheme;
            }
            else
            {
                payloadOffSet = 4;
                preambleStartSpan = 4;
                symbolLength = m_PayloadDataLength;
            }
            // A zero length would simply yield no groups and a pattern error; this check reports
            // PayloadDataTooShort instead.
            if (m_PayloadDataLength == 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataTooShort;
                return;
            }
            // This is the number of 8-symbol groups in the payload.
            iterationLength = (symbolLength - payloadOffSet - preambleStartSpan) >> 3;
            // Example for an uncoded packet with PayloadDataLength 296: (296 - 4 - 4) >> 3 = 36
            // groups, the first at PayloadDataStartSymbol + 4. A length under 8 gives a negative
            // count, so the loop is skipped and the pattern error follows.
            int payloadDataStartSymbol = m_PayloadDataStartSymbol + payloadOffSet;
           
            if (m_PacketType == BTEnums.PacketTypeEnum.ULPRef1MCoded)
            {
                // Coded delta f1 needs payload value 4 and S8 coding; uncoded delta f1 needs 1 or
                // 6.
                if (m_payLoad != 4 || _codingScheme != BTEnums.LECodingScheme.S8)
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                    return;
                }
            }
            else if (m_payLoad != 1 && m_payLoad != 6)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                return;
            }
            // true marks positions 1, 2, 5 and 6, the inner two symbols of each four-symbol run.
            // Positions 3 and 4 border the run change and 0 and 7 the group edges, so exactly four
            // symbols per group are scored.
            bool[] PredifendPattern = new bool[8] { false, true, true, false, false, true, true, false };
            for (i = 0; i < iterationLength; i++)
            {
                repeats = payloadDataStartSymbol + i * 8;
                // The first symbol is the most significant bit: symbols 0,0,0,0,1,1,1,1 give 15,
                // and 1,1,1,1,0,0,0,0 give 240.
                bitsToBeChecked = GetDemodBits(repeats, repeats + 7);
                if (bitsToBeChecked == 15 || bitsToBeChecked == 240)
                {
                    // The mean over all eight symbols is the reference that each inner symbol is
                    // compared with.
                    double expected = CalculateAvgFreq(repeats, repeats + 7);
                    group = 1;
                    for (; group < 7; group++)
                    {
                        if (PredifendPattern[group])
                        {
                            // A single-symbol window is the mean of Oversampling samples centred
                            // on that symbol's sample point.
                            deltaF1 = Math.Abs(CalculateAvgFreq(repeats + group, repeats + group) - expected);
                            if (deltaF1 < minDev1)
                            {
                                minDev1 = deltaF1;
                            }
                            if (deltaF1 > maxDev1)
                            {
                                maxDev1 = deltaF1;
                            }
                            avg += deltaF1;
                        }
                    }
                  
                    nGroups++;
                }
            }
            // If no aligned pattern is found, the NaN results stay and the pattern error is
            // reported.
            if (nGroups == 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                return;
            }
            // normalize avg in relation to rate and window size; if non-normalized mean is needed; true mean should be returned
            m_DeltaF1Avg = avg / (nGroups * 4);
            m_MinDeltaF1Max = minDev1;
            m_MaxDeltaF1Max = maxDev1;
            m_NumDeltaF1Groups = nGroups;

        }

        /// <summary>
        /// Uses the same fixed-grid walk as LE delta f1, but looks for alternating 01010101 or
        /// 10101010 groups and scores the largest deviation inside every symbol. It uses offset 4
        /// and the raw PayloadDataLength for coded packets as well, and on failure the delta f2
        /// results stay as ExecuteTask reset them.
        /// </summary>
        void CalcLEModCharDeltaF2()
        {
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;

            // verify parameters
            if (m_FreqModV == null
                || m_Preamble < 0
                || m_PayloadDataStartSymbol < 0
                || m_PayloadDataLength < 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                return;
            }

            int i, g, gr, iterationLength = 0, grPeriod, group = 0, deltaF2MaxNumPasses = 0;
            int numDeltaF2mMeasPeriod = 8;
            int ngroups = 0, checkingPeriod = 0, payloadOffSet = 4;
            double deviationF2, minDev2=double.MaxValue, maxDev2 =double.MinValue, avg = 0.0;
            const int ZERO_ONE_PATTERN = 0x55;    // 01010101
            const int ONE_ZERO_PATTERN = 0xAA;    // 10101010

            if (m_PayloadDataLength == 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataTooShort;
                return;
            }
            // This is the number of 8-symbol groups in the payload.
            iterationLength = (m_PayloadDataLength - 8) >> 3;
            // grPeriod is both the group length and the number of delta f2 values per group. With
            // PayloadDataLength 296, the walk covers (296 - 8) >> 3 = 36 groups.
            grPeriod = 8;       // 10101010's length

            // start bit in terms of bits
            int payloadDataStartSymbol = m_PayloadDataStartSymbol + payloadOffSet;

            // Delta f2 runs only for payload value 2 or 7. Delta f1 accepts none of these values,
            // so on the LE path at most one of the two calculations can succeed.
            if (m_payLoad != 2 && m_payLoad != 7)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                return;
            }
            // ULPReference2M uses a pass limit of 370000; every other LE type uses 185000.
            double expected2MLowLimit = m_PacketType == BTEnums.PacketTypeEnum.ULPReference2M ? 370000.0 : LE_DF2_LOWER_LIMIT_DEFAULT;
            for (i = 0; i < iterationLength; i++)
            {
                g = payloadDataStartSymbol + i * numDeltaF2mMeasPeriod;  //group starting position
                gr = g + grPeriod - 1;          //group end position
                // 0x55 is symbols 0,1,0,1,0,1,0,1 in transmit order, and 0xAA is the opposite
                // phase.
                checkingPeriod = GetDemodBits(g, gr);
                if (checkingPeriod == ZERO_ONE_PATTERN || checkingPeriod == ONE_ZERO_PATTERN)
                {
                    double expected2 = CalculateAvgFreq(g, gr);
                    for (group = 0; group < grPeriod; group++)
                    { 
                        // Peak signed deviation from the group mean within one symbol's window,
                        // taken as a magnitude; a window that reaches the capture end yields 0.
                        deviationF2 = Math.Abs(CalculateMaxRelDev(g + group, g + group, expected2));
                        // A value at or above the limit counts as a pass; the total number of
                        // values is reported in DeltaF2MaxNumMeas.
                        if (deviationF2 >= expected2MLowLimit)
                        {
                            deltaF2MaxNumPasses++;
                        }
                        if (deviationF2 < minDev2)
                        {
                            minDev2 = deviationF2;
                        }
                        if (deviationF2 > maxDev2)
                        {
                            maxDev2 = deviationF2;
                        }
                        avg += deviationF2;
                    }
                    ++ngroups;
                }
            }
            if (ngroups == 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                return;
            }
            // Average over every scored symbol, eight per group.
            m_DeltaF2Avg = avg / (ngroups * grPeriod);
            m_MinDeltaF2Max = minDev2;
            m_MaxDeltaF2Max = maxDev2;
            m_DeltaF2MaxNumMeas = ngroups * grPeriod;
            m_DeltaF2MaxNumPasses = deltaF2MaxNumPasses;
            m_NumDeltaF2Groups = ngroups;

        }

        /// <summary>
        /// Slides one symbol at a time from the start of the payload header. It accepts 00001111
        /// only when preceded by 1 and followed by 0, and 11110000 only when preceded by 0 and
        /// followed by 1, so each run is exactly four symbols long. After a match it jumps 8
        /// symbols, so accepted groups never overlap; scoring matches the LE version.
        /// </summary>
        void CalcModCharDeltaF1()
        {
            int k;
            int nGroups = 0;
            int payloadDataStartSymbol;
            int deviationNumber;
            double deltaF1, avg = 0.0;
            double minDev1 = double.MaxValue;
            double maxDev1 = double.MinValue;
            double expected;
            int c1, c2; // symbols just before and just after the pattern.
            // The search starts at the header, because _payloadLength counts the header as part of
            // the span.
            payloadDataStartSymbol = m_PayloadDataStartSymbol - _payloadHeader;
            bool[] PredifendPattern = new bool[8] { false, true, true, false, false, true, true, false };
            // The bound keeps k + 8 at least two symbols before the span end. For example, with
            // start 0 and _payloadLength 40, k runs up to 30 and reads up to symbol 38.
            for (k = payloadDataStartSymbol;  k < payloadDataStartSymbol + _payloadLength - 8 - 1; )
            {
                deviationNumber = GetDemodBits(k, k + 7);
                // Each neighbour symbol is read as a single bit, 0 or 1.
                c1 = GetDemodBits(k - 1, k - 1);
                c2 = GetDemodBits(k + 8, k + 8);
                // Example: symbols 1,0,0,0,0,1,1,1,1,0 from k - 1 to k + 8 give c1 = 1, a value of
                // 15 and c2 = 0, so the group matches.
                if (((deviationNumber == 15 && c1 == 1 && c2 == 0) || (deviationNumber == 240 && c1 == 0 && c2 == 1)))
                {
                    expected = CalculateAvgFreq(k, k + 7);
                    for (int group = 1; group < 7; group++)
                    {
                        if (PredifendPattern[group])
                        {
                            deltaF1 = Math.Abs(CalculateAvgFreq(k + group, k + group) - expected);
                            if (deltaF1 < minDev1)
                            {
                                minDev1 = deltaF1;
                            }
                            if (deltaF1 > maxDev1)
                            {
                                maxDev1 = deltaF1;
                            }
                            avg += deltaF1;
                        }
                    }
                    ++nGroups;                    
                    k += 8;
                }else k++;
            }
            // Sets the pattern error, but ExecuteTask still runs delta f2 afterwards.
            if (nGroups == 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                return;
            }
            // normalize avg in relation to rate and window size; if non-normalized mean is needed; true mean should be returned
            m_DeltaF1Avg = avg / (nGroups * 4);
            m_MinDeltaF1Max = minDev1;
            m_MaxDeltaF1Max = maxDev1;
            m_NumDeltaF1Groups = nGroups;
        }

        /// <summary>
        /// Uses the same sliding search as basic delta f1, but for alternating groups: 01010101
        /// needs 1 before and 0 after, and 10101010 needs 0 before and 1 after, so the alternation
        /// continues through both neighbours. Each accepted group adds eight per-symbol peak
        /// deviations, each tested against the basic limit.
        /// </summary>
        void CalcModCharDeltaF2()
        {
            int ngroups = 0, payloadDataStartSymbol;
            int deltaF2MaxNumPasses = 0;
            double deviationF2, minDev2 = double.MaxValue, maxDev2 = double.MinValue, avg = 0.0;
            int ad;
            int payPattern, c1, c2;
            payloadDataStartSymbol = m_PayloadDataStartSymbol - _payloadHeader;
            for (ad = payloadDataStartSymbol; ad < payloadDataStartSymbol + _payloadLength - 8 - 1; )
            {
                payPattern = GetDemodBits(ad, ad + 7);
                c1 = GetDemodBits(ad - 1, ad - 1);
                c2 = GetDemodBits(ad + 8, ad + 8);
                // Example: symbols 1,0,1,0,1,0,1,0,1,0 from ad - 1 to ad + 8 give c1 = 1, a value
                // of 85 and c2 = 0.
                if ((payPattern == 85 && c1 == 1 && c2 == 0) || (payPattern == 170 && c1 == 0 && c2 == 1))
                {
                    double expected = CalculateAvgFreq(ad, ad + 7);
                    for (int g = 0; g < 8; g++)
                    {
                        deviationF2 = Math.Abs(CalculateMaxRelDev(ad + g, ad + g, expected));

                        if (deviationF2 >= BASIC_DF2_LOWER_LIMIT_DEFAULT)
                        {
                            deltaF2MaxNumPasses++;
                        }
                        if (deviationF2 < minDev2)
                        {
                            minDev2 = deviationF2;
                        }
                        if (deviationF2 > maxDev2)
                        {
                            maxDev2 = deviationF2;
                        }
                        avg += deviationF2;
                    }
                    ++ngroups;
                    ad += 8;
                   
                }else ad++;
            }


            // ErrorStatus is written here only on failure, so a success does not clear a delta f1
            // pattern error.
            if (ngroups == 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                return;
            }
            // normalize avg in relation to rate and window size; if non-normalized mean is needed; true mean should be returned
            m_DeltaF2Avg = avg / (ngroups * 8);
            m_MinDeltaF2Max = minDev2;
            m_MaxDeltaF2Max = maxDev2;
            m_DeltaF2MaxNumMeas = ngroups * 8;
            m_DeltaF2MaxNumPasses = deltaF2MaxNumPasses;
            m_NumDeltaF2Groups = ngroups;
        }

        /// <summary>
        /// Returns the header size in symbols and the payload span in symbols, including header and
        /// tail, cut back to what the capture holds.
        /// </summary>
        void GetBasciPayloadInfo(out int payloadHeader, out int payloadLength)
        {
            // The header is 8 symbols for DM1, DH1 and AUX1, none for HV3, and 16 for other types.
            if (m_PacketType == BTEnums.PacketTypeEnum.DM1 || m_PacketType == BTEnums.PacketTypeEnum.DH1 || m_PacketType == BTEnums.PacketTypeEnum.AUX1)
            {
                payloadHeader = 8;
            }
            else if (m_PacketType == BTEnums.PacketTypeEnum.HV3)
                payloadHeader = 0;
            else
            {
                payloadHeader = 16;
            }

            // Up until there is a valid m_PayloadDataLength,  payload
            //  portion of the packet is considered to extend to the end of the packet.
            // In auto mode m_PayloadDataLength set to 0  and since the packet type is never making it
            // to the tester we should compute the payload data length
            if (m_PayloadDataLength == 0)
            {
                // Counts whole symbols from half a symbol before Preamble to the capture end,
                // subtracts the data start and adds the header. Example: length 10000, Preamble
                // 100, Oversampling 8, data start 72 and header 16 give (10000 - 96) / 8 = 1238,
                // then 1238 - 72 + 16 = 1182.
                payloadLength = (m_FreqModV.Length - (m_Preamble - m_Oversampling / 2)) / m_Oversampling
                    - m_PayloadDataStartSymbol + payloadHeader;
            }
            else
            {
                // AUX1 and HV3 add no tail symbols; other types add 16.
                int tailSpan = (m_PacketType == BTEnums.PacketTypeEnum.AUX1 || m_PacketType == BTEnums.PacketTypeEnum.HV3) ? 0 : 16;
                if (m_PacketType == BTEnums.PacketTypeEnum.DM1
                    || m_PacketType == BTEnums.PacketTypeEnum.DM3
                    || m_PacketType == BTEnums.PacketTypeEnum.DM5)
                {
                    // DM spans grow in whole blocks of 15 symbols per 10 bits: header 8, data 136
                    // and tail 16 give ceil(160 / 10) * 15 = 240.
                    payloadLength = (int)Math.Ceiling((double)(payloadHeader + m_PayloadDataLength + tailSpan) / 10) * 15;
                }
                else
                {
                    payloadLength = (payloadHeader + m_PayloadDataLength + tailSpan);
                }
                // If the span would end past the capture, the length falls back to the capture-end
                // value computed as in the zero-length case.
                if ((m_Preamble - m_Oversampling / 2) + (m_PayloadDataStartSymbol - payloadHeader + payloadLength)* m_Oversampling > m_FreqModV.Length)
                {
                    payloadLength = (m_FreqModV.Length - (m_Preamble - m_Oversampling / 2)) / m_Oversampling - m_PayloadDataStartSymbol + payloadHeader;
                }
            }
        }

        /// <summary>
        /// Averages the samples from half a symbol before startBit's sample point across (stopBit -
        /// startBit + 1) whole symbols. Example: Preamble 100, Oversampling 8 and bits 10 to 17
        /// give samples 176 to 239, 64 in all. If the window reaches the capture end, nothing is
        /// summed and 0 is returned.
        /// </summary>
        double CalculateAvgFreq(int startBit, int stopBit)
        {
            int startIndex = m_Preamble + startBit * m_Oversampling - (m_Oversampling >> 1);
            int stopSpan = (stopBit - startBit + 1) * m_Oversampling;
            int stopIndex = startIndex + stopSpan;

            double avgDeviation = 0.0;
            if(stopIndex < m_FreqModV.Length){
                for (int bit = startIndex;bit < stopIndex; bit++)
                {
                    avgDeviation += m_FreqModV[bit];
                }
            }
            return avgDeviation / (stopSpan);
        }

        /// <summary>
        /// Uses the same window as CalculateAvgFreq and returns the signed sample minus relRef with
        /// the largest magnitude, keeping the first one on ties; it returns 0 when the window
        /// reaches the capture end.
        /// </summary>
        double CalculateMaxRelDev(int startBit, int stopBit, double relRef)
        {
            int startIndex = m_Preamble + startBit * m_Oversampling - (m_Oversampling >> 1);
            int stopSpan = (stopBit - startBit + 1) * m_Oversampling;
            int stopIndex = startIndex + stopSpan;
            double diff;
            double maxDev = 0.0; // There is no way that max dev been zero, so set it as zero is ok.
            if(stopIndex < m_FreqModV.Length){
                for (int bit =startIndex; bit< stopIndex; bit++)
                {
                    diff = m_FreqModV[bit] - relRef;


                    if (Math.Abs(diff) > Math.Abs(maxDev))
                    {

                        maxDev = diff;
                    }
                }
            }
            return maxDev;
        }

        /// <summary>
        /// Decides each symbol from the sign of its single sample at Preamble + bit * Oversampling,
        /// where a positive sample is 1. It packs the bits with stopBit in bit 0 and startBit as
        /// the highest bit, in either direction: (k, k + 7) makes the first transmitted symbol the
        /// most significant bit. Symbols past the capture end read as 0.
        /// </summary>
        int GetDemodBits(int startBit, int stopBit)
        {
            int value = 0;
            int arrIndex = 0;
            // The step walks from stopBit toward startBit, one bit position per symbol.
            int increment = (startBit < stopBit) ? -1 : 1;
            int currBit = stopBit;
            while (currBit != startBit)
            {
                if (m_Preamble + currBit * m_Oversampling < m_FreqModV.Length)
                {
                    value += ((m_FreqModV[m_Preamble + currBit * m_Oversampling] > 0.0) ? 1 : 0) << arrIndex;
                }
                ++arrIndex;
                currBit += increment;
            }
            // The loop stops on reaching startBit, so that last symbol is added here.
            if (m_Preamble + currBit * m_Oversampling < m_FreqModV.Length)
            {
                value += ((m_FreqModV[m_Preamble + currBit * m_Oversampling] > 0.0) ? 1 : 0) << arrIndex;
            }
            return value;
        }

        /// <summary>
        /// Collects 16 data symbols from 15-symbol blocks, using only the first 10 of each block
        /// and skipping the header. For DM1 (8 header symbols) it takes 2 symbols at 8-9, 10 at
        /// 15-24 and 4 at 30-33. For the other DM types (16 header symbols) it takes 4 at 21-24, 10
        /// at 30-39 and 2 at 45-46, all counted from the header start.
        /// </summary>
        int Decode16BitsDMData(int dataStart)
        {
            if (m_PacketType == BTEnums.PacketTypeEnum.DM1)
            {
                int startOfCodeset = dataStart - 8;
                return (GetDemodBits(startOfCodeset + 8, startOfCodeset + 9) << 14) +
                       (GetDemodBits(startOfCodeset + 15, startOfCodeset + 15 + 9) << 4) +
                       GetDemodBits(startOfCodeset + 30, startOfCodeset + 30 + 3);
            }
            else
            {
                int startOfCodeset = dataStart - 16;
                return (GetDemodBits(startOfCodeset + 15 + 6, startOfCodeset + 15 + 9) << 12) +
                       (GetDemodBits(startOfCodeset + 30, startOfCodeset + 30 + 9) << 2) +
                       GetDemodBits(startOfCodeset + 45, startOfCodeset + 45 + 1);
            }
        }

        /// <summary>
        /// Resets only measured values; ErrorStatus and the payload value keep their last values
        /// until the chosen path sets them.
        /// </summary>
        private void ResetResults()
        {
            ResetDeltaF1Results();
            ResetDeltaF2Results();
        }

        private void ResetDeltaF1Results()
        {
            m_DeltaF1Avg = Double.NaN;
            m_MinDeltaF1Max = Double.NaN;
            m_MaxDeltaF1Max = Double.NaN;
            m_NumDeltaF1Groups = -1;
        }

        private void ResetDeltaF2Results()
        {
            m_DeltaF2Avg = Double.NaN;
            m_MinDeltaF2Max = Double.NaN;
            m_MaxDeltaF2Max = Double.NaN;
            m_DeltaF2MaxNumMeas = -1;
            m_DeltaF2MaxNumPasses = -1;
            m_NumDeltaF2Groups = -1;
        }

        #endregion

        #region private data

        /// <summary>
        /// Pass limit for delta f2 values on the basic path.
        /// </summary>
        private const double BASIC_DF2_LOWER_LIMIT_DEFAULT = 115000.0;
        /// <summary>
        /// Pass limit for LE delta f2 values, except for ULPReference2M, which uses 370000.
        /// </summary>
        private const double LE_DF2_LOWER_LIMIT_DEFAULT = 185000.0;

        // input parameters
        private ArraySegmentEx<float> m_FreqModV;
        private int m_Oversampling;
        private int m_Preamble;
        private int m_PayloadDataStartSymbol;
        private int m_PayloadDataLength;
        private BTEnums.PacketTypeEnum m_PacketType;
        private BTEnums.LECodingScheme _codingScheme;
        private int[] _payloadHeaderDecodeV;
        
        
        // calculated results
        private double m_DeltaF1Avg;
        private double m_MinDeltaF1Max;
        private double m_MaxDeltaF1Max;
        private int m_NumDeltaF1Groups;
        private double m_DeltaF2Avg;
        private double m_MinDeltaF2Max;
        private double m_MaxDeltaF2Max;
        private int m_DeltaF2MaxNumMeas;
        private int m_DeltaF2MaxNumPasses;
        private int m_NumDeltaF2Groups;
        /// <summary>
        /// Decoded payload value that the LE calculations check and that PayLoad exposes.
        /// </summary>
        private int m_payLoad;
        private BTEnums.ErrorStatus m_ErrorStatus;
        private int _payloadHeader; //bits number of payload header
        private int _payloadLength; //bits number of payload (including header and tail)
        #endregion
    }
}
