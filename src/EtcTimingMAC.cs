/*
 * Turns CDP and CDE values, looked up by key in a hashtable, into 16 output slots for a
 * CdpVectorOutputHandler. CdpInputHandler reads one value per code level and index.
 * BaseCalculateCdp fills its 16-entry arrays either for a single level or, in composite mode, by
 * spreading each active code across the slots it covers at the deepest level. CdpDisplayInterface
 * writes colours and bar widths, and CdpOutputRegisterInterface writes values and flags; both
 * repeat each entry RepeatTimes times. Call order matters: SetCalcParam, then Exec, then the
 * output classes, which read the arrays Exec filled.
 */
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    public class BaseCalculateCdp
    {
        /// <summary>
        /// 16 slots = 2^MAX_LEVEL, the number of codes at the deepest level, 4.
        /// </summary>
        private const int MAX_NUMBER_OF_DATA = 16;
        private const int MAX_LEVEL = 4;

        /// <summary>
        /// Each DBM/DB pair holds the same slot's lookup with normalize false and with normalize
        /// true, taken from GetCdp or GetCde.
        /// </summary>
        private double[] m_cdpDataInDBM = new Double[MAX_NUMBER_OF_DATA];
        private double[] m_cdpDataInDB = new Double[MAX_NUMBER_OF_DATA];
        private double[] m_cdeDataInDBM = new Double[MAX_NUMBER_OF_DATA];
        private double[] m_cdeDataInDB = new Double[MAX_NUMBER_OF_DATA];
        /// <summary>
        /// Code length of the code whose values fill the slot, 2^level. It is 0 where ClearVector
        /// left the slot unwritten.
        /// </summary>
        private int[] m_codeLength = new int[MAX_NUMBER_OF_DATA];
        private bool[] m_activeFlag = new bool[MAX_NUMBER_OF_DATA];
        private double[] m_cdpScpiInDBM = new Double[MAX_NUMBER_OF_DATA];
        private double[] m_cdpScpiInDB = new Double[MAX_NUMBER_OF_DATA];
        private double[] m_cdeScpiInDBM = new Double[MAX_NUMBER_OF_DATA];
        private double[] m_cdeScpiInDB = new Double[MAX_NUMBER_OF_DATA];
        private bool[] m_activeFlagScpi = new bool[MAX_NUMBER_OF_DATA];
        private int m_numberOfMeasData;
        private int m_repeatTimes;
        private int m_codeDepth;
        private bool m_compositeOn;
        private CdpInputHandler m_inputData;

        public double[] CdpDataInDBM { get { return m_cdpDataInDBM; } }
        public double[] CdpDataInDB { get { return m_cdpDataInDB; } }
        public double[] CdeDataInDBM { get { return m_cdeDataInDBM; } }
        public double[] CdeDataInDB { get { return m_cdeDataInDB; } }
        public int[] CodeLength { get { return m_codeLength; } }
        public bool[] ActiveFlag { get { return m_activeFlag; } }
        public double[] CdpScpiInDBM { get { return m_cdpScpiInDBM; } }
        public double[] CdpScpiInDB { get { return m_cdpScpiInDB; } }
        public double[] CdeScpiInDBM { get { return m_cdeScpiInDBM; } }
        public double[] CdeScpiInDB { get { return m_cdeScpiInDB; } }
        public bool[] ActiveFlagScpi { get { return m_activeFlagScpi; } }
        public int NumberOfMeasData { get { return m_numberOfMeasData; } }
        public int RepeatTimes { get { return m_repeatTimes; } }

        /// <summary>
        /// Composite mode forces depth MAX_LEVEL and ignores level. Level must be 0 to 4 so that
        /// 2^level entries fit in the 16-slot arrays.
        /// </summary>
        public void SetCalcParam(bool compositeOn, int level)
            {
            m_compositeOn = compositeOn;
            if (m_compositeOn)
                {
                m_codeDepth = MAX_LEVEL;
                }
            else
                {
                m_codeDepth = level;
                }

            // For depths 0 to 4, NumberOfMeasData × RepeatTimes = 16, so the output loops write
            // exactly 16 slots. Example: level 2 gives 4 entries repeated 4 times; composite gives
            // 16 entries repeated once.
            m_numberOfMeasData = 1 << m_codeDepth;
            m_repeatTimes = MAX_NUMBER_OF_DATA / m_numberOfMeasData;
            }

        /// <summary>
        /// Clears every array to -infinity, zero or false first, so a slot this run does not write
        /// cannot keep the previous run's values. Composite mode then merges all levels; otherwise
        /// only level m_codeDepth is read. The input handler is kept for the private readers to
        /// use.
        /// </summary>
        public void Exec(CdpInputHandler inputHandler)
            {
            ClearVector();

            m_inputData = inputHandler;

            if (m_compositeOn == true)
                {
                GetOVSFData();
                }
            else
                {
                GetOVSFDataByDepth();
                }
            }

        private void GetAllOVSFData()
            {
            int chMax = 0;
            int chCnt = 0;
            int i, j;

            chMax = MAX_LEVEL;
            chCnt = 0;

            for (i = 0; i <= chMax; i++)
                {
                int cntleen = 1 << i;
                for (j = 0; j < cntleen; j++)
                    {
                    m_cdpScpiInDBM[chCnt] = m_inputData.GetCdp(i, j, false);
                    m_cdpScpiInDB[chCnt] = m_inputData.GetCdp(i, j, true);
                    m_cdeScpiInDBM[chCnt] = m_inputData.GetCde(i, j, false);
                    m_cdeScpiInDB[chCnt] = m_inputData.GetCde(i, j, true);
                    m_activeFlagScpi[chCnt] = m_inputData.GetStatus(i, j);
                    chCnt++;
                    }
                }
            }

        /// <summary>
        /// Reads the 2^m_codeDepth codes of one level into slots 0 through 2^depth − 1, each with
        /// code length 2^depth. Example: depth 3 fills slots 0–7 with code length 8, and slots 8–15
        /// keep their cleared values.
        /// </summary>
        private void GetOVSFDataByDepth()
            {
            int cntleen = 1 << m_codeDepth;

            for (int i = 0; i < cntleen; i++)
                {
                m_cdpDataInDBM[i] = m_inputData.GetCdp(m_codeDepth, i, false);
                m_cdpDataInDB[i] = m_inputData.GetCdp(m_codeDepth, i, true);
                m_cdeDataInDBM[i] = m_inputData.GetCde(m_codeDepth, i, false);
                m_cdeDataInDB[i] = m_inputData.GetCde(m_codeDepth, i, true);
                m_codeLength[i] = cntleen;
                m_activeFlag[i] = m_inputData.GetStatus(m_codeDepth, i);
                }
            }

        /// <summary>
        /// Walks levels 0 to 4. Each active code k at level j covers z = 16 / 2^j slots starting at
        /// z × k, writing its values, code length 2^j and a true flag there and marking those slots
        /// in calcMask. Deeper levels overwrite shallower ones where they overlap. Example: active
        /// code 1 at level 1 gives z = 8, so slots 8–15 receive code length 2. Slots still unmarked
        /// are then filled from level 4 with code length 16 and flagged inactive.
        /// </summary>
        private void GetOVSFData()
            {
            // Composite mode sets m_codeDepth to MAX_LEVEL, so this is 16 and the second loop
            // covers every slot.
            int cntleen = 1 << m_codeDepth;
            int cnt = 0;
            int j, k, z;
            int maxDepth;               //4
            int numberOfLevelData;      //使用する地数
            bool status;
            bool[] calcMask = new bool[MAX_NUMBER_OF_DATA];

            maxDepth = MAX_LEVEL;

            for (j = 0; j <= maxDepth; j++)
                {
                numberOfLevelData = 1 << j;
                for (k = 0; k < numberOfLevelData; k++)
                    {
                    status = m_inputData.GetStatus(j, k);
                    if (status == true)
                        {
                        z = MAX_NUMBER_OF_DATA / numberOfLevelData;
                        for (cnt = 0; cnt < z; cnt++)
                            {
                            m_cdpDataInDBM[z * k + cnt] = m_inputData.GetCdp(j, k, false);
                            m_cdpDataInDB[z * k + cnt] = m_inputData.GetCdp(j, k, true);
                            m_cdeDataInDBM[z * k + cnt] = m_inputData.GetCde(j, k, false);
                            m_cdeDataInDB[z * k + cnt] = m_inputData.GetCde(j, k, true);
                            m_codeLength[z * k + cnt] = numberOfLevelData;
                            m_activeFlag[z * k + cnt] = true;
                            calcMask[z * k + cnt] = true;
                            }
                        }
                    }
                }
            for (int i = 0; i < cntleen; i++)
                {
                if (calcMask[i] == false)
                    {
                    m_cdpDataInDBM[i] = m_inputData.GetCdp(MAX_LEVEL, i, false);
                    m_cdpDataInDB[i] = m_inputData.GetCdp(MAX_LEVEL, i, true);
                    m_cdeDataInDBM[i] = m_inputData.GetCde(MAX_LEVEL, i, false);
                    m_cdeDataInDB[i] = m_inputData.GetCde(MAX_LEVEL, i, true);
                    m_codeLength[i] = cntleen;
                    m_activeFlag[i] = false;
                    }
                }
            }

        /// <summary>
        /// Resets all eleven arrays across all 16 slots; values use -infinity so an unfilled slot
        /// reads as no signal rather than as 0.
        /// </summary>
        private void ClearVector()
            {
            for (int i = 0; i < MAX_NUMBER_OF_DATA; i++)
                {
                m_cdpDataInDBM[i] = Double.NegativeInfinity;
                m_cdpDataInDB[i] = Double.NegativeInfinity;
                m_cdeDataInDBM[i] = Double.NegativeInfinity;
                m_cdeDataInDB[i] = Double.NegativeInfinity;
                m_codeLength[i] = 0;
                m_activeFlag[i] = false;
                m_cdpScpiInDBM[i] = Double.NegativeInfinity;
                m_cdpScpiInDB[i] = Double.NegativeInfinity;
                m_cdeScpiInDBM[i] = Double.NegativeInfinity;
                m_cdeScpiInDB[i] = Double.NegativeInfinity;
                m_activeFlagScpi[i] = false;
                }
            }
        }

    /// <summary>
    /// Exec colours each entry by its active flag, 14 when active and 7 when not. It gives the
    /// entry a bar width of 16 / code length and repeats it RepeatTimes times, so consecutive
    /// output slots follow the same layout as CdpOutputRegisterInterface.
    /// </summary>
    public class CdpDisplayInterface
    {
        public void Exec(BaseCalculateCdp cdpData, CdpVectorOutputHandler outputHandler)
            {
            int dataCnt = 0;
            Int32 color;
            int barWidth = 0;

            for (int i = 0; i < cdpData.NumberOfMeasData; i++)
                {
                if (cdpData.ActiveFlag[i] == false)
                    {
                    color = 7;
                    }
                else
                    {
                    color = 14;
                    }
                for (int j = 0; j < cdpData.RepeatTimes; j++)
                    {
                    // Integer division: a code length of 4 gives a width of 4, and 16 gives 1, so
                    // the widths of one level's bars sum to 16.
                    barWidth = GetBarWidth(cdpData.CodeLength[i]);
                    outputHandler.SetColor(dataCnt, color);
                    outputHandler.SetBarWidth(dataCnt, barWidth);
                    dataCnt++;
                    }
                }
            }

        /// <summary>
        /// Puts all 16 slots into colour 7 with width 1, the width a level-4 code gets.
        /// </summary>
        public void ExecUncal(CdpVectorOutputHandler outputHandler)
            {
            for (int dataCnt = 0; dataCnt < 16; dataCnt++)
                {
                outputHandler.SetColor(dataCnt, 7);
                outputHandler.SetBarWidth(dataCnt, 1);
                }
            }

        private static int GetBarWidth(int codeLength)
            {
            return 16 / codeLength;
            }
        }

    /// <summary>
    /// OutputData must be set before any Get call. Each lookup builds a key from a prefix, the
    /// level and the index, and uses only the first element of the vector found.
    /// </summary>
    public class CdpInputHandler
    {
        private System.Collections.Hashtable m_outputData;
        public System.Collections.Hashtable OutputData
            {
            get { return m_outputData; }
            set { m_outputData = value; }
            }

        /// <summary>
        /// Example key for level 2, index 3, normalized:
        /// "normalizedCDPV.ChannelLevel-2.ChannelIndex-3.". A null or empty vector becomes
        /// -infinity before the conversion, and the conversion receives the same normalize flag
        /// that chose the key.
        /// </summary>
        public double GetCdp(int level, int index, bool normalize)
            {
            float[] tmpData = new float[0];
            double tmpValue = 0.0;
            string hashLevel = "ChannelLevel-" + level + ".";
            string hashIndex = "ChannelIndex-" + index + ".";
            string hashArray;

            if (normalize == true)
                {
                hashArray = "normalizedCDPV." + hashLevel + hashIndex;
                }
            else
                {
                hashArray = "unnormalizedCDPV." + hashLevel + hashIndex;
                }

            // 逆アロケートされない為エラーが発生しやすいので、try-cach設定してない。
            TdMacUitilities.PutBebopVectorIntoArray(m_outputData, ref tmpData, hashArray);
            if (tmpData == null || tmpData.Length == 0)
                {
                tmpValue = double.NegativeInfinity;
                }
            else
                {
                tmpValue = tmpData[0];
                }

            tmpValue = Utilities.TranslateVoltSqrToDb(tmpValue, normalize, 0.0);
            return tmpValue;
            }

        /// <summary>
        /// Same lookup and conversion as GetCdp, using the CDEV key prefixes instead of CDPV.
        /// </summary>
        public double GetCde(int level, int index, bool normalize)
            {
            float[] tmpData = new float[0];
            double tmpValue = 0.0;
            string hashLevel = "ChannelLevel-" + level + ".";
            string hashIndex = "ChannelIndex-" + index + ".";
            string hashArray;

            if (normalize == true)
                {
                hashArray = "normalizedCDEV." + hashLevel + hashIndex;
                }
            else
                {
                hashArray = "unnormalizedCDEV." + hashLevel + hashIndex;
                }

            // 逆アロケートされない為エラーが発生しやすいので、try-cach設定してない。
            TdMacUitilities.PutBebopVectorIntoArray(m_outputData, ref tmpData, hashArray);
            if (tmpData == null || tmpData.Length == 0)
                {
                tmpValue = double.NegativeInfinity;
                }
            else
                {
                tmpValue = tmpData[0];
                }

            tmpValue = Utilities.TranslateVoltSqrToDb(tmpValue, normalize, 0.0);
            return tmpValue;
            }

        /// <summary>
        /// Returns true only when the activeFlagBV vector has a first element and that element is
        /// true. An empty vector reads as inactive.
        /// </summary>
        public bool GetStatus(int level, int index)
            {
            bool[] tmpData = new bool[0];
            bool isActive = false;
            string hashLevel = "ChannelLevel-" + level + ".";
            string hashIndex = "ChannelIndex-" + index + ".";
            string hashArray = "activeFlagBV." + hashLevel + hashIndex;

            // 逆アロケートされない為エラーが発生しやすいので、try-cach設定してない。
            TdMacUitilities.PutBebopBitVectorIntoArray(m_outputData, ref tmpData, hashArray);
            if (tmpData.Length != 0 && tmpData[0] == true)
                {
                isActive = true;
                }

            return isActive;
            }
        }

    /// <summary>
    /// Exec1 writes the DB and DBM forms, active flags and code lengths. Exec2 writes the display
    /// values, taking the DB arrays when Normalize is true and the DBM arrays otherwise. Both
    /// expand entry i into RepeatTimes consecutive slots.
    /// </summary>
    public class CdpOutputRegisterInterface
    {
        private bool m_normalize;
        public bool Normalize
            {
            get { return m_normalize; }
            set { m_normalize = value; }
            }

        public void Exec1(BaseCalculateCdp cdpData, CdpVectorOutputHandler outputHandler)
            {
            int dataCnt = 0;

            for (int i = 0; i < cdpData.NumberOfMeasData; i++)
                {
                for (int j = 0; j < cdpData.RepeatTimes; j++)
                    {
                    outputHandler.SetCDP(dataCnt, cdpData.CdpDataInDB[i], cdpData.CdpDataInDBM[i]);
                    outputHandler.SetCDE(dataCnt, cdpData.CdeDataInDB[i], cdpData.CdeDataInDBM[i]);
                    outputHandler.SetActiveFlag(dataCnt, cdpData.ActiveFlag[i]);
                    outputHandler.SetCodeLength(dataCnt, cdpData.CodeLength[i]);
                    dataCnt++;
                    }
                }
            }

        public void Exec2(BaseCalculateCdp cdpData, CdpVectorOutputHandler outputHandler)
            {
            int dataCnt = 0;

            for (int i = 0; i < cdpData.NumberOfMeasData; i++)
                {
                for (int j = 0; j < cdpData.RepeatTimes; j++)
                    {
                    if (m_normalize)
                        {
                        outputHandler.SetDispCDP(dataCnt, cdpData.CdpDataInDB[i]);
                        outputHandler.SetDispCDE(dataCnt, cdpData.CdeDataInDB[i]);
                        }
                    else
                        {
                        outputHandler.SetDispCDP(dataCnt, cdpData.CdpDataInDBM[i]);
                        outputHandler.SetDispCDE(dataCnt, cdpData.CdeDataInDBM[i]);
                        }
                    outputHandler.SetDispFlag(dataCnt, cdpData.ActiveFlag[i]);
                    dataCnt++;
                    }
                }
            }

        /// <summary>
        /// Puts all 16 slots into the empty state: -infinity values, inactive flags and code length
        /// 16, in both the register and the display outputs.
        /// </summary>
        public void ExecUncal(CdpVectorOutputHandler outputHandler)
            {
            for (int dataCnt = 0; dataCnt < 16; dataCnt++)
                {
                outputHandler.SetCDP(dataCnt, Double.NegativeInfinity, Double.NegativeInfinity);
                outputHandler.SetCDE(dataCnt, Double.NegativeInfinity, Double.NegativeInfinity);
                outputHandler.SetActiveFlag(dataCnt, false);
                outputHandler.SetCodeLength(dataCnt, 16);
                outputHandler.SetDispCDP(dataCnt, Double.NegativeInfinity);
                outputHandler.SetDispCDE(dataCnt, Double.NegativeInfinity);
                outputHandler.SetDispFlag(dataCnt, false);
                }
            }
        }
}
