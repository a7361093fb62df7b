/*
 * Runs an EDGE bit error rate measurement through the Bebop interface on top of the EDGE EVM
 * handler base. ConstructVariables registers six settings and four results, and seeds the
 * last-look snapshot with the same setting defaults. PrepareResources fetches the parameter
 * structure on the first request. Apply writes the settings into that structure, packs each bit
 * pattern into a bit vector, and sends it to Bebop followed by init. IsInitNeeded compares current
 * settings with the snapshot that UpdateLastlook refreshes. EvmAnalysis copies the four results
 * from the output table that AddElementsOutputData prepares, or zeroes them on error.
 */
using System.Diagnostics;
using Agilent.SA.Utils;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Class for handler of Lseq Edge BER measurement
    /// </summary>
    public class LseqEdgeBerBebopHandler : LseqEdgeErrVecMagBebopHandlerBase
    {
        #region Construct / Destruct
        /// <summary>
        /// Constructor - initializes the class object
        /// </summary>
        /// <param name="isSync">true for sync, false for fast</param>
        /// <param name="bebopServer">Reference to the server providing the interface to Bebop</param>
        public LseqEdgeBerBebopHandler(bool isSync, IBebopServer bebopServer)
            :
            base(isSync, bebopServer)
        {
            // The trace line is written only when the info level of the trace switch is on; the
            // constructor adds no state beyond what the base sets up.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "LseqEdgeBerBebopHandler", "LseqEdgeBerBebopHandler");
        }
        #endregion

        #region Public identifier names
        /// <summary>
        /// Public name strings for Lseq EDGE BER Bebop Handler parameter names
        /// </summary>
        public class NameStrings : LseqEdgeErrVecMagBebopHandlerBase.NameStrings
        {
            /// <summary>
            /// Lseq eDGE Berhandler
            /// </summary>
            public const string LseqEdgeBerBebopHandler = "LseqEdgeBerBebopHandler";

            /// <summary>
            /// Loopback Mode
            /// </summary>
            public const string LoopbackMode = "loopbackMode";

            /// <summary>
            /// Bit Pattern ID 1
            /// </summary>
            public const string BitPatternID1 = "bitPatternID1";

            /// <summary>
            /// Bit Pattern ID 2
            /// </summary>
            public const string BitPatternID2 = "bitPatternID2";

            /// <summary>
            /// Bit Pattern ID 3
            /// </summary>
            public const string BitPatternID3 = "bitPatternID3";

            /// <summary>
            /// Bit Pattern ID 4
            /// </summary>
            public const string BitPatternID4 = "bitPatternID4";

            /// <summary>
            /// MCS Number
            /// </summary>
            public const string MCSNumber = "MCSNumber";

            /// <summary>
            /// BER
            /// </summary>
            public const string BER = "BER";

            /// <summary>
            /// Number Of Tested Bits
            /// </summary>
            public const string NumberOfTestedBits = "numberOfTestedBits";

            /// <summary>
            /// Number Of Failed Bits
            /// </summary>
            public const string NumberOfFailedBits = "numberOfFailedBits";

            /// <summary>
            /// Matching Pattern ID
            /// </summary>
            public const string MatchingPatternID = "matchingPatternID";
        }
        #endregion

        #region Operations
        /// <summary>
        /// Add BER specific parameters to lookup table
        /// </summary>
        protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "LseqEdgeBerBebopHandler");
            // Defaults added here fix the boxed types the properties later unbox: LoopbackMode,
            // MCSNumber and the three result counts as int, and BER as float. The four pattern
            // entries start null, so the bool[] getters return null until a pattern is assigned.
            base.ConstructVariables();
            // The loopback default of 2 matches the last-look seed below, so a fresh handler
            // reports no loopback change in IsInitNeeded.
            m_Variables.Add(NameStrings.LoopbackMode, 2);
            m_Variables.Add(NameStrings.BitPatternID1, null);
            m_Variables.Add(NameStrings.BitPatternID2, null);
            m_Variables.Add(NameStrings.BitPatternID3, null);
            m_Variables.Add(NameStrings.BitPatternID4, null);
            m_Variables.Add(NameStrings.MCSNumber, 0);
            m_Variables.Add(NameStrings.BER, (float)0.0);
            m_Variables.Add(NameStrings.NumberOfTestedBits, 0);
            m_Variables.Add(NameStrings.NumberOfFailedBits, 0);
            m_Variables.Add(NameStrings.MatchingPatternID, 0);

            // Last-look entries are added only when missing, so calling ConstructVariables again
            // keeps a snapshot already recorded instead of resetting it to the defaults.
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.LoopbackMode))
            {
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

            // Only the six settings get last-look entries; the four results are never compared in
            // IsInitNeeded.
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.MCSNumber))
            {
                m_parameterDataLastlook.Add(NameStrings.MCSNumber, 0);
            }
        }


        /// <summary>
        /// Set up the output parameters before the data is sent back from Bebop
        /// </summary>
        protected override void AddElementsOutputData()
        {
            // The table is cleared and the base method is not called, so the output table holds
            // exactly these four BER keys. Each is reset to a zero of the type that EvmAnalysis
            // and the result getters expect.
            m_outputData.Clear();
            m_outputData.Add(NameStrings.BER, (float)0.0);
            m_outputData.Add(NameStrings.NumberOfTestedBits, 0);
            m_outputData.Add(NameStrings.NumberOfFailedBits, 0);
            m_outputData.Add(NameStrings.MatchingPatternID, 0);
        }

        /// <summary>
        /// Retrieves calculated BER data from Bebop output data structure
        /// </summary>
        public override void EvmAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis", "LseqEdgeBerBebopHandler");
            // m_error is read only after the base analysis has run, and it decides whether the
            // results are copied or zeroed.
            base.EvmAnalysis();
            if (m_error != 0)
            {
                // On a nonzero error every result is reset to zero, so values from an earlier run
                // are not left in place.
                m_Variables[NameStrings.BER].Value = (float)0.0;
                m_Variables[NameStrings.NumberOfTestedBits].Value = 0;
                m_Variables[NameStrings.NumberOfFailedBits].Value = 0;
                m_Variables[NameStrings.MatchingPatternID].Value = 0;
            }
            else
            {
                // Values are copied exactly as stored in m_outputData, with no conversion. The
                // result getters' casts therefore hold only if BER is stored as a float and the
                // counts and pattern ID as int.
                m_Variables[NameStrings.BER].Value = m_outputData[NameStrings.BER];
                m_Variables[NameStrings.NumberOfTestedBits].Value = m_outputData[NameStrings.NumberOfTestedBits];
                m_Variables[NameStrings.NumberOfFailedBits].Value = m_outputData[NameStrings.NumberOfFailedBits];
                m_Variables[NameStrings.MatchingPatternID].Value = m_outputData[NameStrings.MatchingPatternID];
            }
        }

        /// <summary>
        /// Resource preparation routine.
        /// </summary>
        public override void PrepareResources()
        {
            // m_parameterData is empty only before the first request, so selecting the mediator
            // and fetching the parameter structure happen once. Later calls only set the Apply
            // flag.
            if (m_parameterData.Count == 0)
            {
                //first request - always sync
                BebopInterface.setMediator(LseqEdgeErrVecMagBebopHandlerBase.MediatorEdge2);
                // This is the same mediator and measurement name that Initialize sets, so both
                // paths select the same measurement.
                BebopInterface.setMeasurement("EDGE2_BER");
                m_noError = BebopInterface.getParameterData(m_parameterData, true);
            }

            // The flag is set on every call, including the first.
            m_ApplyBebopNeeded = true;
        }


        /// <summary>
        /// applying use-parameters for actual call
        /// </summary>
        public override void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqEdgeBerBebopHandler");
            // Base settings are applied first, then the BER keys are overwritten. This relies on
            // PrepareResources having filled m_parameterData, so that these keys exist and the
            // pattern entries hold bit vectors for the casts below.
            base.Apply();
            m_parameterData[NameStrings.LoopbackMode] = m_Variables[NameStrings.LoopbackMode].Value;
            m_parameterData[NameStrings.MCSNumber] = m_Variables[NameStrings.MCSNumber].Value;
            // A non-null pattern is passed with code word length 1 and Length equal to the array
            // size; for example, a 12-element array gives Length 12. A null pattern clears the
            // vector to length 0 with no data.
            if(BitPatternID1 != null)
            {
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID1]).CodeWordLength = 1;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID1]).Data = BitPatternID1;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID1]).Length = BitPatternID1.Length;
            }
            else
            {
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID1]).CodeWordLength = 0;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID1]).Data = null;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID1]).Length = 0;
            }
            // Patterns 2 to 4 use the same mapping; each vector is set on its own, so any mix of
            // null and non-null patterns is allowed.
            if (BitPatternID2 != null)
            {
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID2]).CodeWordLength = 1;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID2]).Data = BitPatternID2;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID2]).Length = BitPatternID2.Length;
            }
            else
            {
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID2]).CodeWordLength = 0;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID2]).Data = null;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID2]).Length = 0;
            }
            if (BitPatternID3 != null)
            {
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID3]).CodeWordLength = 1;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID3]).Data = BitPatternID3;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID3]).Length = BitPatternID3.Length;
            }
            else
            {
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID3]).CodeWordLength = 0;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID3]).Data = null;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID3]).Length = 0;
            }
            if (BitPatternID4 != null)
            {
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID4]).CodeWordLength = 1;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID4]).Data = BitPatternID4;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID4]).Length = BitPatternID4.Length;
            }
            else
            {
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID4]).CodeWordLength = 0;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID4]).Data = null;
                ((Bebop.ManagedBitVector)m_parameterData[NameStrings.BitPatternID4]).Length = 0;
            }

            // When aborted, the local structure is still updated, but nothing is sent to Bebop and
            // init is not called.
            if (!m_aborted)
            {
                m_noError = BebopInterface.setParameterData(m_parameterData);                                
                m_noError = BebopInterface.init();
            }
        }
        /// <summary>
        /// Initialize routine of the BER handler, that will set the
        /// mediator and measurement
        /// </summary>
        public override void Initialize()
        {
            // Without a Bebop interface the call does nothing; otherwise it selects the same
            // mediator and measurement as the first PrepareResources call.
            if (BebopInterface != null)
            {
                BebopInterface.setMediator(LseqEdgeErrVecMagBebopHandlerBase.MediatorEdge2);
                BebopInterface.setMeasurement("EDGE2_BER");
            }
        }

        /// <summary>
        /// check, if init() is needed by comparing look-up parameter struct
        /// with the relevant one from Bebop
        /// </summary>
        /// <returns>true if init is needed</returns>
        protected override bool IsInitNeeded()
        {
            // A change reported by the base is enough, and the BER checks below run only when the
            // base reports none.
            if (base.IsInitNeeded())
            {
                return true;
            }

            // Worked case: a fresh handler compares LoopbackMode 2 with the seeded 2 and moves on.
            // After the property is set to 3, this returns true until UpdateLastlook stores 3.
            if (this.LoopbackMode != (int)(m_parameterDataLastlook[NameStrings.LoopbackMode]))
            {
                return true;
            }

            // Arrays are compared by reference. Assigning a new array returns true even if its
            // contents are identical, while changing elements of the stored array in place returns
            // false.
            if (this.BitPatternID1 != (bool[])(m_parameterDataLastlook[NameStrings.BitPatternID1]))
            {
                return true;
            }

            if (this.BitPatternID2 != (bool[])(m_parameterDataLastlook[NameStrings.BitPatternID2]))
            {
                return true;
            }

            if (this.BitPatternID3 != (bool[])(m_parameterDataLastlook[NameStrings.BitPatternID3]))
            {
                return true;
            }

            if (this.BitPatternID4 != (bool[])(m_parameterDataLastlook[NameStrings.BitPatternID4]))
            {
                return true;
            }

            // The int cast unboxes the snapshot value, which holds because both the seed and
            // UpdateLastlook store an int here.
            if (this.MCSNumber != (int)(m_parameterDataLastlook[NameStrings.MCSNumber]))
            {
                return true;
            }
            
            // Reaching this line means neither the base nor any of the six BER settings differs
            // from the snapshot.
            return false;        
        }

        /// <summary>
        /// update data struct with last Bebop settings (only used if internal flag is set)
        /// </summary>        
        protected override void UpdateLastlook()
        {
            // Each snapshot entry is written only if ConstructVariables seeded it. Pattern entries
            // store the same array reference the property returns, which is what the reference
            // comparison in IsInitNeeded checks next time.
            base.UpdateLastlook();

            if (m_parameterDataLastlook.ContainsKey(NameStrings.LoopbackMode))
                m_parameterDataLastlook[NameStrings.LoopbackMode] = this.LoopbackMode;

            if (m_parameterDataLastlook.ContainsKey(NameStrings.BitPatternID1))
                m_parameterDataLastlook[NameStrings.BitPatternID1] = this.BitPatternID1;

            if (m_parameterDataLastlook.ContainsKey(NameStrings.BitPatternID2))
                m_parameterDataLastlook[NameStrings.BitPatternID2] = this.BitPatternID2;

            if (m_parameterDataLastlook.ContainsKey(NameStrings.BitPatternID3))
                m_parameterDataLastlook[NameStrings.BitPatternID3] = this.BitPatternID3;

            if (m_parameterDataLastlook.ContainsKey(NameStrings.BitPatternID4))
                m_parameterDataLastlook[NameStrings.BitPatternID4] = this.BitPatternID4;

            if (m_parameterDataLastlook.ContainsKey(NameStrings.MCSNumber))
                m_parameterDataLastlook[NameStrings.MCSNumber] = this.MCSNumber;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Get/Set for Loop Back Mode
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Parameters")]
        public int LoopbackMode
        {
            // Unboxes as int, so the entry must hold an int, as the default 2 and the setter both
            // provide.
            get { return (int)m_Variables[NameStrings.LoopbackMode].Value; }
            set { m_Variables[NameStrings.LoopbackMode].Value = value; }
        }

        /// <summary>
        /// Get/Set for Handler control parameter ...
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Parameters")]
        public bool[] BitPatternID1
        {
            // Returns null until a pattern is assigned. The array is stored and returned by
            // reference, with no copy made in this property.
            get { return (bool[])m_Variables[NameStrings.BitPatternID1].Value; }
            set { m_Variables[NameStrings.BitPatternID1].Value = value; }
        }
        /// <summary>
        /// Get/Set for Handler control parameter ...
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Parameters")]
        public bool[] BitPatternID2
        {
            get { return (bool[])m_Variables[NameStrings.BitPatternID2].Value; }
            set { m_Variables[NameStrings.BitPatternID2].Value = value; }
        }
        /// <summary>
        /// Get/Set for Handler control parameter ...
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Parameters")]
        public bool[] BitPatternID3
        {
            get { return (bool[])m_Variables[NameStrings.BitPatternID3].Value; }
            set { m_Variables[NameStrings.BitPatternID3].Value = value; }
        }
        /// <summary>
        /// Get/Set for Handler control parameter ...
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Parameters")]
        public bool[] BitPatternID4
        {
            get { return (bool[])m_Variables[NameStrings.BitPatternID4].Value; }
            set { m_Variables[NameStrings.BitPatternID4].Value = value; }
        }
        /// <summary>
        /// Get/Set for Handler control parameter ...
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Parameters")]
        public int MCSNumber
        {
            get { return (int)m_Variables[NameStrings.MCSNumber].Value; }
            set { m_Variables[NameStrings.MCSNumber].Value = value; }
        }

        /// <summary>
        /// Get for Handler BER result
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Results")]
        public float BER
        {
            // The result properties are read-only here; their values change only in EvmAnalysis,
            // and they stay zero after any run that reports an error.
            get { return (float)m_Variables[NameStrings.BER].Value; }
        }

        /// <summary>
        /// Get for Handler NumberOfTestedBits result
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Results")]
        public int NumberOfTestedBits
        {
            get { return (int)m_Variables[NameStrings.NumberOfTestedBits].Value; }
        }

        /// <summary>
        /// Get for Handler NumberOfFailedBits result
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Results")]
        public int NumberOfFailedBits
        {
            get { return (int)m_Variables[NameStrings.NumberOfFailedBits].Value; }
        }
        /// <summary>
        /// Get for Handler MatchingPatternID result
        /// </summary>
        [System.ComponentModel.Category("Bebop Ber Handler Results")]
        public int MatchingPatternID
        {
            get { return (int)m_Variables[NameStrings.MatchingPatternID].Value; }
        }
        #endregion
    }
}
