/*
 * Sets up the Orfs measurement. ConstructVariables registers every named setting with a default
 * value in m_Variables. Initialize connects an IQ acquisition handler, a swept acquisition handler
 * and an EVM helper handler, registers the post-processing steps on m_Thread, and builds the FFT
 * machinery. OnAllocateArraySegments gives the working traces and buffers their sizes.
 * InitialiseOffsetSettings merges the modulation and switching offset lists into the m_info table.
 * Initialize reads m_Variables when it builds the shared input/output settings, so the defaults
 * from ConstructVariables have to be in place before it runs.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SA.GPSA;
using Agilent.SA.GPSA.AmpcorPhysics;
using Agilent.SA.MAC;
using Agilent.SA.MAC.OrfsMac;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Utils;
using Agilent.Common.Types;
using Keysight.SA.InstConfInterfaces;

using DoubleArrayBlock = Agilent.Common.MemoryManager.ArraySegmentEx<double>;
using FloatArrayBlock = Agilent.Common.MemoryManager.ArraySegmentEx<float>;
using VectorCplx = System.Collections.ObjectModel.Collection<Agilent.Common.Types.Complex32>;
using Agilent.SA.PlatformDatabase;

using System.Runtime;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

namespace Agilent.SA.MAC
{
    public partial class Orfs : MacMeasBase, ISAInputOutput
    {
        /// <summary>
        /// Fills m_Variables with one default per setting name. The string keys are the names the
        /// rest of the measurement uses to read and write these values, so a renamed key is a new,
        /// separate setting.
        /// </summary>
        protected override void ConstructVariables()
        {
            // These zero-length arrays are the starting value for many array settings below, and
            // the same instance is registered under several keys. Because they have no elements, a
            // write through one key has nothing it could change under another key.
            double[] temp1DArray = new double[] {};
            bool[] temp1DArrayBool = new bool[] {};
            int[] temp1DArrayInt = new int[] {};
            YesNoType[] temp1DArrayNoYes = new YesNoType[] {};
            TargetOffset[] temp1DArrayTargetOffset = new TargetOffset[] { };

            #region Variable declarations

            m_Variables.Add("DataSourceLocation", "PSA6");
            m_Variables.Add("DataSourceLocationType", LocationType.Local);
            m_Variables.Add("DataSourceSimulationType", SimulationType.Normal);
            m_Variables.Add("PhysicsServerLocation", "MXA-PROTO122");
            m_Variables.Add("CenterFrequency", 9.352e8);
            m_Variables.Add("MechAttenuation", 20.0);
            m_Variables.Add("ElecAttenuation", 0.0);
            m_Variables.Add("ElecAttBypass", true);
            m_Variables.Add("ExternalAtten", 0.0);
            m_Variables.Add("PreSelectorOffset", 0.0);
            m_Variables.Add("UsePreSelector", true);
            m_Variables.Add("LowBandSwitchBypass", false);
            m_Variables.Add("PreAmpMode", PreAmpMode.Off);
            m_Variables.Add("ResourceLock", Guid.Empty);
            m_Variables.Add("Noise Corrections", false);
            m_Variables.Add("ReferenceLevel", 0.0);
            m_Variables.Add("ScalePerDiv", 10.0);
            m_Variables.Add("FrontEndGain", 0.0);
            m_Variables.Add("FrontEndGainMode", Agilent.SA.Types.ManualAutoOff.Manual);
            // Each instance gets its own correction handler objects. The first is sized with the
            // platform default ampcor number and the second with MAX_NUM_OF_CARRIERS.
            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange());
            m_Variables.Add("AmpcorHandler", new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            m_Variables.Add("MPAdapterAmpcorHandler", new MPAdapterAmpcorHandler(MAX_NUM_OF_CARRIERS));
            m_Variables.Add("TimeCorrections", OnOff.On); 
            m_Variables.Add("LOMode", LOMode.SLN);
            m_Variables.Add("RecycleData", OffLowMedHigh.Off);
            // Each instance gets fresh Hashtables for errors, warnings and status bits, so they
            // are never shared between measurement instances.
            m_Variables.Add("ErrorsAndWarnings", new Hashtable());
            m_Variables.Add("StatusBits", new Hashtable());

            // The -30 trigger level here is the same number as the GateLevel default set further
            // down.
            m_Variables.Add("TriggerSource", TriggerSource.RFBurst);
            m_Variables.Add("TriggerLevel", -30.0); // dBm
            m_Variables.Add("TriggerDelay", 0.0);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerDelayPoints", 0);
            m_Variables.Add("TriggerSlope", TriggerSlope.Positive);
            m_Variables.Add("FrameTriggerPeriod", 1.0e-6);
            m_Variables.Add("FrameTriggerSync", PeriodTrigSyncSource.None);
            m_Variables.Add("FrameTrigOffsetOnce", 0.0);
            m_Variables.Add("TriggerTimeout", 0.0);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);
            m_Variables.Add("TriggerHoldoffType", Agilent.SA.Types.TriggerHoldoffType.Time);
            m_Variables.Add("AutoTriggerTime", 0.0);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("RfBurstTriggerBandwidth", Agilent.SA.Types.RfBurstTriggerBandwidth.Standard);
            m_Variables.Add("RfBurstTriggerLevelType", Agilent.SA.Types.RfBurstTriggerLevelType.Average);

            m_Variables.Add("RadioDevice", Agilent.SA.Types.RadioDevice.Bts);
            m_Variables.Add("BtsType", Agilent.SA.Types.GsmBtsType.Gsm);
            m_Variables.Add("TimeSlot", 0);
            m_Variables.Add("TimeSlotState", false);
            m_Variables.Add("RfSyncDelay", 0.0);
            m_Variables.Add("Tsc", 0);
            m_Variables.Add("TscStateAutoDet", true);
            m_Variables.Add("BurstType", Agilent.SA.Types.GsmBurstType.Normal);
            m_Variables.Add("BtsClass", Agilent.SA.Types.GsmBtsClass.NormalBts);
            // The default is a single carrier, with the reference carrier and ActualRefCarrier
            // both starting at 1.
            m_Variables.Add("NumOfCarriers", 1);
            m_Variables.Add("RefCarrier", 1);
            m_Variables.Add("CarrierPwrPresentArray", temp1DArrayNoYes);
            m_Variables.Add("CarrierIntervalArray", temp1DArray);
            m_Variables.Add("CarrFreqAllocation", GsmCarrFreqAllocation.EqualSpacing);
            m_Variables.Add("CarrFreqAllocBreakPt", 1);
            m_Variables.Add("CarrFreqAllocSeparation", 5.4e6);

            m_Variables.Add("PowerRefCarrierType", PowRefCarrierType.MaxPowerCarrier);
            m_Variables.Add("ManualMethodStateOn", false);
            m_Variables.Add("AverageBursts", 4);
            m_Variables.Add("AverageState", false);
            m_Variables.Add("AveragePercentage", 0.0);
            m_Variables.Add("TotalProgressCount", 0);
            m_Variables.Add("ReferencePowerAverage", 10);
            m_Variables.Add("ReferencePowerAverageState", true);

            m_Variables.Add("MeasModeIsGmsk", true);

            m_Variables.Add("MeasTypeSelection", MeasType.ModAndSwitch);
            m_Variables.Add("MeasMethodSelection", MeasMethod.MultiOffset);
            m_Variables.Add("FastAverage", false);
            m_Variables.Add("FastPeakDet", false);
            m_Variables.Add("IfHighGain", false);
            m_Variables.Add("CenterFrequencyOffset", 0.0);
            m_Variables.Add("ModCarrierRbw", 30000.0);
            m_Variables.Add("ModCarrierRbwAuto", true);
            m_Variables.Add("ModCloseOffsetRbw", 30000.0);
            m_Variables.Add("ModFarOffsetRbw", 100000.0);
            m_Variables.Add("ModFar2OffsetRbw", 300000.0);
            m_Variables.Add("MultiOffsetFrequencyList", MultiOffsetFreqencyList.Short);
            m_Variables.Add("SingleOffsetFrequency", 250000.0);
            // These counts tell InitialiseOffsetSettings how many entries to take from
            // ModulationOffsetFrequency and SwitchingOffsetFrequency. Both arrays start empty
            // here, so they must hold at least that many entries before that method runs.
            m_Variables.Add("NumModOffsets", 7);
            m_Variables.Add("NumTransOffsets", 5);
            m_Variables.Add("ModulationOffsetFrequency", temp1DArray);
            m_Variables.Add("ModulationOffsetRbw", temp1DArray);
            m_Variables.Add("SwitchingOffsetFrequency", temp1DArray);
            m_Variables.Add("SwitchingOffsetRbw", temp1DArray);
            m_Variables.Add("MinFreqUsingDirectTime", 600000.0);
            m_Variables.Add("TransCaptureTime", 8);
            m_Variables.Add("CarrierFrequencyOffsetList", temp1DArray);
            m_Variables.Add("ModCarrRbw", temp1DArray);
            m_Variables.Add("ModUpperCarrRbw", temp1DArray);
            m_Variables.Add("IsCarrRbwDifferent", temp1DArrayBool);
            m_Variables.Add("ModOffsetRbwTarget", temp1DArrayTargetOffset);
            m_Variables.Add("CarrPowerList", temp1DArray);
            m_Variables.Add("InterModFreqList", temp1DArray);
            m_Variables.Add("NonContiguousRegion", NonContiguousRegion.Inner);
            m_Variables.Add("ExceptionLowerFreqArray", temp1DArray);
            m_Variables.Add("ExceptionUpperFreqArray", temp1DArray);
            m_Variables.Add("ExceptionLowerFreqBandModeArray", temp1DArrayInt);
            m_Variables.Add("ExceptionUpperFreqBandModeArray", temp1DArrayInt);
            m_Variables.Add("MultiCarrierLimitException", true);
            m_Variables.Add("TestLimitExceptionRuleType", TestLimitExceptionType.Fixed);
            m_Variables.Add("TransRefPowerType", TransRefPowerType.Average);
            m_Variables.Add("IsModExceptionApplied", temp1DArrayBool);
            m_Variables.Add("IsSingleOffsetModException", false);
            m_Variables.Add("WidebandNoise", false);
            m_Variables.Add("ModulationAverageMethod", ModAverage.LogPowerAverage);
            m_Variables.Add("ModAvgMethodLogBts", ModAvgTypeLogBts.Standard);
            m_Variables.Add("ModAvgMethodLogMs", ModAvgTypeLogMs.Legacy);
            m_Variables.Add("SweepTime", 20.0e-3);
            m_Variables.Add("ResolutionBW", 30.0e3);
            m_Variables.Add("VideoBW", 30.0e3);
            m_Variables.Add("VbwAvgType", ModAverage.PowerAverage);
            m_Variables.Add("VbwAvgTypeAuto", true);
            m_Variables.Add("GateMethod", PhysicsEnums.GateMethod.LO);
            m_Variables.Add("GateSource", GateSource.RFBurst);
            m_Variables.Add("GateControl", PhysicsEnums.GateControl.Edge);
            m_Variables.Add("GatePolarity", GatePolarity.Positive);
            m_Variables.Add("GateDelay", 0.0);
            m_Variables.Add("GateDuration", 0.0);
            m_Variables.Add("GateLevel", -30.0);
            m_Variables.Add("ModRefPower", -999.0);
            m_Variables.Add("ModRefPowerAuto", true);
            m_Variables.Add("TransRefPower", -999.0);
            m_Variables.Add("TransRefPowerAuto", true);
            // The DTD point count starts from the zero-span constant. It is separate from
            // DataAmount, which uses SWEPT_POINTS.
            m_Variables.Add("DtdSweptPoints", SWEPT_POINTS_For_ZeroSpan);

            m_Variables.Add("SingleOffsetResults", temp1DArray);
            m_Variables.Add("MultiOffsetResults", temp1DArray);
            m_Variables.Add("SweptResults", temp1DArray);
            // The trace holders start as empty FloatArrayBlock instances. OnAllocateArraySegments
            // later gives the same-named members their sizes: SWEPT_POINTS for the two
            // single-offset traces and 10001 for the three spectrum traces.
            m_Variables.Add("SingleOffsetModulationTrace", new FloatArrayBlock());
            m_Variables.Add("SingleOffsetSwitchingTrace", new FloatArrayBlock());
            m_Variables.Add("SweptSpectrumTrace", new FloatArrayBlock());
            m_Variables.Add("SweptSpectrumTrace2", new FloatArrayBlock());
            m_Variables.Add("SweptSpectrumTrace3", new FloatArrayBlock());
            m_Variables.Add("MultiOffsetDeltaAndLimit", temp1DArray);
            m_Variables.Add("ModulationSection", temp1DArray);

            m_Variables.Add("ModCarrRefPowerList", temp1DArray);
            m_Variables.Add("TransCarrRefPowerList", temp1DArray);
            m_Variables.Add("ModCarrRefPowerFor100kRbwList", temp1DArray);
            m_Variables.Add("ModCarrRefPowerFor300kRbwList", temp1DArray);

            m_Variables.Add("ActualRefCarrier", 1);
            m_Variables.Add("NumOfLowerExceptionPoints", 0);
            m_Variables.Add("NumOfUpperExceptionPoints", 0);
            m_Variables.Add("ModCarrRbwListForSingleOffset", temp1DArray);
            m_Variables.Add("TransCarrRbwListForSingleOffset", temp1DArray);

            m_Variables.Add("ExceptionLowerStartPoint", temp1DArrayInt);
            m_Variables.Add("ExceptionLowerStopPoint", temp1DArrayInt);
            m_Variables.Add("ExceptionUpperStartPoint", temp1DArrayInt);
            m_Variables.Add("ExceptionUpperStopPoint", temp1DArrayInt);
            m_Variables.Add("ExceptionLowerPointModeList", temp1DArrayInt);
            m_Variables.Add("ExceptionUpperPointModeList", temp1DArrayInt);

            m_Variables.Add("IFBW", 501e3);
            m_Variables.Add("FilterShape", RBWType.Gaussian);
            m_Variables.Add("PreFilterBW", 10e6);
            m_Variables.Add("PreFilterEnable", PreFilterEnable.Off);
            m_Variables.Add("IFType", IFTypes.Wide);
            m_Variables.Add("AcquisitionTime", 1.0e-3);
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("DataFormat", DataFormat.Float);
            m_Variables.Add("VideoDecimation", 1);
            m_Variables.Add("VideoDecimationMode", AutoManual.Manual);
            m_Variables.Add("ADCDither", AdcDither.Off);
            m_Variables.Add("IFGain", 0.0);
            m_Variables.Add("RFGain", 0.0);
            m_Variables.Add("WindowShape", Agilent.SA.Dsp.FourierTransform.WindowShape.BlackmanHarris_70_7);
            m_Variables.Add("WindowDelay", 0.0);
            // 1 << 15 is 32768 points.
            m_Variables.Add("FftLengthInPoints", 1 << 15);
            m_Variables.Add("ActualAcquisitionPoints", 0);
            m_Variables.Add("ActualIFBW", 10e6); 
            m_Variables.Add("ActualAcqTime", 0.0);
            m_Variables.Add("TriggerInterpolatorTime", 0.0);

            // Setup params for swept acquisition
            m_Variables.Add("DataAmount", SWEPT_POINTS);
            m_Variables.Add("ResolutionBWType", "Gaussian");
            m_Variables.Add("IFMixACPFilter", false);
            m_Variables.Add("SweptSpan", SWEPT_SPAN);
            m_Variables.Add("SweepModeAuto", true);
            m_Variables.Add("SweepModeAutoRule", SweepModeAutoRule.DynamicRange); 
            m_Variables.Add("SweepTimeAutoRule", SweepTimeAutoRule.Accuracy); 
            m_Variables.Add("UpdateInterval", 0.3);
            m_Variables.Add("PhaseNoiseOpt", 2); //0:OFF/1:LOW/2:HIGH
            m_Variables.Add("AmplitudeAdjustment", 0.0);    // db adjustment for normal mode
            m_Variables.Add("WidebandSweptStartFreq", 0.0);

            m_Variables.Add("NumValidBuckets", 0);
            m_Variables.Add("SelectedAutorangeMode", string.Empty);
            m_Variables.Add("SelectedDitherState", false);
            // These keys are registered with null so that the name exists in m_Variables before
            // any value is assigned.
            m_Variables.Add("TriggerTime", null);

            m_Variables.Add("BebopServer", null); 

            // EdgeDemodSetParams
            m_Variables.Add("tscSyncMode", 0);
            // With samplesPerSymbol of 4, this rate works out to 1,083,333.33 samples per second.
            m_Variables.Add("symbolRate", 270833.3333333333);
            m_Variables.Add("samplesPerSymbol", 4);
            m_Variables.Add("demodGsmNormalSlotFlag", true);
            m_Variables.Add("demodGsmAccessSlotFlag", false);
            m_Variables.Add("demodGsmSyncSlotFlag", false);
            m_Variables.Add("demodOscDLSlotFlag", false);
            m_Variables.Add("demodEdgeSlotFlag", true);
            m_Variables.Add("demodEdgeNb16QamSlotFlag", false);
            m_Variables.Add("demodEdgeNb32QamSlotFlag", false);
            m_Variables.Add("demodEdgeHbQpskSlotFlag", false);
            m_Variables.Add("demodEdgeHb16QamSlotFlag", false);
            m_Variables.Add("demodEdgeHb32QamSlotFlag", false);
            m_Variables.Add("highSymbolRateModeFlag", false);
            m_Variables.Add("highSymbolRateFilterType", 0);
            m_Variables.Add("normalSymbolRateFilterType", 0);
            // This key has no coefficients until one is assigned.
            m_Variables.Add("userDefinedFilterCoefNsrV", null);
            m_Variables.Add("SelectiveSyncForTscSyncFlag", false);

            // GeneralSelectiveSyncForTsc
            m_Variables.Add("SSyncTsc_selectNb8PskSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectNb16QamSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectNb32QamSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectHbQpskSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectHb16QamSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectHb32QamSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectNbGmskSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectAccessGmskSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectSyncGmskSlotFlag", false);
            m_Variables.Add("SSyncTsc_selectNbOscDLSlotFlag", false);

            // Initialize copies PlatformDatabase into both acquisition handlers, so the value it
            // holds at that moment is what they receive.
            m_Variables.Add("PlatformDatabase", null);

            #endregion
        }

        /// <summary>
        /// Reading returns the base state unchanged.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // Both handlers are created in Initialize, so this setter relies on Initialize having
            // run first. The handlers are switched before the lock is taken. base.Enabled changes
            // only after resources have been prepared or released, so the base state reports the
            // new value only once that work is done.
            set
            {
                m_iqAcqHandler.Enabled = value;
                m_bebopHandler.Enabled = value;
                // Holding m_lockObj serialises preparing and releasing resources with any other
                // code that locks the same object.
                lock (m_lockObj)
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

                
                base.Enabled = value;
            }
        }


        /// <summary>
        /// Reuses the passed handler when it is an IQAcqHandler or an SASweepAcqHandler, and
        /// otherwise creates each handler against PhysicsServerLocation. After that it wires the
        /// completion callbacks, shares the input/output settings, builds the FFT and results
        /// conductors, and registers the thread methods. InitializeVariables runs once all of these
        /// exist.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            if (handler != null && handler is IQAcqHandler)
            {
                m_iqAcqHandler = (IQAcqHandler)handler;
            }
            else
            {
                m_iqAcqHandler = new IQAcqHandler(PhysicsServerLocation);
            }

            // The IQ handler always gets m_arrManObserver, whether it was supplied or created
            // here. It is attached before the handler's own Initialize call.
            m_iqAcqHandler.AddParentArrayManagerObserver(m_arrManObserver);
            // The delegate is kept in a field rather than built inline, so the exact instance
            // attached to Completed stays reachable.
            m_iqAcqCompletedEventHandler = EventHandlerFactory.Create(OnIqAcqDataReady, true);
            m_iqAcqHandler.Completed += m_iqAcqCompletedEventHandler;
            // The database is assigned before Initialize(null) on the handler, so it is in place
            // when the handler initialises.
            m_iqAcqHandler.PlatformDatabase = PlatformDatabase;
            m_iqAcqHandler.Initialize(null);
            m_iqAcqHandler.SAInputOutputs.DebugName = "Orfs-IQ";

            // This uses the same reuse-or-create pattern as the IQ handler. Only a sweep handler
            // created here, with the arguments shown, gets ArrayManagerObserver added; a supplied
            // one is used as it comes.
            if (handler != null && handler is SASweepAcqHandler)
            {
                m_sweepAcqHandler = (SASweepAcqHandler)handler;
            }
            else
            {
                m_sweepAcqHandler = new SASweepAcqHandler(PhysicsServerLocation, 40001, DataFormatSwept.Double, false);
                m_sweepAcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            }

            m_sweepAcqCompletedEventHandler = EventHandlerFactory.Create(OnSweepAcqDataReady, true);
            m_sweepAcqHandler.Completed += m_sweepAcqCompletedEventHandler;
            m_sweepAcqHandler.PlatformDatabase = PlatformDatabase;
            m_sweepAcqHandler.Initialize(null);
            m_sweepAcqHandler.SAInputOutputs.DebugName = "Orfs-Sweep";
            
            // Both handlers get the same copy mode. It is set after each handler's Initialize
            // call.
            m_iqAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.ManuallyMaintained;
            m_sweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.ManuallyMaintained;

            // The settings name comes from the runtime type, giving for example "OrfsSettings" for
            // this class, or the derived class name plus "Settings" for a subclass. Both handlers'
            // SAInputOutputs are added to the replicate list before ApplySAInputOutputSettings is
            // called.
            m_ioSettings = new SAInputOutputProperties(m_Variables, GetType().Name + "Settings");
            m_ioSettings.AddToReplicateList(m_iqAcqHandler.SAInputOutputs);
            m_ioSettings.AddToReplicateList(m_sweepAcqHandler.SAInputOutputs);

            ApplySAInputOutputSettings();
            
            #region initialize for FFT 
            // The float segments are allocated to MAX_FFT_POINTS before being handed to the FFT
            // conductor. The results conductor is sized to the same limit.
            FftConductorArraySegmentExArrays<float> arraySegmentExArray = new FftConductorArraySegmentExArrays<float>(this.ArrayManagerObserver, MAX_FFT_POINTS);
            arraySegmentExArray.Allocate();
            m_fftConductor = new FftConductor<FloatArrayBlock>(new ArraySegmentExFloatOperationsFactory(), new DspVectorToArraySegmentExFloatOperationsFactory(), arraySegmentExArray);
            m_resultsConductor = new ResultsConductor(this.ArrayManagerObserver, MAX_FFT_POINTS);
            m_syncTunedFilterMop = new SyncTunedFilterMop();
            #endregion
            
            // The engine is created only when none exists yet, so a second Initialize call keeps
            // the existing one.
            if (m_binPowerEngine == null)
                m_binPowerEngine = new ChannelPowerEngine();

            // Each string is the key under which m_Thread stores the method that follows it, so
            // the names here and the methods they point to must stay paired.
            m_Thread.AddMethod("IQAcqDone", IqPostProcess);
            m_Thread.AddMethod("SweepAcqDone", SweptPostProcess);
            m_Thread.AddMethod("MeasDtd", MeasDtd);
            m_Thread.AddMethod("SkipDtdAcq", SkipDtdAcq);
            m_Thread.AddMethod("ExecuteMultiOffsetMeas", ExecuteMultiOffsetMeas);
            m_Thread.AddMethod("ExecuteSingleOffsetMeas", ExecuteSingleOffsetMeas);
            m_Thread.AddMethod("ExecuteSweptMeas", ExecuteSweptMeas);
            m_Thread.AddMethod("SetupDtdAndFireAcquisition", SetupDtdAndFireAcquisition);
            m_Thread.AddMethod("SetupFftAndFireAcquisition", SetupFftAndFireAcquisition);

            // This runs after the handlers, conductors and thread methods are set up, so any of
            // them can be used while variables are initialised.
            InitializeVariables();

            // set up a raw i/q ACQ for Bebop to calculate evm and mer
            if (m_bebopHandler == null)
            {
                // The EVM helper handler and its Completed subscription are created only once per
                // instance. Initialize(null) on it still runs on every call.
                m_bebopHandler = new EdgeEvmBebopHandler(true, BebopServer);
                m_bebopCompletedEventHandler = EventHandlerFactory.Create(OnBebopHandlerCompleted, true);
                m_bebopHandler.Completed += m_bebopCompletedEventHandler;
            }
            m_bebopHandler.Initialize(null);
        }

        /// <summary>
        /// The base allocation runs first, then each working segment is sized. 131072 points is 1
        /// &lt;&lt; 17, four times the default FftLengthInPoints of 1 &lt;&lt; 15, and applies to
        /// the IQ, FFT-in-volts, filtered and EVM buffers. The swept traces use 10001, the
        /// temporary average and DTD traces use 10000, and the window-removed envelope uses
        /// MAX_FFT_POINTS.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {

            base.OnAllocateArraySegments(sender, args);

            AllocSegment(m_tempAvgTrace, 10000);
            AllocSegment(m_dtdTrace, 10000);

            AllocSegment(m_sweptAverageTrace, 10001);
            AllocSegment(m_sweptAverageTrace2, 10001);
            AllocSegment(m_sweptAverageTrace3, 10001);
            AllocSegment(m_sweptTempTrace, 10001);
            AllocSegment(m_sweptTempTrace2, 10001);
            AllocSegment(m_sweptTempTrace3, 10001);

            AllocSegment(m_sweptTempAverageTrace, 10001);
            AllocSegment(m_sweptTempAverageTrace2, 10001);
            AllocSegment(m_sweptTempAverageTrace3, 10001);
            AllocSegment(m_sweptIntegTrace, 10001);
            AllocSegment(m_sweptTempIntegTrace, 10001);
            AllocSegment(m_sweptExcepAvgTrace, 10001);
            AllocSegment(m_sweptExcepTempAvgTrace, 10001);
            
            AllocSegment(m_iqData, 131072);
            AllocSegment(m_sweptData, 10001);

            // The single-offset traces follow the SWEPT_POINTS constant, while the other traces
            // use fixed sizes.
            AllocSegment(SingleOffsetModulationTrace, SWEPT_POINTS); 
            AllocSegment(SingleOffsetSwitchingTrace, SWEPT_POINTS);
            AllocSegment(SweptSpectrumTrace, 10001);
            AllocSegment(SweptSpectrumTrace2, 10001);
            AllocSegment(SweptSpectrumTrace3, 10001);
            AllocSegment(m_fftDataInVolts, 131072);
            AllocSegment(m_filteredData, 131072);
            AllocSegment(m_windowRemovedRfEnvelope, MAX_FFT_POINTS);
            AllocSegment(m_iqDataForBebop, 131072);
        }

        /// <summary>
        /// For the multi-offset method, and for any unlisted method, this merges the modulation and
        /// switching offset lists into rows of m_info and stores the row count in
        /// m_numberOfOffsets. Single-offset returns at once and leaves m_info and the count
        /// unchanged. Swept fills only row 0 and also leaves m_numberOfOffsets as it was.
        /// </summary>
        private void InitialiseOffsetSettings()
        {
            int index = 0;
            int modIndex = 0;
            int transIndex = 0;

            int modNumTemp, transNumTemp;
            double modFreq, transFreq;
            double modRbwTemp, modVbwTemp;
            double refPwrRbw;
            double upperRefPwrRbw;
            bool isCarrRbwDifferent; 
            bool isModException;
            double transRbwTemp;
            double TransVbwTemp;
            switch (MeasMethodSelection)
            {
                case MeasMethod.MultiOffset:
                default:
                    // Every target is reset to Both first, so rows that carry only a switching
                    // offset keep Both.
                    for (int i = 0; i < m_offsetRbwTarget.Length; i++)
                        m_offsetRbwTarget[i] = TargetOffset.Both;
                    // In Modulation mode exactly one switching entry is still consumed, and in
                    // Switching mode exactly one modulation entry is. So in either mode the merge
                    // emits a row for element 0 of the other list, and that list must hold at
                    // least one entry.
                    switch (MeasTypeSelection)
                    {
                        case MeasType.ModAndSwitch:
                            modNumTemp = NumModOffsets;
                            transNumTemp = NumTransOffsets;
                            break;
                        case MeasType.Modulation:
                            modNumTemp = NumModOffsets;
                            transNumTemp = 1;
                            break;
                        case MeasType.Switching:
                            modNumTemp = 1;
                            transNumTemp = NumTransOffsets;
                            break;
                        default:
                            modNumTemp = NumModOffsets;
                            transNumTemp = 1;
                            break;
                    }

                    // This merges the two lists, each taken as ordered by frequency. modIndex and
                    // transIndex stop at their last element once their count reaches zero, so
                    // later reads stay in range but return that last value again. Trace with mod
                    // {100k, 200k, 250k}, trans {200k, 400k}: the first row is mod-only 100k, the
                    // second is both at 200k, the third is mod-only 250k, and the fourth is
                    // trans-only 400k, giving m_numberOfOffsets = 4. The index < m_info.Length
                    // check caps the row count.
                    while ((modNumTemp != 0 || transNumTemp != 0) && index < m_info.Length)
                    {
                        modFreq = ModulationOffsetFrequency[modIndex];
                        transFreq = SwitchingOffsetFrequency[transIndex];
                        // The modulation VBW takes the same value as the modulation RBW. The
                        // switching VBW is three times its RBW, so 30 kHz gives 90 kHz.
                        modRbwTemp = ModulationOffsetRbw[modIndex];
                        modVbwTemp = ModulationOffsetRbw[modIndex];
                        // The per-carrier arrays are read at modIndex, so each needs at least as
                        // many entries as the modulation offsets consumed.
                        refPwrRbw = ModCarrRbw[modIndex];
                        upperRefPwrRbw = ModUpperCarrRbw[modIndex];
                        isCarrRbwDifferent = IsCarrRbwDifferent[modIndex];
                        isModException = IsModExceptionApplied[modIndex];
                        transRbwTemp = SwitchingOffsetRbw[transIndex];
                        TransVbwTemp = SwitchingOffsetRbw[transIndex] * 3;
                        // Equal frequencies form one combined row, which consumes one entry from
                        // each list.
                        if (modFreq == transFreq)
                        {
                            m_offsetRbwTarget[index] = ModOffsetRbwTarget[modIndex];

                            modNumTemp--;
                            transNumTemp--;
                            if (modNumTemp != 0)
                            {
                                modIndex++;
                            }
                            if (transNumTemp != 0)
                            {
                                transIndex++;
                            }
                            m_info[index].ModSel = true;
                            m_info[index].IsModException = isModException;
                            m_info[index].TransSel = true;
                        }
                        else if ((modFreq < transFreq && modNumTemp != 0) || (transNumTemp == 0))
                        {
                            m_offsetRbwTarget[index] = ModOffsetRbwTarget[modIndex];

                            modNumTemp--;
                            if (modNumTemp != 0)
                            {
                                modIndex++;
                            }
                            m_info[index].ModSel = true;
                            m_info[index].IsModException = isModException;
                            m_info[index].TransSel = false;
                            transFreq = -1.0;
                        }
                        else
                        {
                            transNumTemp--;
                            if (transNumTemp != 0)
                            {
                                transIndex++;
                            }
                            m_info[index].ModSel = false;
                            m_info[index].IsModException = false;
                            m_info[index].TransSel = true;
                            modFreq = -1.0;
                        }
                        m_info[index].ModOffset = modFreq;
                        m_info[index].TransOffset = transFreq;
                        // Rows inside a modulation exception use 200000.0 for RBW in place of the
                        // listed offset RBW.
                        m_info[index].ModRbw = m_info[index].IsModException ? 200000.0 : modRbwTemp;
                        m_info[index].ModVbw = m_info[index].IsModException ? 200000.0 : modVbwTemp;     //Set 200kHz for VBW in GSM Mod exception area
                        m_info[index].ModRefPwrRbw = refPwrRbw;
                        m_info[index].ModUpperRefPwrRbw = upperRefPwrRbw;
                        m_info[index].IsCarrRbwDifferent = isCarrRbwDifferent;
                        m_info[index].TransRbw = transRbwTemp;
                        m_info[index].TransVbw = TransVbwTemp;
                        index++;
                    }

                    break;
                case MeasMethod.SingleOffset:
                    return;

                // Swept uses a single fixed row of 30 kHz for modulation and 100 kHz for
                // switching, with only modulation selected.
                case MeasMethod.Swept:
                    m_info[0].ModOffset = 0.0;
                    m_info[0].TransOffset = 0.0;
                    m_info[0].ModRbw = 30.0e3;
                    m_info[0].ModVbw = 30.0e3;
                    m_info[0].TransRbw = 100.0e3;
                    m_info[0].TransVbw = 100.0e3;
                    m_info[0].ModSel = true;
                    m_info[0].TransSel = false;
                    return;
            }
            m_numberOfOffsets = index;
        }
    }
}
