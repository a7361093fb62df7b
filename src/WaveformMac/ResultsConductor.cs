using System;
using Agilent.SA.Utils;
using Keysight.NativeMemory.Arrays;
namespace Agilent.SA.MAC.WaveformMac
{
    public class ResultsConductor
    {
        // Settings
        private bool m_AverageState = false;
        private Agilent.SA.MAC.AverageEnums.AverageType m_AverageType;
        private int m_AverageNumber;
        private int m_AverageCount;
        private int m_ActualIQPoints = 0;
        private double m_SampleInterval = 0.0;
        private double m_SampleRate = 0.0;

        // Powers
        private double m_MinCurRfEnvPwr = 0.0;
        private double m_MaxCurRfEnvPwr = 0.0;
        private double m_MeanCurPwr = 0.0;
        private double m_MaxCurIQPwr = 0.0;
        private double m_MinCurIQPwr = 0.0;
        private double m_MeanAvgPwr = 0.0;
        private double m_PeakToMeanRatio = 0.0;

        // Maximum Hold Power
        private const double INITIAL_MAX_DBM = -1000000.0; // a large negative number
        private const double INITIAL_MIN_DBM = 1000000.0; // a large positive number
        private double m_MaxHoldPwr_dBm;

        // Workspaces
        private bool m_AdcDirect = false;
        private double m_RFInputImpedance = 50.0;

        private SingleArray m_IQ_Volts;
        private SingleArray m_I_Volts;
        private SingleArray m_Q_Volts;
        private SingleArray m_Cur;
        private SingleArray m_Avg;
        private SingleArray m_IQ_dBm_Avg;

        //
        // CONSTRUCTOR
        //
        public ResultsConductor()
        {
        }

        #region Public Properties
        //
        // Settings
        //
        public bool AverageState
        {
            get { return m_AverageState; }
            set { m_AverageState = value; }
        }

        public Agilent.SA.MAC.AverageEnums.AverageType AverageType
        {
            get { return m_AverageType; }
            set { m_AverageType = value; }
        }

        public int AverageNumber
        {
            get { return m_AverageNumber; }
            set { m_AverageNumber = value; }
        }

        public int AverageCount
        {
            get { return m_AverageCount; }
            set { m_AverageCount = value; }
        }
        public double RFInputImpedance
        {
            get { return m_RFInputImpedance; }
            set { m_RFInputImpedance = value; }
        }
        public bool AdcDirect
        {
            get { return m_AdcDirect; }
            set { m_AdcDirect = value; }
        }

        //
        // Computed Parameters
        //
        public int ActualIQPoints
        {
            get { return m_ActualIQPoints; }
        }

        public double SampleInterval
        {
            get { return m_SampleInterval; }
        }

        public double SampleRate
        {
            get { return m_SampleRate; }
        }

        public double MinCurRfEnvPwr
        {
            get { return m_MinCurRfEnvPwr; }
        }

        public double MaxCurRfEnvPwr
        {
            get { return m_MaxCurRfEnvPwr; }
        }

        public double MeanCurPwr
        {
            get { return m_MeanCurPwr; }
        }

        public double MaxCurIQPwr
        {
            get { return m_MaxCurIQPwr; }
        }

        public double MinCurIQPwr
        {
            get { return m_MinCurIQPwr; }
        }

        public double MeanAvgPwr
        {
            get { return m_MeanAvgPwr; }
        }

        public double PeakToMeanRatio
        {
            get { return m_PeakToMeanRatio; }
        }

        public double MaxHoldPwr
        {
            get { return m_MaxHoldPwr_dBm; }
        }

        //
        // Workspaces
        //
        public SingleArray IQ_Volts
        {
            get { return m_IQ_Volts; }
        }

        public SingleArray I_Volts
        {
            get { return m_I_Volts; }
        }

        public SingleArray Q_Volts
        {
            get { return m_Q_Volts; }
        }

        public SingleArray IQ_dBm_Avg
        {
            get { return m_IQ_dBm_Avg; }
        }
        #endregion
        
        #region Do the work
        public void Go(Keysight.NativeMemory.Arrays.NativeArray<float> iqData,
                        double sampleInterval,
                        int actualAcqPts)
        {
            m_IQ_Volts = (SingleArray)iqData;
            m_SampleInterval = sampleInterval;
            m_ActualIQPoints = actualAcqPts;

            ResizeArrays();

            if (m_AdcDirect)
            {
                GoAdcDirect();
                CalcSampleRate();
            }
            else
            {
                ExtractIQData();
                CalcSampleRate();
                AverageTraces();
                CalcMaxHoldPwr();
                CalcAveragedMeanPower();
            }
        }
        #endregion

        #region Utilities

        public unsafe void GoAdcDirect()
        {
            float iqMax = float.MinValue, iqMin = float.MaxValue;

            float* pIQData = m_IQ_Volts.AsPointer();
            float* pIData = m_I_Volts.AsPointer();
            float* pQData = m_Q_Volts.AsPointer();
            for (int i = 0; i < m_ActualIQPoints; i++)
            {
                pIData[i] = ((float)(pIQData[(i) * 2]));  // Live Info
                pQData[i] = (0);  // Quad Channel = Zero

                float sc = pIData[i];
                if (sc > iqMax) iqMax = sc;
                if (sc < iqMin) iqMin = sc;
            }
            m_MaxCurIQPwr = iqMax;
            m_MinCurIQPwr = iqMin;
        }

        //
        // Prepare and release resources
        //
        public void PrepareResources()
        {
            m_I_Volts = ArrayUtil.Allocate(m_I_Volts, 1);
            m_Q_Volts = ArrayUtil.Allocate(m_Q_Volts, 1);
            m_Cur = ArrayUtil.Allocate(m_Cur, 1);
            m_Avg = ArrayUtil.Allocate(m_Avg, 1);
            m_IQ_dBm_Avg = ArrayUtil.Allocate(m_IQ_dBm_Avg, 1);
        }

        public void ReleaseResources()
        {
            ArrayUtil.Release(ref m_IQ_Volts);
            ArrayUtil.Release(ref m_I_Volts);
            ArrayUtil.Release(ref m_Q_Volts);
            ArrayUtil.Release(ref m_Cur);
            ArrayUtil.Release(ref m_Avg);
            ArrayUtil.Release(ref m_IQ_dBm_Avg);
        }

        //
        // Working Functions
        //
        private void ResizeArrays()
        {
            if (!m_AverageState || m_AverageCount < 2)
            {
                m_I_Volts.Resize(m_ActualIQPoints);
                m_Q_Volts.Resize(m_ActualIQPoints);
                m_Cur.Resize(m_ActualIQPoints);
                m_Avg.Resize(m_ActualIQPoints);
                m_IQ_dBm_Avg.Resize(m_ActualIQPoints);
            }
        }

        private unsafe void ExtractIQData()
        {
            double localMax = double.MinValue;
            double localMin = double.MaxValue;
            float* pIQData = m_IQ_Volts.AsPointer();
            float* pIData = m_I_Volts.AsPointer();
            float* pQData = m_Q_Volts.AsPointer();
            for (int i = 0; i < m_ActualIQPoints; i++)
            {
                pIData[i] = ((float)(pIQData[(i) * 2]));  // Live Info
                pQData[i] = ((float)(pIQData[(i) * 2 + 1]));

                double Isc = Math.Abs(pIData[i]);
                double Qsc = Math.Abs(pQData[i]);
                if (Isc > localMax) localMax = Isc;
                if (Qsc > localMax) localMax = Qsc;
                if (Isc < localMin) localMin = Isc;
                if (Qsc < localMin) localMin = Qsc;
            }
            m_MaxCurIQPwr = localMax;
            m_MinCurIQPwr = localMin;


            double appliedImpedance = 50.0;  
            double instrumentImpedance = m_RFInputImpedance;
            bool requiresImpedanceCorrection = ActiveInput.RequiresImpedanceCorrection; 
            if (requiresImpedanceCorrection && instrumentImpedance != appliedImpedance)
            {
                double ratio = Math.Sqrt(instrumentImpedance / appliedImpedance);
                for (int i = 0; i < m_ActualIQPoints; i++)
                {
                    pIData[i] = (float)(pIData[i] * ratio);
                    pQData[i] = (float)(pQData[i] * ratio);
                }
            }
        }

        private void CalcSampleRate()
        {
            if (m_SampleInterval != 0)
            {
                m_SampleRate = 1.0 / m_SampleInterval;
            }
            else
            {
                throw new System.Exception("m_SampleInterval must not be zero.");
            }
        }

        private void AverageTraces()
        {
            m_MeanCurPwr = double.MinValue;
            m_MinCurRfEnvPwr = double.MinValue;
            m_MaxCurRfEnvPwr = double.MinValue;
            if (m_AverageState)
            {
                switch (m_AverageType)
                {
                    case Agilent.SA.MAC.AverageEnums.AverageType.Rms:
                        ConvertIQComplexToMagSqr(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                        out m_MeanCurPwr, out m_MinCurRfEnvPwr, out m_MaxCurRfEnvPwr);
                        Agilent.SA.Dsp.MathUtilities.VectorAverage(m_Cur, m_Avg, m_AverageCount,
                                        Agilent.SA.Dsp.MathUtilities.VectorAverageType.Linear);
                        ConvertMagSqrTodBm(m_Avg, m_IQ_dBm_Avg);
                        break;
                    case Agilent.SA.MAC.AverageEnums.AverageType.Log:
                        ConvertIQComplexToDBm(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                        out m_MeanCurPwr, out m_MinCurRfEnvPwr, out m_MaxCurRfEnvPwr);
                        Agilent.SA.Dsp.MathUtilities.VectorAverage(m_Cur, m_IQ_dBm_Avg, m_AverageCount,
                                        Agilent.SA.Dsp.MathUtilities.VectorAverageType.Linear);
                        ConvertDbmToMagSqr(m_IQ_dBm_Avg, m_Avg);
                        break;
                    case Agilent.SA.MAC.AverageEnums.AverageType.Scalar:
                        ConvertIQComplexToMag(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                        out m_MeanCurPwr, out m_MinCurRfEnvPwr, out m_MaxCurRfEnvPwr);
                        Agilent.SA.Dsp.MathUtilities.VectorAverage(m_Cur, m_Avg, m_AverageCount,
                                        Agilent.SA.Dsp.MathUtilities.VectorAverageType.Linear);
                        ConvertVoltToDBm(m_Avg, m_IQ_dBm_Avg);
                        break;
                    case Agilent.SA.MAC.AverageEnums.AverageType.Maximum:
                        ConvertIQComplexToMagSqr(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                        out m_MeanCurPwr, out m_MinCurRfEnvPwr, out m_MaxCurRfEnvPwr);
                        Agilent.SA.Dsp.MathUtilities.VectorAverage(m_Cur, m_Avg, m_AverageCount,
                                        Agilent.SA.Dsp.MathUtilities.VectorAverageType.Maximum);
                        ConvertMagSqrTodBm(m_Avg, m_IQ_dBm_Avg);
                        break;
                    case Agilent.SA.MAC.AverageEnums.AverageType.Minimum:
                        ConvertIQComplexToMagSqr(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                        out m_MeanCurPwr, out m_MinCurRfEnvPwr, out m_MaxCurRfEnvPwr);
                        Agilent.SA.Dsp.MathUtilities.VectorAverage(m_Cur, m_Avg, m_AverageCount,
                                        Agilent.SA.Dsp.MathUtilities.VectorAverageType.Minimum);
                        ConvertMagSqrTodBm(m_Avg, m_IQ_dBm_Avg);
                        break;
                }
            }
            else
            {
                ConvertIQComplexToDBm(m_IQ_Volts, m_IQ_dBm_Avg, m_ActualIQPoints,
                                out m_MeanCurPwr, out m_MinCurRfEnvPwr, out m_MaxCurRfEnvPwr);
            }
            AssertUtil.DebugAssert("MeanCurPwr", (m_MeanCurPwr != double.MinValue), "", "", null);
            AssertUtil.DebugAssert("MinCurRfEnvPwr", (m_MinCurRfEnvPwr != double.MinValue), "", "", null);
            AssertUtil.DebugAssert("MaxCurRfEnvPwr", (m_MaxCurRfEnvPwr != double.MinValue), "", "", null);
        }
        private void CalcMaxHoldPwr()
        {
            if (m_AverageState && m_AverageCount >= 2)
            {
                if (m_MaxHoldPwr_dBm < m_MaxCurRfEnvPwr)
                    m_MaxHoldPwr_dBm = m_MaxCurRfEnvPwr;
            }
            else
                m_MaxHoldPwr_dBm = m_MaxCurRfEnvPwr;
        }

        private void CalcAveragedMeanPower()
        {
            if (m_AverageState)
            {
                switch (m_AverageType)
                {
                    case Agilent.SA.MAC.AverageEnums.AverageType.Rms:
                    case Agilent.SA.MAC.AverageEnums.AverageType.Log:
                    case Agilent.SA.MAC.AverageEnums.AverageType.Maximum:
                    case Agilent.SA.MAC.AverageEnums.AverageType.Minimum:
                        m_MeanAvgPwr = GetMeanOfTrace(m_Avg, false);
                        break;
                    case Agilent.SA.MAC.AverageEnums.AverageType.Scalar:
                        m_MeanAvgPwr = GetMeanOfTrace(m_Avg, true);
                        break;
                }
            }
            else
            {
                m_MeanAvgPwr = m_MeanCurPwr;
            }
            m_PeakToMeanRatio = m_MaxHoldPwr_dBm - m_MeanAvgPwr;
        }

        unsafe private void ConvertMagSqrTodBm(SingleArray input, SingleArray output)
        {
            AssertUtil.DebugAssert("Input array cannot be null", input != null, "", "", null);
            AssertUtil.DebugAssert("Output array cannot be null", output != null, "", "", null);

            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

            float* pOut = output.AsPointer();
            float* pIn = input.AsPointer();
            for (int i = 0; i < input.Length; i++)
            {
                if (pIn[i] < float.Epsilon)
                    pIn[i] = float.Epsilon;
                pOut[i] = ((float)(10.0 * Math.Log10(pIn[i]) + voltsSqToDbm));
            }
        }

        unsafe private void ConvertDbmToMagSqr(SingleArray input, SingleArray output)
        {
            AssertUtil.DebugAssert("Input array cannot be null", input != null, "", "", null);
            AssertUtil.DebugAssert("Output array cannot be null", output != null, "", "", null);

            float vsbm = ActiveInput.GetVoltsSqToDbmAsFloat();

            float* pOut = output.AsPointer();
            float* pIn = input.AsPointer();
            for (int i = 0; i < input.Length; i++)
            {
                pOut[i] = ((float)(System.Math.Pow(10, (pIn[i] - vsbm) / 10.0)));
            }
        }

        unsafe private void ConvertIQComplexToMagSqr(SingleArray IQComplex, SingleArray output, int numPoints,
                                                out double meanPwrCurdBm, out double minPwrCurdBm, out double maxPwrCurdBm)
        {
            if (IQComplex == null)
                throw new ArgumentNullException("ResultsConductor.ConvertIQComplexToMagSqr(): IQComplex is null");
            if (output == null)
                throw new ArgumentNullException("ResultsConductor.ConvertIQComplexToMagSqr(): output is null");
            if (IQComplex.Length < 2 * numPoints)
                throw new ArgumentOutOfRangeException("IQComplex.Length(" + IQComplex.Length + ") must be >= 2 * numPoints(" + numPoints + ")");
            if (output.Length < numPoints)
                throw new ArgumentOutOfRangeException("output.Length(" + output.Length + ") must be >= numPoints(" + numPoints + ")");

            double meanPwrCurmW = 0.0;
            double minPwrCurmW = double.MaxValue;
            double maxPwrCurmW = double.MinValue;

            float* pIQComplex = IQComplex.AsPointer();
            float* pOut = output.AsPointer();
            for (int i = 0; i < numPoints; i++)
            {
                double n = pIQComplex[(i) * 2] * pIQComplex[(i) * 2] +
                    pIQComplex[i * 2 + 1] * pIQComplex[i * 2 + 1];
                pOut[i] = ((float)(n));
                meanPwrCurmW += n;
                if (minPwrCurmW > n)
                    minPwrCurmW = n;
                if (maxPwrCurmW < n)
                    maxPwrCurmW = n;
            }

            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

            if (numPoints > 0 && meanPwrCurmW > 0.0)
            {
                meanPwrCurdBm = 10.0 * Math.Log10(meanPwrCurmW / numPoints) + voltsSqToDbm;
            }
            else
            {
                meanPwrCurdBm = -999.0;
            }

            if (minPwrCurmW < float.Epsilon)
                minPwrCurmW = float.Epsilon;
            if (maxPwrCurmW < float.Epsilon)
                maxPwrCurmW = float.Epsilon;

            minPwrCurdBm = 10.0 * Math.Log10(minPwrCurmW) + voltsSqToDbm;
            maxPwrCurdBm = 10.0 * Math.Log10(maxPwrCurmW) + voltsSqToDbm;
        }

        unsafe private void ConvertIQComplexToMag(SingleArray iqComplex, SingleArray output, int numPoints,
                                            out double meanPwrCurdBm, out double minPwrCurdBm, out double maxPwrCurdBm)
        {
            AssertUtil.DebugAssert("iqComplex array cannot be null", iqComplex != null, "", "", null);
            AssertUtil.DebugAssert("Output array cannot be null", output != null, "", "", null);

            ConvertIQComplexToMagSqr(iqComplex, output, numPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
            // Take square root
            float* pOut = output.AsPointer();
            for (int i = 0; i < numPoints; i++)
            {
                pOut[i] = ((float)(Math.Sqrt(pOut[i])));
            }
        }

        unsafe private void ConvertIQComplexToDBm(SingleArray iqComplex, SingleArray output, int numPoints,
                                            out double meanPwrCurdBm, out double minPwrCurdBm, out double maxPwrCurdBm)
        {
            AssertUtil.DebugAssert("iqComplex array cannot be null", iqComplex != null, "", "", null);
            AssertUtil.DebugAssert("Output array cannot be null", output != null, "", "", null);

            ConvertIQComplexToMagSqr(iqComplex, output, numPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);

            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

            // Convert to dBm
            float* pOut = output.AsPointer();
            for (int i = 0; i < numPoints; i++)
            {
                if (pOut[i] < float.Epsilon)
                    pOut[i] = float.Epsilon;
                pOut[i] = ((float)(10.0 * Math.Log10(pOut[i]) + voltsSqToDbm));
            }
        }

        unsafe private void ConvertVoltToDBm(SingleArray input, SingleArray output)
        {
            AssertUtil.DebugAssert("Input array cannot be null", input != null, "", "", null);
            AssertUtil.DebugAssert("Output array cannot be null", output != null, "", "", null);

            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

            float* pIn = input.AsPointer();
            float* pOut = output.AsPointer();
            for (int i = 0; i < input.Length; i++)
            {
                pOut[i] = ((float)(20.0 * Math.Log10(pIn[i]) + voltsSqToDbm));
            }
        }

        private double GetMeanOfTrace(Keysight.NativeMemory.Arrays.NativeArray<float> inputArray, bool isVolt)
        {
            AssertUtil.DebugAssert("WaveformMac.ResultsConductor.GetMeanOfTrace()", (inputArray.Length > 0), "", "", null);
            double meanArray = Keysight.NativeMemory.Arrays.NativeArray.Mean(inputArray, 0, inputArray.Length);
            if (meanArray < float.Epsilon || Double.IsNaN(meanArray))     // According to ConvertMagSqrTodBm function
                meanArray = float.Epsilon;
            double meanOfTrace;

            if (isVolt)
            {
                meanOfTrace = 20.0 * Math.Log10(meanArray) + ActiveInput.GetVoltsSqToDbm();
            }
            else
            {
                meanOfTrace = 10.0 * Math.Log10(meanArray) + ActiveInput.GetVoltsSqToDbm();
            }

            return meanOfTrace;
        }
        #endregion
    }
}
