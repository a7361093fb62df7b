/*
 * Declares what a completed analysis step reports: amplitude correction, cooperation method,
 * acquisition and step numbers, duration, averaging index and count, settable Variables, and
 * measurement lookup by bitmap.
 */
using Agilent.SA.MAC;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
	public interface IAnalysisStepCompletion : ILseqDescriptor, ILseqCooperated
	{
		#region Properties

		double AcqAmpCorr
		{
			get;
		}

		CooperationMethod AcqCooperationMethod
		{
			get;
		}

		int AcquisitionNumber
		{
			get;
		}

		double AcquisitionDuration
		{
			get;
		}

		int AnalysisStepNumber
		{
			get;
		}

		int AverageIndex
		{
			get;
		}

		int AverageCount
		{
			get;
		}

 		IVariables Variables
		{
			get;
			set;
		}

		#endregion

		#region Methods

		MeasurementDescriptorBase GetMeasurement(ListSequencerMeasBitMap desiredMeasurement);

		#endregion
	}
}
