/*
 * Runs an IQ capture and passes it to a ResultsConductor, which computes amplitude ratio, time
 * ratio, threshold, modulation index, on/off ratio, peak power and a result buffer. Settings and
 * results are kept in the base class's m_Variables table under the keys in NameStrings, and the
 * typed properties read or write those entries. Initialize must run first because it creates the
 * conductor that the sizing, resource and post-acquisition methods use. Before acquisition,
 * SetupParameterForIqAcqHandler sizes the capture from the symbol settings. After acquisition,
 * ExecutePostAcqProcess copies those settings into the conductor, runs Go, copies the results back
 * and then raises the completed event.
 */
using System;
using System.ComponentModel;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.EtcTimingMAC;
using EventArgs = System.EventArgs;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Derives from MacIQMeasBase, which supplies m_Variables, m_IQAcqHandler, m_Aborted, m_Enabled
    /// and the acquisition hooks overridden below.
    /// </summary>
    [MacEngineAttribute("ETC Timing Measurement Class", "Measurement")]
    public class EtcTiming : MacIQMeasBase
    {
        /// <summary>
        /// Key strings for the m_Variables entries this class reads and writes. ConstructVariables,
        /// the property accessors and ExecutePostAcqProcess all look entries up through these keys,
        /// so each key must stay identical across those places.
        /// </summary>
        public class NameStrings
        {
            /// <summary>
            /// The key text drops the underscore ("ActualAcquisitionPoints"), and
            /// ConstructVariables here does not add this entry.
            /// </summary>
            public static readonly string Actual_AcquisitionPoints;
            public static readonly string BufferCount;
            public static readonly string BufferState;
            public static readonly string RequestIdTag;
            public static readonly string ResultLength;
            public static readonly string SamplesPerSymbol;
            public static readonly string SymbolRate;

            /// <summary>
            /// Result keys. ConstructVariables seeds them with 0.0, or -999 for peak power and null
            /// for the buffer, until a completed analysis overwrites them.
            /// </summary>
            public static readonly string AmplitudeRatio;
            public static readonly string AmplitudeRatioDB;
            public static readonly string TimeRatio;
            public static readonly string Threshold;
            public static readonly string ModulationIndexOuter;
            public static readonly string ModulationIndexInner;
            public static readonly string OnOffRatioOuter;
            public static readonly string OnOffRatioInner;
            public static readonly string PeakPower_dBm;
            public static readonly string ResultBuffer;

            /// <summary>
            /// Runs once, before any NameStrings member is first used, so every key is assigned
            /// before ConstructVariables adds entries under it.
            /// </summary>
            static NameStrings()
                {
                BufferState = "BufferState";
                BufferCount = "BufferCount";
                RequestIdTag = "RequestIdTag";
                Actual_AcquisitionPoints = "ActualAcquisitionPoints";
                ResultLength = "ResultLength";
                SamplesPerSymbol = "SamplesPerSymbol";
                SymbolRate = "SymbolRate";

                AmplitudeRatio = "AmplitudeRatio";
                AmplitudeRatioDB = "AmplitudeRatioDB";
                TimeRatio = "TimeRatio";
                Threshold = "Threshold";
                ModulationIndexInner = "ModulationIndexInner";
                ModulationIndexOuter = "ModulationIndexOuter";
                OnOffRatioInner = "OnOffRatioInner";
                OnOffRatioOuter = "OnOffRatioOuter";
                PeakPower_dBm = "PeakPower_dBm";
                ResultBuffer = "ResultBuffer";
                }
            }

        private const double VOLTS_SQ_TO_0DBM_FOR_50OHM = 10.0;

        /// <summary>
        /// Samples per second. SetupParameterForIqAcqHandler uses it to turn resampled sample
        /// counts into raw acquisition points and into an acquisition time.
        /// </summary>
        private const double HARDWARE_SAMPLE_RATE = 15000000.0;

        /// <summary>
        /// Symbols captured beyond ResultLength when the acquisition is sized. It also serves as
        /// the default ResultLength of 10.
        /// </summary>
        private const int EXTRA_SYMBOLS = 10;

        /// <summary>
        /// Serialises the PrepareResources and ReleaseResources calls made from the Enabled setter.
        /// </summary>
        private object _Lock;

        private int _MaxAcqPoints;

        /// <summary>
        /// Created in Initialize and null before that, so any hook that uses it depends on
        /// Initialize having run.
        /// </summary>
        private ResultsConductor _ResultsConductor;

        public EtcTiming()
            {
            _Lock = new object();
            }

        /// <summary>
        /// Calls the base first so its entries exist, then adds this class's settings and result
        /// entries with their defaults.
        /// </summary>
        protected override void ConstructVariables()
            {
            base.ConstructVariables();

            m_Variables.Add(NameStrings.BufferState, true);
            // Input, reference and trigger-out settings that Initialize sets; the IQ base has none of them.
            m_Variables.Add("SignalInput", Agilent.SA.MAC.PhysicsEnums.SignalInput.FpMainRf);
            m_Variables.Add("DCCoupled", false);
            m_Variables.Add("FrequencyReferenceSource", Agilent.SA.MAC.PhysicsEnums.FrequencyReferenceType.Sense);
            m_Variables.Add("ExternalReferenceFrequency", 10000000.0);
            m_Variables.Add("Trigger1Out", Agilent.SA.MAC.PhysicsEnums.TrigOutMode.Sweeping);
            m_Variables.Add("Trigger1OutPolarity", Agilent.SA.MAC.PhysicsEnums.TriggerOutPolarity.Positive);
            m_Variables.Add("Trigger2Out", Agilent.SA.MAC.PhysicsEnums.TrigOutMode.Sweeping);
            m_Variables.Add("Trigger2OutPolarity", Agilent.SA.MAC.PhysicsEnums.TriggerOutPolarity.Positive);
            // BufferCount and BufferState are copied into the conductor before every Go call.
            // RequestIdTag is only read back through its property.
            m_Variables.Add(NameStrings.BufferCount, 0);
            m_Variables.Add(NameStrings.RequestIdTag, 0);
            // Defaults are 10 result symbols, 50 samples per symbol and a 2.048e6 symbol rate.
            // These three values drive acquisition sizing and are passed to the analysis.
            m_Variables.Add(NameStrings.ResultLength, EXTRA_SYMBOLS);
            m_Variables.Add(NameStrings.SamplesPerSymbol, 50);
            m_Variables.Add(NameStrings.SymbolRate, 2048000.0);

            m_Variables.Add(NameStrings.AmplitudeRatio, 0.0);
            m_Variables.Add(NameStrings.AmplitudeRatioDB, 0.0);
            m_Variables.Add(NameStrings.TimeRatio, 0.0);
            m_Variables.Add(NameStrings.Threshold, 0.0);
            m_Variables.Add(NameStrings.ModulationIndexOuter, 0.0);
            m_Variables.Add(NameStrings.ModulationIndexInner, 0.0);
            m_Variables.Add(NameStrings.OnOffRatioOuter, 0.0);
            m_Variables.Add(NameStrings.OnOffRatioInner, 0.0);
            m_Variables.Add(NameStrings.PeakPower_dBm, -999.0);
            m_Variables.Add(NameStrings.ResultBuffer, null);
            }

        /// <summary>
        /// Does nothing if the run was aborted or no float data arrived. Otherwise it publishes the
        /// handler's error and status information, analyses only when both the point count and the
        /// data are non-empty, and raises the completed event only after the results have been
        /// stored.
        /// </summary>
        protected override void ExecutePostAcqProcess()
            {
            if (!m_Aborted && null != m_IQAcqHandler && null != m_IQAcqHandler.DataFloat)
                {
                m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
                m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

                // Every code reaches callers through ErrorsAndWarnings above. Only code 1006 also
                // changes a setting here.
                if (0 != m_IQAcqHandler.ErrorsAndWarnings.Count)
                    {
                    foreach (int error in m_IQAcqHandler.ErrorsAndWarnings.Keys)
                        {
                        // Error 1006 signifies that a trigger has not been found within the
                        // the Trigger TimeOut period and has Auto Triggered instead. If
                        // Auto Triggering has been selected then this error should be ignored.
                        if ((1006 == error) && ((bool)m_Variables["AutoTrigger"].Value == false))
                            {
                            m_Variables["AutoTriggerTime"].Value = Double.MaxValue;
                            }
                        }
                    }

                // Stored before the analysis check, so a zero point count is still visible through
                // Actual_AcquisitionPoints.
                m_Variables[NameStrings.Actual_AcquisitionPoints].Value = m_IQAcqHandler.ActualAcquisitionPoints;

                // Re-tests m_Aborted, so an abort seen at this point skips the analysis and the
                // completed event.
                if (0 != m_IQAcqHandler.ActualAcquisitionPoints
                    && null != m_IQAcqHandler.DataFloat
                    && 0 != m_IQAcqHandler.DataFloat.Length
                    && !m_Aborted)
                    {
                    // Settings are re-read from m_Variables before each Go, so property changes
                    // made between runs take effect at the next analysis.
                    _ResultsConductor.BufferState = (bool)m_Variables[NameStrings.BufferState].Value;
                    _ResultsConductor.BufferCount = (int)m_Variables[NameStrings.BufferCount].Value;
                    _ResultsConductor.SymbolRate = (double)m_Variables[NameStrings.SymbolRate].Value;
                    _ResultsConductor.SamplesPerSymbol = (int)m_Variables[NameStrings.SamplesPerSymbol].Value;
                    _ResultsConductor.ResultLength = (int)m_Variables[NameStrings.ResultLength].Value;

                    // Analyses the float IQ data using the handler's sample interval and actual
                    // point count. Every result read below comes from the conductor after this
                    // call returns.
                    _ResultsConductor.Go(m_IQAcqHandler.DataFloat, m_IQAcqHandler.SampleInterval, m_IQAcqHandler.ActualAcquisitionPoints);

                    m_Variables[NameStrings.AmplitudeRatio].Value = _ResultsConductor.AmplitudeRatio;
                    m_Variables[NameStrings.AmplitudeRatioDB].Value = _ResultsConductor.AmplitudeRatioDB;
                    m_Variables[NameStrings.TimeRatio].Value = _ResultsConductor.TimeRatio;
                    m_Variables[NameStrings.Threshold].Value = _ResultsConductor.Threshold;
                    m_Variables[NameStrings.ModulationIndexOuter].Value = _ResultsConductor.ModulationIndexOuter;
                    m_Variables[NameStrings.ModulationIndexInner].Value = _ResultsConductor.ModulationIndexInner;
                    // The OnOffRatio entries receive the conductor's dB forms, OnOffRatioOuterDB
                    // and OnOffRatioInnerDB.
                    m_Variables[NameStrings.OnOffRatioOuter].Value = _ResultsConductor.OnOffRatioOuterDB;
                    m_Variables[NameStrings.OnOffRatioInner].Value = _ResultsConductor.OnOffRatioInnerDB;
                    m_Variables[NameStrings.PeakPower_dBm].Value = _ResultsConductor.PeakPower_dBm;
                    // The ResultBuffer property casts this value to ArraySegmentEx<double>.
                    m_Variables[NameStrings.ResultBuffer].Value = _ResultsConductor.ResultData;

                    if (!m_Aborted)
                        {
                        SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        }
                    }
                }
            }

        /// <summary>
        /// Base initialization runs first. The conductor is then built from the base's float and
        /// double array managers, and the acquisition defaults overwrite the base values: 5835 MHz
        /// centre, 300 points over 20 µs, flat-top filter, 6 dB electronic attenuation and a
        /// free-running trigger. The handler's point count and time are later written separately by
        /// SetupParameterForIqAcqHandler.
        /// </summary>
        public override void Initialize(IMac handler)
            {
            base.Initialize(handler);
            _ResultsConductor = new ResultsConductor(GetArrayManagerMac<float>(), GetArrayManagerMac<double>());

            // 5835.0 × 1000 × 1000 = 5.835e9 Hz.
            m_Variables["CenterFrequency"].Value = 5835.0*1000.0*1000.0;
            m_Variables["AcquisitionPoints"].Value = 300;
            m_Variables["AcquisitionTime"].Value = 20e-6;
            m_Variables["IFType"].Value = Agilent.SA.MAC.PhysicsEnums.IFTypes.Auto;
            m_Variables["PreFilterEnable"].Value = Agilent.SA.MAC.PhysicsEnums.PreFilterEnable.Auto;
            m_Variables["PreFilterBW"].Value = 10000000.0;
            m_Variables["FilterShape"].Value = Agilent.SA.MAC.PhysicsEnums.RBWType.FlatTop;
            m_Variables["TimeCorrections"].Value = MiscEnums.OffOnAuto.On;
            m_Variables["ADCDither"].Value = Agilent.SA.MAC.PhysicsEnums.AdcDither.Auto;
            m_Variables["VideoDecimationMode"].Value = Agilent.SA.MAC.PhysicsEnums.AutoManual.Manual;
            // Manual mode with a decimation of 1 keeps the capture undecimated.
            m_Variables["VideoDecimation"].Value = 1;
            m_Variables["DataFormat"].Value = PhysicsEnums.DataFormat.Float;
            m_Variables["ElecAttBypass"].Value = false;
            m_Variables["ElecAttenuation"].Value = 6d;
            m_Variables["MechAttenuation"].Value = 0d;
            m_Variables["ExternalAtten"].Value = 0d;
            m_Variables["IFGain"].Value = 0d;
            m_Variables["RFGain"].Value = 3d;
            m_Variables["PreAmpMode"].Value = Agilent.SA.MAC.PhysicsEnums.PreAmpMode.Off;
            m_Variables["LOMode"].Value = Agilent.SA.MAC.PhysicsEnums.LOMode.Default;
            m_Variables["UsePreSelector"].Value = true;
            m_Variables["PreSelectorOffset"].Value = 0d;
            m_Variables["SignalInput"].Value = Agilent.SA.MAC.PhysicsEnums.SignalInput.FpMainRf;
            m_Variables["DCCoupled"].Value = false;
            m_Variables["FrequencyReferenceSource"].Value = Agilent.SA.MAC.PhysicsEnums.FrequencyReferenceType.Sense;
            m_Variables["ExternalReferenceFrequency"].Value = 10000000.0;
            m_Variables["Trigger1Out"].Value = Agilent.SA.MAC.PhysicsEnums.TrigOutMode.Sweeping;
            m_Variables["Trigger1OutPolarity"].Value = Agilent.SA.MAC.PhysicsEnums.TriggerOutPolarity.Positive;
            m_Variables["Trigger2Out"].Value = Agilent.SA.MAC.PhysicsEnums.TrigOutMode.Sweeping;
            m_Variables["Trigger2OutPolarity"].Value = Agilent.SA.MAC.PhysicsEnums.TriggerOutPolarity.Positive;
            m_Variables["TriggerDelay"].Value = 0d;
            m_Variables["TriggerDelayState"].Value = false;
            m_Variables["TriggerDelayPoints"].Value = 0;
            m_Variables["TriggerHoldoff"].Value = 0d;
            m_Variables["TriggerLevel"].Value = 0d;
            m_Variables["TriggerSlope"].Value = Agilent.SA.MAC.PhysicsEnums.TriggerSlope.Positive;
            m_Variables["TriggerSource"].Value = Agilent.SA.MAC.PhysicsEnums.TriggerSource.Free;
            m_Variables["TriggerTimeout"].Value = 0d;
            // ExecutePostAcqProcess may raise AutoTriggerTime to Double.MaxValue. Initialize is
            // where it is set back to 1e-6.
            m_Variables["AutoTriggerTime"].Value = 1e-6;
            m_Variables["AutoTrigger"].Value = false;
            m_Variables["FrameTriggerPeriod"].Value = 0d;
            m_Variables["FrameTriggerSync"].Value = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource.None;
            m_Variables["FrameTrigOffsetOnce"].Value = 0d;
            }

        /// <summary>
        /// Both resource methods delegate to the conductor, and the Enabled setter calls them while
        /// holding _Lock.
        /// </summary>
        public override void PrepareResources()
            {
            _ResultsConductor.PrepareResources();
            }

        public override void ReleaseResources()
            {
            _ResultsConductor.ReleaseResources();
            }

        protected override void SetupTask()
            {
            base.SetupTask();

            // need to call directly rather than by setting the variables since we are not necessarily
            // single-shotting the IQ measurement (for example when running in the panel this runs
            // continuously which is why we are running this here rather than in SetupAcquisition which
            // gets run more than once per task)
            m_IQAcqHandler.PreviewSettings();
            }

        /// <summary>
        /// Sizes the capture from the symbol settings. The resampled samples are (ResultLength +
        /// EXTRA_SYMBOLS) × SamplesPerSymbol plus the conductor's ResamplerSettlingLength; this
        /// count is scaled by the hardware-to-resampled rate ratio, rounded up and doubled. Example
        /// with the defaults and a settling length of 0: (10 + 10) × 50 = 1000; the ratio is 15e6 /
        /// (2.048e6 × 50) = 0.146484375; ceil(146.48) = 147, doubled to 294 points, and 294 / 15e6
        /// = 19.6 µs.
        /// </summary>
        protected override void SetupParameterForIqAcqHandler()
            {
            base.SetupParameterForIqAcqHandler();

            int resultLength = (int)m_Variables[NameStrings.ResultLength].Value;
            double symbolRate = (double)m_Variables[NameStrings.SymbolRate].Value;
            int samplesPerSymbol = (int)m_Variables[NameStrings.SamplesPerSymbol].Value;

            int totalSamples = (resultLength + EXTRA_SYMBOLS) * samplesPerSymbol;

            totalSamples += _ResultsConductor.ResamplerSettlingLength;

            // the ratio of the hardware sample rate to the resampled rate
            double symbolsPerSample = HARDWARE_SAMPLE_RATE / (symbolRate * samplesPerSymbol);

            // Ceiling rounds any fractional point up, so the raw capture is never shorter than the
            // scaled sample count.
            int totalDataPoints = (int)System.Math.Ceiling(totalSamples * symbolsPerSample);
            totalDataPoints *= 2;

            m_IQAcqHandler.Variables["AcquisitionPoints"].Value = totalDataPoints;
            // Dividing by the double constant keeps this a floating-point time in seconds.
            m_IQAcqHandler.Variables["AcquisitionTime"].Value = (totalDataPoints / HARDWARE_SAMPLE_RATE);
            }

        /// <summary>
        /// The getter reads m_Enabled directly. The setter lets the base store the flag, then under
        /// _Lock prepares resources on true or releases them on false, so every assignment makes
        /// one call, even one that repeats the current value.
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

                lock (_Lock)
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
                }
            }

        /// <summary>
        /// The parameter properties write m_Variables with no range check. A new value is used the
        /// next time the acquisition is sized or an analysis runs.
        /// </summary>
        [Category("ETC Timing Parameters")]
        public int ResultLength
            {
            get
                {
                return (int)m_Variables[NameStrings.ResultLength].Value;
                }
            set
                {
                m_Variables[NameStrings.ResultLength].Value = value;
                }
            }

        [Category("ETC Timing Parameters")]
        public int SamplesPerSymbol
            {
            get
                {
                return (int)m_Variables[NameStrings.SamplesPerSymbol].Value;
                }
            set
                {
                m_Variables[NameStrings.SamplesPerSymbol].Value = value;
                }
            }

        [Category("ETC Timing Parameters")]
        public double SymbolRate
            {
            get
                {
                return (double)m_Variables[NameStrings.SymbolRate].Value;
                }
            set
                {
                m_Variables[NameStrings.SymbolRate].Value = value;
                }
            }

        [Category("ETC Timing Parameters")]
        public int BufferCount
            {
            get
                {
                return (int)m_Variables[NameStrings.BufferCount].Value;
                }
            set
                {
                m_Variables[NameStrings.BufferCount].Value = value;
                }
            }

        [Category("ETC Timing Parameters")]
        public bool BufferState
            {
            get
                {
                return (bool)m_Variables[NameStrings.BufferState].Value;
                }
            set
                {
                m_Variables[NameStrings.BufferState].Value = value;
                }
            }

        /// <summary>
        /// Kept in a plain field rather than in m_Variables, unlike the other parameters.
        /// </summary>
        [Category("ETC Timing Parameters")]
        public int MaxAcqPoints
            {
            get
                {
                return _MaxAcqPoints;
                }
            set
                {
                _MaxAcqPoints = value;
                }
            }

        /// <summary>
        /// The result properties are read-only casts of m_Variables entries filled by
        /// ExecutePostAcqProcess. Before the first analysis they return the seeded defaults.
        /// </summary>
        [Category("ETC Timing Results")]
        public int Actual_AcquisitionPoints
            {
            get
                {
                return (int)m_Variables[NameStrings.Actual_AcquisitionPoints].Value;
                }
            }

        /// <summary>
        /// No member of this class changes this value from its default of 0.
        /// </summary>
        [Category("ETC Timing Results")]
        public int RequestIdTag
            {
            get
                {
                return (int)m_Variables[NameStrings.RequestIdTag].Value;
                }
            }

        [Category("ETC Timing Results")]
        public double AmplitudeRatio
            {
            get
                {
                return (double)m_Variables[NameStrings.AmplitudeRatio].Value;
                }
            }

        [Category("ETC Timing Results")]
        public double AmplitudeRatioDB
            {
            get
                {
                return (double)m_Variables[NameStrings.AmplitudeRatioDB].Value;
                }
            }

        [Category("ETC Timing Results")]
        public double TimeRatio
            {
            get
                {
                return (double)m_Variables[NameStrings.TimeRatio].Value;
                }
            }

        [Category("ETC Timing Results")]
        public double Threshold
            {
            get
                {
                return (double)m_Variables[NameStrings.Threshold].Value;
                }
            }

        [Category("ETC Timing Results")]
        public double ModulationIndexOuter
            {
            get
                {
                return (double)m_Variables[NameStrings.ModulationIndexOuter].Value;
                }
            }

        [Category("ETC Timing Results")]
        public double ModulationIndexInner
            {
            get
                {
                return (double)m_Variables[NameStrings.ModulationIndexInner].Value;
                }
            }

        /// <summary>
        /// Holds the conductor's OnOffRatioOuterDB value, so the figure is in dB.
        /// </summary>
        [Category("ETC Timing Results")]
        public double OnOffRatioOuter
            {
            get
                {
                return (double)m_Variables[NameStrings.OnOffRatioOuter].Value;
                }
            }

        [Category("ETC Timing Results")]
        public double OnOffRatioInner
            {
            get
                {
                return (double)m_Variables[NameStrings.OnOffRatioInner].Value;
                }
            }

        /// <summary>
        /// Returns -999 until an analysis completes.
        /// </summary>
        [Category("ETC Timing Results")]
        public double PeakPower_dBm
            {
            get
                {
                return (double)m_Variables[NameStrings.PeakPower_dBm].Value;
                }
            }

        /// <summary>
        /// Null until the first analysis stores the conductor's ResultData.
        /// </summary>
        [Category("ETC Timing Results")]
        public ArraySegmentEx<double> ResultBuffer
            {
            get
                {
                return (ArraySegmentEx<double>)m_Variables[NameStrings.ResultBuffer].Value;
                }
            }
        }
    }
