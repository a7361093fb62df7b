/*
 * Lists what an ACLR engine reads from its user: name-keyed channel power engines, parameter and
 * RRC filter tables, frequencies, acquired trace, fast-power results, reference settings, and a
 * per-engine IsDone check.
 */
using System.Collections;
using System.Collections.Generic;

using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	public interface IAclrCalcEngineUser : INamedComponent
	{
		Dictionary<string, IChannelPowerEngine> ChannelPowerEngines { get; }

		Hashtable ChannelParametersTable { get; }
		Hashtable RrcFilterEngines { get; }

		double CenterFrequency { get; }
		double CurrentFrequency { get; }

		IArraySegmentExWrapper<float> AcquisitionTrace { get; }

		double[] FastPowerMeasurements { get; }

		int NumValidPoints { get; }

		bool ReferenceAutoMode { get; }
		double PowerReference { get; }
		AclrPowerRefTypeSelection PowerRefType { get; }
		double PsdReference { get; }

		bool IsDone(IChannelPowerEngine channelPowerEngine);
	}
}
