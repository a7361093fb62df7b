using System;
using System.Diagnostics;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// IQ based spectrum measurement class
    /// </summary>
    [MacEngine("Complex Spectrum Measurement Class", "Measurement")]
    public class ComplexSpectrum : MacIQMeasBase
    {
        #region --- Local Variables ---
        /// <summary>
        /// Used to lock the measurement
        /// </summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// Set once the object has been disposed
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// FFT engine for the acquired IQ data
        /// </summary>
        private Agilent.SA.MAC.FFT.NativeFftConductor m_FftConductor;

        /// <summary>
        /// Calculates the IQ and FFT results
        /// </summary>
        private Agilent.SA.MAC.FFT.NativeFftResultsConductor m_FftResultsConductor;

        /// <summary>
        /// FFT engine for the Mag/Phs/Delta data
        /// </summary>
        private MagPhsDeltaFftConductor m_MagPhsDeltaFftConductor;

        /// <summary>
        /// Calculates the Mag/Phs/Delta results
        /// </summary>
        private MagPhsDeltaResultsConductor m_MagPhsDeltaResultsConductor;

        /// <summary>
        /// Signals a completed acquisition
        /// </summary>
        private System.Threading.AutoResetEvent m_AcqDoneEvent;

        /// <summary>
        /// Backing field of ResetIQParams
        /// </summary>
        private bool m_ResetIQParams;

        /// <summary>
        /// IQ data of the last acquisition
        /// </summary>
        private SingleArray m_AcqData;

        /// <summary>
        /// Decides to use the high or low Gain setting for IFGain if Autorange is selected
        /// True: keeps using high Gain Setting. False: keeps using low Gain setting
        /// </summary>
        private bool m_IFHighGain = true;

        /// <summary>
        /// Used to establish select reporting count for debug output
        /// </summary>
        long m_reportAtCount = CodeTimer.CodeSectionTimer.DefaultReportAtCount;

        /// <summary>
        /// Timer for post acquisition execution duration
        /// </summary>
        CodeTimer.CodeSectionTimer m_executeDuration =
            new CodeTimer.CodeSectionTimer("SPEC MAC PostAcqExe", m_debug);

        /// <summary>
        /// Timer to track time required for FFT execution
        /// </summary>
        CodeTimer.CodeSectionTimer m_fftDuration =
            new CodeTimer.CodeSectionTimer("SPEC MAC FFT", m_debug);

        /// <summary>
        /// Timer to track time required for mag_phs_delta FFT execution
        /// </summary>
        CodeTimer.CodeSectionTimer m_mpFftDuration =
            new CodeTimer.CodeSectionTimer("SPEC MAC MP-FFT", m_debug);

        /// <summary>
        /// Timer for results conductor execution
        /// </summary>
        CodeTimer.CodeSectionTimer m_resultsDuration =
            new CodeTimer.CodeSectionTimer("SPEC MAC Results", m_debug);

        /// <summary>
        /// Timer for mag/phs/delta results conductor execution
        /// </summary>
        CodeTimer.CodeSectionTimer m_mpResultsDuration =
            new CodeTimer.CodeSectionTimer("SPEC MAC MP-Results", m_debug);

        #endregion

        #region --- Properties ---

        /// <summary>
        /// Used to enable debug output in the Execute cycle, toggles through global MeasScience debug switch
        /// </summary>
        public static System.Diagnostics.TraceSwitch DebugSwitch
        {
            get { return m_debug; }
        }

        /// <summary>
        /// Count at which timer class will report measured duration execution
        /// </summary>
        public long DebugReportAtCount
        {
            get { return m_reportAtCount; }
            set
            {
                m_reportAtCount = value;
                // Every section timer shares the same report count, so they all report on the same
                // cycle.
                m_executeDuration.ReportAtCount = m_reportAtCount;
                m_fftDuration.ReportAtCount = m_reportAtCount;
                m_mpFftDuration.ReportAtCount = m_reportAtCount;
                m_resultsDuration.ReportAtCount = m_reportAtCount;
                m_mpResultsDuration.ReportAtCount = m_reportAtCount;
            }
        }

        /// <summary>
        /// Gain of the RF
        /// </summary>
        public double RFGain
        {
            get { return (double) m_Variables["RFGain"].Value; }
            set { m_Variables["RFGain"].Value = value; }
        }

        /// <summary>
        /// Tells MAC to reset calibration and video states for IQ parameters which were externally modified and must be restored to default
        /// </summary>
        public bool ResetIQParams
        {
            get { return m_ResetIQParams; }
            set { m_ResetIQParams = value; }
        }

        /// <summary>
        /// IF Gain offset to be applied onto selected setting
        /// </summary>
        public double IFGainOffset
        {
            get { return (double)m_Variables["IFGainOffset"].Value; }
            set
            {
                m_Variables["IFGainOffset"].Value = value;
                UpdateIFGain();
            }
        }

        /// <summary>
        /// IF Gain of the IF (Autorange -> Either HighGain value valid, or Lowgain Value valid depending if overrange).
        /// Overrange is possible if Autorange = false instead. Informations are contained by: ADCOverrange
        /// </summary>
        public Agilent.SA.MAC.IFGainEnums.IFGainState IFGainState
        {
            get { return (Agilent.SA.MAC.IFGainEnums.IFGainState)m_Variables["IfGainState"].Value; }
            set
            {
                m_Variables["IfGainState"].Value = value;
                UpdateIFGain();
            }
        }

        /// <summary>
        /// Check if TaskSpecificHardware is still present or if an Autorange has been processed before 
        /// </summary>
        public bool IFHighGain { get { m_Variables["IfHighGain"].Value = m_IFHighGain; return (bool)m_Variables["IfHighGain"].Value; } }

        /// <summary>
        /// SelectCorrect IFGain based on User Selection and IF maximum and minimum value.
        /// </summary>
        private void UpdateIFGain()
        {
            // The gain range comes from the platform database. The default IF uses the maximum of
            // DIFB10MCapabilities with a minimum of 0; AuxWide uses both limits from
            // AuxWBDIFCapabilities.
            var diff_IF_Hashtable = (System.Collections.Hashtable)PlatformDatabase["DIFB10MCapabilities"];
            var minValue = 0.0;
            var maxValue = (double)diff_IF_Hashtable["MaxIFGain"];
            if (IFType == Agilent.SA.MAC.PhysicsEnums.IFTypes.AuxWide)
            {
                var wide_IF_Hashtable = (System.Collections.Hashtable)PlatformDatabase["AuxWBDIFCapabilities"];
                minValue = (double)wide_IF_Hashtable["MinIFGain"];
                maxValue = (double)wide_IF_Hashtable["MaxIFGain"];
            }

            // A forced High or Low state overrides autoranging. In Autorange, m_IFHighGain picks
            // the limit. The offset is added in every case, so, for example, offset 2 with a
            // maximum of 20 gives an IFGain of 22.
            if (IFGainState == Agilent.SA.MAC.IFGainEnums.IFGainState.High)
                IFGain = IFGainOffset + maxValue;
            else if (IFGainState == Agilent.SA.MAC.IFGainEnums.IFGainState.Low)
                IFGain = IFGainOffset + minValue;
            else if (m_IFHighGain)
                IFGain = IFGainOffset + maxValue;
            else
                IFGain = IFGainOffset + minValue;
        }

        /// <summary>
        /// Span will set the IQ rate applied to the IQ engine
        /// </summary>
        public double Span
        {
            set { m_Variables["Span"].Value = value; }
        }

        /// <summary>
        /// Windowing type to be applied on IQ data prior to creation of time-domain spectrum
        /// </summary>
        public Agilent.SA.Dsp.FourierTransform.WindowShape WindowShape
        {
            get { return (Agilent.SA.Dsp.FourierTransform.WindowShape)m_Variables["WindowShape"].Value; }
            set { m_Variables["WindowShape"].Value = value; }
        }

        /// <summary>
        /// Length of the IQ data to apply the Window function upon.
        /// </summary>
        public int WindowLengthInPoints
        {
            get { return (int)m_Variables["WindowLengthInPoints"].Value; }
            set { m_Variables["WindowLengthInPoints"].Value = value; }
        }

        /// <summary>
        /// Delay in the IQ data prior to applying window function onto data.
        /// First IQ data points skipped.
        /// </summary>
        public double WindowDelay
        {
            get { return (double)m_Variables["WindowDelay"].Value; }
            set { m_Variables["WindowDelay"].Value = value; }
        }

        /// <summary>
        /// Number of points for FFT Processing - number of output points.
        /// </summary>
        public int FftLengthInPoints
        {
            set { m_Variables["FftLengthInPoints"].Value = value; }
        }

        /// <summary>
        /// Maxmimum allowed number of points for the FFT Processing - number of output points.
        /// </summary>
        public int FftLengthInPointsMaximum
        {
            set { m_Variables["FftLengthInPointsMaximum"].Value = value; }
        }

        /// <summary>
        /// Will the Magnitude Phase delta value be calculated on the data of the acquired IQ data
        /// </summary>
        public bool MagPhsDeltaEnable
        {
            get { return (bool)m_Variables["MagPhsDeltaEnable"].Value; }
            set { m_Variables[NameStrings.MagPhsDeltaEnable].Value = value; }
        }

        /// <summary>
        /// Can be user or default defined - this is the effective span used
        /// </summary>
        public double Used_Span
        {
            get { return (double)m_Variables["Used_Span"].Value; }
        }

        /// <summary>
        /// The window length/width used for the FFT processing (could be actual of requested)
        /// </summary>
        public int Used_WindowLengthInPoints
        {
            get { return (int)m_Variables["Used_WindowLengthInPoints"].Value; }
        }

        /// <summary>
        /// Could be user or default defined - this is the effective number of output points
        /// </summary>
        public int Used_FftLengthInPoints
        {
            get { return (int)m_Variables["Used_FftLengthInPoints"].Value; }
        }
        /// <summary>
        /// Effective sample rate after Bitstream Engine Processing and Zero Padding.
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public Double SampleRate
        {
            get { return (double)m_Variables["SampleRate"].Value; }
        }

        /// <summary>
        /// Number of equivalent discrete points that the SingleValue Fft data represents
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public int FftDataFull
        {
            get { return (int)m_Variables["FftDataFull"].Value; }
        }

        /// <summary>
        /// Number of discrete Fft points that the DB and Magsqr data traces represents
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public int FftDataUsed
        {
            get { return (int)m_Variables["FftDataUsed"].Value; }
        }

        /// <summary>
        /// Equivalent noise bandwidth of the implemented window
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public double ENBW
        {
            get { return (double)m_Variables["ENBW"].Value; }
        }

        /// <summary>
        /// (No. Fft Points / window length)
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public double WindowZeroPadRatio
        {
            get { return (double)m_Variables["WindowZeroPadRatio"].Value; }
        }

        /// <summary>
        /// The peak Fft Power - dB value - calculated from whole FFT data
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public double MaxFftPwr
        {
            get { return (double)m_Variables["MaxFftPwr"].Value; }
        }

        /// <summary>
        /// The peak IQ Power
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public double MaxIQPwr
        {
            get { return (double)m_Variables["MaxIQPwr"].Value; }
        }

        /// <summary>
        /// Linear units - applicable to the Trace boundaries of Span extended/contracted relative to data received on PostAcquisitionTask()
        /// IQ_Data_Volts yields Trace object with interleaved I/Q data in Volt.  Trace object obtained will contain linear amplitude units.
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray IQ_Data_Volts
        {
            get { return (SingleArray)m_Variables["IQ_Volts_Trace"].Value; }
        }

        /// <summary>
        /// Bit of an odd duck here, should really be using Trace object to post data up, but
        /// that requires ABTrace objects as contained in MemoryServer and requires inefficient
        /// data shuffling for the ArrayTypes we're using here.  Pick up measurement SingleValue of data length
        /// and mem alloc of %Span/RBW for derivation of this data, normalized Trace in Volt^2 for DB calcs from SingleValues
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray IQ_Data_MagSqr
        {
            get { return (SingleArray)m_Variables["IQ_MagSqr_Trace"].Value; }
        }

        /// <summary>
        /// The Magnitude Squared data of the IQ data (above) converted to dB values [10log(2xVolt^2/50 ohm/1mW)]
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray IQ_Data_MagSqrLog
        {
            get { return (SingleArray)m_Variables["IQ_MagSqrLog_Trace"].Value; }
        }

        /// <summary>
        /// The Volts data of the IQ data (above) converted to volts
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray FftData_Volts
        {
            get { return (SingleArray)m_Variables["FftData_Volts_Trace"].Value; }
        }
        /// <summary>
        /// The Volts data of the IQ data (above) converted to volts
        /// </summary>
        private SingleArray AvailableFftData_Volts
        {
            get { return (SingleArray)m_Variables["AvailableFftData_Volts_Trace"].Value; }
        }

        /// <summary>
        /// the Magnitude Squared data of theComplex Spectrum (above), calculated from input volts FFT data
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray FftData_MagSqr
        {
            get { return (SingleArray)m_Variables["FftData_MagSqr_Trace"].Value; }
        }

        /// <summary>
        /// The Magnitude squared data of the Complex Spectrum result (above) converted to dB values [10log(2xVolt^2/50 ohm/1mW)]
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray FftData_MagSqrLog
        {
            get { return (SingleArray)m_Variables["FftData_MagSqrLog_Trace"].Value; }
        }

        /// <summary>
        /// This holds the phase data of the Computer Spectrum result in Radians
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray Phase_Rad
        {
            get { return (SingleArray)m_Variables["Phase_Rad_Trace"].Value; }
        }

        /// <summary>
        /// This holds the Window data prior to FFT process (IQ contribution multiplied by window values).
        /// Could be used to obtain trace (if Demod-time domain is main result).
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray WindowData
        {
            get { return (SingleArray)m_Variables["WindowData"].Value; }
        }

        /// <summary>
        /// Is Mag_Phs_Delta data available. Evaluates to True if MagPhsDeltaEnable is set and the input is not complex baseband data with a non-zero center frequency
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public bool MpData_Available
        {
            get { return (bool)m_Variables["MpData_Available"].Value; }
        }

        /// <summary>
        /// The Magnitude dBm data for I of the Mag/Phs/Delta set
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray MpData_IdBm
        {
            get { return (SingleArray)m_Variables["MpData_I_dBm"].Value; }
        }

        /// <summary>
        /// The Magnitude Phase data for I of the Mag/Phs/Delta set in Degrees
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray MpData_IPhase
        {
            get { return (SingleArray)m_Variables["MP_I_Phase"].Value; }
        }

        /// <summary>
        /// The Magnitude dBm data for Q of the Mag / Phs / Delta set.
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray MpData_QdBm
        {
            get { return (SingleArray)m_Variables["MpData_Q_dBm"].Value; }
        }

        /// <summary>
        /// The Magnitude Phase data for Q of the Mag/Phs/Delta set in Degrees
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray MpData_QPhase
        {
            get { return (SingleArray)m_Variables["MP_Q_Phase"].Value; }
        }

        /// <summary>
        /// The Delta Magnitude between IQ data of the Mag/Phs/Delta set (in dB)
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray MpData_IQDeltaDb
        {
            get { return (SingleArray)m_Variables["MpData_Delta_dB"].Value; }
        }

        /// <summary>
        /// The Delta Phase between IQ data of the Mag/Phs/Delta set in Degrees)
        /// </summary>
        [System.ComponentModel.Category("Complex Spectrum Results")]
        public SingleArray MpData_IQDeltaPhase
        {
            get { return (SingleArray)m_Variables["MP_Delta_Phase"].Value; }
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        /// Retrieve the Hashtable of all MAC Variables
        /// </summary>
        /// <returns></returns>
        public System.Collections.Hashtable GetVariables()
        {
            var ht = ((Variables)m_IQAcqHandler.Variables).Table;
            return ht;
        }

        /// <summary>
        /// Enable MAC processing
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                base.Enabled = value;

                // base.Enabled is set outside the lock, but preparing or releasing the conductors
                // happens under m_lock. This keeps them from being released while an FFT or a
                // results calculation holds the lock.
                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }

        /// <summary>
        /// Primarily used to initialize local use objects upon loading of MAC
        /// </summary>
        /// <param name="handler">The IMac handler returned on ConstructMac().  Allows reference to 
        /// system resources for shared array bundles</param>
        public override void Initialize(Agilent.SA.MAC.IMac handler)
        {
            base.Initialize(handler);

            var arrayManager = GetArrayManagerMac<float>();

            m_FftConductor = new MAC.FFT.NativeFftConductor();
            m_FftConductor.AddParentArrayManagerObserver(ArrayManagerObserver);

            m_FftResultsConductor = new MAC.FFT.NativeFftResultsConductor();

            m_MagPhsDeltaFftConductor = new MagPhsDeltaFftConductor();
            m_MagPhsDeltaResultsConductor = new MagPhsDeltaResultsConductor();

            // Set default for trigger interpolator at time of Spectrum MAC construction, necessary for Zoomed vs non-Zoomed domain detection
            TriggerInterpolatorTime = 0.0;
        }

        public override void PrepareResources()
        {
            base.PrepareResources();
            m_FftConductor.PrepareResources();
            m_FftResultsConductor.PrepareResources();
            m_MagPhsDeltaFftConductor.PrepareResources();
            m_MagPhsDeltaResultsConductor.PrepareResources();
        }

        public override void ReleaseResources()
        {
            lock (m_lock)
            {
                // The conductors are released before the base resources, the reverse of the order
                // PrepareResources uses.
                m_FftConductor.ReleaseResources();
                m_FftResultsConductor.ReleaseResources();
                m_MagPhsDeltaFftConductor.ReleaseResources();
                m_MagPhsDeltaResultsConductor.ReleaseResources();
            }
            base.ReleaseResources();
        }

        /// <summary>
        /// Dispose of assets
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose call. Only disposing == true disposes the managed
            // conductors and closes the event; the references are cleared either way.
            if (m_disposed)
                return;

            if (disposing)
            {
                if (m_FftConductor != null) m_FftConductor.Dispose();
                if (m_AcqDoneEvent != null) m_AcqDoneEvent.Close();
                if (m_MagPhsDeltaFftConductor != null) m_MagPhsDeltaFftConductor.Dispose();
            }

            m_FftConductor = null;
            m_AcqDoneEvent = null;
            m_MagPhsDeltaFftConductor = null;
            base.Dispose(disposing);
            m_disposed = true;
        }

        #endregion

        #region --- Constructors ---

        /// <summary>
        /// Constructor
        /// </summary>
        public ComplexSpectrum()
            : base()
        {
            // The event is created unsignalled and is closed in Dispose.
            m_AcqDoneEvent = new System.Threading.AutoResetEvent(false);
        }
        #endregion

        #region --- Private/Protected Methods ---

        /// <summary>
        /// Construct this class's variables
        /// </summary>
        /// <remarks>Called from the CreateServices method</remarks>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            m_Variables["DataSourceLocation"].Value = "";
            m_Variables["DataSourceSimulationType"].Value = Agilent.SA.MAC.PhysicsEnums.SimulationType.CW;
            m_Variables["AcquisitionTime"].Value = 0.0;
            m_Variables["SampleTime"].Value = 0.0;
            m_Variables["DataFormat"].Value = Agilent.SA.MAC.PhysicsEnums.DataFormat.Float;
            m_Variables["PreFilterEnable"].Value = Agilent.SA.MAC.PhysicsEnums.PreFilterEnable.Auto;
            m_Variables["LOMode"].Value = Agilent.SA.MAC.PhysicsEnums.LOMode.Default;

            m_Variables["RFGain"].Value = 3.0;
            m_Variables.Add("IFGainOffset", 0.0);
            m_Variables.Add("IfGainState", Agilent.SA.MAC.IFGainEnums.IFGainState.Autorange);
            m_Variables.Add("IfHighGain", true);

            m_Variables.Add("Span", 1e6);
            m_Variables.Add("Used_Span", 0.0);
            m_Variables.Add("WindowShape", Agilent.SA.Dsp.FourierTransform.WindowShape.KaiserBessel70dB);
            m_Variables.Add("WindowLengthInPoints", 705);
            m_Variables.Add("Used_WindowLengthInPoints", 0);
            m_Variables.Add("WindowDelay", 0.0);

            // Set safe FFT length default of 1024 (invalid value results in fatal error
            // if MAC attempts execute before prior to host callback to configure valid FFT Length.

            m_Variables.Add("FftLengthInPoints", 1024);
            // Used_ values match the requested defaults, so a result read before the first
            // acquisition reports a consistent FFT length.
            m_Variables.Add("Used_FftLengthInPoints", 1024);

            // The maximum number of points the WindowedVector can handle
            m_Variables.Add("FftLengthInPointsMaximum", 1048576);

            m_Variables.Add(NameStrings.MagPhsDeltaEnable, true);

            m_Variables.Add("SampleRate", 0.0);
            m_Variables.Add("FftDataFull", 0);
            m_Variables.Add("FftDataUsed", 0);
            // -999 marks a value that has not been calculated yet, until the first FFT result
            // replaces it.
            m_Variables.Add("ENBW", -999.0);
            m_Variables.Add("WindowZeroPadRatio", 1.0);
            m_Variables.Add("MaxFftPwr", -999.0);
            m_Variables.Add("MaxIQPwr", -999.0);

            m_Variables.Add("AvailableFftData_Volts_Trace", null);
            m_Variables.Add("FftData_Volts_Trace", null);
            m_Variables.Add("FftData_MagSqr_Trace", null);
            m_Variables.Add("FftData_MagSqrLog_Trace", null);

            m_Variables.Add("IQ_Volts_Trace", null);
            m_Variables.Add("IQ_MagSqr_Trace", null);
            m_Variables.Add("IQ_MagSqrLog_Trace", null);

            m_Variables.Add("Phase_Rad_Trace", null);
            m_Variables.Add("WindowData", null);

            m_Variables.Add(NameStrings.MpData_Available, false);
            m_Variables.Add(NameStrings.MpData_I_dBm, null);
            m_Variables.Add(NameStrings.MpData_I_Phase, null);
            m_Variables.Add(NameStrings.MpData_Q_dBm, null);
            m_Variables.Add(NameStrings.MpData_Q_Phase, null);
            m_Variables.Add(NameStrings.MpData_Delta_dB, null);
            m_Variables.Add(NameStrings.MpData_Delta_Phase, null);
        }

        /// <summary>
        /// Respond to the SetupTask event
        /// </summary>
        protected override void SetupTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose,
                                                 "SetupTask", this.ToString());
            base.SetupTask();

            m_IQAcqHandler.PreviewSettings();
            UpdatePreviewSettingsVariables();
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose,
                                                 "SetupTask Completed", this.ToString());
        }

        /// <summary>
        /// Updates the Preview Setting corresponding MAC Variables once the Acqusition has been setup.
        /// Called once at Setuptask and once after every Acqusition is completed, but before Postacquisitiontask.
        /// </summary>
        private void UpdatePreviewSettingsVariables()
        {
            // An ActualIFBw of 0 means the handler has no actual bandwidth, so the requested IFBW
            // is pushed to it. Otherwise the actual bandwidth overwrites the requested variable.
            if (m_IQAcqHandler.ActualIFBw == 0.0)
                m_IQAcqHandler.IFBW = (double)m_Variables["IFBW"].Value;
            else
                m_Variables["IFBW"].Value = m_IQAcqHandler.ActualIFBw;

            m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
        }

        /// <summary>
        /// On acquisition request from host, or after triggering event in power settling state and on host
        /// request, this method is called to take measurement.  Data must be copied to data services via
        /// AddData for processing by MP and display thru GUI.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "ExecuteTask", ToString());

            // When IQ parameters were changed from outside, the acquisition handler parameters are
            // set up again before each acquisition. The flag is not cleared here, so this repeats
            // until the flag is reset.
            if (m_ResetIQParams)
                base.SetupParameterForIqAcqHandler();

            base.ExecuteTask();

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "ExecuteTask Completed", ToString());
        }

        /// <summary>
        /// Acquisition is completed, all 
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "OnAcqDone", this.ToString());

            if (m_Aborted)
                return;

            if (m_IQAcqHandler == null)
                return;

            // Fast capture skips gain autoranging and all FFT processing; it only publishes
            // acquisition parameters and errors and then signals completion.
            if (FastCaptureActivated)
            {
                UpdateActualParametersAndErrors();
                DoCompleteEvent();
                return;
            }

            // Gemini Fix of ENHQA-116
            // Change IF Gain state in High range from true to false gain when ADCOverRange
            // with high gain is detected
            if ((Agilent.SA.MAC.IFGainEnums.IFGainState)m_Variables["IfGainState"].Value ==
                Agilent.SA.MAC.IFGainEnums.IFGainState.Autorange && m_IFHighGain
                && StatusBits.Contains(Agilent.SA.Types.StatusQuestionableIntegrity.ADCOverRange))
            {
                // Autorange step-down: when the high IF gain overloads the ADC, switch to the low
                // gain, recompute IFGain and start a fresh acquisition instead of publishing the
                // overloaded data. Pipelining is turned off first so the retry picks up the new
                // gain setting.
                PipelinedAcqEnabled = false;
                m_IFHighGain = false;
                UpdateIFGain();
                // A fix was implemented in PXA-SW to trigger a new acquisition once the ADCOverRange is detected.
                Execute();
                // The overloaded acquisition yields no results and no completion event; the new
                // acquisition started by Execute() delivers them.
                return;
            }

            // Any acquisition that gets past the overload check restores pipelining and high gain,
            // so the next acquisition tries high gain again. With continuous overload,
            // acquisitions alternate between a high gain attempt and a low gain retry.
            PipelinedAcqEnabled = true;
            m_IFHighGain = true;
            UpdateIFGain();

            // Runs after the gain reset, so a missing data buffer still leaves the gain state
            // ready for the next acquisition.
            if (m_IQAcqHandler.DataFloat == null)
                return;

            m_executeDuration.Start();

            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            // Trigger Timeout error message is triggered - reset Autotrigger-time from detected value,
            // So that the next Trigger is processed instantaneously
            if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
            {
                foreach (object ErrorKey in m_IQAcqHandler.ErrorsAndWarnings.Keys)
                {
                    int Err = (int)ErrorKey;

                    if (Err == 1006)
                    {
                        if (!(bool)m_Variables["AutoTrigger"].Value)
                        {
                            m_Variables["AutoTriggerTime"].Value = double.MaxValue;
                        }
                    }
                }
            }

            UpdateActualParametersAndErrors();
            GetAcqDataAndSetToResultVariables();

            // Stops before any results are computed when there is no IQ data or the measurement
            // was aborted. The earlier results variables keep their previous values, and no
            // completion event fires.
            if (IQ_Data_Volts == null || IQ_Data_Volts.Length == 0 || m_Aborted)
                return;

            // The requested span, window length and FFT length become the Used_ values first.
            // GetIQDataResults and DoFFT read only the Used_ values, so a setting changed in the
            // middle of processing does not mix into this result.
            CopyResultsSettings();
            GetIQDataResults();

            // Determine validity of Mag/phs/delta data based on input mode and forced enable
            var MpAvailable = false;
            // Mag/Phs/Delta needs MagPhsDeltaEnable. It is then available for any input except
            // complex baseband data with a non-zero baseband center frequency.
            if ((bool)m_Variables["MagPhsDeltaEnable"].Value)
            {
                if (!(ActiveInput.BasebandIsActive && ActiveInput.BasebandIsComplexData)
                    ||
                    m_IQAcqHandler.BBCenterFrequency == 0.0
                    )
                {
                    MpAvailable = true;
                }
            }
            // DoFFT and UpdateComplexSpectrumResults read this flag back, so it must be stored
            // before they run.
            m_Variables[NameStrings.MpData_Available].Value = MpAvailable;

            DoFFT();
            // An FFT skipped for an oversized acquisition yields no spectrum results.
            if (m_AcqData.Length <= 1048576)
                UpdateComplexSpectrumResults();

            DoCompleteEvent();

            m_executeDuration.Stop();
        }

        /// <summary>
        /// Copy the requested settings to the used settings of this result
        /// </summary>
        private void CopyResultsSettings()
        {
            m_Variables["Used_Span"].Value = (double)m_Variables["Span"].Value;
            m_Variables["Used_WindowLengthInPoints"].Value = (int)m_Variables["WindowLengthInPoints"].Value;
            m_Variables["Used_FftLengthInPoints"].Value = (int)m_Variables["FftLengthInPoints"].Value;
        }

        /// <summary>
        /// Copy the actual acquisition parameters, errors and status bits to the MAC Variables
        /// </summary>
        private void UpdateActualParametersAndErrors()
        {
            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            // Trigger Timeout error - the next Trigger is processed instantaneously
            if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
            {
                foreach (object errorKey in m_IQAcqHandler.ErrorsAndWarnings.Keys)
                {
                    int err = (int)errorKey;

                    // Error 1006 with AutoTrigger off sets AutoTriggerTime to its maximum.
                    // ExecutePostAcqProcess does this same check a second time, right before
                    // calling this method.
                    if (err == 1006 && !(bool)m_Variables["AutoTrigger"].Value)
                    {
                        m_Variables["AutoTriggerTime"].Value = double.MaxValue;
                    }
                }
            }

            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.IFBW;
            m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["ClippingLevel"].Value = m_IQAcqHandler.ClippingLevel;
            m_Variables["DBFS"].Value = m_IQAcqHandler.DBFS;
            // The acquisition time spans the intervals between samples, which is one fewer than
            // the sample count. For example, 1000 points at 1 µs give 999 µs.
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.SampleInterval * (m_IQAcqHandler.ActualAcquisitionPoints - 1);
        }

        /// <summary>
        /// Take the acquired IQ data and publish it as the IQ volts result
        /// </summary>
        private void GetAcqDataAndSetToResultVariables()
        {
            CopyExactIQDataPoints();

            if (m_AcqData == null || m_AcqData.Length == 0 || m_Aborted)
                return;

            m_Variables["IQ_Volts_Trace"].Value = m_AcqData;
        }

        /// <summary>
        /// Take over the IQ data of the acquisition handler
        /// </summary>
        private void CopyExactIQDataPoints()
        {
            // With no new data, m_AcqData keeps the previous acquisition's buffer, and the caller
            // publishes that buffer again.
            if (m_IQAcqHandler.DataFloatEx2 == null)
                return;

            m_AcqData = m_IQAcqHandler.DataFloatEx2;
        }

        /// <summary>
        /// Calculate the IQ power results and the sample rate
        /// </summary>
        private void GetIQDataResults()
        {
            lock (m_lock)
            {
                // The sample count is passed separately from the buffer, so only the actual
                // acquisition points are evaluated.
                m_FftResultsConductor.CalculateIQResults(m_AcqData, m_IQAcqHandler.ActualAcquisitionPoints);
            }

            m_Variables["IQ_MagSqr_Trace"].Value = m_FftResultsConductor.IQData_MagSqr;
            m_Variables["IQ_MagSqrLog_Trace"].Value = m_FftResultsConductor.IQData_MagSqrLog;

            // The sample rate is derived from the interval and the span in use, so it follows
            // Used_Span and not the span requested after CopyResultsSettings.
            m_FftResultsConductor.CalculateSampleRate((double)m_Variables["SampleInterval"].Value, (double)m_Variables["Used_Span"].Value);
            m_Variables["SampleRate"].Value = m_FftResultsConductor.SampleRate;

            TriggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;
        }

        /// <summary>
        /// Run the FFT on the acquired IQ data, and the Mag/Phs/Delta FFT if available
        /// </summary>
        private void DoFFT()
        {
            var sampleInterval = (double)m_Variables["SampleInterval"].Value;
            var windowShape = (Agilent.SA.Dsp.FourierTransform.WindowShape)m_Variables["WindowShape"].Value;

            // Shapes the FFT engine does not support keep the default window type
            var windowType = Agilent.SA.BackusDsp.WindowType.KaiserBessel70dB;
            // Only the listed shapes have a matching FFT engine window type. Any other WindowShape
            // silently falls back to KaiserBessel70dB.
            switch (windowShape)
            {
                case Agilent.SA.Dsp.FourierTransform.WindowShape.KaiserBessel70dB:
                    windowType = Agilent.SA.BackusDsp.WindowType.KaiserBessel70dB;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.Uniform:
                    windowType = Agilent.SA.BackusDsp.WindowType.Uniform;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.Hanning:
                    windowType = Agilent.SA.BackusDsp.WindowType.Hanning;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.Hamming:
                    windowType = Agilent.SA.BackusDsp.WindowType.Hamming;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.GaussianTop:
                    windowType = Agilent.SA.BackusDsp.WindowType.GaussianTop;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.Gaussian:
                    windowType = Agilent.SA.BackusDsp.WindowType.Gaussian;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.BlackmanHarris:
                    windowType = Agilent.SA.BackusDsp.WindowType.BlackmanHarris;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.FlatTop:
                    windowType = Agilent.SA.BackusDsp.WindowType.FlatTop;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.Blackman:
                    windowType = Agilent.SA.BackusDsp.WindowType.Blackman;
                    break;
                case Agilent.SA.Dsp.FourierTransform.WindowShape.KaiserBessel:
                    windowType = Agilent.SA.BackusDsp.WindowType.KaiserBessel;
                    break;
            }

            m_fftDuration.Start();

            m_FftConductor.RawDataInterval = sampleInterval;
            m_FftConductor.WindowShape = windowType;
            m_FftConductor.WindowLengthInPoints = (int)m_Variables["Used_WindowLengthInPoints"].Value;
            m_FftConductor.FftLengthInPoints = (int)m_Variables["Used_FftLengthInPoints"].Value;

            // More than 1048576 values skips the FFT. The duration timer is stopped, and no
            // spectrum results are computed from this acquisition.
            if (m_AcqData.Length > 1048576)
            {
                m_fftDuration.Stop();
                return;
            }

            // The Mag/Phs/Delta conductor below gets the same m_AcqData reference and the same
            // window and FFT lengths, so both spectra line up bin for bin.
            m_FftConductor.RawData = m_AcqData;
            lock (m_lock)
            {
                m_Variables["AvailableFftData_Volts_Trace"].Value = m_FftConductor.Go();
            }

            m_fftDuration.Stop();

            m_Variables["WindowData"].Value = m_FftConductor.WindowedData;

            if ((bool)m_Variables[NameStrings.MpData_Available].Value)
            {
                m_mpFftDuration.Start();

                m_MagPhsDeltaFftConductor.RawDataInterval = sampleInterval;
                m_MagPhsDeltaFftConductor.WindowShape = windowType;
                m_MagPhsDeltaFftConductor.WindowLengthInPoints = (int)m_Variables["Used_WindowLengthInPoints"].Value;
                m_MagPhsDeltaFftConductor.FftLengthInPoints = (int)m_Variables["Used_FftLengthInPoints"].Value;
                m_MagPhsDeltaFftConductor.RawData = m_AcqData;
                lock (m_lock)
                {
                    m_MagPhsDeltaFftConductor.Go();
                }

                m_mpFftDuration.Stop();
            }
        }

        /// <summary>
        /// Calculate the spectrum results from the FFT data and publish them to the MAC Variables
        /// </summary>
        private void UpdateComplexSpectrumResults()
        {
            var mpAvailable = (bool)m_Variables[NameStrings.MpData_Available].Value;

            lock (m_lock)
            {
                m_resultsDuration.Start();
                m_FftResultsConductor.CalculateFftResults(AvailableFftData_Volts);
                m_resultsDuration.Stop();

                if (mpAvailable)
                {
                    m_mpResultsDuration.Start();
                    // Mag/Phs/Delta results are cut to the same valid range as the main spectrum,
                    // starting at its ValidDataStartIndex and spanning the length of
                    // FftData_Volts. CalculateFftResults must therefore run first.
                    m_MagPhsDeltaResultsConductor.CalculateMagPhsDeltaResults(
                        m_MagPhsDeltaFftConductor.IFftData,
                        m_MagPhsDeltaFftConductor.QFftData,
                        m_FftResultsConductor.ValidDataStartIndex,
                        m_FftResultsConductor.FftData_Volts.Length);
                    m_mpResultsDuration.Stop();
                }
            }

            m_Variables["FftData_Volts_Trace"].Value = m_FftResultsConductor.FftData_Volts;
            m_Variables["FftData_MagSqr_Trace"].Value = m_FftResultsConductor.FftData_MagSqr;
            m_Variables["FftData_MagSqrLog_Trace"].Value = m_FftResultsConductor.FftData_MagSqrLog;
            m_Variables["Phase_Rad_Trace"].Value = m_FftResultsConductor.Phase;
            m_Variables["FftDataFull"].Value = m_FftResultsConductor.FftPointsFull;
            m_Variables["FftDataUsed"].Value = m_FftResultsConductor.FftPointsUsed;
            m_Variables["WindowZeroPadRatio"].Value = m_FftConductor.WindowZeroPadRatio;
            m_Variables["ENBW"].Value = m_FftConductor.ENBW;
            m_Variables["MaxFftPwr"].Value = m_FftResultsConductor.MaxFftPwr;
            m_Variables["MaxIQPwr"].Value = m_FftResultsConductor.MaxIQPwr;

            if (mpAvailable)
            {
                m_Variables[NameStrings.MpData_I_dBm].Value = m_MagPhsDeltaResultsConductor.IdBm;
                m_Variables[NameStrings.MpData_I_Phase].Value = m_MagPhsDeltaResultsConductor.IPhase;
                m_Variables[NameStrings.MpData_Q_dBm].Value = m_MagPhsDeltaResultsConductor.QdBm;
                m_Variables[NameStrings.MpData_Q_Phase].Value = m_MagPhsDeltaResultsConductor.QPhase;
                m_Variables[NameStrings.MpData_Delta_dB].Value = m_MagPhsDeltaResultsConductor.DeltaMagnitude;
                m_Variables[NameStrings.MpData_Delta_Phase].Value = m_MagPhsDeltaResultsConductor.DeltaPhase;
                return;
            }

            // Without Mag/Phs/Delta data the traces are set to null, so no stale result from an
            // earlier acquisition is reported.
            m_Variables[NameStrings.MpData_I_dBm].Value = null;
            m_Variables[NameStrings.MpData_I_Phase].Value = null;
            m_Variables[NameStrings.MpData_Q_dBm].Value = null;
            m_Variables[NameStrings.MpData_Q_Phase].Value = null;
            m_Variables[NameStrings.MpData_Delta_dB].Value = null;
            m_Variables[NameStrings.MpData_Delta_Phase].Value = null;
        }

        /// <summary>
        /// Signal completion of the measurement unless it was aborted
        /// </summary>
        private void DoCompleteEvent()
        {
            if (!m_Aborted)
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        #endregion

        #region --- Debug Methods ---

        /// <summary>
        /// Switch for toggling Spectrum class debug output on/off at source
        /// </summary>
        private static System.Diagnostics.TraceSwitch m_debug =
            new Agilent.SA.Utils.DiagTraceSwitch("ComplexSpectrum", "Control debug output from ComplexSpectrum instances");

        private void DebugPrintSettings()
        {
            DebugPrintAcqHandlerSettings();
            DebugPrintgFftSettings();
        }

        private void DebugPrintAcqHandlerSettings()
        {
            Console.WriteLine("CenterFreq: " + m_IQAcqHandler.CenterFrequency);
            Console.WriteLine("AcqPoints: " + m_IQAcqHandler.ActualAcquisitionPoints);
            Console.WriteLine("AcqTime: " + m_IQAcqHandler.AcquisitionTime);
            Console.WriteLine("IFBW: " + m_IQAcqHandler.IFBW);
            Console.WriteLine("PreFilterBW: " + m_IQAcqHandler.PreFilterBW);
            Console.WriteLine("FilterShape: " + m_IQAcqHandler.FilterShape);
            Console.WriteLine("VideoDecimation: " + m_IQAcqHandler.VideoDecimation);
        }

        private void DebugPrintInputMode()
        {
            Console.WriteLine("DataSourceLocation: " + m_IQAcqHandler.DataSourceLocation);
            Console.WriteLine("DataSourceLocationType: " + m_IQAcqHandler.DataSourceLocationType);
            Console.WriteLine("DataSourceSimulationType: " + m_IQAcqHandler.DataSourceSimulationType);
            Console.WriteLine("SignalInput: " + m_IQAcqHandler.SAInputOutputs.RFSignalInput.ToString());
        }

        private void DebugPrintgFftSettings()
        {
            Console.WriteLine("Span: " + m_Variables["Used_Span"].Value);
            Console.WriteLine("FftLength: " + m_Variables["Used_FftLengthInPoints"].Value);
            Console.WriteLine("WindowLengthInPoints: " + m_Variables["Used_WindowLengthInPoints"].Value);
            Console.WriteLine("WindowShape: " + m_Variables["WindowShape"].Value);
        }

        /// <summary>
        /// Re-zero the timer information for debugging
        /// </summary>
        public void DebugResetTiming()
        {
            m_executeDuration.Reset();
            m_fftDuration.Reset();
            m_mpFftDuration.Reset();
            m_resultsDuration.Reset();
            m_mpResultsDuration.Reset();
        }

        public static void DebugPrintComplexTraces(Agilent.Common.MemoryManager.ArraySegmentEx<float>[] traceData,
                                                   string[] traceNames, bool sampleOnly, string debugName)
        {
            if (traceData.Length != traceNames.Length)
                return;

            int indexRe = 0;
            int indexIm = 1;
            int loopCtr = 0;
            int maxIndex = 0;

            for (int i = 0; i < traceData.Length; i++)
            {
                if (traceData[i].Length > maxIndex)
                    maxIndex = traceData[i].Length;
            }

            // sampleOnly limits the printout to the first 200 array entries. For complex traces
            // that is 100 I/Q pairs.
            if (sampleOnly && maxIndex > 200)
                maxIndex = 200;

            var lengthString = new System.Text.StringBuilder();
            var namesStr = new System.Text.StringBuilder("\tIndex");
            for (int i = 0; i < traceNames.Length; i++)
            {
                if (i != 0)
                    lengthString.Append(", ");

                lengthString.AppendFormat("{0}.Length: {1}", traceNames[i], traceData[i].Length);

                namesStr.AppendFormat("\t{0} Re\t{0} Im", traceNames[i]);
            }

            // Traces hold interleaved re/im pairs. A row is printed only while a complete pair
            // exists, and shorter traces get empty columns.
            while (indexIm < maxIndex)
            {
                var dataValues = new System.Text.StringBuilder();
                dataValues.AppendFormat("\t{0}", loopCtr);

                for (int i = 0; i < traceData.Length; i++)
                {
                    if (indexIm < traceData[i].Length)
                        dataValues.AppendFormat("\t{0}\t{1}",
                            traceData[i][indexRe],
                            traceData[i][indexIm]);
                    else
                        dataValues.Append("\t\t");
                }

                indexRe += 2;
                indexIm += 2;
                loopCtr++;
            } // while
        }

        public static void DebugPrintRealTraces(Agilent.Common.MemoryManager.ArraySegmentEx<float>[] traceData,
                                                string[] traceNames, bool sampleOnly, string debugName)
        {
            if (traceData.Length != traceNames.Length)
                return;

            int maxIndex = 0;

            for (int i = 0; i < traceData.Length; i++)
            {
                if (traceData[i].Length > maxIndex)
                    maxIndex = traceData[i].Length;
            }

            if (sampleOnly && maxIndex > 200)
                maxIndex = 200;

            var lengthString = new System.Text.StringBuilder();
            var namesStr = new System.Text.StringBuilder("\tIndex");
            for (int i = 0; i < traceNames.Length; i++)
            {
                if (i != 0)
                    lengthString.Append(", ");

                lengthString.AppendFormat("{0}.Length: {1}", traceNames[i], traceData[i].Length);

                namesStr.AppendFormat("\t{0}", traceNames[i]);
            }

            for (int i = 0; i < maxIndex; i++)
            {
                var dataValues = new System.Text.StringBuilder();
                dataValues.AppendFormat("\t{0}", i);

                for (int j = 0; j < traceData.Length; j++)
                {
                    if (i < traceData[j].Length)
                        dataValues.AppendFormat("\t{0}", traceData[j][i]);
                    else
                        dataValues.Append("\t");
                }
            }
        }

        private static bool CompareArrayData(Agilent.Common.MemoryManager.ArraySegmentEx<float> traceA, string traceAname,
                                             Agilent.Common.MemoryManager.ArraySegmentEx<float> traceB, string traceBname
            )
        {
            if (traceA.Length != traceB.Length)
            {
                var errStr = string.Format("Trace lengths not equal: {0}.Length={1}, {2}.Length={3}",
                    traceAname, traceA.Length,
                    traceBname, traceB.Length
                    );

                return false;
            }

            for (int i = 0; i < traceA.Length; i++)
            {
                var valueA = traceA[i];
                var valueB = traceB[i];

                if (valueA != valueB)
                {
                    var errStr = string.Format("Trace values at index {0} not equal: {1} Value={2}, {3} Value={4}",
                        i,
                        traceAname,
                        valueA,
                        traceBname,
                        valueB
                        );

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Keys for the Mag/Phs/Delta variables. The phase keys use the "MP_" prefix, and the
        /// property getters read the same literal strings.
        /// </summary>
        public class NameStrings
        {
            public const string MagPhsDeltaEnable = "MagPhsDeltaEnable";
            public const string MpData_Available = "MpData_Available";
            public const string MpData_I_dBm = "MpData_I_dBm";
            public const string MpData_I_Phase = "MP_I_Phase";
            public const string MpData_Q_dBm = "MpData_Q_dBm";
            public const string MpData_Q_Phase = "MP_Q_Phase";
            public const string MpData_Delta_dB = "MpData_Delta_dB";
            public const string MpData_Delta_Phase = "MP_Delta_Phase";
        }

        #endregion
    }
}
