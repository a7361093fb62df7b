/*
 * Runs EVDO reverse-link rho analysis slot by slot through an analysis engine reached via
 * BebopInterface, then republishes the engine's results as named variables. Initialize sizes the
 * per-slot float segments and binds them into per-slot output Hashtables, and
 * OnAllocateArraySegments later reserves their capacity. ExecuteTaskCompositeAnalysis selects the
 * CDE measurement and sends parameters plus init only while m_NeedInit is set. It then feeds the
 * captured samples, runs go once per slot, and copies each slot's outputs into m_Variables and the
 * per-slot trace sets. After a successful run with EVDOUpSubtype 0 it switches to the CAU
 * measurement for one more go. Failures travel in m_noError and the "Bebop Error ID" variable.
 */
namespace Agilent.SA.MAC
{
  using System.Collections;
  using Agilent.Common.MemoryManager;
  using Agilent.SA;
  using Agilent.SA.Dsp;
  using Agilent.SA.MAC.EVDO;
  using Agilent.SA.Types;
  /// <summary>
  /// Subclass of RevDemodBebopHandlerBase, which supplies the per-slot arrays such as m_globalEVMV,
  /// the tables m_outputDataSlot, m_parameterDataCde and m_parameterDataCau, and BebopInterface.
  /// This class sizes and fills them.
  /// </summary>
  public class BebopRLRhoCdma1xevHandler : RevDemodBebopHandlerBase
  {
    #region fields
    /// <summary>
    /// Count of slots whose go call succeeded in the last NextBopGoDataFetch run. A zero forces
    /// BebopSlotRtn to false at the end of ExecuteTaskCompositeAnalysis.
    /// </summary>
    protected int m_numOfActiveSlots;
    /// <summary>
    /// Outcome of the last run. NextBopGoDataFetch sets it, CompositeAnalysis forces it true when
    /// the last error ID is 11, and ChannelAnalysis overwrites it with the CAU go result when that
    /// pass runs.
    /// </summary>
    protected bool m_bebopSlotRtn;
    /// <summary>
    /// One float segment per slot, created in Initialize and given 4096 floats of capacity in
    /// OnAllocateArraySegments. It is bound into each slot's output table under scrambledChipV.
    /// </summary>
    protected ArraySegmentEx<float>[] m_scrambledChipV;
    #endregion

    #region Preperties
    /// <summary>
    /// Read-only view of m_bebopSlotRtn, grouped under this category in property browsers.
    /// </summary>
    [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
    public bool BebopSlotRtn 
    { 
        get
        {
            return m_bebopSlotRtn;
        }
        
    }

    #endregion
    /// <summary>
    /// When set, composite-analysis parameters and init are sent again. Only a slot whose go
    /// succeeded clears it; failures, SetupTask and EnableSupportMethod set it.
    /// </summary>
    private bool m_NeedInit = true;
    /// <summary>
    /// Same role for the CAU measurement. ApplyPostprocAnalysis clears it right after its init
    /// call, so CAU parameters such as MeasOffset are sent once per task setup.
    /// </summary>
    private bool m_CAUNeedInit = true;
    /// <summary>
    /// Per-slot trace sets keyed by slot index 0 to 15, exposed as the variable "Bebop Result
    /// Traces by Slot".
    /// </summary>
    private Variables m_TracesSlot = new Variables();
    /// <summary>
    /// Active flag per slot. The loops that reset it walk all 32 entries.
    /// </summary>
    protected bool[] m_activeSlot = new bool[32];

    public BebopRLRhoCdma1xevHandler()
      : base()
    {
      // Creates empty per-slot and CAU tables, so the handler has them even before Initialize
      // rebuilds them.
      CreateOutputDataTable();
    }

    public BebopRLRhoCdma1xevHandler(Agilent.SA.InstInterfaces.IBebopServer bebopServer)
      : base(bebopServer)
    {
      // Default mediator name. Initialize replaces it with its mediatorName argument, and
      // PrepareResources passes it back to setMediator.
      RadioLink = "EVDOUplink";
      CreateOutputDataTable();
    }


    /// <summary>
    /// Builds every per-slot table from a new Hashtable, so repeated calls from Initialize and
    /// PrepareResources never hit Hashtable.Add with an existing key. Only slot 0 gets the
    /// capture-length descrambledChipV entry.
    /// </summary>
    public override void AddElementsOutputData()
    {
      for (int i = 0; i < m_maxTotalNumSlots; i++)
      {
        m_outputDataSlot[i] = new Hashtable(); 
        if (i == 0)
          ConstructOutputDataSlot((Hashtable)m_outputDataSlot[i], i, true);
        else
          ConstructOutputDataSlot((Hashtable)m_outputDataSlot[i], i, false);
      }
       
      // Construct output data
      m_outputDataCau = new Hashtable();
      // The CAU table holds one vector, bound to m_channelAnalysisDespreadSymbolPowerV, which
      // ChannelAnalysis reads back after getOutputData.
      var despreadSymbolPowerVector = new Bebop.ManagedVector();
      despreadSymbolPowerVector.Data = m_channelAnalysisDespreadSymbolPowerV;
      m_outputDataCau.Add("channelAnalysisDespreadSymbolPowerV", despreadSymbolPowerVector);
    }

    protected override void ConstructVariables()
    {
      // Base variables are registered first, and the keys added here extend that set.
      base.ConstructVariables();
      // add the variables of this analysis task
      float[] tmpFloatArray = {0.0f};
      int[] tmpIntArray = {0};
      bool[] tmpBoolArray = { false };
      // Hands a one-element array to AllocSegment for initArraySegF. That segment is then the
      // starting value of vector-valued entries here and in AddTraceElements.
      var tmpAreaManager = new ArrayManager<float>(tmpFloatArray);
      tmpAreaManager.AllocSegment(initArraySegF, tmpFloatArray.Length);

      //*** Initial Values
      m_Variables.Add("ActiveAutoMan", true);
      m_Variables.Add("activeIDThresholdSettingMode", true);
      m_Variables.Add("activeIDMode", 0); //kEVDO_ACTIVE_CHANNEL_CDP_AM //GeieMeasureActiveIDMode
      m_Variables.Add("alpha", 0.15f);
      m_Variables.Add("analysisMode", 1); // Ap
      m_Variables.Add("codeLevelForPkCDE", 0); //GeieCodeLevel
      m_Variables.Add("evmIncludingIQOffset", true);
      m_Variables.Add("maximumCodeLevel", 6);
      m_Variables.Add("MeasOffset", 0);
      m_Variables.Add("minimumCodeLevel", 2);
      m_Variables.Add("spectralInversion", true);
      m_Variables.Add("timingEstimationNumChipsScalingFactor", 1); //1, 2, 64
      m_Variables.Add("totalNumSlots", 1);


      // Bebop Results
      m_Variables.Add("Bebop Error ID", 0);
      // ExecuteTaskCompositeAnalysis overwrites these results. TakeTracesBySlotOffset writes keys
      // from the chosen slot table, and UpdateActiveStatus writes NumOfActiveSlotsSr and
      // IsActiveSlotVr.
      m_Variables.Add("activeFlagBV", tmpBoolArray);
      m_Variables.Add("firstPcgIndex", 0);
      m_Variables.Add("NumOfActiveSlotsSr", 0);
      m_Variables.Add("scrambledChipV", initArraySegF);
      bool[] boolArray = new bool[32];
      // Starts as a new 32-entry array; UpdateActiveStatus later assigns m_activeSlot to this
      // variable.
      m_Variables.Add("IsActiveSlotVr", boolArray);
      // Slot traces
      ConstructSlotTraces();
      // The m_TracesSlot container stays registered. Later ConstructSlotTraces calls replace its
      // entries, not the container itself.
      Variables.Add("Bebop Result Traces by Slot", m_TracesSlot);

    }

    /// <summary>
    /// Creates 16 trace sets and fills each with default entries. The count is fixed at 16 and does
    /// not follow m_maxTotalNumSlots.
    /// </summary>
    protected void ConstructSlotTraces()
    {
      for (int i = 0; i < 16; i++)
      {
        m_TracesSlot[i] = new Variables();
        AddTraceElements((Variables)m_TracesSlot[i]);
      }
    }

    /// <summary>
    /// Empties each of the 16 trace sets but keeps the sets. PrepareResources refills them through
    /// ConstructSlotTraces before the next run.
    /// </summary>
    protected void DestructSlotTraces()
    {
      for (int i = 0; i < 16; i++)
      {
        ((Variables)m_TracesSlot[i]).Clear();
      }
    }

    /// <summary>
    /// Clears first, so calling it on a filled set resets it. The keys match those
    /// RestoreTracesBySlotIndex writes, plus descrambledChipV, which that method never touches.
    /// </summary>
    public void AddTraceElements(Variables traceVariables)
    {
      traceVariables.Clear();

      float[] tmpFloatArray = { 0.0f };
      bool[] tmpBoolArray = { false};

      var tmpArrayManager = new ArrayManager<float>(tmpFloatArray);
      tmpArrayManager.AllocSegment(initArraySegF, tmpFloatArray.Length);

      traceVariables.Add("activeChannelListV", tmpFloatArray);
      traceVariables.Add("activeChannelTauV", tmpFloatArray);
      traceVariables.Add("activeChannelThetaV", tmpFloatArray);
      traceVariables.Add("activeFlagBV", tmpBoolArray);
      traceVariables.Add("descrambledChipV", initArraySegF);
      traceVariables.Add("firstPcgIndex", 0);
      traceVariables.Add("globalDecisionPointV", initArraySegF);
      traceVariables.Add("globalEVMPointsPerDecision", 1);
      traceVariables.Add("globalEVMV", initArraySegF);
      traceVariables.Add("globalErrorV", initArraySegF);
      traceVariables.Add("globalGainImbalance", 0.0);
      traceVariables.Add("globalIQOffset", 0.0);
      traceVariables.Add("globalMagnitudeErrorV", initArraySegF);
      traceVariables.Add("globalPeakEVM", 0.0);
      traceVariables.Add("globalPeakEVMIndex", 0);
      traceVariables.Add("globalPeakMagErrorIndex", 0);
      traceVariables.Add("globalPeakMagnitudeError", 0.0);
      traceVariables.Add("globalPeakPhaseError", 0.0);
      traceVariables.Add("globalPeakPhaseErrorIndex", 0);
      traceVariables.Add("globalPhaseErrorV", initArraySegF);
      traceVariables.Add("globalPhaseOffsetInDegs", 0.0);
      traceVariables.Add("globalQuadratureError", 0.0);
      traceVariables.Add("globalReferenceV", initArraySegF);
      traceVariables.Add("globalRho", 0.0);
      traceVariables.Add("globalRmsEVM", 0.0);
      traceVariables.Add("globalRmsFrequencyError", 0.0);
      traceVariables.Add("globalRmsMagnitudeError", 0.0);
      traceVariables.Add("globalRmsPhaseError", 0.0);
      traceVariables.Add("modFormatListV", initArraySegF);
      traceVariables.Add("normalizedCDEV", initArraySegF);
      traceVariables.Add("normalizedCDPV", initArraySegF);
      traceVariables.Add("numActiveChannels", 0);
      traceVariables.Add("peakCdeCodeIndex", 0);
      traceVariables.Add("peakCdeCodeLevel", 0);
      traceVariables.Add("peakCdeIQPart", DemodIQPartType.DemodQPart);
      traceVariables.Add("peakCdeValue", 0.0f);
      traceVariables.Add("scrambledChipV", initArraySegF);
      traceVariables.Add("syncFrequencyErrorInHz", 0.0);
      traceVariables.Add("timeOffset", 0.0);
      traceVariables.Add("totalPowerFullLengthInDBm", 0.0f);
      traceVariables.Add("totalPowerInThisSlotInDBm", 0.0f);
      // The two unnormalized vectors start out sharing one float array with the active channel
      // vectors, until RestoreTracesBySlotIndex replaces them.
      traceVariables.Add("unnormalizedCDEV", tmpFloatArray);
      traceVariables.Add("unnormalizedCDPV",tmpFloatArray);
    }

    /// <summary>
    /// Replaces the first m_maxTotalNumSlots slot tables and the CAU table with empty Hashtables.
    /// m_outputDataSlot must be at least that long, or the loop throws on indexing.
    /// </summary>
    protected void CreateOutputDataTable()
    {
      for (int i = 0; i < m_maxTotalNumSlots; i++)
        m_outputDataSlot[i] = new Hashtable(); // Per slot
 
      m_outputDataCau = new Hashtable(); // Caputre length

    }

    /// <summary>
    /// Fills one slot's output table with every key that RestoreTracesBySlotIndex and
    /// TakeTracesBySlotOffset later read. Vector keys get a ManagedVector whose Data is this slot's
    /// preallocated segment; scalar keys get a typed default. Each per-slot array must hold a
    /// segment at slotIndex.
    /// </summary>
    protected void ConstructOutputDataSlot(Hashtable outputData, int slotIndex, bool isCaptureLengthTraceRequired)
    {
      
      var globalEvmVector = new Bebop.ManagedVector();
      var magnitudeErrorVector = new Bebop.ManagedVector();
      var phaseErrorVector = new Bebop.ManagedVector();
      var decisionPointVector = new Bebop.ManagedVector();
      var errorVector = new Bebop.ManagedVector();
      var referenceVector = new Bebop.ManagedVector();
      var normalizedCdpVector = new Bebop.ManagedVector();
      var normalizedCdeVector = new Bebop.ManagedVector();
      var unnormalizedCdpVector = new Bebop.ManagedVector();
      var unnormalizedCdeVector = new Bebop.ManagedVector();
      var scrambledChipVector = new Bebop.ManagedVector();

      {
        globalEvmVector.Data = m_globalEVMV[slotIndex];
        magnitudeErrorVector.Data = m_globalMagnitudeErrorV[slotIndex];
        phaseErrorVector.Data = m_globalPhaseErrorV[slotIndex];
        decisionPointVector.Data = m_globalDecisionPointV[slotIndex];
        errorVector.Data = m_globalErrorV[slotIndex];
        referenceVector.Data = m_globalReferenceV[slotIndex];
        scrambledChipVector.Data = m_scrambledChipV[slotIndex];
        normalizedCdpVector.Data = m_normalizedCDPV[slotIndex];
        unnormalizedCdpVector.Data = m_unnormalizedCDPV[slotIndex];
        normalizedCdeVector.Data = m_normalizedCDEV[slotIndex];
        unnormalizedCdeVector.Data = m_unnormalizedCDEV[slotIndex];
      }

      // The active channel, flag and modulation-format vectors get empty ManagedVectors with no
      // preallocated segment behind them.
      outputData.Add("activeChannelListV", new Bebop.ManagedVector());
      outputData.Add("activeChannelTauV", new Bebop.ManagedVector());
      outputData.Add("activeChannelThetaV", new Bebop.ManagedVector());
      outputData.Add("activeFlagBV", new Bebop.ManagedVector());
      outputData.Add("firstPcgIndex", 0);
      outputData.Add("globalDecisionPointV", decisionPointVector);
      outputData.Add("globalEVMPointsPerDecision", 1);
      outputData.Add("globalEVMV", globalEvmVector);
      outputData.Add("globalErrorV", errorVector);
      outputData.Add("globalGainImbalance", 0.0);
      outputData.Add("globalIQOffset", 0.0);
      outputData.Add("globalMagnitudeErrorV", magnitudeErrorVector);
      outputData.Add("globalPeakEVM", 0.0);
      outputData.Add("globalPeakEVMIndex", 0);
      outputData.Add("globalPeakMagErrorIndex", 0);
      outputData.Add("globalPeakMagnitudeError", 0.0);
      outputData.Add("globalPeakPhaseError", 0.0);
      outputData.Add("globalPeakPhaseErrorIndex", 0);
      outputData.Add("globalPhaseErrorV", phaseErrorVector);
      outputData.Add("globalPhaseOffsetInDegs", 0.0);
      outputData.Add("globalQuadratureError", 0.0);
      outputData.Add("globalReferenceV", referenceVector);
      outputData.Add("globalRho", 0.0);
      outputData.Add("globalRmsEVM", 0.0);
      outputData.Add("globalRmsFrequencyError", 0.0);
      outputData.Add("globalRmsMagnitudeError", 0.0);
      outputData.Add("globalRmsPhaseError", 0.0);
      outputData.Add("modFormatListV", new Bebop.ManagedVector());
      outputData.Add("normalizedCDEV", normalizedCdeVector);
      outputData.Add("normalizedCDPV", normalizedCdpVector);
      outputData.Add("numActiveChannels", 0);
      outputData.Add("peakCdeCodeIndex", 0);
      outputData.Add("peakCdeCodeLevel", 0);
      outputData.Add("peakCdeIQPart", 1); // DemodQPart
      outputData.Add("peakCdeValue", 0.0f);
      outputData.Add("scrambledChipV", scrambledChipVector);
      outputData.Add("syncFrequencyErrorInHz", 0.0);
      outputData.Add("timeOffset", 0.0);
      outputData.Add("totalPowerFullLengthInDBm", 0.0f);
      outputData.Add("totalPowerInThisSlotInDBm", 0.0f);
      outputData.Add("unnormalizedCDEV", unnormalizedCdeVector);
      outputData.Add("unnormalizedCDPV", unnormalizedCdpVector);

      // Only slot 0 passes true, so descrambledChipV exists in that table alone and points at the
      // single capture-length segment m_descrambledChipV.
      if (isCaptureLengthTraceRequired)
      {
        var descrambledChipVector = new Bebop.ManagedVector();
        descrambledChipVector.Data = m_descrambledChipV;
        outputData.Add("descrambledChipV", descrambledChipVector);
      }

    }

    /// <summary>
    /// Re-arms both init flags and clears the error state, so the next run sends parameters and
    /// init again for both measurements.
    /// </summary>
    protected override void EnableSupportMethod()
    {
      m_NeedInit = true;
      m_CAUNeedInit = true;
      m_noError = true;
    }

    /// <summary>
    /// Must run before analysis. Each per-slot array is created only while still null, so a later
    /// call keeps the lengths set by the first call. m_Enabled becomes true even when setMediator
    /// fails; that failure stays in m_noError and error ID 10000.
    /// </summary>
    public virtual void Initialize(string mediatorName, int maxTotalNumSlots)
    {
      RadioLink = mediatorName;
      m_maxTotalNumSlots = maxTotalNumSlots;
      if (m_globalEVMV == null)
      {
        m_globalEVMV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_globalEVMV.Length; i++)
          m_globalEVMV[i] = new ArraySegmentEx<float>();
      }
      if (m_globalMagnitudeErrorV == null)
      {
        m_globalMagnitudeErrorV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_globalMagnitudeErrorV.Length; i++)
          m_globalMagnitudeErrorV[i] = new ArraySegmentEx<float>();
      }
      if (m_globalPhaseErrorV == null)
      {
        m_globalPhaseErrorV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_globalPhaseErrorV.Length; i++)
          m_globalPhaseErrorV[i] = new ArraySegmentEx<float>();
      }
      if (m_globalDecisionPointV == null)
      {
        m_globalDecisionPointV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_globalDecisionPointV.Length; i++)
          m_globalDecisionPointV[i] = new ArraySegmentEx<float>();
      }
      if (m_globalErrorV == null)
      {
        m_globalErrorV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_globalErrorV.Length; i++)
          m_globalErrorV[i] = new ArraySegmentEx<float>();
      }
      if (m_globalReferenceV == null)
      {
        m_globalReferenceV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_globalReferenceV.Length; i++)
          m_globalReferenceV[i] = new ArraySegmentEx<float>();
      }
      if (m_scrambledChipV == null)
      {
        m_scrambledChipV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_scrambledChipV.Length; i++)
          m_scrambledChipV[i] = new ArraySegmentEx<float>();
      }
      if (m_normalizedCDPV == null)
      {
        m_normalizedCDPV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_normalizedCDPV.Length; i++)
          m_normalizedCDPV[i] = new ArraySegmentEx<float>();
      }
      if (m_unnormalizedCDPV == null)
      {
        m_unnormalizedCDPV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_unnormalizedCDPV.Length; i++)
          m_unnormalizedCDPV[i] = new ArraySegmentEx<float>();
      }
      if (m_normalizedCDEV == null)
      {
        m_normalizedCDEV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_normalizedCDEV.Length; i++)
          m_normalizedCDEV[i] = new ArraySegmentEx<float>();
      }
      if (m_unnormalizedCDEV == null)
      {
        m_unnormalizedCDEV = new ArraySegmentEx<float>[m_maxTotalNumSlots];
        for (int i = 0; i < m_unnormalizedCDEV.Length; i++)
          m_unnormalizedCDEV[i] = new ArraySegmentEx<float>();
      }
      // The tables are rebuilt only after the arrays exist, because AddElementsOutputData reads
      // m_globalEVMV[i] and its siblings for every slot.
      CreateOutputDataTable();
      CreateErrorAndWarningTable();
      ClearBebopInterface();
      AddElementsOutputData();
      // Without an interface the mediator step is skipped, and m_noError keeps its prior value.
      if (BebopInterface != null)
      {
        m_noError = BebopInterface.setMediator(mediatorName);
        if (m_noError == false)
        {
          m_Variables["Bebop Error ID"].Value = 10000;
          int errorNum = BebopInterface.reportError();
          System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize fail", "BebopRLRhoCdma1xevHandler");
        }

      }
      m_Enabled = true;
    }

    protected override void OnAllocateArraySegments(object sender, System.EventArgs args)
    {
      base.OnAllocateArraySegments(sender, args);
      // Each segment reserves capacity and is then resized to zero, so it starts empty but has
      // room for results. The despread power segment grows with the slot count: 16 slots give 2 *
      // 16 * 64 = 2048 floats.
      AllocSegment<float>(m_descrambledChipV, 131072).Resize(0);
      AllocSegment<float>(m_channelAnalysisDespreadSymbolPowerV, 2*m_maxTotalNumSlots * 64).Resize(0);
      // Per slot, the EVM, magnitude and phase error vectors get 2048 floats; decision, error,
      // reference and scrambled-chip vectors get 4096; each code-domain vector gets 1020.
      for (int i = 0; i < m_maxTotalNumSlots; i++)
      {
        AllocSegment<float>(m_globalEVMV[i], 2048).Resize(0);
        AllocSegment<float>(m_globalMagnitudeErrorV[i], 2048).Resize(0);
        AllocSegment<float>(m_globalPhaseErrorV[i], 2048).Resize(0);
        AllocSegment<float>(m_globalDecisionPointV[i], 4096).Resize(0);
        AllocSegment<float>(m_globalErrorV[i], 4096).Resize(0);
        AllocSegment<float>(m_globalReferenceV[i], 4096).Resize(0);
        AllocSegment<float>(m_scrambledChipV[i], 4096).Resize(0);
        AllocSegment<float>(m_normalizedCDPV[i], 1020).Resize(0);
        AllocSegment<float>(m_unnormalizedCDPV[i], 1020).Resize(0);
        AllocSegment<float>(m_normalizedCDEV[i], 1020).Resize(0);
        AllocSegment<float>(m_unnormalizedCDEV[i], 1020).Resize(0);
      }
    }

    /// <summary>
    /// Shrinks the result arrays, empties the 16 trace sets, clears the interface and writes
    /// default parameters back into m_Variables. PrepareResources rebuilds what the next run needs.
    /// </summary>
    public override void ReleaseResources()
    {
      {
        m_descrambledChipV.Resize(0);
        m_channelAnalysisDespreadSymbolPowerV.Resize(0);
        ResizeArraysToOne(m_globalEVMV);
        ResizeArraysToOne(m_globalMagnitudeErrorV);
        ResizeArraysToOne(m_globalPhaseErrorV);
        ResizeArraysToOne(m_globalDecisionPointV);
        ResizeArraysToOne(m_globalErrorV);
        ResizeArraysToOne(m_globalReferenceV);
        ResizeArraysToOne(m_scrambledChipV);
        ResizeArraysToOne(m_normalizedCDPV);
        ResizeArraysToOne(m_unnormalizedCDPV);
        ResizeArraysToOne(m_normalizedCDEV);
        ResizeArraysToOne(m_unnormalizedCDEV);
        DestructSlotTraces();
      }
      ClearBebopInterface();
      ResetTracesAndScalarResults();
    }
    /// <summary>
    /// Rebuilds the trace sets and output tables that ReleaseResources emptied, and rebinds the
    /// mediator named by RadioLink. The setMediator result is not stored, so m_noError does not
    /// reflect it.
    /// </summary>
    public override void PrepareResources()
    {
      base.PrepareResources();
      ResizeArraysToOne(m_scrambledChipV);

      //output data
      ConstructSlotTraces();
      AddElementsOutputData();
      BebopInterface.setMediator(RadioLink);
    }

    /// <summary>
    /// Passes m_errorCompositeAnalysisInSlot and m_maxTotalNumSlots to Utilities.AllocateArray.
    /// NextBopGoDataFetch later stores one reportError value per slot index in that array.
    /// </summary>
    private void CreateErrorAndWarningTable()
    {
      Utilities.AllocateArray(ref m_errorCompositeAnalysisInSlot, m_maxTotalNumSlots);
    }
    /// <summary>
    /// Writes default parameter values back into m_Variables, matching ConstructVariables where
    /// both set a key (alpha 0.15, code levels 2 to 6). Data becomes null, so SetInputData fails
    /// with 10006 until new capture data is assigned.
    /// </summary>
    protected void ResetTracesAndScalarResults()
    {
      float[] tmpFloatArray = { 0.0f };
      int[] tmpIntArray = { 0 };
      bool[] tmpBoolArry = { false };
      // Initial Values
      m_Variables["totalNumSlots"].Value = 1;
      m_Variables["samplingFrequency"].Value = 7.5e6;
      m_Variables["signalChipRate"].Value = (float)1.2288e6; // ChipsPerSec = 1'228'800
      m_Variables["timingEstimationNumChipsScalingFactor"].Value = 1;
      m_Variables["minimumCodeLevel"].Value = 2;
      m_Variables["spectralInversion"].Value = true;
      m_Variables["useMultiChannelEstimator"].Value = false;
      m_Variables["enableMultiChannelTimingCompensation"].Value = false;
      m_Variables["evmIncludingIQOffset"].Value = true;
      m_Variables["EVDOUpLongCodeMaskBV"].Value = tmpBoolArry;
      m_Variables["modFormatIDMode"].Value = 0;
      m_Variables["syncModeSelection"].Value = 0;
      m_Variables["codeLevelForPkCDE"].Value = 0;
      m_Variables["doPreFrequencyEstimationFlag"].Value = true;
      m_Variables["syncConfig"].Value = 1;
      m_Variables["EVDOUpSubtype"].Value = 0;
      m_Variables["maximumCodeLevel"].Value = 6;
      m_Variables["ActiveAutoMan"].Value = true;
      m_Variables["activeIDPowerThresholdInDB"].Value = 0.0f;
      m_Variables["activeIDThresholdSettingMode"].Value = true;
      m_Variables["totalNumSlots"].Value = 1;
      m_Variables["alpha"].Value = 0.15f;
      m_Variables["analysisMode"].Value = 1; // Ap
      m_Variables["desiredSlotIndex"].Value = 0; // Only valid if desiredSlotSelection = DESIRED_SLOT_MODE_SET_SLOT
      m_Variables["activeIDMode"].Value = 0; //kEVDO_ACTIVE_CHANNEL_CDP_AM
      m_Variables["activeFlagUserEntryV"].Value = tmpFloatArray;
      m_Variables["modFormatUserEntryV"].Value = tmpFloatArray;
      m_Variables["Data"].Value = null;
    }
 
    
    /// <summary>
    /// Maps CompositeAnalysis to NEXTBOP_CDE and PostprocAnalysis to NEXTBOP_CAU for
    /// setMeasurement. Any other string, or a failed call, leaves m_noError false with error ID
    /// 10001.
    /// </summary>
    public void SetAnalysisMode(string analysisMode)
    {
      if (analysisMode == "CompositeAnalysis")
        m_noError = BebopInterface.setMeasurement("NEXTBOP_CDE");
      else if (analysisMode == "PostprocAnalysis")
        m_noError = BebopInterface.setMeasurement("NEXTBOP_CAU");
      else
        m_noError = false;

      if (!m_noError)
      {
        m_Variables["Bebop Error ID"].Value = 10001;
        int errorNum = BebopInterface.reportError();
        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetAnalysisMode Fail", "BebopRLRhoCdma1xevHandler");
      }
    }

    /// <summary>
    /// Resets the error ID, then returns unless m_NeedInit is set. Because a successful slot clears
    /// that flag, later runs reuse the last init until a failure, SetupTask or EnableSupportMethod
    /// sets it again.
    /// </summary>
    public void ApplyCompositeAnalysis()
    {
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "BebopRLRhoCdma1xevHandler");
      m_Variables["Bebop Error ID"].Value = 0;
      if (!m_NeedInit)
        return;

      // Cleared so that getParameterData refills it from scratch.
      m_parameterDataCde.Clear();
      SetCdeParameterForBebop();

      if (!m_Aborted)
      {
        if (m_noError)
        {
          // init runs only when the parameters were sent without error and the task was not
          // aborted. A failure is recorded as 10004.
          m_noError = BebopInterface.init(); // .init
          if (m_noError == false)
          {
            m_Variables["Bebop Error ID"].Value = 10004;
            int errorNum = BebopInterface.reportError();
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "BebopRLRhoCdma1xevHandler");
          }
        }
      }
    }

    /// <summary>
    /// Fetches the parameter table from the engine, overwrites selected entries from m_Variables,
    /// and sends it back. The fetch must come first, because the two Put helpers cast existing
    /// entries rather than adding them. Errors are 10002 for the fetch and 10003 for the send. An
    /// exception only clears m_noError and leaves the error ID as it was.
    /// </summary>
    private void SetCdeParameterForBebop()
    {
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop", "BebopRLRhoCdma1xevHandler");
      m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);
      if (m_noError == false)
      {
        m_Variables["Bebop Error ID"].Value = 10002;
        int errorNum = BebopInterface.reportError();
        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop Fail 1", "BebopRLRhoCdma1xevHandler");
      }

      if (!m_Aborted)
      {
        if (m_noError)
        {
          // The table edits and setParameterData run as one step under BebopHandlerLock.
          lock (BebopHandlerLock)
          {
            #region Common parameter C
            m_parameterDataCde["EVDOUpSubtype"] = m_Variables["EVDOUpSubtype"].Value;
            // The slot count sent is ten more than the variable, so totalNumSlots 1 is sent as 11.
            m_parameterDataCde["totalNumSlots"] = (int)m_Variables["totalNumSlots"].Value + 10;
            m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            m_parameterDataCde["signalChipRate"] = m_Variables["signalChipRate"].Value;
            m_parameterDataCde["codeLevelForPkCDE"] = m_Variables["codeLevelForPkCDE"].Value;
            m_parameterDataCde["spectralInversion"] = m_Variables["spectralInversion"].Value;
            m_parameterDataCde["maximumCodeLevel"] = m_Variables["maximumCodeLevel"].Value;
            m_parameterDataCde["minimumCodeLevel"] = m_Variables["minimumCodeLevel"].Value;
            m_parameterDataCde["analysisMode"] = m_Variables["analysisMode"].Value;
            m_parameterDataCde["desiredSlotIndex"] = m_Variables["desiredSlotIndex"].Value;
            m_parameterDataCde["activeIDMode"] = m_Variables["activeIDMode"].Value;
            m_parameterDataCde["modFormatIDMode"] = m_Variables["modFormatIDMode"].Value;
            #endregion

            // Manual mode (ActiveAutoMan false) sends the user-entered active flags and modulation
            // formats. Auto mode sends activeIDPowerThresholdInDB instead.
            if (!(bool)m_Variables["ActiveAutoMan"].Value)
            {
              PutVectorIntoBebopVector(true, (float[])m_Variables["activeFlagUserEntryV"].Value, "activeFlagUserEntryV");
              PutVectorIntoBebopVector(true, (float[])m_Variables["modFormatUserEntryV"].Value, "modFormatUserEntryV");
            }
            else
              m_parameterDataCde["activeIDPowerThresholdInDB"] = m_Variables["activeIDPowerThresholdInDB"].Value;

            #region Paramter for Trace

            // The long code mask is packed in code words of 2 bits, so a 42-entry bool array
            // becomes a bit vector of length 21.
            PutVectorIntoBebopBitVector(true, (bool[])m_Variables["EVDOUpLongCodeMaskBV"].Value, "EVDOUpLongCodeMaskBV", 2);

            m_parameterDataCde["useMultiChannelEstimator"] = m_Variables["useMultiChannelEstimator"].Value;
            m_parameterDataCde["enableMultiChannelTimingCompensation"] = m_Variables["enableMultiChannelTimingCompensation"].Value;
            m_parameterDataCde["doPreFrequencyEstimationFlag"] = m_Variables["doPreFrequencyEstimationFlag"].Value;
            m_parameterDataCde["syncConfig"] = m_Variables["syncConfig"].Value;
            m_parameterDataCde["syncModeSelection"] = m_Variables["syncModeSelection"].Value;
            m_parameterDataCde["evmIncludingIQOffset"] = m_Variables["evmIncludingIQOffset"].Value;
            m_parameterDataCde["alpha"] = m_Variables["alpha"].Value;
            #endregion
            try
            {
              m_noError = BebopInterface.setParameterData(m_parameterDataCde); //setParameterData
              if (m_noError == false)
              {
                m_Variables["Bebop Error ID"].Value = 10003;
                BebopInterface.reportError();
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop Fail 2", "BebopRLRhoCdma1xevHandler");

              }
            }
            catch (System.Exception ex)
            {
              System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, ex.Message, "BebopRLRhoCdma1xevHandler");
              m_noError = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Republishes the stored results of the slot chosen by MeasOffset without running the engine
    /// again.
    /// </summary>
    public void ExecuteTaskSlotOffsetUpdate()
    {
      TakeTracesBySlotOffset((int)m_Variables["MeasOffset"].Value);
    }

    /// <summary>
    /// Runs one full measurement in fixed order: select CDE, send parameters and init if needed,
    /// feed samples, clear slot flags, run every slot and publish results, then the optional CAU
    /// pass. Each step reads or reassigns m_noError, so an earlier failure can stop later work.
    /// </summary>
    public void ExecuteTaskCompositeAnalysis()
    {
      SetAnalysisMode("CompositeAnalysis");
      ApplyCompositeAnalysis();
      SetInputData();
      SetFalseToSlotMeasValidFlags();
      CompositeAnalysis();
      ExecuteCodeChannelAnalysis(); // ChannelAnalysis

      // With no active slot the run reports failure, even if the error-11 rule or the CAU go had
      // set BebopSlotRtn true.
      if (m_numOfActiveSlots == 0)
        m_bebopSlotRtn = false;

      OnCompleted();
    }

    /// <summary>
    /// Sends the captured samples held in the Data variable to the engine as variableSampledV. If
    /// an earlier step failed, nothing is sent and both init flags are set so the next run starts
    /// over.
    /// </summary>
    public void SetInputData()
    {
      if (!m_noError)
      {
        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetInputData find error", "BebopRLRhoCdma1xevHandler");
        m_NeedInit = true;
        m_CAUNeedInit = true;
        return;
      }

      // Data must be an ArraySegmentEx<float>; null or any other type ends this step with error
      // 10006.
      ArraySegmentEx<float> tmpArraySegment = m_Variables["Data"].Value as ArraySegmentEx<float>;
      if (tmpArraySegment == null)  // Check Input Data
      {
        m_NeedInit = true;
        m_CAUNeedInit = true;
        m_noError = false;
        m_Variables["Bebop Error ID"].Value = 10006;
        return;
      }
      m_inputDataVector.Data = tmpArraySegment;
      m_inputDataVector.Type = "Complex";

      // Samples are complex, so the vector length is twice the point count: 1000 acquisition
      // points give 2000 floats.
      int availableCaptLength = (int)m_Variables["AcquisitionPoints"].Value;
      m_inputDataVector.Length = availableCaptLength * 2;

      object inputDataV = m_inputDataVector;
      m_noError = BebopInterface.setInputData("variableSampledV", inputDataV); // setInputData
      if (m_noError == false)
      {
        m_Variables["Bebop Error ID"].Value = 10006;
        int errorNum = BebopInterface.reportError();
        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetInputData Fail", "BebopRLRhoCdma1xevHandler");
      }
    }

    /// <summary>
    /// Clears the overall result, the active count and all 32 slot flags before a run or after an
    /// abort.
    /// </summary>
    private void SetFalseToSlotMeasValidFlags()
    {

      m_bebopSlotRtn = false;
      m_numOfActiveSlots = 0;
      for (int i = 0; i < 32; i++)
        m_activeSlot[i] = false;

    }

    /// <summary>
    /// Runs the per-slot engine passes and publishes their results. An abort or an earlier error
    /// clears the slot flags, raises OnCompleted and returns without touching the stored traces.
    /// </summary>
    public void CompositeAnalysis()
    {
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CompositeAnalysis", "BebopRLRhoCdma1xevHandler");
      m_bebopSlotRtn = false;
      if (m_Aborted)
      {
        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "BebopRLRhoCdma1xevHandler");
        SetFalseToSlotMeasValidFlags();
        OnCompleted();
        return;
      }

      if (m_noError == false)
      {
        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask find error", "BebopRLRhoCdma1xevHandler");
        m_NeedInit = true;
        SetFalseToSlotMeasValidFlags();
        OnCompleted();
        return;
      }

      if (m_noError)
      {
        // The error ID is zeroed so that only codes from this run reach the check below.
        SetBebopErrorNum(0); // nextBop
        m_bebopSlotRtn = NextBopGoDataFetch((int)m_Variables["totalNumSlots"].Value);
      }
      int errorNum;
      GetBebopErrorNum(out errorNum);
      // Error 11 in the last slot still counts as a usable run here. Example: slots 0 and 1
      // succeed and slot 2 reports 11, so NextBopGoDataFetch returns false, the ID is 11, and
      // BebopSlotRtn becomes true.
      if ((errorNum == 11 ) && (m_bebopSlotRtn == false))
        m_bebopSlotRtn = true;

      // Take traces
      TakeTracesBySlotOffset((int)m_Variables["MeasOffset"].Value);

      // Capture length traces
      RestoreTracesCaptureThrough((Hashtable)m_outputDataSlot[0]);

      // Slot traces
      int totalNumSlots = (int)this.Variables["totalNumSlots"].Value;

      // Slots 0 to totalNumSlots-1 are copied into the trace sets. After an error-16 stop this
      // includes slots that never ran, whose tables keep earlier or default contents.
      for (int i = 0; i < totalNumSlots; i++)
      {
        if (m_outputDataSlot[i] != null)
        {
          RestoreTracesBySlotIndex(i, (Hashtable)m_outputDataSlot[i]);
        }
      }

      //Active Status
      UpdateActiveStatus();
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CompositeAnalysis End", "BebopRLRhoCdma1xevHandler");
    }

    /// <summary>
    /// Runs go once per slot. Slot 0 does not skip synchronization and later slots do; evmSlotIndex
    /// carries the current slot. After each pass the slot's outputs are fetched into its table.
    /// Returns the last go result: with three slots where only slot 1 fails, it returns true,
    /// m_numOfActiveSlots is 2 and the flags read true, false, true.
    /// </summary>
    private bool NextBopGoDataFetch(int totalNumSlots)
    {
      // reset active Slot
      for (int i = 0; i < 32; i++)
        m_activeSlot[i] = false;
      m_numOfActiveSlots = 0;

      for (int slotIndex = 0; slotIndex < totalNumSlots; slotIndex++)
      {
        SetBebopErrorNum(0);
        if (slotIndex == 0)
          m_noError = BebopInterface.setInputData("skipSynchronization", false); // setInputData //Skips the impairment estimation algorithm for the first EVDO slot.
        else
          m_noError = BebopInterface.setInputData("skipSynchronization", true);  // setInputData

        // set evm slot
        m_noError = BebopInterface.setInputData("evmSlotIndex", slotIndex); // setInputData
        m_noError = BebopInterface.go(); // nextBop
        NextBopErrorCatch();
        // Keeps this slot's reportError value, so per-slot failures remain available after later
        // slots run.
        m_errorCompositeAnalysisInSlot[slotIndex] = BebopInterface.reportError();

        // An abort leaves this slot inactive and returns without fetching its outputs.
        if (m_aborted)
        {
          System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "nextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
          m_activeSlot[slotIndex] = false;
          return false; // Thread abort , return Flase
        }

        if (!m_noError) // Error happen in nextBopGoSlot
        {
          System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "nextBopGoSlot failed in pilot", "BebopRhoCdma1xevHandler");
          m_NeedInit = true; // Set Init is required

          int errorNum;
          GetBebopErrorNum(out errorNum);
          // Error 16 ends the loop before getOutputData, so this slot and any later slots keep
          // their earlier table contents. Other errors still fetch outputs and continue with the
          // next slot.
          if (errorNum == 16)
            break;
          if (errorNum == 11)
            m_activeSlot[slotIndex] = false;
          
        }
        else  // No Error
        {
          // A successful slot clears m_NeedInit, so the next ApplyCompositeAnalysis skips
          // re-sending parameters and init.
          m_NeedInit = false;
          m_activeSlot[slotIndex] = true;
          m_numOfActiveSlots++;
        }
        BebopInterface.getOutputData((Hashtable)m_outputDataSlot[slotIndex], false); // getOutputData
      }
      return m_noError;
    }

    /// <summary>
    /// Copies one slot's output table into its trace set, unwrapping each vector to its Data and
    /// copying scalars as stored. Every key read here is created in ConstructOutputDataSlot, so the
    /// casts depend on that table having been built.
    /// </summary>
    private void RestoreTracesBySlotIndex(int slotIndex, Hashtable bebopResults)
    {
      Variables tmpVariables = m_TracesSlot[slotIndex] as Variables;
      tmpVariables["activeChannelListV"].Value = ((Bebop.ManagedVector)bebopResults["activeChannelListV"]).Data;
      tmpVariables["activeChannelTauV"].Value = ((Bebop.ManagedVector)bebopResults["activeChannelTauV"]).Data;
      tmpVariables["activeChannelThetaV"].Value = ((Bebop.ManagedVector)bebopResults["activeChannelThetaV"]).Data;
      tmpVariables["activeFlagBV"].Value = ((Bebop.ManagedVector)bebopResults["activeFlagBV"]).Data;
      tmpVariables["firstPcgIndex"].Value = bebopResults["firstPcgIndex"];
      tmpVariables["globalDecisionPointV"].Value = ((Bebop.ManagedVector)bebopResults["globalDecisionPointV"]).Data;
      tmpVariables["globalEVMPointsPerDecision"].Value = bebopResults["globalEVMPointsPerDecision"];
      tmpVariables["globalEVMV"].Value = ((Bebop.ManagedVector)bebopResults["globalEVMV"]).Data;
      tmpVariables["globalErrorV"].Value = ((Bebop.ManagedVector)bebopResults["globalErrorV"]).Data;
      tmpVariables["globalGainImbalance"].Value = bebopResults["globalGainImbalance"];
      tmpVariables["globalIQOffset"].Value = bebopResults["globalIQOffset"];
      tmpVariables["globalMagnitudeErrorV"].Value = ((Bebop.ManagedVector)bebopResults["globalMagnitudeErrorV"]).Data;
      tmpVariables["globalPhaseErrorV"].Value = ((Bebop.ManagedVector)bebopResults["globalPhaseErrorV"]).Data;
      tmpVariables["globalPeakEVM"].Value = bebopResults["globalPeakEVM"];
      tmpVariables["globalPeakEVMIndex"].Value = bebopResults["globalPeakEVMIndex"];
      tmpVariables["globalPeakMagErrorIndex"].Value = bebopResults["globalPeakMagErrorIndex"];
      tmpVariables["globalPeakMagnitudeError"].Value = bebopResults["globalPeakMagnitudeError"];
      tmpVariables["globalPeakPhaseError"].Value = bebopResults["globalPeakPhaseError"];
      tmpVariables["globalPeakPhaseErrorIndex"].Value = bebopResults["globalPeakPhaseErrorIndex"];
      tmpVariables["globalPhaseOffsetInDegs"].Value = bebopResults["globalPhaseOffsetInDegs"];
      tmpVariables["globalQuadratureError"].Value = bebopResults["globalQuadratureError"];
      tmpVariables["globalReferenceV"].Value = ((Bebop.ManagedVector)bebopResults["globalReferenceV"]).Data;
      tmpVariables["globalRho"].Value = bebopResults["globalRho"];
      tmpVariables["globalRmsEVM"].Value = bebopResults["globalRmsEVM"];
      tmpVariables["globalRmsFrequencyError"].Value = bebopResults["globalRmsFrequencyError"];
      tmpVariables["globalRmsMagnitudeError"].Value = bebopResults["globalRmsMagnitudeError"];
      tmpVariables["globalRmsPhaseError"].Value = bebopResults["globalRmsPhaseError"];
      tmpVariables["modFormatListV"].Value = ((Bebop.ManagedVector)bebopResults["modFormatListV"]).Data;
      tmpVariables["normalizedCDEV"].Value = ((Bebop.ManagedVector)bebopResults["normalizedCDEV"]).Data;
      tmpVariables["normalizedCDPV"].Value = ((Bebop.ManagedVector)bebopResults["normalizedCDPV"]).Data;
      tmpVariables["numActiveChannels"].Value = bebopResults["numActiveChannels"];
      tmpVariables["peakCdeCodeIndex"].Value = bebopResults["peakCdeCodeIndex"];
      tmpVariables["peakCdeCodeLevel"].Value = bebopResults["peakCdeCodeLevel"];
      tmpVariables["peakCdeIQPart"].Value = bebopResults["peakCdeIQPart"];
      tmpVariables["peakCdeValue"].Value = bebopResults["peakCdeValue"];
      tmpVariables["scrambledChipV"].Value = ((Bebop.ManagedVector)bebopResults["scrambledChipV"]).Data;
      tmpVariables["syncFrequencyErrorInHz"].Value = bebopResults["syncFrequencyErrorInHz"];
      tmpVariables["timeOffset"].Value = bebopResults["timeOffset"];
      tmpVariables["totalPowerFullLengthInDBm"].Value = bebopResults["totalPowerFullLengthInDBm"];
      tmpVariables["totalPowerInThisSlotInDBm"].Value = bebopResults["totalPowerInThisSlotInDBm"];
      tmpVariables["unnormalizedCDEV"].Value = ((Bebop.ManagedVector)bebopResults["unnormalizedCDEV"]).Data;
      tmpVariables["unnormalizedCDPV"].Value = ((Bebop.ManagedVector)bebopResults["unnormalizedCDPV"]).Data;

      m_TracesSlot[slotIndex] = tmpVariables;
    }

    /// <summary>
    /// Called before a task. Clears the abort flag and error state, and makes both measurements
    /// send parameters and init on the next run.
    /// </summary>
    protected override void SetupTask()
    {
      m_Aborted = false;
      m_NeedInit = true;
      m_CAUNeedInit = true; // Need to initialize Bebop.
      m_noError = true;

    }
    // Capture length traces

    private void RestoreTracesCaptureThrough(Hashtable bebopResults)
    {
      // Only slot 0's table holds descrambledChipV, which is why CompositeAnalysis passes that
      // table. With any other slot's table the lookup gives null and reading Data throws.
      m_Variables["descrambledChipV"].Value = ((Bebop.ManagedVector)bebopResults["descrambledChipV"]).Data;
    }

    /// <summary>
    /// Copies every entry of one slot table into the top-level variable of the same name,
    /// unwrapping vectors and bit vectors to their Data and copying other values as they are. With
    /// MeasOffset 2, slot 2's results become the headline results; the offset has to index an
    /// existing slot table.
    /// </summary>
    private void TakeTracesBySlotOffset(int slotOffset)
    {
      Hashtable tmpResult = m_outputDataSlot[slotOffset] as Hashtable;

      foreach (string var in tmpResult.Keys)
      {
        if (tmpResult[var].GetType() == typeof(Bebop.ManagedVector))
          m_Variables[var].Value = ((Bebop.ManagedVector)tmpResult[var]).Data;
        else if (tmpResult[var].GetType() == typeof(Bebop.ManagedBitVector))
          m_Variables[var].Value = ((Bebop.ManagedBitVector)tmpResult[var]).Data;
        else
          m_Variables[var].Value = tmpResult[var];
      }
    }

    /// <summary>
    /// Publishes the active slot count and the flags gathered by NextBopGoDataFetch.
    /// </summary>
    private void UpdateActiveStatus()
    {

      m_Variables["NumOfActiveSlotsSr"].Value = m_numOfActiveSlots;
      m_Variables["IsActiveSlotVr"].Value = m_activeSlot;
    }

    /// <summary>
    /// The CAU pass runs only after a successful CDE run and only for EVDOUpSubtype 0. Otherwise
    /// BebopSlotRtn keeps its CDE value.
    /// </summary>
    private void ExecuteCodeChannelAnalysis()
    {
      var isCdeSucceed = m_bebopSlotRtn;
      if (isCdeSucceed && IsCauAfterCdeNeeded())
      {
        SetAnalysisMode("PostprocAnalysis");
        ApplyPostprocAnalysis();
        ChannelAnalysis();
      }
    }

    private bool IsCauAfterCdeNeeded()
    {
      var subtype = (int)m_Variables["EVDOUpSubtype"].Value;
      if (subtype != 0)
        return false;

      return true;
    }


    /// <summary>
    /// Sends CAU parameters and calls init once per task setup. m_CAUNeedInit is cleared right
    /// after init even when init fails, and only SetupTask, EnableSupportMethod or a failed
    /// SetInputData set it again. An init failure is recorded as 10010.
    /// </summary>
    private void ApplyPostprocAnalysis()
    {
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyPostprocAnalysis", "BebopRLRhoCdma1xevHandler");
      if (!m_CAUNeedInit)
        return;

      m_parameterDataCau.Clear();
      SetCauParameterForBebop();

      if (!m_Aborted)
      {
        if (m_noError)
        {
          m_noError = BebopInterface.init(); // .init
          m_CAUNeedInit = false;
          if (m_noError == false)
          {
            m_Variables["Bebop Error ID"].Value = 10010;
            int errorNum = BebopInterface.reportError();
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "BebopRLRhoCdma1xevHandler");
          }
        }
      }
    }

    private void SetCauParameterForBebop()
    {
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCAUParameterForBebop", "BebopRLRhoCdma1xevHandler");
      m_noError = BebopInterface.getParameterData(m_parameterDataCau, true);
      if (m_noError == false)
      {
        m_Variables["Bebop Error ID"].Value = 10008;
        int errorNum = BebopInterface.reportError();
        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCAUParameterForBebop Fail 1", "BebopRLRhoCdma1xevHandler");
      }

      if (!m_Aborted)
      {
        if (m_noError)
        {
          lock (BebopHandlerLock)
          {
            // Common parameters
            m_parameterDataCau["EVDOUpSubtype"] = m_Variables["EVDOUpSubtype"].Value;
            m_parameterDataCau["maximumCodeLevel"] = m_Variables["maximumCodeLevel"].Value;
            m_parameterDataCau["minimumCodeLevel"] = m_Variables["minimumCodeLevel"].Value;
            // Same plus-ten rule as the CDE table: a variable of 1 is sent as 11.
            m_parameterDataCau["totalNumSlots"] = (int)m_Variables["totalNumSlots"].Value + 10;
            int demodAnalysisCodeLevel = 4;
            int demodAnalysisCodeIndex = 0;
            string demodAnalysisIQPart = "BEBOP_I";
            int demodAnalysisPCGOffset = (int)m_Variables["MeasOffset"].Value;
            int demodAnalysisPCGInterval = 1;
            // Local parameters
            m_parameterDataCau["demodAnalysisCodeLevel"] = demodAnalysisCodeLevel;
            m_parameterDataCau["demodAnalysisCodeIndex"] = demodAnalysisCodeIndex;
            m_parameterDataCau["demodAnalysisIQPart"] = demodAnalysisIQPart;
            m_parameterDataCau["demodAnalysisPCGOffset"] = demodAnalysisPCGOffset;
            m_parameterDataCau["demodAnalysisPCGInterval"] = demodAnalysisPCGInterval;

            // Paramter for Trace
            m_parameterDataCau["modFormatIDMode"] = m_Variables["modFormatIDMode"].Value;
            // In manual mode only the modulation-format list is sent; the active flags are not
            // sent here.
            if (!(bool)m_Variables["ActiveAutoMan"].Value)
              PutVectorIntoBebopVector(false, (float[])m_Variables["modFormatUserEntryV"].Value, "modFormatUserEntryV");

            PutVectorIntoBebopBitVector(false, (bool[])m_Variables["EVDOUpLongCodeMaskBV"].Value, "EVDOUpLongCodeMaskBV", 2);

            try
            {
              m_noError = BebopInterface.setParameterData(m_parameterDataCau); // setParameterData
              if (m_noError == false)
              {
                m_Variables["Bebop Error ID"].Value = 10009;
                int errorNum = BebopInterface.reportError();
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCAUParameterForBebop Fail 2", "BebopRLRhoCdma1xevHandler");
              }
            }
            catch (System.Exception ex)
            {
              System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, ex.Message, "BebopRLRhoCdma1xevHandler");
              m_noError = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs the CAU go once and stores its result in BebopSlotRtn, replacing the CDE outcome. On
    /// abort it clears the slot flags and returns before reading outputs. Otherwise it fetches the
    /// CAU table and publishes the despread symbol power vector.
    /// </summary>
    public void ChannelAnalysis()
    {
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ChannelAnalysis Begin", "BebopRLRhoCdma1xevHandler");
      m_bebopSlotRtn = BebopInterface.go(); // nextBop
      m_errorChannelAnalysis = BebopInterface.reportError();
      if (m_aborted)
      {
        SetFalseToSlotMeasValidFlags();
        return;
      }
      m_noError = BebopInterface.getOutputData(m_outputDataCau, false); //getOutputData
      m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = ((Bebop.ManagedVector)m_outputDataCau["channelAnalysisDespreadSymbolPowerV"]).Data;
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ChannelAnalysis End", "BebopRLRhoCdma1xevHandler");
    }

    #region Util functions
    /// <summary>
    /// Copies a float array into an existing ManagedVector entry of the CDE or CAU table, and skips
    /// a missing entry silently. The entry's array is reused when its length matches the source and
    /// replaced otherwise: a 4-element destination with a 6-element source gets a new 6-element
    /// array.
    /// </summary>
    private void PutVectorIntoBebopVector(bool isCdeFacade, float[] srcArray, string bebopString)
    {
      float[] tmpArray;
      Bebop.ManagedVector tmpDestVector;
      if (isCdeFacade)
        tmpDestVector = (Bebop.ManagedVector)m_parameterDataCde[bebopString];
      else
        tmpDestVector = (Bebop.ManagedVector)m_parameterDataCau[bebopString];
      if (tmpDestVector == null)
        return;

      if (tmpDestVector.Data == null || tmpDestVector.Length != srcArray.Length)
        tmpArray = new float[srcArray.Length];
      else
        tmpArray = (float[])tmpDestVector.Data;

      for (int i = 0; i < srcArray.Length; i++)
          tmpArray[i] = srcArray[i];
      
      tmpDestVector.Data = tmpArray;
      tmpDestVector.Length = tmpArray.Length;
      // The copied data starts at index 0 of the array, so the start index is reset to match.
      tmpDestVector.DataStartIndex = 0;
      if (isCdeFacade)
        m_parameterDataCde[bebopString] = tmpDestVector;
      else
        m_parameterDataCau[bebopString] = tmpDestVector;
    }

    /// <summary>
    /// Sets a bit vector entry's data, code word length, and length in code words. Integer division
    /// drops a partial trailing word, so 5 flags with word length 2 give length 2. The entry must
    /// already exist in the chosen table, or the member access on the cast result throws.
    /// </summary>
    private void PutVectorIntoBebopBitVector(bool isCdeFacade, bool[] srcArray, string bebopString, int codeWordLength)
    {
      if (isCdeFacade)
      {
        ((Bebop.ManagedBitVector)m_parameterDataCde[bebopString]).Data = srcArray;
        ((Bebop.ManagedBitVector)m_parameterDataCde[bebopString]).CodeWordLength = codeWordLength;
        ((Bebop.ManagedBitVector)m_parameterDataCde[bebopString]).Length = srcArray.Length / codeWordLength;
      }
      else
      {
        ((Bebop.ManagedBitVector)m_parameterDataCau[bebopString]).Data = srcArray;
        ((Bebop.ManagedBitVector)m_parameterDataCau[bebopString]).CodeWordLength = codeWordLength;
        ((Bebop.ManagedBitVector)m_parameterDataCau[bebopString]).Length = srcArray.Length / codeWordLength;
      }
      
    }


    #endregion

    /// <summary>
    /// Writes the engine's error code into Bebop Error ID only when it is positive. Zero or
    /// negative codes leave the value reset at the start of the slot. The trace line is written on
    /// every call, success included.
    /// </summary>
    private void NextBopErrorCatch()
    {
      System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopInterface.go error", "BebopRLRhoCdma1xevHandler");
      int retErrorId = BebopInterface.reportError();
      if (retErrorId > 0)
        m_Variables["Bebop Error ID"].Value = retErrorId;

    }

    /// <summary>
    /// Bebop Error ID carries error codes between steps. This class writes its own 100xx stage
    /// codes, and NextBopErrorCatch writes engine codes such as 11 and 16, which the slot loop
    /// checks.
    /// </summary>
    private void SetBebopErrorNum(int errorNum)
    {
      m_Variables["Bebop Error ID"].Value = errorNum;
    }
    /// <summary>
    /// Reads that variable as an int; every writer in this class stores an int.
    /// </summary>
    private void GetBebopErrorNum(out int errorNum)
    {
      errorNum = (int)m_Variables["Bebop Error ID"].Value;
    }
  }
}
