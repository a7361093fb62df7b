/*
 * Runs a GMSK phase and frequency error measurement on interleaved I/Q samples by configuring and
 * executing a single shared Bebop handler with the mediator set to "GSM" and the measurement set
 * to "EVM". CreateInstance returns one lazily built engine, and its constructor wires the handler
 * into the base class and subscribes to the handler's Completed event. Each RunCalculation copies
 * the public settings into the handler, optionally narrows the data to a 510 kHz IF span,
 * executes, and converts the handler's T0 point index into a time offset. The result properties
 * then read the handler's outputs, while OnBebopDone refreshes the sync-fail flag from the
 * handler's error code.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;


namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    internal class GMSKPferMeasEngine : MeasEngineBase
    {
        # region Fields
        private static GMSKPferMeasEngine m_GMSKPferMeasEngineInstance = null;
        private LseqGMSKPferBebopHandler m_GmskPferBebopHandler = null;
        private EventHandler m_BebopCompletedEventHandler = null;
        /// <summary>
        /// Time offset in seconds computed at the end of RunCalculation; it is 0 until the first
        /// run.
        /// </summary>
        private float m_T0Offset = 0;
        /// <summary>
        /// IF bandwidth chosen on each run: 510e3 on the decimating path, otherwise the base class
        /// ActualIFBw.
        /// </summary>
        private double actualIFBW; 
        #endregion

        # region Properties
        /// <summary>
        /// Subtracted from AnalysisOffset before it is added into the T0 offset.
        /// </summary>
        public double AnalysisOffsetTruncateCorr { get; set; }

        public string FlexModulationFormat { get; set; }

        public double SymbolRate { get; set; }
        public double IfFrequency { get; set; }
        public bool  AutoSync { get; set; }
        public int CarrierMode { get; set; }
        public int SyncMode { get; set; }
        public bool BurstAlignGsmHalfBitOffsetFlag { get; set; }
        public bool DemodBitsComputeFlag { get; set; }
        public bool IqConstellationComputeFlag  { get; set; }
        public bool IqOffsetComputeFlag { get; set; }
        public bool SpectralInversionFlag { get; set; }
        public bool T0OnlyComputeFlag { get; set; }
        public bool TimeSlotOnFlag { get; set; }
        public int TimeSlotType { get; set; }
        public int PreTriggerPoints { get; set; }
        public bool MultiCarrierTolerantFilterOnFlag { get; set; }
        public float BurstSearchThreshold { get; set; }
        public bool DecimateState { get; set; }
        /// <summary>
        /// Starts true, so the engine reports a sync failure until the first Completed event from
        /// the handler replaces it.
        /// </summary>
        private bool m_SyncFailDetected = true;

        /// <summary>
        /// Check Sync Fail. 
        /// </summary>

        public bool SyncFailDetected
        {
            get { return m_SyncFailDetected; }
            set { m_SyncFailDetected = value; }
        }


        
        #endregion
       
        #region Public methods

         /// <summary>
        /// Create an instance based on the assumption that the engine is a singleton.
        /// NOTE: The name is ignored if the instance to return already exists
        /// </summary>
        /// <param name="name">The name of the object.</param>
        /// <returns>An instantiation of the LSeq GMSK PFER engine.</returns>
        public static GMSKPferMeasEngine CreateInstance(string name)
        {
            // The name argument is used only when the instance is first created; later calls
            // return the existing engine whatever name they pass.
            if (m_GMSKPferMeasEngineInstance == null)
            {
                m_GMSKPferMeasEngineInstance = new GMSKPferMeasEngine(name);
            }

            return m_GMSKPferMeasEngineInstance;
        }
        #endregion

        #region Internal methods
        internal LseqGMSKPferBebopHandler BebopHandler
        {
            get
            {
                return m_GmskPferBebopHandler;
            }
        }

        /// <summary>
        /// These pass-through properties read the handler's results from its most recent Execute;
        /// they throw NullReferenceException after Dispose, because Dispose sets the handler to
        /// null.
        /// </summary>
        internal float RmsPhaseError
        {
            get
            {
                return m_GmskPferBebopHandler.RmsPhaseError;
            }
        }

        internal float PeakPhaseError
        {
            get
            {
                return m_GmskPferBebopHandler.PeakPhaseError;
            }
        }

        internal float PeakPhaseErrorSymbolPos
        {
            get
            {
                return m_GmskPferBebopHandler.PeakPhasePosition;
            }
        }

        internal float FreqError
        {
            get
            {
                return m_GmskPferBebopHandler.FrequencyError;
            }
        }

        internal float IQOriginOffset
        {
            get
            {
                return m_GmskPferBebopHandler.IqOffset;
            }
        }

        internal float T0Offset
        {
            get
            {
                return m_T0Offset;
            }
        }

        internal float DetectedTSC
        {
            
               get
            {
                return m_GmskPferBebopHandler.DetectedTsc;            
            }
           
        }
        #endregion

        #region Constructor
        private GMSKPferMeasEngine(string name)
            : base(name)
        {
            // Open an Instance of Bebop for use by this engine
            IBebopServer bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();
            m_GmskPferBebopHandler = new LseqGMSKPferBebopHandler(bebopServer);

            m_GmskPferBebopHandler.Initialize(null);

            // Lets the handler share the engine's array-manager observer.
            m_GmskPferBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);

            // make the base class use the full featured handler
            m_BebopHandlerBase = m_GmskPferBebopHandler;
            // OnBebopDone runs each time the handler raises Completed, which keeps
            // SyncFailDetected in step with every execution.
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
            m_GmskPferBebopHandler.Completed += m_BebopCompletedEventHandler;
        }
        #endregion

        #region Overridden protected methods

        /// <summary>
        /// Unsubscribes from Completed before disabling and disposing the handler, so OnBebopDone
        /// cannot run against a handler that is being torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_GmskPferBebopHandler != null)
            {
                m_GmskPferBebopHandler.Completed -= m_BebopCompletedEventHandler;
                m_GmskPferBebopHandler.Enabled = false;
                m_GmskPferBebopHandler.Dispose();
            }

            m_GmskPferBebopHandler = null;

            // Call dispose on the base class
            base.Dispose(disposing);
        }

        #endregion

        #region Overridden public methods

        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            // Settings are pushed before any data, so property changes made between runs take
            // effect on the next calculation.
            SetupBebopHandler();
            ArraySegmentEx<float> data = null;
            double offsetToFirstPoint = 0;
          
            // Integer truncation of a fixed interval divided by the sample interval; for example,
            // a sampleInterval of half that constant gives a factor of 2, while anything at or
            // above the constant gives 0 or 1 and selects the plain path.
            int ourdecimationfactor = (int)(1.568627450980392e-06 / sampleInterval);
          
            if (ourdecimationfactor > 1 && DecimateState)
            {
                m_GmskPferBebopHandler.Data = iqSamples;
                m_GmskPferBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
                m_GmskPferBebopHandler.SamplingFrequency = 1.0 / sampleInterval;
                
                actualIFBW = 510e3;
                m_GmskPferBebopHandler.ExecuteTaskIFSpan(actualIFBW);
                // The handler reports this offset in microseconds; dividing by 1e6 gives seconds,
                // so it can be added into the T0 sum.
                offsetToFirstPoint = m_GmskPferBebopHandler.IFSpanTimeOffsetUs / 1e6;
                // The handler lowers its sampling frequency during the IF-span task, so
                // sampleInterval is recomputed here and the later T0 conversion scales points of
                // the reduced data.
                sampleInterval = 1.0 / m_GmskPferBebopHandler.SamplingFrequency;
                data = new ArraySegmentEx<float>();
                // The reduced samples are copied into a newly allocated segment, and the handler
                // is then pointed at that copy instead of the original iqSamples.
                AllocSegment(data, m_GmskPferBebopHandler.DataFloat.Length);
                data.CopyFrom(m_GmskPferBebopHandler.DataFloat, 0, 0, m_GmskPferBebopHandler.DataFloat.Length);

                m_GmskPferBebopHandler.Data = data;
                m_GmskPferBebopHandler.AcquisitionPoints = data.Length/2;
            }
            else
            {
                actualIFBW = ActualIFBw;
                data = iqSamples;
                m_GmskPferBebopHandler.SamplingFrequency = 1.0 / sampleInterval;
                m_GmskPferBebopHandler.Data = iqSamples;
                m_GmskPferBebopHandler.AcquisitionPoints = iqSamples.Length / 2;                
            }

            m_GmskPferBebopHandler.BebopInterface.setMediator("GSM");
            m_GmskPferBebopHandler.BebopInterface.setMeasurement("EVM");

            m_GmskPferBebopHandler.Execute();
            double analysisOffsetRelativeToFirstPoint = AnalysisOffset - AnalysisOffsetTruncateCorr;
            // For example, with sampleInterval 1e-6 s, T0OffsetPoints 100 and all other terms 0,
            // m_T0Offset is 1e-4 s; the trigger interpolator time is subtracted, while the trigger
            // delay and the corrected analysis offset are added.
            m_T0Offset = (float)(sampleInterval * m_GmskPferBebopHandler.T0OffsetPoints + offsetToFirstPoint - TriggerInterpolatorTime + TriggerDelay + analysisOffsetRelativeToFirstPoint);
            if (!(ReferenceEquals(data,iqSamples)))
            {
                data = null;
            }
        }

        #endregion

        private bool IsSyncFailDetected()
        {
            // Only these four error codes count as a sync failure; any other value, including
            // success, gives false.
            if ((m_GmskPferBebopHandler.Error == 1000) || (m_GmskPferBebopHandler.Error == 1001) || (m_GmskPferBebopHandler.Error == 1002) || (m_GmskPferBebopHandler.Error == 1003))
                return true;
            return false;
        }

        #region Private methods
        private void SetupBebopHandler()
        {
            // The double settings are narrowed to float here, which can lose precision on large
            // values.
            m_GmskPferBebopHandler.SymbolRate = (float)SymbolRate;
            m_GmskPferBebopHandler.IfFrequency = (float)IfFrequency;
            m_GmskPferBebopHandler.AutoSync = AutoSync;
            m_GmskPferBebopHandler.CarrierMode = CarrierMode;
            m_GmskPferBebopHandler.SyncMode = SyncMode;
            m_GmskPferBebopHandler.BurstAlignGsmHalfBitOffsetFlag = BurstAlignGsmHalfBitOffsetFlag;
            m_GmskPferBebopHandler.DemodBitsComputeFlag = DemodBitsComputeFlag;
            m_GmskPferBebopHandler.IqConstellationComputeFlag = IqConstellationComputeFlag;
            m_GmskPferBebopHandler.IqOffsetComputeFlag = IqOffsetComputeFlag;
            m_GmskPferBebopHandler.SpectralInversionFlag = SpectralInversionFlag;
            m_GmskPferBebopHandler.T0OnlyComputeFlag = T0OnlyComputeFlag;
            // The time slot number and pre-trigger points are set to zero on every run, whatever
            // the engine's own properties hold.
            m_GmskPferBebopHandler.TimeSlotNo = 0;
            m_GmskPferBebopHandler.TimeSlotOnFlag = TimeSlotOnFlag;
            m_GmskPferBebopHandler.TimeSlotType = TimeSlotType;
            m_GmskPferBebopHandler.PreTriggerPoints = 0;
            m_GmskPferBebopHandler.MultiCarrierTolerantFilterOnFlag = MultiCarrierTolerantFilterOnFlag;
            m_GmskPferBebopHandler.BurstSearchThreshold = BurstSearchThreshold;  
            
            
        }

        private void OnBebopDone(object source, EventArgs args)
        {
            m_SyncFailDetected = IsSyncFailDetected();
        }
        #endregion
  
    }
}
