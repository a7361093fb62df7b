using System;
using Agilent.Physics;
using Agilent.SAPhysics;
using Agilent.SAPhysics.NoiseSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// NoiseSourceControl - Exposes NoiseSource properties and methods the user is able to call.
    /// </summary>
    [MacEngineAttribute("NoiseFigure Measurement Class", "Measurement")]
    public class NoiseSourceControl : IDisposable
    {
        #region Variables
        // Physics object provides a means by which we can contact Physics server.
        PhysicsRequestFactory m_requestFactory;

        // Request that tells the NoiseSource object to power on/off.
        NoiseSourceRequest m_NoiseSourceRequest;
        /// <summary>
        /// Shim-wrapped handler is kept so the exact same delegate can be removed in Dispose.
        /// </summary>
        private Agilent.SAPhysics.NoiseSource.CompleteEventHandler m_NoiseSourceRequestCompleteEventHandler;

        // Connect object is used to control/monitor the physical connection.
        Agilent.SAPhysics.PhysicsStatus.PhysicsStatusRequest m_phys;
        private Agilent.SAPhysics.PhysicsStatus.CompleteEventHandler m_physCompleteEventHandler;

        //indicates if a usb noisesource box is connected to the analyzer.
        bool m_SNSConnected = false;

        /// <summary>
        /// Once set, a later change of connection state is reported as disconnected; cleared
        /// whenever the status reports no source connected.
        /// </summary>
        bool m_SNSReadFailure = false;

        /// <summary>
        /// The first status callback always reports the connection state; later callbacks report
        /// only changes. Processing the noise source request also ends this first-run phase.
        /// </summary>
        bool m_InitializationRun = true;
        /// <summary>
        /// Marks that the next noise source completion is a temperature read, so the read flag is
        /// turned off and SNSTempReadComplete is raised.
        /// </summary>
        bool m_GettingTemperature = false;

        object _sync = new object();

        #endregion Variables

        #region Properties
        /// <summary>
        /// Contains a way to turn on/off the SNS.
        /// </summary>
        public Keysight.SA.Data.OnOffValue SourceState 
        { 
            set
            {
                // Only sets the flag on the request; nothing is sent until
                // ProcessNoiseSourceRequest runs.
                if (value == Keysight.SA.Data.OnOffValue.ON)
                    m_NoiseSourceRequest.PowerOn = true;
                else
                    m_NoiseSourceRequest.PowerOn = false;
            }
        }

        public NoiseSourceType SourceType
        {
            get
            {
                return m_NoiseSourceRequest.NoiseSourceType;
            }
            set
            {
                m_NoiseSourceRequest.NoiseSourceType = value;
            }
        }	

        /// <summary>
        /// Returns a reference to the NoiseSourceRequest for attaching to the Complete event.
        /// </summary>
        public NoiseSourceRequest NoiseSourceRequest
        { 
            get
            {
                return m_NoiseSourceRequest;
            }
        }

        /// <summary>
        /// Indicates wheter a noise source is connected to the instrument or not.
        /// </summary>
        public bool SNSConnectedState
        {
            get
            {
                return m_SNSConnected;
            }
        } //end SNSConnectedState

        #endregion Properties

        #region Events
        /// <summary>
        /// NoiseSource is connected.
        /// </summary>
        public event EventHandler SNSConnected;

        /// <summary>
        /// Temperature read from the SNS was completed.
        /// </summary>
        public event EventHandler SNSTempReadComplete;

        /// <summary>
        /// The USB noise source adapter reported invalid hardware.
        /// </summary>
        public event EventHandler UsbNoiseSourceAdapterFailed;

        #endregion Events


        #region Public Interface

        /// <summary>
        /// Construction
        /// </summary>
        public NoiseSourceControl(PhysicsRequestFactory prf)
        {
            m_requestFactory = prf;

            // Setup the noise source request object
            m_NoiseSourceRequest = (NoiseSourceRequest)(m_requestFactory.ConstructRequest("NoiseSource"));
            // The request must exist before subscribing; the handler goes through NoiseSourceShim,
            // and the same wrapper is removed in Dispose.
            m_NoiseSourceRequestCompleteEventHandler = NoiseSourceShim.Create(new CompleteEventHandler( NoiseSourceRequestCompleted));
            m_NoiseSourceRequest.Complete += m_NoiseSourceRequestCompleteEventHandler;

            // Setup the status request object.
            m_phys =
                (Agilent.SAPhysics.PhysicsStatus.PhysicsStatusRequest)
                m_requestFactory.ConstructRequest(
                    "PhysicsStatus");

            m_physCompleteEventHandler =
                Agilent.SAPhysics.PhysicsStatus.EventShim.Create(
                    this.StatusRequestCompleted);

            m_phys.Complete += m_physCompleteEventHandler;

            // Starts the status request so the first callback reports whether a smart noise source
            // is connected.
            m_phys.Process();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~NoiseSourceControl()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Used to clean up the internal PhysicsRequest objects created by this class.  Must remove eventhandlers
        /// that were attached to the Physics event methods as well.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool m_disposed = false;
        /// <summary>
        /// Used to clean up the internal PhysicsRequest objects created by this class.  Must remove eventhandlers
        /// that were attached to the Physics event methods as well.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing; the finalizer path only drops references because the
            // requests may already be finalized.
            if (m_disposed) return;
            if (disposing)
            {
                // Unsubscribe before disposing so no completion callback reaches this object
                // afterwards.
                if (this.m_NoiseSourceRequest != null)
                {
                    //free managed resources here
                    m_NoiseSourceRequest.Complete -= m_NoiseSourceRequestCompleteEventHandler;
                    this.m_NoiseSourceRequest.Dispose();
                }
                if (m_phys != null)
                {
                    m_phys.Complete -= m_physCompleteEventHandler;
                    this.m_phys.Dispose();
                }
            }
            m_NoiseSourceRequest = null;
            m_phys = null;
            m_disposed = true;
        }

        /// <summary>
        /// Process the SNS power on/off request.
        /// </summary>
        public void ProcessNoiseSourceRequest()
        { 
            // Serializes processing and the first-run flag change when several threads start a
            // request.
            lock (_sync)
            {
                m_InitializationRun = false;
                m_NoiseSourceRequest.Process();
            }
        }

        public void ReadTempFromSNS()
        {
            m_GettingTemperature = true;
            // Type and EEPROM format are forced for the temperature read and overwrite any earlier
            // SourceType setting.
            this.m_NoiseSourceRequest.NoiseSourceType = NoiseSourceType.NG346Series;
            this.m_NoiseSourceRequest.EepromFormatType = EepromFormatType.HP346Format;
            this.m_NoiseSourceRequest.TemperatureReadOn = true;

            ProcessNoiseSourceRequest();
        }

        #endregion Public Interface

        #region Private Methods

        /// <summary>
        /// Noise Source's null Physics callback
        /// </summary>
        /// <param name="sender">the Physics object that generated the callback event</param>
        /// <param name="outputs">the CompleteEventArgs of the noise source request.</param>
        private void NoiseSourceRequestCompleted(object sender, object outputs)
        {
            CompleteEventArgs c = (CompleteEventArgs)outputs;
            // Adapter failure is reported independently of the temperature read, so one completion
            // can raise both events.
            if (!c.ValidHardware)
            {
                EventHelper.SafeInvokeEvent(this.UsbNoiseSourceAdapterFailed, this, c);
            }
            if (m_GettingTemperature)
            {
                this.m_NoiseSourceRequest.TemperatureReadOn = false;
                m_GettingTemperature = false;
                //fire off an event when the temperature read is completed.
                EventHelper.SafeInvokeEvent(this.SNSTempReadComplete, this, c);
            }
        }

        /// <summary>
        /// Callback from Physics.PhysicsStatusRequest.  The noise source connection state is updated with this callback.
        /// </summary>
        /// <param name="sender">the Physics object that generated the callback event</param>
        /// <param name="outputs">the result of the request</param>
        private void StatusRequestCompleted(object sender, Object outputs)
        {
            Agilent.SAPhysics.PhysicsStatus.CompleteEventArgs c = (Agilent.SAPhysics.PhysicsStatus.CompleteEventArgs)outputs;

            if (!c.SNSConnected)
            {
                m_SNSReadFailure = false;
            }
            // Sets m_SNSConnected before raising the event, so handlers see the new state.
            if (this.m_InitializationRun)
            {
                m_SNSConnected = c.SNSConnected;
                //fire off an event so that sa engine can take proper action.
                EventHelper.SafeInvokeEvent(this.SNSConnected, this, c);
                m_InitializationRun = false;
            }  
            else if (c.SNSConnected != m_SNSConnected)
            {
                m_SNSConnected = c.SNSConnected;
                //fire off an event so that sa engine can take proper action.
                if (m_SNSReadFailure)
                {
                    // Changes the event arguments so handlers see a disconnect while
                    // m_SNSConnected keeps the reported value.
                    c.SetSNSConnected(false);
                }
                EventHelper.SafeInvokeEvent(this.SNSConnected, this, c);
            }
        }


        #endregion Private Methods

        /// <summary>
        /// Safe to call after Dispose, since the request reference is then null.
        /// </summary>
        internal void Abort()
        {
            if (this.m_NoiseSourceRequest != null)
                this.m_NoiseSourceRequest.Abort();
        }
    } //end NoiseSourceControl
}
