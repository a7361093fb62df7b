namespace Agilent.SA.MAC.Ibsp
{
	public class Constants
	{
        /// <summary>
        /// The maximum number of points that the FFT can handle.
        /// </summary>
        public const int MAX_FFT_POINTS = 2048*64;

        /// <summary>
        /// The maximum number of channels.
        /// </summary>
        public const int MAX_CHANNEL_NUM = 79;

        /// <summary>
        /// The minimum of the Start Frequency;
        /// </summary>
        public const double MIN_START_FREQ = 2401e6;
        
        /// <summary>
        /// The maximum of the Stop Frequency.
        /// </summary>
        public const double MAX_STOP_FREQ = 2480.45e6;
        

        /// <summary>
        /// A dB offset subtracted before the dB-to-linear conversion and added back after Log10.
        /// </summary>
        public const float VOLTS_TO_DBM = 10.0f;

        /// <summary>
        /// The Start Frequency offset w.r.t TxFrequency.
        /// </summary>
        public const double START_FTEQ_OFFSET = 550e3;

        /// <summary>
        /// The Stop Frequency offset w.r.t TxFrequency.
        /// </summary>
        public const double STOP_FTEQ_OFFSET = 450e3;

        /// <summary>
        /// 1/2 of IBW (interested bandwidth). The IBW is defined 
        /// by the Stop - Start Frequency.
        /// </summary>
        public const double HALF_IBW = 50e3;
               
        /// <summary>
        /// When eSync is selected, FPGA automatically compensate 14.54e-6 
        /// delay added by RFBurst trigger detection and outputs a compensated 
        /// signal from rear trigger output. But we still need to compensate 
        /// the internal delay that is from rear trigger output to RFBSU trigger 
        /// input due to the external cable. Thus, it adds up to a total delay of
        /// (14.54 + 1.02) = 15.56 us.
        /// </summary>
        public const double COMPENSATE_SYNCSOURCE_EXTDELAY = 15.6e-6;

        /// <summary>
        /// When eSync is selected, FPGA automatically compensate 14.54e-6 
        /// delay added by RFBurst trigger detection and outputs a compensated 
        /// signal from rear trigger output.
        /// </summary>
        public const double COMPENSATE_SYNCSOURCE_RFBDELAY = 14.54e-6;

        /// <summary>
        /// The minimum sync time in seconds. It is an over-estimate
        /// on purpose. Sync time is the time PHYSICS takes to sync. 
        /// TGBL. TestRCL Loop of 4 for an InstCmdSvc + two Timing 
        /// user I/O.
        /// </summary>
        public const double MIN_SYNC_TIME = 4.0e-3;

        /// <summary>
        /// How many Hz Chanel Space.
        /// </summary>
        public const double CHANNEL_SPACE = 1e6;
	}

}
