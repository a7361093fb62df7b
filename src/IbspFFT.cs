using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.PhysicsEnums;
using System;
using System.Linq;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class acquires the I/Q data, calculates the FFT energy and stores all the necessary figures in the arraySegments.
    /// </summary>
    public class IbspFFT : MacIQMeasBase
    {
        private bool m_disposed = false;
        private BTEDRInBandSpuriousEngine m_BTEDRInBandSpuriousEngine = null;
        /// <summary>
        /// This is the number of points in a frequency bin for FFT. 
        /// </summary>
        private const int IntegBinNum = 10;
        private double m_startFrequency = 2401550000;
        /// <summary>
        /// sample interval*
        /// </summary>
        private double m_sampleInterval;
        /// <summary>
        /// This is the number of frequency bins for energy distribution measurement.
        /// </summary>
        private int m_totalChannel = 79;
        /// <summary>
        /// This is the number of frequency bins included in one power bin
        /// </summary>
        private int m_averageCount = 1;
        /// <summary>
        /// The number of traces to be averaged
        /// </summary>
        private int m_averageNumber = IntegBinNum;
        /// <summary>
        /// The type of averaging
        /// </summary>
        private IbspEnums.AverageTypeSelection m_averageType = IbspEnums.AverageTypeSelection.MaxHold;
        /// <summary>
        /// m_burstRisingEdge defines the index when the BT EDR burst starts
        /// </summary>
        private int m_burstRisingEdge1;
        /// <summary>
        /// m_burstFalingEdge defines the index when the BT EDR burst ends
        /// </summary>
        private int m_burstFalingEdge;
        /// <summary>
        /// The starting frequency of the BT EDR burst band
        /// </summary>
        protected double m_SpecTraceBucketsStartFreq = 0.0;
        /// <summary>
        /// The stop frequency of the BT EDR burst band
        /// </summary>
        protected double m_SpecTraceBucketsStopFreq = 0.0;

        private double m_guardPosition = 132.000e-6;
        private double m_timeOffset = 20.0;
        private double m_measTime = 2.75e-3;
        private IbspEnums.AverageModeSelection m_averageMode;
        private ArraySegmentEx<float> m_IqRawData;
        private int MAX_IQ_POINTS;
        private double[] m_IQV;

        /// <summary>
        /// The starting frequency of the FFT
        /// </summary>
        public double StartFrequency
        {
            get { return m_startFrequency; }
            set { m_startFrequency = value; }
        }

        public double FirstSample
        {
            get { return m_sampleInterval; }
            set { m_sampleInterval = value; }
        }

        /// <summary>
        /// The total number of frequency channel,  default value is 79
        /// </summary>
        public int TotalChannel
        {
            get { return m_totalChannel; }
            set { m_totalChannel = value; }
        }

        public int AverageCount
        {
            get { return m_averageCount; }
            set { m_averageCount = value; }
        }

        /// <summary>
        /// The number of traces to be averaged
        /// </summary>
        public int AverageNumber
        {
            get { return m_averageNumber; }
            set { m_averageNumber = value; }
        }

        /// <summary>
        /// The average mode
        /// </summary>
        public IbspEnums.AverageModeSelection AverageMode
        {
            get { return m_averageMode; }
            set { m_averageMode = value; }
        }

        /// <summary>
        /// The MaxHold averaging on bins is used in this application.
        /// </summary>
        public IbspEnums.AverageTypeSelection AverageType
        {
            get { return m_averageType; }
            set { m_averageType = value; }
        }

        public double GuardPosition
        {
            get { return m_guardPosition; }
            set { m_guardPosition = value; }
        }

        public double TimeOffset
        {
            get { return m_timeOffset; }
            set { m_timeOffset = value; }
        }

        public double MeasTime
        {
            get { return m_measTime; }
            set { m_measTime = value; }
        }

        public ArraySegmentEx<float> IqRawData
        {
            get { return m_IqRawData; }
        }

        public double Impedance
        {
            get { return (double)m_Variables["Impedance"].Value; }
            set { m_Variables["Impedance"].Value = value; }
        }

        /// <summary>
        /// Maximum number of raw IQ points (entire array can then hold MAX_IQ_POINTS*2).
        /// </summary>
        public int MaxIQPoints
        {
            get { return MAX_IQ_POINTS; }
        }

        public double[] IQDataV
        {
            get { return m_IQV; }
            set { m_IQV = value; }
        }

        /// <summary>
        /// This is the type of Averaging.
        /// </summary>
        public IbspEnums.DetectType DetectType
        {
            get { return (IbspEnums.DetectType)m_Variables["DetectType"].Value; }
            set { m_Variables["DetectType"].Value = value; }
        }

        /// <summary>
        /// This is the TX_FREQUENCY
        /// </summary>
        public double TxFrequency
        {
            get { return (double)m_Variables["TxFrequency"].Value; }
            set { m_Variables["TxFrequency"].Value = value; }
        }

        /// <summary>
        /// Whether the peak hold is cleared.
        /// </summary>
        public bool ClearPeakHold
        {
            get { return (bool)m_Variables["ClearPeakHold"].Value; }
            set { m_Variables["ClearPeakHold"].Value = value; }
        }

        /// <summary>
        /// The TimeGuardDelay
        /// </summary>
        public double TimeGuardDelay
        {
            get { return (double)m_Variables["TimeGuardDelay"].Value; }
            set { m_Variables["TimeGuardDelay"].Value = value; }
        }

        /// <summary>
        /// The starting frequency of FFT bins
        /// </summary>
        public double BandPowersStartFreq
        {
            get { return (double)m_Variables["BandPowersStartFreq"].Value; }
            set { m_Variables["BandPowersStartFreq"].Value = value; }
        }

        /// <summary>
        /// The stop frequency of FFT bins
        /// </summary>
        public double BandPowersStopFreq
        {
            get { return (double)m_Variables["BandPowersStopFreq"].Value; }
            set { m_Variables["BandPowersStopFreq"].Value = value; }
        }

        /// <summary>
        /// The overlap factor of FFT
        /// </summary>
        public double FftOverlapFactor
        {
            get { return (double)m_Variables["FftOverlapFactor"].Value; }
            set { m_Variables["FftOverlapFactor"].Value = value; }
        }

        /// <summary>
        /// Set the RBW for RF Envelope measurement
        /// </summary>
        public double RFEnvelopeRbw
        {
            get { return (double)m_Variables["RFEnvelopeRbw"].Value; }
            set { m_Variables["RFEnvelopeRbw"].Value = value; }
        }

        /// <summary>
        /// Turn on and off of Averaging on I/Q Data.
        /// </summary>
        public bool AverageState
        {
            get { return (bool)m_Variables["AverageState"].Value; }
            set { m_Variables["AverageState"].Value = value; }
        }

        /// <summary>
        /// The sync step for DEVM analysis.
        /// </summary>
        public int SyncStep
        {
            get { return (int)m_Variables["SyncStep"].Value; }
            set { m_Variables["SyncStep"].Value = value; }
        }

        /// <summary>
        /// The measurement method
        /// </summary>
        public IbspEnums.MeasureMethod MeasMethod
        {
            get { return (IbspEnums.MeasureMethod)m_Variables["MeasMethod"].Value; }
            set { m_Variables["MeasMethod"].Value = value; }
        }

        /// <summary>
        /// TX reference index of the FFT array.
        /// </summary>
        public int TxRefIndex
        {
            get { return (int)m_Variables["TxRefIndex"].Value; }
            set { m_Variables["TxRefIndex"].Value = value; }
        }

        /// <summary>
        /// The Tx Reference Power
        /// </summary>
        public double TxRefPower
        {
            get { return (double)m_Variables["TxRefPower"].Value; }
            set { m_Variables["TxRefPower"].Value = value; }
        }

        /// <summary>
        /// MAx RF Envelope power
        /// </summary>
        public double MaxRfEnvPower
        {
            get { return (double)m_Variables["MaxRfEnvPower"].Value; }
            set { m_Variables["MaxRfEnvPower"].Value = value; }
        }

        /// <summary>
        /// The index when the guard interval starts
        /// </summary>
        public double GuardIntervalStart
        {
            get { return (double)m_Variables["GuardIntervalStart"].Value; }
            set { m_Variables["GuardIntervalStart"].Value = value; }
        }

        /// <summary>
        /// The BT EDR burst falling edge time stamp.
        /// </summary>
        public double BurstFallingEdge
        {
            get { return (double)m_Variables["BurstFallingEdge"].Value; }
            set { m_Variables["BurstFallingEdge"].Value = value; }
        }

        /// <summary>
        /// The power at + 500 kHz offset from center.
        /// </summary>
        public double Pos500kHzTxPower
        {
            get { return (double)m_Variables["Pos500kHzTxPower"].Value; }
            set { m_Variables["Pos500kHzTxPower"].Value = value; }
        }

        /// <summary>
        /// The power at -500 kHz from center.
        /// </summary>
        public double Neg500kHzTxPower
        {
            get { return (double)m_Variables["Neg500kHzTxPower"].Value; }
            set { m_Variables["Neg500kHzTxPower"].Value = value; }
        }


        /// <summary>
        /// The I and Q samples in dBm.  This only measured the power level at burst time. 
        /// </summary>
        public ArraySegmentEx<float> IQ_Data_dBm
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["IQ_Data_MagSqr"].Value;
            }
            set
            {
                m_Variables["IQ_Data_MagSqr"].Value = value;
            }
        }

        /// <summary>
        ///  The power level estimation.  This data series is calcuated from the I Q samples.
        /// </summary>
        public ArraySegmentEx<float> RF_Envelope
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["RF_Envelope"].Value;
            }
            set
            {
                m_Variables["RF_Envelope"].Value = value;
            }
        }

        /// <summary>
        /// The frequency samples.
        /// </summary>
        public ArraySegmentEx<float> FftData_MagSqr
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["FftData_MagSqr"].Value;
            }
            set
            {
                m_Variables["FftData_MagSqr"].Value = value;
            }
        }

        /// <summary>
        /// The band power result in dBm unit from FFT.
        /// </summary>
        public ArraySegmentEx<float> BandPowers
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["BandPowers"].Value;
            }
            set
            {
                m_Variables["BandPowers"].Value = value;
            }
        }

        /// <summary>
        /// The EDR sync found flags per channel.
        /// </summary>
        public ArraySegmentEx<float> EDRSyncFound
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["EDRSyncFound"].Value;
            }
            set
            {
                m_Variables["EDRSyncFound"].Value = value;
            }
        }

        /// <summary>
        /// The error status of BT EDR measurements.
        /// </summary>
        public IbspEnums.ErrorStatus BluetoothResult_ErrorStatus
        {
            get
            {
                return (IbspEnums.ErrorStatus)m_Variables["ErrorStatus"].Value;
            }
            set
            {
                m_Variables["ErrorStatus"].Value = value;
            }
        }

        public IbspFFT()
        {
            // The point count is read once at construction. The comment on GetMaxIQPoints says it
            // is available only after system initialization.
            GetMaxIQPoints(); // Do this only once... it it does not change.
        }

        /// <summary>
        /// This is ok since IConfigurationDictionary only gives us one iface, and it gives us one that provides Max Points after system initialized.
        /// </summary>
        private void GetMaxIQPoints()
        {
            MAX_IQ_POINTS = Utils.IoUtils.MaxIQPoints;
        }

        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            m_Variables["DataFormat"].Value = DataFormat.Float;

            IQ_Data_dBm = new ArraySegmentEx<float>();
            RF_Envelope = new ArraySegmentEx<float>();
            FftData_MagSqr = new ArraySegmentEx<float>();
            BandPowers = new ArraySegmentEx<float>();
            EDRSyncFound = new ArraySegmentEx<float>();
            // The engine reports to this measurement's array manager, so its segments are tracked
            // with this object's segments.
            m_BTEDRInBandSpuriousEngine = new BTEDRInBandSpuriousEngine();
            m_BTEDRInBandSpuriousEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
        }

        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            m_Variables.Add("Impedance", 50.0);
            m_Variables.Add("TxFrequency", 2402e6);
            m_Variables.Add("ClearPeakHold", true);
            m_Variables.Add("TimeGuardDelay", -5.0);
            m_Variables.Add("BandPowers", null);
            m_Variables.Add("EDRSyncFound", null);
            // The defaults span 79 MHz from 2401.55 MHz, matching m_startFrequency and the
            // 79-channel default.
            m_Variables.Add("BandPowersStartFreq", 2.40155e+9);
            m_Variables.Add("BandPowersStopFreq", 2.48055e+9);
            m_Variables.Add("TxRefIndex", 3);
            m_Variables.Add("AverageNumber", IntegBinNum);
            m_Variables.Add("AverageState", false);
            // -999 is the "no result" marker used for all power outputs.
            m_Variables.Add("TxRefPower", -999.0);
            m_Variables.Add("MaxRfEnvPower", -999.0);
            m_Variables.Add("GuardIntervalStart", 0.0);
            m_Variables.Add("BurstFallingEdge", 0.0);
            m_Variables.Add("Pos500kHzTxPower", -999.0);
            m_Variables.Add("Neg500kHzTxPower", -999.0);
            m_Variables.Add("IQ_Data_MagSqr", null);
            m_Variables.Add("RF_Envelope", null);
            m_Variables.Add("FftData_MagSqr", null);
            m_Variables.Add("DetectType", IbspEnums.DetectType.Average);
            m_Variables.Add("FftOverlapFactor", 0.0);
            m_Variables.Add("SyncStep", IntegBinNum);
            m_Variables.Add("RFEnvelopeRbw", 3e+6);
            m_Variables.Add("MeasMethod", IbspEnums.MeasureMethod.IQ);
            m_Variables.Add("ErrorStatus", IbspEnums.ErrorStatus.NoError);
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated calls return here, so the engine is disposed once. The reference is cleared
            // even when not disposing.
            if (m_disposed)
            {
                return;
            }
            if (disposing && (m_BTEDRInBandSpuriousEngine != null))
            {
                m_BTEDRInBandSpuriousEngine.Dispose();
            }
            m_BTEDRInBandSpuriousEngine = null;
            base.Dispose(disposing);
            m_disposed = true;
        }

        protected override void AbortTask()
        {
            base.AbortTask();
            // AbortTask assumes Initialize has created the engine. After Dispose the reference is
            // null.
            m_BTEDRInBandSpuriousEngine.Abort();
        }

        /// <summary>
        /// During setup, an I/Q acquisition is setup on the data acquisition object m_IQAcqHandler. 
        /// The sample interval of this IQ acquisition is saved as a variable in this class, as it 
        /// is needed when post acquisition processing is performed.
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();

            m_IQAcqHandler.Setup();
            m_IQAcqHandler.PreviewSettings();
            m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
            m_Variables["AcquisitionPoints"].Value = m_IQAcqHandler.AcquisitionPoints;

            EdrSetup();

            //Set LogPower to total power
            if (FftData_MagSqr != null)
            {
                // Ten 100 kHz bins per channel (790 points by default). The fill is a tiny
                // non-zero floor, so a later log10 stays finite.
                if (FftData_MagSqr.Count != (m_totalChannel * IntegBinNum)) FftData_MagSqr.Resize(m_totalChannel * IntegBinNum);
                for (int index = 0; index < FftData_MagSqr.Length; index++)
                {
                    FftData_MagSqr[index] = 1.0e-22f;
                }
            }

            // Resualt of FFT calculation that forms into 1MHz bins
            if ((BandPowers != null))
            {
                if (BandPowers.Count != m_totalChannel) BandPowers.Resize(m_totalChannel);
                for (int index = 0; index < BandPowers.Length; index++)
                {
                    // -999 marks a channel with no result yet.
                    BandPowers[index] = -999.0f;
                }
            }

            if ((EDRSyncFound != null))
            {
                if (EDRSyncFound.Count != m_totalChannel) EDRSyncFound.Resize(m_totalChannel);               
                for (int index = 0; index < EDRSyncFound.Length; index++)
                {
                    // Sync flags start as found (1.0) for every channel.
                    EDRSyncFound[index] = 1.0f;
                }
            }

            // These results are cleared at setup so values from a previous run are not shown
            // before new processing completes.
            TxRefPower = -999.0;
            Neg500kHzTxPower = -999.0;
            Pos500kHzTxPower = -999.0;
            GuardPosition = -999.0;
            TimeOffset = -999.0;
            MeasTime = -999.0;
        }

        private void EdrSetup()
        {
            // The acquisition is never shorter than 4 ms, whatever AcquisitionTime holds.
            m_IQAcqHandler.AcquisitionTime = Math.Max(4e-3, AcquisitionTime);
            m_IQAcqHandler.ADCDither = AdcDither.On;
        }

        /// <summary>
        /// Post acquisition processing consists of fetching the acquisition results, and calculating the FFT energies from the 
        /// I/Q data and performing all necessary band power calculations.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            if (m_Aborted) return;
            GetAcquisitionResults();
            // This must run before the envelope and FFT steps, because it resizes FftData_MagSqr
            // and BandPowers and refills them with their floor values.
            ResetResults();
            GetRFEnvelope(m_IqRawData, RF_Envelope);
            MaxRfEnvPower = GetMaxBinPower(RF_Envelope);
            SetupEDRInBandSpuriousParameter();
            m_BTEDRInBandSpuriousEngine.Execute(true);
            BluetoothResult_ErrorStatus = m_BTEDRInBandSpuriousEngine.ErrorStatus;
            // Band powers are computed only when the engine reports no error. Otherwise the -999
            // values set by ResetResults remain as the result.
            if (BluetoothResult_ErrorStatus == IbspEnums.ErrorStatus.NoError)
            {
                GetFFTEngineResults();
                if (m_BTEDRInBandSpuriousEngine.SpecTraceBucketsVas != null)
                {
                    // m_averageCount is passed as the trace count. With the default of 1, every
                    // mode except Average copies the new trace, and Average also yields the new
                    // trace.
                    DoAverage(m_BTEDRInBandSpuriousEngine.SpecTraceBucketsVas, m_BTEDRInBandSpuriousEngine.SpecTraceBucketsVas.Length, FftData_MagSqr, m_averageCount);
                }
                ExecutePowerMeasurement(FftData_MagSqr);
            }
            // An abort raised during processing suppresses the completed event.
            if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        private void GetAcquisitionResults()
        {
            if ((m_IQAcqHandler.DataFloat != null) && (m_IQAcqHandler.ActualAcquisitionPoints > 0))
            {
                double centerFreq = (double)m_Variables["TxFrequency"].Value;
                int floatCount = 2 * m_IQAcqHandler.ActualAcquisitionPoints;

                m_IqRawData = m_IQAcqHandler.ExDataFloat;
                ConvertToMagSqr(m_IqRawData, IQ_Data_dBm);

                m_Variables["ActualAcqTime"] = m_IQAcqHandler.Variables["ActualAcqTime"];
                m_Variables["SampleInterval"] = m_IQAcqHandler.Variables["SampleInterval"];
                m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;

                m_Variables["ActualIFBW"] = m_IQAcqHandler.Variables["ActualIFBW"];
                m_Variables["StatusBits"].Value = m_IQAcqHandler.Variables["StatusBits"].Value;

            }
        }

        private void ConvertToMagSqr(ArraySegmentEx<float> iqTrace, ArraySegmentEx<float> magSqrTrace)
        {
            Utils.AssertUtil.DebugAssert(Name, (iqTrace.Length % 2) == 0, string.Format("Input iqTrace's length {0} shall be multiple of 2", iqTrace.Length));
            int trimmedLength = iqTrace.Length / 2;
            // An odd trailing float is ignored, and the output is truncated to its capacity.
            if (trimmedLength > magSqrTrace.MaxLength)
            {
                trimmedLength = magSqrTrace.MaxLength;
            }
            if (magSqrTrace.Length != trimmedLength)
            {
                magSqrTrace.Resize(trimmedLength);
            }
            for (int i = 0; i < trimmedLength; i++)
            {
                // Input is interleaved I,Q pairs. Each output point is I² + Q² in volts squared,
                // not dBm, despite the property name.
                magSqrTrace[i] = iqTrace[2 * i] * iqTrace[2 * i] + iqTrace[2 * i + 1] * iqTrace[2 * i + 1];
            }
        }

        private void GetRFEnvelope(ArraySegmentEx<float> iqTrace, ArraySegmentEx<float> magSqrTrace)
        {
            Utils.AssertUtil.DebugAssert(Name, (iqTrace.Length % 2) == 0, string.Format("Input iqTrace's length {0} shall be multiple of 2", iqTrace.Length));
            // The envelope is limited to AcquisitionTime worth of samples, to the pairs present in
            // iqTrace, and to one below the output capacity. For 4 ms at a 10 ns interval, that is
            // 400000 points.
            int end = (int)(this.AcquisitionTime / m_IQAcqHandler.SampleInterval);
            if (end > (iqTrace.Length / 2)) end = iqTrace.Length / 2;
            if (end > magSqrTrace.MaxLength) end = magSqrTrace.MaxLength - 1;
            if (magSqrTrace.Length != end) magSqrTrace.Resize(end);

            for (int i = 0; i < end; i++)
            {
                magSqrTrace[i] = iqTrace[2 * i] * iqTrace[2 * i] + iqTrace[2 * i + 1] * iqTrace[2 * i + 1];
            }
        }

        private float GetMaxBinPower(ArraySegmentEx<float> magSqrTrac)
        {
            int length = magSqrTrac.Length;
            // The value starts at -999, so an empty trace returns -999. Any magnitude-squared
            // sample (≥ 0) replaces it.
            double maxVal = -999;
            for (int i = 0; i < length; i++)
            {
                if (maxVal < magSqrTrac[i]) maxVal = magSqrTrac[i];
            }
            return (float)maxVal;
        }

        private void SetupEDRInBandSpuriousParameter()
        {
            m_BTEDRInBandSpuriousEngine.IQDataV = m_IqRawData;
            m_BTEDRInBandSpuriousEngine.ActualIQPts = m_IQAcqHandler.ActualAcquisitionPoints;
            // The sample rate is the reciprocal of the interval copied from the acquisition in
            // GetAcquisitionResults. A zero interval would give infinity.
            m_BTEDRInBandSpuriousEngine.SampleRate = 1 / (double)m_IQAcqHandler.Variables["SampleInterval"].Value;
            m_BTEDRInBandSpuriousEngine.TimeGuardDelay = TimeGuardDelay;
            // The delay is negated and truncated to whole units. The default -5.0 gives 5.
            m_BTEDRInBandSpuriousEngine.GuardInterval = -(int)TimeGuardDelay;
            // The analysed span is capped at the channel count in MHz (79 MHz by default) and by
            // the actual IF bandwidth.
            m_BTEDRInBandSpuriousEngine.ValidSpan = Math.Min(m_totalChannel * 1.0e+6, (double)m_IQAcqHandler.Variables["ActualIFBW"].Value);
            m_BTEDRInBandSpuriousEngine.CenterFrequency = (double)m_IQAcqHandler.Variables["CenterFrequency"].Value;
        }

        private void GetFFTEngineResults()
        {
            m_burstRisingEdge1 = m_BTEDRInBandSpuriousEngine.BurstRisingEdge1;
            m_burstFalingEdge = m_BTEDRInBandSpuriousEngine.BurstFallingEdge;
            m_sampleInterval = m_IQAcqHandler.SampleInterval;
            GuardIntervalStart = m_BTEDRInBandSpuriousEngine.GuardIntervalStart;
            BurstFallingEdge = m_burstFalingEdge;
            m_SpecTraceBucketsStartFreq = m_BTEDRInBandSpuriousEngine.SpecTraceBucketsStartFreq;
            m_SpecTraceBucketsStopFreq = m_BTEDRInBandSpuriousEngine.SpecTraceBucketsStopFreq;
            // Channel index of the Tx frequency. With TxFrequency 2402 MHz and StartFrequency
            // 2401.55 MHz, it gives (0.45e6 - 0.45e6) / 1e6 = 0. ExecutePowerMeasurement later
            // overwrites it with the matched channel.
            TxRefIndex = (int)((TxFrequency - StartFrequency - 0.45e+6) / 1.0e+6); //the position TX signal squeeze in should be 50 kHz off from band contor
            // Compute the burst time while GuardIntervalStart is still a sample index. The next
            // lines convert it to seconds in place, so moving this line after them would mix
            // seconds with samples.
            m_measTime = (m_burstFalingEdge - GuardIntervalStart) * m_sampleInterval; // the measured burst time 
            GuardIntervalStart *= m_sampleInterval;
            BurstFallingEdge *= m_sampleInterval;
            // TriggerDelay plus the guard start, both in seconds. Both must be converted before
            // this sum.
            m_guardPosition = m_IQAcqHandler.TriggerDelay + GuardIntervalStart; // it's measured already because the Guard-time is included in the m_sampleInterval  
            m_timeOffset = m_burstRisingEdge1 * m_sampleInterval; // the measured burst time 
        }

        /// <summary>
        /// This function performs the averaging on the input array with the given count of traces.
        /// </summary>
        /// <param name="input">The input data series</param>
        /// <param name="inputLen">Length of the input data series</param>
        /// <param name="output">The output or the result data series</param>
        /// <param name="averageCount">Count of traces</param>
        protected void DoAverage(ArraySegmentEx<float> input, int inputLen, ArraySegmentEx<float> output, int averageCount)
        {
            // If output is too small, only the debug assert fires, and the loops below still index
            // up to inputLen.
            if (output == null || output.MaxLength < inputLen)
            {
                Utils.AssertUtil.DebugAssert("IbspFFt.DoAverage", false, "the MaxLength of output is not enough");
            }
            else if (output.Length != inputLen)
            {
                output.Resize(inputLen);
            }

            //If both averaging state is off then just copy the input to output 
            if (m_averageType == IbspEnums.AverageTypeSelection.NonAverage)
            {
                for (int index = 0; index < inputLen; index++)
                {
                    output[index] = input[index];
                }
            }
            else if (m_averageType == IbspEnums.AverageTypeSelection.Average)
            {
                for (int index = 0; index < inputLen; index++)
                {
                    // This is a running average weighted by averageCount. The count must be at
                    // least 1, because 0 divides by zero. With count 4, an old value of 8 and a
                    // new value of 4 give (3*8 + 4) / 4 = 7.
                    output[index] = ((averageCount - 1) * output[index] + input[index]) / averageCount;
                }
            }
            else if (m_averageType == IbspEnums.AverageTypeSelection.MaxHold)
            {
                // A count of 1 restarts the hold from the current trace instead of comparing it
                // with stale data.
                if (averageCount == 1)
                {
                    for (int index = 0; index < inputLen; index++)
                    {
                        output[index] = input[index];
                    }
                }
                else
                {
                    for (int index = 0; index < inputLen; index++)
                    {
                        output[index] = Math.Max(output[index], input[index]);
                    }
                }
            }
            else if (m_averageType == IbspEnums.AverageTypeSelection.MinHold)
            {
                if (averageCount == 1)
                {
                    for (int index = 0; index < inputLen; index++)
                    {
                        output[index] = input[index];
                    }
                }
                else
                {
                    for (int index = 0; index < inputLen; index++)
                    {
                        output[index] = Math.Min(output[index], input[index]);
                    }
                }
            }
        }

        private void ExecutePowerMeasurement(ArraySegmentEx<float> input)
        {
            float[] binVoltsSq = input.InnerArray();
            // Indexes below go straight into the backing array, so they must be offset by the
            // segment's lower bound.
            int inputStartIndex = input.InnerLowerBound;
            #region determine size and index of the output (BandPowers)
            // Find the first 100 kHz bin whose frequency falls on x.55 MHz, so that ten-bin groups
            // line up with 1 MHz channels. When the start is already past .55 MHz, the target
            // moves to the next MHz.
            double fraction = BTDSPUtils.DivRemainder(m_SpecTraceBucketsStartFreq, 1.0e+6);
            double headOffset = 0.55e+6;
            if (fraction > headOffset) headOffset += 1.0e+6;
            // With start 2401.55 MHz, fraction is 0.55e6, so firstBin is 0. With start 2401.35
            // MHz, fraction is 0.35e6, so firstBin is 2.
            int firstBin = (int)((headOffset - fraction) / 100e+3);// the number of bins from TxBurstStartFrequency to the most head bin
            double outBucketStartFreq = m_SpecTraceBucketsStartFreq + firstBin * 100e+3;

            fraction = BTDSPUtils.DivRemainder(m_SpecTraceBucketsStopFreq, 1.0e+6);
            double tailOffset = 0.45e+6;
            if (fraction < tailOffset) fraction += 1.0e+6;
            // Drop trailing bins so the last used bin ends on a .45 MHz boundary. fraction is
            // lifted by 1 MHz when it is below 0.45 MHz, which keeps the count of dropped bins
            // non-negative.
            int endbinIndex = input.Count - (int)((fraction - tailOffset) / 100e+3) - 1;
            double outBucketStopFreq = m_SpecTraceBucketsStartFreq + endbinIndex * 100e+3;

            // Whole 1 MHz channels between the aligned first and last bins. The extra 100 kHz
            // counts the last bin itself, so ten bins make one channel.
            int outArraySize = (int)((outBucketStopFreq - outBucketStartFreq + 100e+3) / 1.0e+6);

            // Channel centres sit 0.45 MHz above the first aligned bin, so five bins lie below the
            // centre and five at or above it. With the defaults (start 2401.55 MHz, firstBin 0),
            // the first centre is 2402.0 MHz and BandPowersStartFreq is 2401.5 MHz.
            double outBucketFreq = outBucketStartFreq + 0.45e+6;
            int inputIndex = inputStartIndex + firstBin;

            if (BandPowers != null && BandPowers.Length != outArraySize)
            {
                BandPowers.Resize(outArraySize);
            }

            BandPowersStartFreq = outBucketFreq - 0.5e+6;
            BandPowersStopFreq = BandPowersStartFreq + outArraySize * 1.0e+6;
            #endregion determine size and index of the output (BandPowers)

            double ampCorrectionFactor = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < outArraySize; i++)
            {
                double sumVoltsSq;
                // Channels more than 1 MHz from TxFrequency get the sum of all ten 100 kHz bins as
                // their 1 MHz power.
                if (Math.Abs(TxFrequency - outBucketFreq) > 1.0e+6)
                {
                    sumVoltsSq = binVoltsSq[inputIndex];
                    for (int k = inputIndex + 1; k < inputIndex + IntegBinNum; k++)
                    {
                        sumVoltsSq += binVoltsSq[k];
                    }
                }
                else if (TxFrequency - outBucketFreq == 1.0e+6) // 500 kHz off to the left of TX frequency
                {
                    sumVoltsSq = binVoltsSq[inputIndex];
                    for (int k = inputIndex + 1; k < inputIndex + 5; k++)
                    {
                        sumVoltsSq += binVoltsSq[k];
                    }
                    sumVoltsSq /= 5;
                    Neg500kHzTxPower = 10 * Math.Log10(sumVoltsSq) + ampCorrectionFactor;
                }
                else if (TxFrequency - outBucketFreq == 0.0) // TX Reference signal
                {
                    TxRefIndex = i;
                    sumVoltsSq = binVoltsSq[inputIndex];
                    for (int k = inputIndex + 1; k < inputIndex + IntegBinNum; k++)
                    {
                        if (binVoltsSq[k] > sumVoltsSq) sumVoltsSq = binVoltsSq[k];
                    }
                    TxRefPower = 10 * Math.Log10(sumVoltsSq) + ampCorrectionFactor;
                }
                else // 500 kHz to the right of TX frequency
                {
                    sumVoltsSq = binVoltsSq[inputIndex + 5];
                    for (int k = inputIndex + 6; k < inputIndex + IntegBinNum; k++)
                    {
                        sumVoltsSq += binVoltsSq[k];
                    }
                    sumVoltsSq /= 5;
                    Pos500kHzTxPower = 10 * Math.Log10(sumVoltsSq) + ampCorrectionFactor;
                }

                BandPowers[i] = (float)(10 * Math.Log10(sumVoltsSq) + ampCorrectionFactor);

                // Step one channel (1 MHz) and ten 100 kHz bins. The frequency and the index must
                // stay in step, or later channels read the wrong bins.
                outBucketFreq += 1.0e+6;
                inputIndex += IntegBinNum;
            }
        }

        private void ResetResults()
        {
            TxRefPower = -999.0;
            Neg500kHzTxPower = -999.0;
            Pos500kHzTxPower = -999.0;
            GuardPosition = -999.0;
            TimeOffset = -999.0;
            MeasTime = -999.0;
            GuardIntervalStart = -999.0;
            BurstFallingEdge = -999.0;
            BandPowersStartFreq = -999.0;
            BandPowersStopFreq = -999.0;

            //Set FftData_MagSqr to total power
            if (FftData_MagSqr != null)
            {
                // ResetResults sizes this one point larger than SetupTask does (791 by default),
                // matching the allocation in PrepareResources. DoAverage resizes it again to the
                // engine's trace length.
                if (FftData_MagSqr.Count != (m_totalChannel * IntegBinNum + 1)) FftData_MagSqr.Resize(m_totalChannel * IntegBinNum + 1);
                for (int index = 0; index < FftData_MagSqr.Length; index++)
                {
                    FftData_MagSqr[index] = 1.0e-22f;
                }
            }

            // Resualt of FFT calculation that forms into 1MHz bins
            if ((BandPowers != null ))
            {
                if (BandPowers.Count != m_totalChannel) BandPowers.Resize(m_totalChannel);
                for (int index = 0; index < BandPowers.Length; index++)
                {
                    BandPowers[index] = -999.0f;
                }
            }
        }

        public override void PrepareResources()
        {
            base.PrepareResources();

            // Only the length is cleared. The buffer itself comes from the acquisition handler in
            // GetAcquisitionResults.
            if (m_IqRawData != null) m_IqRawData.Resize(0);

            AllocSegment(IQ_Data_dBm, MAX_IQ_POINTS);
            IQ_Data_dBm.Resize(0);
            AllocSegment(RF_Envelope, MAX_IQ_POINTS);
            RF_Envelope.Resize(0);
            // 791 = 79 channels * 10 bins + 1. It is fixed, so a larger TotalChannel would exceed
            // the allocation.
            AllocSegment(FftData_MagSqr, 791);
            FftData_MagSqr.Resize(0);
            // The capacity is fixed at 79 channels, the default TotalChannel.
            AllocSegment(BandPowers, 79);
            BandPowers.Resize(0);
            AllocSegment(EDRSyncFound, 79);
            EDRSyncFound.Resize(0);
            m_BTEDRInBandSpuriousEngine.Enabled = true;
            m_BTEDRInBandSpuriousEngine.PrepareResources();
        }

        public override void ReleaseResources()
        {
            // The engine is released before the base, in reverse order of PrepareResources.
            m_BTEDRInBandSpuriousEngine.ReleaseResources();
            m_BTEDRInBandSpuriousEngine.Enabled = false;
            base.ReleaseResources();
        }

    }
}
