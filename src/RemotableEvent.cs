using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class inherits from MarshalByRefObject.  It adds the ability to have     
    /// your event sent to remote clients.
    /// </summary>
    public class RemotableEvent : MarshalByRefObject, ISubject
    {
        /// <summary>
        /// Holds the subscribers; Attach and Detach add and remove handlers here.
        /// </summary>
        public event EventHandler m_evhNotify;

        #region ISubject メンバ
        public bool Attach(EventHandler evh)
        {
            this.m_evhNotify += evh;
            return true;
        }

        public bool Detach(EventHandler evh)
        {
            this.m_evhNotify -= evh;
            return true;
        }

        public void Notify(object source, EventArgs args)
        {
            // The null check is required, because SafeInvokeEvent reads the invocation list of
            // this field.
            if (m_evhNotify != null)
                this.SafeInvokeEvent(source, args);
        }
        #endregion

        /// <summary>
        /// A null lease keeps this object alive for remote subscribers without any sponsor.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // Must remain active when used between app domains.
            return null;
        }

        private void SafeInvokeEvent(object source, EventArgs args)
        {
            EventHandler the_EVH = null;
            // Each subscriber is called separately. One that throws, such as an unreachable remote
            // client, is written to the console and detached, so later notifications skip it.
            foreach (Delegate the_del in m_evhNotify.GetInvocationList())
            {
                try
                {
                    the_EVH = (EventHandler)the_del;
                    the_EVH(source, args);
                }
                catch (Exception e)
                {
                    Console.WriteLine("An Exception is caught in Agilent.SA.Mac.RemotableEvent : \n" + e.ToString());
                    this.m_evhNotify -= the_EVH;
                }
            }
        }

    }


    /// <summary>
    /// Local Event :
    ///     This is a subclass for local event, the remote event needs to traverse 
    ///     multiple contexts, where this one doesn't.
    /// </summary>
    public class LocalEvent : ISubject
    {
        public event EventHandler m_evhNotify;

        #region ISubject メンバ
        public bool Attach(EventHandler evh)
        {
            this.m_evhNotify += evh;
            return true;
        }

        public bool Detach(EventHandler evh)
        {
            this.m_evhNotify -= evh;
            return true;
        }

        public void Notify(object source, EventArgs args)
        {
            // Unlike RemotableEvent, an exception from any handler propagates to the caller of
            // Notify and stops the handlers after it.
            if (m_evhNotify != null)
                this.m_evhNotify(source, args);
        }
        #endregion
    }

    /// <summary>
    /// This class handles the event delegate and provides that replacing the normal EventHandler with
    /// return and EventHandler with the cascading version. Returned event handle provides that new event handles
    /// and event invoking where the target is a remote object
    /// </summary>
    public class EventHandlerFactory
    {
        static public EventHandler Create(EventHandler neh, bool remotingFlag)
        {
            // With remotingFlag set, the caller receives a handler bound to CascadeEvent.Update,
            // and neh is reached through the CascadeEvent. Otherwise neh is returned unchanged.
            if (remotingFlag == true)
            {
                // a cascade event object with the suppliled event handler   
                ISubjectObserver cevent = new CascadeEvent();
                cevent.Attach(neh);

                // create a local event handler to be supplied to the caller.  Will then call the
                // argument returned from CascadeEvent.Update
                EventHandler myHandler = new EventHandler(cevent.Update);

                // return it
                return myHandler;
            }
            else
            {
                // Return the original event handler.
                return neh;
            }
        }
    }
}
