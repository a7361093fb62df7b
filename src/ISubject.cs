/*
 * Contract for attaching and detaching event handlers, sending notifications with a source and
 * arguments, and exposing the notify event.
 */
using System;

namespace Agilent.SA.MAC
{
    public interface ISubject
    {
        bool Attach(EventHandler o);

        bool Detach(EventHandler o);

        void Notify(object source, EventArgs args);

        event EventHandler m_evhNotify;
    }
}
