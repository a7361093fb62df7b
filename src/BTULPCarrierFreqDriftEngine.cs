using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC
{
    public class BTULPCarrierFreqDriftEngine
    {
        private ArraySegmentEx<float> m_FreqModV;	// Demodulated frequency signal
        private int m_Oversampling;		            // symbol width in samples
        private int m_Preamble;		                // the position of bit symbol 0 in samples

        private int m_PayloadDataStartSymbol;       // the PDU start position in the index of symbol
        private int m_PayloadDataLength;            // payload data length
        private BTEnums.PacketTypeEnum m_PacketType;     
        private BTEnums.LECodingScheme _codingScheme;    
        private BTEnums.ULPPayloadType _payloadType; 

        private double m_MaxFreq;                   // the maximum frequency offset relative to nominal
        private double m_MaxDrift;                  // the maximum frequency drift relative to carrier
        private double m_MaxDriftRate;              // the maximum frequency drift rate
        private double m_CarrierFreq;               // the carrier frequency offset
        private BTEnums.ErrorStatus m_ErrorStatus;   
        
        public BTULPCarrierFreqDriftEngine()
        {
            ResetResults();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;
        }

        public ArraySegmentEx<float> FreqModV
        {
            get { return m_FreqModV; }
            set { m_FreqModV = value; }
        }

        public int Oversampling { set { m_Oversampling = value; } }
        public int Preamble { set { m_Preamble = value; } }
        public int PayloadDataStartSymbol  { set {m_PayloadDataStartSymbol= value;} }
        public int PayloadDataLength  { set {m_PayloadDataLength = value;} }
        public BTEnums.PacketTypeEnum PacketType  { set {m_PacketType= value;} }
        public BTEnums.LECodingScheme CodingScheme { set { _codingScheme = value; } }
        public BTEnums.ULPPayloadType PayloadType { set { _payloadType = value; } }
        public double MaxFreq { get { return m_MaxFreq; } }
        public double MaxDrift { get { return m_MaxDrift; } }
        public double MaxDriftRate { get { return m_MaxDriftRate; } }
        public double CarrierFreq { get { return m_CarrierFreq; } }
        public BTEnums.ErrorStatus ErrorStatus { get { return m_ErrorStatus; } }

        public void ExecuteTask()
        {
            // Results and status are cleared on every run, so values from an earlier packet never
            // survive a failed run.
            ResetResults();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;

            // Check if the user-specified parameters are valid.
            if (m_FreqModV == null || m_Preamble < 0 || m_PayloadDataStartSymbol < 0 || m_PayloadDataLength < 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                return;
            }

            // Coded packets use 16-bit groups in place of the alternating-pattern windows, so they
            // take their own path.
            if (m_PacketType == BTEnums.PacketTypeEnum.ULPRef1MCoded)
                Calculate1MCodedFreqDrift();
            else
                CalculateFreqDrift();
        }


        private void CalculateFreqDrift()
        {
            int i, j;
            int nBits;
            double avgFreq;
            double maxFreq = 0;
            const int SAMPLE_WINDOW = 5;
            int nWindowCount = 0;
            double deltaFreqDrift;
            double maxFreqDrift = 0;
            double driftRate;
            double maxDriftRate = 0;
            double[] freqDrift = new double[SAMPLE_WINDOW];
            int nDemodBits;
            int nDemodMask;
            
            if (m_PacketType == BTEnums.PacketTypeEnum.ULPReference2M)
            {
                nDemodBits = 16;
                nDemodMask = 20;
            }
            else
            {
                nDemodBits = 8;
                nDemodMask = 10;
            }

            // The carrier frequency is calculated over the bit centres of the first bits.
            m_CarrierFreq = CalculateAvgFreq(0, nDemodBits, true);
            maxFreq = m_CarrierFreq;

            // Each payload section carries an alternating bit pattern.
            if (m_PayloadDataLength == 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataTooShort;
                return;
            }
            // Each window spans nDemodMask symbols and starts one symbol after the payload start,
            // so one symbol is held back before dividing. A 61-symbol payload at 1M gives (61 - 1)
            // / 10 = 6 windows, the least accepted.
            nBits = (m_PayloadDataLength - 1) / nDemodMask;
            if (nBits < 6)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataTooShort;
                return;
            }

            // Only an alternating payload pattern is accepted. Even on rejection the maximum
            // frequency keeps the carrier value, while drift and drift rate stay NaN.
            if (_payloadType != BTEnums.ULPPayloadType.S10101010 && _payloadType != BTEnums.ULPPayloadType.S01010101)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                m_MaxFreq = maxFreq;
                return;
            }

            int nCount = 0;
            for (i = 0; i < nBits; i++)
            {
                j = m_PayloadDataStartSymbol+ 1 + i * nDemodMask;
                nDemodBits = GetDemodBits(j, j + nDemodMask - 1);
                // A 10-symbol window of an alternating pattern reads back as 0x155 or 0x2AA, and a
                // 20-symbol window as 0x55555 or 0xAAAAA. Scanning stops at the first window that
                // matches neither, so only the leading run of clean windows is measured.
                if ((m_PacketType == BTEnums.PacketTypeEnum.ULPReference && nDemodBits != 0x155 && nDemodBits != 0x2AA)
                 || (m_PacketType == BTEnums.PacketTypeEnum.ULPReference2M && nDemodBits != 0x55555 && nDemodBits != 0xAAAAA))
                    break;
                nCount++;
            }
            if (nCount < 6)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                m_MaxFreq = maxFreq;
                return;
            }
            // From here on only the windows that passed the pattern check are used.
            nBits = nCount;

            for (i = 0; i < nBits; i++)
            {
                j = m_PayloadDataStartSymbol + 1 + i * nDemodMask;
                avgFreq = CalculateAvgFreq(j, j + nDemodMask - 1, false);
                if (Math.Abs(avgFreq) > Math.Abs(maxFreq))
                    maxFreq = avgFreq;

                // Compare to the carrier frequency
                deltaFreqDrift = avgFreq - m_CarrierFreq;
                // The first five windows only seed the five-slot ring. Window 0 also seeds the
                // drift rate, and from window 5 on the rate is the difference against the drift
                // five windows earlier, which is the slot about to be overwritten.
                if (i <= 4)
                {
                    if (i == 0)
                        maxDriftRate = deltaFreqDrift;
                    else
                    {
                        if (Math.Abs(deltaFreqDrift) > Math.Abs(maxFreqDrift))
                            maxFreqDrift = deltaFreqDrift;
                    }
                }
                else
                {
                    if (Math.Abs(deltaFreqDrift) > Math.Abs(maxFreqDrift))
                        maxFreqDrift = deltaFreqDrift;

                    // freqDrift[nWindowCount] still holds the drift from SAMPLE_WINDOW windows
                    // back, because the slot is written only after this subtraction.
                    driftRate = deltaFreqDrift - freqDrift[nWindowCount];
                    if (Math.Abs(driftRate) > Math.Abs(maxDriftRate))
                        maxDriftRate = driftRate;
                }

                freqDrift[nWindowCount] = deltaFreqDrift;
                nWindowCount = (nWindowCount + 1) % SAMPLE_WINDOW;
            }

            m_MaxFreq = maxFreq;
            m_MaxDrift = maxFreqDrift;
            m_MaxDriftRate = maxDriftRate;
        }

          
        private void Calculate1MCodedFreqDrift()
        {
            int i, j;
            int nBits;
            double avgFreq;
            double maxFreq = 0;
            const int SAMPLE_WINDOW = 3;
            int nWindowCount = 0;
            double deltaFreqDrift;
            double maxFreqDrift = 0;
            double driftRate;
            double maxDriftRate = 0;
            double[] freqDrift = new double[SAMPLE_WINDOW];
            int nDemodBits;
            int nDemodMask;
            int nDemodValue;
            
            nDemodBits = 16;
            nDemodMask = 2;

            // For 1M coded packet, the preamble is 10-byte long with 2 bits
            // immediately preceding the access code taking the index 0 and 1.
            // The carrier frequency is calculated using the first 16 bits.
            // 1MCP includes 24 bits CRC, 1 byte CTE (8 bits), 2 bits TERM1, and 3 bits TERM2, which
            // are equivalent to 31 LE code bits to be excluded. Then, 16 bits are used in each group
            // with 26 bits preceding the first group.
            m_CarrierFreq = CalculateAvgFreq(nDemodMask, nDemodMask + nDemodBits - 1, false);
            maxFreq = m_CarrierFreq;

            for (i = 1; i < 4; i++)
            {
                j = nDemodMask + i * nDemodBits;
                nDemodValue = GetDemodBits(j, j + nDemodBits - 1);
                // Each 16-bit group of the coded run must read back as 0xF0F0 or 0x0F0F, otherwise
                // measurement stops with no drift results.
                if (nDemodValue != 0xF0F0 && nDemodValue != 0x0F0F)
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                    return;
                }

                // Use the average frequency of the entire group.
                avgFreq = CalculateAvgFreq(j, j + nDemodBits - 1, false);
                if (Math.Abs(avgFreq) > Math.Abs(maxFreq))
                    maxFreq = avgFreq;

                // Compare to the carrier frequency
                deltaFreqDrift = avgFreq - m_CarrierFreq;
                if (Math.Abs(deltaFreqDrift) > Math.Abs(maxFreqDrift))
                    maxFreqDrift = deltaFreqDrift;

                // For the 4th group, the drift rate is taken relative to the carrier frequency.
                if (i == 3)
                {
                    // The drift is already relative to the carrier frequency, so it serves as
                    // the drift rate directly.
                    driftRate = deltaFreqDrift;
                    if (Math.Abs(driftRate) > Math.Abs(maxDriftRate))
                        maxDriftRate = driftRate;
                }
            }

            // Any remaining bytes in an 1MCP are payload.
            if (m_PayloadDataLength == 0)
            {
                m_MaxFreq = maxFreq;
                m_MaxDrift = maxFreqDrift;
                m_MaxDriftRate = maxDriftRate;
                return;
            }
            // The payload length is scaled by the coding-scheme enum's underlying value to get
            // coded bits, less the 26 bits before the first group, then split into 16-bit groups.
            // A length giving fewer than 26 coded bits makes nBits zero or negative and the scan
            // below finds nothing.
            nBits = (m_PayloadDataLength * (int)_codingScheme - 26) / nDemodBits;
            if (_payloadType != BTEnums.ULPPayloadType.S11111111)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                m_MaxFreq = maxFreq;
                return;
            }

            int nCount = 0;
            for (i = 0; i < nBits; i++)
            {
                j = m_PayloadDataStartSymbol + i * nDemodBits + 26;
                nDemodValue = GetDemodBits(j, j + nDemodBits - 1);
                if (nDemodValue != 0xF0F0 && nDemodValue != 0x0F0F)
                    break;
                nCount++;
            }
            // At least four matching payload groups are needed so that one drift-rate comparison
            // across the three-slot ring happens.
            if (nCount < 4)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                m_MaxFreq = maxFreq;
                return;
            }
            nBits = nCount;

            for (i = 0; i < nBits; i++)
            {
                j = m_PayloadDataStartSymbol + 26 + i * nDemodBits;
                avgFreq = CalculateAvgFreq(j, j + nDemodBits - 1, false);
                if (Math.Abs(avgFreq) > Math.Abs(maxFreq))
                    maxFreq = avgFreq;

                // Compare to the carrier frequency
                deltaFreqDrift = avgFreq - m_CarrierFreq;
                if (Math.Abs(deltaFreqDrift) > Math.Abs(maxFreqDrift))
                    maxFreqDrift = deltaFreqDrift;

                // The three-slot ring fills on groups 0 to 2. From group 3 on, each rate compares
                // a group with the one three groups earlier, and any larger result replaces the
                // rate seeded by the fourth preamble group.
                if (i > 2)
                {
                    driftRate = deltaFreqDrift - freqDrift[nWindowCount];
                    if (Math.Abs(driftRate) > Math.Abs(maxDriftRate))
                        maxDriftRate = driftRate;
                }

                freqDrift[nWindowCount] = deltaFreqDrift;
                nWindowCount = (nWindowCount + 1) % SAMPLE_WINDOW;
            }

            m_MaxFreq = maxFreq;
            m_MaxDrift = maxFreqDrift;
            m_MaxDriftRate = maxDriftRate;
        }

        
        /// <summary>
        /// Calculates the average frequency of a section of the demodulated signal.
        /// </summary>
        /// <param name="startBit">Index of the start bit.</param>
        /// <param name="stopBit">Index of the stop bit.</param>
        /// <param name="bitCentre">Whether to use only the range between the bit centres instead of the full bit width.</param>
        /// <returns>Average frequency of the section.</returns>
        private double CalculateAvgFreq(int startBit, int stopBit, bool bitCentre)
        {
            int start = m_Preamble + startBit * m_Oversampling;
            int range = (stopBit - startBit) * m_Oversampling;

            if (!bitCentre)
            {
                // Widening by half a symbol on the left and one whole symbol overall makes each
                // symbol count with its full width rather than from centre to centre. With
                // oversampling 4 and bits 0 to 1, this gives samples -2 to 5 relative to the
                // preamble.
                start -= m_Oversampling >> 1;
                range += m_Oversampling;
            }

            int stop = start + range;
            double fSum = 0;
            // If the section runs past the signal, the sum stays zero and the result is 0. A zero
            // range, as with zero oversampling, divides to NaN.
            if (stop < m_FreqModV.Length)
            {
                for (int i = start; i < stop; i++)
                    fSum += m_FreqModV[i];
            }

            // Division is by range, the number of samples summed, so the result is the mean.
            return fSum / range;
        }

        /// <summary>
        /// The sequence of the most significant bits (MSB) to the LSB. For 0xexypq, MSB=0xe.
        /// </summary>
        /// <param name="startBit">Index of the start bit.</param>
        /// <param name="stopBit">Index of the stop bit.</param>
        /// <returns>Demodulated bits.</returns>
        private int GetDemodBits(int startBit, int stopBit)
        {
            int nDemodBits = 0;
            int shift = 0;
            int step;
            if (startBit < stopBit)
                step = -1;
            else
                step = 1;
            int i = stopBit;

            while (i != startBit)
            {
                if (m_Preamble + i * m_Oversampling < m_FreqModV.Length)
                    nDemodBits |= (m_FreqModV[m_Preamble + i * m_Oversampling] > 0 ? 0x1 : 0x0) << shift;
                
                shift++;
                i += step;
            }

            if (m_Preamble + i * m_Oversampling < m_FreqModV.Length)
                nDemodBits |= (m_FreqModV[m_Preamble + i * m_Oversampling] > 0 ? 0x1 : 0x0) << shift;

            return nDemodBits;
        }

        private void ResetResults()
        {
            // NaN marks results that were not computed, so an early error return leaves these
            // distinguishable from a real zero.
            m_MaxFreq = double.NaN;
            m_MaxDrift = double.NaN;
            m_MaxDriftRate = double.NaN;
            m_CarrierFreq = double.NaN;
        }
    }
}
