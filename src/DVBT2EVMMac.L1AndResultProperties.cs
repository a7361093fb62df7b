/*
 * Publishes the state of the partial DVBT2EVMMac class as properties, nearly all of them
 * read-only, under one PropertyGrid category. Values come from three kinds of source: fields on
 * the class (m_L1_Pre_*, m_L1_Post_*, m_Trunc*, m_L1Pre, m_L1Post and m_idealConstln), entries of
 * the m_Variables table looked up by a DVBT2EvmBebopHandler.NameStrings key and read through
 * .Value, and members of the m_Bebop object. Field-backed getters do no work and return whatever
 * other parts of the class last assigned. Table-backed getters look the entry up again on every
 * read. Only PLPNum and TrigDelayComp have setters, and PLPNum writes into the same table entry
 * its getter reads.
 */
namespace Agilent.SA.MAC
{
    #region Standard using
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    #endregion using

    #region Using For Project

    using Agilent.Common.MemoryManager;

    #endregion Using For Project

    /// <summary>
    /// The Class of DVBT2_EVM Mac.
    /// </summary>
    public partial class DVBT2EVMMac : MacIQMeasBase
    {
        #region properties

        /// <summary>
        /// The Category attribute from System.ComponentModel puts this property in the "DVBT2EVMMac
        /// Outputs" group when the object is shown in a PropertyGrid; the few properties below that
        /// lack the attribute land in the grid's default "Misc" group instead.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int S1_L1
        {
            get
            {
                // Returns the cached field as is, so the value is whatever was last assigned to
                // m_L1_Pre_S1; reading it never triggers any parsing or measurement.
                return m_L1_Pre_S1;
            }
        }

        /// <summary>
        /// The stored flag is exposed as a bool, not as the integer code used by most of the
        /// neighbouring L1-pre properties.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool S2Mixed_L1
        {
            get
            {
                return m_L1_Pre_S2_Mix;
            }
        }

        /// <summary>
        /// FFTSize_L1 is the only L1-pre property that converts its stored value instead of passing
        /// it through.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int FFTSize_L1
        {
            get
            {
                // The size is 1024 scaled by two to the stored exponent. Examples: a stored 0
                // gives 1024, 1 gives 2048, and 3 gives 2^3 * 1024 = 8192. Math.Pow works in
                // double and the cast truncates back to int; for whole exponents from 0 to 20 the
                // product is exact and fits an int.
                return (int)Math.Pow(2, m_L1_Pre_FFTSize) * 1024;
            }
        }

        /// <summary>
        /// From here to L1PostScrambled_L1, each getter hands back its m_L1_Pre_* field with no
        /// scaling, range check or mapping, so callers see the same integer or bool that was
        /// stored.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int GI_L1
        {
            get
            {
                return m_L1_Pre_GI;
            }
        }

        /// <summary>
        /// Passed through as the stored integer; any meaning of the individual values is left to
        /// the caller.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int PAPR_L1
        {
            get
            {
                return m_L1_Pre_PAPRType;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int L1PostMod_L1
        {
            get
            {
                return m_L1_Pre_L1PostMod;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int L1PostCR_L1
        {
            get
            {
                return m_L1_Pre_L1PostCodeRate;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int L1PostFEC_L1
        {
            get
            {
                return m_L1_Pre_L1PostFECType;
            }
        }

        /// <summary>
        /// L1PostSize_L1 and L1PostInfoSize_L1 are read from two independent fields; nothing in
        /// this getter relates one to the other.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int L1PostSize_L1
        {
            get
            {
                return m_L1_Pre_L1PostSize;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int L1PostInfoSize_L1
        {
            get
            {
                return m_L1_Pre_L1PostInfoSize;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int PilotPattern_L1
        {
            get
            {
                return m_L1_Pre_PilotPattern;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int CellID_L1
        {
            get
            {
                return m_L1_Pre_CellID;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int NetworkID_L1
        {
            get
            {
                return m_L1_Pre_NetworkID;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int T2SysID_L1
        {
            get
            {
                return m_L1_Pre_T2SysID;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int T2Frames_L1
        {
            get
            {
                return m_L1_Pre_T2Frames;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int DataSymbols_L1
        {
            get
            {
                return m_L1_Pre_NumDataSymbols;
            }
        }

        /// <summary>
        /// A plain bool field. Like every field-backed getter here it can report a value from an
        /// earlier decode until the field is reassigned.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool L1PostExt_L1
        {
            get
            {
                return m_L1_Pre_L1PostExt;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int RFNum_L1
        {
            get
            {
                return m_L1_Pre_Num_RF;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int T2Version_L1
        {
            get
            {
                return m_L1_Pre_T2Version;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public bool L1PostScrambled_L1
        {
            get
            {
                return m_L1_Pre_L1PostScrambled;
            }
        }

        #region L1 Post
        /// <summary>
        /// The L1-post outputs follow the same pattern as the L1-pre block, reading m_L1_Post_*
        /// fields directly, except where a getter reads the m_Variables table.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int SubSlices_L1
        {
            get
            {
                return m_L1_Post_SubSlices;
            }
        }

        /// <summary>
        /// FrameIdx_L1, FrameIdxBase_L1 and FrameIdxLite_L1 read three separate fields. None of the
        /// getters chooses between them, so callers must pick the one they need.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int FrameIdx_L1
        {
            get
            {
                return m_L1_Post_FrameIdx;
            }
        }

        /// <summary>
        /// Carries no Category attribute, so a PropertyGrid lists it under the default group rather
        /// than with the other outputs.
        /// </summary>
        public int FrameIdxBase_L1
        {
            get
            {
                return m_L1_Post_FrameIdx_Base;
            }
        }

        public int FrameIdxLite_L1
        {
            get
            {
                return m_L1_Post_FrameIdx_Lite;
            }
        }

        /// <summary>
        /// The field-held sub-slice interval. SubSliceIntvl_FromBebop below reads a table entry
        /// instead, and nothing in this code keeps the two in step.
        /// </summary>
        public int SubSliceIntvl_L1
        {
            get
            {
                return m_L1_Post_SubSliceIntvl;
            }
        }

        /// <summary>
        /// Reads the SubSliceIntervalOut entry of m_Variables on every call, not a cached field.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int SubSliceIntvl_FromBebop
        {
            get
            {
                // Casting the object Value to int unboxes it, so the entry must hold a boxed int
                // exactly. A boxed long, float or double, or a null, throws at read time instead
                // of converting.
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.SubSliceIntervalOut].Value;
            }
        }
        /// <summary>
        /// Unlike PLPNum_L1, this count lives in the m_Variables table under the NumPLPs key, and
        /// it is one of the two settable properties.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int PLPNum
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.NumPLPs].Value;
            }
            set
            {
                // Assigning the int stores a boxed int in the entry, which keeps the getter's
                // unboxing cast valid, so a read right after a write returns the written value.
                // The setter changes only this table entry; PLPNum_L1 keeps its own field value.
                m_Variables[DVBT2EvmBebopHandler.NameStrings.NumPLPs].Value = value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int PLPNum_L1
        {
            get
            {
                return m_L1_Post_NumPLP;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int AuxNum_L1
        {
            get
            {
                return m_L1_Post_NumAux;
            }
        }

        /// <summary>
        /// FEFLen_L1, FEFIntvl_L1 and FEFLenMSB_L1 are separate fields returned unchanged; no
        /// getter here combines the MSB part with the length.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int FEFLen_L1
        {
            get
            {
                return m_L1_Post_FEFLen;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int FEFIntvl_L1
        {
            get
            {
                return m_L1_Post_FEFIntvl;
            }
        }

        /// <summary>
        /// Like the other Base and Lite variants, FEFIntvlBase_L1 and FEFIntvlLite_L1 have no
        /// Category attribute and read their own fields independently of FEFIntvl_L1.
        /// </summary>
        public int FEFIntvlBase_L1
        {
            get
            {
                return m_L1_Post_FEFIntvl_Base;
            }
        }

        public int FEFIntvlLite_L1
        {
            get
            {
                return m_L1_Post_FEFIntvl_Lite;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int FEFLenMSB_L1
        {
            get
            {
                return m_L1_Post_FEFLenMSB;
            }
        }

        /// <summary>
        /// Each int[] getter returns the field's array object itself, not a copy. A caller that
        /// writes into an element changes what every later reader of the property sees, and a null
        /// field is returned as null.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPIDV
        {
            get
            {
                return m_L1_Post_PLPID;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPTypeV
        {
            get
            {
                return m_L1_Post_PLPType;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPPayloadTypeV
        {
            get
            {
                return m_L1_Post_PLPPayloadType;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPGroupIDV
        {
            get
            {
                return m_L1_Post_PLPGroupID;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPCodeRateV
        {
            get
            {
                return m_L1_Post_PLPCodeRate;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPModV
        {
            get
            {
                return m_L1_Post_PLPMod;
            }
        }

        /// <summary>
        /// The bool[] outputs share the same rule: the live array is handed out, so treat it as
        /// read-only unless the change is meant to be shared.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool[] PLPRotationV
        {
            get
            {
                return m_L1_Post_PLPRotation;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public bool[] PLPShortFECV
        {
            get
            {
                return m_L1_Post_PLPShortFEC;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] TimeILLenV
        {
            get
            {
                return m_L1_Post_TimeILLength;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] TimeILTypeV
        {
            get
            {
                return m_L1_Post_TimeILType;
            }
        }

        /// <summary>
        /// StaticFlagV is an int array held in a field, separate from the bool StaticFlag2SetBebop
        /// table entry and the bool StaticFlag taken from m_Bebop.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int[] StaticFlagV
        {
            get
            {
                return m_L1_Post_StaticFlag;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public bool StaticFlag2SetBebop
        {
            get
            {
                // Unboxing to bool needs the entry to hold a boxed bool; any other type or a null
                // throws when the property is read.
                return (bool)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostStaticFlag2SetBebop].Value;
            }
        }

        /// <summary>
        /// Per-PLP start values as an int[] field. PLPStartV_FromBebop further down exposes a float
        /// ArraySegmentEx from the table, so the two differ in both source and element type.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPStartV
        {
            get
            {
                return m_L1_Post_PLPStart;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPNumBlocksV
        {
            get
            {
                return m_L1_Post_PLPNumBlocks;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int[] PLPNumBlocksMaxV
        {
            get
            {
                return m_L1_Post_PLPNumBlocksMax;
            }
        }
        #endregion L1 Post

        /// <summary>
        /// Read straight from the m_Bebop object instead of the table, so m_Bebop must be assigned
        /// before this property is read or the access throws.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool DynamicDecodeError
        {
            get
            {
                return m_Bebop.DynamicDecodeError;
            }
        }

        /// <summary>
        /// A reference cast to bool[]: an entry of any other type throws InvalidCastException, a
        /// null entry comes back as null, and the table's own array is returned, not a copy.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool[] L1PreBool
        {
            get
            {
                return (bool[])m_Variables[DVBT2EvmBebopHandler.NameStrings.L1Pre].Value;
            }
        }

        /// <summary>
        /// The int[] form of the L1-pre data comes from the m_L1Pre field. Nothing in this getter
        /// derives it from the bool[] in L1PreBool, so the two are only as consistent as the code
        /// that fills them.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int[] L1Pre
        {
            get
            {
                return m_L1Pre;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public bool[] L1PostBool
        {
            get
            {
                return (bool[])m_Variables[DVBT2EvmBebopHandler.NameStrings.L1Post].Value;
            }
        }

        /// <summary>
        /// Same pairing as L1Pre and L1PreBool: m_L1Post is a field, and the bool form is read from
        /// the L1Post table entry.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int[] L1Post
        {
            get
            {
                return m_L1Post;
            }
        }

        /// <summary>
        /// The _FromBebop vectors are cast from the table entry on each read, and an entry of
        /// another type throws InvalidCastException.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> PLPStartV_FromBebop
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPStartOutV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> PLPNumBlocksV_FromBebop
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPNumBlocksOutV].Value;
            }
        }

        /// <summary>
        /// FreError reads the FreError key, while FreqErr further down reads the separate FreqErr
        /// key. Both unbox a double, so a float stored there throws.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public double FreError
        {
            get
            {
                return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.FreError].Value;
            }
        }

        /// <summary>
        /// The full measured vector comes from the table, while TruncMeasV returns the m_TruncMeasV
        /// field. The Meas, Ref, DataType, MeasFECData, RefFECData, MeasL1Data and RefL1Data
        /// vectors each follow this pattern, with a table entry for the full vector and a Trunc
        /// field for the other.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> MeasV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.MeasV].Value;
            }
        }

        /// <summary>
        /// A field-backed read, so it shows whatever was last assigned to m_TruncMeasV, even if
        /// MeasV has changed since.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> TruncMeasV
        {
            get
            {
                return m_TruncMeasV;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> RefV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.RefV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> TruncRefV
        {
            get
            {
                return m_TruncRefV;
            }
        }

        /// <summary>
        /// The only reference vector exposed as a plain float[]: it returns the m_idealConstln
        /// array itself and reads nothing from the table.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public float[] SpecialRefV
        {
            get
            {
                return m_idealConstln;
            }
        }
        
        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> DataTypeV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.DataTypeV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> TruncDataTypeV
        {
            get
            {
                return m_TruncDataTypeV;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> MeasFECDataV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.MeasFECDataV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> TruncMeasFECDataV
        {
            get
            {
                return m_TruncMeasFECDataV;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> RefFECDataV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.RefFECDataV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> TruncRefFECDataV
        {
            get
            {
                return m_TruncRefFECDataV;
            }
        }

        /// <summary>
        /// TruncFECDataLenV has no table-backed counterpart among these properties and only returns
        /// m_TruncFECDataLenV.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> TruncFECDataLenV
        {
            get
            {
                return m_TruncFECDataLenV;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> MeasL1DataV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.MeasL1DataV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> TruncMeasL1DataV
        {
            get
            {
                return m_TruncMeasL1DataV;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> RefL1DataV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.RefL1DataV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> TruncRefL1DataV
        {
            get
            {
                return m_TruncRefL1DataV;
            }
        }

        /// <summary>
        /// Per-sub vectors of EVM and MER come from two separate keys, and each is cast on every
        /// read.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> EVMPerSubV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.EVMPerSubV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> MERPerSubV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.MERPerSubV].Value;
            }
        }

        /// <summary>
        /// The first and second channel vector pairs, ChanFreqV/ChanImpV and ChanFreq2V/ChanImp2V,
        /// are read from four distinct keys, with no getter deriving one from another.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> ChanFreqV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.ChanFreqV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> ChanImpV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.ChanImpV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> ChanFreq2V
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.ChanFreq2V].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> ChanImp2V
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.ChanImp2V].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float EVM
        {
            get
            {
                // Unboxing to float means the EVM entry must hold a boxed float. For example, a
                // boxed double of 1.5 would throw InvalidCastException even though 1.5 fits a
                // float.
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.EVM].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float EVMpk
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.EVMPk].Value;
            }
        }

        /// <summary>
        /// The peak value and its position are separate lookups (EVMPk and EVMPkPos). Reading both
        /// does not guarantee they come from the same fill of the table if it changes between the
        /// two reads.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int EVMpkPos
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.EVMPkPos].Value;
            }
        }

        /// <summary>
        /// MER, MagErr and PErr repeat the EVM shape: an average float, a peak float and an int
        /// position, each under its own key.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public float MER
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.MER].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float MERpk
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.MERPk].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int MERpkPos
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.MERPkPos].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float MagErr
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.MagErr].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float MagErrPk
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.MagErrPk].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int MagErrPkPos
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.MagErrPkPos].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float PErr
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.PErr].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float PErrPk
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.PErrPk].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int PErrPkPos
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.PErrPkPos].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public double FreqErr
        {
            get
            {
                return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.FreqErr].Value;
            }
        }

        /// <summary>
        /// AIdB, QE, TimingSkew and ClockErr are double entries. Like FreqErr they need a boxed
        /// double, unlike the float EVM and MER scalars.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public double AIdB
        {
            get
            {
                return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.AIdB].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public double QE
        {
            get
            {
                return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.QE].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public double TimingSkew
        {
            get
            {
                return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TimingSkew].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public double ClockErr
        {
            get
            {
                return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.ClockErr].Value;
            }
        }

        /// <summary>
        /// Component EVM scalars, one key each. OverallDataEVM is a single float, while DataEVMV
        /// further down is a vector read from a separate key.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public float P2PilotsEVM
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.P2PilotsEVM].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float L1PreEVM
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PreEVM].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float L1PostEVM
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostEVM].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float CPEVM
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.CPEVM].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float SPEVM
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.SPEVM].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float FCPilotsEVM
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.FCPilotsEVM].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float OverallDataEVM
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.OverallDataEVM].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> DataEVMV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.DataEVMV].Value;
            }
        }

        /// <summary>
        /// The MER component scalars mirror the EVM set key for key and share the same float
        /// unboxing rule.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public float P2PilotsMER
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.P2PilotsMER].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float L1PreMER
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PreMER].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float L1PostMER
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostMER].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float CPMER
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.CPMER].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float SPMER
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.SPMER].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float FCPilotsMER
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.FCPilotsMER].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float OverallDataMER
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.OverallDataMER].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> DataMERV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.DataMERV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> DataMagErrV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.DataMagErrV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> DataPErrV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.DataPErrV].Value;
            }
        }

        /// <summary>
        /// Peak vectors for data EVM, MER, magnitude error and phase error, read from their own
        /// keys rather than computed from the average vectors above.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> PeakDataEVMV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PeakDataEVMV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> PeakDataMERV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PeakDataMERV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> PeakDataMagErrV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PeakDataMagErrV].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public ArraySegmentEx<float> PeakDataPErrV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[DVBT2EvmBebopHandler.NameStrings.PeakDataPErrV].Value;
            }
        }

        /// <summary>
        /// One of the two settable properties. The setter stores any double as is, including
        /// negative values and NaN, with no range check, and the getter returns the same field.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public double TrigDelayComp
        {
            get
            {
                return m_TrigDelayComp;
            }
            set
            {
                m_TrigDelayComp = value;
            }
        }

        /// <summary>
        /// TriggerDiff is read from the table and is separate from the m_TrigDelayComp field behind
        /// TrigDelayComp.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public double TriggerDiff
        {
            get
            {
                return (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerDiff].Value;
            }
        }

        /// <summary>
        /// Comes from m_Bebop directly, like DynamicDecodeError, and needs m_Bebop to be non-null
        /// when read.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public bool StaticFlag
        {
            get
            {
                return m_Bebop.StaticFlag;
            }
        }

        /// <summary>
        /// Average LDPC iteration counts are floats under four distinct keys; the _Dynamic variant
        /// reads its own entry rather than reusing L1PostAvgLDPCIterNum.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public float AvgLDPCIterNum
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.AvgLDPCIterNum].Value;
            }
        }
        
        [Category("DVBT2EVMMac Outputs")]
        public float L1PreAvgLDPCIterNum
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PreAvgLDPCIterNum].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float L1PostAvgLDPCIterNum
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostAvgLDPCIterNum].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public float L1PostAvgLDPCIterNum_Dynamic
        {
            get
            {
                return (float)m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostAvgLDPCIterNum_Dynamic].Value;
            }
        }

        /// <summary>
        /// Error and info bit counts are exposed as ints in matching pairs. A caller forming a
        /// ratio must convert to double first: 3 error bits over 1000 info bits gives 0 in integer
        /// division but 0.003 after converting, and a zero info count must be checked before
        /// dividing.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int ErrBitsBeforeLDPC
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.ErrBitsBeforeLDPC].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int InfoBitsBeforeLDPC
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.InfoBitsBeforeLDPC].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int ErrBitsBeforeBCH
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.ErrBitsBeforeBCH].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int InfoBitsBeforeBCH
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.InfoBitsBeforeBCH].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int ErrBitsAfterBCH
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.ErrBitsAfterBCH].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int InfoBitsAfterBCH
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.InfoBitsAfterBCH].Value;
            }
        }

        /// <summary>
        /// The packet counts form the same error/info pair as the bit counts, and the same double
        /// conversion and zero check apply to any ratio built from them.
        /// </summary>
        [Category("DVBT2EVMMac Outputs")]
        public int ErrPackets
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.ErrPackets].Value;
            }
        }

        [Category("DVBT2EVMMac Outputs")]
        public int InfoPackets
        {
            get
            {
                return (int)m_Variables[DVBT2EvmBebopHandler.NameStrings.InfoPackets].Value;
            }
        }

        #endregion properties
    }
}
