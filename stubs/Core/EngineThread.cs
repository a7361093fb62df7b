// Stand-in for the analyzer platform's engine worker thread (Agilent.SA.MAC.EngineThread): one worker
// thread per engine that runs named handlers in the order they are signalled.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// A worker thread that runs named handlers, one at a time, in the order they are signalled.
    /// </summary>
    public interface IEngineThread : IDisposable
    {
        /// <summary>Raised (on the worker or the aborting thread) when work is aborted or a handler failed.</summary>
        event EventHandler Aborted;

        /// <summary>When true, a handler's exception is kept in RemoteException.</summary>
        bool IsRemote { get; set; }

        /// <summary>The exception of the last failed handler when IsRemote, else null.</summary>
        Exception RemoteException { get; }

        void AddMethod(string name, EngineThread.EventDelegate method);
        void AddMethod(string name, EngineThread.EventDelegateWithArg method);
        void SignalEvent(string name);
        void SignalEvent(string name, object arg);
        void SafeAbort();
        void CreateThread();
        void DeleteThread();
    }

    public class EngineThread : IEngineThread
    {
        public delegate void EventDelegate();
        public delegate void EventDelegateWithArg(object arg);

        private struct Signal
        {
            public string Name;
            public object Arg;
        }

        private readonly string m_name;
        private readonly object m_lock = new object();
        private readonly Dictionary<string, Delegate> m_methods = new Dictionary<string, Delegate>();
        private readonly Queue<Signal> m_queue = new Queue<Signal>();
        private Thread m_thread;
        private bool m_stop;
        private bool m_disposed;
        private int m_generation;
        private Exception m_remoteException;

        public EngineThread(string name)
        {
            m_name = name ?? "EngineThread";
        }

        public event EventHandler Aborted;

        public string Name
        {
            get { return m_name; }
        }

        public bool IsRemote { get; set; }

        public Exception RemoteException
        {
            get { return m_remoteException; }
        }

        /// <summary>True while the calling code runs on this engine's worker thread.</summary>
        public bool IsWorkerThread
        {
            get { return m_thread != null && Thread.CurrentThread == m_thread; }
        }

        /// <summary>Registers (or replaces) the handler run when name is signalled.</summary>
        public void AddMethod(string name, EventDelegate method)
        {
            lock (m_lock)
                m_methods[name] = method;
        }

        /// <summary>Registers (or replaces) the handler, taking the signal's argument, run when name is signalled.</summary>
        public void AddMethod(string name, EventDelegateWithArg method)
        {
            lock (m_lock)
                m_methods[name] = method;
        }

        public void SignalEvent(string name)
        {
            SignalEvent(name, null);
        }

        /// <summary>Queues the named handler; the worker thread (started if needed) runs it after those queued before.</summary>
        public void SignalEvent(string name, object arg)
        {
            lock (m_lock)
            {
                if (m_disposed)
                    return;
                m_queue.Enqueue(new Signal { Name = name, Arg = arg });
                StartLocked();
                Monitor.PulseAll(m_lock);
            }
        }

        /// <summary>Starts the worker thread if it is not running.</summary>
        public void CreateThread()
        {
            lock (m_lock)
            {
                if (!m_disposed)
                    StartLocked();
            }
        }

        /// <summary>
        /// Drops the signals not yet run and raises Aborted. A handler that is running is left to finish
        /// (handlers check their engine's abort flag); the thread keeps serving later signals.
        /// </summary>
        public void SafeAbort()
        {
            lock (m_lock)
            {
                m_queue.Clear();
            }
            RaiseAborted();
        }

        /// <summary>
        /// Stops the worker thread after its current handler, dropping queued signals. The next signal (or
        /// CreateThread) starts a new worker.
        /// </summary>
        public void DeleteThread()
        {
            Thread old;
            lock (m_lock)
            {
                old = m_thread;
                if (old == null)
                    return;
                m_stop = true;
                m_queue.Clear();
                m_thread = null;
                m_generation++;
                Monitor.PulseAll(m_lock);
            }
            if (old != Thread.CurrentThread)
                old.Join(5000);
        }

        public void Dispose()
        {
            DeleteThread();
            lock (m_lock)
            {
                m_disposed = true;
                m_methods.Clear();
            }
        }

        public override string ToString()
        {
            return "EngineThread(" + m_name + ")";
        }

        private void StartLocked()
        {
            if (m_thread != null)
                return;
            m_stop = false;
            int generation = ++m_generation;
            m_thread = new Thread(() => Run(generation));
            m_thread.IsBackground = true;
            m_thread.Name = m_name;
            m_thread.Start();
        }

        private void Run(int generation)
        {
            while (true)
            {
                Signal signal;
                Delegate method;
                lock (m_lock)
                {
                    while (m_queue.Count == 0 && generation == m_generation && !m_stop)
                        Monitor.Wait(m_lock);
                    if (generation != m_generation || m_stop)
                        return;
                    signal = m_queue.Dequeue();
                    m_methods.TryGetValue(signal.Name ?? string.Empty, out method);
                }
                if (method == null)
                {
                    System.Diagnostics.Trace.WriteLine(m_name + ": no handler for signal '" + signal.Name + "'", "EngineThread");
                    continue;
                }
                try
                {
                    EventDelegate plain = method as EventDelegate;
                    if (plain != null)
                        plain();
                    else
                        ((EventDelegateWithArg)method)(signal.Arg);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(m_name + ": handler '" + signal.Name + "' failed: " + ex, "EngineThread");
                    if (IsRemote)
                        m_remoteException = ex;
                    RaiseAborted();
                }
            }
        }

        private void RaiseAborted()
        {
            EventHandler handler = Aborted;
            if (handler != null)
            {
                try
                {
                    handler(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(m_name + ": Aborted handler failed: " + ex, "EngineThread");
                }
            }
        }
    }
}
