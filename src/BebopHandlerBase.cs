using System;
using System.Collections;
using System.Diagnostics;

using Agilent.SA.InstInterfaces;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// BebopHandlerBase is an abstract class for calling bebop routine
	/// </summary>
	public abstract class BebopHandlerBase : MacEngineBase
	{
		/// <summary>
		/// BebopInterface
		/// </summary>
		private ManagedBebopInterfaceWrapper m_bebop;

		/// <summary>
		/// BebopServer property
		/// </summary>
		private IBebopServer m_bebopServer;

		/// <summary>
		/// This is volatile because it may be set from another thread while a run is in progress.
		/// OnCompleted reads it.
		/// </summary>
		protected volatile bool m_aborted;

		#region Default constructor
		/// <summary>
		/// BebopHandlerBase constructor. Need to call Setup()
		/// </summary>
		protected BebopHandlerBase()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopHandlerBase", "BebopHandlerBase");
			// Construct BebopInterface for each engine
			// BebopInterface will maintain input and output data for itself and functions.

			// transform to wrapper to manage ArraySegmentEx
			m_bebop = new ManagedBebopInterfaceWrapper(new Bebop.ManagedBebopInterface());
			
		}
		#endregion

		#region Constructor with BebopServer object

		/// <summary>
		/// With a server, no interface exists until Enabled is set to true. Until then
		/// BebopInterface returns null.
		/// </summary>
		protected BebopHandlerBase(IBebopServer bebopServerIn)
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopHandlerBase", "BebopHandlerBase");
			m_bebopServer = bebopServerIn;
		}
		#endregion

		#region Setup
		/// <summary>
		/// Setup parameters for bebop funciton
		/// </summary>
		/// <param name="settings">
		/// hashtable of setting parameters
		/// </param>
		public virtual void Setup(Hashtable settings)
		{
			return;
		}
		#endregion

		#region Override of 'MacEngineBase' class methods and event calling
		/// <summary>
		/// On Aborted
		/// </summary>
		public void OnAborted()
		{
			SafeInvokeAbortedEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// On Completed
		/// </summary>
		public void OnCompleted()
		{
			// The completed event is suppressed after an abort, so listeners never see both events
			// for the same run.
			if (!m_aborted)
			{
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}
		}

		#endregion


		#region Enabled operation

		/// <summary>
		/// Gets or sets the MacEnfege status, whether it is enabled or not. 
		/// </summary>
		/// <value>
		/// if true, enabled; if false, disabled.
		/// </value>
		private object m_lock = new object();
		public override bool Enabled
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				// The lock keeps acquire and release with the server atomic when Enabled is set
				// from several threads.
				lock (m_lock)
				{
					if (m_bebopServer != null)
					{
						// Enabling while an interface is already held keeps the current one rather
						// than acquiring a second.
						if (value) m_bebop = (m_bebop == null) ? m_bebopServer.GetInterface() : m_bebop;
						else
						{
							// Disabling hands the interface back to the server and clears it.
							// Callers must expect BebopInterface to be null afterwards.
							m_bebopServer.ReleaseInterface(m_bebop);
							m_bebop = null;
						}
					}
				}
				// This is set outside the lock, so a reader can briefly see the old value while
				// the interface changes.
				m_Enabled = value;
			}
		}
		#endregion


		#region Bebop wrapper functions
		/// <summary>
		/// BebopInterface property
		/// </summary>
		/// <value>
		/// Provides a managed .NET API between the ADH framework and the 
		/// unmanaged Agilent Bebop interface (AgBebop.dll).
		/// </value>
		protected internal ManagedBebopInterfaceWrapper BebopInterface
		{
			get { return m_bebop; }
		}

		/// <summary>
		/// Initializer for internal Source
		/// </summary>
		protected ArraySegmentEx<float> initArraySegF = new ArraySegmentEx<float>();



		#endregion




		public virtual void ExecuteWithoutBebopGo()
		{
			// do nothing
		}
	}
}
