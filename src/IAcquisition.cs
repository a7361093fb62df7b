/*
 * Declares read-only acquisition data for a list-sequencer step: radio standard, mode interface,
 * frequency, required sample interval and IF bandwidth.
 */
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{

	/// <summary>
	/// Gets the acquisition parameters.
	/// </summary>
	public interface IAcquisition : ILseqDescriptor, ILseqCooperated
	{
		ListSequencerRadioStandard RadioStandard
		{
			get;
		}

		ModeInterfaceBase AcqModeInterface
		{
			get;
		}

		double Frequency
		{
			get;
		}

		double SampleIntervalRequired
		{
			get;
		}

		double IFBWRequired
		{
			get;
		}
	}
}
