/*
 * Exposes the WLAN EVM measurement's flatness results and limits as typed properties over the
 * shared m_Variables store, where each property reads and writes one string-keyed entry and casts
 * the stored object back to its type. A few flags and burst values are held in plain fields
 * instead: some can only be set, and some can only be read. Three static tables are indexed by the
 * same row number. SubCarrierIndexCompensation holds one number per row, and SubCarrierInSegmentA
 * and SubCarrierInSegmentB each hold an array of subcarrier indices per row. A private error table
 * turns numeric Bebop error codes into a message, a severity and a status bit, with a fallback for
 * codes it does not know.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Runtime;

using Agilent.SA.Physics;
using Agilent.SA.Dsp;          
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstInterfaces.I1;
using Agilent.SA.InstInterfaces.I3;
using Agilent.SA.InstInterfaces.I3.Anomaly;
using Agilent.SA.Types;



using Keysight.NativeMemory;
using Agilent.Common.MemoryManager;




namespace Agilent.SA.MAC
{
    [MacEngineAttribute("Wlan EVM Measurement Class", "Measurement")]
    public partial class WlanEvmMac : MacIQMeasBase
    {
        #region RESULT

        /// <summary>
        /// The max value in segment A
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public double MaxInSegA
        {
            // The getter unboxes with a direct cast, so the entry must hold a boxed double. A
            // boxed int or float in this slot makes the read throw InvalidCastException, even
            // though the setter accepts it without complaint.
            get { return (double)this.m_Variables["MaxValueToUpperInA"].Value; }
            set { this.m_Variables["MaxValueToUpperInA"].Value = value; }
        }

        /// <summary>
        /// The min value in segment A
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public double MinInSegA
        {
            // The key strings do not follow the property names. MaxInSegA reads MaxValueToUpperInA
            // and MinInSegA reads MinValueToLowerInA, so renaming a property leaves the stored
            // result unchanged, but renaming a key string changes which entry is read.
            get { return (double)this.m_Variables["MinValueToLowerInA"].Value; }
            set { this.m_Variables["MinValueToLowerInA"].Value = value; }
        }

        /// <summary>
        /// The delta of max value and upper limit in segment A
        /// </summary>      
        [CategoryAttribute("Measurement Results")]
        public double MaxToUpperInSegA
        {
            // Reads the MaxDeltaToUpperInA entry, which is a separate slot from
            // MaxValueToUpperInA. Writing one of the two does not update the other.
            get { return (double)this.m_Variables["MaxDeltaToUpperInA"].Value; }
            set { this.m_Variables["MaxDeltaToUpperInA"].Value = value; }
        }

        /// <summary>
        /// The delta of min value and lower limit in segment A
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public double MinToLowerInSegA
        {
            get { return (double)this.m_Variables["MinDeltaToLowerInA"].Value; }
            set { this.m_Variables["MinDeltaToLowerInA"].Value = value; }
        }

        /// <summary>
        /// The index of max value in segment A
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public int MaxIndexInSegA
        {
            // Index results are unboxed as int, so the entry must hold a boxed int. A long or a
            // double stored here fails the cast in the getter.
            get { return (int)this.m_Variables["MaxIndexToUpperInA"].Value; }
            set { this.m_Variables["MaxIndexToUpperInA"].Value = value; }
        }

        /// <summary>
        /// The index of min value in segment A
        /// </summary>              
        [CategoryAttribute("Measurement Results")]
        public int MinIndexInSegA
        {
            get { return (int)this.m_Variables["MinIndexToLowerInA"].Value; }
            set { this.m_Variables["MinIndexToLowerInA"].Value = value; }
        }

        /// <summary>
        /// The max value in segment B
        /// </summary>      
        [CategoryAttribute("Measurement Results")]
        public double MaxInSegB
        {
            // The segment B properties mirror segment A, using the same key stems ending in InB.
            // The A and B results are independent entries, and setting one segment never touches
            // the other.
            get { return (double)this.m_Variables["MaxValueToUpperInB"].Value; }
            set { this.m_Variables["MaxValueToUpperInB"].Value = value; }
        }

        /// <summary>
        /// The min value in segment B
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public double MinInSegB
        {
            get { return (double)this.m_Variables["MinValueToLowerInB"].Value; }
            set { this.m_Variables["MinValueToLowerInB"].Value = value; }
        }

        /// <summary>
        /// The delta of max value and upper limit in segment B
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public double MaxToUpperInSegB
        {
            get { return (double)this.m_Variables["MaxDeltaToUpperInB"].Value; }
            set { this.m_Variables["MaxDeltaToUpperInB"].Value = value; }
        }

        /// <summary>
        /// The delta of min value and lower limit in segment B
        /// </summary>      
        [CategoryAttribute("Measurement Results")]
        public double MinToLowerInSegB
        {
            get { return (double)this.m_Variables["MinDeltaToLowerInB"].Value; }
            set { this.m_Variables["MinDeltaToLowerInB"].Value = value; }
        }

        /// <summary>
        /// The index of max value in segment B
        /// </summary>              
        [CategoryAttribute("Measurement Results")]
        public int MaxIndexInSegB
        {
            get { return (int)this.m_Variables["MaxIndexToUpperInB"].Value; }
            set { this.m_Variables["MaxIndexToUpperInB"].Value = value; }
        }

        /// <summary>
        /// The index of min value in segment B
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public int MinIndexInSegB
        {
            get { return (int)this.m_Variables["MinIndexToLowerInB"].Value; }
            set { this.m_Variables["MinIndexToLowerInB"].Value = value; }
        }

        /// <summary>
        /// The worst margin for A and B
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public double WorstMargin
        {
            // There is one WorstMargin entry covering both segments, not one per segment. Callers
            // get a single number and cannot tell from this property alone which segment it came
            // from.
            get { return (double)this.m_Variables["WorstMargin"].Value; }
            set { this.m_Variables["WorstMargin"].Value = value; }
        }

        /// <summary>
        /// The index of worst margin for A and B
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public int WorstMarginIndex
        {
            // Like the per-segment indices, this entry must hold a boxed int for the getter's cast
            // to succeed.
            get { return (int)this.m_Variables["WorstMarginIndex"].Value; }
            set { this.m_Variables["WorstMarginIndex"].Value = value; }
        }
        #endregion

        #region CALC_PARA
        /// <summary>
        /// UpperLimitSegmentA
        /// </summary>
        [CategoryAttribute("Calculation Parameter")]
        public Double UpperLimitSegmentA
        {
            // The four limit setters store any double without a range check. An upper limit below
            // the matching lower limit is accepted as it stands.
            get { return (double)this.m_Variables["UpperLimitSegmentA"].Value; }
            set { this.m_Variables["UpperLimitSegmentA"].Value = value; }
        }

        /// <summary>
        /// UpperLimitSegmentB
        /// </summary>
        [CategoryAttribute("Calculation Parameter")]
        public Double UpperLimitSegmentB
        {
            get { return (double)this.m_Variables["UpperLimitSegmentB"].Value; }
            set { this.m_Variables["UpperLimitSegmentB"].Value = value; }
        }

        /// <summary>
        /// LowerLimitSegmentA
        /// </summary>
        [CategoryAttribute("Calculation Parameter")]
        public Double LowerLimitSegmentA
        {
            get { return (double)this.m_Variables["LowerLimitSegmentA"].Value; }
            set { this.m_Variables["LowerLimitSegmentA"].Value = value; }
        }

        /// <summary>
        /// LowerLimitSegmentB
        /// </summary>
        [CategoryAttribute("Calculation Parameter")]
        public Double LowerLimitSegmentB
        {
            get { return (double)this.m_Variables["LowerLimitSegmentB"].Value; }
            set { this.m_Variables["LowerLimitSegmentB"].Value = value; }
        }

        /// <summary>
        /// EnableFlatness
        /// </summary>
        public bool EnableFlatness
        {
            // The entry must hold a boxed bool. Unlike its neighbours, this property has no
            // CategoryAttribute, so a property grid does not place it under a named group.
            get { return (bool)this.m_Variables["EnableFlatness"].Value; }
            set { this.m_Variables["EnableFlatness"].Value = value; }
        }

        /// <summary>
        /// spectral Flatness
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public ArraySegmentEx<float> SpectralFlatnessV
        {
            // The three array properties cast the stored object to ArraySegmentEx<float>. An entry
            // holding null comes back as null, and an entry of any other type throws on read.
            get { return (ArraySegmentEx<float>)(this.m_Variables["SpecFlatnessV"].Value); }
            set { this.m_Variables["SpecFlatnessV"].Value = value; }
        }
        /// <summary>
        /// flatnessUpperLimit
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public ArraySegmentEx<float> FlatnessUpperLimitV
        {
            get { return (ArraySegmentEx<float>)(this.m_Variables["FlatnessUpperLimitV"].Value); }
            set { this.m_Variables["FlatnessUpperLimitV"].Value = value; }
        }
        /// <summary>
        /// flatnessLowerLimit
        /// </summary>
        [CategoryAttribute("Measurement Results")]
        public ArraySegmentEx<float> FlatnessLowerLimitV
        {
            get { return (ArraySegmentEx<float>)(this.m_Variables["FlatnessLowerLimitV"].Value); }
            set { this.m_Variables["FlatnessLowerLimitV"].Value = value; }
        }
        #endregion

        /// <summary>
        /// Write-only: callers can set m_BurstSearchOnOff through this property but cannot read it
        /// back here.
        /// </summary>
        public bool BurstSearchOnOff
        {
            set { this.m_BurstSearchOnOff = value; }
        }

		/// <summary>
		/// Write-only like BurstSearchOnOff; the value goes straight into m_EvmNoiseCorrection.
		/// </summary>
		public bool EvmNoiseCorrection
		{
			set { this.m_EvmNoiseCorrection = value; }
		}

		/// <summary>
        /// Control whether ignore the Invalid Burst
        /// </summary>
        public bool IgnoreInvalidBurst
        {
            // The key begins with a lowercase letter, unlike the property name, so any lookup of
            // this entry has to use the spelling ignoreInvalidBurst.
            get { return (bool)this.m_Variables["ignoreInvalidBurst"].Value; }
            set { this.m_Variables["ignoreInvalidBurst"].Value = value; }
        }

        /// <summary>
        /// Read-only view of m_isBurstInvalid; this property gives no way to set it.
        /// </summary>
        public bool isBurstInvalid
        {
            get
            {
                return m_isBurstInvalid;
            }
        }

		/// <summary>
		/// Read-only view of m_BurstLength, returned as a double.
		/// </summary>
		public double BurstLength
		{
			get
			{
				return m_BurstLength;
			}
		}

        /// <summary>
        /// Write-only setter for m_FirstRunBebop.
        /// </summary>
        public bool FirstRunBebop
        {
            set { this.m_FirstRunBebop = value; }
        }

        /// <summary>
        /// Write-only; stores the given count in m_SumBurstNumber without any range check, so zero
        /// and negative values are accepted.
        /// </summary>
        public int SumBurstNumber
        {
            set { this.m_SumBurstNumber = value; }
        }

        /// <summary>
        /// Write-only setter for m_RadioStdAuto.
        /// </summary>
        public bool RadioStdAuto
        {
            set { this.m_RadioStdAuto = value; }
        }

		/// <summary>
		/// Has 24 entries, matching the 24 rows of each segment table, so one row index picks a
		/// value here and a row in both tables. For row 0 that gives 26, segment A {-16, -1, 1, 16}
		/// and segment B {-26, -17, 17, 26}; the largest segment B magnitude equals this value in
		/// many rows, but not in all of them.
		/// </summary>
		public static readonly int[] SubCarrierIndexCompensation = { 26, 28, 58, 58, 122, 122, 250, 250, 13, 28, 29, 58, 61, 60, 122, 125, 
																	 124, 250, 253, 252, 122, 244, 500, 1012 };

		/// <summary>
		/// Each of the 24 rows lists an even number of subcarrier indices, sorted ascending and
		/// symmetric about zero. For example, row 8 is {-8, -1, 1, 8}. Adding or removing a row
		/// here without doing the same in the other two tables breaks the shared row indexing.
		/// </summary>
		public static readonly int[][] SubCarrierInSegmentA = {
															new int[]{-16, -1, 1, 16},
															new int[]{-16, -1, 1, 16},
															new int[]{-42, -33, -31, -6, 6, 31, 33, 42},
															new int[]{-42, -2, 2, 42},
															new int[]{-84, -70, -58, -33, -31, -6, 6, 31, 33, 58, 70, 84},
															new int[]{-84, -2, 2, 84},
															new int[]{-172, -161, -159, -134, -122, -97, -95, -70, -58, -44, 
																	    44, 58, 70, 95, 97, 122, 134, 159, 161, 172},
															new int[]{-172, -130, -126, -44, 44, 126, 130, 172},
															new int[]{-8, -1, 1, 8},
															new int[]{-16, -1, 1, 16},
															new int[]{-15, -3, 3, 15},
															new int[]{-42, -2, 2, 42},
															new int[]{-42, -35, -29, -17, -15, -3, 3, 15, 17, 29, 35, 42},
															new int[]{-42, -33, -31, -6, 6, 31, 33, 42},
															new int[]{-84, -2, 2, 84},
															new int[]{-84, -81, -79, -67, -61, -49, -47, -35, -29, -17, 
																		-15, -3, 3, 15, 17, 29, 35, 47, 49, 61, 67, 79, 81, 84},
															new int[]{-84, -70, -58, -33, -31, -6, 6, 31, 33, 58, 70, 84},
															new int[]{-250, -6, 6, 250},
															new int[]{-253, -6, 6, 253},
															new int[]{-250, -6, 6, 250},
															new int[]{-84, -2, 2, 84},
															new int[]{-168, -3, 3, 168},
															new int[]{-344, -3, 3, 344},
															new int[]{-696, -515, -509, -166, 166, 509, 515, 696}
		};
		/// <summary>
		/// Rows 17, 18 and 19 (counting from zero) are empty arrays. For those rows, any loop over
		/// segment B runs zero times, and indexing element 0 would throw, so code must check the
		/// length first.
		/// </summary>
		public static readonly int[][] SubCarrierInSegmentB = {
															 new int[]{-26, -17, 17, 26},
															 new int[]{-28, -17, 17, 28},                      
                                                             new int[]{-58, -43, 43, 58},
                                                             new int[]{-58, -43, 43, 58},
                                                             new int[]{-122, -97, -95, -85, 85, 95, 97, 122},
                                                             new int[]{-122, -85, 85, 122},                      
                                                             new int[]{-250, -225, -223, -198, -186, -173, -43, -33, -31, -6, 6, 31, 
                                                                       33, 43, 173, 186, 198, 223, 225, 250},
                                                             new int[]{-250, -173, -43, -6, 6, 43, 173, 250},             
													         new int[]{-13, -9, 9, 13},
															 new int[]{-28,-17, 17, 28},
															 new int[]{-29, -17, 17, 29},
															 new int[]{-58, -43, 43, 58},
															 new int[]{-61, -49, -47, -43, 43, 47, 49, 61},
															 new int[]{-58, -43, 43, 58},
															 new int[]{-122, -85, 85, 122},
															 new int[]{-125, -113, -111, -99, -93, -85, 85, 93, 99, 111, 113, 125},
															 new int[]{-122, -97, -95, -85, 85, 95, 97, 122},
															 new int[]{},
															 new int[]{},
															 new int[]{},
															 new int[]{-122, -85, 85, 122},
			                                                 new int[]{-244, -169, 169, 244},
			                                                 new int[]{-500, -345, 345, 500},
			                                                 new int[]{-1012, -697, -165, -12, 12, 165, 697, 1012}
		};

        #region Bebop Error Table
        /// <summary>
        /// The bebop magic number is old magic number, now 
        /// it is defined in the code directly.
        /// </summary>
        private class WlanMacErrorInfo
		{
			/// <summary>
			/// Id, Level and StatusId are fixed once the constructor runs. Only the message can
			/// change afterwards.
			/// </summary>
			private readonly int m_id;
			/// <summary>
			/// Not readonly because the Error property has a setter.
			/// </summary>
			private string m_error;
			private readonly WlanErrorLevel m_level;
			private readonly StatusBit m_status_id;

			/// <summary>
			/// The constructor takes its arguments as id, level, message, status, which is not the
			/// order the properties are declared in. Positional calls must follow this order.
			/// </summary>
			public WlanMacErrorInfo(int id, WlanErrorLevel level,
									string error, StatusBit status_id)
			{
				this.m_id = id;
				this.m_error = error;
				this.m_level = level;
				this.m_status_id = status_id;
			}

			public Int32 Id
			{
				get { return this.m_id; }
			}

			public String Error
			{
				get { return this.m_error; }
				// GetErrorInfo hands out the stored instance for known codes. Setting Error on
				// that instance therefore changes the message that every later lookup of the same
				// code returns.
				set { this.m_error = value; }
			}

			public WlanErrorLevel Level
			{
				get { return this.m_level; }
			}

			public StatusBit StatusId
			{
				get { return this.m_status_id; }
			}
		}
	
		/// <summary>
		/// Builds its whole code-to-info map in the constructor and only reads it afterwards. Each
		/// new WlanMacErrorTable creates its own copy of every entry.
		/// </summary>
		private class WlanMacErrorTable
		{
			/// <summary>
			/// A non-generic Hashtable keyed by boxed ints. Entries are looked up by value, so the
			/// order of the Add calls has no effect on lookups.
			/// </summary>
			private readonly Hashtable m_errorTable = new Hashtable();
			/// <summary>
			/// A template for codes that are not in the table; it is never added to m_errorTable
			/// itself.
			/// </summary>
			private WlanMacErrorInfo m_unknownError;
			public WlanMacErrorTable()
			{
				// The fallback uses id 30000, level ERROR and a null status bit. Code reading
				// StatusId from an unknown-code result must be ready for null.
				m_unknownError = new WlanMacErrorInfo(
						30000, WlanErrorLevel.ERROR,
						"Unknown Bebop error: ", null);
				// Hashtable.Add throws ArgumentException on a key that is already present. A
				// duplicated code anywhere in this list makes the constructor fail.
				m_errorTable.Add(18,
						new WlanMacErrorInfo(
						18, WlanErrorLevel.ERROR,
						"Wrong Parameter Setting",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(19,
						new WlanMacErrorInfo(
						19, WlanErrorLevel.ERROR,
						"Gegenic Bebop Error",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(22,
						new WlanMacErrorInfo(
						22, WlanErrorLevel.ERROR,
						"Bebop error Pll Failure",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(23,
						new WlanMacErrorInfo(
						23, WlanErrorLevel.ERROR,
						"Zero Data Length",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(24,
						new WlanMacErrorInfo(
						24, WlanErrorLevel.ERROR,
						"Imcomplete Burst",
						StatusQuestionableIntegritySignal.DemodError));
				// Code 25 is the only INFO-level entry and, like the fallback, carries a null
				// status bit.
				m_errorTable.Add(25,
						new WlanMacErrorInfo(
						25, WlanErrorLevel.INFO,
						"No implemented", null));
				// Codes 9, 11, 12, 13, 17 and 21 are the WARNING-level entries; the rest of the
				// table, apart from code 25, is ERROR. Codes 9, 12, 17 and 21 report SyncError,
				// while 11 and 13 report DemodError.
				m_errorTable.Add(9,
						new WlanMacErrorInfo(
						9, WlanErrorLevel.WARNING,
						"Sync with midamble fail due to not find uplink slot",
						StatusQuestionableIntegritySignal.SyncError));
				m_errorTable.Add(10,
						new WlanMacErrorInfo(
						10, WlanErrorLevel.ERROR,
						"Data too short",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(11,
						new WlanMacErrorInfo(
						11, WlanErrorLevel.WARNING,
						"No active channel",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(12,
						new WlanMacErrorInfo(
						12, WlanErrorLevel.WARNING,
						"No Pilot burst found",
						StatusQuestionableIntegritySignal.SyncError));
				m_errorTable.Add(13,
						new WlanMacErrorInfo(
						13, WlanErrorLevel.WARNING,
						"Not an active slot",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(15,
						new WlanMacErrorInfo(
						15, WlanErrorLevel.ERROR,
						"No full subframe found",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(16,
						new WlanMacErrorInfo(
						16, WlanErrorLevel.ERROR,
						"Shorten capture intvl",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(17,
						new WlanMacErrorInfo(
						17, WlanErrorLevel.WARNING,
						"No sync code is found in the selected timeslot",
						StatusQuestionableIntegritySignal.SyncError));
				m_errorTable.Add(21,
						new WlanMacErrorInfo(
						21, WlanErrorLevel.WARNING,
						"Frequency reference pilot burst not active",
						StatusQuestionableIntegritySignal.SyncError));
				m_errorTable.Add(100,
						new WlanMacErrorInfo(
						100, WlanErrorLevel.ERROR,
						"Set Bebop Mediator failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(101,
						new WlanMacErrorInfo(
						101, WlanErrorLevel.ERROR,
						"Set Bebop Measurement failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(102,
						new WlanMacErrorInfo(
						102, WlanErrorLevel.ERROR,
						"Sey Bebop Init Failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(103,
						new WlanMacErrorInfo(
						103, WlanErrorLevel.ERROR,
						"Set Bebop input failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(104,
						new WlanMacErrorInfo(
						104, WlanErrorLevel.ERROR,
						"Get Bebop input failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(105,
						new WlanMacErrorInfo(
						105, WlanErrorLevel.ERROR,
						"Set Bebop params failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(106,
						new WlanMacErrorInfo(
						106, WlanErrorLevel.ERROR,
						"Get Bebop params failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(107,
						new WlanMacErrorInfo(
						107, WlanErrorLevel.ERROR,
						"Get Bebop output failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(108,
						new WlanMacErrorInfo(
						108, WlanErrorLevel.ERROR,
						"Get Bebop hardware setup failed",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(109,
						new WlanMacErrorInfo(
						109, WlanErrorLevel.ERROR,
						"Bbbeop go exception",
						StatusQuestionableIntegritySignal.DemodError));
				// Code 3000 has an empty message string and is the only entry mapped to
				// BurstNotFound. Callers that display Error get a blank text for it.
				m_errorTable.Add(3000,
						new WlanMacErrorInfo(
						3000, WlanErrorLevel.ERROR,
						"",
						StatusQuestionableIntegritySignal.BurstNotFound));
				m_errorTable.Add(3001,
						new WlanMacErrorInfo(
						3001, WlanErrorLevel.ERROR,
						"No SDF Found",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(3002,
						new WlanMacErrorInfo(
						3002, WlanErrorLevel.ERROR,
						"No Valid Mod Format",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(3003,
						new WlanMacErrorInfo(
						3003, WlanErrorLevel.ERROR,
						"Data Too Short",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(3004,
						new WlanMacErrorInfo(
						3004, WlanErrorLevel.ERROR,
						"Meas Offset Too Large",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(3005,
						new WlanMacErrorInfo(
						3005, WlanErrorLevel.ERROR,
						"No SYNC Found",
						StatusQuestionableIntegritySignal.SyncError));
				m_errorTable.Add(3008,
						new WlanMacErrorInfo(
						3008, WlanErrorLevel.ERROR,
						"No LTF Found",
						StatusQuestionableIntegritySignal.SyncError));
				m_errorTable.Add(3007,
						new WlanMacErrorInfo(
						3007, WlanErrorLevel.ERROR,
						"No STF Found",
						StatusQuestionableIntegritySignal.SyncError));
				// Code 3006 has the same message as 3003, so the message text alone cannot tell
				// these two codes apart; only the Id can.
				m_errorTable.Add(3006,
						new WlanMacErrorInfo(
						3006, WlanErrorLevel.ERROR,
						"Data Too Short",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(3100,
						new WlanMacErrorInfo(
						3100, WlanErrorLevel.ERROR,
						"Unused SubCarrier",
						StatusQuestionableIntegritySignal.DemodError));
				m_errorTable.Add(3009,
						new WlanMacErrorInfo(
						3009, WlanErrorLevel.ERROR,
						"Data Too Short for IQ Estimation",
						StatusQuestionableIntegritySignal.DemodError));
			}
			/// <summary>
			/// Returns the shared table entry when the code is present; otherwise it builds a new
			/// info object from the m_unknownError template.
			/// </summary>
			public WlanMacErrorInfo GetErrorInfo(int index)
			{
				if (m_errorTable.ContainsKey(index))
					return (WlanMacErrorInfo)m_errorTable[index];
				else
				{
					// The fallback appends the requested code to the template message. For index
					// 42, the result has Id 30000, level ERROR, message "Unknown Bebop error: 42"
					// and a null status. A fresh object is built on each call, so changing its
					// Error affects no other lookup.
					return new WlanMacErrorInfo(m_unknownError.Id, m_unknownError.Level,
						m_unknownError.Error + index, m_unknownError.StatusId);
				}
			}
		}
        #endregion
    }
}
