/*
 * Measures how far a packet's carrier frequency drifts, using a frequency trace with Oversampling
 * samples per bit, where bit k sits at sample index Preamble + k*Oversampling. A caller sets the
 * inputs through the setters and then calls ExecuteTask, which shifts the payload start for DM
 * packet types and runs CalculateFreqDrift. That method takes the mean over the first four bits as
 * the carrier frequency. With no payload it compares a trailer window against that mean; otherwise
 * it splits the payload into 10-bit groups, checks each group with GetDemodBits and averages each
 * with CalculateAvgFreq. Results and ErrorStatus are read back through getters, and NaN drift
 * values with NumGroups -1 mark a run that produced no drift result.
 */
using System;
using Agilent.SA.MAC.BTEnums;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    public class BTCarrierFreqDriftEngine
    {
        /// <summary>
        /// Frequency trace read by CalculateAvgFreq and GetDemodBits; a positive sample demodulates
        /// as a 1 bit.
        /// </summary>
        ArraySegmentEx<float> m_FreqModV;
        int m_Oversampling;
        /// <summary>
        /// Sample index of bit 0; every bit index becomes a sample index as m_Preamble + bit *
        /// m_Oversampling.
        /// </summary>
        int m_Preamble;
        /// <summary>
        /// Bit index just before the first 10-bit group. ExecuteTask adds to it in place, so it
        /// must be set again before each run.
        /// </summary>
        int m_PayloadDataStartSymbol;
        int m_PayloadDataLength;
        BTEnums.PacketTypeEnum m_PacketType;
        private double m_MaxDrift;
        private double m_MaxDriftRate;
        private int m_NumGroups;
        private double m_CarrierFreq;
        BTEnums.ErrorStatus m_ErrorStatus;

        public BTCarrierFreqDriftEngine()
        {
            ResetResults();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;
        }

        public ArraySegmentEx<float> FreqModV
        {
            set { m_FreqModV = value; }
            get { return m_FreqModV; }
        }

        public int Oversampling
        {
            set { m_Oversampling = value; }
        }
        
        public int Preamble
        {
            set { m_Preamble = value; }
        }

        public int PayloadDataStartSymbol
        {
            set { m_PayloadDataStartSymbol = value; }
        }

        public int PayloadDataLength
        {
            set { m_PayloadDataLength = value; }
        }

        public BTEnums.PacketTypeEnum PacketType
        {
            set { m_PacketType = value; }
        }

        public double MaxDrift
        {
            get { return m_MaxDrift; }
        }

        public double MaxDriftRate
        {
            get { return m_MaxDriftRate; }
        }

        public int NumGroups 
        {
            get { return m_NumGroups;}
        }

        public double CarrierFreq
        {
            get { return m_CarrierFreq; }
        }

        public BTEnums.ErrorStatus ErrorStatus
        {
            get { return m_ErrorStatus; }
        }

        public void ExecuteTask()
        {
            // DM1 moves the group grid by 2 bits and DM3/DM5 by 4; other packet types leave it
            // unchanged.
            if (m_PacketType == BTEnums.PacketTypeEnum.DM1)
                m_PayloadDataStartSymbol += 2;
            else if ((m_PacketType == BTEnums.PacketTypeEnum.DM3) || (m_PacketType == BTEnums.PacketTypeEnum.DM5))
                m_PayloadDataStartSymbol += 4;

            CalculateFreqDrift();
        }
        private void CalculateFreqDrift()
        {
            // Results are cleared first so that every early return below leaves NaN drift values
            // and NumGroups -1.
            ResetResults();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;
            if ((null == m_FreqModV) || (m_Preamble < 0) || (m_PayloadDataStartSymbol < 0) || (m_PayloadDataLength<0))
            {
                m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                return;
            }

            int i;
            int ii = 0;
            int group;
            int bitPattern;
			// FXP-1328, fix initial value for correct CFD (Carrier Frequency Drift) result
            double maxDrift = 0.0;
            double freqDiff;
            double maxDriftRate = 0.0;
            double[] prevDrifts = new double[5]; // On g register
    
            // With bitCentre true this averages 4*Oversampling samples starting at bit 0; for
            // example, Preamble 100 and Oversampling 8 give samples 100..131.
            m_CarrierFreq = CalculateAvgFreq(0, 4, true);

            // If no payload, find the last 5 bits of trailer
            if (m_PayloadDataLength == 0) 
            {
                // m_PayloadDataLength is 0 here, so the window covers bits 68 to 71, each with
                // half a bit on either side.
                double trailerFreq = CalculateAvgFreq(68 + m_PayloadDataLength, 
                                                        68 + m_PayloadDataLength + 3, 
                                                        false);
                maxDrift = trailerFreq - m_CarrierFreq;
                maxDriftRate = maxDrift * 0.7352941176470589;
                group = 1;
            }
            else
            {
                // Counts whole 10-bit groups after the first payload bit: 160 bits gives 159/10 =
                // 15 groups, while lengths of 10 or fewer give 0 and end with PayloadDataTooShort.
                group = (m_PayloadDataLength - 1) / 10;
                // if less than one groups possbile, return error
                if (group < 1) 
                {
                    m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataTooShort;
                    return;
                }
                // Find the max|drift| and max|driftRate|
                {
                    int bitsGood = 0;
                    for (i = 0; i < group; i++)
                    {
                        // ignore parity and tail bits
                        int start = m_PayloadDataStartSymbol + 1 + i * 10;
                        int stop = start + 9;
                        bitPattern = GetDemodBits(start, stop); 
                        
                        // Groups are checked in order, and counting stops at the first group
                        // matching neither accepted pattern, so bitsGood is the length of the
                        // matching run from group 0.
                        if ((bitPattern == 0x2AA) || (bitPattern == 0x155))
                            bitsGood++;
                        else
                            break;
                    }

                    // if bits are not properly demodulated, move on to next TX signal offset
                    if (bitsGood < 6)
                    {
                        // Fewer than six matching groups end the run with this status, and the
                        // stored drift results keep the values set by ResetResults.
                        m_ErrorStatus = BTEnums.ErrorStatus.UnexpectedPayloadDataPattern;
                        for (i = 0; i < bitsGood; i++)
                        {
                            int start = m_PayloadDataStartSymbol + 1 + i * 10;
                            int stop = start + 9;
                            freqDiff = (CalculateAvgFreq(start, stop, false) - m_CarrierFreq);
                            if (Math.Abs(freqDiff) > Math.Abs(maxDrift)) maxDrift = freqDiff;
                        }
                        return;
                    }

                    // Only the matching run is measured, and NumGroups reports its length.
                    group = bitsGood;
                    for (i = 0; i < group; i++)
                    {
                        // ignore parity and tail bits
                        int start = m_PayloadDataStartSymbol + 1 + i * 10;
                        int stop = start + 9;
                        {
                            freqDiff = (CalculateAvgFreq(start, stop, false) - m_CarrierFreq);
                            // maxDrift keeps the signed value with the largest magnitude, so a -12
                            // kHz group replaces an earlier +8 kHz one.
                            if (Math.Abs(freqDiff) > Math.Abs(maxDrift)) 
                                maxDrift = freqDiff;

                            // prevDrifts is a five-slot ring, and from group 5 on, slot ii still
                            // holds the drift of group i-5. So df is the change over five groups,
                            // for example group 5 minus group 0.
                            if (i > 4)
                            {
                                double df = freqDiff - prevDrifts[ii];
                                if (Math.Abs(df) > Math.Abs(maxDriftRate)) 
                                    maxDriftRate = df;
                            }
                            prevDrifts[ii] = freqDiff;
                            ii = (ii+1) % 5;
                        }
                    }
                }
            }
            m_MaxDrift = maxDrift;
            m_MaxDriftRate = maxDriftRate;
            m_NumGroups = group;
        }

        private double CalculateAvgFreq(int startBit, int stopBit, bool bitCentre)
        {
            // Example with bitCentre false, Preamble 0, Oversampling 8 and bits 11 to 20: the
            // start is 88-4=84 and the length is 72+8=80, so samples 84..163 are averaged.
            int symbolStart = m_Preamble + startBit * m_Oversampling;
            int len = (stopBit - startBit) * m_Oversampling;
            if (!bitCentre)
            {   // Avg from middle of startBit to middle of stopBit (Bitpattern definition)
                symbolStart = symbolStart - (m_Oversampling >> 1);
                len = len + m_Oversampling;
            }

            int i;
            int symbolEnd = symbolStart + len;
            double result = 0.0;
    		// If the window reaches past the trace, nothing is summed and the method returns 0, or
    		// NaN when len is 0.
    		if (symbolEnd < m_FreqModV.Length)
			{
				for (i = symbolStart; i < symbolEnd; i++)
				{
					result += m_FreqModV[i];
				}
			}
            return result / len;
        }

        private int GetDemodBits(int startBit, int stopBit)
        {
            int result = 0;
            int bitIdx = 0;
            int k; // loop counter
            int direction;

            // The walk runs from stopBit towards startBit, so stopBit becomes bit 0 of the result;
            // with start 11 and stop 20 the direction is -1 and bit 11 ends up as bit 9.
            if (startBit >= stopBit)
            {
                direction = 1;
            }
            else
            {
                direction = -1;
            }
    
            for (k = stopBit; k!=startBit; k+=direction) 
            {
                // Samples past the end of the trace count as 0 bits but still take up a bit
                // position.
                if (m_Preamble+ k * m_Oversampling < m_FreqModV.Length)
                    result += ((m_FreqModV[m_Preamble+k * m_Oversampling] > 0) ? 1 : 0) << bitIdx;
                bitIdx++;
            }
            // The loop stops before k reaches startBit, so that last bit is added here.
            if (m_Preamble + k * m_Oversampling < m_FreqModV.Length)
                result += ((m_FreqModV[m_Preamble + k * m_Oversampling] > 0) ? 1 : 0) << bitIdx;
            return result;
        }
        private void ResetResults()
        {
            // NaN and -1 mark values not yet computed.
            m_MaxDrift = Double.NaN;
            m_MaxDriftRate = Double.NaN;
            m_CarrierFreq = Double.NaN;
            m_NumGroups = -1;
        }
    }
}
