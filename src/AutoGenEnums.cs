/*
 * Names result items for four measurement kinds as enumerations, and puts on almost every member a
 * QueryName attribute holding one or two strings. No member has an explicit value, so C# numbers
 * each enumeration's members from zero in declaration order. A member's position therefore fixes
 * its integer value, and inserting, removing or reordering a member shifts the value of every
 * member after it. The types hold no state and have no methods; the only link between a member and
 * its strings is the attribute on the line above it. Several strings differ from their member
 * names, so a member's name cannot be used to recover its string.
 */
namespace Agilent.SA.MAC
{
	/// <summary>
	/// Holds 174 members valued 0 through 173, in this order: three single-string members, then 120
	/// per-offset members, 24 limit-delta members, 24 limit-fail members and three trailing
	/// members. The offset letters run from A to L, and each letter appears once per side, Lower
	/// and Upper, in every group.
	/// </summary>
	public enum ListSequencerSemResults
	{
	   /// <summary>
	   /// Overall_PassFail is 0 here. The same member name with the same "Fail" string also opens
	   /// the TdPvt and ModAcc enumerations, where it is 0 as well. The three are distinct types,
	   /// so C# will not compare or assign their members to one another without a cast.
	   /// </summary>
	   [ QueryName("Fail")]
	   Overall_PassFail,
	   [ QueryName("TotalRefPwr")]
	   Total_Ref_Pwr,
	   [ QueryName("PeakFreqRef")]
	   Peak_Freq_Ref,
	   /// <summary>
	   /// Each offset letter gets a block of ten members: five for the lower side, then five for
	   /// the upper side, in the order RelIntPwr, AbsIntPwr, RelPeakPwr, AbsPeakPwr, PeakFreq. The
	   /// first string names the side, the letter and the quantity; the second drops side and
	   /// letter, so 24 members share each second string. The value is 3 + 10 × letter index + 5
	   /// for upper + quantity index; for example, Upper_OffsetC_Abs_Peak_Pwr is 3 + 20 + 5 + 3 =
	   /// 31.
	   /// </summary>
	   [ QueryName("LowerARelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetA_Rel_Int_Pwr,
	   [ QueryName("LowerAAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetA_Abs_Int_Pwr,
	   [ QueryName("LowerARelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetA_Rel_Peak_Pwr,
	   [ QueryName("LowerAAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetA_Abs_Peak_Pwr,
	   [ QueryName("LowerAPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetA_Peak_Freq,
	   /// <summary>
	   /// Upper_OffsetA_Rel_Int_Pwr is 8, five past its lower counterpart at 3, and has the same
	   /// second string "OffsetRelIntPwr"; only the first string tells the two sides apart.
	   /// </summary>
	   [ QueryName("UpperARelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetA_Rel_Int_Pwr,
	   [ QueryName("UpperAAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetA_Abs_Int_Pwr,
	   [ QueryName("UpperARelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetA_Rel_Peak_Pwr,
	   [ QueryName("UpperAAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetA_Abs_Peak_Pwr,
	   [ QueryName("UpperAPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetA_Peak_Freq,
	   [ QueryName("LowerBRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetB_Rel_Int_Pwr,
	   [ QueryName("LowerBAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetB_Abs_Int_Pwr,
	   [ QueryName("LowerBRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetB_Rel_Peak_Pwr,
	   [ QueryName("LowerBAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetB_Abs_Peak_Pwr,
	   [ QueryName("LowerBPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetB_Peak_Freq,
	   [ QueryName("UpperBRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetB_Rel_Int_Pwr,
	   [ QueryName("UpperBAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetB_Abs_Int_Pwr,
	   [ QueryName("UpperBRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetB_Rel_Peak_Pwr,
	   [ QueryName("UpperBAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetB_Abs_Peak_Pwr,
	   [ QueryName("UpperBPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetB_Peak_Freq,
	   /// <summary>
	   /// Offset C starts at 23, twenty past offset A, because blocks A and B hold ten members
	   /// each.
	   /// </summary>
	   [ QueryName("LowerCRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetC_Rel_Int_Pwr,
	   [ QueryName("LowerCAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetC_Abs_Int_Pwr,
	   [ QueryName("LowerCRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetC_Rel_Peak_Pwr,
	   [ QueryName("LowerCAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetC_Abs_Peak_Pwr,
	   [ QueryName("LowerCPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetC_Peak_Freq,
	   [ QueryName("UpperCRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetC_Rel_Int_Pwr,
	   [ QueryName("UpperCAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetC_Abs_Int_Pwr,
	   [ QueryName("UpperCRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetC_Rel_Peak_Pwr,
	   [ QueryName("UpperCAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetC_Abs_Peak_Pwr,
	   [ QueryName("UpperCPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetC_Peak_Freq,
	   [ QueryName("LowerDRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetD_Rel_Int_Pwr,
	   [ QueryName("LowerDAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetD_Abs_Int_Pwr,
	   [ QueryName("LowerDRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetD_Rel_Peak_Pwr,
	   [ QueryName("LowerDAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetD_Abs_Peak_Pwr,
	   [ QueryName("LowerDPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetD_Peak_Freq,
	   [ QueryName("UpperDRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetD_Rel_Int_Pwr,
	   [ QueryName("UpperDAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetD_Abs_Int_Pwr,
	   [ QueryName("UpperDRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetD_Rel_Peak_Pwr,
	   [ QueryName("UpperDAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetD_Abs_Peak_Pwr,
	   [ QueryName("UpperDPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetD_Peak_Freq,
	   [ QueryName("LowerERelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetE_Rel_Int_Pwr,
	   [ QueryName("LowerEAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetE_Abs_Int_Pwr,
	   [ QueryName("LowerERelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetE_Rel_Peak_Pwr,
	   [ QueryName("LowerEAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetE_Abs_Peak_Pwr,
	   [ QueryName("LowerEPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetE_Peak_Freq,
	   [ QueryName("UpperERelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetE_Rel_Int_Pwr,
	   [ QueryName("UpperEAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetE_Abs_Int_Pwr,
	   [ QueryName("UpperERelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetE_Rel_Peak_Pwr,
	   [ QueryName("UpperEAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetE_Abs_Peak_Pwr,
	   [ QueryName("UpperEPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetE_Peak_Freq,
	   [ QueryName("LowerFRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetF_Rel_Int_Pwr,
	   [ QueryName("LowerFAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetF_Abs_Int_Pwr,
	   [ QueryName("LowerFRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetF_Rel_Peak_Pwr,
	   [ QueryName("LowerFAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetF_Abs_Peak_Pwr,
	   [ QueryName("LowerFPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetF_Peak_Freq,
	   [ QueryName("UpperFRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetF_Rel_Int_Pwr,
	   [ QueryName("UpperFAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetF_Abs_Int_Pwr,
	   [ QueryName("UpperFRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetF_Rel_Peak_Pwr,
	   [ QueryName("UpperFAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetF_Abs_Peak_Pwr,
	   [ QueryName("UpperFPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetF_Peak_Freq,
	   [ QueryName("LowerGRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetG_Rel_Int_Pwr,
	   [ QueryName("LowerGAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetG_Abs_Int_Pwr,
	   [ QueryName("LowerGRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetG_Rel_Peak_Pwr,
	   [ QueryName("LowerGAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetG_Abs_Peak_Pwr,
	   [ QueryName("LowerGPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetG_Peak_Freq,
	   [ QueryName("UpperGRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetG_Rel_Int_Pwr,
	   [ QueryName("UpperGAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetG_Abs_Int_Pwr,
	   [ QueryName("UpperGRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetG_Rel_Peak_Pwr,
	   [ QueryName("UpperGAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetG_Abs_Peak_Pwr,
	   [ QueryName("UpperGPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetG_Peak_Freq,
	   [ QueryName("LowerHRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetH_Rel_Int_Pwr,
	   [ QueryName("LowerHAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetH_Abs_Int_Pwr,
	   [ QueryName("LowerHRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetH_Rel_Peak_Pwr,
	   [ QueryName("LowerHAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetH_Abs_Peak_Pwr,
	   [ QueryName("LowerHPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetH_Peak_Freq,
	   [ QueryName("UpperHRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetH_Rel_Int_Pwr,
	   [ QueryName("UpperHAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetH_Abs_Int_Pwr,
	   [ QueryName("UpperHRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetH_Rel_Peak_Pwr,
	   [ QueryName("UpperHAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetH_Abs_Peak_Pwr,
	   [ QueryName("UpperHPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetH_Peak_Freq,
	   [ QueryName("LowerIRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetI_Rel_Int_Pwr,
	   [ QueryName("LowerIAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetI_Abs_Int_Pwr,
	   [ QueryName("LowerIRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetI_Rel_Peak_Pwr,
	   [ QueryName("LowerIAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetI_Abs_Peak_Pwr,
	   [ QueryName("LowerIPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetI_Peak_Freq,
	   [ QueryName("UpperIRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetI_Rel_Int_Pwr,
	   [ QueryName("UpperIAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetI_Abs_Int_Pwr,
	   [ QueryName("UpperIRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetI_Rel_Peak_Pwr,
	   [ QueryName("UpperIAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetI_Abs_Peak_Pwr,
	   [ QueryName("UpperIPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetI_Peak_Freq,
	   [ QueryName("LowerJRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetJ_Rel_Int_Pwr,
	   [ QueryName("LowerJAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetJ_Abs_Int_Pwr,
	   [ QueryName("LowerJRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetJ_Rel_Peak_Pwr,
	   [ QueryName("LowerJAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetJ_Abs_Peak_Pwr,
	   [ QueryName("LowerJPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetJ_Peak_Freq,
	   [ QueryName("UpperJRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetJ_Rel_Int_Pwr,
	   [ QueryName("UpperJAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetJ_Abs_Int_Pwr,
	   [ QueryName("UpperJRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetJ_Rel_Peak_Pwr,
	   [ QueryName("UpperJAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetJ_Abs_Peak_Pwr,
	   [ QueryName("UpperJPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetJ_Peak_Freq,
	   [ QueryName("LowerKRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetK_Rel_Int_Pwr,
	   [ QueryName("LowerKAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetK_Abs_Int_Pwr,
	   [ QueryName("LowerKRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetK_Rel_Peak_Pwr,
	   [ QueryName("LowerKAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetK_Abs_Peak_Pwr,
	   [ QueryName("LowerKPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetK_Peak_Freq,
	   [ QueryName("UpperKRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetK_Rel_Int_Pwr,
	   [ QueryName("UpperKAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetK_Abs_Int_Pwr,
	   [ QueryName("UpperKRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetK_Rel_Peak_Pwr,
	   [ QueryName("UpperKAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetK_Abs_Peak_Pwr,
	   [ QueryName("UpperKPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetK_Peak_Freq,
	   [ QueryName("LowerLRelIntPwr", "OffsetRelIntPwr")]
	   Lower_OffsetL_Rel_Int_Pwr,
	   [ QueryName("LowerLAbsIntPwr", "OffsetAbsIntPwr")]
	   Lower_OffsetL_Abs_Int_Pwr,
	   [ QueryName("LowerLRelPeakPwr", "OffsetRelPeakPwr")]
	   Lower_OffsetL_Rel_Peak_Pwr,
	   [ QueryName("LowerLAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Lower_OffsetL_Abs_Peak_Pwr,
	   [ QueryName("LowerLPeakFreq", "OffsetPeakFreq")]
	   Lower_OffsetL_Peak_Freq,
	   [ QueryName("UpperLRelIntPwr", "OffsetRelIntPwr")]
	   Upper_OffsetL_Rel_Int_Pwr,
	   [ QueryName("UpperLAbsIntPwr", "OffsetAbsIntPwr")]
	   Upper_OffsetL_Abs_Int_Pwr,
	   [ QueryName("UpperLRelPeakPwr", "OffsetRelPeakPwr")]
	   Upper_OffsetL_Rel_Peak_Pwr,
	   [ QueryName("UpperLAbsPeakPwr", "OffsetAbsPeakPwr")]
	   Upper_OffsetL_Abs_Peak_Pwr,
	   /// <summary>
	   /// Upper_OffsetL_Peak_Freq closes the per-offset blocks at 122 (3 + 110 + 5 + 4), so the
	   /// limit groups that follow start at 123.
	   /// </summary>
	   [ QueryName("UpperLPeakFreq", "OffsetPeakFreq")]
	   Upper_OffsetL_Peak_Freq,
	   /// <summary>
	   /// Unlike the blocks above, limit-delta members pair Lower and Upper for each letter in
	   /// turn. The value is 123 + 2 × letter index + 1 for upper, so Upper_OffsetD_Limit_Delta is
	   /// 123 + 6 + 1 = 130.
	   /// </summary>
	   [ QueryName("LowerALimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetA_Limit_Delta,
	   [ QueryName("UpperALimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetA_Limit_Delta,
	   [ QueryName("LowerBLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetB_Limit_Delta,
	   [ QueryName("UpperBLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetB_Limit_Delta,
	   [ QueryName("LowerCLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetC_Limit_Delta,
	   [ QueryName("UpperCLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetC_Limit_Delta,
	   [ QueryName("LowerDLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetD_Limit_Delta,
	   [ QueryName("UpperDLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetD_Limit_Delta,
	   [ QueryName("LowerELimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetE_Limit_Delta,
	   [ QueryName("UpperELimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetE_Limit_Delta,
	   [ QueryName("LowerFLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetF_Limit_Delta,
	   [ QueryName("UpperFLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetF_Limit_Delta,
	   [ QueryName("LowerGLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetG_Limit_Delta,
	   [ QueryName("UpperGLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetG_Limit_Delta,
	   [ QueryName("LowerHLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetH_Limit_Delta,
	   [ QueryName("UpperHLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetH_Limit_Delta,
	   [ QueryName("LowerILimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetI_Limit_Delta,
	   [ QueryName("UpperILimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetI_Limit_Delta,
	   [ QueryName("LowerJLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetJ_Limit_Delta,
	   [ QueryName("UpperJLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetJ_Limit_Delta,
	   [ QueryName("LowerKLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetK_Limit_Delta,
	   [ QueryName("UpperKLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetK_Limit_Delta,
	   [ QueryName("LowerLLimitDelta", "OffsetLimitDelta")]
	   Lower_OffsetL_Limit_Delta,
	   [ QueryName("UpperLLimitDelta", "OffsetLimitDelta")]
	   Upper_OffsetL_Limit_Delta,
	   /// <summary>
	   /// Limit-fail members follow the same alternating Lower/Upper pattern at 147 + 2 × letter
	   /// index + 1 for upper, ending with Upper_OffsetL_Limit_PassFail at 170. The member names
	   /// end in PassFail, while their strings end in LimitFail.
	   /// </summary>
	   [ QueryName("LowerALimitFail", "OffsetLimitFail")]
	   Lower_OffsetA_Limit_PassFail,
	   [ QueryName("UpperALimitFail", "OffsetLimitFail")]
	   Upper_OffsetA_Limit_PassFail,
	   [ QueryName("LowerBLimitFail", "OffsetLimitFail")]
	   Lower_OffsetB_Limit_PassFail,
	   [ QueryName("UpperBLimitFail", "OffsetLimitFail")]
	   Upper_OffsetB_Limit_PassFail,
	   [ QueryName("LowerCLimitFail", "OffsetLimitFail")]
	   Lower_OffsetC_Limit_PassFail,
	   [ QueryName("UpperCLimitFail", "OffsetLimitFail")]
	   Upper_OffsetC_Limit_PassFail,
	   [ QueryName("LowerDLimitFail", "OffsetLimitFail")]
	   Lower_OffsetD_Limit_PassFail,
	   [ QueryName("UpperDLimitFail", "OffsetLimitFail")]
	   Upper_OffsetD_Limit_PassFail,
	   [ QueryName("LowerELimitFail", "OffsetLimitFail")]
	   Lower_OffsetE_Limit_PassFail,
	   [ QueryName("UpperELimitFail", "OffsetLimitFail")]
	   Upper_OffsetE_Limit_PassFail,
	   [ QueryName("LowerFLimitFail", "OffsetLimitFail")]
	   Lower_OffsetF_Limit_PassFail,
	   [ QueryName("UpperFLimitFail", "OffsetLimitFail")]
	   Upper_OffsetF_Limit_PassFail,
	   [ QueryName("LowerGLimitFail", "OffsetLimitFail")]
	   Lower_OffsetG_Limit_PassFail,
	   [ QueryName("UpperGLimitFail", "OffsetLimitFail")]
	   Upper_OffsetG_Limit_PassFail,
	   [ QueryName("LowerHLimitFail", "OffsetLimitFail")]
	   Lower_OffsetH_Limit_PassFail,
	   [ QueryName("UpperHLimitFail", "OffsetLimitFail")]
	   Upper_OffsetH_Limit_PassFail,
	   [ QueryName("LowerILimitFail", "OffsetLimitFail")]
	   Lower_OffsetI_Limit_PassFail,
	   [ QueryName("UpperILimitFail", "OffsetLimitFail")]
	   Upper_OffsetI_Limit_PassFail,
	   [ QueryName("LowerJLimitFail", "OffsetLimitFail")]
	   Lower_OffsetJ_Limit_PassFail,
	   [ QueryName("UpperJLimitFail", "OffsetLimitFail")]
	   Upper_OffsetJ_Limit_PassFail,
	   [ QueryName("LowerKLimitFail", "OffsetLimitFail")]
	   Lower_OffsetK_Limit_PassFail,
	   [ QueryName("UpperKLimitFail", "OffsetLimitFail")]
	   Upper_OffsetK_Limit_PassFail,
	   [ QueryName("LowerLLimitFail", "OffsetLimitFail")]
	   Lower_OffsetL_Limit_PassFail,
	   [ QueryName("UpperLLimitFail", "OffsetLimitFail")]
	   Upper_OffsetL_Limit_PassFail,
	   /// <summary>
	   /// PSD_Ref and Spectrum_Peak_Ref take 171 and 172 and, like the three leading members, carry
	   /// a single string.
	   /// </summary>
	   [ QueryName("PsdRef")]
	   PSD_Ref,
	   [ QueryName("SpectrumPeakRef")]
	   Spectrum_Peak_Ref,
	   /// <summary>
	   /// Wlan_Sem_Trace, value 173, is the only member in the file with no QueryName attribute, so
	   /// reading that attribute from it through reflection yields nothing.
	   /// </summary>
	   Wlan_Sem_Trace,
	}
	/// <summary>
	/// Holds 17 members valued 0 through 16, each with exactly one string. Most strings match their
	/// member names or abbreviate them, but the letter case can differ, as with Neg50dBmPower
	/// carrying "Neg50DBmPwr".
	/// </summary>
	public enum ListSequencerTdPvtResults
	{
	   [ QueryName("Fail")]
	   Overall_PassFail,
	   [ QueryName("MeanPwr")]
	   MeanPower,
	   [ QueryName("BurstWidth")]
	   BurstWidth,
	   [ QueryName("BurstStartTime")]
	   BurstStartTime,
	   [ QueryName("RampUpTime")]
	   RampUpTime,
	   [ QueryName("RampDownTime")]
	   RampDownTime,
	   [ QueryName("OffPwr")]
	   OffPower,
	   [ QueryName("MaxPwr")]
	   MaxPower,
	   [ QueryName("MinPwr")]
	   MinPower,
	   [ QueryName("ActualSampleInterval")]
	   ActualSampleInterval,
	   [ QueryName("ActualNumOfSamples")]
	   ActualNumOfSamples,
	   [ QueryName("OffPwrBefore")]
	   OffPowerBefore,
	   [ QueryName("Neg50DBmPwr")]
	   Neg50dBmPower,
	   [ QueryName("OffPwrAfter")]
	   OffPowerAfter,
	   [ QueryName("MaxBurstStartTime")]
	   MaxBurstStartTime,
	   /// <summary>
	   /// EnvelopedBm is 15 and is the one member here whose string, "Trace", shares no word with
	   /// its name.
	   /// </summary>
	   [ QueryName("Trace")]
	   EnvelopedBm,
	   [ QueryName("UpperLimit")]
	   UpperLimit,
	}
	/// <summary>
	/// Four members valued 0 to 3, alternating unnormalized and normalized forms: the CDP pair
	/// takes 0 and 1, and the CDE pair takes 2 and 3.
	/// </summary>
	public enum ListSequencerTdscdmaCdpResults
	{
	   [ QueryName("UnnormalizedCdp")]
	   Unnormalized_CDP,
	   [ QueryName("NormalizedCdp")]
	   Normalized_CDP,
	   [ QueryName("UnnormalizedCde")]
	   Unnormalized_CDE,
	   [ QueryName("NormalizedCde")]
	   Normalized_CDE,
	}
	/// <summary>
	/// Holds 26 members valued 0 through 25. The first six carry strings ending in Fail and names
	/// ending in PassFail. Many of the rest add a suffix such as _Average or _PeakHold to the name
	/// that their strings lack.
	/// </summary>
	public enum ListSequencerTdscdmaModAccResults
	{
	   [ QueryName("Fail")]
	   Overall_PassFail,
	   [ QueryName("RmsEvmFail")]
	   RmsEvm_PassFail,
	   [ QueryName("PeakEvmFail")]
	   PeakEvm_PassFail,
	   [ QueryName("RhoFail")]
	   Rho_PassFail,
	   [ QueryName("PeakCdeFail")]
	   PeakCde_PassFail,
	   [ QueryName("FreqErrFail")]
	   FrequencyError_PassFail,
	   [ QueryName("RmsEvm")]
	   RmsEvm_Average,
	   /// <summary>
	   /// PeakEvm_PeakHold is 7 and carries "PeakEvmMax"; each string ending in Max sits on a
	   /// _PeakHold member. PeakEvm_Average, which carries "PeakEvm", is not beside it but at the
	   /// very end with value 25.
	   /// </summary>
	   [ QueryName("PeakEvmMax")]
	   PeakEvm_PeakHold,
	   [ QueryName("MagErr")]
	   MagnitudeError_Average,
	   [ QueryName("MagErrMax")]
	   MagnitudeError_PeakHold,
	   [ QueryName("PhaseErr")]
	   PhaseError_Average,
	   [ QueryName("PhaseErrMax")]
	   PhaseError_PeakHold,
	   [ QueryName("IqOffset")]
	   IQOriginOffset_Average,
	   [ QueryName("FreqErr")]
	   FrequencyError_Average,
	   [ QueryName("Rho")]
	   Rho_Average,
	   [ QueryName("QuadratureErr")]
	   QuadratureError_Average,
	   /// <summary>
	   /// GainImbalance_Average, value 16, carries "IqImbalance", so here the string and the name
	   /// use different words for the same item.
	   /// </summary>
	   [ QueryName("IqImbalance")]
	   GainImbalance_Average,
	   [ QueryName("PeakCdeMax")]
	   PeakCde_PeakHold,
	   [ QueryName("PeakCdeCodeLevel")]
	   PeakCdeCodeLevel,
	   /// <summary>
	   /// The Cde and ActiveCde triples take 17–19 and 20–22 in the same order: PeakHold, code
	   /// level, code index. Their index members carry strings ending in Idx.
	   /// </summary>
	   [ QueryName("PeakCdeCodeIdx")]
	   PeakCdeCodeIndex,
	   [ QueryName("PeakActiveCdeMax")]
	   PeakActiveCde_PeakHold,
	   [ QueryName("PeakActiveCdeCodeLevel")]
	   PeakActiveCdeCodeLevel,
	   [ QueryName("PeakActiveCdeCodeIdx")]
	   PeakActiveCdeCodeIndex,
	   [ QueryName("NumOfActiveChannels")]
	   NumberOfActiveChannels,
	   [ QueryName("TimeOffset")]
	   TimeOffset_Average,
	   /// <summary>
	   /// PeakEvm_Average is last at 25. Any member placed above it would change its value, while a
	   /// member appended after it leaves every existing value unchanged.
	   /// </summary>
	   [ QueryName("PeakEvm")]
	   PeakEvm_Average,
	}
}
