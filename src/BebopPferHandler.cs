/*
 * Wraps a Bebop measurement engine as a MAC handler that configures it, feeds it sampled I/Q data
 * and publishes phase-error results as named Variables. Inputs and results live in m_Variables,
 * keyed by NameStrings, and the typed properties read and write those entries. On each Execute,
 * ExecuteTask pushes all 19 configuration values to Bebop and re-initializes it only when Setup
 * has flagged a restart or IsInitNeeded finds a value that differs from the lastlook snapshot. It
 * then sends the input vector, runs go, records the error code and copies the scalar and vector
 * outputs back. Enabling calls PrepareResources to select the engine's mediator and measurement,
 * disabling calls ReleaseResources to clear cached tables and reset every result, and AbortTask
 * sets a flag that a run checks between Bebop calls.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Agilent.SA.InstInterfaces;
using System.Collections;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Bebop Flex Phase Error Measurement MAC handler class
    /// </summary>
    public class BebopPferHandler : BebopHandlerBase, IDisposable
    {
        // Private data members
        private bool m_noError;                             // Flag used by BEBOP methods
        /// <summary>
        /// Integer status from BebopInterface.reportError after the latest go. It is exposed
        /// through Error and is not reset by ReleaseResources.
        /// </summary>
        private int m_error;

        /// <summary>
        /// Serializes the prepare or release work done by the Enabled setter. No other member of
        /// this class takes this lock.
        /// </summary>
        private object m_lock = new object();

        // Bebop error codes
        public class BebopError
        {
            /// <summary>
            /// Named integer codes 1000 to 1004 for Bebop GSM failures, so a value read from Error
            /// can be compared by name instead of by bare number.
            /// </summary>
            public const int BEBOP_GSM_ERROR_RC_NO_BURST = 1000;  // NO burst found, burst too short, or the burst is
            // near the beginning or end of the data
            public const int BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND = 1001;  // no sync match found
            public const int BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT = 1002;  // burst could not be located, too short
            public const int BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT = 1003;
            public const int BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY = 1004;
        }
        
        // Store for Parameter input states
        Hashtable m_parameterData = new Hashtable();
        // Store for Output data
        Hashtable m_outputData = new Hashtable();
        // Store for Input Data Vector
        Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();

        // one lastlook per handler class to store last state
        Hashtable m_parameterDataLastlook = new Hashtable();
        /// <summary>
        /// True until one ExecuteTask finishes. While it is true, the next run pushes every
        /// parameter to Bebop and calls init whatever IsInitNeeded says. Setup sets it back to
        /// true, and a run that returns early leaves it true.
        /// </summary>
        bool m_isRestarted = true;

        /// <summary>
        /// BebopPferHandler constructor
        /// </summary>
        /// <param name="bebopServer">Reference to the Bebop Server object</param>
        public BebopPferHandler (IBebopServer bebopServer) : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopPferHandler", "BebopPferHandler");
            // By default Bebop's initFPU is skipped. Callers opt in through the CallInitFPU
            // property before Execute.
            CallInitFPU = false;
        }


        /// <summary>
        /// ConstructVariables;  calls base.ConstructVariables() to construct Variables that are common to Bebop Handlers
        /// </summary>
        protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "BebopPferHandler");

            // Add Bebop Handler Variables
            float[] defaultArray = new float[1];
            // One array instance is the starting value of InputData and of the four vector
            // results. A one-element array is the placeholder this class uses wherever no real
            // trace exists.
            m_Variables.Add(NameStrings.InputData, defaultArray);
            // Input defaults. The boxed type chosen here (string, float, bool or int) must match
            // the cast in each property getter and in IsInitNeeded, because unboxing to a
            // different type throws InvalidCastException.
            m_Variables.Add(NameStrings.FlexModulationFormat, "GSM");
            m_Variables.Add(NameStrings.SamplingFrequency, 2.5e6f);
            m_Variables.Add(NameStrings.SymbolRate, 270833.34f);
            m_Variables.Add(NameStrings.IfFrequency, 0.0f);
            m_Variables.Add(NameStrings.AutoSync, true);
            m_Variables.Add(NameStrings.CarrierMode, 0);
            m_Variables.Add(NameStrings.SyncMode, 0);
            m_Variables.Add(NameStrings.BurstAlignGsmHalfBitOffsetFlag, false);
            m_Variables.Add(NameStrings.BurstSearchThreshold, -15.0f);
            m_Variables.Add(NameStrings.DemodBitsComputeFlag, true);
            m_Variables.Add(NameStrings.IqConstellationComputeFlag, true);
            m_Variables.Add(NameStrings.IqOffsetComputeFlag, true);
            m_Variables.Add(NameStrings.SpectralInversionFlag, false);
            m_Variables.Add(NameStrings.T0OnlyComputeFlag, false);
            m_Variables.Add(NameStrings.TimeSlotNo, 0);
            m_Variables.Add(NameStrings.TimeSlotOnFlag, false);
            m_Variables.Add(NameStrings.TimeSlotType, 0);
            m_Variables.Add(NameStrings.PreTriggerPoints, 0);
            m_Variables.Add(NameStrings.MultiCarrierTolerantFilterOnFlag, false);                   
            // AcquisitionPoints is kept out of the lastlook snapshot, so changing it never forces
            // a re-init. It only sizes the input vector in SetInputData.
            m_Variables.Add(NameStrings.AcquisitionPoints, 0);

            // Scalar results start at a zero of the type their getters unbox: float here, and int
            // for the midamble, TSC and burst entries below.
            m_Variables.Add(NameStrings.RmsPhaseError, 0.0f);
            m_Variables.Add(NameStrings.PeakPhaseError, 0.0f);
            m_Variables.Add(NameStrings.PeakPhasePosition, 0.0f);
            m_Variables.Add(NameStrings.FrequencyError, 0.0f);
            m_Variables.Add(NameStrings.IqOffset, 0.0f);
            m_Variables.Add(NameStrings.T0OffsetPoints, 0.0f);

            m_Variables.Add(NameStrings.PhaseErrorV, defaultArray);
            m_Variables.Add(NameStrings.PhaseErrorWithFrequencyV, defaultArray);
            m_Variables.Add(NameStrings.IqConstellationV, defaultArray);
            m_Variables.Add(NameStrings.DemodDataBitsV, defaultArray);

            m_Variables.Add(NameStrings.MidambleOffset, 0);
            m_Variables.Add(NameStrings.MidambleLength, 0);
            m_Variables.Add(NameStrings.TSC, 0);
            m_Variables.Add(NameStrings.UsedBurstOffsetInSamples, 0);
            m_Variables.Add(NameStrings.UsedBurstWidthInSamples, 0);

            // Seeds the lastlook snapshot with the same defaults as the Variables above, so
            // IsInitNeeded can unbox every key on its first comparison. The ContainsKey guards
            // keep earlier snapshot values if this runs again. They also avoid the
            // ArgumentException that Hashtable.Add throws on a duplicate key.
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.FlexModulationFormat))
            {
                m_parameterDataLastlook.Add(NameStrings.FlexModulationFormat, "GSM");
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.SamplingFrequency))
            {
                m_parameterDataLastlook.Add(NameStrings.SamplingFrequency, 2.5e6f);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.SymbolRate))
            {
                m_parameterDataLastlook.Add(NameStrings.SymbolRate, 270833.34f);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.IfFrequency))
            {
                m_parameterDataLastlook.Add(NameStrings.IfFrequency, 0.0f);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.AutoSync))
            {
                m_parameterDataLastlook.Add(NameStrings.AutoSync, true);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.CarrierMode))
            {
                m_parameterDataLastlook.Add(NameStrings.CarrierMode, 0);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.SyncMode))
            {
                m_parameterDataLastlook.Add(NameStrings.SyncMode, 0);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.BurstAlignGsmHalfBitOffsetFlag))
            {
                m_parameterDataLastlook.Add(NameStrings.BurstAlignGsmHalfBitOffsetFlag, false);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.BurstSearchThreshold))
            {
                m_parameterDataLastlook.Add(NameStrings.BurstSearchThreshold, -15.0f);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.DemodBitsComputeFlag))
            {
                m_parameterDataLastlook.Add(NameStrings.DemodBitsComputeFlag, true);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.IqConstellationComputeFlag))
            {
                m_parameterDataLastlook.Add(NameStrings.IqConstellationComputeFlag, true);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.IqOffsetComputeFlag))
            {
                m_parameterDataLastlook.Add(NameStrings.IqOffsetComputeFlag, true);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.SpectralInversionFlag))
            {
                m_parameterDataLastlook.Add(NameStrings.SpectralInversionFlag, false);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.T0OnlyComputeFlag))
            {
                m_parameterDataLastlook.Add(NameStrings.T0OnlyComputeFlag, false);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.TimeSlotNo))
            {
                m_parameterDataLastlook.Add(NameStrings.TimeSlotNo, 0);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.TimeSlotOnFlag))
            {
                m_parameterDataLastlook.Add(NameStrings.TimeSlotOnFlag, false);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.TimeSlotType))
            {
                m_parameterDataLastlook.Add(NameStrings.TimeSlotType, 0);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.PreTriggerPoints))
            {
                m_parameterDataLastlook.Add(NameStrings.PreTriggerPoints, 0);
            }
            if (!m_parameterDataLastlook.ContainsKey(NameStrings.MultiCarrierTolerantFilterOnFlag))
            {
                m_parameterDataLastlook.Add(NameStrings.MultiCarrierTolerantFilterOnFlag, false);
            }                      
            return;
        }
        
        // Names for Class (used by MAC framework)
        public class NameStrings
        {
            /// <summary>
            /// Keys shared by m_Variables, m_parameterData, m_outputData and the lastlook table.
            /// ApplyBebopInputs writes into the table fetched from Bebop under these strings, and
            /// ExecuteTask reads Bebop's output table under them. Changing a value here therefore
            /// changes which Bebop entry is sent or read.
            /// </summary>
            public const string BebopPferHandlerClassName             = "BebopPferHandler";

            public const string InputData                   = "InputData";
            public const string FlexModulationFormat        = "flexModulationFormat";
            public const string SamplingFrequency           = "samplingFrequency";
            public const string SymbolRate                  = "symbolRate";
            public const string IfFrequency                 = "ifFrequency";
            public const string AutoSync                    = "autoSync";
            public const string CarrierMode                 = "carrierMode";
            public const string SyncMode                    = "syncMode";
            public const string BurstAlignGsmHalfBitOffsetFlag = "burstAlignGSMHalfBitOffsetFlag";
            public const string BurstSearchThreshold        = "burstSearchThreshold";
            public const string DemodBitsComputeFlag        = "demodBitsComputeFlag";
            public const string IqConstellationComputeFlag  = "IQConstellationComputeFlag";
            public const string IqOffsetComputeFlag         = "IQOffsetComputeFlag";
            public const string SpectralInversionFlag       = "spectralInversionFlag";
            public const string T0OnlyComputeFlag           = "T0OnlyComputeFlag";
            public const string TimeSlotNo                  = "timeSlotNo";
            public const string TimeSlotOnFlag              = "timeSlotOnFlag";
            public const string TimeSlotType                = "timeSlotType";
            public const string PreTriggerPoints            = "preTriggerPoints";
            public const string MultiCarrierTolerantFilterOnFlag = "multiCarrierTolerantFilterOnFlag";           
            public const string AcquisitionPoints           = "AcquisitionPoints";

            /// <summary>
            /// Result keys do not always match the property names: RmsPhaseError is read under
            /// rmsPhase, T0OffsetPoints under GSMT0, and DetectedTsc under TSC.
            /// </summary>
            public const string RmsPhaseError               = "rmsPhase";
            public const string PeakPhaseError              = "peakPhase";
            public const string PeakPhasePosition           = "peakPhasePosition";
            public const string FrequencyError              = "frequencyError";
            public const string IqOffset                    = "iqOffset";
            public const string T0OffsetPoints              = "GSMT0";

            public const string PhaseErrorV                 = "phaseErrorV";
            public const string PhaseErrorWithFrequencyV    = "phaseErrorWithFrequencyV";
            public const string IqConstellationV            = "IQConstellationV";
            public const string DemodDataBitsV              = "demodDataBitsV";

            public const string MidambleOffset              = "midambleOffset";
            public const string MidambleLength              = "midambleLength";
            public const string TSC                         = "TSC";
            public const string UsedBurstOffsetInSamples    = "usedBurstOffsetInSamples";
            public const string UsedBurstWidthInSamples     = "usedBurstWidthInSamples";
        }

        /// <summary>
        /// Initialize MAC
        /// </summary>
        /// <param name="obj">Reference to the MAC object</param>        
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopPferHandler");
            // Selects the GSM mediator and the EVM measurement. PrepareResources does the same
            // when the handler is enabled.
            InitBebopInterface();
        }


        /// <summary>
        /// Setup for Bebop Flex Phase Error Measurement MAC.  Called once per measurement (see MAC.doc) 
        /// </summary>
        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopPferHandler");
            // A disabled handler returns here and leaves m_aborted and m_isRestarted as they were.
            if (!m_Enabled)
            {
                return;
            }
            // Clearing the abort flag lets Execute run again after an earlier AbortTask. Marking a
            // restart forces the next ExecuteTask to resend all parameters.
            m_aborted = false;
            m_isRestarted = true;
        }

        /// <summary>
        /// Execute the measurement
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "BebopPferHandler");
            // When the handler is disabled or aborted, all Bebop work is skipped: no result
            // changes and OnCompleted is not raised.
            if (!m_Enabled || m_aborted)
            {
                return;
            }
            ExecuteTask();
        }

        /// <summary>
        /// Runs one measurement in this order: optional parameter push and init, input transfer,
        /// optional initFPU, go, error capture, then copying outputs into m_Variables. Results are
        /// copied only after go and getOutputData. Each abort check stops the run before any result
        /// changes.
        /// </summary>
        private void ExecuteTask()
        {
            // Example: after a run with SymbolRate at its default, setting SymbolRate to another
            // value makes IsInitNeeded return true. All 19 configured values are then pushed and
            // init runs once. The snapshot then matches, so later runs skip this block until a
            // value changes again. Short-circuit evaluation skips the comparison entirely while
            // m_isRestarted is true.
            if (m_isRestarted || IsInitNeeded())
            {
                ApplyBebopInputs();
                // The snapshot is taken from the properties after the push, so the next
                // IsInitNeeded compares against what was just sent.
                UpdateLastlook();

            }
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "PferAnalysis Begin", "BebopPferHandler");

            // set the sampled data from block to Bebop
            SetInputData();

            // While CallInitFPU is true, initFPU runs on every execution, not only when parameters
            // change.
            if (CallInitFPU)
            {
                // Call Bebops InitFPU so it can set the precision
                BebopInterface.initFPU();
            }
            // perform measurement in Bebop
            BebopInterface.go();
            // check for Bebop error
            m_error = BebopInterface.reportError();
            // An abort that arrives during go returns here. Outputs, OnCompleted and m_isRestarted
            // stay untouched, so the next run re-applies all parameters. m_error still holds the
            // code reported for the aborted run.
            if (m_aborted) return;

            // get the output data
            m_noError = BebopInterface.getOutputData(m_outputData, true);
            // getOutputData refills m_outputData, and its return value overwrites m_noError. Each
            // scalar is copied as the boxed object Bebop stored, so it must be a float for these
            // six and an int for the five below. Otherwise the typed result getters fail to unbox
            // it.
            m_Variables[NameStrings.RmsPhaseError].Value = m_outputData[NameStrings.RmsPhaseError];
            m_Variables[NameStrings.PeakPhaseError].Value = m_outputData[NameStrings.PeakPhaseError];
            m_Variables[NameStrings.PeakPhasePosition].Value = m_outputData[NameStrings.PeakPhasePosition];
            m_Variables[NameStrings.FrequencyError].Value = m_outputData[NameStrings.FrequencyError];
            m_Variables[NameStrings.IqOffset].Value = m_outputData[NameStrings.IqOffset];
            m_Variables[NameStrings.T0OffsetPoints].Value = m_outputData[NameStrings.T0OffsetPoints];

            m_Variables[NameStrings.TSC].Value = m_outputData[NameStrings.TSC];
            m_Variables[NameStrings.MidambleOffset].Value = m_outputData[NameStrings.MidambleOffset];
            m_Variables[NameStrings.MidambleLength].Value = m_outputData[NameStrings.MidambleLength];
            m_Variables[NameStrings.UsedBurstOffsetInSamples].Value = m_outputData[NameStrings.UsedBurstOffsetInSamples];
            m_Variables[NameStrings.UsedBurstWidthInSamples].Value = m_outputData[NameStrings.UsedBurstWidthInSamples];

            // A fresh one-element placeholder for any vector Bebop returns too short. All four
            // fallbacks below share this instance.
            float[] defaultArray = new float[1];

            // Phase error
            Array actualArray = ((Bebop.ManagedVector)m_outputData[NameStrings.PhaseErrorV]).Data as System.Array;
            // A vector is published only when it holds more than one element; null data, or data
            // of length 0 or 1, becomes the placeholder. Example: a 500-element phase-error vector
            // is stored as is, while a 1-element one is replaced. The entry must be present and be
            // a ManagedVector, because the cast and .Data are applied before the check.
            if(actualArray!=null && actualArray.Length>1)
                m_Variables[NameStrings.PhaseErrorV].Value = ((Bebop.ManagedVector)m_outputData[NameStrings.PhaseErrorV]).Data;
            else
                m_Variables[NameStrings.PhaseErrorV].Value = defaultArray;

            // Phase error with frequency
            actualArray = ((Bebop.ManagedVector)m_outputData[NameStrings.PhaseErrorWithFrequencyV]).Data as System.Array;
            // Same more-than-one-element rule as the phase-error vector.
            if(actualArray!=null && actualArray.Length>1)
                m_Variables[NameStrings.PhaseErrorWithFrequencyV].Value = ((Bebop.ManagedVector)m_outputData[NameStrings.PhaseErrorWithFrequencyV]).Data;
            else
                m_Variables[NameStrings.PhaseErrorWithFrequencyV].Value = defaultArray;            

            // The constellation follows the same rule, falling back to the shared placeholder.
            actualArray = ((Bebop.ManagedVector)m_outputData[NameStrings.IqConstellationV]).Data as System.Array;
            if(actualArray!=null && actualArray.Length>1)
                m_Variables[NameStrings.IqConstellationV].Value = ((Bebop.ManagedVector)m_outputData[NameStrings.IqConstellationV]).Data;
            else
                m_Variables[NameStrings.IqConstellationV].Value = defaultArray;

            actualArray = ((Bebop.ManagedVector)m_outputData[NameStrings.DemodDataBitsV]).Data as System.Array;
            // Demodulated bits follow the same rule as the other three vectors.
            if(actualArray!=null && actualArray.Length>1)
                m_Variables[NameStrings.DemodDataBitsV].Value = ((Bebop.ManagedVector)m_outputData[NameStrings.DemodDataBitsV]).Data;            
            else
                m_Variables[NameStrings.DemodDataBitsV].Value = defaultArray;

            // set the completion flag
            OnCompleted();
            // Cleared only after a full run, so any earlier return keeps the next run pushing all
            // parameters.
            m_isRestarted = false;            

        }




        /// <summary>
        /// Prepare Bebop Flex Phase Error Measurement MAC for usage.  Called whenever the instrument state or 
        /// setting has changed.
        /// </summary>
        public override void PrepareResources()
        {
            // Only re-selects the mediator and measurement. Parameters and input data are not sent
            // until the next ExecuteTask.
            InitBebopInterface();
            return;
        }


        /// <summary>
        /// Release Bebop Flex Phase Error Measurement MAC resources.  Called whenever the instrument state or  
        /// settings has changed.
        /// </summary>
        public override void ReleaseResources()
        {
            // Empties the cached parameter and output tables. ApplyBebopInputs and getOutputData
            // fill them again on the next run.
            ClearBebopInterface();
            // After release, results read as zeros and one-element placeholders.
            ResetBebopTracesAndScalarResults();

            float[] defaultArray = new float[1];
            // The input samples are replaced by a one-element array. A caller must set InputData
            // again before the next measurement for real samples to be sent.
            m_Variables[NameStrings.InputData].Value = defaultArray;
                
            return;
        }


        /// <summary>
        /// Enable the MAC as appropriate
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // The base setter runs first, then PrepareResources or ReleaseResources under
                // m_lock, and m_Enabled is written last. During the prepare or release call,
                // m_Enabled therefore still holds the old value.
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }

                }
                m_Enabled = value;
            }
        }

        /// <summary>
        /// Abort the running task
        /// </summary>
        protected override void AbortTask()
        {
            // Abort current measurement
            m_aborted = true;
            // The flag is set before abortMeas, so the checks in ExecuteTask, ApplyBebopInputs and
            // SetInputData see it even when BebopInterface is null.
            if (BebopInterface != null)
            {
                BebopInterface.abortMeas();
            }
        }


        /// <summary>
        /// get the input data
        /// </summary>
        public void ApplyBebopInputs()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "BebopPferHandler");
            // An abort pending here skips the whole push. Otherwise the full parameter table is
            // first fetched from Bebop, so any key this handler does not set keeps Bebop's own
            // value when the table is sent back.
            if (m_aborted) return;
            // get all the parameters from Bebop and save them.
            m_noError = BebopInterface.getParameterData(m_parameterData, true);

            //Overwrite with values from the handler.

            m_parameterData[NameStrings.FlexModulationFormat] = m_Variables[NameStrings.FlexModulationFormat].Value;
            // These 19 keys override Bebop's values with the handler's Variables. They are the
            // same set that IsInitNeeded and UpdateLastlook track.
            m_parameterData[NameStrings.SamplingFrequency] = m_Variables[NameStrings.SamplingFrequency].Value;
            m_parameterData[NameStrings.SymbolRate] = m_Variables[NameStrings.SymbolRate].Value;
            m_parameterData[NameStrings.IfFrequency] = m_Variables[NameStrings.IfFrequency].Value;
            m_parameterData[NameStrings.AutoSync] = m_Variables[NameStrings.AutoSync].Value;
            m_parameterData[NameStrings.CarrierMode] = m_Variables[NameStrings.CarrierMode].Value;
            m_parameterData[NameStrings.SyncMode] = m_Variables[NameStrings.SyncMode].Value;

            m_parameterData[NameStrings.BurstAlignGsmHalfBitOffsetFlag] = m_Variables[NameStrings.BurstAlignGsmHalfBitOffsetFlag].Value;
            m_parameterData[NameStrings.BurstSearchThreshold] = m_Variables[NameStrings.BurstSearchThreshold].Value;

            m_parameterData[NameStrings.DemodBitsComputeFlag] = m_Variables[NameStrings.DemodBitsComputeFlag].Value;
            m_parameterData[NameStrings.IqConstellationComputeFlag] = m_Variables[NameStrings.IqConstellationComputeFlag].Value;
            m_parameterData[NameStrings.IqOffsetComputeFlag] = m_Variables[NameStrings.IqOffsetComputeFlag].Value;
            m_parameterData[NameStrings.SpectralInversionFlag] = m_Variables[NameStrings.SpectralInversionFlag].Value;
            m_parameterData[NameStrings.T0OnlyComputeFlag] = m_Variables[NameStrings.T0OnlyComputeFlag].Value;

            // The time-slot values are passed even when TimeSlotOnFlag is false, so Bebop receives
            // the full set on every push.
            m_parameterData[NameStrings.TimeSlotNo] = m_Variables[NameStrings.TimeSlotNo].Value;
            m_parameterData[NameStrings.TimeSlotOnFlag] = m_Variables[NameStrings.TimeSlotOnFlag].Value;
            m_parameterData[NameStrings.TimeSlotType] = m_Variables[NameStrings.TimeSlotType].Value;
            m_parameterData[NameStrings.PreTriggerPoints] = m_Variables[NameStrings.PreTriggerPoints].Value;
            m_parameterData[NameStrings.MultiCarrierTolerantFilterOnFlag] = m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value;
            // Reset data in Bebop to these new input values.
            if (m_aborted) return;
            // An abort detected just before this line returns without sending, leaving Bebop on
            // its previous parameters. init is called after every send, and m_noError ends up
            // holding only init's result.
            m_noError = BebopInterface.setParameterData(m_parameterData);


            // Re-initialize the measurement
            m_noError = BebopInterface.init();
        }

        /// <summary>
        /// InitBebopInterface; sets the mediator field
        /// </summary>
        protected void InitBebopInterface()
        {
            // With no BebopInterface the call does nothing and raises no error. Otherwise the
            // fixed strings GSM and EVM are passed as mediator and measurement on every call.
            if (BebopInterface != null)
            {
                BebopInterface.setMediator("GSM");
                BebopInterface.setMeasurement("EVM");
            }
        }

        /// <summary>
        /// ClearBebopInterface; Clears retained data in Bebop Handler
        /// </summary>
        protected void ClearBebopInterface()
        {
            // clear out the parameter data in the dictionary
            m_parameterData.Clear();
            // clear out the output data in the dictionary
            m_outputData.Clear();

            return;
        }


        /// <summary>
        /// ResetBebopTracesAndScalarResults; used in release resources to clear some of the retained values
        /// </summary>
        protected void ResetBebopTracesAndScalarResults()
        {
            // One placeholder array is shared by all four vector results. TSC, the midamble and
            // the burst entries are reset with int 0, and the other scalars with float 0, matching
            // the types their getters unbox.
            float[] defaultArray = new float[1];
            m_Variables[NameStrings.RmsPhaseError].Value = 0.0f;
            m_Variables[NameStrings.PeakPhaseError].Value = 0.0f;
            m_Variables[NameStrings.PeakPhasePosition].Value = 0.0f;
            m_Variables[NameStrings.FrequencyError].Value = 0.0f;
            m_Variables[NameStrings.IqOffset].Value = 0.0f;
            m_Variables[NameStrings.T0OffsetPoints].Value = 0.0f;
            m_Variables[NameStrings.TSC].Value = 0;

            m_Variables[NameStrings.PhaseErrorV].Value = defaultArray;            
            m_Variables[NameStrings.PhaseErrorWithFrequencyV].Value = defaultArray;            
            m_Variables[NameStrings.IqConstellationV].Value = defaultArray;            
            m_Variables[NameStrings.DemodDataBitsV].Value = defaultArray;
            m_Variables[NameStrings.MidambleOffset].Value = 0;
            m_Variables[NameStrings.MidambleLength].Value = 0;
            m_Variables[NameStrings.UsedBurstOffsetInSamples].Value = 0;
            m_Variables[NameStrings.UsedBurstWidthInSamples].Value = 0;
        }

        
        /// <summary>
        /// check to see if we need to initialize
        /// </summary>
        /// <returns></returns>
        bool IsInitNeeded()
        {
            // Compares each tracked property with its snapshot and returns true at the first
            // difference, across the same 19 keys UpdateLastlook writes. The string uses string
            // equality and the floats use exact equality, so any float change, however small,
            // counts as a difference. Each cast unboxes the snapshot value, which
            // ConstructVariables and UpdateLastlook store with matching types.
            if (FlexModulationFormat != (string)m_parameterDataLastlook[NameStrings.FlexModulationFormat])
            {
                return true;
            }
            if (SamplingFrequency != (float)m_parameterDataLastlook[NameStrings.SamplingFrequency])
            {
                return true;
            }
            if (SymbolRate != (float)m_parameterDataLastlook[NameStrings.SymbolRate])
            {
                return true;
            }
            if (IfFrequency != (float)m_parameterDataLastlook[NameStrings.IfFrequency])
            {
                return true;
            }
            if (AutoSync != (bool)m_parameterDataLastlook[NameStrings.AutoSync])
            {
                return true;
            }
            if (CarrierMode != (int)m_parameterDataLastlook[NameStrings.CarrierMode])
            {
                return true;
            }
            if (SyncMode != (int)m_parameterDataLastlook[NameStrings.SyncMode])
            {
                return true;
            }
            if (BurstAlignGsmHalfBitOffsetFlag != (bool)m_parameterDataLastlook[NameStrings.BurstAlignGsmHalfBitOffsetFlag])
            {
                return true;
            }
            if (BurstSearchThreshold != (float)m_parameterDataLastlook[NameStrings.BurstSearchThreshold])
            {
                return true;
            }
            if (DemodBitsComputeFlag != (bool)m_parameterDataLastlook[NameStrings.DemodBitsComputeFlag])
            {
                return true;
            }
            if (IqConstellationComputeFlag != (bool)m_parameterDataLastlook[NameStrings.IqConstellationComputeFlag])
            {
                return true;
            }
            if (IqOffsetComputeFlag != (bool)m_parameterDataLastlook[NameStrings.IqOffsetComputeFlag])
            {
                return true;
            }
            if (SpectralInversionFlag != (bool)m_parameterDataLastlook[NameStrings.SpectralInversionFlag])
            {
                return true;
            }
            if (T0OnlyComputeFlag != (bool)m_parameterDataLastlook[NameStrings.T0OnlyComputeFlag])
            {
                return true;
            }
            if (TimeSlotNo != (int)m_parameterDataLastlook[NameStrings.TimeSlotNo])
            {
                return true;
            }
            if (TimeSlotOnFlag != (bool)m_parameterDataLastlook[NameStrings.TimeSlotOnFlag])
            {
                return true;
            }
            if (TimeSlotType != (int)m_parameterDataLastlook[NameStrings.TimeSlotType])
            {
                return true;
            }
            if (PreTriggerPoints != (int)m_parameterDataLastlook[NameStrings.PreTriggerPoints])
            {
                return true;
            }
            if (MultiCarrierTolerantFilterOnFlag != (bool)m_parameterDataLastlook[NameStrings.MultiCarrierTolerantFilterOnFlag])
            {
                return true;
            }            
            // Returns false only when all 19 values match, which lets ExecuteTask skip the push
            // and init.
            return false;
        }

        /// <summary>
        /// update lastlook to the latest value.
        /// </summary>
        /// <returns></returns>
        void UpdateLastlook()
        {
            // Stores the current property values, so the snapshot holds the same boxed types that
            // the casts in IsInitNeeded expect. In this class it is called only right after
            // ApplyBebopInputs.
            m_parameterDataLastlook[NameStrings.FlexModulationFormat] = FlexModulationFormat;
            m_parameterDataLastlook[NameStrings.SamplingFrequency] = SamplingFrequency;
            m_parameterDataLastlook[NameStrings.SymbolRate] = SymbolRate;
            m_parameterDataLastlook[NameStrings.IfFrequency] = IfFrequency;
            m_parameterDataLastlook[NameStrings.AutoSync] = AutoSync;
            m_parameterDataLastlook[NameStrings.CarrierMode] = CarrierMode;
            m_parameterDataLastlook[NameStrings.SyncMode] = SyncMode;
            m_parameterDataLastlook[NameStrings.BurstAlignGsmHalfBitOffsetFlag] = BurstAlignGsmHalfBitOffsetFlag;
            m_parameterDataLastlook[NameStrings.BurstSearchThreshold] = BurstSearchThreshold;
            m_parameterDataLastlook[NameStrings.DemodBitsComputeFlag] = DemodBitsComputeFlag;
            m_parameterDataLastlook[NameStrings.IqConstellationComputeFlag] = IqConstellationComputeFlag;
            m_parameterDataLastlook[NameStrings.IqOffsetComputeFlag] = IqOffsetComputeFlag;
            m_parameterDataLastlook[NameStrings.SpectralInversionFlag] = SpectralInversionFlag;
            m_parameterDataLastlook[NameStrings.T0OnlyComputeFlag] = T0OnlyComputeFlag;
            m_parameterDataLastlook[NameStrings.TimeSlotNo] = TimeSlotNo;
            m_parameterDataLastlook[NameStrings.TimeSlotOnFlag] = TimeSlotOnFlag;
            m_parameterDataLastlook[NameStrings.TimeSlotType] = TimeSlotType;
            m_parameterDataLastlook[NameStrings.PreTriggerPoints] = PreTriggerPoints;
            m_parameterDataLastlook[NameStrings.MultiCarrierTolerantFilterOnFlag] = MultiCarrierTolerantFilterOnFlag;

        }

        
        /// <summary>
        /// SetInputData; applies data from _hmeasin to the module for processing
        /// </summary>
        private void SetInputData()
        {
            // The vector receives the InputData Variable's current value as its data.
            m_inputVector.Data = m_Variables[NameStrings.InputData].Value;
            m_inputVector.Type = "Complex";
            // Length counts two values per complex point, so 1000 AcquisitionPoints gives 2000.
            // Length comes from AcquisitionPoints, not from the array's size. The cast unboxes the
            // Variable, so it must hold an int.
            m_inputVector.Length = (int) (m_Variables[NameStrings.AcquisitionPoints].Value) * 2;
            object obj = m_inputVector;

            // An abort pending here leaves Bebop with whatever input it last received.
            if (m_aborted) return;
            // Bebop receives the vector under the name variableSampledV. m_noError takes this
            // call's result until getOutputData overwrites it.
            m_noError = BebopInterface.setInputData("variableSampledV", (object)m_inputVector);

            return;
        }

        // Normal Variables
        /// <summary>
        /// BebopNoError; Report whether Bebop reported any errors during this measurement.
        /// </summary>
        [System.ComponentModel.Category("DataValid")]
        public bool BebopNoError
        {
            // Reflects only the most recent Bebop call that returns a flag (getParameterData,
            // setParameterData, init, setInputData or getOutputData). After a complete run it
            // reports getOutputData's result.
            get { return m_noError; }
        }

        #region Input

        /// <summary>
        /// VariableSampleV: I/Q time data in array of Float format
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public float[] InputData
        {
            // Returns whatever array the Variable holds. That is the one-element placeholder until
            // a caller sets data, and again after ReleaseResources.
            get { return (float[])m_Variables[NameStrings.InputData].Value; }
            set { m_Variables[NameStrings.InputData].Value = value; }
        }


        /// <summary>
        /// CallInitFPU: if true, call the BEBOP initFPU function before proceeding.  False by default
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool CallInitFPU { get; set; }


        /// <summary>
        /// FlexModulationFormat
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public string FlexModulationFormat
        {
            // Setting this or any configuration property below only updates m_Variables. Bebop
            // sees the new value at the next ExecuteTask, when IsInitNeeded finds it differs from
            // the snapshot.
            get { return (string)m_Variables[NameStrings.FlexModulationFormat].Value; }
            set { m_Variables[NameStrings.FlexModulationFormat].Value = value; }
        }


        /// <summary>
        /// SamplingFrequency; used for flex configuration
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public float SamplingFrequency
        {
            // Held as a float, and compared for exact equality with the snapshot in IsInitNeeded.
            get { return (float)m_Variables[NameStrings.SamplingFrequency].Value; }
            set { m_Variables[NameStrings.SamplingFrequency].Value = value; }
        }


        /// <summary>
        /// SymbolRate; used for flex configuration
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public float SymbolRate
        {
            get { return (float)m_Variables[NameStrings.SymbolRate].Value; }
            set { m_Variables[NameStrings.SymbolRate].Value = value; }
        }

        /// <summary>
        /// IfFrequency; fixed IF frequency in Hz for flex configuration
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public float IfFrequency
        {
            get { return (float)m_Variables[NameStrings.IfFrequency].Value; }
            set { m_Variables[NameStrings.IfFrequency].Value = value; }
        }

        /// <summary>
        /// AutoSync; use automatic sync for flex configuration
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool AutoSync
        {
            get { return (bool)m_Variables[NameStrings.AutoSync].Value; }
            set { m_Variables[NameStrings.AutoSync].Value = value; }
        }

        
        /// <summary>
        /// CarrierMode; carrier lock or FFT center
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public int CarrierMode
        {
            // An int code passed to Bebop unchanged. A change to it triggers a re-init like any
            // other tracked value.
            get { return (int)m_Variables[NameStrings.CarrierMode].Value; }
            set { m_Variables[NameStrings.CarrierMode].Value = value; }
        }


        /// <summary>
        /// SyncMode; as defined by Bebop; which symbols are used for syncing
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public int SyncMode
        {
            get { return (int)m_Variables[NameStrings.SyncMode].Value; }
            set { m_Variables[NameStrings.SyncMode].Value = value; }
        }


        /// <summary>
        /// BurstAlignGsmHalfBitOffsetFlag
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool BurstAlignGsmHalfBitOffsetFlag
        {
            get { return (bool)m_Variables[NameStrings.BurstAlignGsmHalfBitOffsetFlag].Value; }
            set { m_Variables[NameStrings.BurstAlignGsmHalfBitOffsetFlag].Value = value; }
        }


        /// <summary>
        /// BurstSearchThreshold
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public float BurstSearchThreshold
        {
            get { return (float)m_Variables[NameStrings.BurstSearchThreshold].Value; }
            set { m_Variables[NameStrings.BurstSearchThreshold].Value = value; }
        }


        /// <summary>
        /// DemodBitsComputeFlag; whether to compute the demod data bits
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool DemodBitsComputeFlag
        {
            get { return (bool)m_Variables[NameStrings.DemodBitsComputeFlag].Value; }
            set { m_Variables[NameStrings.DemodBitsComputeFlag].Value = value; }
        }


        /// <summary>
        /// IqConstellationComputeFlag; whether to compute the I/Q constellation
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool IqConstellationComputeFlag
        {
            get { return (bool)m_Variables[NameStrings.IqConstellationComputeFlag].Value; }
            set { m_Variables[NameStrings.IqConstellationComputeFlag].Value = value; }
        }


        /// <summary>
        /// IqOffsetComputeFlag; whether to compute the IQ offset
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool IqOffsetComputeFlag
        {
            get { return (bool)m_Variables[NameStrings.IqOffsetComputeFlag].Value; }
            set { m_Variables[NameStrings.IqOffsetComputeFlag].Value = value; }
        }


        /// <summary>
        /// SpectralInversionFlag
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool SpectralInversionFlag
        {
            get { return (bool)m_Variables[NameStrings.SpectralInversionFlag].Value; }
            set { m_Variables[NameStrings.SpectralInversionFlag].Value = value; }
        }


        /// <summary>
        /// T0OnlyComputeFlag; only compute the T0 (phase ramp offset between normal and higher order traces)
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool T0OnlyComputeFlag
        {
            get { return (bool)m_Variables[NameStrings.T0OnlyComputeFlag].Value; }
            set { m_Variables[NameStrings.T0OnlyComputeFlag].Value = value; }
        }


        /// <summary>
        /// TimeSlotNo; which timeslot to analyze.  Used only if TimeSlotOnFlag is True.
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public int TimeSlotNo
        {
            get { return (int)m_Variables[NameStrings.TimeSlotNo].Value; }
            set { m_Variables[NameStrings.TimeSlotNo].Value = value; }
        }


        /// <summary>
        /// TimeSlotOnFlag; whether to analyze a specific timeslot (True) or to find the largest burst (False)
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool TimeSlotOnFlag
        {
            get { return (bool)m_Variables[NameStrings.TimeSlotOnFlag].Value; }
            set { m_Variables[NameStrings.TimeSlotOnFlag].Value = value; }
        }


        /// <summary>
        /// TimeSlotType; type of timeslot to analyze.  Used only if TimeSlotOnFlag is True.
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public int TimeSlotType
        {
            get { return (int)m_Variables[NameStrings.TimeSlotType].Value; }
            set { m_Variables[NameStrings.TimeSlotType].Value = value; }
        }


        /// <summary>
        /// PreTriggerPoints; number of points after the specified timeslot start event to capture
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public int PreTriggerPoints
        {
            get { return (int)m_Variables[NameStrings.PreTriggerPoints].Value; }
            set { m_Variables[NameStrings.PreTriggerPoints].Value = value; }
        }


        /// <summary>
        /// MultiCarrierTolerantFilterOnFlag; whether to apply the multi-carrier modulation measurement filter
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public bool MultiCarrierTolerantFilterOnFlag
        {
            get { return (bool)m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value; }
            set { m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value = value; }
        }

        /// <summary>
        /// Acquisition Points; Number of points to Acquire
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Parameters")]
        public int AcquisitionPoints
        {
            // Not tracked by IsInitNeeded. SetInputData reads it on every run, so a new value
            // applies to the very next measurement without a re-init.
            get { return (int)m_Variables[NameStrings.AcquisitionPoints].Value; }
            set { m_Variables[NameStrings.AcquisitionPoints].Value = value; }
        }

        #endregion Input

        #region Results

        /// <summary>
        /// RmsPhaseError; RMS phase error in degrees, valid only if Error = BEBOP OK
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float RmsPhaseError
        {
            // Result getters read values copied from Bebop at the end of the last completed
            // ExecuteTask. They read zero after ReleaseResources and keep their previous values
            // after an aborted run.
            get { return (float)m_Variables[NameStrings.RmsPhaseError].Value; }
        }


        /// <summary>
        /// PeakPhaseError; peak phase error in degrees, valid only if Error = BEBOP OK
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float PeakPhaseError
        {
            get { return (float)m_Variables[NameStrings.PeakPhaseError].Value; }
        }


        /// <summary>
        /// PeakPhasePosition; position of the peak phase error in units of samples, valid only if Error = BEBOP OK
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float PeakPhasePosition
        {
            get { return (float)m_Variables[NameStrings.PeakPhasePosition].Value; }
        }


        /// <summary>
        /// FrequencyError; frequency error (carrier, or LO), in Hz, valid only if Error = BEBOP OK
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float FrequencyError
        {
            get { return (float)m_Variables[NameStrings.FrequencyError].Value; }
        }


        /// <summary>
        /// IqOffset; I/Q origin offset relative to average symbol power, in dB.  I/Q Offset trace points only if Error = BEBOP OK
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float IqOffset
        {
            get { return (float)m_Variables[NameStrings.IqOffset].Value; }
        }


        /// <summary>
        /// T0OffsetPoints
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float T0OffsetPoints
        {
            // Read from Bebop's GSMT0 output key and unboxed as a float.
            get { return (float)m_Variables[NameStrings.T0OffsetPoints].Value; }
        }


        /// <summary>
        /// PhaseErrorV
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float[] PhaseErrorV
        {
            // A vector result is either Bebop's array with more than one element or the
            // one-element placeholder. A Length of 1 means no usable trace was returned.
            get { return (float[])m_Variables[NameStrings.PhaseErrorV].Value; }
        }


        /// <summary>
        /// PhaseErrorWithFrequencyV
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float[] PhaseErrorWithFrequencyV
        {
            get { return (float[])m_Variables[NameStrings.PhaseErrorWithFrequencyV].Value; }
        }


        /// <summary>
        /// IqConstellationV
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float[] IqConstellationV
        {
            get { return (float[])m_Variables[NameStrings.IqConstellationV].Value; }
        }


        /// <summary>
        /// DemodDataBitsV
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public float[] DemodDataBitsV
        {
            get { return (float[])m_Variables[NameStrings.DemodDataBitsV].Value; }
        }


        /// <summary>
        /// DetectedTsc
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public int DetectedTsc
        {
            // Reads the TSC key and unboxes it to int, so Bebop's TSC output must be a boxed int.
            get { return (int)m_Variables[NameStrings.TSC].Value; }
        }


        /// <summary>
        /// MidambleOffset
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public int MidambleOffset
        {
            get { return (int)m_Variables[NameStrings.MidambleOffset].Value; }
        }


        /// <summary>
        /// MidambleLength
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public int MidambleLength
        {
            get { return (int)m_Variables[NameStrings.MidambleLength].Value; }
        }

        /// <summary>
        /// UsedBurstOffsetInSamples
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public int UsedBurstOffsetInSamples
        {
            // Offset and width in samples as Bebop reported them, reset to 0 on release.
            get { return (int)m_Variables[NameStrings.UsedBurstOffsetInSamples].Value; }
        }

        /// <summary>
        /// UsedBurstWidthInSamples
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public int UsedBurstWidthInSamples
        {
            get { return (int)m_Variables[NameStrings.UsedBurstWidthInSamples].Value; }
        }


        /// <summary>
        /// Issue Error; what Bebop said about the measurement status.
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public int Error
        {
            // Holds the code from the latest go, including an aborted run, and is not cleared by
            // ReleaseResources. The result comments above treat results as valid only when this is
            // a BEBOP OK code.
            get { return m_error; }
        }


        #endregion Results
    }
}
