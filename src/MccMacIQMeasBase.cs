/*
 * Extends the IQ measurement base with a bebop handler that the subclass creates. Initialize
 * builds it through CreateAppBebopHandler, registers this object's array manager observer with it
 * and forwards its Aborted event as this measurement's aborted event. Setting Enabled passes the
 * flag to the IQ acquisition handler and the bebop handler. Then, under a lock, it either
 * allocates the raw IQ buffer and hands it to the handler, or clears the configs, demod settings
 * and output tables and releases resources. Initialize must run before PrepareResources, which
 * uses the handler without a null check.
 */
using System.Collections;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    using System;
    using System.Diagnostics;
	using Agilent.SA.InstInterfaces;
	using Agilent.Common.MemoryManager;
	using Agilent.SA.MAC.Msr;
	using Agilent.SA.Utils;
	using Agilent.SA.Types;
    using System.ComponentModel;
	/// <exclude />
	public abstract class MccMacIQMeasBase : MacIQMeasBase
	{

		public override void Initialize(IMac handler)
		{
			base.Initialize(handler);
			_bebop = CreateAppBebopHandler();
			CreateAndInitBebopHandler(handler, _bebop);
		}

		private void CreateAndInitBebopHandler(IMac handler, MccBebopHandlerBase bebop)
		{
			// The observer is registered before the handler's own Initialize runs.
			bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);
			bebop.Initialize(handler);

			//register event handler - need strong reference so must keep
			// this reference around.
			_bebopAbortedEventHandler = EventHandlerFactory.Create(OnBebopAborted, true);
			bebop.Aborted += _bebopAbortedEventHandler;
		}

		/// <summary>
		/// Create all variables here
		/// </summary>
		protected override void ConstructVariables()
		{
			// Clearing first means a repeated call starts from an empty table; the base adds its
			// variables before BebopServer is added.
			m_Variables.Clear();
			base.ConstructVariables();
			
			// Add the variables
			m_Variables.Add("BebopServer", null);
		}

		protected override void Dispose(bool disposing)
		{
			// The _disposed flag makes any later Dispose call return at once.
			if (_disposed)
			{
				return;
			}
			if (disposing)
			{
				if (_bebop != null)
				{
					// The handler is disabled before it is disposed.
					_bebop.Enabled = false;
					_bebop.Dispose();
				}
			}
			// The reference is dropped on both the disposing and the finalizer path.
			_bebop = null;
			base.Dispose(disposing);
			_disposed = true;
		}

		/// <summary>
		/// Prepare necessary resources - must call base most likely at start of operation
		/// </summary>
		public override void PrepareResources()
		{
			base.PrepareResources();
			// For example, MaxAcqPoints of 4,000,000 IQ pairs reserves 8,000,000 floats.
			GetArrayManager<float>().AllocSegment(_iqRawDataV, MaxAcqPoints * 2); //allocate max IQ nvalues, float pair per IQ pair
			// The bebop handler reads from the same segment this class exposes as IqRawData.
			_bebop.Data = _iqRawDataV;

			_bebop.PrepareResources();
		}

		/// <summary>
		/// Release resources - must call base most likely at end
		/// </summary>
		public override void ReleaseResources()
		{
            AcqConfigs.Clear();

            DemodSettings.Clear();

			_bebop.ReleaseResources();

			// Each output table is emptied but stays in _outputList.
			foreach (Hashtable table in _outputList)
				table.Clear();

		    base.ReleaseResources();
		}

        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;

                if (m_IQAcqHandler != null)
                {
                    m_IQAcqHandler.Enabled = value;
                }

                if (_bebop != null)
                {
                    _bebop.Enabled = value;
                }


                // The lock serializes prepare and release when Enabled is set from several
                // threads; the flag writes above happen outside it.
                lock (_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
	         
            }
        }


		private void OnBebopAborted(object sender, EventArgs e)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopAborted", "MccMacIQMeasBase");
			SafeInvokeAbortedEvent(this, EventArgs.Empty);
		}

        #region Members hoisted from concrete MCC meas classes

        private object _lock = new object();

        public const int MaxAcqPoints = 4000000;

        public List<Msr.IQAcqConfigWithAtten> AcqConfigs { get; }
        public List<IMccDemodSetting> DemodSettings { get; }

        protected List<Hashtable> _outputList = new List<Hashtable>();
        public List<Object> BebopOutputList { get; private set; }


        [Category("MCC BebopServer")]
        public IBebopServer BebopServer
        {
            // Casts the stored value; ConstructVariables adds the BebopServer entry with a null
            // value.
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        public MccMacIQMeasBase()
        {
            AcqConfigs = new List<Msr.IQAcqConfigWithAtten>();
            DemodSettings = new List<IMccDemodSetting>();
            BebopOutputList = new List<Object>();
        }


        protected int _acqConfigCount;


        protected abstract void SetupBebopParams(IMccDemodSetting ccSetting);

        internal abstract MccBebopHandlerBase CreateAppBebopHandler();


        protected ArraySegmentEx<float> _iqRawDataV = new ArraySegmentEx<float>();

        [Category("Meas Results")]
        public ArraySegmentEx<float> IqRawData
        {
            get { return _iqRawDataV; }
        }

        #endregion
        
        /// <summary>
		/// The actual time taken to acquire the signal. It differs from the requested time if the hardware has to take more time than expected.
		/// </summary>
		[Category("Meas Results")]
		public double ActualAquisitionTime
		{
			get;
			protected set;
		}

		private MccBebopHandlerBase _bebop;
		private EventHandler _bebopAbortedEventHandler;
	    private bool _disposed;
    }
}
