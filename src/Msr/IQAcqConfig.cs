/*
 * Holds the IQ acquisition settings. Apply writes each setting by name into the handler's
 * Variables and then chooses how hardbop is configured. With a HardbopControlHandler and
 * synchronization expected, it sets either normal hardbop control or diagnostic mode. Otherwise it
 * clears the handler's HardbopControl, first setting a wide IF and a resampled sample time when
 * LimitedModeNoSync is on. DiagHardbopOnly and HardbopSyncCorrIndex forward to
 * HardbopControlHandler, so it must be assigned before they are used;
 * HardbopControlLteHandlerWrapper.Setup assigns it before writing DiagHardbopOnly.
 */
using System.Collections;
using Agilent.SA.MAC;
using Agilent.SA.InstrumentManagement;
using Agilent.SA.Physics;
using Agilent.Physics;

namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// A description of the IQ Acquisition configuration.
    /// </summary>
    public class IQAcqConfig : AcqConfigBase
    {
        #region Properties
        public double CenterFrequency { get; set; } 
        public double AcquisitionTime { get; set; } 
        public int AcquisitionPoints { get; set; } 
        public string DataSourceLocation { get; set; } 
        public double IFBW { get; set; } 
        public double IFGain { get; set; } 
        public PhysicsEnums.LOMode LOMode { get; set; } 
        public double TriggerDelay { get; set; } 
        public int VideoDecimation { get; set; }
        public PhysicsEnums.AutoManual VideoDecimationMode { get; set; }
        public PhysicsEnums.AdcDither AdcDither { get; set; }
        public MiscEnums.IFAutomationType IFTypeAuto { get; set; }
        public bool ArbitrarySampleRate { get; set; }

        /// <summary>
        /// Whether to enable hardbop for this measurement/mode
        /// </summary>
        public bool EnableHardbop { get; set; }

        /// <summary>
        /// Filled from the calc engine's Bebop handler by HardbopControlLteHandlerWrapper.Setup,
        /// and read by SetupLimitIQSetting.
        /// </summary>
        public Hashtable BebopHwSetupData { get; set; }

        /// <summary>
        /// Whether this MSR LIMITED mode is expected to perform without achieve synchronization.
        /// </summary>
        public bool LimitedModeNoSync { get; set; }

        public bool DiagHardbopOnly
        {
            get 
            {
                return this.HardbopControlHandler.DiagHardbopOnly;
            }
            set 
            {
                this.HardbopControlHandler.DiagHardbopOnly = value;
            }
        }

        public int DiagHardbopOutputSelect { get; set; }
        
        /// <summary>
        /// Assigned by HardbopControlLteHandlerWrapper.Setup; while it is null, Apply takes the
        /// branch that clears HardbopControl.
        /// </summary>
        internal HardbopControlLteHandler HardbopControlHandler { get; set; }
        
        public int HardbopSyncCorrIndex
        {
            get
            {
                return this.HardbopControlHandler.HardbopSyncCorrIndex;
            }
            set
            {
                this.HardbopControlHandler.HardbopSyncCorrIndex = value;
            }
        }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Constructors
        /// </summary>
        public IQAcqConfig()
        {
            // Properties not set here, such as CenterFrequency and IFBW, start at 0.
            this.AcquisitionPoints = 0; 
            this.AcquisitionTime = 0.0;
            this.DataSourceLocation = string.Empty;
            this.IFGain = 0.0;
            this.LOMode = PhysicsEnums.LOMode.Auto;
            this.TriggerDelay = 0.0;
            this.VideoDecimation = 1;
            this.VideoDecimationMode = PhysicsEnums.AutoManual.Manual;
            this.AdcDither = PhysicsEnums.AdcDither.Off;
            this.IFTypeAuto = MiscEnums.IFAutomationType.None;
            this.ArbitrarySampleRate = false;
            this.EnableHardbop = false;
        }
        #endregion Constructors

        #region Internal Methods
        /// <summary>
        /// Each name written below must already exist in handler.Variables.
        /// </summary>
        internal override void Apply(IMacEngine handler)
        {
            // Set all the properties to the IQ Bebop
            // These all particpate in the reset method.
            handler.Variables["CenterFrequency"].Value = this.CenterFrequency;
			handler.Variables["AcquisitionTime"].Value = this.AcquisitionTime;
			handler.Variables["AcquisitionPoints"].Value = this.AcquisitionPoints;
            handler.Variables["DataSourceLocation"].Value = this.DataSourceLocation;

            handler.Variables["IFTypeAuto"].Value = this.IFTypeAuto;

            // Only when IF automation is None is the IF type forced to Wide; otherwise it is left
            // to automation.
            if (IFTypeAuto == MiscEnums.IFAutomationType.None)
            {
                handler.Variables["IFType"].Value = Agilent.Physics.IFTypes.Wide;
            }

            handler.Variables["ArbitrarySampleRate"].Value = this.ArbitrarySampleRate;
            handler.Variables["IFBW"].Value = this.IFBW;
            handler.Variables["IFGain"].Value = this.IFGain;
            handler.Variables["LOMode"].Value = this.LOMode;
            handler.Variables["TriggerDelay"].Value = this.TriggerDelay;
            handler.Variables["VideoDecimation"].Value = this.VideoDecimation;
            handler.Variables["VideoDecimationMode"].Value = this.VideoDecimationMode;
            handler.Variables["ADCDither"].Value = this.AdcDither;

			// A LimitedModeNoSync config goes to the else branch even when a HardbopControlHandler
			// is present.
			if ((this.HardbopControlHandler != null) && (!this.LimitedModeNoSync))
			{
                if (!this.HardbopControlHandler.DiagHardbopOnly)
                {
                    // Hardbop setup, to setup the Hardbop related settings.
                    this.HardbopControlHandler.SetHardbopControlMode((RfAndBbIQAcqHandler)handler, this.EnableHardbop);
                }
                else
                {
                    this.HardbopControlHandler.SetupTaskHardbopDiagModeAndSetControl((RfAndBbIQAcqHandler)handler);
                }
			}
			else // Use HardbopControlLteHandler as a container object to pass parameter value and keep in AcqConfig.
			{
				if (this.LimitedModeNoSync)
				{
					// BebopHwSetupData must already hold the resampling frequency at this point.
					SetupLimitIQSetting((RfAndBbIQAcqHandler)handler, this.BebopHwSetupData);
				}

				((RfAndBbIQAcqHandler)handler).HardbopControl = null;
			}
        }

        /// <summary>
        /// Setup LIMITED mode for IQ measurement (tablet), use Hboffset sample rate.
        /// </summary>
        /// <param name="handler">The IQ acquisition handler.</param>
        /// <param name="hwSetupData">The bebop hardware setup data.</param>
        protected virtual void SetupLimitIQSetting(RfAndBbIQAcqHandler handler, Hashtable hwSetupData)
        {
            // These are set on the handler after the Variables writes in Apply.
            handler.IFTypeAuto = MiscEnums.IFAutomationType.None;
            handler.IFType = PhysicsEnums.IFTypes.Wide;

            // For example, 30.72e6 Hz gives a SampleTime of about 32.55 ns.
            double samplingFrequency = (double)hwSetupData["hbLteResampFreqChA"];
			handler.SampleTime = 1.0 / samplingFrequency;
        }
        #endregion Internal Methods
    }
}
