/*
 * Measures TD-SCDMA power versus time from IQ captures. Each capture is widened by display,
 * heading and trailing margins and turned into magnitude-squared samples. Up to nine slots are
 * located, and the class reports per-slot and mean power, ramp times and a min/max-decimated
 * trace. Execute sets the pre-trigger delay and wakes the worker thread, OnAcqDataReady stores
 * each capture and signals AcqDone, and ExecutePostAcqProcess runs FindSlot, CombineSweeps,
 * CalcSlotPower, CalcBurstResults and OutputResults under m_lock. Except in REP averaging, a
 * measurement takes two captures, toggled by IsSigSweep, merged into shared buffers through
 * m_slotStartPoint and m_slotWidthPoint.
 */
using System;
using System.Collections;
using Agilent.Physics;
using Agilent.SA.Utils;
using Agilent.SA.Dsp;
using Agilent.SA.Types;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics;
using Keysight.Ccl.Api.UI;
using AutoManual = Agilent.SA.MAC.PhysicsEnums.AutoManual;
using PreAmpMode = Agilent.SA.MAC.PhysicsEnums.PreAmpMode;
using RBWType = Agilent.SA.MAC.PhysicsEnums.RBWType;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;
using LOMode = Agilent.SA.MAC.PhysicsEnums.LOMode;
using TriggerSlope = Agilent.SA.MAC.PhysicsEnums.TriggerSlope;
using ArraySegmentFloat = Agilent.Common.MemoryManager.ArraySegmentEx<float>;
using ArraySegmentDouble = Agilent.Common.MemoryManager.ArraySegmentEx<double>;
using DspVector = Agilent.SA.BackusDsp.DspVector;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Fields hold per-capture state that the acquisition callback and post-processing share: the
    /// slot positions, the burst found by the last RFBurst or Video search, and the IQ and
    /// magnitude-squared buffers. m_lock serialises Enabled changes, Execute and
    /// ExecutePostAcqProcess, so preparing or releasing resources never overlaps result building.
    /// </summary>
    [MacEngine("PvTTdscdma Measurement Class", "Measurement")]
    public class PvTTdscdma : MacIQMeasBase
    {
        #region public definitions

        /// <summary>
        /// Keys into m_Variables and, for trigger delay, pre-selector offset and acquisition time,
        /// into the acquisition handler's Variables as well. Several key texts differ from their
        /// field names, for example AverageState is stored as "TD PvT AverageState" and IFTypes as
        /// "IFType". Lookups must therefore go through these fields rather than a retyped name.
        /// </summary>
        public class NameStrings
        {
            #region Input/Output Parameters

            public static readonly string PredictSettings = "PredictSettings";
            public static readonly string DataSourceLocation = "DataSourceLocation";
            public static readonly string DataSourceLocationType = "DataSourceLocationType";
            public static readonly string DataSourceSimulationType = "DataSourceSimulationType";
            public static readonly string PhysicsServerLocation = "PhysicsServerLocation";

            #endregion

            #region Radio Settings

            public static readonly string CenterFrequency = "CenterFrequency";
            public static readonly string MechAttenuation = "MechAttenuation";
            public static readonly string ElecAttenuation = "ElecAttenuation";
            public static readonly string ElecAttBypass = "ElecAttBypass";
            public static readonly string ExternalAtten = "ExternalAtten";
            public static readonly string PreSelectorOffset = "PreSelectorOffset";
            public static readonly string PreAmpMode = "PreAmpMode";

            public static readonly string RRCFilterIsUsed = "RRCFilterIsUsed";
            public static readonly string IFBW = "IFBW";
            public static readonly string FilterShape = "FilterShape";
            public static readonly string PreFilterEnable = "PreFilterEnable";
            public static readonly string PreFilterBW = "PreFilterBW";
            public static readonly string IFTypes = "IFType";

            public static readonly string RequestedCaptureTime = "RequestedCaptureTime";
            public static readonly string DisplayMarginTime = "DisplayMarginTime";
            public static readonly string ExtraHeadingCaptureTime = "ExtraHeadingCaptureTime";
            public static readonly string ExtraTrailingCaptureTime = "ExtraTrailingCaptureTime";
            public static readonly string AcquisitionTime = "AcquisitionTime";
            public static readonly string AcquisitionPoints = "AcquisitionPoints";
            public static readonly string DataFormat = "DataFormat";
            public static readonly string ADCDither = "ADCDither";
            public static readonly string IFGain = "IFGain";
            public static readonly string RFGain = "RFGain";
            public static readonly string PointsInResultTrace = "PointsInResultTrace";

            /// <summary>
            /// The averaging keys carry a TD PvT prefix. ConstructPvTSpecificVariables registers
            /// them, and InitPhysicsParams resets AverageState, AverageNumber and AverageMode to
            /// false, 10 and EXP.
            /// </summary>
            public static readonly string AverageState = "TD PvT AverageState";
            public static readonly string AverageNumber = "TD PvT AverageNumber";
            public static readonly string AverageMode = "TD PvT AverageMode";
            /// <summary>
            /// Written by SetupPreTrigger on every Execute and then copied into the acquisition
            /// handler's TriggerDelay. When TriggerDelayState is set, the value is the user trigger
            /// delay minus the pre-trigger span; otherwise it is minus the span alone.
            /// </summary>
            public static readonly string FinalTriggerDelay = "FinalTriggerDelay";
            public static readonly string FinalTriggerDelayState = "FinalTriggerDelayState";

            public static readonly string TriggerDelay = "TriggerDelay";
            public static readonly string TriggerDelayState = "TriggerDelayState";
            public static readonly string TriggerSource = "TriggerSource";
            public static readonly string TriggerLevel = "TriggerLevel";
            public static readonly string TriggerDelayPoints = "TriggerDelayPoints";
            public static readonly string TriggerSlope = "TriggerSlope";
            public static readonly string FrameTrigOffsetOnce = "FrameTrigOffsetOnce";
            public static readonly string FrameTriggerPeriod = "FrameTriggerPeriod";
            public static readonly string FrameTriggerSync = "FrameTriggerSync";
            public static readonly string TriggerTimeout = "TriggerTimeout";
            public static readonly string TriggerHoldoff = "TriggerHoldoff";
            public static readonly string AutoTriggerTime = "AutoTriggerTime";
            public static readonly string AutoTrigger = "AutoTrigger";

            #endregion

            #region Burst Parameters
            public static readonly string PredictSettingsResetEvent = "PredictSettingsResetEvent";
            public static readonly string TimeRefOffset = "TimeRefOffset";
            public static readonly string IsThresholdLevelAbs = "IsThresholdLevelAbs";
            public static readonly string ThresholdLevel = "ThresholdLevel";
            public static readonly string BurstSlopeThreshold = "BurstSlopeThreshold";
            public static readonly string BurstSlopeDetectPeriod = "BurstSlopeDetectPeriod";
            public static readonly string AlwaysCalcSlope = "AlwaysCalcSlope";
            public static readonly string NoiseFloor = "NoiseFloor";
            public static readonly string PowerRef = "PowerRef";
            public static readonly string TimeRef = "TimeRef";
            public static readonly string TimeCorrections = "TimeCorrections";
            public static readonly string LOMode = "LOMode";
            #endregion
            #region TDSCDMA SPECIFIC Parameters
            /// <summary>
            /// StartSlot is used directly as an index into nine-entry arrays, so it must lie in 0
            /// to 8. SlotNum counts slots from there, and later indices wrap modulo 9.
            /// </summary>
            public static readonly string StartSlot = "TD Start Slot";
            public static readonly string SlotNum = "TD Slot Num";
            /// <summary>
            /// Per-slot expected start and width in seconds. FindSlot gives up unless both arrays
            /// have exactly nine entries and the capture lasts past slot 8's expected end. Start
            /// times are counted from the end of the display and heading margins, not from the
            /// capture's first sample.
            /// </summary>
            public static readonly string ExpectSlotStartTime = "TD Expect Slot Start Time";
            public static readonly string ExpectSlotWidthTime = "TD Expect Slot Width Time";
            public static readonly string SlotFound = "SlotFound";
            public static readonly string NumOfSlotsFound = "NumOfSlotsFound";

            public static readonly string Actual_DataFormat = "Actual_DataFormat";
            public static readonly string Actual_IFBW = "Actual_IFBW";
            public static readonly string Actual_SampleInterval = "Actual_SampleInterval";
            public static readonly string Entire_AcquisitionTime = "Entire_AcquisitionTime";
            public static readonly string Entire_AcquisitionPoints = "Entire_AcquisitionPoints";

            /// <summary>
            /// These describe the trace handed out as IqDataMagSqr; OutputResults fills them from
            /// the ratio that DecimateByPreservingMinMax returns.
            /// </summary>
            public static readonly string Decimated_SampleInterval = "Decimated_SampleInterval";
            public static readonly string Decimated_AcquisitionTime = "Decimated_AcquisitionTime";
            public static readonly string Decimated_AcquisitionPoints = "Decimated_AcquisitionPoints";

            /// <summary>
            /// Both start as null. OutputResults first fills them with the combined interleaved I/Q
            /// buffer and the decimated magnitude-squared trace.
            /// </summary>
            public static readonly string RawData = "RawData";
            public static readonly string IQ_Data_MagSqr = "IQ_Data_MagSqr";
            public static readonly string SlotState = "TD Slot State";
            public static readonly string SlotStartTime = "TD Slot Start Time";
            public static readonly string SlotWidthTime = "TD Slot Width Time";
            public static readonly string SlotPower = "TD Slot Power";
            public static readonly string MeanPower = "TD Mean Power";
            /// <summary>
            /// TriggerDiffTime, the ramp times and the slot times are in seconds. The ramp keys
            /// hold -999 when an edge was not found, and OutputResults re-bases the found ones to
            /// the first displayed sample.
            /// </summary>
            public static readonly string TriggerDiffTime = "TD Trigger Difference Time";
            public static readonly string RampUpStartTime = "TD Ramp Up Start Time";
            public static readonly string RampUpStopTime = "TD Ramp Up Stop Time";
            public static readonly string RampUpTime = "TD Ramp Up Time";
            public static readonly string RampDownStartTime = "TD Ramp Down Start Time";
            public static readonly string RampDownStopTime = "TD Ramp Down Stop Time";
            public static readonly string RampDownTime = "TD Ramp Down Time";
            public static readonly string AverageCount = "TD PvT AverageCount";
            public static readonly string MaxHoldTrace = "TD PvT MaxHoldTrace";
            public static readonly string MinHoldTrace = "TD PvT MinHoldTrace";
            public static readonly string IsSigSweep = "TD PvT IsSigSweep";
            public static readonly string ContinuousMode = "ContinuousMode";
            #endregion
        }

        /// <summary>
        /// ProcessResults only compares against EXP. With averaging on, more than one average and
        /// REP selected, it computes results after each single capture instead of running the
        /// two-capture sequence.
        /// </summary>
        public enum AverageModeSelection
        {
            EXP,
            REP
        }

        public enum TimeRefType
        {
            [ScpiName("RISE")]
            BurstRising,
            [ScpiName("CENTer")]
            BurstCenter,
            [ScpiName("TRIGger")]
            Trigger,
        }

        #endregion

        #region private definitions

        private const double LIMIT_LEVEL = 2.511886E-16; //-176dBm

        //TDSCDMA parameters
        private const float GUSSIAN_FILTER_FIX = 1.0785742f;//correct gains caused by gussian filter 
        /// <summary>
        /// Capacity in points that OnAllocateArraySegments reserves for
        /// m_aroundBurstMagSqrDecimated.
        /// </summary>
        private const int MAX_DISPLAY_POINTS = 20000;
        private readonly int MAX_ACQ_POINTS = IoUtils.HwRxCFreqAndPwrRangeSettable() ? 500000 : 600000;
        /// <summary>
        /// Coefficients handed to DigFilter_SymFir through m_dspV_dif. There are 41 of them, the
        /// count HALF_DIF_LENGTH names, and they are only wrapped and used when m_dif_applyed is
        /// set.
        /// </summary>
        private float[] DIF_FILTER_COEF =
        {
            // Constants from Dif filter
            #region DifferntiatorPara
           -0.0009200153f, -0.0019275411f, -0.0029643755f, -0.004007135f, -0.0050305594f,
          -0.00600795f, -0.006911661f, -0.0077136355f, -0.008385971f, -0.008901509f,
          -0.009234435f, -0.009360869f, -0.009259452f, -0.008911881f, -0.008303422f,
          -0.007423354f, -0.0062653525f, -0.00482779f, -0.0031139543f, -0.0011321731f,
          0.0011041621f, 0.0035766703f, 0.0062621613f, 0.009132912f, 0.012157048f,
          0.0152990045f, 0.018520083f, 0.021779075f, 0.025032949f, 0.028237578f,
          0.03134852f, 0.0343218f, 0.0371147f, 0.03968653f, 0.041999385f, 0.044018842f,
          0.0457146f, 0.047061037f, 0.048037723f, 0.048629764f, 0.048828125f
        #endregion
        };
        /// <summary>
        /// Filter span in samples. SetupAcquisitionTime lengthens the capture by this many samples
        /// at DIF_SAMPLE_RATE: 81 / 30.72E6 is about 2.64 microseconds.
        /// </summary>
        private const int DIF_FILTER_LENGTH = 81;
        /// <summary>
        /// SetupPreTrigger moves the trigger earlier by this many samples at DIF_SAMPLE_RATE. That
        /// is 41 / 30.72E6, about 1.33 microseconds, roughly half of the span added to the capture.
        /// </summary>
        private const int HALF_DIF_LENGTH = 41;
        /// <summary>
        /// Converts the filter sample counts above into seconds. UpdatePredictSettingsVariables
        /// also uses it to force a point count of acquisition time times this rate.
        /// </summary>
        private const double DIF_SAMPLE_RATE = 30.72E6;

        /// <summary>
        /// Per-slot start sample and width in samples within the current capture, indexed 0 to 8.
        /// FindSlot fills them, and CombineSweeps, CalcSlotPower, CalcBurstResults and
        /// OutputResults index the buffers with them, so the values must stay inside the capture.
        /// </summary>
        private int[] m_slotStartPoint = new int[9];
        private int[] m_slotWidthPoint = new int[9];
        /// <summary>
        /// Held by Enabled, Execute and ExecutePostAcqProcess; OnAcqDataReady and SaveIQData run
        /// without it.
        /// </summary>
        private readonly object m_lock = new object();
        /// <summary>
        /// Latest capture as interleaved I/Q floats, two per point, after SaveIQData has applied
        /// the filter or the gain correction.
        /// </summary>
        private ArraySegmentFloat m_iqAcqData = new ArraySegmentFloat();
        /// <summary>
        /// Interleaved I/Q that CombineSweeps assembles from the slot regions of one capture and
        /// the gaps of the other. The samples are copied, not averaged, and OutputResults publishes
        /// this buffer as RawData.
        /// </summary>
        private ArraySegmentFloat m_combinedIqAcqDataAvg = new ArraySegmentFloat();
        /// <summary>
        /// Magnitude squared of m_iqAcqData, one float per point. SaveIQData rebuilds it for every
        /// capture, and FindSlot searches it.
        /// </summary>
        private ArraySegmentFloat m_rawMagSqrData = new ArraySegmentFloat();
        /// <summary>
        /// Running average of magnitude squared; each update is (old * AverageCount + new) /
        /// (AverageCount + 1). With AverageCount 3, old 2 and new 6 the point becomes 3.
        /// CalcSlotPower and CalcBurstResults read only this trace.
        /// </summary>
        private ArraySegmentFloat m_combinedMagSqrDataAvg = new ArraySegmentFloat();
        /// <summary>
        /// Window that OutputResults cuts from the combined magnitude-squared trace around the
        /// slots; the next field holds its min/max-decimated copy, which becomes IqDataMagSqr.
        /// </summary>
        private ArraySegmentFloat m_aroundBurstMagSqr = new ArraySegmentFloat();
        private ArraySegmentFloat m_aroundBurstMagSqrDecimated = new ArraySegmentFloat();
        /// <summary>
        /// Burst detector and dB conversion helpers, created once in Initialize and reconfigured by
        /// FindSlot for every slot searched.
        /// </summary>
        private BurstSearchMop m_burstSearchMop;
        private SlopeMop m_slopeMop;
        /// <summary>
        /// First displayed sample and its time from capture start. OutputResults sets them to
        /// StartSlot's start minus the display margin and uses the point to re-base slot and ramp
        /// times.
        /// </summary>
        private int m_latestDisplayStartPoint = 0;
        private double m_latestDisplayStartTime = 0;
        /// <summary>
        /// Working buffers for the differentiator filter: filtered output, filter state and input.
        /// PrepareResources allocates them only when HwRxCFreqAndPwrRangeSettable is false, the
        /// same condition that sets m_dif_applyed.
        /// </summary>
        private ArraySegmentFloat m_DifFilteredIqAcqData = new ArraySegmentFloat();
        private ArraySegmentFloat m_FilterStateArray = new ArraySegmentFloat();
        private ArraySegmentFloat m_tempFloatIqBuffer = new ArraySegmentFloat();
        /// <summary>
        /// Peak power saved from RFInputPowerRange by SetupIqAcq, before ProcessResults overwrites
        /// PeakPower[0] for the second capture. It is written back once that capture is processed,
        /// and holds 999 until SetupIqAcq runs.
        /// </summary>
        private double m_PeakPower = 999;
        /// <summary>
        /// DSP vectors around the filter buffers and coefficients. InitializeDspVectors creates
        /// them only when m_dif_applyed is set, and Dispose releases them.
        /// </summary>
        private DspVector m_dspV_result;
        private DspVector m_dspV_state;
        private DspVector m_dspV_meas;
        private DspVector m_dspV_dif;
        /// <summary>
        /// Set in Initialize and true only when HwRxCFreqAndPwrRangeSettable is false. It switches
        /// in the differentiator filter, the extra pre-trigger and capture span, and the 91-point
        /// term in TriggerDiffTime.
        /// </summary>
        private bool m_dif_applyed = false;
        private bool m_disposed;
        /// <summary>
        /// Start and width in samples of the burst found by the latest RFBurst or Video search.
        /// CombineSweeps copies the capture from this position to m_slotStartPoint[StartSlot], so a
        /// burst that lands at a different sample in a later capture is placed onto the first
        /// capture's layout.
        /// </summary>
        private int m_rfBurstStartPt;
        private int m_rfBurstWidthPt;
        
        #endregion
        
        #region public properties

        public bool RrcFilterIsUsed
        {
            get
            {
                return ((bool) (m_Variables[PvTTdscdma.NameStrings.RRCFilterIsUsed].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RRCFilterIsUsed].Value = value;
            }
        }
        /// <summary>
        /// When on, with AverageNumber above 1 and REP mode, ProcessResults skips the second
        /// capture.
        /// </summary>
        public bool AverageState
        {
            get
            {
                return ((bool) (m_Variables[PvTTdscdma.NameStrings.AverageState].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.AverageState].Value = value;
            }
        }

        /// <summary>
        /// In REP mode ProcessResults compares AverageCount + 1 with this value to find the last
        /// average. With 10, the front-end settings change on the capture where AverageCount is 9.
        /// </summary>
        public int AverageNumber
        {
            get
            {
                return ((int) (m_Variables[PvTTdscdma.NameStrings.AverageNumber].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.AverageNumber].Value = value;
            }
        }

        /// <summary>
        /// Weight of the old data in every running-average update, and the marker of a fresh start.
        /// When it is 0 on a first capture, CombineSweeps zeroes the combined buffers and FindSlot
        /// republishes slot positions.
        /// </summary>
        public int AverageCount
        {
            get
            {
                return ((int) (m_Variables[PvTTdscdma.NameStrings.AverageCount].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.AverageCount].Value = value;
            }
        }

        public AverageModeSelection AverageMode
        {
            get
            {
                return ((AverageModeSelection) (m_Variables[PvTTdscdma.NameStrings.AverageMode].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.AverageMode].Value = value;
            }
        }

        /// <summary>
        /// Only read when preparing the second capture: when true the user's mechanical attenuation
        /// is kept instead of 0.
        /// </summary>
        public bool ContinuousMode
        {
            get
            {
                return ((bool) (m_Variables[PvTTdscdma.NameStrings.ContinuousMode].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.ContinuousMode].Value = value;
            }
        }

        /// <summary>
        /// True for the first capture of a pair and false for the second. ProcessResults clears it
        /// before starting the second capture and sets it after processing that capture;
        /// OnAcqDataReady, FindSlot and CombineSweeps all branch on it.
        /// </summary>
        public bool IsSigSweep
        {
            get
            {
                return ((bool) (m_Variables[PvTTdscdma.NameStrings.IsSigSweep].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.IsSigSweep].Value = value;
            }
        }

        /// <summary>
        /// Core capture length in seconds; SetupAcquisitionTime adds the margins around it to get
        /// AcquisitionTime.
        /// </summary>
        public double RequestedCaptureTime
        {
            get
            {
                return ((double) (m_Variables[PvTTdscdma.NameStrings.RequestedCaptureTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RequestedCaptureTime].Value = value;
            }
        }

        /// <summary>
        /// Used on both sides of the capture. It is added before and after, subtracted from
        /// StartSlot's start to get the first displayed sample, and counted twice in the displayed
        /// span.
        /// </summary>
        public double DisplayMarginTime
        {
            get
            {
                return ((double) (m_Variables[PvTTdscdma.NameStrings.DisplayMarginTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.DisplayMarginTime].Value = value;
            }
        }

        public double ExtraHeadingCaptureTime
        {
            get
            {
                return ((double) (m_Variables[PvTTdscdma.NameStrings.ExtraHeadingCaptureTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.ExtraHeadingCaptureTime].Value = value;
            }
        }

        public double ExtraTrailingCaptureTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.ExtraTrailingCaptureTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.ExtraTrailingCaptureTime].Value = value;
            }
        }

        /// <summary>
        /// Requested point count of the decimated trace. DecimateByPreservingMinMax rounds an odd
        /// value up to even and clips it to the source length; DecimatedAcquisitionPoints reports
        /// the count actually used.
        /// </summary>
        public int PointsInResultTrace
        {
            get
            {
                return ((int) (m_Variables[PvTTdscdma.NameStrings.PointsInResultTrace].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.PointsInResultTrace].Value = value;
            }
        }

        public double RfGain
        {
            get
            {
                return ((double) (m_Variables[PvTTdscdma.NameStrings.RFGain].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RFGain].Value = value;
            }
        }

        /// <summary>
        /// In dBm. FindSlot gives up when the capture's peak is below it, and also hands it to the
        /// burst search.
        /// </summary>
        public double NoiseFloor
        {
            get
            {
                return ((double) (m_Variables[PvTTdscdma.NameStrings.NoiseFloor].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.NoiseFloor].Value = value;
            }
        }

        #region TDSCDMA SPECIFIC PROPERTIES
        [System.ComponentModel.Category("PvTTdscdma Parameters")]
        public int StartSlot
        {
            get
            {
                return ((int) (m_Variables[PvTTdscdma.NameStrings.StartSlot].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.StartSlot].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Parameters")]
        public int SlotNum
        {
            get
            {
                return ((int) (m_Variables[PvTTdscdma.NameStrings.SlotNum].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.SlotNum].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Parameters")]
        public double[] ExpectSlotStartTime
        {
            get { return (double[])(m_Variables[NameStrings.ExpectSlotStartTime].Value); }
            set
            {
                m_Variables[NameStrings.ExpectSlotStartTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Parameters")]
        public double[] ExpectSlotWidthTime
        {
            get { return (double[])(m_Variables[NameStrings.ExpectSlotWidthTime].Value); }
            set
            {
                m_Variables[NameStrings.ExpectSlotWidthTime].Value = value;
            }
        }

        public double[] MaxHoldTrace
        {
            get
            {
                return ((double[]) (m_Variables[PvTTdscdma.NameStrings.MaxHoldTrace].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.MaxHoldTrace].Value = value;
            }
        }

        public double[] MinHoldTrace
        {
            get
            {
                return ((double[]) (m_Variables[PvTTdscdma.NameStrings.MinHoldTrace].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.MinHoldTrace].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double ActualSampleInterval
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.Actual_SampleInterval].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.Actual_SampleInterval].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double DecimatedAcquisitionTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.Decimated_AcquisitionTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.Decimated_AcquisitionTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public int DecimatedAcquisitionPoints
        {
            get
            {
                return ((int)(m_Variables[PvTTdscdma.NameStrings.Decimated_AcquisitionPoints].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.Decimated_AcquisitionPoints].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double DecimatedSampleInterval
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.Decimated_SampleInterval].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.Decimated_SampleInterval].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double LatestDisplayStartTime
        {
            get
            {
                return (m_latestDisplayStartTime);
            }
        }
        
        /// <summary>
        /// Actual digitization start time, not including UI trigger delay.
        /// </summary>
        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double FinalTriggerDelay
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.FinalTriggerDelay].Value));
            }
        }


        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double TriggerDiffTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.TriggerDiffTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.TriggerDiffTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double MeanPower
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.MeanPower].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.MeanPower].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double RampUpStartTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.RampUpStartTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RampUpStartTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double RampUpStopTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.RampUpStopTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RampUpStopTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double RampUpTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.RampUpTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RampUpTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double RampDownStartTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.RampDownStartTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RampDownStartTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double RampDownStopTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.RampDownStopTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RampDownStopTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double RampDownTime
        {
            get
            {
                return ((double)(m_Variables[PvTTdscdma.NameStrings.RampDownTime].Value));
            }
            set
            {
                m_Variables[PvTTdscdma.NameStrings.RampDownTime].Value = value;
            }
        }

        #endregion

        #region PvT RESULT PROPERTIES

        //PvT specific 
        [System.ComponentModel.Category("PvT Results")]
        public ArraySegmentFloat RawData
        {
            get
            {
                return ((ArraySegmentFloat)(m_Variables[NameStrings.RawData].Value));
            }
            set
            {
                m_Variables[NameStrings.RawData].Value = value;
            }
        }

        [System.ComponentModel.Category("PvT Results")]
        public ArraySegmentFloat IqDataMagSqr
        {
            get
            {
                return ((ArraySegmentFloat)(m_Variables[NameStrings.IQ_Data_MagSqr].Value));
            }
            set
            {
                m_Variables[NameStrings.IQ_Data_MagSqr].Value = value;
            }
        }

        //TDSCDMA SPECIFIC RESULT PORPERTIES

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public bool SlotFound
        {
            get
            {
                return ((bool)((ValObject)Utils.DicUtil.SafeBind(m_Variables, NameStrings.SlotFound, typeof(ValObject))).Value);
            }
            set
            {
                ((ValObject)Utils.DicUtil.SafeBind(m_Variables, NameStrings.SlotFound, typeof(ValObject))).Value=(value);
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public int NumOfSlotsFound
        {
            get
            {
                return ((int)((ValObject)Utils.DicUtil.SafeBind(m_Variables, NameStrings.NumOfSlotsFound, typeof(ValObject))).Value);
            }
            set
            {
                ((ValObject)Utils.DicUtil.SafeBind(m_Variables,NameStrings.NumOfSlotsFound,typeof(ValObject))).Value = (value);
            }
        }


        /// <summary>
        /// One flag per slot, indexed 0 to 8. FindSlot replaces the array only on the first capture
        /// of a fresh average, while the later steps read it for every capture.
        /// </summary>
        [System.ComponentModel.Category("PvTTdscdma Results")]
        public bool[] SlotActiveState
        {
            get
            {
                return ((bool[])(m_Variables[NameStrings.SlotState].Value));
            }
            set
            {
                m_Variables[NameStrings.SlotState].Value = value;
            }
        }

        /// <summary>
        /// FindSlot stores start times measured from the capture's start. OutputResults then
        /// overwrites the elements in place, relative to the first displayed sample.
        /// </summary>
        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double[] SlotStartTime
        {
            get
            {
                return ((double[])(m_Variables[NameStrings.SlotStartTime].Value));
            }
            set
            {
                m_Variables[NameStrings.SlotStartTime].Value = value;
            }
        }

        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double[] SlotWidthTime
        {
            get
            {
                return ((double[])(m_Variables[NameStrings.SlotWidthTime].Value));
            }
            set
            {
                m_Variables[NameStrings.SlotWidthTime].Value = value;
            }
        }

        /// <summary>
        /// dBm per slot from CalcSlotPower; -999 marks an inactive slot.
        /// </summary>
        [System.ComponentModel.Category("PvTTdscdma Results")]
        public double[] SlotPower
        {
            get
            {
                return ((double[])(m_Variables[NameStrings.SlotPower].Value));
            }
            set
            {
                m_Variables[NameStrings.SlotPower].Value = value;
            }
        }

        #endregion
        /// <summary>
        /// Passes the state to the base and the acquisition handler first. It then prepares or
        /// releases buffers under m_lock, so this cannot run in the middle of Execute or result
        /// processing.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                base.Enabled = value;
                m_IQAcqHandler.Enabled = value;
                lock (m_lock)
                {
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
            get { return m_Enabled; }
            
        }

        #endregion


        #region public methods

        /// <summary>
        /// Settings are pushed to the handler through SetupIqAcq first, and the IO settings are
        /// marked clean only after that.
        /// </summary>
        protected override void SetupTask()
        {
            SetPhysicsIOParams();
            SetupIqAcq();
            m_IoSettings.Dirty = false;
        }// SetupTask()

        /// <summary>
        /// The trigger delay is recomputed from the current margins on every run, before the worker
        /// thread is woken with the Execute event. Doing both under m_lock keeps them apart from
        /// Enabled changes and result processing.
        /// </summary>
        public override void Execute()
        {
            lock(m_lock)
            {
                SetupPreTrigger();
                m_Thread.SignalEvent("Execute");
            }
        }

        /// <summary>
        /// Creates the burst search and slope helpers and resets results and defaults. It then
        /// decides once whether the differentiator filter is used: only when
        /// HwRxCFreqAndPwrRangeSettable is false, and in that case the DSP vectors are built too.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            // Allocate resources that do not need to be released rapidly.         
            m_burstSearchMop = new BurstSearchMop();
            m_slopeMop = new SlopeMop();
            InitializeResults();
            InitPhysicsParams();
            m_dif_applyed = false;
            if (!IoUtils.HwRxCFreqAndPwrRangeSettable())
            {
                m_dif_applyed = true;
            }

            if (m_dif_applyed)
            {
                InitializeDspVectors();
            }
            m_Enabled = true;
        }// Initialize()

        /// <summary>
        /// Runs once; a second call returns at the flag. DSP vectors are disposed only for an
        /// explicit dispose, but the references are cleared in both cases, and the flag is set
        /// after the base has disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {
                if(m_dspV_result != null)
                {
                    m_dspV_result.Dispose();
                }
                if(m_dspV_state != null)
                {
                    m_dspV_state.Dispose();
                }
                if(m_dspV_meas != null)
                {
                    m_dspV_meas.Dispose();
                }
                if(m_dspV_dif != null)
                {
                    m_dspV_dif.Dispose();
                }
            }
            m_dspV_result = null;
            m_dspV_state = null;
            m_dspV_meas = null;
            m_dspV_dif = null;
            base.Dispose(disposing);
            m_disposed = true;
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Base variables are registered first and this class's second. InitPhysicsParams later
        /// assigns several base keys, so they must exist by the time it runs.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            ConstructPvTSpecificVariables();
        }
        /// <summary>
        /// Setup variables for this application
        /// </summary>
        private void ConstructPvTSpecificVariables()
        {
            // One nine-element double array is registered under seven keys: expected start and
            // width, max and min hold, and slot start, width and power. Writing an element through
            // any of them changes all of them until a property is given a new array. SlotState
            // gets its own bool array.
            double[] _DummyDoubleArray = new double[9];
            bool[] _DummyBoolArray = new bool[9];
            #region INPUT/OUTPUT parameters
            m_Variables.Add(NameStrings.PredictSettings, false);
            m_Variables.Add(NameStrings.AverageState, false);
            m_Variables.Add(NameStrings.AverageNumber, 10);
            m_Variables.Add(NameStrings.AverageMode, AverageModeSelection.EXP);
            m_Variables.Add(NameStrings.ContinuousMode, false);
            m_Variables.Add(NameStrings.IsSigSweep, true);
            // Capture defaults in seconds. With these, SetupAcquisitionTime gives 0.005 + (2E-4 +
            // 3E-4) + (2E-4 + 0.005) = 0.0107 s before any filter span.
            m_Variables.Add(NameStrings.RequestedCaptureTime, 0.005);
            m_Variables.Add(NameStrings.DisplayMarginTime, 2E-4);
            m_Variables.Add(NameStrings.ExtraHeadingCaptureTime, 3E-4);
            m_Variables.Add(NameStrings.ExtraTrailingCaptureTime, 0.005);
            m_Variables.Add(NameStrings.PointsInResultTrace, 2000);
            m_Variables.Add(NameStrings.FinalTriggerDelayState, true);
            // Matches what SetupPreTrigger computes for the default margins with the trigger delay
            // off: -(2E-4 + 3E-4) = -500E-6 s.
            m_Variables.Add(NameStrings.FinalTriggerDelay, -500E-6);
            m_Variables.Add(NameStrings.TimeRefOffset, 0d);
            m_Variables.Add(NameStrings.IsThresholdLevelAbs, false);
            m_Variables.Add(NameStrings.ThresholdLevel, -20d);
            m_Variables.Add(NameStrings.BurstSlopeThreshold, 0d);
            m_Variables.Add(NameStrings.BurstSlopeDetectPeriod, 0d);
            m_Variables.Add(NameStrings.RRCFilterIsUsed, false);
            m_Variables.Add(NameStrings.AlwaysCalcSlope, false);
            m_Variables.Add(NameStrings.NoiseFloor, 0d);
            #endregion
            #region TDSCDMA SPECIFIC INPUT/OUTPUT parameters
            m_Variables.Add(NameStrings.StartSlot, 0);
            m_Variables.Add(NameStrings.SlotNum, 1);
            m_Variables.Add(NameStrings.ExpectSlotStartTime, _DummyDoubleArray);
            m_Variables.Add(NameStrings.ExpectSlotWidthTime, _DummyDoubleArray);
            m_Variables.Add(NameStrings.AverageCount, 1);
            m_Variables.Add(NameStrings.MaxHoldTrace, _DummyDoubleArray);
            m_Variables.Add(NameStrings.MinHoldTrace, _DummyDoubleArray);
            m_Variables.Add(NameStrings.SlotFound, false);
            m_Variables.Add(NameStrings.NumOfSlotsFound, 0);
            #endregion
            #region RESULT RELATED
            // Actual results
            m_Variables.Add(NameStrings.Actual_DataFormat, DataFormat.Float);
            m_Variables.Add(NameStrings.Actual_IFBW, 0d);
            m_Variables.Add(NameStrings.Actual_SampleInterval, 0d);
            m_Variables.Add(NameStrings.Entire_AcquisitionTime, 0d);
            m_Variables.Add(NameStrings.Entire_AcquisitionPoints, 0);
            // Decimated results
            m_Variables.Add(NameStrings.Decimated_SampleInterval, 0d);
            m_Variables.Add(NameStrings.Decimated_AcquisitionTime, 0d);
            m_Variables.Add(NameStrings.Decimated_AcquisitionPoints, 0);

            // Left null until the first OutputResults.
            m_Variables.Add(NameStrings.RawData, null);
            m_Variables.Add(NameStrings.IQ_Data_MagSqr, null);
            m_Variables.Add(NameStrings.SlotState, _DummyBoolArray);
            m_Variables.Add(NameStrings.SlotStartTime, _DummyDoubleArray);
            m_Variables.Add(NameStrings.SlotWidthTime, _DummyDoubleArray);
            m_Variables.Add(NameStrings.SlotPower, _DummyDoubleArray);
            m_Variables.Add(NameStrings.TriggerDiffTime, 0d);
            m_Variables.Add(NameStrings.MeanPower, 0d);
            m_Variables.Add(NameStrings.RampUpStartTime, 0d);
            m_Variables.Add(NameStrings.RampUpStopTime, 0d);
            m_Variables.Add(NameStrings.RampUpTime, 0d);
            m_Variables.Add(NameStrings.RampDownStartTime, 0d);
            m_Variables.Add(NameStrings.RampDownStopTime, 0d);
            m_Variables.Add(NameStrings.RampDownTime, 0d);
            #endregion
        }// ConstructPvTSpecificVariables()

        /// <summary>
        /// Reserves the full capacity once and resizes each segment to zero length. Later Resize
        /// calls in SaveIQData, ConvertToMagSqr, CombineSweeps and CopyArray then stay within that
        /// reservation. IQ segments hold two floats per point, magnitude-squared segments one.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            AllocSegment(m_iqAcqData, MAX_ACQ_POINTS * 2).Resize(0);
            AllocSegment(m_combinedIqAcqDataAvg, MAX_ACQ_POINTS * 2).Resize(0);
            AllocSegment(m_rawMagSqrData, MAX_ACQ_POINTS).Resize(0);
            AllocSegment(m_combinedMagSqrDataAvg, MAX_ACQ_POINTS).Resize(0);
            AllocSegment(m_aroundBurstMagSqr, MAX_ACQ_POINTS).Resize(0);
            AllocSegment(m_aroundBurstMagSqrDecimated, MAX_DISPLAY_POINTS).Resize(0);
        }
        /// <summary>
        /// Clears the actual, decimated and slot-found results and the display origin. Initialize
        /// and PrepareResources both call it, so each enable starts with SlotFound false.
        /// </summary>
        private void InitializeResults()
        {
            // Actual results
            m_Variables["ActualIFBW"].Value = 0d;
            ActualSampleInterval  = 0d;
            m_Variables["ActualAcqTime"].Value = 0d;
            m_Variables["ActualAcquisitionPoints"].Value = 0;

            DecimatedSampleInterval = 0d;
            DecimatedAcquisitionTime = 0d;
            DecimatedAcquisitionPoints = 0;

            SlotFound = false;
            NumOfSlotsFound = 0;
            TriggerInterpolatorTime = 0d;

            m_latestDisplayStartPoint = 0;
            m_latestDisplayStartTime = 0;
        }

        /// <summary>
        /// Sets the front-end, trigger and averaging defaults in m_Variables, overwriting values
        /// ConstructPvTSpecificVariables already gave some of them. AcquisitionTime set here is
        /// replaced by SetupAcquisitionTime at the next setup.
        /// </summary>
        private void InitPhysicsParams()
        {   
            // USER variables - Range block (auto ranging is always on)
            m_Variables[NameStrings.CenterFrequency].Value = 1E9; //GHz
            
            m_Variables[NameStrings.AverageState].Value = false;
            m_Variables[NameStrings.AverageNumber].Value = 10;
            m_Variables[NameStrings.AverageMode].Value = AverageModeSelection.EXP;
            m_Variables[NameStrings.ContinuousMode].Value = false;
            m_Variables[NameStrings.IsSigSweep].Value = true;
            m_Variables[NameStrings.AcquisitionTime].Value = 6E-3;
            m_Variables[NameStrings.AcquisitionPoints].Value = 0;
            
            m_Variables[NameStrings.ADCDither].Value = AdcDither.Auto;
            m_Variables[NameStrings.DataFormat].Value = DataFormat.Float;
            m_Variables[NameStrings.ElecAttBypass].Value = false;
            m_Variables[NameStrings.ElecAttenuation].Value = 6d;
            m_Variables[NameStrings.ExternalAtten].Value = 0d;
            m_Variables[NameStrings.FilterShape].Value = RBWType.FlatTop;
            m_Variables[NameStrings.FrameTriggerPeriod].Value = 0d;
            m_Variables[NameStrings.FrameTriggerSync].Value = PeriodTrigSyncSource.None;
            m_Variables[NameStrings.FrameTrigOffsetOnce].Value = 0d;
            m_Variables[NameStrings.IFBW].Value = 1.5E6;
            m_Variables[NameStrings.IFGain].Value = 0d;
            m_Variables[NameStrings.LOMode].Value = LOMode.Default;
            m_Variables[NameStrings.MechAttenuation].Value = 0d;
            m_Variables[NameStrings.PredictSettings].Value = false;
            m_Variables[NameStrings.PreFilterBW].Value = 10E6;
            m_Variables[NameStrings.PreFilterEnable].Value = PreFilterEnable.Auto;
            m_Variables[NameStrings.RFGain].Value = 3d;
            m_Variables[NameStrings.TimeCorrections].Value = MiscEnums.OffOnAuto.On;

            m_Variables[NameStrings.FinalTriggerDelay].Value = -500E-6;

            m_Variables[NameStrings.FinalTriggerDelayState].Value = true;
            m_Variables[NameStrings.TriggerDelayPoints].Value = 0;
            m_Variables[NameStrings.TriggerHoldoff].Value = 0d;
            m_Variables[NameStrings.TriggerLevel].Value = 0d;
            m_Variables[NameStrings.TriggerSlope].Value = TriggerSlope.Positive;
            m_Variables[NameStrings.TriggerSource].Value = TriggerSource.Free;
            m_Variables[NameStrings.TriggerTimeout].Value = 0d;
            m_Variables[NameStrings.PreSelectorOffset].Value = 0d;
            m_Variables[NameStrings.PreAmpMode].Value = PreAmpMode.Off;
            m_Variables["VideoDecimationMode"].Value = AutoManual.Auto;
            m_Variables["VideoDecimation"].Value = 1;
            
            m_Variables[NameStrings.AutoTriggerTime].Value = 1E-6;
            m_Variables[NameStrings.AutoTrigger].Value = false;
            // Copies the data source location and types from m_Variables to the handler.
            m_IQAcqHandler.DataSourceLocation = (string)(m_Variables[NameStrings.DataSourceLocation].Value);
            m_IQAcqHandler.DataSourceLocationType = (LocationType)(m_Variables[NameStrings.DataSourceLocationType].Value);
            m_IQAcqHandler.DataSourceSimulationType = (SimulationType)(m_Variables[NameStrings.DataSourceSimulationType].Value);
        }// InitPhysicsParams()


        /// <summary>
        /// Wraps the input, output and state segments and the coefficient array. PrepareResources
        /// allocates these segments under the same hardware condition that makes Initialize call
        /// this method.
        /// </summary>
        private void InitializeDspVectors()
        {
            m_dspV_meas = new DspVector();
            m_dspV_result = new DspVector();
            m_dspV_state = new DspVector();
            m_dspV_dif = new DspVector();
            m_dspV_meas.SetData(m_tempFloatIqBuffer, true);
            m_dspV_result.SetData(m_DifFilteredIqAcqData, true);
            m_dspV_state.SetData(m_FilterStateArray, true);
            m_dspV_dif.SetData(DIF_FILTER_COEF, false);
        }

        /// <summary>
        /// Handle signal acquisition.
        /// </summary>
        private void SetupIqAcq()
        {
            //Actual_Variables
            SetupParameterForIqAcqHandler();

            m_IQAcqHandler.Variables["PreSelectorOffset"].Value = m_Variables["PreSelectorOffset"].Value;

            // AcquisitionTime is recomputed before it is copied to the handler, so the handler
            // sees the margins and the filter span.
            SetupAcquisitionTime();
            m_IQAcqHandler.Variables["AcquisitionTime"].Value = m_Variables["AcquisitionTime"].Value;

            // Setup and PreviewSettings must come before UpdatePredictSettingsVariables, which
            // reads the handler's actual IF bandwidth, sample interval and acquisition time.
            m_IQAcqHandler.Setup();
            m_IQAcqHandler.PreviewSettings();

            UpdatePredictSettingsVariables();

            // Each new setup starts a two-capture sequence at its first capture.
            IsSigSweep = true;

            // Auto attenuation is off, and the user's attenuation and preamp apply to the first
            // capture. OnAcqDataReady turns auto attenuation back on when a second capture does
            // not match the first.
            m_IQAcqHandler.AutoAttenuator = false;
            m_IQAcqHandler.ElecAttBypass = (bool)m_Variables[NameStrings.ElecAttBypass].Value;
            m_IQAcqHandler.ElecAttenuation = (double)m_Variables[NameStrings.ElecAttenuation].Value;
            m_IQAcqHandler.MechAttenuation = (double)m_Variables[NameStrings.MechAttenuation].Value;
            m_IQAcqHandler.PreAmpMode = (PreAmpMode)m_Variables[NameStrings.PreAmpMode].Value;
            m_PeakPower = RFInputPowerRange.PeakPower[0];
        }// SetupIqAcq()

        /// <summary>
        /// Calculate the pre-trigger, 
        /// </summary>
        private void SetupPreTrigger()
        {
            // The pre-trigger span is the display margin plus the heading time, plus 41 samples at
            // 30.72 MHz when the filter is on. The defaults give 2E-4 + 3E-4 = 5E-4 s: with the
            // trigger delay off the final delay is -5E-4 s, and with a 1E-3 s delay on it is 5E-4
            // s.
            double _PreDelay = (double)(m_Variables[NameStrings.DisplayMarginTime].Value)
                 + (double)(m_Variables[NameStrings.ExtraHeadingCaptureTime].Value);

            if (m_dif_applyed)
            {
                _PreDelay += HALF_DIF_LENGTH / DIF_SAMPLE_RATE;
            }
            if ((bool)m_Variables[NameStrings.TriggerDelayState].Value)
            {
                m_Variables[NameStrings.FinalTriggerDelay].Value =
                    (double)m_Variables[NameStrings.TriggerDelay].Value - _PreDelay;
            }
            else
            {
                m_Variables[NameStrings.FinalTriggerDelay].Value = -_PreDelay;
            }

            // A non-zero span forces the delay state on, so the computed offset is applied even
            // when the user's delay is off. Only with a zero span does the user's state pass
            // through.
            if (_PreDelay != 0)
            {
                m_Variables[NameStrings.FinalTriggerDelayState].Value = true;
            }
            else
            {
                m_Variables[NameStrings.FinalTriggerDelayState].Value = (bool)m_Variables[NameStrings.TriggerDelayState].Value;
            }

            // The handler receives the final delay rather than the user's TriggerDelay, although
            // the key name is the same.
            m_IQAcqHandler.Variables[NameStrings.TriggerDelay].Value = m_Variables[NameStrings.FinalTriggerDelay].Value;
    }// SetupPreTrigger()

        private void SetupAcquisitionTime()
        {
            // Besides the margins, the filter path adds 81 samples at 30.72 MHz, so the 0.0107 s
            // default becomes about 0.0107026 s.
            double _PreDelay = (double)(m_Variables[NameStrings.DisplayMarginTime].Value) 
                             + (double)(m_Variables[NameStrings.ExtraHeadingCaptureTime].Value);
            if (m_dif_applyed)
            {
                _PreDelay += DIF_FILTER_LENGTH / DIF_SAMPLE_RATE;
            }
            double _PostDelay = (double)(m_Variables[NameStrings.DisplayMarginTime].Value) 
                              + (double)(m_Variables[NameStrings.ExtraTrailingCaptureTime].Value);

            m_Variables[NameStrings.AcquisitionTime].Value =
                       (double)(m_Variables[NameStrings.RequestedCaptureTime].Value) + _PreDelay + _PostDelay;

        }// SetupAcquisitionTime()

        /// <summary>
        /// If not in auto-prediction mode then
        /// copy actual instrument set values to predict values
        /// </summary>
        private void UpdatePredictSettingsVariables()
        {
            // When the handler reports zero actual IF bandwidth, the user's IFBW is pushed down to
            // it; otherwise the actual value replaces IFBW.
            if (m_IQAcqHandler.ActualIFBw == 0)
            {
                m_IQAcqHandler.IFBW = (double) (m_Variables[NameStrings.IFBW].Value);
            }
            else
            {
                m_Variables[NameStrings.IFBW].Value = m_IQAcqHandler.ActualIFBw;
            }
            m_Variables[NameStrings.Actual_SampleInterval].Value = m_IQAcqHandler.SampleInterval;

            // On hardware without a settable range, the point count is forced when acquisition
            // time divided by sample interval exceeds the hardware limit or the IQ buffer. The
            // forced count is time times 30.72E6, truncated, so a 0.0107 s capture gives about
            // 328704 points. Otherwise the explicit count is set to 0.
            if (!IoUtils.HwRxCFreqAndPwrRangeSettable())
            {
                double _TmpCnt = m_IQAcqHandler.AcquisitionTime/m_IQAcqHandler.SampleInterval;
                if ((_TmpCnt > IoUtils.MaxIQPoints) || _TmpCnt > m_iqAcqData.MaxLength)
                {
                    _TmpCnt = m_IQAcqHandler.AcquisitionTime*DIF_SAMPLE_RATE;
                    m_IQAcqHandler.AcquisitionPoints = (int)_TmpCnt;
                    m_Variables[NameStrings.AcquisitionPoints].Value = m_IQAcqHandler.AcquisitionPoints;
                }
                else
                {
                    m_IQAcqHandler.AcquisitionPoints = 0;
                }
            }
        }// UpdatePredictSettingsVariables()


        /// <summary>
        /// Runs first in each measurement synchronous thread and
        /// before PostPredictSettingsInit().
        /// </summary>
        public override void PrepareResources()
        {
            // Empties every buffer before the next capture, allocates the filter buffers only
            // where the filter runs, and resets results. The state segment gets 182 floats; with
            // 41 coefficients, ApplyDifFilter fills 2 * 81 = 162 of them.
            base.PrepareResources();

            m_iqAcqData.Resize(0);
            m_combinedIqAcqDataAvg.Resize(0);
            m_rawMagSqrData.Resize(0);
            m_combinedMagSqrDataAvg.Resize(0);
            m_aroundBurstMagSqr.Resize(0);
            m_aroundBurstMagSqrDecimated.Resize(0);
            if (!IoUtils.HwRxCFreqAndPwrRangeSettable())
            {
                GetArrayManager<float>().AllocSegment(m_DifFilteredIqAcqData, 2 * (MAX_ACQ_POINTS + 1000));
                m_DifFilteredIqAcqData.Resize(0);
                GetArrayManager<float>().AllocSegment(m_FilterStateArray, 182);
                m_FilterStateArray.Resize(0);
                GetArrayManager<float>().AllocSegment(m_tempFloatIqBuffer, 2 * MAX_ACQ_POINTS);
                m_tempFloatIqBuffer.Resize(0);
            }
            InitializeResults();
        }

        protected override void OnAcqDataReady(object sender, EventArgs e)
        {
            // A frequency out of range ends the measurement at once with the handler's status
            // bits, and no AcqDone is signalled.
            if (m_IQAcqHandler.StatusBits.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
            {
                m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
                SafeInvokeCompletedEvent(this, null);
                return;
            }

            // First capture: records the actual IF bandwidth, interval, time and point count that
            // the second capture is checked against. It also publishes a copy of the status bits,
            // so ProcessResults can add BurstNotFound without changing the handler's table.
            if (IsSigSweep)
            {
                m_Variables["ActualIFBW"].Value = m_IQAcqHandler.IFBW;

                ActualSampleInterval = m_IQAcqHandler.SampleInterval;
                m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.AcquisitionTime;
                m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                var _StatusBits = new Hashtable(m_IQAcqHandler.StatusBits);
                m_Variables["StatusBits"].Value = _StatusBits;

                // Aborted or empty captures return without signalling AcqDone.
                if (m_Aborted)
                {
                    return;
                }

                if (m_IQAcqHandler.DataFloat == null ||
                     m_IQAcqHandler.DataFloat.Length == 0)
                {
                    return;
                }

                SaveIQData();

                m_Thread.SignalEvent("AcqDone");
            }
                /* preliminary sweep */
            else
            {
                // A second capture is kept only if its sample interval, acquisition time and point
                // count equal those recorded from the first, because CombineSweeps indexes both
                // captures with the same slot positions. Otherwise auto attenuation is turned on,
                // IsSigSweep is reset, and no AcqDone is signalled.
                if (   ActualSampleInterval != m_IQAcqHandler.SampleInterval
                    || ActualAcqTime != m_IQAcqHandler.AcquisitionTime
                    || ActualAcquisitionPoints != m_IQAcqHandler.ActualAcquisitionPoints
                    || m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.DataFloat.Length == 0
                    || m_Aborted)
                {
                    m_IQAcqHandler.AutoAttenuator = true;
                    IsSigSweep = true;
                }
                else
                {
                    SaveIQData();

                    m_Thread.SignalEvent("AcqDone");
                }
            }
        }

        protected override void ExecutePostAcqProcess()
        {
            // Runs under m_lock, so Enabled cannot release buffers while results are built.
            lock (m_lock)
            {
                ProcessResults();
            }
        }

        private void ProcessResults()
        {
            // Republishes the actual settings, finds slots when needed and merges the capture. It
            // then either computes results and completes, or, after a first capture outside REP
            // averaging, retunes the front end and starts the second capture.
            if (m_Aborted)
            {
                return;
            }

            // Actual results
            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.IFBW;
            ActualSampleInterval = m_IQAcqHandler.SampleInterval;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.AcquisitionTime;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;

            if (m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.DataFloat.Length == 0 || m_Aborted)
            {
                return;
            }//  else, process the IQ data and produce outputs

            // RFBurst and Video captures are searched every time. For other triggers the search
            // runs only on the first capture of a fresh average, and the stored slot positions are
            // reused after that.
            if((TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.RFBurst
                || (TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.Video
                || ((IsSigSweep && AverageCount == 0)))
            {
                bool _SlotFound = false;
                int _NumOfSlotsFound = 0;
                FindSlot(m_IQAcqHandler.AcquisitionTime, ExpectSlotStartTime, ExpectSlotWidthTime, out _SlotFound, out _NumOfSlotsFound);
                SlotFound = _SlotFound;
                NumOfSlotsFound = _NumOfSlotsFound;
            }

            // A missing slot does not stop processing. BurstNotFound is added once to the status
            // table copied in OnAcqDataReady, and merging and results still run on the stored slot
            // positions.
            if (!SlotFound)
            {
                Hashtable _StatusBits = (Hashtable)m_Variables["StatusBits"].Value;
                if (!_StatusBits.ContainsKey(StatusQuestionableIntegritySignal.BurstNotFound))
                {
                    _StatusBits.Add(StatusQuestionableIntegritySignal.BurstNotFound, "");
                }
            }

            CombineSweeps();

            // In REP averaging with more than one average, every capture goes straight to results.
            // On the capture where AverageCount + 1 equals AverageNumber, the front end is
            // switched: to preamp full, attenuator bypassed and zero mechanical attenuation when
            // IsSigSweep is set, otherwise back to the user values.
            if (AverageState && (AverageNumber > 1) && AverageMode != AverageModeSelection.EXP)
            {
                if ((AverageCount + 1) == AverageNumber)
                {
                    if (IsSigSweep)
                    {
                        m_IQAcqHandler.PreAmpMode = PreAmpMode.Full;
                        m_IQAcqHandler.ElecAttBypass = true;
                        m_IQAcqHandler.MechAttenuation = 0d;
                    }
                    else
                    {
                        m_IQAcqHandler.ElecAttBypass = (bool)m_Variables[NameStrings.ElecAttBypass].Value;
                        m_IQAcqHandler.ElecAttenuation = (double)m_Variables[NameStrings.ElecAttenuation].Value;
                        m_IQAcqHandler.MechAttenuation = (double)m_Variables[NameStrings.MechAttenuation].Value;
                        m_IQAcqHandler.PreAmpMode = (PreAmpMode)m_Variables[NameStrings.PreAmpMode].Value;
                    }
                }

                CalcSlotPower();
                CalcBurstResults();
                OutputResults();

                if (!m_Aborted)
                {
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }
            }
            else
            {
                // After a first capture the front end goes to preamp full with the electronic
                // attenuator bypassed, and mechanical attenuation at 0 unless ContinuousMode keeps
                // the user value. The second capture then starts through ExecuteTask with
                // IsSigSweep false.
                if(IsSigSweep)
                {
                    m_IQAcqHandler.PreAmpMode = PreAmpMode.Full;
                    m_IQAcqHandler.ElecAttBypass = true;
                    if (ContinuousMode)
                    {
                        m_IQAcqHandler.MechAttenuation = (double)m_Variables[NameStrings.MechAttenuation].Value;
                    }
                    else
                    {
                        m_IQAcqHandler.MechAttenuation = 0d;
                    }

                    if(IoUtils.RFInputPowerRangingAvailable)
                    {
                        // The correction comes from the ordinary table or the MP adapter table
                        // depending on UseMPAdapter. It stays 0 when the matching table is not
                        // applying corrections.
                        double _AmpcorValue = 0;
                        if(AmpcorHandler.ApplyCorrections && !m_IoSettings.UseMPAdapter)
                        {
                            _AmpcorValue = GetAmpcorValue(AmpcorPhysicsUtil.GetONAmpcorFromPhysics());
                        }
                        else if(MPAdapterAmpcorHandler.ApplyCorrections && m_IoSettings.UseMPAdapter)
                        {
                            _AmpcorValue = GetMPAdapterAmpcorValue(AmpcorPhysicsUtil.GetONAmpcorFromPhysics());
                        }

                        //The formula to use is PeakPower = -40 + ExternalAttenuation + amp_corr
                        double _AmpcorPeakPower = -40 + ExternalAtten + _AmpcorValue;

                        RFInputPowerRange.PeakPower[0] = _AmpcorPeakPower;
                        m_IQAcqHandler.UpdateRFPowerRange(RFInputPowerRange);
                        // For RF Burst or Video triggers, the trigger level is capped 7.5 below
                        // the new peak power. With 10 dB external attenuation and no correction,
                        // the peak power is -30, and any trigger level above -37.5 becomes -37.5.
                        if ((TriggerSource)m_Variables["TriggerSource"].Value == TriggerSource.RFBurst
                            || (TriggerSource)m_Variables["TriggerSource"].Value == TriggerSource.Video)
                        {
                            double _TriggerLevel = TriggerLevel;
                            double _PeakPower = -47.5 + ExternalAtten + _AmpcorValue;
                            if(_TriggerLevel > _PeakPower)
                            {
                                _TriggerLevel = _PeakPower;
                            }
                            m_IQAcqHandler.TriggerLevel = _TriggerLevel;
                        }
                    }
                    IsSigSweep = false;
                    ExecuteTask();
                }
                else
                {
                    // After a second capture, the user's attenuation, preamp and the peak power
                    // saved in SetupIqAcq are restored. The next capture is marked as a first one,
                    // and results are computed from the merged traces.
                    m_IQAcqHandler.ElecAttBypass = (bool)m_Variables[NameStrings.ElecAttBypass].Value;
                    m_IQAcqHandler.ElecAttenuation = (double)m_Variables[NameStrings.ElecAttenuation].Value;
                    m_IQAcqHandler.MechAttenuation = (double)m_Variables[NameStrings.MechAttenuation].Value;
                    m_IQAcqHandler.PreAmpMode = (PreAmpMode)m_Variables[NameStrings.PreAmpMode].Value;
                    RFInputPowerRange.PeakPower[0] = m_PeakPower;
                    m_IQAcqHandler.UpdateRFPowerRange(RFInputPowerRange);
                    IsSigSweep = true;
                    CalcSlotPower();
                    CalcBurstResults();
                    OutputResults();
                    if (!m_Aborted)
                    {
                        SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    }
                }
            }
        }

        private void ConvertToMagSqr(ArraySegmentFloat iqTrace, ref ArraySegmentFloat magSqrTrace)
        {
            AssertUtil.DebugAssert(Name, iqTrace.Length % 2 == 0,
                                   string.Format("Input iqTrace's length {0} shall be multiple of 2", iqTrace.Length));
            // One output point per I/Q pair: a 2N-float input yields N points.
            int _Len = iqTrace.Length / 2;
            if (magSqrTrace.Length != _Len)
            {
                magSqrTrace.Resize(_Len);
            }

            for (int i = 0; i < _Len; i++)
            {
                double _I = iqTrace[2 * i];
                double _Q = iqTrace[2 * i + 1];
                // An exact zero sample is replaced before squaring: by the next sample at the
                // start, by the previous one at the end, and otherwise by the mean of both
                // neighbours. With neighbours (1, 2) and (3, 4), a zero becomes (2, 3) and the
                // output is 13.
                if (_I == 0d && _Q == 0d)
                {
                    if (i == 0)
                    {
                        _I = iqTrace[2 * i + 2];
                        _Q = iqTrace[2 * i + 3];
                    }
                    else if (i == _Len - 1)
                    {
                        _I = iqTrace[2 * i - 2];
                        _Q = iqTrace[2 * i - 1];
                    }
                    else
                    {
                        _I = (iqTrace[2 * i - 2] + iqTrace[2 * i + 2]) / 2.0f;
                        _Q = (iqTrace[2 * i - 1] + iqTrace[2 * i + 3]) / 2.0f;
                    }
                }
                magSqrTrace[i] = (float)(_I * _I + _Q * _Q);
            }
        }	//ConvertToMagSqr(...)

        private void CopyArray(ArraySegmentFloat src, int start, int length, ref ArraySegmentFloat dst)
        {
            // Copies at most what remains after start. From a 1000-point source with start 900 and
            // length 200, 100 points are copied and dst is resized to 100.
            int _Length = (int)Math.Min(length, src.Length - start);
            if (dst.Length != _Length)
            {
                dst.Resize(_Length);
            }

            for(int i = 0; i < _Length; i++)
            {
                dst[i] = src[start + i];
            }
        }

        /// <summary>
        /// Decimate and keep the minimum and maximum of the points.
        /// </summary>
        /// <param name="srcMagSqr">The source series of magSqr to be decimated. Input.</param>
        /// <param name="dstMagSqr">The decimated series of magSqr. Output.</param>
        /// <param name="newNumOfPoints">The number of points for dstMagSqr series. Input output both.
        /// After calculation, it shows the true number of points of the decimated series.</param>
        /// <returns>the factor of decimation.</returns>
        private double DecimateByPreservingMinMax(ArraySegmentFloat srcMagSqr, ref ArraySegmentFloat dstMagSqr, ref int newNumOfPoints)
        {
            // Returns 1 without touching dstMagSqr or newNumOfPoints when there is nothing to
            // decimate or fewer than two points are requested; dstMagSqr then keeps its previous
            // contents.
            if (null == srcMagSqr)
            {
                return 1;
            }
            if (2 > srcMagSqr.Length)
            {
                return 1;
            }

            if (2 > newNumOfPoints)
            {
                return 1;
            }

            int _InputLength = srcMagSqr.Length;
            double _OneInNOut = _InputLength / (double)newNumOfPoints;
            // With enough output points, the source is copied unchanged and newNumOfPoints becomes
            // the source length. The returned ratio is then at most 1, so OutputResults keeps the
            // actual sample interval.
            if (newNumOfPoints >= _InputLength)
            {
                newNumOfPoints = _InputLength;
                if (dstMagSqr.Length != newNumOfPoints)
                {
                    dstMagSqr.Resize(newNumOfPoints);
                }

                for (int i = 0; i < newNumOfPoints; ++i)
                {
                    dstMagSqr[i] = srcMagSqr[i];
                }

                return _OneInNOut;
            }

            /* if full scale is too large to display, then recompute the number of points. */
            if (0 != newNumOfPoints % 2)
            {
                // Each source range yields a min and a max, so the count is rounded up to even.
                // The ratio was computed before this rounding.
                newNumOfPoints = (newNumOfPoints + 1);
            }

            if (dstMagSqr.Length != newNumOfPoints)
            {
                dstMagSqr.Resize(newNumOfPoints);
            }

            // Pair i covers source indices from ceil(2 * ratio * i) up to ceil(2 * ratio * (i +
            // 1)). With 10000 points and 2000 requested, the ratio is 5 and pair i covers 10i to
            // 10i + 9. With 1999 requested, the ratio is about 5.0025 and 2000 points are
            // produced; the last range runs 9995 to 10005, and indices past the end are skipped by
            // the length check.
            for (int i = 0; i < newNumOfPoints / 2; ++i)
            {
                //Identify the beginning and end of source samples corresponding to one dst point.
                int _StartOfRange = (int)Math.Ceiling(_OneInNOut* 2 * (i));
                int _EndOfRange = (int)Math.Ceiling(_OneInNOut* 2 * (i + 1));

                float _Max = 0;
                float _Min = 0;
                int _MaxLoc = 0, _MinLoc = 0;
                for (int j = _StartOfRange; j < _EndOfRange; ++j)
                {
                    // The first index of a range is read without the length check and seeds both
                    // extremes.
                    if (j == _StartOfRange)
                    {
                        _Max = srcMagSqr[j];
                        _Min = srcMagSqr[j];
                        _MaxLoc = j;
                        _MinLoc = j;
                        continue;
                    }
                    if (j < srcMagSqr.Length)
                    {
                        if (_Max < srcMagSqr[j])
                        {
                            _Max = srcMagSqr[j];
                            _MaxLoc = j;
                        }
                        if (_Min > srcMagSqr[j])
                        {
                            _Min = srcMagSqr[j];
                            _MinLoc = j;
                        }
                    }
                }

                // The two values are written in the order they occur in the source, so a falling
                // range shows max then min and the trace keeps its shape. When both locations are
                // equal, max comes first.
                if(_MinLoc < _MaxLoc)
                {
                    dstMagSqr[2 * i + 0] = _Min;
                    dstMagSqr[2 * i + 1] = _Max;
                }
                else
                {
                    dstMagSqr[2 * i + 0] = _Max;
                    dstMagSqr[2 * i + 1] = _Min;
                }
            }
            return _OneInNOut;
        }	//DecimateByPreservingMinMax(...)

        /// <summary>
        /// Find burst slots in the magSqr data.
        /// </summary>
        /// <param name="entireCaptureTime">The duration of the magsqr trace</param>
        /// <param name="expectStartArray">The expected start time for each slot in the magSqr data</param>
        /// <param name="expectWidthArray">The expected width for each slot in the magSqr data</param>
        /// <param name="slotFound">Whether at least one slot is found</param>
        /// <param name="numOfSlotsFound">The number of slots found</param>
        private void FindSlot(double entireCaptureTime, double[] expectStartArray, double[] expectWidthArray, out bool slotFound, out int numOfSlotsFound)
        {
            int _Length;
            // The constants below count units of 7.8125E-7 s. A found width may fall 24 units
            // (18.75 us) short of the expected width or exceed it by 12 units (9.375 us). For
            // non-burst triggers the start must lie within 16 units (12.5 us) of the expected
            // start, and the search begins 8 units (6.25 us) early.
            const double sampleInterval = 7.8125E-7;
            const double preDetectMarginLevelTime = 8;
            const double minMarginLevelTime = 24;
            const double maxMarginLevelTime = 12;
            slotFound = SlotFound;//When SlotFound is true, there is no need to recalculate m_slotStartPoint[] and m_slotWidthPoint[], avoid zoom.

            // No slot is reported for an empty trace, for expected arrays that do not hold nine
            // entries, or when the capture ends before slot 8's expected end.
            if (0 == m_rawMagSqrData.Length)
            {
                slotFound = false;
                numOfSlotsFound = 0;
                return;
            }

            _Length = m_rawMagSqrData.Length;

            if (9 != expectStartArray.Length || 9 != expectWidthArray.Length)
            {
                slotFound = false;
                numOfSlotsFound = 0;
                return;
            }

            if (entireCaptureTime < expectStartArray[8] + expectWidthArray[8])
            {
                slotFound = false;
                numOfSlotsFound = 0;
                return;
            }

            //Instantaneous power is so low that we dare not trigger anyway.
            double _MaxPwr = 0;
            for(int i = 0; i < _Length; i++)
            {
                if(_MaxPwr < m_rawMagSqrData[i])
                {
                    _MaxPwr = m_rawMagSqrData[i];
                }
            }

            // The peak magnitude squared is converted to dBm with LIMIT_LEVEL as the floor, then
            // compared with NoiseFloor.
            _MaxPwr = m_slopeMop.magSqTodBm(_MaxPwr, LIMIT_LEVEL);

            if (_MaxPwr < NoiseFloor)
            {
                slotFound = false;
                numOfSlotsFound = 0;
                return;
            }

            // A peak at or below -20 dBm uses an absolute threshold of -48; above that, the
            // detector runs in DBDownMax mode with level -20. A -30 dBm peak therefore searches at
            // -48, while a -10 dBm peak uses the relative setting.
            if(-20 >= _MaxPwr)
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.Absolute;
                m_burstSearchMop.AbsLevel = -48;
            }
            else
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.DBDownMax;
                m_burstSearchMop.Level = -20;
            }

            // RFBurst, Video and ProtocolEvent triggers search a single slot starting at
            // StartSlot; other triggers search all nine slots in turn.
            int _SlotNum;
            if((TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.RFBurst
                || (TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.Video
                || (TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.ProtocolEvent)
            {
                _SlotNum = 1;
            }
            else
            {
                _SlotNum = 9;
            }
            int _MarginPoint = Convert.ToInt32(DisplayMarginTime / m_IQAcqHandler.SampleInterval);
            int _HeadMarginPoint = Convert.ToInt32(ExtraHeadingCaptureTime / m_IQAcqHandler.SampleInterval);

            bool[] _SlotActive = new bool[9];
            double[] _SlotStartTimes = new double[9];
            double[] _SlotWidthTimes = new double[9];

            numOfSlotsFound = 0;
            double _MinWidthTime;
            double _MaxWidthTime;

            // Margin plus heading in samples. Given the negative trigger delay from
            // SetupPreTrigger, this is about where the trigger lands in the capture.
            int _StartPt = _MarginPoint + _HeadMarginPoint;
            for (int k = 0; k < 9; k++)
            {
                _SlotActive[k] = false;
            }

            for (int i = StartSlot; i < StartSlot + _SlotNum; i++)
            {
                int _ExpStart, _ExpWidth, _ExpMinStart, _ExpMaxStart;

                // For RFBurst or Video, the burst is expected at the trigger point, the search
                // starts at sample 0, and the width limits come from StartSlot's expected width.
                if ((TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.RFBurst
                    || (TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.Video)
                {
                    _ExpStart = _StartPt;
                    _ExpWidth = Convert.ToInt32(expectStartArray[StartSlot] / m_IQAcqHandler.SampleInterval);
                    _ExpMinStart = _ExpStart - Convert.ToInt32(sampleInterval * 16 / m_IQAcqHandler.SampleInterval);
                    _ExpMaxStart = _ExpStart + Convert.ToInt32(sampleInterval * 16 / m_IQAcqHandler.SampleInterval);

                    _MinWidthTime = expectWidthArray[StartSlot] - sampleInterval * minMarginLevelTime;
                    _MaxWidthTime = expectWidthArray[StartSlot] + sampleInterval * maxMarginLevelTime;
                    m_burstSearchMop.Offset = 0;
                }
                else
                {
                    // For other triggers, slot i % 9 is expected at _StartPt plus its expected
                    // start time, and the search begins 8 units before that.
                    _ExpStart = _StartPt + Convert.ToInt32(expectStartArray[i % 9] / m_IQAcqHandler.SampleInterval);
                    _ExpWidth = Convert.ToInt32(expectWidthArray[i % 9] / m_IQAcqHandler.SampleInterval);
                    _ExpMinStart = _ExpStart - Convert.ToInt32(sampleInterval * 16 / m_IQAcqHandler.SampleInterval);
                    _ExpMaxStart = _ExpStart + Convert.ToInt32(sampleInterval * 16 / m_IQAcqHandler.SampleInterval);

                    _MinWidthTime = expectWidthArray[i % 9] - sampleInterval * minMarginLevelTime;
                    _MaxWidthTime = expectWidthArray[i % 9] + sampleInterval * maxMarginLevelTime;

                    m_burstSearchMop.Offset = _ExpStart - Convert.ToInt32(sampleInterval * preDetectMarginLevelTime / m_IQAcqHandler.SampleInterval);
                }
                // Settings shared by every slot. MinOn and MaxOn are in seconds, while R_start and
                // R_width come back in samples and are scaled by the sample interval for the
                // checks below.
                m_burstSearchMop.TrigDelta = 3;
                m_burstSearchMop.EdgeTime = 10E-6;  //10us
                m_burstSearchMop.MinOn = _MinWidthTime;
                m_burstSearchMop.MaxOn = _MaxWidthTime;
                m_burstSearchMop.NoiseFloor = NoiseFloor;
                m_burstSearchMop.Attempts = 9;
                m_burstSearchMop.operateTDSCDMA(m_rawMagSqrData, entireCaptureTime);

                // A failed search, or a burst outside the width or start limits, leaves the slot
                // inactive and moves on to the next slot.
                if (BurstSearchMop.ErrorTypeEnum.BurstFound != m_burstSearchMop.R_error)
                {
                    _SlotActive[i % _SlotNum] = false;
                    continue;
                }//if

                bool _IsSlotMatch = true;
                // Burst triggers only require the start to lie past the display margin. Other
                // triggers must also start within 16 units of the expected start.
                if ((TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.RFBurst
                    || (TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.Video)
                {
                    if (m_burstSearchMop.R_width * m_IQAcqHandler.SampleInterval < _MinWidthTime
                        || m_burstSearchMop.R_width * m_IQAcqHandler.SampleInterval > _MaxWidthTime
                        || m_burstSearchMop.R_start < _MarginPoint)
                    {
                        _IsSlotMatch = false;
                    }
                }
                else if (m_burstSearchMop.R_width * m_IQAcqHandler.SampleInterval < _MinWidthTime
                         || m_burstSearchMop.R_width * m_IQAcqHandler.SampleInterval > _MaxWidthTime
                         || m_burstSearchMop.R_start < _ExpMinStart
                         || m_burstSearchMop.R_start > _ExpMaxStart)
                {
                    _IsSlotMatch = false;
                }
                if (!_IsSlotMatch)
                {
                    _SlotActive[i % _SlotNum] = false;
                    continue;
                }//if

                // For burst triggers, StartSlot is marked active and the burst's position is
                // stored. On the first capture of a fresh average, all nine slots are placed at
                // their expected offsets shifted so StartSlot lands on the burst, and StartSlot
                // then takes the measured start and width. With the burst at sample 1000 and
                // StartSlot expected at 600 samples, every slot moves by 400.
                if ((TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.RFBurst
                    || (TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.Video)
                {
                    _SlotActive[StartSlot] = true;
                    m_rfBurstStartPt = m_burstSearchMop.R_start;
                    m_rfBurstWidthPt = m_burstSearchMop.R_width;
                    if (IsSigSweep && AverageCount == 0)
                    {
                        for (int k = 0; k < 9; k++)
                        {
                            _SlotStartTimes[k] = expectStartArray[k];
                            _SlotWidthTimes[k] = expectWidthArray[k];
                            m_slotStartPoint[k] = Convert.ToInt32(expectStartArray[k] / m_IQAcqHandler.SampleInterval);
                            m_slotWidthPoint[k] = Convert.ToInt32(expectWidthArray[k] / m_IQAcqHandler.SampleInterval);
                        }

                        _StartPt = m_burstSearchMop.R_start - Convert.ToInt32(expectStartArray[i % 9] / m_IQAcqHandler.SampleInterval);
                        for (int k = 0; k < 9; k++)
                        {
                            _SlotStartTimes[k % 9] += _StartPt * m_IQAcqHandler.SampleInterval;
                            m_slotStartPoint[k % 9] += _StartPt;
                        }

                        m_slotStartPoint[StartSlot] = m_rfBurstStartPt;
                        _SlotStartTimes[StartSlot] = m_rfBurstStartPt * m_IQAcqHandler.SampleInterval;
                        m_slotWidthPoint[StartSlot] = m_rfBurstWidthPt;
                        _SlotWidthTimes[StartSlot] = m_rfBurstWidthPt * m_IQAcqHandler.SampleInterval;
                    }
                    ++numOfSlotsFound;
                }
                else
                {
                    // For other triggers, the first slot found places all nine slots at expected
                    // offsets shifted onto it. Each found slot then overwrites its own entry with
                    // the measured start and width. ProtocolEvent searches one slot but stores it
                    // at i % 9.
                    if (0 == numOfSlotsFound)
                    {
                        for (int k = 0; k < 9; k++)
                        {
                            _SlotStartTimes[k] = expectStartArray[k];
                            _SlotWidthTimes[k] = expectWidthArray[k];

                            m_slotStartPoint[k] = Convert.ToInt32(expectStartArray[k] / m_IQAcqHandler.SampleInterval);
                            m_slotWidthPoint[k] = Convert.ToInt32(expectWidthArray[k] / m_IQAcqHandler.SampleInterval);
                        }

                        _StartPt = m_burstSearchMop.R_start - Convert.ToInt32(expectStartArray[i % 9] / m_IQAcqHandler.SampleInterval);
                        for (int k = 0; k < 9; k++)
                        {
                            _SlotStartTimes[k % 9] += _StartPt * m_IQAcqHandler.SampleInterval;
                            m_slotStartPoint[k % 9] += _StartPt;
                        }
                    }//if
                    int _TmpSlotNum = _SlotNum;
                    if ((TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.ProtocolEvent)
                    {
                        _TmpSlotNum = 9;
                    }
                    _SlotActive[i % _TmpSlotNum] = true;
                    m_slotStartPoint[i % _TmpSlotNum] = m_burstSearchMop.R_start;
                    m_slotWidthPoint[i % _TmpSlotNum] = m_burstSearchMop.R_width;

                    _SlotStartTimes[i % _TmpSlotNum] = m_burstSearchMop.R_start * m_IQAcqHandler.SampleInterval;
                    _SlotWidthTimes[i % _TmpSlotNum] = m_burstSearchMop.R_width * m_IQAcqHandler.SampleInterval;
                    ++numOfSlotsFound;
                }
            }//for

            // Only the first capture of a fresh average publishes the slot arrays and may change
            // slotFound. Otherwise those arrays and SlotFound are left as they were, although
            // numOfSlotsFound still counts this capture's hits.
            if (IsSigSweep && AverageCount == 0)
            {
                if (numOfSlotsFound > 0)
                {
                    slotFound = true;
                    SlotActiveState = _SlotActive;
                    SlotStartTime = _SlotStartTimes;
                    SlotWidthTime = _SlotWidthTimes;
                }
                else
                {
                    slotFound = false;
                }
            }
        }	//FindSlot(...)

        /// <summary>
        /// Save IQ data.
        /// </summary>
        private void SaveIQData()
        {
            // The point count comes from the handler's actual acquisition, and m_iqAcqData is
            // sized to two floats per point.
            int _Length = m_IQAcqHandler.ActualAcquisitionPoints;
            if (m_iqAcqData.Length != 2 * _Length)
            {
                m_iqAcqData.Resize(2 * _Length);
            }

            // The filter path copies the differentiated samples. The other path applies the
            // Gaussian gain correction unless the RRC flag is set. Either way m_rawMagSqrData is
            // rebuilt last, so FindSlot sees the processed samples.
            if (!IoUtils.HwRxCFreqAndPwrRangeSettable() && m_dif_applyed)
            {
                ApplyDifFilter();
                for (int i = 0; i < _Length; i++)
                {
                    m_iqAcqData[2 * i + 0] = m_DifFilteredIqAcqData[2 * i + 0];
                    m_iqAcqData[2 * i + 1] = m_DifFilteredIqAcqData[2 * i + 1];
                }
            }
            else
            {
                if (!(bool) m_Variables[NameStrings.RRCFilterIsUsed].Value)
                {
                    for (int i = 0; i < _Length; i++)
                    {
                        m_iqAcqData[2*i + 0]
                            = m_IQAcqHandler.DataFloat[2*i + 0]*GUSSIAN_FILTER_FIX;
                        m_iqAcqData[2*i + 1]
                            = m_IQAcqHandler.DataFloat[2*i + 1]*GUSSIAN_FILTER_FIX;
                    }
                }
                else
                {
                    for (int i = 0; i < _Length; i++)
                    {
                        m_iqAcqData[2 * i + 0] = m_IQAcqHandler.DataFloat[2 * i + 0];
                        m_iqAcqData[2 * i + 1] = m_IQAcqHandler.DataFloat[2 * i + 1];
                    }
                }
            }
            ConvertToMagSqr(m_iqAcqData, ref m_rawMagSqrData);
        }	//SaveIQData(...)

        private void ApplyDifFilter()
        {
            // The state length is twice the coefficient count minus one; with 41 coefficients that
            // is 81 complex points, the DIF_FILTER_LENGTH span.
            int _StateLen = m_dspV_dif.Points * 2 - 1;
            const int _InputExtRatio = 0;
            int _InputExtBgn = 0;
            int _DataIdx = 0;
            int _FilterBgn = 0;
            int _Len;

            m_dspV_state.IsComplex = true;
            m_dspV_state.Points = _StateLen;
            for (_InputExtBgn = 0; _InputExtBgn < _StateLen; _InputExtBgn += _InputExtRatio + 1)
            {
                float _Tmp = m_IQAcqHandler.DataFloat[_DataIdx++];
                m_dspV_state.ArraySegmentFloat[_FilterBgn++] = _Tmp;
                _Tmp = m_IQAcqHandler.DataFloat[_DataIdx++];
                m_dspV_state.ArraySegmentFloat[_FilterBgn++] = _Tmp;
            }
            m_dspV_state.Points = _InputExtBgn;

            _Len = m_IQAcqHandler.ActualAcquisitionPoints - _StateLen;
            m_dspV_meas.Points = _Len;
            _FilterBgn = 0;
            for (_InputExtBgn = 0; _InputExtBgn < _Len; _InputExtBgn += _InputExtRatio + 1)
            {
                float _Tmp = m_IQAcqHandler.DataFloat[_DataIdx++];
                m_dspV_meas.ArraySegmentFloat[_FilterBgn++] = _Tmp;
                _Tmp = m_IQAcqHandler.DataFloat[_DataIdx++];
                m_dspV_meas.ArraySegmentFloat[_FilterBgn++] = _Tmp;
            }
            // m_dspV_result was given m_DifFilteredIqAcqData in InitializeDspVectors. SaveIQData
            // reads the filtered interleaved I/Q from that segment after this call, sized to
            // Points * 2 floats.
            m_dspV_result.DigFilter_SymFir(m_dspV_meas, m_dspV_dif, true, false, m_dspV_state);
            m_dspV_result.ArraySegmentFloat.Resize(m_dspV_result.Points * 2);
        }

        /// <summary>
        /// Combine the measured data into the averaged traces.
        /// </summary>
        private void CombineSweeps()
        {
            const double absMarginLevelTime = 0.005;
            // This margin is 5 ms in samples, separate from the display margin; at a 1E-7 s
            // interval it is 50000 points.
            int _MarginPoint = Convert.ToInt32(absMarginLevelTime / m_IQAcqHandler.SampleInterval);
            int _StartPt;
            int _Endpt;
            int _Index;

            // On the first capture of a fresh average, both combined buffers are sized to this
            // capture and zeroed, so the running average starts from zero with weight 0.
            if (IsSigSweep && AverageCount == 0)
            {
                if (m_combinedIqAcqDataAvg.Length != 2 * m_IQAcqHandler.ActualAcquisitionPoints)
                {
                    m_combinedIqAcqDataAvg.Resize(2 * m_IQAcqHandler.ActualAcquisitionPoints);
                }

                if (m_combinedMagSqrDataAvg.Length != m_IQAcqHandler.ActualAcquisitionPoints)
                {
                    m_combinedMagSqrDataAvg.Resize(m_IQAcqHandler.ActualAcquisitionPoints);
                }

                for (_Index = 0; _Index < m_IQAcqHandler.ActualAcquisitionPoints; _Index++)
                {
                    m_combinedIqAcqDataAvg[2 * _Index + 0] = 0.0f;
                    m_combinedIqAcqDataAvg[2 * _Index + 1] = 0.0f;
                    m_combinedMagSqrDataAvg[_Index] = 0.0f;
                }
            }

            // Burst triggers align on the burst. The first capture copies the burst from
            // m_rfBurstStartPt into StartSlot's position. The second copies everything when
            // StartSlot is inactive, and otherwise the samples before and after the burst, so both
            // captures share one layout.
            if ((TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.RFBurst
                || (TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.Video)
            {
                if (IsSigSweep)
                {
                    if (SlotActiveState[StartSlot])
                    {
                        for (_Index = 0; _Index < m_slotWidthPoint[StartSlot]; _Index++)
                        {
                            m_combinedIqAcqDataAvg[m_slotStartPoint[StartSlot] * 2 + _Index * 2 + 0]
                                = m_iqAcqData[m_rfBurstStartPt * 2 + _Index * 2 + 0];
                            m_combinedIqAcqDataAvg[m_slotStartPoint[StartSlot] * 2 + _Index * 2 + 1]
                                = m_iqAcqData[m_rfBurstStartPt * 2 + _Index * 2 + 1];

                            m_combinedMagSqrDataAvg[m_slotStartPoint[StartSlot] + _Index]
                                = (m_combinedMagSqrDataAvg[m_slotStartPoint[StartSlot] + _Index] * AverageCount
                                   + m_rawMagSqrData[m_rfBurstStartPt + _Index]) / (AverageCount + 1);
                        }
                    }
                }
                else
                {
                    if (!SlotActiveState[StartSlot])
                    {
                        for (_Index = 0; _Index < m_IQAcqHandler.ActualAcquisitionPoints; _Index++)
                        {
                            m_combinedIqAcqDataAvg[_Index * 2 + 0] = m_iqAcqData[_Index * 2 + 0];
                            m_combinedIqAcqDataAvg[_Index * 2 + 1] = m_iqAcqData[_Index * 2 + 1];

                            m_combinedMagSqrDataAvg[_Index] = (m_combinedMagSqrDataAvg[_Index] * AverageCount + m_rawMagSqrData[_Index]) / (AverageCount + 1);
                        }
                    }
                    else
                    {
                        // The copy walks backwards from the burst start. Stopping at the smaller
                        // of the two start points keeps both indices at 1 or above.
                        _StartPt = 0;
                        _Endpt = m_slotStartPoint[StartSlot] < m_rfBurstStartPt ? m_slotStartPoint[StartSlot] : m_rfBurstStartPt;
                        for (_Index = _StartPt; _Index < _Endpt; _Index++)
                        {
                            m_combinedIqAcqDataAvg[m_slotStartPoint[StartSlot] * 2 - _Index * 2 + 0]
                                = m_iqAcqData[m_rfBurstStartPt * 2 - _Index * 2 + 0];
                            m_combinedIqAcqDataAvg[m_slotStartPoint[StartSlot] * 2 - _Index * 2 + 1]
                                = m_iqAcqData[m_rfBurstStartPt * 2 - _Index * 2 + 1];

                            m_combinedMagSqrDataAvg[m_slotStartPoint[StartSlot] - _Index]
                                = (m_combinedMagSqrDataAvg[m_slotStartPoint[StartSlot] - _Index] * AverageCount
                                   + m_rawMagSqrData[m_rfBurstStartPt - _Index]) / (AverageCount + 1);
                        }

                        // After the burst, the copy length is taken from the later of the two
                        // positions and ends 100 points short of the capture's end, so both
                        // indices stay inside it.
                        _StartPt = (m_slotStartPoint[StartSlot] > m_rfBurstStartPt)
                                        ? m_slotStartPoint[StartSlot] + m_slotWidthPoint[StartSlot]
                                        : m_rfBurstStartPt + m_slotWidthPoint[StartSlot];
                        _Endpt = m_IQAcqHandler.ActualAcquisitionPoints - 100;

                        for (_Index = 0; _Index < _Endpt - _StartPt; _Index++)
                        {
                            m_combinedIqAcqDataAvg[(m_slotStartPoint[StartSlot] + m_slotWidthPoint[StartSlot]) * 2 + _Index * 2 + 0]
                                = m_iqAcqData[(m_rfBurstStartPt + m_rfBurstWidthPt) * 2 + _Index * 2 + 0];
                            m_combinedIqAcqDataAvg[(m_slotStartPoint[StartSlot] + m_slotWidthPoint[StartSlot]) * 2 + _Index * 2 + 1]
                                = m_iqAcqData[(m_rfBurstStartPt + m_rfBurstWidthPt) * 2 + _Index * 2 + 1];

                            m_combinedMagSqrDataAvg[m_slotStartPoint[StartSlot] + m_slotWidthPoint[StartSlot] + _Index]
                                = (m_combinedMagSqrDataAvg[m_slotStartPoint[StartSlot] + m_slotWidthPoint[StartSlot] + _Index] * AverageCount
                                   + m_rawMagSqrData[m_rfBurstStartPt + m_rfBurstWidthPt + _Index]) / (AverageCount + 1);
                        }
                    }
                }
            }
            else
            {
                // For other triggers, the first capture copies every active slot. When the slot
                // before StartSlot is active, it also copies from sample 0 up to 5 ms before that
                // slot's end; when StartSlot is active, it copies from 5 ms after its start to the
                // end.
                if (IsSigSweep)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        if (SlotActiveState[i])
                        {
                            for (_Index = 0; _Index < m_slotWidthPoint[i]; _Index++)
                            {
                                m_combinedIqAcqDataAvg[m_slotStartPoint[i] * 2 + _Index * 2 + 0]
                                    = m_iqAcqData[m_slotStartPoint[i] * 2 + _Index * 2 + 0];
                                m_combinedIqAcqDataAvg[m_slotStartPoint[i] * 2 + _Index * 2 + 1]
                                    = m_iqAcqData[m_slotStartPoint[i] * 2 + _Index * 2 + 1];

                                m_combinedMagSqrDataAvg[m_slotStartPoint[i] + _Index]
                                    = (m_combinedMagSqrDataAvg[m_slotStartPoint[i] + _Index] * AverageCount
                                       + m_rawMagSqrData[m_slotStartPoint[i] + _Index]) / (AverageCount + 1);
                            }
                        }
                    }

                    if (SlotActiveState[(StartSlot + 9 - 1) % 9])
                    {
                        _StartPt = 0;
                        _Endpt = m_slotStartPoint[(StartSlot + 9 - 1) % 9] + m_slotWidthPoint[(StartSlot + 9 - 1) % 9] - _MarginPoint;

                        for (_Index = _StartPt; _Index < _Endpt; _Index++)
                        {
                            m_combinedIqAcqDataAvg[_Index * 2 + 0] = m_iqAcqData[_Index * 2 + 0];
                            m_combinedIqAcqDataAvg[_Index * 2 + 1] = m_iqAcqData[_Index * 2 + 1];

                            m_combinedMagSqrDataAvg[_Index]
                                = (m_combinedMagSqrDataAvg[_Index] * AverageCount + m_rawMagSqrData[_Index]) / (AverageCount + 1);
                        }
                    }

                    if (SlotActiveState[StartSlot])
                    {
                        _StartPt = m_slotStartPoint[StartSlot] + _MarginPoint;
                        _Endpt = m_IQAcqHandler.ActualAcquisitionPoints;

                        for (_Index = _StartPt; _Index < _Endpt; _Index++)
                        {
                            m_combinedIqAcqDataAvg[_Index * 2 + 0] = m_iqAcqData[_Index * 2 + 0];
                            m_combinedIqAcqDataAvg[_Index * 2 + 1] = m_iqAcqData[_Index * 2 + 1];

                            m_combinedMagSqrDataAvg[_Index]
                                = (m_combinedMagSqrDataAvg[_Index] * AverageCount + m_rawMagSqrData[_Index]) / (AverageCount + 1);
                        }
                    }   //if ... else...
                }
                else
                {
                    // The second capture fills inactive slots and the gaps between each slot's end
                    // and the next slot's start. A gap whose next slot starts earlier is skipped
                    // by its loop.
                    for (int i = 0; i < 9; i++)
                    {
                        if (!SlotActiveState[i])
                        {
                            for (_Index = 0; _Index < m_slotWidthPoint[i]; _Index++)
                            {
                                m_combinedIqAcqDataAvg[m_slotStartPoint[i] * 2 + _Index * 2 + 0]
                                    = m_iqAcqData[m_slotStartPoint[i] * 2 + _Index * 2 + 0];
                                m_combinedIqAcqDataAvg[m_slotStartPoint[i] * 2 + _Index * 2 + 1] = m_iqAcqData[m_slotStartPoint[i] * 2 + _Index * 2 + 1];

                                m_combinedMagSqrDataAvg[m_slotStartPoint[i] + _Index]
                                    = (m_combinedMagSqrDataAvg[m_slotStartPoint[i] + _Index] * AverageCount + m_rawMagSqrData[m_slotStartPoint[i] + _Index]) / (AverageCount + 1);
                            }
                        }
                    }

                    for (int i = StartSlot; i < StartSlot + 9; i++)
                    {
                        _Index = m_slotStartPoint[i % 9] + m_slotWidthPoint[i % 9];
                        for (; _Index < m_slotStartPoint[(i + 1) % 9]; _Index++)
                        {
                            m_combinedIqAcqDataAvg[_Index * 2 + 0] = m_iqAcqData[_Index * 2 + 0];
                            m_combinedIqAcqDataAvg[_Index * 2 + 1] = m_iqAcqData[_Index * 2 + 1];

                            m_combinedMagSqrDataAvg[_Index]
                                = (m_combinedMagSqrDataAvg[_Index] * AverageCount + m_rawMagSqrData[_Index]) / (AverageCount + 1);
                        }
                    }

                    // The region before StartSlot starts 5 ms before the end of the preceding slot
                    // when that slot is active, and at sample 0 otherwise.
                    if (SlotActiveState[(StartSlot + 9 - 1) % 9])
                    {
                        _StartPt = m_slotStartPoint[(StartSlot + 9 - 1) % 9] + m_slotWidthPoint[(StartSlot + 9 - 1) % 9]
                                   - _MarginPoint;
                        _Endpt = m_slotStartPoint[StartSlot];

                        for (_Index = _StartPt; _Index < _Endpt; _Index++)
                        {
                            m_combinedIqAcqDataAvg[_Index * 2 + 0] = m_iqAcqData[_Index * 2 + 0];
                            m_combinedIqAcqDataAvg[_Index * 2 + 1] = m_iqAcqData[_Index * 2 + 1];

                            m_combinedMagSqrDataAvg[_Index]
                                = (m_combinedMagSqrDataAvg[_Index] * AverageCount + m_rawMagSqrData[_Index]) / (AverageCount + 1);
                        }
                    }
                    else
                    {
                        _StartPt = 0;
                        _Endpt = m_slotStartPoint[StartSlot];

                        for (_Index = _StartPt; _Index < _Endpt; _Index++)
                        {
                            m_combinedIqAcqDataAvg[_Index * 2 + 0] = m_iqAcqData[_Index * 2 + 0];
                            m_combinedIqAcqDataAvg[_Index * 2 + 1] = m_iqAcqData[_Index * 2 + 1];

                            m_combinedMagSqrDataAvg[_Index]
                                = (m_combinedMagSqrDataAvg[_Index] * AverageCount + m_rawMagSqrData[_Index]) / (AverageCount + 1);
                        }
                    }

                    // The region after the preceding slot's end runs up to 5 ms past StartSlot's
                    // start when StartSlot is active, and otherwise to the end of the capture.
                    if (SlotActiveState[StartSlot])
                    {
                        _StartPt = m_slotStartPoint[(StartSlot + 9 - 1) % 9] + m_slotWidthPoint[(StartSlot + 9 - 1) % 9];
                        _Endpt = m_slotStartPoint[StartSlot] + _MarginPoint;

                        for (_Index = _StartPt; _Index < _Endpt; _Index++)
                        {
                            m_combinedIqAcqDataAvg[_Index * 2 + 0] = m_iqAcqData[_Index * 2 + 0];
                            m_combinedIqAcqDataAvg[_Index * 2 + 1] = m_iqAcqData[_Index * 2 + 1];

                            m_combinedMagSqrDataAvg[_Index]
                                = (m_combinedMagSqrDataAvg[_Index] * AverageCount + m_rawMagSqrData[_Index]) / (AverageCount + 1);
                        }
                    }
                    else
                    {
                        _StartPt = m_slotStartPoint[(StartSlot + 9 - 1) % 9] + m_slotWidthPoint[(StartSlot + 9 - 1) % 9];
                        _Endpt = m_IQAcqHandler.ActualAcquisitionPoints;

                        for (_Index = _StartPt; _Index < _Endpt; _Index++)
                        {
                            m_combinedIqAcqDataAvg[_Index * 2 + 0] = m_iqAcqData[_Index * 2 + 0];
                            m_combinedIqAcqDataAvg[_Index * 2 + 1] = m_iqAcqData[_Index * 2 + 1];

                            m_combinedMagSqrDataAvg[_Index]
                                = (m_combinedMagSqrDataAvg[_Index] * AverageCount + m_rawMagSqrData[_Index]) / (AverageCount + 1);
                        }
                    }
                }//if ... else ...
            }
        }	//CombineSweeps(...)

        /// <summary>
        /// Calculate slot power
        /// </summary>
        private void CalcSlotPower()
        {
            double[] _SlotPower = new double[9];
            double _MagSqSum = 0.0;

            // Each active slot's power is the mean of the averaged magnitude squared over its
            // span, converted to dBm with the input's volts-squared factor and the LIMIT_LEVEL
            // floor. Inactive slots get -999.
            double _VoltSq2dBm = ActiveInput.GetVoltsSqToDbm();

            for (int j = 0; j < 9; j++)
            {
                if (SlotActiveState[j])
                {
                    _MagSqSum = 0.0;

                    int _Start = m_slotStartPoint[j];
                    int _End = m_slotStartPoint[j] + m_slotWidthPoint[j];
                    for (int i = _Start; i < _End; ++i)
                    {
                        _MagSqSum += m_combinedMagSqrDataAvg[i];
                    }
                    _SlotPower[j] = m_slopeMop.magSqTodBm(_MagSqSum / m_slotWidthPoint[j], LIMIT_LEVEL, _VoltSq2dBm);
                }
                else
                {
                    _SlotPower[j] = -999;
                }
            }
            SlotPower = _SlotPower;

            /* Calculate mean power */
            _MagSqSum = 0.0;
            // Mean power weights each slot by its width: total magnitude squared over the active
            // slots in range, divided by their total width. Widths 100 and 300 with means 1 and 2
            // give (100 + 600) / 400 = 1.75 before conversion. It is reassigned on each pass, so
            // the last assignment covers the whole range; with no active slot it is -999.
            int _WdthSum = 0;
            for (int i = StartSlot; i < StartSlot + SlotNum; i++)
            {
                if (SlotActiveState[i % 9])
                {
                    int _Start = m_slotStartPoint[i % 9];
                    int _End = m_slotStartPoint[i % 9] + m_slotWidthPoint[i % 9];
                    for (int j = _Start; j < _End; ++j)
                    {
                        _MagSqSum += m_combinedMagSqrDataAvg[j];
                    }
                    _WdthSum += m_slotWidthPoint[i % 9];
                }

                if (_WdthSum > 0)
                {
                    MeanPower = m_slopeMop.magSqTodBm(_MagSqSum / (_WdthSum), LIMIT_LEVEL, _VoltSq2dBm);
                }
                else
                {
                    MeanPower = -999;
                }
            }
        }	//CalcSlotPower(...)

        private void CalcBurstResults()
        {
            int _StartPt;
            int _EndPt = 0;
            int _RsngEdgeSlotNum = -1;
            int _FllngEdgeSlotNum = -1;
            _RsngEdgeSlotNum = -1;
            // The rising-edge slot is the first in range whose cyclic predecessor is inactive, and
            // the falling-edge slot the first from there whose cyclic successor is inactive. With
            // StartSlot 1, SlotNum 5 and slots 2 to 4 active, they are 2 and 4. Both are stored
            // unwrapped, hence the % 9 below.
            for (int numSlots = StartSlot; numSlots < StartSlot + SlotNum; numSlots++)
            {
                if (_RsngEdgeSlotNum == -1)
                {
                    int i = numSlots % 9;
                    //Reset the index to the last element of the array if i is equal to 0.
                    int _PrevSlot = (0 == i) ? (8) : (i - 1);
                    if (!SlotActiveState[_PrevSlot] && SlotActiveState[i])
                    {
                        _RsngEdgeSlotNum = numSlots;
                    }
                }
                if (_RsngEdgeSlotNum != -1 && _FllngEdgeSlotNum == -1)
                {
                    int i = numSlots % 9;
                    //Reset the index to the first element of the array if i is equal to the last element of the array.
                    int _NextSlot = (8 == i) ? (0) : (i + 1);
                    if (SlotActiveState[i] && !SlotActiveState[_NextSlot])
                    {
                        _FllngEdgeSlotNum = numSlots;
                    }
                }
            }

            double _SlotPower = 0;
            double _FllngSlotPower = 0;
            double _LowerLvl = 0;
            double _UpperLvl = 0;
            _StartPt = 0;
            // Ramp results start at -999, the not-found value that OutputResults also tests.
            RampUpStartTime = -999;
            RampUpStopTime = -999;
            RampUpTime = -999;
            if (_RsngEdgeSlotNum >= 0)
            {
                _StartPt = m_slotStartPoint[_RsngEdgeSlotNum % 9];
                _EndPt = m_slotStartPoint[_RsngEdgeSlotNum % 9] + m_slotWidthPoint[_RsngEdgeSlotNum % 9];
                for (int i = _StartPt; i < _EndPt; ++i)
                {
                    _SlotPower += m_combinedMagSqrDataAvg[i];
                }
                _SlotPower /= m_slotWidthPoint[_RsngEdgeSlotNum % 9];

                /* Set RampUp to 0.1 and 0.9.  Considered square rooted*/
                _LowerLvl = _SlotPower * 0.01;
                _UpperLvl = _SlotPower * 0.81;

                // Ramp-up is searched within 128 samples either side of the slot start. The first
                // point above the lower level gives the start, and the first later point above the
                // upper level gives the stop. With a slot mean of 1E-3 the levels are 1E-5 and
                // 8.1E-4. If either point is missing, all three ramp-up values return to -999.
                _StartPt = m_slotStartPoint[_RsngEdgeSlotNum % 9] - 128;
                _EndPt = m_slotStartPoint[_RsngEdgeSlotNum % 9] + 128;

                int _TmpStartPt = 0;
                for (int i = _StartPt; i < _EndPt; ++i)
                {
                    if (-999 == RampUpStartTime && m_combinedMagSqrDataAvg[i] > _LowerLvl)
                    {
                        RampUpStartTime = i * m_IQAcqHandler.SampleInterval;
                        _TmpStartPt = i;
                    }
                }

                _StartPt = _TmpStartPt + 1;
                for (int i = _StartPt; i < _EndPt; ++i)
                {
                    if (-999 == RampUpStopTime && m_combinedMagSqrDataAvg[i] > _UpperLvl)
                    {
                        RampUpStopTime = i * m_IQAcqHandler.SampleInterval;
                    }
                }

                if ((-999 != RampUpStartTime) && (-999 != RampUpStopTime))
                {
                    RampUpTime = RampUpStopTime - RampUpStartTime;
                }
                else
                {
                    RampUpStartTime = -999;
                    RampUpStopTime = -999;
                    RampUpTime = -999;
                }
            }

            RampDownStartTime = -999;
            RampDownStopTime = -999;
            RampDownTime = -999;
            if (_FllngEdgeSlotNum >= 0)
            {
                _StartPt = m_slotStartPoint[_FllngEdgeSlotNum % 9];
                _EndPt = m_slotStartPoint[_FllngEdgeSlotNum % 9] + m_slotWidthPoint[_FllngEdgeSlotNum % 9];

                for (int i = _StartPt; i < _EndPt; ++i)
                    _FllngSlotPower += m_combinedMagSqrDataAvg[i];
                _FllngSlotPower /= m_slotWidthPoint[_FllngEdgeSlotNum % 9];

                /* Set RampUp to 0.1 and 0.9 */
                _LowerLvl = _FllngSlotPower * 0.01;
                _UpperLvl = _FllngSlotPower * 0.81;

                _StartPt = m_slotStartPoint[_FllngEdgeSlotNum % 9] + m_slotWidthPoint[_FllngEdgeSlotNum % 9] - 128;
                _EndPt = m_slotStartPoint[_FllngEdgeSlotNum % 9] + m_slotWidthPoint[_FllngEdgeSlotNum % 9] + 128;

                int _TmpStartPt = 0;
                // Ramp-down scans from 128 samples past the slot end back towards 128 before it.
                // The first point from the right above the upper level gives the start. The stop
                // is then the first point after it below the lower level, searched up to 128 past
                // the end.
                for (int i = _EndPt; i > _StartPt; --i)
                {
                    if (-999 == RampDownStartTime && m_combinedMagSqrDataAvg[i] > _UpperLvl)
                    {
                        RampDownStartTime = i * m_IQAcqHandler.SampleInterval;
                        _TmpStartPt = i;
                    }
                }

                _StartPt = _TmpStartPt + 1;
                _EndPt = m_slotStartPoint[_FllngEdgeSlotNum % 9] + m_slotWidthPoint[_FllngEdgeSlotNum % 9] + 128;
                for (int i = _StartPt; i < _EndPt; ++i)
                {
                    if (-999 == RampDownStopTime && m_combinedMagSqrDataAvg[i] < _LowerLvl)
                    {
                        RampDownStopTime = i * m_IQAcqHandler.SampleInterval;
                    }
                }

                if ((-999 != RampDownStartTime) && (-999 != RampDownStopTime))
                {
                    RampDownTime = RampDownStopTime - RampDownStartTime;
                }
                else
                {
                    RampDownStartTime = -999;
                    RampDownStopTime = -999;
                    RampDownTime = -999;
                }
            }
        }	//CalcBurstResults(...)

        /// <summary>
        /// Output the results
        /// </summary>
        private void OutputResults()
        {
            //output of arraysegment
            RawData = m_combinedIqAcqDataAvg;

            // The displayed span runs from StartSlot's start to the end of the last slot in range,
            // plus a margin each side. Slots from 0.001 s to 0.0047 s with a 2E-4 margin give
            // 0.0041 s, which is 41000 points at a 1E-7 s interval.
            double _FullScale = SlotStartTime[(StartSlot + SlotNum - 1) % 9]
                                + SlotWidthTime[(StartSlot + SlotNum - 1) % 9]
                                - SlotStartTime[StartSlot] + 2 * DisplayMarginTime;

            /* Select the inbetween data corresponding to the FullScale */
            int _Length = Convert.ToInt32(_FullScale / m_IQAcqHandler.SampleInterval);
            int _HeadMarginPoint = Convert.ToInt32(ExtraHeadingCaptureTime / m_IQAcqHandler.SampleInterval);
            int _MarginPoint = Convert.ToInt32(DisplayMarginTime / m_IQAcqHandler.SampleInterval);


            if (SlotFound)
            {
                int _SlotStartPoint = m_slotStartPoint[StartSlot];
                /* Calc difference between trigger time and predetect coef */
                if ((TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.RFBurst || (TriggerSource)m_Variables[NameStrings.TriggerSource].Value == TriggerSource.Video)
                {
                    TriggerDiffTime = 0;
                }
                else
                {
                    // For other triggers, TriggerDiffTime is the distance of StartSlot's found
                    // start from its expected start after removing margin and heading, with 91
                    // points added when the filter ran. StartSlot at sample 10000, margins of 2000
                    // and 3000 points, a 1E-7 s interval and an expected start of 5E-4 s give 0.
                    int _EffectiveDifFilterPoints = 0;
                    if (m_dif_applyed)
                    {
                        _EffectiveDifFilterPoints = 91;
                    }
                    TriggerDiffTime = (_SlotStartPoint - _MarginPoint - _HeadMarginPoint + _EffectiveDifFilterPoints)
                                     * m_IQAcqHandler.SampleInterval - ExpectSlotStartTime[StartSlot];
                }
                // Display starts one margin before StartSlot; the assert flags a negative start.
                m_latestDisplayStartPoint = _SlotStartPoint - _MarginPoint;
                m_latestDisplayStartTime = m_latestDisplayStartPoint * m_IQAcqHandler.SampleInterval;
                AssertUtil.DebugAssert(Name
                    , 0 <= m_latestDisplayStartPoint
                    , string.Format("Too early: start={0}", m_latestDisplayStartPoint)
                    );
            }

            // note that decimation must be defered until attenuation is set complete
            // this is so that we know final attenuation value and thus DUTValLimitLine
            // Output raw data
            CopyArray(m_combinedMagSqrDataAvg, m_latestDisplayStartPoint, _Length, ref m_aroundBurstMagSqr);

            /* Update SlotStartTime and SlotWidthTime to meet new Raw data */
            if (SlotFound)
            {
                // Slot times are rewritten in place relative to the first displayed sample, and
                // the found ramp times are shifted by the same offset. NumOfSlotsFound is then
                // recounted over the selected range only.
                for (int i = 0; i < 9; i++)
                {
                    SlotStartTime[i] = (m_slotStartPoint[i] - m_latestDisplayStartPoint) * m_IQAcqHandler.SampleInterval;
                    SlotWidthTime[i] = m_slotWidthPoint[i] * m_IQAcqHandler.SampleInterval;
                }

                if (RampUpStartTime > -999)
                {
                    RampUpStartTime -= m_latestDisplayStartPoint * m_IQAcqHandler.SampleInterval;
                }

                if (RampUpStopTime > -999)
                {
                    RampUpStopTime -= m_latestDisplayStartPoint * m_IQAcqHandler.SampleInterval;
                }

                if (RampDownStartTime > -999)
                {
                    RampDownStartTime -= m_latestDisplayStartPoint * m_IQAcqHandler.SampleInterval;
                }
                if (RampDownStopTime > -999)
                {
                    RampDownStopTime -= m_latestDisplayStartPoint * m_IQAcqHandler.SampleInterval;
                }

                int _SlotNum = 0;
                for (int i = StartSlot; i < StartSlot + SlotNum; i++)
                {
                    if (SlotActiveState[i % 9])
                    {
                        ++_SlotNum;
                    }
                }
                NumOfSlotsFound = _SlotNum;
            }
            
            // Decimated data
            int _NewNumOfPoints = PointsInResultTrace;
            // The decimated interval scales by the returned ratio when that ratio exceeds 1.
            // Reducing 41000 points to 2000 gives a ratio of 20.5, which turns a 1E-7 s interval
            // into 2.05E-6 s; 2000 * 2.05E-6 = 4.1E-3 s, the displayed span.
            double _OneInNOut = DecimateByPreservingMinMax(m_aroundBurstMagSqr, ref m_aroundBurstMagSqrDecimated, ref _NewNumOfPoints);
            IqDataMagSqr = m_aroundBurstMagSqrDecimated;

            if (_OneInNOut > 1)
            {
                DecimatedSampleInterval = ActualSampleInterval * _OneInNOut;
            }
            else
            {
                DecimatedSampleInterval = ActualSampleInterval;
            }

            DecimatedAcquisitionPoints = _NewNumOfPoints;
            DecimatedAcquisitionTime = DecimatedAcquisitionPoints * DecimatedSampleInterval;
            // The handler's trigger interpolator time is copied last.
            TriggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;
        }// OutputResults()

        #endregion

    }// class PvTTdscdma
}// namespace MAC
