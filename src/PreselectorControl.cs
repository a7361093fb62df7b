using System;
using Agilent.Physics;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Alignment;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// PreselectorControl - Exposes preselector properties and methods the user is able to call.
    /// </summary>
    [MacEngineAttribute("NoiseFigure Measurement Class", "Measurement")]
    public class PreselectorControl : IDisposable
    {
        #region Variables
        // Physics object provides a means by which we can contact Physics server.
        PhysicsRequestFactory m_requestFactory;

        // Request that perfoms pressle peak functionality.
        AlignmentRequest m_preselectorPeak;

        /// <summary>
        /// Holds only what callers assign; nothing in this class computes it.
        /// </summary>
        double m_Adjustment; // the calculated adjustment.
        /// <summary>
        /// Starts out failed until a caller records a successful adjustment.
        /// </summary>
        bool m_AdjustmentFailed = true;
        System.Collections.ArrayList preselectorData;
        System.Threading.AutoResetEvent m_autoResetEvent = new System.Threading.AutoResetEvent(false);

        #endregion Variables

        #region Properties

        /// <summary>
        /// Gets/Sets the adjustment.
        /// </summary>
        public double Adjustment
        {
            get
            {
                return m_Adjustment;
            }
            set
            {
                m_Adjustment = value;
            }
        }

        public bool AdjustmentFailed
        {
            get
            {
                return m_AdjustmentFailed;
            }
            set
            {
                m_AdjustmentFailed = value;
            }
        }
        
        /// <summary>
        /// Preselector Peak request object.
        /// </summary>
        public AlignmentRequest PreselectorPeak
        {
            get
            {
                return m_preselectorPeak;
            }
            set
            {
                m_preselectorPeak = value;
            }
        }

        #endregion Properties

        #region Public Interface

        /// <summary>
        /// Construction
        /// </summary>
        public PreselectorControl(string physicsHost)
        {
            preselectorData = new System.Collections.ArrayList();

            // Uses the in-process physics server when one is registered, otherwise connects to the
            // named host.
            IPhysicsServer server = InstInterfaces.InstrumentServiceProvider.GetService<IPhysicsServer>();
            if (server == null)
            {
                m_requestFactory = new PhysicsRequestFactory(physicsHost);
            }
            else
            {
                m_requestFactory = new PhysicsRequestFactory(server);
            }

             m_preselectorPeak = null;
            // The alignment may not be available; then m_preselectorPeak stays null and build,
            // process and abort do nothing.
            IPhysicsRequest physRequest = m_requestFactory.ConstructAlignment("PreselectorPeakAlgorithm");
            if (physRequest != null)
                m_preselectorPeak = (AlignmentRequest)physRequest;
        }

        public void BuildnProcessRequest(double centFreq)
        {
            // Skipped entirely when no preselector peak alignment was created.
            if (m_preselectorPeak != null)
            {
                // always clear all old data before use.
                this.ClearRequestData();

                // Order matters: the center frequency first, then the coarse mode flag.
                preselectorData.Add(centFreq);      // add cent freq
                preselectorData.Add(true);      // add coarse mode flag to always go into coarse mode

                // send to physics server
                m_preselectorPeak.Data = preselectorData;
                // The same list instance is reused for each request and cleared before being
                // filled again.
                m_preselectorPeak.Process();
            }
        }

        public void ClearRequestData()
        {
            preselectorData.Clear();
        }

        public void Abort()
        {
            if (m_preselectorPeak != null)
                this.m_preselectorPeak.Abort();
        }

      
        /// <summary>
        /// Destructor
        /// </summary>
        ~PreselectorControl()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Unlike NoiseSourceControl there is no disposed flag; a second call finds both
            // references null and skips the cleanup.
            if (disposing)
            {
                if (m_preselectorPeak != null)
                {
                    // Free managed resources here
                    // inform request object to free all internal reference to us
                    this.m_preselectorPeak.Dispose();
                }

                if (this.m_autoResetEvent != null)
                {
                    this.m_autoResetEvent.Close();
                }
            }
            m_preselectorPeak = null;
            m_autoResetEvent = null;
        }

        #endregion Public Interface

    } //end PreselectorControl
}
