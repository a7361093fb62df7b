using Agilent.SA.Types;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument.Shared;
using Agilent.Physics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// WCDMA IQAcqHandler util
    /// </summary>
    public class IQAcqHandlerUtilWcdma
    {
        /// <summary>
        /// internal pre-trigger value (Physics side)
        /// </summary>
        public const double INTERNAL_PRE_TRIGGER_VALUE = 0.00005;

        /// <summary>
        /// internal pre-trigger value (Physics side)
        /// </summary>
        public const double INTERNAL_PRE_TRIGGER_VALUE_LEGACY = 0.000016;
        
        /// <summary>
        /// video decimation value (DSP side)
        /// </summary>
		public const int VIDEO_DECIMATION_VALUE = 2;

        /// <summary>
        /// All members are constants or static, so an instance holds no state.
        /// </summary>
        public IQAcqHandlerUtilWcdma()
        {
            
        }

        
        /// <summary>
        /// Initialize WCDMA Demod measurement settings.
        /// </summary>
        /// <param name="parameters"></param>
        public static void InitializeMeasSettings(IVariables parameters)
        {
            // (Physics+DSP)
            parameters["SampleTime"].Value = 1.0 / WcdmaDemodCommon.DEFAULT_SAMPLING_RATE;
            // (DSP)
            parameters["IFBW"].Value = 6e6;
        }
    }
}
