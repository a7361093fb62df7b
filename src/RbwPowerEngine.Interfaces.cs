using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using Agilent.Common.MemoryManager;
using Agilent.SA.GPSA;
using Agilent.SA.Types;
using Agilent.SA.Dsp;
using Agilent.SA.RathMath;
using Agilent.SAPhysics.Hardware;
using Agilent.SAPhysics.Interfaces;
using Agilent.SAPhysics.Power;
using Agilent.SAPhysics.LoFrequencySweep;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces20;
using Agilent.SAPhysics.Interfaces9;
using Keysight.SAPhysics.Interfaces30;

using AscDsp = Agilent.SA.BackusDsp;
using IComplex = Agilent.SA.Complex.IComplex;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Contract for an engine that measures power and PSD over a resolution bandwidth. It is
    /// IDisposable, so an engine that is set aside must be disposed by its owner. It also carries
    /// the remoting lifetime members, so a client may reach it across an application-domain
    /// boundary.
    /// </summary>
    public interface IRbwPowerEngine : IDisposable
    {
       /// <summary>
       /// Needed to store certain events whose delegates were marked as internal in (Calculations9Interface Dll in CVS)
       /// </summary>
       EventHandler AcqCompletedEventHandler
       { get; }

       /// <summary>
       /// Acquisition Handler for zero span.
       /// </summary>
       ISASweepAcqHandler ZeroSpanAcqHandler { get; set; }

       /// <summary>
       /// Window bandwidth in PSD (Hz).
       /// </summary>
       double PsdBW { get; set; }

       /// <summary>
       /// Result power.
       /// </summary>
       double ResultPower { get; }

       /// <summary>
       /// Resultant PSD.
       /// </summary>
       double ResultPSD { get; }

       /// <summary>
       /// True if the measurement is done, even if the SA is disconnected.
       /// </summary>
       bool IsDone { get; }

       /// <summary>
       /// Parent that owns this RbwPowerEngine
       /// </summary>
       IVariables Variables { get; set; }

       /// <summary>
       /// Identifier
       /// </summary>
       int ID { get; set; }

       /// <summary>
       /// Reports whether the engine is synchronized. No other member on this contract states what
       /// that covers.
       /// </summary>
       bool IsSynchronized { get; }
       
       /// <summary>
       /// A string used to name an engine. Useful for distinguishing nested engines.
       /// This name can be used to identify an engine in an engine graph.
       /// </summary>
       string Name { get; set; }

       /// <summary>
       /// True for engines that are part of the active graph, false for discarded engines.
       /// </summary>
       bool Enabled { get; set; }

       /// <summary>
       /// Public access of the array manager so that another engine can reuse
       /// the ArrayManager when this engine is being disposed.
       /// NOTE: this is not guaranteed to be the engine's array manager but can either be this engine's local array manager OR the one
       /// from parent MAC (ArrManFromParent). For the "deepest" engine, this should never be from the parent but should always be
       /// it's own local array manager.
       /// </summary>
       IArrayManagerObserverImpl ArrayManagerObserver { get; }

        /// <summary>
        /// Initial setup, do not touch parent variables.  And don't prepare resource here.
        /// Added since the measure button setup call variables to parent before prepare 
        /// resoruces could be called.
        /// </summary>
        void Setup();

        /// <summary>
        /// Source of measurement results.
        /// </summary>
        void Execute();

        /// <summary>
        /// Called directly by a client application.
        /// </summary>
        /// <param name="handler">Owner.</param>
        void Initialize( IMac handler );

        /// <summary>
        /// Raised when Execute finishes. IsDone can be read afterwards, and it stays true even when
        /// the SA is disconnected.
        /// </summary>
        event EventHandler Completed;
        /// <summary>
        /// Raised after Abort stops the measurement. When that happens, Completed cannot be relied
        /// on to mark the end of a run.
        /// </summary>
        event EventHandler Aborted;
        event EventHandler Triggered;
        event EventHandler WaitForTrigger;

        /// <summary>
        /// Stop the measurement.
        /// </summary>
        void Abort();
         
        #region IMacEngine Members

        /// <summary>
        /// Prepares the resources.
        /// </summary>
        void PrepareResources();

         /// <summary>
         /// Release the resources
         /// </summary>
        void ReleaseResources();

        //The 'getter' first gets the local arrManWhenDisconnected. If that is null, then it gets the one from the paren
        //If that is null then it returns null. Its caller should construct a new ArrayManager. When the 'setter' is called,
        //even if disconnectedArrMan == null, it should always save the ArrayManager that is passed into it
        Agilent.Common.MemoryManager.ArrayManager<T> GetArrayManager<T>() ;
        
        /// <summary>
        /// Keeps the given manager even when it is null. Clearing the local manager is done this
        /// way, and GetArrayManager then falls back to the parent's manager.
        /// </summary>
        void SetArrayManager<T>(Agilent.Common.MemoryManager.ArrayManager<T> localArrManWhenDisconnected);

        /// <summary>
        /// Adds a "parent" array manager observer to an Engine. 
        /// the parent ArrayManager is required typically by GpsaProxy when this engine is being disconnected (and destroyed which also destoys the parent's ArrayManager, as this engine's parent is the GpsaProxy). For such cases, we use the parents ArrayManager because its operator 
        /// functionality replaces that of the destroyed GpsaProxy's ArrayManager. 
        /// </summary>
        /// <param name="parentArrManObserver"></param>
        void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)  ;

        /// <summary>
        /// Undoes AddParentArrayManagerObserver. Call it before the parent is destroyed, so the
        /// engine does not keep a reference to a parent manager that has been torn down.
        /// </summary>
        void RemoveParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver) ;
        
        #endregion


        #region MAC-ARRAYMANAGER Methods

        //The 'getter' first gets the local arrManWhenDisconnected. If that is null, then it gets it from the parent's (IMacInternal) parent's MAC. Then MAC will return it's _localArrManForThisMac. 
        //If that is null then it returns null. Its caller should construct a new ArrayManager. When the 'setter' is called,
        //even if localArrMan == null, it should always save the ArrayManager that is passed into it
        ArrayManager<T> GetArrayManagerMac<T>();

        /// <summary>
        /// The MAC-level counterpart of SetArrayManager. It too stores the value even when that
        /// value is null.
        /// </summary>
        void SetArrayManagerMac<T>(ArrayManager<T> localArrManWhenDisconnected);
 
        #endregion    

        /// <summary>
        /// Remoting lifetime members are repeated here so that callers holding only this interface
        /// can manage the lease of a remote engine.
        /// </summary>
        object GetLifetimeService();

        /// <summary>
        /// Returns the lease object that controls how long the remote instance stays alive. Whether
        /// the lease is infinite depends on the implementing class.
        /// </summary>
        object InitializeLifetimeService();

        /// <summary>
        /// Builds the ObjRef used to marshal this engine to another application domain.
        /// </summary>
        ObjRef CreateObjRef(Type requestedType);
    }

}

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Interface to get reference power from integrated bandwidth W1 object.
    /// </summary>
    public interface IReferenceCollector  
    {
        /// <summary>
        /// Power inclusing BW correction factor.
        /// </summary>
        double PowerInDBm { get; }

        /// <summary>
        /// PSD in dBm/Hz.
        /// </summary>
        double PsdInDBmPerHz { get; }

        /// <summary>
        /// PSD in dBm/MHz.
        /// </summary>
        double PsdInDBmPerMHz { get; }
        
        /// <summary>
        /// IntegratedBW.
        /// </summary>
        double IntegratedBW { get; }

        /// <summary>
        /// IntegratedCarrierIndices.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<Nullable<int>> IntegratedCarrierIndices { get; }

        /// <summary>
        /// Execute the measurement calculations
        /// </summary>
        void Execute(IEnumerable<AcpChannelResults> channelResultsTable);
    }
}
