using System;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Something that can join a chain of array manager observers.
    /// </summary>
    public interface IArrayManager
    {
        void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);
    }

    /// <summary>
    /// The part of an array manager observer that children see: the event raised when segments must be
    /// (re)allocated.
    /// </summary>
    public interface IArrayManagerObserver
    {
        event EventHandler AllocateArraySegments;
    }

    /// <summary>
    /// The full array manager observer: where segments come from, and the chain to the parents.
    /// </summary>
    public interface IArrayManagerObserverImpl : IArrayManagerObserver, IDisposable
    {
        bool IsValid { get; }
        ArraySegmentEx<T> AllocSegment<T>(ArraySegmentEx<T> segmentToAllocate, int maxLength);
        IArraySegmentExWrapper<T> AllocSegment<T>(IArraySegmentExWrapper<T> segmentToAllocate, int maxLength);
        ArrayManager<T> GetArrayManager<T>();
        void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected);
        void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);
        void RemoveParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);
        void RaiseAllocateArraySegmentsEvent();
    }

    /// <summary>
    /// Chain of responsibility for memory. Segments come from the local ArrayManager if one was set, else from
    /// the nearest parent that has one, else from a manager of the root observer's own that gives each segment
    /// managed memory (so a measurement run with no ArrayManager attached still gets working segments).
    /// AllocateArraySegments is raised when memory arrives: SetArrayManager, joining a parent, the parent's own
    /// event, and RaiseAllocateArraySegmentsEvent.
    /// </summary>
    public class ArrayManagerObserver : MarshalByRefObject, IArrayManagerObserverImpl, IArrayManager
    {
        readonly object _lock = new object();
        readonly List<IArrayManagerObserver> _parents = new List<IArrayManagerObserver>();
        readonly Dictionary<Type, object> _localManagers = new Dictionary<Type, object>();
        readonly Dictionary<Type, object> _ownManagers = new Dictionary<Type, object>();
        EventHandler _allocateArraySegments;
        bool _disposed;

        public event EventHandler AllocateArraySegments
        {
            add { lock (_lock) _allocateArraySegments += value; }
            remove { lock (_lock) _allocateArraySegments -= value; }
        }

        public bool IsValid => !_disposed;

        public ArraySegmentEx<T> AllocSegment<T>(ArraySegmentEx<T> segmentToAllocate, int maxLength)
        {
            return GetArrayManager<T>().AllocSegment(segmentToAllocate, maxLength);
        }

        public IArraySegmentExWrapper<T> AllocSegment<T>(IArraySegmentExWrapper<T> segmentToAllocate, int maxLength)
        {
            GetArrayManager<T>().AllocSegment(segmentToAllocate.InnerObject, maxLength);
            return segmentToAllocate;
        }

        /// <summary>The local manager, else the nearest parent's, else the root observer's own.</summary>
        public ArrayManager<T> GetArrayManager<T>()
        {
            ArrayManager<T> manager = FindArrayManager<T>();
            if (manager != null)
                return manager;
            IArrayManagerObserverImpl firstParent;
            lock (_lock)
                firstParent = _parents.Count > 0 ? _parents[0] as IArrayManagerObserverImpl : null;
            if (firstParent != null)
                return firstParent.GetArrayManager<T>();
            lock (_lock)
            {
                object own;
                if (!_ownManagers.TryGetValue(typeof(T), out own))
                {
                    own = new ArrayManager<T>();
                    _ownManagers[typeof(T)] = own;
                }
                return (ArrayManager<T>)own;
            }
        }

        /// <summary>The local manager or the nearest parent's; null when none is attached up the chain.</summary>
        ArrayManager<T> FindArrayManager<T>()
        {
            IArrayManagerObserver[] parents;
            lock (_lock)
            {
                object local;
                if (_localManagers.TryGetValue(typeof(T), out local) && local != null)
                    return (ArrayManager<T>)local;
                parents = _parents.ToArray();
            }
            foreach (IArrayManagerObserver parent in parents)
            {
                ArrayManager<T> manager = parent is ArrayManagerObserver observer
                    ? observer.FindArrayManager<T>()
                    : (parent as IArrayManagerObserverImpl)?.GetArrayManager<T>();
                if (manager != null)
                    return manager;
            }
            return null;
        }

        /// <summary>Keeps the manager (null clears it) and has the segments allocated again.</summary>
        public void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected)
        {
            lock (_lock)
                _localManagers[typeof(T)] = localArrManWhenDisconnected;
            RaiseAllocateArraySegmentsEvent();
        }

        public void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            if (parentArrManObserver == null || ReferenceEquals(parentArrManObserver, this))
                return;
            lock (_lock)
            {
                if (_disposed)
                    throw new ObjectDisposedException(nameof(ArrayManagerObserver));
                if (_parents.Contains(parentArrManObserver))
                    return;
                _parents.Add(parentArrManObserver);
            }
            parentArrManObserver.AllocateArraySegments += OnParentAllocateArraySegments;
            RaiseAllocateArraySegmentsEvent();
        }

        public void RemoveParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            if (parentArrManObserver == null)
                return;
            bool removed;
            lock (_lock)
                removed = _parents.Remove(parentArrManObserver);
            if (removed)
                parentArrManObserver.AllocateArraySegments -= OnParentAllocateArraySegments;
        }

        void OnParentAllocateArraySegments(object sender, EventArgs args)
        {
            RaiseAllocateArraySegmentsEvent();
        }

        /// <summary>Tells this observer's users, and through them the children, to allocate their segments.</summary>
        public void RaiseAllocateArraySegmentsEvent()
        {
            EventHandler handler;
            lock (_lock)
            {
                if (_disposed)
                    return;
                handler = _allocateArraySegments;
            }
            handler?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            IArrayManagerObserver[] parents;
            lock (_lock)
            {
                if (_disposed)
                    return;
                _disposed = true;
                parents = _parents.ToArray();
                _parents.Clear();
                _allocateArraySegments = null;
                _localManagers.Clear();
                _ownManagers.Clear();
            }
            foreach (IArrayManagerObserver parent in parents)
                parent.AllocateArraySegments -= OnParentAllocateArraySegments;
        }
    }
}
