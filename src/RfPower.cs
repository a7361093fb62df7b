using System;
using System.Linq;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SA.MAC.PhysicsEnums;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    ///     Class for performing a basic swept peak power measurement.
    /// </summary>
    [MacEngine("Basic Swept Class", "Measurement")]
    public class RfPower : MacSweptMeasBase
    {
        /// <summary>
        ///     Initializes a new instance of the RfPower class.
        /// </summary>
        public RfPower()
        {
            // Swept peak power measurement that can re-run itself with new mechanical attenuation
            // until the input ranging settles.
            Trace = new ArraySegmentEx<double>();
            _mmrAutorange = new MmrAutorange();
        }

        #region Variables

        private bool _disposed;
        private object _lock = new object();
        private MmrAutorange _mmrAutorange;
        private EventHandler _adcOverloadEventHandler;
        public int SWEPT_MAX_LENGTH = 40001;


        #region SetterGetterProperties

        // for SignalStdio
        public event EventHandler AdcOverload;

        /// <summary>
        /// If true, use internal GPIB call of power meter.
        /// </summary>
        public bool UsePowerMeter { get; set; }

        /// <summary>
        /// If true, range the RF input to avoid overloading.
        /// </summary>
        public bool RfInputRanging { get; set; }
        
        /// <summary>
        /// The peak power occurring in the trace.
        /// </summary>
        public double TracePeak { get; private set; }

        /// <summary>
        ///     Gets the measurement result of trace.
        /// </summary>
        public ArraySegmentEx<double> Trace { get; private set; }

        bool _savedDcCoupledState;
        bool _dcCouplingForced;

        /// <summary>
        ///     Enables or disables the measurement and prepares or releases its resources.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                base.Enabled = value;
                lock (_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }

        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// This method must be the first method called by all software.
        /// </summary>
        /// <param name="handler">The item which this object is to be returned to. Setting it to null is
        /// allowed and will not raise an exception.</param>
        /// <exception cref="NullReferenceException">Thrown when any item in the argument is null: \n
        ///    -handler\n</exception>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            m_AcqHandler.Initialize(null);
            // Subscribed once here and removed in Dispose with the same delegate instance.
            _adcOverloadEventHandler = EventHandlerFactory.Create(OnADCOverload, true);
            m_AcqHandler.ADCOverload += _adcOverloadEventHandler;
        }

        /// <summary>
        /// Constructs the MeasState object.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            m_Variables.Add("StatusBits", null);
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            AllocSegment(Trace, SWEPT_MAX_LENGTH);
        }

        /// <summary>
        /// Releases all resources (other than memory) used by this MAC.
        /// </summary>
        /// <param name="disposing">True - called directly or indirectly by a user's code.\n
        ///    False - called by the runtime from inside the finalizer.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing && m_AcqHandler != null)
            {
                m_AcqHandler.ADCOverload -= _adcOverloadEventHandler;
            }

            base.Dispose(disposing);
            _disposed = true;
        }

        /// <summary>
        /// Writes the input bases properties to the AcqHandler.
        /// </summary>
        protected override void SetPhysicsParams()
        {
            base.SetPhysicsParams();

            // Fixed 1001 points and a span of 106 RBWs, e.g. 1 MHz RBW gives a 106 MHz span.
            m_AcqHandler.DataAmount = DataAmount = 1001;
            m_AcqHandler.CenterFrequency = CenterFrequency;
            m_AcqHandler.ResolutionBW = ResolutionBW;
            m_AcqHandler.MechAttenuation = MechanicalAttenuation;
            m_AcqHandler.Span = Span = 106 * ResolutionBW;
            m_AcqHandler.UseArraySegmentEx = true;
            // Each new setup restarts the ranging iteration count.
            _mmrAutorange.ResetCount();

            SetupPowerMeterIsolation();
        }

        private void SetupPowerMeterIsolation()
        {
            if (UsePowerMeter)
            {
                // With a power meter, attenuation is fixed at 44 dB and DC coupling is forced; the
                // coupling before it was first forced is saved to restore later.
                m_AcqHandler.DataSourceLocationType = LocationType.Simulation;
                m_AcqHandler.MechAttenuation = 44.0;
                if (!_dcCouplingForced)
                    _savedDcCoupledState = m_AcqHandler.SAInputOutputs.DCCoupled;
                _dcCouplingForced = true;
                m_AcqHandler.SAInputOutputs.DCCoupled = true;
                m_AcqHandler.ApplySAInputOutputSettings();
                m_AcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.All;
            }
            else
            {
                // A file source (playback) is kept; otherwise the sweep reads the local input.
                m_AcqHandler.DataSourceLocationType =
                    DataSourceLocationType == LocationType.File ? LocationType.File : LocationType.Local;
                _dcCouplingForced = false;
                // Coupling is restored and applied only if it differs from the saved state.
                if (m_AcqHandler.SAInputOutputs.DCCoupled != _savedDcCoupledState)
                {
                    m_AcqHandler.SAInputOutputs.DCCoupled = _savedDcCoupledState;
                    m_AcqHandler.ApplySAInputOutputSettings();
                    m_AcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.None;
                }
            }
        }

        /// <summary>
        /// No-op for RfPower Sweep
        /// </summary>
        protected override void DoPartialDataProcess()
        {
        }

        /// <summary>
        /// Copies the trace, finds its peak and, if enabled, ranges the RF input before signalling completion.
        /// </summary>
        protected override void DoPostProcess()
        {
            m_Variables["DataAmount"].Value = m_AcqHandler.DataAmount;
            m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;
            ((IArraySegmentEx<double>)m_AcqHandler.ExData).CopyTo((IArraySegmentEx<double>)Trace);

            // Trace.Max needs a non-empty trace; an empty one throws.
            TracePeak = Trace.Max();
            if (RfInputRanging)
            {
                // While ranging asks for another pass, the sweep is rerun with the new attenuation
                // and completion is not raised.
                if (_mmrAutorange.Execute(TracePeak, CenterFrequency))
                {
                    m_AcqHandler.MechAttenuation = _mmrAutorange.MechAtten;
                    m_AcqHandler.Execute();
                    return;
                }
                else
                {
                    // Once ranging settles, the attenuation in use becomes the measurement
                    // setting.
                    MechanicalAttenuation = (double)m_AcqHandler.MechAttenuation;
                }
            }

            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        protected override void DoADCOverload()
        {
            EventHelper.SafeInvokeEvent(AdcOverload, this, EventArgs.Empty);
        }

        private double[] GetTraceX()
        {
            // Frequencies run from center minus span to center plus span in Span/DataAmount steps,
            // so the points cover only half that range.
            double[] rltn_freq = new double[DataAmount];
            double startFreq = CenterFrequency - Span;
            double endFreq = CenterFrequency + Span;
            double step = Span / DataAmount;
            for (int i = 0; i < DataAmount; i++)
            {
                rltn_freq[i] = startFreq + (step * i);
            }
            return rltn_freq;
        }

        #endregion
    }
}
