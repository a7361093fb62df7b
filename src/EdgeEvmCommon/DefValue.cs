using Agilent.SA.Utils;
using Agilent.SA.Physics;
using Agilent.SA.Types;


namespace Agilent.SA.MAC.EdgeEvmCommon
{
    public class DefValue
    {
        public const double GsmFramePeriodInSec = 4615e-6;
        public const double GsmSlotPeriodInSec = 576.923e-6;
        public const double GsmSlotMargin = 0.0001292769999999999;
        public const int TotalNumSymbols = 142;

        /// <summary>
        /// The hardware default sample rate derived from 2.5 MHz. Every MAX_LENGTH value below
        /// scales from it.
        /// </summary>
        public static readonly double DefaultSamplingRate = IoUtils.DetermineHwDefaultFs(2.5e6, NonFractionFsIndex.N01);
        public const double DefaultSymbolRate = 270833.335;
        public const double DefaultCenterFrequency = 9.352e8;
        public const double DefaultIfBw = 510e3;
        /// <summary>
        /// The ratio of the hardware rate to 2.5 MHz, truncated to an integer. At exactly 2.5 MHz
        /// it is 1.
        /// </summary>
        public static readonly int MAX_LENGTH_TRACE_RATIO = (int)(DefaultSamplingRate / 2.5e6);
        public static readonly int MAX_LENGTH_SYMBOL_TRACE = (int)(1776d * MAX_LENGTH_TRACE_RATIO);
        public static readonly int MAX_LENGTH_DEMOD_BITS_TRACE = (int)(960d * MAX_LENGTH_TRACE_RATIO);
        /// <summary>
        /// Example: at a ratio of 1 this is (int)(115392 × 0.6) = 69235 samples.
        /// </summary>
        public static readonly int MAX_LENGTH_IQ_RAWDATA = (int)(115392 * 0.6 * MAX_LENGTH_TRACE_RATIO);
        
        public const int DefaultSamplesPerSymbol = 4;  
        public const double DefaultBurstThresholdInDb = -30;


        public static readonly double ChannelFilterBW = 0.204;


        public const double AcquisitionTime1Frame = 0.0053212;
        public const double AcquisitionTime1Slot = 0.001153846;

        /// <summary>
        ///  1.5 Binpower value alway mean invalid value.
        /// </summary>
        public const int InvalidScalarResultValueInt = -999;
        /// <summary>
        /// -999 marks an invalid scalar result in every numeric type.
        /// </summary>
        public const float InvalidScalarResultValueFloat = -999f;
        public const double InvalidScalarResultValueDouble = -999;


        public const int AmPmCurveFitOrder = 7;
        public const int AmAmCurveFitOrder = 7;

        /////////////////////////////////////////////////////////////////
        //Code for modifying QuickSync logic
        public const int BURST_SYNC_AUTO = 0;
        public const int BURST_SYNC_MAN = 1;
        public const int FRAME_SYNC_AUTO = 2;
        public const int FRAME_SYNC_MAN = 3;

        public const int TSC_ANY = 0;
        public const int TSC_MAN = 1;
        public const int TSC_POLAR_ANY = 2;
        public const int TSC_POLAR_MAN = 3;
        public const int TSC_NONE = 4;
        public const int RF_AMPLITUDE = 5;

        /// <summary>
        /// The selective variants accept more TSC errors during the sync search.
        /// </summary>
        public const int TSC_MAN_SELECTIVE = 6;//tolerate more TSC errors in sync search
        public const int TSC_POLAR_MAN_SELECTIVE = 7;

        /// tips: the PreCaliBurst pretriggering time used in fpga unit: 150us = 150e-6s
        public const double InternalPreTriggerTime = 0.150e-3;

        public const double INVALID_RESULT_VALUE = -999;
    }

    public class BebopError
    {
        // these errors are used as the error code returned, instead of "THE ERROR CODE DEFINED IN EACH MEASUREMENTS" 
        // The error code deifned in measapp will be hard coded in the corresponding script methods
        // If the modification is required, you need to go to all the relevent measBurst.cs of gsm onepath edge
        public const int BEBOP_GSM_ERROR_RC_NO_BURST									=	1000;
        public const int BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND								=	1001;
        public const int BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT								=	1002;
        public const int BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT				=   1003;
        public const int BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY							=   1004;
    }
}
