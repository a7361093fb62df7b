/*
 * Exposes an ACLR engine's reference-power keeper, its read/write results table, and carrier
 * totals.
 */
using System.Collections;

namespace Agilent.SA.MAC
{
	public interface IAclrCalcEngine : IMac, INamedComponent
	{
		IAcpReferencePowerKeeper ReferencePowerKeeper { get; }

		ArrayList ChannelResultsTable
		{
			get;
			set;
		}

		double TotalCarrierPower { get; }

		double TotalCarrierPSD { get; }

	}
}
