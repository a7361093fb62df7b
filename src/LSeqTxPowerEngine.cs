/*
 * Computes channel power and power spectral density for one trace. It passes every setting to a
 * single ChannelPowerEngine and copies that engine's two results back. A caller fills in the
 * frequency, bandwidth and density properties and TraceDataArraySegmentFloat, then calls Execute
 * or CalcTxPower. Both run the same private calculation, but only Execute raises Completed
 * afterwards. The inner engine is created once in the constructor and is reconfigured and re-run
 * on every calculation, so ChannelPower and PowerSpectralDensity always report the latest run.
 */
using System;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.Physics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Class that calculates Tx Power measurement (channel power and spectral density)
    /// </summary>
    public class LSeqTxPowerEngine : ArrayManagementBase, IMac
    {
        #region Local vars
        public AmpltdUnit TraceAmpltdUnit = AmpltdUnit.DBm;
        private bool m_Enabled;
        private double[] m_TraceData;
        private IArraySegmentExWrapper<float> m_TraceDataArraySegmentFloat;
        private double m_TraceStartFrequency;
        private double m_TraceStopFrequency;
        private double m_NoiseBW;
        private double m_IbwCenterFrequency;
        private double m_PsdBW;
        private double m_ResolutionBW;
        private double m_IntegrationBW;

        // Power Density
        private bool m_EnablePeakDensityPerMHz;

        private bool m_IsDone;

        // Powers
        private ChannelPowerEngine m_ChannelPowerEngine;
        /// <summary>
        /// Result of the latest calculation, copied from the inner engine; it keeps its previous
        /// value if a run throws before the copy.
        /// </summary>
        private double m_ChannelPower;

        private double m_PowerSpectralDensity;
        #endregion

        #region Events
        public event EventHandler Completed = null;
        public event EventHandler Aborted = null;
        #endregion

        private const int MAX_SWEEP_POINTS = 131072;

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LSeqTxPowerEngine()
        {
            
            // One inner engine serves every calculation; CalculateTxPower overwrites each of the
            // inputs it sets, so none of those values carries over from an earlier run.
            m_ChannelPowerEngine = new ChannelPowerEngine();
        }

        #endregion

        #region IMac implementation

        /// <summary>
        /// Sets up the Tx power engine. should be called prior to the Execute() function.
        /// </summary>
        public void Setup()
        {
            // Setup only writes a trace line; all configuration of the inner engine happens inside
            // the calculation itself.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "TxPowerEngine");
        }

        /// <summary>
        /// Forwards to Execute(Type) with a double-array data type, so callers of this form also
        /// get the Completed event.
        /// </summary>
        public void Execute()
        {
            Execute(typeof(double[]));
        }

        /// <summary>
        /// Executes the Tx power calculation.
        /// </summary>
        public void Execute(Type dataType)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Execute", "OccupiedBWEngine");

            CalculateTxPower(dataType);

            // Completed fires only after CalculateTxPower returns normally; an exception from the
            // inner engine skips it and propagates to the caller.
            if (Completed != null)
            {
                EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty);
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  Execute", "OccupiedBWEngine");
        }

        /// <summary>
        /// Abort implementation.
        /// </summary>
        public void Abort()
        {
            // Abort does not interrupt a calculation or reset any result; it only notifies Aborted
            // subscribers.
            if (Aborted != null)
            {
                EventHelper.SafeInvokeEvent(Aborted, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets/gets whether measurement is ON or OFF (enabled/disabled).
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;

                // Clear array if disabling
                if (!value)
                {
                    m_TraceData = null;
                }
            }
        }

        public double[] TraceData
        {
            get { return m_TraceData; }
            set { m_TraceData = value; }
        }

        public IArraySegmentExWrapper<float> TraceDataArraySegmentFloat
        {
            get { return m_TraceDataArraySegmentFloat; }

            set { m_TraceDataArraySegmentFloat = value; }
        }

        public double TraceStartFrequency
        {
            get { return m_TraceStartFrequency; }
            set { m_TraceStartFrequency = value; }
        }

        public double TraceStopFrequency
        {
            get { return m_TraceStopFrequency; }
            set { m_TraceStopFrequency = value; }
        }

        public double IbwCenterFrequency
        {
            get { return m_IbwCenterFrequency; }
            set { m_IbwCenterFrequency = value; }
        }

        public double NoiseBW
        {
            get { return m_NoiseBW; }
            set { m_NoiseBW = value; }
        }

        public double PsdBW
        {
            get { return m_PsdBW; }
            set { m_PsdBW = value; }
        }

        public double ResolutionBW
        {
            get { return m_ResolutionBW; }
            set { m_ResolutionBW = value; }
        }

        #region Power Density

        public bool EnablePeakDensityPerMHz
        {
            get { return m_EnablePeakDensityPerMHz; }
            set { m_EnablePeakDensityPerMHz = value; }
        }
        #endregion

        public bool IsDone
        {
            get { return m_IsDone; }
            set { m_IsDone = value; }
        }

        public double IntegrationBW
        {
            get { return m_IntegrationBW; }
            set { m_IntegrationBW = value; }
        }

        #endregion

        public double ChannelPower
        {
            get { return m_ChannelPower; }

            set { m_ChannelPower = value; }
        }

        public double PowerSpectralDensity
        {
            get { return m_PowerSpectralDensity; }

            set { m_PowerSpectralDensity = value; }
        }

        /// <summary>
        /// Amplitude units of the trace data.
        /// </summary>
        public enum AmpltdUnit
        {
            Watt,
            DBm
        }

        #region method
        /// <summary>
        /// Calculate the Tx power.
        /// </summary>
        /// <param name="dataType">
        ///   Type of the trace data used to calculate the channel power.
        /// </param>
        public void CalcTxPower(Type dataType)
        {
            // Runs the same calculation as Execute but raises no Completed event;
            // TxPowerMeasEngine uses this form and reads ChannelPower and PowerSpectralDensity
            // directly afterwards.
            CalculateTxPower(dataType);
        }
        private void CalculateTxPower(Type dataType)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering CalculateTxPower", "TxPowerEngine");

            //Calculate channel power
            ChannelPowerEngine channelPowerEngine = m_ChannelPowerEngine;
            
            // All inputs are copied across on every run, so the inner engine works from this
            // object's current property values.
            channelPowerEngine.TraceStartFrequency = TraceStartFrequency;
            channelPowerEngine.TraceStopFrequency = TraceStopFrequency;
            channelPowerEngine.IbwCenterFrequency = IbwCenterFrequency;
            channelPowerEngine.IntegrationBW = IntegrationBW;
            // The PSD bandwidth is taken from the PsdBW property.
            channelPowerEngine.PsdBW = PsdBW;
            channelPowerEngine.ResolutionBW = ResolutionBW;
            channelPowerEngine.NoiseBW = NoiseBW;

            channelPowerEngine.EnablePeakDensityPerMHz = EnablePeakDensityPerMHz;

            // Precondition: TraceDataArraySegmentFloat must be set before calculating; InnerObject
            // unwraps it to the segment the inner engine reads, and a null wrapper throws here.
            channelPowerEngine.TraceDataArraySegmentFloat = this.TraceDataArraySegmentFloat.InnerObject;

            // The inner engine is set up afresh before each Execute, after every one of its inputs
            // is in place.
            channelPowerEngine.Setup();

            channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));

            // Only these two results are kept; both are overwritten on each successful run.
            ChannelPower = channelPowerEngine.ChannelPower;
            PowerSpectralDensity = channelPowerEngine.PowerSpectralDensity;

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "Exiting CalculateObw", "OccupiedBWEngine");
        }

        #endregion

    }
}
