/*
 * Runs a swept channel-power measurement on one carrier or on several. `ConstructVariables`
 * registers the inputs and outputs in `m_Variables`, and the accessors read and write through
 * those keys. `SetupTask` and the `Set*PhysicsParameters` methods configure the acquisitions
 * before each run. `ExecuteTask` clears the valid flag and hands off to the base class, whose
 * post-processing callback `DoPostProcess` does the work. That callback averages the acquired
 * trace and can pass it through a root-raised-cosine filter engine. It then integrates power with
 * the channel power engine, publishes the results and raises Completed. Both engines are created
 * lazily, and `Dispose` unsubscribes from and releases them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Design;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.Dsp;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    [MacEngine("Channel Power Measurement Class", "Measurement")]
    public class ChannelPower : MacGateSweptMeasBase
    {
        #region NameStrings
        /// <summary>
        /// Keys into `m_Variables`; `ConstructVariables` registers each of these names, and every
        /// accessor and processing step looks values up by them.
        /// </summary>
        public static class NameStrings
        {
            public const string SpectrumTrace = "SpectrumTrace";
            public const string ChannelPower = "ChannelPower";
            public const string PowerSpectralDensity = "PowerSpectralDensity";
            public const string SyncTrace = "SyncTrace";
            public const string ZeroSpanTrace = "ZeroSpanTrace";
            public const string ChannelPowerPerCarrier = "ChannelPowerPerCarrier";
            public const string PsdPerCarrier = "PsdPerCarrier";
            public const string ChannelPowerPerFormat = "ChannelPowerPerFormat";
            public const string PsdPerFormat = "PsdPerFormat";
            public const string IntegrationBW = "IntegrationBW";
            public const string NoiseBwRatio = "NoiseBwRatio";
            public const string RRCFilterOnOff = "RRCFilterOnOff";
            public const string RRCFilterBW = "RRCFilterBW";
            public const string RRCFilterAlpha = "RRCFilterAlpha";
            public const string AvgHoldNumber = "AvgHoldNumber";
            public const string AverageType = "AverageType";
            public const string PhaseNoiseOpt = "PhaseNoiseOpt";
            public const string EnablePeakDensityPerMHz = "EnablePeakDensityPerMHz";
            public const string MultiCarrierMeasEnabled = "MultiCarrierMeasEnabled";
            public const string NumberOfCarriers = "NumberOfCarriers";
            public const string NumberOfFormats = "NumberOfFormats";
            public const string InfoPerCarrierCollection = "InfoPerCarrierCollection";
        }
        #endregion
        /// <summary>
        /// Settings for one carrier in a multi-carrier measurement. Because this is a struct,
        /// changing a property on an element read from a list does not change the stored element;
        /// replace the element in the list instead.
        /// </summary>
        public struct InfoPerCarrier
        {
            private bool _IsCarrierOn;
            private double _CarrierFrequency;
            private double _IntegrationBW;
            private double _NoiseBwRatio;
            private bool _RRCFilterOnOff;
            private double _RRCFilterBW;
            private double _RRCFilterAlpha;
            /// <summary>
            /// Selects which per-format accumulator in `DoPostProcess` this carrier adds to; it
            /// must be at least 0 and less than `NumberOfFormats`, or the list indexing there
            /// throws.
            /// </summary>
            private int _FormatID;
            /// <summary>
            /// Slot in the per-carrier result lists; those lists have one entry per element of the
            /// collection, so it must be at least 0 and less than the collection's count.
            /// </summary>
            private int _Index;
            
            public InfoPerCarrier(
                bool isCarrierOn,
                double carrierFrequency,
                double integrationBw,
                double noiseBwRatio,
                bool rrcFilterOnOff,
                double rrcFilterBw,
                double rrcFilterAlpha,
                int formatID,
                int index)
            {
                _IsCarrierOn = isCarrierOn;
                _CarrierFrequency = carrierFrequency;
                _IntegrationBW = integrationBw;
                _NoiseBwRatio = noiseBwRatio;
                _RRCFilterOnOff = rrcFilterOnOff;
                _RRCFilterBW = rrcFilterBw;
                _RRCFilterAlpha = rrcFilterAlpha;
                _FormatID = formatID;
                _Index = index;
            }

            public bool IsCarrierOn
            {
                get { return _IsCarrierOn; }
                set { _IsCarrierOn = value; }
            }

            public double CarrierFrequency
            {
                get { return _CarrierFrequency; }
                set { _CarrierFrequency = value; }
            }

            public double IntegrationBW
            {
                get { return _IntegrationBW; }
                set { _IntegrationBW = value; }
            }

            public double NoiseBwRatio
            {
                get { return _NoiseBwRatio; }
                set { _NoiseBwRatio = value; }
            }

            public bool RRCFilterOnOff
            {
                get { return _RRCFilterOnOff; }
                set { _RRCFilterOnOff = value; }
            }

            public double RRCFilterBW
            {
                get { return _RRCFilterBW; }
                set { _RRCFilterBW = value; }
            }

            public double RRCFilterAlpha
            {
                get { return _RRCFilterAlpha; }
                set { _RRCFilterAlpha = value; }
            }
            public int FormatID
            {
                get { return _FormatID; }
                set { _FormatID = value; }
            }

            public int Index
            {
                get { return _Index; }
                set { _Index = value; }
            }
        };

        #region Constants
        /// <summary>
        /// Capacity given to both averaged-trace buffers and to the RRC filter engine; an
        /// acquisition with more points than this does not fit them.
        /// </summary>
        const int MAX_SWEEP_POINTS = 20001;
        #endregion
        #region Instance Data
        /// <summary>
        /// Guards `Dispose` so that a second call returns at once.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Written by `ExecuteTask` and `DoPostProcess` and read through `DataValid`; volatile so a
        /// reader on another thread sees the latest write.
        /// </summary>
        private volatile bool m_dataValid = false;
        
        private ChannelPowerEngine m_channelPowerEngine = null;
        
        /// <summary>
        /// The completed and aborted handlers are kept in fields so that `Dispose` can remove the
        /// same delegate instances it added in `Initialize`.
        /// </summary>
        private EventHandler m_channelPowerEngineCompleted = null;
        private EventHandler m_channelPowerEngineAborted = null;

        /// <summary>
        /// Created only on demand, either in `SetupTask` when the global RRC flag is on or per
        /// carrier in `DoPostProcess`; it stays null otherwise.
        /// </summary>
        private FreqDomainFilterEngine m_rrcFilterEngine = null;

        /// <summary>
        /// Running power average for the averaging types other than `Maximum` and `Minimum`. It is
        /// kept apart from the published trace so that noise corrections applied to that trace
        /// never feed back into the average.
        /// </summary>
        private ArraySegmentEx<float> m_averagedTraceBuffer = new ArraySegmentEx<float>();
        /// <summary>
        /// The trace that is published as `SpectrumTrace` and fed to the engines. The `Maximum` and
        /// `Minimum` holds also update it in place across sweeps.
        /// </summary>
        private ArraySegmentEx<float> m_actualAveragedTrace = new ArraySegmentEx<float>();
        #endregion Instance Data

        /// <summary>
        /// Construct a new ChannelPower.
        /// </summary>
        public ChannelPower() : base()
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "Constructor ChannelPower()",
                "ChannelPowerMac");
        }
        
        #region Public Methods
        /// <summary>
        /// Registers every variable with its default. A key must be added here before any accessor
        /// indexes it. Examples of defaults are a 5 MHz integration bandwidth, RMS averaging over 1
        /// trace, and RRC filtering off with 3.84e6 bandwidth and alpha 0.22. Result and trace
        /// entries start as null or 0.0.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            m_Variables.Add(NameStrings.AvgHoldNumber, 1);
            m_Variables.Add(NameStrings.AverageType, AverageEnums.AverageType.Rms);
            m_Variables.Add(NameStrings.IntegrationBW, 5e6);
            m_Variables.Add(NameStrings.NoiseBwRatio, 1.06);
            m_Variables.Add(NameStrings.RRCFilterOnOff, false);
            m_Variables.Add(NameStrings.RRCFilterBW, 3.84e6);
            m_Variables.Add(NameStrings.RRCFilterAlpha, 0.22);
            m_Variables.Add(NameStrings.ChannelPower, 0.0);
            m_Variables.Add(NameStrings.PowerSpectralDensity, 0.0);
            m_Variables.Add(NameStrings.SpectrumTrace, null);
            m_Variables.Add(NameStrings.SyncTrace, null);
            m_Variables.Add(NameStrings.ZeroSpanTrace, null);
            m_Variables.Add(NameStrings.PhaseNoiseOpt, 3);
            m_Variables.Add("StatusBits", null);
            m_Variables.Add(NameStrings.EnablePeakDensityPerMHz, false);
            m_Variables.Add(NameStrings.MultiCarrierMeasEnabled, false);
            m_Variables.Add(NameStrings.NumberOfCarriers, 1);
            m_Variables.Add(NameStrings.NumberOfFormats, 1);
            m_Variables.Add(NameStrings.InfoPerCarrierCollection, null);
            m_Variables.Add(NameStrings.ChannelPowerPerCarrier, null);
            m_Variables.Add(NameStrings.PsdPerCarrier, null);
            m_Variables.Add(NameStrings.ChannelPowerPerFormat, null);
            m_Variables.Add(NameStrings.PsdPerFormat, null);
            m_Variables.Add("IfDithering", false);
            m_Variables.Add("ImageProtection", false);
        }

        /// <summary>
        /// Reserves room for 20001 points in both averaged-trace buffers, then sets each to zero
        /// length. `DoPostProcess` later sizes them to the acquired point count.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            AllocSegment(m_actualAveragedTrace, MAX_SWEEP_POINTS).Resize(0);
            AllocSegment(m_averagedTraceBuffer, MAX_SWEEP_POINTS).Resize(0);
        }

        /// <summary>
        /// Unsubscribes from the channel power engine before disposing it, so it cannot call back
        /// into this object. The engine references are set to null even when `disposing` is false,
        /// and the base class is disposed before the flag is set.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (m_disposed)
                return;
            if (disposing)
            {
                if (m_channelPowerEngine != null)
                {
                    m_channelPowerEngine.Completed -= this.m_channelPowerEngineCompleted;
                    m_channelPowerEngine.Aborted -= this.m_channelPowerEngineAborted;
                    m_channelPowerEngine.Dispose();
                }
                if (m_rrcFilterEngine != null)
                {
                    m_rrcFilterEngine.Dispose();
                }
            }

            m_channelPowerEngine = null;
            m_rrcFilterEngine = null;

            base.Dispose(disposing);
            m_disposed = true;
        }

        /// <summary>
        /// Set to false to disable this block.  When disabled, no action is taken when Execute is 
        /// called, and output variables are not updated.  Default is true.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            // Passes the flag to the channel power engine as well, then allocates or frees this
            // block's resources. The engine must already exist, which means `Initialize` has to
            // run before this setter.
            set
            {
                base.Enabled = value;
                m_channelPowerEngine.Enabled = value;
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
        #endregion Public Methods
        #region Public Accessors
        /// <summary>
        /// Number of IF power traces to use in the average calculation
        /// </summary>
        public int AvgHoldNumber
        {
            get
            {
                return (int)m_Variables[NameStrings.AvgHoldNumber].Value;
            }
            set
            {
                m_Variables[NameStrings.AvgHoldNumber].Value = value;
            }
        }
        /// <summary>
        /// Method used to calculate average data
        /// </summary>
        public AverageEnums.AverageType AverageType
        {
            get
            {
                return (AverageEnums.AverageType)m_Variables[NameStrings.AverageType].Value;
            }
            set
            {
                m_Variables[NameStrings.AverageType].Value = value;
            }
        }
        /// <summary>
        /// Indicates whether measurement data is valid
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public bool DataValid
        {
            get
            {
                return (m_dataValid);
            }
        }
        /// <summary>
        /// Bandwidth used for integration in the calculation of channel power
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public double IntegrationBW
        {
            get
            {
                return (double)m_Variables[NameStrings.IntegrationBW].Value;
            }
            set
            {
                m_Variables[NameStrings.IntegrationBW].Value = value;
            }
        }
        /// <summary>
        /// Ratio of noise equivalent bandwidth to RBW
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public double NoiseBwRatio
        {
            get
            {
                return (double)m_Variables[NameStrings.NoiseBwRatio].Value;
            }
            set
            {
                m_Variables[NameStrings.NoiseBwRatio].Value = value;
            }
        }
        /// <summary>
        /// Correction factor to 1 MHz noise bandwidth for calculation of power spectral density.
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public bool EnablePeakDensityPerMHz
        {
            get
            {
                return (bool)m_Variables[NameStrings.EnablePeakDensityPerMHz].Value;
            }
            set
            {
                m_Variables[NameStrings.EnablePeakDensityPerMHz].Value = value;
            }
        }
        /// <summary>
        /// Stored under a literal key rather than a `NameStrings` constant; the code shown here
        /// never reads it.
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public bool IfDithering
        {
            get
            {
                return (bool) m_Variables["IfDithering"].Value;
            }
            set
            {
                m_Variables["IfDithering"].Value = value;
            }
        }
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public bool ImageProtection
        {
            get
            {
                return (bool)m_Variables["ImageProtection"].Value;
            }
            set
            {
                m_Variables["ImageProtection"].Value = value;
            }
        }
        /// <summary>
        /// Write-only; `DoPostProcess` reads the stored value to choose between the per-carrier
        /// loop and the single-channel path.
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public bool MultiCarrierMeasEnabled
        {
            set
            {
                m_Variables[NameStrings.MultiCarrierMeasEnabled].Value = value;
            }
        }
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public int NumberOfCarriers
        {
            set
            {
                m_Variables[NameStrings.NumberOfCarriers].Value = value;
            }
        }
        /// <summary>
        /// Write-only; sets how many per-format result entries `DoPostProcess` creates, so every
        /// carrier's `FormatID` must be below it.
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public int NumberOfFormats
        {
            set
            {
                m_Variables[NameStrings.NumberOfFormats].Value = value;
            }
        }
        /// <summary>
        /// In multi-carrier mode this must be set, because `DoPostProcess` reads its `Count`
        /// directly. In WLAN packet-train mode the acquisitions use its first element's frequency,
        /// but only when it holds exactly two entries.
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public System.Collections.Generic.IList<InfoPerCarrier> InfoPerCarrierCollection
        {
            get
            {
                return m_Variables[NameStrings.InfoPerCarrierCollection].Value as System.Collections.Generic.IList<InfoPerCarrier>;
            }
            set
            {
                m_Variables[NameStrings.InfoPerCarrierCollection].Value = value;
            }
        }

        /// <summary>
        /// Turns filtering off/on.
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public bool RRCFilterOnOff
        {
            get
            {
                return (bool)m_Variables[NameStrings.RRCFilterOnOff].Value;
            }
            set
            {
                m_Variables[NameStrings.RRCFilterOnOff].Value = value;
            }
        }
        /// <summary>
        /// Filter cutoff equivalent bandwidth 
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public double RRCFilterBW
        {
            get
            {
                return (double)m_Variables[NameStrings.RRCFilterBW].Value;
            }
            set
            {
                m_Variables[NameStrings.RRCFilterBW].Value = value;
            }
        }
        /// <summary>
        /// Root raised cosine filter alpha
        /// </summary>
        [
        System.ComponentModel.Category("ChannelPower Parameters")
        ]
        public double RRCFilterAlpha
        {
            get
            {
                return (double)m_Variables[NameStrings.RRCFilterAlpha].Value;
            }
            set
            {
                m_Variables[NameStrings.RRCFilterAlpha].Value = value;
            }
        }

        /// <summary>
        /// Represents the AmplitudeArray (in dB) that was collected by the instrument; 
        /// it has already been automatically scaled to a logarithmic reference level
        /// and input attenuation level.
        /// </summary>
        [System.ComponentModel.Category("ChannelPower Results")]
        public ArraySegmentEx<float> SpectrumTrace
        {
            // Returns the same averaged trace object that `DoPostProcess` keeps refilling, so its
            // contents change on the next sweep. It is null before the first result and after
            // `ReleaseResources`.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SpectrumTrace].Value;
            }
        }
        [System.ComponentModel.Category("ChannelPower Results")]
        public double ChannelPowerResult
        {
            // In multi-carrier mode this is the sum of the carriers that are on, in dB, or NaN
            // when none of them contributes power.
            get
            {
                return (double)m_Variables[NameStrings.ChannelPower].Value;
            }
        }

        [System.ComponentModel.Category("ChannelPower Results")]
        public double PowerSpecralDensityResult
        {
            get
            {
                return (double)m_Variables[NameStrings.PowerSpectralDensity].Value;
            }
        }
        
        /// <summary>
        /// Status Bits.
        /// </summary>
        [System.ComponentModel.Category("ChannelPower Results")]
        public Hashtable StatusBits
        {
            get
            {
                return (Hashtable)m_Variables["StatusBits"].Value;
            }
        }
        /// <summary>
        /// Represents the raw data (time versus amplitude in dB) that was collected by the instrument.
        /// </summary>
        [System.ComponentModel.Category("ChannelPower Results")]
        public ArraySegmentEx<double> SyncTrace
        {
            get
            {
                return (ArraySegmentEx<double>)m_Variables[NameStrings.SyncTrace].Value;
            }
        }
        /// <summary>
        /// Represents the raw data (time versus amplitude in dB) that was collected by the instrument.
        /// </summary>
        [System.ComponentModel.Category("ChannelPower Results")]
        public ArraySegmentEx<double> ZeroSpanTrace
        {
            get
            {
                return (ArraySegmentEx<double>)m_Variables[NameStrings.ZeroSpanTrace].Value;
            }
        }
        /// <summary>
        /// Optimizing choice for Phase noise, for a particular IF bandwidth.
        /// </summary>
        [
        System.ComponentModel.Category("Phase Noise Optimization")
        ]
        public int PhaseNoiseOpt
        {
            get
            {
                return (int)m_Variables[NameStrings.PhaseNoiseOpt].Value;
            }
            set
            {
                m_Variables[NameStrings.PhaseNoiseOpt].Value = value;
            }
        }
        /// <summary>
        /// Together with `WlanRadioStd`, this switches on the packet-train handling in the physics
        /// setup methods and the per-MHz density setting in the multi-carrier path.
        /// </summary>
        public bool IsWlanMode { get; set; }
        public WLANRadioStandard WlanRadioStd { get; set; }

        /// <summary>
        /// Creates the channel power engine and links it to this block's array manager observer
        /// before the base class initializes. Only after that does it switch the acquisition
        /// handlers to `ArraySegmentEx` data and attach the engine event handlers.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "Initialize",
                "ChannelPowerMac");

            m_channelPowerEngine = new ChannelPowerEngine();
            m_channelPowerEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            base.Initialize(handler);
            this.SyncTraceAcqHandler.UseArraySegmentEx = true;
            this.ZeroSpanAcqHandler.UseArraySegmentEx = true;
            m_AcqHandler.UseArraySegmentEx = true;
            this.m_channelPowerEngineCompleted =
                EventHandlerFactory.Create(OnCalculationDone, true);
            this.m_channelPowerEngineAborted =
                EventHandlerFactory.Create(SafeInvokeAbortedEvent, true);

            m_channelPowerEngine.Completed += this.m_channelPowerEngineCompleted;
            m_channelPowerEngine.Aborted += this.m_channelPowerEngineAborted;

            m_AcqHandler.Initialize(null);
            InitializeNoiseCorrectionsHelper();
        }

        /// <summary>
        /// Sets both averaged traces to zero length, so the length check in `DoPostProcess` resizes
        /// them on the next trace.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            m_actualAveragedTrace.Resize(0);
            m_averagedTraceBuffer.Resize(0);
        }

        /// <summary>
        /// Drops the published spectrum trace so that `SpectrumTrace` returns null while resources
        /// are released.
        /// </summary>
        public override void ReleaseResources()
        {
            base.ReleaseResources();

            m_Variables[NameStrings.SpectrumTrace].Value = null;
        }

        /// <summary>
        /// Aborts the base task first, then whichever engines exist; the RRC engine may never have
        /// been created.
        /// </summary>
        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "Abort",
                "ChannelPowerMac");

            base.AbortTask();
            if (m_channelPowerEngine != null)
            {
                m_channelPowerEngine.Abort();
            }
            if (m_rrcFilterEngine != null)
            {
                m_rrcFilterEngine.Abort();
            }
        }

        /// <summary>
        /// When the global RRC flag is on, this creates the filter engine once and then refreshes
        /// its point count, center frequency and span on every setup. The single-carrier path of
        /// `DoPostProcess` relies on this, because it uses the engine without creating it.
        /// </summary>
        protected override void SetupTask()
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "Setup",
                "ChannelPowerMac");
            base.SetupTask();

            if ((bool)m_Variables[NameStrings.RRCFilterOnOff].Value)
            {
                if (m_rrcFilterEngine == null)
                {
                    m_rrcFilterEngine = new FreqDomainFilterEngine(MAX_SWEEP_POINTS);
                    m_rrcFilterEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
                }
                m_rrcFilterEngine.NumberOfPoints = this.DataAmount;
                m_rrcFilterEngine.CenterFrequency = CenterFrequency;
                m_rrcFilterEngine.Span = Span;
            }

            // Rebuilds the noise correction trace with the current averaging settings before
            // acquisition, so the correction matches how the trace will be averaged.
            if (this.NoiseCorrections)
            {
                this.NoiseCorrectionsHelper.UpdateCorrectionTrace(
                    m_AcqHandler, this.AverageState, this.AverageType, this.AvgHoldNumber);
            }
        }

        /// <summary>
        /// In WLAN packet-train mode, the sync acquisition is centered on the first carrier. It is
        /// changed only when the carrier collection holds exactly two entries.
        /// </summary>
        public override void SetSyncPhysicsParameters()
        {
            base.SetSyncPhysicsParameters();
            if (IsWlanMode)
            {
                if (WlanRadioStd == WLANRadioStandard.PacketTrainHalfRate
                    || WlanRadioStd == WLANRadioStandard.PacketTrainFullRate)
                {
                    IList<InfoPerCarrier> infoList =
                        m_Variables[NameStrings.InfoPerCarrierCollection].Value
                        as IList<InfoPerCarrier>;
                    if (infoList == null)
                    {
                        // Returning here also skips the LO-sweep adjustments at the end of this
                        // method.
                        return;
                    }

                    if (infoList.Count != 2)
                    {
                        return;
                    }

                    SyncTraceAcqHandler.CenterFrequency = infoList[0].CarrierFrequency;
                }
            }

            // When the LO cannot sweep, the resolution bandwidth is capped at the smaller of the
            // span and the platform's maximum IF bandwidth. For example, a span of 40e6 with a
            // maximum of 25e6 gives 25e6.
            if (!Agilent.SA.Utils.PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                // SynchTrace can only use PEAK detector and resolution bandwidth 
                // must be reset for Sync Trace and Zero Span Trace acquisitions
                SyncTraceAcqHandler.ResolutionBW = Math.Min(
                    Span, PlatformDatabase.SafeGet<double>("MaxIFBW"));
                SyncTraceAcqHandler.ResolutionBWType = "Flattop";
                SyncTraceAcqHandler.DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode.Peak;
            }
        }

        /// <summary>
        /// Same rules as `SetSyncPhysicsParameters`, applied to the zero-span acquisition handler.
        /// </summary>
        public override void SetZeroSpanPhysicsParameters()
        {
            base.SetZeroSpanPhysicsParameters();
            if (IsWlanMode)
            {
                if (WlanRadioStd == WLANRadioStandard.PacketTrainHalfRate
                    || WlanRadioStd == WLANRadioStandard.PacketTrainFullRate)
                {
                    IList<InfoPerCarrier> infoList =
                        m_Variables[NameStrings.InfoPerCarrierCollection].Value
                        as IList<InfoPerCarrier>;
                    if (infoList == null)
                    {
                        // Returning here also skips the LO-sweep adjustments at the end of this
                        // method.
                        return;
                    }

                    if (infoList.Count != 2)
                    {
                        return;
                    }

                    ZeroSpanAcqHandler.CenterFrequency = infoList[0].CarrierFrequency;
                }
            }

            if (!Agilent.SA.Utils.PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                // SynchTrace can only use PEAK detector and resolution bandwidth 
                // must be reset for Sync Trace and Zero Span Trace acquisitions
                ZeroSpanAcqHandler.ResolutionBW = Math.Min(
                    Span, PlatformDatabase.SafeGet<double>("MaxIFBW"));
                ZeroSpanAcqHandler.ResolutionBWType = "Flattop";
                ZeroSpanAcqHandler.DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode.Peak;
            }
        }

        /// <summary>
        /// Clears the valid flag before the base class acquires, so `DataValid` stays false until
        /// `DoPostProcess` finishes a full result. Once aborted, nothing is started.
        /// </summary>
        protected override void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "Execute",
                "ChannelPowerMac");

            m_dataValid = false;
            if (!m_Aborted)
            {
                base.ExecuteTask();
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Applies the base physics settings, then this measurement's overrides to the main
        /// acquisition handler.
        /// </summary>
        protected override void SetPhysicsParams()
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "SetPhysicsParams",
                "ChannelPowerMac");
            base.SetPhysicsParams();

            // Automatic sweep mode is turned on unless the data comes from a file.
            if ((PhysicsEnums.LocationType)this.m_Variables["DataSourceLocationType"].Value
                 != PhysicsEnums.LocationType.File)
            {
                m_AcqHandler.SweepModeAuto = true;
            }
            m_AcqHandler.PhaseNoiseOpt = (int)m_Variables[NameStrings.PhaseNoiseOpt].Value;
            // The LO mode is derived from the configured LO mode, the phase noise option, the span
            // and the spectrum acquisition type.
            m_AcqHandler.LoMode = Utilities.GetLoMode(
                LOMode,
                (int)m_Variables[NameStrings.PhaseNoiseOpt].Value,
                (double)m_Variables["Span"].Value,
                Agilent.SA.Types.AcquisitionTech.Spectrum,
                PlatformDatabase);

            // A platform whose LO cannot sweep is forced into FFT sweeps with a forced FFT gate
            // length, and the trigger holdoff type is passed through.
            if (!Agilent.SA.Utils.PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                m_AcqHandler.SweepAllowFft = true;
                m_AcqHandler.SweepMode = Agilent.SA.MAC.PhysicsEnums.SweepMode.FFT;
                m_AcqHandler.GateLengthFftForced = true;

                m_AcqHandler.TriggerHoldoffType = (Agilent.SA.Types.TriggerHoldoffType)
                    m_Variables["TriggerHoldoffType"].Value;
            }

            // WLAN packet-train standards select a fixed signal path optimization mode.
            if (IsWlanMode && (WlanRadioStd == WLANRadioStandard.PacketTrainHalfRate
                    || WlanRadioStd == WLANRadioStandard.PacketTrainFullRate))
            {
                m_AcqHandler.SignalPathOptimizationMode = (Agilent.Physics.SignalPathOptimizationMode)2;
            }

            Utilities.SteppedBucketParameterSetup(m_AcqHandler, m_Variables);
        }

        /// <summary>
        /// Configures the engine for the single-channel path. The trace covers center frequency ±
        /// span/2; for example, a center of 1e9 with a span of 10e6 gives 995e6 to 1005e6. The
        /// integration window is centered on the center frequency, the PSD bandwidth equals the
        /// integration bandwidth, and `NoiseBW` receives the `NoiseBwRatio` value.
        /// </summary>
        private void SetChannelPowerEngineParams()
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "SetChannelPowerEngineParams",
                "ChannelPowerMac");

            double cf = (double)m_Variables["CenterFrequency"].Value;
            double span = (double)m_Variables["Span"].Value;

            m_channelPowerEngine.TraceStartFrequency = cf - span / 2;
            m_channelPowerEngine.TraceStopFrequency = cf + span / 2;
            m_channelPowerEngine.IbwCenterFrequency = cf;
            m_channelPowerEngine.IntegrationBW =
                (double)m_Variables[NameStrings.IntegrationBW].Value;
            m_channelPowerEngine.PsdBW = (double)m_Variables[NameStrings.IntegrationBW].Value;
            m_channelPowerEngine.ResolutionBW =
                (double)m_Variables["ResolutionBW"].Value;

            m_channelPowerEngine.NoiseBW =
                (double)m_Variables[NameStrings.NoiseBwRatio].Value;
            m_channelPowerEngine.EnablePeakDensityPerMHz = 
                (bool)m_Variables[NameStrings.EnablePeakDensityPerMHz].Value;            
        }

        /// <summary>
        /// No work is done per partial acquisition; all processing happens in `DoPostProcess`.
        /// </summary>
        protected override void DoPartialDataProcess()
        {

        }

        protected override void DoSyncTraceProcess()
        {
            // Publishes the sync acquisition's data object as the `SyncTrace` result.
            m_Variables[NameStrings.SyncTrace].Value = SyncTraceAcqHandler.ExData.InnerObject;
        }

        protected override void DoZeroSpanTraceProcess()
        {
            // Publishes the zero-span acquisition's data object as the `ZeroSpanTrace` result.
            m_Variables[NameStrings.ZeroSpanTrace].Value = ZeroSpanAcqHandler.ExData.InnerObject;
        }

        protected override void DoTraceProcess()
        {

        }

        /// <summary>
        /// Runs after each acquisition. It averages the new trace into `m_actualAveragedTrace`,
        /// then computes channel power and power spectral density. Multi-carrier mode does this per
        /// carrier and then sums; single-carrier mode does it once. It leaves the valid flag false
        /// if aborted or if no data arrived.
        /// </summary>
        protected override void DoPostProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "OnAcqDataReady",
                "ChannelPowerMac");
            if (m_Aborted)
            {
                return;
            }

            bool isMultiCarrierMeas = (bool)m_Variables[NameStrings.MultiCarrierMeasEnabled].Value;

            if (m_AcqHandler.ExData.Length == 0)
            {
                return;
            }

            ArraySegmentEx<double> currentTrace = m_AcqHandler.ExData.InnerObject;

            bool averageState = AverageState;
            int averageCounter = AverageCounter;
            int averageNumber = (int)m_Variables[NameStrings.AvgHoldNumber].Value;
            AverageEnums.AverageType averageType =
                (AverageEnums.AverageType)m_Variables[NameStrings.AverageType].Value;

            // Resizes both buffers whenever the acquired point count changes, so the loops below
            // cover exactly the acquired points.
            if (m_actualAveragedTrace.Length != m_AcqHandler.DataAmount)
            {
                m_actualAveragedTrace.Resize(m_AcqHandler.DataAmount);
                m_averagedTraceBuffer.Resize(m_AcqHandler.DataAmount);
            }

            // Noise corrections are applied at one point only. For `Maximum`/`Minimum`, or when
            // averaging is off, the new trace is corrected before it enters the holds or copy. For
            // the other averaging types, the result is corrected after averaging.
            bool noiseCorrectionsWillBeAppliedOutsideAveraging =
                averageType == AverageEnums.AverageType.Minimum
                || averageType == AverageEnums.AverageType.Maximum;

            bool noiseCorrectionsWillBeAppliedInsideAveragingLoop =
                averageState && !noiseCorrectionsWillBeAppliedOutsideAveraging;

            if (NoiseCorrections && !noiseCorrectionsWillBeAppliedInsideAveragingLoop)
            {
                this.NoiseCorrectionsHelper.Apply(currentTrace);
            }

            // With averaging off, the published trace is just the current sweep.
            if (!averageState)
            {
                currentTrace.CopyTo(m_actualAveragedTrace);
            }
            else if (averageType == AverageEnums.AverageType.Maximum)
            {
                // Maximum hold: the first sweep (counter 0) seeds every point, and later sweeps
                // keep the larger value per point.
                for (int i = 0; i < m_actualAveragedTrace.Length; i++)
                {
                    if ((averageCounter == 0) || (currentTrace[i] > m_actualAveragedTrace[i]))
                    {
                        m_actualAveragedTrace[i] = (float)currentTrace[i];
                    }
                }
            }
            else if (averageType == AverageEnums.AverageType.Minimum)
            {
                // Minimum hold: the first sweep seeds every point, and later sweeps keep the
                // smaller value per point.
                for (int i = 0; i < m_actualAveragedTrace.Length; i++)
                {
                    if ((averageCounter == 0) || (currentTrace[i] < m_actualAveragedTrace[i]))
                    {
                        m_actualAveragedTrace[i] = (float)currentTrace[i];
                    }
                }
            }
            else
            {
                // Averages in linear power, with the divisor capped at `AvgHoldNumber` so the
                // average keeps moving once the count is exceeded. Example: buffer -10 dB (0.1),
                // new point -20 dB (0.01), cnt 2 gives (1·0.1 + 0.01)/2 = 0.055, which is about
                // -12.6 dB.
                for (int i = 0; i < m_averagedTraceBuffer.Length; i++)
                {
                    if (averageCounter == 0) // use first point as the starting avg
                    {
                        m_averagedTraceBuffer[i] = (float)currentTrace[i];
                    }
                    else
                    {
                        double avg;
                        avg = Math.Pow(10, (m_averagedTraceBuffer[i] * 0.1));
                        int cnt = (averageCounter > averageNumber) ?
                            averageNumber : averageCounter;
                        avg = ((cnt - 1) * avg + Math.Pow(10, (currentTrace[i] * 0.1))) / (cnt);
                        m_averagedTraceBuffer[i] = (float)(10 * Math.Log10(avg));
                    }
                }
                // The running average stays uncorrected in the buffer. Only the published copy
                // receives noise corrections.
                m_averagedTraceBuffer.CopyTo(m_actualAveragedTrace);

                if (NoiseCorrections)
                {
                    this.NoiseCorrectionsHelper.Apply(m_actualAveragedTrace);
                }
            }

            m_Variables[NameStrings.SpectrumTrace].Value = m_actualAveragedTrace;
            // Status bits come from the main acquisition of this sweep.
            m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;

            if (isMultiCarrierMeas)
            {
                double cf = (double)m_Variables["CenterFrequency"].Value;
                double span = (double)m_Variables["Span"].Value;

                IList<InfoPerCarrier> infoList =
                    m_Variables[NameStrings.InfoPerCarrierCollection].Value as IList<InfoPerCarrier>;

                // The result lists are sized from the collection's count, not from
                // `NumberOfCarriers`.
                int carrierNumber = infoList.Count;
                int formatNumber = (int)m_Variables[NameStrings.NumberOfFormats].Value;

                List<float> powerPerCarrier = new List<float>(carrierNumber);
                List<float> powerSpectralDensityPerCarrier = new List<float>(carrierNumber);
                List<float> powerPerFormat = new List<float>(formatNumber);
                List<float> powerSpectralDensityPerFormat = new List<float>(formatNumber);
                double totalPower = 0.0;
                double totalBw = 0.0;

                // Initialize the power values arrays.
                {
                    // Pre-filling with zeros lets the loop write by `Index` and add by `FormatID`
                    // in any order.
                    for (int id = 0; id < carrierNumber; id++)
                    {
                        powerPerCarrier.Add(0);
                        powerSpectralDensityPerCarrier.Add(0);
                    }

                    for (int iid = 0; iid < formatNumber; iid++)
                    {
                        powerPerFormat.Add(0);
                        powerSpectralDensityPerFormat.Add(0);
                    }
                }

                // The trace frequency range, RBW and noise bandwidth ratio are common to all
                // carriers and are set once. `EnablePeakDensityPerMHz` is refreshed only in WLAN
                // mode; otherwise the engine keeps its earlier value.
                m_channelPowerEngine.TraceStartFrequency = cf - 0.5 * span;
                m_channelPowerEngine.TraceStopFrequency = cf + 0.5 * span;

				m_channelPowerEngine.ResolutionBW =(double)this.m_Variables["ResolutionBW"].Value;
				m_channelPowerEngine.NoiseBW = (double)this.m_Variables[NameStrings.NoiseBwRatio].Value;

                if (IsWlanMode)
                {
                  m_channelPowerEngine.EnablePeakDensityPerMHz =  (bool)this.m_Variables[NameStrings.EnablePeakDensityPerMHz].Value;
                }

                // Each carrier reuses the same engine, with its own integration window centered on
                // the carrier and a PSD bandwidth equal to its integration bandwidth. `Setup` runs
                // after these values change and before the trace is attached.
                foreach (InfoPerCarrier info in infoList)
                {
                    m_channelPowerEngine.IbwCenterFrequency = info.CarrierFrequency;
                    m_channelPowerEngine.IntegrationBW = info.IntegrationBW;
                    m_channelPowerEngine.PsdBW = info.IntegrationBW;
                    
                    m_channelPowerEngine.Setup();

                    if (info.RRCFilterOnOff) //if RRC filtering is on
                    {
                        // m_rrcFilterEngine is created in SetupTask only when the global
                        // RRCFilterOnOff is set. A carrier that turns RRC on while the global flag
                        // is off creates the engine here.
                        if (m_rrcFilterEngine == null)
                        {
                            // The engine is then given this block's center frequency, span and
                            // point count, as in `SetupTask`.
                            m_rrcFilterEngine = new FreqDomainFilterEngine(MAX_SWEEP_POINTS);
                            m_rrcFilterEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
                        }
                        m_rrcFilterEngine.NumberOfPoints = this.DataAmount;
                        m_rrcFilterEngine.CenterFrequency = CenterFrequency;
                        m_rrcFilterEngine.Span = Span;
                        m_rrcFilterEngine.FilterType = FreqDomainFilterEngine.FilterShape.RRC;
                        m_rrcFilterEngine.RollOffFactor = info.RRCFilterAlpha;
                        m_rrcFilterEngine.SymbolRate = info.RRCFilterBW;

                        // The filter is shifted from the trace center to the carrier. For example,
                        // a carrier at 2.005e9 with a center of 2e9 gives an offset of +5e6.
                        m_rrcFilterEngine.FilterOffset = info.CarrierFrequency - cf;

                        m_rrcFilterEngine.InSpectrumArraySegmentFloat =
                            m_actualAveragedTrace;
                        m_rrcFilterEngine.ValidSweptPoints = m_actualAveragedTrace.Length;
                        m_rrcFilterEngine.Setup();

                        m_rrcFilterEngine.Execute();

                        // The engine integrates the filtered spectrum and is given -1 as the
                        // length, whereas the unfiltered branch passes the trace's length.
                        m_channelPowerEngine.TraceDataArraySegmentFloat
                            = m_rrcFilterEngine.OutSpectrumArraySegmentFloat;
                        m_channelPowerEngine.TraceDataLength = -1;
                    }
                    else
                    {
                        m_channelPowerEngine.TraceDataLength = m_actualAveragedTrace.Length;
                        m_channelPowerEngine.TraceDataArraySegmentFloat =
                                m_actualAveragedTrace;
                    }

                    // An abort between carriers returns before any result is published, so outputs
                    // from the previous sweep remain and `DataValid` stays false.
                    if (m_Aborted)
                    {
                        return;
                    }


                    m_channelPowerEngine.Execute(
                        typeof(ArraySegmentEx<float>));

                    // Per-carrier results are stored for every carrier, including those that are
                    // off.
                    int ccId = info.Index;

                    powerPerCarrier[ccId] = (float)m_channelPowerEngine.ChannelPower;

                    powerSpectralDensityPerCarrier[ccId] =
                        (float)m_channelPowerEngine.PowerSpectralDensity;

                    // Converted to linear so that carriers can be summed; only carriers that are
                    // on contribute to the totals and per-format sums.
                    double powerLinear_mW = MathUtilities.DbToLinear(
                                                m_channelPowerEngine.ChannelPower);
                    double psdLinear_mWPerMHz = MathUtilities.DbToLinear(
                        m_channelPowerEngine.PowerSpectralDensity);

                    if (info.IsCarrierOn == true)
                    {
                        totalPower += powerLinear_mW;
                        totalBw += info.IntegrationBW; // Hz

                        powerPerFormat[info.FormatID] += (float)powerLinear_mW;
                        powerSpectralDensityPerFormat[info.FormatID] += (float)psdLinear_mWPerMHz;
                    }
                }
                  
                // Convert result from linear to log scale.
                {
                    // A format with no contributing power, or with a non-positive sum, is reported
                    // as NaN rather than a dB value.
                    for(int i = 0; i < formatNumber; ++i)
                    {
                        if (powerPerFormat[i] > 0)
                        {
                            powerPerFormat[i] = MathUtilities.LinearPowerToDb(
                                powerPerFormat[i]);
                        }
                        else
                        {
                            powerPerFormat[i] = float.NaN;
                        }

                        if (powerSpectralDensityPerFormat[i] > 0)
                        {
                            powerSpectralDensityPerFormat[i] = MathUtilities.LinearPowerToDb(
                                powerSpectralDensityPerFormat[i]);
                        }
                        else
                        {
                            powerSpectralDensityPerFormat[i] = float.NaN;
                        }
                    }
                
                }


                // With no carrier on, both totals stay NaN.
                double totalPowerLogScale_dBm = double.NaN;
                double totalPsd_DbmPerMHz = double.NaN;
                if (totalPower != 0.0)
                {
                    totalPowerLogScale_dBm = MathUtilities.LinearPowerToDb(totalPower);
                    // Subtracts 10·log10 of the summed integration bandwidth in Hz. Example: two 0
                    // dBm carriers give 2 mW, about 3.01 dB; with 10e6 total bandwidth this is
                    // 3.01 - 70 = -66.99.
                    totalPsd_DbmPerMHz = totalPowerLogScale_dBm + 10.0 * Math.Log10(1.0 / totalBw); 
                }

                m_Variables[NameStrings.ChannelPower].Value = totalPowerLogScale_dBm;
                m_Variables[NameStrings.PowerSpectralDensity].Value = totalPsd_DbmPerMHz;
                
                m_Variables[NameStrings.ChannelPowerPerCarrier].Value = powerPerCarrier;
                m_Variables[NameStrings.PsdPerCarrier].Value = powerSpectralDensityPerCarrier;

                m_Variables[NameStrings.ChannelPowerPerFormat].Value = powerPerFormat;
                m_Variables[NameStrings.PsdPerFormat].Value = powerSpectralDensityPerFormat;
            }
            else // isMultiCarrierMeas = false
            {
                // Single-channel path: the engine is configured from the global variables and set
                // up before a trace is attached.
                SetChannelPowerEngineParams();

                m_channelPowerEngine.Setup();

                // This path uses the filter engine without creating it. It exists only if
                // `SetupTask` ran while the global RRC flag was on, and that method also set its
                // point count, center and span.
                if ((bool)m_Variables[NameStrings.RRCFilterOnOff].Value) //if RRC filtering is on
                {
                    m_rrcFilterEngine.FilterType = FreqDomainFilterEngine.FilterShape.RRC;
                    m_rrcFilterEngine.RollOffFactor =
                            (double)m_Variables[NameStrings.RRCFilterAlpha].Value;
                    m_rrcFilterEngine.SymbolRate =
                            (double)m_Variables[NameStrings.RRCFilterBW].Value;

                    // The filter is centered on the trace center, so no offset is applied.
                    m_rrcFilterEngine.FilterOffset = 0;  // Single carrier center.
                    m_rrcFilterEngine.InSpectrumArraySegmentFloat =
                        m_actualAveragedTrace;
                    m_rrcFilterEngine.ValidSweptPoints = m_actualAveragedTrace.Length;

                    m_rrcFilterEngine.Setup();

                    m_rrcFilterEngine.Execute();

                    m_channelPowerEngine.TraceDataArraySegmentFloat
                        = m_rrcFilterEngine.OutSpectrumArraySegmentFloat;
                    m_channelPowerEngine.TraceDataLength = -1;
                }
                else
                {
                    // The length passed is the acquisition's point count, which the resize above
                    // made equal to the averaged trace's length.
                    m_channelPowerEngine.TraceDataLength = m_AcqHandler.DataAmount;
                    m_channelPowerEngine.TraceDataArraySegmentFloat =
                            m_actualAveragedTrace;
                }


                // Abort is checked before and after the engine runs so that no partial result is
                // written.
                if (m_Aborted)
                {
                    return;
                }
                m_channelPowerEngine.Execute(
                    typeof(ArraySegmentEx<float>));


                if (m_Aborted)
                {
                    return;
                }
                m_Variables[NameStrings.ChannelPower].Value =
                    m_channelPowerEngine.ChannelPower;
                m_Variables[NameStrings.PowerSpectralDensity].Value =
                    m_channelPowerEngine.PowerSpectralDensity;
            }

            // Set only after all results are written, and before Completed is raised, so handlers
            // see `DataValid` as true.
            m_dataValid = true;
            if (!m_Aborted)
            {
                // Completed event
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The engine's completion only writes a trace message; results are published directly by
        /// `DoPostProcess`.
        /// </summary>
        private void OnCalculationDone(Object source, EventArgs args)
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "OnCalculationDone",
                "ChannelPowerMac");
        }

        private static object m_LockValue = new object();
        #endregion Public Accessors
    }
}
