/*
 * Numbers the adjacent channel power results from 0 to 75 and tags each with one or two
 * QueryNameAttribute strings. Values 1 to 24 are pass/fail flags and 52 to 75 are the matching
 * powers, both laid out as four entries per offset letter A to F, while 28 to 51 hold relative and
 * absolute power for channels 1 to 12. Where two strings are given, the first names the single
 * result and the second is shared by every member of its group, so only the first string tells
 * offsets or channels apart.
 */
namespace Agilent.SA.MAC
{

    /// <summary>
    /// Values are explicit and contiguous with no gaps between blocks, so the offset and channel
    /// layouts below can be computed from a value.
    /// </summary>
    public enum ListSequencerAcpResults
    {
        /// <summary>
        /// The overall flag takes a single query name, like the carrier and PSD entries at 25 to
        /// 27.
        /// </summary>
        [QueryNameAttribute("Fail")]
        Overall_PassFail = 0,
        /// <summary>
        /// Offset letter k, counted from A as 0, occupies 1+4k to 4+4k in the order lower relative,
        /// lower absolute, upper relative, upper absolute; offset C with k = 2 thus gives 9, 10, 11
        /// and 12.
        /// </summary>
        [QueryNameAttribute("LowerARelPwrFail", "OffsetRelPwrFail")]
        LowerOffsetA_Rel_PassFail = 1,
        /// <summary>
        /// All twelve absolute pass/fail members share OffsetAbsPwrFail as their second string,
        /// just as the twelve relative ones share OffsetRelPwrFail.
        /// </summary>
        [QueryNameAttribute("LowerAAbsPwrFail", "OffsetAbsPwrFail")]
        LowerOffsetA_Abs_PassFail = 2,
        [QueryNameAttribute("UpperARelPwrFail", "OffsetRelPwrFail")]
        UpperOffsetA_Rel_PassFail = 3,
        [QueryNameAttribute("UpperAAbsPwrFail", "OffsetAbsPwrFail")]
        UpperOffsetA_Abs_PassFail = 4,
        [QueryNameAttribute("LowerBRelPwrFail", "OffsetRelPwrFail")]
        LowerOffsetB_Rel_PassFail = 5,
        [QueryNameAttribute("LowerBAbsPwrFail", "OffsetAbsPwrFail")]
        LowerOffsetB_Abs_PassFail = 6,
        [QueryNameAttribute("UpperBRelPwrFail", "OffsetRelPwrFail")]
        UpperOffsetB_Rel_PassFail = 7,
        [QueryNameAttribute("UpperBAbsPwrFail", "OffsetAbsPwrFail")]
        UpperOffsetB_Abs_PassFail = 8,
        [QueryNameAttribute("LowerCRelPwrFail", "OffsetRelPwrFail")]
        LowerOffsetC_Rel_PassFail = 9,
        [QueryNameAttribute("LowerCAbsPwrFail", "OffsetAbsPwrFail")]
        LowerOffsetC_Abs_PassFail = 10,
        [QueryNameAttribute("UpperCRelPwrFail", "OffsetRelPwrFail")]
        UpperOffsetC_Rel_PassFail = 11,
        [QueryNameAttribute("UpperCAbsPwrFail", "OffsetAbsPwrFail")]
        UpperOffsetC_Abs_PassFail = 12,
        [QueryNameAttribute("LowerDRelPwrFail", "OffsetRelPwrFail")]
        LowerOffsetD_Rel_PassFail = 13,
        [QueryNameAttribute("LowerDAbsPwrFail", "OffsetAbsPwrFail")]
        LowerOffsetD_Abs_PassFail = 14,
        [QueryNameAttribute("UpperDRelPwrFail", "OffsetRelPwrFail")]
        UpperOffsetD_Rel_PassFail = 15,
        [QueryNameAttribute("UpperDAbsPwrFail", "OffsetAbsPwrFail")]
        UpperOffsetD_Abs_PassFail = 16,
        [QueryNameAttribute("LowerERelPwrFail", "OffsetRelPwrFail")]
        LowerOffsetE_Rel_PassFail = 17,
        [QueryNameAttribute("LowerEAbsPwrFail", "OffsetAbsPwrFail")]
        LowerOffsetE_Abs_PassFail = 18,
        [QueryNameAttribute("UpperERelPwrFail", "OffsetRelPwrFail")]
        UpperOffsetE_Rel_PassFail = 19,
        [QueryNameAttribute("UpperEAbsPwrFail", "OffsetAbsPwrFail")]
        UpperOffsetE_Abs_PassFail = 20,
        [QueryNameAttribute("LowerFRelPwrFail", "OffsetRelPwrFail")]
        LowerOffsetF_Rel_PassFail = 21,
        [QueryNameAttribute("LowerFAbsPwrFail", "OffsetAbsPwrFail")]
        LowerOffsetF_Abs_PassFail = 22,
        [QueryNameAttribute("UpperFRelPwrFail", "OffsetRelPwrFail")]
        UpperOffsetF_Rel_PassFail = 23,
        /// <summary>
        /// This is the last pass/fail member: offset F with k = 5 ends at 4 + 4*5 = 24.
        /// </summary>
        [QueryNameAttribute("UpperFAbsPwrFail", "OffsetAbsPwrFail")]
        UpperOffsetF_Abs_PassFail = 24,
        /// <summary>
        /// The carrier and PSD totals at 25 to 27 belong to no offset or channel, so they carry no
        /// shared group name.
        /// </summary>
        [QueryNameAttribute("TotalCarrierPwr")]
        Total_Carrier_Pwr = 25,
        [QueryNameAttribute("RefCarrierPwr")]
        Reference_Carrier_Pwr = 26,
        [QueryNameAttribute("PsdRef")]
        PSD_Ref = 27,
        /// <summary>
        /// Channel n uses 28 + 2(n - 1) for relative and 29 + 2(n - 1) for absolute power, so
        /// channel 5 gives 36 and 37. The second strings ChanRelPwr and ChanAbsPwr are common to
        /// all twelve channels.
        /// </summary>
        [QueryNameAttribute("Chan1RelPwr", "ChanRelPwr")]
        Chan1_Rel_Pwr = 28,
        [QueryNameAttribute("Chan1AbsPwr", "ChanAbsPwr")]
        Chan1_Abs_Pwr = 29,
        [QueryNameAttribute("Chan2RelPwr", "ChanRelPwr")]
        Chan2_Rel_Pwr = 30,
        [QueryNameAttribute("Chan2AbsPwr", "ChanAbsPwr")]
        Chan2_Abs_Pwr = 31,
        [QueryNameAttribute("Chan3RelPwr", "ChanRelPwr")]
        Chan3_Rel_Pwr = 32,
        [QueryNameAttribute("Chan3AbsPwr", "ChanAbsPwr")]
        Chan3_Abs_Pwr = 33,
        [QueryNameAttribute("Chan4RelPwr", "ChanRelPwr")]
        Chan4_Rel_Pwr = 34,
        [QueryNameAttribute("Chan4AbsPwr", "ChanAbsPwr")]
        Chan4_Abs_Pwr = 35,
        [QueryNameAttribute("Chan5RelPwr", "ChanRelPwr")]
        Chan5_Rel_Pwr = 36,
        [QueryNameAttribute("Chan5AbsPwr", "ChanAbsPwr")]
        Chan5_Abs_Pwr = 37,
        [QueryNameAttribute("Chan6RelPwr", "ChanRelPwr")]
        Chan6_Rel_Pwr = 38,
        [QueryNameAttribute("Chan6AbsPwr", "ChanAbsPwr")]
        Chan6_Abs_Pwr = 39,
        [QueryNameAttribute("Chan7RelPwr", "ChanRelPwr")]
        Chan7_Rel_Pwr = 40,
        [QueryNameAttribute("Chan7AbsPwr", "ChanAbsPwr")]
        Chan7_Abs_Pwr = 41,
        [QueryNameAttribute("Chan8RelPwr", "ChanRelPwr")]
        Chan8_Rel_Pwr = 42,
        [QueryNameAttribute("Chan8AbsPwr", "ChanAbsPwr")]
        Chan8_Abs_Pwr = 43,
        [QueryNameAttribute("Chan9RelPwr", "ChanRelPwr")]
        Chan9_Rel_Pwr = 44,
        [QueryNameAttribute("Chan9AbsPwr", "ChanAbsPwr")]
        Chan9_Abs_Pwr = 45,
        [QueryNameAttribute("Chan10RelPwr", "ChanRelPwr")]
        Chan10_Rel_Pwr = 46,
        [QueryNameAttribute("Chan10AbsPwr", "ChanAbsPwr")]
        Chan10_Abs_Pwr = 47,
        [QueryNameAttribute("Chan11RelPwr", "ChanRelPwr")]
        Chan11_Rel_Pwr = 48,
        [QueryNameAttribute("Chan11AbsPwr", "ChanAbsPwr")]
        Chan11_Abs_Pwr = 49,
        [QueryNameAttribute("Chan12RelPwr", "ChanRelPwr")]
        Chan12_Rel_Pwr = 50,
        /// <summary>
        /// Channel 12 ends the channel block at 51, and the offset powers start directly after it
        /// at 52.
        /// </summary>
        [QueryNameAttribute("Chan12AbsPwr", "ChanAbsPwr")]
        Chan12_Abs_Pwr = 51,
        /// <summary>
        /// Offset powers repeat the pass/fail layout shifted by 51, starting at 52 + 4k, so
        /// LowerOffsetA_Rel_PassFail 1 pairs with 52 and UpperOffsetF_Abs_PassFail 24 pairs with
        /// 75. Their query names are the pass/fail names without the Fail suffix.
        /// </summary>
        [QueryNameAttribute("LowerARelPwr", "OffsetRelPwr")]
        LowerOffsetA_Rel_Pwr = 52,
        [QueryNameAttribute("LowerAAbsPwr", "OffsetAbsPwr")]
        LowerOffsetA_Abs_Pwr = 53,
        [QueryNameAttribute("UpperARelPwr", "OffsetRelPwr")]
        UpperOffsetA_Rel_Pwr = 54,
        [QueryNameAttribute("UpperAAbsPwr", "OffsetAbsPwr")]
        UpperOffsetA_Abs_Pwr = 55,
        [QueryNameAttribute("LowerBRelPwr", "OffsetRelPwr")]
        LowerOffsetB_Rel_Pwr = 56,
        [QueryNameAttribute("LowerBAbsPwr", "OffsetAbsPwr")]
        LowerOffsetB_Abs_Pwr = 57,
        [QueryNameAttribute("UpperBRelPwr", "OffsetRelPwr")]
        UpperOffsetB_Rel_Pwr = 58,
        [QueryNameAttribute("UpperBAbsPwr", "OffsetAbsPwr")]
        UpperOffsetB_Abs_Pwr = 59,
        [QueryNameAttribute("LowerCRelPwr", "OffsetRelPwr")]
        LowerOffsetC_Rel_Pwr = 60,
        [QueryNameAttribute("LowerCAbsPwr", "OffsetAbsPwr")]
        LowerOffsetC_Abs_Pwr = 61,
        /// <summary>
        /// Offset C upper relative power is 52 + 4*2 + 2 = 62, and its pass/fail flag is 62 - 51 =
        /// 11.
        /// </summary>
        [QueryNameAttribute("UpperCRelPwr", "OffsetRelPwr")]
        UpperOffsetC_Rel_Pwr = 62,
        [QueryNameAttribute("UpperCAbsPwr", "OffsetAbsPwr")]
        UpperOffsetC_Abs_Pwr = 63,
        [QueryNameAttribute("LowerDRelPwr", "OffsetRelPwr")]
        LowerOffsetD_Rel_Pwr = 64,
        [QueryNameAttribute("LowerDAbsPwr", "OffsetAbsPwr")]
        LowerOffsetD_Abs_Pwr = 65,
        [QueryNameAttribute("UpperDRelPwr", "OffsetRelPwr")]
        UpperOffsetD_Rel_Pwr = 66,
        [QueryNameAttribute("UpperDAbsPwr", "OffsetAbsPwr")]
        UpperOffsetD_Abs_Pwr = 67,
        [QueryNameAttribute("LowerERelPwr", "OffsetRelPwr")]
        LowerOffsetE_Rel_Pwr = 68,
        [QueryNameAttribute("LowerEAbsPwr", "OffsetAbsPwr")]
        LowerOffsetE_Abs_Pwr = 69,
        [QueryNameAttribute("UpperERelPwr", "OffsetRelPwr")]
        UpperOffsetE_Rel_Pwr = 70,
        [QueryNameAttribute("UpperEAbsPwr", "OffsetAbsPwr")]
        UpperOffsetE_Abs_Pwr = 71,
        [QueryNameAttribute("LowerFRelPwr", "OffsetRelPwr")]
        LowerOffsetF_Rel_Pwr = 72,
        [QueryNameAttribute("LowerFAbsPwr", "OffsetAbsPwr")]
        LowerOffsetF_Abs_Pwr = 73,
        [QueryNameAttribute("UpperFRelPwr", "OffsetRelPwr")]
        UpperOffsetF_Rel_Pwr = 74,
        /// <summary>
        /// This is the highest value in the enum: offset F (k = 5) upper absolute is 52 + 20 + 3 =
        /// 75.
        /// </summary>
        [QueryNameAttribute("UpperFAbsPwr", "OffsetAbsPwr")]
        UpperOffsetF_Abs_Pwr = 75,
    }

}
