using System;

namespace Agilent.SA.MAC
{

	// The sink interface is IObserver
	// The source interface is ISubjectObserver
	public class CascadeEvent
		// If the modules are in different processes, the event should have marshal-by-reference semantics.
		// Therefore, it must be derived from MarshalByRefObject.
		: MarshalByRefObject, ISubjectObserver 
	{
		// Events have generic "object, EventArgs" signatures, therefore, use the EventHandler.
		public event EventHandler m_evhNotify;

		// IObserver implementation
		public void Update(object source, EventArgs args) {
			// Invokes the delegate only when handlers are attached, so with none this does nothing;
			// Notify is the guarded entry point.
			EventHandler evh = m_evhNotify;
			if (evh != null) {
				evh(source, args);
			}
		}

		// ISubjectObserver implementation
		public bool Attach( EventHandler evh ) {
			m_evhNotify += evh;
			// Always reports success, even if the handler was already attached; duplicates are
			// invoked once per Attach.
			return true;
		}

		public bool Detach(EventHandler evh ) {
			// Removing a handler that was never attached is a no-op yet still returns true.
			m_evhNotify -= evh;
			return true;
		}

		public void Notify(object source, EventArgs args) {
			// Skips Update when nothing is subscribed, so notifying with no observers does
			// nothing.
			if (m_evhNotify != null) {
				Update(source,args);
			}
		}
	}
}
