using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.Physics.Utility;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
  /// <summary>
  /// This class is a Bebop handler class for LTE 
  /// </summary>
  public partial class BebopLteHandler : BebopHandlerBase, IDisposable
  {
    #region Variables

    /// <summary> maximum allowed number of users </summary>
    public const int MAX_NUM_USERS = 50;
    /// <summary> maximum allowed number of RBs </summary>
    public const int MAX_NUMBER_OF_RB_PER_SLOT = 100;
    /// <summary> maximum allowed number of subcarriers </summary>
    public const int MAX_NUMBER_OF_SUBCARRIER_PER_SLOT = 1200;

    /// <summary>
    /// The lengths below are counts of float elements reserved for the matching segments.
    /// </summary>
    internal const int FOFDMMEASV_LENGTH = 336280;
    internal const int DEMODBITS_LENGTH = 864000;
    internal const double SYNC_CORR_MIN = 0.4;
    private bool [] m_LteDecodedSymCW0BV;

    internal const int EQCHANFREQPERSLOT = 48000;
    #endregion

    #region ===== MEMBERS=====

    private ArraySegmentEx<float> m_FofdmMeasV = new ArraySegmentEx<float>();
    private object m_lock = new object();
    private ArraySegmentEx<float> m_LteDecodedSymSoftCW0V = new ArraySegmentEx<float>();
    private ArraySegmentEx<float> m_LteEqFreqPerSlotV2D = new ArraySegmentEx<float>();
    private Hashtable m_parameterData = new Hashtable();
    protected Hashtable m_outputData = new Hashtable();
    protected Hashtable m_hwSetupData = new Hashtable();
    Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();
    protected bool m_noError;
    private int m_error;
    private LteMeasType m_previousMeas;
    private LteMeasType m_currentMeas;
    private int m_previousLinkDirection;
    private Hashtable m_parameterDataSnapshot = new Hashtable();
    private List<string> m_snapshotDownlink = new List<string>();
    private List<string> m_snapshotUplink = new List<string>();
    /// <summary>
    /// This is fixed at construction, so the set of registered variables stays constant for the
    /// handler's lifetime.
    /// </summary>
    protected readonly bool m_isTDD;
    private bool m_isRestarted = true;
    private bool m_CheckSyncNotFound = true;
    #endregion

    #region ===== CONSTRUCTORS =====
    /// <summary>
    /// Constructor to create a Bebop LTE handler
    /// </summary>
    /// <param name="bebopServer">The BEBOP server to use for LTE</param>
    /// <param name="arrayManagerFloat">A memory array manager</param>
    /// <param name="isTDD">True to initialize the handler with TDD capabilities</param>
    public BebopLteHandler(IBebopServer bebopServer, ArrayManager<float> arrayManagerFloat, bool isTDD)
      : this(bebopServer, arrayManagerFloat, isTDD, false)
    { }
    /// <summary>
    /// Constructor to create a Bebop LTE handler
    /// </summary>
    /// <param name="bebopServer">The BEBOP server to use for LTE</param>
    /// <param name="arrayManagerFloat">A memory array manager</param>
    /// <param name="isTDD">True to initialize the handler with TDD capabilities</param>
    /// <param name="isPolarOn">True to enable Polaris measurements</param>
    public BebopLteHandler(IBebopServer bebopServer, ArrayManager<float> arrayManagerFloat, bool isTDD, bool isPolarOn)
      : base(bebopServer)
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopLteHandler", "BebopLteFddHandler");
      // This must be set before the TDD check below, which decides whether the TDD variables are
      // registered at all. Being readonly, it cannot change after construction.
      m_isTDD = isTDD;

      // These two flags are read at each AddVariableAndDataSnapshot call and reassigned before
      // each group below, so each group takes the values set just before it. The first flag
      // controls snapshotting on restart and the second on a parameter change.
      bool runSnapshotOnRestart = false;
      bool runSnapshotOnParm = true;
      // The SyncMode value is stored as an int (Auto = 1), not as the enum type.
      AddVariableAndDataSnapshot("lteSyncMode", (int)SyncMode.Auto, runSnapshotOnRestart, runSnapshotOnParm);
      AddVariableAndDataSnapshot("lteManualSyncFreqOffset", 0.0, runSnapshotOnRestart, runSnapshotOnParm);
      // The stored value is the plain int 2 from FsrFactor, not a ResamplingRate enum value.
      AddVariableAndDataSnapshot("lteResamplingRate", FsrFactor.FsrMultiple2, runSnapshotOnRestart, runSnapshotOnParm);
      AddVariableAndDataSnapshot("lteEnableSoftDemapper", false, runSnapshotOnRestart, runSnapshotOnParm);
      // This is registered without a snapshot, so it is not captured on restart or on a parameter
      // change.
      m_Variables.Add("lteNextAnalysisStartIndex", 0);

      m_Variables.Add("lteDecodedSymCW0BV", m_LteDecodedSymCW0BV);
      m_Variables.Add("lteDecodedSymSoftCW0V", m_LteDecodedSymSoftCW0V);

      // The TDD-only variables exist only when the handler is built for TDD. An FDD handler never
      // has these keys.
      if (m_isTDD)
      {
        // This group is snapshotted both on restart and on a parameter change.
        runSnapshotOnRestart = true;
        runSnapshotOnParm = true;
        AddVariableAndDataSnapshot("lteTDDLinkAllocation", (int)TddLinkAllocation.LinkAllocation0, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteTDDSpeSubframe", (int)TddSpecialSubframeConfiguration.SSF0CPNormal, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteOppDirectionPresent", false, runSnapshotOnRestart, runSnapshotOnParm);

        // This group is snapshotted only on restart, not on a parameter change.
        runSnapshotOnRestart = true;
        runSnapshotOnParm = false;
        AddVariableAndDataSnapshot("ltePhichMiDefinition", (int)PhichDurationType.Normal, runSnapshotOnRestart, runSnapshotOnParm);
        // Each vector starts as a one-element zero array until real data replaces it.
        AddVariableAndDataSnapshot("lteDataBurstSlotSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteDataBurstActiveSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteDataBurstLengthSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteDataBurstEnabledSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteDataBurstModFormatSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteDataBurstScaleFactorSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteDataBurstRBSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteDataBurstUserAllocSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteDataBurstScaleFactorUESpecificRSSecondFrameV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);

        // This group is snapshotted only on a parameter change, not on restart.
        runSnapshotOnRestart = false;
        runSnapshotOnParm = true;
        AddVariableAndDataSnapshot("ltePRACHSyncResourceV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteSRSMaxUpPtsV", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteSRSNraS1V", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
        AddVariableAndDataSnapshot("lteSRSNraS6V", new float[] { 0.0f }, runSnapshotOnRestart, runSnapshotOnParm);
      }

      // The flags are passed as literals here, so this call does not depend on the shared flag
      // variables. It is snapshotted on restart only.
      AddVariableAndDataSnapshot("lteManualSyncIndex", 0, true, false);
      // This variable and the accelerator mode below are snapshotted both on restart and on a
      // parameter change.
      AddVariableAndDataSnapshot("HardbopEnable", false, true, true);
      // The handler starts in frame-alignment mode, which is the first LteHwAccModeType value.
      AddVariableAndDataSnapshot("lteHwAccMode", BebopLteHandler.LteHwAccModeType.HW_ACC_FRAME_ALIGN, true, true);

      // This holds the isPolarOn argument. The one-argument-shorter constructor passes false.
      m_Variables.Add("IsFofdmMeasVEnable", isPolarOn);
      m_Variables.Add("fofdmMeasV", m_FofdmMeasV);
      m_Variables.Add("lteEqFreqPerSlotV2D", m_LteEqFreqPerSlotV2D);
    }
    /// <summary>
    /// On allocate memory
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    protected override void OnAllocateArraySegments(object sender, EventArgs args)
    {
      // The base allocation runs first so its segments exist before the LTE-specific ones are
      // added.
      base.OnAllocateArraySegments(sender, args);

      // The segment is reserved at its full capacity of DEMODBITS_LENGTH floats and then resized
      // to zero, so it starts empty while keeping the memory for later fills up to that size.
      this.AllocSegment(m_LteDecodedSymSoftCW0V, DEMODBITS_LENGTH).Resize(0);   // 864000
      // Reserved at FOFDMMEASV_LENGTH floats and left empty, the same as the other segments; it is
      // also published as "fofdmMeasV" in the constructor.
      this.AllocSegment(m_FofdmMeasV, FOFDMMEASV_LENGTH).Resize(0);
      // EQCHANFREQPERSLOT is 48000 floats, which is 40 times MAX_NUMBER_OF_SUBCARRIER_PER_SLOT
      // (1200 x 40).
      this.AllocSegment(m_LteEqFreqPerSlotV2D, EQCHANFREQPERSLOT).Resize(0);  // 48000
    }
    #endregion

    #region ===== SUBCLASSES AND ENUMS =====
    /// <summary>Bebop Hardware Accelerator Modes</summary>
    public enum LteHwAccModeType
    {
      /// <summary>Frame Synchronization</summary>
      HW_ACC_FRAME_ALIGN,
      /// <summary>Frame Spectrogram</summary>
      HW_ACC_FRAME_SPECT,
      /// <summary>Mod VSA</summary>
      HW_ACC_MOD_VSA,
      /// <summary>Mod Analysis</summary>
      HW_ACC_MOD_ANALYSIS,
      /// <summary>EVM Symbol Table</summary>
      HW_ACC_EVM_SYMBOL,
      /// <summary>RSTP</summary>
      HW_ACC_RSTP,
      /// <summary>Frame Polar</summary>
      HW_ACC_FRAME_POLAR
    }

    /// <summary>
    /// Sync Modes
    /// </summary>
    public enum SyncMode
    {
      /// <summary>0: Index</summary>
      Index,
      /// <summary>1: Auto</summary>
      Auto
    }
    /// <summary>
    /// Re-Sampling Rates
    /// </summary>
    public enum ResamplingRate
    {
      /// <summary>0: Multiple2</summary>
      Multiple2,
      /// <summary>1: Multiple4</summary>
      Multiple4
    }
    /// <summary>
    /// Phich Duration Types
    /// </summary>
    public enum PhichDurationType
    {
      /// <summary>0: Normal</summary>
      Normal,
      /// <summary>1: Extended</summary>
      Extended
    }
    /// <summary>
    /// FSR Demap Factors
    /// </summary>
    /// <remarks>We are using the byte type since the enumeration is also used as indices into arrays.</remarks>
    public enum FsrDemapFactor : byte
    {
      /// <summary> 0: FsrDemapMultiple1 </summary>
      FsrDemapMultiple1 = DEMAP_FACTOR_1,
      /// <summary> 1: FsrDemapMultiple2 </summary>
      FsrDemapMultiple2 = DEMAP_FACTOR_2,
      /// <summary> 2: FsrDemapMultiple4 </summary>
      FsrDemapMultiple4 = DEMAP_FACTOR_4,
      /// <summary> 3: FsrDemapMultiple8 </summary>
      FsrDemapMultiple8 = DEMAP_FACTOR_8,
    }
    /// <summary>
    /// FSR Factors
    /// </summary>
    /// <remarks>We are using the fixed integers specified in the IDD rather than an enumeration.</remarks>
    public struct FsrFactor
    {
      /// <summary> 0: FsrMultiple2 </summary>
      public const int FsrMultiple2 = 2;
      /// <summary> 1: FsrMultiple4 </summary>
      public const int FsrMultiple4 = 4;
      /// <summary> 2: FsrMultiple8 </summary>
      public const int FsrMultiple8 = 8;
      /// <summary> 3: FsrMultiple12 </summary>
      public const int FsrMultiple12 = 12;
      /// <summary> 4: FsrMultiple16 </summary>
      public const int FsrMultiple16 = 16;
      /// <summary> 5: FsrMultiple24 </summary>
      public const int FsrMultiple24 = 24;
      /// <summary> 6: FsrMultiple32 </summary>
      public const int FsrMultiple32 = 32;
      /// <summary> 7: FsrMultiple48 </summary>
      public const int FsrMultiple48 = 48;
      /// <summary> 8: FsrMultiple64 </summary>
      public const int FsrMultiple64 = 64;
      /// <summary> 9: FsrMultiple96 </summary>
      public const int FsrMultiple96 = 96;
      /// <summary> 10: FsrMultiple128 </summary>
      public const int FsrMultiple128 = 128;
      /// <summary> 11: FsrMultiple192 </summary>
      public const int FsrMultiple192 = 192;
      /// <summary> 12: FsrMultiple256 </summary>
      public const int FsrMultiple256 = 256;
      /// <summary> 13: FsrMultiple384 </summary>
      public const int FsrMultiple384 = 384;
      /// <summary> 14: FsrMultiple512 </summary>
      public const int FsrMultiple512 = 512;
      /// <summary> 15: FsrMultiple768 </summary>
      public const int FsrMultiple768 = 768;
    }

    #endregion
  }  // end class BebopLteHandler : BebopHandlerBase

}
