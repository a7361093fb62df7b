namespace Agilent.SA.MAC
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using Agilent.SA.InstInterfaces;
	using Agilent.SA.Instrument.Shared;
	using Agilent.SA.Instrument.SingleConnector;
	using Agilent.SA.MAC;
	using Agilent.SA.RathMath;
	using Agilent.SA.Utils;
	using Agilent.SA.Types;
	using Bebop;

	/// <summary> LseqPvtBebopHandler class: derived from LseqEdgeErrVecMagBebopHandlerBase
	/// To provide LseqEDGE Pvt measurement function</summary>
	internal class LseqPvtBebopHandler : LseqEdgeErrVecMagBebopHandlerBase
	{
		/// <summary> Class constructor.
		/// Creates an instance of the class.</summary>
		/// <param name="bebopServer">Bebop Server for this measurement.</param>
		public LseqPvtBebopHandler(bool isSync, IBebopServer bebopServer) : base(isSync, bebopServer)
		{
		}

		/// <summary>Construct variables by adding elements into variables container</summary>
		protected override void ConstructVariables()
		{
			// One array instance is shared by all three trace variables until each one is replaced
			// by a result. It only gives them a non-null value of the right type.
			float[] dummyTraceValues = new float[1];

			base.ConstructVariables();

			m_Variables.Add("ampmTimeSkewInSymbols", 0.0f);
			m_Variables.Add("TSC", 0);
			m_Variables.Add("symbolDroopRate", 0.0);
			m_Variables.Add("GSMT0V", dummyTraceValues);
			m_Variables.Add("tscIndexFoundV", dummyTraceValues);
			m_Variables.Add("estimatedRmsAmpV", dummyTraceValues);
			m_Variables.Add("resultCodeWordLengthOfNonTscSync", 0);
		}

		/// <summary> Used to store and communicate the EDGE 'A/M Time Skew In Symbols' parameter with the LSEQ Edge PvT measurement.</summary>
		[Category("Lseq Pvt Outputs")]
		public float AmpmTimeSkewInSymbols
		{
			get { return (float)m_Variables["ampmTimeSkewInSymbols"].Value; }
			set { m_Variables["ampmTimeSkewInSymbols"].Value = value; }
		}

		/// <summary> Used to store and communicate the EDGE 'Slot Training Sequence Code' parameter with the LSEQ Edge PvT measurement.</summary>
		[Category("Lseq Pvt Outputs")]
		public Int32 TSC
		{
			get { return (Int32)m_Variables["TSC"].Value; }
			set { m_Variables["TSC"].Value = value; }
		}

		/// <summary> Used to store and communicate the EDGE 'Symbol Droop Rate' parameter with the LSEQ Edge PvT measurement.</summary>
		[Category("Lseq Pvt Outputs")]
		public Double SymbolDroopRate
		{
			get { return (Double)m_Variables["symbolDroopRate"].Value; }
			set { m_Variables["symbolDroopRate"].Value = value; }
		}

		/// <summary> Used to store and communicate the EDGE 'GSM T0' trace parameter with the LSEQ Edge PvT measurement.</summary>
		[Category("Lseq Pvt Outputs")]
		public float[] GSMT0V
		{
			get { return m_Variables["GSMT0V"].Value as float[]; }
			set { m_Variables["GSMT0V"].Value = value; }
		}

		/// <summary> Used to store and communicate the EDGE 'TSC Index Found' trace parameter with the LSEQ Edge PvT measurement.</summary>
		[Category("Lseq Pvt Outputs")]
		public float[] TscIndexFoundV
		{
			get { return m_Variables["tscIndexFoundV"].Value as float[]; }
			set { m_Variables["tscIndexFoundV"].Value = value; }
		}

		/// <summary> Used to store and communicate the EDGE 'Estimated RMS Amp' trace parameter with the LSEQ Edge PvT measurement.</summary>
		[Category("Lseq Pvt Outputs")]
		public float[] EstimatedRmsAmpV
		{
			get { return m_Variables["estimatedRmsAmpV"].Value as float[]; }
			set { m_Variables["estimatedRmsAmpV"].Value = value; }
		}

		/// <summary> Used to store and communicate the EDGE 'Result CodeWord Length Of Non TSC Sync' parameter with the LSEQ Edge PvT measurement.</summary>
		[Category("Lseq Pvt Outputs")]
		public Int32 ResultCodeWordLengthOfNonTscSync
		{
			get { return (Int32)m_Variables["resultCodeWordLengthOfNonTscSync"].Value; }
			set { m_Variables["resultCodeWordLengthOfNonTscSync"].Value = value; }
		}

		/// <summary> Call this function to perform a measurement on the provided data.</summary>
		public override void EvmAnalysis()
		{
			Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "LseqPvtBebopHandler");
			base.EvmAnalysis();

			// In fast T0 mode only GSMT0 and two traces are refreshed. Skew, TSC, droop rate, RMS
			// amplitude and code word length keep their values from an earlier run.
			if ((bool)m_Variables["fastT0ModeFlag"].Value)
            {
				try
				{
					// The casts must match the types seeded in AddElementsOutputData: float, int,
					// double, or ManagedVector for traces. A mismatch throws and lands in the
					// catch below.
					m_Variables["GSMT0"].Value = (float)m_outputData["GSMT0"];
					m_Variables["GSMT0V"].Value = ((ManagedVector)m_outputData["GSMT0V"]).Data;
					m_Variables["tscIndexFoundV"].Value = ((ManagedVector)m_outputData["tscIndexFoundV"]).Data;
				}
				catch (System.Exception err)
				{
					// The exception is reported through a debug assert and not rethrown. Values
					// assigned before the failing line stay updated and the rest keep old values.
					AssertUtil.DebugAssert("EvmAnalysis", false, "An Exception is caught in EvmAnalysis", err.ToString(), null);
				}
            }
			else
			{
				try
				{
					// The assignments run in order, so a failure partway leaves a mix of new and
					// old results.
					m_Variables["ampmTimeSkewInSymbols"].Value = (float)m_outputData["ampmTimeSkewInSymbols"];
					m_Variables["TSC"].Value = (int)m_outputData["TSC"];
					m_Variables["symbolDroopRate"].Value = (double)m_outputData["symbolDroopRate"];
					m_Variables["GSMT0"].Value = (float)m_outputData["GSMT0"];
					m_Variables["GSMT0V"].Value = ((ManagedVector)m_outputData["GSMT0V"]).Data;
					m_Variables["tscIndexFoundV"].Value = ((ManagedVector)m_outputData["tscIndexFoundV"]).Data;
					m_Variables["estimatedRmsAmpV"].Value = ((ManagedVector)m_outputData["estimatedRmsAmpV"]).Data;
					m_Variables["resultCodeWordLengthOfNonTscSync"].Value = (int)m_outputData["resultCodeWordLengthOfNonTscSync"];
				}
				catch (System.Exception err)
				{
					// As in the fast path, the failure is not propagated, and the trace after this
					// block still runs.
					AssertUtil.DebugAssert("EvmAnalysis", false, "An Exception is caught in EvmAnalysis", err.ToString(), null);
				}
			}
			Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "LseqPvtBebopHandler");
		}

		/// <summary>Constructs elements in m_outputData</summary>
		protected override void AddElementsOutputData()
		{
			// The base entries are added first and these keys are appended to them. Every key read
			// in EvmAnalysis must be seeded either here or in the base.
			base.AddElementsOutputData();
			m_outputData.Add("ampmTimeSkewInSymbols", 0.0f);
			m_outputData.Add("TSC", 0);
			m_outputData.Add("symbolDroopRate", 0.0);
			// The traces start as empty ManagedVector objects, so the casts in EvmAnalysis succeed
			// even before the engine fills them.
			m_outputData.Add("GSMT0V", new ManagedVector());
			m_outputData.Add("tscIndexFoundV", new ManagedVector());
			m_outputData.Add("estimatedRmsAmpV", new ManagedVector());
			m_outputData.Add("resultCodeWordLengthOfNonTscSync", 0);
		}
	}
}
