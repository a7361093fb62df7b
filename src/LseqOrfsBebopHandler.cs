/*
 * Adds a "GSMT0V" float vector output to the edge EVM Bebop handler. ConstructVariables registers
 * the variable, and AddElementsOutputData adds a ManagedVector slot to the output data.
 * EvmAnalysis runs the base analysis, then copies GSMT0 and the GSMT0V vector's Data from the
 * output data into the variables.
 */
using System.ComponentModel;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Bebop;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Bebop handler for the LSEQ ORFS Measurement
	/// </summary>
	class LseqOrfsBebopHandler : LseqEdgeErrVecMagBebopHandlerBase
	{
		public LseqOrfsBebopHandler(bool isSync, IBebopServer bebopServer)
			: base(isSync, bebopServer)
		{
		}

		/// <summary>
		/// Construct Input/Output Variables
		/// </summary>
		protected override void ConstructVariables()
		{
			float[] tempT0Vector = new float[1];
			base.ConstructVariables();
			// The one-element array is only a placeholder until EvmAnalysis replaces it with the
			// vector's Data.
			m_Variables.Add("GSMT0V", tempT0Vector);    // float [N]
		}

		#region Outputs
		[Category("Lseq Orfs Outputs")]
		public float[] GSMT0V
		{
			get
			{
				// Returns null if the stored value is not a float[].
				return m_Variables["GSMT0V"].Value as float[];
			}
			set
			{
				this.m_Variables["GSMT0V"].Value = value;
			}
		}
		#endregion

		/// <summary>
		/// Override it if user wants to process EVM data after the datapump gets EVM data
		/// </summary>
		public override void EvmAnalysis()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "LseqOrfsBebopHandler");

			base.EvmAnalysis();

			if ((bool)m_Variables["fastT0ModeFlag"].Value)
			{
				try
				{
					// If either cast fails, the catch reports it through DebugAssert and skips the
					// remaining copy, so GSMT0V keeps its previous value.
					m_Variables["GSMT0"].Value = (float)m_outputData["GSMT0"];
					m_Variables["GSMT0V"].Value = ((ManagedVector)m_outputData["GSMT0V"]).Data;
				}
				catch (System.Exception ex)
				{
					AssertUtil.DebugAssert("EvmAnalysis", false, "An Exception is caught in EvmAnalysis", ex.ToString());
				}
			}
			else
			{
				try
				{
					m_Variables["GSMT0"].Value = (float)m_outputData["GSMT0"];
					m_Variables["GSMT0V"].Value = ((ManagedVector)m_outputData["GSMT0V"]).Data;
				}
				catch (System.Exception ex)
				{
					AssertUtil.DebugAssert("EvmAnalysis", false, "An Exception is caught in EvmAnalysis", ex.ToString());
				}
			}
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "LseqOrfsBebopHandler");
		}

		protected override void AddElementsOutputData()
		{
			base.AddElementsOutputData();
			// The cast in EvmAnalysis expects a ManagedVector under this key.
			m_outputData.Add("GSMT0V", new ManagedVector());
		}
	}
}
