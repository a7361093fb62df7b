/*
 * Pairs an ACLR engine with its user and holds the power-reference type, plus index, power and PSD
 * for a reference carrier and for the leftmost and rightmost ones.
 */
namespace Agilent.SA.MAC
{
	public interface IAclrCalcSetupAssistant
	{
		IAclrCalcEngineUser User { get; set; }
		IAclrCalcEngine Engine { get; set; }

		AclrPowerRefTypeSelection PowerRefType { get; set; }

		int ReferenceCarrierIndex { get; set; }
		double ReferenceCarrierPower { get; set; }
		double ReferenceCarrierPsd { get; set; }

		int LeftmostReferenceCarrierIndex { get; set; }
		double LeftmostReferenceCarrierPower { get; set; }
		double LeftmostReferenceCarrierPsd { get; set; }

		int RightmostReferenceCarrierIndex { get; set; }
		double RightmostReferenceCarrierPower { get; set; }
		double RightmostReferenceCarrierPsd { get; set; }

		void CalculateChannelPowerFastPowerMethod();
		void CalculateChannelPowerIbwMethod();
		/// <summary>
		/// isSync is optional and defaults to false, so calls without an argument pass false.
		/// </summary>
		void SetupAclrEngineIbwMethod(bool isSync = false);
	}
}
