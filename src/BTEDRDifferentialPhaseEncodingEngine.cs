using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// EDR differential phase encoding: demodulates the DPSK payload of an EDR packet
    /// (pi/4-DQPSK with 2 bits a symbol, 8DPSK with 3) from the wide-band IQ and reports the
    /// recovered bits: the first 16 payload bits as Payload (first bit in the lowest bit) and
    /// the number of bits recovered as MeasuredBits. Both are -1 when nothing can be demodulated.
    /// </summary>
    public class BTEDRDifferentialPhaseEncodingEngine
    {
        /// <summary>EDR symbol rate in symbols per second.</summary>
        private const double EdrSymbolRate = 1.0e6;

        // Gray-coded bits of each phase step k * pi/4 (k = 0..7), first bit in bit 0.
        private static readonly int[] s_dqpskBits = { 0, 0, 2, 2, 3, 3, 1, 1 };
        private static readonly int[] s_8dpskBits = { 0, 4, 6, 2, 3, 7, 5, 1 };

        private readonly ArraySegmentEx<float> m_freqCompV = new ArraySegmentEx<float>();
        private readonly ArraySegmentEx<float> m_rrcFiltV = new ArraySegmentEx<float>();
        private readonly ArraySegmentEx<float> m_diffPhaseV = new ArraySegmentEx<float>();

        private int m_payLoad = -1;
        private int m_measuredBits = -1;

        public BTEDRDifferentialPhaseEncodingEngine(ArrayManager<float> arrayMgrFloat)
        {
            arrayMgrFloat.AllocSegment(m_freqCompV, TransmitAnalysis.MaxIQPoints).Resize(0);
            arrayMgrFloat.AllocSegment(m_rrcFiltV, TransmitAnalysis.MaxIQPoints).Resize(0);
            arrayMgrFloat.AllocSegment(m_diffPhaseV, TransmitAnalysis.MaxIQPoints).Resize(0);
        }

        /// <summary>Interleaved I,Q at Oversampling samples a symbol.</summary>
        public ArraySegmentEx<float> IQV { get; set; }
        public int Oversampling { get; set; }
        public BTEnums.PacketTypeEnum PacketType { get; set; }
        public int BitsPerSymbol { get; set; }
        /// <summary>Sample index of the first payload symbol.</summary>
        public int PayloadDataStart { get; set; }
        /// <summary>Sample index of the last payload symbol.</summary>
        public int PayloadDataEnd { get; set; }
        /// <summary>Payload length in symbols.</summary>
        public int PayloadDataLength { get; set; }
        /// <summary>Carrier frequency offset in Hz, removed before demodulation.</summary>
        public double CarrierFreqOffset { get; set; }

        public int PayLoad
        {
            get { return m_payLoad; }
        }

        public int MeasuredBits
        {
            get { return m_measuredBits; }
        }

        public void ExecuteTask()
        {
            m_payLoad = -1;
            m_measuredBits = -1;

            int osr = Oversampling;
            if (IQV == null || osr <= 0 || (BitsPerSymbol != 2 && BitsPerSymbol != 3)
                || PayloadDataStart < 0 || PayloadDataEnd < PayloadDataStart)
            {
                return;
            }

            // Same window as the EDR length decoding of the demod conductor: half a symbol and
            // the RRC filter's half length before the first symbol, the filter tail after the last.
            int symbols = (PayloadDataEnd - PayloadDataStart) / osr + 1;
            int demodStart = PayloadDataStart - osr / 2 - BTDSPUtils.RRCFiltShortHalfLength;
            int demodEnd = demodStart + symbols * osr + BTDSPUtils.RRCFiltShortLength - 1;
            int lastSample = IQV.Length / 2 - 1;
            if (demodStart < 0)
            {
                return;
            }
            if (demodEnd > lastSample)
            {
                demodEnd = lastSample;
            }

            if (!BTDSPUtils.RemoveFrequencyOffset(IQV, demodStart, demodEnd, EdrSymbolRate * osr, CarrierFreqOffset, m_freqCompV)
                || !BTDSPUtils.FIRComplexReal(m_freqCompV, m_freqCompV.Length / 2, BTDSPUtils.RRCFiltShort, m_rrcFiltV)
                || !BTDSPUtils.GenerateDiffPhase(m_rrcFiltV, osr, m_diffPhaseV))
            {
                return;
            }

            int[] bitsOfStep = BitsPerSymbol == 2 ? s_dqpskBits : s_8dpskBits;
            int payload = 0;
            int bitCount = 0;
            for (int symbol = 0; symbol < symbols && symbol * osr < m_diffPhaseV.Length; symbol++)
            {
                int step = (int)Math.Round(4 * m_diffPhaseV[symbol * osr] / Math.PI) & 0x07;
                int bits = bitsOfStep[step];
                for (int b = 0; b < BitsPerSymbol; b++, bitCount++)
                {
                    if (bitCount < 16)
                    {
                        payload |= ((bits >> b) & 1) << bitCount;
                    }
                }
            }

            if (bitCount > 0)
            {
                m_payLoad = payload;
                m_measuredBits = bitCount;
            }
        }
    }
}
