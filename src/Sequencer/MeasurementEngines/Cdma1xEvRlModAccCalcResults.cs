using System;
using System.Collections;
using System.Diagnostics;
using Agilent.SA.Utils;
using Agilent.SA.MAC;
using Agilent.SA.MAC.EVDO;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    //--------------------------------------------------------------------------------------
    // IMPORTANT: Internal class (see Cdma1xEvRlCalcEngine for class documentation)
    //--------------------------------------------------------------------------------------
    internal class Cdma1xEvRlModAccCalcResults
    {
        //--------------------------------------------------------------------------------------
        // Structure
        //--------------------------------------------------------------------------------------
        public enum EvdoBebopReturnErrors : int
        {
            /// <summary>
            /// Codes 0 to 8 report success, 9 to 25 report analysis errors, and 10000 upward report
            /// call failures; within this class only BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND is
            /// compared against.
            /// </summary>
            BEBOP_RESULT_NO_ERROR                                       = 0,   // No error
            BEBOP_NO_ERROR_DOWNLINK_PILOT                               = 1,   // There is a downlink pilot in this data
            BEBOP_NO_ERROR_UPLINK_PILOT                                 = 2,   // There is an uplink pilot in this data
            BEBOP_NO_ERROR_ONE_SLOT_FOUND                               = 3,   // One uplink slot within sub-frame is found
            BEBOP_NO_ERROR_TWO_SLOT_FOUND                               = 4,   // Two uplink slots within sub-frame are found
            BEBOP_NO_ERROR_THREE_SLOT_FOUND                             = 5,   // Three uplink slots within sub-frame are found
            BEBOP_NO_ERROR_FOUR_SLOT_FOUND                              = 6,   // Four uplink slots within sub-frame are found
            BEBOP_NO_ERROR_FIVE_SLOT_FOUND                              = 7,   // Five uplink slots within sub-frame are found
            BEBOP_NO_ERROR_SIX_SLOT_FOUND                               = 8,   // Six uplink slots within sub-frame are found

            BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND                       = 9,   // This data only has traffic portion of a sub-frame, no pilot or MAC is found
            BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT                          = 10,  // Input Data vector too short
            BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND                         = 11,  // No active channel power is found in this slot
            BEBOP_ERROR_NO_PILOT_BURST_FOUND                            = 12,  // No pilot is found
            BEBOP_ERROR_NOT_AN_ACTIVE_SLOT                              = 13,  // Slot index out of bound
            BEBOP_ERROR_SUB_FRAME_INDEX_OUT_OF_BOUND                    = 14,  // Sub frame index out of bound
            BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND                         = 15,  // No full sub-frame is found
            BEBOP_ERROR_MEMORY_FAILURE                                  = 16,
            BEBOP_ERROR_NO_SYNC_CODE_FOUND                              = 17,
            BEBOP_ERROR_PARM                                            = 18,
            BEBOP_ERROR_GENERIC                                         = 19,
            BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED           = 20,
            BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BUSRT_NOT_ACTIVE      = 21,  // Uplink pilot in output not active.
            BEBOP_ERROR_PLL_FAILURE                                     = 22,
            BEBOP_ERROR_ZERO_DATA_LENGTH                                = 23,
            BEBOP_ERROR_INCOMPLETE_BURST                                = 24,
            BEBOP_ERROR_NOT_IMPLEMENTED                                 = 25,
            BEBOP_RESULT_SET_MEDIATOR_FAIL                              = 10000, // API Calling Error
            BEBOP_RESULT_SET_FACADE_FAIL                                = 10001, // API calling Error
            BEBOP_RESULT_GET_PARA_FAIL                                  = 10002, // API calling Error
            BEBOP_RESULT_SET_PARA_FAIL                                  = 10003, // API calling Error
            BEBOP_RESULT_INIT_FAIL                                      = 10004, // API calling Error
            BEBOP_RESULT_GET_OUTPUT_FAIL                                = 10005, // API calling Error
            BEBOP_RESULT_SET_INPUT_FAIL                                 = 10006, // API calling Error

            // MAC return error codes
            BEBOP_RESULT_SET_CAU_FACADE_FAIL                            = 10007, // API calling Error
            BEBOP_RESULT_GET_CAU_PARA_FAIL                              = 10008, // API calling Error
            BEBOP_RESULT_SET_CAU_PARA_FAIL                              = 10009, // API calling Error
            BEBOP_RESULT_INIT_CAU_FAIL                                  = 10010, // API calling Error
            BEBOP_RESULT_GET_CAU_OUTPUT_FAIL                            = 10011, // API calling Error
            BEBOP_RESULT_SET_CAU_INPUT_FAIL                             = 10012, // API calling Error

            /// <summary>
            /// These three values sit outside the ranges above and are not compared against
            /// anywhere in this class.
            /// </summary>
            CDP_MUX_DATA_DEMOD_BITS_NO_FOUND                            = 2000,
            CALCULATE_RESULT_PILOT_FOR_TIME_REF_NOT_ACTIVE              = 20000,
            UNKNOWN_ERROR                                               = 30000,
        };

        /// <summary>
        /// Scale factor for turning a value in microseconds into seconds.
        /// </summary>
        public const double RATIO_USEC_TO_SEC = 1e-6;
        public const double STD_IMPEDANCE_CONVERT_VAL = 50;

        public const double  CODE_CHANNEL_ACTIVE = 1;
        public const double CODE_CHANNEL_INACTIVE = 0;
        /// <summary>
        /// Sizes the working arrays: 2048 / 4 = 512 entries per channel array, and 2048 / 4 * 3 =
        /// 1536 for the three-column channel list, so at most 512 active channels fit.
        /// </summary>
        public const int NUM_OF_CHIPS_IN_SLOT = 2048;
        /// <summary>
        /// Negative infinity as a marker for a result that could not be computed.
        /// </summary>
        public const double INVALID_RESULT_VALUE = double.NegativeInfinity;

        public const int SF4_BAR_WIDTH = 64;
        public const int DPDCH_MAX_BAR_WIDTH = 64;
        public const int E_DPDCH_1_MAX_BAR_WIDTH = 64;

        /// <summary>
        /// Shared key/value store handed in by the constructor; every method reads inputs from it
        /// and writes results back into it by key.
        /// </summary>
        Variables m_calcData;
        /// <summary>
        /// Used only as the source tag passed to each debug assertion in this class.
        /// </summary>
        private string Name { get { return "CalcResultsRLRhoCdma1xev"; } }

        /// <summary>
        /// Set by updateActiveChannelStatus to the channel list length divided by three; every
        /// later loop over channels uses it as its bound.
        /// </summary>
        int m_numActiveChannels;
        int m_numActiveChannelsReal;
        int m_numActiveChannelsImag;

        /// <summary>
        /// Corrected triples (level, index, IQ type) per channel, filled by
        /// updateActiveChannelStatus and passed to both generators; only the first
        /// m_numActiveChannels * 3 entries are meaningful.
        /// </summary>
        int[] m_correctedActiveChannelListV = new int[NUM_OF_CHIPS_IN_SLOT/4*3];
        /// <summary>
        /// These arrays run in parallel, indexed by channel position, and are refilled on each run
        /// by updateActiveChannelStatus before CalcActiveChannelResults reads them.
        /// </summary>
        int[] m_activeCodeLevel = new int[NUM_OF_CHIPS_IN_SLOT/4];
        int[] m_activeCodeIndex = new int[NUM_OF_CHIPS_IN_SLOT/4];
        int[] m_activeCodeIQ = new int[NUM_OF_CHIPS_IN_SLOT/4];
        int[] m_activeCodeModFormat = new int[NUM_OF_CHIPS_IN_SLOT/4];
        double[] m_activeCodeTimeOffset = new double[NUM_OF_CHIPS_IN_SLOT/4];
        double[] m_activeCodePhaseOffset = new double[NUM_OF_CHIPS_IN_SLOT/4];

        //--------------------------------------------------------------------------------------
        // Constructor
        //--------------------------------------------------------------------------------------
        public Cdma1xEvRlModAccCalcResults( Variables calcData)
        {
            // Only the reference is kept, so results written later land in the caller's store.
            m_calcData = calcData;            
        }
        //--------------------------------------------------------------------------------------
        // Public Interface called by state dispatcher
        //--------------------------------------------------------------------------------------
        public void Execute()
        {
            // Sole public entry point; all work runs synchronously on the store given to the
            // constructor.
            SubProcPowerAndError( m_calcData );
        }

        //--------------------------------------------------------------------------------------
        // Generate active channel and slot variable
        //--------------------------------------------------------------------------------------
        private void CalcActiveChannelsAndSlots(Variables CalcData)
        {
            //TOTAL_NUM_SLOTS is input variable, is number of slots processed by Bebop
            int totalNumSlots = ((int)CalcData["totalNumSlots"].Value) * 2;

            //initialize IsActiveSlotVr array (boolArray) to false
            bool[] IsActiveSlotVr = (bool[])CalcData["IsActiveSlotVr"].Value;
            Utilities.InitBoolArray(ref IsActiveSlotVr, false);

            //if error state in a slot is not "no active channel found", set this slot to true.
            //default value false; default NoOfActiveSlots 0.
            int[] ErrorCompositeAnalysisInSlot = (int[])CalcData["ErrorCompositeAnalysisInSlot"].Value;
            int countOfActiveSlots = 0;

            for (int i = 0; i < totalNumSlots; i++)
            {
                // Any code other than "no active channel found", including other error codes,
                // marks the slot active; for codes 0, 11, 3, 11, 19, 0 the count is 4.
                if (ErrorCompositeAnalysisInSlot[i] != (int)EvdoBebopReturnErrors.BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND)
                {
                    IsActiveSlotVr[i] = true;
                    countOfActiveSlots++;
                }
                else
                {
                    IsActiveSlotVr[i] = false;
                }
            }

            // Both results go back into the store so later readers see the count and the per-slot
            // flags together.
            CalcData["NumOfActiveSlotsSr"].Value = countOfActiveSlots;
            CalcData["IsActiveSlotVr"].Value = IsActiveSlotVr;
        }

        #region Common functions
        /// <summary>
        /// The store key is suffix followed by variableKey; when the hashtable has no float array
        /// under bebopString (a missing key yields null), an empty array is stored instead, so
        /// readers never get null from here.
        /// </summary>
        private void PutFloatVectorIntoVariable(System.Collections.Hashtable trace, string bebopString, string suffix, string variableKey)
        {
            if ( trace[bebopString] != null && trace[bebopString] is float[] )
                m_calcData[suffix + variableKey].Value = (float[])trace[bebopString];
            else
                m_calcData[suffix + variableKey].Value = new float[] { };

        }
        private float[] invalidVector;
        /// <summary>
        /// Stores an array of length zeros under the key suffix + variableKey, reusing the
        /// invalidVector field as the holder.
        /// </summary>
        private void PutInvalidValueToVector(string suffix, string variableKey, int length)
        {
            invalidVector = new float[length];
            for (int j = 0; j < length; j++)
            {
                invalidVector[j] = 0;
                m_calcData[suffix + variableKey].Value = invalidVector;
            }
        }

        private void CopyVector(float[] srcV, float[] dstV)
        {
            // srcV must be non-null; its length sets how many elements are copied.
            int length = srcV.Length;
            if ((dstV == null) || (dstV.Length != length))
            {
                dstV = new float[length];
            }
            for (int i = 0; i < length; i++)
            {
                dstV[i] = srcV[i];
            }
        }
        #endregion

        //--------------------------------------------------------------------------------------
        // Process Code Power and Error
        //--------------------------------------------------------------------------------------
        private void SubProcPowerAndError(Variables CalcData)
        {
            // Every dB conversion in the generators receives this zero offset and isRelative set
            // to true.
            double dbOffsetIn = 0.0;

            bool isRelative = true;

            // BitReverse selects GenOvsfDataCompositeOn; any other order selects
            // GenOvsfDataCompositeOff.
            CodeOrder codeOrder = (CodeOrder)CalcData["CodeOrder"].Value;
            bool iqCombined = (bool)CalcData["IQCombined"].Value;

            int maxCodeL = (int)CalcData["maximumCodeLevel"].Value;
            int minCodeL = (int)CalcData["minimumCodeLevel"].Value;
            int numCodesAtSelectedCodeLevel = (int)Math.Pow(2, maxCodeL);

            bool useMultiChEst = (bool)CalcData["useMultiChannelEstimator"].Value;

            // Convert arrays to be compaitable with old uplink code
            this.updateActiveChannelStatus(minCodeL, maxCodeL, useMultiChEst);
            int numActiveChannels = (int)CalcData["numActiveChannels"].Value;

            // In debug builds, checks that the count stored under "numActiveChannels" matches the
            // count derived from the active channel list length.
            AssertUtil.DebugAssert(this.Name, numActiveChannels == m_numActiveChannels, "SubProcPowerAndError 1 fail");

            // With no active channels every per-code vector is filled with NaN and the generators
            // are skipped, so nothing reads the CDP or CDE data on this path.
            if (m_numActiveChannels == 0)
            {
                int power = iqCombined ? 1 : 2;
                double[] codeDomainPowerV = (double[])CalcData["CalculatingCodeDomainPowerVr"].Value;
                // Each array is passed by reference so AllocateArray can replace it; the possibly
                // new reference is written back to the store afterwards.
                Utilities.AllocateArray<double>(ref codeDomainPowerV, numCodesAtSelectedCodeLevel * power);
                double[] codeDomainErrorV = (double[])CalcData["CalculatingCodeDomainErrorVr"].Value;
                Utilities.AllocateArray<double>(ref codeDomainErrorV, numCodesAtSelectedCodeLevel * power);
                double[] symbolRateV = (double[])CalcData["CalculatingSymbolRateVr"].Value;
                Utilities.AllocateArray<double>(ref symbolRateV, numCodesAtSelectedCodeLevel * power);
                double[] symbolWidthV = (double[])CalcData["CalculatingSymbolWidthVr"].Value;
                Utilities.AllocateArray<double>(ref symbolWidthV, numCodesAtSelectedCodeLevel * power);
                double[] activeStateV = (double[])CalcData["CalculatingActiveStateVr"].Value;
                Utilities.AllocateArray<double>(ref activeStateV, numCodesAtSelectedCodeLevel * power);

                for (int i = 0; i < numCodesAtSelectedCodeLevel * power; i++)
                {
                    codeDomainPowerV[i] = double.NaN;
                    codeDomainErrorV[i] = double.NaN;
                    symbolRateV[i] = double.NaN;
                    symbolWidthV[i] = double.NaN;
                    activeStateV[i] = double.NaN;
                }

                CalcData["CalculatingCodeDomainPowerVr"].Value = codeDomainPowerV;
                CalcData["CalculatingCodeDomainErrorVr"].Value = codeDomainErrorV;
                CalcData["CalculatingSymbolRateVr"].Value = symbolRateV;
                CalcData["CalculatingSymbolWidthVr"].Value = symbolWidthV;
                CalcData["CalculatingActiveStateVr"].Value = activeStateV;

                double[] activeChannelsV = (double[])CalcData["CalculatingActiveChannelListVr"].Value;
                // Seven entries match one row of the table built by CalcActiveChannelResults, here
                // all NaN to mark that no channel exists.
                Utilities.AllocateArray<double>(ref activeChannelsV, 7);
                for (int i = 0; i < 7; ++i)
                     { activeChannelsV[i] = double.NaN; }
                CalcData["CalculatingActiveChannelListVr"].Value = activeChannelsV;
                return;
            }


            // Perform code domain processing
            var cdpVectorData = CalcData["normalizedCDPV"].Value as Agilent.Common.MemoryManager.ArraySegmentEx<float>;
            var cdeVectorData = CalcData["normalizedCDEV"].Value as Agilent.Common.MemoryManager.ArraySegmentEx<float>;
            if(codeOrder ==  CodeOrder.BitReverse)
            {
                Cdma1xEvRlModAccCalcResults.GenOvsfDataCompositeOn(isRelative, maxCodeL, minCodeL, numActiveChannels,
                    m_correctedActiveChannelListV, cdpVectorData, cdeVectorData, CalcData, dbOffsetIn, iqCombined);
            }
            else
            {
                Cdma1xEvRlModAccCalcResults.GenOvsfDataCompositeOff(isRelative, maxCodeL, minCodeL, numActiveChannels,
                    m_correctedActiveChannelListV, cdpVectorData, cdeVectorData, CalcData, dbOffsetIn, iqCombined);
            }
            // Runs after the generator and reads the member arrays filled by
            // updateActiveChannelStatus, not the vectors just written.
            CalcActiveChannelResults();
        }

        /// <summary>
        /// Works in two passes over the base level: first every code gets its own power and error
        /// in dB with active state 0 and width 1; then each active channel overwrites the entries
        /// it spans with its own level's values, repeated at a stride of 2^levelNumber. All five
        /// vectors then pass through BitReversedouble before being stored, so their final order
        /// differs from the working order.
        /// </summary>
        private static void GenOvsfDataCompositeOn(
            bool isRelative, 
            int baseCodeLevel,
            int minCodeLevel,
            int numActiveChannels,
            int[] activeChannelsList,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> cdpVectorData,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> cdeVectorData,
            Variables CalcData, double dbOffset, bool iqcombined)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenOvsfDataCompositeOn", "ProcUplink");            
            // Entries per code in every output vector: 1 combined, 2 separate.
            int powerCount = iqcombined ? 1 : 2;

            int baseSymbolRate = Cdma1xEvRlCommon.GetSymbolRate(baseCodeLevel);
            int baseSymbolWidth = 1;
            int numCodesAtSelectedCodeLevel = (int)Math.Pow(2,baseCodeLevel);
            double activeStateValue = 0;

            int offset = 2 * Cdma1xEvRlCommon.GetLevelOffset(minCodeLevel, baseCodeLevel);
            
            double[] codeDomainPowerV = (double[])CalcData["CalculatingCodeDomainPowerVr"].Value;
            Utilities.AllocateArray<double>(ref codeDomainPowerV, numCodesAtSelectedCodeLevel * powerCount);
            double[] codeDomainErrorV = (double[])CalcData["CalculatingCodeDomainErrorVr"].Value;
            Utilities.AllocateArray<double>(ref codeDomainErrorV, numCodesAtSelectedCodeLevel * powerCount);
            double[] symbolRateV = (double[])CalcData["CalculatingSymbolRateVr"].Value;
            Utilities.AllocateArray<double>(ref symbolRateV, numCodesAtSelectedCodeLevel * powerCount);
            double[] symbolWidthV = (double[])CalcData["CalculatingSymbolWidthVr"].Value;
            Utilities.AllocateArray<double>(ref symbolWidthV, numCodesAtSelectedCodeLevel * powerCount);
            double[] activeStateV = (double[])CalcData["CalculatingActiveStateVr"].Value;
            Utilities.AllocateArray<double>(ref activeStateV, numCodesAtSelectedCodeLevel * powerCount);
            //aggregate CDP initiation
            double refLevel = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < numCodesAtSelectedCodeLevel; i++)
            {
                //one chip CDP 
                double cdp_i = cdpVectorData[offset + 2 * i];
                // Code i's pair sits at offset + 2i (I) and offset + 2i + 1 (Q); the total sums
                // linear values before conversion, so I 0.02 and Q 0.03 give 0.05, not a sum of dB
                // values.
                double cdp_q = cdpVectorData[offset + 2 * i + 1];
                double cdp_t = cdp_i + cdp_q;

                double cdm_cdp_i = Utilities.TranslateVoltSqrToDb(cdp_i, isRelative, dbOffset, refLevel);
                double cdm_cdp_q = Utilities.TranslateVoltSqrToDb(cdp_q, isRelative, dbOffset, refLevel);
                double cdm_cdp_t = Utilities.TranslateVoltSqrToDb(cdp_t, isRelative, dbOffset, refLevel);


                // Without active channels the error data is not read, leaving error entries at
                // negative infinity.
                double cde_i = double.NaN;
                double cde_q = double.NaN;
                double cde_t = double.NaN;
                double cdm_cde_i = double.NegativeInfinity;
                double cdm_cde_q = double.NegativeInfinity;
                double cdm_cde_t = double.NegativeInfinity;
                if (numActiveChannels > 0)
                {
                    //one chip CDE 
                    cde_i = cdeVectorData[offset + 2 * i];
                    cde_q = cdeVectorData[offset + 2 * i + 1];
                    cde_t = cde_i + cde_q;

                    cdm_cde_i = Utilities.TranslateVoltSqrToDb(cde_i, isRelative, dbOffset, refLevel);
                    cdm_cde_q = Utilities.TranslateVoltSqrToDb(cde_q, isRelative, dbOffset, refLevel);
                    cdm_cde_t = Utilities.TranslateVoltSqrToDb(cde_t, isRelative, dbOffset, refLevel);
                }

                if (iqcombined)
                        {
                            codeDomainPowerV[i] = cdm_cdp_t;
                            codeDomainErrorV[i] = cdm_cde_t;
                            symbolRateV[i] = baseSymbolRate;
                            symbolWidthV[i] = baseSymbolWidth;
                            activeStateV[i] = activeStateValue;

                        }
                        else
                        {
                            codeDomainPowerV[2 * i] = cdm_cdp_i;		
                            codeDomainPowerV[2 * i + 1] = cdm_cdp_q;	
                            codeDomainErrorV[2 * i] = cdm_cde_i;		
                            codeDomainErrorV[2 * i + 1] = cdm_cde_q;	

                            symbolRateV[2 * i] = baseSymbolRate;		
                            symbolRateV[2 * i + 1] = baseSymbolRate;	
                            symbolWidthV[2 * i] = baseSymbolWidth;		
                            symbolWidthV[2 * i + 1] = baseSymbolWidth;	
                            activeStateV[2 * i] = activeStateValue;

                            activeStateV[2 * i + 1] = activeStateValue;
                        }
            }//--------------------------------------------------------------

            // aggregate CDP computation for active code channels
            for (int code_channel_count = 0; code_channel_count < numActiveChannels; code_channel_count++)
            {
                // Each channel occupies three consecutive entries: level, index at that level, and
                // IQ type.
                int levelNumber = activeChannelsList[(code_channel_count)*3];
                int levelIndex = activeChannelsList[(code_channel_count)*3+1];
                int iqType = activeChannelsList[(code_channel_count)*3+2];
                int iqTypeAdjusted = iqType > 0 ? 1 : 0;
                iqTypeAdjusted = iqcombined ? 0 : iqTypeAdjusted;   // if iq-combined, I branch to be lumped with Q branch.

                int symbolRate = Cdma1xEvRlCommon.GetSymbolRate(levelNumber);
                // Number of base-level entries this channel spans; the loop below writes that
                // many.
                int symbolWidth = Cdma1xEvRlCommon.GetSymbolWidth(baseCodeLevel, levelNumber);
                int numCodesAtLevelN = (int)Math.Pow(2.0, levelNumber);
                // Reassigned to the channel's own level block; the first pass is finished, so the
                // base offset is no longer needed.
                offset = 2 * Cdma1xEvRlCommon.GetLevelOffset(minCodeLevel, levelNumber);

                double cdm_cdp_channel_i_dbl = double.NaN;
                double cdm_cdp_channel_q_dbl = double.NaN;
                double cdm_cde_channel_i_dbl = double.NaN;
                double cdm_cde_channel_q_dbl = double.NaN;
                
                double activeStateValueI = 0.0;
                double activeStateValueQ = 0.0;
                double activeStateValueIQcomb = 0;
                if (iqType == 0)
                {
                    activeStateValueI = 1.0;
                    activeStateValueIQcomb = 1.0;
                }
                else if (iqType == 1)
                {
                    activeStateValueQ = 1.0;
                    activeStateValueIQcomb = 1.0;
                }
                else
                {
                    // No real issue using same Q and I branch data for IQ channels. (If an IQ active chl). Just that the user
                    // won't be able to distinguish between Q-chl & I-chl because it'll be IQ chl.
                    activeStateValueI = 1.0;
                    activeStateValueQ = 1.0;
                    activeStateValueIQcomb = 1.0;
                }

                // The channel's power comes from its own level block, not from the base-level
                // entries it overwrites.
                double cdp_channel_i = cdpVectorData[offset + 2 * levelIndex];
                double cdp_channel_q = cdpVectorData[offset + 2 * levelIndex + 1];
                double cdp_channel_t = cdp_channel_i + cdp_channel_q;

                cdm_cdp_channel_i_dbl = Utilities.TranslateVoltSqrToDb(cdp_channel_i, isRelative, dbOffset, refLevel);
                cdm_cdp_channel_q_dbl = Utilities.TranslateVoltSqrToDb(cdp_channel_q, isRelative, dbOffset, refLevel);
                double cdm_cdp_channel_t_dbl = Utilities.TranslateVoltSqrToDb(cdp_channel_t, isRelative, dbOffset, refLevel);


                double cde_channel_i = cdeVectorData[offset + 2 * levelIndex];
                double cde_channel_q = cdeVectorData[offset + 2 * levelIndex + 1];
                double cde_channel_t = cde_channel_i + cde_channel_q;

                cdm_cde_channel_i_dbl = Utilities.TranslateVoltSqrToDb(cde_channel_i, isRelative, dbOffset, refLevel);
                cdm_cde_channel_q_dbl = Utilities.TranslateVoltSqrToDb(cde_channel_q, isRelative, dbOffset, refLevel);
                double cdm_cde_channel_t_dbl = Utilities.TranslateVoltSqrToDb(cde_channel_t, isRelative, dbOffset, refLevel);

                // replacing active channel code pwr computation by aggregate CDP values
                double symbolRateValue = symbolRate;  //compatible for Mod Analysis 1x-EVDO
                // Spread index: kcount = nc * 2^levelNumber + levelIndex; a channel at level 2,
                // index 1 with a width of 4 writes kcount 1, 5, 9 and 13.
                for (int nc = 0; nc < symbolWidth; nc++)
                {
                    int kcount = nc * numCodesAtLevelN + levelIndex;
                    // Separate output writes only the branch or branches given by IQ type; the
                    // other branch keeps its first-pass values.
                    if (!iqcombined)
                    {
                        if (iqType == 0)
                        {
                            codeDomainPowerV[2 * kcount] = cdm_cdp_channel_i_dbl;
                            codeDomainErrorV[2 * kcount] = cdm_cde_channel_i_dbl;
                            symbolRateV[2 * kcount] = symbolRateValue;
                            symbolWidthV[2 * kcount] = symbolWidth;
                            activeStateV[2 * kcount] = activeStateValueI;

                        }
                        else if (iqType == 1)
                        {
                            codeDomainPowerV[2 * kcount + 1] = cdm_cdp_channel_q_dbl;
                            codeDomainErrorV[2 * kcount + 1] = cdm_cde_channel_q_dbl;

                            symbolRateV[2 * kcount + 1] = symbolRateValue;
                            symbolWidthV[2 * kcount + 1] = symbolWidth;

                            activeStateV[2 * kcount + 1] = activeStateValueQ;
                        }
                        else // i.e. (iqType == (int)rfPilotChannelType::rfIQ_chl)
                        {
                            codeDomainPowerV[2 * kcount] = cdm_cdp_channel_i_dbl;
                            codeDomainErrorV[2 * kcount] = cdm_cde_channel_i_dbl;
                            symbolRateV[2 * kcount] = symbolRateValue;
                            symbolWidthV[2 * kcount] = symbolWidth;
                            activeStateV[2 * kcount] = activeStateValueI;
                            codeDomainPowerV[2 * kcount + 1] = cdm_cdp_channel_q_dbl;
                            codeDomainErrorV[2 * kcount + 1] = cdm_cde_channel_q_dbl;
                            symbolRateV[2 * kcount + 1] = symbolRateValue;
                            symbolWidthV[2 * kcount + 1] = symbolWidth;
                            activeStateV[2 * kcount + 1] = activeStateValueQ;
                        }
                    }
                    else
                    {
                        // Combined output stores the summed I+Q values at kcount, whatever the IQ
                        // type.
                        codeDomainPowerV[kcount] = cdm_cdp_channel_t_dbl;
                        codeDomainErrorV[kcount] = cdm_cde_channel_t_dbl;
                        symbolRateV[kcount] = symbolRateValue;
                        symbolWidthV[kcount] = symbolWidth;
                        activeStateV[kcount] = activeStateValueIQcomb;
                    }
                }
            }//-- End active-channel ---------

            // Reordering happens only on this path; the flag 1 and iqcombined are passed unchanged
            // to each of the five calls.
            codeDomainPowerV = Cdma1xEvRlCommon.BitReversedouble(codeDomainPowerV, 1, iqcombined);
            codeDomainErrorV = Cdma1xEvRlCommon.BitReversedouble(codeDomainErrorV, 1, iqcombined);
            activeStateV = Cdma1xEvRlCommon.BitReversedouble(activeStateV, 1, iqcombined);
            symbolWidthV = Cdma1xEvRlCommon.BitReversedouble(symbolWidthV, 1, iqcombined);
            symbolRateV = Cdma1xEvRlCommon.BitReversedouble(symbolRateV, 1, iqcombined);

            //set variable back to datahub
            CalcData["CalculatingCodeDomainPowerVr"].Value = codeDomainPowerV;
            CalcData["CalculatingCodeDomainErrorVr"].Value = codeDomainErrorV;
            CalcData["CalculatingSymbolRateVr"].Value = symbolRateV;
            CalcData["CalculatingSymbolWidthVr"].Value = symbolWidthV;
            CalcData["CalculatingActiveStateVr"].Value = activeStateV;
        }

        /// <summary>
        /// Keeps natural code order. Power and error for every code come from the maxCodeLevel
        /// block only; a second pass over active channels then rewrites just symbol rate, symbol
        /// width and active state, so power and error are never replaced by channel-level values.
        /// Output length is 2^baseCodeLevel * powerCount.
        /// </summary>
        private static void GenOvsfDataCompositeOff(
            bool isRelative,
            int baseCodeLevel,
            int minCodeLevel,
            int numActiveChannels,
            int[] activeChannelsList,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> cdpVectorData,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> cdeVectorData,
            Variables CalcData,
            double dbOffset,
            bool iqcombined)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenOvsfDataCompositeOff", "ProcUplink");
            int powerCount = iqcombined ? 1 : 2;
            // Re-reads the same key that SubProcPowerAndError passes in as baseCodeLevel, so the
            // two differ only when the stored value exceeds 8.
            int maxCodeLevel = (int)CalcData["maximumCodeLevel"].Value;
            if (maxCodeLevel > 8)
            {
                // Caps the read level at 8: a stored 9 becomes 8, so 256 codes are read from the
                // level-8 block.
                maxCodeLevel = 8;
            }
            int numCodesAtSelectedCodeLevel = (int)Math.Pow(2.0, maxCodeLevel);
            int symbolRate = Cdma1xEvRlCommon.GetSymbolRate(maxCodeLevel);
            int symbolWidth = Cdma1xEvRlCommon.GetSymbolWidth(baseCodeLevel, maxCodeLevel);
            int numCodesAtLevelN = (int)Math.Pow(2.0, baseCodeLevel);

            // Start of the capped level's block in the CDP and CDE data, doubled for the I,Q pair
            // per code.
            int offset = 2 * Cdma1xEvRlCommon.GetLevelOffset(minCodeLevel, maxCodeLevel);

            double[] codeDomainPowerV = (double[])CalcData["CalculatingCodeDomainPowerVr"].Value;
            Utilities.AllocateArray<double>(ref codeDomainPowerV, numCodesAtLevelN * powerCount);
            double[] codeDomainErrorV = (double[])CalcData["CalculatingCodeDomainErrorVr"].Value;
            Utilities.AllocateArray<double>(ref codeDomainErrorV, numCodesAtLevelN * powerCount);
            double[] symbolRateV = (double[])CalcData["CalculatingSymbolRateVr"].Value;
            Utilities.AllocateArray<double>(ref symbolRateV, numCodesAtLevelN * powerCount);
            double[] symbolWidthV = (double[])CalcData["CalculatingSymbolWidthVr"].Value;
            Utilities.AllocateArray<double>(ref symbolWidthV, numCodesAtLevelN * powerCount);
            double[] activeStateV = (double[])CalcData["CalculatingActiveStateVr"].Value;
            Utilities.AllocateArray<double>(ref activeStateV, numCodesAtLevelN * powerCount);

            // Reference level passed to every dB conversion in this method.
            double refLevel = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < numCodesAtSelectedCodeLevel; i++)
            {
                int iWidth = i * symbolWidth;
                double cdp_i = cdpVectorData[offset + 2 * i];
                double cdp_q = cdpVectorData[offset + 2 * i + 1];
                double cdp_t = cdp_i + cdp_q;

                double cdm_cdp_i = Utilities.TranslateVoltSqrToDb(cdp_i, isRelative, dbOffset, refLevel);
                double cdm_cdp_q = Utilities.TranslateVoltSqrToDb(cdp_q, isRelative, dbOffset, refLevel);
                double cdm_cdp_t = Utilities.TranslateVoltSqrToDb(cdp_t, isRelative, dbOffset, refLevel);

                double cde_i = double.NaN;
                double cde_q = double.NaN;
                double cde_t = double.NaN;
                double cdm_cde_i = double.NegativeInfinity;
                double cdm_cde_q = double.NegativeInfinity;
                double cdm_cde_t = double.NegativeInfinity;
                // Without active channels the error data is not read, leaving error entries at
                // negative infinity.
                if (numActiveChannels > 0)
                {
                    cde_i = cdeVectorData[offset + 2 * i];
                    cde_q = cdeVectorData[offset + 2 * i + 1];
                    cde_t = cde_i + cde_q;

                    cdm_cde_i = Utilities.TranslateVoltSqrToDb(cde_i, isRelative, dbOffset, refLevel);
                    cdm_cde_q = Utilities.TranslateVoltSqrToDb(cde_q, isRelative, dbOffset, refLevel);
                    cdm_cde_t = Utilities.TranslateVoltSqrToDb(cde_t, isRelative, dbOffset, refLevel);
                }

                for (int j = 0; j < symbolWidth; j++)
                {
                    if (iqcombined)
                    {
                        codeDomainPowerV[i] = cdm_cdp_t;
                        codeDomainErrorV[i] = cdm_cde_t;
                        symbolRateV[i] = symbolRate;
                        symbolWidthV[i] = symbolWidth;
                        // Every code starts inactive; only the second pass sets entries to 1.
                        activeStateV[i] = 0;
                        
                    }
                    else
                    {

                        codeDomainPowerV[2 * i] = cdm_cdp_i;
                        codeDomainPowerV[2 * i + 1] = cdm_cdp_q;
                        codeDomainErrorV[2 * i] = cdm_cde_i;
                        codeDomainErrorV[2 * i + 1] = cdm_cde_q;
                        symbolRateV[2 * i] = symbolRate;
                        symbolRateV[2 * i + 1] = symbolRate;
                        symbolWidthV[2 * i] = symbolWidth;
                        symbolWidthV[2 * i + 1] = symbolWidth;
                        activeStateV[2 * i] = 0;
                        activeStateV[2 * i + 1] = 0;
                    }
                }
            }

            // Active entries are set to 1 for every channel, regardless of IQ type.
            double activeStateValue = 1.0;
            for (int code_channel_count = 0; code_channel_count < numActiveChannels; code_channel_count++)
            {
                int levelNumber = activeChannelsList[code_channel_count * 3];
                int levelIndex = activeChannelsList[code_channel_count * 3 + 1];
                int iqType = activeChannelsList[code_channel_count * 3 + 2];
                
                int symbolRate_a = Cdma1xEvRlCommon.GetSymbolRate(levelNumber);

                int symbolWidth_a = Cdma1xEvRlCommon.GetSymbolWidth(baseCodeLevel, levelNumber);
                int numCodesAtLevelN_a = (int)Math.Pow(2.0, levelNumber);
                
                double symbolRateValue = symbolRate_a;
                int iqTypeAdjusted = iqType > 0 ? 1 : 0;
                iqTypeAdjusted = iqcombined ? 0 : iqTypeAdjusted;   // if iq-combined, I branch to be lumped with Q branch.
                for (int j = 0; j < symbolWidth_a; j++)
                {
                    // Same spread pattern as the bit-reversed path: k_new = j * 2^levelNumber +
                    // levelIndex.
                    int k_new = j * numCodesAtLevelN_a + levelIndex;
                    if (iqcombined)
                    {
                        // With combined output powerCount is 1 and iqTypeAdjusted is 0, so this
                        // writes index k_new.
                        symbolRateV[powerCount * k_new + iqTypeAdjusted] = symbolRateValue;
                        activeStateV[powerCount * k_new + iqTypeAdjusted] = activeStateValue;
                        symbolWidthV[powerCount * k_new + iqTypeAdjusted] = symbolWidth_a;
                    }
                    else if (iqType == 0)
                    {
                        symbolRateV[2 * k_new] = symbolRateValue;
                        activeStateV[2 * k_new] = activeStateValue;
                        symbolWidthV[2 * k_new] = symbolWidth_a;
                    }
                    else if (iqType == 1)
                    {
                        symbolRateV[2 * k_new + 1] = symbolRateValue;
                        activeStateV[2 * k_new + 1] = activeStateValue;
                        symbolWidthV[2 * k_new + 1] = symbolWidth_a;
                    }
                    else // i.e. (iqType == rfIQ_chl)
                    {
                        symbolRateV[2 * k_new] = symbolRateValue;
                        activeStateV[2 * k_new] = activeStateValue;
                        symbolWidthV[2 * k_new] = symbolWidth_a;
                        symbolRateV[2 * k_new + 1] = symbolRateValue;
                        activeStateV[2 * k_new + 1] = activeStateValue;
                        symbolWidthV[2 * k_new + 1] = symbolWidth_a;
                    }
                }
            }

            // Vectors are stored in natural order, without any reordering.
            CalcData["CalculatingCodeDomainPowerVr"].Value = codeDomainPowerV;
            CalcData["CalculatingCodeDomainErrorVr"].Value = codeDomainErrorV;
            CalcData["CalculatingSymbolRateVr"].Value = symbolRateV;
            CalcData["CalculatingSymbolWidthVr"].Value = symbolWidthV;
            CalcData["CalculatingActiveStateVr"].Value = activeStateV;
        }

        /// <summary>
        /// Update the active channels vector with the new one
        /// </summary>
        private void CalcActiveChannelResults()
        {
            // Seven columns per channel: level, index, IQ type, power in dB, error in dB, time
            // offset, phase offset; three channels give 21 entries with row 2 starting at 14. An
            // existing array is reused only when its length matches exactly.
            double[] activeChannelsV = (double[])m_calcData["CalculatingActiveChannelListVr"].Value;
            if (activeChannelsV == null || activeChannelsV.Length != 7 * m_numActiveChannels)
            {
                activeChannelsV = new double[7 * m_numActiveChannels];
            }
            for (int i = 0; i < m_numActiveChannels; i++)
            {
                int levelN = m_activeCodeLevel[i];
                double levelI = m_activeCodeIndex[i];
                double levelIQ = m_activeCodeIQ[i];
                activeChannelsV[i * 7] = levelN;
                activeChannelsV[i * 7 + 1] = levelI;
                activeChannelsV[i * 7 + 2] = levelIQ;
                // Power and error are read straight from the normalized data using the corrected
                // level and index, not from the generated vectors.
                activeChannelsV[i * 7 + 3] = getSlotCdpOrCde(true, levelN, (int)levelI, m_activeCodeIQ[i]);
                activeChannelsV[i * 7 + 4] = getSlotCdpOrCde(false, levelN, (int)levelI, m_activeCodeIQ[i]);
                // Time and phase offsets are NaN unless the multi-channel estimator was enabled.
                activeChannelsV[i * 7 + 5] = m_activeCodeTimeOffset[i]; 
                activeChannelsV[i * 7 + 6] = m_activeCodePhaseOffset[i]; 
            }
            m_calcData["CalculatingActiveChannelListVr"].Value = activeChannelsV;

        }

        private void updateActiveChannelStatus(int minCodeL, int maxCodeL, bool needChbyChTimingAndPhase)
        {
            // Convert the verifier way of representing active channels to the old UL way of representing active channels
            float[] verifierActiveChannelList = (float[])m_calcData["activeChannelListV"].Value;
            AssertUtil.DebugAssert(this.Name, verifierActiveChannelList != null, "updateActiveChannelStatus 1 fail");
            AssertUtil.DebugAssert(this.Name, verifierActiveChannelList.Length % 3 == 0, "updateActiveChannelStatus 2 fail");
            // Integer division drops any partial triple; in debug builds the assertion above flags
            // such a length.
            m_numActiveChannels = verifierActiveChannelList.Length / 3;
            m_numActiveChannelsReal = 0;
            m_numActiveChannelsImag = 0;

            float[] verifierModFormatList = (float[])m_calcData["modFormatListV"].Value;
            int numCodesInVref = 0;
            for (int l = minCodeL; l <= maxCodeL; l++)
                numCodesInVref += (int)Math.Pow(2.0, l);
            numCodesInVref *= 2; // for I and Q

            AssertUtil.DebugAssert(this.Name, verifierModFormatList != null, "updateActiveChannelStatus 3 fail");
            AssertUtil.DebugAssert(this.Name, verifierModFormatList.Length == numCodesInVref, "updateActiveChannelStatus 3.5 fail");
            // Four ints per channel in 2048 entries, room for the same 512 channels as the member
            // arrays.
            int[] vActiveChIQMod = new int[Cdma1xEvRlModAccCalcResults.NUM_OF_CHIPS_IN_SLOT];
            for (int i = 0; i < m_numActiveChannels; i++)
            {
                vActiveChIQMod[i * 4 + 0] = (int)verifierActiveChannelList[i * 3 + 0];
                vActiveChIQMod[i * 4 + 1] = (int)verifierActiveChannelList[i * 3 + 1];
                vActiveChIQMod[i * 4 + 2] = (int)verifierActiveChannelList[i * 3 + 2];
                //Determine modulation format from the mod format list of the code channel
                int temp = vActiveChIQMod[i * 4 + 0];
                int index = vActiveChIQMod[i * 4 + 1];
                AssertUtil.DebugAssert(this.Name, temp >= minCodeL && temp <= maxCodeL, "updateActiveChannelStatus 4 fail");
                AssertUtil.DebugAssert(this.Name, index >= 0 && index < (int)Math.Pow(2.0, temp), "updateActiveChannelStatus 5 fail");
                // Counts codes on levels below the channel's own; with minCodeL 2, a channel at
                // level 4 index 3 has 12 codes before it, offsetCDP 24, indexI 30 and indexQ 31.
                int numCodesFromLevelZero = 0;
                for (int nc = minCodeL; nc < temp; nc++)
                {
                    int numCodesAtLevelN = (int)Math.Pow(2.0, nc);
                    numCodesFromLevelZero += numCodesAtLevelN;
                }
                int offsetCDP = 2 * numCodesFromLevelZero;
                int indexI   = offsetCDP + 2 * index;
                int indexQ = offsetCDP + 2 * index + 1;
                int I_mode = (int)verifierModFormatList[indexI];
                int Q_mode = (int)verifierModFormatList[indexQ];
                int IQType = vActiveChIQMod[i * 4 + 2];
                switch (IQType)
                {
                    default:
                        break;
                    case 0:
                        vActiveChIQMod[i * 4 + 3] = I_mode;
                        if (I_mode == 20 || I_mode == 22)
                            vActiveChIQMod[i * 4 + 2] = 2;
                        break;
                    case 1:
                        vActiveChIQMod[i * 4 + 3] = Q_mode;
                        break;
                    case 2:
                        vActiveChIQMod[i * 4 + 3] = I_mode;
                        break;
                }
            }
            // Counted after the switch, so channels promoted to type 2 add to both counts.
            for (int i = 0; i < m_numActiveChannels; i++)
            {
                switch (vActiveChIQMod[i * 4 + 2])
                {
                    default:
                        break;
                    case 0:
                        m_numActiveChannelsReal++;
                        break;
                    case 1:
                        m_numActiveChannelsImag++;
                        break;
                    case 2:
                        m_numActiveChannelsReal++;
                        m_numActiveChannelsImag++;
                        break;
                }
            }
            if (maxCodeL == 4)
            {
                bool codeChannel1_4vIfound = false;
                int codeChannel1_4vIindex = 0;
                bool codeChannel1_4vQfound = false;
                int codeChannel1_4vQindex = 0;
                for (int i = 0; i < m_numActiveChannels; i++)
                {
                    int codeLevel = vActiveChIQMod[i * 4 + 0];
                    int codeIndex = vActiveChIQMod[i * 4 + 1];
                    int IQType = vActiveChIQMod[i * 4 + 2];
                    if ((codeLevel == 4) && (codeIndex == 4) && (IQType == 0))
                    {
                        codeChannel1_4vIfound = true;
                        codeChannel1_4vIindex = i;
                    }
                    else if ((codeLevel == 4) && (codeIndex == 12) && (IQType == 0))
                    {
                        codeChannel1_4vQfound = true;
                        codeChannel1_4vQindex = i;
                    }
                }
                //If both 4vI and 4vQ channels with code level 4 found, code channel data don't need to be
                //swapped; otherwise they need to be swapped
                if (codeChannel1_4vIfound && !codeChannel1_4vQfound)
                {
                    vActiveChIQMod[codeChannel1_4vIindex * 4 + 0] = 3;
                    vActiveChIQMod[codeChannel1_4vIindex * 4 + 1] = 4;
                }
                else if (!codeChannel1_4vIfound && codeChannel1_4vQfound)
                {
                    vActiveChIQMod[codeChannel1_4vQindex * 4 + 0] = 3;
                    vActiveChIQMod[codeChannel1_4vQindex * 4 + 1] = 4;
                }
            }
            else
            {
                bool codeChannel1_8vIfound = false;
                int codeChannel1_8vIindex = 0;
                bool codeChannel1_8vQfound = false;
                int codeChannel1_8vQindex = 0;
                bool codeChannel2_8vIfound = false;
                int codeChannel2_8vIindex = 0;
                bool codeChannel2_8vQfound = false;
                int codeChannel2_8vQindex = 0;
                bool codeChannel3_8vIfound = false;
                int codeChannel3_8vIindex = 0;
                bool codeChannel3_8vQfound = false;
                int codeChannel3_8vQindex = 0;
                for (int i = 0; i < m_numActiveChannels; i++)
                {
                    int codeLevel = vActiveChIQMod[i * 4 + 0];
                    int codeIndex = vActiveChIQMod[i * 4 + 1];
                    int IQType = vActiveChIQMod[i * 4 + 2];
                    if ((codeLevel == 5) && (codeIndex == 0) && (IQType == 0))
                    {
                        codeChannel1_8vIfound = true;
                        codeChannel1_8vIindex = i;
                    }
                    if ((codeLevel == 5) && (codeIndex == 16) && (IQType == 0))
                    {
                        codeChannel1_8vQfound = true;
                        codeChannel1_8vQindex = i;
                    }
                    if ((codeLevel == 5) && (codeIndex == 8) && (IQType == 1))
                    {
                        codeChannel2_8vIfound = true;
                        codeChannel2_8vIindex = i;
                    }
                    if ((codeLevel == 5) && (codeIndex == 24) && (IQType == 1))
                    {
                        codeChannel2_8vQfound = true;
                        codeChannel2_8vQindex = i;
                    }
                    if ((codeLevel == 5) && (codeIndex == 4) && (IQType == 0))
                    {
                        codeChannel3_8vIfound = true;
                        codeChannel3_8vIindex = i;
                    }
                    if ((codeLevel == 5) && (codeIndex == 20) && (IQType == 0))
                    {
                        codeChannel3_8vQfound = true;
                        codeChannel3_8vQindex = i;
                    }
                }
                //If both 8vI and 8vQ channels with code level 5, index 0 found, code channel data don't need to be
                //swapped; otherwise they need to be swapped
                if (codeChannel1_8vIfound && !codeChannel1_8vQfound)
                {
                    vActiveChIQMod[codeChannel1_8vIindex * 4 + 0] = 4;
                    vActiveChIQMod[codeChannel1_8vIindex * 4 + 1] = 0;
                }
                else if (!codeChannel1_8vIfound && codeChannel1_8vQfound)
                {
                    vActiveChIQMod[codeChannel1_8vQindex * 4 + 0] = 4;
                    vActiveChIQMod[codeChannel1_8vQindex * 4 + 1] = 0;
                }
                if (codeChannel2_8vIfound && !codeChannel2_8vQfound)
                {
                    vActiveChIQMod[codeChannel2_8vIindex * 4 + 0] = 4;
                    vActiveChIQMod[codeChannel2_8vIindex * 4 + 1] = 8;
                }
                else if (!codeChannel2_8vIfound && codeChannel2_8vQfound)
                {
                    vActiveChIQMod[codeChannel2_8vQindex * 4 + 0] = 4;
                    vActiveChIQMod[codeChannel2_8vQindex * 4 + 1] = 8;
                }
                if (codeChannel3_8vIfound && !codeChannel3_8vQfound)
                {
                    vActiveChIQMod[codeChannel3_8vIindex * 4 + 0] = 4;
                    vActiveChIQMod[codeChannel3_8vIindex * 4 + 1] = 4;
                }
                else if (!codeChannel3_8vIfound && codeChannel3_8vQfound)
                {
                    vActiveChIQMod[codeChannel3_8vQindex * 4 + 0] = 4;
                    vActiveChIQMod[codeChannel3_8vQindex * 4 + 1] = 4;
                }
            }
            // Only the first three columns are copied; entries past m_numActiveChannels keep
            // whatever an earlier run left there.
            for (int j = 0; j < m_numActiveChannels; j++)
            {
                m_correctedActiveChannelListV[j * 3 + 0] = vActiveChIQMod[j * 4 + 0];
                m_correctedActiveChannelListV[j * 3 + 1] = vActiveChIQMod[j * 4 + 1];
                m_correctedActiveChannelListV[j * 3 + 2] = vActiveChIQMod[j * 4 + 2];
            }
            // Position j in each of these arrays refers to the same channel as row j of the
            // corrected list.
            for (int j = 0; j < m_numActiveChannels; j++)
            {
                m_activeCodeLevel[j] = vActiveChIQMod[j * 4 + 0];
                m_activeCodeIndex[j] = vActiveChIQMod[j * 4 + 1];
                m_activeCodeIQ[j] = vActiveChIQMod[j * 4 + 2];
                m_activeCodeModFormat[j] = vActiveChIQMod[j * 4 + 3];
            }
            if (needChbyChTimingAndPhase)
            {
                // Both lists must hold exactly one value per channel, in the same order as the
                // active channel list.
                float[] activeChannelTauV = (float[])m_calcData["activeChannelTauV"].Value;
                AssertUtil.DebugAssert(this.Name, activeChannelTauV != null, "updateActiveChannelStatus 6 fail");
                AssertUtil.DebugAssert(this.Name, activeChannelTauV.Length == m_numActiveChannels, "updateActiveChannelStatus 7 fail");
                float[] activeChannelThetaV = (float[])m_calcData["activeChannelThetaV"].Value;
                AssertUtil.DebugAssert(this.Name, activeChannelThetaV != null, "updateActiveChannelStatus 8 fail");
                AssertUtil.DebugAssert(this.Name, activeChannelThetaV.Length == m_numActiveChannels, "updateActiveChannelStatus 9 fail");
                for (int i = 0; i < m_numActiveChannels; i++)
                {
                    m_activeCodeTimeOffset[i] = activeChannelTauV[i];
                    m_activeCodePhaseOffset[i] = activeChannelThetaV[i];
                }
            }
            else
            {
                for (int i = 0; i < m_numActiveChannels; i++)
                {
                    // NaN flows unchanged into the time and phase columns of the active channel
                    // table.
                    m_activeCodeTimeOffset[i] = double.NaN;
                    m_activeCodePhaseOffset[i] = double.NaN;
                }
            }
        }
        

        /// <summary>
        /// Returns a channel's value in dB from the normalized power (requestCDP true) or error
        /// data: axis 0 reads I, 1 reads Q, 2 sums both in linear form before conversion (I 0.01
        /// and Q 0.02 give 0.03), and any other axis gives NaN.
        /// </summary>
        private double getSlotCdpOrCde(bool requestCDP, int depth, int index, int axis)
        {
            double retVal = 0.0;
            //--- compute offset in CDP or Error
            int evdo_min_code_level = (int)m_calcData["minimumCodeLevel"].Value;
            int offset = 2 * Cdma1xEvRlCommon.GetLevelOffset(evdo_min_code_level, depth);
            //--------------
            Agilent.Common.MemoryManager.ArraySegmentEx<float> cdpVector;
            if (requestCDP)
            {
                cdpVector = m_calcData["normalizedCDPV"].Value as Agilent.Common.MemoryManager.ArraySegmentEx<float>;
            }
            else
            {
                cdpVector = m_calcData["normalizedCDEV"].Value as Agilent.Common.MemoryManager.ArraySegmentEx<float>;
            }
            // An empty segment gives NaN instead of an index outside its bounds.
            if(cdpVector.Length == 0)
            {
                retVal =  double.NaN;
            }
            else
            {
                switch (axis)
                {
                    case 0: retVal = cdpVector[offset + 2 * index]; break;//I Axis
                    case 1: retVal = cdpVector[offset + 2 * index + 1]; break;//Q Axis
                    case 2: retVal = cdpVector[offset + 2 * index] + cdpVector[offset + 2 * index + 1]; break;
                    default: retVal = double.NaN; break;
                }
            }

            // NaN skips conversion; otherwise the conversion is relative with a zero offset and no
            // reference level, unlike the generators, which also pass refLevel.
            retVal = double.IsNaN(retVal) ? double.NaN : Utilities.TranslateVoltSqrToDb(retVal, true, 0);

            return retVal;
        }
    }
}
