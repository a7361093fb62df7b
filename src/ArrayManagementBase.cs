using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC
	{
	/// <summary>
	/// This class implements the base class for all arrays of arrays.
	/// </summary>
	public abstract class ArrayManagementBase : DisposableBase, IArrayManager
		{
		/// <summary>
		/// This field is never null from construction until Dispose. Calls made after disposal
		/// throw ObjectDisposedException instead of reaching it.
		/// </summary>
		IArrayManagerObserverImpl _arrayManagerObserver;
		bool _disposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArrayManagementBase"/> class.
		/// </summary>
		protected ArrayManagementBase() : this(null)
			{
			}


		/// <summary>
		/// Initializes a new instance of the <see cref="ArrayManagementBase"/> class.
		/// </summary>
		/// <param name="arrayManagerObserver">The array manager observer.</param>
		protected ArrayManagementBase(IArrayManagerObserverImpl arrayManagerObserver)
			{
			// Without an injected observer a default one is created, so allocation events always
			// reach this instance.
			_arrayManagerObserver = arrayManagerObserver ?? new ArrayManagerObserver();
			// This handler is detached in Dispose, so the observer does not keep a disposed
			// instance reachable.
			_arrayManagerObserver.AllocateArraySegments += OnAllocateArraySegments;
			}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
			{
			// The guard makes repeated Dispose calls do nothing. The flag is set last, after the
			// base has been disposed.
			if (_disposed) return;
			if (disposing)
				{
				if (_arrayManagerObserver != null)
					{
					// The handler is detached before the observer is disposed, so no allocation
					// callback runs during teardown.
					_arrayManagerObserver.AllocateArraySegments -= OnAllocateArraySegments;
					_arrayManagerObserver.Dispose();
					}
				}
			// The reference is cleared even on the finalizer path, where the observer itself is
			// not touched.
			_arrayManagerObserver = null;
			base.Dispose(disposing);
			_disposed = true;
			}


		/// <summary>
		/// Part of <see cref="IArrayManagerObserver" /> interface.
		/// </summary>
		/// <param name="arrMgrObserver">The arr MGR observer.</param>
		/// <exception cref="System.ObjectDisposedException">ArrayManagementBase</exception>
		public void AddParentArrayManagerObserver(IArrayManagerObserver arrMgrObserver)
			{
			if (_disposed)
				{
				throw new ObjectDisposedException("ArrayManagementBase");
				}

			_arrayManagerObserver.AddParentArrayManagerObserver(arrMgrObserver);
			}

		/// <summary>
		/// Part of <see cref="IArrayManagerObserver" /> interface.
		/// </summary>
		/// <exception cref="System.ObjectDisposedException">ArrayManagementBase</exception>
		public void RemoveParentArrayManagerObserver(IArrayManagerObserver arrMgrObserver)
			{
			if (_disposed)
				{
				throw new ObjectDisposedException("ArrayManagementBase");
				}

			_arrayManagerObserver.RemoveParentArrayManagerObserver(arrMgrObserver);
			}

		/// <summary>
		/// Called when [allocate array segments].  Recieves notification from the observer and allocates arrays.
		/// </summary>
		/// <param name="sender">Class to send the message.</param>
		/// <param name="args">Arguments class.</param>
		protected virtual void OnAllocateArraySegments(object sender, EventArgs args)
			{
			}

		/// <summary>
		/// Allocs the segment.
		/// </summary>
		/// <param name="segmentToAllocate">The segment to allocate.</param>
		/// <param name="maxLength">Maximum length.</param>
		protected ArraySegmentEx<T> AllocSegment<T>(ArraySegmentEx<T> segmentToAllocate, int maxLength)
			{
			// Unlike the wrapper overload, this one has no disposed check. After Dispose the field
			// is null, so a call fails with NullReferenceException.
			return _arrayManagerObserver.AllocSegment(segmentToAllocate, maxLength);
			}

		/// <summary>
		/// Allocs the segment.
		/// </summary>
		/// <param name="segmentToAllocate">The segment to allocate.</param>
		/// <param name="maxLength">Maximum length.</param>
		/// <exception cref="System.ObjectDisposedException">ArrayManagementBase</exception>
		protected IArraySegmentExWrapper<T> AllocSegment<T>(IArraySegmentExWrapper<T> segmentToAllocate, int maxLength)
			{
			if (_disposed)
				{
				throw new ObjectDisposedException("ArrayManagementBase");
				}

			return _arrayManagerObserver.AllocSegment(segmentToAllocate, maxLength);
			}

		/// <summary>
		/// Gets the array manager observer.
		/// </summary>
		/// <value>
		/// The array manager observer.
		/// </value>
		protected IArrayManagerObserverImpl ArrayManagerObserver
			{
			get
				{
				if (_disposed)
					{
					throw new ObjectDisposedException("ArrayManagementBase");
					}

				return _arrayManagerObserver;
				}
			}

		/// <summary>
		/// Gets the array manager.  Must be accessed with a get / set method for IArrayManager interface.
		/// Returns ArrayManager.  Uses parent ArrayManager if list empty and not disconnected.
		/// </summary>
		/// <exception cref="System.ObjectDisposedException">ArrayManagementBase</exception>
		public ArrayManager<T> GetArrayManager<T>()
			{
			if (_disposed)
				{
				throw new ObjectDisposedException("ArrayManagementBase");
				}

			return _arrayManagerObserver.GetArrayManager<T>();
			}


		/// <summary>
		/// Sets the array manager.  First tries to find parent ArrayManagers.  If empty, right to local.
		/// Responsible for local storage of arrays.  Registers with observer for new ArrayManagers.
		/// </summary>
		/// <param name="localArrManWhenDisconnected">The local arr Man used when disconnected.</param>
		/// <exception cref="System.ObjectDisposedException">ArrayManagementBase</exception>
		public void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected)
			{
			if (_disposed)
				{
				throw new ObjectDisposedException("ArrayManagementBase");
				}

			_arrayManagerObserver.SetArrayManager(localArrManWhenDisconnected);
			}
		}//class
	}//namespace
