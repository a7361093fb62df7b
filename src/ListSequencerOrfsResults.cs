/*
 * Names, as an enum, a fixed set of results, and tags each member with a QueryName attribute from
 * the Keysight SCPI UI library. The members follow a set pattern. Four summary members come first.
 * Then come a modulation carrier and fourteen modulation offsets, then a switching carrier and
 * fourteen switching offsets, with six members per offset. No member is given an explicit value,
 * so each member's integer is its position counting from zero. The enum therefore spans 0 through
 * 173, and the query strings follow a regular "Mod"/"Switch", offset number and side pattern.
 */
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Because every value is implicit, inserting, removing or reordering a member shifts the
    /// integer of every member after it. Any value stored, sent or cast as a number would then name
    /// a different member.
    /// </summary>
    public enum ListSequencerOrfsResults
    {
        /// <summary>
        /// This is the first of four summary members, with values 0 through 3. Each of them carries
        /// a single query string, unlike the per-offset members further down, which all carry two.
        /// </summary>
        [QueryName("Fail")]
        OrfsPassFail,
        [QueryName("PwrControlLevel")]
        PowerControlLevel,
        /// <summary>
        /// "ModSwitchAll" and "TestLimitsAll" are single strings, like the carrier strings below.
        /// Nothing in this enum ties them to any particular offset member.
        /// </summary>
        [QueryName("ModSwitchAll")]
        ModulationSwitching_AllOffsets,
        [QueryName("TestLimitsAll")]
        TestLimits_AllOffsets,

        /// <summary>
        /// The modulation carrier sits at value 4 and has only one query string. The first
        /// modulation offset starts right after it, at 5.
        /// </summary>
        [QueryName("ModCarrier")]
        Modulation_Carrier,

        /// <summary>
        /// Each offset contributes six members in a fixed order: negative relative, absolute and
        /// delta-limit, then positive relative, absolute and delta-limit. So offset n's Neg_Rel has
        /// value 5 + 6 × (n − 1). For offset 1 that is 5, and for offset 3 it is 5 + 12 = 17.
        /// </summary>
        [QueryName("Mod1NegRelPwr", "ModRelPwr")]
        Modulation_Offset1_Neg_Rel,
        /// <summary>
        /// The second string "ModAbsPwr" is shared in the same way by all 28 modulation Abs
        /// members. "ModDeltaLimit" is likewise shared by all 28 DeltaLim members. Of a member's
        /// two strings, only the first differs between offsets and sides.
        /// </summary>
        [QueryName("Mod1NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset1_Neg_Abs,
        [QueryName("Mod1NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset1_Neg_DeltaLim,
        /// <summary>
        /// The positive side reuses the negative side's three shared strings. Neg and Pos members
        /// of one offset differ only in the "Neg"/"Pos" part of their first string, such as
        /// "Mod1NegRelPwr" against "Mod1PosRelPwr".
        /// </summary>
        [QueryName("Mod1PosRelPwr", "ModRelPwr")]
        Modulation_Offset1_Pos_Rel,
        [QueryName("Mod1PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset1_Pos_Abs,
        [QueryName("Mod1PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset1_Pos_DeltaLim,
        /// <summary>
        /// Offset 2 starts at 11, six after offset 1's start at 5. The same step of six holds for
        /// every later offset through 14, so any offset's members can be located by arithmetic
        /// alone.
        /// </summary>
        [QueryName("Mod2NegRelPwr", "ModRelPwr")]
        Modulation_Offset2_Neg_Rel,
        [QueryName("Mod2NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset2_Neg_Abs,
        [QueryName("Mod2NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset2_Neg_DeltaLim,
        [QueryName("Mod2PosRelPwr", "ModRelPwr")]
        Modulation_Offset2_Pos_Rel,
        [QueryName("Mod2PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset2_Pos_Abs,
        [QueryName("Mod2PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset2_Pos_DeltaLim,
        [QueryName("Mod3NegRelPwr", "ModRelPwr")]
        Modulation_Offset3_Neg_Rel,
        [QueryName("Mod3NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset3_Neg_Abs,
        [QueryName("Mod3NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset3_Neg_DeltaLim,
        [QueryName("Mod3PosRelPwr", "ModRelPwr")]
        Modulation_Offset3_Pos_Rel,
        [QueryName("Mod3PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset3_Pos_Abs,
        [QueryName("Mod3PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset3_Pos_DeltaLim,
        [QueryName("Mod4NegRelPwr", "ModRelPwr")]
        Modulation_Offset4_Neg_Rel,
        [QueryName("Mod4NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset4_Neg_Abs,
        [QueryName("Mod4NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset4_Neg_DeltaLim,
        [QueryName("Mod4PosRelPwr", "ModRelPwr")]
        Modulation_Offset4_Pos_Rel,
        [QueryName("Mod4PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset4_Pos_Abs,
        [QueryName("Mod4PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset4_Pos_DeltaLim,
        /// <summary>
        /// Tracing the formula mid-block, Modulation_Offset5_Neg_Rel is 5 + 6 × 4 = 29 and
        /// Modulation_Offset5_Pos_DeltaLim is 29 + 5 = 34.
        /// </summary>
        [QueryName("Mod5NegRelPwr", "ModRelPwr")]
        Modulation_Offset5_Neg_Rel,
        [QueryName("Mod5NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset5_Neg_Abs,
        [QueryName("Mod5NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset5_Neg_DeltaLim,
        [QueryName("Mod5PosRelPwr", "ModRelPwr")]
        Modulation_Offset5_Pos_Rel,
        [QueryName("Mod5PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset5_Pos_Abs,
        [QueryName("Mod5PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset5_Pos_DeltaLim,
        [QueryName("Mod6NegRelPwr", "ModRelPwr")]
        Modulation_Offset6_Neg_Rel,
        [QueryName("Mod6NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset6_Neg_Abs,
        [QueryName("Mod6NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset6_Neg_DeltaLim,
        [QueryName("Mod6PosRelPwr", "ModRelPwr")]
        Modulation_Offset6_Pos_Rel,
        [QueryName("Mod6PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset6_Pos_Abs,
        [QueryName("Mod6PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset6_Pos_DeltaLim,
        [QueryName("Mod7NegRelPwr", "ModRelPwr")]
        Modulation_Offset7_Neg_Rel,
        [QueryName("Mod7NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset7_Neg_Abs,
        [QueryName("Mod7NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset7_Neg_DeltaLim,
        [QueryName("Mod7PosRelPwr", "ModRelPwr")]
        Modulation_Offset7_Pos_Rel,
        [QueryName("Mod7PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset7_Pos_Abs,
        [QueryName("Mod7PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset7_Pos_DeltaLim,
        [QueryName("Mod8NegRelPwr", "ModRelPwr")]
        Modulation_Offset8_Neg_Rel,
        [QueryName("Mod8NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset8_Neg_Abs,
        [QueryName("Mod8NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset8_Neg_DeltaLim,
        [QueryName("Mod8PosRelPwr", "ModRelPwr")]
        Modulation_Offset8_Pos_Rel,
        [QueryName("Mod8PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset8_Pos_Abs,
        [QueryName("Mod8PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset8_Pos_DeltaLim,
        /// <summary>
        /// Modulation_Offset9_Neg_Rel is 5 + 6 × 8 = 53, and its positive-side Rel member below it
        /// is 53 + 3 = 56.
        /// </summary>
        [QueryName("Mod9NegRelPwr", "ModRelPwr")]
        Modulation_Offset9_Neg_Rel,
        [QueryName("Mod9NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset9_Neg_Abs,
        [QueryName("Mod9NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset9_Neg_DeltaLim,
        [QueryName("Mod9PosRelPwr", "ModRelPwr")]
        Modulation_Offset9_Pos_Rel,
        [QueryName("Mod9PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset9_Pos_Abs,
        [QueryName("Mod9PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset9_Pos_DeltaLim,
        /// <summary>
        /// From offset 10 on, the first string carries a two-digit number, as in "Mod10NegRelPwr".
        /// The digit count in these strings therefore varies between offsets.
        /// </summary>
        [QueryName("Mod10NegRelPwr", "ModRelPwr")]
        Modulation_Offset10_Neg_Rel,
        [QueryName("Mod10NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset10_Neg_Abs,
        [QueryName("Mod10NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset10_Neg_DeltaLim,
        [QueryName("Mod10PosRelPwr", "ModRelPwr")]
        Modulation_Offset10_Pos_Rel,
        [QueryName("Mod10PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset10_Pos_Abs,
        [QueryName("Mod10PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset10_Pos_DeltaLim,
        [QueryName("Mod11NegRelPwr", "ModRelPwr")]
        Modulation_Offset11_Neg_Rel,
        [QueryName("Mod11NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset11_Neg_Abs,
        [QueryName("Mod11NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset11_Neg_DeltaLim,
        [QueryName("Mod11PosRelPwr", "ModRelPwr")]
        Modulation_Offset11_Pos_Rel,
        [QueryName("Mod11PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset11_Pos_Abs,
        [QueryName("Mod11PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset11_Pos_DeltaLim,
        [QueryName("Mod12NegRelPwr", "ModRelPwr")]
        Modulation_Offset12_Neg_Rel,
        [QueryName("Mod12NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset12_Neg_Abs,
        [QueryName("Mod12NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset12_Neg_DeltaLim,
        [QueryName("Mod12PosRelPwr", "ModRelPwr")]
        Modulation_Offset12_Pos_Rel,
        [QueryName("Mod12PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset12_Pos_Abs,
        [QueryName("Mod12PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset12_Pos_DeltaLim,
        [QueryName("Mod13NegRelPwr", "ModRelPwr")]
        Modulation_Offset13_Neg_Rel,
        [QueryName("Mod13NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset13_Neg_Abs,
        [QueryName("Mod13NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset13_Neg_DeltaLim,
        [QueryName("Mod13PosRelPwr", "ModRelPwr")]
        Modulation_Offset13_Pos_Rel,
        [QueryName("Mod13PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset13_Pos_Abs,
        [QueryName("Mod13PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset13_Pos_DeltaLim,
        [QueryName("Mod14NegRelPwr", "ModRelPwr")]
        Modulation_Offset14_Neg_Rel,
        [QueryName("Mod14NegAbsPwr", "ModAbsPwr")]
        Modulation_Offset14_Neg_Abs,
        [QueryName("Mod14NegDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset14_Neg_DeltaLim,
        [QueryName("Mod14PosRelPwr", "ModRelPwr")]
        Modulation_Offset14_Pos_Rel,
        [QueryName("Mod14PosAbsPwr", "ModAbsPwr")]
        Modulation_Offset14_Pos_Abs,
        /// <summary>
        /// This is the last modulation member, at 5 + 6 × 13 + 5 = 88. The modulation block thus
        /// covers values 4 through 88.
        /// </summary>
        [QueryName("Mod14PosDeltaLimit", "ModDeltaLimit")]
        Modulation_Offset14_Pos_DeltaLim,

        /// <summary>
        /// Switching_Carrier follows at 89. The switching block mirrors the modulation block
        /// exactly: fourteen offsets of six members in the same order, with "Switch" in place of
        /// "Mod" in every query string.
        /// </summary>
        [QueryName("SwitchCarrier")]
        Switching_Carrier,
        /// <summary>
        /// Switching offset n's Neg_Rel has value 90 + 6 × (n − 1), so offset 1 gives 90 and offset
        /// 2 gives 96. The second string "SwitchRelPwr" is shared by all 28 switching Rel members,
        /// as "ModRelPwr" is on the modulation side.
        /// </summary>
        [QueryName("Switch1NegRelPwr", "SwitchRelPwr")]
        Switching_Offset1_Neg_Rel,
        [QueryName("Switch1NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset1_Neg_Abs,
        [QueryName("Switch1NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset1_Neg_DeltaLim,
        /// <summary>
        /// The positive side of each switching offset starts three after its negative side: 93 here
        /// for offset 1, against 90 for Switching_Offset1_Neg_Rel.
        /// </summary>
        [QueryName("Switch1PosRelPwr", "SwitchRelPwr")]
        Switching_Offset1_Pos_Rel,
        [QueryName("Switch1PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset1_Pos_Abs,
        [QueryName("Switch1PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset1_Pos_DeltaLim,
        [QueryName("Switch2NegRelPwr", "SwitchRelPwr")]
        Switching_Offset2_Neg_Rel,
        [QueryName("Switch2NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset2_Neg_Abs,
        [QueryName("Switch2NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset2_Neg_DeltaLim,
        [QueryName("Switch2PosRelPwr", "SwitchRelPwr")]
        Switching_Offset2_Pos_Rel,
        [QueryName("Switch2PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset2_Pos_Abs,
        [QueryName("Switch2PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset2_Pos_DeltaLim,
        [QueryName("Switch3NegRelPwr", "SwitchRelPwr")]
        Switching_Offset3_Neg_Rel,
        [QueryName("Switch3NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset3_Neg_Abs,
        [QueryName("Switch3NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset3_Neg_DeltaLim,
        [QueryName("Switch3PosRelPwr", "SwitchRelPwr")]
        Switching_Offset3_Pos_Rel,
        [QueryName("Switch3PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset3_Pos_Abs,
        [QueryName("Switch3PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset3_Pos_DeltaLim,
        [QueryName("Switch4NegRelPwr", "SwitchRelPwr")]
        Switching_Offset4_Neg_Rel,
        [QueryName("Switch4NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset4_Neg_Abs,
        [QueryName("Switch4NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset4_Neg_DeltaLim,
        [QueryName("Switch4PosRelPwr", "SwitchRelPwr")]
        Switching_Offset4_Pos_Rel,
        [QueryName("Switch4PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset4_Pos_Abs,
        [QueryName("Switch4PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset4_Pos_DeltaLim,
        [QueryName("Switch5NegRelPwr", "SwitchRelPwr")]
        Switching_Offset5_Neg_Rel,
        [QueryName("Switch5NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset5_Neg_Abs,
        [QueryName("Switch5NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset5_Neg_DeltaLim,
        [QueryName("Switch5PosRelPwr", "SwitchRelPwr")]
        Switching_Offset5_Pos_Rel,
        [QueryName("Switch5PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset5_Pos_Abs,
        [QueryName("Switch5PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset5_Pos_DeltaLim,
        [QueryName("Switch6NegRelPwr", "SwitchRelPwr")]
        Switching_Offset6_Neg_Rel,
        [QueryName("Switch6NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset6_Neg_Abs,
        [QueryName("Switch6NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset6_Neg_DeltaLim,
        [QueryName("Switch6PosRelPwr", "SwitchRelPwr")]
        Switching_Offset6_Pos_Rel,
        [QueryName("Switch6PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset6_Pos_Abs,
        [QueryName("Switch6PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset6_Pos_DeltaLim,
        /// <summary>
        /// Switching_Offset7_Neg_Rel is 90 + 6 × 6 = 126, exactly 85 above
        /// Modulation_Offset7_Neg_Rel at 41. The two blocks keep that constant distance of 85 for
        /// every matching member.
        /// </summary>
        [QueryName("Switch7NegRelPwr", "SwitchRelPwr")]
        Switching_Offset7_Neg_Rel,
        [QueryName("Switch7NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset7_Neg_Abs,
        [QueryName("Switch7NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset7_Neg_DeltaLim,
        [QueryName("Switch7PosRelPwr", "SwitchRelPwr")]
        Switching_Offset7_Pos_Rel,
        [QueryName("Switch7PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset7_Pos_Abs,
        [QueryName("Switch7PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset7_Pos_DeltaLim,
        [QueryName("Switch8NegRelPwr", "SwitchRelPwr")]
        Switching_Offset8_Neg_Rel,
        [QueryName("Switch8NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset8_Neg_Abs,
        [QueryName("Switch8NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset8_Neg_DeltaLim,
        [QueryName("Switch8PosRelPwr", "SwitchRelPwr")]
        Switching_Offset8_Pos_Rel,
        [QueryName("Switch8PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset8_Pos_Abs,
        [QueryName("Switch8PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset8_Pos_DeltaLim,
        [QueryName("Switch9NegRelPwr", "SwitchRelPwr")]
        Switching_Offset9_Neg_Rel,
        [QueryName("Switch9NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset9_Neg_Abs,
        [QueryName("Switch9NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset9_Neg_DeltaLim,
        [QueryName("Switch9PosRelPwr", "SwitchRelPwr")]
        Switching_Offset9_Pos_Rel,
        [QueryName("Switch9PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset9_Pos_Abs,
        [QueryName("Switch9PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset9_Pos_DeltaLim,
        /// <summary>
        /// As in the modulation block, offsets 10 through 14 use two-digit numbers in their first
        /// string, for example "Switch10NegRelPwr".
        /// </summary>
        [QueryName("Switch10NegRelPwr", "SwitchRelPwr")]
        Switching_Offset10_Neg_Rel,
        [QueryName("Switch10NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset10_Neg_Abs,
        [QueryName("Switch10NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset10_Neg_DeltaLim,
        [QueryName("Switch10PosRelPwr", "SwitchRelPwr")]
        Switching_Offset10_Pos_Rel,
        [QueryName("Switch10PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset10_Pos_Abs,
        [QueryName("Switch10PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset10_Pos_DeltaLim,
        [QueryName("Switch11NegRelPwr", "SwitchRelPwr")]
        Switching_Offset11_Neg_Rel,
        [QueryName("Switch11NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset11_Neg_Abs,
        [QueryName("Switch11NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset11_Neg_DeltaLim,
        [QueryName("Switch11PosRelPwr", "SwitchRelPwr")]
        Switching_Offset11_Pos_Rel,
        [QueryName("Switch11PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset11_Pos_Abs,
        [QueryName("Switch11PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset11_Pos_DeltaLim,
        [QueryName("Switch12NegRelPwr", "SwitchRelPwr")]
        Switching_Offset12_Neg_Rel,
        [QueryName("Switch12NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset12_Neg_Abs,
        [QueryName("Switch12NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset12_Neg_DeltaLim,
        [QueryName("Switch12PosRelPwr", "SwitchRelPwr")]
        Switching_Offset12_Pos_Rel,
        [QueryName("Switch12PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset12_Pos_Abs,
        [QueryName("Switch12PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset12_Pos_DeltaLim,
        [QueryName("Switch13NegRelPwr", "SwitchRelPwr")]
        Switching_Offset13_Neg_Rel,
        [QueryName("Switch13NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset13_Neg_Abs,
        [QueryName("Switch13NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset13_Neg_DeltaLim,
        [QueryName("Switch13PosRelPwr", "SwitchRelPwr")]
        Switching_Offset13_Pos_Rel,
        [QueryName("Switch13PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset13_Pos_Abs,
        [QueryName("Switch13PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset13_Pos_DeltaLim,
        [QueryName("Switch14NegRelPwr", "SwitchRelPwr")]
        Switching_Offset14_Neg_Rel,
        [QueryName("Switch14NegAbsPwr", "SwitchAbsPwr")]
        Switching_Offset14_Neg_Abs,
        [QueryName("Switch14NegDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset14_Neg_DeltaLim,
        [QueryName("Switch14PosRelPwr", "SwitchRelPwr")]
        Switching_Offset14_Pos_Rel,
        [QueryName("Switch14PosAbsPwr", "SwitchAbsPwr")]
        Switching_Offset14_Pos_Abs,
        /// <summary>
        /// The final member is at 90 + 6 × 13 + 5 = 173, so the enum holds 174 members. Adding a
        /// new member after this one is the only change that leaves every existing value as it is.
        /// </summary>
        [QueryName("Switch14PosDeltaLimit", "SwitchDeltaLimit")]
        Switching_Offset14_Pos_DeltaLim,
    }
}
