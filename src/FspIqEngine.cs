using System;
using Agilent.SA.Dsp;
using Agilent.SA.Physics;
using Agilent.SA.MAC.AverageEnums;
using Agilent.Common.MemoryManager;

using Agilent.SA.BackusDsp;
using AverageType = Agilent.SA.MAC.AverageEnums.AverageType;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// .Net Mac segment for Fsp W-CDMA CCDF measurements
    /// </summary>
    public class FspIqEngine : MacEngineBase
    {



        #region container class for name strings categorized

        /// <summary>
        /// This class stores constant values of names for acquired values. This can be used for result or measurement control name
        /// when storing the acquired result or retrieving acuired data values and raw data.
        /// </summary>
        
        //#################################################################
        public class NameStrings
        {
            public const string Data = "IQ Data";
            public const string MeasInterval = "MeasInterval"; // Required by SET handler
            public const string ActualAcquisitionTime = "ActualAcquisitionTime";
            public const string ActualAcquisitioPoints = "ActualAcquisitioPoints";
            public const string ActualDataFormat = "ActualDataFormat";
            public const string ActualIFBW = "ActualIFBW";
            public const string ActualSampleInterval = "ActualSampleInterval";
            public const string RawIQData = "RawIQData";
            public const string RawIQDataMagSqr = "RawIQDataMagSqr";
            public const string AcquisitionPoints = "AcquisitionPoints";

            public const string CurrentMeasurement = "CurrentMeasurement";
            public const string TargetCounts = "TargetCounts"; // Required by SET handler
            public const string CurrentCounts = "CurrentCounts";
            public const string AveragePower = "AveragePower";
            public const string AveragePowerPercent = "AveragePowerPercent";
            public const string PeakResPower = "PeakResPower";
            public const string PercentPowers = "PercentPowers";
            public const string ScalarResults = "ScalarResults";
            public const string CcdfTrace = "CcdfTrace";
            public const string GaussTrace = "GaussTrace";


            public const string MinCurRfEnvPwr = "MinCurRfEnvPwr";
            public const string MaxCurRfEnvPwr = "MaxCurRfEnvPwr";
            public const string MaxCurIQPwr = "MaxCurIQPwr";
            public const string MeanCurPwr = "MeanCurPwr";

            public const string MeanAvgPwr = "MeanAvgPwr";
            public const string PeakToMeanRatio = "PeakToMeanRatio";
        }
        //#################################################################
        #endregion



        #region Private member

        DspFilterEngine m_dspFilter;

        // Averaging control
        bool m_AverageState;
        AverageType m_AverageType;
        int m_AverageNumber;
        int m_AverageCount;

        /// <summary>
        /// Trace resolution for hi-res trace, 0.01dB
        /// </summary>
        const double TRACE_RES = 0.01;
        /// <summary>
        /// The maximum value of amplitude axis for result trace
        /// Note: The type of amplitude  unit is percent probability.
        /// </summary>
        const double TRACE_MAX_XdB = 50;
        /// <summary>
        /// Actual array size for result trace which upper limit of the array length
        /// </summary>
        public const int TRACE_SIZE = 5001; // value for sds result trace

        /// <summary>
        /// utility value for generating result trace with hi-res
        /// </summary>
        const double TRACE_TEMP_XdB = 300d;
        /// <summary>
        /// Private array size for generating result trace with hi-res
        /// </summary>
        const int TRACE_TEMP_SIZE = 30001;
        /// <summary>
        /// utility value for generating temporal result trace with hi-res
        /// </summary>
        const double TRACE_TEMP_OFFS = 200d;

        /// <summary>
        /// The constant value of ten-percent probability for getting 10% value of CCDF
        /// </summary>
        const double TEN_PERCENT = 10d;
        /// <summary>
        /// The constant value of one-percent probability for getting 1% value of CCDF
        /// </summary>
        const double ONE_PERCENT = 1d;
        /// <summary>
        /// The constant value of one-tenth-percent probability for getting 0.1% value of CCDF
        /// </summary>
        const double ONE_TENTH_PERCENT = 0.1d;
        /// <summary>
        /// The constant value of one-hundredth-percent probability for getting 0.01% value of CCDF
        /// </summary>
        const double ONE_HUNDREDTH_PERCENT = 0.01d;
        /// <summary>
        /// The constant value of one-thousandth-percent probability for getting 0.001% value of CCDF
        /// </summary>
        const double ONE_THOUSANDTH_PERCENT = 0.001d;
        /// <summary>
        /// The constant value of ten-thousandth-percent probability for getting 0.0001% value of CCDF
        /// </summary>
        const double TEN_THOUSANDTH_PERCENT = 0.0001d;

        /// <summary>
        /// The default epsilon value for calculating logarithm of value is zero or nagative.
        /// </summary>
        const double DEF_EPSILON = 2.5e-15;

        /// <summary>
        /// The integer type value of ten 
        /// </summary>
        const int TEN = 10;
        /// <summary>
        /// The integer type value of one hundred
        /// </summary>
        const int ONE_HUNDRED = 100;
        /// <summary>
        /// The integer type value of One thousand
        /// </summary>
        const int ONE_THOUSAND = 1000;
        /// <summary>
        /// The integer type value of ten thousand
        /// </summary>
        const int TEN_THOUSAND = 10000;
        /// <summary>
        /// The integer type value of one hundred thousand
        /// </summary>
        const int ONE_HUNDRED_THOUSAND = 100000;
        /// <summary>
        /// The integer type value of one million
        /// </summary>
        const int ONE_MILLION = 1000000;

        int m_MaxAcqPoints = 2097152;  // Total data points to collect max, 2^21 points for SV mDSO with 1Gs/s maximum and 20us maximum acquistion time
        double[] m_ScalarResults = new double[6];

        int m_MaxActiveRange;
        int m_MaxTraceIndex;

        int m_TotalPoints;
        double m_TotalMagSq;
        double m_AveragePower;
        double m_AveragePowerPercent;
        double m_PeakPower;
        ArraySegmentEx<double> m_TraceCcdf = new ArraySegmentEx<double>();
        ArraySegmentEx<double> m_TraceGauss = new ArraySegmentEx<double>();

        double m_RFInputImpedance = 50;   // Input impedance of the active port

        // utility values for percent powers and values to be gotten at below percernt value
        double[] m_refSegmentPercent;
        int[] m_refSegmentReciprocal;
        Agilent.Common.MemoryManager.SpannedArray<int> m_TempVec;

        const double INITIAL_MAX_DBM = -1000000; // dBm
        const double INITIAL_MIN_DBM = 1000000; // dBm
        double m_MaxHoldPwr_dBm;

        ArraySegmentEx<float> m_IQ_Volts = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_Cur = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_Avg = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_IQ_dBm_Avg = new ArraySegmentEx<float>();

        object m_LockValue = new object();
        #endregion  // private members


        /// <summary>
        /// Constructor of the FspIqEngine class
        /// </summary>
        public FspIqEngine()
            : base()
        {
            m_PeakPower = 0;
            m_dspFilter = new DspFilterEngine();
        }


        public override void Dispose()
        {
            if (m_dspFilter != null)
            {
                m_dspFilter.Dispose();
                m_dspFilter = null;
            }
            base.Dispose();
        }



        #region implement superclass abstract methods



        /// <summary>
        /// Allocates acquired buffer, and result trace buffer
        /// </summary>
        public override void PrepareResources()
        {
            // This runs under the engine lock, so buffers are not reallocated while Execute or
            // Setup are using them.
            lock (m_LockValue)
            {
                base.PrepareResources();
                // Make utility arrays for result calulation
                m_TempVec = new Agilent.Common.MemoryManager.SpannedArray<int>(TRACE_TEMP_SIZE);

                // allocate arrays for trace
                AllocSegment<double>(m_TraceCcdf, TRACE_SIZE);
                AllocSegment<double>(m_TraceGauss, TRACE_SIZE);
                m_TraceGauss.Resize(TRACE_SIZE);
                m_TraceCcdf.Resize(TRACE_SIZE);
                // Gaussian noise CCDF trace
                for (int i = 0; i < TRACE_SIZE; i++)
                {
                    // Gaussian reference curve: at x dB above average, probability is
                    // 100*exp(-10^(x/10)). Example: i=0 gives 0 dB and exp(-1)*100 = 36.79 %, and
                    // i=1000 gives 10 dB and exp(-10)*100 = 0.0045 %. TEN_PERCENT is used here
                    // only as the dB divisor 10.
                    m_TraceGauss[i] = Math.Exp(-Math.Pow(10, ((i * TRACE_RES) / TEN_PERCENT)) * 1) * 100.0;
                }

                // utility arrays for percent power result calculation
                m_refSegmentPercent = new double[] { TEN_PERCENT, ONE_PERCENT, ONE_TENTH_PERCENT, ONE_HUNDREDTH_PERCENT, ONE_THOUSANDTH_PERCENT, TEN_THOUSANDTH_PERCENT };
                // The minimum number of points needed to resolve each matching percent in
                // m_refSegmentPercent, pairwise (e.g. 0.01 % needs 10000 points).
                m_refSegmentReciprocal = new int[] { TEN, ONE_HUNDRED, ONE_THOUSAND, TEN_THOUSAND, ONE_HUNDRED_THOUSAND, ONE_MILLION };


                // Buffers are allocated at maximum capacity once and then sized to zero. Execute
                // resizes them to the real point count without reallocating.
                AllocSegment<float>(m_IQ_Volts, m_MaxAcqPoints * 2);
                AllocSegment<float>(m_Cur, m_MaxAcqPoints);
                AllocSegment<float>(m_Avg, m_MaxAcqPoints);
                AllocSegment<float>(m_IQ_dBm_Avg, m_MaxAcqPoints);
                

                m_IQ_Volts.Resize(0);
                m_Cur.Resize(0);
                m_Avg.Resize(0);
                m_IQ_dBm_Avg.Resize(0);
                
            }
        }
        /// <summary>
        /// Releases acquired buffer, and result trace buffer
        /// </summary>
        public override void ReleaseResources()
        {
            lock (m_LockValue)
            {
                m_TempVec = null;
                // Clears the data references under the lock before the base class frees resources.
                m_Variables[NameStrings.Data].Value = null;

                m_Variables[NameStrings.RawIQData].Value = null;
                m_Variables[NameStrings.RawIQDataMagSqr].Value = null;
                base.ReleaseResources();
            }
        }



        protected override void ConstructVariables()
        {
            m_Variables.Add(NameStrings.CurrentMeasurement, FSPIqMac.CurrentMeasCategory.CCDF);
            double[] doubleArray = new double[0];

            m_Variables.Add(NameStrings.Data, doubleArray);
            doubleArray = new double[0];
            m_Variables.Add(NameStrings.RawIQData, doubleArray);
            m_Variables.Add(NameStrings.RawIQDataMagSqr, doubleArray);
            
            m_Variables.Add(NameStrings.MeasInterval, 0.0d);
            m_Variables.Add(NameStrings.ActualDataFormat, PhysicsEnums.DataFormat.Float);
            m_Variables.Add(NameStrings.ActualIFBW, 0d);
            m_Variables.Add(NameStrings.ActualSampleInterval, 0d);
            m_Variables.Add(NameStrings.ActualAcquisitionTime, 0d);
            m_Variables.Add(NameStrings.ActualAcquisitioPoints, 0);

            m_Variables.Add("IFBW", 6.7e6);
            m_Variables.Add(NameStrings.CurrentCounts, 0);
            m_Variables.Add(NameStrings.TargetCounts, 0);
            m_Variables.Add(NameStrings.AcquisitionPoints, 0);

            m_Variables.Add(NameStrings.AveragePower, 0d);
            m_Variables.Add(NameStrings.AveragePowerPercent, 0d);
            m_Variables.Add(NameStrings.PeakResPower, 0d);
            m_Variables.Add(NameStrings.PercentPowers, doubleArray);
            m_Variables.Add(NameStrings.ScalarResults, doubleArray);
            m_Variables.Add(NameStrings.CcdfTrace, null);
            m_Variables.Add(NameStrings.GaussTrace, null);


            m_Variables.Add(NameStrings.MinCurRfEnvPwr, 0.0);
            m_Variables.Add(NameStrings.MaxCurRfEnvPwr, 0.0);
            m_Variables.Add(NameStrings.MaxCurIQPwr, 0.0);
            m_Variables.Add(NameStrings.MeanCurPwr, 0.0);

            m_Variables.Add(NameStrings.MeanAvgPwr, 0.0);
            m_Variables.Add(NameStrings.PeakToMeanRatio, 0.0);
            
        }

#endregion  // superclass methods


        #region Properties
        /// <summary>
        /// Gets or sets the current measurement
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public FSPIqMac.CurrentMeasCategory CurrentMeasurement
        {

            get { return (FSPIqMac.CurrentMeasCategory)m_Variables[NameStrings.CurrentMeasurement].Value; }
            set { m_Variables[NameStrings.CurrentMeasurement].Value = value; }
        }

        /// <summary>
        /// Gets or sets IFBW value
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public double IFBW
        {
            get { return (double)m_Variables["IFBW"].Value; }
            set { m_Variables["IFBW"].Value = value; }

        }

        /// <summary>
        /// Gets or sets type of the current measurement category
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public FSPIqMac.CurrentMeasCategory CurMeas
        {

            get { return (FSPIqMac.CurrentMeasCategory)m_Variables[NameStrings.CurrentMeasurement].Value; }
            set { m_Variables[NameStrings.CurrentMeasurement].Value = value; }
        }

        /// <summary>
        /// Gets tap number of FIR filter.
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public int DspFilterTap
        {
            get { return m_dspFilter.FilterTap; }
        }


        /// <summary>
        /// Gets or sets array of sample data
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public float[] Data
        {
            get { return (float[])m_Variables[NameStrings.Data].Value; }
            set { m_Variables[NameStrings.Data].Value = value; }
        }

        /// <summary>
        /// Gets or sets array of samed IQ data
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public float[] RawIQData
        {
            get { return (float[])m_Variables[NameStrings.RawIQData].Value; }
            set { m_Variables[NameStrings.RawIQData].Value = value; }
        }
        /// <summary>
        /// Gets or sets array of samed IQ data
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public float[] RawIQDataMagSqr
        {
            get { return (float[])m_Variables[NameStrings.RawIQDataMagSqr].Value; }
            set { m_Variables[NameStrings.RawIQDataMagSqr].Value = value; }
        }
        /// <summary>
        /// Gets or sets actual IFBW that is calculated and adjusted using maximum allowable IFBW and measurement IFBW
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public double ActualIFBW
        {
            get { return (double)m_Variables[NameStrings.ActualIFBW].Value; }
            set { m_Variables[NameStrings.ActualIFBW].Value = value; }
        }
        /// <summary>
        /// Gets or sets actual sample interval of a capture block
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public double ActualSampleInterval
        {
            get { return (double)m_Variables[NameStrings.ActualSampleInterval].Value; }
            set { m_Variables[NameStrings.ActualSampleInterval].Value = value; }
        }


        /// <summary>
        /// Gets or sets actual acquisition number of points
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public int ActualAcquisitioPoints
        {
            get { return (int)m_Variables[NameStrings.ActualAcquisitioPoints].Value; }
            set { m_Variables[NameStrings.ActualAcquisitioPoints].Value = value; }
        }

        /// <summary>
        /// Gets or sets the acquisition points
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public int AcquisitionPoints
        {
            get { return (int)m_Variables[NameStrings.AcquisitionPoints].Value; }
            set { m_Variables[NameStrings.AcquisitionPoints].Value = value; }
        }
        /// <summary>
        /// Gets or sets whether the measurement calculate averaged power or not
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public bool AverageState
        {
            get { return m_AverageState; }
            set { m_AverageState = value; }
        }
        /// <summary>
        /// Gets or sets the averaging type
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public AverageType AverageType
        {
            get { return m_AverageType; }
            set { m_AverageType = value; }
        }

        /// <summary>
        /// Gets or sets the average number
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public int AverageNumber
        {
            get { return m_AverageNumber; }
            set { m_AverageNumber = value; }
        }

        /// <summary>
        /// Gets or sets the average count
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public int AverageCount
        {
            get { return m_AverageCount; }
            set { m_AverageCount = value; }
        }


        /// <summary>
        /// Gets or sets target counts for CCDF acculumation
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        [System.ComponentModel.Description("Target Counts")]
        public int TargetCounts
        {
            get { return (int)m_Variables[NameStrings.TargetCounts].Value; }
            set { m_Variables[NameStrings.TargetCounts].Value = value; }
        }

        /// <summary>
        /// Gets or sets current counts
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public int CurrentCounts
        {
            get { return (int)m_Variables[NameStrings.CurrentCounts].Value; }
            set
            {
                m_Variables[NameStrings.CurrentCounts].Value = value;
            }
        }





        // R E S U L T S


        /// <summary>
        /// Gets the average power of result trace
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Results")]
        [System.ComponentModel.Description("Average Power")]
        public double AveragePower
        {
            get { return (double)m_Variables[NameStrings.AveragePower].Value; }
        }

        /// <summary>
        /// Gets the percent probability value(0.1%) of result trace
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Results")]
        public double AveragePowerPercent
        {
            get { return (double)m_Variables[NameStrings.AveragePowerPercent].Value; }
        }
        /// <summary>
        /// Gets the peak power of result trace
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Results")]
        public double PeakResPower
        {
            get { return (double)m_Variables[NameStrings.PeakResPower].Value; }
        }


        /// <summary>
        /// Gets the scalar results for above percents
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Results")]
        public double[] ScalarResults
        {
            get { return (double[])m_Variables[NameStrings.ScalarResults].Value; }
        }
       
        /// <summary>
        /// Gets the 'E-F' array sorted out for result CCDF trace
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Results")]
        public double[] CcdfTrace
        {
            get { return ToDoubleArray(m_Variables[NameStrings.CcdfTrace].Value); }
        }


        /// <summary>
        /// Gets the 'E-F' array sorted out for Gaussian noise CCDF trace
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Results")]
        public double[] GaussTrace
        {
            get { return ToDoubleArray(m_Variables[NameStrings.GaussTrace].Value); }
        }

        private static double[] ToDoubleArray(object value)
        {
            ArraySegmentEx<double> seg = value as ArraySegmentEx<double>;
            return seg != null ? seg.StdArray : (double[])value;
        }


        /// <summary>
        /// Gets or sets RF input impedance
        /// </summary>
        [System.ComponentModel.Category("FspIqEngine Parameters")]
        public double RFInputImpedance
        {
            get { return m_RFInputImpedance; }
            set { m_RFInputImpedance = value; }
        }




        #region waveform results

        [System.ComponentModel.Category("Waveform Results")]
        public double MinCurRfEnvPwr
        {
            get { return (double)m_Variables[NameStrings.MinCurRfEnvPwr].Value; }
            set { m_Variables[NameStrings.MinCurRfEnvPwr].Value = value; }
        }
        [System.ComponentModel.Category("Waveform Results")]
        public double MaxCurRfEnvPwr
        {
            get { return (double)m_Variables[NameStrings.MaxCurRfEnvPwr].Value; }
            set { m_Variables[NameStrings.MaxCurRfEnvPwr].Value = value; }
        }
        [System.ComponentModel.Category("Waveform Results")]
        public double MaxCurIQPwr
        {
            get { return (double)m_Variables[NameStrings.MaxCurIQPwr].Value; }
            set { m_Variables[NameStrings.MaxCurIQPwr].Value = value; }
        }
        [System.ComponentModel.Category("Waveform Results")]
        public double MeanCurPwr
        {
            get { return (double)m_Variables[NameStrings.MeanCurPwr].Value; }
            set { m_Variables[NameStrings.MeanCurPwr].Value = value; }
        }

        [System.ComponentModel.Category("Waveform Results")]
        public double MeanAvgPwr
        {
            get { return (double)m_Variables[NameStrings.MeanAvgPwr].Value; }
            set { m_Variables[NameStrings.MeanAvgPwr].Value = value; }
        }

        [System.ComponentModel.Category("Waveform Results")]
        public double PeakToMeanRatio
        {
            get { return (double)m_Variables[NameStrings.PeakToMeanRatio].Value; }
            set { m_Variables[NameStrings.PeakToMeanRatio].Value = value; }
        }

        [System.ComponentModel.Category("Waveform Results")]
        public ArraySegmentEx<float> IQ_Volts
        {
            get { return m_IQ_Volts; }
        }

        [System.ComponentModel.Category("Waveform Results")]
        public ArraySegmentEx<float> IQ_dBm_Avg
        {
            get { return m_IQ_dBm_Avg; }
        }

        #endregion

        #endregion  // properties


        #region MacEngineBase overrides
        /// <summary>
        /// Sets this engine 'Enabled' state. If set to 'False' will turn off Mac processing for this engine.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                // Enabling the engine allocates its buffers and disabling it releases them. The
                // filter is switched together with the engine.
                m_dspFilter.Enabled = value;

                if (value)
                {
                    PrepareResources();
                }
                else
                {
                    ReleaseResources();
                }
            }
        }



        public override void Initialize(IMac handler)
        {
            RawIQData = null;
            RawIQDataMagSqr = null;
            m_dspFilter.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_dspFilter.Initialize(handler);
        }


        protected override void AbortTask()
        {
            base.AbortTask();

            // Send notifications if needed here
            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Performs a pre-measurements dataflow using the engine input and user setting parameters.
        /// </summary>

        public override void Setup()
        {
            lock (m_LockValue)
            {
                m_dspFilter.Delay = 25;
                m_dspFilter.PassBand = ActualIFBW;
                // Rounded up to a whole number of samples per second, from the sample interval.
                m_dspFilter.SampleRate = Math.Ceiling(1.0 / ActualSampleInterval); // sample rate with full precision value instead of rounded 'ActualSampleInterval'
                m_dspFilter.WindowType = DspFilterEngine.WindowShape.Hamming;
                m_dspFilter.InAndOutDataType = DspFilterEngine.InAndOutType.InterleavedDouble;

                // Data must be loaded in advance
                if (m_dspFilter.InputDataLength > 0)
                {
                    m_dspFilter.Setup();
                }

                // Initialize utility and status variable
                m_TotalPoints = 0; // acculumated acquisition point
                m_TotalMagSq = 0;
                // int.MinValue makes the first comparison always take the new value.
                // m_MaxTraceIndex must then be raised by at least one binned sample before it is
                // used as an upper index.
                m_MaxActiveRange = int.MinValue; // initial value of m_MaxActiveRange for correct max value calculation
                m_MaxTraceIndex = int.MinValue;  // initial value of m_MaxTraceIndex for correct max value calculation

                // Result
                m_AveragePower = double.MinValue;
                m_PeakPower = double.MinValue;

                // Clear utility and result arrays
                if (m_TempVec != null)
                {
                    m_TempVec.Clear();
                }
                if (m_TraceCcdf != null) // in case of process via Setup button Active() is not called
                {
                    m_TraceCcdf.Clear();
                }
                m_Aborted = false;
            }
        }


        /// <summary>
        /// Normal measurement dataflows are implemented in this method while captured raw data being available.
        /// </summary>
        public override void Execute()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "FspIqEngine");
            lock (m_LockValue)
            {

                // Checked again after filtering and after accumulation, so an abort during a long
                // block stops before the trace is rebuilt or results are published.
                if (m_Aborted)
                {
                    return;
                }

                FSPIqMac.CurrentMeasCategory currMeas = CurrentMeasurement;
                switch (currMeas)
                {
                    case FSPIqMac.CurrentMeasCategory.WAVeform:
                    default:

                        if (IQ_Volts.Length != 2 * ActualAcquisitioPoints)
                            IQ_Volts.Resize(2 * ActualAcquisitioPoints);

                        IQ_Volts.CopyFrom(Data, 0, 0, 2 * ActualAcquisitioPoints);

                        // resize m_Cur, m_Avg if needed (no average state: Avg should be 1//
                        if ((!AverageState) || (m_AverageCount < 2))
                        {
                            if (m_Cur.Length != ActualAcquisitioPoints)
                                m_Cur.Resize(ActualAcquisitioPoints);

                            if (m_Avg.Length != ActualAcquisitioPoints)
                                m_Avg.Resize(ActualAcquisitioPoints);

                            if (IQ_dBm_Avg.Length != ActualAcquisitioPoints)
                                IQ_dBm_Avg.Resize(ActualAcquisitioPoints);
                        }

                        // max power on iq_volts
                        double localMax = 0;
                        for (int i = 0; i < ActualAcquisitioPoints; i++)
                        {
                            double valX = Math.Abs(IQ_Volts[2 * i]);
                            double valY = Math.Abs(IQ_Volts[2 * i + 1]);
                            if (valX > localMax) localMax = valX;
                            if (valY > localMax) localMax = valY;
                        }

                        MaxCurIQPwr = localMax;

                        double curInputImpInOHm = TRACE_MAX_XdB;
                        if (ActiveInput.RequiresImpedanceCorrection && m_RFInputImpedance != curInputImpInOHm)
                        {
                            // Convert to a constant impedance
                            double scale1 = Math.Sqrt(m_RFInputImpedance / curInputImpInOHm);
                            for (int i = 0; i < 2 * ActualAcquisitioPoints; i++)
                            {
                                IQ_Volts[i] = (float)(IQ_Volts[i] * scale1);
                            }
                        }

                        // Order matters here. AverageTraces sets MaxCurRfEnvPwr and MeanCurPwr,
                        // CalcMaxHoldPwr reads the max, and CalcAveragedMeanPower reads both to
                        // form the peak-to-mean ratio.
                        AverageTraces();
                        CalcMaxHoldPwr();
                        CalcAveragedMeanPower();

                        break;

                    case FSPIqMac.CurrentMeasCategory.CCDF:

                        // Filter to IFBW
                        float[] filtered = null;
                        int pointsToAdd = 0;

                        // The FIR filter runs only when the measurement IFBW differs from the
                        // acquired IFBW. Otherwise the raw samples are used directly. Filtering
                        // can change the number of output points.
                        if (ActualIFBW != IFBW)
                        {
                            m_dspFilter.InputDataLength = AcquisitionPoints;
                            m_dspFilter.InputData = Data;
                            m_dspFilter.Execute();
                            filtered = (float[])m_dspFilter.OutputData;
                            pointsToAdd = m_dspFilter.OutputDataLength;
                        }
                        else
                        {
                            // Use the data directly if it is not filtered
                            filtered = Data;
                            pointsToAdd = AcquisitionPoints;

                        }

                        // Check for total points
                        if ((m_TotalPoints + pointsToAdd) > TargetCounts)
                        {
                            pointsToAdd = TargetCounts - m_TotalPoints;
                        }
                        m_TotalPoints += pointsToAdd;

                        // before gathering data, check abortion
                        if (m_Aborted)
                        {
                            return;
                        }
                        double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

                        // copy to raw data buffer, calculate 'A'
                        RawIQData = new float[2 * pointsToAdd];
                        RawIQDataMagSqr = new float[pointsToAdd];
                        for (int i = 0; i < pointsToAdd; i++)
                        {
                            double magSq = MathUtilities.Square(filtered[i*2]) + MathUtilities.Square(filtered[i*2+1]); // for partial sum (result: A)
                            m_TotalMagSq += magSq;
                            RawIQData[i * 2] = filtered[i * 2];
                            RawIQData[i * 2 + 1] = filtered[i * 2 + 1];
                            RawIQDataMagSqr[i] = (float)(magSq);


                            //////////////////////////////////
                            // calculate dbm
                            double dbm = CalcPower(magSq, voltsSqToDbm);
                            // Only levels in [-200, 100] dBm are binned. That keeps (dbm+200)/0.01
                            // inside 0..30000, within the TRACE_TEMP_SIZE of 30001 bins.
                            if (!double.IsNaN(dbm) && !double.IsInfinity(dbm) && !(dbm < -TRACE_TEMP_OFFS) && !(dbm > 100)) // exception control
                            {
                                // calculate index
                                int index = CalcIndex(dbm);
                                if (!((index < 0) || (index >= m_TempVec.Length)))
                                {
                                    // update max trace index
                                    if (index > m_MaxTraceIndex) m_MaxTraceIndex = index;
                                    // accumulate here
                                    m_TempVec[index]++;
                                }
                            }
                        }

                        // calculate Average power
                        m_AveragePower = CalcPower(m_TotalMagSq / m_TotalPoints, voltsSqToDbm);
                        // The histogram bin index of the running average power. CCDF trace index i
                        // then maps to avgPowerPercent + i, which is i*0.01 dB above average.
                        int avgPowerPercent = CalcIndex(m_AveragePower);

                        // before gathering data, check abortion
                        if (m_Aborted)
                        {
                            return;
                        }

                        // update max result index
                        int endRange = m_MaxTraceIndex - avgPowerPercent;
                        // exclude invalid data
                        if (endRange >= TRACE_SIZE)
                        {
                            endRange = TRACE_SIZE - 1;
                        }
                        if (endRange > m_MaxActiveRange) m_MaxActiveRange = endRange;

                        // calculate array segments
                        int[] segmentIndex = new int[6];

                        // C. F
                        // rebuild scalar results
                        for (int i = 0; i <= endRange; i++)
                        {

                            // B. CCDF. int to double compatible!
                            m_TraceCcdf[i] = ((double)Accumulate(avgPowerPercent + i, m_MaxTraceIndex, m_TempVec)) / m_TotalPoints * 100.0;
                            for (int k = 0; k < 6; k++)
                            {
                                // This records the first trace index where the CCDF drops to or
                                // below each reference percent (10, 1, 0.1 ... 0.0001). Because 0
                                // means "not found yet", a crossing at index 0 cannot be told
                                // apart from no crossing.
                                if (m_TraceCcdf[i] <= m_refSegmentPercent[k] && segmentIndex[k] == 0)
                                {
                                    segmentIndex[k] = i;
                                }
                            }
                        }

                        for (int i = 0; i < 6; i++)
                        {
                            // If the curve never fell to a reference level but enough points were
                            // gathered to resolve it (1/percent points, e.g. 1000 points for 0.1
                            // %), the last active index is used. With fewer points that level
                            // stays 0 and later reports NaN.
                            if (segmentIndex[i] == 0 && m_TotalPoints >= m_refSegmentReciprocal[i])
                            {
                                segmentIndex[i] = endRange;
                            }
                        }

                        // reset additional rows
                        if (endRange < m_MaxActiveRange)
                        {
                            for (int i = endRange + 1; i <= m_MaxActiveRange; i++)
                            {
                                m_TraceCcdf[i] = 0.0;
                            }
                        }

                        // total count of accumulated points
                        CurrentCounts = m_TotalPoints;
                        m_AveragePowerPercent = m_TraceCcdf[0];



                        // Peak power
                        double peakPower = endRange * TRACE_RES;
                        if (m_PeakPower < peakPower) m_PeakPower = peakPower;


                        // calclulate scala result
                        for (int i = 0; i < 6; i++)
                        {
                            if (segmentIndex[i] == 0)
                            {
                                m_ScalarResults[i] = double.NaN;
                                continue;
                            }
                            m_ScalarResults[i] = CalcSegmentResult(m_refSegmentPercent[i], segmentIndex[i], m_TraceCcdf);
                        }
                        break;
                }
            }
            // Results are published and completion is signalled only when no abort occurred. An
            // aborted run returns earlier and raises neither.
            if (!m_Aborted)
            {
                // Set all results as an acquired value in 'ResultVariables'
                UpdateResults();
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }


            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask exiting", "FspIqEngine");
        }


        /// <summary>
        ///  Store acquired result values using name string defind in its container class.
        /// </summary>
        private void UpdateResults()
        {
            FSPIqMac.CurrentMeasCategory m = CurrentMeasurement;

            switch (m)
            {
                case FSPIqMac.CurrentMeasCategory.WAVeform:
                default:

                    m_Variables[NameStrings.MinCurRfEnvPwr].Value = MinCurRfEnvPwr;
                    m_Variables[NameStrings.MaxCurRfEnvPwr].Value = MaxCurRfEnvPwr;
                    m_Variables[NameStrings.MaxCurIQPwr].Value = MaxCurIQPwr;
                    m_Variables[NameStrings.MeanCurPwr].Value = MeanCurPwr;

                    m_Variables[NameStrings.MeanAvgPwr].Value = MeanAvgPwr;
                    m_Variables[NameStrings.PeakToMeanRatio].Value = PeakToMeanRatio;
                    break;

                case FSPIqMac.CurrentMeasCategory.CCDF:

                    // Update scalar values in 'ResultVariables'
                    m_Variables[NameStrings.AveragePower].Value = m_AveragePower;
                    m_Variables[NameStrings.AveragePowerPercent].Value = m_AveragePowerPercent;
                    m_Variables[NameStrings.PeakResPower].Value = m_PeakPower;
                    m_Variables[NameStrings.ScalarResults].Value = m_ScalarResults;

                    // The live trace buffers are published by reference. Later Execute calls
                    // change the same arrays.
                    m_Variables[NameStrings.CcdfTrace].Value = m_TraceCcdf;
                    m_Variables[NameStrings.GaussTrace].Value = m_TraceGauss;
                    break;
            }

        }

        /// <summary>
        /// Calculate CCDF at providing probability 
        /// </summary>
        /// <param name="percent">probability in percent</param>
        /// <param name="segmentIndex">index corresponding to providing percent value in CCDF trace array</param>
        /// <param name="ccdfTrace">CCDF trace</param>
        /// <returns>CCDF value in this probability between segmentIndex and segmentIndex - 1</returns>
        private double CalcSegmentResult(double percent, int segmentIndex, ArraySegmentEx<double> ccdfTrace)
        {
            if (percent > ccdfTrace[segmentIndex])
            {
                int prevIndex = segmentIndex - 1;
                // Linear interpolation between prevIndex and segmentIndex, where the curve crosses
                // 'percent', converted to dB with 0.01 dB per index. Example: trace[9]=12 and
                // trace[10]=8 with percent=10 give (9 + 2/4)*0.01 = 0.095 dB. This requires
                // segmentIndex >= 1. The caller never passes 0, because 0 is turned into NaN
                // there.
                return (prevIndex + (ccdfTrace[prevIndex] - percent)/(ccdfTrace[prevIndex] - ccdfTrace[segmentIndex]))*TRACE_RES;
            }
            else
            {
                return segmentIndex*TRACE_RES;
            }
        }

        /// <summary>
        /// Summation from star to the end index
        /// </summary>
        /// <param name="startIndex">start index</param>
        /// <param name="endIndex">end index</param>
        /// <param name="inputArray">input array for summation</param>
        /// <returns>summation value</returns>
        private double Accumulate(int startIndex, int endIndex, Agilent.Common.MemoryManager.SpannedArray<int> inputArray)
        {
            int sum = 0;
            if (startIndex < 0) startIndex = 0;
            if (endIndex > inputArray.Length) endIndex = inputArray.Length;

            // The end index is inclusive, so after clamping to Length this loop would read
            // inputArray[Length] if endIndex reached Length. Callers pass m_MaxTraceIndex, which
            // is always below m_TempVec.Length.
            for (int i = startIndex; i <= endIndex; i++)
                sum += inputArray[i];

            return sum;
        }
        


        /// <summary>
        /// Calculate power
        /// </summary>
        /// <param name="input">magnitude squared value</param>
        /// <param name="voltsSqToDbm">conversion factor</param>
        /// <returns>power in dBm</returns>
        private double CalcPower(double input, double voltsSqToDbm)
        {
            if (input < DEF_EPSILON) input = DEF_EPSILON; // to prevent error when input is zero.
            // TEN_PERCENT serves as the dB factor 10, so this is 10*log10(magSq) plus the input's
            // volts-squared to dBm offset. Inputs below DEF_EPSILON are clamped first, so a zero
            // sample gives a finite, very low level instead of negative infinity.
            return TEN_PERCENT * Math.Log10(input) + voltsSqToDbm; // input dB + reference dbm            
        }

        /// <summary>
        /// Calculate probabailty index
        /// </summary>
        /// <param name="input">power in dBm</param>
        /// <returns>index calculated from input</returns>
        private int CalcIndex(double input)
        {
            // TRACE_RES = 0.01 dB. TRACE_TEMP_OFFS = 200 dB
            // limitation against invalid range is done in the caller side (2010-10-19)
            return (int)((input + TRACE_TEMP_OFFS) / TRACE_RES);
        }

        private void AverageTraces()
        {
            MeanCurPwr = double.MinValue;
            MinCurRfEnvPwr = double.MinValue;
            MaxCurRfEnvPwr = double.MinValue;

            double meanPwrCurdBm = double.MinValue;
            double minPwrCurdBm = double.MinValue;
            double maxPwrCurdBm = double.MinValue;

            if (AverageState)
            {

                // Ver 1.2 (averaging backward compat):
                // Displayed Data(k) = (old*(k-1) + current data)/k

                switch (m_AverageType)
                {

                    case AverageType.Rms:
                        // get mean power of present acquired data
                        ConvertIQComplexToMagSqr(IQ_Volts, m_Cur, ActualAcquisitioPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
                        // calculate averaged volt^2 over rms number
                        MathUtilities.VectorAverage<float>(m_Cur, m_Avg, m_AverageCount, MathUtilities.VectorAverageType.AverageRms);
                        // convert averaged mag squared to dbm
                        ConvertMagSqrTodBm(m_Avg, IQ_dBm_Avg);
                        break;

                    case AverageType.Log:

                        ConvertIQComplexToDBm(IQ_Volts, m_Cur, ActualAcquisitioPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
                        // In Log mode the average is taken over dBm values. It is then converted
                        // back to volts squared so that m_Avg always holds a linear quantity for
                        // the mean.
                        MathUtilities.VectorAverage<float>(m_Cur, IQ_dBm_Avg, m_AverageCount, MathUtilities.VectorAverageType.AverageRms);
                        ConvertDbmToMagSqr(IQ_dBm_Avg, m_Avg);
                        break;

                    case AverageType.Scalar:

                        ConvertIQComplexToMag(IQ_Volts, m_Cur, ActualAcquisitioPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
                        MathUtilities.VectorAverage<float>(m_Cur, m_Avg, m_AverageCount, MathUtilities.VectorAverageType.AverageRms);
                        // m_Avg holds voltage magnitudes in Scalar mode, so 20*log10 is used. This
                        // is why CalcAveragedMeanPower passes isVolt=true for Scalar only.
                        ConvertVoltToDBm(m_Avg, IQ_dBm_Avg);
                        break;

                    case AverageType.Maximum:
                        ConvertIQComplexToMagSqr(IQ_Volts, m_Cur, ActualAcquisitioPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
                        MathUtilities.VectorAverage<float>(m_Cur, m_Avg, m_AverageCount, MathUtilities.VectorAverageType.AverageMaximum);
                        ConvertMagSqrTodBm(m_Avg, IQ_dBm_Avg);
                        break;

                    case AverageType.Minimum:
                        ConvertIQComplexToMagSqr(IQ_Volts, m_Cur, ActualAcquisitioPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
                        MathUtilities.VectorAverage<float>(m_Cur, m_Avg, m_AverageCount, MathUtilities.VectorAverageType.AverageMinimum);
                        ConvertMagSqrTodBm(m_Avg, IQ_dBm_Avg);
                        break;

                    default:
                        // do nothing
                        break;
                }
            }
            else
            {
                // no further calculation
                ConvertIQComplexToDBm(IQ_Volts, IQ_dBm_Avg, ActualAcquisitioPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
            }
            // calculate mean power of waveform
            MeanCurPwr = meanPwrCurdBm;
            MinCurRfEnvPwr = minPwrCurdBm;
            MaxCurRfEnvPwr = maxPwrCurdBm;
        }

        /// <summary>
        /// Calculate maximum power while accumulating
        /// </summary>
        private void CalcMaxHoldPwr()
        {
            // With averaging on past the first pass, the peak is held as the highest level seen.
            // Otherwise it simply follows the current trace.
            if (AverageState == true && m_AverageCount >= 2)
            {
                // averging is on
                // return pk-to-avg value corresponding to accumulated max value
                if (m_MaxHoldPwr_dBm < MaxCurRfEnvPwr)
                {
                    m_MaxHoldPwr_dBm = MaxCurRfEnvPwr;
                }
            }
            else
            {
                // return pk-to-avg value corresponding to current value
                m_MaxHoldPwr_dBm = MaxCurRfEnvPwr;
            }

        }

        private void CalcAveragedMeanPower()
        {
            if (AverageState)
            {
                // averging is on
                // return mean power of averaged trace
                switch (m_AverageType)
                {
                    case AverageType.Rms:
                    case AverageType.Log:
                    case AverageType.Maximum:
                    case AverageType.Minimum:
                        // Calculate Mean power
                        MeanAvgPwr = GetMeanOfTrace<float>(this.m_Avg, false);
                        break;
                    case AverageType.Scalar:
                        // Calculate Mean power
                        MeanAvgPwr = GetMeanOfTrace<float>(this.m_Avg, true);
                        break;
                }
            }
            else
            {
                MeanAvgPwr = MeanCurPwr;
            }

            // Both terms are in dBm, so the difference is the ratio in dB.
            PeakToMeanRatio = (m_MaxHoldPwr_dBm - MeanAvgPwr);
        }


        private void ConvertMagSqrTodBm(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = ((float)((10.0 * Math.Log10((double)input[i])) + voltsSqToDbm));
            }
        }

        private void ConvertDbmToMagSqr(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            float voltsSqToDbm = ActiveInput.GetVoltsSqToDbmAsFloat();
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = ((float)(Math.Pow(10.0, ((input[i]-voltsSqToDbm)/10.0))));
            }
        }

        /// <summary>
        /// Converts a an Complex Float array ( Interleaved I and Q values ) to magnitude squared values as float array.
        /// </summary>
        /// <param name="IQComplex">Input array of Interleaved Complex values.</param>
        /// <param name="output">Output array of magnitude squared values. Must be allocated by the caller and be of the same size as
        /// the input IQ count.</param>
        /// <param name="numPoints">The number of output values.</param>
        private void ConvertIQComplexToMagSqr(ArraySegmentEx<float> IQComplex, ArraySegmentEx<float> output, int numPoints, out double meanPwrCurdBm, out double minPwrCurdBm, out double maxPwrCurdBm)
        {
            if (IQComplex == null)
            {
                throw new ArgumentNullException("ResultsConductor.ConvertIQComplexToMagSqr(): IQComplex is null");
            }

            if (output == null)
            {
                throw new ArgumentNullException("ResultsConductor.ConvertIQComplexToMagSqr(): output is null");
            }

            if (IQComplex.Length < 2 * numPoints)
            {
                throw new ArgumentOutOfRangeException("IQComplex.Length(" + IQComplex.Length + ") must be >= 2 * numPoints(" + numPoints + ")");
            }

            if (output.Length < numPoints)
            {
                throw new ArgumentOutOfRangeException("output.Length(" + output.Length + ") must be >= numPoints(" + numPoints + ")");
            }

            {
                double totalPwrCur = 0.0;
                double minPwrCur = double.MaxValue;
                double maxPwrCur = double.MinValue;

                for (int i = 0; i < numPoints; i++)
                {
                    // This is the magnitude squared per I/Q pair. Mean, min and max are collected
                    // in linear units and converted to dBm only once at the end.
                    double magSqr = IQComplex[2 * i] * IQComplex[2 * i] + IQComplex[2 * i + 1] * IQComplex[2 * i + 1];
                    output[i] = (float)(magSqr);
                    totalPwrCur += magSqr;

                    if (minPwrCur > magSqr) { minPwrCur = magSqr; }
                    if (maxPwrCur < magSqr) { maxPwrCur = magSqr; }
                }

                double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

                // Calculate mean power for CurTrace
                if (numPoints > 0)
                {
                    meanPwrCurdBm = TEN_PERCENT * Math.Log10(totalPwrCur / numPoints) + voltsSqToDbm;
                }
                else
                {
                    // With no points the mean is set to a fixed -999 dBm. Min and max still go
                    // through log10 of their sentinels.
                    meanPwrCurdBm = -999;
                }
                // Calculate min/max of CurTrace
                minPwrCurdBm = TEN_PERCENT * Math.Log10(minPwrCur) + voltsSqToDbm;
                maxPwrCurdBm = TEN_PERCENT * Math.Log10(maxPwrCur) + voltsSqToDbm;
            }
        }

        /// <summary>
        /// Converts a an Complex Float array ( Interleaved I and Q values ) to magnitude values as float array.
        /// </summary>
        /// <param name="IQComplex">Input array of Interleaved Complex values.</param>
        /// <param name="output">Output array of magnitude values. Must be allocated by the caller and be of the same size as
        /// the input IQ count.</param>
        /// <param name="numPoints">The number of output values.</param>
        private void ConvertIQComplexToMag(ArraySegmentEx<float> IQComplex, ArraySegmentEx<float> output, int numPoints, out double meanPwrCurdBm, out double minPwrCurdBm, out double maxPwrCurdBm)
        {
            ConvertIQComplexToMagSqr(IQComplex, output, numPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
            for (int i = 0; i < numPoints; i++)
            {
                output[i] = (float)(Math.Sqrt((double)output[i]));

            }
        }
        /// <summary>
        /// Converts a an Complex Float array ( Interleaved I and Q values ) to dBm values as float array.
        /// </summary>
        /// <param name="IQComplex">Input array of Interleaved Complex values.</param>
        /// <param name="output">Output array of power in dBM. Must be allocated by the caller and be of the same size as
        /// the input IQ count.</param>
        /// <param name="numPoints">The number of output values.</param>
        private void ConvertIQComplexToDBm(ArraySegmentEx<float> IQComplex, ArraySegmentEx<float> output, int numPoints, out double meanPwrCurdBm, out double minPwrCurdBm, out double maxPwrCurdBm)
        {
            ConvertIQComplexToMagSqr(IQComplex, output, numPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < numPoints; i++)
            {
                // The loop converts the magnitude squared values written just above, in place, to
                // dBm. A zero sample gives negative infinity here because there is no epsilon
                // clamp.
                output[i] = ((float)(TEN_PERCENT * Math.Log10((double)output[i]) + voltsSqToDbm));
            }
        }



        private void ConvertVoltToDBm(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = ((float)((20.0 * Math.Log10((double)input[i])) + voltsSqToDbm));
            }
        }

        /// <summary>
        /// Calculates the mean power of a trace in dBm.
        /// </summary>
        /// <param name="inputArray">trace values</param>
        /// <param name="isVolt">true if the trace holds voltage magnitudes, false if it holds magnitude squared values</param>
        /// <returns>mean power in dBm</returns>
        private double GetMeanOfTrace<T>(ArraySegmentEx<T> inputArray, bool isVolt) // T : float type
        {
            double mean = MathUtilities.Mean<T>(inputArray, 0, inputArray.Length);
            double meanOut;

            if (isVolt)
            {
                // A mean of magnitudes uses 20*log10 and a mean of squared magnitudes uses
                // 10*log10. Both land in dBm with the same volts-squared offset.
                meanOut = 20.0 * Math.Log10(mean) + ActiveInput.GetVoltsSqToDbm();
            }
            else
            {
                meanOut = TEN_PERCENT * Math.Log10(mean) + ActiveInput.GetVoltsSqToDbm();
            }

            return meanOut;
        }



        #endregion

    }
}
