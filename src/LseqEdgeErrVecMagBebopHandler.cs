/*
 * Collects EDGE modulation results from Bebop into the handler's variables, using the same base as
 * the BER handler. ConstructVariables and AddElementsOutputData register the same fifteen result
 * keys in the variable table and the output table, each appended after the base entries. After the
 * base analysis runs, EvmAnalysis copies values from the output table into the variables. In fast
 * T0 mode it copies only GSMT0; otherwise it copies all fifteen results plus GSMT0. The typed
 * properties unbox each variable with the type its default was created with.
 */
using System;
using System.Diagnostics;
using Agilent.SA.Utils;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// This class implements the Bebop driver interface
    /// to provide EDGE results.No need to pass back all the data, just the statistical results
	/// </summary>
	internal class LseqEdgeErrVecMagBebopHandler : LseqEdgeErrVecMagBebopHandlerBase
	{
		#region Construct / Destruct
		/// <summary>
		/// Constructor - initializes the class object
		/// </summary>		
		/// <param name="isSync">true for sync, false for fast</param>
		/// <param name="bebopServer">Reference to the server providing the interface to Bebop</param>
		public LseqEdgeErrVecMagBebopHandler(bool isSync, IBebopServer bebopServer) : base (isSync, bebopServer)
		{
		}
		#endregion

		#region Operations
        /// <summary>
        /// Add EVM specific parameters to lookup table
        /// </summary>
        protected override void ConstructVariables()
        {
            // The base entries come first, and each of these fifteen keys has a twin in
            // AddElementsOutputData. The literal type of each default (float, int or double) is
            // the type the matching property and EvmAnalysis cast to.
            base.ConstructVariables();

            // ampmTimeSkewInSymbols is the only float among these results; TSC, symbolPeakEVMIndex
            // and resultCodeWordLengthOfNonTscSync are int, and the rest are double.
            m_Variables.Add("ampmTimeSkewInSymbols", (float)0.0);
            m_Variables.Add("TSC", 0);
            m_Variables.Add("symbolRmsPhaseError", 0.0);
            m_Variables.Add("symbolDroopRate", 0.0);
            m_Variables.Add("symbolIQOffset", 0.0);
            m_Variables.Add("symbolPeakEVM", 0.0);
            m_Variables.Add("symbolPeakPhaseError", 0.0);
            m_Variables.Add("ninetyFifthPercentileEVM", 0.0);
            m_Variables.Add("symbolRmsEVM", 0.0);
            m_Variables.Add("symbolRmsMagnitudeError", 0.0);
            m_Variables.Add("symbolRmsFrequencyError", 0.0);
            m_Variables.Add("symbolPeakEVMIndex", 0);
            m_Variables.Add("resultCodeWordLengthOfNonTscSync", 0);
            m_Variables.Add("symbolGainImbalance", 0.0);
            m_Variables.Add("symbolQuadError", 0.0);
        }

        /// <summary>
        /// Add these to the output parameters before the data is sent back from Bebop
        /// </summary>
        protected override void AddElementsOutputData()
        {
            // Unlike the BER handler, this keeps the base output entries and appends to them, so
            // the output table holds the base keys plus these fifteen.
            base.AddElementsOutputData();
            m_outputData.Add("ampmTimeSkewInSymbols", (float)0.0);
            m_outputData.Add("TSC", 0);
            m_outputData.Add("symbolRmsPhaseError", 0.0);
            m_outputData.Add("symbolDroopRate", 0.0);
            m_outputData.Add("symbolIQOffset", 0.0);
            m_outputData.Add("symbolPeakEVM", 0.0);
            m_outputData.Add("symbolPeakPhaseError", 0.0);
            m_outputData.Add("ninetyFifthPercentileEVM", 0.0);
            m_outputData.Add("symbolRmsEVM", 0.0);
            m_outputData.Add("symbolRmsMagnitudeError", 0.0);
            m_outputData.Add("symbolRmsFrequencyError", 0.0);
            m_outputData.Add("symbolPeakEVMIndex", 0);
            m_outputData.Add("resultCodeWordLengthOfNonTscSync", 0);
            m_outputData.Add("symbolGainImbalance", 0.0);
            m_outputData.Add("symbolQuadError", 0.0);
        }

        /// <summary>
        /// Retrieves calculated EVM data from Bebop output data structure
        /// </summary>
		public override void EvmAnalysis()
		{
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "LseqEdgeErrVecMagBebopHandler");
            base.EvmAnalysis();
            // fastT0ModeFlag and GSMT0 are read here but never added in this class, so their
            // entries must already exist. In fast T0 mode the fifteen results keep whatever values
            // they held before.
            if ((bool)m_Variables["fastT0ModeFlag"].Value)
            {
                try
                {
                    // A missing key, or a value that is not a boxed float, throws here. The
                    // exception is caught and reported through a debug assertion instead of
                    // reaching the caller.
                    m_Variables["GSMT0"].Value = (float)(m_outputData["GSMT0"]);
                }
                catch (Exception e)
                {
                    AssertUtil.DebugAssert("EvmAnalysis", false,
                        "An Exception is caught in EvmAnalysis",
                        e.ToString());
                }
            }
            else
            {
                try
                {
                    // The copies run in order. If one fails, for example symbolDroopRate is not a
                    // boxed double, the three results above it already hold new values and the
                    // rest keep the old ones.
                    m_Variables["ampmTimeSkewInSymbols"].Value = (float)(m_outputData["ampmTimeSkewInSymbols"]);
                    m_Variables["TSC"].Value = (int)(m_outputData["TSC"]);
                    m_Variables["symbolRmsPhaseError"].Value = (double)(m_outputData["symbolRmsPhaseError"]);
                    m_Variables["symbolDroopRate"].Value = (double)(m_outputData["symbolDroopRate"]);
                    m_Variables["symbolIQOffset"].Value = (double)(m_outputData["symbolIQOffset"]);
                    m_Variables["symbolPeakEVM"].Value = (double)(m_outputData["symbolPeakEVM"]);
                    m_Variables["symbolPeakPhaseError"].Value = (double)(m_outputData["symbolPeakPhaseError"]);
                    // GSMT0 is refreshed in full mode as well, so both modes leave it current.
                    m_Variables["GSMT0"].Value = (float)(m_outputData["GSMT0"]);
                    m_Variables["ninetyFifthPercentileEVM"].Value = (double)(m_outputData["ninetyFifthPercentileEVM"]);
                    m_Variables["symbolRmsEVM"].Value = (double)(m_outputData["symbolRmsEVM"]);
                    m_Variables["symbolRmsMagnitudeError"].Value = (double)(m_outputData["symbolRmsMagnitudeError"]);
                    m_Variables["symbolRmsFrequencyError"].Value = (double)(m_outputData["symbolRmsFrequencyError"]);
                    m_Variables["symbolPeakEVMIndex"].Value = (int)(m_outputData["symbolPeakEVMIndex"]);
                    m_Variables["resultCodeWordLengthOfNonTscSync"].Value = (int)(m_outputData["resultCodeWordLengthOfNonTscSync"]);
                    m_Variables["symbolGainImbalance"].Value = (double)(m_outputData["symbolGainImbalance"]);
                    m_Variables["symbolQuadError"].Value = (double)(m_outputData["symbolQuadError"]);
                }
                catch (Exception e)
                {
                    AssertUtil.DebugAssert("EvmAnalysis", false,
                        "An Exception is caught in EvmAnalysis",
                        e.ToString());
                }
            }
            // The end trace is written in both modes and after a caught exception, since the catch
            // blocks do not rethrow.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "LseqEdgeErrVecMagBebopHandler");
		}
		#endregion

		#region Public properties

        /// <summary>
        /// Get/Set for Ampm Time Skew In Symbols
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public float AmpmTimeSkewInSymbols
        {
            // The getter unboxes as float to match the float default. A value set here is replaced
            // by the next EvmAnalysis unless fast T0 mode is on.
            get { return (float)m_Variables["ampmTimeSkewInSymbols"].Value; }
            set { m_Variables["ampmTimeSkewInSymbols"].Value = value; }
        }

        /// <summary>
        /// Get/Set for TSC
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public int TSC
        {
            // TSC is int in both tables; a value of another type fails the cast in EvmAnalysis and
            // leaves this property unchanged.
            get { return (int)m_Variables["TSC"].Value; }
            set { m_Variables["TSC"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol Rms Phase Error
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolRmsPhaseError
        {
            // The double properties that follow work the same way: the 0.0 default boxes a double,
            // so the getter cast holds as long as EvmAnalysis stores doubles.
            get { return (double)m_Variables["symbolRmsPhaseError"].Value; }
            set { m_Variables["symbolRmsPhaseError"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol Droop Rate
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolDroopRate
        {
            get { return (double)m_Variables["symbolDroopRate"].Value; }
            set { m_Variables["symbolDroopRate"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol IQ Offset
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolIQOffset
        {
            get { return (double)m_Variables["symbolIQOffset"].Value; }
            set { m_Variables["symbolIQOffset"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol Peak EVM
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolPeakEVM
        {
            get { return (double)m_Variables["symbolPeakEVM"].Value; }
            set { m_Variables["symbolPeakEVM"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol Peak Phase Error
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolPeakPhaseError
        {
            get { return (double)m_Variables["symbolPeakPhaseError"].Value; }
            set { m_Variables["symbolPeakPhaseError"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Ninety Fifth Percentile EVM
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double NinetyFifthPercentileEVM
        {
            get { return (double)m_Variables["ninetyFifthPercentileEVM"].Value; }
            set { m_Variables["ninetyFifthPercentileEVM"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol RmsEVM
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolRmsEVM
        {
            get { return (double)m_Variables["symbolRmsEVM"].Value; }
            set { m_Variables["symbolRmsEVM"].Value = value; }
        }
        /// <summary>
        /// Get/Set for Symbol Rms Magnitude Error
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolRmsMagnitudeError
        {
            get { return (double)m_Variables["symbolRmsMagnitudeError"].Value; }
            set { m_Variables["symbolRmsMagnitudeError"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol Rms Frequency Error
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolRmsFrequencyError
        {
            get { return (double)m_Variables["symbolRmsFrequencyError"].Value; }
            set { m_Variables["symbolRmsFrequencyError"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol Peak EVM Index
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public int SymbolPeakEVMIndex
        {
            // The index is int, unlike the double EVM values around it, so it must be stored as an
            // int to unbox here.
            get { return (int)m_Variables["symbolPeakEVMIndex"].Value; }
            set { m_Variables["symbolPeakEVMIndex"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Result Code Word Length Of Non Tsc Sync
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public int ResultCodeWordLengthOfNonTscSync
        {
            // This is int in both tables like TSC, and it is copied only outside fast T0 mode.
            get { return (int)m_Variables["resultCodeWordLengthOfNonTscSync"].Value; }
            set { m_Variables["resultCodeWordLengthOfNonTscSync"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol Gain Imbalance
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolGainImbalance
        {
            get { return (double)m_Variables["symbolGainImbalance"].Value; }
            set { m_Variables["symbolGainImbalance"].Value = value; }
        }

        /// <summary>
        /// Get/Set for Symbol Quad Error
        /// </summary>
        [System.ComponentModel.Category("Lseq EdgeEvm Outputs")]
        public double SymbolQuadError
        {
            get { return (double)m_Variables["symbolQuadError"].Value; }
            set { m_Variables["symbolQuadError"].Value = value; }
        }
		#endregion
	}
}
