

/*
 * Abstract base for GSM measurement interfaces that passes the measurement type, and optionally a
 * radio standard string, to MeasInterfaceBase. It holds no logic, only protected tail-bit strings
 * for subclasses.
 */
namespace Agilent.SA.MAC.Sequencer
{
	public abstract class GsmCommonMeasInterface : MeasInterfaceBase
	{
		#region Constructors
        /// <summary>
        /// Constructor. Note that part of MeasInterface
        /// </summary>
        public GsmCommonMeasInterface(Agilent.SA.Types.ListSequencerMeasBitMap measType) : base (measType)
        {
        }
        public GsmCommonMeasInterface(string radioStd, Agilent.SA.Types.ListSequencerMeasBitMap measType) : base (radioStd, measType)
        {
        }

		#endregion
    
        #region Data Members

        /// <summary>
        /// Each modulation and burst kind has two identical all-'1' strings; the lengths are 9 for
        /// NB8PSK, 12 for NB16QAM and HBQPSK, 15 for NB32QAM, 16 for HB16QAM, and 20 for HB32QAM.
        /// </summary>
        protected string m_tailBitsStr_NB8PSK_1 = "111111111";
        protected string m_tailBitsStr_NB8PSK_2 = "111111111";


        protected string m_tailBitsStr_NB16QAM_1 = "111111111111";
        protected string m_tailBitsStr_NB16QAM_2 = "111111111111";


        protected string m_tailBitsStr_NB32QAM_1 = "111111111111111";
        protected string m_tailBitsStr_NB32QAM_2 = "111111111111111";


        protected string m_tailBitsStr_HBQPSK_1 = "111111111111";
        protected string m_tailBitsStr_HBQPSK_2 = "111111111111";


        protected string m_tailBitsStr_HB16QAM_1 = "1111111111111111";
        protected string m_tailBitsStr_HB16QAM_2 = "1111111111111111";

        protected string m_tailBitsStr_HB32QAM_1 = "11111111111111111111";
        protected string m_tailBitsStr_HB32QAM_2 = "11111111111111111111";
        #endregion
    }
}
