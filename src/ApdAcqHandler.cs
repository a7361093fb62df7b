/*
 * Wraps an Apd physics request (m_Inputs) and a CapturePlayback request behind a table of named
 * variables. Each public property reads or writes one m_Variables entry, and the Setter wired to
 * that key in ConstructRelations converts the value into the request's own types, sometimes
 * adjusting related fields such as trigger masks, IF path or channel filter. Construction queries
 * HwDataHandler first and builds the requests only when the hardware data reports a SweptDIFT2
 * path. A run goes Setup, then Execute, and results come back through OnAcqNewData, which fills
 * Histogram, errors and status bits and raises NewData. PreviewSettings reads the request's actual
 * settings, and RequestFastCaptureData blocks on a wait handle until playback completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

using Agilent.SA.GPSA.Rules;
using Agilent.SA.MAC.ListInfo;
using Agilent.SA.MAC.MiscEnums;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics;
using Agilent.SA.Physics.DataSource;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Apd;
using Agilent.SAPhysics.CapturePlayback;
using Agilent.SAPhysics.DataMarshalling;
using Agilent.SAPhysics.IQPairs;
using Agilent.SAPhysics.Shared;

using Agilent.Common.MemoryManager;

using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using GateControl = Agilent.SA.MAC.PhysicsEnums.GateControl;
using OnOff = Agilent.SA.MAC.PhysicsEnums.OnOff;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Class <c>ApdAcqHandler</c> record IQ pairs from the A/D converter.
    /// </summary>
    /// <remarks>
    /// This class handles getting data into and out of the system's A/D converter.
    /// It is responsible for setting up and executing the PSEUDO code Apd.
    /// </remarks>
    public class ApdAcqHandler : MacEngineBase
      , ISAInputOutput
    {
        #region Constants

        /// <summary>
        /// String keys for parameters and results; most match the keys used with m_Variables below,
        /// but some constant names differ from their value, for example IFAutomation holds
        /// "IFTypeAuto" and MechAttBypass holds "MechAttenBypass". The properties in this class use
        /// string literals rather than these constants, so editing a value here does not change
        /// which variable a property touches.
        /// </summary>
        public class NameStrings
        {
            public const string Shift = "Shift";
            public const string MeasurementTime = "MeasurementTime";
            public const string CenterAmptd = "CenterAmptd";
            public const string SingleCapture = "SingleCapture";
            public const string Offset = "Offset";

            // result variable names
            public const string InputClippingValue = "Input Clipping Value";
            public const string Histogram = "Histogram";
            public const string AcquisitionPoints = "AcquisitionPoints";          // Parameter
            public const string AcquisitionTime = "AcquisitionTime";              // Parameter
            public const string ADCDirect = "ADCDirect";                          // Parameter
            public const string ADCDither = "ADCDither";                          // Parameter
            public const string LoDither = "LoDither";                            // Parameter
            public const string ArbitrarySampleRate = "ArbitrarySampleRate";                          // Parameter
            public const string AutoAttenuator = "AutoAttenuator";                          // Parameter
            public const string AutoTrigger = "AutoTrigger";                // Parameter
            public const string AutoTriggerTime = "AutoTriggerTime";                // Parameter
            public const string CenterFrequency = "CenterFrequency";                          // Parameter
            public const string ChannelFilterAlpha = "ChannelFilterAlpha";                          // Parameter
            public const string ChannelFilterBandwidth = "ChannelFilterBandwidth";                          // Parameter
            public const string ChannelFilterBandwidthRatio = "ChannelFilterBandwidthRatio";              // Parameter
            public const string ChannelFilterShape = "ChannelFilterShape";                         // Parameter
            public const string ClippingLevel = "ClippingLevel";                          // Parameter
            public const string DBFS = "DBFS";                          // Parameter
            public const string DataFormat = "DataFormat";                          // Parameter
            public const string DataSourceLocation = "DataSourceLocation";                          // Parameter
            public const string DataSourceLocationType = "DataSourceLocationType";                          // Parameter
            public const string DataSourceSimulationType = "DataSourceSimulationType";                          // Parameter
            public const string ElecAttBypass = "ElecAttBypass";                          // Parameter
            public const string ElecAttenuation = "ElecAttenuation";                          // Parameter
            public const string ExtendIfFlatness = "ExtendIfFlatness";                          // Parameter
            public const string ExternalAtten = "ExternalAtten";                          // Parameter
            public const string FilterShape = "FilterShape";                          // Parameter
            public const string AccumulationMode = "AccumulationMode";                          // Parameter
            public const string AccumulationCount = "AccumulationCount";                          // Parameter
            public const string AccumulationPeriod = "AccumulationPeriod";                          // Parameter
            public const string IFBW = "IFBW";                          // Parameter
            public const string IFGain = "IFGain";                          // Parameter
            public const string IFType = "IFType";                          // Parameter
            public const string LOMode = "LOMode";                          // Parameter
            public const string LowBandSwitchBypass = "LowBandSwitchBypass";                         // Parameter
            public const string MechAttenuation = "MechAttenuation";                          // Parameter
            public const string MechAttBypass = "MechAttenBypass";                          // Parameter
            public const string PreAmpMode = "PreAmpMode";                          // Parameter
            public const string PreFilterBW = "PreFilterBW";                          // Parameter
            public const string PreFilterEnable = "PreFilterEnable";                          // Parameter
            public const string PreSelectorOffset = "PreSelectorOffset";                          // Parameter
            public const string RecycleData = "RecycleData";                          // Parameter
            public const string RFGain = "RFGain";                          // Parameter
            public const string SampleTime = "SampleTime";                          // Parameter
            public const string TimeCorrections = "TimeCorrections";                          // Parameter
            public const string UsePreSelector = "UsePreSelector";                          // Parameter
            public const string VideoDecimation = "VideoDecimation";                          // Parameter
            public const string VideoDecimationMode = "VideoDecimationMode";                          // Parameter
            public const string HWAccListIqConfig = "HWAccListIqConfig";                          // Parameter

            public const string GateRecoveryMode = "GateRecoveryMode";
            public const string GateMethod = "GateMethod";
            public const string GateLevel = "GateLevel";
            public const string GateControl = "GateControl";
            public const string GatePolarity = "GatePolarity";
            public const string GateDelay = "GateDelay";
            public const string GateSource = "GateSource";
            public const string GateDuration = "GateDuration";
            public const string ResourceLock = "ResourceLock";
            public const string PipelinedAcqEnabled = "PipelinedAcqEnabled";
            public const string LowNoiseTuning = "LowNoiseTuning";
            public const string ActualAcquisitionPoints = "ActualAcquisitionPoints";  // Result
            public const string ActualAcqTime = "ActualAcqTime";                      // Result
            public const string ActualIFBW = "ActualIFBW";                            // Result
            public const string DataFloat = "DataFloat";                              // Result
            public const string ExDataFloat = "ExDataFloat";                            // Result
            public const string Errors = "Errors";                                    // Result
            public const string SampleInterval = "SampleInterval";                    // Result - sample rate aka sample interval
            public const string DataRemoteList = "DataRemoteList";                    // Result
            public const string DataFloatRemoteList = "DataFloatRemoteList";          // Result
            public const string ExDataRemoteList = "ExDataRemoteList";                    // Result for remote partial buffering data event

            /// <summary>
            /// The constant names shorten Trigger to Trig, but the values spell it out and so match
            /// the "FrameTriggerPeriod" and "FrameTriggerSync" keys added in AddParameters.
            /// </summary>
            public const string FrameTrigPeriod = "FrameTriggerPeriod";
            public const string FrameTrigSync = "FrameTriggerSync";
            public const string FrameTrigOffsetOnce = "FrameTrigOffsetOnce";
            public const string FrameTrigSyncRfBurstBandwidth = "FrameTrigSyncRfBurstBandwidth";

            public const string TriggerDelay = "TriggerDelay";
            public const string TriggerDelayState = "TriggerDelayState";
            public const string TriggerDelayPoints = "TriggerDelayPoints";
            public const string TriggerHoldoff = "TriggerHoldoff";                       // Parameter
            public const string TriggerHoldoffType = "TriggerHoldoffType";                   // Parameter
            public const string TriggerLevel = "TriggerLevel";                         // Parameter
            public const string TriggerSlope = "TriggerSlope";                         // Parameter
            public const string TriggerSource = "TriggerSource";                        // Parameter
            public const string TriggerTimeout = "TriggerTimeout";                       // Parameter
            public const string TriggerInterpolatorTime = "TriggerInterpolatorTime";         // Result - alternate method for measuring delay
            public const string RfBurstTriggerLevelType = "RfBurstTriggerLevelType";
            public const string RfBurstTriggerBandwidth = "RfBurstTriggerBandwidth";

            /// <summary>
            /// This key's setter, SetIFTypeAuto, turns the request's ArbitrarySampleRate on for any
            /// automation type other than None.
            /// </summary>
            public const string IFAutomation = "IFTypeAuto";
            public const string IFPathSelectionScheme = "IFPathSelectionScheme";

            public const string RFPresel_BandLock = "RFPreselBandLock";
            public const string RFPresel_CalPath = "RFPreselCalPath";
            public const string RFPresel_DDSFrequency = "RFPreselDDSFrequency";
            public const string RFPresel_TuningFrequency = "RFPreselTuningFrequency";

            public const string FastCaptureActivated = "FastCaptureActivated";
            public const string FastCaptureLength = "FastCaptureLength";
            public const string FastCaptureDataFormat = "FastCaptureDataFormat";

        }

        #endregion

        #region Parameters

        //-----------------------------------------------------------
        //     Parameters
        //-----------------------------------------------------------

        /// <summary>
        /// Get and set the Offset Frequency
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double Offset
        {
            // Every property here casts one m_Variables entry, found by its string key, to the
            // property type. A write runs the Setter attached to that key in ConstructRelations,
            // which pushes the value into the Apd request and may also change related request
            // fields.
            get { return (double)m_Variables["Offset"].Value; }
            set { m_Variables["Offset"].Value = value; }
        }

        /// <summary>
        /// Get and set the MeasurementTime
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double MeasurementTime
        {
            get { return (double)m_Variables["MeasurementTime"].Value; }
            set { m_Variables["MeasurementTime"].Value = value; }
        }

        /// <summary>
        /// Get and set the CenterAmptd
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double CenterAmptd
        {
            get { return (double)m_Variables["CenterAmptd"].Value; }
            set { m_Variables["CenterAmptd"].Value = value; }
        }

        /// <summary>
        /// Get and set the SingleCapture
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool SingleCapture
        {
            get { return (bool)m_Variables["SingleCapture"].Value; }
            set { m_Variables["SingleCapture"].Value = value; }
        }

        /// <summary>
        /// Sets either set up or full execution
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool SetupOnly
        {
            // Forwarded to the request's SetupOnly by SetSetupOnly; this flag is separate from
            // ExecuteSetupOnly, which throws in this class.
            get { return (bool)m_Variables["SetupOnly"].Value; }
            set { m_Variables["SetupOnly"].Value = value; }
        }

        /// <summary>
        /// Get and set the Shift
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double Shift
        {
            get { return (double)m_Variables["Shift"].Value; }
            set { m_Variables["Shift"].Value = value; }
        }

        /// <summary>
        /// Get and set the Number of points to acquire.
        /// </summary>
        /// <remarks>
        /// This value is overidden by AcquisitionTime per the SCPI
        /// manual.  See AcquisitionTime for more details.  You may query
        /// the ActualAcquisitionPoints after PreviewSettings is
        /// called to get the number of points that will be acquired.
        /// ActualAcquisitionPoints are generally a power of two due
        /// to FIFO sizes.  ActualAcquisitionPoints may be greater than
        /// the requested AcquisitionPoints.
        /// </remarks>
        [Category("ApdAcqHandler Parameters")]
        public int AcquisitionPoints
        {
            // Execute copies this value into the request before each normal acquisition, so the
            // FastCaptureLength used by a fast capture does not carry over into the next normal
            // run.
            get { return (int)m_Variables["AcquisitionPoints"].Value; }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// Get and Set the AcquisitionTime.
        /// </summary>
        /// <remarks>
        /// This value overrides AcquisitionPoints per this note from the SCPI manual:
        /// "The acquisition time value does not depend on IF bandwidth or sweep mode when this command is sent, and
        /// therefore overrides sample time values set by the :SWEep? Points or Init:Apd:SampleTime? command."
        /// </remarks>
        [Category("ApdAcqHandler Parameters")]
        public double AcquisitionTime
        {
            get { return (double)m_Variables["AcquisitionTime"].Value; }
            set { m_Variables["AcquisitionTime"].Value = value; }
        }

        /// <summary>
        /// If true, then ADC samples the center signal directly.  If false, then LO takes the signal
        /// to 0.5 to 4.5 GHz range, near where it should be for performance reasons, and the signal.
        /// is then mixed back to the selected center frequency before the ADC.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool ADCDirect
        {
            get { return (bool)m_Variables["ADCDirect"].Value; }
            set { m_Variables["ADCDirect"].Value = value; }
        }

        /// <summary>
        /// Get or Set the ADC dithering method to use. Auto lets the firmware determine
        /// if required.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public AdcDither ADCDither
        {
            get { return (AdcDither)m_Variables["ADCDither"].Value; }
            set { m_Variables["ADCDither"].Value = value; }
        }


        /// <summary>
        /// Get and set LO dithering
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool LoDither
        {
            get { return (bool)m_Variables["LoDither"].Value; }
            set { m_Variables["LoDither"].Value = value; }
        }

        /// <summary>
        /// Specify the ext amp. cor IDs
        /// </summary>
        public string[] AmpcorIDs
        {
            // Reads and writes the request directly instead of going through m_Variables and the
            // null guard the setters use, so it needs m_Inputs to exist; GetPhysicsInterface
            // starts it as an empty array.
            get { return m_Inputs.ExtAmpCorIDs; }
            set { m_Inputs.ExtAmpCorIDs = value; }
        }

        /// <summary>
        /// If true, then we are using spurless mixer to change the ADC sample rate instead
        /// of changing the sample time. Arbitrary sample time may result if using this mode.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool ArbitrarySampleRate
        {
            // A write reaches the request only while IFAutomation is None; under automation
            // SetIFTypeAuto has already turned the request flag on, and SetArbitrarySampleRate
            // leaves it as it is.
            get { return (bool)m_Variables["ArbitrarySampleRate"].Value; }
            set { m_Variables["ArbitrarySampleRate"].Value = value; }
        }

        /// <summary>
        /// If true, then the firmware selects the best electrical and mechanical
        /// attenuation settings based upon the ReferenceLevel.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool AutoAttenuator
        {
            get { return (bool)m_Variables["AutoAttenuator"].Value; }
            set { m_Variables["AutoAttenuator"].Value = value; }
        }

        /// <summary>
        /// Get and set the CenterFrequency
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double CenterFrequency
        {
            get { return (double)m_Variables["CenterFrequency"].Value; }
            set { m_Variables["CenterFrequency"].Value = value; }
        }

        /// <summary>
        /// Get and set the ratio of Bandwidth of channel filter to IF Bandwidth.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double ChannelFilterAlpha
        {
            get { return (double)m_Variables["ChannelFilterAlpha"].Value; }
            set { m_Variables["ChannelFilterAlpha"].Value = value; }
        }

        /// <summary>
        /// ChannelFilterBandwidth as a multiplier of the bandwidth of either the WideBandIF or the
        /// non-wideband if.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double ChannelFilterBandwidth
        {
            // Reaches the request only when IFAutomation is None or IFPathOnly; under full
            // automation SelectIFTypeOnIFBW sets the request's channel filter bandwidth from the
            // oversample ratio instead.
            get { return (double)m_Variables["ChannelFilterBandwidth"].Value; }
            set { m_Variables["ChannelFilterBandwidth"].Value = value; }
        }

        /// <summary>
        /// Value of ChannelFilterBandwidth when IFType is set to NonWideBandIF.  Not YIG dependent.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double ChannelFilterBandwidthRatio
        {
            // ConstructRelations attaches no setter to this key, so a write only stores the value;
            // SelectIFTypeOnIFBW writes the reciprocal of the chosen IF path's oversample ratio
            // here.
            get { return (double)m_Variables["ChannelFilterBandwidthRatio"].Value; }
            set { m_Variables["ChannelFilterBandwidthRatio"].Value = value; }
        }

        /// <summary>
        /// Get and set the ChannelFilterShape
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public ChannelFilterShapeEnum ChannelFilterShape
        {
            get { return (ChannelFilterShapeEnum)m_Variables["ChannelFilterShape"].Value; }
            set { m_Variables["ChannelFilterShape"].Value = value; }
        }

        /// <summary>
        /// Get and set the DataFormat
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public MAC.PhysicsEnums.DataFormat DataFormat
        {
            get { return (MAC.PhysicsEnums.DataFormat)m_Variables["DataFormat"].Value; }
            set { m_Variables["DataFormat"].Value = value; }
        }

        /// <summary>
        /// Specifies where data is to come from.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public string DataSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }

        /// <summary>
        /// Specifies where data source type. It can be file or hardware.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public MAC.PhysicsEnums.LocationType DataSourceLocationType
        {
            get { return (MAC.PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }

        /// <summary>
        /// Specifies simulation type e.g. no simulation or live.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public MAC.PhysicsEnums.SimulationType DataSourceSimulationType
        {
            get { return (MAC.PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }

        /// <summary>
        /// Get and set the ElecAttBypass
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool ElecAttBypass
        {
            get { return (bool)m_Variables["ElecAttBypass"].Value; }
            set { m_Variables["ElecAttBypass"].Value = value; }
        }

        /// <summary>
        /// Get and set the ElecAttenuation
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double ElecAttenuation
        {
            get { return (double)m_Variables["ElecAttenuation"].Value; }
            // Through SetElecAttenuation, writing exactly 0.0 also sets ElecAttBypass to true, and
            // any other value sets it to false.
            set { m_Variables["ElecAttenuation"].Value = value; }
        }

        /// <summary>
        /// If true, the WBDIF will switch to a a bandwidth that will attain the requested IFBW
        /// but allow it to be flatter.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool ExtendIfFlatness
        {
            get { return (bool)m_Variables["ExtendIfFlatness"].Value; }
            // SetExtendIfFlatness forces the request flag to true whenever the current IFBW
            // exceeds the WBDIF MaxIFBw, whatever value is written here.
            set { m_Variables["ExtendIfFlatness"].Value = value; }
        }

        /// <summary>
        /// Get and set the ExternalAtten
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double ExternalAtten
        {
            get { return (double)m_Variables["ExternalAtten"].Value; }
            set { m_Variables["ExternalAtten"].Value = value; }
        }

        /// <summary>
        /// For NonWideBand IF, RBW = (BW * .8) or RBW = (.4MHz * 1.416)
        /// For WideBand IF, RBW = (0.8*BW) with some corrections
        /// Get and set the filter shape
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public RBWType FilterShape
        {
            // Under full IF automation, writing this also rewrites the request's channel filter
            // shape, and for FLAT possibly its alpha, in SetFilterShape.
            get { return (RBWType)m_Variables["FilterShape"].Value; }
            set { m_Variables["FilterShape"].Value = value; }
        }

        /// <summary>
        /// If true, the next acquisition will start aligned with the frame trigger.  Setting
        /// ForceFrameTrigSync to true automatically turns on TriggerDelay.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool ForceFrameTrigSync
        {
            // Stored straight into the request's ForceFrameTrigSync by SetForceFrameTrigSync.
            get { return (bool)m_Variables["ForceFrameTrigSync"].Value; }
            set { m_Variables["ForceFrameTrigSync"].Value = value; }
        }

        /// <summary>
        /// The value for Frame PERiod when the Frame trigger source is chosen.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double FrameTriggerPeriod
        {
            get { return (double)m_Variables["FrameTriggerPeriod"].Value; }
            set { m_Variables["FrameTriggerPeriod"].Value = value; }
        }

        /// <summary>
        /// Frame trigger sync from the APD request.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public PeriodTrigSyncSource FrameTriggerSync
        {
            // Combined with FrameTrigSyncRfBurstBandwidth in CommonFrameTriggerSync, so an RFBurst
            // sync with Wide bandwidth reaches the request as WBBurst.
            get { return (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }

        [Category("ApdAcqHandler Parameters")]
        public RfBurstTriggerBandwidth FrameTrigSyncRfBurstBandwidth
        {
            // Changing the bandwidth re-derives the request's frame trigger sync from this value
            // and the stored FrameTriggerSync.
            get { return (RfBurstTriggerBandwidth)m_Variables["FrameTrigSyncRfBurstBandwidth"].Value; }
            set { m_Variables["FrameTrigSyncRfBurstBandwidth"].Value = value; }
        }

        /// <summary>
        /// Get and set the offset to apply to Frame trigger time only when Arm is triggered.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double FrameTrigOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }

        /// <summary>
        /// Get or set the accumulation mode.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public AccumulationMode AccumulationMode
        {
            get { return (AccumulationMode)m_Variables["AccumulationMode"].Value; }
            set { m_Variables["AccumulationMode"].Value = value; }
        }

        /// <summary>
        /// How many displayed traces.  Setting Count to 10 will result in the display seeing
        /// results from the last 10 acquisitions.
        /// </summary>
        /// <remarks>
        /// Makes sense when AccumulationMode = Average or MaxHold.
        /// </remarks>
        [Category("ApdAcqHandler Parameters")]
        public int AccumulationCount
        {
            get { return (int)m_Variables["AccumulationCount"].Value; }
            set { m_Variables["AccumulationCount"].Value = value; }
        }

        /// <summary>
        /// Accumulation period is in units of measurement acquisitions. A single measurement acquisition
        /// will happen over an entire sweep, measurement or transient apply.  AccumulationPeriod is in
        /// terms of number of measurement acquisitions.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public int AccumulationPeriod
        {
            get { return (int)m_Variables["AccumulationPeriod"].Value; }
            set { m_Variables["AccumulationPeriod"].Value = value; }
        }

        /// <summary>
        /// Get and set the IFBW
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double IFBW
        {
            // Writing IFBW also runs SelectIFTypeOnIFBW, so the IF path and channel filter follow
            // the bandwidth when IFAutomation is not None; set IFAutomation and
            // IFPathSelectionScheme before IFBW for them to apply.
            get { return (double)m_Variables["IFBW"].Value; }
            set { m_Variables["IFBW"].Value = value; }
        }

        /// <summary>
        /// Get and set the IFGain
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double IFGain
        {
            get { return (double)m_Variables["IFGain"].Value; }
            set { m_Variables["IFGain"].Value = value; }
        }

        /// <summary>
        /// This is the variable exposed by the public interface of the class.
        /// </summary>
        public IFAutomationType IFAutomation
        {
            // Changing this does not re-select the IF path by itself; the new automation type
            // takes effect at the next IFBW write, and the IF, channel filter and filter shape
            // setters read it to decide whether to accept user values.
            get { return (IFAutomationType)m_Variables["IFTypeAuto"].Value; }
            set { m_Variables["IFTypeAuto"].Value = value; }
        }

        /// <summary>
        /// This is the variable exposed by the public interface of the class.
        /// </summary>
        public IFPathSelectionScheme IFPathSelectionScheme
        {
            // No setter is attached to this key; the scheme is only read by SelectIFTypeOnIFBW and
            // starts as B.
            get { return (IFPathSelectionScheme)m_Variables["IFPathSelectionScheme"].Value; }
            set { m_Variables["IFPathSelectionScheme"].Value = value; }
        }

        /// <summary>
        /// Get and set the IFType
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public IFTypes IFType
        {
            // Forwarded only while IFAutomation is None; otherwise the request's IF type comes
            // from SelectIFTypeOnIFBW. Setup also reads the request's IF type to switch an RFBurst
            // trigger to WBRFBurst.
            get { return (IFTypes)m_Variables["IFType"].Value; }
            set { m_Variables["IFType"].Value = value; }
        }

        /// <summary>
        /// Get and set the LOMode
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public LOMode LOMode
        {
            // SetLOMode passes the written mode through Utilities.GetLoMode together with
            // PlatformDatabase, so the request may hold a different mode than the one written.
            get { return (LOMode)m_Variables["LOMode"].Value; }
            set { m_Variables["LOMode"].Value = value; }
        }

        /// <summary>
        /// Get and set the LowBandSwitchBypass
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool LowBandSwitchBypass
        {
            get { return (bool)m_Variables["LowBandSwitchBypass"].Value; }
            set { m_Variables["LowBandSwitchBypass"].Value = value; }
        }

        /// <summary>
        /// Get and set the MechAttenuation
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double MechAttenuation
        {
            get { return (double)m_Variables["MechAttenuation"].Value; }
            set { m_Variables["MechAttenuation"].Value = value; }
        }

        /// <summary>
        /// Get and set the mechanical attenuator bypass
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool MechAttBypass
        {
            // Uses the "MechAttenBypass" key; SetMechAttBypass writes it to the request's
            // MechanicalAttenuatorBypass.
            get { return (bool)m_Variables["MechAttenBypass"].Value; }
            set { m_Variables["MechAttenBypass"].Value = value; }
        }

        /// <summary>
        /// Get and set the PreAmpMode
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public PreAmpMode PreAmpMode
        {
            get { return (PreAmpMode)m_Variables["PreAmpMode"].Value; }
            set { m_Variables["PreAmpMode"].Value = value; }
        }

        /// <summary>
        /// Get and set the PreFilterBW
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double PreFilterBW
        {
            get { return (double)m_Variables["PreFilterBW"].Value; }
            set { m_Variables["PreFilterBW"].Value = value; }
        }

        /// <summary>
        /// Get and set the PreFilterEnable
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public MAC.PhysicsEnums.PreFilterEnable PreFilterEnable
        {
            get { return (MAC.PhysicsEnums.PreFilterEnable)m_Variables["PreFilterEnable"].Value; }
            set { m_Variables["PreFilterEnable"].Value = value; }
        }

        /// <summary>
        /// Specifies whether or not to use the Preselector path.  This can be overruled
        /// by other checks.  For example, there is no Preselector path for signals
        /// below 2 Ghz.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool UsePreSelector
        {
            // The constructor writes true here after ConstructRelations, so a built request starts
            // with the preselector path requested.
            get { return (bool)m_Variables["UsePreSelector"].Value; }
            set { m_Variables["UsePreSelector"].Value = value; }
        }

        /// <summary>
        /// Used for setting up the RF presel for front end gain.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double PreSelectorOffset
        {
            get { return (double)m_Variables["PreSelectorOffset"].Value; }
            set { m_Variables["PreSelectorOffset"].Value = value; }
        }

        /// <summary>
        /// Low Noise Tuning (YTF Dither)
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool LowNoiseTuning
        {
            get { return (bool)m_Variables["LowNoiseTuning"].Value; }
            set { m_Variables["LowNoiseTuning"].Value = value; }
        }

        /// <summary>
        /// Get and set the Sample Time
        /// </summary>
        /// <remarks>
        /// Device specific SampleTime may be lower or higher based upon HW implementation.
        /// </remarks>
        [Category("ApdAcqHandler Parameters")]
        public double SampleTime
        {
            get { return (double)m_Variables["SampleTime"].Value; }
            set { m_Variables["SampleTime"].Value = value; }
        }

        /// <summary>
        /// Get and set the TriggerDelay which is time relative to trigger start of
        /// acquiring data.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double TriggerDelay
        {
            // The request receives an adjusted delay: SetTriggerHoldoffValues subtracts the
            // holdoff-derived mask when the holdoff type and slope match, while this variable
            // keeps the value written.
            get { return (double)m_Variables["TriggerDelay"].Value; }
            set { m_Variables["TriggerDelay"].Value = value; }
        }

        /// <summary>
        /// Get or Set the Trigger Delay State
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool TriggerDelayState
        {
            get { return (bool)m_Variables["TriggerDelayState"].Value; }
            set { m_Variables["TriggerDelayState"].Value = value; }
        }

        /// <summary>
        /// Get and set TriggerHoldoff
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double TriggerHoldoff
        {
            // For ByTime and ByNegativeEdge the request's own TriggerHoldoff is set to 0 and this
            // value moves into the glitch or frame sync masks instead.
            get { return (double)m_Variables["TriggerHoldoff"].Value; }
            set { m_Variables["TriggerHoldoff"].Value = value; }
        }

        /// <summary>
        /// Get and set TriggerHoldoffType
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public TriggerHoldoffType TriggerHoldoffType
        {
            get { return (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value; }
            set { m_Variables["TriggerHoldoffType"].Value = value; }
        }

        /// <summary>
        /// Get and set the TriggerLevel
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double TriggerLevel
        {
            get { return (double)m_Variables["TriggerLevel"].Value; }
            set { m_Variables["TriggerLevel"].Value = value; }
        }

        /// <summary>
        /// Get and set the TriggerSlope
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public TriggerSlope TriggerSlope
        {
            // A slope change recomputes delay and masks, because whether the delay is shortened
            // depends on the slope matching the holdoff type.
            get { return (TriggerSlope)m_Variables["TriggerSlope"].Value; }
            set { m_Variables["TriggerSlope"].Value = value; }
        }

        /// <summary>
        /// Get and set the TriggerSource.
        /// </summary>
        /// <remarks>
        /// Specifies the trigger source for the acquisition. Specifying this property
        /// only selects the appropriate trigger system.  The trigger settings are
        /// defined by other properties.
        /// </remarks>
        [Category("ApdAcqHandler Parameters")]
        public TriggerSource TriggerSource
        {
            // A write also recomputes holdoff, delay and mask values for the new source, and
            // RFBurst with a Wide RfBurstTriggerBandwidth reaches the request as WBRFBurst.
            get { return (TriggerSource)m_Variables["TriggerSource"].Value; }
            set { m_Variables["TriggerSource"].Value = value; }
        }

        [Category("ApdAcqHandler Parameters")]
        public RfBurstTriggerBandwidth RfBurstTriggerBandwidth
        {
            // Switches the request between RFBurst and WBRFBurst when one of them is the current
            // source, then recomputes the masks.
            get { return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value; }
            set { m_Variables["RfBurstTriggerBandwidth"].Value = value; }
        }

        [Category("ApdAcqHandler Parameters")]
        public RfBurstTriggerLevelType RfBurstTriggerLevelType
        {
            // Only Relative turns the request's RelativeWBBurstTrigger on; any other level type
            // turns it off.
            get { return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value; }
            set { m_Variables["RfBurstTriggerLevelType"].Value = value; }
        }

        /// <summary>
        /// Get and set the TriggerTimeout
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double TriggerTimeout
        {
            // TriggerTimeout and AutoTriggerTime both use the "AutoTriggerTime" key, so they
            // always read the same value; writes go through SetTriggerTimeout, which reaches the
            // request only while AutoTrigger is true.
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set { m_Variables["AutoTriggerTime"].Value = value; }
        }

        /// <summary>
        /// Get and set the AutoTriggerTime
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double AutoTriggerTime
        {
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set { m_Variables["AutoTriggerTime"].Value = value; }
        }

        /// <summary>
        /// Get and set if the HW times out while waiting for a trigger
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool AutoTrigger
        {
            get { return (bool)m_Variables["AutoTrigger"].Value; }
            // True copies AutoTriggerTime into the request's TriggerTimeout; false writes 0 there
            // while AutoTriggerTime keeps its value.
            set { m_Variables["AutoTrigger"].Value = value; }
        }

        /// <summary>
        /// Get and set the VideoDecimation
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public int VideoDecimation
        {
            get { return (int)m_Variables["VideoDecimation"].Value; }
            set { m_Variables["VideoDecimation"].Value = value; }
        }

        /// <summary>
        /// Get and set the VideoDecimationMode
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public AutoManual VideoDecimationMode
        {
            get { return (AutoManual)m_Variables["VideoDecimationMode"].Value; }
            set { m_Variables["VideoDecimationMode"].Value = value; }
        }

        /// <summary>
        /// When value is true then measurement time and tigger delay
        /// are adjusted via group delay and mask times
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public OnOff TimeCorrections
        {
            // Get-only here; the variable can still be written through m_Variables, where
            // SetTimeCorrections forwards it to the request.
            get { return (OnOff)m_Variables["TimeCorrections"].Value; }
        }

        /// <summary>
        /// Get and set the hardware accelerated list IQ configuration
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public ListIqInfo[] HWAccListIqConfig
        {
            // Writing null resets the request's list to an empty array; SetHWAccListIqConfig
            // reuses the request array when the length is unchanged.
            get { return (ListIqInfo[])m_Variables["HWAccListIqConfig"].Value; }
            set { m_Variables["HWAccListIqConfig"].Value = value; }
        }

        /// <summary>
        /// Get and set the GateRecoveryMode
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public AutoManual GateRecoveryMode
        {
            get { return (AutoManual)m_Variables["GateRecoveryMode"].Value; }
            set { m_Variables["GateRecoveryMode"].Value = value; }
        }

        /// <summary>
        /// Get and set the current gate method
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public PhysicsGateMethod GateMethod
        {
            get { return (PhysicsGateMethod)m_Variables["GateMethod"].Value; }
            set { m_Variables["GateMethod"].Value = value; }
        }

        /// <summary>
        /// Get and set the GateLevel
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double GateLevel
        {
            get { return (double)m_Variables["GateLevel"].Value; }
            set { m_Variables["GateLevel"].Value = value; }
        }

        /// <summary>
        /// Get and set the GateControl
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public GateControl GateControl
        {
            get { return (GateControl)m_Variables["GateControl"].Value; }
            set { m_Variables["GateControl"].Value = value; }
        }

        /// <summary>
        /// Get and set the GatePolarity
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public GatePolarity GatePolarity
        {
            get { return (GatePolarity)m_Variables["GatePolarity"].Value; }
            set { m_Variables["GatePolarity"].Value = value; }
        }

        /// <summary>
        /// Get and set the GateDelay
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double GateDelay
        {
            get { return (double)m_Variables["GateDelay"].Value; }
            set { m_Variables["GateDelay"].Value = value; }
        }

        /// <summary>
        /// Get and set the GateSource
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public GateSource GateSource
        {
            get { return (GateSource)m_Variables["GateSource"].Value; }
            set { m_Variables["GateSource"].Value = value; }
        }

        /// <summary>
        /// Get and set the GateDuration
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public double GateDuration
        {
            get { return (double)m_Variables["GateDuration"].Value; }
            set { m_Variables["GateDuration"].Value = value; }
        }

        /// <summary>
        /// Use this flag to enable fast capture
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool FastCaptureActivated
        {
            // Maps to the request's DeepCapture flag; Execute checks it to apply fast-capture
            // parameters, and OnAcqNewData does not fill Histogram while DeepCapture is on.
            get { return (bool)m_Variables["FastCaptureActivated"].Value; }
            set { m_Variables["FastCaptureActivated"].Value = value; }
        }

        /// <summary>
        /// The number of points to capture in the fast capture feature
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public int FastCaptureLength
        {
            // No setter is attached; SetFastCaptureParameters copies it into the request's
            // AcquisitionPoints on a fast-capture Execute.
            get { return (int)m_Variables["FastCaptureLength"].Value; }
            set { m_Variables["FastCaptureLength"].Value = value; }
        }

        /// <summary>
        /// In fast capture you can retrieve the data serialized to the disk
        /// in files.  This enum will tell you what bit packing the files
        /// were written in.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public FastCaptureDataFormatType FastCaptureDataFormat
        {
            // Converted with MacEnumConverter into the request's CaptureBitPacking by
            // SetFastCaptureParameters.
            get { return (FastCaptureDataFormatType)m_Variables["FastCaptureDataFormat"].Value; }
            set { m_Variables["FastCaptureDataFormat"].Value = value; }
        }

        /// <summary>
        /// Resource arbitrates the HW resources in a multiple application environment.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public System.Guid ResourceLock
        {
            // SetResourceLock only stores this GUID in m_ResourceHandle; the request gets it,
            // resolved through m_IoSettings, in ApplySAInputOutputSettings and
            // RequestFastCaptureData.
            get { return (System.Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }

        /// <summary>
        /// See documentation for DigitalFilter.PipelinedAcqEnabled for description.
        /// </summary>
        [Category("ApdAcqHandler Parameters")]
        public bool PipelinedAcqEnabled
        {
            // Uses a Changed handler rather than a Setter, which forwards the value to
            // m_AcqBuffer; Execute also reapplies it before each normal acquisition, since a fast
            // capture turns pipelining off.
            get { return (bool)m_Variables["PipelinedAcqEnabled"].Value; }
            set { m_Variables["PipelinedAcqEnabled"].Value = value; }
        }

        /// <summary>
        /// Get and set the platform database
        /// </summary>
        public virtual Hashtable PlatformDatabase
        {
            // Starts null; SetLOMode passes it to Utilities.GetLoMode.
            get { return (Hashtable)m_Variables["PlatformDatabase"].Value; }
            set { m_Variables["PlatformDatabase"].Value = value; }
        }

        #endregion

        #region Results

        /// <summary>
        /// Number of points that will be or were acquired
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public int ActualAcquisitionPoints
        {
            // Filled by PreviewSettings from the request's preview result; the variable starts as
            // null, so reading it before then fails the unboxing cast to int.
            get { return (int)m_Variables["ActualAcquisitionPoints"].Value; }
            set { m_Variables["ActualAcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// IF bandwidth actually used
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public double ActualIFBw
        {
            get { return (double)m_Variables["ActualIFBW"].Value; }
            set { m_Variables["ActualIFBW"].Value = value; }
        }

        /// <summary>
        /// Acquisition time actually used
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public double ActualAcqTime
        {
            get { return (double)m_Variables["ActualAcqTime"].Value; }
            set { m_Variables["ActualAcqTime"].Value = value; }
        }

        /// <summary>
        /// Get and set the TriggerInterpolatorTime
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public double TriggerInterpolatorTime
        {
            get { return (double)m_Variables["TriggerInterpolatorTime"].Value; }
            set { m_Variables["TriggerInterpolatorTime"].Value = value; }
        }

        /// <summary>
        /// Input clipping level of the last acquisition
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public double InputClippingValue
        {
            get { return (double)m_Variables["Input Clipping Value"].Value; }
            set { m_Variables["Input Clipping Value"].Value = value; }
        }

        /// <summary>
        /// Histogram of the last acquisition
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public double[] Histogram
        {
            // Set from the acquisition data in OnAcqNewData when DataFormat is Float and
            // DeepCapture is off; setting Enabled to false resets it to null.
            get { return (double[])m_Variables["Histogram"].Value; }
            set { m_Variables["Histogram"].Value = value; }
        }

        /// <summary>
        /// Get and set the DataFloat
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public float[] DataFloat
        {
            // Reset to null when Enabled is set to false, together with Histogram and ExDataFloat.
            get { return (float[])m_Variables["DataFloat"].Value; }
            set { m_Variables["DataFloat"].Value = value; }
        }

        /// <summary>
        /// Get and set the ExDataFloat
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public ArraySegmentEx<float> ExDataFloat
        {
            get { return (ArraySegmentEx<float>)m_Variables["ExDataFloat"].Value; }
            set { m_Variables["ExDataFloat"].Value = value; }
        }

        /// <summary>
        /// Get and set the DataRemoteList
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public Dictionary<string, double[]> DataRemoteList
        {
            // Starts as an empty dictionary; setting Enabled to false empties it in place rather
            // than replacing it.
            get { return (Dictionary<string, double[]>)m_Variables["DataRemoteList"].Value; }
            set { m_Variables["DataRemoteList"].Value = value; }
        }

        /// <summary>
        /// Get and set the DataFloatRemoteList
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public Dictionary<string, float[]> DataFloatRemoteList
        {
            get { return (Dictionary<string, float[]>)m_Variables["DataFloatRemoteList"].Value; }
            set { m_Variables["DataFloatRemoteList"].Value = value; }
        }

        /// <summary>
        /// Get and set the ExDataRemoteList
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady> ExDataRemoteList
        {
            get { return (Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady>)m_Variables["ExDataRemoteList"].Value; }
            set { m_Variables["ExDataRemoteList"].Value = value; }
        }

        /// <summary>
        /// Get and set the SampleInterval
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public double SampleInterval
        {
            // Written by PreviewSettings from the request's reported sample interval; null until
            // then.
            get { return (double)m_Variables["SampleInterval"].Value; }
            set { m_Variables["SampleInterval"].Value = value; }
        }

        /// <summary>
        /// Get and set the ClippingLevel
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public double ClippingLevel
        {
            // Starts at -900.0 in AddParameters.
            get { return (double)m_Variables["ClippingLevel"].Value; }
            set { m_Variables["ClippingLevel"].Value = value; }
        }

        /// <summary>
        /// Get and set the DBFS
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public double DBFS
        {
            get { return (double)m_Variables["DBFS"].Value; }
            set { m_Variables["DBFS"].Value = value; }
        }

        /// <summary>
        /// Errors and warnings of the last operation
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public Hashtable ErrorsAndWarnings
        {
            // Cleared and refilled by PreviewSettings and OnAcqNewData; keys are error numbers,
            // such as 1084 and 1085 for the overload entries added in OnAcqNewData.
            get { return (Hashtable)m_Variables["ErrorsAndWarnings"].Value; }
            set { m_Variables["ErrorsAndWarnings"].Value = value; }
        }

        /// <summary>
        /// Status bits of the last acquisition
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public Hashtable StatusBits
        {
            // Cleared at the start of Execute and again at the start of each OnAcqNewData, so it
            // only holds bits from the latest data event.
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
            set { m_Variables["StatusBits"].Value = value; }
        }

        /// <summary>
        /// Get and set the hardware control of the request
        /// </summary>
        [Category("ApdAcqHandler Results")]
        public FeldsparHardbopControl HardbopControl
        {
            // Like AmpcorIDs, this goes straight to the request and needs m_Inputs to exist.
            get { return m_Inputs.HardbopControl; }
            set { m_Inputs.HardbopControl = value; }
        }

        #endregion

        #region Physics request setters

        /// <summary>
        /// Each Set method below is attached as the Setter of one m_Variables key. When m_Inputs is
        /// null because no request was built, it returns the incoming value untouched; otherwise it
        /// writes the converted value into the request and returns what the request then holds, or
        /// the input where noted.
        /// </summary>
        private object SetAcquisitionPoints(object nval)
        {
            if (m_Inputs == null)
                return nval;

            // No range check here; the value read back from the request after assignment is what
            // gets returned.
            m_Inputs.AcquisitionPoints = (int)nval;
            return m_Inputs.AcquisitionPoints;
        }

        private object SetAcquisitionTime(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.AcquisitionTime = (double)nval;
            return m_Inputs.AcquisitionTime;
        }

        private object SetADCDirect(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.ADCDirect = (bool)nval;
            return m_Inputs.ADCDirect;
        }

        /// <summary>
        /// Maps the MAC enum to the physics dither mode; any value other than Auto or On becomes
        /// Off.
        /// </summary>
        private object SetADCDither(object nval)
        {
            if (m_Inputs == null)
                return nval;

            if ((AdcDither)nval == MAC.PhysicsEnums.AdcDither.Auto)
                m_Inputs.ADCDither = Agilent.Physics.ADCDitherMode.Auto;
            else if ((AdcDither)nval == MAC.PhysicsEnums.AdcDither.On)
                m_Inputs.ADCDither = Agilent.Physics.ADCDitherMode.On;
            else
                m_Inputs.ADCDither = Agilent.Physics.ADCDitherMode.Off;

            return m_Inputs.ADCDither;
        }

        private object SetLoDither(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.LoDithering = (bool)nval;
            return m_Inputs.LoDithering;
        }

        private object SetAccumulationMode(object nval)
        {
            if (m_Inputs == null)
                return nval;

            // Unboxed straight into the physics enum, so the conversion goes by underlying numeric
            // value rather than by name.
            m_Inputs.AccumulationMode = (Agilent.Physics.AccumulationModeEnum)nval;
            return m_Inputs.AccumulationMode;
        }

        private object SetAccumulationCount(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.AccumulationCount = (int)nval;
            return m_Inputs.AccumulationCount;
        }

        private object SetAccumulationPeriod(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.AccumulationPeriod = (int)nval;
            return m_Inputs.AccumulationPeriod;
        }

        /// <summary>
        /// Ignored unless IFAutomation is None; the return is the request's current flag, so a
        /// rejected write reports the unchanged value.
        /// </summary>
        private object SetArbitrarySampleRate(object nval)
        {
            if (m_Inputs == null)
                return nval;

            if (IFAutomation == IFAutomationType.None)
            {
                m_Inputs.ArbitrarySampleRate = (bool)nval;
            }

            return m_Inputs.ArbitrarySampleRate;
        }

        private object SetAutoAttenuator(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.AutoAttenuator = (bool)nval;
            return m_Inputs.AutoAttenuator;
        }

        private object SetCenterFrequency(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.CenterFrequency = (double)nval;
            return m_Inputs.CenterFrequency;
        }

        private object SetChannelFilterAlpha(object nval)
        {
            if (m_Inputs == null)
                return nval;

            if ((IFAutomation == IFAutomationType.None)
              || (IFAutomation == IFAutomationType.IFPathOnly))
            {
                m_Inputs.ChannelFilterAlpha = (double)nval;
            }

            return m_Inputs.ChannelFilterAlpha;
        }

        /// <summary>
        /// Accepted only when IFAutomation is None or IFPathOnly; under full automation the write
        /// is dropped and the return shows the request's unchanged bandwidth, which
        /// SelectIFTypeOnIFBW controls.
        /// </summary>
        private object SetChannelFilterBandwidth(object nval)
        {
            if (m_Inputs == null)
                return nval;

            if ((IFAutomation == IFAutomationType.None)
              || (IFAutomation == IFAutomationType.IFPathOnly))
            {
                m_Inputs.ChannelFilterBandwidth = (double)nval;
            }

            return m_Inputs.ChannelFilterBandwidth;
        }

        /// <summary>
        /// Same gate as the channel filter bandwidth; under full automation SetFilterShape decides
        /// the shape instead.
        /// </summary>
        private object SetChannelFilterShape(object nval)
        {
            if (m_Inputs == null)
                return nval;

            if ((IFAutomation == IFAutomationType.None)
              || (IFAutomation == IFAutomationType.IFPathOnly))
            {
                m_Inputs.ChannelFilterShape = (Agilent.Physics.ChannelFilterShapeEnum)nval;
            }

            return m_Inputs.ChannelFilterShape;
        }

        /// <summary>
        /// Unboxed into the IQPairs DataFormat by underlying value; OnAcqNewData only turns Float
        /// data into a Histogram.
        /// </summary>
        private object SetDataFormat(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.DataFormat = (Agilent.SAPhysics.IQPairs.DataFormat)nval;
            return m_Inputs.DataFormat;
        }

        private object SetDataSourceLocation(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.DataSourceLocation = (string)nval;
            return m_Inputs.DataSourceLocation;
        }

        private object SetDataSourceLocationType(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.DataSourceLocationType = (Agilent.Physics.DataSource.LocationType)nval;
            return m_Inputs.DataSourceLocationType;
        }

        private object SetDataSourceSimulationType(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.DataSourceSimulationType = (Agilent.Physics.DataSource.SimulationType)nval;
            return m_Inputs.DataSourceSimulationType;
        }

        private object SetElecAttBypass(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.ElecAttBypass = (bool)nval;
            return m_Inputs.ElecAttBypass;
        }

        /// <summary>
        /// Keeps the bypass in step with the value: exactly 0.0 sets ElecAttBypass true, anything
        /// else false. The bypass goes through its property, so its variable and setter are updated
        /// as well before the attenuation itself reaches the request.
        /// </summary>
        private object SetElecAttenuation(object nval)
        {
            if (m_Inputs == null)
                return nval;

            double nv = (double)nval;
            if (nv == 0.0)
            {
                ElecAttBypass = true;
            }
            else
            {
                ElecAttBypass = false;
            }

            m_Inputs.ElecAttenuation = (double)nval;
            return m_Inputs.ElecAttenuation;
        }

        /// <summary>
        /// The written flag is stored first and then overridden when the IFBW variable exceeds the
        /// WBDIF MaxIFBw. Example: MaxIFBw 40e6, IFBW 50e6, nval false gives true in the request
        /// and in the return. With no WBDIF capability table the written value stands.
        /// </summary>
        private object SetExtendIfFlatness(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.ExtendIfFlatness = (bool)nval;

            Hashtable htWbDifCaps = m_hwDataHandler.Variables["WBDIFCapabilities"].Value as Hashtable;
            if (htWbDifCaps != null)
            {
                double maxIfBw = (double)htWbDifCaps["MaxIFBw"];
                if (IFBW > maxIfBw)
                {
                    m_Inputs.ExtendIfFlatness = true;
                }
            }

            return m_Inputs.ExtendIfFlatness;
        }

        private object SetExternalAtten(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.ExternalAtten = (double)nval;
            return m_Inputs.ExternalAtten;
        }

        /// <summary>
        /// Under None or IFPathOnly only FilterShape is stored. Under the two channel filter
        /// automation types the RBW type also chooses the channel filter shape: GAUSS always gives
        /// a Gauss shape, and FLAT depends on which automation type is active.
        /// </summary>
        private object SetFilterShape(object nval)
        {
            if (m_Inputs == null)
                return nval;

            // these ifath related changes happen when IFAutomation == false
            
            if ((IFAutomation == IFAutomationType.None)
              || (IFAutomation == IFAutomationType.IFPathOnly))
            {
                // do nothing
            }
            else
            {
                // change channel settings to match scpi documentation
                // IQ Analyzer PSA/PXA/MXA
                // Programming Examples - User's and Programmer's Reference
                // "Traditional Resolution Bandwidth (RBW)", page 7-107

                Agilent.Physics.RBWType requested = (Agilent.Physics.RBWType)nval;
                if (requested == Agilent.Physics.RBWType.GAUSS)
                {
                    m_Inputs.ChannelFilterShape = Agilent.Physics.ChannelFilterShapeEnum.Gauss;
                }
                else if (requested == Agilent.Physics.RBWType.FLAT)
                {
                    // FLAT with the optimized automation type gives a Flattop shape with alpha
                    // 0.1; with the other type the channel filter shape becomes None. Any other
                    // automation type leaves the shape as it was.
                    if (IFAutomation == IFAutomationType.IFPathAndChannelFilter_FlattopAsOptimizedShape)
                    {
                        m_Inputs.ChannelFilterShape = Agilent.Physics.ChannelFilterShapeEnum.Flattop;
                        m_Inputs.ChannelFilterAlpha = 0.1;
                    }
                    else if (IFAutomation == IFAutomationType.IFPathAndChannelFilter_FlattopAsNone)
                    {
                        m_Inputs.ChannelFilterShape = Agilent.Physics.ChannelFilterShapeEnum.None;
                    }
                }
            }

            // Runs for every automation type, so the request's FilterShape always follows the
            // written value, even when the channel settings were left alone.
            m_Inputs.FilterShape = (Agilent.Physics.RBWType)nval;
            return m_Inputs.FilterShape;
        }

        private object SetForceFrameTrigSync(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.ForceFrameTrigSync = (bool)nval;
            return m_Inputs.ForceFrameTrigSync;
        }

        private object SetFrameTriggerPeriod(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.FrameTriggerPeriod = (double)nval;
            return m_Inputs.FrameTriggerPeriod;
        }

        /// <summary>
        /// Reads the stored bandwidth from the other variable; this and
        /// SetFrameTriggerSyncRfBurstBandwidth share CommonFrameTriggerSync, so changing either one
        /// re-derives the request value from both. Both return the input unchanged.
        /// </summary>
        private object SetFrameTriggerSync(object nval)
        {
            if (m_Inputs == null)
                return nval;

            PeriodTrigSyncSource pts = (PeriodTrigSyncSource)nval;
            RfBurstTriggerBandwidth bw = (RfBurstTriggerBandwidth)m_Variables["FrameTrigSyncRfBurstBandwidth"].Value;
            CommonFrameTriggerSync(pts, bw);
            return nval;
        }

        private object SetFrameTriggerSyncRfBurstBandwidth(object nval)
        {
            if (m_Inputs == null)
                return nval;

            RfBurstTriggerBandwidth bw = (RfBurstTriggerBandwidth)nval;
            PeriodTrigSyncSource pts = (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            CommonFrameTriggerSync(pts, bw);
            return nval;
        }

        /// <summary>
        /// Example: pts RFBurst with bw Wide gives WBBurst, and with Narrow gives RFBurst; None,
        /// ExtRear and ExtFront map directly. A value with no case leaves the request's sync source
        /// unchanged.
        /// </summary>
        private void CommonFrameTriggerSync(PeriodTrigSyncSource pts, RfBurstTriggerBandwidth bw)
        {
            switch (pts)
            {
                case PeriodTrigSyncSource.None:
                    m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.None;
                    break;
                case PeriodTrigSyncSource.ExtRear:
                    m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.ExtRear;
                    break;
                case PeriodTrigSyncSource.ExtFront:
                    m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.ExtFront;
                    break;
                case PeriodTrigSyncSource.RFBurst:
                    if (bw == RfBurstTriggerBandwidth.Wide)
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.WBBurst;
                    }
                    else
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.RFBurst;
                    }
                    break;
            }
        }

        private object SetFrameTrigOffsetOnce(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.FrameTrigOffsetOnce = (double)nval;
            return m_Inputs.FrameTrigOffsetOnce;
        }

        /// <summary>
        /// The bandwidth is stored before SelectIFTypeOnIFBW runs; that call may then change the
        /// request's IF type and channel filter bandwidth, but not IFBW itself.
        /// </summary>
        private object SetIFBW(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.IFBW = (double)nval;

            SelectIFTypeOnIFBW((double)nval);

            return m_Inputs.IFBW;
        }

        private object SetIFGain(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.IFGain = (double)nval;
            return m_Inputs.IFGain;
        }

        private object SetIFType(object nval)
        {
            if (m_Inputs == null)
                return nval;

            if (IFAutomation == IFAutomationType.None)
            {
                m_Inputs.IFType = (Agilent.Physics.IFTypes)nval;
            }

            return m_Inputs.IFType;
        }

        /// <summary>
        /// Uses |=, so any automation type other than None turns ArbitrarySampleRate on in the
        /// request, while setting None later leaves it as it was. Example: IFPathOnly gives true,
        /// and switching back to None keeps true. It returns the input, not a request value, and
        /// does not re-run SelectIFTypeOnIFBW.
        /// </summary>
        private object SetIFTypeAuto(object nval)
        {
            if (m_Inputs == null)
                return nval;

            IFAutomationType arbSampleRateAndOrChanFilterEnabled = (IFAutomationType)nval;
            m_Inputs.ArbitrarySampleRate |= (arbSampleRateAndOrChanFilterEnabled != IFAutomationType.None);

            return nval;
        }

        /// <summary>
        /// The written mode goes through Utilities.GetLoMode for the Apd technology with
        /// PlatformDatabase, and that result, not the raw input, is converted with MacEnumConverter
        /// and stored; the return is the request's physics value.
        /// </summary>
        private object SetLOMode(object nval)
        {
            if (m_Inputs == null)
                return nval;

            LOMode mode = Utilities.GetLoMode((LOMode)nval, 0,0,0, AcquisitionTech.Apd, PlatformDatabase, false); // 0,0,0 are fMin,fMax,fFixed, don't worry about apd logic here

            m_Inputs.LOMode = MacEnumConverter.ToPhysicsEnum(mode);
            return m_Inputs.LOMode;
        }

        private object SetLowNoiseTuning(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.YtfLowNoise = (bool)nval;
            return m_Inputs.YtfLowNoise;
        }

        /// <summary>
        /// Returns the input rather than reading the request back.
        /// </summary>
        private object SetLowBandSwitchBypass(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.LowBandSwitchBypass = (bool)nval;

            return nval;
        }

        private object SetMechAttenuation(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.MechAttenuation = (double)nval;
            return m_Inputs.MechAttenuation;
        }

        /// <summary>
        /// Writes the request's MechanicalAttenuatorBypass and returns the input.
        /// </summary>
        private object SetMechAttBypass(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.MechanicalAttenuatorBypass = (bool)nval;
            return nval;
        }

        private object SetPreAmpMode(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.PreAmpMode = (Agilent.Physics.PreAmpMode)nval;
            return m_Inputs.PreAmpMode;
        }

        private object SetPreFilterBW(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.PreFilterBW = (double)nval;
            return m_Inputs.PreFilterBW;
        }

        private object SetPreFilterEnable(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.PreFilterEnable = (Agilent.SAPhysics.IQPairs.PreFilterEnable)nval;
            return m_Inputs.PreFilterEnable;
        }

        private object SetPreSelectorOffset(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.PreSelectorOffset = (double)nval;
            return m_Inputs.PreSelectorOffset;
        }

        private object SetRecycleData(object nval)
        {
            if (m_Inputs == null)
                return nval;

            switch ((OffLowMedHigh)nval)
            {
                case MAC.PhysicsEnums.OffLowMedHigh.Off:
                    m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Off;
                    break;
                case MAC.PhysicsEnums.OffLowMedHigh.Low:
                    m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Low;
                    break;
                case MAC.PhysicsEnums.OffLowMedHigh.Med:
                    m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Med;
                    break;
                default:
                case MAC.PhysicsEnums.OffLowMedHigh.High:
                    m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.High;
                    break;
            }

            return nval;
        }

        private object SetRFGain(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.RFGain = (double)nval;
            return m_Inputs.RFGain;
        }

        private object SetSampleTime(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.SampleTime = (double)nval;
            return m_Inputs.SampleTime;
        }

        private object SetTimeCorrections(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.TimeCorrections = (Agilent.Physics.OnOff)nval;
            return m_Inputs.TimeCorrections;
        }

        /// <summary>
        /// Delay, holdoff, holdoff type and slope feed one calculation, so each of their setters
        /// reads the other three from m_Variables and calls SetTriggerHoldoffValues. It returns the
        /// raw delay, so the variable keeps the unadjusted value while the request gets the
        /// adjusted one.
        /// </summary>
        private object SetTriggerDelay(object nval)
        {
            if (m_Inputs == null)
                return nval;

            double trigHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            TriggerHoldoffType trigHoldoffType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            TriggerSlope slope = (TriggerSlope)m_Variables["TriggerSlope"].Value;
            double trigDelay = (double)nval;

            // This will cause the m_Inputs to be updated
            SetTriggerHoldoffValues(trigHoldoff, trigHoldoffType, slope, trigDelay);

            return trigDelay;
        }

        private object SetTriggerDelayPoints(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.TriggerDelayPoints = (int)nval;
            return m_Inputs.TriggerDelayPoints;
        }

        /// <summary>
        /// Same pattern as SetTriggerDelay with the holdoff as the new input; the raw holdoff is
        /// returned even though the request's holdoff may be set to 0.
        /// </summary>
        private object SetTriggerHoldoff(object nval)
        {
            if (m_Inputs == null)
                return nval;

            double trigHoldoff = (double)nval;
            TriggerHoldoffType trigHoldoffType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            TriggerSlope slope = (TriggerSlope)m_Variables["TriggerSlope"].Value;
            double trigDelay = (double)m_Variables["TriggerDelay"].Value;

            // This will cause the m_Inputs to be updated
            SetTriggerHoldoffValues(trigHoldoff, trigHoldoffType, slope, trigDelay);

            return trigHoldoff;
        }

        /// <summary>
        /// Same pattern with the holdoff type as the new input; changing the type moves the holdoff
        /// between the high and low masks.
        /// </summary>
        private object SetTriggerHoldoffType(object nval)
        {
            if (m_Inputs == null)
                return nval;

            Double trigHoldoff = (Double)m_Variables["TriggerHoldoff"].Value;
            TriggerHoldoffType holdType = (TriggerHoldoffType)nval;
            TriggerSlope slope = (TriggerSlope)m_Variables["TriggerSlope"].Value;
            Double trigDelay = (Double)m_Variables["TriggerDelay"].Value;

            SetTriggerHoldoffValues(trigHoldoff, holdType, slope, trigDelay);

            return holdType;
        }

        // This will update the TriggerDelay and TriggerHoldoff values in the
        // Physics Api. It is necessary to call this when switching trigger types
        // and when trigger delays in the applications are modified.
        private void UpdateTriggerHoldoffValues(object trigSourceValue = null, object rfTrigBandValue = null)
        {
            // Reads all four trigger timing variables and recomputes. The optional arguments let
            // SetTriggerSource and SetRfBurstTriggerBandwidth pass the value being written, so the
            // calculation uses the incoming source or bandwidth rather than whatever m_Variables
            // holds for them at that moment.
            double trigHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            TriggerHoldoffType holdType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            double trigDelay = (double)m_Variables["TriggerDelay"].Value;
            TriggerSlope slope = (TriggerSlope)m_Variables["TriggerSlope"].Value;
            SetTriggerHoldoffValues(trigHoldoff, holdType, slope, trigDelay, trigSourceValue, rfTrigBandValue);
        }

        /// <summary>
        /// Derives six request fields from holdoff, holdoff type, slope and delay plus the trigger
        /// source, RF burst bandwidth and frame sync. Default masks of 2e-07 go on the glitch masks
        /// for a wideband RF burst trigger, or on the sync masks for a Frame or Period trigger
        /// synced to an RF or wideband burst with Wide bandwidth. The holdoff then raises the high
        /// or low mask, is zeroed for the request, and shortens the delay on the matching edge.
        /// </summary>
        private void SetTriggerHoldoffValues(double holdoff, TriggerHoldoffType type, TriggerSlope slope, double delay, object trigSourceValue = null, object rfTrigBandValue = null)
        {
            TriggerSource trigSource = (TriggerSource)(trigSourceValue ?? m_Variables["TriggerSource"].Value);
            RfBurstTriggerBandwidth rfTrigBand = (RfBurstTriggerBandwidth)(rfTrigBandValue ?? m_Variables["RfBurstTriggerBandwidth"].Value);
            PeriodTrigSyncSource frameSync = (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            double glitchMaskHigh = 0;
            double glitchMaskLow = 0;
            double synchMaskHigh = 0;
            double synchMaskLow = 0;

            // Assign default masking values to Glitch Mask and Frame Mask
            if (trigSource == TriggerSource.RFBurst && rfTrigBand == RfBurstTriggerBandwidth.Wide)
            {
                glitchMaskHigh = 2e-07;
                glitchMaskLow = 2e-07;
            }
            // If Frame mode then assign corresponding default masking values
            else if (trigSource == TriggerSource.Frame ||
                     trigSource == TriggerSource.Period)
            {
                if (rfTrigBand == RfBurstTriggerBandwidth.Wide)
                {
                    if (frameSync == PeriodTrigSyncSource.RFBurst ||
                        frameSync == PeriodTrigSyncSource.WBBurst)
                    {
                        synchMaskHigh = 2e-07;
                        synchMaskLow = 2e-07;
                    }
                }
            }

            // Adjust Trigger Delay based on Trigger Holdoff Type

            // Holdoff By Time
            // Trigger Holdoff = value
            // Trigger Delay = 0 if edge = rising else Trigger Delay = 0
            switch (type)
            {
                // Worked example: RFBurst source, Wide bandwidth, Positive slope, holdoff 1e-6,
                // delay 5e-6. glitchMaskHigh = max(2e-7, 1e-6) = 1e-6, synchMaskHigh = 1e-6,
                // holdoff becomes 0 and delay = 5e-6 - 1e-6 = 4e-6. With a Negative slope the
                // delay would stay 5e-6.
                case TriggerHoldoffType.ByTime:
                    glitchMaskHigh = Math.Max(glitchMaskHigh, holdoff);
                    synchMaskHigh = Math.Max(synchMaskHigh, holdoff);

                    // Set the holdoff to zero, setting the hold off here would cause the
                    // glitch mask setting above to be ignored.
                    holdoff = 0;
                    if(slope == TriggerSlope.Positive)
                    {
                        if ((trigSource == TriggerSource.Frame) || (trigSource == TriggerSource.Period))
                            delay -= synchMaskHigh;
                        else
                            delay -= glitchMaskHigh;
                    }
                    break;

                // Holdoff By Negative Edge
                // Trigger Holdoff = Value
                // Trigger Delay = Value if edge = falling else Trigger Delay = 0
                case TriggerHoldoffType.ByNegativeEdge:
                    // Mirror of ByTime on the low masks, applied to the delay only for a Negative
                    // slope. Example: Period source, Wide bandwidth, frame sync RFBurst, holdoff
                    // 3e-7, delay 1e-6: synchMaskLow = max(2e-7, 3e-7) = 3e-7 and delay = 1e-6 -
                    // 3e-7 = 7e-7.
                    glitchMaskLow = Math.Max(glitchMaskLow, holdoff);
                    synchMaskLow = Math.Max(synchMaskLow, holdoff);

                    // Set the holdoff to zero, setting the hold off here would cause the
                    // glitch mask setting above to be ignored.
                    holdoff = 0;
                    if (slope == TriggerSlope.Negative)
                    {
                        if ((trigSource == TriggerSource.Frame) || (trigSource == TriggerSource.Period))
                            delay -= synchMaskLow;
                        else
                            delay -= glitchMaskLow;
                    }
                    break;

                // None
                // Trigger Holdoff = 0
                // Trigger Delay = 0
                case TriggerHoldoffType.None:
                    // None keeps the given holdoff and delay and the default masks computed above.
                    break;
            }

            // when TriggerSource = Free, ExtFront, ExtRear or Frame & FrameTriggerSync = ExtFront or ExtRear,
            // glitch mask and sync mask for high and low value should be 0 respectively.
            if ((trigSource == TriggerSource.Free) ||
                (trigSource == TriggerSource.ExtFront) ||
                (trigSource == TriggerSource.ExtRear) ||
                ((trigSource == TriggerSource.Frame) && ((frameSync == PeriodTrigSyncSource.ExtFront) ||
                (frameSync == PeriodTrigSyncSource.ExtRear))) ||
                ((trigSource == TriggerSource.Period) && ((frameSync == PeriodTrigSyncSource.ExtFront) ||
                (frameSync == PeriodTrigSyncSource.ExtRear))))
            {
                // These sources clear all four masks after the switch, so neither the defaults nor
                // the holdoff-derived values above reach the request for them.
                glitchMaskHigh = 0;
                glitchMaskLow = 0;
                synchMaskHigh = 0;
                synchMaskLow = 0;
            }

            // Update the Physics Api parameters with the Trigger Delay and
            // Holdoff values
            m_Inputs.TriggerDelay = delay;
            m_Inputs.TriggerHoldoff = holdoff;
            m_Inputs.TriggerGlitchMaskHigh = glitchMaskHigh;
            m_Inputs.TriggerGlitchMaskLow = glitchMaskLow;
            m_Inputs.FrameTrigSyncGlitchMaskHigh = synchMaskHigh;
            m_Inputs.FrameTrigSyncGlitchMaskLow = synchMaskLow;

        }

        private object SetTriggerLevel(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.TriggerLevel = (double)nval;
            return m_Inputs.TriggerLevel;
        }

        /// <summary>
        /// Recomputes masks and delay with the new slope before mapping it to the request; a value
        /// other than Positive or Negative leaves the request slope unchanged but is still
        /// returned.
        /// </summary>
        private object SetTriggerSlope(object nval)
        {
            if (m_Inputs == null)
                return nval;

            TriggerSlope slope = (TriggerSlope)nval;

            double trigHoldoff = (Double)m_Variables["TriggerHoldoff"].Value;
            TriggerHoldoffType holdType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            double trigDelay = (Double)m_Variables["TriggerDelay"].Value;

            // Update trigger holdoff value dependent on Trigger Slope change
            SetTriggerHoldoffValues(trigHoldoff, holdType, slope, trigDelay);

            switch (slope)
            {
                case TriggerSlope.Positive:
                    m_Inputs.TriggerSlope = Agilent.Physics.TriggerSlope.Positive;
                    break;
                case TriggerSlope.Negative:
                    m_Inputs.TriggerSlope = Agilent.Physics.TriggerSlope.Negative;
                    break;
            }

            return nval;
        }

        /// <summary>
        /// The raw value is unboxed to the physics enum; RFBurst plus a Wide
        /// RfBurstTriggerBandwidth becomes WBRFBurst. Narrow never downgrades here; only
        /// SetRfBurstTriggerBandwidth switches WBRFBurst back. Passing nval to
        /// UpdateTriggerHoldoffValues makes the masks follow the source being set.
        /// </summary>
        private object SetTriggerSource(object nval)
        {
            if (m_Inputs == null)
                return nval;

            Agilent.Physics.TriggerSource physTriggerSourceValue = (Agilent.Physics.TriggerSource)nval;

            if ((physTriggerSourceValue == Agilent.Physics.TriggerSource.RFBurst) && (RfBurstTriggerBandwidth == Agilent.SA.Types.RfBurstTriggerBandwidth.Wide))
            {
                physTriggerSourceValue = Agilent.Physics.TriggerSource.WBRFBurst;
            }

            m_Inputs.TriggerSource = physTriggerSourceValue;

            // Needed to correctly set the TriggerDelay and Holdoff values
            // dependent on Trigger Source
            UpdateTriggerHoldoffValues(nval);

            return nval;
        }

        /// <summary>
        /// Checks the request's current source, not the variable: RFBurst with Wide becomes
        /// WBRFBurst and WBRFBurst with Narrow becomes RFBurst, while other sources stay. Only one
        /// of the two checks can match for a given bandwidth, so the switch never flips back within
        /// one call.
        /// </summary>
        private object SetRfBurstTriggerBandwidth(object nval)
        {
            if (m_Inputs == null)
                return nval;

            RfBurstTriggerBandwidth physRfTrigBandValue = (RfBurstTriggerBandwidth)nval;

            if ((m_Inputs.TriggerSource == Agilent.Physics.TriggerSource.RFBurst) && (physRfTrigBandValue == Agilent.SA.Types.RfBurstTriggerBandwidth.Wide))
            {
                m_Inputs.TriggerSource = Agilent.Physics.TriggerSource.WBRFBurst;
            }

            if ((m_Inputs.TriggerSource == Agilent.Physics.TriggerSource.WBRFBurst) && (physRfTrigBandValue == Agilent.SA.Types.RfBurstTriggerBandwidth.Narrow))
            {
                m_Inputs.TriggerSource = Agilent.Physics.TriggerSource.RFBurst;
            }

            // Needed to correctly set the TriggerDelay and Holdoff values
            // dependent on Trigger Source
            UpdateTriggerHoldoffValues(null, nval);

            return nval;
        }

        /// <summary>
        /// Only the Relative level type sets the request's RelativeWBBurstTrigger; the input is
        /// returned as given.
        /// </summary>
        private object SetRfBurstTriggerLevelType(object nval)
        {
            if (m_Inputs == null)
                return nval;

            RfBurstTriggerLevelType rfBurstTrigLevelType = (RfBurstTriggerLevelType)nval;

            m_Inputs.RelativeWBBurstTrigger = (rfBurstTrigLevelType == Agilent.SA.Types.RfBurstTriggerLevelType.Relative);

            return nval;
        }

        /// <summary>
        /// While AutoTrigger is false the timeout stays in the variable and the request keeps 0;
        /// SetAutoTrigger copies it in later when auto trigger is turned on. The raw timeout is
        /// returned either way.
        /// </summary>
        private object SetTriggerTimeout(object nval)
        {
            if (m_Inputs == null)
                return nval;

            double triggerTimeout = (double)nval;

            bool autoTrigger = (bool)m_Variables["AutoTrigger"].Value;
            if (autoTrigger == true)
            {
                m_Inputs.TriggerTimeout = (double)nval;
            }

            return triggerTimeout;
        }

        /// <summary>
        /// Example: AutoTriggerTime 0.1 with AutoTrigger true gives a request timeout of 0.1, and
        /// AutoTrigger false gives 0.
        /// </summary>
        private object SetAutoTrigger(object nval)
        {
            if (m_Inputs == null)
                return nval;

            bool autoTrigger = (bool)nval;

            if (autoTrigger == true)
            {
                m_Inputs.TriggerTimeout = (double)m_Variables["AutoTriggerTime"].Value;
            }
            else
            {
                m_Inputs.TriggerTimeout = 0;
            }

            return autoTrigger;
        }

        private object SetUsePreSelector(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.UsePreSelector = (bool)nval;
            return m_Inputs.UsePreSelector;
        }

        private object SetVideoDecimation(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.VideoDecimation = (int)nval;
            return m_Inputs.VideoDecimation;
        }

        private object SetVideoDecimationMode(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.VideoDecimationMode = (Agilent.Physics.AutoManual)nval;
            return m_Inputs.VideoDecimationMode;
        }

        /// <summary>
        /// Null resets the request to an empty array and stores null. Otherwise the request array
        /// is reallocated only on a length change, and with equal lengths each slot is overwritten
        /// in place; for example three entries replacing three keep the same array. Exceptions from
        /// the element copy are traced and rethrown.
        /// </summary>
        private object SetHWAccListIqConfig(object nval)
        {
            if (m_Inputs == null)
                return nval;

            if (nval == null)
            {
                m_Inputs.HWAccListIQConfig = new Agilent.Physics.HWAccListIQInfo[0];
                return null;
            }

            ListIqInfo[] listIqInfos = (ListIqInfo[])nval;

            // only allocate a new array if the length changes.  Otherwise assume that the array
            // elements are overwritten completely (every member is assigned a value).
            if (m_Inputs.HWAccListIQConfig.Length != listIqInfos.Length)
            {
                m_Inputs.HWAccListIQConfig = new Agilent.Physics.HWAccListIQInfo[listIqInfos.Length];
            }

            try
            {
                for (int i = 0; i < listIqInfos.Length; i++)
                {
                    m_Inputs.HWAccListIQConfig[i] = listIqInfos[i].ListInfo;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ApdAcqHandler.SetHWAccListIqConfig caught exception: " + ex.Message);
                throw;
            }

            return nval;
        }

        /// <summary>
        /// The gate setters translate MAC enums to physics enums case by case; a value with no case
        /// leaves the request field as it was, while the input is still returned.
        /// </summary>
        private object SetGateRecoveryMode(object nval)
        {
            if (m_Inputs == null)
                return nval;

            AutoManual autoManualGateRecoveryMode = (AutoManual)nval;
            switch (autoManualGateRecoveryMode)
            {
                case AutoManual.Manual:
                    m_Inputs.GateRecoveryMode = Agilent.Physics.GateRecoveryMode.Manual;
                    break;
                case AutoManual.Auto:
                    m_Inputs.GateRecoveryMode = Agilent.Physics.GateRecoveryMode.Auto;
                    break;
            }

            return nval;
        }

        private object SetGateMethod(object nval)
        {
            if (m_Inputs == null)
                return nval;

            switch ((PhysicsGateMethod)nval)
            {
                case PhysicsGateMethod.None:
                    m_Inputs.GateMethod = Agilent.Physics.GateMethod.None;
                    break;
                case PhysicsGateMethod.LO:
                    m_Inputs.GateMethod = Agilent.Physics.GateMethod.LO;
                    break;
                case PhysicsGateMethod.Video:
                    m_Inputs.GateMethod = Agilent.Physics.GateMethod.Video;
                    break;
            }

            return nval;
        }

        private object SetGateLevel(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.GateLevel = (double)nval;
            return m_Inputs.GateLevel;
        }

        /// <summary>
        /// GateControl lands in the request's GateType.
        /// </summary>
        private object SetGateControl(object nval)
        {
            if (m_Inputs == null)
                return nval;

            switch ((MAC.PhysicsEnums.GateControl)nval)
            {
                case MAC.PhysicsEnums.GateControl.Edge:
                    m_Inputs.GateType = Agilent.Physics.GateType.Edge;
                    break;
                case MAC.PhysicsEnums.GateControl.Level:
                    m_Inputs.GateType = Agilent.Physics.GateType.Level;
                    break;
            }

            return nval;
        }

        /// <summary>
        /// GatePolarity lands in the request's GateSlope.
        /// </summary>
        private object SetGatePolarity(object nval)
        {
            if (m_Inputs == null)
                return nval;

            switch ((MAC.PhysicsEnums.GatePolarity)nval)
            {
                case MAC.PhysicsEnums.GatePolarity.Positive:
                    m_Inputs.GateSlope = Agilent.Physics.GateSlope.Positive;
                    break;
                case MAC.PhysicsEnums.GatePolarity.Negative:
                    m_Inputs.GateSlope = Agilent.Physics.GateSlope.Negative;
                    break;
            }

            return nval;
        }

        private object SetGateDelay(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.GateDelay = (double)nval;

            return m_Inputs.GateDelay;
        }

        private object SetGateSource(object nval)
        {
            if (m_Inputs == null)
                return nval;

            switch ((MAC.PhysicsEnums.GateSource)nval)
            {
                case MAC.PhysicsEnums.GateSource.ExtFront:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.ExtFront;
                    break;
                case MAC.PhysicsEnums.GateSource.ExtRear:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.ExtRear;
                    break;
                case MAC.PhysicsEnums.GateSource.Line:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Line;
                    break;
                case MAC.PhysicsEnums.GateSource.Period:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Period;
                    break;
                case MAC.PhysicsEnums.GateSource.RFBurst:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.RFBurst;
                    break;
                case MAC.PhysicsEnums.GateSource.Video:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Video;
                    break;
                case MAC.PhysicsEnums.GateSource.Free:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Free;
                    break;
            }

            return nval;
        }

        private object SetGateDuration(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.GateDuration = (double)nval;

            return m_Inputs.GateDuration;
        }

        /// <summary>
        /// Only stores the GUID in m_ResourceHandle; the request receives the resolved handle in
        /// ApplySAInputOutputSettings.
        /// </summary>
        private object SetResourceLock(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_ResourceHandle = (Guid)nval;

            return nval;
        }

        /// <summary>
        /// Runs after the variable changes and reads the new value from the sender ValObject. It
        /// returns early when no request exists, since m_AcqBuffer is only created along with
        /// m_Inputs.
        /// </summary>
        private void OnChangePipelinedAcqEnabled(object sender, EventArgs e)
        {
            if (m_Inputs == null)
                return;

            m_AcqBuffer.PipelinedAcqEnabled = (bool)((ValObject)sender).Value;
        }

        private object SetRFPreselBandLock(object nval)
        {
            if (m_Inputs == null)
                return nval;

            // The RF preselector band lock and calibration path go through
            // PhysicsTypeRules.ToPhysics instead of a direct cast.
            m_Inputs.RFPresel_BandLock = PhysicsTypeRules.ToPhysics((Agilent.SA.Types.RFPreselBandLock)nval);
            return m_Inputs.RFPresel_BandLock;
        }

        private object SetRFPreselCalPath(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.RFPresel_CalPath = PhysicsTypeRules.ToPhysics((Agilent.SA.Types.RfPreselCalibratorType)nval);
            return m_Inputs.RFPresel_CalPath;
        }

        private object SetRFPreselDDSFrequency(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.RFPresel_DDSFrequency = (Double)nval;
            return m_Inputs.RFPresel_DDSFrequency;
        }

        private object SetRFPreselTuningFrequency(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.RFPresel_FilterTuningFrequency = (double)nval;
            return m_Inputs.RFPresel_FilterTuningFrequency;
        }

        private object SetFastCaptureActivated(object nval)
        {
            if (m_Inputs == null)
                return nval;

            // Fast capture is the request's DeepCapture mode; OnAcqNewData reads the same flag to
            // decide whether to take the ADC data.
            m_Inputs.DeepCapture = (bool)nval;
            return m_Inputs.DeepCapture;

        }

        /// <summary>
        /// Offset, Shift, CenterAmptd, SingleCapture and SetupOnly pass straight to same-named
        /// request fields; MeasurementTime lands in MeasTime.
        /// </summary>
        private object SetOffset(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.Offset = (double)nval;
            return m_Inputs.Offset;
        }

        private object SetShift(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.Shift = (double)nval;
            return m_Inputs.Shift;
        }

        private object SetMeasurementTime(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.MeasTime = (double)nval;
            return m_Inputs.MeasTime;
        }

        private object SetCenterAmptd(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.CenterAmptd = (double)nval;
            return m_Inputs.CenterAmptd;
        }

        private object SetSingleCapture(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.SingleCapture = (bool)nval;
            return m_Inputs.SingleCapture;
        }

        private object SetSetupOnly(object nval)
        {
            if (m_Inputs == null)
                return nval;

            m_Inputs.SetupOnly = (bool)nval;
            return m_Inputs.SetupOnly;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The Apd request every setter writes. It stays null when GetPhysicsInterface finds no
        /// SweptDIFT2 path; setters then pass values through and Setup returns early.
        /// </summary>
        protected Agilent.SAPhysics.Apd.ApdRequest m_Inputs;
        /// <summary>
        /// Used only by RequestFastCaptureData to read fast-capture data back.
        /// </summary>
        private Agilent.SAPhysics.CapturePlayback.CapturePlaybackRequest m_CapturePlaybackReq;
        /// <summary>
        /// Shared I/O configuration bound to m_Variables under "IQAcq"; applied to the request by
        /// ApplySAInputOutputSettings and read back by VerifySAInputOutputSettings.
        /// </summary>
        private SAInputOutputProperties m_IoSettings;
        /// <summary>
        /// Built on m_Inputs by CreateConcreteApdAcqBuffer; Setup, Execute and AbortTask drive it,
        /// and its NewData event delivers results.
        /// </summary>
        protected ApdAcqBuffer m_AcqBuffer;
        /// <summary>
        /// Hardware capability data; its variables decide whether requests are built and which IF
        /// paths exist.
        /// </summary>
        private HwDataHandler m_hwDataHandler;
        private Guid m_ResourceHandle = Guid.Empty;
        /// <summary>
        /// Delegates are kept in fields so Dispose can remove them from the buffer and requests.
        /// </summary>
        private AcqBufferBase.AcqBufferCompleteEventHandler m_CompleteEventHandler;
        private AcqBufferBase.AcqBufferNewDataEventHandler m_NewDataEventHandler;
        private Agilent.Physics.BaseCompleteEventHandler m_BaseCompleteEventHandler;
        private EventHandler m_TriggeredEventHandler;
        private Agilent.Physics.WaitForTriggerEventHandler m_WaitForTriggerEventHandler;
        private Agilent.SAPhysics.CapturePlayback.CompleteEventHandler m_CapturePlaybackEventHandler;
        /// <summary>
        /// Set by OnCapturePlaybackCompleted and read by RequestFastCaptureData after its wait
        /// returns.
        /// </summary>
        private Agilent.SAPhysics.CapturePlayback.CompleteEventArgs m_lastPlayback;
        /// <summary>
        /// Replaced on each fast-capture Execute; RequestFastCaptureData reads data under this ID.
        /// </summary>
        private Guid m_FastCapureID = Guid.Empty;
        private CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;
        private bool m_disposed;
        /// <summary>
        /// Starts unsignalled; RequestFastCaptureData resets and waits on it, and
        /// OnCapturePlaybackCompleted sets it.
        /// </summary>
        private AutoResetEvent m_physicsWait = new AutoResetEvent(false);
        #endregion

        #region Event Handlers

        /// <summary>
        /// Raised from OnAcqNewData: the overload events when the acquisition reports them, and
        /// NewData last.
        /// </summary>
        public event EventHandler NewData;
        public event EventHandler ADCOverload;
        public event EventHandler RFPreselOverload;
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a new ApdAcqHandler
        /// </summary>
        public ApdAcqHandler()
          : this("localhost")
        {
        }

        /// <summary>
        /// Construct a new ApdAcqHandler
        /// </summary>
        public ApdAcqHandler(string hostName)
        {
            // Order matters: physics error descriptions are registered first, m_IoSettings is
            // bound to m_Variables, and GetPhysicsInterface creates m_hwDataHandler, which
            // AddParameters needs for IsFeldSparAvailable, and possibly m_Inputs, whose values
            // seed the defaults. Setters are attached only after every key exists.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApdAcqHandler(" + hostName + ")", "ApdAcqHandler");

            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            PhysicsErrorInfo physics = new PhysicsErrorInfo(currentAssembly.GetName().Version);
            ErrorsAndWarningsTable refTable = ErrorsAndWarningsTable.GetInstance();
            refTable.AddItemsToReferenceTable(physics, Category.Physics);

            m_IoSettings = new SAInputOutputProperties(m_Variables, "IQAcq");

            GetPhysicsInterface(hostName);

            AddParameters();
            ConstructRelations();

            // Written after ConstructRelations, so the value passes through SetUsePreSelector to
            // the request when one exists.
            UsePreSelector = true;
        }
        #endregion

        #region Private Methods

        #region Construction

        /// <summary>
        /// Left empty; the variables are added by AddParameters from the constructor once the
        /// requests exist.
        /// </summary>
        protected override void ConstructVariables()
        {
        }

        private void AddParameters()
        {
            // Each parameter takes its start value from the request when one was built, otherwise
            // a fixed default. No setters are attached yet, so these initial values are not pushed
            // back into the request.
            m_Variables.Add("AcquisitionPoints", m_Inputs != null ? m_Inputs.AcquisitionPoints : 0);
            m_Variables.Add("AcquisitionTime", m_Inputs != null ? m_Inputs.AcquisitionTime : 0.01);
            m_Variables.Add("ADCDirect", m_Inputs != null ? m_Inputs.ADCDirect : false);
            m_Variables.Add("ADCDither", m_Inputs != null ? m_Inputs.ADCDither : Agilent.Physics.ADCDitherMode.On);
            m_Variables.Add("LoDither", m_Inputs != null ? m_Inputs.LoDithering : false);
            // Starts from the hardware capability rather than the request, so the flag begins true
            // on hardware with the extended IF paths.
            m_Variables.Add("ArbitrarySampleRate", IsFeldSparAvailable());
            m_Variables.Add("AutoAttenuator", m_Inputs != null ? m_Inputs.AutoAttenuator : false);
            m_Variables.Add("CenterFrequency", m_Inputs != null ? m_Inputs.CenterFrequency : 0.0);
            m_Variables.Add("ChannelFilterBandwidth", m_Inputs != null ? m_Inputs.ChannelFilterBandwidth : 0.8);
            // Not knowing what ratio to the if bandwidth the actual acq. measurement would
            // end up using at set up time we set the ratio first in accordance to when
            // firmware could set it to 1 .. 2 MHz band.
            m_Variables.Add("ChannelFilterBandwidthRatio", 1.0);
            m_Variables.Add("ChannelFilterShape", m_Inputs != null ? m_Inputs.ChannelFilterShape : Agilent.Physics.ChannelFilterShapeEnum.None);
            m_Variables.Add("DataFormat", m_Inputs != null ? m_Inputs.DataFormat : Agilent.SAPhysics.IQPairs.DataFormat.Short);
            m_Variables.Add("DataSourceLocation", m_Inputs != null ? m_Inputs.DataSourceLocation : string.Empty);
            m_Variables.Add("DataSourceLocationType", m_Inputs != null ? m_Inputs.DataSourceLocationType : Agilent.Physics.DataSource.LocationType.Hardware);
            m_Variables.Add("DataSourceSimulationType", m_Inputs != null ? m_Inputs.DataSourceSimulationType : Agilent.Physics.DataSource.SimulationType.NoSimulation);
            m_Variables.Add("ElecAttBypass", m_Inputs != null ? m_Inputs.ElecAttBypass : false);
            m_Variables.Add("ElecAttenuation", m_Inputs != null ? m_Inputs.ElecAttenuation : 0.0);
            m_Variables.Add("ExternalAtten", m_Inputs != null ? m_Inputs.ExternalAtten : 0.0);
            m_Variables.Add("ExtendIfFlatness", m_Inputs != null ? m_Inputs.ExtendIfFlatness : true);
            m_Variables.Add("FilterShape", m_Inputs != null ? m_Inputs.FilterShape : Agilent.Physics.RBWType.GAUSS);
            m_Variables.Add("ForceFrameTrigSync", m_Inputs != null ? m_Inputs.ForceFrameTrigSync : false);
            m_Variables.Add("FrameTriggerPeriod", m_Inputs != null ? m_Inputs.FrameTriggerPeriod : 0.0);
            m_Variables.Add("FrameTriggerSync", m_Inputs != null ? m_Inputs.FrameTriggerSync : Agilent.Physics.PeriodTrigSyncSource.None);
            // Both RF burst bandwidths start Narrow, so RFBurst sources map to the narrow burst
            // until changed.
            m_Variables.Add("FrameTrigSyncRfBurstBandwidth", RfBurstTriggerBandwidth.Narrow);
            m_Variables.Add("FrameTrigOffsetOnce", m_Inputs != null ? m_Inputs.FrameTrigOffsetOnce : 0.0);
            m_Variables.Add("AccumulationMode", m_Inputs != null ? (Agilent.Physics.AccumulationModeEnum)m_Inputs.AccumulationMode : Agilent.Physics.AccumulationModeEnum.None);
            m_Variables.Add("AccumulationCount", m_Inputs != null ? m_Inputs.AccumulationCount : 0);
            m_Variables.Add("AccumulationPeriod", m_Inputs != null ? m_Inputs.AccumulationPeriod : 0);
            m_Variables.Add("IFBW", m_Inputs != null ? m_Inputs.IFBW : 0.0);
            m_Variables.Add("IFGain", m_Inputs != null ? m_Inputs.IFGain : 0.0);
            m_Variables.Add("IFType", m_Inputs != null ? m_Inputs.IFType : default(Agilent.Physics.IFTypes));
            m_Variables.Add("IFTypeAuto", IFAutomationType.None);
            m_Variables.Add("IFPathSelectionScheme", IFPathSelectionScheme.B);
            m_Variables.Add("LOMode", m_Inputs != null ? m_Inputs.LOMode : Agilent.Physics.LOMode.Suppress);
            m_Variables.Add("LowBandSwitchBypass", m_Inputs != null ? m_Inputs.LowBandSwitchBypass : false);
            m_Variables.Add("LowNoiseTuning", m_Inputs != null ? m_Inputs.YtfLowNoise : false);
            m_Variables.Add("MechAttenuation", m_Inputs != null ? m_Inputs.MechAttenuation : 0.0);
            m_Variables.Add("MechAttenBypass", false);
            m_Variables.Add("PreAmpMode", m_Inputs != null ? m_Inputs.PreAmpMode : Agilent.Physics.PreAmpMode.Off);
            m_Variables.Add("PreFilterBW", m_Inputs != null ? m_Inputs.PreFilterBW : 0.0);
            m_Variables.Add("PreFilterEnable", m_Inputs != null ? m_Inputs.PreFilterEnable : Agilent.SAPhysics.IQPairs.PreFilterEnable.Off);
            m_Variables.Add("PreSelectorOffset", m_Inputs != null ? m_Inputs.PreSelectorOffset : 0.0);
            m_Variables.Add("RecycleData", m_Inputs != null ? m_Inputs.RecycleData : Agilent.Physics.OffLowMedHigh.Off);
            m_Variables.Add("RFGain", m_Inputs != null ? m_Inputs.RFGain : 0.0);
            m_Variables.Add("SampleTime", m_Inputs != null ? m_Inputs.SampleTime : 0.0);
            m_Variables.Add("TimeCorrections", m_Inputs != null ? m_Inputs.TimeCorrections : Agilent.Physics.OnOff.Off);
            m_Variables.Add("TriggerDelay", m_Inputs != null ? m_Inputs.TriggerDelay : 0.0);
            m_Variables.Add("TriggerDelayState", true);
            m_Variables.Add("TriggerDelayPoints", m_Inputs != null ? m_Inputs.TriggerDelayPoints : 0);
            m_Variables.Add("TriggerHoldoff", m_Inputs != null ? m_Inputs.TriggerHoldoff : 0.0);
            // Holdoff type None means the first trigger calculation uses the default masks only.
            m_Variables.Add("TriggerHoldoffType", TriggerHoldoffType.None);
            m_Variables.Add("TriggerLevel", m_Inputs != null ? m_Inputs.TriggerLevel : 0.0);
            m_Variables.Add("TriggerSlope", m_Inputs != null ? m_Inputs.TriggerSlope : Agilent.Physics.TriggerSlope.Negative);
            m_Variables.Add("TriggerSource", m_Inputs != null ? m_Inputs.TriggerSource : Agilent.Physics.TriggerSource.External2);
            m_Variables.Add("RfBurstTriggerBandwidth", RfBurstTriggerBandwidth.Narrow);
            m_Variables.Add("RfBurstTriggerLevelType", default(Agilent.SA.Types.RfBurstTriggerLevelType));
            m_Variables.Add("AutoTriggerTime", m_Inputs != null ? m_Inputs.TriggerTimeout : 0.0);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("TriggerTimeout", 0.0);
            m_Variables.Add("UsePreSelector", m_Inputs != null ? m_Inputs.UsePreSelector : false);
            m_Variables.Add("VideoDecimation", m_Inputs != null ? m_Inputs.VideoDecimation : 0);
            m_Variables.Add("VideoDecimationMode", m_Inputs != null ? m_Inputs.VideoDecimationMode : default(Agilent.Physics.AutoManual));
            m_Variables.Add("HWAccListIqConfig", new ListIqInfo[0]);

            m_Variables.Add("GateRecoveryMode", AutoManual.Auto);
            m_Variables.Add("GateMethod", m_Inputs != null ? m_Inputs.GateMethod : Agilent.Physics.GateMethod.None);
            m_Variables.Add("GateLevel", m_Inputs != null ? m_Inputs.GateLevel : 0.0);
            m_Variables.Add("GateControl", m_Inputs != null ? m_Inputs.GateType : Agilent.Physics.GateType.Level);
            m_Variables.Add("GatePolarity", m_Inputs != null ? m_Inputs.GateSlope : Agilent.Physics.GateSlope.Negative);
            m_Variables.Add("GateDelay", m_Inputs != null ? m_Inputs.GateDelay : 0.0);
            m_Variables.Add("GateSource", m_Inputs != null ? m_Inputs.GateSource : Agilent.Physics.GateSource.Free);
            m_Variables.Add("GateDuration", m_Inputs != null ? m_Inputs.GateDuration : 0.0);
            m_Variables.Add("ResourceLock", Guid.Empty);
            // Reads the buffer only when a request exists, since m_AcqBuffer is created alongside
            // m_Inputs; otherwise false.
            m_Variables.Add("PipelinedAcqEnabled", m_Inputs != null && m_AcqBuffer.PipelinedAcqEnabled);

            // ApdAcqHandler results=================================================
            m_Variables.Add("RFPreselBandLock", m_Inputs != null ? m_Inputs.RFPresel_BandLock : Agilent.Physics.RFPresel_BandLockEnum.None);
            m_Variables.Add("RFPreselCalPath", m_Inputs != null ? m_Inputs.RFPresel_CalPath : Agilent.Physics.RFPresel_CalPathEnum.None);
            m_Variables.Add("RFPreselDDSFrequency", m_Inputs != null ? m_Inputs.RFPresel_DDSFrequency : 0.0);
            m_Variables.Add("RFPreselTuningFrequency", m_Inputs != null ? m_Inputs.RFPresel_FilterTuningFrequency : 0.0);

            m_Variables.Add("FastCaptureActivated", false);
            m_Variables.Add("FastCaptureLength", 0);
            m_Variables.Add("FastCaptureDataFormat", Agilent.Physics.CaptureBitPackingEnum.Data32);

            //ApdAcqHandler result
            m_Variables.Add("ActualAcquisitionPoints", null);
            // Result entries start null, so their value-type properties such as ActualAcqTime and
            // SampleInterval cannot be read until PreviewSettings fills them.
            m_Variables.Add("ActualAcqTime", null);
            m_Variables.Add("ActualIFBW", null);
            m_Variables.Add("DataFloat", null);
            m_Variables.Add("ExDataFloat", null);
            m_Variables.Add("Errors", null);
            m_Variables.Add("SampleInterval", null);
            m_Variables.Add("ClippingLevel", -900.0);
            m_Variables.Add("DBFS", -900.0);
            m_Variables.Add("TriggerInterpolatorTime", null);
            m_Variables.Add("ErrorsAndWarnings", new Hashtable());
            m_Variables.Add("StatusBits", new Hashtable());
            m_Variables.Add("PlatformDatabase", null);

            m_Variables.Add("Input Clipping Value", -48.0);
            m_Variables.Add("Histogram", null);

            // Sequence Parameters 
            m_Variables.Add("Offset", 2097152.0);
            m_Variables.Add("Shift", 1.0);
            m_Variables.Add("MeasurementTime", 1.0);
            m_Variables.Add("CenterAmptd", -50.0);
            m_Variables.Add("SingleCapture", true);
            m_Variables.Add("SetupOnly", false);

            //DataRemoteList
            m_Variables.Add("DataRemoteList", new Dictionary<string, double[]>());
            m_Variables.Add("DataFloatRemoteList", new Dictionary<string, float[]>());
            m_Variables.Add("ExDataRemoteList", new Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady>());
        }

        private void ConstructRelations()
        {
            // Attaches one Setter per parameter key; the attached method decides what the request
            // receives, and its return value is what the Setter hands back. Keys with no entry
            // here, such as ChannelFilterBandwidthRatio, IFPathSelectionScheme, FastCaptureLength,
            // FastCaptureDataFormat and the results, get no request mapping from this method.
            m_Variables["AcquisitionPoints"].Setter += SetAcquisitionPoints;
            m_Variables["AcquisitionTime"].Setter += SetAcquisitionTime;
            m_Variables["ADCDirect"].Setter += SetADCDirect;
            m_Variables["ADCDither"].Setter += SetADCDither;
            m_Variables["LoDither"].Setter += SetLoDither;
            m_Variables["ArbitrarySampleRate"].Setter += SetArbitrarySampleRate;
            m_Variables["AutoAttenuator"].Setter += SetAutoAttenuator;
            m_Variables["CenterFrequency"].Setter += SetCenterFrequency;
            m_Variables["ChannelFilterBandwidth"].Setter += SetChannelFilterBandwidth;
            m_Variables["ChannelFilterShape"].Setter += SetChannelFilterShape;
            m_Variables["DataFormat"].Setter += SetDataFormat;
            m_Variables["DataSourceLocation"].Setter += SetDataSourceLocation;
            m_Variables["DataSourceLocationType"].Setter += SetDataSourceLocationType;
            m_Variables["DataSourceSimulationType"].Setter += SetDataSourceSimulationType;
            m_Variables["ElecAttBypass"].Setter += SetElecAttBypass;
            m_Variables["ElecAttenuation"].Setter += SetElecAttenuation;
            m_Variables["ExternalAtten"].Setter += SetExternalAtten;
            m_Variables["ExtendIfFlatness"].Setter += SetExtendIfFlatness;
            m_Variables["FilterShape"].Setter += SetFilterShape;
            m_Variables["ForceFrameTrigSync"].Setter += SetForceFrameTrigSync;
            m_Variables["FrameTriggerPeriod"].Setter += SetFrameTriggerPeriod;
            m_Variables["FrameTriggerSync"].Setter += SetFrameTriggerSync;
            m_Variables["FrameTrigSyncRfBurstBandwidth"].Setter += SetFrameTriggerSyncRfBurstBandwidth;
            m_Variables["FrameTrigOffsetOnce"].Setter += SetFrameTrigOffsetOnce;
            m_Variables["AccumulationMode"].Setter += SetAccumulationMode;
            m_Variables["AccumulationCount"].Setter += SetAccumulationCount;
            m_Variables["AccumulationPeriod"].Setter += SetAccumulationPeriod;
            m_Variables["IFBW"].Setter += SetIFBW;
            m_Variables["IFGain"].Setter += SetIFGain;
            m_Variables["IFType"].Setter += SetIFType;
            m_Variables["IFTypeAuto"].Setter += SetIFTypeAuto;
            m_Variables["LOMode"].Setter += SetLOMode;
            m_Variables["LowBandSwitchBypass"].Setter += SetLowBandSwitchBypass;
            m_Variables["LowNoiseTuning"].Setter += SetLowNoiseTuning;
            m_Variables["MechAttenuation"].Setter += SetMechAttenuation;
            m_Variables["MechAttenBypass"].Setter += SetMechAttBypass;
            m_Variables["PreAmpMode"].Setter += SetPreAmpMode;
            m_Variables["PreFilterBW"].Setter += SetPreFilterBW;
            m_Variables["PreFilterEnable"].Setter += SetPreFilterEnable;
            m_Variables["PreSelectorOffset"].Setter += SetPreSelectorOffset;
            m_Variables["RecycleData"].Setter += SetRecycleData;
            m_Variables["RFGain"].Setter += SetRFGain;
            m_Variables["SampleTime"].Setter += SetSampleTime;
            m_Variables["TimeCorrections"].Setter += SetTimeCorrections;
            m_Variables["TriggerDelay"].Setter += SetTriggerDelay;
            m_Variables["TriggerDelayPoints"].Setter += SetTriggerDelayPoints;
            m_Variables["TriggerHoldoff"].Setter += SetTriggerHoldoff;
            m_Variables["TriggerHoldoffType"].Setter += SetTriggerHoldoffType;
            m_Variables["TriggerLevel"].Setter += SetTriggerLevel;
            m_Variables["TriggerSlope"].Setter += SetTriggerSlope;
            m_Variables["TriggerSource"].Setter += SetTriggerSource;
            m_Variables["RfBurstTriggerBandwidth"].Setter += SetRfBurstTriggerBandwidth;
            m_Variables["RfBurstTriggerLevelType"].Setter += SetRfBurstTriggerLevelType;
            // The AutoTriggerTime key uses SetTriggerTimeout, which is why the TriggerTimeout
            // property writes this key.
            m_Variables["AutoTriggerTime"].Setter += SetTriggerTimeout;
            m_Variables["AutoTrigger"].Setter += SetAutoTrigger;
            m_Variables["UsePreSelector"].Setter += SetUsePreSelector;
            m_Variables["VideoDecimation"].Setter += SetVideoDecimation;
            m_Variables["VideoDecimationMode"].Setter += SetVideoDecimationMode;
            m_Variables["HWAccListIqConfig"].Setter += SetHWAccListIqConfig;
            m_Variables["GateRecoveryMode"].Setter += SetGateRecoveryMode;
            m_Variables["GateMethod"].Setter += SetGateMethod;
            m_Variables["GateLevel"].Setter += SetGateLevel;
            m_Variables["GateControl"].Setter += SetGateControl;
            m_Variables["GatePolarity"].Setter += SetGatePolarity;
            m_Variables["GateDelay"].Setter += SetGateDelay;
            m_Variables["GateSource"].Setter += SetGateSource;
            m_Variables["GateDuration"].Setter += SetGateDuration;
            m_Variables["ResourceLock"].Setter += SetResourceLock;
            // Changed instead of Setter: the buffer is updated from the stored value after the
            // change.
            m_Variables["PipelinedAcqEnabled"].Changed += OnChangePipelinedAcqEnabled;

            m_Variables["RFPreselBandLock"].Setter += SetRFPreselBandLock;
            m_Variables["RFPreselCalPath"].Setter += SetRFPreselCalPath;
            m_Variables["RFPreselDDSFrequency"].Setter += SetRFPreselDDSFrequency;
            m_Variables["RFPreselTuningFrequency"].Setter += SetRFPreselTuningFrequency;

            m_Variables["FastCaptureActivated"].Setter += SetFastCaptureActivated;

            m_Variables["Offset"].Setter += SetOffset;
            m_Variables["Shift"].Setter += SetShift;
            m_Variables["MeasurementTime"].Setter += SetMeasurementTime;
            m_Variables["CenterAmptd"].Setter += SetCenterAmptd;
            m_Variables["SingleCapture"].Setter += SetSingleCapture;
            m_Variables["SetupOnly"].Setter += SetSetupOnly;
        }

        // For unit test to override
        protected virtual ApdAcqBuffer CreateConcreteApdAcqBuffer()
        {
            // The buffer is built on m_Inputs and registered with the inherited m_arrManObserver.
            // GetPhysicsInterface calls this only after the request exists.
            ApdAcqBuffer apdAcqBuffer = new ApdAcqBuffer(m_Inputs);
            apdAcqBuffer.AddParentArrayManagerObserver(m_arrManObserver);
            return apdAcqBuffer;
        }

        public void GetPhysicsRequestParameterValue(Dictionary<string, Object> dicPar, string parName = null)
        {
            // Both calls delegate to the acquisition buffer and so require m_AcqBuffer, which
            // exists only when a request was built.
            m_AcqBuffer.GetPhysicsRequestParameterValue(dicPar, parName);
        }

        public void SetPhysicsRequestParameterValue(Dictionary<string, Object> dictPar, string parName)
        {
            m_AcqBuffer.SetPhysicsRequestParameterValue(dictPar, parName);
        }

        protected virtual Agilent.Physics.PhysicsRequestFactory CreateConcretePhysicsRequestFactory(string hostName)
        {
            // Prefers an IPhysicsServer from InstrumentServiceProvider and falls back to
            // connecting by host name when none is registered.
            Agilent.Physics.PhysicsRequestFactory requestFactory = null;
            Agilent.Physics.IPhysicsServer physLocator = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.Physics.IPhysicsServer>();
            if (physLocator == null)
            {
                requestFactory = new Agilent.Physics.PhysicsRequestFactory(hostName);
            }
            else
            {
                requestFactory = new Agilent.Physics.PhysicsRequestFactory(physLocator);
            }

            return requestFactory;
        }

        private void GetPhysicsInterface(string hostName)
        {
            // get HwDataCache to see if all POD are available
            m_hwDataHandler = new HwDataHandler(hostName);
            // Setup and Execute on m_hwDataHandler come first because the SweptDIFT2Available
            // check below, IsFeldSparAvailable in AddParameters and SelectIFTypeOnIFBW all read
            // its variables.
            m_hwDataHandler.Setup();
            m_hwDataHandler.Execute();

            // Without the SweptDIFT2 path the method returns, leaving m_Inputs,
            // m_CapturePlaybackReq and m_AcqBuffer null; the handler still constructs and its
            // setters pass values through.
            if (!((bool)this.m_hwDataHandler.Variables["SweptDIFT2Available"].Value))
                return;

            Agilent.Physics.PhysicsRequestFactory requestFactory = CreateConcretePhysicsRequestFactory(hostName);

            m_Inputs = (Agilent.SAPhysics.Apd.ApdRequest)requestFactory.ConstructRequest("Apd");
            m_Inputs.ExtAmpCorIDs = new string[0];

            m_CapturePlaybackReq = (Agilent.SAPhysics.CapturePlayback.CapturePlaybackRequest)requestFactory.ConstructRequest("CapturePlayback");

            // A missing CapturePlayback request ends construction with a NullReferenceException.
            if (m_CapturePlaybackReq == null)
            {
                throw new NullReferenceException("ApdAcqHandler: Unable to create CapturePlayback request");
            }

            // Short is set on the request before AddParameters reads it as the DataFormat start
            // value.
            m_Inputs.DataFormat = Agilent.SAPhysics.IQPairs.DataFormat.Short;

            m_AcqBuffer = CreateConcreteApdAcqBuffer();

            // Register the events
            m_CompleteEventHandler = OnAcqCompleted;
            // Completion and new-data events come from the buffer; OnAcqNewData carries the
            // results.
            m_AcqBuffer.Complete += m_CompleteEventHandler;

            m_NewDataEventHandler = OnAcqNewData;
            m_AcqBuffer.NewData += m_NewDataEventHandler;

            // Physics request events are wrapped with PhysicsResultShim.Create before subscribing,
            // and the capture playback event with its own EventShim.
            m_BaseCompleteEventHandler = Agilent.Physics.PhysicsResultShim.Create(new Agilent.Physics.BaseCompleteEventHandler(OnBaseCompleted));
            m_Inputs.BaseComplete += m_BaseCompleteEventHandler;

            m_TriggeredEventHandler = Agilent.Physics.PhysicsResultShim.Create(new EventHandler(OnTriggered));
            m_Inputs.Triggered += m_TriggeredEventHandler;

            m_WaitForTriggerEventHandler = Agilent.Physics.PhysicsResultShim.Create(new Agilent.Physics.WaitForTriggerEventHandler(OnWaitingForTrigger));
            m_Inputs.WaitForTrigger += Agilent.Physics.PhysicsResultShim.Create(new Agilent.Physics.WaitForTriggerEventHandler(OnWaitingForTrigger));

            m_CapturePlaybackEventHandler = Agilent.SAPhysics.CapturePlayback.EventShim.Create(new Agilent.SAPhysics.CapturePlayback.CompleteEventHandler(OnCapturePlaybackCompleted));
            m_CapturePlaybackReq.Complete += m_CapturePlaybackEventHandler;

            // Generate errors/warning even if no ApdLogging is present
            m_Inputs.CustomUserPortEnabled = true;
        }

        private object SetIobCustomOutput(object nval)
        {
            m_Inputs.IOBCustomOutput = (int)nval;
            return m_Inputs.IOBCustomOutput;
        }

        #endregion

        #region IMac Interface Methods and Properties

        /// <summary>
        /// See <see cref="IMac"/> for a description.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            // Nothing to connect; the handler is wired in its constructor.
            return;
        }

        /// <summary>
        /// Dispose of the unmanaged resources in the class.
        /// </summary>
        /// <param name="disposing">
        /// true if disposing, false if called from finalizer
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Guarded by m_disposed so a second call does nothing. When disposing, event handlers
            // are removed from the buffer and each request before they are disposed; fields are
            // nulled in both paths, then the base class disposes, and only after that is the flag
            // set.
            if (m_disposed)
                return;

            if (disposing)
            {
                // Release all managed resources
                if (m_AcqBuffer != null)
                {
                    m_AcqBuffer.Complete -= m_CompleteEventHandler;
                    m_AcqBuffer.NewData -= m_NewDataEventHandler;
                    m_AcqBuffer.Dispose();
                }

                if (m_Inputs != null)
                {
                    m_Inputs.BaseComplete -= m_BaseCompleteEventHandler;
                    m_Inputs.WaitForTrigger -= m_WaitForTriggerEventHandler;
                    m_Inputs.Triggered -= m_TriggeredEventHandler;
                    m_Inputs.Dispose();
                }

                if (m_CapturePlaybackReq != null)
                {
                    m_CapturePlaybackReq.Complete -= m_CapturePlaybackEventHandler;
                    m_CapturePlaybackReq.Dispose();
                }

                if (m_physicsWait != null)
                    m_physicsWait.Close();

                if (m_hwDataHandler != null)
                {
                    m_hwDataHandler.Dispose();
                }
            }

            // set to null so the garbage collector can find them
            m_AcqBuffer = null;
            m_Inputs = null;
            m_CapturePlaybackReq = null;
            m_physicsWait = null;
            m_hwDataHandler = null;

            base.Dispose(disposing);

            m_disposed = true;
        }
        #endregion

        #region IGpsaModlet Interface Methods and Properties

        /// <remarks/>
        public override bool Enabled
        {
            // Returns the base class state unchanged.
            get
            {
                return base.Enabled;
            }
            // Disabling drops the previous results: DataFloat, Histogram and ExDataFloat become
            // null and both remote dictionaries are emptied in place. The buffer receives
            // base.Enabled read back after assignment, whether enabling or disabling.
            set
            {
                base.Enabled = value;

                if (base.Enabled == false)
                {
                    this.DataFloat = null;
                    this.Histogram = null;
                    this.ExDataFloat = null;
                    this.DataRemoteList.Clear();
                    this.DataFloatRemoteList.Clear();
                }

                if (m_AcqBuffer != null)
                {
                    m_AcqBuffer.Enabled = base.Enabled;
                }
            }

        }

        /// <remarks/>
        public override void Setup()
        {
            // System parameters are copied before the m_Inputs check, so the copy runs even when
            // no request exists.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "ApdAcqHandler");

            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Copy)
            {
                m_IoSettings.CopySystemParameterValues();
            }

            if (m_Inputs == null)
                return;

            // I/O settings reach the request only when m_IoSettings is Dirty;
            // ApplySAInputOutputSettings clears the flag.
            if (m_IoSettings.Dirty)
            {
                ApplySAInputOutputSettings();
            }

            // An RFBurst source is switched to WBRFBurst when the request's IF type is WideBand401
            // or WideBand40, which SelectIFTypeOnIFBW may have chosen after the trigger source was
            // set.
            if (m_Inputs.TriggerSource == Agilent.Physics.TriggerSource.RFBurst)
            {
                if (m_Inputs.IFType == Agilent.Physics.IFTypes.WideBand401 || m_Inputs.IFType == Agilent.Physics.IFTypes.WideBand40)
                {
                    m_Inputs.TriggerSource = Agilent.Physics.TriggerSource.WBRFBurst;
                }
            }

            m_AcqBuffer.Setup();

            // Clearing m_Aborted lets OnAcqNewData accept data from this run.
            m_Aborted = false;
        }

        public void PreviewSettings()
        {
            // Unlike Setup, the I/O settings are applied unconditionally and m_Inputs is only
            // debug-asserted, so a missing request fails at the PreviewSettings call.
            // VerifySAInputOutputSettings then copies the request's I/O fields back, and the
            // actual sample interval, time, point count and IF bandwidth become result variables.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "PreviewSettings", "ApdAcqHandler");
            AssertUtil.DebugAssert("ApdAcqHandler.PreviewSettings()", m_Inputs != null, "m_Inputs is null");

            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Copy)
            {
                m_IoSettings.CopySystemParameterValues();
            }

            ApplySAInputOutputSettings();

            Agilent.SAPhysics.Apd.CompleteEventArgs emitted = m_Inputs.PreviewSettings();

            VerifySAInputOutputSettings();
            SampleInterval = emitted.SampleInterval;
            ActualAcqTime = emitted.ActualAcqTime;
            ActualAcquisitionPoints = emitted.AcquisitionPoints;
            ActualIFBw = emitted.ActualIFBW;

            // Cleared before reporting, so the table only holds this preview's messages.
            ErrorsAndWarnings.Clear();
            if (emitted.ResultInformation.Length > 0)
            {
                Diagnostics.ReportPhysicsErrors(emitted.ResultInformation, "ApdAcqHandler.PreviewSettings", ErrorsAndWarnings);
            }
        }

        /// <summary>
        /// Stop all HW activity in a thread safe manner.
        /// </summary>
        protected override void AbortTask()
        {
            // base.AbortTask runs first, then the buffer is stopped and the Aborted event raised.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "ApdAcqHandler");
            ScpiDiagLogger.Mark(this, "Execute", "Aborting");

            base.AbortTask();

            m_AcqBuffer.Abort();

            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        /// <remarks/>
        public override void Execute()
        {
            // Requires a built request and buffer; StatusBits is cleared before anything else so
            // bits from an earlier run do not remain.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "ApdAcqHandler");
            ScpiDiagLogger.SegmentStart(this, "Execute", null, "ApdAcqHandler.Execute");

            m_Aborted = false;
            StatusBits.Clear();

            // Under the RESOURCELOCK feature flag, a request with an empty resource handle hits
            // Trace.Assert.
            if (UnsupportedFeature.Enabled("RESOURCELOCK"))
            {
                if (m_Inputs.ResourceHandle == Guid.Empty)
                {
                    Trace.Assert(m_Inputs.ResourceHandle != Guid.Empty);
                }
            }

            // Fast capture swaps the point count for FastCaptureLength under a new capture ID and
            // turns pipelining off in the buffer.
            if (FastCaptureActivated == true)
            {
                SetFastCaptureParameters();
            }
            else
            {
                // A normal acquisition after a fast capture gets the user's point count and
                // pipelining back.
                m_Inputs.AcquisitionPoints = AcquisitionPoints;
                m_AcqBuffer.PipelinedAcqEnabled = PipelinedAcqEnabled;
            }

            // Allow XRay events to be recorded by the ApdAcq only
            if (InstrumentEventLogger.IsRecording)
            {
                // While XRay recording is on, each public property of the request with a non-null
                // value is sent under its name as its ToString text; this reflection pass runs on
                // every Execute during recording.
                var parameters = new Dictionary<string, object>();
                PropertyInfo[] properties = m_Inputs.GetType().GetProperties();
                foreach (PropertyInfo info in properties)
                {
                    object value = info.GetValue(m_Inputs, null);
                    if (value != null)
                        parameters[info.Name] = value.ToString();
                }
                InstrumentEventLogger.SendXRayInformation("ApdAcqHandler:Execute", parameters);
            }

            // Results are handled in OnAcqNewData, not returned here.
            m_AcqBuffer.Process();

        }

        /// <summary>
        /// Execution only does setup of the hardware, no measurement.
        /// </summary>
        public virtual void ExecuteSetupOnly()
        {
            // This and the remote configuration methods below throw InvalidOperationException in
            // this class; they are virtual, so only an override can make them usable.
            throw new InvalidOperationException("Cannot call ApdAcqHandler.ExecuteSetupOnly()");
        }

        /// <summary>
        /// </summary>
        /// <param name="ipAddress"></param>
        public virtual void AdjustRemoteAcqDataBufferAndIPAddress(string ipAddress)
        {
            throw new InvalidOperationException("Cannot call ApdAcqHandler.SetAcqBufferRemoteIPAddress(string)");
        }

        public virtual void ConfigLocalSpecificParameters(System.Collections.Generic.Dictionary<string, object> dic = null)
        {
            throw new InvalidOperationException("Cannot call ApdAcqHandler.ConfigLocalSpecificParameters(Dictionary<string, object>)");
        }

        public virtual void ConfigLocalSyncRoute(Agilent.Physics.SyncConfig sc)
        {
            throw new InvalidOperationException("Cannot call ApdAcqHandler.ConfigLocalSyncRoute(SyncConfig)");
        }

        public virtual void ConfigLocalRemoteList(string ipAddr)
        {
            throw new InvalidOperationException("Cannot call ApdAcqHandler.ConfigLocalRemoteList(string)");
        }

        public virtual void ConfigRemoteSpecificParameters(System.Collections.Generic.Dictionary<string, object> dic = null)
        {
            throw new InvalidOperationException("Cannot call ApdAcqHandler.ConfigRemoteSpecificParameters()");
        }

        /// <summary>
        /// Safely invokes the NewData event
        /// </summary>
        /// <param name="source">Source object from which invocation is requested</param>
        /// <param name="args">Event Arguments</param>
        protected void SafeInvokeNewDataEvent(object source, EventArgs args)
        {
            // These helpers raise the handler's own events through EventHelper.SafeInvokeEvent and
            // are called from OnAcqNewData.
            EventHelper.SafeInvokeEvent(NewData, source, args);
        }

        /// <summary>
        /// Safely invokes the ADCOverload event
        /// </summary>
        /// <param name="source">Source object from which invocation is requested</param>
        /// <param name="args">Event Arguments</param>
        protected void SafeInvokeADCOverloadEvent(object source, EventArgs args)
        {
            EventHelper.SafeInvokeEvent(ADCOverload, source, args);
        }

        /// <summary>
        /// Safely invokes the RFPreselOverload event
        /// </summary>
        /// <param name="source">Source object from which invocation is requested</param>
        /// <param name="args">Event Arguments</param>
        protected void SafeInvokeRFPreselOverloadEvent(object source, EventArgs args)
        {
            EventHelper.SafeInvokeEvent(RFPreselOverload, source, args);
        }

        #endregion

        #region For Remote

        public bool RequestFastCaptureData(Hashtable captureRequest, ArraySegmentEx<float> fastCaptureBuffer)
        {
            // Reads the capture stored by the last fast-capture Execute, identified by
            // m_FastCapureID, into fastCaptureBuffer as floats. The call blocks: m_physicsWait is
            // reset, the playback processed, and WaitOne returns once OnCapturePlaybackCompleted
            // stores its result and sets the event. It returns true only when a result exists and
            // reports SuccessfulOperation.
            bool result = false;

            m_CapturePlaybackReq.ResourceHandle = m_IoSettings.ResolveResourceHandles(m_ResourceHandle);

            // captureRequest must hold boxed long values under IndexStart and
            // RequestedAcquisitionCount; a boxed int or a missing entry makes the unboxing cast
            // throw.
            long indexStart = (long)captureRequest[FastCaptureRequests.IndexStart];
            long indexStop = (long)captureRequest[FastCaptureRequests.RequestedAcquisitionCount];
            long capturePointIndex = 0;
            System.Guid captureID = m_FastCapureID;

            ClientSideBuffer buffer = new ClientSideBuffer(fastCaptureBuffer, indexStart, indexStop, capturePointIndex,
                                                          0, 0, captureID);

            m_CapturePlaybackReq.DataFormat = Agilent.SAPhysics.CapturePlayback.DataFormatEnum.Float;
            // Earlier buffers are cleared so only this client buffer receives the playback data.
            m_CapturePlaybackReq.DataMarshallingObject.ClearBuffers();
            m_CapturePlaybackReq.DataMarshallingObject.AddBuffer(buffer);

            // m_lastPlayback is nulled before processing so a result from an earlier playback
            // cannot count as success.
            m_lastPlayback = null;
            m_physicsWait.Reset();
            m_CapturePlaybackReq.Process();
            m_physicsWait.WaitOne();

            if (m_lastPlayback != null)
            {
                if (m_lastPlayback.SuccessfulOperation == true)
                    result = true;
            }

            return result;
        }

        #endregion

        #region Event Handlers

        public void OnBaseCompleted(object sender, object args1)
        {
            // Handles the request's BaseComplete event, logged as the aborted end of the Execute
            // segment. It only traces a message when the first ResultInformation entry's number is
            // not 100.
            ScpiDiagLogger.SegmentStop(this, "Execute", "Aborted", "ApdAcqHandler.AcqComplete");
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBaseCompleted", "ApdAcqHandler");

            Agilent.Physics.PhysicsResultEventArgs emitted = (Agilent.Physics.PhysicsResultEventArgs)args1;
            if (emitted.ResultInformation[0].Number != 100)
            {
                Trace.WriteLine("Physics had a trouble in aborting");
            }
        }

        /// <summary>
        /// Does nothing; results of an acquisition are handled in OnAcqNewData.
        /// </summary>
        private void OnAcqCompleted(object sender, AcqBufferBase.AcqBufferEventArgs output)
        {
        }

        private void OnAcqNewData(object sender, AcqBufferBase.AcqBufferEventArgs output)
        {
            // StatusBits is cleared before the m_Aborted check, so even data arriving after an
            // abort empties the previous bits.
            StatusBits.Clear();
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqNewData", "ApdAcqHandler");

            if (m_Aborted)
                return;

            // args comes from an as-cast and is used without a null check, so the buffer must
            // raise ApdAcqBufferEventArgs.
            ApdAcqBuffer.ApdAcqBufferEventArgs args = output as ApdAcqBuffer.ApdAcqBufferEventArgs;

            if (InstrumentEventLogger.IsRecording)
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("ActualAcquisitionPoints", args.Attributes.AcquisitionPoints);
                InstrumentEventLogger.SendXRayInformation("ApdAcqHandler:AcqNewData", parameters);
            }

            // ErrorsAndWarnings and InputClippingValue are refreshed on every data event that is
            // not aborted.
            ErrorsAndWarnings.Clear();
            InputClippingValue = args.Attributes.InputClippingLevel;

            // in DeepCapture mode we'll not retrieve the ADC stream from Physics.
            if (!m_Inputs.DeepCapture)
            {
                // Only Float data becomes the histogram; another format trips a debug assertion
                // and leaves Histogram unchanged.
                if (DataFormat == MAC.PhysicsEnums.DataFormat.Float)
                    this.Histogram = args.Attributes.Data;
                else
                    AssertUtil.DebugAssert("ApdAcqHandler.OnAcqNewData", false, "DataFormat(" + DataFormat.ToString() + ") is not supported.");
            }

            ScpiDiagLogger.SegmentStop(this, "Execute", null, "ApdAcqHandler.AcqNewData");

            // A second m_Aborted check guards the overload reporting and events, so NewData is not
            // raised when the run was marked aborted while this handler ran.
            if (!m_Aborted)
            {
                if (args.Attributes.ADCOverRange)
                {
                    // Each overload adds its error entry only when the key is absent, keeping an
                    // entry already there, and adds a status bit; StatusBits was cleared at the
                    // top, so each Add meets an empty table for its key.
                    if (ErrorsAndWarnings.ContainsKey(1084) == false)
                        ErrorsAndWarnings[1084] = "OverLoad ADC";

                    StatusBits.Add(StatusQuestionableIntegrity.ADCOverRange, "ADC Over Range");

                    SafeInvokeADCOverloadEvent(this, EventArgs.Empty);
                }

                if (args.Attributes.RFPreselInputOverload)
                {
                    if (ErrorsAndWarnings.ContainsKey(1085) == false)
                        ErrorsAndWarnings[1085] = "OverLoad RF Preselector";

                    StatusBits.Add(StatusQuestionableIntegrity.RFPreselectorOverRange, "OverLoad RF Preselector");

                    SafeInvokeRFPreselOverloadEvent(this, EventArgs.Empty);
                }

                // Physics result information is merged into ErrorsAndWarnings after the overload
                // entries.
                if (args.Attributes.ResultInformation.Length > 0)
                {
                    Diagnostics.ReportPhysicsErrors(args.Attributes.ResultInformation, "ApdAcqHandler.OnAqcNewData", ErrorsAndWarnings);
                }

                // NewData is raised last, once Histogram, errors and status bits are in place.
                SafeInvokeNewDataEvent(this, EventArgs.Empty);
            }
        }

        private void OnWaitingForTrigger(object sender, object args1)
        {

            // Re-raises the request's waiting-for-trigger event with this handler as sender.
            SafeInvokeWaitForTriggerEvent(this, EventArgs.Empty);
        }

        private void OnTriggered(object sender, EventArgs msvc)
        {
            // Re-raises the request's triggered event with this handler as sender.
            SafeInvokeTriggeredEvent(this, EventArgs.Empty);
        }

        private void OnCapturePlaybackCompleted(object sender, object output)
        {
            // An Abort operation returns without storing a result or setting m_physicsWait.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnCapturePlaybackCompleted", "ApdAcqHandler");

            // When a playback is completed due to abort only we dont update data as
            // the playback may be terminated in between so resulting data will be corrupted.
            if (m_CapturePlaybackReq.Operation == Agilent.SAPhysics.CapturePlayback.OperationEnum.Abort)
                return;

            // The result is stored before Set, so RequestFastCaptureData finds it as soon as
            // WaitOne returns.
            m_lastPlayback = (Agilent.SAPhysics.CapturePlayback.CompleteEventArgs)output;
            m_physicsWait.Set();
        }

        #endregion

        private void SetFastCaptureParameters()
        {
            // Each fast capture gets a new GUID, sent as the request's CaptureID and kept in
            // m_FastCapureID for RequestFastCaptureData, which therefore reads the most recent
            // capture.
            m_FastCapureID = Guid.NewGuid();

            m_Inputs.CaptureID = m_FastCapureID;
            m_Inputs.AcquisitionPoints = FastCaptureLength;
            m_Inputs.CaptureBitPacking = MacEnumConverter.ToPhysicsEnum(FastCaptureDataFormat);
            // Pipelined acquisition is off for fast capture; Execute restores it for a normal one.
            m_AcqBuffer.PipelinedAcqEnabled = false; // do not capture data in preserve
        }

        // return true if Feldspar exists
        private bool IsFeldSparAvailable()
        {
            // True when the hardware data reports WBDIFAvailable as true, or when the DIFB10M
            // capabilities have SampleRateEnabled true; either one is enough. A missing
            // WBDIFAvailable key counts as false, while the DIFB10M table is expected to exist.
            bool isAvailable = false;
            if (this.m_hwDataHandler.Variables.Contains("WBDIFAvailable") && ((bool)m_hwDataHandler.Variables["WBDIFAvailable"].Value))
            {
                isAvailable = true;
            }

            Hashtable difb10MCapabilities = m_hwDataHandler.Variables["DIFB10MCapabilities"].Value as Hashtable;
            AssertUtil.DebugAssert("DIFB10MCapabilities should never be null", difb10MCapabilities != null);
            if (difb10MCapabilities.Contains("SampleRateEnabled") && ((bool)difb10MCapabilities["SampleRateEnabled"]))
            {
                isAvailable = true;
            }
            return isAvailable;
        }

        /// <summary>
        /// Select if IFType for various IFBwType based on following criteria.
        /// PXIO + Feldspar
        ///    IFBwType            IFBW                  IF             SampleRate         OverSampleRatio
        ///    NPB                 300Hz~250KHz          NPBIF          50KHz~403KHz       1.283~1.6
        ///   Narrow-band IF	    200Hz~60MHz (N9038A:160MHz)  WBIF    25/15/50/150M/614M    2.56/1.6/1.3/1.536/2 
        ///    Wide-Band IF WBIF1  39.65~25MHz           WBIF1          50/100MHz	      1.28
        ///    Wide-Band IF WBIF2  24.9~40MHz            WBIF2          100/150MHz	      1.6
        ///    Wide-Band IF WBIF3  49.8~40.0001MHz       WBIF2(extended)  150/614Mhz       1.536/2
        /// 
        /// Feldspar
        ///    IFBwType            IFBW                  IF             SampleRate   OverSampleRatio
        ///    Narrow-band IF	    200Hz~25MHz           WBIF           50/150M/614M 1.6/1.536/2
        ///    Wide-Band IF WBIF1  39.65~25MHz           WBIF1          50MHz        1.28
        ///    Wide-Band IF WBIF2  24.9~40MHz            WBIF2          100MHz       1.6
        ///    Wide-Band IF WBIF3  49.8~40.0001MHz       WBIF2(extended)  150MHz     1.536
        ///  
        /// No PXIO/Feldspar
        ///    IFBwType            IFBW                  IF                  
        ///    Narrow-band IF      200Hz~10MHz           NBIF                
        ///	   Wide-Band IF N9038A 10~40MHz              N9038A WBIF        
        ///	   Wide-Band IF N9030A 10~25MHz              WBIF UpperBand         
        /// </summary>
        /// <param name="ifBw"></param>
        private void SelectIFTypeOnIFBW(double ifBw)
        {
            // Does nothing when IFAutomation is None. With the extended IF hardware it picks the
            // first path whose MaxIFBw covers ifBw and uses the reciprocal of that path's
            // OverSampleRatio as the channel filter ratio. Without that hardware it only selects
            // the NonWideband IF.
            const double NoOversampling = 1.0;
            double overSampleRatio = NoOversampling;

            if (this.IFAutomation != IFAutomationType.None)
            {
                Hashtable htDifB10MCaps = m_hwDataHandler.Variables["DIFB10MCapabilities"].Value as Hashtable;
                Hashtable htDifB25MCaps = m_hwDataHandler.Variables["DIFB25MCapabilities"].Value as Hashtable;
                Hashtable htDifB40MCaps = m_hwDataHandler.Variables["DIFB40MCapabilities"].Value as Hashtable;
                Hashtable htWbDifCaps = m_hwDataHandler.Variables["WBDIFCapabilities"].Value as Hashtable;
                //
                // We are not doing any automation if the IQ HW does't contain
                // the feldspar HW extensions to support the different IF paths.
                //
                if (IsFeldSparAvailable())
                {
                    switch (this.IFPathSelectionScheme)
                    {
                        // Scheme A tries the 10, 25 and 40 tables in turn and falls back to
                        // WideBand401. Example: ifBw 20e6 above the DIFB10M MaxIFBw but within the
                        // DIFB25M one, with OverSampleRatio 1.6, gives WideBand25 and a ratio of 1
                        // / 1.6 = 0.625.
                        case MiscEnums.IFPathSelectionScheme.A:
                            {
                                if ((htDifB10MCaps != null) && (ifBw <= (double)htDifB10MCaps["MaxIFBw"]))
                                {
                                    m_Inputs.IFType = Agilent.Physics.IFTypes.WideBand10;
                                    overSampleRatio = NoOversampling / (double)htDifB10MCaps["OverSampleRatio"];
                                }
                                else if ((htDifB25MCaps != null) && (ifBw <= (double)htDifB25MCaps["MaxIFBw"]))
                                {
                                    m_Inputs.IFType = Agilent.Physics.IFTypes.WideBand25;
                                    overSampleRatio = NoOversampling / (double)htDifB25MCaps["OverSampleRatio"];
                                }
                                else if ((htDifB40MCaps != null) && (ifBw <= (double)htDifB40MCaps["MaxIFBw"]))
                                {
                                    m_Inputs.IFType = Agilent.Physics.IFTypes.WideBand40;
                                    overSampleRatio = NoOversampling / (double)htDifB40MCaps["OverSampleRatio"];
                                }
                                else
                                {
                                    m_Inputs.IFType = Agilent.Physics.IFTypes.WideBand401;
                                    overSampleRatio = NoOversampling / (double)htWbDifCaps["OverSampleRatio"];
                                }
                                break;
                            }

                        // Scheme B tries the 10 and 25 tables, then prefers WideBand401 whenever
                        // WBDIF capabilities exist, whatever ifBw is, and only without them uses
                        // the DIFB40M table.
                        case MiscEnums.IFPathSelectionScheme.B:
                            {
                                if ((htDifB10MCaps != null) && (ifBw <= (double)htDifB10MCaps["MaxIFBw"]))
                                {
                                    m_Inputs.IFType = Agilent.Physics.IFTypes.WideBand10;
                                    overSampleRatio = NoOversampling / (double)htDifB10MCaps["OverSampleRatio"];
                                }
                                else if ((htDifB25MCaps != null) && (ifBw <= (double)htDifB25MCaps["MaxIFBw"]))
                                {
                                    m_Inputs.IFType = Agilent.Physics.IFTypes.WideBand25;
                                    overSampleRatio = NoOversampling / (double)htDifB25MCaps["OverSampleRatio"];
                                }
                                else if (htWbDifCaps != null)
                                {
                                    m_Inputs.IFType = Agilent.Physics.IFTypes.WideBand401;
                                    overSampleRatio = NoOversampling / (double)htWbDifCaps["OverSampleRatio"];
                                }
                                else
                                {
                                    m_Inputs.IFType = Agilent.Physics.IFTypes.WideBand40;
                                    overSampleRatio = NoOversampling / (double)htDifB40MCaps["OverSampleRatio"];
                                }
                                break;
                            }
                    } // switch between the two schemes

                    // The ratio variable is updated for both IFPathOnly and full automation, but
                    // only full automation copies it into the request's ChannelFilterBandwidth;
                    // under IFPathOnly SetChannelFilterBandwidth still accepts user values.
                    ChannelFilterBandwidthRatio = overSampleRatio;

                    if (this.IFAutomation != IFAutomationType.IFPathOnly)
                    {
                        // channel filter automation adopts factory default 0.8 times any IBBW selected.
                        // This is done in hw database unless otherwise specified. The default value
                        // for m_Inputs.ChannelFilterBandwidth is 0.8 which is factory default.
                        // FwvChannelControl controls Digital filter BW based on HW database value.
                        m_Inputs.ChannelFilterBandwidth = overSampleRatio;
                    }
                }
                else // feldspar is missing -> no IF path options ... set narrow band IF
                {
                    // Without the extended hardware the channel filter settings are left as they
                    // are.
                    m_Inputs.IFType = Agilent.Physics.IFTypes.NonWideband;
                }
            }
        }

        /// <summary>
        /// What part of the measurements state should be copied over from the current MACs after the
        /// measurement MAC was created in the RFSA State.
        /// </summary>
        public CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            // Returns the stored mode; PreserveRemote is never stored.
            get { return m_CopyFromSystemOnSetup; }
            // PreserveRemote is stored as Copy, so Setup and PreviewSettings copy system values in
            // that mode too; other values are kept as given.
            set { m_CopyFromSystemOnSetup = (CopyFromSystemOnSetupType.PreserveRemote == value) ? CopyFromSystemOnSetupType.Copy : value; }
        }

        #region ISAInputOutput interface

        /// <summary>
        /// Applies the settings of the shared i/o configuration with their counterparts
        /// used at acquire time.
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            // Pushes each shared I/O setting into the request field used at acquire time and marks
            // m_IoSettings clean; Setup calls it only when dirty, PreviewSettings always. Enum
            // settings go through MacEnumConverter.ToPhysicsEnum.
            if (m_IoSettings.TraceSwitch.TraceVerbose == true)
            {
                // With verbose tracing on, SameAsCurrentSystem is called on the settings before
                // they are copied.
                m_IoSettings.SameAsCurrentSystem();
            }

            m_Inputs.ArbIFOutFreq = m_IoSettings.AuxIFFreq;
            m_Inputs.AuxIFOutType = MacEnumConverter.ToPhysicsEnum(m_IoSettings.AuxIFOut);
            m_Inputs.DCCoupled = m_IoSettings.DCCoupled;
            m_Inputs.ExternalReferenceFrequency = m_IoSettings.ExternalReferenceFrequency;
            m_Inputs.ExternalReferenceLockBWType = MacEnumConverter.ToPhysicsEnum(m_IoSettings.ExternalReferenceFreqLockBW);
            m_Inputs.FrequencyReferenceSource = MacEnumConverter.ToPhysicsEnum(m_IoSettings.FrequencyReferenceSource);
            // The request's signal input combines the RF input selection with its port in one
            // conversion.
            m_Inputs.SignalInput = MacEnumConverter.ToPhysicsEnum(m_IoSettings.RFSignalInput, m_IoSettings.RFInputPort);

            // The GUID from ResourceLock is resolved through m_IoSettings before it reaches the
            // request.
            m_Inputs.ResourceHandle = m_IoSettings.ResolveResourceHandles(m_ResourceHandle);

            m_Inputs.Trigger1Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger1Out);
            m_Inputs.Trigger1OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger1OutPolarity);
            m_Inputs.Trigger2Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger2Out);
            m_Inputs.Trigger2OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger2OutPolarity);

            m_Inputs.UseRFPreselector = m_IoSettings.UseRFPreselector;

            // MixerSetup is deep-copied into the request's own object rather than sharing the
            // reference.
            m_Inputs.MixerSetup.DeepCopy(m_IoSettings.MixerSetup);


            m_Inputs.UseExternalSwitchBox = m_IoSettings.UseMPAdapter;
            m_Inputs.ExternalRxInSwitch = MacEnumConverter.ToPhysicsEnum(m_IoSettings.MPAdapterInputPort);
            m_Inputs.ExternalRxPreampOn = m_IoSettings.MPAdapterPreamp;

            m_Inputs.IOBCustomOutput = m_IoSettings.IobCustomOutput;

            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Verifies the settings of the shared i/o configuration with their counterparts
        /// used at acquire time.
        /// </summary>
        private void VerifySAInputOutputSettings()
        {
            // Reverse of ApplySAInputOutputSettings, run after PreviewSettings so m_IoSettings
            // shows what the request holds. It uses ToSystemEnum; the resource handle and the RF
            // input port are not copied back, and Dirty is left as it is.
            m_IoSettings.AuxIFFreq = m_Inputs.ArbIFOutFreq;
            m_IoSettings.AuxIFOut = MacEnumConverter.ToSystemEnum(m_Inputs.AuxIFOutType);
            m_IoSettings.DCCoupled = m_Inputs.DCCoupled;
            m_IoSettings.ExternalReferenceFrequency = m_Inputs.ExternalReferenceFrequency;
            m_IoSettings.ExternalReferenceFreqLockBW = MacEnumConverter.ToSystemEnum(m_Inputs.ExternalReferenceLockBWType);
            m_IoSettings.FrequencyReferenceSource = MacEnumConverter.ToSystemEnum(m_Inputs.FrequencyReferenceSource);
            m_IoSettings.RFSignalInput = MacEnumConverter.ToSystemEnum(m_Inputs.SignalInput);
            m_IoSettings.Trigger1Out = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger1Output);
            m_IoSettings.Trigger1OutPolarity = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger1OutputPolarity);
            m_IoSettings.Trigger2Out = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger2Output);
            m_IoSettings.Trigger2OutPolarity = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger2OutputPolarity);

            m_IoSettings.UseRFPreselector = m_Inputs.UseRFPreselector;
            m_IoSettings.MixerSetup.DeepCopy(m_Inputs.MixerSetup);

            m_IoSettings.UseMPAdapter = m_Inputs.UseExternalSwitchBox;
            m_IoSettings.MPAdapterInputPort = MacEnumConverter.ToSystemEnum(m_Inputs.ExternalRxInSwitch);
            m_IoSettings.MPAdapterPreamp = m_Inputs.ExternalRxPreampOn;

            m_IoSettings.IobCustomOutput = m_Inputs.IOBCustomOutput;
        }

        /// <summary>
        /// Returns the I/O configuration as an <see cref="ISAInputOutputSettings"/>.
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            // Returns the live settings object, so changes made through it are seen by this
            // handler.
            get { return m_IoSettings; }
        }

        #endregion
        #endregion
    }
}
