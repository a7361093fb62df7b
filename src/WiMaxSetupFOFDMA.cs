
/*
 * Adds default values for a fixed set of keys into an IVariables collection, using the key texts
 * from its nested NameStrings class. The static SetupParametersInVariables does this without an
 * instance, while an instance only keeps the IVariables it was built with.
 * ExpandableObjectConverter lets a property grid show an instance as an expandable node.
 */
namespace Agilent.SA.MAC
{
	//-----------------------------------------------
	// Class to set up Fofdma parameters
	// WiMaxSetupFOFDMA
	//-----------------------------------------------
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class WiMaxSetupFOFDMA
	{
		#region Variable Name Stuffs

		/// <summary>
		/// Several identifiers match BebopOfdmaEvmHandler.NameStrings, but ResLen, SrchLen and
		/// SubcarNum here hold free-text keys rather than fofdm-prefixed ones, so the two classes'
		/// constants are not interchangeable.
		/// </summary>
		public class NameStrings
		{
			public const string DataModFmt = "fofdmDataModFmt";
			public const string DataModSel = "fofdmDataModSel";
			public const string EqTraining = "fofdmEqTraining";
			public const string GuardInt = "fofdmGuardInt";
			public const string MeasInt = "fofdmMeasInt";
			public const string MeasOffset = "fofdmMeasOffset";
			public const string MirrorFreq = "fofdmMirrorFreq";
			public const string Normalized = "Normalized";
			public const string PulseSearchEnabled = "wmanOfdmaPulsSearchEnabled";
			public const string SymTimeAdj = "fofdmSymTimeAdj";
			public const string TrkAmp = "fofdmTrkAmp";
			public const string TrkPhase = "fofdmTrkPhase";
			public const string TrkTiming = "fofdmTrkTiming";
			public const string UseMcFilt = "fofdmUseMcFilt";
			public const string ResLen = "Result Length";
			public const string SrchLen = "Search Length";
			public const string SubcarNum = "Subcarrier Number";
		}


		protected IVariables m_Variables;
		public WiMaxSetupFOFDMA(IVariables vars)
		{
			m_Variables = vars;
		}

		/// <summary>
		/// Each call pairs a key with a default given as an enum member, a double, an integer or a
		/// boolean. A null vars fails on the first Add.
		/// </summary>
		public static void SetupParametersInVariables(IVariables vars)
		{
			vars.Add(NameStrings.DataModFmt, WiMaxVsaOFDMADataToneModFmt.QAM16);
			vars.Add(NameStrings.EqTraining, WiMaxVsaDigDemodFOFDMEqTraining.vsaDigDemodFOFDMEqTrainingChanEstData);
			vars.Add(NameStrings.GuardInt, 0.25);
			vars.Add(NameStrings.MeasInt, 60);
			vars.Add(NameStrings.MeasOffset, 0);
			vars.Add(NameStrings.MirrorFreq, false);
			vars.Add(NameStrings.Normalized, true);
			vars.Add(NameStrings.PulseSearchEnabled, true);
			vars.Add(NameStrings.ResLen, 60);
			vars.Add(NameStrings.SrchLen, 0.0048);
			vars.Add(NameStrings.SubcarNum, 1);
			vars.Add(NameStrings.SymTimeAdj, -3.125);
			vars.Add(NameStrings.TrkAmp, false);
			vars.Add(NameStrings.TrkPhase, true);
			vars.Add(NameStrings.TrkTiming, false);
			vars.Add(NameStrings.UseMcFilt, false);
		}
		#endregion
	}
}
