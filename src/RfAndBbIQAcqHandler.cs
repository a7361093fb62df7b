/*
 * Groups an RF IQ acquisition handler, a baseband IQ handler and an APD handler behind one object
 * that implements IMacEngine, INamedComponent, IMac, IDisposable and ISAInputOutput. Most of its
 * public surface is typed properties that read and write named entries of m_Variables, casting
 * each boxed Value to the property's type on read and boxing the new value on write. The Ampcor
 * properties skip that collection and forward to the APD handler or the RF handler, chosen by
 * IsApd on every access. The fields keep one set of event delegates and one IVariables reference
 * per sub-handler, plus cached auto IQ input values guarded by an initialized flag.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting;
using Agilent.SA.Types;
using Agilent.SA.GPSA;
using Agilent.SA.GPSA.SGTrackingGenerator;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Tools;
using Agilent.SAPhysics.CalDataAccess;
using Agilent.SAPhysics.IqDispatcher;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SA.MAC.PhysicsEnums;
using Keysight.SA.InstConfInterfaces;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

namespace Agilent.SA.MAC {
	public partial class RfAndBbIQAcqHandler : ExtendedMBRObject, IMacEngine, INamedComponent, IMac, IDisposable, ISAInputOutput {

        /// <summary>
        /// Starts as null, so any code that reads the input/output settings before they are
        /// assigned gets null.
        /// </summary>
        private SAInputOutputProperties m_IoSettings = null;
        /// <summary>
        /// Starts true, so the object counts as enabled from construction until something clears
        /// the flag.
        /// </summary>
        private bool m_Enabled = true;
        /// <summary>
        /// Default name; it stays this literal until reassigned.
        /// </summary>
        private string m_Name = "RfAndBbIQAcqHandler";
		/// <summary>
		/// Marked volatile so a write made on one thread is seen by the next read on any other
		/// thread, without a lock around the flag.
		/// </summary>
		protected volatile bool m_Aborted = false;
		/// <summary>
		/// Also volatile, for the same cross-thread visibility. It starts false, so until it is set
		/// the baseband path does not count as the last one run.
		/// </summary>
		protected volatile bool m_wasBbLastExecuted = false;

		// RF IQ Acquisition Handler
       	protected IQAcqHandler m_RfAcqHandler = null;
        /// <summary>
        /// Delegate fields for the RF handler's completed, aborted, triggered and wait-for-trigger
        /// events. Each is null until a delegate is stored in it.
        /// </summary>
        private EventHandler m_RfAcqHandlerCompletedEventHandler = null;
        private EventHandler m_RfAcqHandlerAbortedEventHandler = null;
		private EventHandler m_RfAcqHandlerTriggeredEventHandler = null;
		private EventHandler m_RfAcqHandlerWaitForTriggerEventHandler = null;
        /// <summary>
        /// Variable set belonging to the RF handler. It is separate from m_Variables, which backs
        /// the properties below.
        /// </summary>
        protected IVariables m_RfVariables = null;

		// BB IQ Acquisition Handler
		protected BBIQAcqHandler m_BbAcqHandler = null;
		/// <summary>
		/// Same four event slots as the RF handler, kept separately for the baseband handler so the
		/// two sets of delegates never share a field.
		/// </summary>
		private EventHandler m_BbAcqHandlerCompletedEventHandler = null;
		private EventHandler m_BbAcqHandlerAbortedEventHandler = null;
		private EventHandler m_BbAcqHandlerTriggeredEventHandler = null;
		private EventHandler m_BbAcqHandlerWaitForTriggerEventHandler = null;
		
        /// <summary>
        /// Variable set for the baseband handler; null until assigned.
        /// </summary>
        protected IVariables m_BbVariables = null;

		// APD Acquisition Handler
        protected ApdAcqHandler m_ApdAcqHandler = null;
        /// <summary>
        /// The APD handler has seven delegate slots, more than the RF or baseband handlers. Besides
        /// completed, aborted, triggered and wait-for-trigger, it has new-data, ADC overload and RF
        /// preselector overload events.
        /// </summary>
        private EventHandler m_ApdAcqHandlerCompletedEventHandler = null;
        private EventHandler m_ApdAcqHandlerNewDataEventHandler = null;
        private EventHandler m_ApdAcqHandlerAbortedEventHandler = null;
        private EventHandler m_ApdAcqHandlerTriggeredEventHandler = null;
        private EventHandler m_ApdAcqHandlerWaitForTriggerEventHandler = null;
        private EventHandler m_ApdAcqHandlerADCOverloadEventHandler = null;
        private EventHandler m_ApdAcqHandlerRFPreselOverloadEventHandler = null;
        /// <summary>
        /// Variable set for the APD handler; null until assigned.
        /// </summary>
        protected IVariables m_ApdVariables = null;

		// Other member variables
		private bool m_isGaplelessIQ = false;
		/// <summary>
		/// Backing flag for DoAutoIQSettingsOnExecute. It starts false.
		/// </summary>
		private bool m_DoAutoIQSettingsOnExecute = false;
		/// <summary>
		/// Guards the m_LastAuto fields that follow. While it is false, those fields hold only
		/// their type defaults: 0 or 0.0 for numbers, false for bools and the zero value for each
		/// enum. Their contents carry no meaning until the flag has been set.
		/// </summary>
		private bool m_LastAutoValueInitialized = false;
		/// <summary>
		/// Cached baseband signal-input choice. It has no initializer, so it starts as the enum's
		/// zero value.
		/// </summary>
		private BbiqSignalInput m_LastAutoIQInputValue;
		private BbiqInputImpedance m_LastAutoIQInputImpedanceValueI;
		private BbiqInputImpedance m_LastAutoIQInputImpedanceValueQ;
		private BbiqInputConfig    m_LastAutoIQInputConfigI;
		private BbiqInputConfig    m_LastAutoIQInputConfigQ;
		/// <summary>
		/// Skew values cached per channel. Both start at 0.0.
		/// </summary>
		private double m_LastAutoIQInputSkewI;
		private double m_LastAutoIQInputSkewQ;
		/// <summary>
		/// External gain cached per channel. Both start at 0.0.
		/// </summary>
		private double m_LastAutoExtIGain;
		private double m_LastAutoExtQGain;
		/// <summary>
		/// Cached flag that pairs with the Q gain. It starts false.
		/// </summary>
		private bool m_LastAutoExtQGainCoupled;
		/// <summary>
		/// Baseband acquisition-time mode flag. It starts false.
		/// </summary>
		private bool m_BbIsAcqTimeMode;
		/// <summary>
		/// Last acquisition time stored for the baseband path. It starts at 0.0.
		/// </summary>
		private double m_BbLastAcqTimeSet;
		/// <summary>
		/// It has no initializer, unlike the default auxiliary center frequency below, so it starts
		/// at 0.0 rather than 1e9.
		/// </summary>
		private double m_BbAuxCF;
		/// <summary>
		/// Starting auxiliary values: sample rate 40e6, center frequency 1e9, block size 4000 and
		/// block count 10. As instance fields with initializers, they are set again for each new
		/// object before its constructor body runs.
		/// </summary>
		private double m_DefaultAuxSampleRate = 40e6;
		private double m_DefaultAuxCF = 1e9;
		private int m_DefaultAuxBlockSize = 4000;
		private int m_DefaultAuxBlockCount = 10;

        /// <summary>
        /// Plain get/set pass-through to the m_DoAutoInputOutputIQSettings flag. Neither accessor
        /// validates the value or has side effects.
        /// </summary>
        public bool DoAutoInputOutputIQSettings {
            get {
                return m_DoAutoInputOutputIQSettings;
            }
            set {
                m_DoAutoInputOutputIQSettings = value;
            }
        }
		/// <summary>
		/// Plain get/set over m_DoAutoIQSettingsOnExecute. It does not touch m_Variables or any
		/// sub-handler.
		/// </summary>
		public bool DoAutoIQSettingsOnExecute { 
			get {
				return m_DoAutoIQSettingsOnExecute;
			}
			set {
				m_DoAutoIQSettingsOnExecute = value;
			} 
		}
        /// <summary>
        /// Every property like this one stores its value in m_Variables under a string key. The
        /// getter casts the boxed Value straight to the property type. For a value type, a null
        /// Value or a boxed value of another type (for example a boxed int under a double property)
        /// throws on unboxing. For string and other reference types, a null Value comes back as
        /// null. Category only groups the property in designers such as a PropertyGrid.
        /// </summary>
        [Category("RfAndBbIQAcqHandler Parameters")]
        public string DataSourceLocation { get { return (string)m_Variables["DataSourceLocation"].Value; } set { m_Variables["DataSourceLocation"].Value = value; } }
        /// <summary>
        /// The getter unboxes the stored Value as the LocationType enum.
        /// </summary>
        [Category("RfAndBbIQAcqHandler Parameters")]
        public LocationType DataSourceLocationType { get { return (LocationType)m_Variables["DataSourceLocationType"].Value; } set { m_Variables["DataSourceLocationType"].Value = value; } }
        /// <summary>
        /// The getter unboxes the stored Value as the SimulationType enum.
        /// </summary>
        [Category("RfAndBbIQAcqHandler Parameters")]
        public SimulationType DataSourceSimulationType { get { return (SimulationType)m_Variables["DataSourceSimulationType"].Value; } set { m_Variables["DataSourceSimulationType"].Value = value; } }
        /// <summary>
        /// The getter unboxes the stored Value as an OffLowMedHigh enum value.
        /// </summary>
        [Category("RfAndBbIQAcqHandler Parameters")]
        public OffLowMedHigh RecycleData { get { return (OffLowMedHigh)m_Variables["RecycleData"].Value; } set { m_Variables["RecycleData"].Value = value; } }
        /// <summary>
        /// Has no Category attribute, so a PropertyGrid lists it under its default group instead of
        /// with the other RfAndBbIQAcqHandler parameters. The getter unboxes a Guid, which throws
        /// if the entry holds null.
        /// </summary>
        public Guid ResourceLock { get { return (Guid)m_Variables["ResourceLock"].Value; } set { m_Variables["ResourceLock"].Value = value; } }
        /// <summary>
        /// The routing is decided by IsApd on each access. If IsApd is true, both get and set go to
        /// m_ApdAcqHandler. Otherwise they go to m_RfAcqHandler. The baseband handler is never used
        /// for this property.
        /// </summary>
        public string[] AmpcorIDs { get { if (IsApd) return m_ApdAcqHandler.AmpcorIDs; else return m_RfAcqHandler.AmpcorIDs; } set { if (IsApd) m_ApdAcqHandler.AmpcorIDs = value; else m_RfAcqHandler.AmpcorIDs = value; } }
        /// <summary>
        /// Write-only. When IsApd is true, the assigned handler is dropped without error. Otherwise
        /// it goes to the RF handler.
        /// </summary>
        public IAmpcorHandler AmpcorHandler { set { if (!IsApd) m_RfAcqHandler.AmpcorHandler = value; } }
        /// <summary>
        /// Same write-only rule: it reaches the RF handler only when IsApd is false.
        /// </summary>
        public IMPAdapterAmpcorHandler MPAdapterAmpcorHandler {set { if (!IsApd) m_RfAcqHandler.MPAdapterAmpcorHandler = value; } }
        /// <summary>
        /// Write-only array setter. Under IsApd the array is dropped. Otherwise the RF handler
        /// receives the same array reference that was passed in.
        /// </summary>
        public IAmpcorGroupHandler[] AmpcorGroupHandler { set { if (!IsApd) m_RfAcqHandler.AmpcorGroupHandler = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double AutoTriggerTime { get { return (double)m_Variables["AutoTriggerTime"].Value; } set { m_Variables["AutoTriggerTime"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool AutoTrigger { get { return (bool)m_Variables["AutoTrigger"].Value; } set { m_Variables["AutoTrigger"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double FrameTriggerPeriod { get { return (double)m_Variables["FrameTriggerPeriod"].Value; } set { m_Variables["FrameTriggerPeriod"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public PeriodTrigSyncSource FrameTriggerSync { get { return (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; } set { m_Variables["FrameTriggerSync"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public RfBurstTriggerBandwidth FrameTrigSyncRfBurstBandwidth { get { return (RfBurstTriggerBandwidth)m_Variables["FrameTrigSyncRfBurstBandwidth"].Value; } set { m_Variables["FrameTrigSyncRfBurstBandwidth"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double FrameTrigOffsetOnce { get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; } set { m_Variables["FrameTrigOffsetOnce"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool ForceFrameTrigSync { get { return (bool)m_Variables["ForceFrameTrigSync"].Value; } set { m_Variables["ForceFrameTrigSync"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double TriggerDelay { get { return (double)m_Variables["TriggerDelay"].Value; } set { m_Variables["TriggerDelay"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool TriggerDelayState { get { return (bool)m_Variables["TriggerDelayState"].Value; } set { m_Variables["TriggerDelayState"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int TriggerDelayPoints { get { return (int)m_Variables["TriggerDelayPoints"].Value; } set { m_Variables["TriggerDelayPoints"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double TriggerHoldoff { get { return (double)m_Variables["TriggerHoldoff"].Value; } set { m_Variables["TriggerHoldoff"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public TriggerHoldoffType TriggerHoldoffType { get { return (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value; } set { m_Variables["TriggerHoldoffType"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double TriggerLevel { get { return (double)m_Variables["TriggerLevel"].Value; } set { m_Variables["TriggerLevel"].Value = value; } }
        [Category("BBIQAcqHandler Parameters")]
        public double TriggerLevelStable { get { return (double)m_Variables["TriggerLevelStable"].Value; } set { m_Variables["TriggerLevelStable"].Value = value; } }
        [Category("BBIQAcqHandler Parameters")]
        public int TriggerPeriod { get { return (int)m_Variables["TriggerPeriod"].Value; } set { m_Variables["TriggerPeriod"].Value = value; } }
        [Category("BBIQAcqHandler Parameters")]
        public double TriggerPeriodTimeShiftIncrement { get { return (double)m_Variables["TriggerPeriodTimeShiftIncrement"].Value; } set { m_Variables["TriggerPeriodTimeShiftIncrement"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public TriggerSlope TriggerSlope { get { return (TriggerSlope)m_Variables["TriggerSlope"].Value; } set { m_Variables["TriggerSlope"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public TriggerSource TriggerSource { get { return (TriggerSource)m_Variables["TriggerSource"].Value; } set { m_Variables["TriggerSource"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double TriggerTimeout { get { return (double)m_Variables["AutoTriggerTime"].Value; } set { m_Variables["AutoTriggerTime"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public RfBurstTriggerBandwidth RfBurstTriggerBandwidth { get { return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value; } set { m_Variables["RfBurstTriggerBandwidth"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public RfBurstTriggerLevelType RfBurstTriggerLevelType { get { return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value; } set { m_Variables["RfBurstTriggerLevelType"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool UseTriggerGlitchMask { get { return (bool)m_Variables["UseTriggerGlitchMask"].Value; } set { m_Variables["UseTriggerGlitchMask"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double TriggerGlitchMaskHi { get { return (double)m_Variables["TriggerGlitchMaskHi"].Value; } set { m_Variables["TriggerGlitchMaskHi"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double TriggerGlitchMaskLo { get { return (double)m_Variables["TriggerGlitchMaskLo"].Value; } set { m_Variables["TriggerGlitchMaskLo"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int AcquisitionPoints { get { return (int)m_Variables["AcquisitionPoints"].Value; } set { m_Variables["AcquisitionPoints"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double AcquisitionTime { get { return (double)m_Variables["AcquisitionTime"].Value; } set { m_Variables["AcquisitionTime"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool ADCDirect { get { return (bool)m_Variables["ADCDirect"].Value; } set { m_Variables["ADCDirect"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public AdcDither ADCDither { get { return (AdcDither)m_Variables["ADCDither"].Value; } set { m_Variables["ADCDither"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool LoDither { get { return (bool)m_Variables["LoDither"].Value; } set { m_Variables["LoDither"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public ImageShiftMixingLockEnum LoMixingMode { get { return (ImageShiftMixingLockEnum)m_Variables["LoMixingMode"].Value; } set { m_Variables["LoMixingMode"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool ArbitrarySampleRate { get { return (bool)m_Variables["ArbitrarySampleRate"].Value; } set { m_Variables["ArbitrarySampleRate"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double CenterFrequency { get { return (double)m_Variables["CenterFrequency"].Value; } set { m_Variables["CenterFrequency"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public DataFormat DataFormat { get { return (DataFormat)m_Variables["DataFormat"].Value; } set { m_Variables["DataFormat"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public RBWType FilterShape { get { return (RBWType)m_Variables["FilterShape"].Value; } set { m_Variables["FilterShape"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double ChannelFilterAlpha { get { return (double)m_Variables["ChannelFilterAlpha"].Value; } set { m_Variables["ChannelFilterAlpha"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public ChannelFilterShapeEnum ChanelFilterShape { get { return (ChannelFilterShapeEnum)m_Variables["ChannelFilterShape"].Value; } set { m_Variables["ChannelFilterShape"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public ChannelFilterTapMode ChannelFilterMode { get { return (ChannelFilterTapMode)m_Variables["ChannelFilterMode"].Value; } set { m_Variables["ChannelFilterMode"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double[] ChannelFilterTaps { get { return (double[])m_Variables["ChannelFilterTaps"].Value; } set { m_Variables["ChannelFilterTaps"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int ChannelFilterTapCount { get { return (int)m_Variables["ChannelFilterTapCount"].Value; } set { m_Variables["ChannelFilterTapCount"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double ChannelFilterDelay { get { return (double)m_Variables["ChannelFilterDelay"].Value; } set { m_Variables["ChannelFilterDelay"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double ChannelFilterBandwidth { get { return (double)m_Variables["ChannelFilterBandwidth"].Value; } set { m_Variables["ChannelFilterBandwidth"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double ChannelFilterBandwidthRatio { get { return (double)m_Variables["ChannelFilterBandwidthRatio"].Value; } set { m_Variables["ChannelFilterBandwidthRatio"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double IFBW { get { return (double)m_Variables["IFBW"].Value; } set { m_Variables["IFBW"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool ExtendIfFlatness { get { return (bool)m_Variables["ExtendIfFlatness"].Value; } set { m_Variables["ExtendIfFlatness"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double SampleTime { get { return (double)m_Variables["SampleTime"].Value; } set { m_Variables["SampleTime"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool FastCaptureActivated { get { return (bool)m_Variables["FastCaptureActivated"].Value; } set { m_Variables["FastCaptureActivated"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public long FastCaptureLength { get { return (long)m_Variables["FastCaptureLength"].Value; } set { m_Variables["FastCaptureLength"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public FastCaptureDataFormatType FastCaptureDataFormat { get { return (FastCaptureDataFormatType)m_Variables["FastCaptureDataFormat"].Value; } set { m_Variables["FastCaptureDataFormat"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool SegmentedCaptureActivated { get { return (bool)m_Variables["SegmentedCaptureActivated"].Value; } set { m_Variables["SegmentedCaptureActivated"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int SegmentCount { get { return (int)m_Variables["SegmentCount"].Value; } set { m_Variables["SegmentCount"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double SegmentTimeout { get { return (double)m_Variables["SegmentTimeout"].Value; } set { m_Variables["SegmentTimeout"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double SegmentPreTrigger { get { return (double)m_Variables["SegmentPreTrigger"].Value; } set { m_Variables["SegmentPreTrigger"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int SegmentPreTriggerPoints { get { return (int)m_Variables["SegmentPreTriggerPoints"].Value; } set { m_Variables["SegmentPreTriggerPoints"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double SegmentPostTrigger { get { return (double)m_Variables["SegmentPostTrigger"].Value; } set { m_Variables["SegmentPostTrigger"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int SegmentPostTriggerPoints { get { return (int)m_Variables["SegmentPostTriggerPoints"].Value; } set { m_Variables["SegmentPostTriggerPoints"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public TriggerSource SegmentTrigger { get { return (TriggerSource)m_Variables["SegmentTrigger"].Value; } set { m_Variables["SegmentTrigger"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double SegmentTriggerLevel { get { return (double)m_Variables["SegmentTriggerLevel"].Value; } set { m_Variables["SegmentTriggerLevel"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public TriggerSlope SegmentTriggerSlope { get { return (TriggerSlope)m_Variables["SegmentTriggerSlope"].Value; } set { m_Variables["SegmentTriggerSlope"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool FixedSegmentLength { get { return (bool)m_Variables["FixedSegmentLength"].Value; } set { m_Variables["FixedSegmentLength"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double SegmentLength { get { return (double)m_Variables["SegmentLength"].Value; } set { m_Variables["SegmentLength"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int SegmentLengthPoints { get { return (int)m_Variables["SegmentLengthPoints"].Value; } set { m_Variables["SegmentLengthPoints"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool FastSegmentRearm { get { return (bool)m_Variables["FastSegmentRearm"].Value; } set { m_Variables["FastSegmentRearm"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool PipelinedAcqEnabled { get { return (bool)m_Variables["PipelinedAcqEnabled"].Value; } set { m_Variables["PipelinedAcqEnabled"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool AutoAttenuator { get { return (bool)m_Variables["AutoAttenuator"].Value; } set { m_Variables["AutoAttenuator"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public bool ElecAttBypass { get { return (bool)m_Variables["ElecAttBypass"].Value; } set { m_Variables["ElecAttBypass"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double ElecAttenuation { get { return (double)m_Variables["ElecAttenuation"].Value; } set { m_Variables["ElecAttenuation"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double ExternalAtten { get { return (double)m_Variables["ExternalAtten"].Value; } set { m_Variables["ExternalAtten"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public double GateLevel { get { return (double)m_Variables["GateLevel"].Value; } set { m_Variables["GateLevel"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public PhysicsGateMethod GateMethod { get { return (PhysicsGateMethod)m_Variables["GateMethod"].Value; } set { m_Variables["GateMethod"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public AutoManual GateRecoveryMode { get { return (AutoManual)m_Variables["GateRecoveryMode"].Value; } set { m_Variables["GateRecoveryMode"].Value = value; } }
        [Category("IQAcqHandler Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.GateControl GateControl { get { return (Agilent.SA.MAC.PhysicsEnums.GateControl)m_Variables["GateControl"].Value; } set { m_Variables["GateControl"].Value = value; } }
        [Category("IQAcqHandler Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.GatePolarity GatePolarity { get { return (Agilent.SA.MAC.PhysicsEnums.GatePolarity)m_Variables["GatePolarity"].Value; } set { m_Variables["GatePolarity"].Value = value; } }
        [Category("IQAcqHandler Parameters")]
        public double GateDelay { get { return (double)m_Variables["GateDelay"].Value; } set { m_Variables["GateDelay"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public AccumulationMode AccumulationMode { get { return (AccumulationMode)m_Variables["AccumulationMode"].Value; } set { m_Variables["AccumulationMode"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int AccumulationCount { get { return (int)m_Variables["AccumulationCount"].Value; } set { m_Variables["AccumulationCount"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public int AccumulationPeriod { get { return (int)m_Variables["AccumulationPeriod"].Value; } set { m_Variables["AccumulationPeriod"].Value = value; } }
        [Category("RfAndBbIQAcqHandler Parameters")]
        public Agilent.SAPhysics.FrequencyMaskTrigger.FrequencyMaskTriggerSetup FrequencyMaskTriggerSetup { get { return (Agilent.SAPhysics.FrequencyMaskTrigger.FrequencyMaskTriggerSetup)m_Variables["FrequencyMaskTriggerSetup"].Value; } set { m_Variables["FrequencyMaskTriggerSetup"].Value = value; } }

    }
}
