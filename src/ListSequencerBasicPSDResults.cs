/*
 * Names the results of a basic power spectral density measurement as an enum whose members carry
 * query-name strings through an attribute. No member has an explicit value, so each value is its
 * position. Overall_PassFail, Total_Ref_Pwr and Peak_Freq_Ref are 0 to 2. Offset letters A to F
 * follow, each with a lower and an upper block of five results, at values 3 to 62. Then come
 * twelve limit-delta members (63 to 74), twelve limit pass/fail members (75 to 86), PSD_Ref (87)
 * and Spectrum_Peak_Ref (88). Inserting or reordering a member shifts every value after it.
 */
namespace Agilent.SA.MAC
{
    public enum ListSequencerBasicPSDResults
    {
        /// <summary>
        /// QueryNameAttribute and QueryName name the same attribute class, because C# lets the
        /// Attribute suffix be dropped, so both spellings in this file attach the same kind of
        /// name. Overall_PassFail, value 0, maps to the single query name Fail.
        /// </summary>
        [QueryNameAttribute("Fail")]
        Overall_PassFail,
        /// <summary>
        /// Total_Ref_Pwr and Peak_Freq_Ref take only one query name, as do PSD_Ref and
        /// Spectrum_Peak_Ref at the end, so they have no second, offset-measured name.
        /// </summary>
        [QueryName("TotalRefPwr")]
        Total_Ref_Pwr,
        [QueryName("PeakFreqRef")]
        Peak_Freq_Ref,

        // For all the listed below, the first name is used when no offsets are being measured,  
        // the second (optional) name is used when the offset is being measured
        [QueryName("LowerARelIntPwr", "OffsetRelIntPwr")]
        Lower_OffsetA_Rel_Int_Pwr,
        /// <summary>
        /// Each block of five keeps the order Rel_Int_Pwr, Abs_Int_Pwr, Rel_Peak_Pwr, Abs_Peak_Pwr,
        /// Peak_Freq, and the blocks run LowerA, UpperA, LowerB and so on. A member's value is
        /// therefore 3 plus five times its block index plus its place in the block.
        /// </summary>
        [QueryName("LowerAAbsIntPwr", "OffsetAbsIntPwr")]
        Lower_OffsetA_Abs_Int_Pwr,
        [QueryName("LowerARelPeakPwr", "OffsetRelPeakPwr")]
        Lower_OffsetA_Rel_Peak_Pwr,
        [QueryName("LowerAAbsPeakPwr", "OffsetAbsPeakPwr")]
        Lower_OffsetA_Abs_Peak_Pwr,
        [QueryName("LowerAPeakFreq", "OffsetPeakFreq")]
        Lower_OffsetA_Peak_Freq,

        /// <summary>
        /// The upper block reuses the lower block's second names, and every letter A to F reuses
        /// them too, so OffsetRelIntPwr alone is shared by twelve members; only the first name
        /// tells them apart.
        /// </summary>
        [QueryName("UpperARelIntPwr", "OffsetRelIntPwr")]
        Upper_OffsetA_Rel_Int_Pwr,
        [QueryName("UpperAAbsIntPwr", "OffsetAbsIntPwr")]
        Upper_OffsetA_Abs_Int_Pwr,
        [QueryName("UpperARelPeakPwr", "OffsetRelPeakPwr")]
        Upper_OffsetA_Rel_Peak_Pwr,
        [QueryName("UpperAAbsPeakPwr", "OffsetAbsPeakPwr")]
        Upper_OffsetA_Abs_Peak_Pwr,
        [QueryName("UpperAPeakFreq", "OffsetPeakFreq")]
        Upper_OffsetA_Peak_Freq,

        /// <summary>
        /// Offset B starts at 13, right after the ten A members at 3 to 12; each later letter adds
        /// ten, so C starts at 23, D at 33, E at 43 and F at 53.
        /// </summary>
        [QueryName("LowerBRelIntPwr", "OffsetRelIntPwr")]
        Lower_OffsetB_Rel_Int_Pwr,
        [QueryName("LowerBAbsIntPwr", "OffsetAbsIntPwr")]
        Lower_OffsetB_Abs_Int_Pwr,
        [QueryName("LowerBRelPeakPwr", "OffsetRelPeakPwr")]
        Lower_OffsetB_Rel_Peak_Pwr,
        [QueryName("LowerBAbsPeakPwr", "OffsetAbsPeakPwr")]
        Lower_OffsetB_Abs_Peak_Pwr,
        [QueryName("LowerBPeakFreq", "OffsetPeakFreq")]
        Lower_OffsetB_Peak_Freq,

        /// <summary>
        /// Worked example: Upper_OffsetB_Abs_Peak_Pwr is block 3 (UpperB), place 3, so 3 + 15 + 3 =
        /// 21.
        /// </summary>
        [QueryName("UpperBRelIntPwr", "OffsetRelIntPwr")]
        Upper_OffsetB_Rel_Int_Pwr,
        [QueryName("UpperBAbsIntPwr", "OffsetAbsIntPwr")]
        Upper_OffsetB_Abs_Int_Pwr,
        [QueryName("UpperBRelPeakPwr", "OffsetRelPeakPwr")]
        Upper_OffsetB_Rel_Peak_Pwr,
        [QueryName("UpperBAbsPeakPwr", "OffsetAbsPeakPwr")]
        Upper_OffsetB_Abs_Peak_Pwr,
        [QueryName("UpperBPeakFreq", "OffsetPeakFreq")]
        Upper_OffsetB_Peak_Freq,

        [QueryName("LowerCRelIntPwr", "OffsetRelIntPwr")]
        Lower_OffsetC_Rel_Int_Pwr,
        [QueryName("LowerCAbsIntPwr", "OffsetAbsIntPwr")]
        Lower_OffsetC_Abs_Int_Pwr,
        [QueryName("LowerCRelPeakPwr", "OffsetRelPeakPwr")]
        Lower_OffsetC_Rel_Peak_Pwr,
        [QueryName("LowerCAbsPeakPwr", "OffsetAbsPeakPwr")]
        Lower_OffsetC_Abs_Peak_Pwr,
        [QueryName("LowerCPeakFreq", "OffsetPeakFreq")]
        Lower_OffsetC_Peak_Freq,

        [QueryName("UpperCRelIntPwr", "OffsetRelIntPwr")]
        Upper_OffsetC_Rel_Int_Pwr,
        [QueryName("UpperCAbsIntPwr", "OffsetAbsIntPwr")]
        Upper_OffsetC_Abs_Int_Pwr,
        [QueryName("UpperCRelPeakPwr", "OffsetRelPeakPwr")]
        Upper_OffsetC_Rel_Peak_Pwr,
        [QueryName("UpperCAbsPeakPwr", "OffsetAbsPeakPwr")]
        Upper_OffsetC_Abs_Peak_Pwr,
        [QueryName("UpperCPeakFreq", "OffsetPeakFreq")]
        Upper_OffsetC_Peak_Freq,

        [QueryName("LowerDRelIntPwr", "OffsetRelIntPwr")]
        Lower_OffsetD_Rel_Int_Pwr,
        [QueryName("LowerDAbsIntPwr", "OffsetAbsIntPwr")]
        Lower_OffsetD_Abs_Int_Pwr,
        [QueryName("LowerDRelPeakPwr", "OffsetRelPeakPwr")]
        Lower_OffsetD_Rel_Peak_Pwr,
        [QueryName("LowerDAbsPeakPwr", "OffsetAbsPeakPwr")]
        Lower_OffsetD_Abs_Peak_Pwr,
        [QueryName("LowerDPeakFreq", "OffsetPeakFreq")]
        Lower_OffsetD_Peak_Freq,

        [QueryName("UpperDRelIntPwr", "OffsetRelIntPwr")]
        Upper_OffsetD_Rel_Int_Pwr,
        [QueryName("UpperDAbsIntPwr", "OffsetAbsIntPwr")]
        Upper_OffsetD_Abs_Int_Pwr,
        [QueryName("UpperDRelPeakPwr", "OffsetRelPeakPwr")]
        Upper_OffsetD_Rel_Peak_Pwr,
        [QueryName("UpperDAbsPeakPwr", "OffsetAbsPeakPwr")]
        Upper_OffsetD_Abs_Peak_Pwr,
        [QueryName("UpperDPeakFreq", "OffsetPeakFreq")]
        Upper_OffsetD_Peak_Freq,

        [QueryName("LowerERelIntPwr", "OffsetRelIntPwr")]
        Lower_OffsetE_Rel_Int_Pwr,
        [QueryName("LowerEAbsIntPwr", "OffsetAbsIntPwr")]
        Lower_OffsetE_Abs_Int_Pwr,
        [QueryName("LowerERelPeakPwr", "OffsetRelPeakPwr")]
        Lower_OffsetE_Rel_Peak_Pwr,
        [QueryName("LowerEAbsPeakPwr", "OffsetAbsPeakPwr")]
        Lower_OffsetE_Abs_Peak_Pwr,
        [QueryName("LowerEPeakFreq", "OffsetPeakFreq")]
        Lower_OffsetE_Peak_Freq,

        [QueryName("UpperERelIntPwr", "OffsetRelIntPwr")]
        Upper_OffsetE_Rel_Int_Pwr,
        [QueryName("UpperEAbsIntPwr", "OffsetAbsIntPwr")]
        Upper_OffsetE_Abs_Int_Pwr,
        [QueryName("UpperERelPeakPwr", "OffsetRelPeakPwr")]
        Upper_OffsetE_Rel_Peak_Pwr,
        [QueryName("UpperEAbsPeakPwr", "OffsetAbsPeakPwr")]
        Upper_OffsetE_Abs_Peak_Pwr,
        [QueryName("UpperEPeakFreq", "OffsetPeakFreq")]
        Upper_OffsetE_Peak_Freq,

        [QueryName("LowerFRelIntPwr", "OffsetRelIntPwr")]
        Lower_OffsetF_Rel_Int_Pwr,
        [QueryName("LowerFAbsIntPwr", "OffsetAbsIntPwr")]
        Lower_OffsetF_Abs_Int_Pwr,
        [QueryName("LowerFRelPeakPwr", "OffsetRelPeakPwr")]
        Lower_OffsetF_Rel_Peak_Pwr,
        [QueryName("LowerFAbsPeakPwr", "OffsetAbsPeakPwr")]
        Lower_OffsetF_Abs_Peak_Pwr,
        [QueryName("LowerFPeakFreq", "OffsetPeakFreq")]
        Lower_OffsetF_Peak_Freq,

        [QueryName("UpperFRelIntPwr", "OffsetRelIntPwr")]
        Upper_OffsetF_Rel_Int_Pwr,
        [QueryName("UpperFAbsIntPwr", "OffsetAbsIntPwr")]
        Upper_OffsetF_Abs_Int_Pwr,
        [QueryName("UpperFRelPeakPwr", "OffsetRelPeakPwr")]
        Upper_OffsetF_Rel_Peak_Pwr,
        [QueryName("UpperFAbsPeakPwr", "OffsetAbsPeakPwr")]
        Upper_OffsetF_Abs_Peak_Pwr,
        [QueryName("UpperFPeakFreq", "OffsetPeakFreq")]
        Upper_OffsetF_Peak_Freq,

        // Offset results for delta 
        [QueryName("LowerALimitDelta", "OffsetLimitDelta")]
        Lower_OffsetA_Limit_Delta,
        /// <summary>
        /// Limit-delta members alternate lower then upper for each letter, so
        /// Lower_OffsetA_Limit_Delta is 63, this one is 64 and Upper_OffsetF_Limit_Delta is 74. All
        /// twelve share the second name OffsetLimitDelta.
        /// </summary>
        [QueryName("UpperALimitDelta", "OffsetLimitDelta")]
        Upper_OffsetA_Limit_Delta,
        [QueryName("LowerBLimitDelta", "OffsetLimitDelta")]
        Lower_OffsetB_Limit_Delta,
        [QueryName("UpperBLimitDelta", "OffsetLimitDelta")]
        Upper_OffsetB_Limit_Delta,
        [QueryName("LowerCLimitDelta", "OffsetLimitDelta")]
        Lower_OffsetC_Limit_Delta,
        [QueryName("UpperCLimitDelta", "OffsetLimitDelta")]
        Upper_OffsetC_Limit_Delta,
        [QueryName("LowerDLimitDelta", "OffsetLimitDelta")]
        Lower_OffsetD_Limit_Delta,
        [QueryName("UpperDLimitDelta", "OffsetLimitDelta")]
        Upper_OffsetD_Limit_Delta,
        [QueryName("LowerELimitDelta", "OffsetLimitDelta")]
        Lower_OffsetE_Limit_Delta,
        [QueryName("UpperELimitDelta", "OffsetLimitDelta")]
        Upper_OffsetE_Limit_Delta,
        [QueryName("LowerFLimitDelta", "OffsetLimitDelta")]
        Lower_OffsetF_Limit_Delta,
        [QueryName("UpperFLimitDelta", "OffsetLimitDelta")]
        Upper_OffsetF_Limit_Delta,

        // Limit Failure for any mode 
        [QueryName("LowerALimitFail", "OffsetLimitFail")]
        Lower_OffsetA_Limit_PassFail,
        /// <summary>
        /// The pass/fail block repeats the same lower/upper, A-to-F order at 75 to 86, so each
        /// pass/fail member sits 12 above its limit-delta member; for example,
        /// Upper_OffsetA_Limit_PassFail is 76 against 64.
        /// </summary>
        [QueryName("UpperALimitFail", "OffsetLimitFail")]
        Upper_OffsetA_Limit_PassFail,
        [QueryName("LowerBLimitFail", "OffsetLimitFail")]
        Lower_OffsetB_Limit_PassFail,
        [QueryName("UpperBLimitFail", "OffsetLimitFail")]
        Upper_OffsetB_Limit_PassFail,
        [QueryName("LowerCLimitFail", "OffsetLimitFail")]
        Lower_OffsetC_Limit_PassFail,
        [QueryName("UpperCLimitFail", "OffsetLimitFail")]
        Upper_OffsetC_Limit_PassFail,
        [QueryName("LowerDLimitFail", "OffsetLimitFail")]
        Lower_OffsetD_Limit_PassFail,
        [QueryName("UpperDLimitFail", "OffsetLimitFail")]
        Upper_OffsetD_Limit_PassFail,
        [QueryName("LowerELimitFail", "OffsetLimitFail")]
        Lower_OffsetE_Limit_PassFail,
        [QueryName("UpperELimitFail", "OffsetLimitFail")]
        Upper_OffsetE_Limit_PassFail,
        [QueryName("LowerFLimitFail", "OffsetLimitFail")]
        Lower_OffsetF_Limit_PassFail,
        [QueryName("UpperFLimitFail", "OffsetLimitFail")]
        Upper_OffsetF_Limit_PassFail,

        /// <summary>
        /// PSD_Ref (87) and Spectrum_Peak_Ref (88) come after every offset member, so adding offset
        /// members ahead of them changes both values.
        /// </summary>
        [QueryName("PsdRef")]
        PSD_Ref,
        [QueryName("SpectrumPeakRef")]
        Spectrum_Peak_Ref
    }
}
