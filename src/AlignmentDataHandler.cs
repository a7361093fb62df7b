/*
 * Fetches the aligned mechanical attenuator value for a nominal setting through a physics
 * AlignmentDataRequest, and blocks until that value arrives. The constructor builds the request
 * and hooks its Complete event. Setup must then fill in the command, file number and index before
 * Execute processes the request. Execute waits on an AutoResetEvent, which the completion handler
 * sets after it stores OutputData, or which AbortTask sets to end the wait early. Both values live
 * in Variables under the NameStrings keys.
 */
using System;
using System.Diagnostics;
using System.IO;
using Agilent.SAPhysics.AlignmentData;
using Agilent.Physics;
using Agilent.SA.Utils;


namespace Agilent.SA.MAC
{
    internal class AlignmentDataHandler : MacEngineBase
    {
        /// <summary>
        /// Lets a repeated Dispose call return at once.
        /// </summary>
        private bool m_disposed = false;

        private System.Threading.AutoResetEvent m_alignmentDataResetEvent;

        private AlignmentDataRequest m_alignmentDataRequest;

        /// <summary>
        /// Kept so that Dispose removes the same handler instance that was added.
        /// </summary>
        private CompleteEventHandler m_alignmentDataCompleteEventHandler;

        public AlignmentDataHandler() : this ("localhost")
        { 
        } // ctor

        public AlignmentDataHandler(string hostName)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AlignmentDataHandler(" + hostName + ")", "AlignmentDataHandler");
            m_alignmentDataResetEvent = new System.Threading.AutoResetEvent (false);

            GetPhysicsInterface (hostName);
        } // ctor

        /// <summary>
        /// Seeded with 0.0 rather than 0, because the properties cast Value to double, and that
        /// cast fails on a boxed int.
        /// </summary>
        protected override void ConstructVariables()
        {
            Variables.Add(NameStrings.NominalMechanicalAttenuatorValue, 0.0);
            Variables.Add(NameStrings.AlignedMechanicalAttenuatorValue, 0.0);
        }

        private void GetPhysicsInterface(string hostName)
        {
            PhysicsRequestFactory factory = null;
            AlignmentDataRequest alignmentDataRequestRef = null;
            // If an IPhysicsServer is registered, the factory is built from it; otherwise the
            // factory is built from the host name.
            IPhysicsServer physicsServerRef = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IPhysicsServer>();
            if (physicsServerRef == null)
            {
                // SA instrument app case
                factory = new PhysicsRequestFactory(hostName);
            }
            else
            {
                // Signal Studio case ... 
                factory = new PhysicsRequestFactory(physicsServerRef);
            }

            // "as" yields null for any other request type, and the subscription below then throws.
            alignmentDataRequestRef = factory.ConstructRequest("AlignmentData") as AlignmentDataRequest;
            m_alignmentDataRequest = alignmentDataRequestRef;

            m_alignmentDataCompleteEventHandler = EventShim.Create(new CompleteEventHandler(AlignmentDataRequestCompleted));
            
            m_alignmentDataRequest.Complete += m_alignmentDataCompleteEventHandler;
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;

            if (disposing)
            {
                if (m_alignmentDataRequest != null)
                {
                    // Unsubscribed before the request is disposed, so no late completion reaches
                    // this handler.
                    m_alignmentDataRequest.Complete -= m_alignmentDataCompleteEventHandler;
                    (m_alignmentDataRequest as PhysicsRequest).Dispose();
                }
                if (m_alignmentDataResetEvent != null)
                {
                    m_alignmentDataResetEvent.Close();
                }
            }
            m_alignmentDataRequest = null;
            m_alignmentDataResetEvent = null;

            base.Dispose(disposing);
            m_disposed = true;
        }

        public double NominalMechanicalAttenuation
        {
            get
            {
                return (double)this.Variables[NameStrings.NominalMechanicalAttenuatorValue].Value;
            }
            set
            {
                this.Variables[NameStrings.NominalMechanicalAttenuatorValue].Value = value;
            }
        }

        public double AlignedMechanicalAttenuation
        {
            get
            {
                return (double)this.Variables[NameStrings.AlignedMechanicalAttenuatorValue].Value;
            }
            private set
            {
                this.Variables[NameStrings.AlignedMechanicalAttenuatorValue].Value = value;
            }
        }

        protected override void AbortTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask()", "AlignmentDataHandler");
            base.AbortTask();

            // Setting the event ends Execute's wait with true. The timeout fallback is then
            // skipped, and the aligned value keeps whatever it held before.
            if (m_alignmentDataRequest != null)
            {
                (m_alignmentDataRequest as PhysicsRequest).Abort();
            }
            // trap the timeout, in case we never get the done event (because we were killed)
            m_alignmentDataResetEvent.Set();

            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }
        public override void Setup()
        {
            m_alignmentDataRequest.Command = CommandType.GetMechAttenuation;
            m_alignmentDataRequest.FileNumber = 214;
            // Half the nominal value, truncated, plus one: nominal 10 gives index 6; nominal 7
            // gives (int)3.5 = 3, so index 4; nominal 0 gives index 1.
            m_alignmentDataRequest.Index = (int)(this.NominalMechanicalAttenuation / 2) + 1;
        }
        public override void Execute()
        {
            // Clears any leftover signal, which would otherwise end the wait at once with the
            // previous value.
            m_alignmentDataResetEvent.Reset();

            (m_alignmentDataRequest as PhysicsRequest).Process();

            // Waits at most 180000 ms, which is three minutes; true means the completion handler
            // or AbortTask set the event.
            bool haveResults = m_alignmentDataResetEvent.WaitOne(180000);

            if (haveResults == false)
            {
                AssertUtil.DebugAssert("AlignmentDataHandler", false, "AlignmentData request doesn't return the aligned value. So nominal value is returned, insted.", "", null);
                // On timeout, the aligned value is set equal to the nominal value.
                this.AlignedMechanicalAttenuation = this.NominalMechanicalAttenuation;
            }
        }

        private void AlignmentDataRequestCompleted(object sender, object args)
        {
            CompleteEventArgs AlignmentDataArgs = (CompleteEventArgs)args;

            this.AlignedMechanicalAttenuation = AlignmentDataArgs.OutputData;

            // Set only after the value is stored, so Execute reads the new result once it wakes.
            m_alignmentDataResetEvent.Set();
        }

        #region Strings

        public class NameStrings
        {
            public const string NominalMechanicalAttenuatorValue = "NominalMechanicalAttenuatorValue";
            public const string AlignedMechanicalAttenuatorValue = "AlignedMechanicalAttenuatorValue";

        }

        #endregion
    }      
}
