// Stand-in for the analyzer platform's disposable base classes (Agilent.SA.Instrument.Shared):
// the usual Dispose(bool) pattern, once only.
using System;

namespace Agilent.SA.Instrument.Shared
{
    /// <summary>
    /// Base class for objects holding resources: Dispose() calls Dispose(true) once.
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        private bool m_isDisposed;

        ~DisposableBase()
        {
            Dispose(false);
        }

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        public virtual void Dispose()
        {
            if (m_isDisposed)
                return;
            Dispose(true);
            m_isDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// Remotable disposable base class with an unlimited lease.
    /// </summary>
    public abstract class DisposableMarshalByRefBase : MarshalByRefObject, IDisposable
    {
        private bool m_isDisposed;

        ~DisposableMarshalByRefBase()
        {
            Dispose(false);
        }

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        public virtual void Dispose()
        {
            if (m_isDisposed)
                return;
            Dispose(true);
            m_isDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
