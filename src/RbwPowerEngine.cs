/*
 * Computes an average power and a power spectral density from the data of a zero-span acquisition
 * handler that the caller supplies through ZeroSpanAcqHandler. Setup clears IsDone. Execute, or
 * the completion delegate exposed as AcqCompletedEventHandler once the caller attaches it to an
 * acquisition, averages the samples, stores ResultPower and ResultPSD, sets IsDone and raises
 * Completed. Both public calls throw once the engine is disposed.
 */
using System;

namespace Agilent.SA.MAC
{

    /// <summary>
    /// This is a MAC object that uses the SAPhysics to acquire the data.
    /// </summary>
    public class RbwPowerEngine : MacEngineBase
        , IRbwPowerEngine
    {
        #region Constant and Variables

        public class NameStrings
        {
            public const String PsdBW = "PsdBW";
            public const String ResultPower = "ResultPower";
            public const String ResultPSD = "ResultPSD";
        }

        private System.EventHandler m_AcqCompletedEventHandler;
        /// <summary>
        /// The engine never attaches this delegate itself; a caller can attach it to an
        /// acquisition's completion event so the results are computed when the sweep ends.
        /// </summary>
        public System.EventHandler AcqCompletedEventHandler
        {
            get { return this.m_AcqCompletedEventHandler; }
        }


        private bool m_disposed = false;
        private bool m_IsDone;

        private ISASweepAcqHandler m_zeroSpanAcqHandler;
        /// <summary>
        /// Must be set before Execute; this engine disposes the handler in Dispose.
        /// </summary>
        public ISASweepAcqHandler ZeroSpanAcqHandler
        {
            get { return m_zeroSpanAcqHandler; }
            set { m_zeroSpanAcqHandler = value; }
        }

        #endregion

        #region Public Properties
        public Double PsdBW
        {
            get { return (Double)Variables["PsdBW"].Value; }
            set { Variables["PsdBW"].Value = value; }
        }

        public double ResultPower
        {
            get { return (double)Variables["ResultPower"].Value; }
            private set { Variables["ResultPower"].Value = value; }
        }

        public double ResultPSD
        {
            get { return (double)Variables["ResultPSD"].Value; }
            private set { Variables["ResultPSD"].Value = value; }
        }

        public bool IsDone
        {
            get { return m_IsDone; }
        }
        #endregion

        #region Constructors & Destructor

        public RbwPowerEngine()
        {
            this.Construction();
        }

        public RbwPowerEngine(string name)
        {
            this.m_Name = name;
            this.Construction();
        }

        private void Construction()
        {
            this.m_AcqCompletedEventHandler = 
                EventHandlerFactory.Create(
                    this.OnAcqCompleted, true);             
        }

        protected override void ConstructVariables()
        {
            this.Variables.Add("PsdBW", 0.0d);
            this.Variables.Add("ResultPower", 0.0d);
            this.Variables.Add("ResultPSD", 0.0d);
        }


        protected override void Dispose(bool disposing)
        {
            if (this.m_disposed)
                return;

            if (disposing)
            {
                if (m_zeroSpanAcqHandler != null)
                    m_zeroSpanAcqHandler.Dispose();
            }

            this.m_zeroSpanAcqHandler = null;

            base.Dispose(disposing);

            this.m_disposed = true;
        }
       
        #endregion

        #region Public Methods
        
        public override void Setup()
        {
            if (this.m_disposed)
                throw new System.ObjectDisposedException("RbwPowerEngine");

            this.SetupTask();
        }

        public override void Execute()
        {
            if (this.m_disposed)
                throw new System.ObjectDisposedException("RbwPowerEngine");

            this.ExecuteTask();
        }

        public override void Initialize(IMac handler)
        {
            if (this.m_disposed)
                throw new System.ObjectDisposedException("RbwPowerEngine");

            // Builds a new delegate, so an instance a caller read before this call is not the one
            // AcqCompletedEventHandler returns afterwards.
            this.m_AcqCompletedEventHandler = 
                EventHandlerFactory.Create(
                    this.OnAcqCompleted, true);            
        }
        
        private void OnAcqCompleted(object source, EventArgs args)
        {
            this.ExecuteTask();                                
        }   

        #endregion

        #region Protected Methods

        protected override void AbortTask()
        {
           SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        private void SetupTask()
        {                  
            this.m_IsDone = false;
        }

        /// <summary>
        /// Averages in linear power and converts back to dB. Example: samples of -10 and -20 dBm
        /// with DataAmount 2 give (0.1 + 0.01) / 2 = 0.055, about -12.6 dBm.
        /// </summary>
        private void ExecuteTask()
        {       
            double sumPower = 0;
            for (int i = 0; i < this.m_zeroSpanAcqHandler.ExData.Length; i++)
            {
                sumPower += Math.Pow(10, this.m_zeroSpanAcqHandler.ExData[i] / 10.0);
            }

            // The divisor is the handler's DataAmount, not the number of samples summed.
            this.ResultPower = 10.0 * Math.Log10(sumPower / this.m_zeroSpanAcqHandler.DataAmount);
            // Scales the power to a 1 Hz density. Example: -12.6 dBm with PsdBW 1 MHz gives -12.6
            // − 60 = -72.6 dBm/Hz.
            this.ResultPSD = this.ResultPower + 10.0 * Math.Log10(1.0 / this.PsdBW);

            // Set before Completed is raised, so listeners see IsDone as true.
            this.m_IsDone = true;            

            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }
        #endregion        
    }
}
