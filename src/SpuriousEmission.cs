/*
 * Runs a spurious-emission measurement over a list of frequency ranges, one range per execution.
 * SetupTask first copies the user settings into private fields and deep-copies the range list,
 * then prepares a peak-search engine and trace buffers for each range number. ExecuteTask starts
 * one swept acquisition for the range at IndexToExecute; partial data feeds OnNewDataReady, and
 * completion signals PostProcess on the engine thread. PostProcess averages the trace, runs the
 * range's engine, stores a RangeResults entry and merges the trace into one wide trace. When
 * gating uses a period trigger synchronised to an RF burst, a sync trace is acquired before the
 * first range, and an optional zero-span trace can be acquired before post-processing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.IO;
using Agilent.SA.PlatformDatabase;
using Agilent.SA;
using Agilent.SA.Physics;
using Agilent.SA.GPSA;
using Agilent.SA.Dsp;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.Physics;
using PhysicsEnums = Agilent.SA.MAC.PhysicsEnums;
using AverageEnums = Agilent.SA.MAC.AverageEnums;
using Agilent.Common.MemoryManager;
using Keysight.SA.InstConfInterfaces;
using Keysight.Physics;
using Keysight.Physics.Interfaces30;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Measurement class that keeps every user setting in the keyed m_Variables store, which its
	/// properties read and write. Some settings (trigger, averaging, data source, reference level)
	/// are read from the private snapshot fields that CopyParameters fills at setup, so changes to
	/// them take effect only at the next setup. Gate, sweep-mode and pre-selector settings are read
	/// live from the store when the acquisition is configured.
	/// </summary>
	[MacEngineAttribute("SpuriousEmission Measurement Class", "Measurement")]
    public class SpuriousEmission : MacMeasBase, ISAInputOutput
    {	
        /// <summary>
        /// Capacity of each buffer in a per-range TraceHolder when the array manager allocates it.
        /// SetupTask then resizes each buffer down to the range's Points value, so a range's point
        /// count is served from buffers of this capacity.
        /// </summary>
        private const int RANGE_TRACE_MAX_LENGTH = 20001;
        /// <summary>
        /// Fixed length of the merged trace that every range is added into. It is also the default
        /// GateViewSweepPoints, so by default the gate-view and zero-span acquisitions return this
        /// many points.
        /// </summary>
        private const int MERGED_TRACE_LENGTH = 2001;
        /// <summary>
        /// Highest range number that gets a noise-corrections helper. The helper array has
        /// c_NumberOfRanges + 1 slots, numbered 0 through 20, and IsExecuteNoiseCorrection uses the
        /// same bounds, so ranges numbered above 20 are measured without noise correction.
        /// </summary>
        private const int c_NumberOfRanges = 20;

        #region Constructor
        /// <summary>
        /// Builds the input/output settings over the variable store and registers three named
        /// methods on the engine thread. Acquisition callbacks later run these methods by passing
        /// the same name strings to m_Thread.SignalEvent, so the names here and in the callbacks
        /// must match exactly.
        /// </summary>
        public SpuriousEmission()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering SpuriousEmission()", "Spurious Emission");

            // The input/output settings share the same variable store as the other properties, so
            // the sweep handlers can later receive them through ApplySettings and the replicate
            // list.
            m_ioSettings = new SAInputOutputProperties(m_Variables, "SpurEm");

            // Signalled from OnAcqCompleted once the main sweep for the current range has
            // finished; PostProcess then runs on the engine thread instead of the acquisition
            // callback.
            m_Thread.AddMethod("PostProc", new EngineThread.EventDelegate(PostProcess));
            // Signalled from OnSyncTraceReady; SyncTraceProcess starts the main range acquisition
            // only after the sync trace has been acquired.
            m_Thread.AddMethod("SyncTraceReady", new EngineThread.EventDelegate(SyncTraceProcess));
            // Signalled from OnZeroSpanTraceReady; ZeroSpanTraceProcess ends by running
            // DoPostProcess, so on the zero-span path the range results are completed from here.
            m_Thread.AddMethod("ZeroSpanTraceReady", new EngineThread.EventDelegate(ZeroSpanTraceProcess));

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  SpuriousEmission()", "Spurious Emission");
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Guard so that a second Dispose call does nothing. Without it, handlers that are
            // already nulled would be dereferenced or disposed twice.
            if (!m_disposed)
            {
                if (disposing)
                {
                    // Removes the three handlers' settings from the replicate list before the
                    // handlers are disposed, so a later ApplySettingsToReplicateList can no longer
                    // reach disposed objects.
                    if (m_ioSettings != null)
                        m_ioSettings.RemoveAllFromReplicateList();

                    if (m_SpuriousEmissionEnginesTable != null)
                    {
                        // Each range number owns one engine; all are disposed here and the table
                        // is cleared.
                        foreach (DictionaryEntry entry in m_SpuriousEmissionEnginesTable)
                        {
                            SpuriousEmissionEngine engine = (SpuriousEmissionEngine)entry.Value;
                            if (engine != null)
                                engine.Dispose();
                            engine = null;
                        }
                        m_SpuriousEmissionEnginesTable.Clear();
                    }
                    if (m_syncTraceAcqHandler != null)
                    {
                        // Unsubscribes before Dispose so that a late Completed event from the
                        // handler cannot call back into this object while it is being torn down.
                        m_syncTraceAcqHandler.Completed -= this.m_syncTraceAcqCompletedEventHandler;
                        m_syncTraceAcqHandler.Dispose();
                    }
                    if (m_zeroSpanAcqHandler != null)
                    {
                        m_zeroSpanAcqHandler.Completed -= this.m_zeroSpanAcqCompletedEventHandler;
                        m_zeroSpanAcqHandler.Dispose();
                    }
                    if (m_spurAcqHandler != null)
                    {
                        // The main sweep handler has two subscriptions, NewData and Completed,
                        // made in CreateSaSweepAcqHandler; both are removed here.
                        m_spurAcqHandler.Newdata -= this.m_AcqNewDataEventHandler;
                        m_spurAcqHandler.Completed -= this.m_AcqCompletedEventHandler;
                        m_spurAcqHandler.Dispose();
                    }
                }
                // References are cleared even when disposing is false, so that no path touches
                // these objects after disposal; the flag is set only after the base class has run.
                m_ioSettings = null;
                m_SpuriousEmissionEnginesTable = null;
                m_syncTraceAcqHandler = null;
                m_zeroSpanAcqHandler = null;
                m_spurAcqHandler = null;
                base.Dispose(disposing);
                m_disposed = true;
            }
        }
        #region Internal Variables
        /// <summary>
        /// Registers every setting with its default value under a string key. The property
        /// accessors and the NameStrings constants use the same keys, so a renamed key must be
        /// changed in all three places. Several defaults come from the snapshot fields' initial
        /// values, for example AverageNumber starts at 10 from m_averageNumber.
        /// </summary>
        protected override void ConstructVariables()
        {
            // The data-source and server defaults come from the field initialisers near the end of
            // the class; CopyParameters later reads these entries back into the same fields.
            m_Variables.Add("DataSourceLocation", m_PhysicsSourceLocation);
            m_Variables.Add("DataSourceLocationType", m_PhysicsLocationType);
            m_Variables.Add("DataSourceSimulationType", m_PhysicsSimulationType);
            m_Variables.Add("PhysicsServerLocation", m_PhysicsServerLocation);
            m_Variables.Add("ResourceLock", m_ResourceLock);
            m_Variables.Add("ReferenceLevel", 0.0);
            m_Variables.Add("ScalePerDiv", 10.0);

            // This key contains a space, unlike the neighbouring keys;
            // NameStrings.NoiseCorrections holds the same spelling.
            m_Variables.Add("Noise Corrections", m_NoiseCorrections);
			m_Variables.Add("NoiseCorrectionsAdaptive", m_noiseCorrectionsAdaptive);
			m_Variables.Add("SignalIdActive", false);
            m_Variables.Add("ImageProtect", ImageProtectMode.Off);
            // Starts as null, so ActiveTraceTypes returns null until a caller sets it, and that
            // null is passed on to the sweep handlers.
            m_Variables.Add("ActiveTraceType", null);
            m_Variables.Add("PreAmpMode", PhysicsEnums.PreAmpMode.Off);
            // Holds the amplitude-correction state that SetAcquisitionParameters copies into the
            // main sweep engine for every range before the sweep is set up.
            m_Variables.Add("AmpcorHandler", new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            m_Variables.Add("MPAdapterAmpcorHandler", new MPAdapterAmpcorHandler(16));
            

            m_Variables.Add("TriggerSource", PhysicsEnums.TriggerSource.Free);
            m_Variables.Add("TriggerLevel", 2.0);
            m_Variables.Add("TriggerSlope", PhysicsEnums.TriggerSlope.Positive);
            m_Variables.Add("TriggerDelay", 0.0);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("AutoTriggerTime", 0.1);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);
            m_Variables.Add("FrameTriggerPeriod", 0.020);
            m_Variables.Add("FrameTrigOffsetOnce", 0.0);
            m_Variables.Add("FrameTriggerSync", PhysicsEnums.PeriodTrigSyncSource.None);
            m_Variables.Add("RfBurstTriggerLevelType", RfBurstTriggerLevelType.Relative);
            m_Variables.Add("RfBurstTriggerBandwidth", RfBurstTriggerBandwidth.Wide);

            // The zero-span and gate-view entries below configure the extra zero-span and sync
            // acquisitions in SetupZeroSpanAcqHandler and SetupSyncTraceAcqHandler.
            m_Variables.Add("NeedZeroSpanTrace", false);
            m_Variables.Add("ZeroSpanSweepTime", 0.0008);
            m_Variables.Add("ZeroSpanStartTime", 0.0);
            m_Variables.Add("GateState", false);
            m_Variables.Add("GateMethod", PhysicsEnums.GateMethod.LO);
            m_Variables.Add("GateSource", PhysicsEnums.GateSource.ExtRear);
            m_Variables.Add("GateControl", PhysicsEnums.GateControl.Edge);
            m_Variables.Add("GatePolarity", PhysicsEnums.GatePolarity.Positive);
            m_Variables.Add("GateDelay", 0.0577e-3);
            m_Variables.Add("GateDuration", 0.4616e-3);
            m_Variables.Add("GateLevel", 1.2);
            m_Variables.Add("GateHoldoff", 0.15e-3);
            m_Variables.Add("GateHoldoffAuto", true);
            m_Variables.Add("FrameTrigSyncGlichMaskLo", (double)0);
            m_Variables.Add("GateDelayCompensation", PhysicsEnums.PhysicsGateDelayCompensation.Off);
            m_Variables.Add("CenterFrequency", 1e9);
            m_Variables.Add("MechAttenuation", (double)10);
            m_Variables.Add("ElecAttenuation", (double)0);
            m_Variables.Add("SecondInputAttenuation", (double)20);
            m_Variables.Add("ElecAttBypass", false);
            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange());
            m_Variables.Add("PreSelectorOffset", (double)0);
            m_Variables.Add("UsePreSelector", true);
            m_Variables.Add("LowBandSwitchBypass", false);

            m_Variables.Add("SweepMode", PhysicsEnums.SweepMode.Swept);
            m_Variables.Add("SweepModeAuto", true);
            m_Variables.Add("SweepTimeAutoRule", PhysicsEnums.SweepTimeAutoRule.Normal);
            // Gate-view acquisitions use MERGED_TRACE_LENGTH points unless a caller changes this
            // value.
            m_Variables.Add("GateViewSweepPoints", MERGED_TRACE_LENGTH);
            m_Variables.Add("GateViewRbw", (double)1000000);
            // Stored as a string because it is handed straight to ResolutionBWType on the
            // gate-view handlers; the GateViewRbwFilterType property converts between this string
            // and the enum.
            m_Variables.Add("GateViewRbwFilterType", "Gaussian");

            // The result entries SyncTrace, ZeroSpanTrace, MergedTrace and StatusBits start as
            // null and are filled during processing.
            m_Variables.Add("SyncTrace", null);
            m_Variables.Add("ZeroSpanTrace", null);

            m_Variables.Add("AmplitudeAdjustment", 0.0);
            m_Variables.Add("BandLimitExtension", false);

            m_Variables.Add("AverageState", m_averageState);
            m_Variables.Add("AverageNumber", m_averageNumber);
            m_Variables.Add("AverageMode", m_averageMode);
            m_Variables.Add("TraceAverageType", m_traceAvgType);

            m_Variables.Add("LimitTest", m_limitTest);
            m_Variables.Add("SuppressRegionsState", false);
            // Each element is read in AverageTrace as a pair: index 0 is the region's start
            // frequency and index 1 is its stop frequency, in Hz.
            m_Variables.Add("SuppressRegions", new List<double[]>());
            // The merged trace covers MinStartFrequency to MaxStopFrequency; both start at 0 and
            // are used as-is by DoPostProcess.
            m_Variables.Add("MinStartFrequency", (double)0);
            m_Variables.Add("MaxStopFrequency", (double)0);
            m_Variables.Add("MergedTrace", null);

            // At construction this entry and the field are the same list. CopyParameters later
            // replaces the field with a list of copies, so after the first setup the entry holds
            // the caller's list and the field holds the working copies.
            m_Variables.Add("RangeParametersArray", m_RangeParametersTable);
            // Shares the same Hashtable instance as m_RangeResultsTable unless a caller replaces
            // it through the RangeResultsTable setter.
            m_Variables.Add("RangeResultsTable", m_RangeResultsTable);

            m_Variables.Add("StatusBits", null);

            m_Variables.Add("PlatformDatabase", IoUtils.SystemPlatformDatabase);
        }
        #endregion

        #region Public Properties: Common
        /// <summary>
        /// Enabling or disabling the measurement also enables or disables the sync and zero-span
        /// handlers and resets the per-range trace state.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                // These two handlers are created in Initialize and are used here without a null
                // check, so Initialize must run before Enabled is set.
                m_zeroSpanAcqHandler.Enabled = value;
                m_syncTraceAcqHandler.Enabled = value;
                // On enable, every buffer shrinks to zero length and the resume point goes back to
                // 0; the next SetupTask resizes them to each range's Points value.
                if (value == true)
                {
                    foreach (DictionaryEntry entry in m_TraceHolderTable)
                    {
                        TraceHolder trace = (TraceHolder)entry.Value;
                        trace.SummedTrace.Resize(0);
                        trace.AveragedTraceBuffer.Resize(0);
                        trace.ActualAveragedTrace.Resize(0);
                        trace.ValidNumberOfPoints = 0;
                    }
                    foreach (DictionaryEntry entry in m_Trace2HolderTable)
                    {
                        TraceHolder trace = (TraceHolder)entry.Value;
                        trace.SummedTrace.Resize(0);
                        trace.AveragedTraceBuffer.Resize(0);
                        trace.ActualAveragedTrace.Resize(0);
                        trace.ValidNumberOfPoints = 0;
                    }
                }
                else
                {
                    // On disable, the buffers keep their size but the resume points are reset. The
                    // working range list and the results are cleared, so a later execution fails
                    // to find a range until SetupTask rebuilds the list.
                    foreach (DictionaryEntry entry in m_TraceHolderTable)
                    {
                        TraceHolder trace = (TraceHolder)entry.Value;
                        trace.ValidNumberOfPoints = 0;
                    }
                    foreach (DictionaryEntry entry in m_Trace2HolderTable)
                    {
                        TraceHolder trace = (TraceHolder)entry.Value;
                        trace.ValidNumberOfPoints = 0;
                    }

                    m_RangeParametersTable.Clear();
                    m_RangeResultsTable.Clear();
                }
            }
        }
        #endregion 


        #region Public Properties: Local Variables
        /// <summary>
        /// Position in the working range list (not the range number) of the range that the next
        /// execution acquires and post-processes. ExecuteAcquisition, OnNewDataReady and
        /// DoPostProcess all index m_RangeParametersTable with it, so it must stay below that
        /// list's Count while an acquisition is in progress.
        /// </summary>
        public int IndexToExecute
        {
            get { return m_indexToExecute; }
            set { m_indexToExecute = value; }
        }
        /// <summary>
        /// Number of sweeps accumulated so far, set by the caller. AverageTrace restarts its sums
        /// when this is 1, and switches to exponential weighting once it exceeds the averaging
        /// number.
        /// </summary>
        public int AverageCount
        {
            get { return m_averageCount; }
            set { m_averageCount = value; }
        }
        /// <summary>
        /// Passed unchanged to every range's engine in DoPostProcess.
        /// </summary>
        public double LimitOffset
        {
            get { return m_limitOffset; }
            set { m_limitOffset = value; }
        }
        /// <summary>
        /// Returns the object stored at construction, which SetAcquisitionParameters copies into
        /// the sweep engine for each range.
        /// </summary>
        public IAmpcorHandler AmpcorHandler
        {
            get { return (IAmpcorHandler)m_Variables["AmpcorHandler"].Value; }
        }
        public IMPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get { return (IMPAdapterAmpcorHandler)m_Variables["MPAdapterAmpcorHandler"].Value; }
        }
        #endregion

        #region Public Properties: Variables
        /// <summary>
        /// The properties below read and write the variable store directly. The data-source,
        /// trigger, averaging and reference-level values only reach the acquisition after
        /// CopyParameters copies them at setup, while gate and sweep settings are read live each
        /// time the handlers are configured.
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public string PhysicsSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.LocationType PhysicsLocationType
        {
            get { return (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.SimulationType PhysicsSimulationType
        {
            get { return (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public string PhysicsServiceLocation
        {
            get { return (string)m_Variables["PhysicsServerLocation"].Value; }
            set { m_Variables["PhysicsServerLocation"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public Guid ResourceLock
        {
            get { return (Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double ReferenceLevel
        {
            get { return (double)m_Variables["ReferenceLevel"].Value; }
            set { m_Variables["ReferenceLevel"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double ScalePerDiv
        {
            get { return (double)m_Variables["ScalePerDiv"].Value; }
            set { m_Variables["ScalePerDiv"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public bool SignalIdActive
        {
            get { return (bool)m_Variables["SignalIdActive"].Value; }
            set { m_Variables["SignalIdActive"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public ImageProtectMode ImageProtect
        {
            get { return (ImageProtectMode)m_Variables["ImageProtect"].Value; }
            set { m_Variables["ImageProtect"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public TraceType[] ActiveTraceTypes
        {
            get { return (TraceType[])m_Variables["ActiveTraceType"].Value; }
            set { m_Variables["ActiveTraceType"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public bool NoiseCorrections
        {
            get { return (bool)m_Variables["Noise Corrections"].Value; }
            set { m_Variables["Noise Corrections"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public bool NoiseCorrectionsAdaptive
        {
            get { return (bool)m_Variables["NoiseCorrectionsAdaptive"].Value; }
            set { m_Variables["NoiseCorrectionsAdaptive"].Value = value; }
        }
        /// <summary>
        /// One helper per range number from 0 to c_NumberOfRanges, created in Initialize;
        /// ExecuteAcquisition updates a helper's correction trace and AverageTrace applies it.
        /// </summary>
        [Category("Spurious Emission Parameters")]
        protected NoiseCorrectionsHelper[] NoiseCorrectionsHelper
        {
            get { return _noiseCorrectionsHelper; }
        }

        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.PreAmpMode InternalPreAmp
        {
            get { return (PhysicsEnums.PreAmpMode)m_Variables["PreAmpMode"].Value; }
            set { m_Variables["PreAmpMode"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.TriggerSource TriggerSource
        {
            get { return (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value; }
            set { m_Variables["TriggerSource"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double TriggerLevel
        {
            get { return (double)m_Variables["TriggerLevel"].Value; }
            set { m_Variables["TriggerLevel"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.TriggerSlope TriggerSlope
        {
            get { return (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value; }
            set { m_Variables["TriggerSlope"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double TriggerDelay
        {
            get { return (double)m_Variables["TriggerDelay"].Value; }
            set { m_Variables["TriggerDelay"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public bool TriggerDelayMode
        {
            get { return (bool)m_Variables["TriggerDelayState"].Value; }
            set { m_Variables["TriggerDelayState"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double AutoTriggerTime
        {
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set { m_Variables["AutoTriggerTime"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public bool AutoTriggerMode
        {
            get { return (bool)m_Variables["AutoTrigger"].Value; }
            set { m_Variables["AutoTrigger"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double TriggerHoldoff
        {
            get { return (double)m_Variables["TriggerHoldoff"].Value; }
            set { m_Variables["TriggerHoldoff"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public bool TriggerHoldoffMode
        {
            get { return (bool)m_Variables["TriggerHoldoffMode"].Value; }
            set { m_Variables["TriggerHoldoffMode"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double FrameTrigPeriod
        {
            get { return (double)m_Variables["FrameTriggerPeriod"].Value; }
            set { m_Variables["FrameTriggerPeriod"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double FrameTrigOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public RfBurstTriggerLevelType RFBurstTriggerLevelType
        {
            get { return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value; }
            set { m_Variables["RfBurstTriggerLevelType"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public RfBurstTriggerBandwidth RFBurstTriggerBandwidth
        {
            get { return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value; }
            set { m_Variables["RfBurstTriggerBandwidth"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.PeriodTrigSyncSource FrameTrigSync
        {
            get { return (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public bool NeedZeroSpanTrace
        {
            get { return (bool)m_Variables["NeedZeroSpanTrace"].Value; }
            set { m_Variables["NeedZeroSpanTrace"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double ZeroSpanSweepTime
        {
            get { return (double)m_Variables["ZeroSpanSweepTime"].Value; }
            set { m_Variables["ZeroSpanSweepTime"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double ZeroSpanStartTime
        {
            get { return (double)m_Variables["ZeroSpanStartTime"].Value; }
            set { m_Variables["ZeroSpanStartTime"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public bool GateState
        {
            get { return (bool)m_Variables["GateState"].Value; }
            set { m_Variables["GateState"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.GateMethod GateMethod
        {
            get { return (PhysicsEnums.GateMethod)m_Variables["GateMethod"].Value; }
            set { m_Variables["GateMethod"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.GateSource GateSource
        {
            get { return (PhysicsEnums.GateSource)m_Variables["GateSource"].Value; }
            set { m_Variables["GateSource"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.GateControl GateControl
        {
            get { return (PhysicsEnums.GateControl)m_Variables["GateControl"].Value; }
            set { m_Variables["GateControl"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.GatePolarity GatePolarity
        {
            get { return (PhysicsEnums.GatePolarity)m_Variables["GatePolarity"].Value; }
            set { m_Variables["GatePolarity"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double GateDelay
        {
            get { return (double)m_Variables["GateDelay"].Value; }
            set { m_Variables["GateDelay"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double GateLength
        {
            get { return (double)m_Variables["GateDuration"].Value; }
            set { m_Variables["GateDuration"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double GateLevel
        {
            get { return (double)m_Variables["GateLevel"].Value; }
            set { m_Variables["GateLevel"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double GateHoldoff
        {
            get { return (double)m_Variables["GateHoldoff"].Value; }
            set { m_Variables["GateHoldoff"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public bool GateHoldoffAuto
        {
            get { return (bool)m_Variables["GateHoldoffAuto"].Value; }
            set { m_Variables["GateHoldoffAuto"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double FrameTrigSyncHoldoff
        {
            get { return (double)m_Variables["FrameTrigSyncGlichMaskLo"].Value; }
            set { m_Variables["FrameTrigSyncGlichMaskLo"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.PhysicsGateDelayCompensation GateDelayCompensation
        {
            get { return (PhysicsEnums.PhysicsGateDelayCompensation)m_Variables["GateDelayCompensation"].Value; }
            set { m_Variables["GateDelayCompensation"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double CenterFrequency
        {
            get { return (double)m_Variables["CenterFrequency"].Value; }
            set { m_Variables["CenterFrequency"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double MechanicalAttenuation
        {
            get { return (double)m_Variables["MechAttenuation"].Value; }
            set { m_Variables["MechAttenuation"].Value = value; }
        }
        [Category("Spurious Emission Parameters")]
        public double ElectricalAttenuation
        {
            get { return (double)m_Variables["ElecAttenuation"].Value; }
            set { m_Variables["ElecAttenuation"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public bool ElectricalAttenuationBypass
        {
            get { return (bool)m_Variables["ElecAttBypass"].Value; }
            set { m_Variables["ElecAttBypass"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public double SecondInputAttenuation
        {
            get { return (double)m_Variables["SecondInputAttenuation"].Value; }
            set { m_Variables["SecondInputAttenuation"].Value = value; }
        }

        /// <summary>
        /// The getter goes through SafeGetValue while the setter writes directly; the same object
        /// is handed to the zero-span and sync handlers when they are set up.
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public IRFInputPowerRange RFInputPowerRange
        {
            get { return m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange"); }
            set { m_Variables["RFInputPowerRange"].Value = value; }
        }

        #region PreSelectorOffset

        [Category("Spurious Emission Parameters")]
        public double PreSelectorOffset
        {
            get { return (double)m_Variables["PreSelectorOffset"].Value; }
            set { m_Variables["PreSelectorOffset"].Value = value; }
        }
        #endregion

        /// <summary>
        /// Read live by all three handler setups, so a change applies at the next handler setup
        /// without a new CopyParameters.
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public bool UsePreselector
        {
            get { return (bool)m_Variables["UsePreSelector"].Value; }
            set
            {
                m_Variables["UsePreSelector"].Value = value;
            }
        }

        #region LowBandSwitchBypass

        [Category("Spurious Emission Parameters")]
        public bool LowBandSwitchBypass
        {
            set { m_Variables["LowBandSwitchBypass"].Value = value; }
            get { return (bool)m_Variables["LowBandSwitchBypass"].Value; }
        }
        #endregion

        #region SweepTimeAutoRule

        [Category("Spurious Emission Parameters")]
        public PhysicsEnums.SweepTimeAutoRule SweepTimeAutoRule
        {
            get { return (PhysicsEnums.SweepTimeAutoRule)m_Variables["SweepTimeAutoRule"].Value; }
            set { m_Variables["SweepTimeAutoRule"].Value = value; }
        }
        #endregion

        #region SweepModeAuto

        [Category("Spurious Emission Parameters")]
        public bool SweepModeAuto
        {
            get { return (bool)m_Variables["SweepModeAuto"].Value; }
            set { m_Variables["SweepModeAuto"].Value = value; }
        }
        #endregion

        /// <summary>
        /// Sets the point count for both the zero-span and the sync acquisitions.
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public int GateViewSweepPoints
        {
            set { m_Variables["GateViewSweepPoints"].Value = value; }
            get { return (int)m_Variables["GateViewSweepPoints"].Value; }
        }

        public double GateViewRbw
        {
            set { m_Variables["GateViewRbw"].Value = value; }
            get { return (double)m_Variables["GateViewRbw"].Value; }
        }

        /// <summary>
        /// The store holds a string, and this property maps the enum in and out. FlatTop is stored
        /// as "Flattop", and every other value, including ones not listed, is stored as "Gaussian".
        /// </summary>
        public PhysicsEnums.RBWType GateViewRbwFilterType
        {
            set
            {
                switch (value)
                {
                    case PhysicsEnums.RBWType.FlatTop:
                        m_Variables["GateViewRbwFilterType"].Value = "Flattop";
                        break;
                    case PhysicsEnums.RBWType.Gaussian:
                    default:
                        m_Variables["GateViewRbwFilterType"].Value = "Gaussian";
                        break;
                }
            }
            // Parsing ignores case, so the stored "Flattop" comes back as RBWType.FlatTop; if a
            // string outside the enum were written to the store directly, Enum.Parse would throw
            // here.
            get { return (PhysicsEnums.RBWType)Enum.Parse(typeof(PhysicsEnums.RBWType), (string)m_Variables["GateViewRbwFilterType"].Value, true); }
        }

        #region AverageSettings
        /// <summary>
        /// Get/Set the average mode
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public bool AverageState
        {
            // AverageTrace reads the snapshot field m_averageState copied at setup, while
            // noise-correction updates in ExecuteAcquisition read this live value.
            get { return (bool)m_Variables["AverageState"].Value; }
            set { m_Variables["AverageState"].Value = value; }
        }
        /// <summary>
        /// Get/Set the number of averages
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public int AverageNumber
        {
            // Used as the divisor in exponential averaging and compared with AverageCount to
            // decide when exponential mode starts.
            get { return (int)m_Variables["AverageNumber"].Value; }
            set { m_Variables["AverageNumber"].Value = value; }
        }

        /// <summary>
        /// Get/Set the way that the average is calculated once the number of averaged has been reached
        /// (e.g. repeat,exponential).
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public AverageModeSelection AverageMode
        {
            get { return (AverageModeSelection)m_Variables["AverageMode"].Value; }
            set { m_Variables["AverageMode"].Value = value; }
        }
        /// <summary>
        /// Get/Set the averge type for every sweep. AvgrRms,AvgVideo,MaxHold
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public TraceAverageType TraceAvgType
        {
            // Selects the per-point combination in AverageTrace; ConvertToAverageType maps it for
            // the noise-correction helper.
            get { return (TraceAverageType)m_Variables["TraceAverageType"].Value; }
            set { m_Variables["TraceAverageType"].Value = value; }
        }
        #endregion


        #region Limit Check

        /// <summary>
        /// Get/Set limit check test for all the ranges  
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public bool LimitTest
        {
            // Copied into m_limitTest at setup and passed to every range's engine.
            get { return (bool)m_Variables["LimitTest"].Value; }
            set { m_Variables["LimitTest"].Value = value; }
        }

        #endregion

        #region suppress regions

        [Category("Spurious Emission Parameters")]
        public bool SuppressRegionsState
        {
            // When true, AverageTrace writes negative infinity into the acquired points that fall
            // inside any suppress region before averaging.
            get { return (bool) m_Variables["SuppressRegionsState"].Value; }
            set { m_Variables["SuppressRegionsState"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public List<double[]> SuppressRegions
        {
            get { return (List<double[]>)m_Variables["SuppressRegions"].Value; }
            set { m_Variables["SuppressRegions"].Value = value; }
        }

        #endregion
        /// <summary>
        /// Get/Set the spurious emission measurement parameters array table
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public ArrayList RangeParametersArray
        {
            // Holds the caller's list of RangeParameters; CopyParameters deep-copies it at each
            // setup, so later edits to this list take effect only at the next setup.
            get { return (ArrayList)m_Variables["RangeParametersArray"].Value; }
            set { m_Variables["RangeParametersArray"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public double AmplitudeAdjustment
        {
            get { return (double)m_Variables["AmplitudeAdjustment"].Value; }
            set { m_Variables["AmplitudeAdjustment"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public bool BandLimitExtension
        {
            get { return (bool)m_Variables["BandLimitExtension"].Value; }
            set { m_Variables["BandLimitExtension"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public double MinStartFrequency
        {
            get { return (double)m_Variables["MinStartFrequency"].Value; }
            set { m_Variables["MinStartFrequency"].Value = value; }
        }

        [Category("Spurious Emission Parameters")]
        public double MaxStopFrequency
        {
            get { return (double)m_Variables["MaxStopFrequency"].Value; }
            set { m_Variables["MaxStopFrequency"].Value = value; }
        }

        /// <summary>
        /// Set by DoPostProcess to the merged holder's summed buffer, so readers see the same
        /// buffer that later ranges keep adding into.
        /// </summary>
        [Category("Spurious Emission Parameters")]
        public ArraySegmentEx<float> MergedTrace
        {
            get { return (ArraySegmentEx<float>)m_Variables["MergedTrace"].Value; }
            set { m_Variables["MergedTrace"].Value = value; }
        }
        #endregion

        #region Public properties Results
        /// <summary>
        /// Get the SyncTrace of the measurement
        /// </summary>
        [Category("Spurious Emission Results")]
        public ArraySegmentEx<double> SyncTrace
        {
            // Filled from the sync handler's data in DoSyncTraceProcess; it stays null until a
            // sync acquisition has completed.
            get { return (ArraySegmentEx<double>)m_Variables["SyncTrace"].Value; }
        }

        /// <summary>
        /// Get the ZeroSpanTrace of the measurement
        /// </summary>
        [Category("Spurious Emission Results")]
        public ArraySegmentEx<double> ZeroSpanTrace
        {
            get { return (ArraySegmentEx<double>)m_Variables["ZeroSpanTrace"].Value; }
        }

        /// <summary>
        /// Get the SpuriousEmission range results of the measurement
        /// </summary>
        [Category("Spurious Emission Results")]
        public Hashtable RangeResultsTable
        {
            // Keyed by range number; ExecuteAcquisition creates an entry when none exists and
            // fills it, and DoPostProcess completes it.
            get { return (Hashtable)m_Variables["RangeResultsTable"].Value; }
            set { m_Variables["RangeResultsTable"].Value = value; }
        }

        /// <summary>
        /// Get the StatusBits 
        /// </summary>
        [Category("Spurious Emission Results")]
        public Hashtable StatusBits
        {
            // Replaced with the main handler's status bits on every partial and completed sweep.
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
        }
        #endregion

        #region Private helper properties
        /// <summary>
        /// True only when gating or a zero-span trace is requested, the gate source is Period and
        /// the frame trigger is synchronised to RF burst. When true, ExecuteTask acquires the sync
        /// trace before the first range, and the main and zero-span sweeps run with frame sync set
        /// to None.
        /// </summary>
        protected bool NeedSyncTrace
        {
            get
            {
                if ((GateState || NeedZeroSpanTrace) &&
                    GateSource == PhysicsEnums.GateSource.Period &&
                    FrameTrigSync == PhysicsEnums.PeriodTrigSyncSource.RFBurst)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// The setter ignores null and only raises a debug assertion, so the previous database
        /// stays in use. Handlers copy the reference at Initialize, so a database set afterwards
        /// reaches only the later LO-sweep checks made through this property.
        /// </summary>
        public virtual Hashtable PlatformDatabase
        {
            get
            {
                return (Hashtable)(m_Variables["PlatformDatabase"].Value);
            }
            set
            {
                if (value != null)
                {
                    m_Variables["PlatformDatabase"].Value = value;
                }
                else
                {
                    AssertUtil.DebugAssert("SpuriousEmission.PlatformDatabase", false,
                        "Given PlatformDatabase is invalid(null).");
                }
            }
        }

        #endregion

        #region Public method


        #region Initialize
        /// <summary>
        /// Creates the three sweep handlers: the sync and zero-span handlers here and the main
        /// range handler through CreateSaSweepAcqHandler. It must run before Enabled, SetupTask or
        /// AbortTask, because those methods use the handlers without null checks.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Initialize()", "Spurious Emission");

            // These delegates must exist before CreateSaSweepAcqHandler runs, because that method
            // subscribes them to the new handler; subscribing a null delegate would leave the
            // handler with no callback.
            m_AcqNewDataEventHandler = EventHandlerFactory.Create(
                new EventHandler(OnNewDataReady), true);
            m_AcqCompletedEventHandler = EventHandlerFactory.Create(
                new EventHandler(OnAcqCompleted), true);

            // Initialize the SyncTrace AcqHandler
            m_syncTraceAcqHandler =
                new SASweepAcqHandler(PhysicsServiceLocation, 40001, PhysicsEnums.DataFormatSwept.Double, false);
            // The handler allocates its buffers through the parent observer chain, so its memory
            // follows the same allocation cycle as this measurement.
            m_syncTraceAcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_syncTraceAcqHandler.UseArraySegmentEx = true;
            m_syncTraceAcqHandler.PlatformDatabase = this.PlatformDatabase;
            m_syncTraceAcqCompletedEventHandler = EventHandlerFactory.Create(
                new EventHandler(OnSyncTraceReady), true);
            m_syncTraceAcqHandler.Completed += m_syncTraceAcqCompletedEventHandler;
            // Set to NoCopy because system values are copied once into m_ioSettings by
            // SetPhysicsIOParams and then replicated into each handler.
            m_syncTraceAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NoCopy;
            m_syncTraceAcqHandler.SAInputOutputs.DebugName = "SpurEmSync";
            // Applies the current settings once, then adds the handler to the replicate list so
            // that ApplySAInputOutputSettings keeps it in step later.
            m_ioSettings.ApplySettings(m_syncTraceAcqHandler.SAInputOutputs);
            m_ioSettings.AddToReplicateList(m_syncTraceAcqHandler.SAInputOutputs);
            m_syncTraceAcqHandler.SweepEngine.AlwaysReallocOnResize = false;

            // Initialise the ZeroSpan Troubleshooting AcqHandler
            m_zeroSpanAcqHandler =
            new SASweepAcqHandler(PhysicsServiceLocation, 40001, PhysicsEnums.DataFormatSwept.Double, false);
            // The zero-span handler is not allowed to use FFT, unlike the main handler, which
            // CreateSaSweepAcqHandler builds with SweepAllowFft true.
            m_zeroSpanAcqHandler.SweepAllowFft = false;
            m_zeroSpanAcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_zeroSpanAcqHandler.UseArraySegmentEx = true;
            m_zeroSpanAcqHandler.PlatformDatabase = this.PlatformDatabase;
            m_zeroSpanAcqCompletedEventHandler = EventHandlerFactory.Create(
                new EventHandler(OnZeroSpanTraceReady), true);
            m_zeroSpanAcqHandler.Completed += m_zeroSpanAcqCompletedEventHandler;
            m_zeroSpanAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NoCopy;
            m_zeroSpanAcqHandler.SAInputOutputs.DebugName = "SpurEmZSpan";
            m_ioSettings.ApplySettings(m_zeroSpanAcqHandler.SAInputOutputs);
            m_ioSettings.AddToReplicateList(m_zeroSpanAcqHandler.SAInputOutputs);
            m_zeroSpanAcqHandler.SweepEngine.AlwaysReallocOnResize = false;

            // Initialize the SpurEm Sweep AcqHandler
            m_spurAcqHandler = CreateSaSweepAcqHandler();

            InitializeNoiseCorrectionsHelper();
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting Initialize()", "Spurious Emission");
        }

        /// <summary>
        /// Fills indices 0 through c_NumberOfRanges inclusive, which is 21 helpers and exactly the
        /// array's length of c_NumberOfRanges + 1.
        /// </summary>
        private void InitializeNoiseCorrectionsHelper()
        {
            for (int i = 0; i <= c_NumberOfRanges; i++)
            {
                _noiseCorrectionsHelper[i] = new NoiseCorrectionsHelper(ArrayManagerObserver);
            }
        }
        #endregion

        #region AbortTask
        /// <summary>
        /// Runs the base abort first, then stops the main sweep, every engine, and the sync and
        /// zero-span handlers. The main handler has no null check, so this requires Initialize to
        /// have run.
        /// </summary>
        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering AbortTask()", "Spurious Emission");
            base.AbortTask();
            m_spurAcqHandler.Abort();
            foreach (DictionaryEntry entry in m_SpuriousEmissionEnginesTable)
            {
                ((SpuriousEmissionEngine)(entry.Value)).Abort();
            }
            if (m_syncTraceAcqHandler != null) m_syncTraceAcqHandler.Abort();
            if (m_zeroSpanAcqHandler != null) m_zeroSpanAcqHandler.Abort();
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting AbortTask()", "Spurious Emission");

        }
        #endregion
        #region PrepareResources
        public override void PrepareResources()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
        #region ReleaseResources
        public override void ReleaseResources()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
		#region SetupTask
		/// <summary>
		/// Order matters: input/output settings are applied, settings are snapshotted, the optional
		/// sync and zero-span handlers are configured, and then each range gets its engine and
		/// zeroed trace buffers. Range data is not acquired here; ExecuteTask does that one range
		/// at a time.
		/// </summary>
		protected override void SetupTask()
		{
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering SetupTask()", "Spurious Emission");
 			// Pushes system and input/output settings into all replicated handlers before any
 			// handler is configured for this run.
 			SetPhysicsIOParams();
            // Rebuilds m_RangeParametersTable with fresh copies and computed LO modes; the loop
            // below and every later execution read that working list.
            CopyParameters();

            if (NeedSyncTrace)
                SetupSyncTraceAcqHandler();

            if (NeedZeroSpanTrace)
                SetupZeroSpanAcqHandler();

            // Results from a previous run are removed, so each entry is created again by
            // ExecuteAcquisition for the ranges of this run.
            m_RangeResultsTable.Clear();
            for (int i = 0; i < m_RangeParametersTable.Count; i++)
            {
                RangeParameters rangeParameters = (RangeParameters)m_RangeParametersTable[i];
                int rangeNumber = rangeParameters.RangeNumber;
                SpuriousEmissionEngine engine =
                    (SpuriousEmissionEngine)m_SpuriousEmissionEnginesTable[rangeNumber];
                TraceHolder trace = (TraceHolder)m_TraceHolderTable[rangeNumber];
                TraceHolder trace2 = (TraceHolder)m_Trace2HolderTable[rangeNumber];

                // Engines and trace holders are created on first use and kept by range number
                // across setups, so a range number used again reuses its objects and their
                // allocations.
                if (engine == null)
                {
                    engine = new SpuriousEmissionEngine();
                    engine.AddParentArrayManagerObserver(ArrayManagerObserver);
                    m_SpuriousEmissionEnginesTable.Add(rangeNumber, engine);
                }

                if (trace == null)
                {
                    trace = new TraceHolder(m_arrManObserver, RANGE_TRACE_MAX_LENGTH);
                    m_TraceHolderTable.Add(rangeNumber, trace);
                }
                // Buffers are sized to this run's point count for the range, within the
                // RANGE_TRACE_MAX_LENGTH capacity allocated by the holder.
                trace.SummedTrace.Resize(rangeParameters.Points);
                trace.AveragedTraceBuffer.Resize(rangeParameters.Points);
                trace.ActualAveragedTrace.Resize(rangeParameters.Points);
                trace.ValidNumberOfPoints = 0;

                if (trace2 == null)
                {
                    trace2 = new TraceHolder(m_arrManObserver, RANGE_TRACE_MAX_LENGTH);
                    m_Trace2HolderTable.Add(rangeNumber, trace2);
                }
                trace2.SummedTrace.Resize(rangeParameters.Points);
                trace2.AveragedTraceBuffer.Resize(rangeParameters.Points);
                trace2.ActualAveragedTrace.Resize(rangeParameters.Points);
                trace2.ValidNumberOfPoints = 0;
                // Every buffer is filled with float.MinValue, so points not yet acquired read as
                // the lowest possible level and max-hold comparisons start below any real
                // measurement.
                for (int j = 0; j < rangeParameters.Points; j++)
                {
                    trace.SummedTrace[j] = float.MinValue;
                    trace.AveragedTraceBuffer[j] = float.MinValue;
                    trace.ActualAveragedTrace[j] = float.MinValue;
                    trace2.SummedTrace[j] = float.MinValue;
                    trace2.AveragedTraceBuffer[j] = float.MinValue;
                    trace2.ActualAveragedTrace[j] = float.MinValue;
                }

                // The merged holder is created once with the full merged length, and all of its
                // points are marked valid.
                if (m_MergedTraceHolder == null)
                {
                    m_MergedTraceHolder = new TraceHolder(m_arrManObserver, MERGED_TRACE_LENGTH);
                    m_MergedTraceHolder.SummedTrace.Resize(MERGED_TRACE_LENGTH);
                    m_MergedTraceHolder.AveragedTraceBuffer.Resize(MERGED_TRACE_LENGTH);
                    m_MergedTraceHolder.ActualAveragedTrace.Resize(MERGED_TRACE_LENGTH);
                    m_MergedTraceHolder.ValidNumberOfPoints = MERGED_TRACE_LENGTH;
                }
                // The merged trace is reset to float.MinValue, so the values merged in during this
                // run start from the lowest level. If the range list is empty the loop body never
                // runs and the merged holder is neither created nor reset.
                for (int j = 0; j < m_MergedTraceHolder.SummedTrace.Length; j++)
                {
                    m_MergedTraceHolder.SummedTrace[j] = float.MinValue;
                }
                engine.Setup();

            }
            // Marks the input/output settings as applied for this setup.
            m_ioSettings.Dirty = false;
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exitig SetupTask()", "Spurious Emission");
        }

        /// <summary>
        /// Configures a zero-span (Span 0) peak-detected acquisition at CenterFrequency, triggered
        /// from the gate source, level and polarity. Its sweep time, point count and resolution
        /// bandwidth come from the zero-span and gate-view settings, and gating is off on this
        /// acquisition itself.
        /// </summary>
        protected void SetupZeroSpanAcqHandler()
        {
            m_zeroSpanAcqHandler.DataAmount = GateViewSweepPoints;
            m_zeroSpanAcqHandler.SweepTime = ZeroSpanSweepTime;
            m_zeroSpanAcqHandler.CenterFrequency = CenterFrequency;
            m_zeroSpanAcqHandler.Span = 0;
            m_zeroSpanAcqHandler.LowBandSwitchBypass = this.LowBandSwitchBypass;
            m_zeroSpanAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            m_zeroSpanAcqHandler.MechAttenuation = MechanicalAttenuation;
            m_zeroSpanAcqHandler.ElecAttenuation = ElectricalAttenuation;
            m_zeroSpanAcqHandler.SecondInputAttenuation = SecondInputAttenuation;
            m_zeroSpanAcqHandler.RFInputPowerRange = this.RFInputPowerRange;
            m_zeroSpanAcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.Sensitivity;
            m_zeroSpanAcqHandler.TriggerType = ConvertGateSourceToTriggerType(GateSource);
            m_zeroSpanAcqHandler.TriggerLevel = GateLevel;
            m_zeroSpanAcqHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(GatePolarity);
            // The trigger delay is enabled only for a positive start time; with the default 0 it
            // stays off, while the delay value is still passed on.
            m_zeroSpanAcqHandler.TriggerDelayState = ZeroSpanStartTime > 0;
            m_zeroSpanAcqHandler.TriggerDelay = ZeroSpanStartTime;
            m_zeroSpanAcqHandler.TraceTimeUsesTriggerDelay = true;
            m_zeroSpanAcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
            m_zeroSpanAcqHandler.TriggerHoldoff = TriggerHoldoff;
            // Auto-trigger is forced on with a fixed time of 1, whatever the AutoTrigger settings
            // are, so this acquisition does not wait forever for a gate edge.
            m_zeroSpanAcqHandler.AutoTrigger=true;
            m_zeroSpanAcqHandler.AutoTriggerTime=1;
            m_zeroSpanAcqHandler.FrameTriggerPeriod = FrameTrigPeriod;
            // When a sync trace is used, this acquisition runs without frame sync; otherwise it
            // uses the configured FrameTrigSync.
            m_zeroSpanAcqHandler.FrameTriggerSync = NeedSyncTrace ? PhysicsEnums.PeriodTrigSyncSource.None : FrameTrigSync;
            m_zeroSpanAcqHandler.FrameTrigOffsetOnce = FrameTrigOffsetOnce;
            m_zeroSpanAcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
            m_zeroSpanAcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
            m_zeroSpanAcqHandler.GateState = false;
            m_zeroSpanAcqHandler.VideoBW = 5e7; // Set VideoBW to high value
            m_zeroSpanAcqHandler.ResolutionBW = (double)m_Variables["GateViewRbw"].Value;
            m_zeroSpanAcqHandler.ResolutionBWType = (string)m_Variables["GateViewRbwFilterType"].Value;
            m_zeroSpanAcqHandler.PreAmpMode = InternalPreAmp;
            // Copies the LO mode that the main handler had at setup time; PostProcess compares the
            // two again and sets this handler up again if they differ.
            m_zeroSpanAcqHandler.LoMode = m_spurAcqHandler.LoMode;
            m_zeroSpanAcqHandler.IfGainAuto = true;

            m_zeroSpanAcqHandler.IFMixACPFilter = false;
            m_zeroSpanAcqHandler.PreSelectorOffset = PreSelectorOffset;
            m_zeroSpanAcqHandler.UsePreSelector = this.UsePreselector;
            m_zeroSpanAcqHandler.SweepTimeAutoRule = SweepTimeAutoRule;
            m_zeroSpanAcqHandler.DataSourceSimulationType = this.PhysicsSimulationType;
            m_zeroSpanAcqHandler.DataSourceLocation = PhysicsSourceLocation;
            m_zeroSpanAcqHandler.DataSourceLocationType = PhysicsLocationType;
            m_zeroSpanAcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
            m_zeroSpanAcqHandler.NoiseCorrections = m_NoiseCorrections;
            // On platforms whose LO cannot sweep, the gate-view bandwidth and filter type are
            // overridden with the platform's maximum IF bandwidth and a flat-top filter.
            if (!PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                m_zeroSpanAcqHandler.ResolutionBW = PlatformDatabase.SafeGet<double>("MaxIFBW");
                m_zeroSpanAcqHandler.ResolutionBWType = "Flattop";
                m_zeroSpanAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            }

            m_zeroSpanAcqHandler.Setup();
        }

        /// <summary>
        /// Maps the trace averaging type to the noise-correction helper's average type: MaxHold to
        /// Maximum, AvgRms to Rms and AvgVideo to Log. Any other value throws, and the method is
        /// called only when noise correction runs.
        /// </summary>
        private AverageEnums.AverageType ConvertToAverageType(TraceAverageType traceAverageType)
        {
            switch (traceAverageType)
            {
                case TraceAverageType.MaxHold:
                    return AverageEnums.AverageType.Maximum;
                case TraceAverageType.AvgRms:
                    return AverageEnums.AverageType.Rms;
                case TraceAverageType.AvgVideo:
                    return AverageEnums.AverageType.Log;
                default:
                    throw new NotImplementedException();
            }
        }

		/// <summary>
		/// Configures the sync acquisition: the same zero-span, peak-detected setup as the
		/// zero-span trace, but always frame-triggered with frame sync on RF burst. It also adds
		/// the glitch mask, signal-ID, image-protect and active-trace settings that the zero-span
		/// setup does not set.
		/// </summary>
		protected void SetupSyncTraceAcqHandler()
		{
            m_syncTraceAcqHandler.DataAmount = GateViewSweepPoints;
            m_syncTraceAcqHandler.SweepTime = ZeroSpanSweepTime;
            m_syncTraceAcqHandler.CenterFrequency = CenterFrequency;
            m_syncTraceAcqHandler.Span = 0;
            m_syncTraceAcqHandler.LowBandSwitchBypass = this.LowBandSwitchBypass;
            m_syncTraceAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            m_syncTraceAcqHandler.MechAttenuation = MechanicalAttenuation;
            m_syncTraceAcqHandler.ElecAttenuation = ElectricalAttenuation;
            m_syncTraceAcqHandler.SecondInputAttenuation = SecondInputAttenuation;
            m_syncTraceAcqHandler.RFInputPowerRange = this.RFInputPowerRange;
            m_syncTraceAcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.Sensitivity;
            // Unlike the zero-span setup, the trigger type is fixed to Frame here instead of being
            // derived from GateSource.
            m_syncTraceAcqHandler.TriggerType = Types.TriggerSource.Frame;
            m_syncTraceAcqHandler.TriggerLevel = GateLevel;
            m_syncTraceAcqHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(GatePolarity);
            m_syncTraceAcqHandler.TriggerDelayState = ZeroSpanStartTime > 0;
            m_syncTraceAcqHandler.TriggerDelay = ZeroSpanStartTime;
            m_syncTraceAcqHandler.TraceTimeUsesTriggerDelay = true;
            m_syncTraceAcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
            m_syncTraceAcqHandler.TriggerHoldoff = TriggerHoldoff;
            m_syncTraceAcqHandler.AutoTrigger = true;
            m_syncTraceAcqHandler.AutoTriggerTime = 1;
            m_syncTraceAcqHandler.FrameTriggerPeriod = FrameTrigPeriod;
            m_syncTraceAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.RFBurst;
            m_syncTraceAcqHandler.FrameTrigOffsetOnce = FrameTrigOffsetOnce;
            m_syncTraceAcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
            m_syncTraceAcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
            m_syncTraceAcqHandler.GateState = false;
            m_syncTraceAcqHandler.VideoBW = 5e7; // Set VideoBW to high value
            m_syncTraceAcqHandler.ResolutionBW = (double)m_Variables["GateViewRbw"].Value;
            m_syncTraceAcqHandler.ResolutionBWType = (string)m_Variables["GateViewRbwFilterType"].Value;
            m_syncTraceAcqHandler.PreAmpMode = InternalPreAmp;
            m_syncTraceAcqHandler.LoMode = m_spurAcqHandler.LoMode;
            m_syncTraceAcqHandler.IfGainAuto = true;

            m_syncTraceAcqHandler.IFMixACPFilter = false;
            m_syncTraceAcqHandler.PreSelectorOffset = PreSelectorOffset;

            m_syncTraceAcqHandler.UsePreSelector = this.UsePreselector;
            m_syncTraceAcqHandler.SweepTimeAutoRule = this.SweepTimeAutoRule;
            // The high glitch mask is always 0; only the low mask follows FrameTrigSyncHoldoff.
            m_syncTraceAcqHandler.FrameTriggerSyncGlichMaskHi = 0;
            m_syncTraceAcqHandler.FrameTriggerSyncGlichMaskLo = FrameTrigSyncHoldoff;
            m_syncTraceAcqHandler.DataSourceSimulationType = this.PhysicsSimulationType;
            m_syncTraceAcqHandler.DataSourceLocation = PhysicsSourceLocation;
            m_syncTraceAcqHandler.DataSourceLocationType = PhysicsLocationType;
            m_syncTraceAcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
            m_syncTraceAcqHandler.NoiseCorrections = m_NoiseCorrections;
            m_syncTraceAcqHandler.SignalIdActive = SignalIdActive;
            m_syncTraceAcqHandler.ImageProtect = ImageProtect;
            m_syncTraceAcqHandler.ActiveTraceTypes = ActiveTraceTypes;


            if (!PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                m_syncTraceAcqHandler.ResolutionBW = PlatformDatabase.SafeGet<double>("MaxIFBW");
                m_syncTraceAcqHandler.ResolutionBWType = "Flattop";
                m_syncTraceAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            }
            
            m_syncTraceAcqHandler.Setup();
		}

        /// <summary>
        /// Builds the single sweep handler shared by all ranges. SetAcquisitionParameters
        /// reconfigures it for each range before every sweep, and its NewData and Completed events
        /// drive OnNewDataReady and OnAcqCompleted.
        /// </summary>
        SASweepAcqHandler CreateSaSweepAcqHandler()
        {
            SASweepAcqHandler saSweepAcqHandler =
                new SASweepAcqHandler(PhysicsServiceLocation, 40001, PhysicsEnums.DataFormatSwept.Double, false);

            saSweepAcqHandler.SweepAllowFft = true;
            saSweepAcqHandler.SweepModeAuto = SweepModeAuto;
            saSweepAcqHandler.SweepFftConfigType = Agilent.SA.Types.FftConfigType.Auto;
            saSweepAcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            saSweepAcqHandler.UseArraySegmentEx = true;
            saSweepAcqHandler.PlatformDatabase = PlatformDatabase;
            // These subscriptions use the delegates created at the start of Initialize, and
            // Dispose removes the same instances.
            saSweepAcqHandler.Newdata += this.m_AcqNewDataEventHandler;
            saSweepAcqHandler.Completed += this.m_AcqCompletedEventHandler;
            saSweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NoCopy;
            saSweepAcqHandler.SAInputOutputs.DebugName = "SpurEm-Sweep";
            m_ioSettings.ApplySettings(saSweepAcqHandler.SAInputOutputs);
            m_ioSettings.AddToReplicateList(saSweepAcqHandler.SAInputOutputs);
            saSweepAcqHandler.SweepEngine.AlwaysReallocOnResize = false;

            return saSweepAcqHandler;
        }


        /// <summary>
        /// Pushes one range's settings and the measurement-wide snapshot into the sweep handler,
        /// then calls Setup. Assignments that are later overridden depend on their order: frame
        /// sync is reset when a sync trace is used, and FFT mode is forced on platforms where the
        /// LO cannot sweep.
        /// </summary>
        protected void SetAcquisitionParameters(RangeParameters rangeParameters, ISASweepAcqHandler saSweepAcqHandler)
        {
            // A range can read from its own data-source file; otherwise it uses the source
            // location copied at setup.
            if (rangeParameters.UserDataSourceFile)

            {
                saSweepAcqHandler.DataSourceLocation = rangeParameters.UserDataSourceFileName;
            }
            else
            {
                saSweepAcqHandler.DataSourceLocation = m_PhysicsSourceLocation;
            }
            saSweepAcqHandler.DataSourceLocationType = m_PhysicsLocationType;
            saSweepAcqHandler.DataSourceSimulationType = m_PhysicsSimulationType;
            saSweepAcqHandler.PreAmpMode = m_InternalPreAmp;
            saSweepAcqHandler.ResourceLock = m_ResourceLock;
            saSweepAcqHandler.ReferenceLevel = m_RefLevel;
            saSweepAcqHandler.ScalePerDiv = m_ScaleDiv;
            // The handler's own noise correction is always off here. When NoiseCorrections is on,
            // the range's helper applies the correction in AverageTrace instead.
            saSweepAcqHandler.NoiseCorrections = false;
            saSweepAcqHandler.NoiseCorrectionsAdaptive = m_noiseCorrectionsAdaptive;
            saSweepAcqHandler.SignalIdActive = SignalIdActive;
            saSweepAcqHandler.ImageProtect = ImageProtect;
            saSweepAcqHandler.ActiveTraceTypes = ActiveTraceTypes;


            // Center and span are derived from the range edges, for example 1.92e9 to 1.98e9 Hz
            // gives a span of 60e6 and a center of 1.95e9.
            double span = rangeParameters.StopFrequency - rangeParameters.StartFrequency;

            saSweepAcqHandler.CenterFrequency = rangeParameters.StartFrequency + span / 2;
            saSweepAcqHandler.Span = span;

            saSweepAcqHandler.ResolutionBW = rangeParameters.ResolutionBandwith;
            saSweepAcqHandler.VideoBW = rangeParameters.VideoBandwidth;

            // All three video-bandwidth and VBW-average-type slots receive the same range values.
            saSweepAcqHandler.VideoBW2 = rangeParameters.VideoBandwidth;
            saSweepAcqHandler.VideoBW3 = rangeParameters.VideoBandwidth;

            saSweepAcqHandler.VbwAvgTypeAuto = rangeParameters.VbwAvgTypeMode;
            saSweepAcqHandler.VbwAvgType = rangeParameters.VbwAvgType;
            saSweepAcqHandler.VbwAvgType2 = rangeParameters.VbwAvgType;
            saSweepAcqHandler.VbwAvgType3 = rangeParameters.VbwAvgType;

            // Only Gaussian and FlatTop set the filter string; any other value leaves the type
            // from the previous range in the handler.
            PhysicsEnums.RBWType filterType = rangeParameters.FilterType;
            switch (filterType)
            {
                case PhysicsEnums.RBWType.Gaussian:
                    saSweepAcqHandler.ResolutionBWType = "Gaussian";
                    break;
                case PhysicsEnums.RBWType.FlatTop:
                    saSweepAcqHandler.ResolutionBWType = "Flattop";
                    break;

            }

            saSweepAcqHandler.SweepTimeAutoRule = rangeParameters.AutoSweepTimeRule;
            saSweepAcqHandler.SweepTime = rangeParameters.SweepTime;
            saSweepAcqHandler.DataAmount = rangeParameters.Points;
            saSweepAcqHandler.LoMode = rangeParameters.LOMode;
            saSweepAcqHandler.SweepModeAutoRule = rangeParameters.SweepModeAutoRule;
            saSweepAcqHandler.SweepModeAuto = this.SweepModeAuto;
            // With automatic sweep mode off, the sweep is forced to Swept; the LO-sweep check
            // below can still force FFT afterwards.
            if (!this.SweepModeAuto)
            {
                saSweepAcqHandler.SweepMode = PhysicsEnums.SweepMode.Swept;
            }

            saSweepAcqHandler.FftWidth = rangeParameters.FftWidth;

            // A second detector set to Off means one trace, and any other value means two
            // simultaneous traces with the matching second detector mode.
            if (rangeParameters.Detector2 == DetectorSelection.Off)
            {
                saSweepAcqHandler.SimultaneousTraces = 1;
            }
            else
            {
                saSweepAcqHandler.SimultaneousTraces = 2;
                switch (rangeParameters.Detector2)
                {
                    case DetectorSelection.Off:
                        break;
                    case DetectorSelection.Normal:
                        saSweepAcqHandler.Detector2Mode = PhysicsEnums.DetectorMode.RosenFell;
                        break;
                    case DetectorSelection.Average:
                        saSweepAcqHandler.Detector2Mode = PhysicsEnums.DetectorMode.Average;
                        break;
                    case DetectorSelection.Peak:
                        saSweepAcqHandler.Detector2Mode = PhysicsEnums.DetectorMode.Peak;
                        break;
                    case DetectorSelection.Sample:
                        saSweepAcqHandler.Detector2Mode = PhysicsEnums.DetectorMode.Sample;
                        break;
                    case DetectorSelection.NegativePeak:
                        saSweepAcqHandler.Detector2Mode = PhysicsEnums.DetectorMode.NegativePeak;
                        break;
                }
            }
            // Normal maps to the RosenFell detector mode. Off leaves the detector mode the handler
            // already had, since the main handler is shared across ranges.
            switch (rangeParameters.Detector1)
            {
                case DetectorSelection.Normal:
                    saSweepAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.RosenFell;
                    break;
                case DetectorSelection.Average:
                    saSweepAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Average;
                    break;
                case DetectorSelection.Peak:
                    saSweepAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
                    break;
                case DetectorSelection.Sample:
                    saSweepAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Sample;
                    break;
                case DetectorSelection.NegativePeak:
                    saSweepAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.NegativePeak;
                    break;
                case DetectorSelection.Off:
                    break;
            }

            saSweepAcqHandler.IfGainAuto = rangeParameters.IfGainAuto;
            saSweepAcqHandler.IfHighGain = rangeParameters.IfGainHigh;
            saSweepAcqHandler.PreSelectorOffset = PreSelectorOffset;
            saSweepAcqHandler.UsePreSelector = this.UsePreselector;

            saSweepAcqHandler.LowBandSwitchBypass = this.LowBandSwitchBypass;
            saSweepAcqHandler.MechAttenuation = rangeParameters.MechAtten;
            saSweepAcqHandler.ElecAttenuation = rangeParameters.ElecAtten;
            saSweepAcqHandler.SecondInputAttenuation = rangeParameters.SecondInputAtten;
            saSweepAcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
            saSweepAcqHandler.RFInputPowerRange = rangeParameters.RFInputPowerRange;
            saSweepAcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.Sensitivity;

            // Uses the trigger source copied at setup. Period and Frame both map to a frame
            // trigger, and Pxi0 to Pxi7 select the backplane trigger with line numbers 0 to 7. A
            // source not listed leaves the previous trigger type.
            switch (m_TriggerSource)
            {
                case PhysicsEnums.TriggerSource.Free:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.FreeRun;
                    break;
                case PhysicsEnums.TriggerSource.Video:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.Video;
                    break;
                case PhysicsEnums.TriggerSource.Line:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.Line;
                    break;
                case PhysicsEnums.TriggerSource.ExtFront:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.ExtFront;
                    break;
                case PhysicsEnums.TriggerSource.ExtRear:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.ExtRear;
                    break;
                case PhysicsEnums.TriggerSource.RFBurst:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.RfBurst;
                    break;
                case PhysicsEnums.TriggerSource.Period:
                case PhysicsEnums.TriggerSource.Frame:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.Frame;
                    break;
                case PhysicsEnums.TriggerSource.LxiLanEvent:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.LxiLanEvent;
                    break;
                case PhysicsEnums.TriggerSource.LxiAlarm:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.LxiAlarm;
                    break;
                case PhysicsEnums.TriggerSource.TV:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.TV;
                    break;
                case PhysicsEnums.TriggerSource.Pxi0:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.PxiBackplane;
                    saSweepAcqHandler.PxiBackplaneTriggerLine = 0;
                    break;
                case PhysicsEnums.TriggerSource.Pxi1:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.PxiBackplane;
                    saSweepAcqHandler.PxiBackplaneTriggerLine = 1;
                    break;
                case PhysicsEnums.TriggerSource.Pxi2:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.PxiBackplane;
                    saSweepAcqHandler.PxiBackplaneTriggerLine = 2;
                    break;
                case PhysicsEnums.TriggerSource.Pxi3:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.PxiBackplane;
                    saSweepAcqHandler.PxiBackplaneTriggerLine = 3;
                    break;
                case PhysicsEnums.TriggerSource.Pxi4:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.PxiBackplane;
                    saSweepAcqHandler.PxiBackplaneTriggerLine = 4;
                    break;
                case PhysicsEnums.TriggerSource.Pxi5:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.PxiBackplane;
                    saSweepAcqHandler.PxiBackplaneTriggerLine = 5;
                    break;
                case PhysicsEnums.TriggerSource.Pxi6:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.PxiBackplane;
                    saSweepAcqHandler.PxiBackplaneTriggerLine = 6;
                    break;
                case PhysicsEnums.TriggerSource.Pxi7:
                    saSweepAcqHandler.TriggerType = Types.TriggerSource.PxiBackplane;
                    saSweepAcqHandler.PxiBackplaneTriggerLine = 7;
                    break;
            }
            saSweepAcqHandler.TriggerLevel = m_TriggerLevel;
            saSweepAcqHandler.TriggerSlope = m_TriggerSlope;
            saSweepAcqHandler.TriggerDelay = m_TriggerDelay;
            saSweepAcqHandler.TriggerDelayState = m_TriggerDelayMode;
            saSweepAcqHandler.FrameTriggerPeriod = FrameTrigPeriod;
            saSweepAcqHandler.FrameTrigOffsetOnce = FrameTrigOffsetOnce;
            saSweepAcqHandler.FrameTriggerSync = FrameTrigSync;
            saSweepAcqHandler.AutoTriggerTime = m_AutoTriggerTime;
            saSweepAcqHandler.AutoTrigger = m_AutoTriggerMode;
            saSweepAcqHandler.TriggerHoldoff = m_TriggerHoldoff;
            saSweepAcqHandler.TriggerHoldoffMode = m_TriggerHoldoffMode;
            saSweepAcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
            saSweepAcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
            saSweepAcqHandler.GateState = GateState;
            saSweepAcqHandler.GateMethod = GateMethod;
            saSweepAcqHandler.GateSource = GateSource;
            saSweepAcqHandler.GateControl = GateControl;
            saSweepAcqHandler.GatePolarity = GatePolarity;
            saSweepAcqHandler.GateDelay = GateDelay;
            saSweepAcqHandler.GateDuration = GateLength;
            saSweepAcqHandler.GateLevel = GateLevel;
            saSweepAcqHandler.GateHoldoff = GateHoldoff;
            saSweepAcqHandler.GateHoldoffAuto = GateHoldoffAuto;
            saSweepAcqHandler.GateDelayCompensation = ConvertedGateDelayCompensation(GateDelayCompensation);
            saSweepAcqHandler.BandLimitExtension = BandLimitExtension;

            // Must come after the FrameTriggerSync assignment above: with a sync trace the main
            // sweep runs unsynchronised, which overwrites the configured value.
            if (NeedSyncTrace)
                saSweepAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.None;

            // The stored correction state is copied into the sweep engine, then its center, span
            // and point count are reset to this range's values. These calls must follow the
            // assignments of CenterFrequency, Span and DataAmount above.
            AmpcorHandler.SetTo(saSweepAcqHandler.SweepEngine.AmpcorHandler);
            saSweepAcqHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(saSweepAcqHandler.CenterFrequency);
            saSweepAcqHandler.SweepEngine.AmpcorHandler.SetSpanAll(saSweepAcqHandler.Span);
            saSweepAcqHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(saSweepAcqHandler.DataAmount);

            // The same copy-and-resize step is repeated for the adapter amplitude corrections.
            MPAdapterAmpcorHandler.SetTo(saSweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler);
            saSweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetCenterFreqAll(saSweepAcqHandler.CenterFrequency);
            saSweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetSpanAll(saSweepAcqHandler.Span);
            saSweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetNumPointsAll(saSweepAcqHandler.DataAmount);

            saSweepAcqHandler.SweepEngine.Inputs.AllowChirpSweep = true;

            // On platforms whose LO cannot sweep, FFT mode is forced regardless of the sweep-mode
            // choice made above.
            if (!PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                saSweepAcqHandler.SweepAllowFft = true;
                saSweepAcqHandler.SweepMode = PhysicsEnums.SweepMode.FFT;
                saSweepAcqHandler.GateLengthFftForced = true;
            }

            // Setup comes last, so every value assigned above is in place when the handler applies
            // them.
            saSweepAcqHandler.Setup();

		}

		/// <summary>
		/// Maps the gate delay compensation to the acquisition type's equivalent; an unlisted value
		/// yields Off.
		/// </summary>
		private static Types.GateDelayCompensation
			ConvertedGateDelayCompensation(PhysicsEnums.PhysicsGateDelayCompensation gateDelayCompensation)
		{
			switch (gateDelayCompensation)
			{
				case PhysicsEnums.PhysicsGateDelayCompensation.Off:
					return Types.GateDelayCompensation.Off;
				case PhysicsEnums.PhysicsGateDelayCompensation.Settling:
					return Types.GateDelayCompensation.Settling;
				case PhysicsEnums.PhysicsGateDelayCompensation.GDelay:
					return Types.GateDelayCompensation.GDelay;
			}
			return Types.GateDelayCompensation.Off;
		}

        /// <summary>
        /// Maps a gate source to the trigger used by the zero-span acquisition: Period becomes
        /// Frame, RFBurst becomes RfBurst, and any unlisted source becomes FreeRun.
        /// </summary>
        private static Types.TriggerSource ConvertGateSourceToTriggerType(PhysicsEnums.GateSource gateSource)
        {
            switch (gateSource)
            {
                case PhysicsEnums.GateSource.ExtFront:
                    return Types.TriggerSource.ExtFront;
                case PhysicsEnums.GateSource.ExtRear:
                    return Types.TriggerSource.ExtRear;
                case PhysicsEnums.GateSource.Line:
                    return Types.TriggerSource.Line;
                case PhysicsEnums.GateSource.Period:
                    return Types.TriggerSource.Frame;
                case PhysicsEnums.GateSource.RFBurst:
                    return Types.TriggerSource.RfBurst;
                default:
                    return Types.TriggerSource.FreeRun;
            }
        }

        /// <summary>
        /// Positive gate polarity gives a positive slope and negative gives a negative slope; any
        /// other value falls back to a positive slope.
        /// </summary>
        private static PhysicsEnums.TriggerSlope ConvertGatePolarityToTriggerSlope(PhysicsEnums.GatePolarity gatePolarity)
        {
            switch (gatePolarity)
            {
                case PhysicsEnums.GatePolarity.Positive:
                    return PhysicsEnums.TriggerSlope.Positive;
                case PhysicsEnums.GatePolarity.Negative:
                    return PhysicsEnums.TriggerSlope.Negative;
                default:
                    return PhysicsEnums.TriggerSlope.Positive;
            }
        }

        /// <summary>
        /// Maps the frequency reference type to the oscillator setting; an unlisted value yields
        /// Internal.
        /// </summary>
        private static ReferenceOscillator
			ConvertedFrequencyReferenceType(PhysicsEnums.FrequencyReferenceType frequencyReferenceSource)
		{
			switch (frequencyReferenceSource)
			{
				case PhysicsEnums.FrequencyReferenceType.Internal:
					return ReferenceOscillator.Internal;
				case PhysicsEnums.FrequencyReferenceType.External:
					return ReferenceOscillator.External;
				case PhysicsEnums.FrequencyReferenceType.Pulse:
					return ReferenceOscillator.Pulse;
				case PhysicsEnums.FrequencyReferenceType.Sense:
					return ReferenceOscillator.Sense;
			}
			return ReferenceOscillator.Internal;
		}

        #endregion

        #region ExecuteTask
        /// <summary>
        /// For the first range when a sync trace is needed, only the sync acquisition is started,
        /// and its completion leads through SyncTraceProcess to the range acquisition. In every
        /// other case the range acquisition starts directly.
        /// </summary>
        protected override void ExecuteTask()
        {
            if (m_Aborted) return;
            if (m_indexToExecute == 0 && NeedSyncTrace)
            {
                // The main handler's LO mode can differ from the one the sync handler received at
                // setup, because SetAcquisitionParameters assigns each range's LO mode. The sync
                // handler is set up again only when the two differ, so unchanged runs skip the
                // extra Setup.
                if (m_syncTraceAcqHandler.LoMode != m_spurAcqHandler.LoMode)
                {
                    m_syncTraceAcqHandler.LoMode = m_spurAcqHandler.LoMode;
                    m_syncTraceAcqHandler.Setup();
                }
                m_syncTraceAcqHandler.Execute();
            }
            else
            ExecuteAcquisition();
        }


        /// <summary>
        /// Runs on the acquisition callback and only forwards the work to the engine thread by
        /// name, so the processing does not run inside the handler's event.
        /// </summary>
        private void OnSyncTraceReady(object sender, EventArgs e)
        {
            if (!m_Aborted)
                m_Thread.SignalEvent("SyncTraceReady");
        }

        /// <summary>
        /// Starts the range acquisition before publishing the sync trace, so the range sweep is
        /// already running while the sync trace result is stored and announced.
        /// </summary>
        private void SyncTraceProcess()
        {
            if (m_Aborted) return;

            ExecuteAcquisition();            // Cannot abort before this

            if (m_Aborted) return;

            DoSyncTraceProcess();

            if (!m_Aborted)
                EventHelper.SafeInvokeEvent(SyncTraceReady, this, EventArgs.Empty);
        }

        private void DoSyncTraceProcess()
        {
            // Publishes the sync handler's current data object as the SyncTrace result.
            m_Variables["SyncTrace"].Value = m_syncTraceAcqHandler.ExData.InnerObject;
        }

        /// <summary>
        /// Like OnSyncTraceReady, this defers zero-span processing to the engine thread unless the
        /// measurement has been aborted.
        /// </summary>
        private void OnZeroSpanTraceReady(object sender, EventArgs e)
        {
            if (!m_Aborted)
                m_Thread.SignalEvent("ZeroSpanTraceReady");
        }

        /// <summary>
        /// On the zero-span path, this method completes the range: it publishes the zero-span
        /// trace, raises ZeroSpanTraceReady and then runs DoPostProcess, which raises Completed.
        /// </summary>
        protected virtual void ZeroSpanTraceProcess()
        {
            if (m_Aborted) return;

            DoZeroSpanTraceProcess();
            if (m_Aborted) return;

            EventHelper.SafeInvokeEvent(ZeroSpanTraceReady, this, EventArgs.Empty);

            if (m_Aborted) return;

            DoPostProcess();
        }

        protected virtual void DoZeroSpanTraceProcess()
        {
            m_Variables["ZeroSpanTrace"].Value = m_zeroSpanAcqHandler.ExData.InnerObject;
        }

        /// <summary>
        /// Configures the shared sweep handler for the range at IndexToExecute, prepares that
        /// range's results entry and noise-correction trace, and starts the sweep. With no ranges
        /// configured, Completed is raised at once and no acquisition starts.
        /// </summary>
        private void ExecuteAcquisition()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering ExecuteAcquisition()", "Spurious Emission");
            if (m_Aborted) return;

            if (m_RangeParametersTable.Count < 1)
            {
                this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            RangeParameters rangeParameters = (RangeParameters)m_RangeParametersTable[m_indexToExecute];
            int rangeNumber = rangeParameters.RangeNumber;


            SetAcquisitionParameters(rangeParameters, m_spurAcqHandler);

            // A results entry is created once per range number and reused on later sweeps, so
            // readers keep the same object between executions.
            if (!m_RangeResultsTable.Contains(rangeNumber))
            {
                m_RangeResultsTable.Add(rangeNumber, new RangeResults());
            }
            RangeResults rangeResults = (RangeResults)m_RangeResultsTable[rangeNumber];
            // The descriptive fields are refreshed on every execution, so they follow the working
            // copy of the range settings.
            rangeResults.RangeNumber = rangeNumber;
            rangeResults.Points = rangeParameters.Points;
            rangeResults.StartFrequency = rangeParameters.StartFrequency;
            rangeResults.StopFrequency = rangeParameters.StopFrequency;
            rangeResults.Detector1 = rangeParameters.Detector1;
            rangeResults.Detector2 = rangeParameters.Detector2;

            // The correction trace is updated with the live averaging settings before the sweep
            // starts, so AverageTrace can apply it to this sweep's data.
            if (IsExecuteNoiseCorrection(rangeResults.RangeNumber))
            {
                NoiseCorrectionsHelper[rangeResults.RangeNumber].UpdateCorrectionTrace(m_spurAcqHandler,
                    AverageState, ConvertToAverageType(TraceAvgType), AverageNumber);
            }

            if (m_Aborted) return;

            // Results arrive later through the NewData and Completed events of the handler.
            m_spurAcqHandler.Execute();

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting ExecuteAcquisition()", "Spurious Emission");
        }

        /// <summary>
        /// Runs on the engine thread after the range sweep completes. If a zero-span trace is
        /// needed, it starts that acquisition and leaves post-processing to ZeroSpanTraceProcess;
        /// otherwise it post-processes immediately.
        /// </summary>
        private void PostProcess()
        {
            if (m_Aborted) return;
            if (NeedZeroSpanTrace)
            {
                // Same LO-mode check as for the sync handler: the zero-span handler is set up
                // again only when the main handler's LO mode has changed.
                if (m_zeroSpanAcqHandler.LoMode != m_spurAcqHandler.LoMode)
                {
                    m_zeroSpanAcqHandler.LoMode = m_spurAcqHandler.LoMode;
                    m_zeroSpanAcqHandler.Setup();
                }
                m_zeroSpanAcqHandler.Execute();
            }
            else
                DoPostProcess();
        }

        /// <summary>
        /// Finishes one range: averages the final sweep, runs the peak-search engine on the
        /// averaged trace, stores both detector traces and the engine records in the range's
        /// results, adds the trace to the merged trace, and raises Completed.
        /// </summary>
        private void DoPostProcess()
        {
            RangeParameters rangeParameters = (RangeParameters)m_RangeParametersTable[m_indexToExecute];
            int rangeNumber = rangeParameters.RangeNumber;
            RangeResults rangeResults = (RangeResults)m_RangeResultsTable[rangeNumber];
            SpuriousEmissionEngine engine = (SpuriousEmissionEngine)m_SpuriousEmissionEnginesTable[rangeNumber];
            TraceHolder trace = (TraceHolder)m_TraceHolderTable[rangeNumber];
            TraceHolder trace2 = (TraceHolder)m_Trace2HolderTable[rangeNumber];
            if (m_Aborted) return;

            // Process average trace
            AverageTrace(true, m_spurAcqHandler.ExData.InnerObject, m_spurAcqHandler.NumValidBuckets, trace, rangeParameters);

            m_Variables["StatusBits"].Value = m_spurAcqHandler.StatusBits;

            if (m_Aborted) return;
            // Execute Spurious Calculations
            engine.TraceData = trace.ActualAveragedTrace;
            engine.MaxSpuriousNumber = rangeParameters.MaxSpuriousNumber;

            engine.StartFrequency = rangeParameters.StartFrequency;
            engine.StopFrequency = rangeParameters.StopFrequency;
            engine.ResolutionBW = rangeParameters.ResolutionBandwith;
            engine.AbsStartLimit = rangeParameters.AbsStartLimit;
            engine.AbsStopLimit = rangeParameters.AbsStopLimit;
            engine.PeakExcursion = rangeParameters.PeakExcursion;
            engine.PeakThreshold = rangeParameters.PeakThreshold;
            engine.LimitOffset = m_limitOffset;
            engine.LimitTest = m_limitTest;
            engine.Setup();
            engine.Execute();

            rangeResults.SweepMode = m_spurAcqHandler.SweepMode;
            rangeResults.ValidPoints = m_spurAcqHandler.NumValidBuckets;
            rangeResults.ResultTrace = trace.ActualAveragedTrace;

            // The second detector trace is averaged only when a second detector is on; otherwise
            // the results carry null for it.
            if (rangeParameters.Detector2 != DetectorSelection.Off)
            {
                AverageTrace(true, m_spurAcqHandler.ExData2.InnerObject, m_spurAcqHandler.NumValidBuckets, trace2, rangeParameters);
                rangeResults.ResultTrace2 = trace2.ActualAveragedTrace;
            }
            else
                rangeResults.ResultTrace2 = null;

            rangeResults.ResultsRecords = engine.ResultRecords;

            // Describes this range's trace over its own start and stop frequencies, so it can be
            // placed into the wider merged trace.
            Utilities.RegionTraceHolder regionTraceHolder =
                new Utilities.RegionTraceHolder(rangeParameters.StartFrequency,
                                                rangeParameters.StopFrequency,
                                                rangeParameters.StartFrequency,
                                                rangeParameters.StopFrequency,
                                                (ArraySegmentEx<float>)rangeResults.ResultTrace, null, null, null);

            // The merged trace spans MinStartFrequency to MaxStopFrequency as currently set; both
            // default to 0 in ConstructVariables.
            Utilities.RegionTraceHolder mergedTraceHolder =
                new Utilities.RegionTraceHolder(MinStartFrequency,
                                MaxStopFrequency,
                                MinStartFrequency,
                                MaxStopFrequency,
                                m_MergedTraceHolder.SummedTrace, null, null, null);

            // Adds this range's trace into the merged holder's summed buffer, which SetupTask
            // reset to float.MinValue.
            Utilities.AddRegionTraceToMergedTrace(regionTraceHolder, mergedTraceHolder);

            MergedTrace = m_MergedTraceHolder.SummedTrace;
            // Only when the event logger is recording is a copy of the merged trace and its
            // frequency limits sent as diagnostic information.
            if (InstrumentEventLogger.IsRecording)
            {
                Dictionary<string, object> traceValues = new Dictionary<string, object>();
                traceValues["MinStartFrequency"] = MinStartFrequency;
                traceValues["MaxStopFrequency"] = MaxStopFrequency;
                traceValues["MergedTrace"] = m_MergedTraceHolder.SummedTrace.ToArray();
                InstrumentEventLogger.SendXRayInformation("MergedTrace", traceValues);
            }

            if (!m_Aborted)
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Snapshots the settings that the acquisition reads from private fields and rebuilds
        /// m_RangeParametersTable with new RangeParameters objects. Later edits to the caller's
        /// objects therefore do not affect ranges already set up. It also computes each range's LO
        /// mode, which is not taken from the caller.
        /// </summary>
        private void CopyParameters()
        {
            // The string is cast and then cloned, so a null DataSourceLocation or
            // PhysicsServerLocation throws here.
            m_PhysicsSourceLocation = ((string)m_Variables["DataSourceLocation"].Value).Clone() as string;
            m_PhysicsLocationType = (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value;
            m_PhysicsSimulationType = (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value;
            m_PhysicsServerLocation = ((string)m_Variables["PhysicsServerLocation"].Value).Clone() as string;
            m_ResourceLock = (Guid)m_Variables["ResourceLock"].Value;
            m_RefLevel = (double)m_Variables["ReferenceLevel"].Value;
            m_ScaleDiv = (double)m_Variables["ScalePerDiv"].Value;
            m_NoiseCorrections = (bool)m_Variables["Noise Corrections"].Value;
            m_noiseCorrectionsAdaptive = (bool)m_Variables["NoiseCorrectionsAdaptive"].Value;

            m_InternalPreAmp = (PhysicsEnums.PreAmpMode)m_Variables["PreAmpMode"].Value;

            m_TriggerSource = (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;
            m_TriggerLevel = (double)m_Variables["TriggerLevel"].Value;
            m_TriggerSlope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            m_TriggerDelay = (double)m_Variables["TriggerDelay"].Value;
            m_TriggerDelayMode = (bool)m_Variables["TriggerDelayState"].Value;
            m_AutoTriggerTime = (double)m_Variables["AutoTriggerTime"].Value;
            m_AutoTriggerMode = (bool)m_Variables["AutoTrigger"].Value;
            m_TriggerHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            m_TriggerHoldoffMode = (bool)m_Variables["TriggerHoldoffMode"].Value;

            m_averageState = (bool)m_Variables["AverageState"].Value;
            m_averageNumber = (int)m_Variables["AverageNumber"].Value;
            m_averageMode = (AverageModeSelection)m_Variables["AverageMode"].Value;
            m_traceAvgType = (TraceAverageType)m_Variables["TraceAverageType"].Value;

            m_limitTest = (bool)m_Variables["LimitTest"].Value;

            ArrayList rangeParametersArray = (ArrayList)m_Variables["RangeParametersArray"].Value;

            // A new list replaces the field, separating it from the caller's list that is
            // registered in the store.
            m_RangeParametersTable = new ArrayList();
            for (int i = 0; i < rangeParametersArray.Count; i++)
            {
                RangeParameters rangeParameters = (RangeParameters)rangeParametersArray[i];
                RangeParameters newRangeParameters = new RangeParameters();

                newRangeParameters.RangeNumber = rangeParameters.RangeNumber;
                newRangeParameters.MaxSpuriousNumber = rangeParameters.MaxSpuriousNumber;
                newRangeParameters.StartFrequency = rangeParameters.StartFrequency;
                newRangeParameters.StopFrequency = rangeParameters.StopFrequency;
                newRangeParameters.ResolutionBandwith = rangeParameters.ResolutionBandwith;
                newRangeParameters.VideoBandwidth = rangeParameters.VideoBandwidth;
                newRangeParameters.FilterType = rangeParameters.FilterType;
                newRangeParameters.AbsStartLimit = rangeParameters.AbsStartLimit;
                newRangeParameters.AbsStopLimit = rangeParameters.AbsStopLimit;
                newRangeParameters.PeakExcursion = rangeParameters.PeakExcursion;
                newRangeParameters.PeakThreshold = rangeParameters.PeakThreshold;
                newRangeParameters.MechAtten = rangeParameters.MechAtten;
                newRangeParameters.ElecAtten = rangeParameters.ElecAtten;
                newRangeParameters.SecondInputAtten = rangeParameters.SecondInputAtten;
                newRangeParameters.ElecAttBypass = rangeParameters.ElecAttBypass;
                // Copies the power-range values into the new object's own instance, not its
                // reference, so the copy does not share it with the caller's range.
                newRangeParameters.RFInputPowerRange.CopyFrom(rangeParameters.RFInputPowerRange);
                newRangeParameters.Detector1 = rangeParameters.Detector1;
                newRangeParameters.Detector2 = rangeParameters.Detector2;
                newRangeParameters.AutoSweepTimeRule = rangeParameters.AutoSweepTimeRule;
                newRangeParameters.SweepTime = rangeParameters.SweepTime;
                newRangeParameters.SweepTimeAuto = rangeParameters.SweepTimeAuto;
                newRangeParameters.Points = rangeParameters.Points;
                newRangeParameters.IfGainAuto = rangeParameters.IfGainAuto;
                newRangeParameters.IfGainHigh = rangeParameters.IfGainHigh;
                newRangeParameters.SweepModeAutoRule = rangeParameters.SweepModeAutoRule;
                newRangeParameters.FftWidth = rangeParameters.FftWidth;
                newRangeParameters.VbwAvgTypeMode = rangeParameters.VbwAvgTypeMode;
                newRangeParameters.VbwAvgType = rangeParameters.VbwAvgType;

                // The LO mode is chosen for a span centred on CenterFrequency that covers the
                // whole range plus one resolution bandwidth. For example, with a center of 1e9 Hz
                // and a range of 1.92e9 to 1.98e9 Hz, the deltas are 0.92e9 and 0.98e9, so the
                // span is 2 × 0.98e9 + 1.2e6 = 1.9612e9 Hz.
                double deltaStart = Math.Abs(rangeParameters.StartFrequency - CenterFrequency);
                double deltaStop = Math.Abs(rangeParameters.StopFrequency - CenterFrequency);
                double delta = deltaStart > deltaStop ? deltaStart : deltaStop;

                double span = delta * 2 + rangeParameters.ResolutionBandwith;

                newRangeParameters.LOMode = Utilities.GetLoMode(PhysicsEnums.LOMode.Auto, CenterFrequency,
                    span, rangeParameters.ResolutionBandwith, Types.AcquisitionTech.SpuriousEmission, PlatformDatabase, false);
                newRangeParameters.UserDataSourceFile = rangeParameters.UserDataSourceFile;
                // Cloning a null file name would throw, so each range must carry a non-null name.
                newRangeParameters.UserDataSourceFileName = rangeParameters.UserDataSourceFileName.Clone() as string;
                m_RangeParametersTable.Add(newRangeParameters);
            }
        }

        /// <summary>
        /// Runs on the acquisition callback and defers post-processing to the engine thread through
        /// the PostProc method registered in the constructor.
        /// </summary>
        private void OnAcqCompleted(object sender, EventArgs e)
        {
            if (!m_Aborted)
                m_Thread.SignalEvent("PostProc");
        }

        /// <summary>
        /// Handles partial data during a sweep: it averages only the newly valid points, refreshes
        /// the range's results and status bits, and raises NewData. It returns early without
        /// raising NewData when the range has no results entry.
        /// </summary>
        private void OnNewDataReady(object sender, EventArgs e)
        {
            RangeParameters rangeParameters = (RangeParameters)m_RangeParametersTable[m_indexToExecute];
            int rangeNumber = rangeParameters.RangeNumber;
            TraceHolder trace = (TraceHolder)m_TraceHolderTable[rangeNumber];
            TraceHolder trace2 = (TraceHolder)m_Trace2HolderTable[rangeNumber];

            // The completed flag is false, so averaging resumes at the holder's saved resume point
            // and stops at the handler's current valid-point count.
            AverageTrace(false, m_spurAcqHandler.ExData.InnerObject, m_spurAcqHandler.NumValidBuckets, trace, rangeParameters);

            m_Variables["StatusBits"].Value = m_spurAcqHandler.StatusBits;

            RangeResults rangeResults = (RangeResults)m_RangeResultsTable[rangeNumber];
            if (rangeResults == null) return;
            rangeResults.SweepMode = m_spurAcqHandler.SweepMode;
            rangeResults.ValidPoints = m_spurAcqHandler.NumValidBuckets;
            rangeResults.ResultTrace = trace.ActualAveragedTrace;
            if (rangeParameters.Detector2 != DetectorSelection.Off)
            {
                AverageTrace(false, m_spurAcqHandler.ExData2.InnerObject, m_spurAcqHandler.NumValidBuckets, trace2, rangeParameters);
                rangeResults.ResultTrace2 = trace2.ActualAveragedTrace;
            }
            else
                rangeResults.ResultTrace2 = null;

            if (!m_Aborted)
                EventHelper.SafeInvokeEvent(NewData, this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns one acquired trace into the holder's averaged output. Suppress regions are first
        /// overwritten in the input data itself; then the trace is copied directly or combined into
        /// the running sums, point by point, and noise correction is applied to the output copy.
        /// </summary>
        private void AverageTrace(bool isAcqCompleted, ArraySegmentEx<double> inputTrace, int validNumOfPoints, TraceHolder traceHolder, RangeParameters rangeParameters)
        {
            if (SuppressRegionsState)
            {
                foreach (var region in SuppressRegions)
                {
                    // The region is clipped to the range, and regions that do not overlap the
                    // range (start not below stop) are skipped.
                    double startFreqHz = Math.Max(region[0], rangeParameters.StartFrequency);
                    double stopFreqHz = Math.Min(region[1], rangeParameters.StopFrequency);

                    if(startFreqHz < stopFreqHz)
                    { 
                        //Compute first and last bins that need to be suppressed
                        double rangeFreqSpan = rangeParameters.StopFrequency - rangeParameters.StartFrequency;
                        int firstIndex = 0;

                        if (startFreqHz > rangeParameters.StartFrequency)
                        {
                            // Points are located by bin width, the range span divided by the input
                            // length. For example, a range of 1.92e9 to 1.98e9 Hz with 601 points
                            // has bins of about 99,834 Hz, so a region starting at 1.93e9 gives
                            // floor(100.17) = 100.
                            firstIndex = (int)Math.Floor((startFreqHz - rangeParameters.StartFrequency) / (rangeFreqSpan / inputTrace.Length));
                        }

                        // A region that starts beyond the points acquired so far is left for a
                        // later call, when more points are valid.
                        if (validNumOfPoints >= firstIndex)
                        {
                            int lastIndex = inputTrace.Length;

                            if (stopFreqHz < rangeParameters.StopFrequency)
                            {
                                // Rounded up so the region's last partial bin is included; a
                                // region ending at 1.94e9 in the example above gives ceil(200.33)
                                // = 201, so points 100 through 200 are suppressed.
                                lastIndex = (int)Math.Ceiling((stopFreqHz - rangeParameters.StartFrequency) / (rangeFreqSpan / inputTrace.Length));
                            }

                            // Suppression never goes past the valid points, so points not yet
                            // acquired are left untouched.
                            if (validNumOfPoints < lastIndex)
                            {
                                lastIndex = validNumOfPoints;
                            }

                            for (int i = firstIndex; i < lastIndex; i++)
                            {
                                inputTrace[i] = double.NegativeInfinity;
                            }
                        }
                    }
                }
            }

            // Without averaging, only the valid points are copied into the output, and points
            // beyond them keep whatever the output held before.
            if (!m_averageState)
            {
                traceHolder.ActualAveragedTrace.Resize(inputTrace.Length);
                inputTrace.CopyTo(traceHolder.ActualAveragedTrace, 0, 0, validNumOfPoints);
                if (IsExecuteNoiseCorrection(rangeParameters.RangeNumber))
                    NoiseCorrectionsHelper[rangeParameters.RangeNumber].Apply(
                                        traceHolder.ActualAveragedTrace);
            }
            else
            {
                // Exponential weighting starts once more sweeps than AverageNumber have arrived in
                // Expornential mode. Before that, or in Repeat mode, the sum is divided by
                // AverageCount.
                bool isExponential = (m_averageCount > m_averageNumber &&
                                      m_averageMode == AverageModeSelection.Expornential);

                int InputDataLength = inputTrace.Length;
                int nValidNumberOfPoints;
                // On completion every input point is processed; on partial data only up to the
                // current valid count.
                if (isAcqCompleted)
                    nValidNumberOfPoints = InputDataLength;
                else
                    nValidNumberOfPoints = validNumOfPoints;

                // The three buffers are resized only when their length differs from the input, for
                // example when the handler returns a different point count from the one SetupTask
                // sized them to.
                if (traceHolder.SummedTrace.Length != InputDataLength
                    || traceHolder.AveragedTraceBuffer.Length != InputDataLength
                    || traceHolder.ActualAveragedTrace.Length != InputDataLength)                
                {
                    traceHolder.SummedTrace.Resize(InputDataLength);
                    traceHolder.AveragedTraceBuffer.Resize(InputDataLength);
                    traceHolder.ActualAveragedTrace.Resize(InputDataLength);
                }

                // The first sweep of an average initialises both the sum and the average directly
                // from the input, so no earlier data is mixed in.
                if (m_averageCount == 1)
                {
                    inputTrace.CopyTo(traceHolder.SummedTrace, 0, 0, nValidNumberOfPoints);
                    inputTrace.CopyTo(traceHolder.AveragedTraceBuffer, 0, 0, nValidNumberOfPoints);
                }
                else
                {
                    double summedTraceTemp = 0;
                    double averagedTraceBufferTemp = 0;
                    double inputDataTemp = 0;

                    // Starts at the holder's resume point, so repeated partial updates process
                    // each point once. For example, calls with 200 and then 450 valid points
                    // process points 0 to 199 and then 200 to 449, and completion processes the
                    // rest and resets the resume point to 0.
                    for (int i = traceHolder.ValidNumberOfPoints; i < nValidNumberOfPoints ; i++)
                    {
                        switch (m_traceAvgType)
                        {
                            // RMS averaging works on linear power: each dB value x becomes
                            // 10^(x/10), the sum and average are formed, and they are converted
                            // back to dB. For example, with a stored sum of −10 dB and a new −20
                            // dB at count 2, the linear sum is 0.11 (−9.59 dB) and the average is
                            // 0.055 (−12.60 dB).
                            case TraceAverageType.AvgRms:
                                summedTraceTemp = Math.Pow(10.0, traceHolder.SummedTrace[i] / 10.0);
                                averagedTraceBufferTemp = Math.Pow(10.0,traceHolder.AveragedTraceBuffer[i] / 10.0);
                                inputDataTemp = Math.Pow(10.0,inputTrace[i] / 10.0);

                                // In exponential mode, one average's worth is removed from the sum
                                // before the new value is added, and the result is divided by
                                // AverageNumber. With N = 10 this gives new average = 0.9 × old
                                // average + 0.1 × input.
                                if (isExponential)
                                    summedTraceTemp = summedTraceTemp - averagedTraceBufferTemp;
                                summedTraceTemp = summedTraceTemp + inputDataTemp;
                                averagedTraceBufferTemp = summedTraceTemp / ((isExponential) ? m_averageNumber : m_averageCount);

                                traceHolder.SummedTrace[i] = (float)(10.0 * Math.Log10(summedTraceTemp));
                                traceHolder.AveragedTraceBuffer[i] = (float)(10.0 * Math.Log10(averagedTraceBufferTemp));

                                break;
                            // Video averaging combines the stored values as they are, without
                            // converting from dB; for example, −10 and −20 at count 2 give an
                            // average of −15.
                            case TraceAverageType.AvgVideo:
                                summedTraceTemp = traceHolder.SummedTrace[i];
                                averagedTraceBufferTemp = traceHolder.AveragedTraceBuffer[i];
                                inputDataTemp = inputTrace[i];
                                if (isExponential)
                                    summedTraceTemp = summedTraceTemp - averagedTraceBufferTemp;
                                summedTraceTemp = summedTraceTemp + inputDataTemp;
                                averagedTraceBufferTemp = summedTraceTemp / ((isExponential) ? m_averageNumber : m_averageCount);

                                traceHolder.SummedTrace[i] = ((float)(summedTraceTemp));
                                traceHolder.AveragedTraceBuffer[i] = ((float)(averagedTraceBufferTemp));

                                break;
                            // Max hold keeps the larger of the stored value and the new input in
                            // the average buffer, which is the buffer that becomes the output.
                            case TraceAverageType.MaxHold:
                                averagedTraceBufferTemp = traceHolder.AveragedTraceBuffer[i];
                                if (averagedTraceBufferTemp < inputTrace[i])
                                    averagedTraceBufferTemp = inputTrace[i];
                                summedTraceTemp += inputDataTemp;

                                traceHolder.SummedTrace[i] = ((float)(summedTraceTemp));
                                traceHolder.AveragedTraceBuffer[i] = ((float)(averagedTraceBufferTemp));
                                break;
                            // An unexpected type only raises a debug assertion and leaves the
                            // point unchanged.
                            default:
                                AssertUtil.DebugAssert(Name, false, "Unexpected Average Mode");
                                break;
                        }
                    }
                }
                // The running average is copied before noise correction, so the correction changes
                // only the output and is not fed back into later averages.
                traceHolder.AveragedTraceBuffer.CopyTo(traceHolder.ActualAveragedTrace);
                if (IsExecuteNoiseCorrection(rangeParameters.RangeNumber))
                    NoiseCorrectionsHelper[rangeParameters.RangeNumber].Apply(
                        traceHolder.ActualAveragedTrace);
                // After completion the resume point returns to 0, so the next sweep restarts at
                // the first point; after partial data it records how far processing got.
                traceHolder.ValidNumberOfPoints= isAcqCompleted ? 0 : nValidNumberOfPoints;
            }
        }

        /// <summary>
        /// Uses the live NoiseCorrections property rather than the setup snapshot, and only range
        /// numbers 0 through c_NumberOfRanges have a helper.
        /// </summary>
        private bool IsExecuteNoiseCorrection(int rangeNumber)
        {
            return NoiseCorrections && rangeNumber >= 0 && rangeNumber <= c_NumberOfRanges;
        }

        #endregion

        #region Commands

        /// <summary>
        /// CopyOnce is stored as Copy, so every later setup copies system values into m_ioSettings.
        /// The handlers are kept at NoCopy whatever the value, because they receive the settings
        /// through the replicate list instead.
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            set
            {
                m_CopyFromSystemOnSetup = value == CopyFromSystemOnSetupType.CopyOnce ? CopyFromSystemOnSetupType.Copy : value;

                if (m_syncTraceAcqHandler != null)
                    m_syncTraceAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NoCopy;
                if (m_zeroSpanAcqHandler != null)
                    m_zeroSpanAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NoCopy;
                if (m_spurAcqHandler != null)
                    m_spurAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NoCopy;
            }
        }

        /// <summary>
        /// Pushes m_ioSettings into every handler added to the replicate list in Initialize.
        /// </summary>
        public virtual void ApplySAInputOutputSettings()
        {
            m_ioSettings.ApplySettingsToReplicateList();
        }


        #endregion

        #region ISAInputOutput Members
        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_ioSettings; }
        }


        #endregion

        #region Events


        public event EventHandler NewData;
        public event EventHandler SyncTraceReady;
        public event EventHandler ZeroSpanTraceReady;
        #endregion
        #region Private helper methods

        /// <summary>
        /// Copies system values first when Copy is selected, and then replicates the settings, so
        /// the handlers receive the freshly copied values.
        /// </summary>
        protected virtual void SetPhysicsIOParams()
        {
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Copy)
            {
                m_ioSettings.CopySystemParameterValues();
            }
            ApplySAInputOutputSettings();
        }


        #endregion

        #region NameStrings class

        /// <summary>
        /// Holds the store keys used by ConstructVariables, for callers outside this class; each
        /// constant must match its key exactly, including the space in "Noise Corrections".
        /// </summary>
        public class NameStrings
        {
            public const string ResourceLock = "ResourceLock";
            public const string ReferenceLevel = "ReferenceLevel";
            public const string ScalePerDiv = "ScalePerDiv";
            public const string NoiseCorrections = "Noise Corrections";
            public const string TriggerHoldoffMode = "TriggerHoldoffMode";

            public const string AverageState = "AverageState";
            public const string AverageNumber = "AverageNumber";
            public const string AverageMode = "AverageMode";
            public const string TraceAverageType = "TraceAverageType";

            public const string LimitTest = "LimitTest";

            public const string RangeParametersArray = "RangeParametersArray";

            public const string RangeResultsTable = "RangeResultsTable";
            public const string MinStartFrequency = "MinStartFrequency";
            public const string MaxStopFrequency = "MaxStopFrequency";
            public const string MergedTrace = "MergedTrace";
            public const string GateViewSweepPoints = "GateViewSweepPoints";
            public const string GateViewRbw = "GateViewRbw";
            public const string GateViewRbwFilterType = "GateViewRbwFilterType";
            public const string SyncTrace = "SyncTrace";
            public const string ZeroSpanTrace = "ZeroSpanTrace";

        }
        #endregion
        #endregion
        #region Results structure
        /// <summary>
        /// Holds the per-range running sum, running average and output buffers, plus the resume
        /// point for incremental averaging. All three buffers are allocated at the capacity given
        /// to the constructor when the array manager signals allocation, and the measurement then
        /// resizes them within that capacity.
        /// </summary>
        public class TraceHolder
        {
            private int m_validNumberOfPoints;
            private ArraySegmentEx<float> m_summedTrace = new ArraySegmentEx<float>();
            private ArraySegmentEx<float> m_averagedTraceBuffer = new ArraySegmentEx<float>();
            private ArraySegmentEx<float> m_actualAveragedTrace = new ArraySegmentEx<float>();
            private int m_maxNumPoints;
            private IArrayManagerObserverImpl m_arrManObserver;

            public TraceHolder(IArrayManagerObserverImpl parentArrManObserver, int maxNumPoints)
            {
                m_maxNumPoints = maxNumPoints;
                // Each holder has its own observer chained under the parent, so its buffers are
                // allocated whenever the parent's allocation cycle runs.
                m_arrManObserver = new ArrayManagerObserver();
                m_arrManObserver.AllocateArraySegments += OnAllocateArraySegments;
                m_arrManObserver.AddParentArrayManagerObserver(parentArrManObserver);
            }
            void OnAllocateArraySegments(object sender, EventArgs args)
            {
                m_arrManObserver.AllocSegment(m_summedTrace, m_maxNumPoints);
                m_arrManObserver.AllocSegment(m_averagedTraceBuffer, m_maxNumPoints);
                m_arrManObserver.AllocSegment(m_actualAveragedTrace, m_maxNumPoints);
            }

            public ArraySegmentEx<float> SummedTrace
            {
                get { return m_summedTrace; }
                set { m_summedTrace = value; }
            }
            public ArraySegmentEx<float> AveragedTraceBuffer
            {
                get { return m_averagedTraceBuffer; }
                set { m_averagedTraceBuffer = value; }
            }
            public ArraySegmentEx<float> ActualAveragedTrace
            {
                get { return m_actualAveragedTrace; }
                set { m_actualAveragedTrace = value; }
            }
            public int ValidNumberOfPoints 
            {
                get { return m_validNumberOfPoints; }
                set { m_validNumberOfPoints = value; }
            }
        }
        /// <summary>
        /// Settings for one frequency range, with defaults used when a caller leaves a value unset.
        /// CopyParameters copies every field except LOMode, which it computes from CenterFrequency
        /// and the range instead.
        /// </summary>
        public class RangeParameters
        {
            private int m_rangeNumber;
            private int m_maxSpuriousNumber;
            private double m_startFrequency = 1.92e9;
            private double m_stopFrequency = 1.98e9;

            private double m_resBw = 1.2e6;
            private double m_videoBw = 1.2e6;
            private bool m_vbwAvgTypeMode;
            private Agilent.SA.GPSA.AverageType m_vbwAvgType;
            private PhysicsEnums.RBWType m_filterType;
            private double m_absStartLimit = -50;
            private double m_absStopLimit = -50;
            private double m_peakExcursion = 6;
            private double m_peakThreshold = -90;
            private double m_mechAtten;
            private double m_elecAtten;
            private double m_secondInputAtten = 20;
            private bool m_elecAttenBypass;
            private IRFInputPowerRange m_rfInputPowerRange = new RFInputPowerRange();

            private DetectorSelection m_detector1;
            private DetectorSelection m_detector2;
            private PhysicsEnums.SweepTimeAutoRule m_autoSweepTimeRule;
            private double m_sweepTime = 1.0e-3;
            private bool m_sweepTimeAuto = true;

            /// <summary>
            /// Sets the sweep point count for the range and the size of its trace buffers at setup.
            /// </summary>
            private int m_points = 601;
            private bool m_ifGainAuto;
            private bool m_ifGainHigh;
            private PhysicsEnums.SweepModeAutoRule m_sweepModeAutoRule = PhysicsEnums.SweepModeAutoRule.DynamicRange;
            /// <summary>
            /// Computed by CopyParameters for every working copy, so a value assigned by the caller
            /// is not used.
            /// </summary>
            private PhysicsEnums.LOMode m_loMode = PhysicsEnums.LOMode.Default;
            private bool m_userDataSourceFile;
            private string m_userDataSourceFileName = "";

            public int RangeNumber
            {
                get { return m_rangeNumber; }
                set { m_rangeNumber = value; }
            }
            public int MaxSpuriousNumber
            {
                get { return m_maxSpuriousNumber; }
                set { m_maxSpuriousNumber = value; }
            }
            public double StartFrequency
            {
                get { return m_startFrequency; }
                set { m_startFrequency = value; }
            }
            public double StopFrequency
            {
                get { return m_stopFrequency; }
                set { m_stopFrequency = value; }
            }
            public double ResolutionBandwith
            {
                get { return m_resBw; }
                set { m_resBw = value; }
            }
            public double VideoBandwidth
            {
                get { return m_videoBw; }
                set { m_videoBw = value; }
            }
            public bool VbwAvgTypeMode
            {
                get { return m_vbwAvgTypeMode; }
                set { m_vbwAvgTypeMode = value; }
            }
            public Agilent.SA.GPSA.AverageType VbwAvgType
            {
                get { return m_vbwAvgType; }
                set { m_vbwAvgType = value; }
            }
            public PhysicsEnums.RBWType FilterType
            {
                get { return m_filterType; }
                set { m_filterType = value; }
            }
            public double AbsStartLimit
            {
                get { return m_absStartLimit; }
                set { m_absStartLimit = value; }
            }
            public double AbsStopLimit
            {
                get { return m_absStopLimit; }
                set { m_absStopLimit = value; }
            }
            public double PeakExcursion
            {
                get { return m_peakExcursion; }
                set { m_peakExcursion = value; }
            }
            public double PeakThreshold
            {
                get { return m_peakThreshold; }
                set { m_peakThreshold = value; }
            }
            public double MechAtten
            {
                get { return m_mechAtten; }
                set { m_mechAtten = value; }
            }
            public double ElecAtten
            {
                get { return m_elecAtten; }
                set { m_elecAtten = value; }
            }
            public double SecondInputAtten
            {
                get { return m_secondInputAtten; }
                set { m_secondInputAtten = value; }
            }
            public bool ElecAttBypass
            {
                get { return m_elecAttenBypass; }
                set { m_elecAttenBypass = value; }
            }
            public IRFInputPowerRange RFInputPowerRange
            {
                get { return m_rfInputPowerRange; }
                set { m_rfInputPowerRange = value; }
            }
            public DetectorSelection Detector1
            {
                get { return m_detector1; }
                set { m_detector1 = value; }
            }
            public DetectorSelection Detector2
            {
                get { return m_detector2; }
                set { m_detector2 = value; }
            }
            public PhysicsEnums.SweepTimeAutoRule AutoSweepTimeRule
            {
                get { return m_autoSweepTimeRule; }
                set { m_autoSweepTimeRule = value; }
            }
            public double SweepTime
            {
                get { return m_sweepTime; }
                set { m_sweepTime = value; }
            }
            public bool SweepTimeAuto
            {
                get { return m_sweepTimeAuto; }
                set { m_sweepTimeAuto = value; }
            }
            public int Points
            {
                get { return m_points; }
                set { m_points = value; }
            }
            public bool IfGainAuto
            {
                get { return m_ifGainAuto; }
                set { m_ifGainAuto = value; }
            }
            public bool IfGainHigh
            {
                get { return m_ifGainHigh; }
                set { m_ifGainHigh = value; }
            }
            public PhysicsEnums.SweepModeAutoRule SweepModeAutoRule
            {
                get { return m_sweepModeAutoRule; }
                set { m_sweepModeAutoRule = value; }
            }
            public PhysicsEnums.LOMode LOMode
            {
                get { return m_loMode; }
                set { m_loMode = value; }
            }
            public bool UserDataSourceFile
            {
                get { return m_userDataSourceFile; }
                set { m_userDataSourceFile = value; }
            }
            public string UserDataSourceFileName
            {
                get { return m_userDataSourceFileName; }
                set { m_userDataSourceFileName = value; }
            }

            public double FftWidth { get; set; }
        }

        /// <summary>
        /// Results for one range number. ResultTrace and ResultTrace2 refer to the holder's output
        /// buffers, so they change in place when the same range is measured again.
        /// </summary>
        public class RangeResults
        {
            public int RangeNumber { get; set; }
            public int Points { get; set; }
            public int ValidPoints { get; set; }
            public double StartFrequency { get; set; }
            public double StopFrequency { get; set; }
            public DetectorSelection Detector1 { get; set; }
            public DetectorSelection Detector2 { get; set; }
            public IArraySegmentEx<float> ResultTrace { get; set; }
            public IArraySegmentEx<float> ResultTrace2 { get; set; }
            public ArrayList ResultsRecords { get; set; }
            public PhysicsEnums.SweepMode SweepMode { get; set; }

            public RangeResults()
            {
                RangeNumber = 0;
                // These defaults match the RangeParameters defaults and are overwritten by
                // ExecuteAcquisition before any data arrives.
                Points = 601;
                ValidPoints = 601;
                StartFrequency = 1.92e9;
                StopFrequency = 1.98e9;
                ResultTrace = null;
                ResultTrace2 = null;
                ResultsRecords = null;
                SweepMode = PhysicsEnums.SweepMode.Swept;
            }
        }
        #endregion
        #region DetectorSelection
        /// <summary>
        /// Detector choices for a range; Normal maps to the RosenFell detector mode, and Off on the
        /// second detector means a single trace.
        /// </summary>
        public enum DetectorSelection
        {
            Off,
            Normal,
            Average,
            Peak,
            Sample,
            NegativePeak
        }
        #endregion
        #region AverageModeSelection
        /// <summary>
        /// Expornential switches to weighting by AverageNumber after that many sweeps; Repeat keeps
        /// dividing by AverageCount.
        /// </summary>
        public enum AverageModeSelection
        {
            Expornential,
            Repeat
        }
        #endregion

        #region TraceAverageType

        /// <summary>
        /// Per-point combination in AverageTrace: RMS averages in linear power, video averages the
        /// dB values directly, and max hold keeps the maximum.
        /// </summary>
        public enum TraceAverageType
        {
            AvgRms,            
            AvgVideo,
            MaxHold
        }

        #endregion
        #region Private member

        /// <summary>
        /// The single sweep handler for the range acquisitions, reconfigured by
        /// SetAcquisitionParameters before each range's sweep.
        /// </summary>
        protected ISASweepAcqHandler m_spurAcqHandler;

        /// <summary>
        /// The sync handler runs only when NeedSyncTrace is true, and only before the first range.
        /// </summary>
        protected ISASweepAcqHandler m_syncTraceAcqHandler;

        EventHandler m_syncTraceAcqCompletedEventHandler;
        /// <summary>
        /// The zero-span handler runs after a range sweep when NeedZeroSpanTrace is true.
        /// </summary>
        protected ISASweepAcqHandler m_zeroSpanAcqHandler;
        EventHandler m_zeroSpanAcqCompletedEventHandler;

        bool m_disposed;
        /// <summary>
        /// The three tables are keyed by range number and keep their entries across setups; only
        /// Dispose clears the engine table.
        /// </summary>
        Hashtable m_SpuriousEmissionEnginesTable = new Hashtable();
        Hashtable m_TraceHolderTable = new Hashtable();
        Hashtable m_Trace2HolderTable = new Hashtable();
        object m_lockObj = new Object();

        /// <summary>
        /// Set through IndexToExecute; it is a position in the working range list, not a range
        /// number.
        /// </summary>
        int m_indexToExecute;
        int m_averageCount;

        /// <summary>
        /// Initial values that ConstructVariables registers as defaults; CopyParameters overwrites
        /// them at every setup.
        /// </summary>
        private string m_PhysicsSourceLocation = "PSA3";   // where the physics configuration is done Ex:"PSA3"
        private PhysicsEnums.LocationType m_PhysicsLocationType = PhysicsEnums.LocationType.LAN;       // LAN or LOCAL  etc.
        private PhysicsEnums.SimulationType m_PhysicsSimulationType = PhysicsEnums.SimulationType.Noise;
        private string m_PhysicsServerLocation = "localhost";
        private double m_TriggerLevel = 2.0;
        private double m_AutoTriggerTime = 0.1;

        private Guid m_ResourceLock = Guid.Empty;

        private double m_ScaleDiv = 10.0;
        /// <summary>
        /// Sized for range numbers 0 through c_NumberOfRanges; the slots are filled in Initialize.
        /// </summary>
        private NoiseCorrectionsHelper[] _noiseCorrectionsHelper = new NoiseCorrectionsHelper[c_NumberOfRanges + 1];
        protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;

        protected SAInputOutputProperties m_ioSettings = null;

        /// <summary>
        /// Created on the first setup that has at least one range and kept afterwards at
        /// MERGED_TRACE_LENGTH points.
        /// </summary>
        private TraceHolder m_MergedTraceHolder;
        private int m_averageNumber = 10;
        /// <summary>
        /// The working copies of the range settings made by CopyParameters; this field no longer
        /// refers to the list in the store after the first setup.
        /// </summary>
        private ArrayList m_RangeParametersTable = new ArrayList();
        private Hashtable m_RangeResultsTable = new Hashtable();

        private PhysicsEnums.PreAmpMode m_InternalPreAmp;

        private PhysicsEnums.TriggerSource m_TriggerSource;
        private PhysicsEnums.TriggerSlope m_TriggerSlope;
        private double m_TriggerDelay;
        private bool m_TriggerDelayMode;
        private bool m_AutoTriggerMode;
        private double m_TriggerHoldoff;
        private bool m_TriggerHoldoffMode;
        private double m_RefLevel;
        private bool m_NoiseCorrections;
        private bool m_noiseCorrectionsAdaptive;
        private bool m_averageState;
        private AverageModeSelection m_averageMode;
        private TraceAverageType m_traceAvgType;
        private bool m_limitTest;
        private double m_limitOffset;
        private EventHandler m_AcqNewDataEventHandler;
        private EventHandler m_AcqCompletedEventHandler;

        #endregion
    }
}
