/*
 * Base class for measurement engines that run a calculation over a segment of IQ float samples and
 * report an integrity status. Derived engines implement RunCalculation. The base holds the trigger
 * and analysis settings, a name and numeric ID, and an optional Bebop handler whose Enabled flag
 * follows this engine's own flag and which is disposed with it. All engines share two pieces of
 * static state: a float array segment allocated in OnAllocateArraySegments, and a log directory
 * created once by the static constructor, where LogBebopParameters appends handler parameter
 * tables. BebopErrorToIntegrityResult folds the handler's numeric codes into the local
 * IntegrityResult categories.
 */
using Agilent;
using Agilent.Common.MemoryManager;
using System;
using System.Collections;
using System.IO;

namespace Agilent.SA.MAC
{
    public abstract class MeasEngineBase : ArrayManagementBase, INamedComponent
    {
        /// <summary>
        /// The integer and double sentinels share the value -999, so a result of either type can be
        /// compared against the same number.
        /// </summary>
        public const int INVALID_RESULT_INTVALUE = -999;
        public const double INVALID_RESULT_VALUE = -999d;

        /// <summary>
        /// Taken from Diagnostics.NextID when the instance is created, before any constructor body
        /// runs; the ID setter can replace it later, so nothing here keeps IDs unique.
        /// </summary>
        protected int m_Id = Diagnostics.NextID;

        /// <summary>
        /// Each derived engine implements its measurement here from the IQ samples, their sample
        /// interval and the measurement descriptor.
        /// </summary>
        public abstract void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor);

        public double AnalysisOffset { get; set; }
        public double TriggerInterpolatorTime { get; set; }
        /// <summary>
        /// Every assignment recomputes m_TimeRefEnabled: it is true only for IFPulse, RFFrame and
        /// FixedInterval, and any other source clears it.
        /// </summary>
        public Agilent.SA.Types.ListSequencerTriggerInput TriggerSource
        {
            get
            {
                return m_TriggerSource;
            }
            set
            {
                m_TriggerSource = value;
                if (m_TriggerSource == Agilent.SA.Types.ListSequencerTriggerInput.IFPulse || m_TriggerSource == Agilent.SA.Types.ListSequencerTriggerInput.RFFrame
                    || m_TriggerSource == Agilent.SA.Types.ListSequencerTriggerInput.FixedInterval)
                {
                    m_TimeRefEnabled = true;
                }
                else
                {
                    m_TimeRefEnabled = false;
                }
            }
        }
        public double TriggerDelay { get; set; }
        public double TriggerLevel { get; set; }
        public double ActualIFBw { get; set; }
        public double AcqNoiseFloor { get; set; }        
        /// <summary>
        /// The flag is forwarded to the Bebop handler only when a handler exists and the value
        /// actually changes, so setting the same value twice does not touch the handler; a handler
        /// attached later is not synced by this setter.
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                if (m_BebopHandlerBase != null && m_Enabled != value)
                {
                    m_BebopHandlerBase.Enabled = value;
                }

                m_Enabled = value;
            }
        }
        public IntegrityResult Integrity
        {
            get
            {
                return mIntegrityResult;
            }
        }
        /// <summary>
        /// One static segment shared by every engine; the static constructor creates it and each
        /// engine's OnAllocateArraySegments allocates it.
        /// </summary>
        public static ArraySegmentEx<float> InitArraySegF
        {
            get { return m_InitArraySegF; }
        }
        public BebopHandlerBase Bebop
        {
            get
            {
                return m_BebopHandlerBase;
            }
        }

        public int ID
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// Formats as id:name, for example ID 7 with name "OBW" gives "7:OBW".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}:{1}", m_Id, mName);
        }
        /// <summary>
        /// Codes sit in numeric blocks: zero and the following NO_ERROR members are successes,
        /// generic errors follow, 100 onward are call-stage errors, and blocks from 1000 up belong
        /// to individual standards.
        /// </summary>
        public enum BebopError
        {
            BEBOP_NO_ERROR = 0,
            BEBOP_NO_ERROR_DOWNLINK_PILOT,
            BEBOP_NO_ERROR_UPLINK_PILOT,
            BEBOP_NO_ERROR_ONE_SLOT_FOUND,
            BEBOP_NO_ERROR_TWO_SLOT_FOUND,
            BEBOP_NO_ERROR_THREE_SLOT_FOUND,
            BEBOP_NO_ERROR_FOUR_SLOT_FOUND,
            BEBOP_NO_ERROR_FIVE_SLOT_FOUND,
            BEBOP_NO_ERROR_SIX_SLOT_FOUND,

            BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND,
            BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT,
            BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND,
            BEBOP_ERROR_NO_PILOT_BURST_FOUND,
            BEBOP_ERROR_NOT_AN_ACTIVE_SLOT,
            BEBOP_ERROR_SUB_FRAME_INDEX_OUT_OF_BOUND,
            BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND,
            BEBOP_ERROR_MEMORY_FAILURE,
            BEBOP_ERROR_NO_SYNC_CODE_FOUND,
            BEBOP_ERROR_PARM,
            BEBOP_ERROR_GENERIC,
            BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED,
            BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BURST_NOT_ACTIVE,
            BEBOP_ERROR_PLL_FAILURE,
            BEBOP_ERROR_ZERO_DATA_LENGTH,
            BEBOP_ERROR_INCOMPLETE_BURST,
            BEBOP_ERROR_NOT_IMPLEMENTED,
            BEBOP_ERROR_TRIGGER_DELAY_NOT_ENOUGH,
            BEBOP_ERROR_VECTOR_LENGTH_UNEAQUAL,
            BEBOP_ERROR_ZERO_SUBCARRIER,
            BEBOP_ERROR_SIGNAL_NOT_MEASUREABLE,

            /// <summary>
            /// The explicit value restarts numbering, so members added above cannot shift these
            /// codes.
            /// </summary>
            BEBOP_ERROR_DURING_SET_MEDIATOR = 100,
            BEBOP_ERROR_DURING_SET_MEASUREMENT,
            BEBOP_ERROR_DURING_INIT,
            BEBOP_ERROR_DURING_SET_INPUT,
            BEBOP_ERROR_DURING_GET_INPUT,
            BEBOP_ERROR_DURING_SET_PARAMS,
            BEBOP_ERROR_DURING_GET_PARAMS,
            BEBOP_ERROR_DURING_GET_OUTPUTS,
            BEBOP_ERROR_DURING_GET_HWSETUP,
            BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT,

            // Single Standard package parser specific errors
            BEBOP_GSM_ERROR_RC_NO_BURST = 1000,
            BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND,
            BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT,
            BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT,
            BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY,
            BEBOP_EDGE_ERROR_AM_TSC_NOT_FOUND = 2000,
            BEBOP_EDGE_ERROR_PM_TSC_NOT_FOUND,
            BEBOP_EDGE_ERROR_AMPM_TSC_NOT_FOUND,
            BEBOP_EDGE_ERROR_AMPM_TSC_INDEX_INCONSISTENT,

            BEBOP_WLAN_EEROR_NO_BURST_FOUND = 3000,
            BEBOP_WLAN_EEROR_NO_SDF_FOUND,
            BEBOP_WLAN_EEROR_INVALID_MOD_FMT,
            BEBOP_WLAN_EEROR_DATA_TOO_SHORT,
            BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE,
            BEBOP_WLAN_ERROR_NO_SYNC_FOUND,
            BEBOP_WLAN_ERROR_BURST_TOO_SHORT,

            BEBOP_GELATO_WARNING_NOT_SUFFICIENT_DATA = 4000,
            BEBOP_GELATO_WARNING_PARAMETER_HARMONIC_ORDER_TOO_HIGH,
            BEBOP_GELATO_WARNING_PARAMETER_SINAD_BAND_TOO_WIDE,
            BEBOP_GELATO_WARNING_MODERATE_CLOSE_TO_DC,
            BEBOP_GELATO_WARNING_SINAD_FFT_RBW_TOO_SMALL,
            BEBOP_GELATO_WARNING_HIGH_PASS_FILTER_NOT_READY,
            BEBOP_GELATO_WARNING_HIGH_PASS_FILTER_BW_TOO_WIDE,
            BEBOP_GELATO_WARNING_LOW_PASS_FILTER_BW_TOO_WIDE,

            BEBOP_NO_RFID_BURSTS_FOUND = 5000,
            BEBOP_NO_RFID_SYNC_WORD_FOUND,
            BEBOP_RFID_SIGNAL_TOO_NOISY,

            /// <summary>
            /// 5003 follows directly after the three RFID codes 5000 to 5002; the explicit value
            /// keeps the block fixed even if earlier blocks change.
            /// </summary>
            BEBOP_WIHD_ERROR_SYNC_FAILURE = 5003,
            BEBOP_WIHD_ERROR_NO_HRPHEADER,
            BEBOP_WIHD_ERROR_NO_BURST_FOUND,
            BEBOP_WIHD_ERROR_VECTOR_TOO_SHORT,
            BEBOP_WIHD_ERROR_LOCAL_PREAMBLE,

            /// <summary>
            /// The WIHD block occupies 5003 to 5007, so decoder codes start at 5008.
            /// </summary>
            BEBOP_DECODER_ERROR_LENGTH_TOO_SHORT = 5008,
            BEBOP_DECODER_ERROR_DETECTION_FAILURE,
            BEBOP_DECODER_ERROR_RESERVED_1,
            BEBOP_DECODER_ERROR_RESERVED_2,
            BEBOP_DECODER_ERROR_MSB_LSB_UNEQUAL_LENGTH,

            /// <summary>
            /// The decoder block occupies 5008 to 5012, so FlexOFDM codes start at 5013.
            /// </summary>
            BEBOP_FLEXOFDM_ERROR_PARSER = 5013,
            BEBOP_FLEXOFDM_ERROR_NO_TRANING_SIGNAL,
            BEBOP_FLEXOFDM_ERROR_TRANINGVEC_RUMAP_MISMATCH,
            BEBOP_FLEXOFDM_ERROR_SYNC_CORR_COEFF_THRESHOLD,
            BEBOP_FLEXOFDM_CHAN_EST_NO_SOLUTION,
            BEBOP_FLEXOFDM_ERROR_TDPMBL_LENGTH,

            /// <summary>
            /// The FlexOFDM block occupies 5013 to 5018, so this code is 5019.
            /// </summary>
            BEBOP_VIDEO_ERROR_SYNC_CORR_COEFF = 5019,

            BEBOP_DVBT2_ERROR_L1Signaling_Not_Correct = 6000,


            BEBOP_BLUETOOTH_ERROR_SYNCPATTERN_NOT_FOUND = 7000,
            BEBOP_BLUETOOTH_EEROR_NO_BURST_FOUND,
            /// <summary>
            /// Bluetooth uses 7000 and 7001, which makes this sentinel 7002.
            /// </summary>
            BEBOP_LAST_ERROR,
        };

        /// <summary>
        /// CreateVariables is virtual and is called here, so a derived override runs before the
        /// derived constructor body and also before mName is set, which means Name is still null
        /// inside it.
        /// </summary>
        protected MeasEngineBase(string name)
        {
            CreateVariables();
            mName = name;
        }
        protected virtual void CreateVariables()
        {
            m_Variables = new Variables();
        }
        /// <summary>
        /// On the disposing path the handler is disabled before it is disposed so that its hooks
        /// stop firing first; on the finalizer path the reference is only dropped, not disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_BebopHandlerBase != null)
                {
                    m_BebopHandlerBase.Enabled = false; // turn off their Observer Hooks
                    m_BebopHandlerBase.Dispose();
                }
            }
            m_BebopHandlerBase = null;

            base.Dispose(disposing);
        }
        /// <summary>
        /// Base allocation runs first, then the shared segment is allocated through this engine.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            AllocSegment(m_InitArraySegF, 1);
        }
        /// <summary>
        /// Runs once, before the type is first used. It builds the log path under the personal
        /// folder with a trailing backslash so that file names can be appended directly;
        /// CreateDirectory leaves an existing directory as it is, and an exception here makes the
        /// type fail to initialize.
        /// </summary>
        static MeasEngineBase()
        {
            m_InitArraySegF = new ArraySegmentEx<float>();
            m_LogFilePath = FileUtils.GetPersonalFolder(System.Environment.SpecialFolderOption.None) + "\\SEQAN\\data\\Log\\";
            System.IO.Directory.CreateDirectory(m_LogFilePath);
        }
        /// <summary>
        /// The integer is cast to the enum even when no member matches, and such values fall to the
        /// default branch. For example, 2001 (EDGE PM TSC not found) gives MEAS_SYNC_ERROR, while
        /// 5000 and every 4000-range warning also end in the default MEAS_MEASUREMENT_ERROR.
        /// </summary>
        protected static IntegrityResult BebopErrorToIntegrityResult(int err)
        {
            IntegrityResult r = IntegrityResult.INTEGRITY_OK;

            BebopError e = (BebopError)err;
            switch (e)    // convert from Bebop error codes to local
            {
                case BebopError.BEBOP_NO_ERROR:
                case BebopError.BEBOP_NO_ERROR_DOWNLINK_PILOT:
                case BebopError.BEBOP_NO_ERROR_UPLINK_PILOT:
                case BebopError.BEBOP_NO_ERROR_ONE_SLOT_FOUND:
                case BebopError.BEBOP_NO_ERROR_TWO_SLOT_FOUND:
                case BebopError.BEBOP_NO_ERROR_THREE_SLOT_FOUND:
                case BebopError.BEBOP_NO_ERROR_FOUR_SLOT_FOUND:
                case BebopError.BEBOP_NO_ERROR_FIVE_SLOT_FOUND:
                case BebopError.BEBOP_NO_ERROR_SIX_SLOT_FOUND:
                    r = IntegrityResult.INTEGRITY_OK;
                    break;

                case BebopError.BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT:
                case BebopError.BEBOP_ERROR_ZERO_DATA_LENGTH:
                    r = IntegrityResult.MEAS_INSUFFICIENT_DATA;
                    break;
                case BebopError.BEBOP_ERROR_MEMORY_FAILURE:
                case BebopError.BEBOP_ERROR_PARM:
                case BebopError.BEBOP_ERROR_GENERIC:
                case BebopError.BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT:
                    r = IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    break;
                case BebopError.BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND:
                case BebopError.BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND:
                case BebopError.BEBOP_ERROR_NOT_AN_ACTIVE_SLOT:
                case BebopError.BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND:
                case BebopError.BEBOP_ERROR_NO_SYNC_CODE_FOUND:
                case BebopError.BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED:
                case BebopError.BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BURST_NOT_ACTIVE:
                case BebopError.BEBOP_ERROR_PLL_FAILURE:
                case BebopError.BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND:
                case BebopError.BEBOP_EDGE_ERROR_AM_TSC_NOT_FOUND:
                case BebopError.BEBOP_EDGE_ERROR_PM_TSC_NOT_FOUND:
                case BebopError.BEBOP_EDGE_ERROR_AMPM_TSC_NOT_FOUND:
                case BebopError.BEBOP_EDGE_ERROR_AMPM_TSC_INDEX_INCONSISTENT:
                    r = IntegrityResult.MEAS_SYNC_ERROR;
                    break;

                case BebopError.BEBOP_ERROR_NO_PILOT_BURST_FOUND:
                case BebopError.BEBOP_ERROR_INCOMPLETE_BURST:
                case BebopError.BEBOP_GSM_ERROR_RC_NO_BURST:
                case BebopError.BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT:
                case BebopError.BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT:
                    r = IntegrityResult.MEAS_BURST_NOT_FOUND;
                    break;

                case BebopError.BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY:
                    r = IntegrityResult.MEAS_SIGNAL_TOO_NOISY;
                    break;

                // BebopError.BEBOP_ERROR_ZERO_SUBCARRIER falls here
                default:
                    r = IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    break;
            }           

            return r;
        }

        /// <summary>
        /// The base version only returns the integrity status to INTEGRITY_OK.
        /// </summary>
        internal virtual void Reset()   // reset internal variable 
        {
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
        }

        /// <summary>
        /// Appends to "&lt;name&gt; BebopParam.txt." in the log directory, creating the file if it
        /// is absent. Each entry is a timestamp, one line per parameter, a separator and a blank
        /// line. A null handler writes nothing. Errors while writing are swallowed, but opening the
        /// file is outside the try, so a failure to open propagates to the caller.
        /// </summary>
        public static void LogBebopParameters(BebopHandlerBase bebopHandler, string name)
        {
            if (bebopHandler == null)
                return;

            using (FileStream file = new FileStream(m_LogFilePath + name + " BebopParam.txt.", FileMode.Append))
            {
                // The writer buffers text, so closing it in the finally step is what flushes the
                // entry to disk.
                StreamWriter w = new StreamWriter(file);
                try
                {
                    w.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd, HH:mm:ss"));
                    // ParameterData is a Hashtable, so lines come out in hash order, not insertion
                    // order.
                    LogHashTable(bebopHandler.BebopInterface.ParameterData, w);
                    w.WriteLine("===============================");
                    w.WriteLine();
                }
                catch
                {
                }
                finally
                {
                    if (w != null)
                    {
                        w.Close();
                    }
                    if (file != null)
                    {
                        file.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Uses this engine's own handler and name, so the log file is named after the engine.
        /// </summary>
        public void LogBebopParameters()
        {
            LogBebopParameters(m_BebopHandlerBase, mName);
        }

        /// <summary>
        /// Writes each entry as key, colon, tab, value. A null value throws here, and when called
        /// from LogBebopParameters that exception is swallowed, leaving the table only partly
        /// written.
        /// </summary>
        protected static void LogHashTable(Hashtable table, StreamWriter sw)
        {
            foreach (System.Collections.DictionaryEntry myDE in table)
            {
                sw.WriteLine(myDE.Key.ToString() + ":\t" + myDE.Value.ToString());
            }
        }

        /// <summary>
        /// The base version always throws; only derived engines that override it support cooperated
        /// calculation.
        /// </summary>
        public virtual void RunCooperatedCalcuation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            throw new NotImplementedException("Should be implemented in derived class");
        }

        /// <summary>
        /// Written only by the TriggerSource setter in this class.
        /// </summary>
        protected bool m_TimeRefEnabled;
        protected Agilent.SA.Types.ListSequencerTriggerInput m_TriggerSource;
        protected Variables m_Variables;
        /// <summary>
        /// Stays null unless a derived engine sets it; every use here checks for null first.
        /// </summary>
        protected BebopHandlerBase m_BebopHandlerBase;
        private bool m_Enabled;
        protected IntegrityResult mIntegrityResult;

        /// <summary>
        /// Shared by all engine instances, so it is allocated once per engine but stored only once.
        /// </summary>
        private static ArraySegmentEx<float> m_InitArraySegF;
        private string mName;
 
        // For logging Bebop parameters
        private static string m_LogFilePath;
    }
}
