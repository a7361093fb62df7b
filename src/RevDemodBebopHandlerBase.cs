/*
 * Provides shared state and lifecycle for reverse-link demodulation handlers that drive a Bebop
 * interface. It keeps hashtables for inputs, parameters and per-slot outputs, registers default
 * variable values, and sizes result segments. Toggling Enabled runs the enable or disable hook and
 * then prepares or releases resources under BebopHandlerLock. ResetBebopInterface empties every
 * table and then lets a derived class refill the output tables through AddElementsOutputData.
 * Setup runs SetupTask only while enabled, and AbortTask marks the handler aborted before asking
 * the Bebop interface to stop.
 */
using System;
using Agilent.SA.InstInterfaces;
using Agilent.Common.MemoryManager;
using System.Collections;

namespace Agilent.SA.MAC
{
    public abstract class RevDemodBebopHandlerBase : BebopHandlerBase
    {
        /// <summary>
        /// Held by the Enabled setter while resources are prepared or released; exposed as
        /// BebopHandlerLock so other code can serialize against the same object.
        /// </summary>
        protected object m_lock = new object();
        protected string m_radioLink="";
        public object BebopHandlerLock { get { return m_lock;} }
        public string RadioLink { get { return m_radioLink; } set{ m_radioLink = value;} }
        
        protected Hashtable m_inputData = new Hashtable();
        protected Hashtable m_parameterDataCde = new Hashtable();
        protected Hashtable m_parameterDataCau = new Hashtable();
        /// <summary>
        /// Keyed by integer slot index, with each value a Hashtable; ClearBebopInterface empties
        /// only the inner tables stored under keys 0 to m_maxTotalNumSlots - 1 before it clears
        /// this outer table.
        /// </summary>
        protected Hashtable m_outputDataSlot = new Hashtable();
        protected Hashtable m_outputDataCau = new Hashtable();

        protected Bebop.ManagedVector m_inputDataVector = new Bebop.ManagedVector();
        
        /// <summary>
        /// PrepareResources resizes both vectors to zero length, so they hold no data right after
        /// the handler is enabled.
        /// </summary>
        protected ArraySegmentEx<float> m_descrambledChipV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_channelAnalysisDespreadSymbolPowerV = new ArraySegmentEx<float>();

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public int[] ErrorCompositeAnalysisInSlot { get { return m_errorCompositeAnalysisInSlot; } }
        protected int[] m_errorCompositeAnalysisInSlot;
        
        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public int ErrorChannelAnalysis { get { return m_errorChannelAnalysis; } }
        protected int m_errorChannelAnalysis;
        
        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public int MaxTitalNumSlots { get { return m_maxTotalNumSlots; } }
        /// <summary>
        /// Sets the upper bound of the slot loop in ClearBebopInterface; exposed as
        /// MaxTitalNumSlots.
        /// </summary>
        protected int m_maxTotalNumSlots;
        
        protected bool m_noError;
        
        /// <summary>
        /// PrepareResources passes each of these arrays to ResizeArraysToOne, so each must be
        /// assigned and hold non-null elements before the handler is enabled.
        /// </summary>
        protected ArraySegmentEx<float>[] m_globalEVMV;
        protected ArraySegmentEx<float>[] m_globalMagnitudeErrorV;
        protected ArraySegmentEx<float>[] m_globalPhaseErrorV;
        protected ArraySegmentEx<float>[] m_globalDecisionPointV;
        protected ArraySegmentEx<float>[] m_globalErrorV;
        protected ArraySegmentEx<float>[] m_globalReferenceV;
        protected ArraySegmentEx<float>[] m_normalizedCDPV;
        protected ArraySegmentEx<float>[] m_normalizedCDEV;
        protected ArraySegmentEx<float>[] m_unnormalizedCDPV;
        protected ArraySegmentEx<float>[] m_unnormalizedCDEV;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RevDemodBebopHandlerBase() : base() { }

        /// <summary>
        /// Constructor with a IBebopServer as parameter
        /// </summary>
        /// <param name="bebopServer">instance of BebopServer</param>
        public RevDemodBebopHandlerBase(IBebopServer bebopServer) : base(bebopServer) { }

        #region Method

        /// <summary>
        /// Clears Bebop Interface. Makes all Hashtable clear.
        /// </summary>
        public virtual void ClearBebopInterface()
        {
            // Inputs and parameters are emptied first; then each per-slot inner table is cleared
            // before the outer slot table drops its references, and the Cau output table is
            // cleared last.
            m_inputData.Clear();
            m_parameterDataCde.Clear();
            m_parameterDataCau.Clear();

            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                if (m_outputDataSlot[i] != null)
                {
                    ((Hashtable)(m_outputDataSlot[i])).Clear();
                }
            }
            m_outputDataSlot.Clear();

            m_outputDataCau.Clear();
        }

        /// <summary>
        /// Nothing to do. Implemented in derived classes
        /// </summary>
        public virtual void AddElementsOutputData(){}

        /// <summary>
        /// Resets Bebop Interface.
        /// </summary>
        public void ResetBebopInterface()
        {
            // Clearing comes first so that AddElementsOutputData starts from empty tables, and
            // keys added with Hashtable.Add do not collide with keys left from the previous run.
            ClearBebopInterface();
            AddElementsOutputData();
        }
        #endregion

        public override void PrepareResources()
        {
            // Runs from the Enabled setter when enabling: the two scratch vectors drop to zero
            // length and every result segment shrinks to a single element.
            this.m_descrambledChipV.Resize(0);
            this.m_channelAnalysisDespreadSymbolPowerV.Resize(0);

            ResizeArraysToOne(m_globalEVMV);
            ResizeArraysToOne(m_globalMagnitudeErrorV);
            ResizeArraysToOne(m_globalPhaseErrorV);
            ResizeArraysToOne(m_globalDecisionPointV);
            ResizeArraysToOne(m_globalErrorV);
            ResizeArraysToOne(m_globalReferenceV);
            ResizeArraysToOne(m_normalizedCDPV);
            ResizeArraysToOne(m_normalizedCDEV);
            ResizeArraysToOne(m_unnormalizedCDPV);
            ResizeArraysToOne(m_unnormalizedCDEV);
        }

        /// <summary>
        /// Resizes to length one each segment whose MaxLength is at least one; segments with
        /// MaxLength 0 are left untouched. Both the array and its elements must be non-null,
        /// because foreach and MaxLength dereference them.
        /// </summary>
        protected void ResizeArraysToOne(ArraySegmentEx<float>[] arrays)
        {
            foreach (var array in arrays)
                if (array.MaxLength >= 1)
                    array.Resize(1);
        }

        /// <summary>
        /// This nicely organizes all the variables that can be used 
        /// </summary>
        protected override void ConstructVariables()
        {
            // Only the float and bool default arrays are registered below, and each registration
            // stores the same array instance, so several variables share one default object.
            double[] defArrayD = new double[1];
            float[] defArrayF = new float[1];
            Int32[] defArrayI = new Int32[1];
            Boolean[] defArrayB = new Boolean[1];

            ArrayManager<float> arrayManagerF = new ArrayManager<float>(defArrayF);
            // initArraySegF receives a one-element segment backed by defArrayF, and that single
            // segment is then registered as the default for every segment-valued variable below.
            arrayManagerF.AllocSegment(initArraySegF, defArrayF.Length);


            // The boxed type of each default is the type that readers must unbox to. For example,
            // samplingFrequency is stored as a double and signalChipRate as a float, so an
            // unboxing cast to the other type would throw InvalidCastException.
            m_Variables.Add("activeFlagUserEntryV", defArrayF);
            m_Variables.Add("activeIDPowerThresholdInDB", 0.0f); 
            m_Variables.Add("desiredSlotIndex", 0);
            m_Variables.Add("doPreFrequencyEstimationFlag", false);
            m_Variables.Add("enableMultiChannelTimingCompensation", false);
            m_Variables.Add("EVDOUpLongCodeMaskBV", defArrayB);
            m_Variables.Add("EVDOUpSubtype", 0);
            m_Variables.Add("modFormatIDMode",0);
            m_Variables.Add("modFormatUserEntryV", defArrayF);
            m_Variables.Add("samplingFrequency", 7.5e6);
            m_Variables.Add("signalChipRate",  (float)1.2288);
            m_Variables.Add("syncConfig", 1); 
            m_Variables.Add("syncModeSelection",0);
            m_Variables.Add("useMultiChannelEstimator", false);

            m_Variables.Add("Data", initArraySegF);
            m_Variables.Add("AcquisitionPoints", 0);

            m_Variables.Add("activeChannelListV", defArrayF); 
            m_Variables.Add("activeChannelTauV", defArrayF);
            m_Variables.Add("activeChannelThetaV", defArrayF);
            m_Variables.Add("channelAnalysisDespreadSymbolPowerV",initArraySegF);
            m_Variables.Add("descrambledChipV",initArraySegF);
            m_Variables.Add("globalDecisionPointV", initArraySegF);
            m_Variables.Add("globalEVMPointsPerDecision", 1);
            m_Variables.Add("globalEVMV", initArraySegF);
            m_Variables.Add("globalErrorV", initArraySegF);
            m_Variables.Add("globalGainImbalance", 0.0);
            m_Variables.Add("globalIQOffset", 0.0);
            m_Variables.Add("globalMagnitudeErrorV",initArraySegF);
            m_Variables.Add("globalPeakEVM", 0.0);
            m_Variables.Add("globalPeakEVMIndex", 0);
            m_Variables.Add("globalPeakMagErrorIndex", 0);
            m_Variables.Add("globalPeakMagnitudeError", 0.0);
            m_Variables.Add("globalPeakPhaseError", 0.0);
            m_Variables.Add("globalPeakPhaseErrorIndex", 0);
            m_Variables.Add("globalPhaseErrorV",initArraySegF);
            m_Variables.Add("globalPhaseOffsetInDegs", 0.0);
            m_Variables.Add("globalQuadratureError", 0.0);
            m_Variables.Add("globalReferenceV",initArraySegF);
            m_Variables.Add("globalRho", 0.0);
            m_Variables.Add("globalRmsEVM", 0.0);
            m_Variables.Add("globalRmsFrequencyError", 0.0);
            m_Variables.Add("globalRmsMagnitudeError", 0.0);
            m_Variables.Add("globalRmsPhaseError", 0.0);
            m_Variables.Add("modFormatListV",defArrayF);
            m_Variables.Add("normalizedCDEV",initArraySegF);
            m_Variables.Add("normalizedCDPV",initArraySegF);
            m_Variables.Add("numActiveChannels",0);
            m_Variables.Add("peakCdeCodeIndex",0);
            m_Variables.Add("peakCdeCodeLevel",0);
            m_Variables.Add("peakCdeIQPart",Agilent.SA.MAC.EVDO.DemodIQPartType.DemodQPart);
            m_Variables.Add("peakCdeValue",(float)0);
            m_Variables.Add("syncFrequencyErrorInHz", 0.0);
            m_Variables.Add("timeOffset", 0.0);
            m_Variables.Add("totalPowerFullLengthInDBm",(float)0);
            m_Variables.Add("totalPowerInThisSlotInDBm", 0.0f);
            m_Variables.Add("unnormalizedCDEV",initArraySegF);
            m_Variables.Add("unnormalizedCDPV",initArraySegF);
        }

        #region others
        public override void Setup()
        {
            // A disabled handler skips setup entirely and leaves the abort flag unchanged.
            if(!Enabled) return;
            SetupTask();
            // The abort flag is cleared only after SetupTask has returned.
            m_aborted = false;
        }
        protected virtual void SetupTask(){}

        /// <summary>
        /// Both overrides are empty at this level.
        /// </summary>
        public override void Initialize(Agilent.SA.MAC.IMac handler){}
        public override void Execute(){}
        protected override void AbortTask()
        {
            // The flag is set before abortMeas is called, so it is already true while the
            // interface stops. With no BebopInterface, only the flag changes.
            m_aborted = true;
            if (BebopInterface != null)
            {
                BebopInterface.abortMeas();
            }
        }

        /// <summary>
        /// Enables and disable the measurement.
        /// </summary>
        public override Boolean Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                // The base setter runs first. Under BebopHandlerLock, enabling then calls
                // EnableSupportMethod before PrepareResources, and disabling calls
                // DisableSupportMethod before ReleaseResources.
                base.Enabled = value;
                lock (BebopHandlerLock)
                {
                    if (value)
                    {
                        EnableSupportMethod();
                        PrepareResources();
                    }
                    else
                    {
                        DisableSupportMethod();
                        ReleaseResources();
                    }
                }
                
                // m_Enabled, which the getter returns, is written last, after all the resource
                // work is done.
                m_Enabled = value;
            }
        }


        protected virtual void EnableSupportMethod()
        { 
            // Nothing to do.
        }

        protected virtual void DisableSupportMethod()
        { 
            // Nothing to do.
        }

        #endregion
    }
}
