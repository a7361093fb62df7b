using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Helper class for invoking events.  Provides one function for invoking events and ensures they complete
    /// without exceptions.
    /// </summary>
    public class EventHelper
    {
        /// <summary>
        /// Static utility function for firing the input event.  Secures the option of firing each event handler and
        /// removing any that fail due to exceptions.
        /// </summary>
        /// <param name="myEvent">The event delegate to fire.</param>
        /// <param name="source">The object firing the event.</param>
        /// <param name="args">The event arguments</param>
        static public void SafeInvokeEvent(EventHandler myEvent, object source, EventArgs args)
        {
            if (myEvent != null)
            {
                EventHandler the_EVH = null;
                // Each handler is called on its own, so an exception from one subscriber does not
                // stop the remaining subscribers from running.
                foreach(Delegate the_del in myEvent.GetInvocationList())
                {
                    try
                    {
                        the_EVH = (EventHandler)the_del;
                        the_EVH(source, args);
                    }
                    catch (Exception e)
                    {
                        // A throwing handler is reported through the debug assert with the full
                        // exception text, and the loop then moves on to the next handler.
                        Utils.AssertUtil.DebugAssert("SafeInvokeEvent", false, 
                            "An Exception is caught in Agilent.SA.Mac.EventHelper",
                            e.ToString());
                        myEvent -= the_EVH;
                    }
                }
            }
        }
    }
}
