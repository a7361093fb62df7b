/*
 * Fills in WLAN-specific acquisition defaults through two overrides. One picks the sample interval
 * and IF bandwidths from RadioStandard. The other reads the transmit-power channel filter settings
 * from named variables and derives the power measurement bandwidth from them. Both only write
 * protected fields inherited from AcquisitionDescriptor.
 */
using System;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
    public class WLANAcquisitionDescriptor : AcquisitionDescriptor
    {
        #region Constructor and Initialize
        internal WLANAcquisitionDescriptor(SequenceDescriptor sequence)
            : base(sequence)
        {

        }

        #endregion Constructor and Initialize

        #region protected_methods

        /// <summary>
        /// Sets the default acquisition parameters based on the WLAN radio standard
        /// </summary>
        protected override void SetDefaultIFBWParamsByRadioStd()
        {
            // Each branch sets all three fields together so they stay consistent; the 20 MHz group
            // uses a 32 ns interval, a 31.25 MHz sample rate, with 25 MHz IF bandwidth.
            switch (RadioStandard)
            {
                case ListSequencerRadioStandard.WlessLAN11a:
                case ListSequencerRadioStandard.WlessLANdsssofdm:
                case ListSequencerRadioStandard.WlessLAN11n20M:
                case ListSequencerRadioStandard.WlessLAN11ac20M:
                    mSampleIntervalRequired = 0.000000032;
                    mIFBWRequired = 25000000;
                    mIFBWNoise = 25000000;
                    break;

                // A 20 ns interval gives a 50 MHz sample rate for the 40 MHz channels.
                case ListSequencerRadioStandard.WlessLAN11n40M:
                case ListSequencerRadioStandard.WlessLAN11ac40M:
                    mSampleIntervalRequired = 0.00000002; 
                    mIFBWRequired = 40000000; 
                    mIFBWNoise = 40000000;
                    break;
                // The 11b interval is 1/27.5 MHz, about 36.36 ns, paired with 22 MHz bandwidth.
                case ListSequencerRadioStandard.WlessLAN11b:
                    mSampleIntervalRequired = 0.000000036363636363636360;
                    mIFBWRequired = 22000000;
                    mIFBWNoise = 22000000;
                    break;
                
                // Any other standard falls back to the same values as the 20 MHz group instead of
                // failing.
                default:
                    mSampleIntervalRequired = 0.000000032;
                    mIFBWRequired = 25000000;
                    mIFBWNoise = 25000000;
                    break;
            }
        }

        /// <summary>
        /// Sets the default power channel filter parameters from the variables
        /// </summary>
        protected override void SetDefaultChannelFitlerParamsByRadioStd()
        {
            // The fixed 0.8 µs power-channel interval is a 1.25 MHz sample rate, independent of
            // the radio standard.
            mPwrChSampleIntervalRequired = 0.0000008;
            // Each value is unboxed with an explicit cast, so a variable holding a different boxed
            // type throws InvalidCastException here.
            mPwrChIFBWRequired = (double)m_Variables["Basic TxPower None Digital IF BW"].Value;
            mPwrChFilterType = (ListSequencerBandwidthFilterType)m_Variables["Basic TxPower None Filter Type"].Value;
            mPwrChFilterBW = (double)m_Variables["Basic TxPower None Filter BW"].Value;
            mPwrChFilterAlpha = (double)m_Variables["Basic TxPower None Filter Alpha"].Value;
            // With a Gaussian filter the power bandwidth follows the digital IF bandwidth; any
            // other filter type uses its own filter bandwidth.
            if (mPwrChFilterType == ListSequencerBandwidthFilterType.Gaussian)
            {
                mPwrMeasBW = mPwrChIFBWRequired;
            }
            else
            {
                mPwrMeasBW = mPwrChFilterBW;
            }
        }
        #endregion
    }
}
