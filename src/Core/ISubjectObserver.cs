using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The source side of an observed event: observers attach and detach their handlers, Notify
    /// passes an event on to them, and Update (the sink side, as in IObserver) is what a source calls.
    /// </summary>
    public interface ISubjectObserver
    {
        void Update(object source, EventArgs args);
        bool Attach(EventHandler evh);
        bool Detach(EventHandler evh);
        void Notify(object source, EventArgs args);
    }
}
