/*
 * Runs an analog demodulation measurement engine for AM, FM and PM signals, with an FM stereo mode
 * that adds per-channel and RDS results. SetupTask sizes the IQ acquisition through an FFT
 * directive and loads every filter and detector setting into the Bebop handler. Execute signals
 * the worker thread, or in simulation synthesizes IQ data, and ExecutePostAcqProcess copies the
 * samples and calls ProcessMainData. That method runs Bebop, copies its scalar results into
 * m_spec, then builds the RF spectrum, demod waveform and AF spectra; these steps share the
 * resampler spec, one scratch buffer and m_newSampleRate. Validity flags only escalate within a
 * pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.GPSA;
using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstrumentDefinition;
using Agilent.SA.MAC;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;
using Agilent.TMFrameworkInternal;

using Agilent.SA.BackusDsp;

namespace Agilent.SA.MAC
{
    using AverageType = Agilent.SA.GPSA.AverageType;

    /// <summary>
    /// Engine class registered through the attribute. Every setting and result is a ValObject in
    /// m_spec, exposed as a typed property and registered as an engine variable by
    /// PutSpecInVariables, so both views read and write the same storage.
    /// </summary>
    [MacEngineAttribute("Analog Demod Measurement Class", "Measurement")]
    public class AnalogDemod : MacIQMeasBase
    {
        #region EngineMessage
        /// <summary>
        /// Event names for the worker thread. Execute signals the same text as a literal when
        /// simulating, so the two must stay equal.
        /// </summary>
        private class EngineMessage
        {
            public const string AcqDone = "AcqDone"; //"AcqDone"
        }
        #endregion

        #region TimingSection
        //Profiling
        private class Section
        {
            /// <summary>
            /// Profiling column names. AddProfileEntry uses each one as a key in m_profile and, the
            /// first time it is seen, as a CSV header cell, so the order of first use in a pass
            /// fixes the column order.
            /// </summary>
            public const string Setup = "Setup";
            public const string Acquisition = "Acquisition";
            public const string BebopPrep = "BebopPrep";
            public const string BebopExecute = "BebopExecute";
            public const string RFSpectrum = "RFSpectrum";
            public const string DemodWaveform = "DemodWaveform";
            public const string AFSpectrum = "AFSpectrum";
            public const string MonoDemodWaveform = "MonoDemodWaveform";
            public const string StereoDemodWaveform = "StereoDemodWaveform";
            public const string LDemodWaveform = "LDemodWaveform";
            public const string RDemodWaveform = "RDemodWaveform";
            public const string MonoSpectrum = "MonoSpectrum";
            public const string StereoSpectrum = "StereoSpectrum";
            public const string LSpectrum = "LSpectrum";
            public const string RSpectrum = "RSpectrum";
        }
        #endregion

        #region Local members

        /// <summary>
        /// Demodulation back end, created in Initialize around BebopServer. The setup methods load
        /// its parameters, ProcessMainData hands it the full IQ segment, executes it and reads
        /// every scalar and waveform result from it, and Enabled and Dispose switch it off.
        /// </summary>
        private AnalogDemodBebopHandler m_Bebop;

        /// <summary>
        /// Set at the end of Dispose so a second call returns at once.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Turns IQ samples into m_rfSpectrum in GenerateRFSpectrum; it is set up again on every
        /// call.
        /// </summary>
        private FftSweepProcessor m_fftSweep;
        /// <summary>
        /// Chooses acquisition time, sample rate, IF path and IF bandwidth from m_sweepSpec.
        /// Initialize takes m_resamplerSpec and m_resamplerSegment from its Spec and its working
        /// bins.
        /// </summary>
        private FftDirective m_fftDirective;
        /// <summary>
        /// Sweep request (span, RBW, video BW, FFT width) that the setup methods fill and pass to
        /// m_fftDirective.Configure.
        /// </summary>
        private SweepParms m_sweepSpec;
        /// <summary>
        /// Maps a source segment onto a set number of output buckets with a detector. Every
        /// waveform and AF spectrum step calls NewSweepSetup on it before Interpolate.
        /// </summary>
        private FftInterpolator m_resampler;
        /// <summary>
        /// Taken from m_fftDirective.Spec in Initialize. Each resampling step overwrites its bounds
        /// and bucket counts, and GenerateRFSpectrum reloads those fields from m_origSpec before
        /// its sweep.
        /// </summary>
        private FftSweepSpec m_resamplerSpec;
        /// <summary>
        /// Holds the bucket fields copied from m_resamplerSpec right after each Configure;
        /// GenerateRFSpectrum copies them back.
        /// </summary>
        private FftSweepSpec m_origSpec;

        /// <summary>
        /// Scratch vector for the AF spectrum steps. It is bound to m_resamplerSegment with
        /// SetData, then windowed, zero-padded, transformed and converted to dB in place, and it is
        /// cleared in ReleaseResources.
        /// </summary>
        private DspVector m_dsp;
        /// <summary>
        /// Trace switch for the Trace.WriteLineIf calls; its level decides which messages are
        /// written.
        /// </summary>
        private TraceSwitch m_debug;
        /// <summary>
        /// When true, Initialize skips the base and physics setup, setup skips base.SetupTask, and
        /// Execute synthesizes IQ data instead of acquiring it.
        /// </summary>
        private bool m_simulate;
        /// <summary>
        /// Signal shape GenerateSimulatedIQ builds; set through SimulationSignal.
        /// </summary>
        private AnalogDemod.SimulationType m_simulationType;
        /// <summary>
        /// When true, uniform noise is added to the simulated samples.
        /// </summary>
        private bool m_simulateNoise;
        /// <summary>
        /// Seconds added to every simulated sample time, which shifts the simulated modulation in
        /// time.
        /// </summary>
        private double m_simulateGroupDelayT;
        /// <summary>
        /// Guards Setup, the resource changes in the Enabled setter and the Execute signal, so
        /// buffers are not prepared or released while setup runs.
        /// </summary>
        private object m_lock = new object();

        /// <summary>
        /// MeasName plus the fixed suffix; used as the trace category and passed to Bebop when it
        /// allocates buffers.
        /// </summary>
        private string m_name;

        /// <summary>
        /// Turns on the stopwatch sections that AddProfileEntry records.
        /// </summary>
        private bool m_profiling;
        /// <summary>
        /// Last elapsed milliseconds for each section name, exposed through ProfileInfo.
        /// </summary>
        private Dictionary<string, double> m_profile;
        private Stopwatch m_stopWatch;
        /// <summary>
        /// Backing field for RemoveTiggerJitter, which enables the two-stage, trigger-aligned
        /// waveform path.
        /// </summary>
        private bool m_removeTrigJitter;
        /// <summary>
        /// Chooses the waveform path inside GenerateDemodWaveform. True runs the single resampling
        /// at the end; false means the trigger-jitter path has already filled Waveform.
        /// </summary>
        private bool m_doResampleOnce;
        /// <summary>
        /// Trace the FFT sweep writes the RF spectrum into; its Y values are copied into
        /// RFSpectrum.
        /// </summary>
        private Spectrum m_rfSpectrum;
        /// <summary>
        /// One-element trace array holding m_rfSpectrum, the form that m_fftSweep.Setup takes.
        /// </summary>
        private Spectrum[] m_traces = new Spectrum[1];
        /// <summary>
        /// Rate of the demodulated data in samples per second; the waveform and AF spectrum steps
        /// use it to turn times and frequencies into sample or bin indexes. Setup sets it to 2.98 ×
        /// ChannelBW when the span filter is on, else to the hardware rate. ProcessMainData then
        /// replaces it with Bebop's span filter rate in mono mode or the directive rate in stereo
        /// mode.
        /// </summary>
        private double m_newSampleRate;
        /// <summary>
        /// Static staging array of ResultTraceSize doubles, created by the first Initialize and
        /// shared by every instance. AF spectra and stereo waveforms are resampled into it and then
        /// copied to their outputs.
        /// </summary>
        private static double[] m_destTmp;
        private static int MAX_ACQ_POINTS = 3600000;
        /// <summary>
        /// Input buffer for every resampling and the FFT buffer for AF spectra. Initialize replaces
        /// this instance with the directive's working bins, and ReleaseResources shrinks it to zero
        /// length.
        /// </summary>
        private ArraySegmentEx<float> m_resamplerSegment = new ArraySegmentEx<float>();
        /// <summary>
        /// Whole acquisition as 2 × m_bebopInputDataPoints floats. Bebop always receives this
        /// segment, and the stereo RF spectrum is computed from it.
        /// </summary>
        private ArraySegmentEx<float> m_iqAcqDataSegment = new ArraySegmentEx<float>();
        //data for IF span filter. if IFspan is used, enough maring is extended before SaveInterpolator in order to keep requested demodtime with some settling margin
        private ArraySegmentEx<float> m_iqAcqTruncatedDataSegment = new ArraySegmentEx<float>();
        //The result of Interpolator for high resoltion waaveform of last coupler
        private ArraySegmentEx<double> HighResoltionWaveform = new ArraySegmentEx<double>();
        /// <summary>
        /// LO mode written to the physics variables. It stays Default unless the phase-noise option
        /// is present and setup maps a mode from the platform's LO mapping.
        /// </summary>
        private PhysicsEnums.LOMode m_LOMode = PhysicsEnums.LOMode.Default;

        /// <summary>
        /// Read from the platform database on each setup; it gates the LO mode mapping.
        /// </summary>
        private bool m_phaseNoiseOptAvail = false;

        #region Spec variables
        /// <summary>
        /// Holds every setting and result ValObject. The properties cast their Value, and
        /// PutSpecInVariables registers the same objects as engine variables.
        /// </summary>
        protected Spec m_spec = new Spec();
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Builds the sweep request and ties its IO settings to the shared replication list. The
        /// FFT, resampler, Bebop and trace objects are created later in Initialize, so only fields
        /// set here may be used before it runs.
        /// </summary>
        public AnalogDemod()
        {
            Remote = false;
            m_sweepSpec = new SweepParms();
            m_sweepSpec.SAInputOutputs.DebugName = "ADemodSwpSpec";
            m_IoSettings.AddToReplicateList(m_sweepSpec.SAInputOutputs);
            m_IoSettings.ApplySettings(m_sweepSpec.SAInputOutputs);

            // UseStateMgr is also the value the CopyFromSystemOnSetup setter stores in place of
            // CopyOnce.
            m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.UseStateMgr;

            // The sweep data amount equals ResultTraceSize, the 1001-point size of the RF spectrum
            // trace.
            m_sweepSpec.DataAmount = ResultTraceSize;
            m_sweepSpec.RbwShape = RbwShape.FlatTop;
            m_sweepSpec.FftPerSpan = 1;
            // Placeholder until the setup methods replace or fill it with the configured bucket
            // fields.
            m_origSpec = new FftSweepSpec();
            m_profile = new Dictionary<string, double>();
            m_stopWatch = new Stopwatch();
            m_debug = new TraceSwitch(m_name, m_name);
            // DSP vector used by the AF spectrum steps; disposed in Dispose.
            m_dsp = new DspVector();
        }
        #endregion

        #region ResourceManagementCode

        /// <summary>
        /// Runs once. When called with disposing true, Bebop is switched off and disposed, then the
        /// directive, DSP vector and FFT sweep are disposed. The references are nulled in both
        /// cases before the base class releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // release any unmanaged objects
            // set the object references to null
            if (disposing)
            {
                if (m_Bebop != null)
                {
                    // Switched off before disposal, the same state the Enabled setter leaves it in
                    // when the engine is turned off.
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }

                // release any managed objects
                // set the object references to null
                if (m_fftDirective != null)
                { 
                    m_fftDirective.Dispose();
                }

                if (m_dsp != null)
                {
                    m_dsp.Dispose();
                }

                if (m_fftSweep != null)
                {
                    m_fftSweep.Dispose();
                }
            }

            m_Bebop = null;
            m_fftDirective = null;
            m_dsp = null;
            m_fftSweep = null;

            // Base cleanup runs after this class's members are released, and m_disposed is set
            // only after it returns.
            base.Dispose(disposing);

            m_disposed = true;
        }
        #endregion                

        #region Signal Processing Functions

        /// <summary>
        /// Keeps the worst result state of a pass. A new state replaces the current one only when
        /// its enum number is larger, while Valid always resets it. ProcessMainData sets Valid
        /// first, so later calls can only raise the state: once InsufficientMemory is recorded, a
        /// later call with a smaller-numbered state leaves it in place.
        /// </summary>
        private void SetValidity(Validity validity)
        {
            if (((int)ResultValidity < (int)validity) || validity == (int)Validity.Valid)
                ResultValidity = validity;
        }

        /// <summary>
        /// Same escalation rule for ParameterValidity. SetupTask writes Valid directly at the start
        /// of each setup, and the setup, acquisition and simulation steps raise it from there.
        /// </summary>
        private void SetParameterValidity(ParamsValidity validity)
        {
            if (((int)ParameterValidity < (int)validity) || validity == (int)ParamsValidity.Valid)
                this.ParameterValidity = validity;
        }

        /// <summary>
        /// Processes one acquisition already copied into m_iqAcqDataSegment and
        /// m_iqAcqTruncatedDataSegment. The order is: reset validity, RF spectrum from IQ, Bebop
        /// execution and result copy, main demod waveform and AF spectrum, then in stereo mode four
        /// channel waveforms and spectra plus the RDS message, and finally the completed event. The
        /// RF spectrum comes first because it reloads m_resamplerSpec from m_origSpec, and every
        /// later resampling step rewrites that spec. DiagExecuteAgain calls this method again on
        /// the same buffers.
        /// </summary>
        private void ProcessMainData()
        {
            Trace.WriteLineIf(m_debug.TraceVerbose, "ProcessMainData", m_name);

            // In mono mode the raw IQ output and its sample interval refer to the margin-trimmed
            // segment, the same samples the mono RF spectrum uses.
            if (!this.enableFMStereo)
            {
                this.SampleInterval_PreDemod = this.SampleInterval;
                this.IqRawDataSegment = m_iqAcqTruncatedDataSegment;
            }

            // Starts each pass clean, so SetValidity can only escalate from here.
            SetValidity(Validity.Valid);
            // Cleared before Execute so the checks after it see only this pass's warning.
            m_Bebop.Warning = 0;

            GenerateRFSpectrum();

            // Each section records the time since the previous AddProfileEntry, which restarts the
            // watch. This section covers the buffer copy in ExecutePostAcqProcess and the RF
            // spectrum.
            if (m_profiling)
            {
                m_stopWatch.Stop();
                AddProfileEntry(Section.RFSpectrum);
            }

            // Bebop always receives the full segment, margin included, with an even point count.
            // In mono mode the margin is the settling time that SetupTask added to the
            // acquisition.
            m_Bebop.Data = m_iqAcqDataSegment;
            m_Bebop.AcquisitionPoints = m_bebopInputDataPoints;
            if (m_profiling)
            {
                m_stopWatch.Stop();
                AddProfileEntry(Section.BebopPrep);
            }

            // The warning and result properties are read right after this call.
            m_Bebop.Execute();
            // Set validity flag to "invalid" when Bebop returns an error

            if (m_Bebop.Warning >= AnalogDemodBebopWarning.ADEM_DSP_FILTER_NOT_APPLIED
             && m_Bebop.Warning <= AnalogDemodBebopWarning.ADEM_DSP_FILTER_PREWRAP_FREQ_REFEXMODLFREQ)
            {
                // Covers every warning numbered from FILTER_NOT_APPLIED through
                // FILTER_PREWRAP_FREQ_REFEXMODLFREQ, inclusive.
                SetValidity(Validity.FilterNotApplied);
            }
            else if (m_Bebop.Warning == AnalogDemodBebopWarning.ADEM_DSP_WARNING_INACCURATE_SINAD_RESULT)
            {
                SetValidity(Validity.InaccurateSINADResult);
            }
            else if (m_Bebop.Warning == AnalogDemodBebopWarning.ADEM_DSP_WARNING_INSUFFICIENT_DATA)
            {
                SetValidity(Validity.InsufficientData);
            }

            // Collect Bebop query results into measaurement systems variables.
            if (!this.enableFMStereo)
            {
                // Mono results come straight from Bebop; the frequency error is taken from its
                // FM/PM offset field whatever the format.
                CarrierPower = m_Bebop.analogCarrierPower;
                CarrierFreqError = m_Bebop.fmpmFreqOffset;
                //
                ModulationRate = m_Bebop.analogModulationRate;
                SINAD = m_Bebop.analogSINAD;
                SNR = m_Bebop.analogSNR;
                DistOverTotalPower = m_Bebop.analogModulationDistortion;
                THD = m_Bebop.analogModulationTHD;


                // The later waveform and AF spectrum steps index Bebop's output at this rate, so
                // it takes the span filter's actual output rate here.
                m_newSampleRate = m_Bebop.spanFilterSamplingRate;

                // Only the exact string "AM" selects depth results; every other format string
                // fills the deviation results.
                if (m_Bebop.flexModulationFormat == "AM")
                {
                    // With all detectors on, depths are fractions scaled to percent, and mid peak
                    // is half the gap between the held peaks. Example: a positive hold of 0.30 and
                    // a negative hold of -0.20 give 30, -20 and a mid peak of 25.
                    if (m_Bebop.detectAllFlag) // Peak Hold : 0 / Pos-Peak : 1 / Neg-Peak : 2  / Max Peak-Peak : 3 / RMS : 4 / VBW Env : 5
                    {
                        DepthPosPeak = m_Bebop.posPeakLevelHold * 100;
                        DepthPosPeakAvg = m_Bebop.posPeakLevel * 100;
                        DepthNegPeak = m_Bebop.negPeakLevelHold * 100;
                        DepthNegPeakAvg = m_Bebop.negPeakLevel * 100;
                        DepthMidPeak = (DepthPosPeak - DepthNegPeak) / 2.0;
                        DepthRMS = m_Bebop.rmsLevel * 100;
                    }
                    else
                    {
                        // With one detector, only the chosen result is filled and the rest stay
                        // NaN, so readers can tell unmeasured values apart. detectorMode 0 to 3
                        // selects positive, negative, peak-to-peak or RMS, and any other value
                        // leaves all six as NaN.
                        DepthPosPeak = double.NaN;
                        DepthPosPeakAvg = double.NaN;
                        DepthMidPeak = double.NaN;
                        DepthNegPeak = double.NaN;
                        DepthNegPeakAvg = double.NaN;
                        DepthRMS = double.NaN;

                        switch (m_Bebop.detectorMode)
                        {
                            case 0: // Pos-Peak  
                                DepthPosPeak = m_Bebop.posPeakLevelHold * 100;
                                DepthPosPeakAvg = m_Bebop.amDepth * 100;
                                break;
                            case 1: // Neg-Peak 
                                DepthNegPeak = m_Bebop.negPeakLevelHold * 100;
                                DepthNegPeakAvg = m_Bebop.amDepth * 100;
                                break;
                            case 2: // Max Peak-Peak
                                DepthMidPeak = m_Bebop.amDepth * 100;
                                break;
                            case 3: // RMS
                                DepthRMS = m_Bebop.amDepth * 100;
                                break;
                        }
                    }
                }
                else
                {
                    // Same layout for FM and PM, but the deviation values are used as Bebop
                    // reports them, with no percent scaling.
                    if (m_Bebop.detectAllFlag) // Peak Hold : 0 / Pos-Peak : 1 / Neg-Peak : 2  / Max Peak-Peak : 3 / RMS : 4 / VBW Env : 5
                    {
                        DeviationPosPeak = m_Bebop.posPeakLevelHold;
                        DeviationPosPeakAvg = m_Bebop.posPeakLevel;
                        DeviationNegPeak = m_Bebop.negPeakLevelHold;
                        DeviationNegPeakAvg = m_Bebop.negPeakLevel;
                        DeviationMidPeak = (DeviationPosPeak - DeviationNegPeak) / 2.0;
                        DeviationRMS = m_Bebop.rmsLevel;
                    }
                    else
                    {
                        // NaN marks each result the single selected detector did not measure.
                        DeviationPosPeak = DeviationPosPeakAvg = double.NaN;
                        DeviationNegPeak = DeviationNegPeakAvg = double.NaN;
                        DeviationMidPeak = double.NaN;
                        DeviationRMS = double.NaN;

                        switch (m_Bebop.detectorMode)
                        {
                            case 0: // Pos-Peak  
                                DeviationPosPeak = m_Bebop.posPeakLevelHold;
                                DeviationPosPeakAvg = m_Bebop.fmpmDeviation;
                                break;
                            case 1: // Neg-Peak 
                                DeviationNegPeak = m_Bebop.negPeakLevelHold;
                                DeviationNegPeakAvg = m_Bebop.fmpmDeviation;
                                break;
                            case 2: // Max Peak-Peak
                                DeviationMidPeak = m_Bebop.fmpmDeviation;
                                break;
                            case 3: // RMS
                                DeviationRMS = m_Bebop.fmpmDeviation;
                                break;
                        }
                    }
                }

            }

            // Stereo
            else
            {
                // Below are MAC results
                CarrierPower = m_Bebop.analogCarrierPower;
                // In stereo mode the channel outputs are indexed at the directive's sample rate
                // rather than at a span filter rate.
                m_newSampleRate = m_fftDirective.SampleRate;
                carrierFreqOffset = m_Bebop.carrierFreqOffset;
                LeftToRightInDB = m_Bebop.LeftToRightInDB;
                MonoToStereoInDB = m_Bebop.MonoToStereoInDB;
                //
                MPXModFreq = m_Bebop.MPXModFreq;
                MPXSINAD = m_Bebop.MPXSINAD;
                MPXDistortion = m_Bebop.MPXDistortion;

                monoModFreq = m_Bebop.monoModFreq;
                monoSINAD = m_Bebop.monoSINAD;
                monoDistortion = m_Bebop.monoDistortion;

                stereoModFreq = m_Bebop.stereoModFreq;
                stereoPhaseOffset = m_Bebop.stereoPhaseOffset;
                stereoFreqError = m_Bebop.stereoFreqError;

                leftModFreq = m_Bebop.leftModFreq;
                leftSINAD = m_Bebop.leftSINAD;
                leftDistortion = m_Bebop.leftDistortion;
                leftTHD = m_Bebop.leftTHD;

                rightModFreq = m_Bebop.rightModFreq;
                rightSINAD = m_Bebop.rightSINAD;
                rightDistortion = m_Bebop.rightDistortion;
                rightTHD = m_Bebop.rightTHD;

                pilotDetected = m_Bebop.pilotDetected;
                pilotModFreq = m_Bebop.pilotModFreq;

                RDSDetected = m_Bebop.RDSDetected;
                RDSGroupSyncFlag = m_Bebop.RDSGroupSyncFlag;
                RDSFreqError = m_Bebop.RDSFreqError ;
                RDSPhaseError = m_Bebop.RDSPhaseError;
                RDSTimingOffset = m_Bebop.RDSTimingOffset;

                // All detectors on: Bebop values are narrowed to float, and each mid peak is half
                // the difference of that signal's positive and negative holds, as in the mono
                // branch.
                if (m_Bebop.detectAllFlag) // Peak Hold : 0 / Pos-Peak : 1 / Neg-Peak : 2  / Max Peak-Peak : 3 / RMS : 4 / VBW Env : 5
                {
                    MPXDevPosPeakHold    = (float)m_Bebop.MPXDevPosPeakHold;
                    MPXDevPosPeakAvg     = (float)m_Bebop.MPXDevPosPeakAvg;
                    MPXDevNegPeakHold    = (float)m_Bebop.MPXDevNegPeakHold;
                    MPXDevNegPeakAvg     = (float)m_Bebop.MPXDevNegPeakAvg;
                    MPXDevMidPeak        = ((float)MPXDevPosPeakHold - (float)MPXDevNegPeakHold) / 2.0f;
                    MPXDevRMS            = (float)m_Bebop.MPXDevRMS;

                    monoDevPosPeakHold   = (float)m_Bebop.monoDevPosPeakHold;
                    monoDevPosPeakAvg    = (float)m_Bebop.monoDevPosPeakAvg;
                    monoDevNegPeakHold   = (float)m_Bebop.monoDevNegPeakHold;
                    monoDevNegPeakAvg    = (float)m_Bebop.monoDevNegPeakAvg;
                    monoDevMidPeak      = ((float)monoDevPosPeakHold - (float)monoDevNegPeakHold) / 2.0f;
                    monoDevRMS           = (float)m_Bebop.monoDevRMS;
                                         

                    stereoDevPosPeakHold = (float)m_Bebop.stereoDevPosPeakHold;
                    stereoDevPosPeakAvg  = (float)m_Bebop.stereoDevPosPeakAvg;
                    stereoDevNegPeakHold = (float)m_Bebop.stereoDevNegPeakHold;
                    stereoDevNegPeakAvg  = (float)m_Bebop.stereoDevNegPeakAvg;
                    stereoDevMidPeak    = ((float)stereoDevPosPeakHold - (float)stereoDevNegPeakHold) / 2.0f;
                    stereoDevRMS         = (float)m_Bebop.stereoDevRMS;

                    leftDevPosPeakHold   = (float)m_Bebop.leftDevPosPeakHold;
                    leftDevPosPeakAvg    = (float)m_Bebop.leftDevPosPeakAvg;
                    leftDevNegPeakHold   = (float)m_Bebop.leftDevNegPeakHold;
                    leftDevNegPeakAvg    = (float)m_Bebop.leftDevNegPeakAvg;
                    leftDevMidPeak      = ((float)leftDevPosPeakHold - (float)leftDevNegPeakHold) / 2.0f;
                    leftDevRMS           = (float)m_Bebop.leftDevRMS;
                                         

                    rightDevPosPeakHold  = (float)m_Bebop.rightDevPosPeakHold;
                    rightDevPosPeakAvg   = (float)m_Bebop.rightDevPosPeakAvg;
                    rightDevNegPeakHold  = (float)m_Bebop.rightDevNegPeakHold;
                    rightDevNegPeakAvg   = (float)m_Bebop.rightDevNegPeakAvg;
                    rightDevMidPeak     = ((float)rightDevPosPeakHold - (float)rightDevNegPeakHold) / 2.0f;
                    rightDevRMS          = (float)m_Bebop.rightDevRMS;

                    pilotDevPosPeakHold  = (float)m_Bebop.pilotDevPosPeakHold;
                    pilotDevPosPeakAvg   = (float)m_Bebop.pilotDevPosPeakAvg;
                    pilotDevNegPeakHold  = (float)m_Bebop.pilotDevNegPeakHold;
                    pilotDevNegPeakAvg   = (float)m_Bebop.pilotDevNegPeakAvg;
                    pilotDevMidPeak     = ((float)pilotDevPosPeakHold - (float)pilotDevNegPeakHold) / 2.0f;
                    pilotDevRMS          = (float)m_Bebop.pilotDevRMS;

                    RDSDevPosPeakHold    = (float) m_Bebop.RDSDevPosPeakHold;
                    RDSDevPosPeakAvg     = (float) m_Bebop.RDSDevPosPeakAvg;
                    RDSDevNegPeakHold    = (float) m_Bebop.RDSDevNegPeakHold;
                    RDSDevNegPeakAvg     = (float) m_Bebop.RDSDevNegPeakAvg;
                    RDSDevMidPeak       = ((float) RDSDevPosPeakHold - (float) RDSDevNegPeakHold) /2.0f;
                    RDSDevRMS            = (float) m_Bebop.RDSDevRMS;
                }
                else // Detector Type - Pos-Peak : 0 / Neg-Peak : 1  / Mid peak : 2 / RMS : 3
                {
                    // Single detector: every stereo result starts as NaN, then the switch fills
                    // one detector for all seven signals.
                    MPXDevPosPeakHold = MPXDevPosPeakAvg = float.NaN;
                    MPXDevNegPeakHold = MPXDevNegPeakAvg = float.NaN;
                    MPXDevMidPeak = float.NaN;
                    MPXDevRMS = float.NaN;
                    monoDevPosPeakHold = monoDevPosPeakAvg = float.NaN;
                    monoDevNegPeakHold = monoDevNegPeakAvg = float.NaN;
                    monoDevMidPeak = float.NaN;
                    monoDevRMS = float.NaN;
                    stereoDevPosPeakHold = stereoDevPosPeakAvg = float.NaN;
                    stereoDevNegPeakHold = stereoDevNegPeakAvg = float.NaN;
                    stereoDevMidPeak = float.NaN;
                    stereoDevRMS = float.NaN;
                    leftDevPosPeakHold = leftDevPosPeakAvg = float.NaN;
                    leftDevNegPeakHold = leftDevNegPeakAvg = float.NaN;
                    leftDevMidPeak = float.NaN;
                    leftDevRMS = float.NaN;
                    rightDevPosPeakHold = rightDevPosPeakAvg = float.NaN;
                    rightDevNegPeakHold = rightDevNegPeakAvg = float.NaN;
                    rightDevMidPeak = rightDevRMS = float.NaN;
                    pilotDevPosPeakHold = pilotDevPosPeakAvg = float.NaN;
                    pilotDevNegPeakHold = pilotDevNegPeakAvg = float.NaN;
                    pilotDevMidPeak = float.NaN;
                    pilotDevRMS = float.NaN;
                    RDSDevPosPeakHold = RDSDevPosPeakAvg = float.NaN;
                    RDSDevNegPeakHold = RDSDevNegPeakAvg = float.NaN;
                    RDSDevMidPeak = float.NaN;
                    RDSDevRMS = float.NaN;
                    switch (m_Bebop.detectorMode)
                    {
                        case 0: // Pos-Peak  
                            // A single positive-peak detector has no separate hold, so both hold
                            // and average take Bebop's average value; the negative case works the
                            // same way.
                            MPXDevPosPeakHold   = MPXDevPosPeakAvg   = m_Bebop.MPXDevPosPeakAvg;
                            monoDevPosPeakHold  = monoDevPosPeakAvg  = m_Bebop.monoDevPosPeakAvg;
                            stereoDevPosPeakHold= stereoDevPosPeakAvg= m_Bebop.stereoDevPosPeakAvg;
                            leftDevPosPeakHold  = leftDevPosPeakAvg = m_Bebop.leftDevPosPeakAvg;
                            rightDevPosPeakHold = rightDevPosPeakAvg = m_Bebop.rightDevPosPeakAvg;
                            pilotDevPosPeakHold = pilotDevPosPeakAvg = m_Bebop.pilotDevPosPeakAvg;
                            RDSDevPosPeakHold   = RDSDevPosPeakAvg = m_Bebop.RDSDevPosPeakAvg;
                            break;
                        case 1: // Neg-Peak 
                            MPXDevNegPeakHold   = MPXDevNegPeakAvg = m_Bebop.MPXDevNegPeakAvg;
                            monoDevNegPeakHold  = monoDevNegPeakAvg = m_Bebop.monoDevNegPeakAvg;
                            stereoDevNegPeakHold= stereoDevNegPeakAvg = m_Bebop.stereoDevNegPeakAvg;
                            leftDevNegPeakHold  = leftDevNegPeakAvg = m_Bebop.leftDevNegPeakAvg;
                            rightDevNegPeakHold = rightDevNegPeakAvg = m_Bebop.rightDevNegPeakAvg;
                            pilotDevNegPeakHold = pilotDevNegPeakAvg = m_Bebop.pilotDevNegPeakAvg;
                            RDSDevNegPeakHold   = RDSDevNegPeakAvg = m_Bebop.RDSDevNegPeakAvg;
                            break;
                        case 2: // Mid peak
                            // Mid peak comes from Bebop's combined positive/negative average
                            // rather than being computed from the holds.
                            MPXDevMidPeak   = m_Bebop.MPXDevPosNegPeakAvg;
                            monoDevMidPeak  = m_Bebop.monoDevPosNegPeakAvg;
                            stereoDevMidPeak= m_Bebop.stereoDevPosNegPeakAvg;
                            leftDevMidPeak  = m_Bebop.leftDevPosNegPeakAvg;
                            rightDevMidPeak = m_Bebop.rightDevPosNegPeakAvg;
                            pilotDevMidPeak = m_Bebop.pilotDevPosNegPeakAvg;
                            RDSDevMidPeak = m_Bebop.RDSDevPosNegPeakAvg;
                            break;
                        case 3: // RMS
                            MPXDevRMS   = m_Bebop.MPXDevRMS;
                            monoDevRMS  = m_Bebop.monoDevRMS;
                            stereoDevRMS= m_Bebop.stereoDevRMS;
                            leftDevRMS  = m_Bebop.leftDevRMS;
                            rightDevRMS = m_Bebop.rightDevRMS;
                            pilotDevRMS = m_Bebop.pilotDevRMS;
                            RDSDevRMS = m_Bebop.RDSDevRMS;
                            break;
                    }
                }
            }

            // Covers Bebop execution and the copying of its results.
            if (m_profiling)
            {
                m_stopWatch.Stop();
                AddProfileEntry(Section.BebopExecute);
            }


            // main waveform with resampling
            ArraySegmentEx<float> src = m_Bebop.DemodulatedWaveform;
            // Mono mode uses Bebop's demodulated waveform; stereo mode uses the MPX signal as the
            // source of the main traces.
            if (this.enableFMStereo)
                src = m_Bebop.MPXV;

            if (!this.enableFMStereo)
            {
                // The post-demod interval is updated only for a positive span filter rate, so a
                // zero rate keeps the previous value.
                if (m_Bebop.spanFilterSamplingRate > Double.Epsilon)
                    this.SampleInterval_PostDemod = 1.0 / m_Bebop.spanFilterSamplingRate;
                // The raw demodulated and aligned IQ outputs are exposed only in mono mode.
                this.DemodRawDataSegment = m_Bebop.RawDemodulatedWaveform;
                this.AlignedIqDataSegment = m_Bebop.AlignedModulatedWaveform;
            }

            // May rewrite src in place. When the single-pass path stabilizes on a free trigger,
            // GetStabilizedWaveformStart interpolates the samples by a fraction of a sample, so
            // the AF spectrum that follows sees the shifted data.
            GenerateDemodWaveform(src);

            if (m_profiling)
            {
                m_stopWatch.Stop();
                AddProfileEntry(Section.DemodWaveform);
            }
            // Compute AF spectrum, same as was done to the main waveform.
            GenerateAFSpectrum(src);
            if (m_profiling)
            {
                m_stopWatch.Stop();
                AddProfileEntry(Section.AFSpectrum);
            }
            // Each stereo channel gets a waveform and then a spectrum from its own Bebop output;
            // each waveform call can shift its source in place before the spectrum reads it.
            if (this.enableFMStereo)
            {
                // compute demod waveforms for different signal directions
                GenerateDemodWaveform_Stereo(m_Bebop.monoV, this.MonoWaveform);
                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    AddProfileEntry(Section.MonoDemodWaveform);
                }
                // compute spectrums for demod of different channels
                GenerateAFSpectrum_Stereo(m_Bebop.monoV, this.MonoSpectrum);
                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    AddProfileEntry(Section.MonoSpectrum);
                }

                GenerateDemodWaveform_Stereo(m_Bebop.stereoV, this.StereoWaveform);
                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    AddProfileEntry(Section.StereoDemodWaveform);
                }
                GenerateAFSpectrum_Stereo(m_Bebop.stereoV, this.StereoSpectrum);
                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    AddProfileEntry(Section.StereoSpectrum);
                }

                GenerateDemodWaveform_Stereo(m_Bebop.leftV, this.LWaveform);
                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    AddProfileEntry(Section.LDemodWaveform);
                }
                GenerateAFSpectrum_Stereo(m_Bebop.leftV, this.LSpectrum);
                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    AddProfileEntry(Section.LSpectrum);
                }

                GenerateDemodWaveform_Stereo(m_Bebop.rightV, this.RWaveform);
                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    AddProfileEntry(Section.RDemodWaveform);
                }
                GenerateAFSpectrum_Stereo(m_Bebop.rightV, this.RSpectrum);
                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    AddProfileEntry(Section.RSpectrum);
                }

                // The RDS message and block counts are refreshed only when RDS is detected and
                // group-synced; otherwise they keep their previous values.
                if (this.RDSDetected && this.RDSGroupSyncFlag)
                {
                    this.ChangeBool2Float(m_Bebop.RDSMsgBV, this.RDSMsgV);
                    this.RDSErrBlockCount = m_Bebop.RDSErrBlockCount;
                    this.RDSTotalBlockCount = m_Bebop.RDSTotalBlockCount;
                }
            }

            if (m_profiling)
            {
                m_stopWatch.Stop();
            }

            // Raised after every trace is written, so listeners see a complete set of results.
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the RF spectrum trace when DoRFSpectrum is on. m_resamplerSpec is first reloaded
        /// from m_origSpec, since the previous pass's resampling changed it, and the FFT sweep is
        /// set up on the directive spec with the single m_rfSpectrum trace. The result's Y values
        /// are copied into RFSpectrum, which is resized to the trace length.
        /// </summary>
        private void GenerateRFSpectrum()
        {
            if (!DoRFSpectrum)
                return;

            m_traces[0] = m_rfSpectrum;
            // Reloads the bucket and bin fields that the previous pass's waveform and AF steps
            // overwrote.
            CopySpecSettings(m_origSpec, m_resamplerSpec);
            m_fftSweep.Setup(m_fftDirective.Spec, m_traces);
            // Execute it

            if (this.enableFMStereo)
            {
                // Stereo mode analyses the whole acquisition, because no margin-trimmed segment is
                // filled in that mode.
                int count = m_iqAcqDataSegment.Length;
                float[] data = m_iqAcqDataSegment.InnerArray();
                int offset = m_iqAcqDataSegment.InnerLowerBound;
                // wit enableFMStereo on, demod is done in main MAC process so using RAW(before demod) IQ data here 
                m_fftSweep.Execute(data, offset, count, 1, 1, double.MinValue);
            }
            else
            {
                // Mono mode skips the settling margin and analyses only the trimmed samples.
                int count = m_iqAcqTruncatedDataSegment.Length;
                float[] data = m_iqAcqTruncatedDataSegment.InnerArray();
                int offset = m_iqAcqTruncatedDataSegment.InnerLowerBound;
                // with enableFMStereo off, demodo is done in Bebop, IQ data here is after IFspan filer so using truncated IQ data
                m_fftSweep.Execute(data, offset, count, 1, 1, double.MinValue);
            }

            // RFSpectrum takes whatever length the sweep produced.
            int specLength = m_rfSpectrum.Y.Length;
            this.RFSpectrum.Resize(specLength);
            RFSpectrum.CopyFrom(m_rfSpectrum.Y);
        }

        /// <summary>
        /// Fills Waveform with WaveformPoints samples of source spanning WaveformSweepTime from
        /// WaveformOffsetTime. With RemoveTiggerJitter and an external trigger it resamples twice:
        /// first onto a 0.1 ns grid in HighResoltionWaveform, then from the grid point where the
        /// trigger interpolator time puts the trigger, so sub-sample trigger jitter drops out. If
        /// that path is off, does not fit or fails its checks, one resampling from a stabilized
        /// start is used. m_afWaveStart and m_afWaveStop record the range of the last step.
        /// </summary>
        private void GenerateDemodWaveform(ArraySegmentEx<float> source)
        {
            if (!DoWaveform)
                return;

            // Defaults to the single-pass path; only a successful entry into the trigger-jitter
            // path clears it.
            m_doResampleOnce = true;

            // WaveformPoints must fit the capacity PrepareResources gave Waveform: 1,000,001
            // points in mono mode, 1001 in stereo mode.
            if (Waveform.Length != WaveformPoints)
                Waveform.Resize(WaveformPoints);

            int destLower = Waveform.InnerLowerBound;
            int destLen = Waveform.Length;
            // No demodulated data: every point becomes InvalidWaveformValue, and the range fields
            // keep their previous values.
            if (source.Length == 0)
            {
                for (int i = 0; i < destLen; ++i)
                    Waveform.InnerArray()[destLower + i] = InvalidWaveformValue;
                return;
            }
            if (RemoveTiggerJitter)
            {
                if (TriggerSource == PhysicsEnums.TriggerSource.ExtFront || TriggerSource == PhysicsEnums.TriggerSource.ExtRear)
                {
                    // Largest trigger interpolator offset the IF path supports, in samples; 2
                    // unless the platform lists another value.
                    double StepSoTrigDelayIsWholeSweepTime = this.GetMaxTriggerInterpolatorInSamples(); // This is the max trigger interpolator
                    double preSampleIntvl = m_IQAcqHandler.SampleInterval;

                    // The measured offset must lie inside that many acquisition samples, for
                    // example 2 × 1 µs = 2 µs. An offset of 1.5 µs proceeds; one of 3 µs is
                    // reported and falls back to the single pass.
                    if (preSampleIntvl * StepSoTrigDelayIsWholeSweepTime > Math.Abs(m_IQAcqHandler.TriggerInterpolatorTime))
                    {
                        // Grid spacing of the intermediate waveform in seconds, that is 0.1 ns.
                        double desiredYAxisResolution = 1.0E-10;

                        // Determine range for result buffer
                        double maxHighResWaveformLength = (WaveformSweepTime + preSampleIntvl * StepSoTrigDelayIsWholeSweepTime * 2) / desiredYAxisResolution;
                        // Grid points for the sweep plus the allowed offset on both sides. A 100
                        // µs sweep with a 2 µs window needs 104 µs / 0.1 ns plus one, about
                        // 1,040,001 points, within the 2,000,000 limit; a 2 ms sweep would need
                        // about 20 million and falls back.
                        int maxHighResLengthIntPts = (int)(Math.Ceiling(maxHighResWaveformLength) + 1);

                        // determine source data span length
                        double preSpanInPoints = (WaveformSweepTime + preSampleIntvl * StepSoTrigDelayIsWholeSweepTime * 2) * m_newSampleRate;
                        // The same duration in demodulated samples: 104 µs at 1 MHz gives
                        // ceil(104) + 1 = 105.
                        int preSpanInIntPoints = (int)Math.Ceiling(preSpanInPoints) + 1;
                        // Waveform offset in demodulated samples, rounded up; it becomes the first
                        // source sample copied.
                        double preOffsetInPoints = WaveformOffsetTime * m_newSampleRate;
                        int preOffsetInIntPoints = (int)Math.Ceiling(preOffsetInPoints);


                        // we are working from the bottom of the memory im this case with result buffer						
                        if (maxHighResLengthIntPts <= UpperSampleBufSize
                            && preSpanInIntPoints < source.Length &&
                            preOffsetInIntPoints < source.Length)
                        {
                            // From here on Waveform is filled by this path, so the single pass at
                            // the end is skipped.
                            m_doResampleOnce = false;

                            // AF wave start and end
                            m_afWaveStart = preOffsetInIntPoints; // start point of DemodWaveform
                            // The stop never passes the last source sample.
                            m_afWaveStop = Math.Min(preSpanInIntPoints + preOffsetInIntPoints, source.Length - 1);

                            // Fraction of the needed span that exists after the offset. Below 1 it
                            // flags InsufficientMemory and shrinks the bucket count, so only the
                            // covered part of the grid is filled.
                            float ratio = (float)(source.Length - 1 - preOffsetInIntPoints) / (float)preSpanInIntPoints;
                            ratio = Math.Min(1.0f, ratio);
                            if (ratio < 1.0f)
                                SetValidity(Validity.InsufficientMemory);

                            // Source samples in the range, both ends included.
                            int limit = (m_afWaveStop - m_afWaveStart + 1);

                            double[] tmpArray = HighResoltionWaveform.InnerArray();
                            int arrayLower = HighResoltionWaveform.InnerLowerBound;
                            // The grid buffer is sized for the full span plus margins before it is
                            // filled.
                            HighResoltionWaveform.Resize(maxHighResLengthIntPts);


                            // This is to have one more well behaved sample on the right.
                            int limitPlus = limit + 1;
                            // Resampling needs at least two source points; otherwise the whole
                            // grid is zeroed.
                            if (limit > 1)
                            {
                                m_resamplerSegment.Resize(limitPlus);
                                for (int i = 0; i < limitPlus; ++i)
                                {
                                    m_resamplerSegment[i] = source[i + m_afWaveStart];
                                }

                                // Grid points the available data covers: all 1,040,001 in the
                                // example when the ratio is 1.0.
                                int actualBuckets = (int)(Math.Floor(maxHighResLengthIntPts * ratio));
                                // Resampler setup

                                m_resamplerSpec.ilower = 0; // relative to device rate
                                // The resampler bounds are sample indexes into m_resamplerSegment,
                                // with the midpoint halfway between them.
                                m_resamplerSpec.iupper = limit; // relative to device rate
                                m_resamplerSpec.imid = (double)limit / 2.0; // relative to device rate
                                m_resamplerSpec.fftLength = limitPlus; // internal number of points
                                m_resamplerSpec.bucketsPerFft = m_resamplerSpec.nbuckets = actualBuckets;
                                // Source samples per grid point, for example 104 / 1,040,001, so
                                // each source sample spreads over many grid points.
                                m_resamplerSpec.binsPerBucket = preSpanInPoints / actualBuckets;
                                // Every waveform resampling step uses the channel bandwidth as the
                                // resampler bandwidth.
                                m_resamplerSpec.rbw = ChannelBW;
                                m_resampler.NewSweepSetup(m_resamplerSpec);

                                // Go 

                                m_resampler.Interpolate(m_resamplerSegment, tmpArray, actualBuckets, Detector.Neg_Peak, 1, AverageType.VideoPower, arrayLower);
                                // zero the rest
                                for (int i = actualBuckets + 1; i < HighResoltionWaveform.Length; ++i)
                                {
                                    // Grid points past the covered part are zeroed.
                                    tmpArray[arrayLower + i] = 0;
                                }
                            }
                            else
                            {
                                // zero the rest
                                for (int i = 0; i < HighResoltionWaveform.Length; ++i)
                                {
                                    tmpArray[arrayLower + i] = 0;
                                }
                            }

                            // Time from the start of the grid to the trigger point: the allowed
                            // window plus the signed interpolator offset. A 2 µs window with a
                            // -0.5 µs offset gives 1.5 µs, that is 15,000 grid points.
                            double interpolatedWaveformLength = StepSoTrigDelayIsWholeSweepTime * preSampleIntvl + m_IQAcqHandler.TriggerInterpolatorTime;

                            double newMaxHighResWaveformLength = interpolatedWaveformLength / desiredYAxisResolution;
                            int newMaxHighResLengthIntPts = (int)(Math.Ceiling(newMaxHighResWaveformLength));
                            // Sweep time on the grid: 100 µs becomes 1,000,000 points.
                            double newStepSoTrigDelayIsWholeSweepTime = WaveformSweepTime / desiredYAxisResolution;
                            int newStepSoTrigDelayIsWholeSweepTimeInt = (int)(Math.Ceiling(newStepSoTrigDelayIsWholeSweepTime));
                            // End of the trigger-aligned window on the grid: 15,000 + 1 +
                            // 1,000,000 = 1,015,001 in the example.
                            int NewResultBufferEndOffset = newMaxHighResLengthIntPts + 1 + newStepSoTrigDelayIsWholeSweepTimeInt;
                            // If the aligned window runs past the grid, the offset is dropped and
                            // the window starts at the beginning of the grid.
                            if (NewResultBufferEndOffset > HighResoltionWaveform.Length)
                            {
                                // eliminate whole trigger delay
                                newMaxHighResLengthIntPts = 0;
                                NewResultBufferEndOffset = newMaxHighResLengthIntPts + newStepSoTrigDelayIsWholeSweepTimeInt;
                            }

                            // adjust range to have the full result buffer resampled
                            m_afWaveStop = Math.Min(NewResultBufferEndOffset, HighResoltionWaveform.Length - 1);
                            // Part of the aligned window the grid holds; below 1 it flags
                            // InsufficientMemory and reduces the bucket count.
                            ratio = (float)HighResoltionWaveform.Length / (float)NewResultBufferEndOffset;
                            ratio = Math.Min(1.0f, ratio);
                            if (ratio < 1.0f)
                                SetValidity(Validity.InsufficientMemory);
                            // Grid points from the trigger point to the window end, plus one extra
                            // for the resampler.
                            limit = (m_afWaveStop - newMaxHighResLengthIntPts + 1);
                            limitPlus = limit + 1; // add one to have a proper range
                            // The copy must fit the resampler buffer; if it does not, it is cut to
                            // one below capacity and flagged.
                            if (limitPlus > m_resamplerSegment.MaxLength)
                            {
                                SetValidity(Validity.InsufficientMemory);
                                limitPlus = m_resamplerSegment.MaxLength - 1;
                            }

                            // The second resampling needs more than two points; otherwise Waveform
                            // is filled with the invalid value.
                            if (limitPlus > 2)
                            {
                                m_resamplerSegment.Resize(limitPlus);
                                for (int i = 0; i < limitPlus; ++i)
                                {
                                    // Copies the grid starting at the trigger point, narrowed to
                                    // float for the resampler.
                                    m_resamplerSegment[i] = (float)tmpArray[arrayLower + newMaxHighResLengthIntPts + i];
                                }

                                double[] destData = this.Waveform.InnerArray();
                                int destLower2 = this.Waveform.InnerLowerBound;
                                // Output points covered, scaled from Waveform's length by the
                                // ratio.
                                int actualBuckets = (int)(Math.Floor(this.Waveform.Length * ratio));

                                // Resampler setup

                                m_resamplerSpec.ilower = 0; // relative to device rate
                                m_resamplerSpec.iupper = limit; // relative to device rate
                                m_resamplerSpec.imid = (double)limit / 2.0; // relative to device rate
                                m_resamplerSpec.fftLength = limitPlus; // internal number of points
                                m_resamplerSpec.bucketsPerFft = m_resamplerSpec.nbuckets = actualBuckets;
                                // Grid points per output point: 1,000,000 / 1001, about 999, for a
                                // 100 µs sweep shown in 1001 points.
                                m_resamplerSpec.binsPerBucket = newStepSoTrigDelayIsWholeSweepTime / actualBuckets;
                                m_resamplerSpec.rbw = ChannelBW;
                                m_resampler.NewSweepSetup(m_resamplerSpec);

                                // Go 

                                m_resampler.Interpolate(m_resamplerSegment, destData, actualBuckets, Detector.Neg_Peak, 1, AverageType.VideoPower, destLower2);

                                // zero the rest
                                for (int i = actualBuckets + 1; i < Waveform.Length; ++i)
                                {
                                    // Uncovered output points get InvalidWaveformValue.
                                    Waveform[i] = InvalidWaveformValue;
                                }
                            }
                            else
                            {
                                // zero the rest
                                for (int i = 0; i < Waveform.Length; ++i)
                                {
                                    Waveform[i] = InvalidWaveformValue;
                                }
                            }
                        }
                        else
                        {
                            // Most likely memory exceptions, do the old calculation on the wrong position.
                            m_doResampleOnce = true;
                            Trace.WriteLineIf(m_debug.TraceError, "Exception in ", m_name);
                            // The failure is logged and published, and the single pass still
                            // produces a waveform, without trigger alignment.
                            MessageLogger.Instance.PublishException(new ApplicationException("Cannot resample the demod waveform to " + desiredYAxisResolution.ToString() + "Current sample rate is " + m_newSampleRate.ToString() + "Current trigger jitter is " + m_IQAcqHandler.TriggerInterpolatorTime.ToString()));
                        }
                    }
                    else
                    {
                        // Most likely memory exceptions, do the old calculation on the wrong position.
                        m_doResampleOnce = true;
                        Trace.WriteLineIf(m_debug.TraceError, "Exception in ", m_name);
                        // Offset beyond the supported window: it is reported with the offset and
                        // sample interval, then the single pass runs.
                        MessageLogger.Instance.PublishException(new ApplicationException("TriggerInterpolatorTime is out of range! " + TriggerInterpolatorTime.ToString() + " / (" + SampleInterval.ToString() + " * " + StepSoTrigDelayIsWholeSweepTime.ToString() + ")"));
                    }
                }

            }

            if (m_doResampleOnce)
            {
                // Start one sample before the stabilized crossing, but never below zero; without
                // stabilization this is 0 - 1, clamped to 0.
                m_afWaveStart = GetStabilizedWaveformStart(source) - 1; // subtract one to have something back
                if (m_afWaveStart < 1)
                {
                    m_afWaveStart = 0;
                }

                // Offset time in demodulated samples, rounded up: 1 ms at 89,400 Hz is 89.4, so
                // 90.
                double offsetInSamples = this.WaveformOffsetTime * m_newSampleRate;
                int offsetInIntSamples = (int)(Math.Ceiling(offsetInSamples));
                m_afWaveStart += offsetInIntSamples;

                // An offset at or past the last sample leaves nothing to show, and the waveform is
                // zeroed.
                if (offsetInIntSamples < source.Length - 1)
                {
                    double spanInSamples = WaveformSweepTime * m_newSampleRate;
                    int spanInInt = (int)(Math.Ceiling(spanInSamples));
                    // Window end with one extra sample: a start of 90, plus 1, plus a 2 ms span at
                    // 89,400 Hz (179 samples) gives 270.
                    int end = m_afWaveStart + 1 + spanInInt; // for safety give one more sample
                    // If the window runs off the data, the stabilization shift is given up and the
                    // start falls back to the offset plus one.
                    if (end >= source.Length)
                    {
                        // need to go back
                        m_afWaveStart = offsetInIntSamples + 1; // skip zero-th point
                        end = m_afWaveStart + spanInInt;
                    }
                    // The stop is clamped to the last sample.
                    m_afWaveStop = Math.Min(end, source.Length - 1);
                    // Share of the window the data covers. With 1000 samples and a window ending
                    // at 1200, the ratio is 999/1200 ≈ 0.83, so 833 of 1001 output points are
                    // filled and InsufficientMemory is flagged.
                    float ratio = (float)(source.Length - 1) / (float)end;
                    ratio = Math.Min(1.0f, ratio);
                    if (ratio < 1.0f)
                        SetValidity(Validity.InsufficientMemory);

                    // Samples in the window, both ends included; one more is copied so the
                    // resampler has a sample past the right edge.
                    int limit = (m_afWaveStop - m_afWaveStart + 1);
                    // This is to have one more well behaved sample on the right.
                    int limitPlus = limit + 1;

                    m_resamplerSegment.Resize(limitPlus);
                    for (int i = 0; i < limitPlus; ++i)
                    {
                        m_resamplerSegment[i] = source[i + m_afWaveStart];
                    }

                    double[] destData = this.Waveform.InnerArray();
                    int destLower2 = this.Waveform.InnerLowerBound;
                    // Output points the covered part maps to.
                    int actualBuckets = (int)(Math.Floor(this.Waveform.Length * ratio));

                    // Resampler setup

                    m_resamplerSpec.ilower = 0; // relative to device rate
                    m_resamplerSpec.iupper = limit; // relative to device rate
                    m_resamplerSpec.imid = (double)limit / 2.0; // relative to device rate
                    m_resamplerSpec.fftLength = limitPlus; // internal number of points
                    m_resamplerSpec.bucketsPerFft = m_resamplerSpec.nbuckets = actualBuckets;
                    // Demodulated samples per output point: 179 / 1001 ≈ 0.18 in the example.
                    m_resamplerSpec.binsPerBucket = spanInSamples / actualBuckets;
                    m_resamplerSpec.rbw = ChannelBW;
                    m_resampler.NewSweepSetup(m_resamplerSpec);

                    // Go 

                    m_resampler.Interpolate(m_resamplerSegment, destData, actualBuckets, Detector.Neg_Peak, 1, AverageType.VideoPower, destLower2);

                    // zero the rest
                    for (int i = actualBuckets + 1; i < Waveform.Length; ++i)
                    {
                        // Points past the covered part become InvalidWaveformValue.
                        Waveform[i] = InvalidWaveformValue;
                    }
                }
                else
                {
                    // nothing to do...
                    for (int i = 0; i < Waveform.Length; ++i)
                    {
                        // Zero is also the value of InvalidWaveformValue, so this matches the
                        // empty-source case.
                        Waveform[i] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Computes the AF spectrum of the demodulated signal when DoAFSpectrum is on. The first
        /// samples long enough for the requested RBW are Kaiser windowed, zero-padded to a power of
        /// two, transformed and converted to dB. The bins between AFStartFreq and AFStopFreq are
        /// then resampled with a positive-peak detector into AFSpectrum. Points beyond the data or
        /// beyond the channel bandwidth get InvalidAFSpectrumValue. m_resamplerSegment is the FFT
        /// buffer and m_destTmp the staging array.
        /// </summary>
        private void GenerateAFSpectrum(ArraySegmentEx<float> demodWave)
        {
            if (!DoAFSpectrum)
                return;

            // Direct access to the backing array; the indexes that follow are offset by the
            // segment's lower bound.
            float[] sourceData = demodWave.InnerArray();
            int sourceLower = demodWave.InnerLowerBound;

            int destLower = AFSpectrum.InnerLowerBound;
            int destLen = AFSpectrum.Length;

            // if demodWave.Length is zero, we cannot do anything other than returning a zeroed spectrum
            if (demodWave.Length == 0)
            {
                // An empty input yields an all-zero spectrum, not the invalid marker.
                for (int i = 0; i < destLen; ++i)
                    AFSpectrum.InnerArray()[destLower + i] = 0.0;
                return;
            }

            // keep original spectrum to check out invalid value 
            AFSpectrum.CopyTo(m_destTmp);

            // Came here to do window factor adjustment, see the note in gems wiki.
            // Terribly simple binary search here. Iteration at most 12 times, cost of physics call is minuscule.
            double a = 0.9;
            // The loop widens the effective RBW by 10% per pass until the window fits the data.
            // With AFRBW 180 Hz at 89,400 Hz the window is 1.82584 / 180 ≈ 10.14 ms, which is 907
            // samples and an FFT of 1024. If only 800 samples exist, 198 Hz needs 825 samples and
            // 216 Hz needs 756, which fits.
            double rbw, win;
            int limit, actualFftLen;
            do
            {
                a += 0.1;
                rbw = a * AFRBW;
                win = WinShapeFactor / rbw;
                // Window length in samples, rounded up.
                limit = (int)Math.Ceiling(win * m_newSampleRate);
                // FFT length is the next power of two at or above the window: 907 becomes 1024.
                actualFftLen = MinPowerOfTwo(limit);
            } while (limit > demodWave.Length);

            // Any widening beyond the requested RBW is flagged as InsufficientMemory.
            if (a > 1.0) SetValidity(Validity.InsufficientMemory);

            // This is to avoid choked array buffer;
            if (actualFftLen * 2 > m_resamplerSegment.MaxLength)
            {
                // Capped at the smallest power of two at or above a quarter of the buffer
                // capacity, which stays below half of it, so twice the length still fits. The
                // window shrinks to that length and the state is flagged.
                actualFftLen = MinPowerOfTwo(m_resamplerSegment.MaxLength / 4);
                limit = actualFftLen;
                SetValidity(Validity.InsufficientMemory);
            }

            // The buffer holds twice the FFT length; only the first limit entries are filled with
            // signal.
            m_resamplerSegment.Resize(actualFftLen * 2);
            for (int i = 0; i < limit; ++i)
            {
                m_resamplerSegment[i] = sourceData[i + sourceLower];
            }

            // The DSP vector works in place on m_resamplerSegment: limit real samples spaced at
            // the demodulated interval.
            m_dsp.SetData(m_resamplerSegment);
            m_dsp.Points = limit;
            m_dsp.IsComplex = false;
            m_dsp.Delta = 1.0 / m_newSampleRate;

            // Actual window duration after rounding to whole samples. If it differs from the
            // target by more than 0.2%, the Kaiser parameter is adjusted.
            double realWin = limit / m_newSampleRate;
            double scaler = realWin / win;
            // Base Kaiser parameter, multiplied by π when the window is applied.
            double xxx = 3.5;
            if (scaler > 1.002 || scaler < 0.998)
            {
                // Adjust xxx to compensate the narrower windowing
                double correctedWin = WinShapeFactor * scaler;
                // Window mismatch in shape-factor units. Example: a scaler of 1.01 gives a delta
                // of 0.018258; divided by 0.243 that adds 0.0751, so the window uses 3.575π.
                double delta = correctedWin - WinShapeFactor;
                double deltaXxx = delta / 0.243;/*0.243 - 1.0,autocorrelation integral of this window shape*/
                xxx += deltaXxx;
            }

            // Amplitude-corrected Kaiser window over the limit samples.
            m_dsp.Inplace_WindowKaiser(xxx * Math.PI, WindowCorrType.Amptd);
            // zero-pad and execute FFT

            if (actualFftLen != limit)
                m_dsp.Inplace_ZeroPad2(actualFftLen);

            // Forward transform, then ×2 for a one-sided amplitude; the DC bin is halved back
            // right after.
            m_dsp.Inplace_FFT(DirectionType.Forward);
            m_dsp.Inplace_Scale(2.0);
            // We scaled the DC value.. fix that for getting SINAD,SNR,etc. Restore the DC value.
            // It may complicate, as we are using spec arithmetic, to restore. Just restore the value in our array.
            // Watch out for side-effects - chbw/rbw must not be used in subsequent processing. 
            m_resamplerSegment[0] = m_resamplerSegment[0] / 2;

            // Power in dB: 10·log10 of the squared magnitude.
            m_dsp.Inplace_MagnitudeSquared();
            m_dsp.Inplace_Decibels(10.0);

            // figure out the input frequency limits, convert to index
            double nyquist = 0.5 * m_newSampleRate;
            // Frequency to fractional bin index: f / (fs/2) × Points. With 89,400 Hz and Points at
            // 1024, 10 kHz maps to about 229.1.
            double startIndex = AFStartFreq / nyquist * m_dsp.Points;
            double stopIndex = AFStopFreq / nyquist * m_dsp.Points;

            int destLen2 = m_destTmp.Length;
            // One bucket per staged point; the count is shrunk when the stop frequency lies past
            // the transform.
            int actualBuckets = destLen2;

            if (stopIndex > m_dsp.Points)
            {
                // Buckets scale down in proportion to the part of the range that exists: a stop
                // index of 2048 against 1024 points keeps half of them.
                actualBuckets = (int)(actualBuckets * (m_dsp.Points / stopIndex));
                stopIndex = m_dsp.Points;
            }

            // Whole bins spanned by the requested range, rounded up.
            int thisFrequencyFactors = (int)Math.Ceiling(stopIndex - startIndex);

            // resampling
            m_resamplerSpec.ilower = startIndex;
            m_resamplerSpec.iupper = stopIndex;
            m_resamplerSpec.imid = (startIndex + stopIndex) / 2.0;
            m_resamplerSpec.fftLength = m_dsp.Points;
            m_resamplerSpec.bucketsPerFft = m_resamplerSpec.nbuckets = actualBuckets;
            // Bins per bucket counts the intervals between buckets, hence actualBuckets - 1.
            m_resamplerSpec.binsPerBucket = (double)thisFrequencyFactors / (double)(actualBuckets - 1);
            m_resamplerSpec.rbw = AFRBW;
            // Frequency width of one FFT bin; the span is that width times the bins covered.
            m_resamplerSpec.binWidth = m_newSampleRate / actualFftLen;
            m_resamplerSpec.span = m_resamplerSpec.binWidth * thisFrequencyFactors;
            m_resampler.NewSweepSetup(m_resamplerSpec);
            // Positive-peak detection writes actualBuckets points into m_destTmp from index 0.
            m_resampler.Interpolate(m_resamplerSegment, m_destTmp, actualBuckets, Detector.Pos_Peak, 1, AverageType.VideoPower, 0);
            // Last bin inside the channel bandwidth, at least 1: 1024 × 30,000 / 89,400 ≈ 343. If
            // the stop index exceeds it, the buckets are cut in proportion and the result is
            // flagged BWLimited.
            int valid = Math.Max((int)(m_dsp.Points * ChannelBW / m_newSampleRate), 1);
            if (stopIndex > valid)
            {
                actualBuckets = (int)(actualBuckets * (valid / stopIndex));
                SetValidity(Validity.BWLimited);
            }

            // set invalid data after (RBW+ChannelBW+10%)

            for (int i = actualBuckets; i < destLen2; ++i)
            {
                // Every point past the valid buckets is marked invalid (-1000).
                m_destTmp[i] = InvalidAFSpectrumValue;
            }

            // The staged result replaces AFSpectrum's contents.
            AFSpectrum.CopyFrom(m_destTmp);
        }

        /// <summary>
        /// Returns the largest trigger interpolator offset, in samples, for the IF path in use. It
        /// starts at 2 and takes the value from the capability table of the first IF whose
        /// availability flag is set and whose type matches the acquisition's IF type; a table
        /// without the key leaves 2. For the narrow IF the DIFB25M table is checked before the
        /// DIFB10M table.
        /// </summary>
        private double GetMaxTriggerInterpolatorInSamples()
        {
            double spl = 2.0;
            var ifbw = m_IQAcqHandler.ActualIFBw;
            PhysicsEnums.IFTypes iftype = m_IQAcqHandler.IFType;
            if ((bool)(PlatformDatabase["WBDIFAvailable"])
                && iftype == PhysicsEnums.IFTypes.Wide)
            {
                //If the instrument has a WBDIF and we are using it...
                if (((Hashtable)PlatformDatabase["WBDIFCapabilities"]).ContainsKey("MaxTriggerInterpolatorInSamples"))
                    spl = (double)((Hashtable)PlatformDatabase["WBDIFCapabilities"])["MaxTriggerInterpolatorInSamples"];
            }
            else if ((bool)(PlatformDatabase["DIFB40MAvailable"])
                && iftype == PhysicsEnums.IFTypes.Medium)
            {
                //If the instrument has a Medium BW IF and we are using it...
                if (((Hashtable)PlatformDatabase["DIFB40MCapabilities"]).ContainsKey("MaxTriggerInterpolatorInSamples"))
                    spl = (double)((Hashtable)PlatformDatabase["DIFB40MCapabilities"])["MaxTriggerInterpolatorInSamples"];
            }
            else if ((bool)(PlatformDatabase["DIFB25MAvailable"])
                && iftype == PhysicsEnums.IFTypes.Narrow)
            {
                //If the instrument has a Medium BW IF and we are using it...
                if (((Hashtable)PlatformDatabase["DIFB25MCapabilities"]).ContainsKey("MaxTriggerInterpolatorInSamples"))
                    spl = (double)((Hashtable)PlatformDatabase["DIFB25MCapabilities"])["MaxTriggerInterpolatorInSamples"];
            }
            else if ((bool)(PlatformDatabase["DIFB10MAvailable"])
                && iftype == PhysicsEnums.IFTypes.Narrow)
            {
                if (((Hashtable)PlatformDatabase["DIFB10MCapabilities"]).ContainsKey("MaxTriggerInterpolatorInSamples"))
                    spl = (double)((Hashtable)PlatformDatabase["DIFB10MCapabilities"])["MaxTriggerInterpolatorInSamples"];
            }
            return spl;

        }

        /// <summary>
        /// Finds where the waveform first rises through its midpoint and shifts the samples so that
        /// point lands on a sample. It scans the first half for the minimum and maximum, then
        /// searches from index 1 for an upward midpoint crossing whose next sample rises further.
        /// It interpolates the whole source in place by the crossing fraction and returns the index
        /// before the crossing. If no crossing is found, the index ends at half the length.
        /// </summary>
        private int GetStabilizedWaveformStart(ArraySegmentEx<float> source)
        {
            // Any trigger other than Free, or stabilization off, returns 0 and leaves the samples
            // untouched.
            if (!StabilizeWaveform || TriggerSource != PhysicsEnums.TriggerSource.Free)
                return 0;

            // The search range is the first half of the samples.
            int limit = source.Length / 2;
            float mn = float.MaxValue, mx = float.MinValue;
            for (int i = 0; i < limit; ++i)
            {
                float x = source[i];
                if (x > mx)
                    mx = x;
                if (x < mn)
                    mn = x;
            }
            // Midpoint between the extremes of the searched half.
            float mid = (mx + mn) / 2;

            float prev = source[1];
            int crossingIndex = 1;
            for (; crossingIndex < limit; ++crossingIndex)
            {
                float val = source[crossingIndex];
                // Crossing test: the previous sample is below mid, the current one above it, and
                // the next one higher still, which rejects a crossing that does not keep rising.
                if (prev < mid && val > mid && crossingIndex < limit - 1 && source[crossingIndex + 1] > val)
                    break;
                prev = val;
            }

            // interpolate to try to align first value to zero
            // we are safe here because crossingIndex starts from 1

            float fulldelta = source[crossingIndex] - source[crossingIndex - 1];
            // Fractions of the crossing step below and above mid.
            float lfrac = mid - source[crossingIndex - 1];
            float rfrac = source[crossingIndex] - mid;

            for (int i = 0; i < source.Length - 1; ++i)
            {
                // Linear interpolation toward the next sample. With mid 0 and samples -0.2 then
                // 0.6 at the crossing, the weights are 0.75 and 0.25, so the new value at the
                // earlier index is 0.75×-0.2 + 0.25×0.6 = 0, exactly the midpoint. The last sample
                // is not rewritten.
                source[i] = rfrac * source[i] / fulldelta + lfrac * source[i + 1] / fulldelta;
            }

            // Index of the sample that now sits at the midpoint; callers subtract one more.
            return crossingIndex - 1;
        }

        /// <summary>
        /// Smallest power of two not below target, with 2 as the minimum: 907 gives 1024, 1024
        /// gives 1024 and 0 gives 2.
        /// </summary>
        private static int MinPowerOfTwo(int target)
        {
            int temp = 2;
            while (temp < target)
                temp <<= 1;
            return temp;
        }
        /// <summary>
        /// Copies the ten bucket and bin fields used by the resampler and sweep; other fields of
        /// dest are left as they are.
        /// </summary>
        private static void CopySpecSettings(FftSweepSpec source, FftSweepSpec dest)
        {
            dest.ilower = source.ilower;
            dest.iupper = source.iupper;
            dest.imid = source.imid;
            dest.fftLength = source.fftLength;
            dest.bucketsPerFft = source.bucketsPerFft;
            dest.binsPerBucket = source.binsPerBucket;
            dest.rbw = source.rbw;
            dest.nbuckets = source.nbuckets;
            dest.span = source.span;
            dest.binWidth = source.binWidth;
        }

        /// <summary>
        /// Stereo counterpart of the single-pass waveform step for one channel. It stabilizes the
        /// start, resamples WaveformSweepTime of src into m_destTmp with a negative-peak detector
        /// and copies the result into destArraySegment. Unlike the main waveform it takes no
        /// WaveformOffsetTime, never starts before sample 1, fills uncovered points with 0 and
        /// always produces m_destTmp's 1001 points.
        /// </summary>
        private void GenerateDemodWaveform_Stereo(ArraySegmentEx<float> src, ArraySegmentEx<double> destArraySegment)
        {
            if (!DoWaveform)
                return;

            int destLen = destArraySegment.Length;
            if (src.Length == 0)
            {
                // Empty channel: every point becomes InvalidWaveformValue.
                for (int i = 0; i < destLen; ++i)
                    destArraySegment[i] = InvalidWaveformValue;
                return;
            }
            // keep original
            destArraySegment.CopyTo(m_destTmp);

            // Start one sample before the stabilized crossing, but at least at sample 1.
            m_afWaveStart = GetStabilizedWaveformStart(src) - 1; // subtract one to have something back
            if (m_afWaveStart < 1)
            {
                m_afWaveStart = 1; // skip zero-th point
            }

            double spanInSamples = WaveformSweepTime * m_newSampleRate;
            int spanInInt = (int)(Math.Ceiling(spanInSamples));
            // One sample of margin past the span: start 1, plus 1, plus 179 samples gives 181.
            int end = m_afWaveStart + 1 + spanInInt; // for safety give one more sample
            // If the window runs off the data, the start goes back to sample 1.
            if (end >= src.Length)
            {
                // need to go back
                m_afWaveStart = 1; // skip zero-th point
                end = m_afWaveStart + spanInInt;
            }
            m_afWaveStop = Math.Min(end, src.Length - 1);
            // Covered fraction of the window; below 1 it flags InsufficientMemory and fewer
            // buckets are filled.
            float ratio = (float)(src.Length - 1) / (float)end;
            ratio = Math.Min(1.0f, ratio);
            if (ratio < 1.0f)
                SetValidity(Validity.InsufficientMemory);

            int limit = (m_afWaveStop - m_afWaveStart + 1);
            // This is to have one more well behaved sample on the right.
            int limitPlus = limit + 1;

            m_resamplerSegment.Resize(limitPlus);
            for (int i = 0; i < limitPlus; ++i)
            {
                m_resamplerSegment[i] = src[i + m_afWaveStart];
            }

            // Buckets come from m_destTmp's length, ResultTraceSize, not from destArraySegment's
            // length.
            int actualBuckets = (int)(Math.Floor(m_destTmp.Length * ratio));

            // Resampler setup

            m_resamplerSpec.ilower = 0; // relative to device rate
            m_resamplerSpec.iupper = limit; // relative to device rate
            m_resamplerSpec.imid = (double)limit / 2.0; // relative to device rate
            m_resamplerSpec.fftLength = limitPlus; // internal number of points
            m_resamplerSpec.bucketsPerFft = m_resamplerSpec.nbuckets = actualBuckets;
            m_resamplerSpec.binsPerBucket = spanInSamples / actualBuckets;
            m_resamplerSpec.rbw = ChannelBW;
            m_resampler.NewSweepSetup(m_resamplerSpec);

            // Go 

            m_resampler.Interpolate(m_resamplerSegment, m_destTmp, actualBuckets, Detector.Neg_Peak, 1, AverageType.VideoPower, 0);

            // zero the rest
            for (int i = actualBuckets + 1; i < m_destTmp.Length; ++i)
            {
                // Uncovered points become 0.
                m_destTmp[i] = 0;
            }
            // Copies the staged 1001 points into the channel trace.
            destArraySegment.CopyFrom(m_destTmp);
        }

        /// <summary>
        /// Stereo counterpart of the AF spectrum step for one channel. It uses the same RBW search,
        /// window correction and FFT, then resamples bins up to half the channel bandwidth into
        /// m_destTmp and copies them to destArraySegment. The DC bin is not halved, and a stop
        /// frequency past ChannelBW/2 is cut and flagged BWLimited.
        /// </summary>
        private void GenerateAFSpectrum_Stereo(ArraySegmentEx<float> demodWave, ArraySegmentEx<double> destArraySegment)
        {
            if (!DoAFSpectrum)
                return;

            float[] sourceData = demodWave.InnerArray();
            int sourceLower = demodWave.InnerLowerBound;

            int destLen = destArraySegment.Length;

            // if demodWave.Length is zero, we cannot do anything other than returning a zeroed spectrum
            if (demodWave.Length == 0)
            {
                // An empty channel gives all zeros.
                for (int i = 0; i < destLen; ++i)
                    destArraySegment[i] = 0.0;
                return;
            }

            // keep original spectrum to check out invalid value 
            destArraySegment.CopyTo(m_destTmp);

            // Came here to do window factor adjustment, see the note in gems wiki.
            // Terribly simple binary search here. Iteration at most 12 times, cost of physics call is minuscule.
            double a = 0.9;
            double rbw, win;
            int limit, actualFftLen;
            do
            {
                a += 0.1;
                rbw = a * AFRBW;
                win = WinShapeFactor / rbw;
                limit = (int)Math.Ceiling(win * m_newSampleRate);
                actualFftLen = MinPowerOfTwo(limit);
            } while (limit > demodWave.Length);

            // Any widening beyond the requested RBW is flagged, as in the main spectrum.
            if (a > 1.0) SetValidity(Validity.InsufficientMemory);

            // This is to avoid choked array buffer;
            if (actualFftLen * 2 > m_resamplerSegment.MaxLength)
            {
                actualFftLen = MinPowerOfTwo(m_resamplerSegment.MaxLength / 4);
                limit = actualFftLen;
                // Same capacity cap as the main spectrum.
                SetValidity(Validity.InsufficientMemory);
            }

            m_resamplerSegment.Resize(actualFftLen * 2);
            for (int i = 0; i < limit; ++i)
            {
                m_resamplerSegment[i] = sourceData[i + sourceLower];
            }

            m_dsp.SetData(m_resamplerSegment);
            m_dsp.Points = limit;
            m_dsp.IsComplex = false;
            m_dsp.Delta = 1.0 / m_newSampleRate;

            double realWin = limit / m_newSampleRate;
            double scaler = realWin / win;
            double xxx = 3.5;
            // Same 0.2% window correction as the main spectrum.
            if (scaler > 1.002 || scaler < 0.998)
            {
                // Adjust xxx to compensate the narrower windowing
                double correctedWin = WinShapeFactor * scaler;
                double delta = correctedWin - WinShapeFactor;
                double deltaXxx = delta / 0.243;/*0.243 - 1.0,autocorrelation integral of this window shape*/
                xxx += deltaXxx;
            }

            m_dsp.Inplace_WindowKaiser(xxx * Math.PI, WindowCorrType.Amptd);
            // zero-pad and execute FFT

            if (actualFftLen != limit)
                m_dsp.Inplace_ZeroPad2(actualFftLen);

            m_dsp.Inplace_FFT(DirectionType.Forward);
            // Same ×2 scaling as the main spectrum, but here the DC bin stays doubled.
            m_dsp.Inplace_Scale(2.0);
            m_dsp.Inplace_MagnitudeSquared();
            m_dsp.Inplace_Decibels(10.0);

            // unlike above with videodec > 1 is allowed.
            int pts = m_dsp.Points / 2; // when not-complex, two-sided were set false, so use half.
            // Rescales to a Nyquist of ChannelBW/2 and a proportional point count. The net mapping
            // equals the main spectrum's, f / (fs/2) × Points, but the top index becomes the
            // ChannelBW/2 bin. With fs 400 kHz, ChannelBW 100 kHz and 1024 points, the 512
            // half-points become 256 at 50 kHz, and 10 kHz maps to 51.2.
            double nyquist = 0.25 * m_newSampleRate;
            double modifiedNyquist = nyquist * ChannelBW / ( 2.0 * nyquist );
            pts = Math.Max((int)(pts * modifiedNyquist / nyquist), 1);
            nyquist = modifiedNyquist;
            double startIndex = AFStartFreq / nyquist * pts;
            double stopIndex = AFStopFreq / nyquist * pts;

            int destLen2 = m_destTmp.Length;
            int actualBuckets = destLen2;

            // A stop past that top index trims the buckets in proportion and flags BWLimited.
            if (stopIndex > pts)
            {
                actualBuckets = (int)(actualBuckets * (pts / stopIndex));
                stopIndex = pts;
                SetValidity(Validity.BWLimited);
            }

            int thisFrequencyFactors = (int)Math.Ceiling(stopIndex - startIndex);

            // resampling
            m_resamplerSpec.ilower = startIndex;
            m_resamplerSpec.iupper = stopIndex;
            m_resamplerSpec.imid = (startIndex + stopIndex) / 2.0;
            // fftLength is the reduced point count, not the transform length.
            m_resamplerSpec.fftLength = pts;
            m_resamplerSpec.bucketsPerFft = m_resamplerSpec.nbuckets = actualBuckets;
            // Unlike the main spectrum, bins per bucket divides by actualBuckets.
            m_resamplerSpec.binsPerBucket = (double)thisFrequencyFactors / (double)actualBuckets;
            m_resamplerSpec.rbw = AFRBW;
            m_resampler.NewSweepSetup(m_resamplerSpec);
            m_resampler.Interpolate(m_resamplerSegment, m_destTmp, actualBuckets, Detector.Pos_Peak, 1, AverageType.VideoPower, 0);

            // set invalid data after (RBW+ChannelBW+10%)

            for (int i = actualBuckets; i < destLen2; ++i)
            {
                // Points past the valid buckets are marked invalid (-1000).
                m_destTmp[i] = InvalidAFSpectrumValue;
            }
            destArraySegment.CopyFrom(m_destTmp);
        }

        /// <summary>
        /// Converts Bebop's decoded RDS bits to 1.0/0.0 floats, at most MaxRdsMsgLength of them,
        /// and records the count in RDSMsgVLen; a 5000-bit message keeps its first 4096.
        /// </summary>
        private void ChangeBool2Float(bool[] arrayB, ArraySegmentEx<float> arrayI)
        {
            this.RDSMsgVLen = (arrayB.Length > MaxRdsMsgLength?MaxRdsMsgLength:arrayB.Length);
            if (arrayI.Length != this.RDSMsgVLen)
                arrayI.Resize(this.RDSMsgVLen);

            for (int i = 0; i < this.RDSMsgVLen; ++i)
            {
                arrayI[i] = (arrayB[i] ? 1.0f : 0.0f);
            }
        }

        #endregion // Signal Processing Functions

        #region Enable, Setup

        /// <summary>
        /// Engine enable switch: the base flag, Bebop's own flag and buffer allocation all follow
        /// it. Every assignment prepares or releases resources under m_lock, even when the value
        /// does not change.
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

                // just updating enable flag doesn't turn off MAC engine's Execute function
                // this prevents getting firmware array crash
                if (m_Bebop != null)
                    m_Bebop.Enabled = value;

                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }

        /// <summary>
        /// Sets the flag that Execute and ExecutePostAcqProcess check, then aborts the base task
        /// and Bebop.
        /// </summary>
        protected override void AbortTask()
        {
            m_Aborted = true;
            base.AbortTask();
            if (m_Bebop != null)
                m_Bebop.Abort();
        }

        /// <summary>
        /// Per-setup work. It resets ParameterValidity and Bebop's init warning, then runs the
        /// stereo or mono parameter setup. In mono mode, if Bebop needs settling time, that time is
        /// added as margin: the trigger point moves earlier by it, the acquisition is lengthened,
        /// and the base setup runs again to apply the new time. ExecutePostAcqProcess later skips
        /// the margin samples.
        /// </summary>
        protected override void SetupTask()
        {
            if (m_profiling)
            {
                m_stopWatch.Reset();
                m_stopWatch.Start();
            }

            ParameterValidity = ParamsValidity.Valid;
            m_Bebop.InitWarning = 0;

            if (this.enableFMStereo)
            {
                this.SetupParametersForFMStereo();
            }
            else
            {
                // The margin restarts at zero on every mono setup, so settling time is never added
                // twice.
                m_bebopMarginTime = 0.0;

                // AcquisitionTime will be set to the physics:
                SetupParameters();

                // Example: 2 ms of settling with a 1 ms trigger delay gives a delay of -1 ms;
                // skipping the margin samples later puts the audio data back at the original
                // trigger point.
                if (m_Bebop.SettlingTime > 0)
                {
                    // extend acquisition to have X ms to Bebop process
                    // keep assuming all setup time is enough for X ms

                    m_bebopMarginTime += m_Bebop.SettlingTime;

                    // With trigger delay on, the delay shrinks by the margin.
                    if (TriggerDelayState)
                    {
                        // decrease trigger delay
                        TriggerDelay -= m_bebopMarginTime;
                    }
                    else
                    {
                        // Suspicious case
                        // user can stop setting in this way, but it extremely uncommon case.
                        TriggerDelayState = true;
                        // With trigger delay off, it is switched on at minus the margin, which
                        // changes the user's trigger delay state.
                        TriggerDelay = -m_bebopMarginTime;
                    }

                    // The acquisition is the directive's time plus 5%, plus the margin: 10 ms and
                    // a 2 ms margin give 12.5 ms, which is 12,500 points at 1 MHz.
                    double acqTime = m_fftDirective.Acqtime * 1.05 + m_bebopMarginTime;
                    long totalAcqPoints = (long)(Math.Ceiling(acqTime * m_fftDirective.SampleRate));
                    // Above MAX_ACQ_POINTS the time is cut to what fits, for example 0.36 s at 10
                    // MHz, and the parameters are flagged.
                    if (totalAcqPoints > MAX_ACQ_POINTS) // Limit due to memory allocation
                    {
                        double modifiedAcqTime = MAX_ACQ_POINTS / m_fftDirective.SampleRate;
                        AcquisitionTime = modifiedAcqTime;
                        SetParameterValidity(ParamsValidity.InsufficientMemory);
                    }
                    else
                    {
                        AcquisitionTime = acqTime;
                    }

                    // Second base setup, so the hardware uses the lengthened acquisition.
                    if (!m_simulate)
                        base.SetupTask();
                }
            }
            // The IO settings are marked as applied once setup is done.
            m_IoSettings.Dirty = false;

            if (m_profiling)
            {
                m_stopWatch.Stop();
                AddProfileEntry(Section.Setup);
            }
        }

        /// <summary>
        /// Mono parameter setup. It computes the time the acquisition must cover and has the
        /// directive configure a block IQ acquisition at a rate equal to ChannelBW, capped at
        /// MAX_ACQ_POINTS. It copies the acquisition time, IF type, IF bandwidth and LO mode into
        /// the acquisition variables before the base setup. Then it loads every filter, detector
        /// and signaling setting into Bebop and calls Bebop.Setup last.
        /// </summary>
        private void SetupParameters()
        {
            // Physics IO parameters go out before the directive results overwrite acquisition time
            // and IF values.
            base.SetPhysicsIOParams();

            // Limit cases
            double winfactor = 2.98;

            // Resampling factor should take into account the demod waveform window factor.
            // SA requires roughly 3 resamplings from fft through the waveform.
            // Wavefrom window factor is fixed at 2.7. 

            double channelBW = ChannelBW;
            // Rate of the data after the span filter: 2.98 × 30 kHz = 89,400 Hz.
            double demodSrBWFactor = winfactor * channelBW;
            double mainDataSrBWFactor = channelBW;

            // mainDataSrBWFactor should be X times channelBW
            // here mainDataSrBWFactor equal to ChannelBW, not X times

            double samplingRate = mainDataSrBWFactor;

            // resolution BW to cover waveform and AF spectrum sweep times, plus transients
            double neededRbwForWaveformSweepTime = 2.0 / (WaveformSweepTime * 1.1);
            // AF Spectrum sweep rate

            double neededRbwForSpectrumSweepTime = 2 / AFRBW;

            // Greater of the above

            double neededRbw = Math.Max(neededRbwForSpectrumSweepTime, neededRbwForWaveformSweepTime);

            // extend neededRbw if StabilizeWaveform
            double waveformSweepTimeCompareTarget = WaveformSweepTime * 1.1;
            // Stabilizing on a free trigger doubles the time target; GetStabilizedWaveformStart
            // searches only the first half of the data.
            if (StabilizeWaveform && TriggerSource == PhysicsEnums.TriggerSource.Free)
                waveformSweepTimeCompareTarget = waveformSweepTimeCompareTarget * 2;

            // extend neededRbw if Demodulation Time is more than spec
            double demodulatedTimeCompareTarget = Math.Max(waveformSweepTimeCompareTarget, DemodTime);


            // Value passed to Configure: the larger of 2/AFRBW and the waveform time target, which
            // is 1.1 × the sweep time, doubled when stabilizing, or DemodTime if that is longer.
            // AFRBW 180 Hz gives 11.1 ms against 2.2 ms for a 2 ms sweep, so 11.1 ms.
            neededRbw = Math.Max(neededRbwForSpectrumSweepTime, demodulatedTimeCompareTarget);


            // main acquisition
            m_sweepSpec.Span = RFSpectrumSpan;
            // The RF spectrum span and RBW come straight from the user settings.
            m_sweepSpec.ResolutionBW = RFSpectrumRBW;

            m_sweepSpec.VideoBW1 = 50e6; // this only for not to effect the spec sweep.

            // The FFT width covers the wider of the RF span and the channel.
            SpecAnaParameterSetter.SetFftWidth(m_sweepSpec, PlatformDatabase, Math.Max(RFSpectrumSpan, ChannelBW));
            // A new snapshot object for each mono setup.
            m_origSpec = new FftSweepSpec();
            m_fftDirective.Configure(m_sweepSpec, neededRbw, samplingRate);
            // Copies the bucket fields from m_resamplerSpec right after Configure, for
            // GenerateRFSpectrum to restore.
            CopySpecSettings(m_resamplerSpec, m_origSpec);
            // Make sure there's enough room for the analog demod data.
            // Nothing is waiting for the data at this moment, 
            // it is a fatal error if we don't fit in the hardware buffer.

            long totalAcqPoints = (long)(m_fftDirective.Acqtime * m_fftDirective.SampleRate);
            // Points are truncated, not rounded. Over the cap the directive is reconfigured with
            // the longest time that fits, for example 3,600,000 / 10 MHz = 0.36 s.
            if (totalAcqPoints > MAX_ACQ_POINTS) // Limit due to memory allocation
            {
                double modifiedAcqTime = MAX_ACQ_POINTS / m_fftDirective.SampleRate;
                SetParameterValidity(ParamsValidity.InsufficientMemory);
                m_fftDirective.Configure(m_sweepSpec, modifiedAcqTime, samplingRate);
            }

            // The acquisition time used is the one the directive settled on.
            AcquisitionTime = m_fftDirective.Acqtime;
            // The above sets the hardware. 
            // This needs to match the hardware setting

            AcquisitionPoints = 0; // will trigger auto-calc based on AcqTime

            // Copies the directive's IF choice into the acquisition's IF type; an unlisted value
            // leaves IFType unchanged.
            switch (m_fftDirective.SelectedIF)
            {
                case Agilent.Physics.IFTypes.Narrow:
                    IFType = PhysicsEnums.IFTypes.Narrow;
                    break;
                case Agilent.Physics.IFTypes.Medium:
                    IFType = PhysicsEnums.IFTypes.Medium;
                    break;
                case Agilent.Physics.IFTypes.Wide:
                    IFType = PhysicsEnums.IFTypes.Wide;
                    break;
                default:
                    break;
            }

            IFBW = m_fftDirective.IFBW;

            // Hardware sample rate the directive chose; Bebop is given it as its sampling rate.
            double demodSR = m_fftDirective.SampleRate;

            m_phaseNoiseOptAvail = (bool)PlatformDatabase["PhaseNoiseOptAvail"];

            // LO mode mapping runs only with the phase-noise option; otherwise the current
            // m_LOMode is applied.
            if (m_phaseNoiseOptAvail)
            {
                int script;
                if (this.enableFMStereo)
                {
                    script = ((ILoMapping)PlatformDatabase["LOMapping"]).AutoRule_FMStereo(channelBW);
                }
                else
                {
                    script = ((ILoMapping)PlatformDatabase["LOMapping"]).AutoRule_FixTunedIFBW(channelBW);
                }

                // Maps the chosen rule to an LO mode for a time-domain acquisition and converts it
                // to the engine enum.
                m_LOMode = ((ILoMapping)PlatformDatabase["LOMapping"]).Mapping(script, AcquisitionTech.Time, 0.0,
                    double.NaN, PNOMappingTable.SA).ToMacEnum();
            }

            LOMode = m_LOMode;

            // Hardware setup; skipped in simulation.
            if (!m_simulate)
                base.SetupTask();

            // Analyze the user's settings to see if they're usable.

            // If you're fussy you could say the LoHarmonicFreqSelect setting...
            // oscillator frequencies below some min frequency) is out of sepc in the Filter Shape. 
            // Not enough to demod a spectrum; close enough to make a difference.

            m_Bebop.enableFMStereo = this.enableFMStereo;
            // Mediator setup comes before the parameter loads.
            m_Bebop.SetupMediator();
            m_Bebop.flexModulationFormat = ModulationFormat.ToString();
            m_Bebop.lpFilterOn = LowPassFilterState;
            // Bandwidths and frequencies are narrowed to float for Bebop.
            m_Bebop.lpFilterBW = (float)LowPassFilterBW;
            m_Bebop.lpFilterOrder = LowPassFilterOrder;
            m_Bebop.lpFilterPrototype = LowPassFilterType;
            m_Bebop.lpFilterPrewrapFlag = LowPassFilterPreWrapFlag;
            m_Bebop.lpFilterPrewrapFreqInHz = (float)LowPassFilterPreWrapFreq;

            //The CCITT weighting filter overwrites
            //the High Pass filter settings.
            m_Bebop.hpFilterOn = HighPassFilterState;
            m_Bebop.hpFilterBW = (float)HighPassFilterBW;
            m_Bebop.hpFilterOrder = HighPassFilterOrder;
            m_Bebop.hpFilterPrototype = HighPassFilterType;
            m_Bebop.CCITTWeightFilterOn = CCITTWeightFilterState;
            m_Bebop.BandPassFilterType = BandPassFilterType;

            m_Bebop.deEmphasisOn = DeEmphasisState;
            m_Bebop.deEmphasisTao = (float)DeEmphasisTao;
            m_Bebop.samplingRate = demodSR;
            m_Bebop.modulationSignalType = ModulationSignalType;
            m_Bebop.autoCarrierFreq = AutoCarrierFrequency;
            m_Bebop.autoCarrierPhase = AutoCarrierPhase;

            // The span filter is on when the channel is narrower than the actual IF bandwidth. A
            // 30 kHz channel in a 1.5 MHz IF turns it on and sets the demodulated rate to 89,400
            // Hz; otherwise Bebop's output is taken at the hardware rate.
            if (channelBW < m_fftDirective.HadsActualIFBW)
            {
                m_Bebop.spanFilterOn = true;
                m_Bebop.IFSpan = (float)channelBW;
                m_newSampleRate = demodSrBWFactor;
            }
            else
            {
                // This is the "BW correct" scenario
                m_Bebop.spanFilterOn = false;
                m_newSampleRate = demodSR; // this is what the hardware is actually doing.
            }

            // Only Include the first adjacent channel for AM traces. Don't include for other traces.
            if (ModulationFormat == (int)AnalogModulation.AM)
                m_Bebop.AMChannelSpan = (float)channelBW;
            else
                m_Bebop.AMChannelSpan = 0;

            // SINAD bandwidth, signaling and detector choices; detectorMode and detectAllFlag
            // decide which result fields ProcessMainData fills.
            m_Bebop.SINADCalBW = (float)SINADBandwidth;
            m_Bebop.SignalingMode = SignalingMode;
            m_Bebop.SignalingToneFreq = (float)SignalingToneFreq;
            m_Bebop.detectorMode = DetectorMode;
            m_Bebop.detectAllFlag = DetectAllFlag;
            m_Bebop.resultOpt = ResultOpt;

            // samplingRate, spanFilterOn,and IFSpan - can now be determined.
            m_Bebop.Setup();

            // A high-pass init warning means the requested band-pass was not applied, and the
            // parameters are flagged.
            if (m_Bebop.InitWarning == AnalogDemodBebopWarning.ADEM_DSP_HIPASSFILTER_APPLIED)
                SetParameterValidity(ParamsValidity.BandpassFilterNotApplied);

        }
        
        /// <summary>
        /// Stereo parameter setup, like SetupParameters with these differences. A settling
        /// allowance is added when the RF span is wider than the channel, Configure receives
        /// ChannelBW directly, and IFType is not updated. The automatic carrier settings are
        /// derived from the filters, and Bebop receives the stereo and RDS settings instead of the
        /// SINAD and signaling ones.
        /// </summary>
        private void SetupParametersForFMStereo()
        {
            base.SetPhysicsIOParams();

            // Limit cases
            double winfactor = 2.98;

            // Resampling factor should take into account the demod waveform window factor.
            // SA requires roughly 3 resamplings from fft through the waveform.
            // Wavefrom window factor is fixed at 2.7. 

            double channelBW = ChannelBW;
            double demodSrBWFactor = winfactor * channelBW;
            double mainDataSrBWFactor = channelBW;

            // mainDataSrBWFactor should be X times channelBW
            // here mainDataSrBWFactor equal to ChannelBW, not X times

            bool isIfSpanOn = false;
            // An RF span wider than the channel marks that settling time is to be added for the
            // channel filter.
            if (RFSpectrumSpan > channelBW)
            {
                isIfSpanOn = true;
            }
            // Using mainDataSrBWFactor for AcqTime computing. This is not exactly because 
            // mainDataSrBWFactor may be much bigger than demodSrBWFactor
            // but acqTime computing does not care of baseband filter and resampling.
            double samplingRate = mainDataSrBWFactor;

            // resolution BW to cover waveform and AF spectrum sweep times, plus transients
            double neededRbwForWaveformSweepTime = 2.0 / (WaveformSweepTime * 1.1);
            // AF Spectrum sweep rate

            double neededRbwForSpectrumSweepTime = 2 / AFRBW;

            // Greater of the above

            double neededRbw = Math.Max(neededRbwForSpectrumSweepTime, neededRbwForWaveformSweepTime);

            // extend neededRbw if StabilizeWaveform
            double waveformSweepTimeCompareTarget = WaveformSweepTime * 1.1;
            if (StabilizeWaveform && TriggerSource == PhysicsEnums.TriggerSource.Free)
                waveformSweepTimeCompareTarget = waveformSweepTimeCompareTarget * 2;

            // extend neededRbw if Demodulation Time is more than spec
            double demodulatedTimeCompareTarget = Math.Max(waveformSweepTimeCompareTarget, DemodTime);

            // get the largest from (demodulatedTimeCompareTarget,neededRbwForSpectrumSweepTime)
            neededRbw = Math.Max(neededRbwForSpectrumSweepTime, demodulatedTimeCompareTarget);

            // if RFSpectrum is wider than ChannelBW, there should be some settling time...
            if (isIfSpanOn)
            {
                // Adds IfSpanSettlingFactor / ChannelBW to the time target: 71.875 / 200 kHz ≈
                // 0.36 ms.
                neededRbw += (IfSpanSettlingFactor /*empirical numbers */ / channelBW); // for channelBW filter
            }

            // main acquisition
            m_sweepSpec.Span = RFSpectrumSpan;
            m_sweepSpec.ResolutionBW = RFSpectrumRBW;

            m_sweepSpec.VideoBW1 = 50e6; // this only for not to effect the spec sweep.

            SpecAnaParameterSetter.SetFftWidth(m_sweepSpec, PlatformDatabase, Math.Max(RFSpectrumSpan, ChannelBW));

            m_fftDirective.Configure(m_sweepSpec, neededRbw, channelBW);
            // Copies the configured bucket fields into the existing m_origSpec object.
            CopySpecSettings(m_resamplerSpec, m_origSpec);
            // Make sure there's enough room for the analog demod data.
            // Nothing is waiting for the data at this moment, 
            // it is a fatal error if we don't fit in the hardware buffer.

            long totalAcqPoints = (long)(m_fftDirective.Acqtime * m_fftDirective.SampleRate);
            // Same cap as in the mono path, reconfigured with the longest time that fits.
            if (totalAcqPoints > MAX_ACQ_POINTS) // Limit due to memory allocation
            {
                double modifiedAcqTime = MAX_ACQ_POINTS / m_fftDirective.SampleRate;
                SetParameterValidity(ParamsValidity.InsufficientMemory);
                m_fftDirective.Configure(m_sweepSpec, modifiedAcqTime, channelBW);
            }

            AcquisitionTime = m_fftDirective.Acqtime;

            AcquisitionPoints = 0; // will trigger auto-calc based on AcqTime

            // The IF bandwidth is copied; the IF type keeps its current value in this path.
            IFBW = m_fftDirective.IFBW;

            double demodSR = m_fftDirective.SampleRate;

            m_phaseNoiseOptAvail = (bool)PlatformDatabase["PhaseNoiseOptAvail"];

            if (m_phaseNoiseOptAvail)
            {
                int script;
                if (this.enableFMStereo)
                {
                    script = ((ILoMapping)PlatformDatabase["LOMapping"]).AutoRule_FMStereo(channelBW);
                }
                else
                {
                    script = ((ILoMapping)PlatformDatabase["LOMapping"]).AutoRule_FixTunedIFBW(channelBW);
                }

                m_LOMode = ((ILoMapping)PlatformDatabase["LOMapping"]).Mapping(script, AcquisitionTech.Time, 0.0,
                    double.NaN, PNOMappingTable.SA).ToMacEnum();
            }

            LOMode = m_LOMode;

            if (!m_simulate)
                base.SetupTask();

            // Analyze the user's settings to see if they're usable.

            // If you're fussy you could say the LoHarmonicFreqSelect setting...
            // oscillator frequencies below some min frequency) is out of sepc in the Filter Shape. 
            // Not enough to demod a spectrum; close enough to make a difference.

            m_Bebop.enableFMStereo = this.enableFMStereo;
            m_Bebop.SetupMediator();
            m_Bebop.flexModulationFormat = ModulationFormat.ToString();
            m_Bebop.lpFilterOn = LowPassFilterState;
            m_Bebop.lpFilterBW = (float)LowPassFilterBW;
            m_Bebop.lpFilterOrder = LowPassFilterOrder;
            m_Bebop.lpFilterPrototype = LowPassFilterType;
            m_Bebop.lpFilterPrewrapFlag = LowPassFilterPreWrapFlag;
            m_Bebop.lpFilterPrewrapFreqInHz = (float)LowPassFilterPreWrapFreq;

            //The CCITT weighting filter overwrites
            //the High Pass filter settings.
            m_Bebop.hpFilterOn = HighPassFilterState;
            m_Bebop.hpFilterBW = (float)HighPassFilterBW;
            m_Bebop.hpFilterOrder = HighPassFilterOrder;
            m_Bebop.hpFilterPrototype = HighPassFilterType;
            m_Bebop.CCITTWeightFilterOn = CCITTWeightFilterState;

            m_Bebop.deEmphasisOn = DeEmphasisState;
            m_Bebop.deEmphasisTao = (float)DeEmphasisTao;
            m_Bebop.samplingRate = demodSR;
            m_Bebop.modulationSignalType = ModulationSignalType;
            // For FM and PM, automatic carrier frequency and phase are on only when the high-pass
            // or CCITT filter is on; AM and other formats always use them.
            if (this.ModulationFormat == AnalogModulation.FM || this.ModulationFormat == AnalogModulation.PM)
            {
                if ((HighPassFilterState != true) & (CCITTWeightFilterState != true))
                {
                    m_Bebop.autoCarrierFreq = false;
                    m_Bebop.autoCarrierPhase = false;
                }
                else
                {
                    m_Bebop.autoCarrierFreq = true;
                    m_Bebop.autoCarrierPhase = true;
                }
            }
            else
            {
                m_Bebop.autoCarrierFreq = true;
                m_Bebop.autoCarrierPhase = true;
            }

            // Same span filter rule as the mono setup.
            if (channelBW < m_fftDirective.HadsActualIFBW)
            {
                m_Bebop.spanFilterOn = true;
                m_Bebop.IFSpan = (float)channelBW;
                m_newSampleRate = demodSrBWFactor;
            }
            else
            {
                // This is the "BW correct" scenario
                m_Bebop.spanFilterOn = false;
                m_newSampleRate = demodSR; // this is what the hardware is actually doing.
            }

            // Only Include the first adjacent channel for AM traces. Don't include for other traces.
            if (ModulationFormat == (int)AnalogModulation.AM)
                m_Bebop.AMChannelSpan = (float)channelBW;
            else
                m_Bebop.AMChannelSpan = 0;

            m_Bebop.detectorMode = DetectorMode;
            m_Bebop.detectAllFlag = DetectAllFlag;
            m_Bebop.resultOpt = ResultOpt;
            // Stereo-only Bebop settings: RDS decoding, FFT window, band-pass type, stereo
            // frequency estimation and the mono and MPX bandwidths.
            m_Bebop.enableRDSDecode = this.enableRDSDecode;
            m_Bebop.FFTWindowType = this.FFTWindowType;
            m_Bebop.bpFilterType = this.bpFilterType;
            m_Bebop.estimateStereoFreq = this.estimateStereoFreq;
            m_Bebop.MonoBW = (float)this.MonoBW;
            m_Bebop.MPXBW = (float)this.MPXBW;

            // samplingRate, spanFilterOn,and IFSpan - can now be determined.
            m_Bebop.Setup();

            if (m_Bebop.InitWarning == AnalogDemodBebopWarning.ADEM_DSP_HIPASSFILTER_APPLIED)
                SetParameterValidity(ParamsValidity.BandpassFilterNotApplied);

        }

        /// <summary>
        /// Does nothing while disabled. Otherwise it clears the abort flag and runs SetupTask under
        /// m_lock, so setup cannot overlap a resource change from Enabled.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled)
                return;

            lock (m_lock)
            {
                m_Aborted = false;
                SetupTask();
            }
        }

        public override void Execute()
        {
            // The watch starts before the enabled check; the Acquisition section recorded later
            // measures from here.
            if (m_profiling)
            {
                m_stopWatch.Reset();
                m_stopWatch.Start();
            }

            // A disabled or aborted engine skips the acquisition entirely.
            if (!m_Enabled || m_Aborted)
                return;

            // Simulation fills m_simData synchronously and then signals acquisition done directly.
            if (m_simulate)
            {
                GenerateSimulatedIQ();
                m_Thread.SignalEvent("AcqDone");
                return;
            }

            // The worker thread is signaled under m_lock, so the signal waits while setup or a
            // resource change holds the lock.
            lock (m_lock) // Only the Bebop owner will interface with Bebob/Physics
                m_Thread.SignalEvent("Execute");
        }
        #endregion

        #region Initialization & Resource Management

        /// <summary>
        /// Creates the processing objects. Outside simulation, the base engine and default physics
        /// variables come first. Then Bebop is built on BebopServer, followed by the RF trace, the
        /// shared m_destTmp, the FFT sweep, the physics request factory, the FFT directive and the
        /// resampler. m_resamplerSpec and m_resamplerSegment are taken from the directive, so it
        /// must exist before them.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            if (!m_simulate)
            {
                base.Initialize(handler);

                // MAC sets variables with their defaults & requirements
                InitPhysicsParams();
            }

            // BebopServer must already be set, since the handler is built on it here.
            m_Bebop = new AnalogDemodBebopHandler(BebopServer);
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_Bebop.enableFMStereo = this.enableFMStereo;
            // Bebop starts enabled; the Enabled setter switches it later.
            m_Bebop.Initialize(null);
            m_Bebop.Enabled = true;

            m_rfSpectrum = new Spectrum(ResultTraceSize);
            m_rfSpectrum.DetectorMode = Detector.Pos_Peak;

            // Static buffer allocated only by the first instance; later instances reuse it.
            if (m_destTmp == null)
            {
                m_destTmp = new double[ResultTraceSize];
            }

            m_fftSweep = new FftSweepProcessor(m_arrManObserver, false);

            PhysicsRequestFactory factory;
            if (m_simulate)
            {
                // No physics factory in simulation; the directive is given null.
                factory = null;
            }
            else
            {
                // Uses the registered physics server when one exists; otherwise the factory is
                // built from PhysicsServerLocation.
                IPhysicsServer ps = InstrumentServiceProvider.GetService<IPhysicsServer>();
                if (ps == null)
                {
                    factory = new PhysicsRequestFactory(PhysicsServerLocation);
                }
                else
                {
                    factory = new PhysicsRequestFactory(ps);
                }
            }
            m_fftDirective = new FftDirective(factory, PlatformDatabase, ArrayManagerObserver, FftConfigType.BlockIQSweptSa, AcquisitionTech.Time, false);
            // No video decimation, and the acquisition comes in a single chunk.
            m_fftDirective.VideoDec = 1;
            m_fftDirective.ForceSingleChunk = true;
            m_resampler = new FftInterpolator(m_arrManObserver);
            // Resampler settings start from the directive's spec; the later steps rewrite the
            // fields CopySpecSettings handles.
            m_resamplerSpec = m_fftDirective.Spec;
            m_resamplerSpec.fftPerSpan = 1;
            m_resamplerSpec.doLEBleedthru = m_resamplerSpec.doREBleedthru = false; // heard there could be a LO feedthru spur, so we're to disable.
            // The resampling and FFT input buffer comes from the directive's working bins.
            m_resamplerSegment = m_fftDirective.Spec.binsWorking;

            // When A4180B IQA uses int output, packet size limitation of LxcoreAPI(single IP) was the problem
            // so we decided to use float for audio only case also because there will be conversion from int to float after that..
            DataFormat = PhysicsEnums.DataFormat.Float;
        }

        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            // Registers the spec ValObjects after the base variables exist.
            PutSpecInVariables();
        }

        // Called at the end of ProcessInLeaf, by the instrument engine, just before SafeInvokCompletedEvent.
        // By that time, IQAcq should've done, and MAC's Acq part copied updated Variables.
        // MAC could use those copied data when updating spec vars and validating data arrays, which are back in engine's procInLeaf.
        // ProcessinLeaf does 3 other important things as a consequenece of calling this method :
        //  a) logs to Platform, Model, and Blackbox -- so this mac may want those logged things to be good
        //  b) sets prev psa spec (which we're reluctant to still use)
        //  c) updates PostAcqEffCalcs during Acq mode, only if experimental mode enabled by registry key. 

        protected override void ExecutePostAcqProcess()
        {
            // Post-acquisition step. It records the acquisition time, returns if aborted, copies
            // the acquisition variables from the IQ handler and makes the point count even. It
            // copies the IQ floats into m_iqAcqDataSegment and, in mono mode, the samples after
            // the settling margin into the truncated segment. Simulation copies m_simData instead.
            // ProcessMainData then runs.
            if (m_profiling)
            {
                m_stopWatch.Stop();
                AddProfileEntry(Section.Acquisition);
            }

            if (m_Aborted)
                return;

            if (!m_simulate)
            {
                // Actual acquisition values come from the IQ handler, so the later steps read the
                // real time, interval and point count.
                m_Variables["ActualAcqTime"] = m_IQAcqHandler.Variables["ActualAcqTime"];
                m_Variables["SampleInterval"] = m_IQAcqHandler.Variables["SampleInterval"];
                m_Variables["ActualAcquisitionPoints"] = m_IQAcqHandler.Variables["ActualAcquisitionPoints"];
                m_Variables["ActualIFBW"] = m_IQAcqHandler.Variables["ActualIFBW"];
                m_Variables["StatusBits"].Value = m_IQAcqHandler.Variables["StatusBits"].Value;

                //IQAcq Handler always returns an odd number of samples to make the HW RMS calculation
                if (this.ActualAcquisitionPoints % 2 == 0)
                {
                    // Even count: 12,501 points become 12,500, and 2 × 12,500 floats are copied.
                    m_bebopInputDataPoints = this.ActualAcquisitionPoints;
                }
                else
                {
                    m_bebopInputDataPoints = this.ActualAcquisitionPoints - 1;
                }
                
                m_iqAcqDataSegment.CopyFrom(m_IQAcqHandler.ExDataFloat, 0, 0, 2 * m_bebopInputDataPoints, true);
                
                if (!this.enableFMStereo)
                { 
                    // Margin in points, rounded: 2 ms at 1 µs per sample is 2,000.
                    m_bebopMarginPoints = (int)(Math.Round(m_bebopMarginTime / SampleInterval));
                    // Remaining points for audio: 12,500 - 2,000 = 10,500, copied from float
                    // offset 4,000 for 21,000 floats.
                    int AudioAcquisitionPoints = m_bebopInputDataPoints - m_bebopMarginPoints;
                    
                    //running out of data because of long RBW setup time
                    if (AudioAcquisitionPoints < 1)
                    {
                        // The margin is longer than the data: the parameters are flagged, and the
                        // whole acquisition is used as the truncated segment.
                        SetParameterValidity(ParamsValidity.InsufficientMemory);
                        m_iqAcqTruncatedDataSegment.CopyFrom(m_IQAcqHandler.ExDataFloat, 0, 0, 2 * m_bebopInputDataPoints, true);
                    }
                    else
                    {
                        m_iqAcqTruncatedDataSegment.CopyFrom(m_IQAcqHandler.ExDataFloat, 2 * m_bebopMarginPoints, 0, 2 * AudioAcquisitionPoints, true);
                    }
                }
            }
            else
            {
                //IQAcq Handler always returns an odd number of samples to make the HW RMS calculation, Simulated data should too though.
                if (this.ActualAcquisitionPoints % 2 == 0)
                {
                    m_bebopInputDataPoints = this.ActualAcquisitionPoints;
                }
                else
                {
                    m_bebopInputDataPoints = this.ActualAcquisitionPoints - 1;
                }
                
                // Segment lengths are set from the simulated count; without m_simData the copies
                // are skipped.
                m_iqAcqDataSegment.Resize(2 * m_bebopInputDataPoints);

                if (m_simData != null)
                    m_iqAcqDataSegment.CopyFrom(m_simData, 0, 0, 2 * m_bebopInputDataPoints, true);

                if (!this.enableFMStereo)
                {
                    m_iqAcqTruncatedDataSegment.Resize(2 * m_bebopInputDataPoints);
                    if (m_simData != null)
                        m_iqAcqTruncatedDataSegment.CopyFrom(m_simData, 0, 0, 2 * m_bebopInputDataPoints, true);
                }
            }

            // An abort during the copy skips processing.
            if (!m_Aborted)
            {
                ProcessMainData();
            }
        }

        /// <summary>
        /// Allocates all output traces and IQ buffers, then Bebop's buffers. The mono waveform gets
        /// room for 1,000,001 points and the stereo one for 1001. The IQ buffers get 2 ×
        /// MAX_ACQ_POINTS floats and are set to zero length until the first copy. The truncated IQ
        /// and high-resolution buffers are allocated only in mono mode.
        /// </summary>
        public override void PrepareResources()
        {
            Trace.WriteLineIf(m_debug.TraceInfo, "PrepareResources start", m_name);

            // MAC's method : forwards to fftswp, fftdir
            // and physichandler, and Bonobo
            // and specarithmethells
            base.PrepareResources();

            AllocSegment(RFSpectrum, ResultTraceSize);
            if (!this.enableFMStereo)
            {
                AllocSegment(Waveform, MaxWaveformTraceSize);
            }
            else
            {
                AllocSegment(Waveform, ResultTraceSize);
            }
            AllocSegment(this.MonoWaveform, ResultTraceSize);
            AllocSegment(this.StereoWaveform, ResultTraceSize);
            AllocSegment(this.LWaveform, ResultTraceSize);
            AllocSegment(this.RWaveform, ResultTraceSize);
            AllocSegment(AFSpectrum, ResultTraceSize);
            AllocSegment(this.MonoSpectrum, ResultTraceSize);
            AllocSegment(this.StereoSpectrum, ResultTraceSize);
            AllocSegment(this.LSpectrum, ResultTraceSize);
            AllocSegment(this.RSpectrum, ResultTraceSize);
            AllocSegment(this.RDSMsgV, MaxRdsMsgLength);

            AllocSegment(m_iqAcqDataSegment, MAX_ACQ_POINTS*2);
            m_iqAcqDataSegment.Resize(0);
            if (!this.enableFMStereo)
            {
                AllocSegment(m_iqAcqTruncatedDataSegment, MAX_ACQ_POINTS*2);
                m_iqAcqTruncatedDataSegment.Resize(0);
                AllocSegment(HighResoltionWaveform, UpperSampleBufSize);
                HighResoltionWaveform.Resize(0);
            }

            // Bebop's buffers are allocated under MeasName.
            m_Bebop.PrepareResources();
            m_Bebop.AllocateBuffers(MeasName);
            Trace.WriteLineIf(m_debug.TraceInfo, "PrepareResources end", m_name);
        }

        /// <summary>
        /// Shrinks the IQ and work buffers to zero length, drops the simulated data, compacts the
        /// directive and clears the DSP vector, then releases Bebop and the base resources. Runs
        /// whenever Enabled is set to false.
        /// </summary>
        public override void ReleaseResources()
        {
            Trace.WriteLineIf(m_debug.TraceInfo, "ReleaseResources start", m_name);

            m_iqAcqDataSegment.Resize(0);
            
            if (!this.enableFMStereo)
            {
                m_iqAcqTruncatedDataSegment.Resize(0);
                HighResoltionWaveform.Resize(0);
            }
            
            // m_simData is static, so this drops the simulation buffer for every instance.
            m_simData = null;
            if (m_fftDirective != null)
                m_fftDirective.Compact();
            if (m_resamplerSegment != null)
                m_resamplerSegment.Resize(0);
            if (m_dsp != null)
                m_dsp.Clear();

            m_Bebop.ReleaseResources();
            base.ReleaseResources();
            Trace.WriteLineIf(m_debug.TraceInfo, "ReleaseResources end", m_name);
        }

        /// <summary>
        /// Physics defaults for a fresh engine: 1 GHz center, 1 ms acquisition with the point count
        /// left at 0, float data, free-run trigger, automatic IF with 1.5 MHz IF bandwidth, and
        /// manual video decimation of 1. The data source settings are then copied from the
        /// variables into the IQ handler.
        /// </summary>
        private void InitPhysicsParams()
        {
            m_Variables["CenterFrequency"].Value = 1.0E9;
            m_Variables["AcquisitionTime"].Value = 0.001;
            m_Variables["AcquisitionPoints"].Value = 0;
            m_Variables["SampleTime"].Value = 0.0;
            m_Variables["ADCDither"].Value = PhysicsEnums.AdcDither.Auto;
            m_Variables["DataFormat"].Value = PhysicsEnums.DataFormat.Float;
            m_Variables["ElecAttBypass"].Value = false;
            m_Variables["ElecAttenuation"].Value = 6.0;
            m_Variables["ExternalAtten"].Value = 0.0;
            m_Variables["FilterShape"].Value = PhysicsEnums.RBWType.FlatTop;
            m_Variables["FrameTriggerPeriod"].Value = 0.0;
            m_Variables["FrameTriggerSync"].Value = PhysicsEnums.PeriodTrigSyncSource.None;
            m_Variables["FrameTrigOffsetOnce"].Value = 0.0;

            /* Setup IF automatically, with back-end code.
               Also setup IF bandwith automatically. 
               This is a balance between max BW (with overhead) and speed, with a margin below 
               band edges as phase noise becomes significant.
           */
            m_Variables["IFBW"].Value = 1.5E+6;
            m_Variables["IFGain"].Value = 0.0;
            m_Variables["IFType"].Value = PhysicsEnums.IFTypes.Auto;
            m_Variables["LOMode"].Value = m_LOMode;
            m_Variables["MechAttenuation"].Value = 10.0;
            m_Variables["PreFilterBW"].Value = 1.0E+7;
            m_Variables["PreFilterEnable"].Value = PhysicsEnums.PreFilterEnable.Auto;
            m_Variables["RFGain"].Value = 0.0;
            m_Variables["TimeCorrections"].Value = MiscEnums.OffOnAuto.On;
            m_Variables["TriggerDelayPoints"].Value = 0;
            m_Variables["TriggerHoldoff"].Value = 0.0;
            m_Variables["TriggerLevel"].Value = 0.0;
            m_Variables["TriggerSlope"].Value = PhysicsEnums.TriggerSlope.Positive;
            m_Variables["TriggerSource"].Value = PhysicsEnums.TriggerSource.Free;
            m_Variables["TriggerTimeout"].Value = 0.0;
            m_Variables["PreSelectorOffset"].Value = 0.0;
            m_Variables["PreAmpMode"].Value = PhysicsEnums.PreAmpMode.Off;
            m_Variables["VideoDecimationMode"].Value = PhysicsEnums.AutoManual.Manual;
            m_Variables["VideoDecimation"].Value = 1;
            m_Variables["RecycleData"].Value = PhysicsEnums.OffLowMedHigh.High;
            m_Variables["AutoTriggerTime"].Value = 1.0E-06;
            m_Variables["AutoTrigger"].Value = false;

            m_IQAcqHandler.DataSourceLocation = (string)m_Variables["DataSourceLocation"].Value;
            m_IQAcqHandler.DataSourceLocationType = (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value;
            m_IQAcqHandler.DataSourceSimulationType = (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value;
        }

        /// <summary>
        /// Falls back to a table holding only MaxIFBW = 8 MHz when no platform database has been
        /// assigned, so the getter never returns null.
        /// </summary>
        public override System.Collections.Hashtable PlatformDatabase
        {
            get
            {
                if (base.PlatformDatabase == null)
                {
                    //Need to initiallize this since we can't have a public owner.
                    Hashtable platformDatabase = new Hashtable();
                    platformDatabase["MaxIFBW"] = 8.0E6;
                    base.PlatformDatabase = platformDatabase;
                }
                return base.PlatformDatabase;
            }
            set
            {
                base.PlatformDatabase = value;
            }
        }
        #endregion

        #region Diagnostics Only Public Properties

        /// <summary>
        /// Points in the RF spectrum, AF spectra, stereo traces and m_destTmp.
        /// </summary>
        private const int ResultTraceSize = 1001;
        /// <summary>
        /// Capacity of the mono Waveform; WaveformPoints must stay within it.
        /// </summary>
        private const int MaxWaveformTraceSize = 1000001;
        /// <summary>
        /// Longest RDS message copied.
        /// </summary>
        private const int MaxRdsMsgLength = 4096;
        private const int ResamplerBufSize = 4200000;
        private const int UpperSampleBufSize = 2000000; // equivalent to the ResultTraceSize * bw factor for sweeptime * upsampling factor
        /// <summary>
        /// Window length times RBW for the AF spectrum window: the window lasts WinShapeFactor /
        /// RBW seconds.
        /// </summary>
        private const double WinShapeFactor = 1.82583748097707;
        private const double BwResampleFactor = 2.56;
        /// <summary>
        /// Marks AF spectrum points that carry no data.
        /// </summary>
        private const double InvalidAFSpectrumValue = -1000.0;
        /// <summary>
        /// Marks waveform points that carry no data; it is zero, so invalid points look like
        /// silence.
        /// </summary>
        private const double InvalidWaveformValue = 0.0;
        /// <summary>
        /// Even number of complex points passed to Bebop and copied into the IQ segments.
        /// </summary>
        private int m_bebopInputDataPoints;
        /// <summary>
        /// Source sample range of the last waveform step, exposed through DiagAfWaveStart and
        /// DiagAfWaveStop.
        /// </summary>
        private int m_afWaveStart;
        private int m_afWaveStop;
        /// <summary>
        /// Settling time added before the audio data in mono mode; reset on each mono setup.
        /// </summary>
        private double m_bebopMarginTime;
        /// <summary>
        /// The margin converted to points in ExecutePostAcqProcess.
        /// </summary>
        private int m_bebopMarginPoints;
        private const double IfSpanSettlingFactor = 71.875; // more than 4 x Tau, even at the worst-ish case (~23.5dB atten, 2.45ms settling time... equivalent to 11.575950us settling time -> yields 71.875 to multiply with. 
        /// <summary>
        /// Diagnostic flag, set to false in the constructor.
        /// </summary>
        [Category("Diagnostics")]
        public bool Remote { get; set; }

        [Category("Diagnostics")]
        public int DiagAfWaveStart
        {
            get
            {
                return m_afWaveStart;
            }
            set
            {
                m_afWaveStart = value;
            }
        }

        [Category("Diagnostics")]
        public int DiagAfWaveStop
        {
            get
            {
                return m_afWaveStop;
            }
            set
            {
                m_afWaveStop = value;
            }
        }
        [Category("Diagnostics")]
        public bool Simulate
        {
            get
            {
                return m_simulate;
            }
            set
            {
                m_simulate = value;
            }
        }
        [Category("Diagnostics")]
        public bool Profiling
        {
            get
            {
                return m_profiling;
            }
            set
            {
                m_profiling = value;
            }
        }

        [Category("Diagnostics")]
        public Dictionary<string, double> ProfileInfo
        {
            get { return m_profile; }
        }

        /// <summary>
        /// The setter appends the fixed suffix, so "Ch1" becomes "Ch1AnalogDemodMAC"; the getter
        /// returns the combined name.
        /// </summary>
        [Category("Diagnostics")]
        public string MeasName
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value + m_suffixName;
            }
        }

        [Category("Diagnostics")]
        public bool SimulateNoise
        {
            get { return m_simulateNoise; }
            set { m_simulateNoise = value; }
        }

        [Category("Diagnostics")]
        public bool SimulatePhaseOffset
        {
            get { return m_simulatePhaseOffset; }
            set { m_simulatePhaseOffset = value; }
        }

        [Category("Diagnostics")]
        public SimulationType SimulationSignal
        {
            get { return m_simulationType; }
            set { m_simulationType = value; }
        }

        [Category("Diagnostics")]
        public double SimulateGroupDelayT
        {
            get { return m_simulateGroupDelayT; }
            set { m_simulateGroupDelayT = value; }
        }

        /// <summary>
        /// Write-only; forwards to Bebop's file output switch once Bebop exists.
        /// </summary>
        [Category("Diagnostics")]
        public bool BebopFile
        {
            set
            {
                if (m_Bebop != null)
                    m_Bebop.WriteFile = value;
            }
        }

        /// <summary>
        /// Suffix that MeasName appends to the given name.
        /// </summary>
        const string m_suffixName = "AnalogDemodMAC";
        #endregion

        #region Diagnostics Only Functions
        /// <summary>
        /// Records the time since the last call under name and restarts the stopwatch. It also
        /// writes a CSV: a name seen for the first time becomes a new header column, and the file
        /// is deleted before the first column is added. When a name returns while its slot still
        /// holds a value, all pending values are appended as one row and cleared. So a pass's row
        /// is written when the next pass records its first section, for example pass two's Setup
        /// writing pass one's values.
        /// </summary>
        private void AddProfileEntry(string name)
        {
            if (!m_profiling)
                return;

            int colIndex;
            if (_timeColumns.ContainsKey(name))
            {
                colIndex = _timeColumns[name];
                double? d = _timeData[colIndex];
                if (d.HasValue)
                {
                    // Write Values to file for graphing
                    StreamWriter sw = new StreamWriter("C:\\temp\\AnalogDemodTime.csv", true);
                    sw.WriteLine();
                    // Empty slots leave empty cells between the commas.
                    for (int i = 0; i < _timeData.Count; i++)
                    {
                        if (i > 0)
                            sw.Write(",");

                        d = _timeData[i];
                        if (d.HasValue)
                        {
                            sw.Write(d.Value);
                            _timeData[i] = null;
                        }
                    } 
                    sw.Flush();
                    sw.Close();
                }
            }
            else
            {
                // Write Name to file for graphing
                colIndex = _timeColumns.Count;
                if (colIndex == 0)
                    System.IO.File.Delete("C:\\temp\\AnalogDemodTime.csv");
                StreamWriter sw = new StreamWriter("C:\\temp\\AnalogDemodTime.csv", true);
                if (colIndex > 0)
                    sw.Write(",");
                _timeData.Add(null);
                _timeColumns[name] = colIndex;
                sw.Write(name);
                sw.Flush();
                sw.Close();
            }
            // The slot index matches the header column.
            _timeData[colIndex] = m_stopWatch.Elapsed.TotalMilliseconds;

            m_profile[name] = m_stopWatch.Elapsed.TotalMilliseconds;
            m_stopWatch.Reset();
            m_stopWatch.Start();
        }

        /// <summary>
        /// Column index for each section name.
        /// </summary>
        readonly Dictionary<string, int> _timeColumns = new Dictionary<string, int>();
        /// <summary>
        /// Pending value for each column; null when it is not yet recorded in the current row.
        /// </summary>
        readonly List<double?> _timeData = new List<double?>();

        /// <summary>
        /// Diagnostics only, to reexecute bebop.
        /// </summary>
        public void DiagExecuteAgain()
        {
            // Runs Bebop and every trace step again on the buffers already filled, and raises the
            // completed event again.
            ProcessMainData();
        }
        #endregion

        #region Simulation Controls
        /// <summary>
        /// Static simulation buffer shared by all instances; grown to a power of two at or above
        /// four times the point count, never below 262,144 floats.
        /// </summary>
        private static float[] m_simData;

        // With Option yc2 ACP results in bogus AM to FM conversion result.
        // We need some option to turn off this phase offset addition for production code.
        // Please see defect BESEDD-13111 for the analysis of the problem
        bool m_simulatePhaseOffset = true;

        /// <summary>
        /// Signal shapes the simulator can generate.
        /// </summary>
        public enum SimulationType
        {
            DualTone,
            SingleTone,
            Burst
        }

        /// <summary>
        /// Builds simulated acquisition data in m_simData. It sets the acquisition variables the
        /// way the IQ handler would (time, point count, IF bandwidth and interval), capping the
        /// mono time at MAX_ACQ_POINTS. It then fills real samples with an AM, FM or burst test
        /// signal, optionally adds noise, and runs an in-place analytic conversion over the buffer.
        /// ExecutePostAcqProcess later copies 2 × points floats from it.
        /// </summary>
        private void GenerateSimulatedIQ()
        {
#pragma warning disable 219
            int simInputDataPoints = 0;

            // The simulation is actually sampled at the system sample rate. 
            // To better track the simulated data, gets its acqTime based on the directive. 
            // This may not exactly be equal to later processes (e.g desktop), 
            // it is still is better to follow the actual hw - watch out when it changes.

            if (enableFMStereo)
            {
                m_Variables["ActualAcqTime"].Value = m_fftDirective.Acqtime;
                // The stereo time is the directive time, with no margin and no cap.
                simInputDataPoints = (int)Math.Ceiling(m_fftDirective.Acqtime * m_fftDirective.SampleRate);
            }
            else
            {
                // The mono time is the directive time plus the Bebop margin.
                double acqTime = m_fftDirective.Acqtime + m_bebopMarginTime;
                simInputDataPoints = (int)Math.Ceiling(acqTime * m_fftDirective.SampleRate);
                // Cap: at 10 MHz, more than 3,600,000 points becomes 0.36 s and the parameters are
                // flagged.
                if (simInputDataPoints > MAX_ACQ_POINTS) // Limit due to memory allocation
                {
                    double modifiedAcqTime = MAX_ACQ_POINTS / m_fftDirective.SampleRate;
                    simInputDataPoints = MAX_ACQ_POINTS;
                    m_Variables["ActualAcqTime"].Value = modifiedAcqTime;
                    SetParameterValidity(ParamsValidity.InsufficientMemory);
                }
                else
                {
                    m_Variables["ActualAcqTime"].Value = acqTime;
                }
            }
            

            // The requested and actual point counts both take the simulated count.
            m_Variables["ActualAcquisitionPoints"].Value = m_Variables["AcquisitionPoints"].Value = simInputDataPoints;
            m_Variables["ActualIFBW"].Value = m_fftDirective.IFBW;
            m_Variables["SampleInterval"].Value = 1.0 / m_fftDirective.SampleRate;

            // Tone frequencies in Hz for the 2πft phase terms: 1 kHz, 3 kHz and 10 kHz.
            const double sinxpic = 1.00000000000000000E+03;
            const double sinapic = 3.00000000000000000E+03;
            const double sin2pic = 1.00000000000000000E+04;
            const double twoPi = 2.0 * Math.PI;

            // Read back through the properties just set.
            double acqTime2 = ActualAcqTime;
            double sampleIntvl = SampleInterval;
            
            // The buffer needs four times the point count, rounded up to a power of two: 12,500
            // points need 65,536 floats, so the 262,144 minimum applies.
            int requiredSimInputDataPoints = MinPowerOfTwo(simInputDataPoints * 4);
            if (m_simData == null || m_simData.Length < requiredSimInputDataPoints)
            {
                m_simData = new float[Math.Max(262144, requiredSimInputDataPoints)];
            }

            float[] simData = m_simData;
            
            // Wraps the buffer as simInputDataPoints real samples at the sample interval.
            DspVector vec = new DspVector(simData, false, simInputDataPoints, sampleIntvl);

            Random rand = new Random();

            double twoPiSin2pic = twoPi * sin2pic;
            double twoPiSinxpic = twoPi * sinxpic;
            double twoPiSinapic = twoPi * sinapic;

            double phaseOffset = 0.0;
            double groupDelay = SimulateGroupDelayT;
            // One random phase, shared by all terms of this run, when the phase offset option is
            // on.
            if (m_simulatePhaseOffset) // Set random simuation noise phase offset, if option is enabled.
                phaseOffset = twoPi * rand.NextDouble();

            // AM: a 10 kHz sine whose amplitude is 1 + 0.1·cos(2π·1 kHz·t), plus 0.5·cos(2π·3
            // kHz·t) for the dual tone.
            if (this.ModulationFormat == AnalogModulation.AM)
            {
                const double baseAM = 1.0;
                const double flexX = 0.5;
                const double flexA = 0.1;

                double deltaSignalType = (m_simulationType == SimulationType.DualTone) ? flexX : 0;

                for (int i = 0; i < simInputDataPoints; ++i)
                {
                    // The sample time spreads the acquisition time over the points and adds the
                    // group delay.
                    double time = (double)(i * acqTime2 / simInputDataPoints) + groupDelay;
                    double deltaX = deltaSignalType * Math.Cos(twoPiSinapic * time + phaseOffset);
                    double deltaA = flexA * Math.Cos(twoPiSinxpic * time + phaseOffset);
                    double x = (baseAM + deltaX + deltaA) * Math.Sin(twoPiSin2pic * time + phaseOffset); 
                    float xValue = (float)x;
                    simData[i] = xValue;
                }
            }
            else
            {
                
                
                // Burst: the signal is 0.5 + 0.1·cos(cos(2π·3 kHz·t + φ)) only between margin +
                // 100 and points - margin - 100 samples; outside that range it is constant.
                if (m_simulationType == SimulationType.Burst)
                {
                    const double baseFM = 0.5;
                    const double flexA = 0.1;
                    const double baseAM = 1.0;
                    // Margin in samples, the same settling margin ExecutePostAcqProcess skips in
                    // mono mode.
                    int margin = (int)(m_bebopMarginTime/sampleIntvl);
                    // The carrier term is zero, so the cosine's argument is the modulation alone.
                    twoPiSin2pic = 0;

                    for (int i = 0; i < simInputDataPoints; ++i)
                    {
                        if (i > margin+100 && i < simInputDataPoints - margin-100)
                        {
                            twoPiSinapic = twoPi * sinapic;
                        }
                        else
                        {
                            twoPiSinapic = 0;
                        }
                        double time = (double)(i * acqTime2 / simInputDataPoints) + groupDelay;
                        double deltaX = baseAM * Math.Cos(twoPiSinapic * time + phaseOffset);
                        double x = baseFM + flexA * Math.Cos(twoPiSin2pic * time + deltaX);        
                        float xValue = (float)x;
                        simData[i] = xValue;
                    }
                }
                else
                {
                    // FM: 0.5 + 0.1 times the cosine of a 3 kHz modulation, plus a 1 kHz term of
                    // amplitude 0.5 for the dual tone.
                    const double baseFM = 0.5;
                    const double flexX = 0.5;
                    const double flexA = 0.1;
                    const double baseAM = 1.0;
                    twoPiSin2pic = 0;

                    double deltaSignalType = (m_simulationType == SimulationType.DualTone) ? flexX : 0;

                    for (int i = 0; i < simInputDataPoints; ++i)
                    {
                        double time = (double)(i * acqTime2 / simInputDataPoints) + groupDelay;
                        double deltaX = baseAM * Math.Cos(twoPiSinapic * time + phaseOffset);
                        double deltaA = deltaSignalType * Math.Cos(twoPiSinxpic * time + phaseOffset);
                        double x = baseFM + flexA * Math.Cos(twoPiSin2pic * time + deltaX + deltaA);
                        float xValue = (float)x;
                        simData[i] = xValue;
                    }
                }
            }
            // Adds uniform noise between -0.005 and +0.005 to each sample.
            if (m_simulateNoise)
            {
                const double noiseBase = 0.005;
                const double noiseVariant = noiseBase * 2.0;
                for (int i = 0; i < simInputDataPoints; ++i)
                {
                    float offset = (float)(noiseBase - noiseVariant * rand.NextDouble());
                    simData[i] += offset;
                }
            }

            // In-place analytic conversion over the wrapped samples; the vector is disposed
            // straight after.
            vec.Inplace_Analytic();

            vec.Dispose();
            vec = null;
#pragma warning restore 219
        }
        #endregion

        #region Public Properties (ALL are Diagnostics only except RemoveTiggerJitter)

        /// <summary>
        /// Enables the trigger-jitter path of GenerateDemodWaveform; it takes effect only with an
        /// external front or rear trigger.
        /// </summary>
        [Category("Diagnostics")]
        public bool RemoveTiggerJitter
        {
            get { return m_removeTrigJitter; }
            set { m_removeTrigJitter = value; }
        }

        /// <summary>
        /// CopyOnce is stored as UseStateMgr, and the IQ handler and sweep request are always set
        /// to Never, whatever value is given.
        /// </summary>
        public override CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_CopyFromSystemOnSetup;
            }
            set
            {
                m_CopyFromSystemOnSetup = value;
                if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.CopyOnce)
                    m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.UseStateMgr;
                m_IQAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Never;
                m_sweepSpec.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Never;
            }
        }
        #endregion

        #region Local Spec Variables - Based Upon MAC Engine Variable Schemes

        /// <summary>
        /// Registers each spec ValObject under its engine variable name, so variable reads and
        /// property reads share values. The key ModulationSignalType maps to the
        /// ModulationSignelType field, and the two bandwidth keys contain spaces.
        /// </summary>
        protected void PutSpecInVariables()
        {
            m_Variables["ModulationFormat"] = m_spec.ModulationFormat;
            m_Variables["LowPassFilterState"] = m_spec.LowPassFilterState;
            m_Variables["LowPassFilterBW"] = m_spec.LowPassFilterBW;
            m_Variables["LowPassFilterOrder"] = m_spec.LowPassFilterOrder;
            m_Variables["LowPassFilterType"] = m_spec.LowPassFilterType;
            m_Variables["LowPassFilterPreWrapFlag"] = m_spec.LowPassFilterPreWrapFlag;
            m_Variables["LowPassFilterPreWrapFreq"] = m_spec.LowPassFilterPreWrapFreq;

            m_Variables["HighPassFilterState"] = m_spec.HighPassFilterState;
            m_Variables["HighPassFilterBW"] = m_spec.HighPassFilterBW;
            m_Variables["HighPassFilterOrder"] = m_spec.HighPassFilterOrder;
            m_Variables["HighPassFilterType"] = m_spec.HighPassFilterType;
            m_Variables["DeEmphasisTao"] = m_spec.DeEmphasisTao;
            m_Variables["DeEmphasisState"] = m_spec.DeEmphasisState;
            m_Variables["CCITTWeightFilterState"] = m_spec.CCITTWeightFilterState;
            m_Variables["BandPassFilterType"] = m_spec.BandPassFilterType;
            m_Variables["AutoCarrierFrequency"] = m_spec.AutoCarrierFrequency;
            m_Variables["AutoCarrierPhase"] = m_spec.AutoCarrierPhase;
            m_Variables["DistortionFFTRBW"] = m_spec.DistortionFFTRBW;
            m_Variables["ResultValidity"] = m_spec.ResultValidity;
            m_Variables["ParameterValidity"] = m_spec.ParameterValidity;

            m_Variables["DoRFSpectrum"] = m_spec.DoRFSpectrum;
            m_Variables["RFSpectrumSpan"] = m_spec.RFSpectrumSpan;
            m_Variables["RFSpectrumRBW"] = m_spec.RFSpectrumRBW;
            m_Variables["RFSpectrum"] = m_spec.RFSpectrum;
            m_Variables["DoWaveform"] = m_spec.DoWaveform;
            m_Variables["WaveformSweepTime"] = m_spec.WaveformSweepTime;
            m_Variables["WaveformOffsetTime"] = m_spec.WaveformOffsetTime;
            m_Variables["WaveformPoints"] = m_spec.WaveformPoints;
            m_Variables["ChannelBW"] = m_spec.ChannelBW;
            m_Variables["Waveform"] = m_spec.Waveform;
            m_Variables["StabilizeWaveform"] = m_spec.StabilizeWaveform;
            m_Variables["DemodTime"] = m_spec.DemodTime;
            m_Variables["DoAFSpectrum"] = m_spec.DoAFSpectrum;
            m_Variables["AFRBW"] = m_spec.AFRBW;
            m_Variables["AFStartFreq"] = m_spec.AFStartFreq;
            m_Variables["AFStopFreq"] = m_spec.AFStopFreq;
            m_Variables["AFSpectrum"] = m_spec.AFSpectrum;
            m_Variables["CarrierPower"] = m_spec.CarrierPower;
            m_Variables["CarrierFreqError"] = m_spec.CarrierFreqError;
            m_Variables["ModulationRate"] = m_spec.ModulationRate;
            m_Variables["SINAD"] = m_spec.SINAD;
            m_Variables["SNR"] = m_spec.SNR;
            m_Variables["DistOverTotalPower"] = m_spec.DistOverTotalPower;
            m_Variables["THD"] = m_spec.THD;
            m_Variables["DeviationPosPeak"] = m_spec.DeviationPosPeak;
            m_Variables["DeviationPosPeakAvg"] = m_spec.DeviationPosPeakAvg;
            m_Variables["DeviationNegPeak"] = m_spec.DeviationNegPeak;
            m_Variables["DeviationNegPeakAvg"] = m_spec.DeviationNegPeakAvg;
            m_Variables["DeviationMidPeak"] = m_spec.DeviationMidPeak;
            m_Variables["DeviationRMS"] = m_spec.DeviationRMS;
            m_Variables["DepthPosPeak"] = m_spec.DepthPosPeak;
            m_Variables["DepthPosPeakAvg"] = m_spec.DepthPosPeakAvg;
            m_Variables["DepthNegPeak"] = m_spec.DepthNegPeak;
            m_Variables["DepthNegPeakAvg"] = m_spec.DepthNegPeakAvg;
            m_Variables["DepthMidPeak"] = m_spec.DepthMidPeak;
            m_Variables["DepthRMS"] = m_spec.DepthRMS;
            m_Variables["DetectorMode"] = m_spec.DetectorMode;
            m_Variables["DetectAllFlag"] = m_spec.DetectAllFlag;
            m_Variables["ResultOpt"] = m_spec.ResultOpt;
            m_Variables["BebopServer"] = m_spec.BebopServer;
            m_Variables["ModulationSignalType"] = m_spec.ModulationSignelType;
            m_Variables["IQRawDataWaveform"] = m_spec.RawIqDataWaveform;
            m_Variables["AlignedIqDataWaveform"] = m_spec.AlignedIqDataWaveform;
            m_Variables["DemodRawDataWaveform"] = m_spec.RawDemodDataWaveform;
            m_Variables["SampleInterval_PreDemod"] = m_spec.SampleInterval_PreDemod;
            m_Variables["SampleInterval_PostDemod"] = m_spec.SampleInterval_PostDemod;
            m_Variables["SignalingMode"] = m_spec.SignalingMode;
            m_Variables["SignalingToneFreq"] = m_spec.SignalingToneFreq;

            m_Variables["enableFMStereo"] = m_spec.enableFMStereo;
            m_Variables["enableRDSDecode"] = m_spec.enableRDSDecode;
            m_Variables["FFTWindowType"] = m_spec.FFTWindowType;
            m_Variables["bpFilterType"] = m_spec.bpFilterType;
            m_Variables["estimateStereoFreq"] = m_spec.estimateStereoFreq;

            m_Variables["Mono Signal Bandwidth"] = m_spec.MonoBW;
            m_Variables["MPX Signal Bandwidth"] = m_spec.MPXBW;
            m_Variables["carrierFreqOffset"] = m_spec.carrierFreqOffset;
            m_Variables["LeftToRightInDB"] = m_spec.LeftToRightInDB;
            m_Variables["MonoToStereoInDB"] = m_spec.MonoToStereoInDB;

            m_Variables["MPXDevPosPeakHold"] = m_spec.MPXDevPosPeakHold;
            m_Variables["MPXDevPosPeakAvg"] = m_spec.MPXDevPosPeakAvg;
            m_Variables["MPXDevNegPeakHold"] = m_spec.MPXDevNegPeakHold;
            m_Variables["MPXDevNegPeakAvg"] = m_spec.MPXDevNegPeakAvg;
            m_Variables["MPXDevMidPeak"] = m_spec.MPXDevMidPeak;
            m_Variables["MPXDevRMS"] = m_spec.MPXDevRMS;
            m_Variables["MPXModFreq"] = m_spec.MPXModFreq;
            m_Variables["MPXSINAD"] = m_spec.MPXSINAD;
            m_Variables["MPXDistortion"] = m_spec.MPXDistortion;
            m_Variables["MPXTHD"] = m_spec.MPXTHD;

            m_Variables["monoDevPosPeakHold"] = m_spec.monoDevPosPeakHold;
            m_Variables["monoDevPosPeakAvg"] = m_spec.monoDevPosPeakAvg;
            m_Variables["monoDevNegPeakHold"] = m_spec.monoDevNegPeakHold;
            m_Variables["monoDevNegPeakAvg"] = m_spec.monoDevNegPeakAvg;
            m_Variables["monoDevMidPeak"] = m_spec.monoDevMidPeak;
            m_Variables["monoDevRMS"] = m_spec.monoDevRMS;
            m_Variables["monoModFreq"] = m_spec.monoModFreq;
            m_Variables["monoSINAD"] = m_spec.monoSINAD;
            m_Variables["monoDistortion"] = m_spec.monoDistortion;
            m_Variables["monoTHD"] = m_spec.monoTHD;

            m_Variables["stereoDevPosPeakHold"] = m_spec.stereoDevPosPeakHold;
            m_Variables["stereoDevPosPeakAvg"] = m_spec.stereoDevPosPeakAvg;
            m_Variables["stereoDevNegPeakHold"] = m_spec.stereoDevNegPeakHold;
            m_Variables["stereoDevNegPeakAvg"] = m_spec.stereoDevNegPeakAvg;
            m_Variables["stereoDevMidPeak"] = m_spec.stereoDevMidPeak;
            m_Variables["stereoDevRMS"] = m_spec.stereoDevRMS;
            m_Variables["stereoModFreq"] = m_spec.stereoModFreq;
            m_Variables["stereoPhaseOffset"] = m_spec.stereoPhaseOffset;
            m_Variables["stereoFreqError"] = m_spec.stereoFreqError;

            m_Variables["leftDevPosPeakHold"] = m_spec.leftDevPosPeakHold;
            m_Variables["leftDevPosPeakAvg"] = m_spec.leftDevPosPeakAvg;
            m_Variables["leftDevNegPeakHold"] = m_spec.leftDevNegPeakHold;
            m_Variables["leftDevNegPeakAvg"] = m_spec.leftDevNegPeakAvg;
            m_Variables["leftDevMidPeak"] = m_spec.leftDevMidPeak;
            m_Variables["leftDevRMS"] = m_spec.leftDevRMS;
            m_Variables["leftModFreq"] = m_spec.leftModFreq;
            m_Variables["leftSINAD"] = m_spec.leftSINAD;
            m_Variables["leftDistortion"] = m_spec.leftDistortion;
            m_Variables["leftTHD"] = m_spec.leftTHD;

            m_Variables["rightDevPosPeakHold"] = m_spec.rightDevPosPeakHold;
            m_Variables["rightDevPosPeakAvg"] = m_spec.rightDevPosPeakAvg;
            m_Variables["rightDevNegPeakHold"] = m_spec.rightDevNegPeakHold;
            m_Variables["rightDevNegPeakAvg"] = m_spec.rightDevNegPeakAvg;
            m_Variables["rightDevMidPeak"] = m_spec.rightDevMidPeak;
            m_Variables["rightDevRMS"] = m_spec.rightDevRMS;
            m_Variables["rightModFreq"] = m_spec.rightModFreq;
            m_Variables["rightSINAD"] = m_spec.rightSINAD;
            m_Variables["rightDistortion"] = m_spec.rightDistortion;
            m_Variables["rightTHD"] = m_spec.rightTHD;

            m_Variables["pilotDetected"] = m_spec.pilotDetected;
            m_Variables["pilotDevPosPeakHold"] = m_spec.pilotDevPosPeakHold;
            m_Variables["pilotDevPosPeakAvg"] = m_spec.pilotDevPosPeakAvg;
            m_Variables["pilotDevNegPeakHold"] = m_spec.pilotDevNegPeakHold;
            m_Variables["pilotDevNegPeakAvg"] = m_spec.pilotDevNegPeakAvg;
            m_Variables["pilotDevMidPeak"] = m_spec.pilotDevMidPeak;
            m_Variables["pilotDevRMS"] = m_spec.pilotDevRMS;
            m_Variables["pilotModFreq"] = m_spec.pilotModFreq;

            m_Variables["RDSDetected"] = m_spec.RDSDetected;
            m_Variables["RDSGroupSyncFlag"] = m_spec.RDSGroupSyncFlag;
            m_Variables["RDSDevPosPeakHold"] = m_spec.RDSDevPosPeakHold;
            m_Variables["RDSDevPosPeakAvg"] = m_spec.RDSDevPosPeakAvg;
            m_Variables["RDSDevNegPeakHold"] = m_spec.RDSDevNegPeakHold;
            m_Variables["RDSDevNegPeakAvg"] = m_spec.RDSDevNegPeakAvg;
            m_Variables["RDSDevMidPeak"] = m_spec.RDSDevMidPeak;
            m_Variables["RDSDevRMS"] = m_spec.RDSDevRMS;
            m_Variables["RDSFreqError"] = m_spec.RDSFreqError;
            m_Variables["RDSPhaseError"] = m_spec.RDSPhaseError;
            m_Variables["RDSTimingOffset"] = m_spec.RDSTimingOffset;
            m_Variables["RDSErrBlockCount"] = m_spec.RDSErrBlockCount;
            m_Variables["RDSTotalBlockCount"] = m_spec.RDSTotalBlockCount;

            m_Variables["MonoWaveform"] = m_spec.MonoWaveform;
            m_Variables["StereoWaveform"] = m_spec.StereoWaveform;
            m_Variables["LWaveform"] = m_spec.LWaveform;
            m_Variables["RWaveform"] = m_spec.RWaveform;

            m_Variables["MonoSpectrum"] = m_spec.MonoSpectrum;
            m_Variables["StereoSpectrum"] = m_spec.StereoSpectrum;
            m_Variables["LSpectrum"] = m_spec.LSpectrum;
            m_Variables["RSpectrum"] = m_spec.RSpectrum;

            m_Variables["RDSMsgV"] = m_spec.RDSMsgV;
            m_Variables["RDSMsgVLen"] = m_spec.RDSMsgVLen;
            }

        /// <summary>
        /// Engine variable names as constants; MonoBW and MPXBw hold the names with spaces.
        /// </summary>
        public class LocalNames
        {
            public const string ModulationFormat = "ModulationFormat";
            public const string LowPassFilterState = "LowPassFilterState";
            public const string LowPassFilterBW = "LowPassFilterBW";
            public const string LowPassFilterOrder = "LowPassFilterOrder";
            public const string LowPassFilterType = "LowPassFilterType";
            public const string LowPassFilterPreWrapFlag = "LowPassFilterPreWrapFlag";
            public const string LowPassFilterPreWrapFreq = "LowPassFilterPreWrapFreq";
            public const string HighPassFilterState = "HighPassFilterState";
            public const string HighPassFilterBW = "HighPassFilterBW";
            public const string HighPassFilterOrder = "HighPassFilterOrder";
            public const string HighPassFilterType = "HighPassFilterType";
            public const string DeEmphasisTao = "DeEmphasisTao";
            public const string DeEmphasisState = "DeEmphasisState";
            public const string CCITTWeightFilterState = "CCITTWeightFilterState";
            public const string BandPassFilterType = "BandPassFilterType";
            public const string AutoCarrierFrequency = "AutoCarrierFrequency";
            public const string AutoCarrierPhase = "AutoCarrierPhase";
            public const string DistortionFFTRBW = "DistortionFFTRBW";
            public const string ResultValidity = "ResultValidity";
            public const string ParameterValidity = "ParameterValidity";
            public const string DoRFSpectrum = "DoRFSpectrum";
            public const string RFSpectrumSpan = "RFSpectrumSpan";
            public const string RFSpectrumRBW = "RFSpectrumRBW";
            public const string RFSpectrum = "RFSpectrum";
            public const string DoWaveform = "DoWaveform";
            public const string WaveformSweepTime = "WaveformSweepTime";
            public const string WaveformOffsetTime = "WaveformOffsetTime";
            public const string WaveformPoints = "WaveformPoints";
            public const string ChannelBW = "ChannelBW";
            public const string Waveform = "Waveform";
            public const string StabilizeWaveform = "StabilizeWaveform";
            public const string DemodTime = "DemodTime";
            public const string DoAFSpectrum = "DoAFSpectrum";
            public const string AFRBW = "AFRBW";
            public const string AFStartFreq = "AFStartFreq";
            public const string AFStopFreq = "AFStopFreq";
            public const string AFSpectrum = "AFSpectrum";
            public const string CarrierPower = "CarrierPower";
            public const string CarrierFreqError = "CarrierFreqError";
            public const string ModulationRate = "ModulationRate";
            public const string SINADCalBW = "SINADCalBW";
            public const string SINAD = "SINAD";
            public const string SNR = "SNR";
            public const string DistOverTotalPower = "DistOverTotalPower";
            public const string THD = "THD";
            public const string DeviationPosPeak = "DeviationPosPeak";
            public const string DeviationPosPeakAvg = "DeviationPosPeakAvg";
            public const string DeviationNegPeak = "DeviationNegPeak";
            public const string DeviationNegPeakAvg = "DeviationNegPeakAvg";
            public const string DeviationMidPeak = "DeviationMidPeak";
            public const string DeviationRMS = "DeviationRMS";
            public const string DepthPosPeak = "DepthPosPeak";
            public const string DepthPosPeakAvg = "DepthPosPeakAvg";
            public const string DepthNegPeak = "DepthNegPeak";
            public const string DepthNegPeakAvg = "DepthNegPeakAvg";
            public const string DepthMidPeak = "DepthMidPeak";
            public const string DepthRMS = "DepthRMS";
            public const string DetectorMode = "DetectorMode";
            public const string DetectAllFlag = "DetectAllFlag";
            public const string ResultOpt = "ResultOpt";
            public const string BebopServer = "BebopServer";
            public const string ModulationSignalType = "ModulationSignalType";
            public const string IqRawDataWaveform = "IQRawDataWaveform";
            public const string AlignedIqDataWaveform = "AlignedIqDataWaveform";
            public const string DemodRawDataWaveform = "DemodRawDataWaveform";
            public const string SampleInterval_PreDemod = "SampleInterval_PreDemod";
            public const string SampleInterval_PostDemod = "SampleInterval_PostDemod";
            public const string SignalingMode = "SignalingMode";
            public const string SignalingToneFreq = "SignalingToneFreq";
            public const string enableFMStereo = "enableFMStereo";
            public const string enableRDSDecode = "enableRDSDecode";
            public const string FFTWindowType = "FFTWindowType";
            public const string bpFilterType = "bpFilterType";
            public const string estimateStereoFreq = "estimateStereoFreq";
            public const string MonoBW = "Mono Signal Bandwidth";
            public const string MPXBw = "MPX Signal Bandwidth";
            public const string carrierFreqOffset = "carrierFreqOffset";
            public const string LeftToRightInDB = "LeftToRightInDB";
            public const string MonoToStereoInDB = "MonoToStereoInDB";
            public const string MPXDevPosPeakHold = "MPXDevPosPeakHold";
            public const string MPXDevPosPeakAvg = "MPXDevPosPeakAvg";
            public const string MPXDevNegPeakHold = "MPXDevNegPeakHold";
            public const string MPXDevNegPeakAvg = "MPXDevNegPeakAvg";
            public const string MPXDevMidPeak = "MPXDevMidPeak";
            public const string MPXDevRMS = "MPXDevRMS";
            public const string MPXModFreq = "MPXModFreq";
            public const string MPXSINAD = "MPXSINAD";
            public const string MPXDistortion = "MPXDistortion";
            public const string MPXTHD = "MPXTHD";
            public const string monoDevPosPeakHold = "monoDevPosPeakHold";
            public const string monoDevPosPeakAvg = "monoDevPosPeakAvg";
            public const string monoDevNegPeakHold = "monoDevNegPeakHold";
            public const string monoDevNegPeakAvg = "monoDevNegPeakAvg";
            public const string monoDevMidPeak = "monoDevMidPeak";
            public const string monoDevRMS = "monoDevRMS";
            public const string monoModFreq = "monoModFreq";
            public const string monoSINAD = "monoSINAD";
            public const string monoDistortion = "monoDistortion";
            public const string monoTHD = "monoTHD";
            public const string stereoDevPosPeakHold = "stereoDevPosPeakHold";
            public const string stereoDevPosPeakAvg = "stereoDevPosPeakAvg";
            public const string stereoDevNegPeakHold = "stereoDevNegPeakHold";
            public const string stereoDevNegPeakAvg = "stereoDevNegPeakAvg";
            public const string stereoDevMidPeak = "stereoDevMidPeak";
            public const string stereoDevRMS = "stereoDevRMS";
            public const string stereoModFreq = "stereoModFreq";
            public const string stereoPhaseOffset = "stereoPhaseOffset";
            public const string stereoFreqError = "stereoFreqError";
            public const string leftDevPosPeakHold = "leftDevPosPeakHold";
            public const string leftDevPosPeakAvg = "leftDevPosPeakAvg";
            public const string leftDevNegPeakHold = "leftDevNegPeakHold";
            public const string leftDevNegPeakAvg = "leftDevNegPeakAvg";
            public const string leftDevMidPeak = "leftDevMidPeak";
            public const string leftDevRMS = "leftDevRMS";
            public const string leftModFreq = "leftModFreq";
            public const string leftSINAD = "leftSINAD";
            public const string leftDistortion = "leftDistortion";
            public const string leftTHD = "leftTHD";
            public const string rightDevPosPeakHold = "rightDevPosPeakHold";
            public const string rightDevPosPeakAvg = "rightDevPosPeakAvg";
            public const string rightDevNegPeakHold = "rightDevNegPeakHold";
            public const string rightDevNegPeakAvg = "rightDevNegPeakAvg";
            public const string rightDevMidPeak = "rightDevMidPeak";
            public const string rightDevRMS = "rightDevRMS";
            public const string rightModFreq = "rightModFreq";
            public const string rightSINAD = "rightSINAD";
            public const string rightDistortion = "rightDistortion";
            public const string rightTHD = "rightTHD";
            public const string pilotDetected = "pilotDetected";
            public const string pilotDevPosPeakHold = "pilotDevPosPeakHold";
            public const string pilotDevPosPeakAvg = "pilotDevPosPeakAvg";
            public const string pilotDevNegPeakHold = "pilotDevNegPeakHold";
            public const string pilotDevNegPeakAvg = "pilotDevNegPeakAvg";
            public const string pilotDevMidPeak = "pilotDevMidPeak";
            public const string pilotDevRMS = "pilotDevRMS";
            public const string pilotModFreq = "pilotModFreq";
            public const string RDSDetected = "RDSDetected";
            public const string RDSGroupSyncFlag = "RDSGroupSyncFlag";
            public const string RDSDevPosPeakHold = "RDSDevPosPeakHold";
            public const string RDSDevPosPeakAvg = "RDSDevPosPeakAvg";
            public const string RDSDevNegPeakHold = "RDSDevNegPeakHold";
            public const string RDSDevNegPeakAvg = "RDSDevNegPeakAvg";
            public const string RDSDevMidPeak = "RDSDevMidPeak";
            public const string RDSDevRMS = "RDSDevRMS";
            public const string RDSFreqError = "RDSFreqError";
            public const string RDSPhaseError = "RDSPhaseError";
            public const string RDSTimingOffset = "RDSTimingOffset";
            public const string RDSErrBlockCount = "RDSErrBlockCount";
            public const string RDSTotalBlockCount = "RDSTotalBlockCount";

            public const string MonoWaveform = "MonoWaveform";
            public const string StereoWaveform = "StereoWaveform";
            public const string LWaveform = "LWaveform";
            public const string RWaveform = "RWaveform";

            public const string MonoSpectrum = "MonoSpectrum";
            public const string StereoSpectrum = "StereoSpectrum";
            public const string LSpectrum = "LSpectrum";
            public const string RSpectrum = "RSpectrum";

            public const string RDSMsgV = "RDSMsgV";
            public const string RDSMsgVLen = "RDSMsgVLen";
        }

        /// <summary>
        /// Default settings and zeroed results. The defaults include FM, a 30 kHz channel, a 2 ms
        /// sweep of 1001 points, AF RBW 180 Hz over 0 to 10 kHz, a 5 MHz RF span with 91 kHz RBW,
        /// and detector mode 2 with all detectors on.
        /// </summary>
        protected class Spec
        {
            public ValObject ModulationFormat = new ValObject("ModulationFormat", AnalogModulation.FM);
            public ValObject LowPassFilterState = new ValObject("LowPassFilterState", false);
            public ValObject LowPassFilterBW = new ValObject("LowPassFilterBW", 0.0);
            public ValObject LowPassFilterOrder = new ValObject("LowPassFilterOrder", 3);
            public ValObject LowPassFilterType = new ValObject("LowPassFilterType", 0);
            public ValObject LowPassFilterPreWrapFlag = new ValObject("LowPassFilterPreWrapFlag", false);
            public ValObject LowPassFilterPreWrapFreq = new ValObject("LowPassFilterPreWrapFreq", 100000.0);

            public ValObject HighPassFilterState = new ValObject("HighPassFilterState", false);
            public ValObject HighPassFilterBW = new ValObject("HighPassFilterBW", 0.0);
            public ValObject HighPassFilterOrder = new ValObject("HighPassFilterOrder", 2);
            public ValObject HighPassFilterType = new ValObject("HighPassFilterType", 0);
            public ValObject DeEmphasisTao = new ValObject("DeEmphasisTao", 0.0);
            public ValObject DeEmphasisState = new ValObject("DeEmphasisState", false);
            public ValObject CCITTWeightFilterState = new ValObject("CCITTWeightFilterState", false);
            public ValObject BandPassFilterType = new ValObject("BandPassFilterType", 0);
            public ValObject AutoCarrierFrequency = new ValObject("AutoCarrierFrequency", false);
            public ValObject AutoCarrierPhase = new ValObject("AutoCarrierPhase", false);
            public ValObject DistortionFFTRBW = new ValObject("DistortionFFTRBW", 20.0);
            public ValObject ResultValidity = new ValObject("ResultValidity", Validity.Valid);
            public ValObject ParameterValidity = new ValObject("ParameterValidity", ParamsValidity.Valid);

            public ValObject DoRFSpectrum = new ValObject("DoRFSpectrum", true);
            public ValObject RFSpectrumSpan = new ValObject("RFSpectrumSpan", 5E+6);
            public ValObject RFSpectrumRBW = new ValObject("RFSpectrumRBW", 91000.0);
            public ValObject RFSpectrum = new ValObject("RFSpectrum", new ArraySegmentEx<double>()); // Double from schema

            public ValObject DoWaveform = new ValObject("DoWaveform", true);
            public ValObject WaveformSweepTime = new ValObject("WaveformSweepTime", 2E-3);
            public ValObject WaveformOffsetTime = new ValObject("WaveformOffsetTime", 0.0);
            public ValObject WaveformPoints = new ValObject("WaveformPoints", 1001);
            public ValObject ChannelBW = new ValObject("ChannelBW", 30.0E3);
            public ValObject Waveform = new ValObject("Waveform", new ArraySegmentEx<double>()); // Double from schema
            public ValObject StabilizeWaveform = new ValObject("StabilizeWaveform", true);
            public ValObject DemodTime = new ValObject("DemodTime", 0.0);

            public ValObject DoAFSpectrum = new ValObject("DoAFSpectrum", true);
            public ValObject AFRBW = new ValObject("AFRBW", 180.0);
            public ValObject AFStartFreq = new ValObject("AFStartFreq", 0.0);
            public ValObject AFStopFreq = new ValObject("AFStopFreq", 10.0E3);
            public ValObject AFSpectrum = new ValObject("AFSpectrum", new ArraySegmentEx<double>()); // Double from schema

            public ValObject CarrierPower = new ValObject("CarrierPower", 0.0);
            public ValObject CarrierFreqError = new ValObject("CarrierFreqError", 0.0);
            public ValObject ModulationRate = new ValObject("ModulationRate", 0.0);
            public ValObject SINADCalBW = new ValObject("SINADCalBW", 0.0);
            public ValObject SINAD = new ValObject("SINAD", 0.0);
            public ValObject SNR = new ValObject("SNR", 0.0);
            public ValObject DistOverTotalPower = new ValObject("DistOverTotalPower", 0.0);
            public ValObject THD = new ValObject("THD", 0.0);
            public ValObject DeviationPosPeak = new ValObject("DeviationPosPeak", 0.0);
            public ValObject DeviationPosPeakAvg = new ValObject("DeviationPosPeakAvg", 0.0);
            public ValObject DeviationNegPeak = new ValObject("DeviationNegPeak", 0.0);
            public ValObject DeviationNegPeakAvg = new ValObject("DeviationNegPeakAvg", 0.0);
            public ValObject DeviationMidPeak = new ValObject("DeviationMidPeak", 0.0);
            public ValObject DeviationRMS = new ValObject("DeviationRMS", 0.0);
            public ValObject DepthPosPeak = new ValObject("DepthPosPeak", 0.0);
            public ValObject DepthPosPeakAvg = new ValObject("DepthPosPeakAvg", 0.0);
            public ValObject DepthNegPeak = new ValObject("DepthNegPeak", 0.0);
            public ValObject DepthNegPeakAvg = new ValObject("DepthNegPeakAvg", 0.0);
            public ValObject DepthMidPeak = new ValObject("DepthMidPeak", 0.0);
            public ValObject DepthRMS = new ValObject("DepthRMS", 0.0);
            public ValObject DetectorMode = new ValObject("DetectorMode", 2);
            public ValObject DetectAllFlag = new ValObject("DetectAllFlag", true);
            public ValObject ResultOpt = new ValObject("ResultOpt", 0x07); //Demod/AM/FM
            public ValObject BebopServer = new ValObject("BebopServer", null); //Instance shared with IQAcquisition MAC_Handler.
            public ValObject ModulationSignelType = new ValObject("ModulationSignalType", true);
            public ValObject RawIqDataWaveform = new ValObject("IQRawDataWaveform", new ArraySegmentEx<float>()); // Float from schema
            public ValObject RawDemodDataWaveform = new ValObject("DemodRawDataWaveform", new ArraySegmentEx<float>()); // Float from schema
            public ValObject AlignedIqDataWaveform = new ValObject("AlignedIqDataWaveform", new ArraySegmentEx<float>()); // Float from schema
            public ValObject SampleInterval_PreDemod = new ValObject("SampleInterval_PreDemod", 0.0);
            public ValObject SampleInterval_PostDemod = new ValObject("SampleInterval_PostDemod", 0.0);
            public ValObject SignalingMode = new ValObject("SignalingMode", false);
            public ValObject SignalingToneFreq = new ValObject("SignalingToneFreq", 250.0);

            public ValObject enableFMStereo = new ValObject("enableFMStereo", false);
            public ValObject enableRDSDecode = new ValObject("enableRDSDecode", false);
            public ValObject FFTWindowType = new ValObject("FFTWindowType", "HANNING");
            public ValObject bpFilterType = new ValObject("bpFilterType", 0);
            public ValObject estimateStereoFreq = new ValObject("estimateStereoFreq", true);
            public ValObject MonoBW = new ValObject("Mono Signal Bandwidth", 0.0);
            public ValObject MPXBW = new ValObject("MPX Signal Bandwidth", 0.0);
            public ValObject carrierFreqOffset = new ValObject("carrierFreqOffset", 0.0f);
            public ValObject LeftToRightInDB = new ValObject("LeftToRightInDB", 0.0f);
            public ValObject MonoToStereoInDB = new ValObject("MonoToStereoInDB", 0.0f);

            public ValObject MPXDevPosPeakHold = new ValObject("MPXDevPosPeakHold", 0.0f);
            public ValObject MPXDevPosPeakAvg = new ValObject("MPXDevPosPeakAvg", 0.0f);
            public ValObject MPXDevNegPeakHold = new ValObject("MPXDevNegPeakHold", 0.0f);
            public ValObject MPXDevNegPeakAvg = new ValObject("MPXDevNegPeakAvg", 0.0f);
            public ValObject MPXDevMidPeak= new ValObject("MPXDevMidPeak", 0.0f);
            public ValObject MPXDevRMS = new ValObject("MPXDevRMS", 0.0f);
            public ValObject MPXModFreq = new ValObject("MPXModFreq", 0.0f);
            public ValObject MPXSINAD = new ValObject("MPXSINAD", 0.0f);
            public ValObject MPXDistortion = new ValObject("MPXDistortion", 0.0f);
            public ValObject MPXTHD = new ValObject("MPXTHD", 0.0f);

            public ValObject monoDevPosPeakHold = new ValObject("monoDevPosPeakHold", 0.0f);
            public ValObject monoDevPosPeakAvg = new ValObject("monoDevPosPeakAvg", 0.0f);
            public ValObject monoDevNegPeakHold = new ValObject("monoDevNegPeakHold", 0.0f);
            public ValObject monoDevNegPeakAvg = new ValObject("monoDevPosPeakAvg", 0.0f);
            public ValObject monoDevMidPeak = new ValObject("monoDevMidPeak", 0.0f);
            public ValObject monoDevRMS = new ValObject("monoDevRMS", 0.0f);
            public ValObject monoModFreq = new ValObject("monoModFreq", 0.0f);
            public ValObject monoSINAD = new ValObject("monoSINAD", 0.0f);
            public ValObject monoDistortion = new ValObject("monoDistortion", 0.0f);
            public ValObject monoTHD = new ValObject("monoTHD", 0.0f);

            public ValObject stereoDevPosPeakHold = new ValObject("stereoDevPosPeakHold", 0.0f);
            public ValObject stereoDevPosPeakAvg = new ValObject("stereoDevPosPeakAvg", 0.0f);
            public ValObject stereoDevNegPeakHold = new ValObject("stereoDevNegPeakHold", 0.0f);
            public ValObject stereoDevNegPeakAvg = new ValObject("stereoDevNegPeakAvg", 0.0f);
            public ValObject stereoDevMidPeak = new ValObject("stereoDevMidPeak", 0.0f);
            public ValObject stereoDevRMS = new ValObject("stereoDevRMS", 0.0f);
            public ValObject stereoModFreq = new ValObject("stereoModFreq", 0.0f);
            public ValObject stereoPhaseOffset = new ValObject("stereoPhaseOffset", 0.0f);
            public ValObject stereoFreqError = new ValObject("stereoFreqError", 0.0f);

            public ValObject leftDevPosPeakHold = new ValObject("leftDevPosPeakHold", 0.0f);
            public ValObject leftDevPosPeakAvg = new ValObject("leftDevPosPeakAvg", 0.0f);
            public ValObject leftDevNegPeakHold = new ValObject("leftDevNegPeakHold", 0.0f);
            public ValObject leftDevNegPeakAvg = new ValObject("leftDevNegPeakAvg", 0.0f);
            public ValObject leftDevMidPeak= new ValObject("leftDevMidPeak", 0.0f);
            public ValObject leftDevRMS = new ValObject("leftDevRMS", 0.0f);
            public ValObject leftModFreq = new ValObject("leftModFreq", 0.0f);
            public ValObject leftSINAD = new ValObject("leftSINAD", 0.0f);
            public ValObject leftDistortion = new ValObject("leftDistortion", 0.0f);
            public ValObject leftTHD = new ValObject("leftTHD", 0.0f);

            public ValObject rightDevPosPeakHold = new ValObject("rightDevPosPeakHold", 0.0f);
            public ValObject rightDevPosPeakAvg = new ValObject("rightDevPosPeakAvg", 0.0f);
            public ValObject rightDevNegPeakHold = new ValObject("rightDevNegPeakHold", 0.0f);
            public ValObject rightDevNegPeakAvg = new ValObject("rightDevNegPeakAvg", 0.0f);
            public ValObject rightDevMidPeak= new ValObject("rightDevMidPeak", 0.0f);
            public ValObject rightDevRMS = new ValObject("rightDevRMS", 0.0f);
            public ValObject rightModFreq = new ValObject("rightModFreq", 0.0f);
            public ValObject rightSINAD = new ValObject("rightSINAD", 0.0f);
            public ValObject rightDistortion = new ValObject("rightDistortion", 0.0f);
            public ValObject rightTHD = new ValObject("rightTHD", 0.0f);

            public ValObject pilotDetected = new ValObject("pilotDetected", false);
            public ValObject pilotDevPosPeakHold = new ValObject("pilotDevPosPeakHold", 0.0f);
            public ValObject pilotDevPosPeakAvg = new ValObject("pilotDevPosPeakAvg", 0.0f);
            public ValObject pilotDevNegPeakHold = new ValObject("pilotDevNegPeakHold", 0.0f);
            public ValObject pilotDevNegPeakAvg = new ValObject("pilotDevNegPeakAvg", 0.0f);
            public ValObject pilotDevMidPeak= new ValObject("pilotDevMidPeak", 0.0f);
            public ValObject pilotDevRMS = new ValObject("pilotDevRMS", 0.0f);
            public ValObject pilotModFreq = new ValObject("pilotModFreq", 0.0f);

            public ValObject RDSDetected = new ValObject("RDSDetected", false);
            public ValObject RDSGroupSyncFlag = new ValObject("RDSGroupSyncFlag", false);
            public ValObject RDSDevPosPeakHold = new ValObject("RDSDevPosPeakHold", 0.0f);
            public ValObject RDSDevPosPeakAvg = new ValObject("RDSDevPosPeakAvg", 0.0f);
            public ValObject RDSDevNegPeakHold = new ValObject("RDSDevNegPeakHold", 0.0f);
            public ValObject RDSDevNegPeakAvg = new ValObject("RDSDevNegPeakAvg", 0.0f);
            public ValObject RDSDevMidPeak= new ValObject("RDSDevMidPeak", 0.0f);
            public ValObject RDSDevRMS = new ValObject("RDSDevRMS", 0.0f);
            public ValObject RDSFreqError = new ValObject("RDSFreqError", 0.0);
            public ValObject RDSPhaseError = new ValObject("RDSPhaseError", 0.0);
            public ValObject RDSTimingOffset = new ValObject("RDSTimingOffset", 0.0);
            public ValObject RDSErrBlockCount = new ValObject("RDSErrBlockCount", 0);
            public ValObject RDSTotalBlockCount= new ValObject("RDSTotalBlockCount", 0);

            public ValObject MonoWaveform = new ValObject("MonoWaveform", new ArraySegmentEx<double>()); // double from schema
            public ValObject StereoWaveform = new ValObject("StereoWaveform", new ArraySegmentEx<double>()); // double from schema
            public ValObject LWaveform = new ValObject("LWaveform", new ArraySegmentEx<double>()); // double from schema
            public ValObject RWaveform = new ValObject("RWaveform", new ArraySegmentEx<double>()); // double from schema

            public ValObject MonoSpectrum = new ValObject("MonoSpectrum", new ArraySegmentEx<double>()); // double from schema
            public ValObject StereoSpectrum = new ValObject("StereoSpectrum", new ArraySegmentEx<double>()); // double from schema
            public ValObject LSpectrum = new ValObject("LSpectrum", new ArraySegmentEx<double>()); // double from schema
            public ValObject RSpectrum = new ValObject("RSpectrum", new ArraySegmentEx<double>()); // double from schema

            public ValObject RDSMsgV = new ValObject("RDSMsgV", new ArraySegmentEx<float>()); // float from Schema
            public ValObject RDSMsgVLen = new ValObject("RDSMsgVLen", 0);

        }
        #endregion

        #region Local Spec Public Properties - Based Upon MAC Engine Variable Schemes

         // All Diagnostics or temporary validation
        [Category("AnalogDemod Variables")]
        public AnalogModulation ModulationFormat
        {
            // The (int) unbox accepts a stored AnalogModulation or int before the enum cast.
            get { return (AnalogModulation)(int)m_spec.ModulationFormat.Value; }
            set { m_spec.ModulationFormat.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool LowPassFilterState
        {
            get { return (bool)m_spec.LowPassFilterState.Value; }
            set { m_spec.LowPassFilterState.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double LowPassFilterBW
        {
            get { return (double)m_spec.LowPassFilterBW.Value; }
            set { m_spec.LowPassFilterBW.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int LowPassFilterOrder
        {
            get { return (int)m_spec.LowPassFilterOrder.Value; }
            set { m_spec.LowPassFilterOrder.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int LowPassFilterType
        {
            get { return (int)m_spec.LowPassFilterType.Value; }
            set { m_spec.LowPassFilterType.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool LowPassFilterPreWrapFlag
        {
            get { return (bool)m_spec.LowPassFilterPreWrapFlag.Value; }
            set { m_spec.LowPassFilterPreWrapFlag.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double LowPassFilterPreWrapFreq
        {
            get { return (double)m_spec.LowPassFilterPreWrapFreq.Value; }
            set { m_spec.LowPassFilterPreWrapFreq.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool HighPassFilterState
        {
            get { return (bool)m_spec.HighPassFilterState.Value; }
            set { m_spec.HighPassFilterState.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double HighPassFilterBW
        {
            get { return (double)m_spec.HighPassFilterBW.Value; }
            set { m_spec.HighPassFilterBW.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int HighPassFilterOrder
        {
            get { return (int)m_spec.HighPassFilterOrder.Value; }
            set { m_spec.HighPassFilterOrder.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int HighPassFilterType
        {
            get { return (int)m_spec.HighPassFilterType.Value; }
            set { m_spec.HighPassFilterType.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DeEmphasisTao
        {
            get { return (double)m_spec.DeEmphasisTao.Value; }
            set { m_spec.DeEmphasisTao.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool DeEmphasisState
        {
            get { return (bool)m_spec.DeEmphasisState.Value; }
            set { m_spec.DeEmphasisState.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool CCITTWeightFilterState
        {
            get { return (bool)m_spec.CCITTWeightFilterState.Value; }
            set { m_spec.CCITTWeightFilterState.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int BandPassFilterType
        {
            get { return (int)m_spec.BandPassFilterType.Value; }
            set { m_spec.BandPassFilterType.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool AutoCarrierFrequency
        {
            get { return (bool)m_spec.AutoCarrierFrequency.Value; }
            set { m_spec.AutoCarrierFrequency.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool AutoCarrierPhase
        {
            get { return (bool)m_spec.AutoCarrierPhase.Value; }
            set { m_spec.AutoCarrierPhase.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DistortionFFTRBW
        {
            get { return (double)m_spec.DistortionFFTRBW.Value; }
            set { m_spec.DistortionFFTRBW.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public Validity ResultValidity
        {
            // Unboxed through int, so either the enum or an int may be stored; SetValidity and
            // ProcessMainData write it.
            get { return (Validity)(int)m_spec.ResultValidity.Value; }
            set { m_spec.ResultValidity.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public ParamsValidity ParameterValidity
        {
            // Same unboxing as ResultValidity; SetupTask and SetParameterValidity write it.
            get { return (ParamsValidity)(int)m_spec.ParameterValidity.Value; }
            set { m_spec.ParameterValidity.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool DoRFSpectrum
        {
            // When false, GenerateRFSpectrum returns at once and RFSpectrum keeps its previous
            // contents.
            get { return (bool)m_spec.DoRFSpectrum.Value; }
            set { m_spec.DoRFSpectrum.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double RFSpectrumSpan
        {
            get { return (double)m_spec.RFSpectrumSpan.Value; }
            set { m_spec.RFSpectrumSpan.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double RFSpectrumRBW
        {
            get { return (double)m_spec.RFSpectrumRBW.Value; }
            set { m_spec.RFSpectrumRBW.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<double> RFSpectrum
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_spec.RFSpectrum.Value; }
            set { m_spec.RFSpectrum.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool DoWaveform
        {
            get { return (bool)m_spec.DoWaveform.Value; }
            set { m_spec.DoWaveform.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double WaveformSweepTime
        {
            // Seconds of waveform shown; also feeds the acquisition time target in setup.
            get { return (double)m_spec.WaveformSweepTime.Value; }
            set { m_spec.WaveformSweepTime.Value = value; }
        }
        
        [Category("AnalogDemod Variables")]
        public double WaveformOffsetTime
        {
            // Converted to demodulated samples to find the first waveform sample in mono mode.
            get { return (double)m_spec.WaveformOffsetTime.Value; }
            set { m_spec.WaveformOffsetTime.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int WaveformPoints
        {
            // GenerateDemodWaveform resizes Waveform to this count on every pass.
            get { return (int)m_spec.WaveformPoints.Value; }
            set { m_spec.WaveformPoints.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double ChannelBW
        {
            // Sets the acquisition sample rate, the span filter choice, the demodulated rate and
            // the resampler bandwidth of the waveform steps.
            get { return (double)m_spec.ChannelBW.Value; }
            set { m_spec.ChannelBW.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<double> Waveform
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_spec.Waveform.Value; }
            set { m_spec.Waveform.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool StabilizeWaveform
        {
            // Only takes effect with a free trigger, where it shifts the waveform start to a
            // midpoint crossing and doubles the time target.
            get { return (bool)m_spec.StabilizeWaveform.Value; }
            set { m_spec.StabilizeWaveform.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DemodTime
        {
            // Raises the acquisition time target when it is longer than the waveform target.
            get { return (double)m_spec.DemodTime.Value; }
            set { m_spec.DemodTime.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool DoAFSpectrum
        {
            get { return (bool)m_spec.DoAFSpectrum.Value; }
            set { m_spec.DoAFSpectrum.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double AFRBW
        {
            // Sets the AF window length (WinShapeFactor / RBW) and the 2/AFRBW acquisition target.
            get { return (double)m_spec.AFRBW.Value; }
            set { m_spec.AFRBW.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double AFStartFreq
        {
            get { return (double)m_spec.AFStartFreq.Value; }
            set { m_spec.AFStartFreq.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double AFStopFreq
        {
            // Mapped to a bin index; past the transform or channel limit, the remaining points are
            // marked invalid.
            get { return (double)m_spec.AFStopFreq.Value; }
            set { m_spec.AFStopFreq.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<double> AFSpectrum
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_spec.AFSpectrum.Value; }
            set { m_spec.AFSpectrum.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double CarrierPower
        {
            get { return (double)m_spec.CarrierPower.Value; }
            set { m_spec.CarrierPower.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double CarrierFreqError
        {
            get { return (double)m_spec.CarrierFreqError.Value; }
            set { m_spec.CarrierFreqError.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double ModulationRate
        {
            get { return (double)m_spec.ModulationRate.Value; }
            set { m_spec.ModulationRate.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double SINADBandwidth
        {
            // SINADBandwidth reads and writes the SINADCalBW value, which setup passes to Bebop.
            get { return (double)m_spec.SINADCalBW.Value; }
            set { m_spec.SINADCalBW.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public double SINAD
        {
            get { return (double)m_spec.SINAD.Value; }
            set { m_spec.SINAD.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double SNR
        {
            get { return (double)m_spec.SNR.Value; }
            set { m_spec.SNR.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DistOverTotalPower
        {
            get { return (double)m_spec.DistOverTotalPower.Value; }
            set { m_spec.DistOverTotalPower.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double THD
        {
            get { return (double)m_spec.THD.Value; }
            set { m_spec.THD.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DeviationPosPeak
        {
            get { return (double)m_spec.DeviationPosPeak.Value; }
            set { m_spec.DeviationPosPeak.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DeviationPosPeakAvg
        {
            get { return (double)m_spec.DeviationPosPeakAvg.Value; }
            set { m_spec.DeviationPosPeakAvg.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DeviationNegPeak
        {
            get { return (double)m_spec.DeviationNegPeak.Value; }
            set { m_spec.DeviationNegPeak.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DeviationNegPeakAvg
        {
            get { return (double)m_spec.DeviationNegPeakAvg.Value; }
            set { m_spec.DeviationNegPeakAvg.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DeviationMidPeak
        {
            get { return (double)m_spec.DeviationMidPeak.Value; }
            set { m_spec.DeviationMidPeak.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DeviationRMS
        {
            get { return (double)m_spec.DeviationRMS.Value; }
            set { m_spec.DeviationRMS.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DepthPosPeak
        {
            get { return (double)m_spec.DepthPosPeak.Value; }
            set { m_spec.DepthPosPeak.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DepthPosPeakAvg
        {
            get { return (double)m_spec.DepthPosPeakAvg.Value; }
            set { m_spec.DepthPosPeakAvg.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DepthNegPeak
        {
            get { return (double)m_spec.DepthNegPeak.Value; }
            set { m_spec.DepthNegPeak.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DepthNegPeakAvg
        {
            get { return (double)m_spec.DepthNegPeakAvg.Value; }
            set { m_spec.DepthNegPeakAvg.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DepthMidPeak
        {
            get { return (double)m_spec.DepthMidPeak.Value; }
            set { m_spec.DepthMidPeak.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double DepthRMS
        {
            get { return (double)m_spec.DepthRMS.Value; }
            set { m_spec.DepthRMS.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int DetectorMode
        {
            // When DetectAllFlag is false, values 0 to 3 pick the single detector whose results
            // ProcessMainData fills.
            get { return (int)m_spec.DetectorMode.Value; }
            set { m_spec.DetectorMode.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool DetectAllFlag
        {
            get { return (bool)m_spec.DetectAllFlag.Value; }
            set { m_spec.DetectAllFlag.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int ResultOpt
        {
            get { return (int)m_spec.ResultOpt.Value; }
            set { m_spec.ResultOpt.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public Agilent.SA.InstInterfaces.IBebopServer BebopServer
        {
            // Must be set before Initialize, which builds Bebop on it.
            get { return (Agilent.SA.InstInterfaces.IBebopServer)m_spec.BebopServer.Value; }
            set { m_spec.BebopServer.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool ModulationSignalType
        {
            // Backed by the field spelled ModulationSignelType.
            get { return (bool)m_spec.ModulationSignelType.Value; }
            set { m_spec.ModulationSignelType.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double BebopMarginTime
        {
            // Read-only view of the settling margin computed in SetupTask.
            get { return m_bebopMarginTime; }
        }

        [Category("AnalogDemod Variables")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> IqRawDataSegment
        {
            // Points at the margin-trimmed IQ segment after each mono pass.
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_spec.RawIqDataWaveform.Value; }
            set { m_spec.RawIqDataWaveform.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> AlignedIqDataSegment
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_spec.AlignedIqDataWaveform.Value; }
            set { m_spec.AlignedIqDataWaveform.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> DemodRawDataSegment
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_spec.RawDemodDataWaveform.Value; }
            set { m_spec.RawDemodDataWaveform.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double SampleInterval_PreDemod
        {
            get { return (double)m_spec.SampleInterval_PreDemod.Value; }
            set { m_spec.SampleInterval_PreDemod.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double SampleInterval_PostDemod
        {
            get { return (double)m_spec.SampleInterval_PostDemod.Value; }
            set { m_spec.SampleInterval_PostDemod.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool SignalingMode
        {
            get { return (bool)m_spec.SignalingMode.Value; }
            set { m_spec.SignalingMode.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double SignalingToneFreq
        {
            get { return (double)m_spec.SignalingToneFreq.Value; }
            set { m_spec.SignalingToneFreq.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool enableFMStereo
        {
            get { return (bool)m_spec.enableFMStereo.Value; }
            // Chooses the stereo path in setup, processing and resource handling; PrepareResources
            // reads it, so the mono-only buffers exist only if it was false when resources were
            // prepared.
            set { m_spec.enableFMStereo.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public bool enableRDSDecode
        {
            get { return (bool)m_spec.enableRDSDecode.Value; }
            set { m_spec.enableRDSDecode.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public String FFTWindowType
        {
            get { return (String)m_spec.FFTWindowType.Value; }
            set { m_spec.FFTWindowType.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public int bpFilterType
        {
            get { return (int)m_spec.bpFilterType.Value; }
            set { m_spec.bpFilterType.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool estimateStereoFreq
        {
            get { return (bool)m_spec.estimateStereoFreq.Value; }
            set { m_spec.estimateStereoFreq.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public double MonoBW
        {
            get { return (double)m_spec.MonoBW.Value; }
            set { m_spec.MonoBW.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public double MPXBW
        {
            get { return (double)m_spec.MPXBW.Value; }
            set { m_spec.MPXBW.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float carrierFreqOffset
        {
            get { return (float)m_spec.carrierFreqOffset.Value; }
            set { m_spec.carrierFreqOffset.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public float LeftToRightInDB
        {
            get { return (float)m_spec.LeftToRightInDB.Value; }
            set { m_spec.LeftToRightInDB.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public float MonoToStereoInDB
        {
            get { return (float)m_spec.MonoToStereoInDB.Value; }
            set { m_spec.MonoToStereoInDB.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public float MPXDevPosPeakHold
        {
            // Stereo results are floats; ProcessMainData narrows Bebop's values when it assigns
            // them.
            get { return (float)m_spec.MPXDevPosPeakHold.Value; }
            set { m_spec.MPXDevPosPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXDevPosPeakAvg
        {
            get { return (float)m_spec.MPXDevPosPeakAvg.Value; }
            set { m_spec.MPXDevPosPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXDevNegPeakHold
        {
            get { return (float)m_spec.MPXDevNegPeakHold.Value; }
            set { m_spec.MPXDevNegPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXDevNegPeakAvg
        {
            get { return (float)m_spec.MPXDevNegPeakAvg.Value; }
            set { m_spec.MPXDevNegPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXDevMidPeak
        {
            get { return (float)m_spec.MPXDevMidPeak.Value; }
            set { m_spec.MPXDevMidPeak.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXDevRMS
        {
            get { return (float)m_spec.MPXDevRMS.Value; }
            set { m_spec.MPXDevRMS.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXModFreq
        {
            get { return (float)m_spec.MPXModFreq.Value; }
            set { m_spec.MPXModFreq.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXSINAD
        {
            get { return (float)m_spec.MPXSINAD.Value; }
            set { m_spec.MPXSINAD.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXDistortion
        {
            get { return (float)m_spec.MPXDistortion.Value; }
            set { m_spec.MPXDistortion.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float MPXTHD
        {
            get { return (float)m_spec.MPXTHD.Value; }
            set { m_spec.MPXTHD.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public float monoDevPosPeakHold
        {
            get { return (float)m_spec.monoDevPosPeakHold.Value; }
            set { m_spec.monoDevPosPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoDevPosPeakAvg
        {
            get { return (float)m_spec.monoDevPosPeakAvg.Value; }
            set { m_spec.monoDevPosPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoDevNegPeakHold
        {
            get { return (float)m_spec.monoDevNegPeakHold.Value; }
            set { m_spec.monoDevNegPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoDevNegPeakAvg
        {
            get { return (float)m_spec.monoDevNegPeakAvg.Value; }
            set { m_spec.monoDevNegPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoDevMidPeak
        {
            get { return (float)m_spec.monoDevMidPeak.Value; }
            set { m_spec.monoDevMidPeak.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoDevRMS
        {
            get { return (float)m_spec.monoDevRMS.Value; }
            set { m_spec.monoDevRMS.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoModFreq
        {
            get { return (float)m_spec.monoModFreq.Value; }
            set { m_spec.monoModFreq.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoSINAD
        {
            get { return (float)m_spec.monoSINAD.Value; }
            set { m_spec.monoSINAD.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoDistortion
        {
            get { return (float)m_spec.monoDistortion.Value; }
            set { m_spec.monoDistortion.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float monoTHD
        {
            get { return (float)m_spec.monoTHD.Value; }
            set { m_spec.monoTHD.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public float stereoDevPosPeakHold
        {
            get { return (float)m_spec.stereoDevPosPeakHold.Value; }
            set { m_spec.stereoDevPosPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float stereoDevPosPeakAvg
        {
            get { return (float)m_spec.stereoDevPosPeakAvg.Value; }
            set { m_spec.stereoDevPosPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float stereoDevNegPeakHold
        {
            get { return (float)m_spec.stereoDevNegPeakHold.Value; }
            set { m_spec.stereoDevNegPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float stereoDevNegPeakAvg
        {
            get { return (float)m_spec.stereoDevNegPeakAvg.Value; }
            set { m_spec.stereoDevNegPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float stereoDevMidPeak
        {
            get { return (float)m_spec.stereoDevMidPeak.Value; }
            set { m_spec.stereoDevMidPeak.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float stereoDevRMS
        {
            get { return (float)m_spec.stereoDevRMS.Value; }
            set { m_spec.stereoDevRMS.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float stereoModFreq
        {
            get { return (float)m_spec.stereoModFreq.Value; }
            set { m_spec.stereoModFreq.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float stereoPhaseOffset
        {
            get { return (float)m_spec.stereoPhaseOffset.Value; }
            set { m_spec.stereoPhaseOffset.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float stereoFreqError
        {
            get { return (float)m_spec.stereoFreqError.Value; }
            set { m_spec.stereoFreqError.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public float leftDevPosPeakHold
        {
            get { return (float)m_spec.leftDevPosPeakHold.Value; }
            set { m_spec.leftDevPosPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftDevPosPeakAvg
        {
            get { return (float)m_spec.leftDevPosPeakAvg.Value; }
            set { m_spec.leftDevPosPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftDevNegPeakHold
        {
            get { return (float)m_spec.leftDevNegPeakHold.Value; }
            set { m_spec.leftDevNegPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftDevNegPeakAvg
        {
            get { return (float)m_spec.leftDevNegPeakAvg.Value; }
            set { m_spec.leftDevNegPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftDevMidPeak
        {
            get { return (float)m_spec.leftDevMidPeak.Value; }
            set { m_spec.leftDevMidPeak.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftDevRMS
        {
            get { return (float)m_spec.leftDevRMS.Value; }
            set { m_spec.leftDevRMS.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftModFreq
        {
            get { return (float)m_spec.leftModFreq.Value; }
            set { m_spec.leftModFreq.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftSINAD
        {
            get { return (float)m_spec.leftSINAD.Value; }
            set { m_spec.leftSINAD.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftDistortion
        {
            get { return (float)m_spec.leftDistortion.Value; }
            set { m_spec.leftDistortion.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float leftTHD
        {
            get { return (float)m_spec.leftTHD.Value; }
            set { m_spec.leftTHD.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public float rightDevPosPeakHold
        {
            get { return (float)m_spec.rightDevPosPeakHold.Value; }
            set { m_spec.rightDevPosPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightDevPosPeakAvg
        {
            get { return (float)m_spec.rightDevPosPeakAvg.Value; }
            set { m_spec.rightDevPosPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightDevNegPeakHold
        {
            get { return (float)m_spec.rightDevNegPeakHold.Value; }
            set { m_spec.rightDevNegPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightDevNegPeakAvg
        {
            get { return (float)m_spec.rightDevNegPeakAvg.Value; }
            set { m_spec.rightDevNegPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightDevMidPeak
        {
            get { return (float)m_spec.rightDevMidPeak.Value; }
            set { m_spec.rightDevMidPeak.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightDevRMS
        {
            get { return (float)m_spec.rightDevRMS.Value; }
            set { m_spec.rightDevRMS.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightModFreq
        {
            get { return (float)m_spec.rightModFreq.Value; }
            set { m_spec.rightModFreq.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightSINAD
        {
            get { return (float)m_spec.rightSINAD.Value; }
            set { m_spec.rightSINAD.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightDistortion
        {
            get { return (float)m_spec.rightDistortion.Value; }
            set { m_spec.rightDistortion.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float rightTHD
        {
            get { return (float)m_spec.rightTHD.Value; }
            set { m_spec.rightTHD.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool pilotDetected
        {
            get { return (bool)m_spec.pilotDetected.Value; }
            set { m_spec.pilotDetected.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float pilotDevPosPeakHold
        {
            get { return (float)m_spec.pilotDevPosPeakHold.Value; }
            set { m_spec.pilotDevPosPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float pilotDevPosPeakAvg
        {
            get { return (float)m_spec.pilotDevPosPeakAvg.Value; }
            set { m_spec.pilotDevPosPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float pilotDevNegPeakHold
        {
            get { return (float)m_spec.pilotDevNegPeakHold.Value; }
            set { m_spec.pilotDevNegPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float pilotDevNegPeakAvg
        {
            get { return (float)m_spec.pilotDevNegPeakAvg.Value; }
            set { m_spec.pilotDevNegPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float pilotDevMidPeak
        {
            get { return (float)m_spec.pilotDevMidPeak.Value; }
            set { m_spec.pilotDevMidPeak.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float pilotDevRMS
        {
            get { return (float)m_spec.pilotDevRMS.Value; }
            set { m_spec.pilotDevRMS.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float pilotModFreq
        {
            get { return (float)m_spec.pilotModFreq.Value; }
            set { m_spec.pilotModFreq.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public bool RDSDetected
        {
            get { return (bool)m_spec.RDSDetected.Value; }
            // With RDSGroupSyncFlag, decides whether the RDS message and block counts are
            // refreshed.
            set { m_spec.RDSDetected.Value = value; }

        }
        [Category("AnalogDemod Variables")]
        public bool RDSGroupSyncFlag
        {
            get { return (bool)m_spec.RDSGroupSyncFlag.Value; }
            set { m_spec.RDSGroupSyncFlag.Value = value; }

        }
        [Category("AnalogDemod Variables")]
        public float RDSDevPosPeakHold
        {
            get { return (float)m_spec.RDSDevPosPeakHold.Value; }
            set { m_spec.RDSDevPosPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float RDSDevPosPeakAvg
        {
            get { return (float)m_spec.RDSDevPosPeakAvg.Value; }
            set { m_spec.RDSDevPosPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float RDSDevNegPeakHold
        {
            get { return (float)m_spec.RDSDevNegPeakHold.Value; }
            set { m_spec.RDSDevNegPeakHold.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float RDSDevNegPeakAvg
        {
            get { return (float)m_spec.RDSDevNegPeakAvg.Value; }
            set { m_spec.RDSDevNegPeakAvg.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float RDSDevMidPeak
        {
            get { return (float)m_spec.RDSDevMidPeak.Value; }
            set { m_spec.RDSDevMidPeak.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public float RDSDevRMS
        {
            get { return (float)m_spec.RDSDevRMS.Value; }
            set { m_spec.RDSDevRMS.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public double RDSFreqError
        {
            get { return (double)m_spec.RDSFreqError.Value; }
            set { m_spec.RDSFreqError.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public double RDSPhaseError
        {
            get { return (double)m_spec.RDSPhaseError.Value; }
            set { m_spec.RDSPhaseError.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public double RDSTimingOffset
        {
            get { return (double)m_spec.RDSTimingOffset.Value; }
            set { m_spec.RDSTimingOffset.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public int RDSErrBlockCount
        {
            get { return (int)m_spec.RDSErrBlockCount.Value; }
            set { m_spec.RDSErrBlockCount.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public int RDSTotalBlockCount
        {
            get { return (int)m_spec.RDSTotalBlockCount.Value; }
            set { m_spec.RDSTotalBlockCount.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<double> MonoWaveform
        { 
            // Filled by GenerateDemodWaveform_Stereo from Bebop's mono output, 1001 points per
            // pass.
            get { return (ArraySegmentEx<double>)m_spec.MonoWaveform.Value; }
            set { m_spec.MonoWaveform.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<double> StereoWaveform
        { 
            get { return (ArraySegmentEx<double>)m_spec.StereoWaveform.Value; }
            set { m_spec.StereoWaveform.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<double> LWaveform
        { 
            get { return (ArraySegmentEx<double>)m_spec.LWaveform.Value; }
            set { m_spec.LWaveform.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<double> RWaveform
        { 
            get { return (ArraySegmentEx<double>)m_spec.RWaveform.Value; }
            set { m_spec.RWaveform.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<double> MonoSpectrum
        { 
            get { return (ArraySegmentEx<double>)m_spec.MonoSpectrum.Value; }
            set { m_spec.MonoSpectrum.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<double> StereoSpectrum
        { 
            get { return (ArraySegmentEx<double>)m_spec.StereoSpectrum.Value; }
            set { m_spec.StereoSpectrum.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<double> LSpectrum
        { 
            get { return (ArraySegmentEx<double>)m_spec.LSpectrum.Value; }
            set { m_spec.LSpectrum.Value = value; }
        }
        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<double> RSpectrum
        { 
            get { return (ArraySegmentEx<double>)m_spec.RSpectrum.Value; }
            set { m_spec.RSpectrum.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public ArraySegmentEx<float> RDSMsgV
        {
            // Holds RDSMsgVLen entries of 1.0 or 0.0 after a synced RDS decode; its capacity is
            // MaxRdsMsgLength.
            get { return (ArraySegmentEx<float>)m_spec.RDSMsgV.Value; }
            set { m_spec.RDSMsgV.Value = value; }
        }

        [Category("AnalogDemod Variables")]
        public int RDSMsgVLen
        {
            // Count of valid RDS message entries, set by ChangeBool2Float.
            get { return (int)m_spec.RDSMsgVLen.Value; }
            set { m_spec.RDSMsgVLen.Value = value; }
        }



        #endregion
    }
}
