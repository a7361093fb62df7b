/*
 * Turns per-slot demodulation results for a forward-link signal into named scalar, trace and table
 * variables in a shared IVariables store. Callers first run FirstSlotResult, which acts only on
 * slot index 0 and sets the RMS pilot magnitude that later scales the IQ decision-point traces.
 * They then run Execute for scalars alone, or ExecuteSlot for scalars plus traces. Each run
 * rereads eleven per-burst hashtables and the sub-type from the store. A burst whose measured flag
 * is false gets sentinels: negative infinity, Int32.MinValue, 1.0 for denominators, and null,
 * empty or zeroed vectors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.EVDO;
using Agilent.SA.Utils;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// Every input and output goes through m_CalcData keys, and values are read with direct casts,
    /// so a value of another type makes the cast throw. Several pieces of state carry across calls:
    /// the normalization factor, the burst tables, the sub-type, and the active-channel arrays.
    /// CalcCdpcdeTraceResults writes those arrays and CreateSlotActiveChannelList reads them.
    /// </summary>
    public class CalcResultsRhoCdma1xev
    {
        // to make code look shorter
        class NameInternal
        {
            /// <summary>
            /// Key suffixes for the five per-burst vectors. A full key is a burst prefix such as
            /// Pilot, Mac, Data, Preamble, Overall1 or Overall2 followed by one of these.
            /// PutResultsIntoVariable and PutInvalidValueToVector build the same keys from literal
            /// text of identical spelling.
            /// </summary>
            public const string GlobalEvmv = "GlobalEVMV";
            public const string GlobalMagnitudeErrorV = "GlobalMagnitudeErrorV";
            public const string GlobalPhaseErrorV = "GlobalPhaseErrorV";
            public const string GlobalDecisionPointV = "GlobalDecisionPointV";
            public const string GlobalDescrambledDecisionPointV = "GlobalDescrambledDecisionPointV";
        }

        /// <summary>
        /// Integer codes published in DataModFormatSr. CalculateSlotScalarResults maps the raw
        /// modulation value in modFormatListV[0] onto these, and any value it does not match
        /// becomes MOD_SCHEME_NOT_SPECIFIED.
        /// </summary>
        private enum ModFormatTypeEnum
        {
            /// <summary>
            /// QPSK (2 bits)
            /// </summary>
            QPSK = 1,

            /// <summary>
            /// 8PSK (3 bits)
            /// </summary>
            PSK8 = 2,

            /// <summary>
            /// 16QAM (4 bits)
            /// </summary>
            QAM16 = 3,

            /// <summary>
            /// 64QAM (6 bits)
            /// </summary>
            QAM64 = 4,

            /// <summary>
            /// Modulation Scheme is not able to specified
            /// </summary>
            MOD_SCHEME_NOT_SPECIFIED = -999
        };

        //memeber variables
        private double m_RmsMagDescrambledChips = 1.0;
        /// <summary>
        /// Shared variable store that every method reads and writes, and the only route for inputs
        /// and results. m_RmsMagDescrambledChips starts at 1.0, so trace normalization divides by
        /// one until FirstSlotResult has measured the pilot RMS magnitude.
        /// </summary>
        private IVariables m_CalcData;

        // slot results
        private Hashtable m_SlotResultsPilot;
        /// <summary>
        /// Burst result tables fetched by Execute and ExecuteSlot, and the pilot table also by
        /// FirstSlotResult. Keys such as globalRmsEVM, unnormalizedCDPV or activeChannelListV are
        /// unboxed directly. Each table must therefore hold those entries with the expected types
        /// whenever its burst is flagged as measured.
        /// </summary>
        private Hashtable m_SlotResultsMac;
        private Hashtable m_SlotResultsDataWithOutPramble;
        private Hashtable m_SlotResultsDataWithPramble;
        private Hashtable m_SlotResultsPreamble;
        private Hashtable m_SlotResultsOverall1;
        private Hashtable m_SlotResultsOverall2;
        // multichannel estimator
        private Hashtable m_SlotResultsMcePilot;
        /// <summary>
        /// Multichannel-estimator tables. Only their activeChannelTauV and activeChannelThetaV
        /// arrays are read: for channel timing and phase spreads, and, when
        /// useMultiChannelEstimator is set, for the offsets in the active channel lists.
        /// </summary>
        private Hashtable m_SlotResultsMceMac;
        private Hashtable m_SlotResultsMceData;
        private Hashtable m_SlotResultsMcePreamble;

        //member variables to help create cde vectors with CdResultAnalyzer class
        private double[] m_VresSlotCdpActChListPilot = new double[0];
        /// <summary>
        /// CDP and CDE values per Walsh position for each burst. CalcCdpcdeTraceResults replaces
        /// them on every trace pass, and CreateSlotActiveChannelList then indexes them with
        /// cdpIndex. They start empty, so that CDP/CDE pass must run before any list is built.
        /// </summary>
        private double[] m_VresSlotCdeActChListPilot = new double[0];
        private double[] m_VresSlotCdpActChListMac = new double[0];
        private double[] m_VresSlotCdeActChListMac = new double[0];
        private double[] m_VresSlotCdpActChListData = new double[0];
        private double[] m_VresSlotCdeActChListData = new double[0];
        private double[] m_VresSlotCdpActChListPreamble = new double[0];
        private double[] m_VresSlotCdeActChListPreamble = new double[0];

        // member variables: CDE stats results
        private EvdoCdpResultStats m_EvdoCdeResultSlotPilot;
        private EvdoCdpResultStats m_EvdoCdeResultSlotMac;
        private EvdoCdpResultStats m_EvdoCdeResultSlotData;
        private EvdoCdpResultStats m_EvdoCdeResultSlotPreamble;
        // member variables: CDP results
        private EvdoCdpResultStats m_EvdoCdpResultSlotPilot;
        /// <summary>
        /// CDP statistics per burst. Only the MAC and data objects receive results: the MAC maximum
        /// inactive power, and the data maximum and minimum active power, each with its averaging
        /// traces. The pilot and preamble objects are only cleared and initialized.
        /// </summary>
        private EvdoCdpResultStats m_EvdoCdpResultSlotMac;
        private EvdoCdpResultStats m_EvdoCdpResultSlotData;
        private EvdoCdpResultStats m_EvdoCdpResultSlotPreamble;

        //Fwd sub type
        private int m_SubType;

        //constructor
        public CalcResultsRhoCdma1xev(IVariables calcData)
        {
            // The store is held by reference, so results written later are seen by everything
            // sharing it. The eight statistics objects are created once here and reused for every
            // slot rather than allocated per pass.
            m_CalcData = calcData;

            //allocate EVDOCdpResultsTraceStats
            m_EvdoCdeResultSlotPilot = new EvdoCdpResultStats();
            m_EvdoCdeResultSlotMac = new EvdoCdpResultStats();
            m_EvdoCdeResultSlotData = new EvdoCdpResultStats();
            m_EvdoCdeResultSlotPreamble = new EvdoCdpResultStats();
            m_EvdoCdpResultSlotPilot = new EvdoCdpResultStats();
            m_EvdoCdpResultSlotMac = new EvdoCdpResultStats();
            m_EvdoCdpResultSlotData = new EvdoCdpResultStats();
            m_EvdoCdpResultSlotPreamble = new EvdoCdpResultStats();
        }

        // save the first pcg index etc. for the first slot only
        public void FirstSlotResult()
        {
            // Only the first evaluated slot (evmSlotIndex 0) sets the per-capture values. Later
            // slots return at once, keeping the normalization factor, first PCG index and capture
            // traces from that slot.
            int evmSlot = (int)m_CalcData["evmSlotIndex"].Value;
            if (evmSlot != 0)
                return;

            // With a measured pilot, CalculateIqNormalilzeFactor must run before
            // CalculateChipPowerVectorByMeasOffset. It copies the descrambled pilot chips into
            // DescrambledIqTraceForCaptureLengthV, which is the trace the chip power loop reads.
            if ((bool)m_CalcData["PilotMeasured"].Value != false)
            {
                m_SlotResultsPilot = (Hashtable)m_CalcData["Pilot Results"].Value;
                int firstPCGIndex = (int)m_SlotResultsPilot["firstPcgIndex"];
                m_CalcData["PilotFirstPcgIndexSr"].Value = firstPCGIndex;
                CalculateIqNormalilzeFactor();
                CalculateChipPowerVectorByMeasOffset();
            }
            else
            {
                // Without a pilot, the first PCG index gets Int32.MinValue and the published RMS
                // factor is set to 1.0. Both capture-length traces are resized to zero and written
                // back, so nothing from an earlier capture remains. The field
                // m_RmsMagDescrambledChips itself is not changed here.
                m_CalcData["PilotFirstPcgIndexSr"].Value = Int32.MinValue;
                m_CalcData["RmsMagDescrambledChipsSr"].Value = 1.0;
                {
                    var traceValueV = m_CalcData["DescrambledIqTraceForCaptureLengthV"].Value as ArraySegmentEx<float>;
                    traceValueV.Resize(0);
                    m_CalcData["DescrambledIqTraceForCaptureLengthV"].Value = traceValueV;
                }
                {
                    var traceValueV = m_CalcData["ChipPowerTraceV"].Value as ArraySegmentEx<float>;
                    traceValueV.Resize(0);
                    m_CalcData["ChipPowerTraceV"].Value = traceValueV;
                }
            }
        }

        /// <summary>
        /// Scalar-only pass. It loads every burst table and the sub-type, then computes the scalar
        /// results; trace vectors, CDP/CDE traces and active channel lists keep whatever they held
        /// before.
        /// </summary>
        public void Execute()
        {
            // All eleven tables are refetched on every call so the pass works on the tables
            // currently in the store. The sub-type read below must be in place before
            // CalculateSlotScalarResults, whose InitCdpResultAnalyzerForSlot and GetCodeLevel
            // calls branch on it.
            m_SlotResultsPilot = (Hashtable)m_CalcData["Pilot Results"].Value;
            m_SlotResultsMac = (Hashtable)m_CalcData["Mac Results"].Value;
            m_SlotResultsDataWithOutPramble = (Hashtable)m_CalcData["Data wop Results"].Value;
            m_SlotResultsDataWithPramble = (Hashtable)m_CalcData["Data wp Results"].Value;
            m_SlotResultsPreamble = (Hashtable)m_CalcData["Preamble Results"].Value;
            m_SlotResultsOverall1 = (Hashtable)m_CalcData["Overall1 Results"].Value;
            m_SlotResultsOverall2 = (Hashtable)m_CalcData["Overall2 Results"].Value;
            m_SlotResultsMcePilot = (Hashtable)m_CalcData["MCE Pilot Results"].Value;
            m_SlotResultsMceMac = (Hashtable)m_CalcData["MCE Mac Results"].Value;
            m_SlotResultsMceData = (Hashtable)m_CalcData["MCE Data Results"].Value;
            m_SlotResultsMcePreamble = (Hashtable)m_CalcData["MCE Preamble Results"].Value;
            m_SubType = (int)m_CalcData["EVDODownSubtype"].Value;
            
            CalculateSlotScalarResults();
        }//Execute

        /// <summary>
        /// Full per-slot pass: the same loading as Execute, then scalars, then traces.
        /// </summary>
        public void ExecuteSlot()
        {
            // The trace pass reads m_SubType in ProcessSlotCdpResults and m_RmsMagDescrambledChips
            // from FirstSlotResult. Both values must be current before CalculateSlotTraceResults
            // runs.
            m_SubType = (int)m_CalcData["EVDODownSubtype"].Value;
            m_SlotResultsPilot = (Hashtable)m_CalcData["Pilot Results"].Value;
            m_SlotResultsMac = (Hashtable)m_CalcData["Mac Results"].Value;
            m_SlotResultsDataWithOutPramble = (Hashtable)m_CalcData["Data wop Results"].Value;
            m_SlotResultsDataWithPramble = (Hashtable)m_CalcData["Data wp Results"].Value;
            m_SlotResultsPreamble = (Hashtable)m_CalcData["Preamble Results"].Value;
            m_SlotResultsOverall1 = (Hashtable)m_CalcData["Overall1 Results"].Value;
            m_SlotResultsOverall2 = (Hashtable)m_CalcData["Overall2 Results"].Value;
            m_SlotResultsMcePilot = (Hashtable)m_CalcData["MCE Pilot Results"].Value;
            m_SlotResultsMceMac = (Hashtable)m_CalcData["MCE Mac Results"].Value;
            m_SlotResultsMceData = (Hashtable)m_CalcData["MCE Data Results"].Value;
            m_SlotResultsMcePreamble = (Hashtable)m_CalcData["MCE Preamble Results"].Value;

            CalculateSlotScalarResults();
            CalculateSlotTraceResults();
        }//ExecuteSlot

        private void CalculateIqNormalilzeFactor()
        {
            var pilotDescrambeledChipV = m_SlotResultsPilot["descrambledChipV"] as ArraySegmentEx<float>;
            var waveform = m_CalcData["DescrambledIqTraceForCaptureLengthV"].Value as ArraySegmentEx<float>;

            //have 2 overlaps (pilot, mac, overlap, data, preamble, overlap...)
            //This only works when same data are deinterleaved more than once
            //This is not a general way
            int[] pilotBurstStartIndexInChipV = new int[2 * (int)m_CalcData["totalNumSlots"].Value];    //two bursts per slot
            int[] pilotBurstLengthInChipV = new int[2 * (int)m_CalcData["totalNumSlots"].Value];        //two bursts per slot

            int calNumSlots = (int)m_CalcData["totalNumSlots"].Value;
            int calcNumBursts = calNumSlots * 2; //have 2 overlaps (pilot, mac, overlap, data, preamble, overlap...)
            for (int i = 0; i < calNumSlots; i++)
            {
                // Each 2048-chip slot gets two 96-chip pilot windows, one per half slot, each
                // starting 464 chips into its half. For slot index 1 the windows start at 2048+464
                // = 2512 and 2048+1024+464 = 3536, covering chips 2512..2607 and 3536..3631.
                pilotBurstStartIndexInChipV[2 * i + 0] = (i * 2048 + 400 + 64);
                pilotBurstLengthInChipV[2 * i + 0] = (96);

                pilotBurstStartIndexInChipV[2 * i + 1] = (i * 2048 + 2048 / 2 + 400 + 64);
                pilotBurstLengthInChipV[2 * i + 1] = (96);
            }

            // CalcTraceRmsMag skips any window that runs past the end of the trace and returns -1
            // when none fits. A capture shorter than the first window, 560 chips, therefore yields
            // -1 as the factor.
            m_RmsMagDescrambledChips = CalcTraceRmsMag(
                pilotDescrambeledChipV,
                pilotBurstStartIndexInChipV, pilotBurstLengthInChipV, calcNumBursts);

            m_CalcData["RmsMagDescrambledChipsSr"].Value = m_RmsMagDescrambledChips;

            // The copy follows the RMS step, which reads the same source. The copied trace is
            // written back to the store so CalculateChipPowerVectorByMeasOffset reads these chips.
            pilotDescrambeledChipV.CopyTo(waveform);
            m_CalcData["DescrambledIqTraceForCaptureLengthV"].Value = waveform;
        }

        // Calculate the chip power vector from IQ trace by applying the measurement offset.
        // The power result then can be plotted on chip power metrics as a function of Walsh Space. 
        // The chip power vector assumes lca distance is zero ==> 
        // so that the chip power must be multiplied by the lca ratio before showing on the UI.
        private void CalculateChipPowerVectorByMeasOffset()
        {
            // fixed chip length in a EVDO slot: Demodulated chip = 2048
            int chipLen = 2048;
            // Produces one slot of per-chip power, I*I + Q*Q, from the capture-length IQ trace.
            // The slot is chosen by MeasOffset, so the power trace covers that slot rather than
            // always the first.
            int numSlots = (int)m_CalcData["totalNumSlots"].Value;
            int chipNumTotal = chipLen * numSlots;

            var signalIqV = m_CalcData["DescrambledIqTraceForCaptureLengthV"].Value as ArraySegmentEx<float>;
            var chipPowerTraceV = m_CalcData["ChipPowerTraceV"].Value as ArraySegmentEx<float>;

            // The length counts complex chips, half the float count. Fewer than 2048 chips means
            // there is no full slot, and the power trace is emptied instead of filled.
            int traceLen = signalIqV.Length/2; // not the fixed chip length 
            if (traceLen >= 2048)
            {
                // This check is debug-only and does not stop the loop. The loop reads floats
                // 2*(2048*MeasOffset) through 2*(2048*MeasOffset+2047)+1, so MeasOffset must be
                // below the number of slots the trace actually holds.
                AssertUtil.DebugAssert(
                    "CalcResultsRhoCdma1xev",
                    traceLen >= chipNumTotal,
                    "Calculate chip power error",
                    "");
                chipPowerTraceV.Resize(2048); // entire demond EVDO slot 2048 chips.
                int measOffest = (int)m_CalcData["MeasOffset"].Value; 
                // check the exteme boundary in calculation!
                int indexStart = chipLen*measOffest;
                // Example with MeasOffset 2: indexStart is 4096, so chip 0 reads floats 8192 and
                // 8193, and chip 2047 reads floats 12286 and 12287.
                for (int thisChip = 0; thisChip < 2048; thisChip++)
                {
                    // get IQ trace
                    float ival, qval;
                    ival = signalIqV[2*(thisChip + indexStart) + 0];
                    qval = signalIqV[2*(thisChip + indexStart) + 1];
                    chipPowerTraceV[thisChip] = ival*ival + qval*qval;
                }//for
            }//if
            else
            {
                chipPowerTraceV.Resize(0);
            }
            m_CalcData["ChipPowerTraceV"].Value = chipPowerTraceV;

        } // CalculateChipPowerVectorByMeasOffset()
        

        // The caculation is for results over the entire slot
        private void CalculateSlotScalarResults()
        {
            // temp var
            float chipRate;
            double timeOffset = 0.0;

            // Denominators default to 1.0, and a table value of 0.0 is replaced by 1.0 before
            // publishing. The published rho numerator-over-denominator pairs therefore never carry
            // a zero denominator.
            double globalRhoDenominator = 1.0;
            double cdeDenominator = 1.0;

            // Outputs of the statistics objects. They start at zero, and each use below follows a
            // call that assigns them.
            double peakCde = 0.0;
            int peakCdeCodeIndex = 0;
            int peakCdeCodeLevel = 0;
            int peakCdeAxis = 0;

            double maxInactivePower = 0.0;
            int maxInactivePowerIndex = 0;
            int maxInactivePowerLevel = 0;
            int maxInactivePowerAxis = 0;

            double maxActivePower = 0.0;
            int maxActivePowerIndex = 0;
            int maxActivePowerLevel = 0;
            int maxActivePowerAxis = 0;
            double minActivePower = 0.0;
            int minActivePowerIndex = 0;
            int minActivePowerLevel = 0;
            int minActivePowerAxis = 0;

            float[] cdpForPower;
            float[] cdpForCde;
            float[] cdeDenominatorVal;
            int codeLevel;
            int targetCodeLevel;
            int minCodeLevel;
            int maxCodeLevel;

            double totalPowerInDbm;
            double totalCapPower;
            // Stays 0.0 unless the pilot branch runs. The overall total power is derived from it,
            // so with overall measured but pilot not, the overall power is computed from 0.0.
            double pilotTotalPowerInMw = 0.0;

            // result field chosee
            InitCdpResultAnalyzerForSlot();

            // ****** pilot 
            // caculate scalar result variables
            if ((bool)m_CalcData["PilotMeasured"].Value != false)
            {
                float pilotTotalPower;
                double resultTimeOffset;

                // logPower(in dbm) = 10 * log10(x * pow(10, 0.1 * (resultsPilot["totalPowerInThisSlotInDBm"] - 30))
                pilotTotalPower = (float)m_SlotResultsPilot["totalPowerInThisSlotInDBm"];
                // Converts the pilot slot power from dBm and scales it by 100; the result feeds
                // only OverallTotalPowerInDbmSr. For -20 dBm: 10^(0.1*(-50)) = 1e-5, times 100
                // gives 1e-3.
                pilotTotalPowerInMw = 100.0 * Math.Pow(10, 0.1 * (pilotTotalPower - 30.0));
                // Pilot results
                m_CalcData["PilotGlobalRmsEvmSr"].Value = (double)m_SlotResultsPilot["globalRmsEVM"];
                m_CalcData["PilotGlobalPeakEvmSr"].Value = (double)m_SlotResultsPilot["globalPeakEVM"];
                m_CalcData["PilotGlobalMagErrorSr"].Value = (double)m_SlotResultsPilot["globalRmsMagnitudeError"];
                m_CalcData["PilotGlobalPhaseErrorSr"].Value = (double)m_SlotResultsPilot["globalRmsPhaseError"];
                m_CalcData["PilotGlobalIqOffsetSr"].Value = (double)m_SlotResultsPilot["globalIQOffset"];
                m_CalcData["PilotFrequenceErrorSr"].Value = (double)m_SlotResultsPilot["globalRmsFrequencyError"];
                m_CalcData["PilotNumActiveChSr"].Value = (int)m_SlotResultsPilot["numActiveChannels"];

                // Only the pilot branch computes a time offset. MAC, data, preamble and overall
                // reuse the local timeOffset, which stays 0.0 when the pilot branch is skipped,
                // even if those bursts are measured.
                resultTimeOffset = (double)m_SlotResultsPilot["timeOffset"];
                // The time offset result and correction is from the post processing result of p3rho. 
                // the post process source ref from DO/source/subs/RhoClass/DOslot.cpp  
                // compute the variable 'driftCorrection'  about line 1681. 
                timeOffset = CalcAdjustedTimeOffset(resultTimeOffset);
                m_CalcData["PilotTimeOffsetSr"].Value = timeOffset;

                m_CalcData["PilotGlobalRhoNumeratorSr"].Value = (double)m_SlotResultsPilot["globalRhoNumerator"];
                globalRhoDenominator = (double)m_SlotResultsPilot["globalRhoDenominator"];
                cdpForPower = (float[])m_SlotResultsPilot["unnormalizedCDPV"];
                cdpForCde = (float[])m_SlotResultsPilot["unnormalizedCDEV"];
                cdeDenominatorVal = (float[])m_SlotResultsPilot["cdeDenominatorV"];
                // Pilot total power is summed from the CDP vector at the target code level rather
                // than taken from totalPowerInThisSlotInDBm. The sum is then converted to dB by
                // the utility helper.
                totalCapPower = CalcTotalPowerFromCdpv(cdpForPower, BurstType.Pilot, m_SubType);
                m_CalcData["PilotTotalPowerInDbmSr"].Value = Utilities.TranslateVoltSqrToDb(
                                                                totalCapPower, false, 0.0);
                m_CalcData["PilotGlobalRhoDenominatorSr"].Value = globalRhoDenominator == 0.0 ? 1.0 : globalRhoDenominator;
                // "Avg rho=globalRhoNumerator/globalRhoDenominator"; "Avg rho in db"
                GetCodeLevel(BurstType.Pilot, m_SubType,
                    out codeLevel, out minCodeLevel, out maxCodeLevel);
                // Picks the CDE denominator for the pilot's single code level, 5. The table's
                // cdeDenominatorV has one entry per level between minimum and maximum, so here it
                // must have exactly one.
                cdeDenominator = RetrieveCdeDenomFromBV(cdeDenominatorVal,
                    codeLevel, minCodeLevel, maxCodeLevel);
                m_CalcData["PilotCdeDenominatorSr"].Value = cdeDenominator;
                // calculate internal results for CdeStats: peak, since it is decending order, 1 code, 1 level
                m_EvdoCdeResultSlotPilot.SetNewResult(cdpForCde, null, 1.0, cdeDenominator);

                // SetNewResult must precede this call, and SetDataForAverage must follow it before
                // the averaging traces are read. The CDE statistics get no active channel list
                // (null), and their maximum inactive value is published as the peak CDE.
                m_EvdoCdeResultSlotPilot.GrabMaxInactivePowerFromCDPResultStats(
                    out peakCde, out peakCdeCodeIndex, out peakCdeCodeLevel, out peakCdeAxis);
                m_EvdoCdeResultSlotPilot.SetDataForAverage(); // use for average trace
                m_CalcData["PilotPeakCde"].Value = peakCde;
                m_CalcData["PilotPeakCdeCodeLevelSr"].Value = peakCdeCodeLevel;
                m_CalcData["PilotPeakCdeCodeIndexSr"].Value = peakCdeCodeIndex;
                m_CalcData["PilotICDEForAverageVr"].Value = m_EvdoCdeResultSlotPilot.CdpResultsArray[1].CdpTraceForAverage;
                m_CalcData["PilotQCDEForAverageVr"].Value = m_EvdoCdeResultSlotPilot.CdpResultsArray[2].CdpTraceForAverage;
                m_CalcData["PilotPeakCdeAxis"].Value = peakCdeAxis;
                //PilotRefPwrSr, PilotPeakCdeRefSr are the same as PilotCdeDenominatorSr
                m_CalcData["PilotCdeDenominatorSr"].Value = m_EvdoCdeResultSlotPilot.IRefPowerInVoltMagSqrLatest;
            }
            else
            {
                // Unmeasured pilot: doubles get negative infinity, counts and indices
                // Int32.MinValue, denominators 1.0 and averaging traces null. Every burst below
                // uses the same sentinel scheme.
                m_CalcData["PilotTotalPowerInDbmSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotGlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotGlobalRhoDenominatorSr"].Value = 1.0;
                m_CalcData["PilotGlobalRmsEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotGlobalPeakEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotGlobalMagErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotGlobalPhaseErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotGlobalIqOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotFrequenceErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotTimeOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotNumActiveChSr"].Value = Int32.MinValue;

                m_CalcData["PilotCdeDenominatorSr"].Value = 1.0;
                m_CalcData["PilotPeakCde"].Value = double.NegativeInfinity;
                m_CalcData["PilotPeakCdeCodeLevelSr"].Value = Int32.MinValue;
                m_CalcData["PilotPeakCdeCodeIndexSr"].Value = Int32.MinValue;
                m_CalcData["PilotPeakCdeAxis"].Value = Int32.MinValue;
                m_CalcData["PilotICDEForAverageVr"].Value = null;
                m_CalcData["PilotQCDEForAverageVr"].Value = null;
            }//pilot

            // ***** MAC
            if ((bool)m_CalcData["MacMeasured"].Value != false)
            {
                //MAC results
                m_CalcData["MacGlobalRmsEvmSr"].Value = (double)m_SlotResultsMac["globalRmsEVM"];
                m_CalcData["MacGlobalPeakEvmSr"].Value = (double)m_SlotResultsMac["globalPeakEVM"];
                m_CalcData["MacGlobalMagErrorSr"].Value = (double)m_SlotResultsMac["globalRmsMagnitudeError"];
                m_CalcData["MacGlobalPhaseErrorSr"].Value = (double)m_SlotResultsMac["globalRmsPhaseError"];
                m_CalcData["MacGlobalIqOffsetSr"].Value = (double)m_SlotResultsMac["globalIQOffset"];
                m_CalcData["MacFrequenceErrorSr"].Value = (double)m_SlotResultsMac["globalRmsFrequencyError"];
                // Uses the pilot-derived timeOffset; no separate offset is computed for MAC.
                m_CalcData["MacTimeOffsetSr"].Value = timeOffset;
                m_CalcData["MacNumActiveChSr"].Value = (int)m_SlotResultsMac["numActiveChannels"];

                m_CalcData["MacGlobalRhoNumeratorSr"].Value = (double)m_SlotResultsMac["globalRhoNumerator"];
                globalRhoDenominator = (double)m_SlotResultsMac["globalRhoDenominator"];

                cdpForPower = (float[])m_SlotResultsMac["unnormalizedCDPV"];
                cdpForCde = (float[])m_SlotResultsMac["unnormalizedCDEV"];
                cdeDenominatorVal = (float[])m_SlotResultsMac["cdeDenominatorV"];

                //activeChannelInfoV
                float[] activeChannelInfoV = (float[])m_SlotResultsMac["activeChannelListV"];

                //Get total Power from SA persepective but not from Agilent's MAC_FW
                totalCapPower = CalcTotalPowerFromCdpv(cdpForPower, BurstType.MAC, m_SubType);
                // MAC total power is summed at the MAC target level: 6, or 7 for sub-types 2 and
                // 3. That is 2*2^level floats, so 128 or 256.
                m_CalcData["MacTotalPowerInDbmSr"].Value = Utilities.TranslateVoltSqrToDb(
                                                            totalCapPower, false, 0.0);
                //"Avg rho=globalRhoNumerator/globalRhoDenominator"; "Avg rho in db"
                m_CalcData["MacGlobalRhoDenominatorSr"].Value = globalRhoDenominator == 0.0 ? 1.0 : globalRhoDenominator;

                //get peak, max inactive
                GetCodeLevel(BurstType.MAC, m_SubType,
                            out targetCodeLevel, out minCodeLevel, out maxCodeLevel);
                cdeDenominator = RetrieveCdeDenomFromBV(cdeDenominatorVal,
                    targetCodeLevel, minCodeLevel, maxCodeLevel);
                m_CalcData["MacCdeDenominatorSr"].Value = cdeDenominator;

                // CDE and CDP statistics are fed separately. The CDE object gets no active list
                // plus the CDE denominator; the CDP object gets activeChannelListV, and its
                // maximum inactive power, level, index and axis are published.
                m_EvdoCdeResultSlotMac.SetNewResult(cdpForCde, null, 1.0, cdeDenominator);
                m_EvdoCdeResultSlotMac.GrabMaxInactivePowerFromCDPResultStats(
                                            out peakCde, out peakCdeCodeIndex, out peakCdeCodeLevel, out peakCdeAxis);
                //var use for plotting average trace
                m_EvdoCdeResultSlotMac.SetDataForAverage();
                m_CalcData["MacICDEForAverageVr"].Value = m_EvdoCdeResultSlotMac.CdpResultsArray[1].CdpTraceForAverage;
                m_CalcData["MacQCDEForAverageVr"].Value = m_EvdoCdeResultSlotMac.CdpResultsArray[2].CdpTraceForAverage;

                m_CalcData["MacPeakCde"].Value = peakCde;
                m_CalcData["MacPeakCdeCodeLevelSr"].Value = peakCdeCodeLevel;
                m_CalcData["MacPeakCdeCodeIndexSr"].Value = peakCdeCodeIndex;
                m_CalcData["MacPeakCdeAxisSr"].Value = peakCdeAxis;
                //PilotRefPwrSr, PilotPeakCdeRefSr are the same as PilotCdeDenominatorSr
                m_CalcData["MacCdeDenominatorSr"].Value = m_EvdoCdeResultSlotMac.IRefPowerInVoltMagSqrLatest;

                // for CDP trace 
                m_EvdoCdpResultSlotMac.SetNewResult(cdpForPower, activeChannelInfoV, 1.0);
                m_EvdoCdpResultSlotMac.GrabMaxInactivePowerFromCDPResultStats(
                                            out maxInactivePower, out maxInactivePowerIndex, out maxInactivePowerLevel, out maxInactivePowerAxis);
                //var use for plotting average trace
                m_EvdoCdpResultSlotMac.SetDataForAverage();
                m_CalcData["MacICDPForAverageVr"].Value = m_EvdoCdpResultSlotMac.CdpResultsArray[1].CdpTraceForAverage;
                m_CalcData["MacQCDPForAverageVr"].Value = m_EvdoCdpResultSlotMac.CdpResultsArray[2].CdpTraceForAverage;
                m_CalcData["MacICDPActiveForAverageVr"].Value = m_EvdoCdpResultSlotMac.CdpResultsArray[1].CdpActiveTraceForAverage;
                m_CalcData["MacQCDPActiveForAverageVr"].Value = m_EvdoCdpResultSlotMac.CdpResultsArray[2].CdpActiveTraceForAverage;

                m_CalcData["MacMaxInactivePowerSr"].Value = maxInactivePower;
                m_CalcData["MacMaxInactivePowerLevelSr"].Value = maxInactivePowerLevel;
                m_CalcData["MacMaxInactivePowerIndexSr"].Value = maxInactivePowerIndex;
                m_CalcData["MacMaxInactivePowerAxisSr"].Value = maxInactivePowerAxis;

                //put this into the calcVar
                m_CalcData["MacIrefCDPowerSr"].Value = m_EvdoCdeResultSlotMac.IRefPowerInVoltMagSqrLatest;
                // Both reference powers come from the CDE statistics object, not the CDP one. The
                // CDP object supplies only the maximum inactive power and its averaging traces.
                m_CalcData["MacQrefCDPowerSr"].Value = m_EvdoCdeResultSlotMac.QRefPowerInVoltMagSqrLatest;
            }
            else
            {//MAC not meansured
                m_CalcData["MacTotalPowerInDbmSr"].Value = double.NegativeInfinity;
                m_CalcData["MacGlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
                m_CalcData["MacGlobalRhoDenominatorSr"].Value = 1.0;
                m_CalcData["MacGlobalRmsEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["MacGlobalPeakEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["MacGlobalMagErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["MacGlobalPhaseErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["MacGlobalIqOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["MacFrequenceErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["MacTimeOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["MacNumActiveChSr"].Value = Int32.MinValue;

                m_CalcData["MacCdeDenominatorSr"].Value = 1.0;
                m_CalcData["MacPeakCde"].Value = double.NegativeInfinity;
                m_CalcData["MacPeakCdeCodeLevelSr"].Value = Int32.MinValue;
                m_CalcData["MacPeakCdeCodeIndexSr"].Value = Int32.MinValue;
                m_CalcData["MacPeakCdeAxisSr"].Value = Int32.MinValue;
                m_CalcData["MacMaxInactivePowerSr"].Value = double.NegativeInfinity;
                m_CalcData["MacMaxInactivePowerLevelSr"].Value = Int32.MinValue;
                m_CalcData["MacMaxInactivePowerIndexSr"].Value = Int32.MinValue;
                m_CalcData["MacMaxInactivePowerAxisSr"].Value = Int32.MinValue;

                // for plotting average traces
                m_CalcData["MacICDEForAverageVr"].Value = null;
                m_CalcData["MacQCDEForAverageVr"].Value = null;
                m_CalcData["MacICDPForAverageVr"].Value = null;
                m_CalcData["MacQCDPForAverageVr"].Value = null;
                m_CalcData["MacICDPActiveForAverageVr"].Value = null;
                m_CalcData["MacQCDPActiveForAverageVr"].Value = null;
            }//MAC

            // ***** DATA
            // create flag by the method used to measure data burst(with or without overhead channel, or with preamble
            bool isDataScalarCalced = false;
            // Data scalars come from the without-preamble table when data is measured and either
            // preamble inclusion is off or no preamble was found. Otherwise they come from the
            // with-preamble table, if that was measured and inclusion is on. An inactive slot
            // skips both paths and gets sentinels.
            bool isActiveSlot = (bool)m_CalcData["SlotActive"].Value;
            
            if (isActiveSlot)
            {
                // Read before the measured check, so whenever SlotActive is true the
                // without-preamble table must exist and hold EVDOPreambleLengthFound.
                int preambleLengthFound = (int)m_SlotResultsDataWithOutPramble["EVDOPreambleLengthFound"];
                bool preambleInclude = (bool)m_CalcData["PreambleInclude"].Value;

                if ((bool)m_CalcData["DataMeasured"].Value)
                {
                    if (!preambleInclude || preambleLengthFound == 0)
                    {
                        //Data results
                        m_CalcData["DataGlobalRmsEvmSr"].Value = (double)m_SlotResultsDataWithOutPramble["globalRmsEVM"];
                        m_CalcData["DataGlobalPeakEvmSr"].Value = (double)m_SlotResultsDataWithOutPramble["globalPeakEVM"];
                        m_CalcData["DataGlobalMagErrorSr"].Value = (double)m_SlotResultsDataWithOutPramble["globalRmsMagnitudeError"];
                        m_CalcData["DataGlobalPhaseErrorSr"].Value = (double)m_SlotResultsDataWithOutPramble["globalRmsPhaseError"];
                        m_CalcData["DataGlobalIqOffsetSr"].Value = (double)m_SlotResultsDataWithOutPramble["globalIQOffset"];
                        m_CalcData["DataFrequenceErrorSr"].Value = (double)m_SlotResultsDataWithOutPramble["globalRmsFrequencyError"];

                        m_CalcData["DataGlobalRhoNumeratorSr"].Value = (double)m_SlotResultsDataWithOutPramble["globalRhoNumerator"];
                        globalRhoDenominator = (double)m_SlotResultsDataWithOutPramble["globalRhoDenominator"];
                        isDataScalarCalced = true;

                    }//if
                }//if

                // The non-short-circuit & evaluates both flags. isDataScalarCalced keeps this
                // branch from overwriting results the first path already produced.
                if (!isDataScalarCalced && ((bool)m_CalcData["DataWithPreambleMeasured"].Value & preambleInclude))
                {
                    //Data results
                    m_CalcData["DataGlobalRmsEvmSr"].Value = (double)m_SlotResultsDataWithPramble["globalRmsEVM"];
                    m_CalcData["DataGlobalPeakEvmSr"].Value = (double)m_SlotResultsDataWithPramble["globalPeakEVM"];
                    m_CalcData["DataGlobalMagErrorSr"].Value = (double)m_SlotResultsDataWithPramble["globalRmsMagnitudeError"];
                    m_CalcData["DataGlobalPhaseErrorSr"].Value = (double)m_SlotResultsDataWithPramble["globalRmsPhaseError"];
                    m_CalcData["DataGlobalIqOffsetSr"].Value = (double)m_SlotResultsDataWithPramble["globalIQOffset"];
                    m_CalcData["DataFrequenceErrorSr"].Value = (double)m_SlotResultsDataWithPramble["globalRmsFrequencyError"];

                    m_CalcData["DataGlobalRhoNumeratorSr"].Value = (double)m_SlotResultsDataWithPramble["globalRhoNumerator"];
                    globalRhoDenominator = (double)m_SlotResultsDataWithPramble["globalRhoDenominator"];

                    isDataScalarCalced = true;
                }//if
            }//if, a valid slot

            //below are Data and a couple of other results-----------------
            if (isDataScalarCalced)
            {
                // Whichever table supplied EVM, errors and rho, the remaining data results always
                // come from the without-preamble table: active channel count, CDP, CDE,
                // denominator, active list and modulation format.
                m_CalcData["DataNumActiveChSr"].Value = (int)m_SlotResultsDataWithOutPramble["numActiveChannels"];

                cdpForPower = (float[])m_SlotResultsDataWithOutPramble["unnormalizedCDPV"];
                cdpForCde = (float[])m_SlotResultsDataWithOutPramble["unnormalizedCDEV"];
                cdeDenominatorVal = (float[])m_SlotResultsDataWithOutPramble["cdeDenominatorV"];

                //activeChannelInfoV
                float[] activeChannelInfoV = (float[])m_SlotResultsDataWithOutPramble["activeChannelListV"];

                totalCapPower = CalcTotalPowerFromCdpv(cdpForPower, BurstType.Data, m_SubType);

                totalPowerInDbm = Utilities.TranslateVoltSqrToDb(totalCapPower, false, 0.0);
                m_CalcData["DataTotalPowerInDbmSr"].Value = totalPowerInDbm;
                m_CalcData["DataGlobalRhoDenominatorSr"].Value = globalRhoDenominator == 0.0 ? 1.0 : globalRhoDenominator;
                m_CalcData["DataTimeOffsetSr"].Value = timeOffset;

                //get peak, max inactive
                GetCodeLevel(BurstType.Data, m_SubType,
                             out targetCodeLevel, out minCodeLevel, out maxCodeLevel);
                cdeDenominator = RetrieveCdeDenomFromBV(cdeDenominatorVal,
                    targetCodeLevel, minCodeLevel, maxCodeLevel);
                m_CalcData["DataCdeDenominatorSr"].Value = cdeDenominator;

                m_EvdoCdeResultSlotData.SetNewResult(cdpForCde, null, 1.0, cdeDenominator);
                m_EvdoCdeResultSlotData.GrabMaxInactivePowerFromCDPResultStats(
                                            out peakCde, out peakCdeCodeIndex, out peakCdeCodeLevel, out peakCdeAxis);
                //var use for plotting average trace
                m_EvdoCdeResultSlotData.SetDataForAverage();
                m_CalcData["DataICDEForAverageVr"].Value = m_EvdoCdeResultSlotData.CdpResultsArray[1].CdpTraceForAverage;
                m_CalcData["DataQCDEForAverageVr"].Value = m_EvdoCdeResultSlotData.CdpResultsArray[2].CdpTraceForAverage;

                m_CalcData["DataPeakCde"].Value = peakCde;
                m_CalcData["DataPeakCdeCodeLevelSr"].Value = peakCdeCodeLevel;
                m_CalcData["DataPeakCdeCodeIndexSr"].Value = peakCdeCodeIndex;
                m_CalcData["DataPeakCdeAxisSr"].Value = peakCdeAxis;
                //PilotRefPwrSr, PilotPeakCdeRefSr are the same as PilotCdeDenominatorSr
                m_CalcData["DataCdeDenominatorSr"].Value = m_EvdoCdeResultSlotData.IRefPowerInVoltMagSqrLatest;

                //for CDP trace
                m_EvdoCdpResultSlotData.SetNewResult(cdpForPower, activeChannelInfoV, 1.0);
                // Data publishes maximum and minimum active power instead of maximum inactive
                // power. The CDP statistics get the active channel list, and the largest and
                // smallest active entries, each with level, index and axis, are stored below.
                m_EvdoCdpResultSlotData.GrabMaxMinActiveCdpFromCDPResultStats(
                                            out maxActivePower, out maxActivePowerIndex, out maxActivePowerLevel, out maxActivePowerAxis,
                                            out minActivePower, out minActivePowerIndex, out minActivePowerLevel, out minActivePowerAxis);
                //var use for plotting average traces
                m_EvdoCdpResultSlotData.SetDataForAverage();
                m_CalcData["DataICDPForAverageVr"].Value = m_EvdoCdpResultSlotData.CdpResultsArray[1].CdpTraceForAverage;
                m_CalcData["DataQCDPForAverageVr"].Value = m_EvdoCdpResultSlotData.CdpResultsArray[2].CdpTraceForAverage;
                m_CalcData["DataICDPActiveForAverageVr"].Value = m_EvdoCdpResultSlotData.CdpResultsArray[1].CdpActiveTraceForAverage;
                m_CalcData["DataQCDPActiveForAverageVr"].Value = m_EvdoCdpResultSlotData.CdpResultsArray[2].CdpActiveTraceForAverage;
                
                m_CalcData["DataMaxActivePowerSr"].Value = maxActivePower;
                m_CalcData["DataMaxActivePowerLevelSr"].Value = maxActivePowerLevel;
                m_CalcData["DataMaxActivePowerIndexSr"].Value = maxActivePowerIndex;
                m_CalcData["DataMaxActivePowerAxisSr"].Value = maxActivePowerAxis;
                m_CalcData["DataMinActivePowerSr"].Value = minActivePower;
                m_CalcData["DataMinActivePowerLevelSr"].Value = minActivePowerLevel;
                m_CalcData["DataMinActivePowerIndexSr"].Value = minActivePowerIndex;
                m_CalcData["DataMinActivePowerAxisSr"].Value = minActivePowerAxis;

                //put this into the calcVar
                m_CalcData["DataIrefCDPowerSr"].Value = m_EvdoCdeResultSlotData.IRefPowerInVoltMagSqrLatest;
                m_CalcData["DataQrefCDPowerSr"].Value = m_EvdoCdeResultSlotData.QRefPowerInVoltMagSqrLatest;

                //need to convert modulation format to integer 
                float[] modFormatListV = (float[])m_SlotResultsDataWithOutPramble["modFormatListV"];
                // Only the first entry of modFormatListV is used. Its value is truncated to int
                // and mapped: 20 to QPSK (1), 22 to PSK8 (2), 32 to QAM16 (3), 34 to QAM64 (4),
                // anything else to -999. An empty array makes the index throw.
                switch ((int)modFormatListV[0])
                {
                    case 20:
                        m_CalcData["DataModFormatSr"].Value = (int)ModFormatTypeEnum.QPSK;
                        break;
                    case 22:
                        m_CalcData["DataModFormatSr"].Value = (int)ModFormatTypeEnum.PSK8;
                        break;
                    case 32:
                        m_CalcData["DataModFormatSr"].Value = (int)ModFormatTypeEnum.QAM16;
                        break;
                    case 34:
                        m_CalcData["DataModFormatSr"].Value = (int)ModFormatTypeEnum.QAM64;
                        break;
                    default:
                        m_CalcData["DataModFormatSr"].Value = (int)ModFormatTypeEnum.MOD_SCHEME_NOT_SPECIFIED;
                        break;
                }//switch 

            }// if there are enough # burst phase for scalar results
            else
            {//else()
                m_CalcData["DataTotalPowerInDbmSr"].Value = double.NegativeInfinity;
                m_CalcData["DataGlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
                m_CalcData["DataGlobalRhoDenominatorSr"].Value = 1.0;
                m_CalcData["DataGlobalRmsEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["DataGlobalPeakEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["DataGlobalMagErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["DataGlobalPhaseErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["DataGlobalIqOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["DataFrequenceErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["DataTimeOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["DataNumActiveChSr"].Value = Int32.MinValue;

                m_CalcData["DataCdeDenominatorSr"].Value = 1.0;
                m_CalcData["DataPeakCde"].Value = double.NegativeInfinity;
                m_CalcData["DataPeakCdeCodeLevelSr"].Value = Int32.MinValue;
                m_CalcData["DataPeakCdeCodeIndexSr"].Value = Int32.MinValue;
                m_CalcData["DataPeakCdeAxisSr"].Value = Int32.MinValue;
                m_CalcData["DataMaxActivePowerSr"].Value = double.NegativeInfinity;
                m_CalcData["DataMaxActivePowerLevelSr"].Value = Int32.MinValue;
                m_CalcData["DataMaxActivePowerIndexSr"].Value = Int32.MinValue;
                m_CalcData["DataMaxActivePowerAxisSr"].Value = Int32.MinValue;
                m_CalcData["DataMinActivePowerSr"].Value = double.NegativeInfinity;
                m_CalcData["DataMinActivePowerLevelSr"].Value = Int32.MinValue;
                m_CalcData["DataMinActivePowerIndexSr"].Value = Int32.MinValue;
                m_CalcData["DataMinActivePowerAxisSr"].Value = Int32.MinValue;

                m_CalcData["DataIrefCDPowerSr"].Value = 1.0;
                m_CalcData["DataQrefCDPowerSr"].Value = 1.0;
                m_CalcData["DataModFormatSr"].Value = Int32.MinValue;

                // for plotting average traces
                m_CalcData["DataICDEForAverageVr"].Value = null;
                m_CalcData["DataQCDEForAverageVr"].Value = null;
                m_CalcData["DataICDPForAverageVr"].Value = null;
                m_CalcData["DataQCDPForAverageVr"].Value = null;
                m_CalcData["DataICDPActiveForAverageVr"].Value = null;
                m_CalcData["DataQCDPActiveForAverageVr"].Value = null;
            }


            // ***** PREAMBLE
            if ((bool)m_CalcData["PreambleMeasured"].Value != false)
            {
                //Preamble results
                m_CalcData["PreambleGlobalRmsEvmSr"].Value = (double)m_SlotResultsPreamble["globalRmsEVM"];
                m_CalcData["PreambleGlobalPeakEvmSr"].Value = (double)m_SlotResultsPreamble["globalPeakEVM"];
                m_CalcData["PreambleGlobalMagErrorSr"].Value = (double)m_SlotResultsPreamble["globalRmsMagnitudeError"];
                m_CalcData["PreambleGlobalPhaseErrorSr"].Value = (double)m_SlotResultsPreamble["globalRmsPhaseError"];
                m_CalcData["PreambleGlobalIqOffsetSr"].Value = (double)m_SlotResultsPreamble["globalIQOffset"];
                m_CalcData["PreambleFrequenceErrorSr"].Value = (double)m_SlotResultsPreamble["globalRmsFrequencyError"];
                // Preamble also reuses the pilot time offset. Its code level is 5, or 6 for
                // sub-type 2; sub-type 3 targets 7 within a 6..7 range, so its CDE denominator
                // vector must hold two entries and index 1 is read.
                m_CalcData["PreambleTimeOffsetSr"].Value = timeOffset;

                m_CalcData["PreambleGlobalRhoNumeratorSr"].Value = (double)m_SlotResultsPreamble["globalRhoNumerator"];
                m_CalcData["PreambleNumActiveChSr"].Value = (int)m_SlotResultsPreamble["numActiveChannels"];
                globalRhoDenominator = (double)m_SlotResultsPreamble["globalRhoDenominator"];

                cdpForPower = (float[])m_SlotResultsPreamble["unnormalizedCDPV"];
                cdpForCde = (float[])m_SlotResultsPreamble["unnormalizedCDEV"];
                cdeDenominatorVal = (float[])m_SlotResultsPreamble["cdeDenominatorV"];

                //get Preamble results
                totalCapPower = CalcTotalPowerFromCdpv(cdpForPower, BurstType.Preamble, m_SubType);
                totalPowerInDbm = Utilities.TranslateVoltSqrToDb(totalCapPower, false, 0.0);
                m_CalcData["PreambleTotalPowerInDbmSr"].Value = totalPowerInDbm;
                m_CalcData["PreambleGlobalRhoDenominatorSr"].Value = globalRhoDenominator == 0.0 ? 1.0 : globalRhoDenominator;

                //get peak, max inactive
                GetCodeLevel(BurstType.Preamble, m_SubType,
                            out targetCodeLevel, out minCodeLevel, out maxCodeLevel);
                cdeDenominator = RetrieveCdeDenomFromBV(cdeDenominatorVal,
                    targetCodeLevel, minCodeLevel, maxCodeLevel);
                m_CalcData["PreambleCdeDenominatorSr"].Value = cdeDenominator;

                m_EvdoCdeResultSlotPreamble.SetNewResult(cdpForCde, null, 1.0, cdeDenominator);
                m_EvdoCdeResultSlotPreamble.GrabMaxInactivePowerFromCDPResultStats(
                                            out peakCde, out peakCdeCodeIndex, out peakCdeCodeLevel, out peakCdeAxis);
                //var use for plotting average trace
                m_EvdoCdeResultSlotPreamble.SetDataForAverage();
                m_CalcData["PreambleICDEForAverageVr"].Value = m_EvdoCdeResultSlotPreamble.CdpResultsArray[1].CdpTraceForAverage;
                m_CalcData["PreambleQCDEForAverageVr"].Value = m_EvdoCdeResultSlotPreamble.CdpResultsArray[2].CdpTraceForAverage;

                m_CalcData["PreamblePeakCde"].Value = peakCde;
                m_CalcData["PreamblePeakCdeCodeLevelSr"].Value = peakCdeCodeLevel;
                m_CalcData["PreamblePeakCdeCodeIndexSr"].Value = peakCdeCodeIndex;
                m_CalcData["PreamblePeakCdeAxis"].Value = peakCdeAxis;
                //PilotRefPwrSr, PilotPeakCdeRefSr are the same as PilotCdeDenominatorSr
                m_CalcData["PreambleCdeDenominatorSr"].Value = m_EvdoCdeResultSlotPreamble.IRefPowerInVoltMagSqrLatest;
            }
            else
            {//Preamble not meansured
                m_CalcData["PreambleTotalPowerInDbmSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleGlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleGlobalRhoDenominatorSr"].Value = 1.0;
                m_CalcData["PreambleGlobalRmsEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleGlobalPeakEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleGlobalMagErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleGlobalPhaseErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleGlobalIqOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleFrequenceErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleTimeOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleNumActiveChSr"].Value = Int32.MinValue;

                m_CalcData["PreambleCdeDenominatorSr"].Value = 1.0;
                m_CalcData["PreamblePeakCde"].Value = double.NegativeInfinity;
                m_CalcData["PreamblePeakCdeCodeLevelSr"].Value = Int32.MinValue;
                m_CalcData["PreamblePeakCdeCodeIndexSr"].Value = Int32.MinValue;
                m_CalcData["PreamblePeakCdeAxis"].Value = Int32.MinValue;

                m_CalcData["PreambleICDEForAverageVr"].Value = null;
                m_CalcData["PreambleQCDEForAverageVr"].Value = null;
            }//Preamble

            // get preamble length found scalar
            if ((bool)m_CalcData["DataMeasured"].Value != false)
            {//if measured
                // Preamble length and index are published whenever data is measured, regardless of
                // SlotActive or PreambleMeasured. They are read straight from the without-preamble
                // table and stored as the table holds them, with no cast.
                var hashTable = (Hashtable)m_CalcData["Data wop Results"].Value;
                m_CalcData["PreambleLengthSr"].Value = hashTable["EVDOPreambleLengthFound"];
                m_CalcData["PreambleIndexSr"].Value = hashTable["EVDOPreambleIndexFound"];
            }//if measured
            else
            {
                m_CalcData["PreambleLengthSr"].Value = Int32.MinValue;
                m_CalcData["PreambleIndexSr"].Value = Int32.MinValue;
            }

            // ***** Overall1, Overall2
            if ((bool)m_CalcData["OverallMeasured"].Value != false)
            {
                //overall1 results
                m_CalcData["Overall1GlobalRmsEvmSr"].Value = (double)m_SlotResultsOverall1["globalRmsEVM"];
                m_CalcData["Overall1GlobalPeakEvmSr"].Value = (double)m_SlotResultsOverall1["globalPeakEVM"];
                m_CalcData["Overall1GlobalMagErrorSr"].Value = (double)m_SlotResultsOverall1["globalRmsMagnitudeError"];
                m_CalcData["Overall1GlobalPhaseErrorSr"].Value = (double)m_SlotResultsOverall1["globalRmsPhaseError"];
                m_CalcData["Overall1GlobalIqOffsetSr"].Value = (double)m_SlotResultsOverall1["globalIQOffset"];
                m_CalcData["Overall1FrequenceErrorSr"].Value = (double)m_SlotResultsOverall1["globalRmsFrequencyError"];
                m_CalcData["Overall1TimeOffsetSr"].Value = timeOffset;

                m_CalcData["Overall1GlobalRhoNumeratorSr"].Value = (double)m_SlotResultsOverall1["globalRhoNumerator"];
                globalRhoDenominator = (double)m_SlotResultsOverall1["globalRhoDenominator"];

                // Overall total power is the scaled pilot power from above converted to dB, not a
                // sum over the overall tables.
                totalPowerInDbm = Utilities.TranslateVoltSqrToDb(pilotTotalPowerInMw, false, 0.0);
                m_CalcData["OverallTotalPowerInDbmSr"].Value = totalPowerInDbm;
                m_CalcData["Overall1GlobalRhoDenominatorSr"].Value = globalRhoDenominator == 0.0 ? 1.0 : globalRhoDenominator;

                //overall2 results
                m_CalcData["Overall2GlobalRmsEvmSr"].Value = (double)m_SlotResultsOverall2["globalRmsEVM"];
                // Overall1 and Overall2 share the OverallMeasured flag and the single total power
                // result; each keeps its own EVM, error and rho values.
                m_CalcData["Overall2GlobalPeakEvmSr"].Value = (double)m_SlotResultsOverall2["globalPeakEVM"];
                m_CalcData["Overall2GlobalMagErrorSr"].Value = (double)m_SlotResultsOverall2["globalRmsMagnitudeError"];
                m_CalcData["Overall2GlobalPhaseErrorSr"].Value = (double)m_SlotResultsOverall2["globalRmsPhaseError"];
                m_CalcData["Overall2GlobalIqOffsetSr"].Value = (double)m_SlotResultsOverall2["globalIQOffset"];
                m_CalcData["Overall2FrequenceErrorSr"].Value = (double)m_SlotResultsOverall2["globalRmsFrequencyError"];
                m_CalcData["Overall2TimeOffsetSr"].Value = timeOffset;

                m_CalcData["Overall2GlobalRhoNumeratorSr"].Value = (double)m_SlotResultsOverall2["globalRhoNumerator"];
                globalRhoDenominator = (double)m_SlotResultsOverall2["globalRhoDenominator"];
                m_CalcData["Overall2GlobalRhoDenominatorSr"].Value = globalRhoDenominator == 0.0 ? 1.0 : globalRhoDenominator;
            }//if
            else
            {//else
                // One flag governs both overall sets, so both get sentinels together;
                // OverallTotalPowerInDbmSr is shared between them.
                m_CalcData["OverallTotalPowerInDbmSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall1GlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall1GlobalRhoDenominatorSr"].Value = 1.0;
                m_CalcData["Overall1GlobalRmsEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall1GlobalPeakEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall1GlobalMagErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall1GlobalPhaseErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall1GlobalIqOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall1FrequenceErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall1TimeOffsetSr"].Value = double.NegativeInfinity;

                m_CalcData["Overall2GlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall2GlobalRhoDenominatorSr"].Value = 1.0;
                m_CalcData["Overall2GlobalRmsEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall2GlobalPeakEvmSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall2GlobalMagErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall2GlobalPhaseErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall2GlobalIqOffsetSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall2FrequenceErrorSr"].Value = double.NegativeInfinity;
                m_CalcData["Overall2TimeOffsetSr"].Value = double.NegativeInfinity;
            }//OverAll not measured

            // ********* Multichannel estimator
            chipRate = (float)m_CalcData["signalChipRate"].Value;
            // The timing and phase spreads are reused across the four blocks below. Each measured
            // block overwrites both before publishing them, and an unmeasured block publishes
            // negative infinity instead.
            double maxChTimingDiffInNSec = 0.0;
            double maxChPhaseDiffInRad = 0.0;
            float[] activeChannelTau;
            float[] activeChannelTheta;
            if ((bool)m_CalcData["MCEPilotMeasured"].Value)
            {
                activeChannelTau = (float[])m_SlotResultsMcePilot["activeChannelTauV"];
                activeChannelTheta = (float[])m_SlotResultsMcePilot["activeChannelThetaV"];
                // Example: tau values 0.1, -0.2 and 0.3 chips give a spread of 0.5 chips. At a
                // chip rate of 1,000,000 that is 0.5 us, published as 500 ns.
                CalcMaxChTimingAndPhaseDiff(ref maxChTimingDiffInNSec, ref maxChPhaseDiffInRad,
                                            chipRate, activeChannelTau, activeChannelTheta);
                m_CalcData["PilotMaxChTimingOffsetInNSecSr"].Value = maxChTimingDiffInNSec;
                m_CalcData["PilotMaxChPhaseOffsetInRadSr"].Value = maxChPhaseDiffInRad;
            }
            else
            {
                m_CalcData["PilotMaxChTimingOffsetInNSecSr"].Value = double.NegativeInfinity;
                m_CalcData["PilotMaxChPhaseOffsetInRadSr"].Value = double.NegativeInfinity;
            }
            if ((bool)m_CalcData["MCEMacMeasured"].Value)
            {
                activeChannelTau = (float[])m_SlotResultsMceMac["activeChannelTauV"];
                activeChannelTheta = (float[])m_SlotResultsMceMac["activeChannelThetaV"];
                CalcMaxChTimingAndPhaseDiff(ref maxChTimingDiffInNSec, ref maxChPhaseDiffInRad,
                                            chipRate, activeChannelTau, activeChannelTheta);
                m_CalcData["MacMaxChTimingOffsetInNSecSr"].Value = maxChTimingDiffInNSec;
                m_CalcData["MacMaxChPhaseOffsetInRadSr"].Value = maxChPhaseDiffInRad;
            }
            else
            {
                m_CalcData["MacMaxChTimingOffsetInNSecSr"].Value = double.NegativeInfinity;
                m_CalcData["MacMaxChPhaseOffsetInRadSr"].Value = double.NegativeInfinity;
            }
            if ((bool)m_CalcData["MCEDataMeasured"].Value)
            {
                activeChannelTau = (float[])m_SlotResultsMceData["activeChannelTauV"];
                activeChannelTheta = (float[])m_SlotResultsMceData["activeChannelThetaV"];
                CalcMaxChTimingAndPhaseDiff(ref maxChTimingDiffInNSec, ref maxChPhaseDiffInRad,
                                            chipRate, activeChannelTau, activeChannelTheta);
                m_CalcData["DataMaxChTimingOffsetInNSecSr"].Value = maxChTimingDiffInNSec;
                m_CalcData["DataMaxChPhaseOffsetInRadSr"].Value = maxChPhaseDiffInRad;
            }
            else
            {
                m_CalcData["DataMaxChTimingOffsetInNSecSr"].Value = double.NegativeInfinity;
                m_CalcData["DataMaxChPhaseOffsetInRadSr"].Value = double.NegativeInfinity;
            }
            if ((bool)m_CalcData["MCEPreambleMeasured"].Value)
            {
                activeChannelTau = (float[])m_SlotResultsMcePreamble["activeChannelTauV"];
                activeChannelTheta = (float[])m_SlotResultsMcePreamble["activeChannelThetaV"];
                CalcMaxChTimingAndPhaseDiff(ref maxChTimingDiffInNSec, ref maxChPhaseDiffInRad,
                                            chipRate, activeChannelTau, activeChannelTheta);
                m_CalcData["PreambleMaxChTimingOffsetInNSecSr"].Value = maxChTimingDiffInNSec;
                m_CalcData["PreambleMaxChPhaseOffsetInRadSr"].Value = maxChPhaseDiffInRad;
            }
            else
            {
                m_CalcData["PreambleMaxChTimingOffsetInNSecSr"].Value = double.NegativeInfinity;
                m_CalcData["PreambleMaxChPhaseOffsetInRadSr"].Value = double.NegativeInfinity;
            }
        }//CalculateSlotScalarResults


        // Calculate results of each trace, caculate over a slot rather than bin
        // 
        private void CalculateSlotTraceResults()
        {
            //set up point counts in vectors
            int vectorIndex = 0;

            // CalcCdpcdeTraceResults must run first in this pass: it refreshes the m_VresSlot
            // arrays that each CreateSlotActiveChannelList call indexes.
            double[] actChList;
            // This one empty array is published for every burst whose active list is absent,
            // invalid or unmeasured.
            double[] dblNullVecTemp = new double[0];
            // When this flag is set and a burst's estimator also ran, that burst's active list
            // takes tau and theta from the estimator table instead of the burst table.
            bool IsMultiChannelEstimationEnabled = (bool)m_CalcData["useMultiChannelEstimator"].Value;

            // The CDP/CDE may need another function for calc since they need instrument meta-data
            CalcCdpcdeTraceResults();

            // ****** pilot 
            string suffix = "Pilot";
            // Measured pilot: the five vectors are assigned from the table under Pilot-prefixed
            // keys. The two decision-point vectors are then divided in place by
            // m_RmsMagDescrambledChips; the EVM, magnitude and phase error vectors stay unscaled.
            if((bool)m_CalcData["PilotMeasured"].Value)
            {
                // function used to put results in Hashtable, Vector for collection
                PutResultsIntoVariable(m_SlotResultsPilot, "globalEVMV", suffix, "GlobalEVMV");
                PutResultsIntoVariable(m_SlotResultsPilot, "globalMagnitudeErrorV", suffix, "GlobalMagnitudeErrorV");
                PutResultsIntoVariable(m_SlotResultsPilot, "globalPhaseErrorV", suffix, "GlobalPhaseErrorV");
                PutResultsIntoVariable(m_SlotResultsPilot, "globalDecisionPointV", suffix, "GlobalDecisionPointV");
                PutResultsIntoVariable(m_SlotResultsPilot, "globalDescrambledDecisionPointV", suffix, "GlobalDescrambledDecisionPointV");

                // normalize these traces
                NormalizeTraceOwn((float[])m_CalcData["PilotGlobalDecisionPointV"].Value, m_RmsMagDescrambledChips);
                NormalizeTraceOwn((float[])m_CalcData["PilotGlobalDescrambledDecisionPointV"].Value, m_RmsMagDescrambledChips);

                // Create activeChannelList, since a superset of channels exist in this measurement, 
                // with different channel have different PN offset.
                // get value created from Agilent's MAC_FW
                float[] activeChannelListV = (float[])m_SlotResultsPilot["activeChannelListV"];
                // The burst table's tau and theta are the defaults. The estimator's arrays replace
                // them only when both conditions below hold.
                float[] activeChannelTauV = (float[])m_SlotResultsPilot["activeChannelTauV"];
                float[] activeChannelThetaV = (float[])m_SlotResultsPilot["activeChannelThetaV"];

                // conditional used by multiChannelEstimator
                if (IsMultiChannelEstimationEnabled && (bool)m_CalcData["MCEPilotMeasured"].Value)
                {
                    activeChannelTauV = (float[])m_SlotResultsMcePilot["activeChannelTauV"];
                    activeChannelThetaV = (float[])m_SlotResultsMcePilot["activeChannelThetaV"];
                }
                
                // A false status means there is no usable channel list, so the empty array is
                // published rather than a partial table.
                bool status1 = CreateSlotActiveChannelList(activeChannelListV,
                    activeChannelTauV, activeChannelThetaV,
                    m_VresSlotCdpActChListPilot, m_VresSlotCdeActChListPilot,
                    out actChList);
                if (status1)
                {
                    m_CalcData["PilotActChListV"].Value = actChList;
                }
                else
                {
                    m_CalcData["PilotActChListV"].Value = dblNullVecTemp; // empty vector
                }

            }//pilot measured
            else
            {
                // if user does not measure Pilot, we need to change the array in variable
                // since we's rather put zeros in the traces than keeping last measured results in traces
                PutInvalidValueToVector(suffix, "GlobalEVMV", vectorIndex);
                // Unmeasured pilot: the vectors already in the store are zeroed in place at their
                // current length, so displays show zeros rather than the previous slot.
                PutInvalidValueToVector(suffix, "GlobalMagnitudeErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalPhaseErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDecisionPointV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDescrambledDecisionPointV", vectorIndex);
                //actChList
                m_CalcData["PilotActChListV"].Value = dblNullVecTemp; // empty vector
            }

            // ****** MAC 
            suffix = "Mac";
            if ((bool)m_CalcData["MacMeasured"].Value)
            {
                // function used to put results in Hashtable, Vector for collection
                PutResultsIntoVariable(m_SlotResultsMac, "globalEVMV", suffix, "GlobalEVMV");
                PutResultsIntoVariable(m_SlotResultsMac, "globalMagnitudeErrorV", suffix, "GlobalMagnitudeErrorV");
                PutResultsIntoVariable(m_SlotResultsMac, "globalPhaseErrorV", suffix, "GlobalPhaseErrorV");
                PutResultsIntoVariable(m_SlotResultsMac, "globalDecisionPointV", suffix, "GlobalDecisionPointV");
                PutResultsIntoVariable(m_SlotResultsMac, "globalDescrambledDecisionPointV", suffix, "GlobalDescrambledDecisionPointV");

                // normalize these traces
                NormalizeTraceOwn((float[])m_CalcData["MacGlobalDecisionPointV"].Value, m_RmsMagDescrambledChips);
                NormalizeTraceOwn((float[])m_CalcData["MacGlobalDescrambledDecisionPointV"].Value, m_RmsMagDescrambledChips);
                // MAC follows the pilot steps exactly, using the MAC tables and the MAC CDP/CDE
                // arrays for its active list.
                float[] activeChannelListV = (float[])m_SlotResultsMac["activeChannelListV"];
                float[] activeChannelTauV = (float[])m_SlotResultsMac["activeChannelTauV"];
                float[] activeChannelThetaV = (float[])m_SlotResultsMac["activeChannelThetaV"];

                // conditional used by multiChannelEstimator
                if (IsMultiChannelEstimationEnabled && (bool)m_CalcData["MCEMacMeasured"].Value)
                {
                    activeChannelTauV = (float[])m_SlotResultsMceMac["activeChannelTauV"];
                    activeChannelThetaV = (float[])m_SlotResultsMceMac["activeChannelThetaV"];
                }

                bool statusA = CreateSlotActiveChannelList(activeChannelListV,
                    activeChannelTauV, activeChannelThetaV,
                    m_VresSlotCdpActChListMac, m_VresSlotCdeActChListMac,
                    out actChList);
                if (statusA)
                {
                    m_CalcData["MacActChListV"].Value = actChList;
                }
                else
                {
                    m_CalcData["MacActChListV"].Value = dblNullVecTemp; // empty vector
                }
          
            }//MAC measured
            else
            {
                // if user does not measure MAC, we need to change the array in variable
                // since we's rather put zeros in the traces than keeping last measured results in traces
                PutInvalidValueToVector(suffix, "GlobalEVMV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalMagnitudeErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalPhaseErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDecisionPointV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDescrambledDecisionPointV", vectorIndex);
                //actChList
                m_CalcData["MacActChListV"].Value = dblNullVecTemp; // empty vector
            }


            // ****** DATA 
            bool isDataTracesCalced = false; // use for decide if RMS error calculate methods uese preamble or else

            // Data traces pick a table by the same rule as the data scalars. If neither case
            // applies, or data is unmeasured, all five data vectors are zeroed and the active list
            // built below is replaced by the empty array.
            bool preambleInclude = (bool)m_CalcData["PreambleInclude"].Value;
            suffix = "Data";
            if ((bool)m_CalcData["DataMeasured"].Value)
            {
                // The active list is built from the without-preamble table before the trace table
                // is chosen. It is therefore the same whichever table supplies the traces.
                int preambleLengthFound = (int)m_SlotResultsDataWithOutPramble["EVDOPreambleLengthFound"];
                bool dataWithPreambleMeasured = (bool)m_CalcData["DataWithPreambleMeasured"].Value;
                float[] activeChannelListV = (float[])m_SlotResultsDataWithOutPramble["activeChannelListV"];
                float[] activeChannelTauV = (float[])m_SlotResultsDataWithOutPramble["activeChannelTauV"];
                float[] activeChannelThetaV = (float[])m_SlotResultsDataWithOutPramble["activeChannelThetaV"];
                
                // conditional used by multiChannelEstimator
                if (IsMultiChannelEstimationEnabled && (bool)m_CalcData["MCEDataMeasured"].Value)
                {
                    activeChannelTauV = (float[])m_SlotResultsMceData["activeChannelTauV"];
                    activeChannelThetaV = (float[])m_SlotResultsMceData["activeChannelThetaV"];
                }

                bool status2 = CreateSlotActiveChannelList(activeChannelListV,
                    activeChannelTauV, activeChannelThetaV,
                    m_VresSlotCdpActChListData, m_VresSlotCdeActChListData,
                    out actChList);
                if (status2)
                {
                    m_CalcData["DataActChListV"].Value = actChList;
                }
                else
                {
                    m_CalcData["DataActChListV"].Value = dblNullVecTemp; // empty vector
                }

                if (!preambleInclude || preambleLengthFound == 0)
                {
                    // function used to put results in Hashtable, Vector for collection
                    PutResultsIntoVariable(m_SlotResultsDataWithOutPramble, "globalEVMV", suffix, "GlobalEVMV");
                    PutResultsIntoVariable(m_SlotResultsDataWithOutPramble, "globalMagnitudeErrorV", suffix, "GlobalMagnitudeErrorV");
                    PutResultsIntoVariable(m_SlotResultsDataWithOutPramble, "globalPhaseErrorV", suffix, "GlobalPhaseErrorV");
                    PutResultsIntoVariable(m_SlotResultsDataWithOutPramble, "globalDecisionPointV", suffix, "GlobalDecisionPointV");
                    PutResultsIntoVariable(m_SlotResultsDataWithOutPramble, "globalDescrambledDecisionPointV", suffix, "GlobalDescrambledDecisionPointV");

                    // normalize these traces
                    NormalizeTraceOwn((float[])m_CalcData["DataGlobalDecisionPointV"].Value, m_RmsMagDescrambledChips);
                    NormalizeTraceOwn((float[])m_CalcData["DataGlobalDescrambledDecisionPointV"].Value, m_RmsMagDescrambledChips);
                    isDataTracesCalced = true;
                }
                else if (dataWithPreambleMeasured && preambleInclude)
                {
                    // function used to put results in Hashtable, Vector for collection
                    PutResultsIntoVariable(m_SlotResultsDataWithPramble, "globalEVMV", suffix, "GlobalEVMV");
                    PutResultsIntoVariable(m_SlotResultsDataWithPramble, "globalMagnitudeErrorV", suffix, "GlobalMagnitudeErrorV");
                    PutResultsIntoVariable(m_SlotResultsDataWithPramble, "globalPhaseErrorV", suffix, "GlobalPhaseErrorV");
                    PutResultsIntoVariable(m_SlotResultsDataWithPramble, "globalDecisionPointV", suffix, "GlobalDecisionPointV");
                    PutResultsIntoVariable(m_SlotResultsDataWithPramble, "globalDescrambledDecisionPointV", suffix, "GlobalDescrambledDecisionPointV");
                    // normalize these traces
                    NormalizeTraceOwn((float[])m_CalcData["DataGlobalDecisionPointV"].Value, m_RmsMagDescrambledChips);
                    NormalizeTraceOwn((float[])m_CalcData["DataGlobalDescrambledDecisionPointV"].Value, m_RmsMagDescrambledChips);
                    isDataTracesCalced = true;
                }

            }

            // Covers both unmeasured data and measured data in the preamble case with no
            // with-preamble result.
            if (!isDataTracesCalced)
            {
                PutInvalidValueToVector(suffix, "GlobalEVMV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalMagnitudeErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalPhaseErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDecisionPointV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDescrambledDecisionPointV", vectorIndex);
                //actChList
                m_CalcData["DataActChListV"].Value = dblNullVecTemp; // empty vector
            }

            // ****** PREAMBLE
            suffix = "Preamble";
            //a condition need to consider while using multichannel estimator, conditional below
            if ((bool)m_CalcData["PreambleMeasured"].Value)
            {
                // function used to put results in Hashtable, Vector for collection
                PutResultsIntoVariable(m_SlotResultsPreamble, "globalEVMV", suffix, "GlobalEVMV");
                // Preamble follows the pilot steps, with its own tables and its own CDP/CDE arrays
                // for the active list.
                PutResultsIntoVariable(m_SlotResultsPreamble, "globalMagnitudeErrorV", suffix, "GlobalMagnitudeErrorV");
                PutResultsIntoVariable(m_SlotResultsPreamble, "globalPhaseErrorV", suffix, "GlobalPhaseErrorV");
                PutResultsIntoVariable(m_SlotResultsPreamble, "globalDecisionPointV", suffix, "GlobalDecisionPointV");
                PutResultsIntoVariable(m_SlotResultsPreamble, "globalDescrambledDecisionPointV", suffix, "GlobalDescrambledDecisionPointV");

                // normalize these traces
                NormalizeTraceOwn((float[])m_CalcData["PreambleGlobalDecisionPointV"].Value, m_RmsMagDescrambledChips);
                NormalizeTraceOwn((float[])m_CalcData["PreambleGlobalDescrambledDecisionPointV"].Value, m_RmsMagDescrambledChips);

                float[] activeChannelListV = (float[])m_SlotResultsPreamble["activeChannelListV"];
                float[] activeChannelTauV = (float[])m_SlotResultsPreamble["activeChannelTauV"];
                float[] activeChannelThetaV = (float[])m_SlotResultsPreamble["activeChannelThetaV"];

                // conditional used by multiChannelEstimator
                if (IsMultiChannelEstimationEnabled && (bool)m_CalcData["MCEPreambleMeasured"].Value)
                {
                    activeChannelTauV = (float[])m_SlotResultsMcePreamble["activeChannelTauV"];
                    activeChannelThetaV = (float[])m_SlotResultsMcePreamble["activeChannelThetaV"];
                }

                bool status3 = CreateSlotActiveChannelList(activeChannelListV,
                    activeChannelTauV, activeChannelThetaV,
                    m_VresSlotCdpActChListPreamble, m_VresSlotCdeActChListPreamble,
                    out actChList);
                if (status3)
                {
                    m_CalcData["PreambleActChListV"].Value = actChList;
                }
                else
                {
                    m_CalcData["PreambleActChListV"].Value = dblNullVecTemp; // empty vector
                }
            }
            else
            {
                // if user does not measure Preamble, we need to change the array in variable
                // since we's rather put zeros in the traces than keeping last measured results in traces
                PutInvalidValueToVector(suffix, "GlobalEVMV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalMagnitudeErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalPhaseErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDecisionPointV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDescrambledDecisionPointV", vectorIndex);
                //actChList
                m_CalcData["PreambleActChListV"].Value = dblNullVecTemp; // empty vector
            }

            //****** Overall1 results for IQ whole slot integration
            suffix = "Overall1";
            // The overall sets have no active channel list. Their decision-point vectors are
            // fetched as ArraySegmentEx<float> rather than float[] before normalization.
            if ((bool)m_CalcData["OverallMeasured"].Value)
            {
                // function used to put results in Hashtable, Vector for collection
                PutResultsIntoVariable(m_SlotResultsOverall1, "globalEVMV", suffix, "GlobalEVMV");
                PutResultsIntoVariable(m_SlotResultsOverall1, "globalMagnitudeErrorV", suffix, "GlobalMagnitudeErrorV");
                PutResultsIntoVariable(m_SlotResultsOverall1, "globalPhaseErrorV", suffix, "GlobalPhaseErrorV");
                PutResultsIntoVariable(m_SlotResultsOverall1, "globalDecisionPointV", suffix, "GlobalDecisionPointV");
                PutResultsIntoVariable(m_SlotResultsOverall1, "globalDescrambledDecisionPointV", suffix, "GlobalDescrambledDecisionPointV");

                // normalize these traces
                var overAll1SlotGlobalDecisionPointV = m_CalcData["Overall1GlobalDecisionPointV"].Value
                                                    as ArraySegmentEx<float>;
                var overAll1SlotGlobalDescrambledDecisionPointV = m_CalcData["Overall1GlobalDescrambledDecisionPointV"].Value
                                                    as ArraySegmentEx<float>;
                NormalizeTraceOwn(overAll1SlotGlobalDecisionPointV, m_RmsMagDescrambledChips);
                NormalizeTraceOwn(overAll1SlotGlobalDescrambledDecisionPointV, m_RmsMagDescrambledChips);
            }
            else
            {
                // if user does not measure Overall, we need to change the array in variable
                // since we's rather put zeros in the traces than keeping last measured results in traces
                PutInvalidValueToVector(suffix, "GlobalEVMV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalMagnitudeErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalPhaseErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDecisionPointV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDescrambledDecisionPointV", vectorIndex);
            }

            // Overall2 results for IQ whole slot integration
            suffix = "Overall2";
            // Overall2 repeats the Overall1 steps with its own table and the same normalization
            // factor.
            if ((bool)m_CalcData["OverallMeasured"].Value)
            {
                PutResultsIntoVariable(m_SlotResultsOverall2, "globalEVMV", suffix, "GlobalEVMV");
                PutResultsIntoVariable(m_SlotResultsOverall2, "globalMagnitudeErrorV", suffix, "GlobalMagnitudeErrorV");
                PutResultsIntoVariable(m_SlotResultsOverall2, "globalPhaseErrorV", suffix, "GlobalPhaseErrorV");
                PutResultsIntoVariable(m_SlotResultsOverall2, "globalDecisionPointV", suffix, "GlobalDecisionPointV");
                PutResultsIntoVariable(m_SlotResultsOverall2, "globalDescrambledDecisionPointV", suffix, "GlobalDescrambledDecisionPointV");

                // normalize these traces
                var overAll2SlotGlobalDecisionPointV = m_CalcData["Overall2GlobalDecisionPointV"].Value
                                                    as ArraySegmentEx<float>;
                var overAll2SlotGlobalDescrambledDecisionPointV = m_CalcData["Overall2GlobalDescrambledDecisionPointV"].Value
                                                    as ArraySegmentEx<float>;
                NormalizeTraceOwn(overAll2SlotGlobalDecisionPointV, m_RmsMagDescrambledChips);
                NormalizeTraceOwn(overAll2SlotGlobalDescrambledDecisionPointV, m_RmsMagDescrambledChips);
            }
            else
            {
                // if user does not measure Overall, we need to change the array in variable
                // since we's rather put zeros in the traces than keeping last measured results in traces
                PutInvalidValueToVector(suffix, "GlobalEVMV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalMagnitudeErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalPhaseErrorV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDecisionPointV", vectorIndex);
                PutInvalidValueToVector(suffix, "GlobalDescrambledDecisionPointV", vectorIndex);
            }

            // this must be a reference for power trace, we'll use descrambledChipV or IqTrace
            // just to keep consistance with CDMA 1xev implementation, we'll not multiply the mag by 1/lca
            var oneSlotV = m_CalcData["DescrambledIqTrace"].Value as ArraySegmentEx<float>;
            // The pilot, MAC and data descrambled decision-point vectors, by now normalized or
            // zeroed, are spliced into DescrambledIqTrace. This runs last so it sees their final
            // contents.
            float[] pilotMagSqrV = (float[])m_CalcData["PilotGlobalDescrambledDecisionPointV"].Value;
            float[] macMagSqrV = (float[])m_CalcData["MacGlobalDescrambledDecisionPointV"].Value;
            float[] dataMagSqrV = (float[])m_CalcData["DataGlobalDescrambledDecisionPointV"].Value;
            IntegrateChannelIqVs(oneSlotV, pilotMagSqrV, macMagSqrV, dataMagSqrV);
        }//CalculateSlotTraceResults

        // Create the activeChannelVectors which are listed in a table in the calc data. 
        // Each individual trace value is listed in this table.  The results are
        // derived from Agilent's current calcs (which are time dependent).
        // Table columns: symbol rate, channel number, modulation scheme (+/-: Qpsk I/Q),
        // Cdp power, Cde power, timing offset and phase offset relative to the first active channel.
        private bool CreateSlotActiveChannelList(float[] activeChannelListV, float[] activeChannelTauV,
            float[] activeChannelThetaV, double[] traceCdp, double[] traceCde, out double[] traceActChList)
        {
            // Returns false with an empty list when all three inputs are null or the channel list
            // is empty. Otherwise it builds seven doubles per channel and returns true. The
            // channel list holds three floats per channel (level, code number, phase code), so
            // nine floats give three rows.
            if (activeChannelListV == null && activeChannelTauV == null && activeChannelThetaV == null)
            {
                traceActChList = new double[0];
                return false;
            }
            if (activeChannelListV.Length == 0)
            {
                traceActChList = new double[0];
                return false;
            }
            // Integer division drops any trailing partial triple. Tau and theta need at least one
            // entry per channel, and traceCdp and traceCde must cover every cdpIndex computed
            // below.
            int noActiveChs = activeChannelListV.Length / 3;

            // 7 = SymbolRate, Code number, Mod scheme, Cdp power, Cde power, Timing offset, Phase offset
            const int noColumns = 7;
            traceActChList = new double[noActiveChs * noColumns];
            // Starts at negative infinity and is assigned only for phase codes 0 to 2. Any other
            // phase code keeps cdpIndex equal to the code number and reuses the previous row's
            // scheme value, or negative infinity on the first row.
            double modSchemeCode = Double.NegativeInfinity;
            double firstTimeOffset = 0;
            double firstPhaseOffset = 0;
            float chipRate = (float)m_CalcData["signalChipRate"].Value;
            
            {
                for (int channelIndex = 0; channelIndex < noActiveChs; channelIndex++)
                {
                    // Get the next set of Walsh code info.
                    int channelLevel = (int)activeChannelListV[channelIndex * 3];
                    int codeNumber = (int)activeChannelListV[channelIndex * 3 + 1];
                    int phaseCode = (int)activeChannelListV[channelIndex * 3 + 2];

                    // Convert Walsh code info to an index (level/code num -> index)
                    int cdpIndex = codeNumber;
                    // Phases 0 and 1 map a code onto an interleaved position: code 3 with phase 0
                    // gives index 6 and scheme +1, and with phase 1 gives index 7 and scheme -1.
                    // Phase 2 leaves index 3 with scheme 0.
                    switch (phaseCode)
                    {
                        case 0:
                            cdpIndex *= 2;
                            modSchemeCode = 1.0;
                            break;
                        case 1:
                            cdpIndex = 2 * cdpIndex + 1;
                            modSchemeCode = -1.0;
                            break;
                        case 2:
                            modSchemeCode = 0.0;
                            break;
                        default:
                            break;
                    }

                    {
                        // No Null pointer checks.
                        double cdp = traceCdp[cdpIndex]; // the linear data
                        double cde = traceCde[cdpIndex]; // the linear data

                        // ChipToUSec returns microseconds and the 1e-6 factor turns that into
                        // seconds. At a chip rate of 1,000,000, a tau of 0.5 chips becomes 5e-7 s.
                        double timeOffset = 1e-6 * ChipToUSec(activeChannelTauV[channelIndex], chipRate);
                        double phaseOffset = activeChannelThetaV[channelIndex];

                        // Columns 5 and 6 are relative to the first channel in list order, so row
                        // 0 always has zero timing and phase offset.
                        if (channelIndex == 0)
                        {
                            firstTimeOffset = timeOffset;
                            firstPhaseOffset = phaseOffset;
                        }

                        // The symbol rate column comes from the spreading level via the utility
                        // helper. Columns 3 and 4 are the linear CDP and CDE values at cdpIndex.
                        traceActChList[noColumns * channelIndex + 0] = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(channelLevel);
                        traceActChList[noColumns * channelIndex + 1] = codeNumber;
                        traceActChList[noColumns * channelIndex + 2] = modSchemeCode;
                        traceActChList[noColumns * channelIndex + 3] = cdp;
                        traceActChList[noColumns * channelIndex + 4] = cde;
                        traceActChList[noColumns * channelIndex + 5] = timeOffset - firstTimeOffset;
                        traceActChList[noColumns * channelIndex + 6] = phaseOffset - firstPhaseOffset;
                    }
                }// Active Channel List
                return true;
            }
        }//CreateSlotActiveChannelList


        /// <summary>
        /// Runs ProcessSlotCdpResults for the four bursts in turn. It publishes their CDP and CDE
        /// traces, active flags and reference powers, and keeps the active-info arrays in fields
        /// for the active channel lists built later in CalculateSlotTraceResults.
        /// </summary>
        private void CalcCdpcdeTraceResults()
        {
            double[] traceCdp;
            double[] traceCde;
            double[] traceCdpActiveInfo;
            double[] traceCdeActiveInfo;
            int[] traceCdpActiveFlag;
            double refPowerCDP = 1.0, refPowerCDE = 1.0;

            //Forward_CDP_Pilot
            ProcessSlotCdpResults(BurstType.Pilot, out traceCdp, out traceCde,
                 out traceCdpActiveInfo, out traceCdeActiveInfo,
                 out traceCdpActiveFlag, out refPowerCDP, out refPowerCDE);
            // For an unmeasured burst, these are zero-length arrays with reference powers of 1.0,
            // so the published traces are empty rather than stale.
            m_CalcData["PilotCDPV"].Value = traceCdp;
            m_CalcData["PilotCDEV"].Value = traceCde;
            m_VresSlotCdpActChListPilot = traceCdpActiveInfo;  // global record used in create active list
            m_VresSlotCdeActChListPilot = traceCdeActiveInfo;
            m_CalcData["PilotCdpActiveV"].Value = traceCdpActiveFlag;
            m_CalcData["PilotCDPVRefPower"].Value = refPowerCDP;
            m_CalcData["PilotCDEVRefPower"].Value = refPowerCDE;

            //Forward_CDP_MAC
            ProcessSlotCdpResults(BurstType.MAC, out traceCdp, out traceCde,
                 out traceCdpActiveInfo, out traceCdeActiveInfo,
                 out traceCdpActiveFlag, out refPowerCDP, out refPowerCDE);
            m_CalcData["MacCDPV"].Value = traceCdp;
            m_CalcData["MacCDEV"].Value = traceCde;
            m_VresSlotCdpActChListMac = traceCdpActiveInfo;
            m_VresSlotCdeActChListMac = traceCdeActiveInfo;
            m_CalcData["MacCdpActiveV"].Value = traceCdpActiveFlag;
            m_CalcData["MacCDPVRefPower"].Value = refPowerCDP;
            m_CalcData["MacCDEVRefPower"].Value = refPowerCDE;

            //Forward_CDP_Data
            ProcessSlotCdpResults(BurstType.Data, out traceCdp, out traceCde,
                out traceCdpActiveInfo, out traceCdeActiveInfo,
                out traceCdpActiveFlag, out refPowerCDP, out refPowerCDE);
            m_CalcData["DataCDPV"].Value = traceCdp;
            m_CalcData["DataCDEV"].Value = traceCde;
            m_VresSlotCdpActChListData = traceCdpActiveInfo;
            m_VresSlotCdeActChListData = traceCdeActiveInfo;
            m_CalcData["DataCdpActiveV"].Value = traceCdpActiveFlag;
            m_CalcData["DataCDPVRefPower"].Value = refPowerCDP;
            m_CalcData["DataCDEVRefPower"].Value = refPowerCDE;

            //Forward_CDP_Preamble
            ProcessSlotCdpResults(BurstType.Preamble, out traceCdp, out traceCde,
                 out traceCdpActiveInfo, out traceCdeActiveInfo,
                 out traceCdpActiveFlag, out refPowerCDP, out refPowerCDE);
            m_CalcData["PreambleCDPV"].Value = traceCdp;
            m_CalcData["PreambleCDEV"].Value = traceCde;
            m_VresSlotCdpActChListPreamble = traceCdpActiveInfo;
            m_VresSlotCdeActChListPreamble = traceCdeActiveInfo;
            m_CalcData["PreambleCdpActiveV"].Value = traceCdpActiveFlag;
            m_CalcData["PreambleCDPVRefPower"].Value = refPowerCDP;
            m_CalcData["PreambleCDEVRefPower"].Value = refPowerCDE;
        }//CalcCdpcdeTraceResults

        private void ProcessSlotCdpResults(BurstType burstType, out double[] vresSlotCdp, out double[] vresSlotCde,
            out double[] vresSlotCdp_ActChList, out double[] vresSlotCde_ActChList,
            out int[] vresSlotCdpActive, out double refPowerCDP, out double refPowerCDE)
        {
            // Builds CDP and CDE traces over the code tree for one burst using fresh statistics
            // objects, leaving the eight member objects untouched. The level-5 defaults apply only
            // until the burst switch sets them.
            int codeLengthMin = 5;
            int codeLengthMax = 5;
            int codeLengthTarget = 5;
            int codeLevelPowerOf2Max = 5;
            bool processTheBurst; 
            var inOrder = true;
            float totalPowerInThisSlotInDbm;
            // These vars are set based on burst type, multiple assignments
            float[] cdpV = new float[0];
            float[] cdeV = new float[0];
            float[] cdeDenominatorV = new float[0];
            float[] activeChList = new float[0];
            int[] cdpActivFlagsV = new int[0];
            int[] levelOffsetsVec = new int[0];
            int[] activeLevelsVec = new int[0];
            int[] activeCodesVec = new int[0];

            // Each burst's measured flag decides whether its table is read at all; an unknown
            // burst type counts as unmeasured.
            switch(burstType)
            {
                case BurstType.Pilot:
                    processTheBurst = (bool)m_CalcData["PilotMeasured"].Value;
                    break;
                case BurstType.MAC:
                    processTheBurst = (bool)m_CalcData["MacMeasured"].Value;
                    break;
                case BurstType.Data:
                    processTheBurst = (bool)m_CalcData["DataMeasured"].Value;
                    break;
                case BurstType.Preamble:
                    processTheBurst = (bool)m_CalcData["PreambleMeasured"].Value;
                    break;
                default:
                    processTheBurst = false;
                    break;
            }

            if (processTheBurst)
            {
                switch (burstType)
                {
                    case BurstType.Pilot:
                        inOrder = true;
                        // Set the number of elements that for the pilot.
                        codeLengthMin = codeLengthTarget = 5;
                        codeLengthMax = codeLevelPowerOf2Max = 5;
                        // Set the CDP vector.
                        cdpV = (float[])m_SlotResultsPilot["unnormalizedCDPV"];
                        cdeV = (float[])m_SlotResultsPilot["unnormalizedCDEV"];
                        cdeDenominatorV = (float[])m_SlotResultsPilot["cdeDenominatorV"];
                        activeChList = (float[])m_SlotResultsPilot["activeChannelListV"];
                        // get the power in dBm
                        totalPowerInThisSlotInDbm = (float)m_SlotResultsPilot["totalPowerInThisSlotInDBm"];
                        break;

                    case BurstType.MAC:
                        inOrder = true;
                        // Setup the code tree info.
                        codeLengthTarget = (m_SubType == 0) ? 6 : 7;
                        codeLengthMin = (m_SubType == 0) ? 6 : 7;
                        codeLengthMax = (m_SubType == 0) ? 6 : 7;
                        codeLevelPowerOf2Max = (m_SubType == 0) ? 6 : 7;
                        // Set the CDP vector
                        cdpV = (float[])m_SlotResultsMac["unnormalizedCDPV"];
                        cdeV = (float[])m_SlotResultsMac["unnormalizedCDEV"];
                        cdeDenominatorV = (float[])m_SlotResultsMac["cdeDenominatorV"];
                        activeChList = (float[])m_SlotResultsMac["activeChannelListV"];
                        totalPowerInThisSlotInDbm = (float)m_SlotResultsMac["totalPowerInThisSlotInDBm"];
                        break;

                    case BurstType.Data:
                        // Data uses target and minimum level 4 and maximum 5, raised to 6 for
                        // sub-types 2 and 3; the power-of-two maximum stays 4. Only data runs its
                        // first statistics pass with inOrder false.
                        inOrder = false; // Data has no in order polarity constraint.
                        // Setup the code tree info.                        
                        codeLengthTarget = 4;
                        codeLengthMin = 4;
                        codeLevelPowerOf2Max = 4;
                        codeLengthMax = 5;
                        // For 0 (DRC1 -- QPSK), and 1 (DRC -- PSK 8).
                        if (m_SubType == 2)
                        {
                            // 16QAM
                            codeLengthMax = 6;
                        }
                        else if (m_SubType == 3)
                        {
                            // 64
                            codeLengthMax = 6;
                        }
                        // cdpV is a temporary vector. Can be over written as necessary.
                        cdpV = (float[])m_SlotResultsDataWithOutPramble["unnormalizedCDPV"];
                        cdeV = (float[])m_SlotResultsDataWithOutPramble["unnormalizedCDEV"];
                        cdeDenominatorV = (float[])m_SlotResultsDataWithOutPramble["cdeDenominatorV"];
                        activeChList = (float[])m_SlotResultsDataWithOutPramble["activeChannelListV"];
                        totalPowerInThisSlotInDbm = (float)m_SlotResultsDataWithOutPramble["totalPowerInThisSlotInDBm"];
                        break;

                    case BurstType.Preamble:
                        inOrder = true;
                        // Setup the code tree info.                        
                        codeLengthTarget = codeLengthMin = 5;
                        codeLengthMax = codeLevelPowerOf2Max = 5;
                        // Preamble uses level 5 by default and 6 for sub-type 2. For sub-type 3,
                        // target and minimum are 6 while maximum and the power-of-two maximum are
                        // 7.
                        if (m_SubType == 2)
                        {
                            codeLengthTarget = codeLengthMin = 6;
                            codeLengthMax = codeLevelPowerOf2Max = 6;
                        }
                        else if (m_SubType == 3)
                        {
                            codeLengthTarget = codeLengthMin = 6;
                            codeLengthMax = codeLevelPowerOf2Max = 7;
                        }
                        // cdpV is a temporary vector. Can be over written as necessary.
                        cdpV = (float[])m_SlotResultsPreamble["unnormalizedCDPV"];
                        cdeV = (float[])m_SlotResultsPreamble["unnormalizedCDEV"];
                        cdeDenominatorV = (float[])m_SlotResultsPreamble["cdeDenominatorV"];
                        activeChList = (float[])m_SlotResultsPreamble["activeChannelListV"];
                        totalPowerInThisSlotInDbm = (float)m_SlotResultsPreamble["totalPowerInThisSlotInDBm"];
                        break;
                }
            }
            else
            {
                // Null inputs mark the unmeasured case. The second if below tests the same flag,
                // so it then skips the statistics and emits empty arrays.
                activeChList = null;
                cdeV = null;
                cdpV = null;
            }

            // This next if-else condition is coordinated with the big switch statement above.
            if (processTheBurst)
            {
                double cdeDenominatorVal;
                EvdoCdpResultStats cdpTempRecord;
                EvdoCdpResultStats cdeTempRecord;

                // The denominator lookup uses this method's level triple, so the table's
                // cdeDenominatorV must have maxLevel - minLevel + 1 entries.
                cdeDenominatorVal = RetrieveCdeDenomFromBV(cdeDenominatorV, codeLengthTarget, codeLengthMin, codeLengthMax);

                cdpTempRecord = new EvdoCdpResultStats();
                cdeTempRecord = new EvdoCdpResultStats();
                // The first pass, run with the burst's own inOrder, is kept only for its first
                // outputs: the active-channel info vectors used by the active channel list. Its
                // other outputs and reference powers are replaced by the second pass.
                cdpTempRecord.ClearResults();
                cdeTempRecord.ClearResults();

                cdpTempRecord.Initialize(codeLengthMin, codeLengthMax, codeLengthTarget, codeLevelPowerOf2Max, true, inOrder, true, CodeOrder.Hadmard);
                cdeTempRecord.Initialize(codeLengthMin, codeLengthMax, codeLengthTarget, codeLevelPowerOf2Max, true, inOrder, true, CodeOrder.Hadmard);

                cdpTempRecord.SetNewResult(cdpV, activeChList, 1.0);
                cdeTempRecord.SetNewResult(cdeV, null, 1.0, cdeDenominatorVal);

                cdpTempRecord.GetLatestDataToTraceVectors(out vresSlotCdp_ActChList, out levelOffsetsVec, out activeLevelsVec, out activeCodesVec, out refPowerCDP);
                cdeTempRecord.GetLatestDataToTraceVectors(out vresSlotCde_ActChList, out levelOffsetsVec, out activeLevelsVec, out activeCodesVec, out refPowerCDE);

                // Now make the actual CDP CDE traces over the entire code tree (set the double records)
                cdpTempRecord.ClearResults();
                cdeTempRecord.ClearResults();
                // The second pass reinitializes with inOrder true for every burst and yields the
                // full CDP and CDE traces. For CDP, the second output of this pass is kept as the
                // per-code active flags.
                cdpTempRecord.Initialize(codeLengthMin, codeLengthMax, codeLengthTarget, codeLevelPowerOf2Max, true, true, true, CodeOrder.Hadmard);
                cdeTempRecord.Initialize(codeLengthMin, codeLengthMax, codeLengthTarget, codeLevelPowerOf2Max, true, true, true, CodeOrder.Hadmard);

                cdpTempRecord.SetNewResult(cdpV, activeChList, 1.0);
                cdeTempRecord.SetNewResult(cdeV, null, 1.0, cdeDenominatorVal);

                cdpTempRecord.GetLatestDataToTraceVectors(out vresSlotCdp, out cdpActivFlagsV, out levelOffsetsVec, out activeLevelsVec, out refPowerCDP);
                cdeTempRecord.GetLatestDataToTraceVectors(out vresSlotCde, out levelOffsetsVec, out activeLevelsVec, out activeCodesVec, out refPowerCDE);
                vresSlotCdpActive = cdpActivFlagsV;
            }
            else
            {
                // Every out parameter must be assigned before return. The reference powers default
                // to 1.0, like the unmeasured scalar denominators.
                const int numTraceElm = 0;
                // empty vectors. Have to create this so that they are accessible in other places.
                vresSlotCdp = new double[numTraceElm];
                vresSlotCde = new double[numTraceElm];
                vresSlotCdpActive = new int[numTraceElm];
                vresSlotCdp_ActChList = new double[numTraceElm];
                vresSlotCde_ActChList = new double[numTraceElm];

                refPowerCDE = 1.0;
                refPowerCDP = 1.0;
            }
        }//ProcessSlotCdpResults

        //normalize trace
        private void NormalizeTraceOwn(IList<float> trace, double normalizeFactor)
        {
            // Divides each element in place by the factor, so the default factor of 1.0 leaves the
            // trace unchanged. For example, 0.3 with a factor of 0.5 becomes 0.6.
            for (int i = 0, length = trace.Count; i < length; i++)
            {
                trace[i] = (float)(trace[i] / normalizeFactor);
            }
        }//NormalizeTraceOwn

        /// <summary>
        /// Generates the overall source record channel I|Q pattern and power level traces.
        /// </summary>
        private void IntegrateChannelIqVs(ArraySegmentEx<float> oneSlotV, float[] pilotV, 
            float[] macV, float[] dataV)
        {
            // Splices one 2048-chip slot of 4096 interleaved floats into oneSlotV. Data chips fill
            // the slot first, then the pilot and MAC regions are overwritten from their own
            // vectors at the same positions. The target is resized before any check, so it has the
            // new size even after an early return.
            oneSlotV.Resize(4096);
            // Pilot or MAC vectors shorter than 4096 floats stop the splice before anything is
            // written.
            if (oneSlotV.Length > pilotV.Length || oneSlotV.Length > macV.Length)
                return;

            // These are the full full chip region indices to be over written with data.
            //When data depends on duration of listed traces
            if (dataV.Length < 2)
            {
                // A data vector of fewer than two floats counts as no data, so the slot is zeroed
                // before the pilot and MAC regions are written. A data vector of 2 to 4095 floats
                // returns without writing anything.
                for (int j = 0; j < oneSlotV.Length; j++)
                {
                    oneSlotV[j] = 0.0f;
                }
            }
            else if (dataV.Length >= oneSlotV.Length)
            {
                for (int j = 0; j < oneSlotV.Length; j++)
                {
                    oneSlotV[j] = dataV[j];
                }
            }//if
            else
            {
                return;
            }

            // copy the chip power from a FwdModulatedIqWaveform vector according to subtype and measured flag
            int portLength, startingCopyIndex;
            // Pilot regions are 96 chips from chip 464 and 96 chips from chip 1488, the second
            // half a slot later. PortionCopyTraceV copies floats 928..1119 and 2976..3167.
            portLength = 96; // copy 96 chips
            //Take the Pilots first.
            startingCopyIndex = 368 + 96; // 368 is the right edge of burst and 96 is the left edge.
            PortionCopyTraceV(oneSlotV, pilotV, startingCopyIndex, portLength);
            //See if you can to the next pilot burst
            startingCopyIndex = 1024 + 368 + 96;
            PortionCopyTraceV(oneSlotV, pilotV, startingCopyIndex, portLength);

            //Take the MAC bursts on both sides of each pilot burst
            portLength = 64;
            // MAC regions are the 64 chips on each side of each pilot region: chips 400..463 and
            // 560..623 in the first half, and 1424..1487 and 1584..1647 in the second.
            startingCopyIndex = 368 + 32; // 368 is the right edge of burst and 32 is the left edge
            PortionCopyTraceV(oneSlotV, macV, startingCopyIndex, portLength);
            startingCopyIndex = 368 + 96 + 96; // after the first pilot burst
            PortionCopyTraceV(oneSlotV, macV, startingCopyIndex, portLength);

            // Write this burst into the overall "left slot" chip based.
            startingCopyIndex = 1024 + 368 + 32;
            PortionCopyTraceV(oneSlotV, macV, startingCopyIndex, portLength);
            startingCopyIndex = 1024 + 368 + 96 + 96; // after the second pilot burst
            PortionCopyTraceV(oneSlotV, macV, startingCopyIndex, portLength);
        }//IntegrateChannelIqVs

        /// <summary>
        /// Turns the raw pilot time offset, in microseconds, into the displayed value. It wraps the
        /// offset to within half of a 32768-chip period, then subtracts the trigger interpolator
        /// time plus 5e-5, both scaled by 1e6.
        /// </summary>
        private double CalcAdjustedTimeOffset(double resultTimeOffset)
        {
            // hidden var used in calculation
            var chipRate = (float)m_CalcData["signalChipRate"].Value;
            var triggerInterpolatorTime = (double)m_CalcData["TriggerInterpolatorTimeSr"].Value;

            // Example at a chip rate of 1,000,000 with a trigger interpolator time of 1e-6: an
            // input of 20000 us wraps to -12768 us. Subtracting (1e-6 + 5e-5) * 1e6 = 51 then
            // gives -12819 us.
            double timeOffsetNew = AdjustTimeOffset(resultTimeOffset, chipRate);
            //This is for timeOffset displayed on UI
            timeOffsetNew -= (triggerInterpolatorTime + 5e-5) * 1e6; //us
            return timeOffsetNew;
        }//calcAdjustedTimeOffset

        public double AdjustTimeOffset(double timeOffsetInUsec, double chipRate)
        {
            double timeOffset = timeOffsetInUsec;
            // The period is 32768 chips expressed in microseconds. At a chip rate of 1,000,000
            // that is 32768 us, so results stay within -16384 to 16384.
            double slotLengthInUsec = 32768.0 / chipRate * 1e6; //USec

            // IEEERemainder rounds the quotient to the nearest integer, so 20000 over 32768 gives
            // 20000 - 32768 = -12768. The checks below move any result beyond half a period back
            // by one period.
            timeOffset = Math.IEEERemainder(timeOffset, slotLengthInUsec);
            if (timeOffset < -slotLengthInUsec / 2)
            {
                timeOffset += slotLengthInUsec;
            }
            else if (timeOffset > slotLengthInUsec / 2)
            {
                timeOffset -= slotLengthInUsec;
            }

            return timeOffset;
        }//AdjustTimeOffset


        // Set up to grab RefPower, PeakCDP, and CdpAct, PeakCDE, and CdeDenom info.
        private void InitCdpResultAnalyzerForSlot()
        {
            // has to call this first this func
            m_EvdoCdeResultSlotPilot.ClearResults();
            // Must run at the start of each scalar pass, after m_SubType is set. It clears all
            // eight statistics objects and gives each the code levels of its burst before any
            // SetNewResult call.
            m_EvdoCdeResultSlotMac.ClearResults();
            m_EvdoCdeResultSlotData.ClearResults();
            m_EvdoCdeResultSlotPreamble.ClearResults();
            m_EvdoCdpResultSlotPilot.ClearResults();
            m_EvdoCdpResultSlotMac.ClearResults();
            m_EvdoCdpResultSlotData.ClearResults();
            m_EvdoCdpResultSlotPreamble.ClearResults();

            int codeLengthTarget;
            int codeLengthMin;
            int codeLengthMax;
            int codeLevelPowerOf2Max = 5;

            // Data is different depending on whether we're in DRC1 or DRC4 sub-type
            bool inOrder = true;
            codeLengthMin = codeLengthMax = codeLengthTarget = 5;
            // Pilot uses level 5 for every bound, for both its CDP and CDE objects.
            m_EvdoCdpResultSlotPilot.Initialize(codeLengthTarget, codeLengthMax, codeLengthMin, codeLevelPowerOf2Max, true, inOrder, true, CodeOrder.Hadmard);
            // CDE: just peak and cdeDenomiatorVal are important here
            m_EvdoCdeResultSlotPilot.Initialize(codeLengthTarget, codeLengthMax, codeLengthMin, codeLevelPowerOf2Max, true, inOrder, true, CodeOrder.Hadmard);

            //*** MAC
            // Depends on whether we're in DRC1 or DRC4
            inOrder = true;
            // MAC uses level 7 for sub-types 2 and 3 and level 6 otherwise, the same split as
            // GetCodeLevel.
            if (m_SubType == 2 || m_SubType == 3)
            {
                codeLengthMin = codeLengthMax = codeLengthTarget = 7;
                codeLevelPowerOf2Max = 7;
            }
            else
            {
                codeLengthMin = codeLengthMax = codeLengthTarget = 6;
                codeLevelPowerOf2Max = 6;
            }
            m_EvdoCdpResultSlotMac.Initialize(codeLengthTarget, codeLengthMax, codeLengthMin, codeLevelPowerOf2Max, true, inOrder, true, CodeOrder.Hadmard);
            m_EvdoCdeResultSlotMac.Initialize(codeLengthTarget, codeLengthMax, codeLengthMin, codeLevelPowerOf2Max, true, inOrder, true, CodeOrder.Hadmard);

            //*** DATA
            // Depends on whether we're in DRC1 or DRC4
            int minLev, maxLev, targLev;
            bool dataInOrder = true;
            // Data spans levels 4 to 6 for sub-type 2, 4 to 7 for sub-type 3, and 4 to 5
            // otherwise, always targeting 4. The power-of-two maximum is set to the target level.
            if (m_SubType == 2)
            {
                minLev = 4;
                maxLev = 6;	// 16QAM
                targLev = 4;	// 16QAM
            }
            else if (m_SubType == 3)
            {
                minLev = 4;
                maxLev = 7;	// 64QAM
                targLev = 4;	// 64QAM
            }
            else
            {
                minLev = 4;
                maxLev = 5;	// QPSK and 8PSK
                targLev = 4;	// QPSK and 8PSK
            }
            codeLengthTarget = targLev;
            codeLengthMin = minLev;
            codeLengthMax = maxLev;
            codeLevelPowerOf2Max = targLev;
            m_EvdoCdpResultSlotData.Initialize(codeLengthTarget, codeLengthMax, codeLengthMin, codeLevelPowerOf2Max, true, dataInOrder, true, CodeOrder.Hadmard);
            m_EvdoCdeResultSlotData.Initialize(codeLengthTarget, codeLengthMax, codeLengthMin, codeLevelPowerOf2Max, true, dataInOrder, true, CodeOrder.Hadmard);

            //*** Preamble
            // Preamble DATA
            // Depends on whether we're in DRC1 or DRC4
            inOrder = true;
            // Preamble uses one level for every bound: 6 for sub-type 2, 7 for sub-type 3, and 5
            // otherwise.
            if (m_SubType == 2)
            {
                codeLengthMin = codeLengthMax = codeLengthTarget = 6;
                codeLevelPowerOf2Max = 6;
            }
            else if (m_SubType == 3)
            {
                codeLengthMin = codeLengthMax = codeLengthTarget = 7;
                codeLevelPowerOf2Max = 7;
            }
            else
            {
                codeLengthMin = codeLengthMax = codeLengthTarget = 5;
                codeLevelPowerOf2Max = 5;
            }
            // Now set the CDP/CDE stuff.
            m_EvdoCdpResultSlotPreamble.Initialize(codeLengthTarget, codeLengthMax, codeLengthMin, codeLevelPowerOf2Max, true, inOrder, true, CodeOrder.Hadmard);
            m_EvdoCdeResultSlotPreamble.Initialize(codeLengthTarget, codeLengthMax, codeLengthMin, codeLevelPowerOf2Max, true, inOrder, true, CodeOrder.Hadmard);
        }//InitCdpResultAnalyzerForSlot

        // For some quantities we need a hashtable. 
        // For others, like traces, a C# array
        private void PutResultsIntoVariable(Hashtable trace, string bebopString, string suffix, string variableKey)
        {
            // if not null copy and cast into vector
            if (trace[bebopString] != null && trace[bebopString] is float[])
            {
                // Assigns the table entry when it is a float[] or an ArraySegmentEx<float>. A
                // missing entry or any other type publishes a new empty float array instead, so
                // the variable is never left null by this call.
                m_CalcData[suffix + variableKey].Value = trace[bebopString];
            }
            else if (trace[bebopString] != null && trace[bebopString] is ArraySegmentEx<float>)
            {
                m_CalcData[suffix + variableKey].Value = trace[bebopString];
            }
            else
            {
                float[] itmp;
                itmp = new float[0];
                m_CalcData[suffix + variableKey].Value = itmp;
            }
        }

        // Fills the vector m_CalcData[suffix + variableKey] with zeros
        // This is somewhat awkward, but it keeps the CalcVar vectors looking similar
        private void PutInvalidValueToVector(string suffix, string variableKey, int length)
        {
            {
                // Zeroes every element of the vector already held under the key, keeping its
                // length. The value must be an IList<float>; otherwise the cast yields null and
                // reading Count throws.
                var traceValues = m_CalcData[suffix + variableKey].Value as IList<float>;
                for (int i = 0; i < traceValues.Count; i++)
                {
                    traceValues[i] = 0.0f;
                }
            }
        }//PutInvalidValueToVector

        /// <summary>
        /// Single source of code-level ranges (target, minimum and maximum level) for the scalar
        /// path and total power, per burst and sub-type. Example: data with sub-type 2 gives 4, 4
        /// and 6, so its CDP vector spans 16+32+64 codes.
        /// </summary>
        private static void GetCodeLevel(BurstType burstType, int subtype,
                          out int targetLevel, out int minLevel, out int maxLevel)
        {
            switch (burstType)
            {
                case BurstType.Pilot:
                    targetLevel = minLevel = maxLevel = 5;
                    break;
                case BurstType.MAC:
                    if (subtype == 2 || subtype == 3)
                    {
                        targetLevel = minLevel = maxLevel = 7;
                    }
                    else
                    {
                        targetLevel = minLevel = maxLevel = 6;
                    }
                    break;
                case BurstType.Data:
                    if (subtype == 2)// 16QAM
                    {
                        targetLevel = 4;
                        minLevel = 4;
                        maxLevel = 6;
                    }
                    else if (subtype == 3)
                    {
                        targetLevel = 4;
                        minLevel = 4;
                        maxLevel = 6;
                    }
                    else
                    {
                        targetLevel = 4;
                        minLevel = 4;
                        maxLevel = 5;
                    }
				    break;
                case BurstType.Preamble:
                    if (subtype == 2)
                    {
                        targetLevel = minLevel = maxLevel = 6;
                    }
                    else if (subtype == 3)
                    {
                        targetLevel = 7;
                        minLevel = 6;
                        maxLevel = 7;
                    }
                    else
                    {
                        targetLevel = minLevel = maxLevel = 5;
                    }
                    break;
                // An unknown burst type trips a debug assertion and returns zero for all three
                // levels, so CalcTotalPowerFromCdpv would expect a 2-float vector.
                default:
                    AssertUtil.DebugAssert("CalcResultsRhoCdma1xev", false,
                        "GetCodeLevel", "");
                    targetLevel = minLevel = maxLevel = 0;
                    break;
            }
        }//GetCodeLevel

        // Gets total power from BEBOP result
        // This function is much simpler than in previous implementations
        private static double CalcTotalPowerFromCdpv(float[] unnormalizedCdpv, BurstType burstType, int subType)
        {

            // Sums the CDP floats of the target level only, although the vector holds every level
            // from minimum to maximum at two floats per code. Example for data with sub-type 0:
            // levels 4 and 5 give 16+32 = 48 codes, so 96 floats are expected and 32 are summed,
            // starting at twice the level offset.
            int minLevel;       // min level of covered code range
            int maxLevel;       // max level of covered code range
            int targetLevel;    // target level used to normalize waveform

            GetCodeLevel(burstType, subType, out targetLevel, out minLevel, out maxLevel);

            // sum the code count of every level from min level to max level
            int codeNum = 0;
            for (int lvl = minLevel; lvl <= maxLevel; lvl++)
                codeNum += (int)Math.Pow(2.0, lvl);
            codeNum *= 2;   // for two real number for each CDP
            // A length mismatch is reported only by a debug assertion. The sum still reads up to
            // levelOffset + 2*2^target floats.
            AssertUtil.DebugAssert("CalcResultsRhoCdma1xev",
                codeNum == unnormalizedCdpv.Length,
                "CalcTotalPowerFromCDPV", "");
            // codeLevel(MinLevel to maxLevel), codeNumber(total number of code in current codelevel)
            int levelOffset = EVDOMacUitilities.GetLevelOffset(minLevel, targetLevel) * 2;
            int codeLevelPow2 = (int)Math.Pow(2.0, targetLevel) * 2;  // two real number for each CDP

            double totalPower = 0;
            for (int k = 0; k < codeLevelPow2; k++)
            {
                totalPower += unnormalizedCdpv[levelOffset + k];  // may over allocated but it's ok
            }
            return totalPower;
        }//CalcTotalPowerFromCdpv

        /// <summary>
        /// Gets the code denominator, which is the normalization 
        /// value used in the SVM calculation to cancel out the integrated IF 
        /// self-noise contribution.
        /// Technically, the self-noise contribution is slightly different for
        /// each code level of the BurstType, that is why the switch statements are used).
        /// </summary>
        /// <param name="cdeDenomV">input COdeDenominator Vector to grab value from</param>
        /// <param name="targetCodeLevel">Level used for target wavefrom (gets target level from GetCodeLevel)</param>
        /// <param name="minCodeLevel">min Code Level for current Burst (which slot number).</param>
        /// <param name="maxCodeLevel">max Code Level for current Burst (which slot number).</param>
        /// 
        //copy from fwd_cdma1xev_miscfunctions.cpp
        private static double RetrieveCdeDenomFromBV(float[] cdeDenomV, int targetCodeLevel, int minCodeLevel, int maxCodeLevel)
        {
            // Returns the entry for the target level from a vector holding one denominator per
            // level from minimum to maximum. Example: preamble with sub-type 3 spans levels 6 to
            // 7, so the vector has 2 entries and index 7 - 6 = 1 is read. Every check here,
            // including the positive-result check, is a debug assertion only.
            AssertUtil.DebugAssert("EVDOFwdMiscFunctions", (minCodeLevel <= maxCodeLevel), "minCodeLevel > maxCodeLevel in retrieveCdeDenomFromBV()");
            AssertUtil.DebugAssert("EVDOFwdMiscFunctions", (minCodeLevel <= targetCodeLevel), "minCodeLevel > targetCodeLevel in retrieveCdeDenomFromBV()");
            AssertUtil.DebugAssert("EVDOFwdMiscFunctions", (targetCodeLevel <= maxCodeLevel), "targetCodeLevel > maxCodeLevel in retrieveCdeDenomFromBV()");
            int expectedLengthOfVectorOfCodeDenominators = maxCodeLevel - minCodeLevel + 1;
            AssertUtil.DebugAssert("EVDOFwdMiscFunctions",
                cdeDenomV.Length == expectedLengthOfVectorOfCodeDenominators,
                "maxCodeLevel = " + maxCodeLevel.ToString() +
                "; minCodeLevel = " + minCodeLevel.ToString() +
                "; cdeDenomV.Length = " + cdeDenomV.Length.ToString());
            int offset = targetCodeLevel - minCodeLevel;
            double cdeDenomVal = cdeDenomV[offset];
            AssertUtil.DebugAssert("EVDOFwdMiscFunctions", (cdeDenomVal > 0.0), "cdeDenomVal < 0.0 in retrieveCdeDenomFromBV()");

            return cdeDenomVal;
        }//RetrieveCdeDenomFromBV


        /// <summary>
        /// Computes the RMS magnitude over selected windows of an interleaved I/Q trace; each
        /// window is a start chip and a chip count. Windows that extend past the trace's chip count
        /// are skipped. The squared magnitudes of all remaining chips are averaged before the
        /// square root, and -1 is returned when no window fits.
        /// </summary>
        public static double CalcTraceRmsMag(ArraySegmentEx<float> trace, int[] startIndexArray,
                                             int[] lengthArray, int numOfBursts)
        {
            // figure out total legth of the trace
            int tlen = trace.Length / 2;

            // now cycle through all bursts finding index of first
            // complete burst after tStart
            double summedAvgTraceMagSqr = 0;
            int burstIndex;
            int traceIndex = 0;
            int countSample = 0;
            double result = -1;
            // Example: one window covering chips 0..1 with I/Q values (3,4) and (0,0) sums 25 over
            // 2 samples. The mean is 12.5, giving a result of about 3.54.
            for (burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
            {
                // check for complete burst
                if ((startIndexArray[burstIndex] + lengthArray[burstIndex]) <= tlen)
                {
                    // Found a complete burst
                    for (traceIndex = startIndexArray[burstIndex] * 2;
                         traceIndex < (startIndexArray[burstIndex] + lengthArray[burstIndex]) * 2;
                         traceIndex += 2)
                    {
                        summedAvgTraceMagSqr += (trace[traceIndex] * trace[traceIndex] +
                                                 trace[traceIndex + 1] * trace[traceIndex + 1]);
                        countSample += 1;
                    }
                }
            }//for

            //Avg
            summedAvgTraceMagSqr /= countSample;

            // When countSample is 0 the division above yields NaN, and this check makes the method
            // return -1 instead.
            if (countSample != 0)
                result = Math.Sqrt(summedAvgTraceMagSqr);

            return result;
        }//CalcTraceRmsMag


        /// <summary>
        /// Converts chips to microseconds: 614.4 chips at 1,228,800 chips per second give 500 us.
        /// </summary>
        public static double ChipToUSec(double chipVal, double chipRate)
        {
            double temp;
            temp = chipVal / chipRate;
            temp *= 1000000.0;
            return temp;
        }

        /// <summary>
        /// Computes the spread (maximum minus minimum) of channel timing, in nanoseconds, and of
        /// channel phase, in the units of theta, and overwrites both ref arguments. Both arrays
        /// need at least one entry. Unequal lengths trip only a debug assertion, and the loop
        /// follows the tau length.
        /// </summary>
        public static void CalcMaxChTimingAndPhaseDiff(ref double maxChTimingDiffInNSec, ref double maxChPhaseDiffInRad,
            float chipRate, float[] pActiveChannelTauV, float[] pActiveChannelThetaV)
        {
            AssertUtil.DebugAssert("CalcResultsRhoCdma1xev",
                pActiveChannelTauV.Length == pActiveChannelThetaV.Length,
                "calcMaxChTimingAndPhaseDiff");

            int i;
            int len = pActiveChannelTauV.Length;

            float maxTau = 0.0f;
            float minTau = 0.0f;
            float maxTheta = 0.0f;
            float minTheta = 0.0f;

            // Seeding with element 0 means a single channel yields zero for both spreads.
            maxTau = pActiveChannelTauV[0];
            minTau = pActiveChannelTauV[0];
            maxTheta = pActiveChannelThetaV[0];
            minTheta = pActiveChannelThetaV[0];

            for (i = 1; i < len; i++)
            {
                maxTau = maxTau > pActiveChannelTauV[i] ? maxTau : pActiveChannelTauV[i];
                minTau = minTau < pActiveChannelTauV[i] ? minTau : pActiveChannelTauV[i];
                maxTheta = maxTheta > pActiveChannelThetaV[i] ? maxTheta : pActiveChannelThetaV[i];
                minTheta = minTheta < pActiveChannelThetaV[i] ? minTheta : pActiveChannelThetaV[i];
            }

            double tauDiff = maxTau - minTau;
            maxChPhaseDiffInRad = maxTheta - minTheta;
            // The timing spread goes from chips to microseconds via ChipToUSec, then to
            // nanoseconds via the factor 1000.
            maxChTimingDiffInNSec = 1000.0 * ChipToUSec(tauDiff, chipRate);
        }//CalcMaxChTimingAndPhaseDiff

        /// <summary>
        /// Copies numPoints complex points starting at point startIndex, reading and writing the
        /// same float positions, 2*startIndex through 2*(startIndex+numPoints)-1, in both vectors.
        /// Both must hold at least that many floats. Example: start 400 with 64 points copies
        /// floats 800..927.
        /// </summary>
        public static void PortionCopyTraceV(ArraySegmentEx<float> destV, float[] srcV, int startIndex, int numPoints)
        {
            // start index base on waveform point
            // numPoint is number of point need to copy
            int endIndex = startIndex * 2 + (numPoints * 2) - 1;
            for (int i = startIndex * 2; i <= endIndex; i++)
            {
                destV[i] = srcV[i];
            }
        }
    }//class

}//namespace
