/*
 * Measures Bluetooth channel powers from one IQ capture. SetupTask resets the result buffers and
 * works out the reference channel index. ExecutePostAcqProcess then runs the pipeline: it turns
 * the interleaved I/Q samples into magnitude-squared traces, passes the raw samples to a
 * BTAcpFftEngine, and merges the engine's spectrum buckets with earlier sweeps according to the
 * average type. It then sums each run of ten buckets into one 1 MHz channel power in dBm, which
 * also gives the reference and the two adjacent results. Call order matters: ConstructVariables
 * registers the variable entries the properties cast, Initialize creates the engine,
 * PrepareResources sizes the buffers, and only then can sweeps run.
 */
using System;

using Agilent.Common.MemoryManager;
using Agilent.SA.MAC;
using Agilent.SA.MAC.BTAcpEnums;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Bluetooth ACP measurement: acquires IQ data, computes the FFT spectrum and
    /// integrates it into 1 MHz channel powers.
    /// </summary>
    ///<seealso href="Measurements">Overview of Measurements</seealso>
    public class BTAcpFFT : MacIQMeasBase
    {
        /// <summary>
        /// Guards Dispose so the engine and base cleanup run at most once.
        /// </summary>
        private bool m_disposed = false;
        /// <summary>
        /// Used with TxFrequency in SetupTask to compute TxRefIndex.
        /// </summary>
        protected double m_startFrequency = 2.40155e9;
        /// <summary>
        /// Sizes FftData_MagSqr (79 × 10 = 790 buckets) and BandPowers (79 entries) in SetupTask,
        /// and caps the engine's ValidSpan at 79 MHz.
        /// </summary>
        protected int m_totalChannel = 79;
        protected BTAcpFftEngine m_BTAcpFftEngine;
        /// <summary>
        /// Number of consecutive spectrum buckets summed into one channel; the index arithmetic in
        /// ExecutePowerMeasurement steps 1e5 Hz per bucket, so ten buckets span 1 MHz.
        /// </summary>
        protected const int IntegBinNum = 10;
        /// <summary>
        /// Written by GetFFTResults after each engine run and read by ExecutePowerMeasurement to
        /// place channel edges, so GetFFTResults must run first.
        /// </summary>
        protected double m_SpecTraceBucketsStartFreq;
        protected double m_SpecTraceBucketsStopFreq;

        /// <summary>
        /// Sweep number passed to DoAverage; 1 marks the first sweep, which MaxHold and MinHold
        /// copy straight through.
        /// </summary>
        protected int m_averageCount;
        /// <summary>
        /// Kept apart from the "AverageNumber" entry in m_Variables; this setter does not write
        /// that entry.
        /// </summary>
        protected int m_averageNumber = 10;
        protected AverageModeSelection m_averageMode;
        /// <summary>
        /// Chooses the DoAverage branch; the default MaxHold keeps the per-bucket maximum across
        /// sweeps.
        /// </summary>
        protected AverageTypeSelection m_averageType = AverageTypeSelection.MaxHold;

        /// <summary>
        /// Interleaved I/Q floats (i0, q0, i1, q1, …) taken from the acquisition handler; stays
        /// null until an acquisition returns data, which ExecutePostAcqProcess checks.
        /// </summary>
        protected ArraySegmentEx<float> m_IqRawData;

        #region Public property definition
       /// <summary>
       /// start frequency
       /// </summary>
        public double StartFrequency
        {
            get { return m_startFrequency; }
            set { m_startFrequency = value; }
        }

        public int TotalChannel
        {
            get { return m_totalChannel; }
            set { m_totalChannel=value; }
        }

        public int AverageCount
        {
            get
            {
                return m_averageCount;
            }
            set
            {
                m_averageCount = value;
            }
        }

        public int AverageNumber
        {
            get { return m_averageNumber; }
            set { m_averageNumber = value; }
        }

        public AverageModeSelection AverageMode
        {
            get { return m_averageMode; }
            set { m_averageMode = value; }
        }

        public AverageTypeSelection AverageType
        {
            get { return m_averageType; }
            set { m_averageType = value; }
        }

        public ArraySegmentEx<float> IqRawData
        {
            get { return m_IqRawData; }
        }

        #endregion

        #region Automatic property definition

        public double Impedance
        {
            // The unboxing cast needs the stored value to be a double, which is why
            // ConstructVariables stores 50.0 rather than 50; an int stored here would raise
            // InvalidCastException.
            get { return (double)m_Variables["Impedance"].Value; }
            set { m_Variables["Impedance"].Value = value; }
        }

        /// <summary>
        /// Filled from IoUtils in the constructor and used as the capacity of IQ_Data_dBm and
        /// RF_Envelope in PrepareResources.
        /// </summary>
        protected int MAX_IQ_POINTS;

        ///<summary>
        /// Maximum number of IQ points
        ///</summary>
        public int MaxIQPoints
        {
            get { return MAX_IQ_POINTS; }
        }

        /// <summary>
        /// Only reachable through IQDataV; the FFT engine is fed from m_IqRawData, not from this
        /// array.
        /// </summary>
        protected double[] m_IQV;

        ///<summary>
        /// I and Q data vector as IQ pairs; i.e.  i0, q0, i1, q1, i2, q2, ...; None Scaled
        ///</summary>
        public double[] IQDataV
        {
            get { return m_IQV; }
            set { m_IQV = value; }
        }


        ///<summary>
        /// Detect Type
        ///</summary>
        public DetectType DetectType
        {
            get { return (DetectType)m_Variables["DetectType"].Value; }
            set { m_Variables["DetectType"].Value = value; }
        }

        /// <summary>
        /// TX Frequency
        /// </summary>
        public double TxFrequency
        {
            // Decides both TxRefIndex in SetupTask and which channel ExecutePowerMeasurement
            // reports as the reference and its neighbours.
            get { return (double)m_Variables["TxFrequency"].Value; }
            set { m_Variables["TxFrequency"].Value = value; }
        }

        /// <summary>
        /// Clear Peak Hold
        /// </summary>
        public bool ClearPeakHold
        {
            get { return (bool)m_Variables["ClearPeakHold"].Value; }
            set { m_Variables["ClearPeakHold"].Value = value; }
        }

        /// <summary>
        /// Start Frequency
        /// </summary>
        public double BandPowersStartFreq
        {
            // Overwritten by each ExecutePowerMeasurement with the lower edge of the first whole
            // channel found in the spectrum.
            get { return (double)m_Variables["BandPowersStartFreq"].Value; }
            set { m_Variables["BandPowersStartFreq"].Value = value; }
        }

        /// <summary>
        /// Stop Frequency
        /// </summary>
        public double BandPowersStopFreq
        {
            get { return (double)m_Variables["BandPowersStopFreq"].Value; }
            set { m_Variables["BandPowersStopFreq"].Value = value; }
        }

        /// <summary>
        /// FFT Overlap Factor [0 <= n < 1]
        /// </summary>
        public double FftOverlapFactor
        {
            get { return (double)m_Variables["FftOverlapFactor"].Value; }
            set { m_Variables["FftOverlapFactor"].Value = value; }
        }

        /// <summary>
        /// Average State: True = On; False = Off
        /// </summary>
        public bool AverageState
        {
            get { return (bool)m_Variables["AverageState"].Value; }
            set { m_Variables["AverageState"].Value = value; }
        }


        /// <summary>
        /// FFT Measure Method
        /// </summary>
        public FftMeasureMethod FftMeasMethod
        {
            // Copied into the engine by SetupBtAcpFttEngileParameter before every run.
            get { return (FftMeasureMethod)m_Variables["FftMeasMethod"].Value; }
            set { m_Variables["FftMeasMethod"].Value = value; }
        }

        /// <summary>
        /// TX Ref Index
        /// </summary>
        public int TxRefIndex
        {
            // Recomputed in SetupTask from TxFrequency, so a value set from outside lasts only
            // until the next setup.
            get { return (int)m_Variables["TxRefIndex"].Value; }
            set { m_Variables["TxRefIndex"].Value = value; }
        }

        /// <summary>
        /// TX Ref Power in dBm
        /// </summary>
        public double TxRefPower
        {
            // -999 means the reference channel was not found in the last sweep; SetupTask resets
            // it to that value.
            get { return (double)m_Variables["TxRefPower"].Value; }
            set { m_Variables["TxRefPower"].Value = value; }
        }

        /// <summary>
        /// Max RF Envelope Power
        /// </summary>
        public double MaxRfEnvPower
        {
            // The largest linear I²+Q² value of RF_Envelope, not a dBm figure; -999 when the
            // envelope is empty.
            get { return (double)m_Variables["MaxRfEnvPower"].Value; }
            set { m_Variables["MaxRfEnvPower"].Value = value; }
        }

        /// <summary>
        /// POS 1 MHz TX Power in dBm
        /// </summary>
        public double Pos1MHzTxPower
        {
            get { return (double)m_Variables["Pos1MHzTxPower"].Value; }
            set { m_Variables["Pos1MHzTxPower"].Value = value; }
        }

        /// <summary>
        /// NEG 1 MHz TX Power in dBm
        /// </summary>
        public double Neg1MHzTxPower
        {
            get { return (double)m_Variables["Neg1MHzTxPower"].Value; }
            set { m_Variables["Neg1MHzTxPower"].Value = value; }
        }


        /// <summary>
        /// IQ Data's magnitude square
        /// </summary>
        public ArraySegmentEx<float> IQ_Data_dBm
        {
            // Holds linear I²+Q² per sample as computed by ConvertToMagSqr; no dBm conversion is
            // applied.
            get { return (ArraySegmentEx<float>)m_Variables["IQ_Data_dBm"].Value; }
            set { m_Variables["IQ_Data_dBm"].Value = value; }
        }

        /// <summary>
        /// RF Envelope Data
        /// </summary>
        public ArraySegmentEx<float> RF_Envelope
        {
            get { return (ArraySegmentEx<float>)m_Variables["RF_Envelope"].Value; }
            set { m_Variables["RF_Envelope"].Value = value; }
        }

        /// <summary>
        /// passed fft data of  bucket power
        /// </summary>
        public ArraySegmentEx<float> FftData_MagSqr
        {
            // The spectrum buckets after DoAverage merges them across sweeps;
            // ExecutePowerMeasurement integrates this trace.
            get { return (ArraySegmentEx<float>)m_Variables["FftData_MagSqr"].Value; }
            set { m_Variables["FftData_MagSqr"].Value = value; }
        }

        /// <summary>
        /// band power result's total power
        /// </summary>
        public ArraySegmentEx<float> BandPowers
        {
            // One dBm value per whole 1 MHz channel, in increasing frequency from
            // BandPowersStartFreq.
            get { return (ArraySegmentEx<float>)m_Variables["BandPowers"].Value; }
            set { m_Variables["BandPowers"].Value = value; }
        }

        /// <summary>
        /// Bluetooth result's error status
        /// </summary>
        public ErrorStatus BluetoothResult_ErrorStatus
        {
            // Copied from the engine by GetFFTResults after each run.
            get { return (ErrorStatus)m_Variables["ErrorStatus"].Value; }
            set { m_Variables["ErrorStatus"].Value = value; }
        }


        #endregion Variable definition

        public BTAcpFFT()
            :
            base()
        {
            // Reads the IQ point limit before any buffer is sized; the segments created below
            // start empty and get their storage in PrepareResources.
            GetMaxIQPoints();
            IQ_Data_dBm = new ArraySegmentEx<float>();
            RF_Envelope = new ArraySegmentEx<float>();
            FftData_MagSqr = new ArraySegmentEx<float>();
            BandPowers = new ArraySegmentEx<float>();
        }

        /// <summary>
        /// Get the maximum number of IQ points
        /// </summary>
        protected void GetMaxIQPoints()
        {
            MAX_IQ_POINTS = IoUtils.MaxIQPoints;
        }

        /// <summary>
        /// Subtask - Initialize
        /// </summary>
        /// <param name="handler">A interface call MAC </param>
        public override void Initialize(IMac handler)
        {
            // Base initialization runs first so m_Variables and the acquisition handler exist
            // before the data format is set.
            base.Initialize(handler);

            // Float format makes the handler fill DataFloat/ExDataFloat, which
            // GetAcquisitionResults reads.
            m_Variables["DataFormat"].Value = DataFormat.Float;

            // The engine exists only from here on, so AbortTask, PrepareResources and
            // ReleaseResources depend on Initialize having run.
            m_BTAcpFftEngine = new BTAcpFftEngine();
            m_BTAcpFftEngine.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_BTAcpFftEngine.Enabled = true;
        }

        /// <summary>
        /// Subtask -  create new variables
        /// </summary>
        protected override void ConstructVariables()
        {
            // Base entries such as SampleInterval and ActualAcquisitionPoints are added first;
            // this class writes them later in SetupTask and GetAcquisitionResults.
            base.ConstructVariables();

            m_Variables.Add("Impedance", 50.0);
            m_Variables.Add("TxFrequency", 2402e6);
            m_Variables.Add("ClearPeakHold", true);
            // Null placeholders for the segment entries; the constructor replaces them with empty
            // ArraySegmentEx instances.
            m_Variables.Add("BandPowers", null);
            m_Variables.Add("BandPowersStartFreq", 2.40155e9);
            m_Variables.Add("BandPowersStopFreq", 2.48055e9);
            m_Variables.Add("TxRefIndex", 3);
            m_Variables.Add("AverageNumber", 10);
            m_Variables.Add("AverageState", false);
            // -999 is the "no result" value for the three channel powers and the envelope peak.
            m_Variables.Add("TxRefPower", -999.0);
            m_Variables.Add("MaxRfEnvPower", -999.0);
            m_Variables.Add("Pos1MHzTxPower", -999.0);
            m_Variables.Add("Neg1MHzTxPower", -999.0);
            m_Variables.Add("IQ_Data_dBm", null);
            m_Variables.Add("RF_Envelope", null);
            m_Variables.Add("FftData_MagSqr", null);
            m_Variables.Add("DetectType", DetectType.Average);
            m_Variables.Add("FftOverlapFactor", 0.0);
            m_Variables.Add("FftMeasMethod", FftMeasureMethod.Normal);
            m_Variables.Add("ErrorStatus", ErrorStatus.NoError);
        }

        /// <summary>
        /// Subtask - Abort
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
            // The engine is stopped after the base task, so an engine run in progress is cancelled
            // as well.
            m_BTAcpFftEngine.Abort();
        }

        /// <summary>
        /// Subtask -  SetupTask
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();            
            
            // PreviewSettings follows Setup so the SampleInterval and AcquisitionPoints copied
            // below reflect the settings just applied.
            m_IQAcqHandler.Setup();
            m_IQAcqHandler.PreviewSettings();
            
            m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
            m_Variables["AcquisitionPoints"].Value = m_IQAcqHandler.AcquisitionPoints;

            // Each sweep starts from 790 buckets of a tiny positive value, within the 811
            // allocated in PrepareResources; the positive start keeps Log10 finite if a bucket is
            // summed before it is overwritten.
            if (FftData_MagSqr != null)
            {
                if (FftData_MagSqr.Count != m_totalChannel * IntegBinNum)
                {
                    FftData_MagSqr.Resize(m_totalChannel * IntegBinNum);
                }
                for (int i = 0; i < FftData_MagSqr.Length; i++)
                {
                    FftData_MagSqr[i] = 1e-22f;
                }
            }

            // 79 channels of -999 dBm, within the 81 allocated in PrepareResources;
            // ExecutePowerMeasurement later resizes this to the channel count it finds.
            if (BandPowers != null)
            {
                if (BandPowers.Count != m_totalChannel)
                {
                    BandPowers.Resize(m_totalChannel);
                }
                for (int i = 0; i < BandPowers.Length; i++)
                {
                    BandPowers[i] = -999f;
                }
            }

            // Reset so that a sweep whose spectrum does not cover the Tx channel or a neighbour
            // reports -999 for that result.
            TxRefPower = -999.0;
            Neg1MHzTxPower = -999.0;
            Pos1MHzTxPower = -999.0;
            // Truncates to a whole channel number. Example: TxFrequency 2405e6 and StartFrequency
            // 2.40155e9 give (3.45e6 − 450e3) / 1e6 = 3; the default 2402e6 gives 0.
            TxRefIndex = (int)((TxFrequency - StartFrequency - 450e3) / 1e6);

            LogTimeToFile("Misc, before Acq: ");
            
        }

        /// <summary>
        /// Subtask -  post process
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            LogTimeToFile("Physics ACQ Finish: ");
            // An aborted sweep returns without raising Completed.
            if (m_Aborted) return;

            GetAcquisitionResults();
            // With no IQ data the sweep still raises Completed, so callers waiting on the event
            // are released, but the results are left as SetupTask reset them.
            if (m_IqRawData == null)
            {
                if (!m_Aborted) SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // The envelope uses only the samples that fit in AcquisitionTime, and its peak goes
            // into MaxRfEnvPower.
            GetRFEnvelope(m_IqRawData, RF_Envelope);
            MaxRfEnvPower = GetMaxBinPower(RF_Envelope);

            SetupBtAcpFttEngileParameter();
            // The engine must finish before GetFFTResults reads its status and bucket frequencies,
            // and before its SpecTraceBucketsVas is merged below.
            m_BTAcpFftEngine.Execute(true);
            GetFFTResults();
            // The merged trace, not the single-sweep output, is what gets integrated into channel
            // powers.
            DoAverage(m_BTAcpFftEngine.SpecTraceBucketsVas, m_BTAcpFftEngine.SpecTraceBucketsVas.Length, FftData_MagSqr, m_averageCount);

            ExecutePowerMeasurement(FftData_MagSqr);

            LogTimeToFile("FFT  Finish: ");
            if (!m_Aborted) SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Get the Acquistion Results
        /// </summary>
        protected void GetAcquisitionResults()
        {
            // Leaves m_IqRawData and every derived variable as they were when the handler has no
            // data.
            if (m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.ActualAcquisitionPoints <= 0) return;

            //---------------------------------------
            //  Get Raw Data
            //---------------------------------------
            m_IqRawData = m_IQAcqHandler.ExDataFloat;

            //----------------------------------------------------
            //  Convert IQ data to Magnitude Square
            //----------------------------------------------------
            ConvertToMagSqr(m_IqRawData, IQ_Data_dBm);

            // ActualAcqTime, SampleInterval and ActualIFBW take the handler's whole variable
            // entries, while ActualAcquisitionPoints and StatusBits take only the value.
            m_Variables["ActualAcqTime"] = m_IQAcqHandler.Variables["ActualAcqTime"];
            m_Variables["SampleInterval"] = m_IQAcqHandler.Variables["SampleInterval"];
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["ActualIFBW"] = m_IQAcqHandler.Variables["ActualIFBW"];
            m_Variables["StatusBits"].Value = m_IQAcqHandler.Variables["StatusBits"].Value;
        }

        /// <summary>
        /// Convert Raw IQ data to Power magnitude square
        /// </summary>
        protected void ConvertToMagSqr(ArraySegmentEx<float> iqTrace, ArraySegmentEx<float> magSqrTrace)
        {
            // In a non-debug build an odd length goes unchecked; the last lone value is then
            // ignored because count truncates.
            AssertUtil.DebugAssert(Name, iqTrace.Length % 2 == 0, String.Format("Input iqTrace's length {0} shall be multiple of 2", iqTrace.Length));
            // One output point per I/Q pair. Example: [3, 4, 1, 2] gives [25, 5].
            int count = iqTrace.Length / 2;

            // Output is clipped to the segment's capacity, so only the first MaxLength pairs are
            // converted.
            if (count > magSqrTrace.MaxLength)
                count = magSqrTrace.MaxLength;
            if (magSqrTrace.Length != count)
                magSqrTrace.Resize(count);

            for (int i = 0; i < count; i++)
                magSqrTrace[i] = iqTrace[2 * i] * iqTrace[2 * i] + iqTrace[2 * i + 1] * iqTrace[2 * i + 1];
        }

        /// <summary>
        /// Get the RF Envelope
        /// </summary>
        protected void GetRFEnvelope(ArraySegmentEx<float> iqTrace, ArraySegmentEx<float> magSqrTrace)
        {
            AssertUtil.DebugAssert(Name, iqTrace.Length % 2 == 0, String.Format("Input iqTrace's length {0} shall be multiple of 2", iqTrace.Length));

            // Limits the envelope to the acquisition time. Example: 1e-3 s at a 1e-7 s interval
            // gives 10000 points, further clipped to the pairs available.
            int count = (int)(AcquisitionTime / m_IQAcqHandler.SampleInterval);

            if (count > (iqTrace.Length / 2))
                count = iqTrace.Length / 2;

            // When the capacity is exceeded this keeps MaxLength − 1 points, one fewer than
            // ConvertToMagSqr keeps.
            if (count > magSqrTrace.MaxLength)
                count = magSqrTrace.MaxLength - 1;
            if (magSqrTrace.Length != count)
                magSqrTrace.Resize(count);

            for (int i = 0; i < count; i++)
                magSqrTrace[i] = iqTrace[2 * i] * iqTrace[2 * i] + iqTrace[2 * i + 1] * iqTrace[2 * i + 1];
        }

        /// <summary>
        /// Get Max Bin Power
        /// </summary>
        protected float GetMaxBinPower(ArraySegmentEx<float> magSqrTrac)
        {
            int count = magSqrTrac.Length;
            // Starting at -999 means an empty trace returns -999; any linear I²+Q² value, never
            // negative, replaces it.
            double maxPower = -999.0;

            for (int i = 0; i < count; i++)
            {
                if (maxPower < magSqrTrac[i])
                    maxPower = (double)magSqrTrac[i];
            }

            return (float)maxPower;
        }

        /// <summary>
        /// Virtual so a derived measurement can feed the engine differently; it is called on every
        /// sweep just before Execute.
        /// </summary>
        protected virtual void SetupBtAcpFttEngileParameter()
        {
            m_BTAcpFftEngine.IQDataV = m_IqRawData;
            m_BTAcpFftEngine.ActualIQPts = m_IQAcqHandler.ActualAcquisitionPoints;
            // Sample rate is the inverse of the interval. Example: 1e-7 s gives 1e7 samples/s.
            m_BTAcpFftEngine.SampleRate = 1 / (double)m_IQAcqHandler.Variables["SampleInterval"].Value;
            // just need to calculate dft from first channel freq to last channel freq.
            // provide 0.5 MHz near above/below [at the beginning and the end] with 0.1 MHz resolution for channel power
            m_BTAcpFftEngine.ValidSpan = Math.Min(m_totalChannel * 1e6, (double)m_IQAcqHandler.Variables["ActualIFBW"].Value);
            m_BTAcpFftEngine.CenterFrequency = (double)m_IQAcqHandler.Variables["CenterFrequency"].Value;
            m_BTAcpFftEngine.FftMeasMethod = (FftMeasureMethod)m_Variables["FftMeasMethod"].Value;
        }

        protected void GetFFTResults()
        {
            // The error status is overwritten each sweep, so it reflects only the latest engine
            // run.
            m_Variables["ErrorStatus"].Value = m_BTAcpFftEngine.ErrorStatus;
            m_SpecTraceBucketsStartFreq = m_BTAcpFftEngine.SpecTraceBucketsStartFreq;
            m_SpecTraceBucketsStopFreq = m_BTAcpFftEngine.SpecTraceBucketsStopFreq;
        }

        /// <summary>
        /// average detect the single spectrum test result
        /// </summary>
        /// <param name="input">if length of input is larger than output array, truncate the  input result</param>
        /// <param name="inputLen"></param>
        /// <param name="output">if length of array mismatch the inputLen, resize to the inputLen</param>
        /// <param name="averageCount">times of accumulated sweeps, 1 means first sweep</param>
        protected void DoAverage(ArraySegmentEx<float> input, int inputLen, ArraySegmentEx<float> output,int averageCount)
        {
            // After this step output.Length equals inputLen when capacity allows; the loops below
            // index 0..inputLen-1 of both arrays.
            if (output == null || output.MaxLength < inputLen)
                AssertUtil.DebugAssert("BTAcpFFt.DoAverage", false, "the MaxLength of output is not enough");
            else if (output.Length != inputLen)
                output.Resize(inputLen);

            // NonAverage copies the sweep through and ignores averageCount.
            if (m_averageType == AverageTypeSelection.NonAverage)
            {
                for (int i = 0; i < inputLen; i++)
                    output[i] = input[i];
                return;
            }

            // Running mean; averageCount must be at least 1. Example: count 3, previous 2, new 5
            // gives (2·2 + 5) / 3 = 3. With count 1 the previous value is discarded.
            if(m_averageType == AverageTypeSelection.Average)
               for (int i = 0; i < inputLen; i++)
                   output[i] = ((averageCount - 1) * output[i] + input[i]) / averageCount;
            
            else if (m_averageType == AverageTypeSelection.MaxHold)
            {
                // The first sweep seeds the hold, so the SetupTask start value is never compared
                // against.
                if (averageCount == 1)
                {
                    for (int i = 0; i < inputLen; i++)
                        output[i] = input[i];
                    return;
                }
                for (int i = 0; i < inputLen; i++)
                    output[i] = Math.Max(output[i], input[i]);
            }
            else if (m_averageType == AverageTypeSelection.MinHold)
            {
                if (averageCount == 1)
                {
                    for (int i = 0; i < inputLen; i++)
                        output[i] = input[i];
                    return;
                }
                for (int i = 0; i < inputLen; i++)
                    output[i] = Math.Min(output[i], input[i]);
            }
        }

        /// <summary>
        /// Execute Power Measurment
        /// </summary>
        protected void ExecutePowerMeasurement(ArraySegmentEx<float> input)
        {
            // Indexing goes straight into the backing array, so j starts at InnerLowerBound and
            // steps 10 per channel.
            float[] inputArray = input.InnerArray();
            int offset = input.InnerLowerBound;

            double frequencyRemainder = BTDSPUtils.DivRemainder(m_SpecTraceBucketsStartFreq, 1e6);
            double resolutionRemainder = 550e3;
            //ensure frequency moves to upper frenquency range
            if (frequencyRemainder > resolutionRemainder)
                resolutionRemainder += 1e6;

            // Skips to the first bucket whose 1 MHz remainder is about 550 kHz. Example: start
            // 2401.35e6 with remainder 350e3 gives (550e3 − 350e3) / 1e5 = 2, so firstChannelFreq
            // is 2401.55e6 and the first centre is 2402.0e6. A remainder above 550e3 looks into
            // the next megahertz, so startoffset stays within 0..10.
            int startoffset = (int)((resolutionRemainder - frequencyRemainder) / 1e5);
            double firstChannelFreq = m_SpecTraceBucketsStartFreq + startoffset * 1e5;

            double frequencyStopRemainder = BTDSPUtils.DivRemainder(m_SpecTraceBucketsStopFreq, 1e6);
            double stopRemainderResolution = 450e3;
            if (frequencyStopRemainder < stopRemainderResolution)
                frequencyStopRemainder += 1e6;

            // Index of the last bucket that ends a whole channel, counted back from the top of the
            // trace. Example: 800 buckets with a stop remainder of 650e3 give 800 − 2 − 1 = 797.
            int stopOffset = input.Count - ((int)((frequencyStopRemainder - stopRemainderResolution) / 1e5)) - 1;
            double lastChannelFreq = m_SpecTraceBucketsStartFreq + stopOffset * 1e5;

            // Whole channels between the two ends, truncated. Example: startoffset 2 and
            // stopOffset 797 give (797 − 2 + 1) / 10 = 79.6, so 79 channels; the last summed
            // bucket, 2 + 790 − 1 = 791, stays at or below stopOffset.
            int bandPowerTotalChannel = (int)((lastChannelFreq - firstChannelFreq + 1e5) / 1e6);
            // currFreq is the channel centre, 450 kHz above the first bin. The Tx channel is the
            // one whose centre lies within half a channel of TxFrequency.
            double currFreq = firstChannelFreq + 450e3;
            int j = offset + startoffset;

            if (BandPowers != null && BandPowers.Length != bandPowerTotalChannel)
            {
                    BandPowers.Resize(bandPowerTotalChannel);
            }

            // The edges are half a channel either side of the centres, so the band covers exactly
            // bandPowerTotalChannel MHz.
            BandPowersStartFreq = currFreq - 500e3;
            BandPowersStopFreq = BandPowersStartFreq + bandPowerTotalChannel * 1e6;

            //fft output is the volt sq output. spectrum output calulated by the 10log10(X) (X = watts) + (10log10(R / 1.0Ohm) +30
            // because resistance is 50 ohms, we neeed to add back factor. we can do that by add (10log10(50 /1.0Ohm) +30
            //  since (10log10(50 /1.0Ohm) +30 is a constant, then just do voltsToDbm
            double voltsToDbm = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < bandPowerTotalChannel; i++)
            {
                double powerValue;
                // Channels 1.5 MHz or more from TX only go into BandPowers. The three nearest
                // also set the reference and the adjacent results.
                if ((Math.Abs(TxFrequency - currFreq)) >= 1.5e6)
                {
                    powerValue = inputArray[j];
                    for (int k = j + 1; k < j + IntegBinNum; k++)
                        powerValue += inputArray[k];
                }
                else
                {
                    // With d = TxFrequency − currFreq: d in [0.5, 1.5) MHz is the channel below
                    // Tx, |d| < 0.5 MHz is the Tx channel, and d in (−1.5, −0.5] MHz is the
                    // channel above. Example: Tx 2405e6 with centres 2404e6, 2405e6 and 2406e6
                    // sets Neg, Ref and Pos.
                    if (TxFrequency - currFreq >= 0.5e6)
                    {
                        powerValue = inputArray[j];
                        for (int k = j + 1; k < j + IntegBinNum; k++)
                            powerValue += inputArray[k];
                        Neg1MHzTxPower = (double)(10 * Math.Log10(powerValue) + voltsToDbm);
                    }
                    else if (Math.Abs(TxFrequency - currFreq) < 0.5e6)
                    {
                        powerValue = inputArray[j];
                        for (int k = j + 1; k < j + IntegBinNum; k++)
                            powerValue += inputArray[k];
                        TxRefPower = (double)(10 * Math.Log10(powerValue) + voltsToDbm);
                    }
                    else
                    {
                        powerValue = inputArray[j];
                        for (int k = j + 1; k < j + IntegBinNum; k++)
                            powerValue += inputArray[k];
                        Pos1MHzTxPower = (double)(10 * Math.Log10(powerValue) + voltsToDbm);
                    }
                }

                // Ten linear bucket sums go to dBm; a sum of zero gives negative infinity.
                BandPowers[i] = (float)(10 * Math.Log10(powerValue) + voltsToDbm);
                currFreq += 1e6;
                j = j + IntegBinNum;
            }
        }

        protected void LogTimeToFile(String title)
        {
        }

        #region IDispose members
        /// <summary>
        ///  Prepares resources.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
            // Capacities are fixed here, so the sizes requested later must stay within them: 811
            // spectrum buckets from the engine for DoAverage, and 81 channels for BandPowers.
            AllocSegment(IQ_Data_dBm, MAX_IQ_POINTS);
            AllocSegment(RF_Envelope, MAX_IQ_POINTS);
            AllocSegment(FftData_MagSqr, 811);
            AllocSegment(BandPowers, 81);

            // Lengths go back to zero so no previous sweep's data is seen before the next
            // acquisition.
            if(m_IqRawData!=null)
                m_IqRawData.Resize(0);
            IQ_Data_dBm.Resize(0);
            RF_Envelope.Resize(0);
            FftData_MagSqr.Resize(0);
            BandPowers.Resize(0);

            // Needs the engine created in Initialize.
            m_BTAcpFftEngine.PrepareResources();

        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public override void ReleaseResources()
        {
            // The engine is released before the base so its resources go before the ones the base
            // class holds.
            m_BTAcpFftEngine.ReleaseResources();
            base.ReleaseResources();
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // A second call returns at once, so the engine is not disposed twice.
            if (m_disposed) return;

            if (disposing)
            {
                if (m_BTAcpFftEngine != null)
                    m_BTAcpFftEngine.Dispose();
            }

            // The reference is dropped whether or not disposing is true; the engine itself is
            // disposed only on the disposing path.
            m_BTAcpFftEngine = null;
            base.Dispose(disposing);

            m_disposed = true;
        }
        #endregion

    }
}
