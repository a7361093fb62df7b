/*
 * Decodes the P1 and L1 signalling bits of a received DVB-T2 frame into per-frame-type fields of
 * the measurement, keeping one set of fields for Base frames and one for Lite frames. The already
 * demodulated inputs (S1Value, S2Value, L1PreBool/L1PostBool and the P1Check/L1PreCRC/L1PostCRC
 * flags) are read in a fixed order: P1, then L1-pre, then L1-post. Each bit field is read with
 * GetValueFromBitArray using a start offset and a bit width. L1-post fields sit at offsets derived
 * from counts decoded earlier (RF count, mixed flag, PLP and auxiliary counts), so the L1-pre
 * block must decode before the L1-post block. Only on full success does it set HasBaseL1Flag or
 * HasLiteL1Flag and compute the frame length.
 */
using System;
using Keysight.NativeMemory.Arrays;

using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Agilent.SA.Physics.ModulationFormat;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Interfaces9;
using Agilent.SAPhysics.Interfaces10;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces20;
using Agilent.SAPhysics.Interfaces12;
using Keysight.SAPhysics.Interfaces30;
using Keysight.SA.InstConfInterfaces;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// Included IQ MAC-based measurements here:
    /// DVBT2EVM Measurement Class. 
    /// </summary>
    public partial class DVBT2EVMMac : MacIQMeasBase
    {
        /// <summary>
        /// Decodes the P1 and L1 signalling of a Base (S1 = 0 or 1) or Lite (S1 = 3 or 4) frame.
        /// Returns true if a signalling check fails; otherwise, returns false.
        /// </summary>
        /// <returns></returns>
        private bool DecodeParameterFromP1P2()
        {
            // Stays false unless a check fails; every failing check returns true at once, so
            // fields decoded before that point keep their new values while later ones keep
            // whatever they held before.
            bool result = false;
            // A failed P1 check stops decoding before any field is touched.
            if (!P1Check)
            {
                result = true;
                return result;
            }

            // Only S1 values 0/1 (Base) and 3/4 (Lite) are decoded; any other S1, such as 2,
            // matches neither branch and the method returns false with nothing decoded and no
            // Has…L1Flag set.
            if (S1Value == 0x00 || S1Value == 0x01)
            {
                #region decode P1 & P2
                m_P1_S1Base = S1Value;
                // S2 packs the FFT size in its upper bits and the mixed flag in its lowest bit;
                // for example, S2Value = 5 gives FFT size 5 / 2 = 2 and mixed = true.
                m_P1_FFTSizeBase = S2Value / 2;
                m_P1_S2MixedBase = (S2Value % 2) == 0 ? false : true;

                // Both bit arrays are converted only when L1-pre has at least 200 bits; otherwise
                // neither array is reallocated and the checks below see whatever m_L1Pre_Base and
                // m_L1Post_Base already hold, failing only if that is null or too short.
                if (L1PreBool.Length >= 200)
                {
                    m_L1Pre_Base = new int[L1PreBool.Length];
                    ChangeBool2Int(L1PreBool, m_L1Pre_Base);
                    m_L1Post_Base = new int[L1PostBool.Length];
                    ChangeBool2Int(L1PostBool, m_L1Post_Base);
                }
                #endregion

                #region L1-Pre
                // The L1-pre CRC result is checked only after the arrays are copied, so a CRC
                // failure still leaves the copied bits in the fields.
                if (!L1PreCRC)
                {
                    result = true;
                    return result;
                }

                // The 200-bit minimum covers every fixed L1-pre offset read below, the highest
                // being bit 163.
                if ((m_L1Pre_Base != null) && (m_L1Pre_Base.Length >= 200))
                {
                    m_L1_Pre_TxInput_Base = GetValueFromBitArray(m_L1Pre_Base, 0, 8);
                    // Single-bit flags are read directly from the int array: any nonzero bit
                    // counts as set.
                    m_L1_Pre_ExtCarrier_Base = m_L1Pre_Base[8] == 0
                                                                        ? false
                                                                        : true;
                    m_L1_Pre_S1_Base = GetValueFromBitArray(m_L1Pre_Base, 9, 3);
                    // The S1 carried in L1-pre must match the S1 from P1; a mismatch means the two
                    // signalling parts disagree and decoding stops before the FFT size and later
                    // fields are read.
                    if (m_L1_Pre_S1_Base != S1Value)
                    {
                        result = true;
                        return result;
                    }

                    // The 3-bit FFT code from L1-pre is mapped onto the numbering used by
                    // m_P1_FFTSizeBase; for example, code 0 becomes 1, codes 1 and 6 both become
                    // 3, and code 7 becomes 5.
                    switch (GetValueFromBitArray(m_L1Pre_Base, 12, 3))
                    {
                        case 0x00:
                            m_L1_Pre_FFTSize_Base = 1;
                            break;
                        case 0x01:
                        case 0x06:
                            m_L1_Pre_FFTSize_Base = 3;
                            break;
                        case 0x03:
                            m_L1_Pre_FFTSize_Base = 0;
                            break;
                        case 0x07:
                            m_L1_Pre_FFTSize_Base = 5;
                            break;
                        // Codes 2, 4 and 5 keep their raw value, so all eight 3-bit codes assign
                        // the Base FFT size.
                        case 0x02:
                        case 0x04:
                        case 0x05:
                            m_L1_Pre_FFTSize_Base = GetValueFromBitArray(m_L1Pre_Base, 12, 3);
                            break;
                    }
                    m_L1_Pre_S2_Mix_Base = m_L1Pre_Base[15] == 0
                                                                    ? false
                                                                    : true;
                    m_L1_Pre_GI_Base = GetValueFromBitArray(m_L1Pre_Base, 17, 3);
                    m_L1_Pre_PAPRType_Base = GetValueFromBitArray(m_L1Pre_Base, 20, 4);
                    // PAPR codes 0 and 1 clear the TR flag and any code of 2 or more sets it; the
                    // flag is derived before the version adjustment below changes the PAPR value.
                    m_L1_Pre_TR_Base = m_L1_Pre_PAPRType_Base < 0x02
                                                                  ? false
                                                                  : true;
                    m_L1_Pre_L1PostMod_Base = GetValueFromBitArray(m_L1Pre_Base, 24, 4);
                    m_L1_Pre_L1PostCodeRate_Base = GetValueFromBitArray(m_L1Pre_Base, 28, 2);
                    m_L1_Pre_L1PostFECType_Base = GetValueFromBitArray(m_L1Pre_Base, 30, 2);
                    // L1-post size and info size are each 18 bits wide and lie back to back, so
                    // the info size starts at 32 + 18 = 50.
                    m_L1_Pre_L1PostSize_Base = GetValueFromBitArray(m_L1Pre_Base, 32, 18);
                    m_L1_Pre_L1PostInfoSize_Base = GetValueFromBitArray(m_L1Pre_Base, 50, 18);
                    m_L1_Pre_PilotPattern_Base = GetValueFromBitArray(m_L1Pre_Base, 68, 4);
                    m_L1_Pre_CellID_Base = GetValueFromBitArray(m_L1Pre_Base, 80, 16);
                    m_L1_Pre_NetworkID_Base = GetValueFromBitArray(m_L1Pre_Base, 96, 16);
                    m_L1_Pre_T2SysID_Base = GetValueFromBitArray(m_L1Pre_Base, 112, 16);
                    m_L1_Pre_T2Frames_Base = GetValueFromBitArray(m_L1Pre_Base, 128, 8);
                    m_L1_Pre_NumDataSymbols_Base = GetValueFromBitArray(m_L1Pre_Base, 136, 12);

                    // Bits 148 to 150 are skipped between the data symbol count and this flag.
                    m_L1_Pre_L1PostExt_Base = m_L1Pre_Base[151] == 0 ? false : true;
                    m_L1_Pre_Num_RF_Base = GetValueFromBitArray(m_L1Pre_Base, 152, 3);
                    m_L1_Pre_T2Version_Base = GetValueFromBitArray(m_L1Pre_Base, 158, 4);
                    m_L1_Pre_L1PostScrambled_Base = m_L1Pre_Base[162] == 0 ? false : true;
                    m_L1_Pre_T2BaseLite_Base = m_L1Pre_Base[163] == 0 ? false : true;

                    // For any nonzero T2 version the stored PAPR type is shifted up by 4, so raw
                    // code 3 is kept as 7 and raw code 0 as 4; TR above is unaffected.
                    if (m_L1_Pre_T2Version_Base > 0)
                    {
                        m_L1_Pre_PAPRType_Base += 4;
                    }
                }
                else
                {
                    result = true;
                    return result;
                }
                #endregion

                #region L1-Post
                // The L1-post CRC is checked only after all L1-pre fields are stored, so an
                // L1-post failure leaves the L1-pre fields decoded.
                if (!L1PostCRC)
                {
                    result = true;
                    return result;
                }

                // More than 223 bits are required before any L1-post field is read; offsets
                // further on grow with the PLP and auxiliary counts and rely on the array being
                // long enough.
                if ((m_L1Post_Base != null) && (m_L1Post_Base.Length > 223))
                {
                    // The PLP count read here sizes all per-PLP arrays below; a count of 0 leaves
                    // them empty and skips both PLP loops.
                    m_L1_Post_SubSlices_Base = GetValueFromBitArray(m_L1Post_Base, 0, 15);

                    m_L1_Post_NumPLP_Base = GetValueFromBitArray(m_L1Post_Base, 15, 8);
                    m_L1_Post_NumAux_Base = GetValueFromBitArray(m_L1Post_Base, 23, 4);

                    // The PLP configuration loop starts after a leading RF unit and one RF unit
                    // per signalled RF channel, plus one FEF unit when the mixed flag is set; for
                    // example, with Num_RF = 2 and mixed it is 3 RF units plus 1 FEF unit.
                    int PLPConfByteStart = 0;
                    if (m_L1_Pre_S2_Mix_Base)
                    {
                        PLPConfByteStart = L1Post_Config_RF_FREQ_Unit + L1Post_Config_RF_FREQ_Unit * m_L1_Pre_Num_RF_Base + L1Post_Config_FEF_Unit;
                    }
                    else
                    {
                        PLPConfByteStart = L1Post_Config_RF_FREQ_Unit + L1Post_Config_RF_FREQ_Unit * m_L1_Pre_Num_RF_Base;
                    }
                    int FEFStart = 0;
                    // FEF length (22 bits) and FEF interval (8 bits) are read only for mixed
                    // frames, 4 bits into the FEF block; otherwise the previous values stay.
                    if (m_L1_Pre_S2_Mix_Base)
                    {
                        FEFStart = L1Post_Config_RF_FREQ_Unit + L1Post_Config_RF_FREQ_Unit * m_L1_Pre_Num_RF_Base;
                        m_L1_Post_FEFLen_Base = GetValueFromBitArray(m_L1Post_Base, FEFStart + 4, 22);
                        m_L1_Post_FEFIntvl_Base = GetValueFromBitArray(m_L1Post_Base, FEFStart + 4 + 22, 8);
                    }

                    // The per-PLP arrays are replaced on each successful decode, sized to the PLP
                    // count from this frame.
                    m_L1_Post_PLPID_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPType_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPPayloadType_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPGroupID_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPCodeRate_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPMod_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPRotation_Base = new bool[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPShortFEC_Base = new bool[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPNumBlocksMax_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_TimeILLength_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_TimeILType_Base = new int[m_L1_Post_NumPLP_Base];
                    // The static flag array is allocated only for a nonzero T2 version, and every
                    // read of it below uses the same version test.
                    if (m_L1_Pre_T2Version_Base > 0)
                    {
                        m_L1_Post_StaticFlag_Base = new int[m_L1_Post_NumPLP_Base];
                    }

                    int TmpPLPConfStart = 0;
                    //decode PLPConf
                    for (int i = 0; i < m_L1_Post_NumPLP_Base; i++)
                    {
                        // Each PLP entry is a fixed L1Post_Config_PLP_Unit bits long, so entry i
                        // starts i units after the configuration start; field offsets within an
                        // entry are then constant.
                        TmpPLPConfStart = PLPConfByteStart + L1Post_Config_PLP_Unit * i;
                        m_L1_Post_PLPID_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart, 8);
                        m_L1_Post_PLPType_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 8, 3);
                        m_L1_Post_PLPPayloadType_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 11, 5);
                        m_L1_Post_PLPGroupID_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 28, 8);
                        m_L1_Post_PLPCodeRate_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 36, 3);
                        m_L1_Post_PLPMod_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 39, 3);
                        m_L1_Post_PLPRotation_Base[i] = m_L1Post_Base[TmpPLPConfStart + 42] == 0
                                                                                                    ? false
                                                                                                    : true;
                        // Short FEC is true only when the 2-bit FEC type field is 0; any of the
                        // other three values yields false.
                        m_L1_Post_PLPShortFEC_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 43, 2) == 0 ? true : false;
                        m_L1_Post_PLPNumBlocksMax_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 45, 10);
                        m_L1_Post_TimeILLength_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 63, 8);
                        m_L1_Post_TimeILType_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 71, 1);
                        if (m_L1_Pre_T2Version_Base > 0)
                        {
                            m_L1_Post_StaticFlag_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPConfStart + 87, 1);
                        }
                    }
                    // With auto-detect on, the shared static-flag variable is set true only if
                    // every PLP has its flag set; the first zero flag writes false and stops the
                    // scan.
                    if (AutoDetectKeyValue && m_L1_Pre_T2Version_Base > 0)
                    {
                        for (int i = 0; i < m_L1_Post_NumPLP_Base; i++)
                        {
                            // For example, flags [1, 0, 1] write true at i = 0, then false at i =
                            // 1 and break, leaving false; with no PLPs the variable is not written
                            // at all.
                            if (m_L1_Post_StaticFlag_Base[i] == 0)
                            {
                                m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostStaticFlag2SetBebop].Value = false;
                                break;
                            }
                            m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostStaticFlag2SetBebop].Value = true;
                        }
                    }

                    // The dynamic part starts after all PLP entries, 32 bits, and 32 bits per
                    // auxiliary stream; with 2 PLPs and 1 auxiliary stream that is
                    // PLPConfByteStart + 2 PLP units + 64.
                    m_L1_Post_PLPStart_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_PLPNumBlocks_Base = new int[m_L1_Post_NumPLP_Base];
                    m_L1_Post_Dynamic_Start_Base = PLPConfByteStart + L1Post_Config_PLP_Unit * m_L1_Post_NumPLP_Base + 32 + 32 * m_L1_Post_NumAux_Base;
                    m_L1_Post_FrameIdx_Base = GetValueFromBitArray(m_L1Post_Base, m_L1_Post_Dynamic_Start_Base, 8);
                    m_L1_Post_SubSliceIntvl_Base = GetValueFromBitArray(m_L1Post_Base, m_L1_Post_Dynamic_Start_Base + 8, 22);


                    // Per-PLP dynamic entries begin 71 bits into the dynamic part, after the frame
                    // index, sub-slice interval and the bits that follow them.
                    int TmpStart_Base = m_L1_Post_Dynamic_Start_Base + 71;
                    int TmpPLPDynamicStart = 0;
                    //decode P1PLPDynamic
                    for (int i = 0; i < m_L1_Post_NumPLP_Base; i++)
                    {
                        // Each dynamic entry is L1Post_Dynamic_PLP_Unit bits long; the first 8
                        // bits of an entry are skipped, the 22-bit start sits at +8 and the 10-bit
                        // block count at +30.
                        TmpPLPDynamicStart = TmpStart_Base + L1Post_Dynamic_PLP_Unit * i;
                        m_L1_Post_PLPStart_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPDynamicStart + 8, 22);
                        m_L1_Post_PLPNumBlocks_Base[i] = GetValueFromBitArray(m_L1Post_Base, TmpPLPDynamicStart + 30, 10);
                    }
                }
                else
                {
                    result = true;
                    return result;
                }
                #endregion

                #region
                // The flag is set before CalcFrameLenBase runs and only after every Base check has
                // passed, so a failed decode never marks Base signalling as present.
                HasBaseL1Flag = true;
                FrameLenBase = CalcFrameLenBase();
                #endregion
            }
            else if (S1Value == 0x03 || S1Value == 0x04)
            {
                #region P1 & P2
                // The Lite branch repeats the Base decoding into its own _Lite fields, so Base and
                // Lite results from different frames can be held side by side.
                m_P1_S1Lite = S1Value;
                m_P1_FFTSizeLite = S2Value / 2;
                m_P1_S2MixedLite = (S2Value % 2) == 0 ? false : true;

                // As in the Base branch, neither Lite bit array is replaced when L1-pre is shorter
                // than 200 bits.
                if (L1PreBool.Length >= 200)
                {
                    m_L1Pre_Lite = new int[L1PreBool.Length];
                    ChangeBool2Int(L1PreBool, m_L1Pre_Lite);
                    m_L1Post_Lite = new int[L1PostBool.Length];
                    ChangeBool2Int(L1PostBool, m_L1Post_Lite);
                }
                #endregion

                #region L1 pre
                if (!L1PreCRC)
                {
                    result = true;
                    return result;
                }

                if ((m_L1Pre_Lite != null) && (m_L1Pre_Lite.Length >= 200))
                {
                    m_L1_Pre_TxInput_Lite = GetValueFromBitArray(m_L1Pre_Lite, 0, 8);
                    m_L1_Pre_ExtCarrier_Lite = m_L1Pre_Lite[8] == 0
                                                                        ? false
                                                                        : true;
                    m_L1_Pre_S1_Lite = GetValueFromBitArray(m_L1Pre_Lite, 9, 3);
                    // A mismatch between L1-pre S1 and P1 S1 ends Lite decoding before the FFT
                    // size is set.
                    if (m_L1_Pre_S1_Lite != S1Value)
                    {
                        result = true;
                        return result;
                    }

                    // The Lite FFT mapping differs from the Base one: codes 3 and 4 both become 4
                    // and code 2 stays 2.
                    switch (GetValueFromBitArray(m_L1Pre_Lite, 12, 3))
                    {
                        case 0x00:
                            m_L1_Pre_FFTSize_Lite = 1;
                            break;
                        case 0x01:
                        case 0x06:
                            m_L1_Pre_FFTSize_Lite = 3;
                            break;
                        case 0x02:
                            m_L1_Pre_FFTSize_Lite = 2;
                            break;
                        case 0x03:
                        case 0x04:
                            m_L1_Pre_FFTSize_Lite = 4;
                            break;
                        // Code 7, and code 5 which has no case, leave m_L1_Pre_FFTSize_Lite at its
                        // previous value.
                        case 0x07:
                            break;
                    }

                    m_L1_Pre_S2_Mix_Lite = m_L1Pre_Lite[15] == 0 ? false : true;
                    m_L1_Pre_GI_Lite = GetValueFromBitArray(m_L1Pre_Lite, 17, 3);
                    m_L1_Pre_PAPRType_Lite = GetValueFromBitArray(m_L1Pre_Lite, 20, 4);
                    // TR is set for any PAPR code of 2 or more, read before the version
                    // adjustment.
                    m_L1_Pre_TR_Lite = m_L1_Pre_PAPRType_Lite < 0x02
                                                                  ? false
                                                                  : true;
                    m_L1_Pre_L1PostMod_Lite = GetValueFromBitArray(m_L1Pre_Lite, 24, 4);
                    m_L1_Pre_L1PostCodeRate_Lite = GetValueFromBitArray(m_L1Pre_Lite, 28, 2);
                    m_L1_Pre_L1PostFECType_Lite = GetValueFromBitArray(m_L1Pre_Lite, 30, 2);
                    m_L1_Pre_L1PostSize_Lite = GetValueFromBitArray(m_L1Pre_Lite, 32, 18);
                    m_L1_Pre_L1PostInfoSize_Lite = GetValueFromBitArray(m_L1Pre_Lite, 50, 18);
                    m_L1_Pre_PilotPattern_Lite = GetValueFromBitArray(m_L1Pre_Lite, 68, 4);
                    m_L1_Pre_CellID_Lite = GetValueFromBitArray(m_L1Pre_Lite, 80, 16);
                    m_L1_Pre_NetworkID_Lite = GetValueFromBitArray(m_L1Pre_Lite, 96, 16);
                    m_L1_Pre_T2SysID_Lite = GetValueFromBitArray(m_L1Pre_Lite, 112, 16);
                    m_L1_Pre_T2Frames_Lite = GetValueFromBitArray(m_L1Pre_Lite, 128, 8);
                    m_L1_Pre_NumDataSymbols_Lite = GetValueFromBitArray(m_L1Pre_Lite, 136, 12);

                    m_L1_Pre_L1PostExt_Lite = m_L1Pre_Lite[151] == 0 ? false : true;
                    m_L1_Pre_Num_RF_Lite = GetValueFromBitArray(m_L1Pre_Lite, 152, 3);
                    m_L1_Pre_T2Version_Lite = GetValueFromBitArray(m_L1Pre_Lite, 158, 4);
                    m_L1_Pre_L1PostScrambled_Lite = m_L1Pre_Lite[162] == 0 ? false : true;
                    m_L1_Pre_T2BaseLite_Lite = m_L1Pre_Lite[163] == 0 ? false : true;

                    // A nonzero T2 version shifts the stored Lite PAPR type up by 4, as in the
                    // Base branch.
                    if (m_L1_Pre_T2Version_Lite > 0)
                    {
                        m_L1_Pre_PAPRType_Lite += 4;
                    }
                }
                else
                {
                    result = true;
                    return result;
                }
                #endregion

                #region L1 post
                if (!L1PostCRC)
                {
                    result = true;
                    return result;
                }

                // Lite L1-post needs more than 223 bits before its fields are read, the same bound
                // as Base.
                if ((m_L1Post_Lite != null) && (m_L1Post_Lite.Length > 223))
                {
                    m_L1_Post_SubSlices_Lite = GetValueFromBitArray(m_L1Post_Lite, 0, 15);

                    m_L1_Post_NumPLP_Lite = GetValueFromBitArray(m_L1Post_Lite, 15, 8);
                    m_L1_Post_NumAux_Lite = GetValueFromBitArray(m_L1Post_Lite, 23, 4);

                    int PLPConfByteStart = 0;
                    if (m_L1_Pre_S2_Mix_Lite)
                    {
                        PLPConfByteStart = L1Post_Config_RF_FREQ_Unit + L1Post_Config_RF_FREQ_Unit * m_L1_Pre_Num_RF_Lite + L1Post_Config_FEF_Unit;
                    }
                    else
                    {
                        PLPConfByteStart = L1Post_Config_RF_FREQ_Unit + L1Post_Config_RF_FREQ_Unit * m_L1_Pre_Num_RF_Lite;
                    }

                    int FEFStart = 0;
                    int FEFLenMSBStart = 0;
                    if (m_L1_Pre_S2_Mix_Lite)
                    {
                        FEFStart = L1Post_Config_RF_FREQ_Unit + L1Post_Config_RF_FREQ_Unit * m_L1_Pre_Num_RF_Lite;
                        m_L1_Post_FEFLen_Lite = GetValueFromBitArray(m_L1Post_Lite, FEFStart + 4, 22);
                        m_L1_Post_FEFIntvl_Lite = GetValueFromBitArray(m_L1Post_Lite, FEFStart + 4 + 22, 8);

                        // Only Lite mixed frames read a 2-bit FEF length MSB field, placed after
                        // the FEF block and all PLP configuration entries.
                        FEFLenMSBStart = FEFStart + L1Post_Config_FEF_Unit + L1Post_Config_PLP_Unit * m_L1_Post_NumPLP_Lite;
                        m_L1_Post_FEFLenMSB_Lite = GetValueFromBitArray(m_L1Post_Lite, FEFLenMSBStart, 2);
                    }

                    m_L1_Post_PLPID_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPType_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPPayloadType_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPGroupID_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPCodeRate_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPMod_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPRotation_Lite = new bool[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPShortFEC_Lite = new bool[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPNumBlocksMax_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_TimeILLength_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_TimeILType_Lite = new int[m_L1_Post_NumPLP_Lite];
                    // The Lite static flag array exists only for a nonzero T2 version, matching
                    // the reads that fill and scan it.
                    if (m_L1_Pre_T2Version_Lite > 0)
                    {
                        m_L1_Post_StaticFlag_Lite = new int[m_L1_Post_NumPLP_Lite];
                    }

                    int TmpPLPConfStart = 0;
                    //decode P1PLPConfStart
                    for (int i = 0; i < m_L1_Post_NumPLP_Lite; i++)
                    {
                        // Lite PLP entries use the same unit size and field offsets as Base
                        // entries.
                        TmpPLPConfStart = PLPConfByteStart + L1Post_Config_PLP_Unit * i;
                        m_L1_Post_PLPID_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart, 8);
                        m_L1_Post_PLPType_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 8, 3);
                        m_L1_Post_PLPPayloadType_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 11, 5);
                        m_L1_Post_PLPGroupID_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 28, 8);
                        m_L1_Post_PLPCodeRate_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 36, 3);
                        m_L1_Post_PLPMod_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 39, 3);
                        m_L1_Post_PLPRotation_Lite[i] = m_L1Post_Lite[TmpPLPConfStart + 42] == 0
                                                                                                    ? false
                                                                                                    : true;
                        m_L1_Post_PLPShortFEC_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 43, 2) == 0 ? true : false;
                        m_L1_Post_PLPNumBlocksMax_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 45, 10);
                        m_L1_Post_TimeILLength_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 63, 8);
                        m_L1_Post_TimeILType_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 71, 1);
                        if (m_L1_Pre_T2Version_Lite > 0)
                        {
                            m_L1_Post_StaticFlag_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPConfStart + 87, 1);
                        }
                    }
                    // The same shared static-flag variable is written here as in the Base branch,
                    // so the last decoded frame of either type sets its value.
                    if (AutoDetectKeyValue && m_L1_Pre_T2Version_Lite > 0)
                    {
                        for (int i = 0; i < m_L1_Post_NumPLP_Lite; i++)
                        {
                            if (m_L1_Post_StaticFlag_Lite[i] == 0)
                            {
                                m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostStaticFlag2SetBebop].Value = false;
                                break;
                            }
                            m_Variables[DVBT2EvmBebopHandler.NameStrings.L1PostStaticFlag2SetBebop].Value = true;
                        }
                    }

                    m_L1_Post_PLPStart_Lite = new int[m_L1_Post_NumPLP_Lite];
                    m_L1_Post_PLPNumBlocks_Lite = new int[m_L1_Post_NumPLP_Lite];
                    // The Lite dynamic part is located with the same formula as Base:
                    // configuration start, PLP entries, 32 bits and 32 per auxiliary stream.
                    m_L1_Post_Dynamic_Start_Lite = PLPConfByteStart + L1Post_Config_PLP_Unit * m_L1_Post_NumPLP_Lite + 32 + 32 * m_L1_Post_NumAux_Lite;
                    m_L1_Post_FrameIdx_Lite = GetValueFromBitArray(m_L1Post_Lite, m_L1_Post_Dynamic_Start_Lite, 8);
                    m_L1_Post_SubSliceIntvl_Lite = GetValueFromBitArray(m_L1Post_Lite, m_L1_Post_Dynamic_Start_Lite + 8, 22);


                    // Lite per-PLP dynamic entries also begin 71 bits into the dynamic part.
                    int TmpStart_Lite = m_L1_Post_Dynamic_Start_Lite + 71;
                    int TmpPLPDynamicStart = 0;
                    //decode P1PLPDynamic
                    for (int i = 0; i < m_L1_Post_NumPLP_Lite; i++)
                    {
                        TmpPLPDynamicStart = TmpStart_Lite + L1Post_Dynamic_PLP_Unit * i;
                        m_L1_Post_PLPStart_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPDynamicStart + 8, 22);
                        m_L1_Post_PLPNumBlocks_Lite[i] = GetValueFromBitArray(m_L1Post_Lite, TmpPLPDynamicStart + 30, 10);
                    }
                }
                else
                {
                    result = true;
                    return result;
                }
                #endregion

                #region
                // Set only after all Lite checks pass, before the Lite frame length is computed.
                HasLiteL1Flag = true;
                FrameLenLite = CalcFrameLenLite();
                #endregion
            }

            // Reached with false after a full Base or Lite decode, or when S1 matched neither
            // frame type.
            return result;
        }
    }
}
