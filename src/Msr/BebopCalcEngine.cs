using System;
using System.Collections;
using Bebop;
using Agilent.SA.Dsp;
using Agilent.SA.MAC;
using Agilent.SA.InstrumentManagement;


namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Base class for Bebop Calc Engine
    /// </summary>
    /// <remarks>This class is Bebop specific. You should derive from this class if you intend to use a Bebop calculation in your custom calculations.
    /// </remarks>
    public class BebopCalcEngine : CalcEngineBase, ICloneable
    {
        #region Fields
        /// <summary>
        /// Volatile because Abort may be called from another thread while Execute runs.
        /// </summary>
        protected volatile bool _aborted;

        #endregion

        #region Properties
        public MsrBopConfiguration BopConfiguration {get; set;}
        public Hashtable ParameterData {get; set;}
        [Obsolete] public Hashtable BebopOutputData {get; set;}
        public Hashtable CalcEngineOutputData { get; set; }
		public object ThreadOutputDataKey { get; set; }
        public int AverageNumber { get; set; }
        public double TriggerInterpolatorTime { get; set; }
        public double SampleInterval { get; set; }
        public PhysicsEnums.TriggerSource TriggerSource { get; set; }
		public double CaptureMargin { get; set; }

        /// <summary>
        /// Stored in the output table so averaging state travels with the shared results.
        /// </summary>
        public int AverageCount
        {
            get
            {
                object o = CalcEngineOutputData["Average Counter"];
                // A missing counter counts as zero.
                return (o == null) ? 0 : (int)o;
            }
            set
            {
                CalcEngineOutputData["Average Counter"] = value;
            }
        }

		public ErrorStatusBits ErrorStatus
		{
			get
			{
				Object erro = CalcEngineOutputData[NameStrings.CarrierErrorStatus];

				// An absent status entry reads as no error.
				return (erro == null) ? ErrorStatusBits.NoError : (ErrorStatusBits)erro;
			}
			set
			{
				CalcEngineOutputData[NameStrings.CarrierErrorStatus] = value;
			}
		}

		/// <summary>
		/// Used by HandlerPropertyControl to access the bebop handler
		/// </summary>
		internal override MsrBebopHandler BebopHandler
		{
			get
			{
				return base.BebopHandler;
			}
			set
			{
				// Moves the configuration-applied subscription from the old handler to the new
				// one, so only one handler notifies this engine.
				if (base.BebopHandler != value)
				{
					// A new delegate over the same method compares equal, so the unsubscribe
					// removes the earlier one.
					EventHandler _handler = new EventHandler(BebopHandler_BopConfigurationApplied);
					if (base.BebopHandler != null)
					{
						base.BebopHandler.BopConfigurationApplied -= _handler;
					}
					base.BebopHandler = value;
					if (base.BebopHandler != null)
					{
						base.BebopHandler.BopConfigurationApplied += _handler;
					}
				}
			}
		}

        #endregion

        #region Constructors

        public BebopCalcEngine()
        {
            this.AverageNumber = 1;
        }

        protected BebopCalcEngine(BebopCalcEngine original)
            :base(original)
        {
            this.BopConfiguration = original.BopConfiguration;
            // ParameterData and CalcEngineOutputData are shared with the original, so clones
            // average into the same tables.
            this.ParameterData = original.ParameterData;
            this.CalcEngineOutputData = original.CalcEngineOutputData;
			this.ThreadOutputDataKey = original.ThreadOutputDataKey;
            this.AverageNumber = original.AverageNumber;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Resets the Calc Engine just before Run is called from the pipeline.
        /// </summary>
        internal override void Reset()
        {
            // The counter is only cleared when averaging is on; with averaging off it is never
            // used.
            if (this.AverageNumber > 1)
            {
                this.AverageCount = 0;
            }
            // Errors accumulate with OR during a run, so they are cleared here first.
            this.ErrorStatus = ErrorStatusBits.NoError;
            this._aborted = false;
        }

        /// <summary>
        /// Prepares the Calc Engine for the next call to Run.  The handler will contain
        /// all the acquisition information
        /// </summary>
        /// <param name="handler">The acquisition handler.</param>
        internal override void Setup(IMacEngine handler)
        {            
			var ptsActual = (int)handler.Variables["ActualAcquisitionPoints"].Value;
            float[] data = (float[])handler.Variables["DataFloat"].Value;

			var size = 2 * ptsActual;
			if (size >= this.Data.MaxLength)
			{
				size = this.Data.MaxLength;
				size = (size / 2) * 2;
			}

			this.Data.CopyFrom(data, 0, 0, size, true);
			if (IsRawMainTimeActive)  // temporary WA
				this.RawMainTimeV.CopyFrom(data, 0, 0, size, true);

            this.TriggerInterpolatorTime = (double)handler.Variables["TriggerInterpolatorTime"].Value;
            
			// Either an ADC overrange or an input overload is reported as AdcOverRange.
			if (((Hashtable)handler.Variables["StatusBits"].Value).ContainsKey(Agilent.SA.Types.StatusQuestionableIntegrity.ADCOverRange)
				|| ((Hashtable)handler.Variables["StatusBits"].Value).ContainsKey(Agilent.SA.Types.StatusQuestionableIntegrity.InputOverload))
			{
				this.ErrorStatus |= ErrorStatusBits.AdcOverRange;
			}
        }

		/// <summary>
		/// Create a complete BebopHandler, setup the BebopHandler, update the HardwareSetup to reflect the change from 
		/// the BebopHandler, the request for the hardware setup information should come from the init channel device 
		/// request, the sample rate is required for "External Trigger" mode setup for Hardbop.
		/// </summary>
		internal Hashtable GetHwSetupData(MsrBebopHandler bebopHandler)
		{
			bebopHandler.BopConfiguration = this.BopConfiguration;
			bebopHandler.ParameterData = this.ParameterData;
			// Forces a full reinitialization so the returned data reflects this configuration
			// rather than a cached one.
			bebopHandler.ForceInitialization();
			bebopHandler.Setup();	// To setup the Bebop handler.
			bebopHandler.UpdateHwSetupData();	// To update the Bebop handler HwSetupData.
			return bebopHandler.HwSetupData;
		}

		internal virtual void ResetOutPutData(Hashtable outputData)
		{

		}

        /// <summary>
		/// Give the data to Bebop and calculate results
        /// </summary>
        internal override void Execute()
        {
            this.BebopHandler.BopConfiguration = this.BopConfiguration; 
            this.BebopHandler.ParameterData = this.ParameterData;			

            // Update the Bebop Engine if the required parameter is different
			this.BebopHandler.Setup();

            // To peform multi-threading, we only want to setup up the bebop handlers, and not to execute() them. 
			if (this.InitOnly)
				return;

            this.BebopHandler.InputData = this.Data;

            // Each thread has its own output table under ThreadOutputDataKey.
            Hashtable outputDataTemp = this.ThreadData[this.ThreadOutputDataKey] as Hashtable;

			this.BebopHandler.OutputData = outputDataTemp;

            // Checks abort both before and after the bebop run so an aborted run never reaches
            // averaging.
            if (this._aborted)
                return;

            this.ExecuteBebop();

            if (this._aborted)
                return;

			// If averaging is on 
			if (this.AverageNumber > 1)
			{
				// The output table is shared between clones, so reading, averaging and
				// incrementing the counter must happen under one lock.
				lock (this.CalcEngineOutputData)
				{
					int count = this.AverageCount;
					this.AverageResults(outputDataTemp, count);
					this.AverageCount = ++count;
				}
			}
			else
			{
				// -1 tells AverageResults that averaging is off.
				this.AverageResults(outputDataTemp, -1);
			}
        }

        protected virtual void ExecuteBebop()
        {
            this.BebopHandler.Execute();
        }

        internal virtual void ExecuteFetchBebop()
        {
        }

        protected virtual void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
        }

        /// <summary>
        /// Whenever the Bebop handler configuration changes, we will need to re-initializi and re-setup the channel device return hardware setup data.
        /// </summary>
        void BebopHandler_BopConfigurationApplied(object sender, EventArgs e)
        {
            this.InitializeBebopHandler();
        }

        protected virtual void InitializeBebopHandler()
        {
        }

        internal override void Abort()
        {
            this._aborted = true;
            if (this.BebopHandler != null)
            {
                this.BebopHandler.Abort();
            }            
        }

        #endregion

        #region Misc (Overriden, IClonable etc...)

        public override string ToString()
        {
            return "BebopCalcEngine (" + this.BopConfiguration.ToString() + ")";
        }
        
        /// <summary>
        /// Creates a copy of this calc engine.
        /// </summary>
        /// <returns>A new Bebop calc engine</returns>
        public virtual Object Clone()
        {
            return new BebopCalcEngine(this);
        }

        #endregion

        #region Some string names

        /// <summary>
        /// Par of Public API - used for get statuc
        /// Contains names for Status vectors and indexes
        /// </summary>
        public static class NameStrings
        {
            public const string CarrierErrorStatus = "CarrierErrorStatus";
        }

        #endregion
    }
}
