/*
 * Turns a 3GPP test model id into a float vector of on/off markers, one slot per (code level, code
 * index) pair used by that model. ReferTestModel maps the id to one of the static readonly tables
 * at the end of the class and to a row count. GenTestModel clears the first 1020 slots of a
 * caller-owned array, then writes 1.0F at GetLevelOffset(minCodeLevel, level) + index for each
 * counted row. Several ids share a table and differ only in how many leading rows they count, so
 * row order inside each table decides what each id marks.
 */
using System;

namespace Agilent.SA.MAC 
{
	/// <summary>
	/// This calss is to generate entry vectors refered from 3gpp spec
	/// </summary>
	public class WcdmaTestModelEntry
	{
        #region Constants

        /// <summary>
        /// Number of slots GenTestModel zeroes before marking, so it is also the minimum length of
        /// the vector passed to it. A shorter array throws IndexOutOfRangeException during the
        /// clearing loop, and slots past this size keep whatever values they already held.
        /// </summary>
        public const int TEST_MODEL_3GPP_OVSF_SPACE_SIZE = 1020;

        #endregion

        #region Enumerations

        /// <summary>
        /// Only the twelve members valued 2 through 13 have their own branch in ReferTestModel. The
        /// other eight members (NO_MODEL, USER_DEFINED and 14 through 19) all fall to its final
        /// else and get the first 19 rows of the Test Model 1 table.
        /// </summary>
        public enum TestModelIdOf3gpp // UnitTest sensitive. Add new entried at the End.
        {
            /// <summary>
            /// Has no branch of its own in ReferTestModel, so GenTestModel still marks 19 slots for
            /// it rather than leaving the vector all zero.
            /// </summary>
            NO_MODEL = 0,
            /// <summary>
            /// Also resolves to the default 19-row Test Model 1 selection; nothing in this class
            /// reads codes supplied from elsewhere.
            /// </summary>
            USER_DEFINED = 1,
            /// <summary>
            /// Marks the first 20 rows of EntryTable3gppTestModel1wSccpch: the four level-8 rows
            /// and the sixteen level-7 rows commented SCCPCH.
            /// </summary>
            MODEL_1_DPCH_16 = 2,
            /// <summary>
            /// Marks the first 36 rows of the Test Model 1 table, adding the sixteen rows commented
            /// DPCH to the 20 rows of MODEL_1_DPCH_16.
            /// </summary>
            MODEL_1_DPCH_32 = 3,
            /// <summary>
            /// Marks all 68 rows of the Test Model 1 table, including the two trailing groups of 17
            /// and 15 level-7 rows.
            /// </summary>
            MODEL_1_DPCH_64 = 4,
            /// <summary>
            /// Marks all 7 rows of EntryTable3gppTestModel2wSccpch.
            /// </summary>
            MODEL_2 = 5,
            /// <summary>
            /// Marks the first 20 rows of EntryTable3gppTestModel3wSccpch: the four leading rows
            /// and the sixteen level-8 rows commented SCCPCH.
            /// </summary>
            MODEL_3_DPCH_16 = 6,
            /// <summary>
            /// Marks all 36 rows of the Test Model 3 table.
            /// </summary>
            MODEL_3_DPCH_32 = 7,
            /// <summary>
            /// Marks the single row (8, 1) of EntryTable3gppTestModel4, so exactly one slot becomes
            /// 1.0F.
            /// </summary>
            MODEL_4 = 8,
            /// <summary>
            /// Marks the two rows (8, 0) and (8, 1).
            /// </summary>
            MODEL_4_P_CPICH = 9,
            /// <summary>
            /// Marks all 14 rows of its table: 4 at level 8, 8 at level 7 and 2 at level 4.
            /// </summary>
            MODEL_5_HSPDSCH_2_DPCH_6 = 10,
            /// <summary>
            /// Marks all 24 rows of its table: 4 at level 8, 16 at level 7 and 4 at level 4.
            /// </summary>
            MODEL_5_HSPDSCH_4_DPCH_14 = 11,
            /// <summary>
            /// Marks all 44 rows of its table: 4 at level 8, 32 at level 7 and 8 at level 4.
            /// </summary>
            MODEL_5_HSPDSCH_8_DPCH_30 = 12,
            /// <summary>
            /// Uses its own table, whose rows match the MODEL_5_HSPDSCH_8_DPCH_30 table entry for
            /// entry. For the same minCodeLevel, both ids therefore produce the same vector.
            /// </summary>
            MODEL_6_HSPDSCH_8_DPCH_30 = 13,
            /// <summary>
            /// Members 14 through 19 have no branch in ReferTestModel and fall to its default
            /// selection of 19 rows of the Test Model 1 table.
            /// </summary>
            MODEL_1_DPCH_4 = 14,
            MODEL_1_DPCH_8 = 15,
            MODEL_3_DPCH_4 = 16,
            MODEL_3_DPCH_8 = 17,
            MODEL_5_HSPDSCH_4_DPCH_4 = 18,
            MODEL_6_HSPDSCH_4_DPCH_4 = 19
        }

        #endregion

        #region Class: OvsfCodeStruct3gpp

        /// <summary>
        /// When modeling a Composite Ovsf of TestModel, we could Code Level and Index.
        /// </summary>
        public struct OvsfCodeStruct3gpp
        {
            /// <summary>
            /// Tree level handed to WcdmaDemodCommon.GetLevelOffset together with the caller's
            /// minCodeLevel; the tables in this class use only levels 8, 7 and 4.
            /// </summary>
            public int codeLevel;
            /// <summary>
            /// Position of the code within its level. GenTestModel adds it to the level offset
            /// without any check, so only the bounds of the vector limit it.
            /// </summary>
            public int codeIndex;
            /// <summary>
            /// Every row in this class's tables sets this to DEMOD_IQ_PART; callers of
            /// ReferTestModel receive it with each row.
            /// </summary>
            public WcdmaDemodCommon.DemodIQPartType iqPart;
            /// <summary>
            /// Copies the three arguments as given, with no validation. Because this is a struct,
            /// each table row is stored by value inside its array.
            /// </summary>
            public OvsfCodeStruct3gpp(int codeLevelIn, int codeIndexIn, WcdmaDemodCommon.DemodIQPartType iqPartIn)
            {
                codeLevel = codeLevelIn;
                codeIndex = codeIndexIn;
                iqPart = iqPartIn;
            }
        }

        #endregion

        #region from MAC_Services


        /// <summary>
        /// Clears slots 0 to 1019 of testModelEntryVector and asks ReferTestModel for the table and
        /// row count of testModelId. It then writes 1.0F at GetLevelOffset(minCodeLevel, codeLevel)
        /// + codeIndex for each counted row. It allocates nothing and returns the array it filled,
        /// so the ref argument and the return value are one array. The array must be non-null and
        /// at least 1020 long, and every computed position must fall inside it. A row that repeats
        /// a slot just sets it again. Example: MODEL_4_P_CPICH marks the level-8 offset + 0 and +
        /// 1.
        /// </summary>
        public static float[] GenTestModel(TestModelIdOf3gpp testModelId, int minCodeLevel, ref float[] testModelEntryVector)
        {

            // first preset to vector to 0.
            for (int i = 0; i < WcdmaTestModelEntry.TEST_MODEL_3GPP_OVSF_SPACE_SIZE; i++)
                testModelEntryVector[i] = 0.0F;

            // Must be assigned before being passed by ref. ReferTestModel overwrites it on every
            // branch, so this 0 never reaches the loop.
            int totalChannelNumber = 0;
            // Receives a reference to one of the shared static tables, not a copy.
            WcdmaTestModelEntry.OvsfCodeStruct3gpp[] ovsfCodeEntryTablePtr;

            // refer to entry Table
            ovsfCodeEntryTablePtr = WcdmaTestModelEntry.ReferTestModel(testModelId, ref totalChannelNumber);

            // Loops over the returned count, not the table length, which is how one table serves
            // several ids: MODEL_1_DPCH_16 stops after 20 of the 68 rows. A count larger than the
            // table would throw IndexOutOfRangeException here.
            for (int channelIndex = 0; channelIndex < totalChannelNumber; channelIndex++)
            {
                // get codeLevel and codeIndex
                int codeLevel = ovsfCodeEntryTablePtr[channelIndex].codeLevel;
                // Added unchanged to the level offset below; nothing here checks it against the
                // size of its level.
                int codeIndex = ovsfCodeEntryTablePtr[channelIndex].codeIndex;

                // get OVSF vector level offset
                int OVSFestModelLevelOffset = WcdmaDemodCommon.GetLevelOffset(minCodeLevel, codeLevel);

                // set marker for valid channel
                testModelEntryVector[OVSFestModelLevelOffset + codeIndex] = 1.0F; // On;
            }

            // Same reference the caller passed in, now holding 1.0F in every marked slot and 0.0F
            // in the rest of the first 1020.
            return testModelEntryVector;
        }


        #region Spec KeywordsOn(3GPPTestModelTable)

        /// <summary>
        /// Picks the table for testModelId and writes, through totalChannelNumber, how many of its
        /// leading rows apply; the incoming value of totalChannelNumber is ignored. Each branch
        /// tests one id for equality, so branch order does not matter, and any id without a branch
        /// takes the final else. The returned array is the shared static table itself. The readonly
        /// field cannot be reassigned, but its elements can, and any write through the result
        /// changes every later lookup.
        /// </summary>
        public static WcdmaTestModelEntry.OvsfCodeStruct3gpp[] ReferTestModel(TestModelIdOf3gpp testModelId, ref int totalChannelNumber)
        {
            // Assigned on every path of the if-else chain, so the compiler accepts the return
            // without an initializer.
            WcdmaTestModelEntry.OvsfCodeStruct3gpp[] ovsfCodeEntryTablePtr;

            if (testModelId == TestModelIdOf3gpp.MODEL_1_DPCH_16)
            {
                // 19 + 1 = 20 rows: rows 0–3 at level 8, then rows 4–19, which are the sixteen
                // level-7 entries commented SCCPCH.
                totalChannelNumber = 19+1;
                // Same table as the 32 and 64 variants; only the count differs between the three
                // branches.
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel1wSccpch;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_1_DPCH_32)
            {
                // 35 + 1 = 36 rows: the 20 above plus the sixteen level-7 rows commented DPCH,
                // ending at (7, 125).
                totalChannelNumber = 35 + 1;
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel1wSccpch;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_1_DPCH_64)
            {
                // 67 + 1 = 68, the full length of the Test Model 1 table, so this is the only
                // explicit branch that reaches its last row, (7, 126).
                totalChannelNumber = 67 + 1;
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel1wSccpch;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_2)
            {
                // 6 + 1 = 7 matches the table length exactly: four level-8 rows, then (7, 24), (7,
                // 72) and (7, 120).
                totalChannelNumber = 6 + 1;
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel2wSccpch;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_3_DPCH_16)
            {
                // 20 rows of the Test Model 3 table: the four leading rows and the sixteen rows
                // from (8, 64) to (8, 125) commented SCCPCH. Every row of this table is at level
                // 8.
                totalChannelNumber = 19 + 1;
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel3wSccpch;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_3_DPCH_32)
            {
                // 36 rows, the full table, adding the sixteen level-8 rows commented DPCH.
                totalChannelNumber = 35 + 1;
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel3wSccpch;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_4)
            {
                // 0 + 1 = 1, the single row (8, 1).
                totalChannelNumber = 0 + 1;
                // Lacks (8, 0), which is the only difference from the MODEL_4_P_CPICH table.
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel4;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_4_P_CPICH)
            {
                // 1 + 1 = 2, rows (8, 0) and (8, 1).
                totalChannelNumber = 1 + 1;
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel4wPcpich;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_5_HSPDSCH_2_DPCH_6)
            {
                // 13 + 1 = 14 = 4 level-8 rows + 1 + 7 level-7 rows + 2 level-4 rows, the whole
                // table.
                totalChannelNumber = 13 + 1;
                // Rows run level 8, then 7, then 4. The order would only matter for a shorter
                // count, and this branch keeps every row.
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel5wDpch6wHspdsch2;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_5_HSPDSCH_4_DPCH_14)
            {
                // 23 + 1 = 24 = 4 level-8 rows + 1 + 15 level-7 rows + 4 level-4 rows, the whole
                // table.
                totalChannelNumber = 23 + 1;
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel5wDpch14wHspdsch4;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_5_HSPDSCH_8_DPCH_30)
            {
                // 43 + 1 = 44 = 4 level-8 rows + 1 + 31 level-7 rows + 8 level-4 rows, the whole
                // table.
                totalChannelNumber = 43 + 1;
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel5wDpch30wHspdsch8;
            }
            else if (testModelId == TestModelIdOf3gpp.MODEL_6_HSPDSCH_8_DPCH_30)
            {
                // Same count as the Test Model 5 branch above; both 44-row tables hold the same
                // pairs in the same order.
                totalChannelNumber = 43 + 1;
                // A separate field from the Test Model 5 table, so editing rows in one changes
                // only the vector of its own id.
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel6wDpch30wHspdsch8;
            }
            else
            {
                // Reached by NO_MODEL, USER_DEFINED and members 14–19. 18 + 1 = 19 rows of the
                // Test Model 1 table: the four level-8 rows and the first fifteen SCCPCH rows, up
                // to (7, 113), which leaves out (7, 119).
                totalChannelNumber = 18 + 1;
                // Default table, shared with the three MODEL_1 variants.
                ovsfCodeEntryTablePtr = EntryTable3gppTestModel1wSccpch;
            }
            // The caller must stop at totalChannelNumber. For Test Model 1 and 3 ids with shorter
            // counts, rows past it belong to other variants.
            return ovsfCodeEntryTablePtr;
        }

        #endregion
        #endregion

        #region Constants

        // code order is code Level/Code Index

        // for TS25.141 9.3.2.1 TestModel_1
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel1wSccpch = new OvsfCodeStruct3gpp[]
            {
                // DPCH and SCCPCH
                new OvsfCodeStruct3gpp(8, 0, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary CPICH
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary P-SCH
                new OvsfCodeStruct3gpp(8, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary S-SCH
                new OvsfCodeStruct3gpp(8, 16, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // PCCPCH + open-loop transmit diversity
                
                new OvsfCodeStruct3gpp(7, 2, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // SCCPCH
                new OvsfCodeStruct3gpp(7, 11, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 17, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 23, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 31, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 38, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 47, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 55, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 62, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 69, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 78, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 85, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 94, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(7, 102, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(7, 113, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(7, 119, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH

                new OvsfCodeStruct3gpp(7, 7, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(7, 13, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 20, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 27, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 35, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 41, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 51, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 58, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 64, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 74, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 82, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 88, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 97, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 108, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(7, 117, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(7, 125, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH

                new OvsfCodeStruct3gpp(7, 4, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 9, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 12, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 14, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 19, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 22, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 26, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 28, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 34, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 36, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 40, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 44, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 49, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 53, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 56, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 61, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                new OvsfCodeStruct3gpp(7, 63, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // 2'nd set of 32 DPCH
                
                new OvsfCodeStruct3gpp(7, 66, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 71, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 76, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 80, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 84, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 87, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 91, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 95, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 99, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 105, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 110, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 116, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 118, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 122, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // additional 32 DPCH
                new OvsfCodeStruct3gpp(7, 126, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)   // additional 32 DPCH
            };



        // for TS25.141 9.3.2.2 TestModel_2
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel2wSccpch = new OvsfCodeStruct3gpp[]
            {
                new OvsfCodeStruct3gpp(8, 0, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary CPICH
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary P-SCH
                new OvsfCodeStruct3gpp(8, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary S-SCH
                new OvsfCodeStruct3gpp(8, 16, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // PCCPCH + open-loop transmit diversity

                new OvsfCodeStruct3gpp(7, 24, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH	
                
                new OvsfCodeStruct3gpp(7, 72, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                
                new OvsfCodeStruct3gpp(7, 120, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)   // DPCH
            };


        // for TS25.141 9.3.2.3 TestModel_3
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel3wSccpch = new OvsfCodeStruct3gpp[]
            {
                new OvsfCodeStruct3gpp(8, 0, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary CPICH
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary P-SCH
                new OvsfCodeStruct3gpp(8, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary S-SCH
                new OvsfCodeStruct3gpp(8, 16, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // PCCPCH + open-loop transmit diversity

                new OvsfCodeStruct3gpp(8, 64, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(8, 69, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(8, 74, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(8, 78, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(8, 83, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(8, 89, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(8, 93, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(8, 96, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // SCCPCH
                new OvsfCodeStruct3gpp(8, 100, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(8, 105, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(8, 109, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(8, 111, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(8, 115, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(8, 118, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(8, 122, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                new OvsfCodeStruct3gpp(8, 125, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // SCCPCH
                
                new OvsfCodeStruct3gpp(8, 67, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(8, 71, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(8, 76, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(8, 81, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(8, 86, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(8, 90, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(8, 95, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(8, 98, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(8, 103, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(8, 108, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(8, 110, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(8, 112, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(8, 117, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(8, 119, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(8, 123, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),  // DPCH
                new OvsfCodeStruct3gpp(8, 126, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)  // DPCH
            };


        // for TS25.141 9.3.2.4 TestModel_4
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel4 = new OvsfCodeStruct3gpp[]
            {
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)    // Primary P-SCH
            };


        // for TS25.141 9.3.2.5 TestModel_4 with P-CPICH
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel4wPcpich = new OvsfCodeStruct3gpp[]
            {
                new OvsfCodeStruct3gpp(8, 0, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary CPICH
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)    // Primary P-SCH
            };


        // for TS25.141 9.4.2.2.2 Test Model 5 with DPCH spreading factor 256:
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel5wDpch6wHspdsch2 = new OvsfCodeStruct3gpp[]
            {
                new OvsfCodeStruct3gpp(8, 0, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary CPICH
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary P-SCH
                new OvsfCodeStruct3gpp(8, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary S-SCH
                new OvsfCodeStruct3gpp(8, 16, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // PCCPCH + open-loop transmit diversity

                new OvsfCodeStruct3gpp(7, 15, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // HS-PDSCH 
                //HS-SCCH
                new OvsfCodeStruct3gpp(7, 23, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 68, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 76, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 82, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 90, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 9, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 29, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(4, 4, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 12, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)    // DPCH
            };
        



        // for TS25.141 9.4.2.2.3 Test Model 5 with DPCH spreading factor 64:
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel5wDpch14wHspdsch4 = new OvsfCodeStruct3gpp[]
            {
                new OvsfCodeStruct3gpp(8, 0, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary CPICH
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary P-SCH
                new OvsfCodeStruct3gpp(8, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary S-SCH
                new OvsfCodeStruct3gpp(8, 16, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // PCCPCH + open-loop transmit diversity
                
                // HS-PDSCH 
                new OvsfCodeStruct3gpp(7, 15, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // HS-PDSCH 

                // HS-SCCH
                new OvsfCodeStruct3gpp(7, 23, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 68, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 76, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 82, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 90, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 5, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 11, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 17, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 27, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 64, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 72, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 86, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 94, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 9, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 29, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(4, 4, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 5, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 12, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 13, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)    // DPCH
            };


        // for TS25.141 9.4.2.2.2 Test Model 5 with DPCH spreading factor 128:
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel5wDpch30wHspdsch8 = new OvsfCodeStruct3gpp[]
            {
                new OvsfCodeStruct3gpp(8, 0, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary CPICH
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary P-SCH
                new OvsfCodeStruct3gpp(8, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary S-SCH
                new OvsfCodeStruct3gpp(8, 16, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // PCCPCH + open-loop transmit diversity
                
                // HS-PDSCH 
                new OvsfCodeStruct3gpp(7, 15, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // HS-PDSCH 

                // HS-SCCH
                new OvsfCodeStruct3gpp(7, 23, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 68, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 76, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 82, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 90, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 5, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 11, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 17, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 27, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 64, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 72, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 86, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 94, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 7, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 13, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 19, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 21, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 25, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 31, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 66, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 70, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 74, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 78, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 80, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 84, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 88, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 89, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 92, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 9, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 29, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(4, 4, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 5, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 6, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 7, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 12, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 13, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 14, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 15, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)    // DPCH
            };


        // for TS25.141 9.4.2.2.2 Test Model 6 with DPCH spreading factor 128:
        public static readonly OvsfCodeStruct3gpp[] EntryTable3gppTestModel6wDpch30wHspdsch8 = new OvsfCodeStruct3gpp[]
            {
                new OvsfCodeStruct3gpp(8, 0, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary CPICH
                new OvsfCodeStruct3gpp(8, 1, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary P-SCH
                new OvsfCodeStruct3gpp(8, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // Primary S-SCH
                new OvsfCodeStruct3gpp(8, 16, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // PCCPCH + open-loop transmit diversity
                
                // HS-PDSCH 
                new OvsfCodeStruct3gpp(7, 15, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // HS-PDSCH 

                // HS-SCCH
                new OvsfCodeStruct3gpp(7, 23, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 68, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 76, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 82, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 90, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 5, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 11, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 17, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 27, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 64, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 72, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 86, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 94, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 3, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 7, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 13, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 19, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 21, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 25, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 31, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 66, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 70, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 74, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 78, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 80, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 84, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 88, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 89, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 92, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 9, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(7, 29, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),   // DPCH
                new OvsfCodeStruct3gpp(4, 4, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 5, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 6, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 7, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 12, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 13, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 14, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART),    // DPCH
                new OvsfCodeStruct3gpp(4, 15, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART)    // DPCH
            };



        #endregion
    }
}
