namespace Agilent.SA.MAC {
	using System;
	using System.ComponentModel;
	using System.Collections;
	using Agilent.Common.MemoryManager;
	using Agilent.SA.BackusDsp;
	using Agilent.SA.MAC.PhysicsEnums;
	using Agilent.SA.MAC.MiscEnums;
	using Agilent.SA.Utils;
	using Agilent.SA.Types;
	using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
	using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

	/// <summary>
	/// The class implements the system view equivalent of the ESA TxPower measurement.
	/// Please ref to TxPower MAS for detail information about the measurement.
	/// 
	/// </summary>

	[MacEngineAttribute("TxPower Measurement Class", "Measurement")]
	public class TxPower : MacIQMeasBase
    {
        // constants
        private bool m_disposed;
        private Agilent.SA.MAC.TxPowerMac.ResultsConductor m_ResultsConductor;
		private const double PRE_TRIGGER_PERCENTAGE = 0.05;
		private bool m_bIsTdscdma;

		// Compensation for the energy level (1%) lost by passing signal through the Gaussian Matched RRC filter
		// and normalizing the result of the convolution to the power of 1.0.
		private const double Gaussian_RRC_Compensation = 0.657;

		// Dsp vectors
		private DspVector m_dspV_result;
        private DspVector m_dspV_state;
        private DspVector m_dspV_meas;
        private DspVector m_dspV_lpf;
		private bool       m_scFilterState;		
		private double      	m_scFilterSettleTime;					// in sec
		private double      	m_scFilterExtraSampleTime;
		private const int	MaxFilterAcqPoint = 700000;
		private int m_MaxAcqPoints = 1000000;
		private object m_lock = new object();
		private object m_AbortLock = new object();
		private ArraySegmentEx<float> m_AcqData = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_SCFilteredIqAcqData = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_FilterStateArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_tempFloatIqBuffer = new ArraySegmentEx<float>();
		private object[] m_filters = new object[] { m_scLPFilter_coeffs_30720kHzSmpl };

		/// <summary>
		/// Get / set the maximum number of acquisition points of the measurement.
		/// It is a read-only property during the setup process. Once the measurement is set up, this property is locked.
		/// </summary>
		/// 

		[Category("Wavefrom Parameters")]
		public int MaxAcqPoints
		{
			get { return m_MaxAcqPoints; }
			set { m_MaxAcqPoints = value; }
		}

		/// <summary>
		/// Get / set the txp meas method for TxPower measurement.
		/// </summary>
		[Category("TxPower Parameters")]
		public bool MeasModeIsTDSCDMA
		{
			get { return (bool)m_Variables["MeasMethodTdscdma"].Value; }
			set
			{
				
					m_bIsTdscdma = value;
					m_Variables["MeasMethodTdscdma"].Value = value;
					// Single time slot is valid only in TD-SCDMA mode, so leaving that mode turns
					// it into Above Threshold.
					if ((bool)m_Variables["MeasMethodTdscdma"].Value == false)
					{
						TxpMeasMethod txpMeasMethod = (TxpMeasMethod)m_Variables["MeasMethod"].Value;
						if (txpMeasMethod == TxpMeasMethod.SingleTimeSlot)
							txpMeasMethod = TxpMeasMethod.AboveThresholdLvl;
						m_Variables["MeasMethod"].Value = txpMeasMethod;
					}
				
			}
		}
		/// <summary>
		/// Get / set whether measurement method is Above Threshold level
		/// </summary>
		[Category("TxPower Parameters")]
		public bool MeasMethodIsAboveThreshold
		{
			get
			{
				var measMethod = (TxpMeasMethod)m_Variables["MeasMethod"].Value;
				if (measMethod == TxpMeasMethod.AboveThresholdLvl)
				{
					return true;
				}
				return false;
			}
			set
			{
				// False always selects Measured Burst Width, even when the current method is
				// Single time slot.
				if (!value)
				{
					m_Variables["MeasMethod"].Value = TxpMeasMethod.MeasuredBurstWidth;
				}
				else
				{
					m_Variables["MeasMethod"].Value = TxpMeasMethod.AboveThresholdLvl;
				}
			}

		}
		
		/// <summary>
		/// Get / set the txp meas method for TxPower measurement.
		/// </summary>
		[Category("TxPower Parameters")]
		public TxpMeasMethod MeasMethodTdscdma
		{
			
			get
			{
				var measMethod = (TxpMeasMethod)m_Variables["MeasMethod"].Value;
				return measMethod;
			}
			set
			{
				// Same rule as MeasModeIsTDSCDMA: Single time slot is rejected outside TD-SCDMA
				// mode.
				if (((bool)m_Variables["MeasMethodTdscdma"].Value == false) && (value == TxpMeasMethod.SingleTimeSlot))
					value = TxpMeasMethod.AboveThresholdLvl;

				m_Variables["MeasMethod"].Value = value;
			}
		}

		/// <summary>
		/// Get / set the variable of measured burst auto or manual.
		/// </summary>
		[Category("TxPower Parameters")]
		public bool MeasuredBurstWidthAutoMan
		{
			get { return (bool)m_Variables["MeasuredBurstWidthAutoMan"].Value; }
			set { m_Variables["MeasuredBurstWidthAutoMan"].Value = value; }
		}

		/// <summary>
		/// Get / set the threshold level.
		/// </summary>
		[Category("TxPower Parameters")]
		public double ThresholdLevel
		{
			get { return (double)m_Variables["ThresholdLevel"].Value; }
			set { m_Variables["ThresholdLevel"].Value = value; }
		}

		/// <summary>
		/// Get / set the variable of whether threshold level is absolute value
		/// </summary>
		[Category("TxPower Parameters")]
		public bool IsThresholdLevelAbs
		{
			get { return (bool)m_Variables["IsThresholdLevelAbs"].Value; }
			set { m_Variables["IsThresholdLevelAbs"].Value = value; }
		}

		/// <summary>
		/// Get / set the variable of burst width input.
		/// </summary>
		[Category("TxPower Parameters")]
		public double BurstWidthInput
		{
			get { return (double)m_Variables["BurstWidthInput"].Value; }
			set { m_Variables["BurstWidthInput"].Value = value; }
		}

		/// <summary>
		/// Get / set the variable of constant time slot delay, in TD-SCDMA disable mode.
		/// </summary>
		[Category("TxPower Parameters")]
		public double ConstantTimeSlotDelay
		{
			get { return (double)m_Variables["ConstantTimeSlotDelay"].Value; }
			set { m_Variables["ConstantTimeSlotDelay"].Value = value; }
		}

		/// <summary>
		/// Get / set the variable of RRC filter is used or not.
		/// </summary>
		[Category("TxPower Parameters")]
		public bool RRCFilterIsUsed
		{
			get { return (bool)m_Variables["RRCFilterIsUsed"].Value; }
			set { m_Variables["RRCFilterIsUsed"].Value = value; }
		}

		/// <summary>
		/// Get / set the variable of Trigger Delay is Available or not.
		/// </summary>
		[Category("TxPower Parameters")]
		public bool TriggerDelayStateUI
		{
			get { return (bool)m_Variables["TriggerDelayStateUI"].Value; }
			set { m_Variables["TriggerDelayStateUI"].Value = value; }
		}

		/// <summary>
		/// Get / set the variable of constant time slot delay, in TD-SCDMA disable mode.
		/// </summary>
		[Category("TxPower Parameters")]
		public double TriggerDelayUI
		{
			get { return (double)m_Variables["TriggerDelayUI"].Value; }
			set { m_Variables["TriggerDelayUI"].Value = value; }
		}

		/// <summary>
		/// Get / set the variable of  the time  slot  applied to in TD-SCDMA.
		/// </summary>
		[Category("TxPower Parameters")]
		public int AnalysisTimeSlotIndex
		{
			get
			{ return (int)m_Variables["AnalysisTimeSlotIndex"].Value; }
			set
			{
				// Indices outside 0 to 8 silently become 0 instead of raising an error.
				if (value < 0 || value > 8)
					value = 0;
				m_Variables["AnalysisTimeSlotIndex"].Value = value;
			}
		}

		/// <summary>
		/// Get the request id tag of the measurement after the result is calculated.
		/// </summary>
		/// 
		[Category("TxPower Results")]
		public Int32 RequestIdTag
		{
			get { return (Int32)m_Variables["RequestIdTag"].Value; }
		}

		/// <summary>
		/// Get the IQ capture result actual hardware data format.
		/// </summary>
		[Category("TxPower Results")]
		public DataFormat Actual_DataFormat
		{
			get { return (DataFormat)m_Variables["ActualDataFormat"].Value; }
		}

		/// <summary>
		/// Get the IQ capture result actual hardware IFBW (IF bandwidth).
		/// </summary>
		[Category("TxPower Results")]
		public Double Actual_IFBW
		{
			get { return (Double)m_Variables["ActualIFBW"].Value; }
		}

		/// <summary>
		/// Get the IQ capture result actual hardware sample interval.
		/// </summary>
		[Category("TxPower Results")]
		public Double Actual_SampleInterval
		{
			get { return (Double)m_Variables["ActualSampleInterval"].Value; }
		}

		/// <summary>
		/// Get the IQ capture result actual hardware acquisition time.
		/// </summary>
		[Category("TxPower Results")]
		public Double Actual_AcquisitionTime
		{
			get { return (Double)m_Variables["ActualAcquisitionTime"].Value; }
		}

		/// <summary>
		/// Get the IQ capture result actual hardware acquisition points.
		/// </summary>
		[Category("TxPower Results")]
		public int Actual_AcquisitionPoints
		{
			get { return (int)m_Variables["ActualAcquisitionPoints"].Value; }
		}

		/// <summary>
		/// Get the result of current output power.
		/// </summary>
		[Category("TxPower Results")]
		public Double CurrentOutputPwr_Averaged
		{
			get { return (Double)m_Variables["CurrentOutputPwr_Averaged"].Value; }

		}

		/// <summary>
		/// Get the result of current full burst witdh.
		/// </summary>
		[Category("TxPower Results")]
		public Double FullBurstWidth
		{
			get { return (Double)m_Variables["FullBurstWidth"].Value; }
		}

		/// <summary>
		/// Get the result of current measured burst widhth
		/// </summary>
		[Category("TxPower Results")]
		public Double MeasuredBurstWidth
		{
			get { return (Double)m_Variables["MeasuredBurstWidth"].Value; }
		}

		/// <summary>
		/// Get the result of number of points of measured burst 
		/// </summary>
		[Category("TxPower Results")]
		public Int32 MeasuredBurstPoints
		{
			get { return (Int32)m_Variables["MeasuredBurstPoints"].Value; }
		}

		public int AboveThresholdPts
		{
			get { return (Int32)m_Variables["AboveThresholdPts"].Value; }
		}

		public int SingleTimeSlotPts
		{
			get { return (Int32)m_Variables["SingleTimeSlotPts"].Value; }
		}

		/// <summary>
		/// Get the result of current measured burst start time.
		/// </summary>
		[Category("TxPower Results")]
		public Double MeasuredBurstStartTime
		{
			get { return (Double)m_Variables["MeasuredBurstStartTime"].Value; }
		}

		/// <summary>
		/// Get the result of current measured burst stop time.
		/// </summary>
		[Category("TxPower Results")]
		public Double MeasuredBurstStopTime
		{
			get { return (Double)m_Variables["MeasuredBurstStopTime"].Value; }
		}

		[Category("TxPower Results")]
		public Double CurrentMinValueInTrace
		{
			get { return (Double)m_Variables["CurrentMinValueInTrace"].Value; }
		}

		[Category("TxPower Results")]
		public Double CurrentMaxValueInTrace
		{
			get { return (Double)m_Variables["CurrentMaxValueInTrace"].Value; }
		}

		/// <summary>
		/// Get the sample rate of the measurement IQ capture.
		/// </summary>
		[Category("TxPower Results")]
		public Double SampleRate
		{
			get { return (Double)m_Variables["SampleRate"].Value; }
		}

		/// <summary>
		/// Get the result IQ array in Volts.
		/// </summary>
		[Category("TxPower Results")]
		public ArraySegmentEx<Single> IQ_Data_Volts
		{
			get { return (ArraySegmentEx<Single>)m_Variables["IQ_Data"].Value; }
		}

		[Category("TxPower Results")]
		public ArraySegmentEx<Single> IQ_Data_MagSqr
		{
			get { return (ArraySegmentEx<Single>)m_Variables["IQ_Data_MagSqr"].Value; }
		}

		[Category("TxPower Results")]
		public ArraySegmentEx<Single> IQ_Data_MagSqrLog
		{
			get { return (ArraySegmentEx<Single>)m_Variables["IQ_Data_MagSqrLog"].Value; }
		}

		/// <summary>
		/// Group the name strings for easy access. 
		/// </summary>
		/// 
		public class NameStrings
		{
			// variables
			public const string MeasMethod = "MeasMethod";
			public const string MeasMethodTdscdma = "MeasMethodTdscdma";
			public const string MeasuredBurstWidthAutoMan = "MeasuredBurstWidthAutoMan";
			public const string ThresholdLevel = "ThresholdLevel";
			public const string IsThresholdLevelAbs = "IsThresholdLevelAbs";
			public const string BurstWidthInput = "BurstWidthInput";
			public const string ConstantTimeSlotDelay = "ConstantTimeSlotDelay";
			public const string TriggerDelayStateUI = "TriggerDelayStateUI";
			public const string TriggerDelayUI = "TriggerDelayUI";
			public const string AnalysisTimeSlotIndex = "AnalysisTimeSlotIndex";
			public const string RRCFilterIsUsed = "RRCFilterIsUsed";

			public const string MeasurementModeTdscdma = "MeasurementModeTdscdma";
			public const string RequestIdTag = "RequestIdTag";

			public const string SampleRate = "SampleRate";
			public const string Actual_DataFormat = "ActualDataFormat";
			public const string Actual_IFBW = "ActualIFBW";
			public const string Actual_SampleInterval = "ActualSampleInterval";
			public const string Actual_AcquisitionTime = "ActualAcquisitionTime";
			public const string Actual_AcquisitionPoints = "ActualAcquisitionPoints";
			public const string IQ_Data_Volts = "IQ_Data";
			public const string IQ_Data_MagSqr = "IQ_Data_MagSqr";
			public const string IQ_Data_MagSqrLog = "IQ_Data_MagSqrLog";
			public const string MeasuredBurstPoints = "MeasuredBurstPoints";
			public const string MeasuredBurstWidth = "MeasuredBurstWidth";
			public const string FullBurstWidth = "FullBurstWidth";

			public const string MeasuredBurstStartTime = "MeasuredBurstStartTime";
			public const string MeasuredBurstStopTime = "MeasuredBurstStopTime";
			public const string AboveThresholdPts = "AboveThresholdPts";
			public const string CurrentOutputPwr_Averaged = "CurrentOutputPwr_Averaged";
			public const string CurrentMaxValueInTrace = "CurrentMaxValueInTrace";
			public const string CurrentMinValueInTrace = "CurrentMinValueInTrace";
			public const string SingleTimeSlotPts = "SingleTimeSlotPts";

			public const string ErrorsAndWarnings = "ErrorsAndWarnings";

		} // end inner class NameStrings


		/// <summary>
		/// Construct the TxPower instance. There is no QuickMeasTypes assocaited
		/// with this measurement, because it is not explicitly defined in system view ui.
		/// </summary>
		public TxPower() 
		{
				m_bIsTdscdma = false;
				// This reads the default false that ConstructVariables stored, so the setter hook
				// is always registered at construction. Switching to TD-SCDMA later does not
				// remove it.
				if ((bool)m_Variables["MeasMethodTdscdma"].Value == false)
				{
					m_Variables["TriggerDelay"].Setter += new SetValueHandler(SetTriggerDelay);
				}				
		}


        protected override void Dispose(bool disposing)
        {
            // Guards against disposing twice; DSP vectors are released only on the explicit
            // dispose path, while the references are cleared on both paths.
            if (m_disposed)
                return;

            if (disposing)
            {
                if (m_dspV_result != null)
                    m_dspV_result.Dispose();
                if (m_dspV_state != null)
                    m_dspV_state.Dispose();
                if (m_dspV_meas != null)
                    m_dspV_meas.Dispose();
                if (m_dspV_lpf != null)
                    m_dspV_lpf.Dispose();
            }

            m_dspV_result = null;
            m_dspV_state = null;
            m_dspV_meas = null;
            m_dspV_lpf = null;

            base.Dispose(disposing);

            m_disposed = true;
        }

        /// <summary>
        /// Construct measurement specific variables.
        /// This function is called in the constructor of this class.
        /// </summary>
        protected override void ConstructVariables()
		{
			base.ConstructVariables();

			m_Variables.Add(NameStrings.MeasMethod, TxpMeasMethod.AboveThresholdLvl);
			m_Variables.Add(NameStrings.MeasuredBurstWidthAutoMan, true);
			m_Variables.Add(NameStrings.ThresholdLevel, -6.0);
			m_Variables.Add(NameStrings.IsThresholdLevelAbs, false);
			m_Variables.Add(NameStrings.BurstWidthInput, 0.0002556);
			m_Variables.Add("IfDithering",false);
			m_Variables.Add("ImageProtection",false);
			m_Variables.Add(NameStrings.ConstantTimeSlotDelay, 0.0);
			m_Variables.Add(NameStrings.TriggerDelayStateUI, false);
			m_Variables.Add(NameStrings.TriggerDelayUI, 0.0);
			m_Variables.Add(NameStrings.AnalysisTimeSlotIndex, 0);		
			m_Variables.Add(NameStrings.MeasMethodTdscdma,false);
			m_Variables.Add(NameStrings.RRCFilterIsUsed, false);

			m_Variables.Add(NameStrings.RequestIdTag, 0);
			m_Variables.Add(NameStrings.SampleRate, 0.0);
			m_Variables.Add(NameStrings.Actual_DataFormat, DataFormat.Float);
			m_Variables.Add(NameStrings.Actual_SampleInterval, 0.0);
			m_Variables.Add(NameStrings.Actual_AcquisitionTime, 0.0);
			m_Variables.Add(NameStrings.IQ_Data_Volts, null);
			m_Variables.Add(NameStrings.IQ_Data_MagSqr, null);
			m_Variables.Add(NameStrings.IQ_Data_MagSqrLog, null);
			m_Variables.Add(NameStrings.MeasuredBurstWidth, 0.0);
			m_Variables.Add(NameStrings.FullBurstWidth,0.0);
			m_Variables.Add(NameStrings.MeasuredBurstPoints, 0);
			m_Variables.Add(NameStrings.MeasuredBurstStartTime,0.0);
			m_Variables.Add(NameStrings.MeasuredBurstStopTime, 0.0);
			m_Variables.Add(NameStrings.AboveThresholdPts, 0);
			m_Variables.Add(NameStrings.CurrentOutputPwr_Averaged, 0.0);
			m_Variables.Add(NameStrings.CurrentMaxValueInTrace, -999.999);
			m_Variables.Add(NameStrings.CurrentMinValueInTrace, +999.999);
			m_Variables.Add(NameStrings.SingleTimeSlotPts, 0);
		}

		/// <summary>
		/// Initialize all Physical Hardware Variables.
		/// Calling this function once in constructor is sufficient.
		/// </summary>
		private void InitPhysicsParams()
		{
			m_Variables[EnumStatics.CenterFrequency].Value = 1e9;
			m_Variables[EnumStatics.AcquisitionPoints].Value = 0;
			m_Variables[EnumStatics.AcquisitionTime].Value = 2e-3;
			m_Variables[EnumStatics.ADCDither].Value = AdcDither.Auto;
			m_Variables[EnumStatics.DataFormat].Value = DataFormat.Float;
			m_Variables[EnumStatics.ElecAttBypass].Value = false;
			m_Variables[EnumStatics.ElecAttenuation].Value = 6.0;
			m_Variables[EnumStatics.ExternalAtten].Value = 0.0;
			m_Variables[EnumStatics.FilterShape].Value = RBWType.FlatTop;
			m_Variables[EnumStatics.FrameTriggerPeriod].Value = 0.0;
			m_Variables[EnumStatics.FrameTriggerSync].Value = PeriodTrigSyncSource.None;
			m_Variables[EnumStatics.FrameTrigOffsetOnce].Value = 0.0;
			m_Variables[EnumStatics.IFBW].Value = 1.3e6;
			m_Variables[EnumStatics.IFGain].Value = 0.0;
			m_Variables[EnumStatics.LOMode].Value = LOMode.Auto;
			m_Variables[EnumStatics.MechAttenuation].Value = 0.0;
			m_Variables[EnumStatics.PreFilterBW].Value = 10e6;
			m_Variables[EnumStatics.PreFilterEnable].Value = PreFilterEnable.Auto;
			m_Variables[EnumStatics.RFGain].Value = 3.0;
			m_Variables[EnumStatics.TimeCorrections].Value = OffOnAuto.On;
			m_Variables[EnumStatics.TriggerDelay].Value = 0.0;
			m_Variables[EnumStatics.TriggerDelayState].Value = false;
			m_Variables[EnumStatics.TriggerDelayPoints].Value = 0;
			m_Variables[EnumStatics.TriggerHoldoff].Value = 0.0;
			m_Variables[EnumStatics.TriggerHoldoffType].Value = TriggerHoldoffType.RFBurst;
			m_Variables[EnumStatics.TriggerLevel].Value = 0.0;
			m_Variables[EnumStatics.TriggerSlope].Value = TriggerSlope.Positive;
			m_Variables[EnumStatics.TriggerSource].Value = TriggerSource.Free;
			m_Variables[EnumStatics.TriggerTimeout].Value = 0.0;
			m_Variables[EnumStatics.PreSelectorOffset].Value = 0.0;
			m_Variables[EnumStatics.PreAmpMode].Value = PreAmpMode.Off;
			m_Variables[EnumStatics.VideoDecimationMode].Value = AutoManual.Manual;
			m_Variables[EnumStatics.VideoDecimation].Value = 1;
			m_Variables[EnumStatics.AutoTriggerTime].Value = 1.0e-6; //MacIQMeasBase takes care of initializing this to its relevant min value
			m_Variables[EnumStatics.AutoTrigger].Value = false;
			m_Variables["IfDithering"].Value = false;
			m_Variables["ImageProtection"].Value = false;

		}
		object SetTriggerDelay(object nval)
		{
			double value = (double)nval;
			double Acquisition_Time = AcquisitionTime;
			// Moves the trigger earlier by 5% of the acquisition time so that some signal before
			// the trigger is captured. For example, a requested 1 ms delay with a 2 ms acquisition
			// becomes 1 ms - 100 us = 900 us.
			double triggerDelayValue = value - Acquisition_Time * PRE_TRIGGER_PERCENTAGE;
			return triggerDelayValue;
		}

		private void InitializeDspVectors()
		{
            m_dspV_meas= new DspVector();
            m_dspV_result = new DspVector();
			m_dspV_state = new DspVector();
			m_dspV_lpf = new DspVector();
			m_dspV_meas.SetData(m_tempFloatIqBuffer, true);
			m_dspV_result.SetData(m_SCFilteredIqAcqData, true);
			m_dspV_state.SetData(m_FilterStateArray, true);
			m_dspV_lpf.SetData(m_scLPFilter_coeffs_30720kHzSmpl, false);
		}
		
		protected void SetupForSCFilter()
		{
			m_dspV_lpf.SetData(m_scLPFilter_coeffs_30720kHzSmpl, false);
			// Settle time is the full symmetric filter length times the sample interval. For
			// example, a half kernel of 100 points at a 10 ns interval gives 199 * 10 ns = 1.99
			// us.
			m_scFilterSettleTime = (2 * m_dspV_lpf.Points - 1) * m_IQAcqHandler.SampleInterval;
			// Twice the settle time is added to the capture. One settle time is trimmed off again
			// after filtering (see CopyExactIQDataPoints), and the other part is used to shift the
			// trigger earlier in SetupTask.
			m_scFilterExtraSampleTime = 2 * m_scFilterSettleTime;
		}



		#region framework call overridden functions

			/// <summary>
			/// This function is called before TxPower acquisition is setup in the hardware platform.
			/// 1) constructs MAC instance from IMac interface
			/// 2) initalizes all the variables in this instance used to store results.
			/// This function only needs to be called once.
		/// </summary>
		public override void Initialize(IMac handler)
		{      	
			base.Initialize(handler);		
			// The conductor type is fixed here from m_bIsTdscdma. Changing MeasModeIsTDSCDMA after
			// Initialize updates the variable but does not rebuild the conductor.
			if (m_bIsTdscdma)
			{
				m_ResultsConductor = new Agilent.SA.MAC.TxPowerMac.ResultsConductor(GetArrayManagerMac<float>(), true, m_MaxAcqPoints);
			}
			else
			{
				m_ResultsConductor = new Agilent.SA.MAC.TxPowerMac.ResultsConductor(GetArrayManagerMac<float>(), m_MaxAcqPoints);
			}
			// Init physics params
			InitPhysicsParams();
			m_scFilterState = false;
			// The SC filter path, with its DSP vectors and buffers, exists only on hardware where
			// the receiver center frequency and power range cannot be set. Every other
			// m_scFilterState check depends on this choice.
			if (!IoUtils.HwRxCFreqAndPwrRangeSettable())
			{
				m_scFilterState = true;
				InitializeDspVectors();
			}		
		}

		/// <summary>
		/// Get/Set the enabled state of the measurement
		/// </summary>
		public override bool Enabled
		{
			get { return m_Enabled; }
			set
			{
				base.Enabled = value;
				// Allocation and release are serialized, so toggling Enabled from two threads
				// cannot interleave them.
				lock (m_lock)
				{
					if (value)
						// allocate resources
						PrepareResources();
					else
						// free resources
						ReleaseResources();
				}
			}
		}

		/// <summary>
		/// Allocate resources prior to a measurement. 
		/// Always call the base class implementation to allocation the resources in the base class as well.
		/// This method is called upon Enabled state change (to false) = false to enabled state=true. 
		/// Also called before Acquire()
		/// Please ref to base class(MacMeasBase) for detail.
		/// </summary>
		public override void PrepareResources()
		{		
			base.PrepareResources();
			// Two floats per IQ pair, so m_MaxAcqPoints complex samples fit. The length is reset
			// to 0 until data is copied in.
			AllocSegment(m_AcqData, m_MaxAcqPoints * 2); // IQPairs for WCDMA have 2 data points
			m_AcqData.Resize(0);
			m_ResultsConductor.PrepareResources();
			//Filter related initialization  
			if (!IoUtils.HwRxCFreqAndPwrRangeSettable())
			{
				// 1402000 floats hold 701000 complex samples, enough for the 700000-point filter
				// limit plus a margin.
				GetArrayManager<float>().AllocSegment(m_SCFilteredIqAcqData, 1402000);
				m_SCFilteredIqAcqData.Resize(0);

				int ircValueMax = 1;		// get max size of coef from ACP,TxPower, CCDF and CDPower and Occ BW measurements	
				foreach (float[] coefs in m_filters)
				{
					int tempValue = coefs.Length;
					// Converts the stored half kernel into the full symmetric tap count. The state
					// buffer is that maximum plus 10 samples, doubled for I/Q.
					tempValue = tempValue * 2 - 1;

					if (ircValueMax < tempValue)
						ircValueMax = tempValue;
				}

				GetArrayManager<float>().AllocSegment(m_FilterStateArray, (ircValueMax + 10) * 2);
				m_FilterStateArray.Resize(0);
				GetArrayManager<float>().AllocSegment(m_tempFloatIqBuffer, MaxFilterAcqPoint * 2);
				m_tempFloatIqBuffer.Resize(0);	
			}
		}


		/// <summary>
		/// Release resources allocated prior to a measurement. 
		/// Always call the base class implementation to release the resources in the base class as well.
		/// This method is called:
		/// 1) when the property Enabled is change from true to false, you may deallocate measurement
		/// resources which were allocated in Enabled setter (allocate once).
		/// 2) on measurement switch or preset to release resources before the new measurement on starting 
		/// Please ref to base class(MacMeasBase) for detail
		/// </summary>
		public override void ReleaseResources()
		{
			// Called after Dispose, this throws instead of touching freed conductor and DSP
			// vectors.
			if (m_disposed)
				throw new ObjectDisposedException("TxPower");

			// Published result arrays are cleared before their backing storage is released, so
			// readers do not see stale segments.
			m_Variables[NameStrings.IQ_Data_Volts].Value = null;
			m_Variables[NameStrings.IQ_Data_MagSqr].Value = null;
			m_Variables[NameStrings.IQ_Data_MagSqrLog].Value = null;

            if (m_dspV_result != null)
                m_dspV_result.Clear();
            if (m_dspV_state != null)
                m_dspV_state.Clear();
            if (m_dspV_meas != null)
                m_dspV_meas.Clear();
            if (m_dspV_lpf != null)
                m_dspV_lpf.Clear();

			m_ResultsConductor.ReleaseResources();
			base.ReleaseResources();
		}



		#endregion// framework call overridden functions

		
		#region functions for setting up the measurement
		
		/// <summary>
		/// SetupTask is required to set up the measurement on the platform. This method is called by
		/// the framework just before the measurement is executed. 
		/// This is different from ExecutePreAcqProcess. Rather this is the final stage of the interaction
		/// with the hardware. This method is responsible for calling m_IQAcqHandler.Setup() with all the
		/// required parameters.
		/// </summary>
		protected override void SetupTask()
		{
			// Do DSR if applicable	
			if (IFBW <= (double)PlatformDatabase["NarrowIFBwMax"])
			{
				// skip preselctor tuning in interest of saving time
				IFTypeAuto = IFAutomationType.None;
			}
			else if (FilterShape == RBWType.FlatTop && (IFBW * 2) <= (double)PlatformDatabase["MaxIFBW"])
			{
				IFTypeAuto = IFAutomationType.IFPathOnly;
				m_IQAcqHandler.IFTypeAuto = IFAutomationType.IFPathOnly;
				// The handler gets the undoubled IFBW before the measurement's IFBW is doubled on
				// the next lines, so the two hold different values here.
				m_IQAcqHandler.IFBW = IFBW; // Workaround

				ChannelFilterShape = ChannelFilterShapeEnum.Gaussian;
				IFBW = IFBW * 2;
				ChannelFilterBandwidth = m_IQAcqHandler.ChannelFilterBandwidthRatio / 2;

			}

			base.SetupTask();

			// The predicted settings must be read after base.SetupTask so that SampleInterval and
			// ActualIFBw match the configured hardware. The filter settle time derived from them
			// is in turn used by the trigger delay code below.
			m_IQAcqHandler.PreviewSettings();
			UpdatePredictSettingsVariables();

			if ((bool)m_Variables[NameStrings.MeasMethodTdscdma].Value == true)
			{
				m_Variables[EnumStatics.TriggerDelayState].Value = true;
				double triggerDelayUI = (double)m_Variables[NameStrings.TriggerDelayUI].Value;
				double constantTimeDelay = (double)m_Variables[nameof(ConstantTimeSlotDelay)].Value;
				bool triggerDelayStateUI = (bool)m_Variables[NameStrings.TriggerDelayStateUI].Value;
		
				// With RF burst or video triggering, the trigger already sits on the signal, so
				// the constant slot delay is not added.
				if(TriggerSource == TriggerSource.RFBurst || TriggerSource == TriggerSource.Video)
					constantTimeDelay = 0;
				double filterTimeShift = 0;
				if (m_scFilterState)
				{
					// The trigger moves earlier by 1.5 settle times so that, after the filter
					// delay and trimming, the burst lines up with the requested delay. For
					// example, with a 1.99 us settle time the shift is 2.985 us.
					filterTimeShift = (m_scFilterSettleTime + (m_scFilterSettleTime / 2));
				}
				if (triggerDelayStateUI)
				{
					// Delay = -50 us + user delay + constant slot delay + 0.5 us - filter shift.
					// For example, with a user delay of 100 us, a constant delay of 0 and no
					// filter, the result is 50.5 us. The variable and the handler must be given
					// the same value.
					m_Variables[EnumStatics.TriggerDelay].Value = -0.00005 + triggerDelayUI + constantTimeDelay + 5E-7 - filterTimeShift;
					m_IQAcqHandler.TriggerDelay = -0.00005 + triggerDelayUI + constantTimeDelay - 0.0 + 5E-7 - filterTimeShift; //Trig_Delay
				}
				else
				{
					m_Variables[EnumStatics.TriggerDelay].Value = -0.00005 + constantTimeDelay + 5E-7 - filterTimeShift;
					m_IQAcqHandler.TriggerDelay = -0.00005 + constantTimeDelay - 0.0 + 5E-7 - filterTimeShift; //Trig_Delay

				}
				// The glitch mask is 1 us high and 1 us low. It is used for slot index 2 with any
				// trigger source, and for slot index 1 only with an RF burst trigger.
				if ((TriggerSource == TriggerSource.RFBurst && AnalysisTimeSlotIndex == 1) || AnalysisTimeSlotIndex == 2)			
				{
					m_IQAcqHandler.UseTriggerGlitchMask = true; 
					m_IQAcqHandler.TriggerGlitchMaskHi = 1.0E-6; 
					m_IQAcqHandler.TriggerGlitchMaskLo = 1.0E-6;
				}
			}
			else
			{
				// Outside TD-SCDMA mode, only the filter shift is subtracted from whatever delay
				// the base setup already put on the handler.
				if (m_scFilterState)
				{
					double filterTimeShift = (m_scFilterSettleTime + (m_scFilterSettleTime / 2));						
					m_IQAcqHandler.TriggerDelay -= filterTimeShift;
				}
			}			
		}


		private void UpdatePredictSettingsVariables()
		{
			// Make sure ActualIFBw is obtained for normal IFBw only.
			// This is a workaround for extended IFBw which has predefined format and ActualIFBw value is present in
			// the log as an integer value.
			if (m_IQAcqHandler.ActualIFBw == 0)
			{
				m_IQAcqHandler.IFBW = (double)m_Variables[nameof(IFBW)].Value;   //Hack
			}
			else
			{
				m_Variables[nameof(IFBW)].Value = m_IQAcqHandler.ActualIFBw;		//Hack
			}
			m_Variables[NameStrings.Actual_SampleInterval].Value = m_IQAcqHandler.SampleInterval;
																							 
			// Filter update
			m_scFilterSettleTime = 0;
			m_scFilterExtraSampleTime = 0;
			
			if (m_scFilterState == true)	/* predict settings for filter */
			{
				SetupForSCFilter();

				// Update for extra acq time and acq points
				var acqTime = (double)m_Variables[EnumStatics.AcquisitionTime].Value;
				acqTime += m_scFilterExtraSampleTime;
				m_IQAcqHandler.Variables[EnumStatics.AcquisitionTime].Value = acqTime;
				

				// Predicted length counts floats (two per complex sample). For example, 2 ms + 4
				// us at a 10 ns interval gives about 400,800 floats, which is under the 700000
				// limit.
				int preDictPoints = (int)((acqTime * 2) / m_IQAcqHandler.SampleInterval);
				
				// 1) If no. of points get requested is more than the max value that is allocated,
				//    For extra points just store as much possible and reconfigure.
				if (preDictPoints > MaxFilterAcqPoint)
				{
					// Over the limit, the capture is pinned to a fixed point count of half of
					// m_MaxAcqPoints instead of following the acquisition time.
					m_IQAcqHandler.Variables[EnumStatics.AcquisitionPoints].Value = m_MaxAcqPoints / 2;
				}
				// 2) If requested no of points is in limit then go with normal mode
				else
				{
					m_IQAcqHandler.Variables[EnumStatics.AcquisitionPoints].Value = 0;
				}
			}// end of If --- m_scFilterState==true
			
		}

		#endregion // functions for setting up the measurement



		#region results gathering methods

		/// <summary>
		/// Get the post-processing method that assigns the select IQ arrays to the measurement 
		/// results data exposed to users of the measurement.
		/// This is the second part of Acquire() implementation. Implement your data handling 
		/// and result calcualting here. In this example, IQ data is calculated from the returned
		/// result acquisition data. The data are stored in a user defined array and assigned to a measurement variable.
		/// The statements in this method is guaranteed to be called and be executed in the same thread that 
		/// is executing Acquire() method. So no additional thread issues.
		/// This method MUST implemented by the derived measurement class to be called. 
		/// otherwise nohting is executed.
		/// Thrown exception will be caught by the framework as a notification mechanism to assign the state
		/// of the measurement from running to suspended or idle.
		/// other usages:
		/// result read error
		/// result data parsing error
		/// </summary>
		protected override void ExecutePostAcqProcess()
		{
			if (m_Aborted)
				return;

			if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
				return;

			//1) Capture all the results and configuration details  and save in the MultiAcq as well as
			//private variables. This is the preProcessing step
			m_Variables[NameStrings.ErrorsAndWarnings].Value = m_IQAcqHandler.ErrorsAndWarnings;			// string
			if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
			{
				foreach (object code in m_IQAcqHandler.ErrorsAndWarnings.Keys)
				{
					int warningCode = (int)code;
					// When warning 1006 is reported and auto trigger is off, the auto trigger time
					// is set to the maximum double.
					if ((warningCode == 1006) && ((bool)m_Variables[EnumStatics.AutoTrigger].Value == false))
					{
						m_Variables[EnumStatics.AutoTriggerTime].Value = double.MaxValue;
					}
				}

			}
			m_Variables[NameStrings.Actual_DataFormat].Value = m_IQAcqHandler.DataFormat;			// DataFormat
			m_Variables[NameStrings.Actual_IFBW].Value = m_IQAcqHandler.IFBW;						// double	
			m_Variables[NameStrings.Actual_SampleInterval].Value = m_IQAcqHandler.SampleInterval;
			m_Variables[NameStrings.Actual_AcquisitionTime].Value = m_IQAcqHandler.AcquisitionTime;				// double	
			m_Variables[NameStrings.Actual_AcquisitionPoints].Value = m_IQAcqHandler.ActualAcquisitionPoints;		// int
			m_Variables[EnumStatics.StatusBits].Value = m_IQAcqHandler.StatusBits;				

			CopyExactIQDataPoints();

			// No data, or an abort during the copy, ends processing without running the conductor
			// or raising the completed event.
			if (m_AcqData.Length == 0 || m_Aborted) { return; }
			m_Variables[NameStrings.IQ_Data_Volts].Value = m_AcqData;

			//2)Setup the ResultsConductor with all the configuration parameters. Manipulate the I/Q data
			//as required to meet the needs of the conductor.

			SetupResultsConductor( );

			//3) Call ResultConductor and tell it to do its job
			
			m_ResultsConductor.Go(m_AcqData, m_IQAcqHandler.SampleInterval, 
								m_IQAcqHandler.ActualAcquisitionPoints);

			//4)Get back the results of the measurement from the conductor as well as the resultant
			//I/Q data and store it in the exposed arraysegments
			GetResultsFromResultsConductor();
			// The burst-not-found bit is added once; if the key is already present, the table is
			// left unchanged.
			if (!m_ResultsConductor.IsBurstFound)		// set burst not found bit
			{
				Hashtable hashtable = m_Variables[EnumStatics.StatusBits].Value as Hashtable;
				if (hashtable != null && !hashtable.Contains(StatusQuestionableIntegritySignal.BurstNotFound))	// check the key exist, if exist means this bit is already set, no change
				{
					hashtable.Add(StatusQuestionableIntegritySignal.BurstNotFound, String.Empty);
				}
			}

			// The completed event is skipped if an abort arrived while results were being
			// computed.
			if (!m_Aborted)
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
		}	//ExecutePostAcqProcess

		/// <summary>
		/// Half of a symmetric FIR low-pass kernel. ApplySCFilter passes it to DigFilter_SymFir,
		/// which mirrors it, so a kernel of N entries acts as a filter of 2N - 1 taps. Every length
		/// derived from it (settle time, state buffer size, samples trimmed after filtering) uses
		/// that 2N - 1 figure, so changing its length moves all of them.
		/// </summary>
		private static float[] m_scLPFilter_coeffs_30720kHzSmpl = new float[] {
				-0.0000205806611f, -0.0000220965112f, -0.0000229488540f,
				-0.0000230349518f, -0.0000222734594f, -0.0000206095618f,
				-0.0000180193766f, -0.0000145134470f, -0.0000101391290f,
				-0.0000049816487f,  0.0000008362427f,  0.0000071561335f,
				0.0000137873485f,  0.0000205118503f,  0.0000270905512f,
				0.0000332708771f,  0.0000387953867f,  0.0000434111677f,
				0.0000468796903f,  0.0000489867848f,  0.0000495523958f,
				0.0000484396438f,  0.0000455629099f,  0.0000408945123f,
				0.0000344696420f,  0.0000263893181f,  0.0000168210514f,
				0.0000059971203f, -0.0000057896540f, -0.0000181926058f,
				-0.0000308203131f, -0.0000432478632f, -0.0000550300185f,
				-0.0000657159275f, -0.0000748649012f, -0.0000820626962f,
				-0.0000869379094f, -0.0000891777025f, -0.0000885423645f,
				-0.0000848780551f, -0.0000781272610f, -0.0000683363580f,
				-0.0000556599170f, -0.0000403614583f, -0.0000228103090f,
				-0.0000034746100f,  0.0000170895666f,  0.0000382527653f,
				0.0000593300460f,  0.0000796018098f,  0.0000983368496f,
				0.0001148171545f,  0.0001283633454f,  0.0001383602044f,
				0.0001442812465f,  0.0001457114279f,  0.0001423671055f,
				0.0001341124661f,  0.0001209716937f,  0.0001031360657f,
				0.0000809657899f,  0.0000549859427f,  0.0000258766888f,
				-0.0000055424675f, -0.0000383338501f, -0.0000714678902f,
				-0.0001038538018f, -0.0001343737515f, -0.0001619195612f,
				-0.0001854309087f, -0.0002039331719f, -0.0002165747899f,
				-0.0002226614720f, -0.0002216870258f, -0.0002133588629f,
				-0.0001976175122f, -0.0001746491260f, -0.0001448900564f,
				-0.0001090232356f, -0.0000679660151f, -0.0000228495265f,
				0.0000250100373f,  0.0000741476817f,  0.0001229924094f,
				0.0001699153687f,  0.0002132820808f,  0.0002515069512f,
				0.0002831083801f,  0.0003067627256f,  0.0003213551548f,
				0.0003260254527f,  0.0003202073262f,  0.0003036592416f,
				0.0002764856592f,  0.0002391476415f,  0.0001924616944f,
				0.0001375868677f,  0.0000759997882f,  0.0000094580465f,
				-0.0000600471535f, -0.0001303480538f, -0.0001991654672f,
				-0.0002641802002f, -0.0003231084895f, -0.0003737791544f,
				-0.0004142098134f, -0.0004426799363f, -0.0004577978179f,
				-0.0004585588800f, -0.0004443937247f, -0.0004152031268f,
				-0.0003713788250f, -0.0003138088025f, -0.0002438662453f,
				-0.0001633821096f, -0.0000746011649f,  0.0000198767444f,
				0.0001171698237f,  0.0002141990844f,  0.0003077828176f,
				0.0003947378090f,  0.0004719840679f,  0.0005366500677f,
				0.0005861746599f,  0.0006184022316f,  0.0006316678715f,
				0.0006248697173f,  0.0005975240468f,  0.0005498033064f,
				0.0004825529800f,  0.0003972870530f,  0.0002961610732f,
				0.0001819237408f,  0.0000578466122f, -0.0000723651738f,
				-0.0002046798319f, -0.0003348600337f, -0.0004585947567f,
				-0.0005716382828f, -0.0006699509937f, -0.0007498392132f,
				-0.0008080865410f, -0.0008420760304f, -0.0008498949371f,
				-0.0008304205817f, -0.0007833829634f, -0.0007094017332f,
				-0.0006099946983f, -0.0004875576394f, -0.0003453147386f,
				-0.0001872397843f, -0.0000179510595f,  0.0001574187477f,
				0.0003333733849f,  0.0005042205411f,  0.0006642511720f,
				0.0008079252463f,  0.0009300568048f,  0.0010259953610f,
				0.0010917930538f,  0.0011243562029f,  0.0011215725634f,
				0.0010824110406f,  0.0010069888598f,  0.0008966045663f,
				0.0007537317555f,  0.0005819760663f,  0.0003859932581f,
				0.0001713704371f, -0.0000555263833f, -0.0002877345814f,
				-0.0005179025512f, -0.0007385161635f, -0.0009421377303f,
				-0.0011216489039f, -0.0012704920722f, -0.0013828994753f,
				-0.0014541048370f, -0.0014805281767f, -0.0014599282807f,
				-0.0013915166026f, -0.0012760265405f, -0.0011157363840f,
				-0.0009144439152f, -0.0006773884967f, -0.0004111268236f,
				-0.0001233605557f,  0.0001772770941f,  0.0004814721481f,
				0.0007795097260f,  0.0010615754407f,  0.0013180690957f,
				0.0015399209177f,  0.0017189004971f,  0.0018479071879f,
				0.0019212340797f,  0.0019347941130f,  0.0018863009661f,
				0.0017753982124f,  0.0016037291661f,  0.0013749462412f,
				0.0010946535459f,  0.0007702875044f,  0.0004109336298f,
				0.0000270854978f, -0.0003696494035f, -0.0007668879675f,
				-0.0011518448973f, -0.0015117307426f, -0.0018341622269f,
				-0.0021075709071f, -0.0023216008954f, -0.0024674770422f,
				-0.0025383358914f, -0.0025295049045f, -0.0024387207814f,
				-0.0022662778292f, -0.0020150989480f, -0.0016907254467f,
				-0.0013012226392f, -0.0008570034965f, -0.0003705705530f,
				0.0001438154589f,  0.0006705337390f,  0.0011930573127f,
				0.0016944494890f,  0.0021578898187f,  0.0025672129728f,
				0.0029074430651f,  0.0031653096340f,  0.0033297240268f,
				0.0033922053128f,  0.0033472345583f,  0.0031925299861f,
				0.0029292288054f,  0.0025619663670f,  0.0020988507383f,
				0.0015513243480f,  0.0009339195164f,  0.0002639078628f,
				-0.0004391479308f, -0.0011539283255f, -0.0018579646107f,
				-0.0025283027906f, -0.0031422059611f, -0.0036778739467f,
				-0.0041151595861f, -0.0044362592325f, -0.0046263535135f,
				-0.0046741855331f, -0.0045725387335f, -0.0043186199851f,
				-0.0039143167064f, -0.0033663185034f, -0.0026860998012f,
				-0.0018897555862f, -0.0009976921181f, -0.0000341744738f,
				0.0009732587519f,  0.0019945009146f,  0.0029976883253f,
				0.0039500920195f,  0.0048190741800f,  0.0055730766617f,
				0.0061826170617f,  0.0066212675443f,  0.0068665766902f,
				0.0069009235310f,  0.0067122564188f,  0.0062947086804f,
				0.0056490687281f,  0.0047830682620f,  0.0037114993390f,
				0.0024561362527f,  0.0010454628710f, -0.0004857944371f,
				-0.0020973202772f, -0.0037440384738f, -0.0053770979308f,
				-0.0069449935108f, -0.0083947980582f, -0.0096734725311f,
				-0.0107292222977f, -0.0115128655732f, -0.0119791886001f,
				-0.0120882196724f, -0.0118064321564f, -0.0111078057066f,
				-0.0099747380253f, -0.0083987619262f, -0.0063810660271f,
				-0.0039327829368f, -0.0010750434529f,  0.0021612122655f,
				0.0057356663139f,  0.0095992894330f,  0.0136952306625f,
				0.0179599172735f,  0.0223243179739f,  0.0267153845876f,
				0.0310575827402f,  0.0352745168669f,  0.0392906086891f,
				0.0430327542079f,  0.0464319475371f,  0.0494248527586f,
				0.0519552119308f,  0.0539751206157f,  0.0554461526513f,
				0.0563401883192f,  0.0566401220250f };
		#endregion //results gathering methods

		#region help methods

		private void CopyExactIQDataPoints()
		{
			if (m_IQAcqHandler.ActualAcquisitionPoints > 0)
			{
				// ActualAcquisitionPoints counts complex samples; the buffer holds interleaved I/Q
				// floats, hence the factor of 2. When the point count is zero or negative,
				// m_AcqData keeps the length PrepareResources gave it (0), and
				// ExecutePostAcqProcess then stops early.
				int nPointsInLastAcq = 2 * m_IQAcqHandler.ActualAcquisitionPoints;
				m_AcqData.Resize(nPointsInLastAcq);

				if (m_scFilterState)		// Apply SC Filter
				{
					if (ApplySCFilter()			//1. Do Filter
						== true)
					{
						//2.  Copy	
						nPointsInLastAcq = m_SCFilteredIqAcqData.Length;
						// This equals one settle time in samples, which is the filter's 2N - 1
						// taps. For example, with 199 taps, 398 floats are dropped from the end of
						// the filtered data, and the reported points and acquisition time are
						// reduced to match.
						int nExtraSamples = (int)((m_scFilterExtraSampleTime - m_scFilterSettleTime) / m_IQAcqHandler.SampleInterval);
						nPointsInLastAcq = nPointsInLastAcq - (2 * nExtraSamples);

						// The handler's point count is overwritten here so that
						// SetupResultsConductor and the Go call both see the trimmed length, not
						// the hardware length.
						m_IQAcqHandler.ActualAcquisitionPoints = nPointsInLastAcq / 2;
						m_Variables[NameStrings.Actual_AcquisitionTime].Value = m_IQAcqHandler.AcquisitionTime - m_scFilterExtraSampleTime;						//Update the variable
						m_Variables[NameStrings.Actual_AcquisitionPoints].Value = nPointsInLastAcq / 2;

						m_AcqData.Resize(nPointsInLastAcq);
						m_AcqData.CopyFrom(m_SCFilteredIqAcqData, 0, 0, nPointsInLastAcq);
					}
					else
					{
						m_AcqData.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, nPointsInLastAcq);
					}

				}
				else
				{
					m_AcqData.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, nPointsInLastAcq);
				}

				// compensate 0.657dB to IQ data
				if ((bool)m_Variables[NameStrings.MeasMethodTdscdma].Value == true && (bool)m_Variables[NameStrings.RRCFilterIsUsed].Value == false)
				{
					double Gaussian_RRC_Compensation_linear = Math.Pow(10.0, Gaussian_RRC_Compensation / 20.0);

					for (int i = 0; i < nPointsInLastAcq; i++)
						m_AcqData[i] = (float)(m_AcqData[i] * Gaussian_RRC_Compensation_linear);
				}
			}
		}

		private bool ApplySCFilter()
		{
			// Full tap count of the mirrored filter. This many complex samples from the start of
			// the capture seed the filter state and are not filtered themselves.
			int filterSize = (m_dspV_lpf.Points * 2) - 1;

			m_dspV_state.IsComplex = true;
			m_dspV_state.Points = filterSize;

			int i = 0;
			int j = 0; ;
			int k = 0;
			bool state = true;
			try
			{
				for (i = 0; i < filterSize; i++)
				{
					float t;
					t = m_IQAcqHandler.DataFloat[j++];
					m_dspV_state.ArraySegmentFloat[k++] = t;
					t = m_IQAcqHandler.DataFloat[j++];
					m_dspV_state.ArraySegmentFloat[k++] = t;
				}

				m_dspV_state.Points = i;
				// Only the samples left after the seed block are filtered. The output is therefore
				// shorter than the capture by filterSize complex samples.
				int actualAcquisitionPointsForFiltering = (m_IQAcqHandler.ActualAcquisitionPoints - filterSize);
				m_dspV_meas.Points = actualAcquisitionPointsForFiltering;
				k = 0;

				for (i = 0; i < actualAcquisitionPointsForFiltering; i++)
				{
					float t;
					t = m_IQAcqHandler.DataFloat[j++];
					m_dspV_meas.ArraySegmentFloat[k++] = t;
					t = m_IQAcqHandler.DataFloat[j++];
					m_dspV_meas.ArraySegmentFloat[k++] = t;
				}		// End of for loop	

				// The filter result lands in m_SCFilteredIqAcqData, because InitializeDspVectors
				// bound m_dspV_result to it. The resize sets the segment length in floats, which
				// is two per complex point.
				m_dspV_result.DigFilter_SymFir(m_dspV_meas, m_dspV_lpf, true, false, m_dspV_state);
				m_dspV_result.ArraySegmentFloat.Resize(m_dspV_result.Points * 2);
			}
			catch (Exception e)
			{
				state = false;
			}
			return state;
		}

		private void SetupResultsConductor( )
		{
			//1) Pass in the ThresholdLevel value to the results conductor
			m_ResultsConductor.ThresholdLevel = (double)m_Variables[TxPower.NameStrings.ThresholdLevel].Value;
			//2) Pass in whether Threshold is absolute value or not
			m_ResultsConductor.IsThresholdLevelAbs = (bool)m_Variables[TxPower.NameStrings.IsThresholdLevelAbs].Value;

			//3) Pass in the measured method
			m_ResultsConductor.MeasMethod = (TxpMeasMethod)m_Variables[TxPower.NameStrings.MeasMethod].Value;
			//4) Whether the measured burst is auto or manual
			m_ResultsConductor.MeasuredBurstWidthAutoMan =
				(bool)m_Variables[TxPower.NameStrings.MeasuredBurstWidthAutoMan].Value;
			//5) Set the burst width input
			m_ResultsConductor.BurstWidthInput = (double)m_Variables[TxPower.NameStrings.BurstWidthInput].Value;
			//6) Set sample interval
			m_ResultsConductor.SampleInterval = m_IQAcqHandler.SampleInterval;
			//7) Give the number of points in the data there are going to be
			m_ResultsConductor.AcquisitionPoints =
				(int)m_Variables[TxPower.NameStrings.Actual_AcquisitionPoints].Value;
			//8) Give the acquisition time in sec
			m_ResultsConductor.AcquisitionTime =
				(double)m_Variables[TxPower.NameStrings.Actual_AcquisitionTime].Value;

			m_ResultsConductor.MeasModeTdscdma = (bool)m_Variables[TxPower.NameStrings.MeasMethodTdscdma].Value;
			//9) Give the index of timeslot applied to
			m_ResultsConductor.AnalysisTimeSlotIndex =
				(int)m_Variables[TxPower.NameStrings.AnalysisTimeSlotIndex].Value;
			m_ResultsConductor.TriggerSource = (TriggerSource)m_Variables[EnumStatics.TriggerSource].Value;
		}

		private void GetResultsFromResultsConductor()
		{
			m_Variables[TxPower.NameStrings.IQ_Data_Volts].Value = m_ResultsConductor.IQData_Volts;
			m_Variables[TxPower.NameStrings.IQ_Data_MagSqr].Value = m_ResultsConductor.IQData_MagSqr;
			m_Variables[TxPower.NameStrings.IQ_Data_MagSqrLog].Value = m_ResultsConductor.IQData_MagSqrLog;
			m_Variables[TxPower.NameStrings.SampleRate].Value = m_ResultsConductor.SampleRate;

			m_Variables[TxPower.NameStrings.MeasuredBurstWidth].Value =
			m_ResultsConductor.MeasuredBurstWidth;

			m_Variables[TxPower.NameStrings.FullBurstWidth].Value =
				m_ResultsConductor.FullBurstWidth;

			m_Variables[TxPower.NameStrings.MeasuredBurstPoints].Value =
				m_ResultsConductor.MeasuredBurstPoints;

			m_Variables[TxPower.NameStrings.MeasuredBurstStartTime].Value =
				m_ResultsConductor.MeasuredBurstStartTime;
			m_Variables[TxPower.NameStrings.MeasuredBurstStopTime].Value =
				m_ResultsConductor.MeasuredBurstStopTime;

			m_Variables[TxPower.NameStrings.AboveThresholdPts].Value =
				m_ResultsConductor.AboveThresholdPts;

			m_Variables[TxPower.NameStrings.SingleTimeSlotPts].Value =
				m_ResultsConductor.SingleTimeSlotPts;

			m_Variables[TxPower.NameStrings.CurrentOutputPwr_Averaged].Value =
				m_ResultsConductor.CurrentOutputPwr_Averaged;

			m_Variables[TxPower.NameStrings.CurrentMaxValueInTrace].Value =
				m_ResultsConductor.CurrentMaxValueInTrace;

			m_Variables[TxPower.NameStrings.CurrentMinValueInTrace].Value =
				m_ResultsConductor.CurrentMinValueInTrace;
		}

		#endregion // help methods


	} // end of class TxPower

} // end of namespace Agilent.SA.MAC
