/*
 * Runs the ACP calculation after each acquisition as one shared engine. For each measurement it
 * first disables every cached channel power engine. Then, for each entry in
 * ChannelParametersTable, it sets up a per-name RRC filter engine and channel power engine against
 * the current sweep. Finally it drives the setup assistant and AclrCalcEngine to compute carrier
 * and offset powers. Filter and channel power engines are created the first time a channel name
 * appears and are reused afterwards. The calc engine and its setup assistant are built lazily and
 * can only be injected before first use. GetResults copies the calc engine's per-channel results
 * into an AcpResultsPacket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public class ACPMeasEngine : VariableRBWSpectralMeasEngineBase, IAclrCalcEngineUser, INamedComponent
    {
        #region Const Definition
        private const int TRACE_NUM = 1;    // Trace number assigned to SpecAn Acquisition Engine
        #endregion

        #region Private Variable
        /// <summary>
        /// Sole instance returned by CreateInstance. It is guarded by m_AcpMeasEngineObject so that
        /// concurrent first calls build only one engine.
        /// </summary>
        private static ACPMeasEngine m_AcpMeasEngineInstance = null;

        private static Object m_AcpMeasEngineObject = new Object();

        /// <summary>
        /// Channel power engines keyed by channel name. Entries are added but never removed, so
        /// they persist across measurements and are only switched off by
        /// ResetAllChannelPowerEngines.
        /// </summary>
        private Dictionary<string, IChannelPowerEngine> m_ChannelPowerEngines;
        /// <summary>
        /// RRC filter engines keyed by channel name, cached the same way as the channel power
        /// engines.
        /// </summary>
        private Hashtable m_RrcFilterEngines;
        private IAclrCalcEngine _acpEngine;
        private IAclrCalcSetupAssistant _acpEngineSetupAssistant;
        #endregion

        #region Property

        public Hashtable ChannelParametersTable { get; set; }

        public bool ReferenceAutoMode { get; set; }

        public double PowerReference { get; set; }

        public double PsdReference { get; set; }

        public double NoiseBWRatio { get; set; }
        public double OneButtonMeasurementCentreFrequency { get; set; }
        public RadioDevice RadioDeviceType { get; set; }

        public IAclrCalcEngine AcpEngine
        {
            // Created on first read. After that the setter throws, so any injected engine must be
            // assigned before anything reads this property.
            get { return _acpEngine ?? (_acpEngine = new AclrCalcEngine("ListSeq")); }
            set
            {
                if (_acpEngine != null) { throw new InvalidOperationException("AcpEngine is already constructed or injected");}
                _acpEngine = value;
            }
        }

        public IAclrCalcSetupAssistant AcpEngineSetupAssistant
        {
            // Building the assistant also reads AcpEngine, which creates the default calc engine.
            // A replacement calc engine must therefore be injected before the assistant is first
            // read.
            get { return _acpEngineSetupAssistant ?? (_acpEngineSetupAssistant = new AclrCalcSetupAssistant(this, AcpEngine)); }
            set
            {
                if (_acpEngineSetupAssistant != null) { throw new InvalidOperationException("AcpEngineSetupAssistant is already constructed or injected"); }
                _acpEngineSetupAssistant = value;
            }
        }
        #endregion

        #region ====== Constructor =======
        protected ACPMeasEngine(string name, Hashtable platformConfig) : base(name, platformConfig)
        {
            // Initialise Channel Power Engines
            m_ChannelPowerEngines = new Dictionary<string, IChannelPowerEngine>();
            // Initialise RRC Engines
            m_RrcFilterEngines = new Hashtable();
        }

        public static ACPMeasEngine CreateInstance(string name, Hashtable platformConfig)
        {
            lock (m_AcpMeasEngineObject)
            {
                // Only the first call constructs the engine. Later calls return that same instance
                // and ignore their name and platformConfig arguments.
                return m_AcpMeasEngineInstance = m_AcpMeasEngineInstance ?? new ACPMeasEngine(name, platformConfig);
            }
        }
        #endregion

        #region Overridden Methods

        protected override void DoMeasSpecificCalculations(MeasurementDescriptorBase measDescriptor)
        {
            // Every enabled channel's engines are set up for the current sweep before
            // CalculateResults works on them.
            SetupAcpMeasEngine(measDescriptor);

            // Post Processing after the acqusition is successful.
            CalculateResults();
        }

        private void SetupAcpMeasEngine(MeasurementDescriptorBase measDescriptor)
        {
            // Disabling everything first means a channel that was used earlier but is missing from
            // the current table, or marked disabled, stays off.
            ResetAllChannelPowerEngines();

            // ChannelParametersTable must be assigned before a measurement runs. Each value is
            // cast to AcpChannelParameters, so a value of any other type throws
            // InvalidCastException.
            foreach (DictionaryEntry pair in ChannelParametersTable)
            {
                AcpChannelParameters channelParameters = (AcpChannelParameters)pair.Value;

                // ---- Setup RrcFilterEngine ----
                SetupRrcFilterEngine(channelParameters);

                // ---- Setup ChannelPowerEngine ----
                SetupChannelPowerEngine(channelParameters);
            }
        }

        private void ResetAllChannelPowerEngines()
        {
            foreach (KeyValuePair<string, IChannelPowerEngine> pair in m_ChannelPowerEngines)
            {
                var channelPowerEngine = pair.Value;
                channelPowerEngine.Enabled = false;
            }
        }

        private void SetupChannelPowerEngine(AcpChannelParameters channelParameters)
        {
            var frequencyOffset = channelParameters.CenterFrequency - OneButtonMeasurementCentreFrequency;
            IChannelPowerEngine channelPowerEngine;

            if (m_ChannelPowerEngines.ContainsKey(channelParameters.Name))
            {
                channelPowerEngine = m_ChannelPowerEngines[channelParameters.Name];
            }
            else
            {
                channelPowerEngine = new ChannelPowerEngine(channelParameters.Name);

                channelPowerEngine.Name = channelParameters.Name;

                // Store them locally
                m_ChannelPowerEngines.Add(channelParameters.Name, channelPowerEngine);
            }
            
            channelPowerEngine.IbwCenterFrequency = mSweepParams.CenterFrequency + frequencyOffset;
            channelPowerEngine.Enabled = channelParameters.IsEnable;

            // Trace limits are the sweep centre plus or minus half the span. For example, a 1 GHz
            // centre with a 10 MHz span gives 995 MHz to 1.005 GHz.
            channelPowerEngine.TraceStartFrequency = mSweepParams.CenterFrequency - Span / 2;
            channelPowerEngine.TraceStopFrequency = mSweepParams.CenterFrequency + Span / 2;
            // The integration band is widened by the RRC roll-off while the PSD bandwidth below
            // stays at the nominal width. For example, 3.84 MHz with alpha 0.22 integrates over
            // 4.6848 MHz.
            channelPowerEngine.IntegrationBW = channelParameters.IntegBW * RrcFilterFactor(channelParameters);
            channelPowerEngine.PsdBW = channelParameters.IntegBW;
            channelPowerEngine.TraceAmpltdUnit = ChannelPowerEngine.AmpltdUnit.DBm;
            channelPowerEngine.ResolutionBW = mSweepParams.ResolutionBW;
            channelPowerEngine.NoiseBW = NoiseBWRatio;
            channelPowerEngine.VoltsSqToDbmForIQData = 0;
            
            channelPowerEngine.Setup();
        }

        /// <summary>
        /// Returns 1 when the RRC filter is off and 1 + alpha when it is on.
        /// </summary>
        private static double RrcFilterFactor(AcpChannelParameters channelParameters)
        {
            var factor = 1.0;
            if (channelParameters.RrcFilterState)
            {
                factor = factor + channelParameters.RrcFilterAlpha;
            }
            return factor;
        }

        private void SetupRrcFilterEngine(AcpChannelParameters channelParameters)
        {
            // The Hashtable indexer yields null for a name not yet seen, which triggers creation
            // of a new engine below.
            IFreqDomainFilterEngine rrcFilterEngine = (IFreqDomainFilterEngine)m_RrcFilterEngines[channelParameters.Name];

            // Create RRC Filter Engine
            if (rrcFilterEngine == null)
            {
                FreqDomainFilterEngine newFilterEngine = new FreqDomainFilterEngine(33011);
                rrcFilterEngine = newFilterEngine;
                newFilterEngine.AddParentArrayManagerObserver(ArrayManagerObserver);
                newFilterEngine.Name = channelParameters.Name;

                m_RrcFilterEngines.Add(channelParameters.Name, rrcFilterEngine);
            }

            // The filter engine always follows the current sweep centre, span and point count. It
            // is enabled only when the channel's RRC filter state is on.
            rrcFilterEngine.Enabled = channelParameters.RrcFilterState;
            rrcFilterEngine.CenterFrequency = mSweepParams.CenterFrequency;
            rrcFilterEngine.Span = Span;
            rrcFilterEngine.NumberOfPoints = SpectrumPoints;
            rrcFilterEngine.FilterType = FreqDomainFilterEngine.FilterShape.RRC;
            rrcFilterEngine.SymbolRate = channelParameters.IntegBW;
            rrcFilterEngine.RollOffFactor = RollOffFactor(channelParameters);
            rrcFilterEngine.Setup();
        }

        private double RollOffFactor(AcpChannelParameters channelParameters)
        {
            double rollOff;
            // (ln 2 / 2)² is about 0.1201, so this is roughly 12% of the integration bandwidth.
            // For example, 3.84 MHz gives about 461 kHz.
            double bandwidthAt75PercentPower = channelParameters.IntegBW * MathUtilities.Square(Math.Log(2)/2);
            // An RBW at or above that bandwidth gives zero roll-off. Below it, the roll-off is
            // alpha times (1 − (RBW/bw)⁴). For example, with 30 kHz against 461 kHz, the
            // fourth-power term is about 1.8e-5, so the roll-off is almost exactly alpha.
            if (bandwidthAt75PercentPower > mSweepParams.ResolutionBW)
            {
                rollOff = channelParameters.RrcFilterAlpha * (1 - Math.Pow(mSweepParams.ResolutionBW / bandwidthAt75PercentPower, 4));
            }
            else
            {
                rollOff = 0;
            }

            return rollOff;
        }

        protected override void ConfigureRbw()
        {
            // Registers the single result trace under the sweep RBW. AcquisitionTrace and
            // NumValidPoints look it up again using that same RBW value.
            AddResultTrace(mSweepParams.ResolutionBW);
        }

        /// <summary>
        /// Now we are having channels setup need to perform ACP calculation
        /// </summary>
        private void CalculateResults()
        {
            AcpEngineSetupAssistant.CalculateChannelPowerIbwMethod();       //Calculate Noise Power, PSD and SG-Filter if enabled
            AcpEngineSetupAssistant.SetupAclrEngineIbwMethod(false);       //Copy values from Traces to Engine Channel
            AcpEngine.Execute();                                        //The real meat, execute the engine

            SpeedMarker.Mark("End of PostProcess in MAC");
        }

        /// <summary>
        /// Only fills entries and increments NumberOfCarriers. The packet must be reset beforehand,
        /// otherwise carrier counts accumulate across calls.
        /// </summary>
        internal void GetResults(ref AcpResultsPacket resultsPacket)
        {
            PopulateResults(ref resultsPacket);
        }

        private void PopulateResults(ref AcpResultsPacket resultsPacket)
        {
            resultsPacket.TotalCarrierPower = AcpEngine.TotalCarrierPower;
            resultsPacket.TotalCarrierPSD = AcpEngine.TotalCarrierPSD;

            resultsPacket.ReferenceCarrierPower = AcpEngineSetupAssistant.ReferenceCarrierPower;
            resultsPacket.ReferenceCarrierPSD = AcpEngineSetupAssistant.ReferenceCarrierPsd;

            //---- Convert these values back to Result Packet ----
            // Channel Values
            foreach (AcpChannelResults acpChannelResults in AcpEngine.ChannelResultsTable)
            {
                // Channel results whose name is not one of the packet's carrier or offset keys are
                // dropped.
                if (resultsPacket.ResultValues.ContainsKey(acpChannelResults.Name))
                {
                    PowerResults powerResults = resultsPacket.ResultValues[acpChannelResults.Name];
                    if (powerResults != null)
                    {
                        powerResults.AbsolutePower = acpChannelResults.AbsolutePower;
                        powerResults.AbsolutePSD = acpChannelResults.AbsolutePsd;
                        powerResults.RelativePower = acpChannelResults.RelativePower;
                        powerResults.RelativePSD = acpChannelResults.RelativePsd;
                        powerResults.IsCarrier = acpChannelResults.IsCarrier;
                        powerResults.Enabled = true; // re-enable since result packet values are reset to NaN and disable
                        if (acpChannelResults.IsCarrier)
                        {
                            ++resultsPacket.NumberOfCarriers;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the totals and each matching channel entry back to NaN and disabled.
        /// NumberOfCarriers is left as it is.
        /// </summary>
        private void ResetResults(ref AcpResultsPacket resultsPacket)
        {
            resultsPacket.TotalCarrierPower = Double.NaN;
            resultsPacket.TotalCarrierPSD = Double.NaN;

            resultsPacket.ReferenceCarrierPower = Double.NaN;
            resultsPacket.ReferenceCarrierPSD = Double.NaN;

            // With no channel results table there is nothing to match against, so only the totals
            // are cleared.
            if (AcpEngine.ChannelResultsTable != null)
            {
                //---- Convert these values back to Result Packet ----
                // Channel Values
                foreach (AcpChannelResults acpChannelResults in AcpEngine.ChannelResultsTable)
                {
                    if (resultsPacket.ResultValues.ContainsKey(acpChannelResults.Name))
                    {
                        PowerResults powerResults = resultsPacket.ResultValues[acpChannelResults.Name];
                        if (powerResults != null)
                        {
                            powerResults.AbsolutePower = Double.NaN;
                            powerResults.AbsolutePSD = Double.NaN;
                            powerResults.RelativePower = Double.NaN;
                            powerResults.RelativePSD = Double.NaN;
                            powerResults.IsCarrier = false;
                            powerResults.Enabled = false;
                        }
                    }
                }
            }
        }
        #endregion


        #region Accessors
        /// <summary>
        /// Reading this creates the default calc engine if none has been built or injected yet.
        /// </summary>
        public ArrayList ChannelResultsTable
        {
            get
            {
                return AcpEngine != null ? AcpEngine.ChannelResultsTable : null;
            }
        }

        public Dictionary<string, IChannelPowerEngine> ChannelPowerEngines
        {
            get { return m_ChannelPowerEngines; }
        }

        public Hashtable RrcFilterEngines
        {
            get { return m_RrcFilterEngines; }
        }


        public double CenterFrequency { get { return this.mSweepParams.CenterFrequency; } }

        /// <summary>
        /// The trace's upper edge. For example, a 1 GHz centre with a 10 MHz span gives 1.005 GHz.
        /// </summary>
        public double CurrentFrequency { get { return this.mSweepParams.CenterFrequency + (this.Span / 2); } }

        #endregion


        #region Implementation of IAclrCalcEngineUser

        public IArraySegmentExWrapper<float> AcquisitionTrace
        {
            get { return GetResultTrace(this.mSweepParams.ResolutionBW); }
        }

        public int NumValidPoints
        {
            get
            {
                // Counts every point of the RBW-keyed result trace as valid.
                return this.GetResultTrace(this.mSweepParams.ResolutionBW).Length;
            }
        }

        public AclrPowerRefTypeSelection PowerRefType { get; set; }
        #endregion

        #region IAclrCalcEngineUser Members

        public double[] FastPowerMeasurements
        {
            get
            {
                // Returns a new single-element array holding 0.0 on each read.
                return new Double[1];
            }
        }

        public bool IsDone(IChannelPowerEngine channelPowerEngine)
        {
            // Reports false for every channel power engine.
            return false;
        }
        #endregion
    }
}
