/*
 * Runs a burst power-versus-time measurement. IQ samples come from the inherited IQ acquisition
 * handler and are turned into magnitude-squared power. The code then finds bursts, cuts a window
 * around the first burst, and decimates that window while keeping the peaks and dips for display.
 * Initialize builds the variables and burst-search helpers, SetupTask configures the handler, and
 * Execute widens the trigger delay before it signals the worker thread. ExecutePostAcqProcess then
 * runs ProcessResults. The named variables in m_Variables, the burst arrays and the latest display
 * start point are shared across these steps, and m_lock keeps processing apart from the Enabled
 * setter.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;

using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.Physics;
using Agilent.SA.Utils;
using Agilent.Physics.Common;

using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces20;

using Agilent.SA.Types;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.MiscEnums;

using Keysight.SA.Data;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// class of PvT measurement
    /// 
    ///     
    /// </summary>
    [MacEngineAttribute("PvT Measurement Base Class", "Measurement")]
    public class PvT: MacIQMeasBase
    {
        #region "Internal data types"
        /// <summary>
        /// SetupTask and Execute act only on IqAcqAndBurstSync. Any other value, LimitCheck
        /// included, reaches their default branch and only raises a debug assertion.
        /// </summary>
        public enum StepsToExecuteType {
            None,
            IqAcqAndBurstSync,
            LimitCheck
        };

        #region BurstSync
        /// <summary>
        /// FindBursts dispatches on RFAmptd, None and Symbol. Preamble falls to its default branch,
        /// which asserts and leaves no burst found. Symbol currently reports no bursts either.
        /// </summary>
        public enum BurstSyncType
        {
            RFAmptd,
            None,
            Symbol,
            Preamble
        };
        #endregion
       

        #region TimeRef
        /// <summary>
        /// The ScpiName attributes give the command keywords for each choice. This class only
        /// stores the value, with BurstCenter as the default.
        /// </summary>
        public enum TimeRefType
        {
            [Keysight.Ccl.Api.UI.ScpiName("RISE")]
            BurstRising,

            [Keysight.Ccl.Api.UI.ScpiName("CENTer")]
            BurstCenter,

            [Keysight.Ccl.Api.UI.ScpiName("TRIGger")]
            Trigger,
        }
        #endregion
        #endregion //"Internal data types"

        #region "Constants"

        /// <summary>
        /// Used as the capacity requested for every per-burst result array in AllocateArray, and as
        /// the burst search attempt count in InitializeBurstSpec.
        /// </summary>
        protected const int MAX_NUM_BURSTS_SUPPORTED = 100;
        /// <summary>
        /// Passed as the second argument to magSqTodBm when the peak power is converted to dBm in
        /// FindBurstByRFAmptd.
        /// </summary>
        protected const double LIMIT_LEVEL = 2.511886e-16; //-156 dBm
        #endregion //"Constants"

        #region "Members"
        // Measurement member variables
        protected StepsToExecuteType	    m_StepsToExecute = new StepsToExecuteType();
        /// <summary>
        /// Created by CreateMops. InitializeBurstSpec configures the settings that stay fixed, and
        /// SetBurstSpec refreshes the user-dependent ones before every search.
        /// </summary>
        protected BurstSearchMop            m_burstSearchMop;
        /// <summary>
        /// Used here only to convert the peak magnitude-squared value to dBm.
        /// </summary>
        protected SlopeMop                  m_slopeMop;
        /// <summary>
        /// Sample indices into m_EntireMagSqr when FindBursts writes them. ShiftBurstStartWidthInfo
        /// then rebases them to the start of the displayed window.
        /// </summary>
        protected int[]                     m_BurstStartPoint;
        /// <summary>
        /// Burst widths in samples, as reported by the burst search or set from
        /// ExpectedBurstWidthTime when no sync is used.
        /// </summary>
        protected int[]                     m_BurstWidthPoint;
        /// <summary>
        /// Seconds from the start of the displayed window, computed from the rebased start points.
        /// </summary>
        protected double[]                  m_BurstStartTime;
        /// <summary>
        /// Burst widths in seconds: width points times the sample interval.
        /// </summary>
        protected double[]                  m_BurstWidthTime;
        /// <summary>
        /// Index into the entire acquisition where the displayed window starts. It keeps its value
        /// between runs, so a run that does not update burst timing copies the same window again.
        /// </summary>
        protected int                       m_LatestDisplayStartPoint;
        /// <summary>
        /// Equals m_LatestDisplayStartPoint times the sample interval, counted from the first
        /// acquired sample.
        /// </summary>
        protected double                    m_LatestDisplayStartTime;
        /// <summary>
        /// Makes a second Dispose call return at once.
        /// </summary>
        private bool                        m_disposed;
        protected int m_MaxAcqPoints = 4194304;
        /// <summary>
        /// Sizes the decimated segments. The decimated IQ segment again gets twice this count.
        /// </summary>
        protected int m_MaxPointsAfterDecimation = 1048576;

        /// <summary>
        /// Held by the Enabled setter, Execute and ExecutePostAcqProcess, so resources cannot be
        /// released or re-prepared while a result is being computed.
        /// </summary>
        protected object m_lock = new object();

        // Temporal buffers
        protected DspVector m_dspV_result = null;
        /// <summary>
        /// Like the other DSP vectors, this one is created only by an InitializeDspVectors
        /// override. This class only clears and disposes it.
        /// </summary>
        protected DspVector m_dspV_state = null;
        /// <summary>
        /// Null unless a derived class allocates it. Dispose and ReleaseResources check for null
        /// before using it.
        /// </summary>
        protected DspVector m_dspV_meas = null;
        /// <summary>
        /// Null unless a derived class allocates it, so every use here is null-guarded.
        /// </summary>
        protected DspVector m_dspV_lpf = null;

        // member vars for data
        // they are FP data
        protected ArraySegmentEx<float> m_AroundBurstIqAcqData = new ArraySegmentEx<float>();
        /// <summary>
        /// Interleaved I/Q of the decimated window: two floats per output point, in the order
        /// DecimateByPreservingMinMax writes them.
        /// </summary>
        protected ArraySegmentEx<float> m_AroundBurstIqAcqDataDecimated = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_EntireMagSqr = new ArraySegmentEx<float>();
        /// <summary>
        /// Slice of m_EntireMagSqr from the display start point, aligned sample for sample with
        /// m_AroundBurstIqAcqData.
        /// </summary>
        protected ArraySegmentEx<float> m_AroundBurstMagSqr = new ArraySegmentEx<float>();
        /// <summary>
        /// Min/max-decimated power trace, published directly through IQ_Data_MagSqr.
        /// </summary>
        protected ArraySegmentEx<float> m_AroundBurstMagSqrDecimated = new ArraySegmentEx<float>();
        /// <summary>
        /// Filter output filled by a derived ApplyMultiCarrierFilter. ProcessResults reads it as
        /// interleaved IQ with m_dspV_result.Points pairs.
        /// </summary>
        protected ArraySegmentEx<float> m_MCFilteredIqAcqData = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_FilterStateArray = new ArraySegmentEx<float>();

        /// <summary>
        /// Either this flag or MultiCarrierFilterState sends ProcessResults through the filter path
        /// and makes setup recompute the acquisition time.
        /// </summary>
        protected bool m_SingleCarrierFilterState = false;

        // temporary
        protected ArraySegmentEx<float> m_tempFloatIqBuffer = new ArraySegmentEx<float>();

        // for burst
        protected double[] m_BurstThresholdResult;
        #endregion

        #region "Properties"

		///<summary>
		/// Determines how the measurement engine works.
		///
		/// 0 = Stop all measurement processing and reset OK Flag
		/// 1 = Excute IQ Acquisition physics and start burst search
		/// 2 = Only Limit Check Calculation physics
		/// ---
        /// Method     : scalar
        /// </summary>
        [Description("Steps to execute")]
        public StepsToExecuteType StepsToExecute
        {
            get
            {
				return m_StepsToExecute;
            }
            set
            {
				m_StepsToExecute = value;
            }
        }

        /// <summary>
        /// Only the field changes here. Segment sizes follow the new value when
        /// OnAllocateArraySegments next runs.
        /// </summary>
        public int MaxAcqPoints
        {
            get { return m_MaxAcqPoints; }
            set { m_MaxAcqPoints = value; }
        }

        /// <summary>
        /// As with MaxAcqPoints, this value takes effect only at the next OnAllocateArraySegments.
        /// </summary>
        public int MaxPointsAfterDecimation
        {
            get { return m_MaxPointsAfterDecimation; }
            set { m_MaxPointsAfterDecimation = value; }
        }
        //////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Requested capture time to measure. [unit: sec]
        /// </summary>
        public double RequestedCaptureTime
        {
            // Like most properties here, this reads and writes the named entry in m_Variables and
            // unboxes it. The key must have been added, and the stored type must match the cast
            // exactly, so a double setting must be stored as a double.
            get { return (double)m_Variables["RequestedCaptureTime"].Value; }
            set { m_Variables["RequestedCaptureTime"].Value = value; }
        }

        /// <summary>
        /// Display majergin. i.e. the time before and after the estimated burst position
        /// to include in the acquisition. [unit: sec]
        /// </summary>
        public double DisplayMarginTime
        {
            // Added once before and once after the requested capture, and used as the number of
            // samples kept in front of the first burst.
            get { return (double)m_Variables["DisplayMarginTime"].Value; }
            set { m_Variables["DisplayMarginTime"].Value = value; }
        }

        /// <summary>
        /// Extra heading acquisition time to avoid RF transient. [unit: sec]
        /// It will be taken into account only when burst sync source is selected as "RFAmptd".
        /// </summary>
        public double ExtraHeadingCaptureTime
        {
            // SetupPreTrigger and SetupAcquisitionTime add this to the trigger advance and the
            // capture length whatever BurstSync is. DontFindBurs also adds it to each placed burst
            // start.
            get { return (double)m_Variables["ExtraHeadingCaptureTime"].Value; }
            set { m_Variables["ExtraHeadingCaptureTime"].Value = value; }
        }

        /// <summary>
        /// Extra trailing acquisition time to avoid RF transient. [unit: sec]
        /// It will be taken into account only when burst sync source is selected as "RFAmptd".
        /// </summary>
        public double ExtraTrailingCaptureTime
        {
            // Lengthens only the capture end. Unlike the heading time, it does not move the
            // trigger delay.
            get { return (double)m_Variables["ExtraTrailingCaptureTime"].Value; }
            set { m_Variables["ExtraTrailingCaptureTime"].Value = value; }
        }

        /// <summary>
        /// Filter settle time for multi carrier filter. [unit: sec]
        /// </summary>
        public double MultiCarrierFilterSettleTime
        {
            // Added on both sides: to the trigger advance and to the trailing capture time.
            get { return (double)m_Variables["MultiCarrierFilterSettleTime"].Value; }
            set { m_Variables["MultiCarrierFilterSettleTime"].Value = value; }
        }

        /// <summary>
        /// Number of points in result trace after IQACQ is finished.
        /// It has nothing to do with IQACQ instrument and only used for measurement
        /// post process.
        /// </summary>
        public int PointsInResultTrace
        {
            // Target length for DecimateByPreservingMinMax. An odd value is raised by one, and a
            // value at or above the window length means no decimation.
            get { return (int)m_Variables["PointsInResultTrace"].Value; }
            set { m_Variables["PointsInResultTrace"].Value = value; }
        }

        //////////////////////////////////////////////////////////////////////////////
        // IQ Acquisition Physics input Parameters
        //
        /// <summary>
        /// RF Gain setting of IF amp. [unit: dB]
        /// </summary>
        public double RFGain
        {
            get { return (double)m_Variables["RFGain"].Value; }
            set { m_Variables["RFGain"].Value = value; }
        }

        #region TimeRef
        /// <summary>
        /// Additional time offset for time reference. [unit: sec]
        /// </summary>
        public double TimeRefOffset
        {
            get { return (double)m_Variables["TimeRefOffset"].Value; }
            set { m_Variables["TimeRefOffset"].Value = value; }
        }

        /// <summary>
        /// Burst synchronization method to see burst shape
        /// </summary>
        public BurstSyncType BurstSync
        {
            // Selects which burst finder FindBursts calls on the entire power trace.
            get { return (BurstSyncType)m_Variables["BurstSync"].Value; }
            set { m_Variables["BurstSync"].Value = value; }
        }

        /// <summary>
        /// Determined whether the threshold level of burst is absolute value or relative value to power ref.
        /// </summary>
        public bool IsThresholdLevelAbs
        {
            // Chooses an Absolute or DBDownMax trigger type in SetBurstSpec, which decides whether
            // ThresholdLevel goes to AbsLevel or Level.
            get { return (bool)m_Variables["IsThresholdLevelAbs"].Value; }
            set { m_Variables["IsThresholdLevelAbs"].Value = value; }
        }

        /// <summary>
        /// Threshold level of burst. See also IsThresholdLevelAbs.
        /// </summary>
        public double ThresholdLevel
        {
            // Meaning depends on IsThresholdLevelAbs. The default of -20 is used as a relative
            // level.
            get { return (double)m_Variables["ThresholdLevel"].Value; }
            set { m_Variables["ThresholdLevel"].Value = value; }
        }

        /// <summary>
        /// Burst slope threshold
        /// </summary>
        public double BurstSlopeThreshold
        {
            // SetBurstSpec multiplies this by 1e6 and by BurstSlopeDetectPeriod to get TrigDelta.
            // For example, 0.5 with a 2e-6 s period gives a delta of 1.0.
            get { return (double)m_Variables["BurstSlopeThreshold"].Value; }
            set { m_Variables["BurstSlopeThreshold"].Value = value; }
        }

        /// <summary>
        /// Detection period of burst slope
        /// </summary>
        public double BurstSlopeDetectPeriod
        {
            // Passed as EdgeTime, the span over which the slope delta applies, and also a factor
            // of TrigDelta. With the default of 0, TrigDelta is 0.
            get { return (double)m_Variables["BurstSlopeDetectPeriod"].Value; }
            set { m_Variables["BurstSlopeDetectPeriod"].Value = value; }
        }

        /// <summary>
        /// Always calculate burst slope
        /// </summary>
        public bool AlwaysCalcSlope
        {
            // Copied to the burst search only in InitializeBurstSpec during Initialize, so later
            // changes do not reach it through this class.
            get { return (bool)m_Variables["AlwaysCalcSlope"].Value; }
            set { m_Variables["AlwaysCalcSlope"].Value = value; }
        }

        /// <summary>
        /// Measured noise floor in log scale
        /// </summary>
        public double NoiseFloor
        {
            // Compared in dBm with the peak of the capture before any search runs, and also handed
            // to the burst search.
            get { return (double)m_Variables["NoiseFloor"].Value; }
            set { m_Variables["NoiseFloor"].Value = value; }
        }

        /// <summary>
        /// Max number of bursts to find
        /// </summary>
        public int MaxNumOfBurstsToFind
        {
            // Number of slot windows searched in RFAmptd mode, and the exact count of bursts
            // placed in None mode.
            get { return (int)m_Variables["MaxNumOfBurstsToFind"].Value; }
            set { m_Variables["MaxNumOfBurstsToFind"].Value = value; }
        }

        /// <summary>
        /// Expected burst slot time. This parameter is used to capture the next bursts.
        /// [Unit: seconds]
        /// </summary>
        public double ExpectedBurstSlotTime
        {
            // Converted to samples, this is the spacing between successive search windows and the
            // length of each window.
            get { return (double)m_Variables["ExpectedBurstSlotTime"].Value; }
            set { m_Variables["ExpectedBurstSlotTime"].Value = value; }
        }

        /// <summary>
        /// Expected burst width time. This parameter is used to capture the next bursts.
        /// It is used only when BurstSync is set to "None".
        /// [Unit: seconds]
        /// </summary>
        public double ExpectedBurstWidthTime
        {
            // Used only by DontFindBurs, as the width given to every placed burst.
            get { return (double)m_Variables["ExpectedBurstWidthTime"].Value; }
            set { m_Variables["ExpectedBurstWidthTime"].Value = value; }
        }

        /// <summary>
        /// Maximum allowed burst width time.
        /// [Unit: seconds]
        /// </summary>
        public double MaxAllowedBurstWidthTime
        {
            // Becomes MaxOn, the longest on-time the burst search accepts.
            get { return (double)m_Variables["MaxAllowedBurstWidthTime"].Value; }
            set { m_Variables["MaxAllowedBurstWidthTime"].Value = value; }
        }

        /// <summary>
        /// Minimum allowed burst width time.
        /// [Unit: seconds]
        /// </summary>
        public double MinAllowedBurstWidthTime
        {
            // Becomes MinOn. The default is 1.8 ms, just below the 2.0 ms expected width.
            get { return (double)m_Variables["MinAllowedBurstWidthTime"].Value; }
            set { m_Variables["MinAllowedBurstWidthTime"].Value = value; }
        }

        /// <summary>
        /// These averaging values are read through DicUtil.SafeBind instead of the plain indexer.
        /// NeedToUpdateBurstTimingInfo uses AverageState and AverageCounter to decide whether the
        /// window moves.
        /// </summary>
        public bool AverageState
        {
            get { return (bool)(DicUtil.SafeBind(m_Variables, "AverageState", typeof(ValObject)) as ValObject).Value; }
            set { (DicUtil.SafeBind(m_Variables, "AverageState", typeof(ValObject)) as ValObject).Value = value; }
        }

        /// <summary>
        /// Values below 2 still allow the burst timing to update while averaging is on.
        /// </summary>
        public int AverageCounter
        {
            get { return (int)(DicUtil.SafeBind(m_Variables, "AverageCounter", typeof(ValObject)) as ValObject).Value; }
            set { (DicUtil.SafeBind(m_Variables, "AverageCounter", typeof(ValObject)) as ValObject).Value = value; }
        }

        public bool AverageModeRepeat
        {
            get { return (bool)(DicUtil.SafeBind(m_Variables, "AverageModeRepeat", typeof(ValObject)) as ValObject).Value; }
            set { (DicUtil.SafeBind(m_Variables, "AverageModeRepeat", typeof(ValObject)) as ValObject).Value = value; }
        }

        /// <summary>
        /// Power reference (index value of PvtResultChaGrpManager._instanceList).
        /// This will be used for time-referece as well.
        /// </summary>
        public int PowerRef
        {
            get { return (int)m_Variables["PowerRef"].Value; }
            set { m_Variables["PowerRef"].Value = value; }
        }

        /// <summary>
        ///  Time reference type to align the closed captured data for multiple regions.
        /// </summary>
        public TimeRefType TimeRef
        {
            get { return (TimeRefType)m_Variables["TimeRef"].Value; }
            set { m_Variables["TimeRef"].Value = value; }
        }
        #endregion

        #region Filter
        /// <summary>
        /// Multi carrier filter state.
        /// Filter setting should be defined in the sub-class of PvT class.
        /// </summary>
        public bool MultiCarrierFilterState
        {
            // If either this or SingleCarrierFilterState is true, ProcessResults filters before
            // converting to power. The derived class supplies the filter.
            get { return (bool)m_Variables["MultiCarrierFilterState"].Value; }
            set { m_Variables["MultiCarrierFilterState"].Value = value; }
        }

        /// <summary>
        /// Single carrier filter state.
        /// It will be set to true from measurement based on other parameters.
        /// </summary>
        public bool SingleCarrierFilterState
        {
            get { return m_SingleCarrierFilterState; }
            set { m_SingleCarrierFilterState = value; }
        }
        #endregion

        #region Result
        /// <summary>
        /// For RequestId filter of displays.
        /// </summary>
        [Category("PvT Results")]
        public int RequestIdTag
        {
            // Read-only here. It is set to 0 when the variables are built and never changed in
            // this class.
            get { return (int)m_Variables["RequestIdTag"].Value; }
        }

        /// <summary>
        /// Actually used data format. PvT measurement needs to be FLOAT data.
        /// </summary>
        [Category("PvT Results")]
        public DataFormat Actual_DataFormat
        {
            get { return (DataFormat)m_Variables["Actual_DataFormat"].Value; }
            set { m_Variables["Actual_DataFormat"].Value = value; }
        }

        /// <summary>
        /// Actual IFBW in Hz.
        /// </summary>
        [Category("PvT Results")]
        public double Actual_IFBW
        {
            get { return (double)m_Variables["Actual_IFBW"].Value; }
            set { m_Variables["Actual_IFBW"].Value = value; }
        }
        /// <summary>
        /// Actual sampling period in sec of the sampled data by IQ acq physics.
        /// </summary>
        [Category("PvT Results")]
        public double Actual_SampleInterval
        {
            // Written at setup from the handler preview, and again after each acquisition. The
            // decimated interval is derived from it.
            get { return (double)m_Variables["Actual_SampleInterval"].Value; }
            set { m_Variables["Actual_SampleInterval"].Value = value; }
        }

        /// <summary>
        /// Actual capture time in seconds.
        /// </summary>
        [Category("PvT Results")]
        public double Entire_AcquisitionTime
        {
            get { return (double)m_Variables["Entire_AcquisitionTime"].Value; }
            set { m_Variables["Entire_AcquisitionTime"].Value = value; }
        }

        /// <summary>
        /// Actual number of acquired points.
        /// </summary>
        [Category("PvT Results")]
        public int Entire_AcquisitionPoints
        {
            // In the unfiltered path, this is the number of IQ pairs converted to power.
            get { return (int)m_Variables["Entire_AcquisitionPoints"].Value; }
            set { m_Variables["Entire_AcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// Actual capture time after decimation[sec]
        /// </summary>
        [Category("PvT Results")]
        public double Decimated_AcquisitionTime
        {
            get { return (double)m_Variables["Decimated_AcquisitionTime"].Value; }
            set { m_Variables["Decimated_AcquisitionTime"].Value = value; }
        }

        /// <summary>
        /// Actual number of data points after decimation[points]
        /// </summary>
        [Category("PvT Results")]
        public int Decimated_AcquisitionPoints
        {
            get { return (int)m_Variables["Decimated_AcquisitionPoints"].Value; }
            set { m_Variables["Decimated_AcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// Actual sampling period in sec of the sampled data by IQ acq physics after decimation.
        /// </summary>
        [Category("PvT Results")]
        public double Decimated_SampleInterval
        {
            // Actual_SampleInterval times the decimation ratio when the ratio is above 1.
            // Otherwise it equals the actual interval.
            get { return (double)m_Variables["Decimated_SampleInterval"].Value; }
            set { m_Variables["Decimated_SampleInterval"].Value = value; }
        }

        /// <summary>
        /// Determined generically whether a burst is found or not.
        /// </summary>
        [Category("PvT Results")]
        public bool BurstFound
        {
            // When false after a search, ProcessResults adds the BurstNotFound entry directly into
            // the StatusBits hashtable.
            get { return (bool)(DicUtil.SafeBind(m_Variables, "BurstFound", typeof(ValObject)) as ValObject).Value; }
            set { (DicUtil.SafeBind(m_Variables, "BurstFound", typeof(ValObject)) as ValObject).Value = value; }
        }

        /// <summary>
        /// Number of bursts found.
        /// </summary>
        [Category("PvT Results")]
        public int NumOfBurstsFound
        {
            // Bounds the loop in ShiftBurstStartWidthInfo. Only this many leading entries of the
            // burst arrays are filled by the current run.
            get { return (int)(DicUtil.SafeBind(m_Variables, "NumOfBurstsFound", typeof(ValObject)) as ValObject).Value; }
            set { (DicUtil.SafeBind(m_Variables, "NumOfBurstsFound", typeof(ValObject)) as ValObject).Value = value; }
        }

        /// <summary>
        /// Start time of bursts. [unit: sec]
        /// </summary>
        [Category("PvT Results")]
        public double[] BurstStartTime
        {
            // Returns the live array rather than a copy. It is empty after PrepareResources and
            // null after ReleaseResources.
            get { return m_BurstStartTime; }
        }

        /// <summary>
        /// Burst time width. [unit: sec]
        /// </summary>
        [Category("PvT Results")]
        public double[] BurstWidthTime
        {
            get { return m_BurstWidthTime; }
        }

        /// <summary>
        /// Start time of latest captured data [unit: sec].
        /// Time 0.0 corresponds to the trigger event.
        /// </summary>
        [Category("PvT Results")]
        public double LatestDisplayStartTime
        {
            // Taken as m_LatestDisplayStartPoint times the sample interval whenever burst timing
            // is updated. Otherwise it keeps its previous value.
            get { return m_LatestDisplayStartTime; }
        }

        /// <summary>
        /// Threshold level of first burst. This will be used when measurement adjust
        /// ref power and/or time and when displaying.
        /// </summary>
        [Category("PvT Results")]
        public double[] BurstThresholdResult
        {
            // Per-burst level from the search result. When BurstSync is None, every entry is set
            // to -999.
            get { return m_BurstThresholdResult; }
        }
        #endregion

        #region Physics_Interpret

        /// <summary>
        /// Adjusted trigger delay to capture extra heading acquisition after trigger.
        /// </summary>
        public double FinalTriggerDelay
        {
            // Written by SetupPreTrigger as TriggerDelay minus the heading margins. With the
            // defaults and no user delay, it is -0.5 ms.
            get { return (double)m_Variables["FinalTriggerDelay"].Value; }
        }
        #endregion  //"Physics_Interpret"

        #region Results
        [Category("PvT Results")]
        public ArraySegmentEx<float> IQ_Data_Volts
        {
            // Stored under the key "IQ_Data". It refers to the decimated IQ segment itself, so the
            // next run overwrites what a reader is holding.
            get { return (ArraySegmentEx<float>)m_Variables["IQ_Data"].Value; }
            set { m_Variables["IQ_Data"].Value = value; }
        }
        [Category("PvT Results")]
        public ArraySegmentEx<float> IQ_Data_MagSqr
        {
            // Refers to m_AroundBurstMagSqrDecimated directly, so the contents change with each
            // ProcessResults.
            get { return (ArraySegmentEx<float>)m_Variables["IQ_Data_MagSqr"].Value; }
            set { m_Variables["IQ_Data_MagSqr"].Value = value; }
        }
        #endregion
        /// <summary>
        /// Disabling releases the result arrays. Enabling recreates empty arrays and resets every
        /// result value.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                // The base setter runs before the lock is taken. Only the resource work below is
                // serialized with processing.
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value)
                    {
                        PrepareResources();
                        InitializeResults();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }
            }
        }
        #endregion // "Properties"

        #region "Methods"

        /// <summary>
        /// Pushes physics parameters to the I/O first and then configures the handler for the one
        /// supported step. The Dirty flag is cleared even when the step was out of range.
        /// </summary>
        protected override void SetupTask()
        {
            SetPhysicsIOParams(); // Set the Physics Params to physics io
            switch (StepsToExecute)
            {
                case StepsToExecuteType.IqAcqAndBurstSync:
                    SetupForIqAcqAndBurstSync();
                    break;
                default:
                    AssertUtil.DebugAssert(Name, false, string.Format("StepsToExecute {0} out of range", StepsToExecute.ToString()));
                    break;
            }
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Only arms the acquisition. The data is processed later on the worker thread through
        /// ExecutePostAcqProcess.
        /// </summary>
        public override void Execute()
        {
            lock (m_lock)
            {
                switch (StepsToExecute)
                {
                    case StepsToExecuteType.IqAcqAndBurstSync:
                        // Must run before the signal so the acquisition starts with the widened
                        // FinalTriggerDelay.
                        SetupPreTrigger();
                        m_Thread.SignalEvent("Execute");
                        break;
                    default:
                        AssertUtil.DebugAssert(Name, false, string.Format("StepsToExecute {0} out of range", StepsToExecute.ToString()));
                        break;
                }
            }
        }

        /// <summary>
        /// CreateMops must come before InitializeBurstSpec, which dereferences the burst search.
        /// InitPhysicsParams writes keys such as CenterFrequency that ConstructPvTSpecificVariables
        /// does not add, so they must already be present after base.Initialize.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            CreateMops();
            
            InitializeResults();
            InitializeBurstSpec();
            // Physics parameter set up.
            // At start up time, we can't read from Admin/INI file.
            InitPhysicsParams(); 
            m_LatestDisplayStartPoint = 0;
            m_LatestDisplayStartTime = 0;
            m_SingleCarrierFilterState = false;
            
            // Temporal buffers
            InitializeDspVectors();

            // Sets the field directly, bypassing the Enabled setter. PrepareResources is therefore
            // not called here.
            m_Enabled = true;
        }

        /// <summary>
        /// Only managed DSP vectors are owned here. They are disposed when disposing is true and
        /// nulled in every case, before the base class disposes and the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {
                if (m_dspV_result != null)
                {
                    m_dspV_result.Dispose();
                }
                if (m_dspV_state != null)
                {
                    m_dspV_state.Dispose();
                }
                if (m_dspV_meas != null)
                {
                    m_dspV_meas.Dispose();
                }
                if (m_dspV_lpf != null)
                {
                    m_dspV_lpf.Dispose();
                }
            }
            m_dspV_result = null;
            m_dspV_state = null;
            m_dspV_meas = null;
            m_dspV_lpf = null;
            base.Dispose(disposing);
            m_disposed = true;
        }
        #endregion  // "Methods"

        #region "Internal methods"

        /// <summary>
        /// The base variables are added first, then the PvT-specific ones. The value types used
        /// here fix the casts the properties rely on.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            ConstructPvTSpecificVariables();
        }

        /// <summary>
        /// Defaults give a 5 ms request with 0.2 ms display margins, 0.3 ms heading time and 5 ms
        /// trailing time. One burst is searched in a 5 ms slot with widths between 1.8 and 2.2 ms.
        /// </summary>
        private void ConstructPvTSpecificVariables()
        {
            m_Variables.Add("PredictSettings", false);
            m_Variables.Add("RequestedCaptureTime", 5.0e-3);
            m_Variables.Add("DisplayMarginTime", 0.2e-3);
            m_Variables.Add("ExtraHeadingCaptureTime", 0.3e-3);
            m_Variables.Add("ExtraTrailingCaptureTime", 5.0e-3);
            m_Variables.Add("MultiCarrierFilterSettleTime", 0.0);
            m_Variables.Add("PointsInResultTrace", 2000);
            m_Variables.Add("FinalTriggerDelayState", true);
            // Matches what SetupPreTrigger computes from the defaults: 0 minus (0.2 + 0.3 + 0) ms.
            m_Variables.Add("FinalTriggerDelay", -0.5e-3);
            m_Variables.Add("BurstSync", BurstSyncType.RFAmptd);
            m_Variables.Add("TimeRefOffset", 0.0);
            m_Variables.Add("IsThresholdLevelAbs", false);
            m_Variables.Add("ThresholdLevel", -20.0);
            m_Variables.Add("BurstSlopeThreshold", 0.0);
            m_Variables.Add("BurstSlopeDetectPeriod", 0.0);
            m_Variables.Add("AlwaysCalcSlope", false);
            m_Variables.Add("NoiseFloor", 0.0);
            m_Variables.Add("MaxNumOfBurstsToFind", 1);
            m_Variables.Add("ExpectedBurstSlotTime", 5.0e-3);
            m_Variables.Add("ExpectedBurstWidthTime", 2.0e-3);
            m_Variables.Add("MaxAllowedBurstWidthTime", 2.2e-3);
            m_Variables.Add("MinAllowedBurstWidthTime", 0.0018000000000000002);
            m_Variables.Add("AverageState", false);
            m_Variables.Add("AverageCounter", 1);
            m_Variables.Add("AverageModeRepeat", false);
            m_Variables.Add("PowerRef", 0);
            m_Variables.Add("TimeRef", TimeRefType.BurstCenter);
            m_Variables.Add("MultiCarrierFilterState", false);
            m_Variables.Add("RequestIdTag", 0);
            m_Variables.Add("BurstFound", false);
            m_Variables.Add("NumOfBurstsFound", 0);
            m_Variables.Add("Actual_DataFormat", PhysicsEnums.DataFormat.Float);
            m_Variables.Add("Actual_IFBW", 0.0);
            m_Variables.Add("Actual_SampleInterval", 0.0);
            m_Variables.Add("Entire_AcquisitionTime", 0.0);
            m_Variables.Add("Entire_AcquisitionPoints", 0);
            m_Variables.Add("Decimated_SampleInterval", 0.0);
            m_Variables.Add("Decimated_AcquisitionTime", 0.0);
            m_Variables.Add("Decimated_AcquisitionPoints", 0);
            // Both result segments stay null until the first successful ProcessResults.
            m_Variables.Add("IQ_Data", null);
            m_Variables.Add("IQ_Data_MagSqr", null);
        }

        /// <summary>
        /// Virtual, so a derived class can supply its own burst search or slope helpers. They must
        /// be non-null before InitializeBurstSpec runs.
        /// </summary>
        protected virtual void CreateMops()
        {
            m_burstSearchMop = new BurstSearchMop();
            m_slopeMop = new SlopeMop();
        }

        /// <summary>
        /// Sets fixed startup physics values: 1 GHz center, 6 ms acquisition, float data, 1.5 MHz
        /// IF bandwidth, free-run trigger, and the same -0.5 ms final trigger delay as the
        /// defaults.
        /// </summary>
        private void InitPhysicsParams()
        {
            m_Variables["CenterFrequency"].Value = 1.0e+9;
            m_Variables["AcquisitionTime"].Value = 6.0e-3;
            m_Variables["AcquisitionPoints"].Value = 0;
            m_Variables["ADCDither"].Value = AdcDither.Auto;
            m_Variables["DataFormat"].Value = DataFormat.Float;
            m_Variables["ElecAttBypass"].Value = false;
            m_Variables["ElecAttenuation"].Value = 6.0;
            m_Variables["ExternalAtten"].Value = 0.0;
            m_Variables["FilterShape"].Value = RBWType.FlatTop;
            m_Variables["FrameTriggerPeriod"].Value = 0.0;
            m_Variables["FrameTriggerSync"].Value = PeriodTrigSyncSource.None;
            m_Variables["FrameTrigOffsetOnce"].Value = 0.0;
            m_Variables["IFBW"].Value = 1.5e+6;
            m_Variables["IFGain"].Value = 0.0;
            m_Variables["LOMode"].Value = LOMode.Auto;
            m_Variables["MechAttenuation"].Value = 0.0;
            m_Variables["PredictSettings"].Value = false;
            m_Variables["PreFilterBW"].Value = 1.0e+07;
            m_Variables["PreFilterEnable"].Value = PreFilterEnable.Auto;
            m_Variables["RFGain"].Value = 3.0;
            m_Variables["TimeCorrections"].Value = OffOnAuto.On;

            m_Variables["FinalTriggerDelay"].Value = -0.5e-3;
            m_Variables["FinalTriggerDelayState"].Value = true;
            m_Variables["TriggerDelayPoints"].Value = 0;
            m_Variables["TriggerHoldoff"].Value = 0.0;
            m_Variables["TriggerLevel"].Value = 0.0;
            m_Variables["TriggerSlope"].Value = TriggerSlope.Positive;
            m_Variables["TriggerSource"].Value = TriggerSource.Free;
            m_Variables["TriggerTimeout"].Value = 0.0;
            m_Variables["PreSelectorOffset"].Value = 0.0;
            m_Variables["PreAmpMode"].Value = PreAmpMode.Off;

            // sweep related (harmless for PvT)
            m_Variables["VideoDecimationMode"].Value = AutoManual.Manual;
            // A decimation of 1 leaves the sweep path untouched.
            m_Variables["VideoDecimation"].Value = 1;
            m_Variables["AutoTriggerTime"].Value = 1.0e-06;
            m_Variables["AutoTrigger"].Value = false;

            // I/O
            m_IQAcqHandler.DataSourceLocation = (string)m_Variables["DataSourceLocation"].Value;
            // Along with DataSourceLocation above, these copy the data source settings into the
            // handler, so the variables must already hold values of these types.
            m_IQAcqHandler.DataSourceLocationType = (LocationType)m_Variables["DataSourceLocationType"].Value;
            m_IQAcqHandler.DataSourceSimulationType = (SimulationType)m_Variables["DataSourceSimulationType"].Value;
        }

        /// <summary>
        /// Order matters. The handler receives its parameters, is set up, and previews its settings
        /// before UpdatePredictSettingsVariables reads its actual IF bandwidth and sample interval.
        /// </summary>
        protected void SetupForIqAcqAndBurstSync()
        {            
            SetupParameterForIqAcqHandler();
            m_IQAcqHandler.Setup();

            m_IQAcqHandler.PreviewSettings();
            UpdatePredictSettingsVariables();
            m_LatestDisplayStartPoint = 0;  // Set 0 to disable RF Sync Delay
            m_LatestDisplayStartTime = 0.0;  // Set 0 to disable RF Sync Delay

            return;
        }

        /// <summary>
        /// The handler's trigger level is read before the base copy runs and is then passed to
        /// UpdateTriggerLevel, so the level the handler already held is the one applied.
        /// </summary>
        protected override void SetupParameterForIqAcqHandler()
        {
            double cachedTriggerLevel = (double)m_IQAcqHandler.Variables["TriggerLevel"].Value;
            base.SetupParameterForIqAcqHandler();
            base.UpdateTriggerLevel(cachedTriggerLevel);
            m_IQAcqHandler.Variables["PreSelectorOffset"].Value =
                m_Variables["PreSelectorOffset"].Value;

            // The acquisition length is recomputed from the margins, then copied to the handler
            // variable.
            SetupAcquisitionTime();
            m_IQAcqHandler.Variables["AcquisitionTime"].Value =
                m_Variables["AcquisitionTime"].Value;
        }

        /// <summary>
        /// Moves the trigger earlier by the display margin, heading time and filter settle time.
        /// With defaults and a TriggerDelay of 0, FinalTriggerDelay becomes -0.5 ms and the delay
        /// state is forced on. Only when the sum is exactly zero does the user's TriggerDelayState
        /// carry over.
        /// </summary>
        protected virtual void SetupPreTrigger()
        {
            double addOnExtraTrigDelay =
                (double)m_Variables["DisplayMarginTime"].Value
                + (double)m_Variables["ExtraHeadingCaptureTime"].Value
                + (double)m_Variables["MultiCarrierFilterSettleTime"].Value;

            if (addOnExtraTrigDelay != 0.0)
            {
                m_Variables["FinalTriggerDelayState"].Value = true;
            }
            else
            {
                m_Variables["FinalTriggerDelayState"].Value =
                    (bool)m_Variables["TriggerDelayState"].Value;
            }
            m_Variables["FinalTriggerDelay"].Value =
                (double)m_Variables["TriggerDelay"].Value - addOnExtraTrigDelay;

            // Runs after the delay update.
            SyncTriggerLevel();
        }

        /// <summary>
        /// Total time = request + front margins + back margins. With the defaults that is 5 + (0.2
        /// + 0.3 + 0) + (0.2 + 5 + 0) = 10.7 ms. The display margin and filter settle time are
        /// counted on both sides.
        /// </summary>
        protected virtual void SetupAcquisitionTime()
        {
            double addOnExtraTrigDelay =
                (double)m_Variables["DisplayMarginTime"].Value
                + (double)m_Variables["ExtraHeadingCaptureTime"].Value
                + (double)m_Variables["MultiCarrierFilterSettleTime"].Value;

            double addOnExtraAcqTime =
                (double)m_Variables["DisplayMarginTime"].Value
                + (double)m_Variables["ExtraTrailingCaptureTime"].Value
                + (double)m_Variables["MultiCarrierFilterSettleTime"].Value;

            m_Variables["AcquisitionTime"].Value =
                (double)m_Variables["RequestedCaptureTime"].Value + addOnExtraTrigDelay + addOnExtraAcqTime;
        }

        /// <summary>
        /// An ActualIFBw of 0 is taken to mean the handler has no predicted value, so the requested
        /// IFBW is pushed to it. Otherwise the actual value overwrites the variable.
        /// </summary>
        protected virtual void UpdatePredictSettingsVariables()
        {
            // Predict Settings
            if (m_IQAcqHandler.ActualIFBw == 0)
            {
                // PredictSettings is false --> so need to update IFBW
                m_IQAcqHandler.IFBW = (double)m_Variables["IFBW"].Value;
            }
            else
            {
                m_Variables["IFBW"].Value = m_IQAcqHandler.ActualIFBw;
            }

            m_Variables["Actual_SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
            // Runs after the sample interval is known, so a derived filter setup can use it and
            // change MultiCarrierFilterSettleTime.
            SetupForMultiCarrierFilter();
            if (MultiCarrierFilterState || m_SingleCarrierFilterState)
            {
                // Modify Request Capture Time
                // because acquisition time used for multi carrier filter might not
                // be same as the input paramter because of sampling rate issue.
                SetupAcquisitionTime();
                // The filter setup may have changed the settle time, so the acquisition length is
                // recomputed and sent to the handler again.
                m_IQAcqHandler.Variables["AcquisitionTime"].Value =
                    m_Variables["AcquisitionTime"].Value;
            }
        }

        /// <summary>
        /// Sets the main result segments to zero length and replaces the burst arrays with empty
        /// ones. Segment storage comes from OnAllocateArraySegments.
        /// </summary>
        public override void PrepareResources()
        {
            m_AroundBurstIqAcqData.Resize(0);
            m_AroundBurstIqAcqDataDecimated.Resize(0);
            m_EntireMagSqr.Resize(0);
            m_AroundBurstMagSqr.Resize(0);
            m_AroundBurstMagSqrDecimated.Resize(0);
            m_BurstStartPoint = new int[0];
            m_BurstWidthPoint = new int[0];
            m_BurstStartTime = new double[0];
            m_BurstWidthTime = new double[0];
            m_BurstThresholdResult = new double[0];
        }

        /// <summary>
        /// The burst arrays and published results become null. DSP vectors are only cleared, not
        /// disposed, so a later enable can reuse them.
        /// </summary>
        public override void ReleaseResources()
        {
            m_BurstStartPoint = null;
            m_BurstWidthPoint = null;
            m_BurstStartTime = null;
            m_BurstWidthTime = null;
            m_BurstThresholdResult = null;
            this.IQ_Data_Volts = null;
            this.IQ_Data_MagSqr = null;

            if (m_dspV_result != null)
            {
                m_dspV_result.Clear();
            }
            if (m_dspV_state != null)
            {
                m_dspV_state.Clear();
            }
            if (m_dspV_meas != null)
            {
                m_dspV_meas.Clear();
            }
            if (m_dspV_lpf != null)
            {
                m_dspV_lpf.Clear();
            }
        }

        /// <summary>
        /// Resets every reported acquisition value to zero or false, and sets the published traces
        /// to null.
        /// </summary>
        protected virtual void InitializeResults()
        {
            //----------------------------------------------------
            // Physics Input Destination
            //----------------------------------------------------

            Actual_DataFormat = PhysicsEnums.DataFormat.Float;
            Actual_IFBW = 0.0;
            Actual_SampleInterval = 0.0;
            Entire_AcquisitionTime = 0.0;
            Entire_AcquisitionPoints = 0;
            Decimated_SampleInterval = 0.0; //re-initialize because enable 
            Decimated_AcquisitionTime = 0.0; //re-initialize because enable 
            Decimated_AcquisitionPoints = 0; //re-initialize because enable 
            BurstFound = false;
            NumOfBurstsFound = 0;
            // This base-class value is refreshed from the handler at the end of each
            // ProcessResults.
            TriggerInterpolatorTime = 0.0;

            this.IQ_Data_Volts = null;
            this.IQ_Data_MagSqr = null;
        }


        //fn DSP based
        protected virtual void InitializeDspVectors()
        {
        }

        // Inherited class may implement if your measurement supports multi carrier filter
        protected virtual void SetupForMultiCarrierFilter()
        {
        }

        /// <summary>
        /// The lock keeps Enabled changes and Execute from running while the results and arrays are
        /// in use.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            lock (m_lock)
            {
                ProcessResults();
            }
        }

        // Instance initializer..
        protected virtual void InitializeBurstSpec()
        {
            // The edge trigger mode and holdoff are set once. The holdoff is read at Initialize,
            // so later TriggerHoldoff changes do not reach the search through this method.
            m_burstSearchMop.TrigMode = BurstSearchMop.TrigModeEnum.TRIGedge;
            m_burstSearchMop.TrigHoldOff = TriggerHoldoff;
            // Give Attempt a large value not to stop burst search
            m_burstSearchMop.Attempts = MAX_NUM_BURSTS_SUPPORTED;
            // Only this method passes AlwaysCalcSlope to the burst search.
            m_burstSearchMop.AlwaysCalcSlope = AlwaysCalcSlope;
        }

        /// <summary>
        /// Called at the start of each RFAmptd search, so every run sees the current threshold,
        /// slope, width limits and noise floor.
        /// </summary>
        protected virtual void SetBurstSpec()
        {
            //Set Burst setting
            if (IsThresholdLevelAbs)
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.Absolute;
                m_burstSearchMop.AbsLevel = ThresholdLevel;
            }
            else
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.DBDownMax;
                m_burstSearchMop.Level = ThresholdLevel;
            }
            // The detection period feeds both the delta and EdgeTime. A zero period therefore
            // gives a zero delta whatever the slope threshold is.
            double thresold_V = BurstSlopeThreshold * 1e+6 * BurstSlopeDetectPeriod;
            this.m_burstSearchMop.TrigDelta = thresold_V;
            this.m_burstSearchMop.EdgeTime = BurstSlopeDetectPeriod; //period[s] for delta
            this.m_burstSearchMop.MinOn = MinAllowedBurstWidthTime;
            this.m_burstSearchMop.MaxOn = MaxAllowedBurstWidthTime;
            this.m_burstSearchMop.NoiseFloor = NoiseFloor;
        }

        /// <summary>
        /// Pipeline: copy handler results, convert IQ to power (filtered or not), find bursts,
        /// place the display window, copy IQ and power from that start point, rebase burst timing,
        /// decimate, publish, then raise the completed event. Each early return skips the event.
        /// </summary>
        protected virtual void ProcessResults()
        {
            if (m_Aborted)
            {
                return;
            }
            // Common results
            Actual_DataFormat = m_IQAcqHandler.DataFormat;
            Actual_IFBW = m_IQAcqHandler.IFBW;
            Actual_SampleInterval = m_IQAcqHandler.SampleInterval;
            Entire_AcquisitionTime = m_IQAcqHandler.AcquisitionTime;
            Entire_AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;

            // StatusBits is replaced with the handler's table each run. The burst-not-found entry
            // below is added to that table.
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            // With no data there is nothing to search, so results keep the handler values just
            // copied and no completed event is raised.
            if (m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.DataFloat.Length == 0 || m_Aborted)
            {
                return;
            }
            if (!MultiCarrierFilterState && !m_SingleCarrierFilterState)
            {
                // Each IQ pair becomes one power value. Entire_AcquisitionPoints pairs are read
                // from the interleaved handler data.
                ConvertToMagSqr(m_IQAcqHandler.DataFloat, m_EntireMagSqr, Entire_AcquisitionPoints);
            }
            else
            {
                ApplyMultiCarrierFilter();
                // In the filtered path, the power trace comes from the filter output and its
                // length from m_dspV_result.Points, so a derived class must allocate that vector.
                ConvertToMagSqr(m_MCFilteredIqAcqData.StdArray, m_EntireMagSqr, m_dspV_result.Points);
            }

            // Must precede FindBursts, which writes burst results by index into these arrays.
            AllocateArray();

            //Find bursts following specified BurstSync  method.
            bool  burstFound;
            // The search results are written back through the BurstFound and NumOfBurstsFound
            // properties, which the later steps read.
            int numOfBurstsFound;
            FindBursts(out burstFound, out numOfBurstsFound);
            BurstFound = burstFound;
            NumOfBurstsFound = numOfBurstsFound;
            if (!BurstFound)
            {
                // note: don't use AddWarningStatus because it causes following error at ConstructAndSendFinalStatus
                // "Collection was modified; enumeration operation may not execute."
                Hashtable bits = (DicUtil.SafeBind(m_Variables, "StatusBits", typeof(ValObject)) as ValObject).Value as Hashtable;
                // The value is empty, and only the key signals the condition.
                bits.Add(Agilent.SA.Types.StatusQuestionableIntegritySignal.BurstNotFound, "");
            }

            // this part become valid when burst remeasure is true
            bool updateBurstTimingInfo = NeedToUpdateBurstTimingInfo(BurstFound);

            // Update selected captured data based on found burst point
            double timeToPickup = CalculateTimeToPickup();
            // Window length in samples. With default times of 5 + 2 × 0.2 = 5.4 ms and a 1 µs
            // interval, numOfPoints is 5400 and displayMarginPoints is 200.
            int numOfPoints = Convert.ToInt32(timeToPickup/m_IQAcqHandler.SampleInterval);
            int displayMarginPoints = Convert.ToInt32(DisplayMarginTime/m_IQAcqHandler.SampleInterval);
            // Defaults to the previous window start, which setup resets to 0. That value is kept
            // when timing is not updated.
            int startPoint = m_LatestDisplayStartPoint;

            if (updateBurstTimingInfo)
            {
                // 1st burst
                int firstBurstStartPoint = m_BurstStartPoint[0];
                // The window opens one display margin before the first burst. A burst found at
                // sample 700 with a 200-sample margin gives a start of 500.
                m_LatestDisplayStartPoint = CalculateLatestDisplayStartPoint(
                        firstBurstStartPoint, displayMarginPoints);

                // The base hook returns the start just computed. Derived classes may return a
                // different copy start.
                startPoint = RfSyncDelayAdjust();

                // The time uses m_LatestDisplayStartPoint, not the possibly adjusted startPoint.
                m_LatestDisplayStartTime = m_LatestDisplayStartPoint * m_IQAcqHandler.SampleInterval;
            }

            CopyArray(m_IQAcqHandler.DataFloat, startPoint * 2, numOfPoints * 2, this.m_AroundBurstIqAcqData);
            // Uses the same start and length in samples, so the power and IQ windows stay aligned.
            CopyArray(m_EntireMagSqr, startPoint, numOfPoints, this.m_AroundBurstMagSqr);

            if (updateBurstTimingInfo)
            {
                // Runs after both copies because it rewrites the burst start points relative to
                // the window start.
                ShiftBurstStartWidthInfo();
            }

            // Do decimation
            int numOfPointsAfterDecimate = (int)m_Variables["PointsInResultTrace"].Value;
            // The target count arrives in numOfPointsAfterDecimate and comes back as the count
            // actually produced. The returned ratio is window length over the requested count.
            double compRatio = DecimateByPreservingMinMax(this.m_AroundBurstMagSqr, 
                this.m_AroundBurstMagSqrDecimated, this.m_AroundBurstIqAcqData, 
                this.m_AroundBurstIqAcqDataDecimated, ref numOfPointsAfterDecimate);
            // The decimated segment itself is published, not a copy.
            this.IQ_Data_MagSqr = this.m_AroundBurstMagSqrDecimated;
            setIqDataVolts();
            // A ratio of 1 or less means the window was passed through unchanged, so the interval
            // is not scaled.
            if (compRatio > 1)
            {
                // decimation
                Decimated_SampleInterval = Actual_SampleInterval * compRatio;
            }
            else
            {
                // no decimation, simple pass through
                Decimated_SampleInterval = Actual_SampleInterval;
            }
            Decimated_AcquisitionPoints = numOfPointsAfterDecimate;
            // For example, 2000 points at 2.7 µs each gives 5.4 ms, matching the window.
            Decimated_AcquisitionTime = Decimated_AcquisitionPoints * Decimated_SampleInterval;
            TriggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;

            // Aborted runs finish without the completed event.
            if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The requested capture plus one display margin on each side. The defaults give 5.4 ms.
        /// </summary>
        protected virtual double CalculateTimeToPickup()
        {
            return RequestedCaptureTime + 2.0 * DisplayMarginTime;
        }

        /// <summary>
        /// Returns the display start unchanged. Overrides supply the sample index where the window
        /// copy begins.
        /// </summary>
        protected virtual int RfSyncDelayAdjust()
        {
            return m_LatestDisplayStartPoint;
        }

        /// <summary>
        /// Can return a negative index when the burst lies closer to the capture start than the
        /// margin.
        /// </summary>
        protected virtual int CalculateLatestDisplayStartPoint(
            int firstBurstStartPoint, int displayMarginPoints)
        {
           return firstBurstStartPoint - displayMarginPoints;
        }

        /// <summary>
        /// For each found burst, subtracts the window start and converts points to seconds.
        /// Continuing the example, start 700 becomes 200, which is 200 µs at a 1 µs interval.
        /// </summary>
        protected virtual void ShiftBurstStartWidthInfo()
        {
            for (int i = 0; i < NumOfBurstsFound; i++)
            {
                m_BurstStartPoint[i] =
                    m_BurstStartPoint[i] - m_LatestDisplayStartPoint;

                // Calculate version input in sec unit
                m_BurstStartTime[i] =
                    m_BurstStartPoint[i] *
                    m_IQAcqHandler.SampleInterval;

                m_BurstWidthTime[i] =
                    m_BurstWidthPoint[i] * m_IQAcqHandler.SampleInterval;
            }
        }

        /// <summary>
        /// Requests capacity for MAX_NUM_BURSTS_SUPPORTED entries in each burst array before a
        /// search fills them by index.
        /// </summary>
        protected virtual void AllocateArray()
        {
            Utilities.AllocateArray<int>(ref m_BurstStartPoint, MAX_NUM_BURSTS_SUPPORTED);
            Utilities.AllocateArray<int>(ref m_BurstWidthPoint, MAX_NUM_BURSTS_SUPPORTED);
            Utilities.AllocateArray<double>(ref m_BurstStartTime, MAX_NUM_BURSTS_SUPPORTED);
            Utilities.AllocateArray<double> (ref m_BurstWidthTime, MAX_NUM_BURSTS_SUPPORTED);
            Utilities.AllocateArray<double>(ref m_BurstThresholdResult, MAX_NUM_BURSTS_SUPPORTED);
        }

        protected void ConvertToMagSqr(double[] iqTrace, ArraySegmentEx<float> magSqrTrace, int outputLength)
        {
            AssertUtil.DebugAssert(Name,
                iqTrace.Length >= 2 * outputLength, 
                string.Format("Input iqTrace's length({0}) < 2 * outputLength({1}))", 
                                iqTrace.Length, outputLength));

            magSqrTrace.Resize(outputLength);
            for (int i = 0; i < outputLength; i++)
            {
                double re = iqTrace[2 * i];
                double im = iqTrace[2 * i + 1];
                magSqrTrace[i] = (float)(re * re + im * im);
            }
        }


        /// <summary>
        /// Same conversion for float input. The squares and sum are computed in float, not double.
        /// </summary>
        protected void ConvertToMagSqr(float[] iqTrace, ArraySegmentEx<float> magSqrTrace, int outputLength)
        {
            AssertUtil.DebugAssert(Name,
                iqTrace.Length >= 2 * outputLength,
                string.Format("Input iqTrace's length({0}) < 2 * outputLength({1}))",
                                iqTrace.Length, outputLength));

            magSqrTrace.Resize(outputLength);
            for (int i = 0; i < outputLength; i++)
            {
                float re = iqTrace[2 * i];
                float im = iqTrace[2 * i + 1];
                magSqrTrace[i] = (float)(re * re + im * im);
            }
        }

        /// <summary>
        /// Copies at most what remains after start. For example, a 10000-element source with start
        /// 9000 and length 5400 copies only 1000, and dst is resized to that.
        /// </summary>
        protected void CopyArray<SRC, DEST>(SRC[] src, int start, int length, ArraySegmentEx<DEST> dst)
        {
            int actualLength = Math.Min(length, src.Length - start);

            dst.Resize(actualLength);

            dst.CopyFrom(src, start, 0, actualLength);
        }

        /// <summary>
        /// The same clamp applied to a segment source. src.Length stands in for the array length.
        /// </summary>
        protected void CopyArray<SRC, DEST>(ArraySegmentEx<SRC> src, int start, int length, ArraySegmentEx<DEST> dst)
        {
            int actualLength = Math.Min(length, src.Length - start);

            dst.Resize(actualLength);

            src.CopyTo(dst, start, 0, actualLength);
        }

        /// <summary>
        /// Reduces the power trace to about newNumOfPoints by splitting it into newNumOfPoints/2
        /// spans. Each span emits its minimum and maximum, in time order, with the matching IQ
        /// pairs. For example, 5400 points to 2000 gives a ratio of 2.7: span 0 covers samples 0 to
        /// 5 and span 1 covers 6 to 10.
        /// </summary>
        protected double DecimateByPreservingMinMax(ArraySegmentEx<float> srcMagSqr,
            ArraySegmentEx<float> dstMagSqr, ArraySegmentEx<float> srcIq,
            ArraySegmentEx<float> dstIq, ref int newNumOfPoints)
        {
            AssertUtil.DebugAssert(Name, srcMagSqr != null);
            AssertUtil.DebugAssert(Name, srcIq != null);
            AssertUtil.DebugAssert(Name, 2 <= newNumOfPoints);
            AssertUtil.DebugAssert(Name, 2 <= srcMagSqr.Length);
            AssertUtil.DebugAssert(Name, 4 <= srcIq.Length);

            int srcLength = srcMagSqr.Length;
            // Computed before any clamping, so the pass-through case returns a ratio of 1 or less.
            double ratio = srcLength / (double)newNumOfPoints;

            // A target at or above the source length copies the source as is and reports the
            // source length as the new count.
            if (newNumOfPoints >= srcLength)
            {
                newNumOfPoints = srcLength;

                dstMagSqr.Resize(newNumOfPoints);
                dstIq.Resize(2 * newNumOfPoints);
                srcMagSqr.CopyTo(dstMagSqr, 0, 0, newNumOfPoints);
                srcIq.CopyTo(dstIq, 0, 0, 2*newNumOfPoints);

                return ratio;
            }

            // make newNumOfPoints be even number
            if (newNumOfPoints%2 != 0) newNumOfPoints = newNumOfPoints + 1;

            // The target is even at this point, so output holds one min/max pair per span, and the
            // IQ output holds four floats per span.
            dstMagSqr.Resize(newNumOfPoints);
            dstIq.Resize(2 * newNumOfPoints);
            for (int i = 0; i < newNumOfPoints / 2; i++)
            {
                // Ceiling boundaries at multiples of 2 × ratio make neighboring spans meet without
                // overlap.
                int startPoint = (int)Math.Ceiling(ratio * 2.0 * i);
                int endPoint = (int)Math.Ceiling(ratio * 2.0 * (i + 1));

                // The first sample of a span seeds both extremes. Later samples at or past the
                // source length are skipped.
                float maxVal = 0, minVal = 0;
                int maxNum = 0, minNum = 0;
                for (int j = startPoint; j < endPoint; j++)
                {
                    if (j == startPoint)
                    {
                        maxVal = srcMagSqr[j];
                        minVal = srcMagSqr[j];
                        maxNum = j;
                        minNum = j;
                    }
                    else if (j < srcMagSqr.Length)
                    {
                        if (maxVal < srcMagSqr[j])
                        {
                            maxVal = srcMagSqr[j];
                            maxNum = j;
                        }
                        if (minVal > srcMagSqr[j])
                        {
                            minVal = srcMagSqr[j];
                            minNum = j;
                        }
                    }
                }
                // Ties and a flat span, where both indices are equal, take the max-first branch.
                if (minNum < maxNum)
                {
                    // output minpoint first
                    dstMagSqr[2 * i] = minVal;
                    dstMagSqr[2 * i + 1] = maxVal;
                    dstIq[4 * i] = srcIq[2 * minNum];
                    dstIq[4 * i + 1] = srcIq[2 * minNum + 1];
                    dstIq[4 * i + 2] = srcIq[2 * maxNum];
                    dstIq[4 * i + 3] = srcIq[2 * maxNum + 1];
                }
                else
                {
                    // output maxpoint first
                    dstMagSqr[2 * i] = maxVal;
                    dstMagSqr[2 * i + 1] = minVal;
                    dstIq[4 * i] = srcIq[2 * maxNum];
                    dstIq[4 * i + 1] = srcIq[2 * maxNum + 1];
                    dstIq[4 * i + 2] = srcIq[2 * minNum];
                    dstIq[4 * i + 3] = srcIq[2 * minNum + 1];
                }
            }

            return ratio;
        }

        /// <summary>
        /// Returns no bursts on empty data or when the peak power in dBm is below NoiseFloor.
        /// Otherwise it runs the burst search once per slot window and keeps each burst whose start
        /// lies strictly inside its window. A miss on the first window ends the search, while
        /// misses on later windows are skipped.
        /// </summary>
        protected virtual void FindBurstByRFAmptd(ArraySegmentEx<float> magSqArray,
                                             double entireCaptureTime,
                                             out bool burstFound,
                                             out int numOfBurstsFound)
        {
            int numOfData = magSqArray.Length;

            if (numOfData == 0)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }

            // Check Max value of the captured data.
            double maxSqrVal = MathUtilities.Max(magSqArray);
            // The peak is turned from magnitude squared into dBm so it can be compared with
            // NoiseFloor.
            maxSqrVal = m_slopeMop.magSqTodBm(maxSqrVal, LIMIT_LEVEL);

            // If it is lower than the set noise floor level, terminate the process.
            if (maxSqrVal < NoiseFloor)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }

            // Calculate point num of starting data acq. Note that no decimation is Ok.
            int decimatedDisplayMarginPoints =
                Convert.ToInt32(DisplayMarginTime / m_IQAcqHandler.SampleInterval);
            int decimatedHeadMargin =
                Convert.ToInt32(ExtraHeadingCaptureTime / m_IQAcqHandler.SampleInterval);
            // Slot width in samples. For example, 5 ms at 1 µs is 5000.
            int decimatedExpectedBurstSlotPoints =
                Convert.ToInt32(ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval);

            // set burst search specification
            SetBurstSpec();

            // Find out burst and it burst parameters
            numOfBurstsFound = 0;
            // With a 200-sample margin and a 5000-sample slot, window i starts at 200 + 5000i. A
            // burst is accepted only if its start is strictly between that value and the value +
            // 4999.
            for (int i = 0; i < MaxNumOfBurstsToFind; i++)
            {
                // Each pass restarts the search at the beginning of its own slot, scanning the
                // entire capture time given.
                m_burstSearchMop.Offset = decimatedDisplayMarginPoints
                        + i * decimatedExpectedBurstSlotPoints;

                // burst serch MOP operate --
                m_burstSearchMop.operate(magSqArray, entireCaptureTime);

                bool match;
                int expected_start = decimatedDisplayMarginPoints
                    + i * decimatedExpectedBurstSlotPoints;
                int expected_end = expected_start + decimatedExpectedBurstSlotPoints - 1;
                if (i == 0)
                {
                    // A search error on the first window leaves no bursts found, so the whole
                    // search ends.
                    if (m_burstSearchMop.R_error != 0)
                    {
                        break;
                    }
                    else
                    {
                        // Both comparisons are strict, so a burst starting exactly on a window
                        // edge is rejected.
                        match = expected_start < m_burstSearchMop.R_start && m_burstSearchMop.R_start < expected_end;
                        if (!match)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // R_error could be 1.
                    // it indicates burst search start point of other bursts before display/temporal trigger delay the display/temporal trigger.
                    match = m_burstSearchMop.R_error == 0 && expected_start < m_burstSearchMop.R_start && m_burstSearchMop.R_start < expected_end;
                    // An error or an out-of-window start on a later slot skips that slot only, so
                    // found bursts are packed without gaps.
                    if (!match)
                    {
                        continue;
                    }
                }

                // Data input in this point are [W]
                m_BurstStartPoint[numOfBurstsFound] = m_burstSearchMop.R_start;
                // Stored at the next free index, which may be lower than the loop index after
                // skipped slots.
                m_BurstWidthPoint[numOfBurstsFound] = m_burstSearchMop.R_width;

                // Data input in this point are [dBm]
                m_BurstThresholdResult[numOfBurstsFound] = m_burstSearchMop.R_level;
                numOfBurstsFound++;
            }



            // Set outputs.
            if (numOfBurstsFound > 0)
            {
                // Reports success when at least one slot produced a burst.
                burstFound = true;
            }
            else
            {
                burstFound = false;
            }
            // Only debug output of the count and each width.
            System.Diagnostics.Debug.Print("PvT FindBurstByTIqPeakToPeak() - numOfBurstsFound = " + numOfBurstsFound);
            if (numOfBurstsFound > 0)
            {
                for (int i = 0; i < numOfBurstsFound; i++)
                {
                    System.Diagnostics.Debug.Print("PvT " + i + "-th BurstWidthPoint = " + m_BurstWidthPoint[i]);
                }
            }
            return;
        }


        /// <summary>
        /// Always reports no bursts and raises a debug assertion.
        /// </summary>
        protected virtual  void FindBurstBySymbolSync(ArraySegmentEx<float> magSqArray,
                                             double entireCaptureTime,
                                             out bool burstFound,
                                             out int numOfBurstsFound)
        {
            burstFound = false;
            numOfBurstsFound = 0;
            AssertUtil.DebugAssert(Name, false,"not supported yet");
        }

		/// <summary>
		/// Skips detection and places numOfBurstsToFind bursts at fixed positions with
		/// ExpectedBurstWidthTime as the width. Starts are margin + heading + i × slot; for
		/// example, with 200, 300 and 5000 samples that gives 500, 5500, and so on. It reports
		/// success whenever the data is non-empty.
		/// </summary>
		protected virtual void DontFindBurs(ArraySegmentEx<float> magSqArray,
											int numOfBurstsToFind,
												 out bool burstFound,
												 out int numOfBurstsFound)
		{
			int numOfData = magSqArray.Length;

			if (numOfData == 0)
			{
				burstFound = false;
				numOfBurstsFound = 0;
				return;
			}

			// Calculate point num of starting data acq. Note that no decimation is Ok.
			int decimatedDisplayMarginPoints = Convert.ToInt32(this.DisplayMarginTime / m_IQAcqHandler.SampleInterval);
			int decimatedHeadMargin = Convert.ToInt32(this.ExtraHeadingCaptureTime / m_IQAcqHandler.SampleInterval);
			int decimatedExpectedBurstSlotPoints = Convert.ToInt32(this.ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval);
			int decimatedExpectedBurstWidthPoints = Convert.ToInt32(this.ExpectedBurstWidthTime / m_IQAcqHandler.SampleInterval);

			// Find out burst and it burst parameters
			for (int i = 0; i < numOfBurstsToFind; i++)
			{
				// Unlike the RFAmptd path, the heading capture time is added to the start as well.
				int start = decimatedDisplayMarginPoints + decimatedHeadMargin + i * decimatedExpectedBurstSlotPoints;
				int width = decimatedExpectedBurstWidthPoints;
				const float threshold = -999;

				// Data input in this point are [W]
				m_BurstStartPoint[i] = start;
				m_BurstWidthPoint[i] = width;
				// Data input in this point are [dBm]
				m_BurstThresholdResult[i] = threshold;
			}

			// Success is reported even when numOfBurstsToFind is 0.
			burstFound = true;
			numOfBurstsFound = numOfBurstsToFind;
		}

		/// <summary>
		/// Timing moves only when a burst was found and averaging is off or still on its first
		/// count. Later averages copy the window chosen earlier.
		/// </summary>
		protected virtual  bool NeedToUpdateBurstTimingInfo(bool burstFound)
		{
			return burstFound && (!AverageState || AverageCounter < 2);
		}


		/// <summary>
		/// The outputs are cleared first, so a BurstSync value with no handler reports no bursts
		/// after the assertion.
		/// </summary>
		protected virtual void FindBursts(out bool burstFound, out int numOfBurstsFound)
        {
            burstFound = false;
            numOfBurstsFound = 0;
            
            switch (BurstSync) {
            case BurstSyncType.RFAmptd:
                // entire magsqArray in dbm but not watt for 
                // video trigger mode to comform with the burst threshold related params
                FindBurstByRFAmptd(m_EntireMagSqr, m_IQAcqHandler.AcquisitionTime, out burstFound, out numOfBurstsFound);
                break;
            case BurstSyncType.None:
                DontFindBurs(m_EntireMagSqr, MaxNumOfBurstsToFind, out burstFound, out numOfBurstsFound);
                break;
            case BurstSyncType.Symbol:
                FindBurstBySymbolSync(m_EntireMagSqr, m_IQAcqHandler.AcquisitionTime, out burstFound, out numOfBurstsFound);
                break;
            default:
                AssertUtil.DebugAssert(Name, false, "BurstSync out of range");
                break;
            }        
        }


        // Derived classes that support a multi carrier filter implement this method.
        protected virtual void ApplyMultiCarrierFilter()
        {
            // Overridden in derived classes
        }

        /// <summary>
        /// The base version publishes the decimated IQ segment. Overrides can publish something
        /// else.
        /// </summary>
        protected virtual void setIqDataVolts()
        {
            this.IQ_Data_Volts = this.m_AroundBurstIqAcqDataDecimated;
        }


		/// <summary>
		/// Reserves storage after the base allocation. IQ segments get twice the point capacity for
		/// interleaved I/Q, and power segments get one float per point.
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			base.OnAllocateArraySegments(sender, args);
			AllocSegment(m_AroundBurstIqAcqData, 2 * m_MaxAcqPoints);
			AllocSegment(m_AroundBurstIqAcqDataDecimated, 2 * m_MaxPointsAfterDecimation);
			AllocSegment(m_EntireMagSqr, m_MaxAcqPoints);
			AllocSegment(m_AroundBurstMagSqr, m_MaxAcqPoints);
			AllocSegment(m_AroundBurstMagSqrDecimated, m_MaxPointsAfterDecimation);
		}

		#endregion  // "Internal methods"
		/// <summary>
		/// Key strings for the entries in m_Variables. Two differ from their member names:
		/// IQ_Data_Volts maps to "IQ_Data" and IFTypes maps to "IFType".
		/// </summary>
		public class NameStrings
        {
            public const string PredictSettings = "PredictSettings";
            public const string DataSourceLocation = "DataSourceLocation";
            public const string DataSourceLocationType = "DataSourceLocationType";
            public const string DataSourceSimulationType = "DataSourceSimulationType";
            public const string PhysicsServerLocation = "PhysicsServerLocation";
            public const string CenterFrequency = "CenterFrequency";
            public const string MechAttenuation = "MechAttenuation";
            public const string ElecAttenuation = "ElecAttenuation";
            public const string ElecAttBypass = "ElecAttBypass";
            public const string ExternalAtten = "ExternalAtten";
            public const string PreSelectorOffset = "PreSelectorOffset";
            public const string PreAmpMode = "PreAmpMode";
            public const string IFBW = "IFBW";
            public const string FilterShape = "FilterShape";
            public const string PreFilterEnable = "PreFilterEnable";
            public const string PreFilterBW = "PreFilterBW";
            public const string IFTypes = "IFType";
            public const string RequestedCaptureTime = "RequestedCaptureTime";
            public const string DisplayMarginTime = "DisplayMarginTime";
            public const string ExtraHeadingCaptureTime = "ExtraHeadingCaptureTime";
            public const string ExtraTrailingCaptureTime = "ExtraTrailingCaptureTime";
            public const string MultiCarrierFilterSettleTime = "MultiCarrierFilterSettleTime";
            public const string MaxNumOfBurstsToFind = "MaxNumOfBurstsToFind";
            public const string ExpectedBurstSlotTime = "ExpectedBurstSlotTime";
            public const string ExpectedBurstWidthTime = "ExpectedBurstWidthTime";
            public const string MaxAllowedBurstWidthTime = "MaxAllowedBurstWidthTime";
            public const string MinAllowedBurstWidthTime = "MinAllowedBurstWidthTime";
            public const string AverageState = "AverageState";
            public const string AverageCounter = "AverageCounter";
            public const string AverageModeRepeat = "AverageModeRepeat";
            public const string AcquisitionTime = "AcquisitionTime";
            public const string AcquisitionPoints = "AcquisitionPoints";
            public const string DataFormat = "DataFormat";
            public const string ADCDither = "ADCDither";
            public const string IFGain = "IFGain";
            public const string RFGain = "RFGain";
            public const string PointsInResultTrace = "PointsInResultTrace";
            public const string FinalTriggerDelay = "FinalTriggerDelay";
            public const string FinalTriggerDelayState = "FinalTriggerDelayState";
            public const string TriggerDelay = "TriggerDelay";
            public const string TriggerDelayState = "TriggerDelayState";
            public const string TriggerSource = "TriggerSource";
            public const string TriggerLevel = "TriggerLevel";
            public const string TriggerDelayPoints = "TriggerDelayPoints";
            public const string TriggerSlope = "TriggerSlope";
            public const string FrameTrigOffsetOnce = "FrameTrigOffsetOnce";
            public const string FrameTriggerPeriod = "FrameTriggerPeriod";
            public const string FrameTriggerSync = "FrameTriggerSync";
            public const string TriggerTimeout = "TriggerTimeout";
            public const string TriggerHoldoff = "TriggerHoldoff";
            public const string AutoTriggerTime = "AutoTriggerTime";
            public const string AutoTrigger = "AutoTrigger";
            public const string PredictSettingsResetEvent = "PredictSettingsResetEvent";
            public const string BurstSync = "BurstSync";
            public const string TimeRefOffset = "TimeRefOffset";
            public const string IsThresholdLevelAbs = "IsThresholdLevelAbs";
            public const string ThresholdLevel = "ThresholdLevel";
            public const string BurstSlopeThreshold = "BurstSlopeThreshold";
            public const string BurstSlopeDetectPeriod = "BurstSlopeDetectPeriod";
            public const string AlwaysCalcSlope = "AlwaysCalcSlope";
            public const string NoiseFloor = "NoiseFloor";
            public const string PowerRef = "PowerRef";
            public const string TimeRef = "TimeRef";
            public const string RegionParameterArrayList = "RegionParameterArrayList";
            public const string TimeCorrections = "TimeCorrections";
            public const string LOMode = "LOMode";
            public const string MultiCarrierFilterState = "MultiCarrierFilterState";
            public const string RequestIdTag = "RequestIdTag";
            public const string BurstFound = "BurstFound";
            public const string NumOfBurstsFound = "NumOfBurstsFound";
            public const string Actual_DataFormat = "Actual_DataFormat";
            public const string Actual_IFBW = "Actual_IFBW";
            public const string Actual_SampleInterval = "Actual_SampleInterval";
            public const string Entire_AcquisitionTime = "Entire_AcquisitionTime";
            public const string Entire_AcquisitionPoints = "Entire_AcquisitionPoints";
            public const string Decimated_SampleInterval = "Decimated_SampleInterval";
            public const string Decimated_AcquisitionTime = "Decimated_AcquisitionTime";
            public const string Decimated_AcquisitionPoints = "Decimated_AcquisitionPoints";
            public const string IQ_Data_Volts = "IQ_Data";
            public const string IQ_Data_MagSqr = "IQ_Data_MagSqr";
		}
	}
}
