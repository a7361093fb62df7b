using System.Linq;
using System.ComponentModel;
using System;
using System.Diagnostics;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Instrument.SingleConnector;
using Agilent.SA.Physics.GMSK;
using Agilent.SA.MAC;
using Agilent.SA.RathMath;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Bebop;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// This class is the Lseq GSM Ber Handler, which will receive I/Q data from user, analyze
	/// the data and return analysis results, including bit errors, number of tested bits, etc.
	/// </summary>
    public class LseqGsmBerBebopHandler : LseqGMSKBebopHandlerBase
    {
		/// <summary>
		/// Class constructor.
		/// Creates an instance of the class.
		/// </summary>
		/// <param name="bebopServer">Bebop Server for this measurement.</param>
		public LseqGsmBerBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
            Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "LseqGsmBerBebopHandler", "LseqGsmBerBebopHandler");
        }

		/// <summary>
		/// Constructs variables by adding elements into variables container.
		/// </summary>
		protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "LseqGsmBerBebopHandler");

            base.ConstructVariables();

            m_Variables.Add(NameStrings.LoopbackMode, 2);
            m_Variables.Add(NameStrings.BitPatternID1, null);
            m_Variables.Add(NameStrings.BitPatternID2, null);
            m_Variables.Add(NameStrings.BitPatternID3, null);
            m_Variables.Add(NameStrings.BitPatternID4, null);
            m_Variables.Add(NameStrings.BER, 0.0f);
            m_Variables.Add(NameStrings.NumberOfTestedBits, 0);
            m_Variables.Add(NameStrings.NumberOfFailedBits, 0);
            m_Variables.Add(NameStrings.MatchingPatternID, 0);

			//adding lookup element into hashtable
			if (!m_parameterDataLastlook.ContainsKey(NameStrings.LoopbackMode))
			{
				// The seed of 2 must equal the LoopbackMode default added above, or the first
				// IsInitNeeded check would always report a change.
				m_parameterDataLastlook.Add(NameStrings.LoopbackMode, 2);
			}
			if (!m_parameterDataLastlook.ContainsKey(NameStrings.BitPatternID1))
			{
				m_parameterDataLastlook.Add(NameStrings.BitPatternID1, null);
			}
			if (!m_parameterDataLastlook.ContainsKey(NameStrings.BitPatternID2))
			{
				m_parameterDataLastlook.Add(NameStrings.BitPatternID2, null);
			}
			if (!m_parameterDataLastlook.ContainsKey(NameStrings.BitPatternID3))
			{
				m_parameterDataLastlook.Add(NameStrings.BitPatternID3, null);
			}
			if (!m_parameterDataLastlook.ContainsKey(NameStrings.BitPatternID4))
			{
				m_parameterDataLastlook.Add(NameStrings.BitPatternID4, null);
			}
        }
		protected override void AddElementsOutputData()
		{
			// Clearing first lets this run more than once without adding duplicate keys. The
			// seeded types (float, then int) are what ExecuteTask passes through.
			m_outputData.Clear();

			m_outputData.Add(NameStrings.BER, 0.0f);
			m_outputData.Add(NameStrings.NumberOfTestedBits, 0);
			m_outputData.Add(NameStrings.NumberOfFailedBits, 0);
			m_outputData.Add(NameStrings.MatchingPatternID, 0);
		}
		protected override void ExecuteTask()
		{
			Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "LseqGsmBerBebopHandler");
			base.ExecuteTask();

            // On any error all four results are forced to zero, so a caller never sees stale or
            // partial values from an earlier run.
            if (m_error != 0)
            {
                m_Variables[NameStrings.BER].Value = (float)0;
                m_Variables[NameStrings.NumberOfTestedBits].Value = 0;
                m_Variables[NameStrings.NumberOfFailedBits].Value = 0;
                m_Variables[NameStrings.MatchingPatternID].Value = 0;
            }
            else
            {
                // These values are copied as whatever types the engine put in the output data. The
                // result properties cast them back to Single and Int32, so the stored types must
                // stay the same.
                m_Variables[NameStrings.BER].Value = m_outputData[NameStrings.BER];
                m_Variables[NameStrings.NumberOfTestedBits].Value = m_outputData[NameStrings.NumberOfTestedBits];
                m_Variables[NameStrings.NumberOfFailedBits].Value = m_outputData[NameStrings.NumberOfFailedBits];
                m_Variables[NameStrings.MatchingPatternID].Value = m_outputData[NameStrings.MatchingPatternID];
            }
            // OnCompleted runs on both paths, so completion is signalled even after an error.
            OnCompleted();

		}

        public override void PrepareResources()
        {
            m_applyBebopInputNeeded = true;
            // Parameter data is fetched from the engine only once, while the container is still
            // empty. Later calls reuse it and only set the apply flag.
            if (m_parameterData.Count == 0)
            {
                //The mediator and measurement names are hard coded here since they shouldn't
                //change.  If they do change this line would have to be updated.
                // Individual measurements need to call "BebopInterface.getParameterData" to populate the parameterData 
                BebopInterface.setMediator("GSM");
                BebopInterface.setMeasurement("BER");
                m_noError = BebopInterface.getParameterData(m_parameterData, true);
            }
        }
        public override void ApplyBebopInputs()
        {
            Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "LseqGsmBerBebopHandler");

            base.ApplyBebopInputs();

            // The vectors are rebuilt on every apply, even when the measurement has been aborted.
            // Only sending them to the engine is skipped.
            m_parameterData[NameStrings.BitPatternID1] = GetBitPatternIDVector(BitPatternID1);
            m_parameterData[NameStrings.BitPatternID2] = GetBitPatternIDVector(BitPatternID2);
            m_parameterData[NameStrings.BitPatternID3] = GetBitPatternIDVector(BitPatternID3);
            m_parameterData[NameStrings.BitPatternID4] = GetBitPatternIDVector(BitPatternID4);

            if (!m_aborted)
            {
                // init must come after setParameterData: reordering them would leave errors raised
                // while setting parameters in place.
                m_noError = BebopInterface.setParameterData(m_parameterData);
                //Put Bebop in to initialized mode to clear out any errors generated while these parameters were set.
                m_noError = BebopInterface.init();
            }
        }
        private ManagedBitVector GetBitPatternIDVector(bool[] bitPatternIDArray)
        {
            ManagedBitVector bitPatternBitVector = new ManagedBitVector();
            // Each bool is one code word, so Length equals the number of bits. For example, a
            // 26-element array gives Length 26.
            bitPatternBitVector.CodeWordLength = 1;
            bitPatternBitVector.Data = bitPatternIDArray;
            // A null pattern is sent as an empty vector of length 0 rather than failing. Data
            // still holds the null.
            if (bitPatternIDArray == null)
            {
                bitPatternBitVector.Length = 0;
            }
            else
            {
                bitPatternBitVector.Length = bitPatternIDArray.Length;
            }
            return bitPatternBitVector;
        }

		protected override void InitBebopInterface()
		{
			if (BebopInterface != null)
			{
				BebopInterface.setMediator("GSM");
				BebopInterface.setMeasurement("BER");
			}
		}
        protected void ResetBebopTracesAndScalarResults()
        {
            // This zeroes the same four results as the error path in ExecuteTask, using the same
            // types.
            m_Variables[NameStrings.BER].Value = (float)0;
            m_Variables[NameStrings.NumberOfTestedBits].Value = 0;
            m_Variables[NameStrings.NumberOfFailedBits].Value = 0;
            m_Variables[NameStrings.MatchingPatternID].Value = 0;
        }
		protected override bool IsInitNeeded()
		{
			if (base.IsInitNeeded())
			{
				return true;
			}

			// The default of 2 matches the last-look seed, so a fresh handler needs no init
			// because of loopback mode alone.
			if (LoopbackMode != (int)m_parameterDataLastlook[NameStrings.LoopbackMode])
			{
				return true;
			}

			// Arrays are compared by reference, not by content. Assigning a new array with the
			// same bits still forces an init, and changing bits inside the array already held does
			// not.
			if (BitPatternID1 != (bool[])m_parameterDataLastlook[NameStrings.BitPatternID1])
			{
				return true;
			}

			if (BitPatternID2 != (bool[])m_parameterDataLastlook[NameStrings.BitPatternID2])
			{
				return true;
			}

			if (BitPatternID3 != (bool[])m_parameterDataLastlook[NameStrings.BitPatternID3])
			{
				return true;
			}

			if (BitPatternID4 != (bool[])m_parameterDataLastlook[NameStrings.BitPatternID4])
			{
				return true;
			}
			
			// Init is needed only if the base asks for it or a parameter differs from its
			// last-look value.
			return false;
		}

		/// <summary>
		///  Used to store and communicate bebop's loopback mode to Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Parameters")]
        public int LoopbackMode
        {
            get { return (int)m_Variables[NameStrings.LoopbackMode].Value; }
            set { m_Variables[NameStrings.LoopbackMode].Value = value; }
        }

		/// <summary>
		/// Used to store and communicate bebop's bitPatternID1 to Bebop. bitPatternID1 is defined in Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Parameters")]
		public bool[] BitPatternID1
		{
			get { return (bool[])m_Variables[NameStrings.BitPatternID1].Value; }
			set { m_Variables[NameStrings.BitPatternID1].Value = value; }
		}

		/// <summary>
		/// Used to store and communicate bebop's bitPatternID2 to Bebop. bitPatternID2 is defined in Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Parameters")]
		public bool[] BitPatternID2
		{
			get { return (bool[])m_Variables[NameStrings.BitPatternID2].Value; }
			set { m_Variables[NameStrings.BitPatternID2].Value = value; }
		}

		/// <summary>
		/// Used to store and communicate bebop's bitPatternID3 to Bebop. bitPatternID3 is defined in Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Parameters")]
		public bool[] BitPatternID3
		{
			get { return (bool[])m_Variables[NameStrings.BitPatternID3].Value; }
			set { m_Variables[NameStrings.BitPatternID3].Value = value; }
		}

		/// <summary>
		/// Used to store and communicate bebop's bitPatternID4 to Bebop. bitPatternID4 is defined in Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Parameters")]
		public bool[] BitPatternID4
		{
			get { return (bool[])m_Variables[NameStrings.BitPatternID4].Value; }
			set { m_Variables[NameStrings.BitPatternID4].Value = value; }
		}

		/// <summary>
		/// Used to retrieve the Bit Error result from Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Results")]
		public Single BER
		{
			get { return (Single)m_Variables[NameStrings.BER].Value; }
		}

		/// <summary>
		/// Used to retrieve the Number of Tested Bits result from Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Results")]
		public Int32 NumberOfTestedBits
		{
			get { return (Int32)m_Variables[NameStrings.NumberOfTestedBits].Value; }
		}

		/// <summary>
		/// Used to retrieve the Number of Failed Bits result from Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Results")]
		public Int32 NumberOfFailedBits
		{
			get { return (Int32)m_Variables[NameStrings.NumberOfFailedBits].Value; }
		}

		/// <summary>
		/// Used to retrieve the Matching Pattern ID result from Bebop.
		/// </summary>
		[Category("Bebop Ber Handler Results")]
		public Int32 MatchingPatternID
		{
			get { return (Int32)m_Variables[NameStrings.MatchingPatternID].Value; }
		}

        /// <summary>
        /// Helper class that define names used in Parameters and Traces
        /// </summary>
        public new class NameStrings : LseqGMSKBebopHandlerBase.NameStrings
        {
            /// <summary>
            /// Name of class which named as "Bebop Ber Handler"
            /// </summary>
            public const string LseqGsmBerBebopHandler = "LseqGsmBerBebopHandler";

            /// <summary>
            /// Name of the loopback mode parameter.
            /// </summary>
            public const string LoopbackMode = "loopbackMode";

            /// <summary>
            /// Name of the first bit pattern parameter.
            /// </summary>
            public const string BitPatternID1 = "bitPatternID1";

            /// <summary>
            /// Name of the second bit pattern parameter.
            /// </summary>
            public const string BitPatternID2 = "bitPatternID2";

            /// <summary>
            /// Name of the third bit pattern parameter.
            /// </summary>
            public const string BitPatternID3 = "bitPatternID3";

            /// <summary>
            /// Name of the fourth bit pattern parameter.
            /// </summary>
            public const string BitPatternID4 = "bitPatternID4";

            /// <summary>
            /// Name of the bit error rate result.
            /// </summary>
            public const string BER = "BER";

            /// <summary>
            /// Name of the number of tested bits result.
            /// </summary>
            public const string NumberOfTestedBits = "numberOfTestedBits";

            /// <summary>
            /// Name of the number of failed bits result.
            /// </summary>
            public const string NumberOfFailedBits = "numberOfFailedBits";

            /// <summary>
            /// Name of the matching pattern ID result.
            /// </summary>
            public const string MatchingPatternID = "matchingPatternID";
        }

    }
}
