using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class manages the dynamic lifetime of a remotable object.  Each reference to a remotable object is leased for
    /// a specific amount of time.  If the lease time is exceeded the object's reference is marked for garbage collection,
    /// potentially causing problems.  This class automatically renews the lease of the remotable object for the configured time.
    /// </summary>
    /// <example>
    /// The following code snippet shows a typical user of this class.
    /// <code>
    /// RemotableClass remote = new RemotableClass();
    /// MacSponsor sponsor = new MacSponsor(30);
    /// ILease lease = remote.GetLifetimeService() as ILease;
    /// lease.Register(sponsor);
    /// </code>
    /// </example>
    public class MacSponsor : MarshalByRefObject, ISponsor
    {
        private bool m_DoRenewal;
        /// <summary>
        /// Lease time in seconds.
        /// </summary>
        private int m_LeaseTime;
        
        /// <summary>
        /// Construtor.  Creates a sponsor that will automatically renew the reference of a remotable object.   
        /// Focus really doesn't need to construct this class.  The sponsor can be created with time = 0.
        /// </summary>
        /// <param name="time">
        /// The time (in seconds) to lease the remotable object's reference.  When the reference has been
        /// leased for the same amount of time again, the remotable object class automatically renews the 
        /// reference for another amount of time specified by time.
        /// </param>
        public MacSponsor(int time)
        {            
            // DoRenewal is set before LeaseTime, so a time of 0 leaves renewal disabled.
            DoRenewal = true;
            LeaseTime = time; 
        }

        /// <summary>
        /// Enables continued lease of the remotable object.  When true, the lease will be automatically
        /// renewed after the identical amount of time specified when this class was constructed.
        /// </summary>
        public bool DoRenewal
        {
            get
            {
                return m_DoRenewal;
            }
            set
            {
                m_DoRenewal = value;
            }
        }

        /// <summary>
        /// The amount of time (in seconds) to lease the reference the next time the lease on the reference is terminated.
        /// </summary>
        public int LeaseTime
        {
            get
            {
                return m_LeaseTime;
            }
            set
            {
                // A zero lease time turns renewal off. Setting a non-zero time later does not turn
                // it back on; only DoRenewal does.
                if (value == 0)
                {
                    m_DoRenewal = false;
                }
                m_LeaseTime = value;
            }
        }

        /// <summary>
        /// This method handles the release of a lease and the renewal of the lease.  Should never need to be called.
        /// </summary>
        /// <param name="lease">Lease on object's remote reference.</param>
        /// <returns>Time, in seconds, that the lease should be extended.</returns>
        public TimeSpan Renewal(ILease lease)
        {
            // lease will renew LeaseTime seconds after it expires.
            if (m_DoRenewal)
                return TimeSpan.FromSeconds(m_LeaseTime);

            // Returning zero tells the lease manager not to extend the lease, so it is allowed to
            // expire.
            return TimeSpan.Zero;
        }
    }
}
