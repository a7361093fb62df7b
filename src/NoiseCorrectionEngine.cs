/*
 * Measures the analyzer's own noise floor with the input attenuation forced high, then subtracts
 * that noise from measured traces. Initialize(string) builds the sweep acquisition handler, a
 * hardware data handler and an alignment data handler, and must run before Setup, Execute or the
 * Enabled setter, which all use the acquisition handler. Setup copies the Variables settings into
 * the acquisition handler, picks the noise attenuation and records the aligned value of the user's
 * mechanical attenuation. Execute() aligns at the noise attenuation, starts the sweep and blocks
 * on m_AcqDoneEvent until OnAcqDone or AbortTask signals it, then cleans the trace in SweptData.
 * Execute(int, ...) later uses SweptData to correct a caller's trace in place, a block of points
 * at a time, until Clear resets its position.
 */
using System;
using System.Collections;
using System.Threading;
using Agilent.Common.MemoryManager;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This is a MAC object that uses the SAPhysics to acquire the data.
    /// </summary>
    public class NoiseCorrectionEngine : MacEngineBase, ISAInputOutput,
                                                        INoiseCorrectionEngine
    {
        #region Constant and Variables

        /// <summary>
        /// Keys of the Variables entries this engine reads and writes; each string matches a key
        /// added in ConstructVariables.
        /// </summary>
        public class NameStrings
        {                      
            public const String BoundaryFrequencyArray = "BoundaryFrequencyArray";
            public const String NoiseTraceData = "NoiseTraceData";
            public const String NumberOfValidPoints = "NumberOfValidPoints";
        }

        /// <summary>
        /// Key stored in ErrorStatus while no noise trace has been received; OnAcqDone removes it
        /// once data arrives.
        /// </summary>
        public class ErrorKey
        {
            public const String MissingNoiseData = "MissingNoiseData";
        }

        private bool m_disposed;
        private SASweepAcqHandler m_AcqHandler;
        private EventHandler m_acqCompletedEventHandler;
        private EventHandler m_acqNewdataEventHandler;
        private EventHandler m_acqAbortedEventHandler;        
        private HwDataHandler m_HwHandler;
        private AlignmentDataHandler m_alignmentDataHandler;
        /// <summary>
        /// Cleared at the start of Execute(), filled with MissingNoiseData when SweptData is empty,
        /// and exposed to callers through ErrorStatus.
        /// </summary>
        private System.Collections.Hashtable m_errorStatus = new System.Collections.Hashtable();

        /// <summary>
        /// Starts unsignaled; OnAcqDone and AbortTask set it, and Execute() resets it before
        /// starting a sweep and then waits on it.
        /// </summary>
        private AutoResetEvent m_AcqDoneEvent;
        /// <summary>
        /// Aligned mechanical attenuation for the user's nominal setting, taken in Setup; the noise
        /// trace is shifted by the gap between this value and m_alignedNCAttenuation.
        /// </summary>
        private double m_alignedAttenuation;
        /// <summary>
        /// Aligned value of m_NoiseCorrectionAttenuation, taken in Execute() just before the noise
        /// sweep starts.
        /// </summary>
        private double m_alignedNCAttenuation;
        
        /// <summary>
        /// First index that Execute(int, ...) has not corrected yet; it advances after each call so
        /// later calls only touch new points.
        /// </summary>
        private int m_previousDataPoints = 0;
        
        /// <summary>
        /// Mechanical attenuation forced during the noise sweep; starts at MaxAttenMXAEXA, and
        /// Setup chooses between the two limits below.
        /// </summary>
        private double m_NoiseCorrectionAttenuation = MaxAttenMXAEXA;

        /// <summary>
        /// Setup picks 70 when the hardware's maximum mechanical attenuation is above 50 and picks
        /// 50 otherwise; Execute() smooths boundary segments only at 70.
        /// </summary>
        private const double MaxAttenMXAEXA = 70;
        private const double MaxAttenCXA = 50;

        #endregion

        #region Public Events

        /// <summary>
        /// NewDataReady is raised from OnNewDataReady after partial data is copied, and
        /// DataCompleted from OnAcqDone; both are raised with null event arguments.
        /// </summary>
        public event EventHandler NewDataReady;
        public event EventHandler DataCompleted;

        #endregion

        #region Public Properties
        /// <summary>
        /// Each property here reads or writes the Variables entry of the given key, and its cast
        /// assumes the value type registered in ConstructVariables.
        /// </summary>
        public String PhysicsSourceLocation
        {
            get { return (String)Variables["DataSourceLocation"].Value; }
            set { Variables["DataSourceLocation"].Value = value; }
        }

        public PhysicsEnums.LocationType PhysicsLocationType
        {
            get { return (PhysicsEnums.LocationType)Variables["DataSourceLocationType"].Value; }
            set { Variables["DataSourceLocationType"].Value = value; }
        }

        public PhysicsEnums.SimulationType PhysicsSimulationType
        {
            get { return (PhysicsEnums.SimulationType)Variables["DataSourceSimulationType"].Value; }
            set { Variables["DataSourceSimulationType"].Value = value; }
        }

        public Guid ResourceLock
        {
            get { return (Guid)Variables["ResourceLock"].Value; }
            set { Variables["ResourceLock"].Value = value; }
        }

        public Double ReferenceLevel
        {
            get { return (Double)Variables["ReferenceLevel"].Value; }
            set { Variables["ReferenceLevel"].Value = value; }
        }

        public Double ScalePerDiv
        {
            get { return (Double)Variables["ScalePerDiv"].Value; }
            set { Variables["ScalePerDiv"].Value = value; }
        }

        public Double PreSelectorOffset
        {
            get { return (Double)Variables["PreSelectorOffset"].Value; }
            set { Variables["PreSelectorOffset"].Value = value; }
        }

        public PhysicsEnums.PreAmpMode InternalPreAmp
        {
            get { return (PhysicsEnums.PreAmpMode)Variables["PreAmpMode"].Value; }
            set { Variables["PreAmpMode"].Value = value; }
        }

        public Double ResolutionBandwidth
        {
            get { return (Double)Variables["ResolutionBW"].Value; }
            set { Variables["ResolutionBW"].Value = value; }
        }

        public String ResolutionBandwidthType
        {
            get { return (String)Variables["ResolutionBWType"].Value; }
            set { Variables["ResolutionBWType"].Value = value; }
        }

        public Double VideoBandwidth
        {
            get { return (Double)Variables["VideoBW"].Value; }
            set { Variables["VideoBW"].Value = value; }
        }

        public Double CenterFrequency
        {
            get { return (Double)Variables["CenterFrequency"].Value; }
            set { Variables["CenterFrequency"].Value = value; }
        }

        public Double Span
        {
            get { return (Double)Variables["Span"].Value; }
            set { Variables["Span"].Value = value; }
        }

        public PhysicsEnums.SweepTimeAutoRule SweepTimeAutoRule
        {
            get { return (PhysicsEnums.SweepTimeAutoRule)Variables["SweepTimeAutoRule"].Value; }
            set { Variables["SweepTimeAutoRule"].Value = value; }
        }

        public int DataAmount
        {
            get { return (int)Variables["DataAmount"].Value; }
            set { Variables["DataAmount"].Value = value; }
        }

        public int PhaseNoiseOpt
        {
            get { return (int)Variables["PhaseNoiseOpt"].Value; }
            set { Variables["PhaseNoiseOpt"].Value = value; }
        }

        public PhysicsEnums.LOMode LoMode
        {
            get { return (PhysicsEnums.LOMode)Variables["LOMode"].Value; }
            set { Variables["LOMode"].Value = value; }
        }

        public Double MechanicalAttenuation
        {
            get { return (Double)Variables["MechAttenuation"].Value; }
            set { Variables["MechAttenuation"].Value = value; }
        }

        public Double ElectricalAttenuation
        {
            get { return (Double)Variables["ElecAttenuation"].Value; }
            set { Variables["ElecAttenuation"].Value = value; }
        }

        public Boolean ElecAttenBypass
        {
            get { return (Boolean)Variables["ElecAttBypass"].Value; }
            set { Variables["ElecAttBypass"].Value = value; }
        }

        public Double SecondInputAttenuation
        {
            get { return (Double)Variables["SecondInputAttenuation"].Value; }
            set { Variables["SecondInputAttenuation"].Value = value; }
        }

        public IRFInputPowerRange RFInputPowerRange
        {
            // Read with SafeGetValue, unlike the direct casts used by the other properties.
            get { return Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange"); }
            set { Variables["RFInputPowerRange"].Value = value; }
        }

        public Double AmplitudeAdjustment
        {
            get { return (Double)Variables["AmplitudeAdjustment"].Value; }
            set { Variables["AmplitudeAdjustment"].Value = value; }
        }

        public Boolean UseAcpPath
        {
            get { return (Boolean)Variables["UseAcpPath"].Value; }
            set { Variables["UseAcpPath"].Value = value; }
        }

        /// <summary>
        /// Execute() reads this array as consecutive start/stop frequency pairs, one smoothed
        /// segment per pair; because Length / 2 truncates, an odd last element is ignored.
        /// </summary>
        public Double[] BoundaryFrequencyArray
        {
            get { return (Double[])Variables["BoundaryFrequencyArray"].Value; }
            set { Variables["BoundaryFrequencyArray"].Value = value; }
        }

        /// <summary>
        /// Holds the noise trace; OnNewDataReady and OnAcqDone fill it by copying the acquisition
        /// handler's ExData.
        /// </summary>
        public ArraySegmentEx<float> SweptData
        {
            get { return (ArraySegmentEx<float>)Variables["NoiseTraceData"].Value; }
            private set { Variables["NoiseTraceData"].Value = value; }
        }

        /// <summary>
        /// Set from the acquisition handler's valid bucket count each time partial data arrives.
        /// </summary>
        public int NumberOfValidPoints
        {
            get { return (int)Variables["NumberOfValidPoints"].Value; }
            private set { Variables["NumberOfValidPoints"].Value = value; }
        }

        /// <summary>
        /// Returns the live table rather than a copy, so callers see it change during Execute().
        /// </summary>
        public Hashtable ErrorStatus
        {
            get { return m_errorStatus; }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                // free the memory when exited
                SweptData.Resize(0);

                // Needs the acquisition handler created by Initialize(string); if that has not
                // run, this line fails.
                m_AcqHandler.Enabled = value;
            }
        }

        #endregion

        public NoiseCorrectionEngine()
        {
            this.m_AcqDoneEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// Runs only once because of m_disposed. The event handlers are detached before the
        /// acquisition handler is disposed, so no later callback reaches this object, and every
        /// reference is nulled even when disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.m_disposed)
                return;
            
            if (disposing)
            {
                if (this.m_AcqHandler != null)
                {
                    this.m_AcqHandler.Completed -= m_acqCompletedEventHandler;
                    this.m_AcqHandler.Newdata -= m_acqNewdataEventHandler;
                    this.m_AcqHandler.Aborted -= m_acqAbortedEventHandler;
                    this.m_AcqHandler.Dispose();  
                }

                if (this.m_HwHandler != null)
                {
                    this.m_HwHandler.Dispose();
                }

                if (this.m_alignmentDataHandler != null)
                {
                    this.m_alignmentDataHandler.Dispose();
                }

                if (this.m_AcqDoneEvent != null)
                {
                    this.m_AcqDoneEvent.Close();
                }
            }

            this.m_AcqHandler = null;
            this.m_HwHandler = null;
            this.m_alignmentDataHandler = null;
            this.m_AcqDoneEvent = null;

            base.Dispose(disposing);

            this.m_disposed = true;
        }

        public override void PrepareResources()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override void ReleaseResources()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // Reserves storage for the noise trace whenever the base class allocates array
            // segments.
            AllocSegment(SweptData, 20001);
        }

        /// <summary>
        /// Registers the defaults for every input setting, plus the two outputs NoiseTraceData and
        /// NumberOfValidPoints; the property getters depend on these value types.
        /// </summary>
        protected override void ConstructVariables()
        {
            this.Variables.Add("DataSourceLocation", "");
            this.Variables.Add("DataSourceLocationType",
                PhysicsEnums.LocationType.Local);
            this.Variables.Add("DataSourceSimulationType",
                PhysicsEnums.SimulationType.Normal);
            this.Variables.Add("ResourceLock",
                Guid.Empty);
            this.Variables.Add("ReferenceLevel", 0.0);
            this.Variables.Add("ScalePerDiv", 10.0);
            this.Variables.Add("PreSelectorOffset", 0.0);
            this.Variables.Add("PreAmpMode",
                PhysicsEnums.PreAmpMode.Off);
            this.Variables.Add("ResolutionBW", 100.0E+3);
            this.Variables.Add("ResolutionBWType", "Gaussian");
            this.Variables.Add("VideoBW", 1.0E+6);
            this.Variables.Add("CenterFrequency", 0.0); //Hz
            this.Variables.Add("Span", 0.0); //Hz
            this.Variables.Add("SweepTimeAutoRule",
                PhysicsEnums.SweepTimeAutoRule.Accuracy);
            this.Variables.Add("DataAmount", 0);
            this.Variables.Add("PhaseNoiseOpt", 3);
            this.Variables.Add("LOMode",
                PhysicsEnums.LOMode.Auto);
            this.Variables.Add("MechAttenuation", 0.0); //dB
            this.Variables.Add("ElecAttenuation", 0.0); //dB - combination of first and second attenuation
            this.Variables.Add("ElecAttBypass", true);
            this.Variables.Add("SecondInputAttenuation", 20.0);
            this.Variables.Add("RFInputPowerRange", (RFInputPowerRange)new RFInputPowerRange());
            this.Variables.Add("AmplitudeAdjustment", 0.0);
            this.Variables.Add("UseAcpPath", false);
            this.Variables.Add("BoundaryFrequencyArray", 
                null);
            // Output
            this.Variables.Add("NoiseTraceData",
                new ArraySegmentEx<float>());
            this.Variables.Add("NumberOfValidPoints", 0);            
        }

        /// <summary>
        /// Aborts each running handler, then sets m_AcqDoneEvent so that a thread blocked in
        /// Execute() returns even if no completion callback ever comes.
        /// </summary>
        protected override void AbortTask()
        {
            m_AcqHandler.Abort();

            if (this.m_HwHandler != null)
            {
                this.m_HwHandler.Abort();
            }

            if (this.m_alignmentDataHandler != null)
            {
                this.m_alignmentDataHandler.Abort();
            }

            this.m_AcqDoneEvent.Set();

            this.SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        public override void Initialize(IMac handler)
        {   
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void Initialize(String physicsServerLocation)
        {
            // The engine's Variables store is passed to the handler's input/output settings just
            // below, so both read the same values.
            this.m_AcqHandler = new SASweepAcqHandler(
                physicsServerLocation, 40001, PhysicsEnums.DataFormatSwept.Double, false);
            this.m_AcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            this.m_AcqHandler.UseArraySegmentEx = true;
            this.m_AcqHandler.SAInputOutputs.SetupVariables(m_Variables);
            m_AcqHandler.SAInputOutputs.DebugName = "NoiseCorr";

            // The delegates are kept in fields so that Dispose can detach the same instances it
            // attached here.
            this.m_acqCompletedEventHandler = EventHandlerFactory.Create(OnAcqDone, true);
            this.m_acqNewdataEventHandler = EventHandlerFactory.Create(OnNewDataReady, true);
            this.m_acqAbortedEventHandler = EventHandlerFactory.Create(OnAcqAborted, true);
            this.m_AcqHandler.Completed += m_acqCompletedEventHandler;
            this.m_AcqHandler.Newdata += m_acqNewdataEventHandler;
            this.m_AcqHandler.Aborted += m_acqAbortedEventHandler;

            // The hardware handler is set up and run at once, so its MaxMechAtten value is ready
            // when Setup needs it.
            this.m_HwHandler = new HwDataHandler(physicsServerLocation);
            this.m_HwHandler.Setup();
            this.m_HwHandler.Execute();

            // Created here but first run in Setup and again in each Execute().
            this.m_alignmentDataHandler = new AlignmentDataHandler(physicsServerLocation);            
        }

        /// <summary>
        /// Copies the engine's settings into the acquisition handler, overriding some of them with
        /// fixed values, then runs an alignment at the user's nominal mechanical attenuation.
        /// </summary>
        public override void Setup()
        {
            this.m_Aborted = false;
            // Setup acquisition
            this.m_AcqHandler.DataSourceLocation = PhysicsSourceLocation;
            this.m_AcqHandler.DataSourceLocationType = PhysicsLocationType;
            this.m_AcqHandler.DataSourceSimulationType = PhysicsSimulationType;
            this.m_AcqHandler.ResourceLock = ResourceLock;
            this.m_AcqHandler.ReferenceLevel = ReferenceLevel;
            this.m_AcqHandler.ScalePerDiv = ScalePerDiv;
            // The sweep mode rule, detector, sweep time and trigger are fixed by this engine
            // whatever the user set.
            this.m_AcqHandler.SweepModeAutoRule = PhysicsEnums.SweepModeAutoRule.DynamicRange;

            //NC requires accurate alignment. Sweep mode auto is used to get the more accurate alignment,
            //unless the data comes from a file.
            if (this.PhysicsLocationType != PhysicsEnums.LocationType.File)
            {
                this.m_AcqHandler.SweepModeAuto = true;
            }
           
            this.m_AcqHandler.PreSelectorOffset = PreSelectorOffset;
            this.m_AcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Average;
            this.m_AcqHandler.PreAmpMode = InternalPreAmp;
            this.m_AcqHandler.ResolutionBW = ResolutionBandwidth;
            this.m_AcqHandler.ResolutionBWType = ResolutionBandwidthType;  
            this.m_AcqHandler.VideoBW = VideoBandwidth;
            this.m_AcqHandler.CenterFrequency = CenterFrequency;
            this.m_AcqHandler.Span = Span;
            this.m_AcqHandler.SweepTime = 2.5;
            this.m_AcqHandler.SweepTimeAutoRule = SweepTimeAutoRule;
            this.m_AcqHandler.DataAmount = DataAmount;
            this.m_AcqHandler.PhaseNoiseOpt = PhaseNoiseOpt;
            this.m_AcqHandler.LoMode = LoMode;

            // Example: a MaxMechAtten of 70 is above 50, so 70 is used; a MaxMechAtten of exactly
            // 50 is not above 50, so 50 is used. Without a hardware handler the previous value, 70
            // at first, is kept.
            if (this.m_HwHandler != null)
            {
                if (this.m_HwHandler.MaxMechAtten > MaxAttenCXA)
                {
                    this.m_NoiseCorrectionAttenuation = MaxAttenMXAEXA;   
                }
                else
                {
                    this.m_NoiseCorrectionAttenuation = MaxAttenCXA;
                }
            }

            //We fix the NC mechanical attenuation to at least 50 dB. To get the noise correction calculation right, we need to override
            //the MechanicalAttenuation.
            this.m_AcqHandler.MechAttenuation = this.m_NoiseCorrectionAttenuation;
            this.m_AcqHandler.ElecAttenuation = this.ElectricalAttenuation;
            this.m_AcqHandler.SecondInputAttenuation = this.SecondInputAttenuation;
            this.m_AcqHandler.BypassElecAttenuation = this.ElecAttenBypass;
            this.m_AcqHandler.RFInputPowerRange = RFInputPowerRange;
            this.m_AcqHandler.AmplitudeAdjustment = this.AmplitudeAdjustment;
            this.m_AcqHandler.IFMixACPFilter = this.UseAcpPath;
            this.m_AcqHandler.TriggerType = Types.TriggerSource.Free;

            this.m_AcqHandler.Setup();

            // This alignment uses the user's attenuation rather than the forced one, and its
            // result becomes m_alignedAttenuation.
            this.m_alignmentDataHandler.NominalMechanicalAttenuation = this.MechanicalAttenuation;
            this.m_alignmentDataHandler.Setup();
            this.m_alignmentDataHandler.Execute();

            this.m_alignedAttenuation = this.m_alignmentDataHandler.AlignedMechanicalAttenuation;
        }

        /// <summary>
        /// Runs one noise sweep and cleans the trace in four steps: fill invalid points with -999,
        /// flatten the points around 0 Hz, and, at the higher attenuation, smooth each boundary
        /// segment with a straight-line fit.
        /// </summary>
        public override void Execute()
        {
            this.m_errorStatus.Clear();            

            // Setup adjusted noise correction
            this.m_alignmentDataHandler.NominalMechanicalAttenuation = this.m_NoiseCorrectionAttenuation;
            this.m_alignmentDataHandler.Setup();
            this.m_alignmentDataHandler.Execute();
            
            this.m_alignedNCAttenuation = this.m_alignmentDataHandler.AlignedMechanicalAttenuation;

            // Clears any earlier signal, which could otherwise let WaitOne return before this
            // sweep has finished.
            this.m_AcqDoneEvent.Reset();

            this.m_AcqHandler.Execute();

            // Blocks the calling thread until OnAcqDone or AbortTask signals the event.
            this.m_AcqDoneEvent.WaitOne();

            if (!this.m_Aborted)
            {
                // No data arrived, so the error is flagged and DataAmount points are filled with
                // -999. The loop writes from both ends, and hlfPoint rounds up; with DataAmount 5,
                // hlfPoint is 3, and indices 0 to 2 and 4 down to 2 are written, the middle point
                // twice.
                if (this.SweptData.Length == 0)
                {
                    if (!this.m_errorStatus.ContainsKey(ErrorKey.MissingNoiseData))
                    {
                        this.m_errorStatus.Add(ErrorKey.MissingNoiseData, true);
                    }
                    
                    this.SweptData.Resize(this.DataAmount);

                    int hlfPoint = this.DataAmount / 2 + this.DataAmount % 2;

                    int i = 0;
                    int j = this.SweptData.Length - 1;
                    while (i < hlfPoint)
                    {
                        this.SweptData[i] = -999.0f;
                        this.SweptData[j] = -999.0f;
                        i++;
                        j--;
                    }
                }
                else
                {
                    // Walks in from both ends in the same way and replaces only NaN or infinite
                    // samples with -999.
                    int halfPoint = this.SweptData.Length / 2 + this.SweptData.Length % 2;

                    int i = 0;
                    int j = this.SweptData.Length - 1;

                    while (i < halfPoint)
                    {
                        if (Double.IsNaN(this.SweptData[i]) || Double.IsInfinity(this.SweptData[i]))
                        {
                            this.SweptData[i] = -999.0f;
                        }

                        if (Double.IsNaN(this.SweptData[j]) || Double.IsInfinity(this.SweptData[j]))
                        {
                            this.SweptData[j] = -999.0f;
                        }
                      
                        i++;
                        j--;
                    }
                }
            }

            // Half-width of the region around 0 Hz that gets flattened. Example: RBW 100 kHz, Span
            // 10 MHz and DataAmount 1001 give 250 kHz + 50 kHz + 20 kHz = 320 kHz. Math.Max keeps
            // the last term's divisor at least 1.
            double rbw = 2.5 * this.m_AcqHandler.ResolutionBW + 0.005 * this.m_AcqHandler.Span + 2.0 * this.m_AcqHandler.Span / Math.Max(1.0, this.m_AcqHandler.DataAmount - 1);

            double zeroStuffFreq = -1 * rbw;

            double localStart = this.m_AcqHandler.CenterFrequency - this.m_AcqHandler.Span / 2.0;

            double localStop = this.m_AcqHandler.CenterFrequency + this.m_AcqHandler.Span / 2.0;

            double freqStep = this.m_AcqHandler.Span / (this.m_AcqHandler.DataAmount - 1);

            // Check for unlikely corner case out of span of zero stuffing
            if (localStart >= zeroStuffFreq && localStop <= rbw)
            {
                return;
            }

            // The region covers the start of the span. Points below endIndex are overwritten with
            // the value at endIndex. Example: start 0 Hz, rbw 320 kHz, step 10 kHz gives ceil(32 +
            // 0.5) = 33, so points 0 to 32 take point 33's value.
            if (zeroStuffFreq < localStart && rbw > localStart && rbw < localStop)
            {
                // if zero is ovelapping with below the start frequency
                int startIndex = 0;
                int endIndex = (int)Math.Ceiling((rbw - localStart) / (freqStep) + 0.5);
                // Returning here also skips the boundary smoothing.
                if (endIndex >= m_AcqHandler.DataAmount)
                {
                    return;
                }

                for (int i = startIndex; i < endIndex; i++)
                {
                    SweptData[i] = SweptData[endIndex];
                }
            }
            else if (rbw > localStop && zeroStuffFreq < localStop && zeroStuffFreq > localStart)
            {
                // if zero is ovelapping with above the stop frequency
                int startIndex = this.m_AcqHandler.DataAmount - (int)Math.Ceiling((localStop - zeroStuffFreq) / (freqStep) + 0.5);
                int endIndex = this.m_AcqHandler.DataAmount;

                if (startIndex <= 0)
                {
                    return;
                }

                for (int i = startIndex; i < endIndex; i++)
                {
                    SweptData[i] = SweptData[startIndex - 1];
                }
            }
            else if (zeroStuffFreq > localStart && rbw < localStop)
            {
                // if zero is overpalling with the span frequency
                int startIndex = (int)Math.Ceiling((zeroStuffFreq - localStart) / (freqStep) - 0.5);
                int endIndex = this.m_AcqHandler.DataAmount - 1 - (int)Math.Ceiling((localStop - rbw) / (freqStep) - 0.5);

                if (endIndex >= this.DataAmount - 1)
                {
                    return;
                }

                for (int i = Math.Max(0, startIndex); i <= endIndex; i++)
                {
                    SweptData[i] = SweptData[endIndex + 1];
                }
            }


            // Smoothing runs only when the 70 dB limit was chosen in Setup; each parallel
            // iteration fits one start/stop pair from BoundaryFrequencyArray.
            if (this.m_NoiseCorrectionAttenuation >= MaxAttenMXAEXA)
            {
                Agilent.SA.Utils.ParallelUtils.For(0, BoundaryFrequencyArray.Length / 2,
                    delegate(int i)
                    {
                        this.SmoothTrace(this.BoundaryFrequencyArray[i * 2], this.BoundaryFrequencyArray[i * 2 + 1]);
                    }
               );
            }
            
        }

        /// <summary>
        /// Replaces the trace between the two frequencies with its linear regression line
        /// </summary>
        /// <param name="startFrequency">Start frequency of the segment</param>
        /// <param name="stopFrequency">Stop frequency of the segment</param>
        private void SmoothTrace(double startFrequency, double stopFrequency)
        {
            // Uses the engine's own Span, DataAmount and CenterFrequency rather than the
            // acquisition handler's. Indices are truncated; with a span from -5 to +5 MHz and a 10
            // kHz step, 1.005 MHz maps to 600.5, which becomes 600.
            double freqStep = this.Span / (this.DataAmount - 1);
            int startPoint = (int)((startFrequency - (this.CenterFrequency - this.Span / 2.0)) / freqStep);
            int stopPoint = (int)((stopFrequency - (this.CenterFrequency - this.Span / 2.0)) / freqStep);

            // This check only reports; SmoothTrace goes on with the same indices afterwards.
            AssertSmoothTrace(startFrequency, stopFrequency, startPoint, stopPoint);

            // The x values are centered on the segment's middle frequency, so the slope comes from
            // centered sums and the intercept is found from the mean at that center.
            double tmpCenterFreq = (startFrequency + (stopFrequency - startFrequency) / 2.0);

            ///////////////////////////
            // Compute average value //
            ///////////////////////////

            double baseLine = 0;
            for (int i = 0; i < stopPoint - startPoint + 1; i++)
            {
                baseLine += this.SweptData[startPoint + i];
            }
            baseLine /= stopPoint - startPoint + 1;


            ////////////////////////////////////////
            // Compute Linear Regression equation //
            ////////////////////////////////////////
            //
            // This is similar behavior of Excel's 
            // linear regression y = ax + b method.
            ///////////////////////////////////////

            double numerator = 0;
            double denominator = 0;
            for (int i = 0; i < stopPoint - startPoint + 1; i++)
            {
                // The x value is startFrequency plus whole steps, not the grid frequency of
                // startPoint, so the fitted line is offset by the fraction of a step that the
                // truncation dropped.
                numerator += (startFrequency + freqStep * i - tmpCenterFreq) * (this.SweptData[startPoint + i] - baseLine);
                denominator += (startFrequency + freqStep * i - tmpCenterFreq) * (startFrequency + freqStep * i - tmpCenterFreq);
            }

            double slope = numerator / denominator;
            double intercept = baseLine - slope * tmpCenterFreq;

            for (int i = 0; i < stopPoint - startPoint + 1; i++)
            {
                // Every point in the segment is replaced by the fitted line, which removes all
                // ripple inside the pair's range.
                this.SweptData[startPoint + i] = (float)(slope * (startFrequency + freqStep * i) + intercept);
            }
        }

        /// <summary>
        /// Reports a debug assertion when the data in SmoothTrace() is inconsistent
        /// </summary>
        private void AssertSmoothTrace(double startFrequency, double stopFrequency, int startPoint, int stopPoint)
        {
            // Checks only that startPoint is not negative and that the segment's point count fits
            // within SweptData.Length; when both hold it returns without building any message.
            bool isStartPointPositive = startPoint >= 0;
            bool isDataCountCoverStopStart = (SweptData.Length >= (stopPoint - startPoint + 1));
            if (isStartPointPositive && isDataCountCoverStopStart)
            {
                // assert success
                return;
            }

            string dataInstanceValues = string.Join(Environment.NewLine,
                new System.Collections.Generic.List<string>
                {
                    string.Format(" {0} = {1}", "startFrequency", startFrequency),
                    string.Format(" {0} = {1}", "stopFrequency", stopFrequency),
                    string.Format(" {0} = {1}", "Span", Span),
                    string.Format(" {0} = {1}", "DataAmount", DataAmount),
                    string.Format(" {0} = {1}", "CenterFrequency", CenterFrequency)
                });

            // Each condition is reported on its own, with the inputs listed after it to help trace
            // where the bad indices came from.
            AssertUtil.DebugAssert("NoiseCorrectionEngine", isStartPointPositive,
                String.Format("startPoint is negative. startPoint={0}", startPoint) + Environment.NewLine
                + dataInstanceValues);
            AssertUtil.DebugAssert("NoiseCorrectionEngine", isDataCountCoverStopStart,
                "(stopPoint - startPoint + 1) exceeds SweptData.Length."
                + Environment.NewLine
                + String.Format(" stopPoint={0}, startPoint={1}, SweptData.Length={2}", stopPoint, startPoint, SweptData.Length)
                + Environment.NewLine
                + dataInstanceValues);
        }

        /// <summary>
        /// Resets the correction position, so the next Execute(int, ...) starts again at index 0.
        /// </summary>
        public void Clear()
        {
            this.m_previousDataPoints = 0;
        }

        /// <summary>
        /// Corrects sweptData in place against the noise trace, for points from
        /// m_previousDataPoints up to numberOfValidPoints. If no noise trace exists, it first flags
        /// the error and fills the trace with -999, the same way Execute() does.
        /// </summary>
        public void Execute(int numberOfValidPoints, ArraySegmentEx<float> sweptData)
        {
            if (this.SweptData.Length == 0)
            {
                if (!this.m_errorStatus.ContainsKey(ErrorKey.MissingNoiseData))
                {
                    this.m_errorStatus.Add(ErrorKey.MissingNoiseData, true);
                }         

                this.SweptData.Resize(this.DataAmount);

                int hlfPoint = this.DataAmount / 2 + this.DataAmount % 2;

                int i = 0;
                int j = this.SweptData.Length - 1;
                while (i < hlfPoint)
                {
                    this.SweptData[i] = -999.0f;
                    this.SweptData[j] = -999.0f;
                    i++;
                    j--;
                }
            }

            Agilent.SA.Utils.ParallelUtils.For(this.m_previousDataPoints, numberOfValidPoints,
                delegate(int i)
                {    
                    // Moves the noise trace from the forced attenuation to the user's attenuation.
                    // Example: aligned values of 70 and 10 dB shift a noise reading of -40 dBm
                    // down to -100 dBm.
                    double noiseFloor = this.SweptData[i] - (
                        (this.m_alignedNCAttenuation - this.m_alignedAttenuation));
                    // appliedFloor is the power sum of the floor and a level 12 dB below it, which
                    // is about 0.27 dB above the floor, so correctedDelta is about 12.27 dB.
                    double uncertainty = noiseFloor - 12.0;
                    double appliedFloor = 10.0 * Math.Log10(
                        Math.Pow(10, uncertainty / 10.0)
                            + Math.Pow(10, noiseFloor / 10.0));
                    double correctedDelta = appliedFloor - uncertainty;
                    // Above the applied floor, the noise power is subtracted in linear units.
                    // Example: -90 dBm measured with a -100 dBm floor gives 10·log10(1e-9 −
                    // 1e-10), about -90.46 dBm.
                    if (sweptData[i] > appliedFloor)
                    {
                        sweptData[i] = (float)(
                            10.0 * Math.Log10(
                                Math.Pow(10, sweptData[i] / 10.0f)
                                    - Math.Pow(10, noiseFloor / 10.0)));
        
                    }
                    else
                    {
                        // At or below the applied floor, a linear subtraction could go negative,
                        // so the reading is instead lowered by correctedDelta; -100 dBm becomes
                        // about -112.27 dBm.
                        sweptData[i] = (float)(sweptData[i] - correctedDelta);
                    }

                    // A non-finite result, for example the log of a power difference that is zero,
                    // is replaced with -999.
                    if (Double.IsNaN(sweptData[i]) || Double.IsInfinity(sweptData[i]))
                    {
                        sweptData[i] = -999.0f;
                    }                 
                }
             );

            // Saving the count makes the next call start where this one stopped, so points are not
            // corrected twice.
            this.m_previousDataPoints = numberOfValidPoints;
        }

        /// <summary>
        /// The data is copied before the event is set, so Execute() wakes up to a complete trace;
        /// the missing-data flag is cleared because data has now arrived.
        /// </summary>
        private void OnAcqDone(object sender, EventArgs e)
        {
            if (SweptData.Length != m_AcqHandler.ExData.Length)
            {
                SweptData.Resize(m_AcqHandler.ExData.Length);
            }
            m_AcqHandler.ExData.CopyTo(SweptData);
            
            if (this.m_errorStatus.ContainsKey(ErrorKey.MissingNoiseData))
            {
                this.m_errorStatus.Remove(ErrorKey.MissingNoiseData);
            }

            this.m_AcqDoneEvent.Set();

            if (DataCompleted != null)
            {
                DataCompleted(this, null);
            }
        }

        /// <summary>
        /// Empty partial results are ignored, so neither SweptData nor NumberOfValidPoints changes
        /// for them.
        /// </summary>
        private void OnNewDataReady(object sender, EventArgs e)
        {           
            if (this.m_AcqHandler.ExData.Length != 0)
            {
                if (SweptData.Length != m_AcqHandler.ExData.Length)
                {
                    SweptData.Resize(m_AcqHandler.ExData.Length);
                }
                m_AcqHandler.ExData.CopyTo(SweptData);

                NumberOfValidPoints = m_AcqHandler.NumValidBuckets;

                if (this.NewDataReady != null)
                {
                    this.NewDataReady(this, null);
                }
            }
        }

        /// <summary>
        /// Does nothing; after an abort, Execute() is released by AbortTask setting m_AcqDoneEvent.
        /// </summary>
        private void OnAcqAborted(object sender, EventArgs e)
        {
        }

        #region ISAInputOutput Members

        /// <summary>
        /// Passes through to the acquisition handler, so it works only after Initialize(string).
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_AcqHandler.CopyFromSystemOnSetup;
            }

            set
            {
                m_AcqHandler.CopyFromSystemOnSetup = value;
            }
        }


        #endregion

        /// <summary>
        /// Passes through to the acquisition handler, which must already exist.
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            m_AcqHandler.ApplySAInputOutputSettings();
        }

        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_AcqHandler.SAInputOutputs; }

        }
    }
}
