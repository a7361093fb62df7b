/*
 * Declares IIQAcqHandler, one IDisposable surface that gathers settable acquisition inputs, result
 * properties, setup and execute methods, completion and trigger events, array-manager access and
 * remoting hooks, plus the MAC engine family around it. IMacEngine, IMacMeasBase, IMacIQMeasBase
 * and IMacSyncEngine layer engine variants on IMac and INamedComponent, and ILseqCooperated and
 * ILseqDescriptor add list-sequencer roles. Only signatures are fixed here, so validation,
 * defaults and any required order of setup and execution calls are left to implementations.
 * Category attributes group the handler's members for design-time property browsing.
 */
namespace Agilent.SA.MAC
{
    #region using directives

    using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Remoting;
using Agilent.SA.Dsp;
using Agilent.Common.MemoryManager;
using Keysight.NativeMemory.Arrays;
using Agilent.SA.MAC;
using Agilent.SA.MAC.MiscEnums;
using Agilent.SA.MAC.PhysicsEnums;
using Keysight.SA.InstConfInterfaces;
using Physics = Agilent.Physics;

    #endregion

    /// <summary>
    /// Every property here is read-write except DataFloat, ExDataFloat, DataFloatEx2,
    /// SAInputOutputs and IsSynchronized, so holders of the interface can write result properties
    /// such as ActualAcquisitionPoints as well as inputs; inheriting IDisposable lets callers scope
    /// a handler in a using block.
    /// </summary>
    public interface IIQAcqHandler : IDisposable
    {
        #region IQAcqHandler Input Parameters
        /// <summary>
        /// Category only affects how design-time tools such as a PropertyGrid group the member; it
        /// places no constraint on values, so ranges and units are enforced, if at all, by the
        /// implementation.
        /// </summary>
        [Category("IQAcqHandler Parameters")]
        int AcquisitionPoints { get; set; }
        [Category("IQAcqHandler Parameters")]
        double AcquisitionTime { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool ADCDirect { get; set; }
        [Category("IQAcqHandler Parameters")]
        AdcDither ADCDither { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool LoDither { get; set; }
        [Category("IQAcqHandler Parameters")]
        Agilent.SA.Types.ImageShiftMixingLockEnum LoMixingMode { get; set; }
            
        /// <summary>
        /// AmpcorIDs, like IFAutomation, IFPathSelectionScheme and PlatformDatabase, carries no
        /// Category attribute, so a PropertyGrid lists it under its default Misc group rather than
        /// with the other IQAcqHandler parameters.
        /// </summary>
        string[] AmpcorIDs { get; set; }

        [Category("IQAcqHandler Parameters")]
        Agilent.SA.GPSA.IAmpcorHandler AmpcorHandler { get; set; }

        [Category("IQAcqHandler Parameters")]
        Agilent.SA.GPSA.IMPAdapterAmpcorHandler MPAdapterAmpcorHandler { get; set; }
            
        [Category("IQAcqHandler Parameters")]
        bool ArbitrarySampleRate { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool AutoAttenuator { get; set; }
        [Category("IQAcqHandler Parameters")]
        double CenterFrequency { get; set; }
        [Category("IQAcqHandler Parameters")]
        double ChannelFilterAlpha { get; set; }
        [Category("IQAcqHandler Parameters")]
        double ChannelFilterBandwidth { get; set; }
        [Category("IQAcqHandler Parameters")]
        double ChannelFilterBandwidthRatio { get; set; }
        [Category("IQAcqHandler Parameters")]
        ChannelFilterShapeEnum ChannelFilterShape { get; set; }
        [Category("IQAcqHandler Parameters")]
        ChannelFilterTapMode ChannelFilterMode { get; set; }
        [Category("IQAcqHandler Parameters")]
        double ChannelFilterDelay { get; set; }
        [Category("IQAcqHandler Parameters")]
        int ChannelFilterTapCount { get; set; }
        /// <summary>
        /// ChannelFilterTapCount and ChannelFilterTaps are set independently; nothing in the
        /// contract ties the count to the array's Length, so the two can disagree unless the
        /// implementation reconciles them.
        /// </summary>
        [Category("IQAcqHandler Parameters")]
        double[] ChannelFilterTaps { get; set; }
        [Category("IQAcqHandler Parameters")]
        DataFormat DataFormat { get; set; }
        [Category("IQAcqHandler Parameters")]
        string DataSourceLocation { get; set; }
        [Category("IQAcqHandler Parameters")]
        LocationType DataSourceLocationType { get; set; }
        [Category("IQAcqHandler Parameters")]
        SimulationType DataSourceSimulationType { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool ElecAttBypass { get; set; }
        [Category("IQAcqHandler Parameters")]
        double ElecAttenuation { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool ExtendIfFlatness { get; set; }
        [Category("IQAcqHandler Parameters")]
        double ExternalAtten { get; set; }
        [Category("IQAcqHandler Parameters")]
        RBWType FilterShape { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool ForceFrameTrigSync { get; set; }
        [Category("IQAcqHandler Parameters")]
        double FrameTriggerPeriod { get; set; }
        [Category("IQAcqHandler Parameters")]
        PeriodTrigSyncSource FrameTriggerSync { get; set; }
        [Category("IQAcqHandler Parameters")]
        Agilent.SA.Types.RfBurstTriggerBandwidth FrameTrigSyncRfBurstBandwidth { get; set; }
        [Category("IQAcqHandler Parameters")]
        double FrameTrigOffsetOnce { get; set; }
        [Category("IQAcqHandler Parameters")]
        Agilent.SAPhysics.FrequencyMaskTrigger.FrequencyMaskTriggerSetup FrequencyMaskTriggerSetup { get; set; }
        [Category("IQAcqHandler Parameters")]
        Physics.TriggerTimeQualificationCriteria TriggerTimeQualificationCriterion { get; set; }
        [Category("IQAcqHandler Parameters")]
        double TriggerTimeQualifyDuration1 { get; set; }
        [Category("IQAcqHandler Parameters")]
        double TriggerTimeQualifyDuration2 { get; set; }
        [Category("IQAcqHandler Parameters")]
        AccumulationMode AccumulationMode { get; set; }
        [Category("IQAcqHandler Parameters")]
        int AccumulationCount { get; set; }
        [Category("IQAcqHandler Parameters")]
        int AccumulationPeriod { get; set; }
        [Category("IQAcqHandler Parameters")]
        double IFBW { get; set; }
        [Category("IQAcqHandler Parameters")]
        double IFGain { get; set; }
        IFAutomationType IFAutomation { get; set; }
        IFPathSelectionScheme IFPathSelectionScheme { get; set; }
        /// <summary>
        /// IFType here is the IFTypes enum, while IMacIQMeasBase declares IFType as a string, so
        /// code moving a value between the two contracts must convert it.
        /// </summary>
        [Category("IQAcqHandler Parameters")]
        IFTypes IFType { get; set; }
        [Category("IQAcqHandler Parameters")]
        LOMode LOMode { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool LowBandSwitchBypass { get; set; }
        [Category("IQAcqHandler Parameters")]
        double FeGain { get; set; }
        [Category("IQAcqHandler Parameters")]
        Agilent.SA.Types.ManualAutoOff FeGainMode { get; set; }
        /// <summary>
        /// RFInputPowerRange is an interface-typed reference, so unlike the enum and numeric
        /// settings around it, it can hold null.
        /// </summary>
        [Category("IQAcqHandler Parameters")]
        IRFInputPowerRange RFInputPowerRange { get; set; }
        [Category("IQAcqHandler Parameters")]
        double MechAttenuation { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool MechAttBypass { get; set; }
        [Category("IQAcqHandler Parameters")]
        double SecondInputAttenuation { get; set; }
        [Category("IQAcqHandler Parameters")]
        PreAmpMode PreAmpMode { get; set; }
        [Category("IQAcqHandler Parameters")]
        double PreFilterBW { get; set; }
        [Category("IQAcqHandler Parameters")]
        PreFilterEnable PreFilterEnable { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool UsePreSelector { get; set; }
        [Category("IQAcqHandler Parameters")]
        double PreSelectorOffset { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool LowNoiseTuning { get; set; }
        [Category("IQAcqHandler Parameters")]
        double SampleTime { get; set; }
        [Category("IQAcqHandler Parameters")]
        double TriggerDelay { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool TriggerDelayState { get; set; }
        [Category("IQAcqHandler Parameters")]
        double TriggerHoldoff { get; set; }
        [Category("IQAcqHandler Parameters")]
        Agilent.SA.Types.TriggerHoldoffType TriggerHoldoffType { get; set; }
        [Category("IQAcqHandler Parameters")]
        double TriggerLevel { get; set; }
        [Category("IQAcqHandler Parameters")]
        TriggerSlope TriggerSlope { get; set; }
        [Category("IQAcqHandler Parameters")]
        TriggerSource TriggerSource { get; set; }
        [Category("IQAcqHandler Parameters")]
        Agilent.SA.Types.RfBurstTriggerBandwidth RfBurstTriggerBandwidth { get; set; }

        [Category("IQAcqHandler Parameters")]
        Agilent.SA.Types.RfBurstTriggerLevelType RfBurstTriggerLevelType { get; set; }

        [Category("IQAcqHandler Parameters")]
        double TriggerTimeout { get; set; }
        [Category("IQAcqHandler Parameters")]
        double AutoTriggerTime { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool AutoTrigger { get; set; }

        [Category("IQAcqHandler Parameters")]
        int VideoDecimation{ get; set; }
        [Category("IQAcqHandler Parameters")]
        AutoManual VideoDecimationMode{ get; set; }
        [Category("IQAcqHandler Parameters")]
        PhysicsEnums.OnOff TimeCorrections { get; set; }
        
        [Category("IQAcqHandler Parameters")]
        Agilent.SA.MAC.ListInfo.ListIqInfo[] HWAccListIqConfig {get; set;}
        #endregion

        #region IQAcqHandler Input Parameters for hardware gated corrections
        /// <summary>
        /// The gate settings are split across two regions, recovery, method, level, control and
        /// polarity here and delay, source and duration in the next; regions are editor grouping
        /// only and change nothing for implementers.
        /// </summary>
        [Category("IQAcqHandler Parameters")]
        AutoManual GateRecoveryMode { get; set; }

        [Category("IQAcqHandler Parameters")]
        PhysicsGateMethod GateMethod { get; set; }

        [Category("IQAcqHandler Parameters")]
        double GateLevel { get; set; }
        [Category("IQAcqHandler Parameters")]
        GateControl GateControl { get; set; }
        [Category("IQAcqHandler Parameters")]
        GatePolarity GatePolarity { get; set; }
        #endregion

        #region IQAcqHandler Gate Parameters
        [Category("IQAcqHandler Parameters")]
        double GateDelay { get; set; }
        [Category("IQAcqHandler Parameters")]
        GateSource GateSource { get; set; }
        [Category("IQAcqHandler Parameters")]
        double GateDuration { get; set; }
        #endregion

        #region IQAcqHandler Fast Capture Parameters
        [Category("IQAcqHandler Parameters")]
        bool FastCaptureActivated { get; set; }
        /// <summary>
        /// FastCaptureLength is a long, unlike the int AcquisitionPoints, so a fast-capture length
        /// can exceed int.MaxValue (2,147,483,647).
        /// </summary>
        [Category("IQAcqHandler Parameters")]
        long FastCaptureLength { get; set; }
        [Category("IQAcqHandler Parameters")]
        Agilent.SA.Types.FastCaptureDataFormatType FastCaptureDataFormat {get; set;}
        #endregion
        #region IQAcqHandler Segmented Parameters
        [Category("IQAcqHandler Parameters")]
        bool SegmentedCaptureActivated { get; set; }
        [Category("IQAcqHandler Parameters")]
        int SegmentCount { get; set; }
        [Category("IQAcqHandler Parameters")]
        double SegmentTimeout { get; set; }
        /// <summary>
        /// Segment pre-trigger, post-trigger and length each come as a double time plus an int
        /// point count, and FixedSegmentLength sits beside them; the contract does not state how
        /// the members of each pair relate when both are set.
        /// </summary>
        [Category("IQAcqHandler Parameters")]
        double SegmentPreTrigger { get; set; }
        [Category("IQAcqHandler Parameters")]
        int SegmentPreTriggerPoints { get; set; }
        [Category("IQAcqHandler Parameters")]
        double SegmentPostTrigger { get; set; }
        [Category("IQAcqHandler Parameters")]
        int SegmentPostTriggerPoints { get; set; }
        [Category("IQAcqHandler Parameters")]
        TriggerSource SegmentTrigger { get; set; }
        [Category("IQAcqHandler Parameters")]
        double SegmentTriggerLevel { get; set; }
        [Category("IQAcqHandler Parameters")]
        TriggerSlope SegmentTriggerSlope { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool FixedSegmentLength { get; set; }
        [Category("IQAcqHandler Parameters")]
        double SegmentLength { get; set; }
        [Category("IQAcqHandler Parameters")]
        int SegmentLengthPoints { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool FastSegmentRearm { get; set; }
        #endregion

        #region Input Parameters: Resource
        /// <summary>
        /// ResourceLock is a Guid, a value type, so it can never be null; any no-lock state has to
        /// be expressed as some particular Guid value.
        /// </summary>
        [Category("IQAcqHandler Parameters")]
        System.Guid ResourceLock { get; set; }
        [Category("IQAcqHandler Parameters")]
        bool PipelinedAcqEnabled { get; set; }
        #endregion

        #region Input Parameters:Others
        /// <summary>
        /// PlatformDatabase is a non-generic Hashtable, so keys and values are object-typed and
        /// readers must cast, with a wrong assumption surfacing only at runtime as an
        /// InvalidCastException.
        /// </summary>
        System.Collections.Hashtable PlatformDatabase { get; set; }
        #endregion

        #region IQAcqHandler Results

        [Category("IQAcqHandler Results")]
        int ActualAcquisitionPoints { get; set; }
        [Category("IQAcqHandler Results")]
        double ActualIFBw { get; set; }
        [Category("IQAcqHandler Results")]
        double ActualAcqTime { get; set; }
        [Category("IQAcqHandler Results")]
        double TriggerInterpolatorTime { get; set; }

        /// <summary>
        /// DataFloat, ExDataFloat and DataFloatEx2 are get-only and use three buffer types: a
        /// managed float array, the memory manager's ArraySegmentEx&lt;float&gt; and SingleArray
        /// from Keysight.NativeMemory.Arrays; the signatures do not say whether they describe the
        /// same samples.
        /// </summary>
        [Category("IQAcqHandler Results")]
        float[] DataFloat { get; }

        [Category("IQAcqHandler Results")]
        ArraySegmentEx<float> ExDataFloat { get; }

        [Category("IQAcqHandler Results")]
        SingleArray DataFloatEx2 { get; }

        /// <summary>
        /// The remote result lists are keyed by string and hold double arrays, float arrays or
        /// AcqBufferDataReady entries respectively; indexing a Dictionary with an absent key throws
        /// KeyNotFoundException, so readers wanting a soft miss use TryGetValue.
        /// </summary>
        [Category("IQAcqHandler Results")]
        Dictionary<string, double[]> DataRemoteList { get; set; }

        [Category("IQAcqHandler Results")]
        Dictionary<string, float[]> DataFloatRemoteList { get; set; }

        [Category("IQAcqHandler Results")]
        Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady> ExDataRemoteList { get; set; }

        [Category("IQAcqHandler Results")]
        double SampleInterval { get; set; }

        [Category("IQAcqHandler Results")]
        double ClippingLevel { get; set; }
        /// <summary>
        /// ErrorsAndWarnings and StatusBits use the same untyped Hashtable storage as
        /// PlatformDatabase; indexing a Hashtable with a missing key returns null instead of
        /// throwing, so a lookup result must be null-checked before casting to a value type.
        /// </summary>
        [Category("IQAcqHandler Results")]
        Hashtable ErrorsAndWarnings { get; set; }
        [Category("IQAcqHandler Results")]
        Hashtable StatusBits { get; set; }
        [Category("IQAcqHandler Results")]
        Agilent.SAPhysics.IQPairs.FeldsparHardbopControl HardbopControl { get; set; }
        #endregion

        #region Settings

        /// <summary>
        ///     Gets or sets a value indicating whether dynamic range mode is enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        ///     Gets or sets the copy from system on setup type.
        /// </summary>
        CopyFromSystemOnSetupType CopyFromSystemOnSetup { get; set; }

        /// <summary>
        ///     Gets the SA input outputs settings.
        /// </summary>
        ISAInputOutputSettings SAInputOutputs { get; }

        /// <summary>
        ///     Gets or sets the variables for the active engine.
        /// </summary>
        IVariables Variables { get; set; }

        /// <summary>
        ///     Gets or sets the identifier.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is synchronized.
        /// </summary>
        bool IsSynchronized { get; }

        /// <summary>
        ///     Gets or sets the name of the object.
        /// </summary>
        string Name { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// With a void return, the caller's dictionary is the only channel this signature offers
        /// for values to flow back. parName defaults to null, but a default declared on an
        /// interface method applies only to calls made through an IIQAcqHandler-typed reference,
        /// since C# takes defaults from the compile-time type at the call site.
        /// </summary>
        void GetPhysicsRequestParameterValue(Dictionary<string, object> dicPar, string parName = null);

        /// <summary>
        /// Unlike the getter, parName has no default here, so every call must pass a name argument
        /// explicitly, even if that argument is null.
        /// </summary>
        void SetPhysicsRequestParameterValue(Dictionary<string, object> dicPar, string parName);

        /// <summary>
        ///     Stores the object to be called for the RemoteHostCommunicationTimeout event of the engine when in Remote() mode
        /// </summary>
        /// <param name="ev">Object to be called when this event is fired on an engine in Remote() mode</param>
        /// <param name="add">If true, the event handler is added, if false, the event handler is removed</param>
        void AttachRemoteTimeoutEventHandler(EventHandler ev, bool add);

        /// <summary>
        ///     Initializes the specified handler.
        /// </summary>
        /// <param name="handler">The handler.</param>
        void Initialize(IMac handler);

        void PrepareResources();

        void ReleaseResources();

        void Setup();

        void PreviewSettings();

        void Execute();

        void ExecuteSetupOnly();

        void AdjustRemoteAcqDataBufferAndIPAddress(string ipAddress, int instrumentPort);

        void ConfigLocalSpecificParameters(Dictionary<string, object> dic);

        void ConfigLocalSyncRoute(Physics.SyncConfig sc);

        void ConfigLocalRemoteList(string ipAddr);

        void ConfigRemoteSpecificParameters(Dictionary<string, object> dic);

        /// <summary>
        /// The caller supplies the destination ArraySegmentEx&lt;float&gt; and an untyped Hashtable
        /// describing the request; the bool return is the only outcome the signature reports, so
        /// callers check it before relying on the buffer's contents.
        /// </summary>
        bool RequestFastCaptureData(Hashtable captureRequest, ArraySegmentEx<float> fastCaptureBuffer);

        /// <summary>
        /// Both parameters are object-typed, so through method-group parameter variance this method
        /// can be subscribed to EventHandler or any delegate whose two parameters are reference
        /// types.
        /// </summary>
        void OnAbortCompleted(object sender, object args1);

        void ApplySAInputOutputSettings();
        #endregion

        #region Events

        /// <summary> Event raised if acquisition is completed. </summary>
        event EventHandler Completed;

        /// <summary> Event raised if acquisition is aborted. </summary>
        event EventHandler Aborted;

        /// <summary> Event raised if acquisition is triggered. </summary>
        event EventHandler Triggered;

        /// <summary> Event raised if acquisition waits for trigger. </summary>
        event EventHandler WaitForTrigger;
        #endregion

        #region Abort

        /// <summary>
        ///     Aborts this instance.
        /// </summary>
        void Abort();
        #endregion

        #region ArrayManager handling

        /// <summary>
        /// The type parameter is chosen per call, so a caller can ask for a manager of any element
        /// type T; GetArrayManagerMac and SetArrayManagerMac form a second, separately named pair
        /// with the same generic shape.
        /// </summary>
        ArrayManager<T> GetArrayManager<T>();

        void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected);

        void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);

        void RemoveParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);

        ArrayManager<T> GetArrayManagerMac<T>();

        void SetArrayManagerMac<T>(ArrayManager<T> localArrManWhenDisconnected);
        #endregion

        #region Remoting

        /// <summary>
        /// GetLifetimeService, InitializeLifetimeService and CreateObjRef match the signatures of
        /// MarshalByRefObject's public members, so a class deriving from MarshalByRefObject
        /// satisfies this region without writing them, and callers holding only the interface can
        /// still reach lease and ObjRef handling.
        /// </summary>
        object GetLifetimeService();

        object InitializeLifetimeService();

        ObjRef CreateObjRef(Type requestedType);
        #endregion
    }
    #region Interfaces



    public interface ILseqCooperated
    {
        Agilent.SA.Types.ListSequencerCooperationType CooperationType { get; set; }
        /// <summary>
        /// PrimaryCooperator is typed as ILseqCooperated itself, so one cooperator can refer to
        /// another of the same kind, and CooperatedIndex is an unconstrained int whose valid range
        /// the contract does not state.
        /// </summary>
        ILseqCooperated PrimaryCooperator { get; set; }
        int CooperatedIndex { get; set; }
        void ConstructCooperation();
    }

    public interface ILseqDescriptor
    {
        /// <summary>
        /// LseqArrayManagerObserver is get-only, so the observer cannot be replaced through this
        /// interface; ResetBuffer takes no arguments and returns nothing.
        /// </summary>
        IArrayManagerObserverImpl LseqArrayManagerObserver { get; }
        void ResetBuffer();
    }

    /// <summary>
    /// IMacEngine extends IMac yet takes another IMac in Initialize, so one IMac-typed object can
    /// be initialized from a second; it declares Variables, IsSynchronized, WaitForTrigger and
    /// Triggered, which IIQAcqHandler also carries without deriving from IMacEngine.
    /// </summary>
    public interface IMacEngine : INamedComponent, IMac, IDisposable
    {
        #region Settings

        /// <summary>
        ///     Gets or sets the variables.
        /// </summary>
        /// <value>The variables.</value>
        IVariables Variables { get; set; }

        bool IsSynchronized { get; }

        /// <summary>
        /// Both events use EventHandler, whose EventArgs parameter type carries no acquisition data
        /// of its own.
        /// </summary>
        event EventHandler WaitForTrigger;
        event EventHandler Triggered;
        #endregion

        #region Methods

        /// <summary>
        ///     Initializes the specified acq handler.
        /// </summary>
        /// <param name="AcqHandler">The acq handler.</param>
        void Initialize(IMac AcqHandler);
        #endregion
    }

    /// <summary>
    /// IMacIQMeasBase lists INamedComponent, IMac and IDisposable again although IMacMeasBase
    /// already brings them in; repeating base interfaces adds nothing that implementers must
    /// provide.
    /// </summary>
    public interface IMacIQMeasBase : IMacMeasBase, IMacEngine, INamedComponent, IMac, IDisposable
    {
        #region IQAcqHandler Input Parameters

        /// <summary>
        /// None of these members carries a Category attribute, so a PropertyGrid shows them in its
        /// default group.
        /// </summary>
        AdcDither ADCDither { get; set; }
        int AcquisitionPoints { get; set; }
        double AcquisitionTime { get; set; }
        DataFormat DataFormat { get; set; }
        double ExternalAtten { get; set; }
        RBWType FilterShape { get; set; }
        double IFBW { get; set; }
        double IFGain { get; set; }
        string IFType { get; set; }
        double PreFilterBW { get; set; }
        PreFilterEnable PreFilterEnable { get; set; }
        double SampleTime { get; set; }
        int VideoDecimation { get; set; }
        AutoManual VideoDecimationMode { get; set; }
        PhysicsEnums.OnOff TimeCorrections { get; set; }

        double TriggerTimeout { get; set; }

        #endregion

        #region IQAcqHandler Results

        /// <summary>
        /// The actual-value results are get-only here, so code holding only this interface cannot
        /// overwrite them, unlike the settable counterparts on IIQAcqHandler.
        /// </summary>
        int ActualAcquisitionPoints { get; }
        double ActualIFBw { get; }

        double ActualAcqTime { get; }

        double TriggerInterpolatorTime { get; set; }

        /// <summary>
        /// Data is a double array, whereas IIQAcqHandler exposes its results as float buffers, so
        /// the two contracts hand out results with different element types.
        /// </summary>
        double[] Data { get; }
        
        double SampleInterval { get; set; }

        #endregion
    }

    /// <summary>
    /// IMacMeasBase adds a parent both as a provider and as an observer, whereas IIQAcqHandler
    /// offers only the observer hooks plus a matching removal.
    /// </summary>
    public interface IMacMeasBase : IMacEngine, INamedComponent, IMac, IDisposable
    {
        #region ArrayManager provider handling

        /// <summary>
        ///     Gets the local array manager.
        /// </summary>
        /// <typeparam name="T">Type of memory buffer to retrieve</typeparam>
        /// <returns></returns>
        ArrayManager<T> GetArrayManager<T>();

        /// <summary>
        ///     Sets a local array manager.
        /// </summary>
        /// <typeparam name="T">Type of memory buffer to set</typeparam>
        /// <param name="arrayMgr">The local ArrayManager to be used as source for memory operations</param>
        void SetArrayManager<T>(ArrayManager<T> arrayMgr);

        /// <summary>
        ///     Adds a parent array manager as provider to an array manager observer
        /// </summary>
        /// <param name="parentArrManProvider">Parent array manager provider</param>
        void AddParentArrayManagerProvider(IArrayManagerProvider parentArrManProvider);

        /// <summary>
        ///     Adds a parent array manager as observer of an array manager provider
        /// </summary>
        /// <param name="parentArrManObserver">Parent array manager observer</param>
        void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);
        #endregion
    }

    /// <summary>
    /// IMacSyncEngine also extends IArrayManager and declares an Execute with a bool result, unlike
    /// IIQAcqHandler's void Execute; Timeout is a get-only int with no unit stated in the contract.
    /// </summary>
    public interface IMacSyncEngine : IMacEngine, INamedComponent, IMac, IDisposable, IArrayManager
    {
        #region Settings

        /// <summary>
        ///     Gets a value indicating whether this IMacSyncEngine instance is valid.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        bool IsValid { get; }

        /// <summary>
        ///     Gets the timeout.
        /// </summary>
        /// <value>
        ///     The timeout.
        /// </value>
        int Timeout { get; }

        /// <summary>
        ///     Gets the synchronize root.
        /// </summary>
        /// <value>
        ///     The synchronize root.
        /// </value>
        object SyncRoot { get; }

        /// <summary>
        ///     Gets the wrapped engine.
        /// </summary>
        /// <value>
        ///     The wrapped engine.
        /// </value>
        IMacEngine WrappedEngine { get; }

        /// <summary>
        ///     Gets the type of the wrapped engine.
        /// </summary>
        /// <value>
        ///     The type of the wrapped engine.
        /// </value>
        Type WrappedEngineType { get; }
        #endregion

        #region Methods

        /// <summary>
        ///     Executes this instance.
        /// </summary>
        /// <returns></returns>
        bool Execute();
        #endregion
    }

    #endregion

}
