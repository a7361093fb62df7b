using Agilent.SA.InstInterfaces;
using Bebop;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

namespace Agilent.SA.MAC
	{
	/// <summary>
	/// Handler for GSM phase and frequency error results. Each result is kept under the same key in
	/// m_Variables, in m_outputData and in NameStrings, so a renamed key has to change in all three
	/// places.
	/// </summary>
	public class LseqGMSKPferBebopHandler : LseqGMSKBebopHandlerBase
		{

		/// -----------------------------------------------------------------------------
		/// <summary>
		/// The function initializes the specific class members
		/// </summary>
		/// <param name="bebopServer">Bebop server</param>
		/// -----------------------------------------------------------------------------
		public LseqGMSKPferBebopHandler(IBebopServer bebopServer)
			: base(bebopServer)
			{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "LseqGMSKPferBebopHandler", "LseqGMSKPferBebopHandler");
			}


		#region Public Functions
		/// -----------------------------------------------------------------------------
		/// <summary>
		/// This function creates the contents for m_Variables.
		/// </summary>
		/// -----------------------------------------------------------------------------
		protected override void ConstructVariables()
			{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "LseqGMSKPferBebopHandler");

			// The base variables are added first. Adding a key that the base already holds would
			// make the Add calls below throw.
			base.ConstructVariables();

			// return values from BebopInterface.getPferResults()
			m_Variables.Add("peakPhase", (float)0);
			m_Variables.Add("peakPhasePosition", (float)0);
			m_Variables.Add("frequencyError", (float)0);
			m_Variables.Add("iqOffset", (float)0);
			m_Variables.Add("rmsPhase", (float)0);
			m_Variables.Add("GSMT0", (float)0);
			// TSC is boxed as an int and the other results as floats. The property getters and the
			// reset must cast to these same types, or unboxing throws InvalidCastException.
			m_Variables.Add("TSC", 0);
			}


		/// -----------------------------------------------------------------------------
		/// <summary>
		/// This function adds the keys for the Hashtable m_outputData with zero for values.
		/// </summary>
		/// -----------------------------------------------------------------------------
		protected override void AddElementsOutputData()
			{
			// The table is cleared first so that calling this again does not throw on duplicate
			// keys.
			m_outputData.Clear();
			// return values from BebopInterface.getPferResults()
			m_outputData.Add("peakPhase", (float)0);
			m_outputData.Add("peakPhasePosition", (float)0);
			m_outputData.Add("frequencyError", (float)0);
			m_outputData.Add("iqOffset", (float)0);
			m_outputData.Add("rmsPhase", (float)0);
			m_outputData.Add("GSMT0", (float)0);
			m_outputData.Add("TSC", 0);
			}


		/// -----------------------------------------------------------------------------
		/// <summary>
		/// This function handles common startup processing.
		/// </summary>
		/// -----------------------------------------------------------------------------
		protected override void ExecuteTask()
			{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "LseqGMSKPferBebopHandler");

			// The base run fills m_outputData, so the copies below must come after it. If a key is
			// missing from m_outputData the indexer returns null, and the typed property getters
			// then throw.
			base.ExecuteTask();
			if (m_error != 0)
				{
				ResetBebopTracesAndScalarResults();
				}
			else
				{
				// extract output values
				m_Variables["rmsPhase"].Value = m_outputData["rmsPhase"];
				m_Variables["peakPhase"].Value = m_outputData["peakPhase"];
				m_Variables["peakPhasePosition"].Value = m_outputData["peakPhasePosition"];
				m_Variables["frequencyError"].Value = m_outputData["frequencyError"];
				m_Variables["iqOffset"].Value = m_outputData["iqOffset"];
				m_Variables["GSMT0"].Value = m_outputData["GSMT0"];
				m_Variables["TSC"].Value = m_outputData["TSC"];
				}
			// Completion is signalled only after every result has been copied or reset, so
			// listeners never see a partial set.
			OnCompleted();
			}
		/// <summary>
		/// Prepare and install Bebop source variables.  Invoke Bebop.BebopInterface.setDtnDataSource.
		/// </summary>
		public override void ApplyBebopInputs()
			{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "LseqGMSKPferBebopHandler");

			// call the base class implementation
			base.ApplyBebopInputs();
			}

		/// <summary>
		/// Clear bebop data when pfer handler execution failed.
		/// </summary>
		protected void ResetBebopTracesAndScalarResults()
			{
			// Each zero keeps the boxed type the properties unbox: float for every value except
			// TSC, which stays an int.
			m_Variables["rmsPhase"].Value = (float)0;
			m_Variables["peakPhase"].Value = (float)0;
			m_Variables["peakPhasePosition"].Value = (float)0;
			m_Variables["frequencyError"].Value = (float)0;
			m_Variables["iqOffset"].Value = (float)0;
			m_Variables["GSMT0"].Value = (float)0;
			m_Variables["TSC"].Value = 0;
			}
		#endregion Public Functions

		#region Public Properties

		[Category("Bebop Pfer Handler Results")]
		public float RmsPhaseError { get { return (float)m_Variables["rmsPhase"].Value; } }

		[Category("Bebop Pfer Handler Results")]
		public float PeakPhaseError { get { return (float)m_Variables["peakPhase"].Value; } }

		[Category("Bebop Pfer Handler Results")]
		public float PeakPhasePosition { get { return (float)m_Variables["peakPhasePosition"].Value; } }

		[Category("Bebop Pfer Handler Results")]
		public float FrequencyError { get { return (float)m_Variables["frequencyError"].Value; } }

		[Category("Bebop Pfer Handler Results")]
		public float IqOffset { get { return (float)m_Variables["iqOffset"].Value; } }

		[Category("Bebop Pfer Handler Results")]
		public float T0OffsetPoints { get { return (float)m_Variables["GSMT0"].Value; } }

		[Category("Bebop Pfer Handler Results")]
		public int DetectedTsc { get { return (int)m_Variables["TSC"].Value; } }

		#endregion Public Properties

		/// <summary>
		/// Defines the value strings for the left-hand side parameter strings.
		/// </summary>
		public new class NameStrings : LseqGMSKBebopHandlerBase.NameStrings
			{
			/// <summary>
			/// The key strings must match the keys added in ConstructVariables and
			/// AddElementsOutputData.
			/// </summary>
			public const string LseqGMSKPferBebopHandler = "LseqGMSKPferBebopHandler";
			#region "N-Read-Only" parameters

			// return values from BebopInterface.getPferResults()
			public const string RmsPhaseError = "rmsPhase";
			public const string PeakPhaseError = "peakPhase";
			public const string PeakPhasePosition = "peakPhasePosition";
			public const string FrequencyError = "frequencyError";
			public const string IqOffset = "iqOffset";
			public const string T0OffsetPoints = "GSMT0";
			public const string TSC = "TSC";
			#endregion
			}
		}
	}
