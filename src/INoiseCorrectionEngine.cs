namespace Agilent.SA.MAC
{
    using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using System.Collections;

    /// <summary>
    /// Swept noise-correction engine; its results are SweptData, with NumberOfValidPoints giving
    /// how many entries are valid.
    /// </summary>
    public interface INoiseCorrectionEngine : IDisposable
    {
        #region Events

        /// <summary>
        /// Event raised when new data is ready.
        /// </summary>
        event EventHandler NewDataReady;

        /// <summary> Event raised when the Data measurement is complete. </summary>
        event EventHandler DataCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// Location, location type and simulation type describe where the physics engine runs or
        /// how it is simulated.
        /// </summary>
        string PhysicsSourceLocation { get; set; }
        LocationType PhysicsLocationType { get; set; }
        SimulationType PhysicsSimulationType { get; set; }

        System.Guid ResourceLock { get; set; }

        double ReferenceLevel { get; set; }
        double ScalePerDiv { get; set; }
        double PreSelectorOffset { get; set; }
        PreAmpMode InternalPreAmp {get; set;}
        double ResolutionBandwidth { get; set; } 
        string ResolutionBandwidthType { get; set; } 
        double VideoBandwidth { get; set; }
        double CenterFrequency { get; set; }
        double Span { get; set; }
        SweepTimeAutoRule SweepTimeAutoRule { get; set; }
        /// <summary>
        /// Amount of data the engine should produce.
        /// </summary>
        int DataAmount { get; set; }
        int PhaseNoiseOpt { get; set; }

        LOMode LoMode { get; set; }

        double MechanicalAttenuation { get; set; }
        double ElectricalAttenuation { get; set; }
        double SecondInputAttenuation { get; set; }
        bool   ElecAttenBypass { get; set; }
        
        double AmplitudeAdjustment { get; set; }
        bool UseAcpPath { get; set; }
        // Sweep trace points.
        double[] BoundaryFrequencyArray { get; set; }

        // Sweep trace powers. Use NumberOfValidPoints to get the number of valid powers in this trace.
        ArraySegmentEx<float> SweptData { get; }

        // The number of valid points in the SweptData.
        int NumberOfValidPoints { get; }

        /// <summary>
        /// Untyped Hashtable; callers read errors and status through keys agreed with the
        /// implementation.
        /// </summary>
        Hashtable ErrorStatus { get; }

        #endregion

        #region General Instrument Settings

        /// <summary>
        ///   Gets or sets a value indicating whether dynamic range mode is enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        ///   Gets or sets the copy from system on setup type.
        /// </summary>
        CopyFromSystemOnSetupType CopyFromSystemOnSetup { get; set; }

        /// <summary>
        ///   Gets the SA input outputs settings.
        /// </summary>
        ISAInputOutputSettings SAInputOutputs { get; }

        /// <summary>
        ///   Gets or sets the variables for the active engine.
        /// </summary>
        IVariables Variables { get; set; }

        /// <summary>
        ///   Gets or sets the identifier.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        ///   Gets a value indicating whether this instance is synchronized.
        /// </summary>
        bool IsSynchronized { get; }

        /// <summary>
        ///   Gets or sets the name of the object.
        /// </summary>
        string Name { get; set; }

        #endregion

        #region Public Methods

        void PrepareResources();
        void ReleaseResources();

        /// <summary>
        /// Initializes the specified handler.
        /// </summary>
        /// <param name="handler">The handler.</param>
        void Initialize(IMac handler);

        /// <summary>
        /// Overload that takes a physics server location instead of an IMac handler.
        /// </summary>
        void Initialize(string physicsServerLocation);

        void Setup();

        void Execute();

        /// <summary>
        /// Clears the accumulated data before a new correction run.
        /// </summary>
        void Clear();

        /// <summary>
        /// Execute mode for scalar corrections.
        /// </summary>
        /// <param name="numberOfValidPoints">Number of data points per corrections.</param>
        /// <param name="sweptData">Scalar Data</param>
        void Execute(int numberOfValidPoints, ArraySegmentEx<float> sweptData);
        void ApplySAInputOutputSettings();

        #endregion

        #region Public Events

        /// <summary> Event raised if acquisition is completed. </summary>
        event EventHandler Completed;

        /// <summary> Event raised if acquisition is aborted. </summary>
        event EventHandler Aborted;

        /// <summary> Event raised if acquisition is triggered. </summary>
        event EventHandler Triggered;

        /// <summary> Event raised if acquisition waits for trigger. </summary>
        event EventHandler WaitForTrigger;

        #endregion

        #region Public Methods

        /// <summary>
        /// Aborts this instance.
        /// </summary>
        void Abort();

        #endregion

        #region ArrayManager handling

        /// <summary>
        /// Gets the array manager.
        /// </summary>
        /// <typeparam name="T">Type of Data Buffer to be returned.</typeparam>
        /// <returns>The ArrayManager of the requested data type</returns>
        ArrayManager<T> GetArrayManager<T>();

        /// <summary>
        /// Sets a array manager
        /// </summary>
        /// <param name="localArrManWhenDisconnected">The local array mananger when disconnected to check if allocate buffer.</param>
        /// <typeparam name="T">Type of Data Buffer to be returned.</typeparam>
        void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected);

        /// <summary>
        /// Adds a parent <see cref="ArrayManager"/> to observe
        /// </summary>
        /// <param name="parentArrManObserver">
        /// Parent <see cref="ArrayManager"/> to observe
        /// </param>
        void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);

        /// <summary>
        /// Remove the parent <see cref="ArrayManager"/> from observing
        /// </summary>
        /// <param name="parentArrManObserver">
        /// The parent ArrayManager to remove
        /// </param>
        void RemoveParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);

        /// <summary>
        /// Gets the array manager to be used by the physics engine (the remote engine), if any
        /// </summary>
        /// <typeparam name="T">Type of the buffer queried for</typeparam>
        /// <returns>ArrayManager for a physics engine, if any</returns>
        ArrayManager<T> GetArrayManagerMac<T>();
        /// <summary>
        /// The Mac manager is the one used by the physics engine; the other manager handles local
        /// buffers.
        /// </summary>
        void SetArrayManagerMac<T>(ArrayManager<T> localArrManWhenDisconnected);

        #endregion

        #region Remoting

        object GetLifetimeService();
        object InitializeLifetimeService();
        System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType);

        #endregion

    }
}
