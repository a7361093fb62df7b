using System;
using System.Linq;
using Agilent.SA.GPSA;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Agilent.SAPhysics.Interfaces5;

//------------------------------------------------------------------------------------------------------//
// LseqSpectrumCooperation: Constant and Enum used by LseqSpectrum 
//------------------------------------------------------------------------------------------------------//

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Constants for count and min limit used Cooperation.
    /// </summary>
    public class CooperationConstant
    {
        /// <summary>
        /// Maximum cooperated counts for LseqSpectrum
        /// </summary>
        public const int MAX_COOPERATED_COUNT_FOR_SPAN = 11;

        /// <summary>
        /// Maximum cooperated counts for MaxInputLevelOptimizer with RangeAll.
        /// </summary>
        public const int MAX_COOPERATED_COUNT_FOR_RANGE = 2;

        /// <summary>
        /// Maximum cooperated counts for TwoAcquisitionAlgorithm.
        /// </summary>
        public const int MAX_COOPERATED_COUNT_FOR_SWMIMO = 3;

        /// <summary>
        /// Minimum Peak Power for RangeAll, since we are only cooperate fore nearby input level.
        /// If measured for min input, trig level is reduced from -25 dB to -55db. We need a new min limit, and it needs to be lower than -55dB
        /// You can observe this case in 36902 test 1c, FLO 0.8GHz, 1.985e9 centre, and -1.0dBm peak input level, -13.6dBm avg power
        /// The digitizer levels are -26.9dBFS peak, -83dBFS avg power (this happens after downconverting with the attens & preamp)  
        /// Solution: modified to -40dBm.
        /// </summary>
        public const double MIN_PEAK_POWER_FOR_RANGE = -40;

        /// <summary>
        /// Trigger level for Min Peak Power.
        /// </summary>
        public const double TRIGGER_LEVEL_FOR_MIN_PEAK_POWER = -55;

        /// <summary>
        /// Minimum expected power for cooperating the range if the power percentile does not meet requirements.
        /// </summary>
        public const double MIN_EXPECTED_POWER_FOR_RANGE = -70;

    }
}
