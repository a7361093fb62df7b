/*
 * Runs a digital video EVM or decode analysis through an external measurement interface
 * (BebopInterface) and republishes its outputs as named handler variables. Enabling the handler
 * reserves fixed-capacity float segments and builds an output table of vectors and scalar
 * placeholders. Setup marks the next run as a restart. Each run, either on the worker EngineThread
 * or inline in sync mode, pushes parameters through Apply only after a restart. It then hands the
 * complex sample buffer to the interface, runs it, and copies every output entry into a fresh
 * table that replaces m_Variables.Table. Disabling clears the interface tables and writes every
 * variable back to its default.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Bebop;
namespace Agilent.SA.MAC
{
  public class BebopEVMDigitalVideoHandler : BebopHandlerBase, IDisposable
  {
    /// <summary>
    /// Fifty times the per-symbol size: 50 × 13634 = 681700 floats. This is the capacity reserved
    /// for the measured, reference and error segments.
    /// </summary>
    private const int IQ_8K_50SYMBOL_CARRIER_NUM = 681700;

    /// <summary>
    /// Capacity reserved for the spectrum segment and both impulse-response segments.
    /// </summary>
    private const int IQ_8K_1SYMBOL_FFT_CARRIER_NUM = 16384;

    /// <summary>
    /// Twice MAX_CARRIER_NUM (2 × 6817 = 13634), so two floats per carrier. This is the capacity
    /// reserved for the equalizer segment and both MER-per-carrier segments.
    /// </summary>
    private const int IQ_8K_1SYMBOL_CARRIER_NUM = 13634;

    private const int SYMBOL_NUM = 50;

    private const int MAX_CARRIER_NUM = 6817;

    /// <summary>
    /// PrepareResources reserves 100 floats for the central-carrier segment, which is twice this
    /// count.
    /// </summary>
    private const int IQ_CENTRALCARRIER_MAX_NUM = 50;

    /// <summary>
    /// Taken by the Enabled setter so that concurrent Enabled changes run PrepareResources or
    /// ReleaseResources one at a time.
    /// </summary>
    protected object m_lock = new object();

    /// <summary>
    /// Fixed at construction. When true, no EngineThread is created and Execute runs ExecuteTask on
    /// the caller's thread.
    /// </summary>
    protected bool m_isSyncMode;

    /// <summary>
    /// Also exposed as IsRestart. When true, the next ExecuteTask calls Apply before analyzing. It
    /// starts true, so the first run always pushes parameters.
    /// </summary>
    public bool m_isRestarted = true;

    /// <summary>
    /// Null in sync mode and after Dispose.
    /// </summary>
    protected EngineThread m_thread;

    /// <summary>
    /// Holds the code returned by reportError right after the most recent go.
    /// </summary>
    protected int m_error;

    /// <summary>
    /// Overwritten by each interface call, so it holds only the outcome of the latest one. Apply
    /// reads it once, after getParameterData, to decide whether to copy handler parameters.
    /// </summary>
    protected bool m_noError;

    /// <summary>
    /// Apply fills this from getParameterData, overwrites the handler-owned keys, then sends the
    /// whole table back with setParameterData.
    /// </summary>
    protected Hashtable m_parameterData = new Hashtable();

    /// <summary>
    /// ConstructOutputData creates its keys and containers. getOutputData receives this table, and
    /// ApplyBebopResultTable reads it back.
    /// </summary>
    protected Hashtable m_outputData = new Hashtable();

    /// <summary>
    /// Reused on every run to wrap the Data buffer as complex input for setInputData.
    /// </summary>
    protected ManagedVector m_inputDataVector = new ManagedVector();

    /// <summary>
    /// Ten reusable result segments. PrepareResources reserves their capacity, and
    /// ConstructOutputData binds each one to a ManagedVector in the output table.
    /// </summary>
    private ArraySegmentEx<float> m_DvbMeasuredV = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_DvbEQV = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_DvbErrorV = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_DvbDvbImpulseResponseV = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_DvbImpulseResponseFromDecodeV = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_DvbReferenceV = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_DvbSpectrumV = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_DvbMERvsCarrier = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_DvbCentralCarrierV = new ArraySegmentEx<float>();

    private ArraySegmentEx<float> m_MERvsCarrierOneSym = new ArraySegmentEx<float>();

    /// <summary>
    /// Rebuilt on every completed analysis and then installed as m_Variables.Table.
    /// </summary>
    private Hashtable m_BebopResultTable = new Hashtable();

    [Browsable(false)]
    protected EngineThread BebopHandlerThread => m_thread;

    [Category("DigitalVideo Demod Handler Parameters")]
    public ArraySegmentEx<float> Data
    {
      // SetInputData passes this value unchanged as the data of the input vector, typed as
      // complex.
      get => (ArraySegmentEx<float>)m_Variables["Data"].Value;
      set => m_Variables["Data"].Value = value;
    }

    [Category("DigitalVideo Demod Handler Parameters")]
    public int AcquisitionPoints
    {
      // Counts complex samples rather than floats; SetInputData converts it to a float length.
      get => (int)m_Variables["AcquisitionPoints"].Value;
      set => m_Variables["AcquisitionPoints"].Value = value;
    }

    [Category("DigitalVideo Demod Handler HW Setup Data")]
    public bool IsRestart
    {
      // Setting this true has the same effect on the next run as Setup: Apply re-sends the
      // parameters before analysis.
      get => m_isRestarted;
      set => m_isRestarted = value;
    }

    /// <summary>
    /// In async mode, registers ExecuteTask under the event name "Execute", which the parameterless
    /// Execute signals. In sync mode no thread exists.
    /// </summary>
    public BebopEVMDigitalVideoHandler(bool isSync, IBebopServer bebopServer)
      : base(bebopServer)
    {
      m_isSyncMode = isSync;
      if (!isSync)
      {
        m_thread = new EngineThread(ToString());
        m_thread.AddMethod("Execute", ExecuteTask);
      }
    }

    /// <summary>
    /// Both tables must be empty before ConstructOutputData runs, because Hashtable.Add throws on a
    /// key that is already present.
    /// </summary>
    public void ClearBebopInterface()
    {
      m_parameterData.Clear();
      m_outputData.Clear();
    }

    /// <summary>
    /// Registers every variable with its default value. ResetTracesAndScalarResults later writes to
    /// the same keys, and NameStrings lists the same key strings.
    /// </summary>
    protected override void ConstructVariables()
    {
      // A one-element float buffer is given to ArrayManager, which allocates it into
      // initArraySegF. Every trace variable starts out pointing at that placeholder.
      float[] initDataF = new float[1];
      ArrayManager<float> fManager = new ArrayManager<float>(initDataF);
      fManager.AllocSegment(initArraySegF, initDataF.Length);
      m_Variables.Add("Data", null);
      m_Variables.Add("AcquisitionPoints", 20000);
      m_Variables.Add("dvbStd", 3);
      m_Variables.Add("dvbMode", 2048);
      m_Variables.Add("dvbGuardInterval", 4);
      m_Variables.Add("dvbSystemBandwidth", 8000000);
      m_Variables.Add("dvbNumDemodSymbols", 4);
      m_Variables.Add("dvbAnalysisSymNum", 0);
      m_Variables.Add("dvbMirrorSpectrumFlag", value: false);
      m_Variables.Add("dvbSamplingFrequency", 15000000f);
      m_Variables.Add("dvbSampleClockAdjust", 0f);
      m_Variables.Add("dvbDoBlindEQFlag", value: true);
      m_Variables.Add("dvbModulationType", 0);
      m_Variables.Add("dvbAlpha", 1);
      m_Variables.Add("dvbEVMType", "RMS");
      m_Variables.Add("dvbTransmissionMode", "Non-Hierarchical");
      m_Variables.Add("dvbHPCodeRates", "1/2");
      m_Variables.Add("dvbLPCodeRates", "1/2");
      m_Variables.Add("dvbInnerInterlvType", "Native");
      m_Variables.Add("dvbNullPacketFlag", value: false);
      m_Variables.Add("dvbOutofBandRejectionFilteringFlag", value: false);
      m_Variables.Add("dvbSymTimeAdj", -3.125);
      m_Variables.Add("dvbTrkAmp", value: false);
      m_Variables.Add("dvbTrkPhase", value: false);
      m_Variables.Add("dvbTrkTiming", value: false);
      m_Variables.Add("dvbCarrierSpacing", 0.0);
      m_Variables.Add("dvbDataPowerRatio", 0.0);
      m_Variables.Add("dvbCHFreqResponseV", initArraySegF);
      m_Variables.Add("dvbEVM", 0.0);
      m_Variables.Add("dvbFrequencyError", 0.0);
      m_Variables.Add("dvbCHImpulseResponseV", initArraySegF);
      m_Variables.Add("dvbCIR", initArraySegF);
      m_Variables.Add("dvbMER", 0.0);
      m_Variables.Add("dvbMeasuredV", initArraySegF);
      m_Variables.Add("dvbPeakEVMCarrierValuesV", initDataF);
      m_Variables.Add("dvbPeakEVMValuesV", initDataF);
      m_Variables.Add("dvbReferenceV", initArraySegF);
      m_Variables.Add("dvbSpectrumV", initArraySegF);
      m_Variables.Add("instSpectrumENBW", 0f);
      m_Variables.Add("dvbTPSPowerRatio", 0.0);
      m_Variables.Add("dvbTPSbits", initDataF);
      m_Variables.Add("dvbCellIDRawData", initDataF);
      m_Variables.Add("dvbMERvsCarrier", initArraySegF);
      m_Variables.Add("dvbCS", 0.0);
      m_Variables.Add("dvbAI", 0.0);
      m_Variables.Add("dvbAIdB", 0.0);
      m_Variables.Add("dvbQE", 0.0);
      m_Variables.Add("dvbPJ", 0.0);
      m_Variables.Add("dvbSNR", 0.0);
      m_Variables.Add("dvbCentralCarrierV", initArraySegF);
      m_Variables.Add("dvbHPErrBitsNumbeforeViterbi", 0.0);
      m_Variables.Add("dvbHPBitsNumbeforeViterbi", 0.0);
      m_Variables.Add("dvbLPErrBitsNumbeforeViterbi", 0.0);
      m_Variables.Add("dvbLPBitsNumbeforeViterbi", 0.0);
      m_Variables.Add("dvbHPErrBitbeforeRS", 0.0);
      m_Variables.Add("dvbHPCodedBitbeforeRS", 0.0);
      m_Variables.Add("dvbLPErrBitbeforeRS", 0.0);
      m_Variables.Add("dvbLPCodedBitbeforeRS", 0.0);
      m_Variables.Add("dvbHPErrBitafterRS", 0.0);
      m_Variables.Add("dvbLPErrBitafterRS", 0.0);
      m_Variables.Add("dvbHPErrPacketafterRS", 0.0);
      m_Variables.Add("dvbLPErrPacketafterRS", 0.0);
      m_Variables.Add("dvbEVMvsData", 0.0);
      m_Variables.Add("dvbEVMvsPilots", 0.0);
      m_Variables.Add("dvbEVMvsTPS", 0.0);
      m_Variables.Add("dvbMERvsData", 0.0);
      m_Variables.Add("dvbMERvsPilots", 0.0);
      m_Variables.Add("dvbMERvsTPS", 0.0);
      m_Variables.Add("dvbMERvsCarrierOneSym", initArraySegF);
      m_Variables.Add("dvbClockError", 0.0);
      m_Variables.Add("dvbTimingSkew", 0.0);
    }

    /// <summary>
    /// Adds one entry per result key. Trace keys get a ManagedVector whose Data is the matching
    /// preallocated segment, and scalar keys get a zero placeholder. Every key must be absent
    /// beforehand, or Add throws.
    /// </summary>
    protected void ConstructOutputData(Hashtable outputData)
    {
      ManagedVector measuredVector = new ManagedVector();
      ManagedVector eqVector = new ManagedVector();
      ManagedVector errorVector = new ManagedVector();
      ManagedVector impulseResponseVector = new ManagedVector();
      ManagedVector impulseResponseFromDecodeVector = new ManagedVector();
      ManagedVector referenceVector = new ManagedVector();
      ManagedVector spectrumVector = new ManagedVector();
      ManagedVector merVsCarrierVector = new ManagedVector();
      ManagedVector centralCarrierVector = new ManagedVector();
      ManagedVector merVsCarrierOneSymVector = new ManagedVector();
      eqVector.Data = m_DvbEQV;
      errorVector.Data = m_DvbErrorV;
      impulseResponseVector.Data = m_DvbDvbImpulseResponseV;
      impulseResponseFromDecodeVector.Data = m_DvbImpulseResponseFromDecodeV;
      measuredVector.Data = m_DvbMeasuredV;
      referenceVector.Data = m_DvbReferenceV;
      spectrumVector.Data = m_DvbSpectrumV;
      merVsCarrierVector.Data = m_DvbMERvsCarrier;
      centralCarrierVector.Data = m_DvbCentralCarrierV;
      merVsCarrierOneSymVector.Data = m_MERvsCarrierOneSym;
      outputData.Add("dvbCarrierSpacing", 0.0);
      outputData.Add("dvbDataPowerRatio", 0.0);
      outputData.Add("dvbCHFreqResponseV", eqVector);
      outputData.Add("dvbEVM", 0.0);
      outputData.Add("dvbFrequencyError", 0.0);
      outputData.Add("dvbCHImpulseResponseV", impulseResponseVector);
      outputData.Add("dvbCIR", impulseResponseFromDecodeVector);
      outputData.Add("dvbMER", 0.0);
      outputData.Add("dvbMeasuredV", measuredVector);
      // These two entries and dvbTPSbits get fresh vectors that are not bound to any preallocated
      // segment.
      outputData.Add("dvbPeakEVMCarrierValuesV", new ManagedVector());
      outputData.Add("dvbPeakEVMValuesV", new ManagedVector());
      outputData.Add("dvbReferenceV", referenceVector);
      outputData.Add("dvbSpectrumV", spectrumVector);
      // Seeded as float 0f, while the other scalar placeholders are double 0.0.
      outputData.Add("instSpectrumENBW", 0f);
      outputData.Add("dvbTPSPowerRatio", 0.0);
      outputData.Add("dvbTPSbits", new ManagedVector());
      outputData.Add("dvbMERvsCarrier", merVsCarrierVector);
      outputData.Add("dvbCS", 0.0);
      outputData.Add("dvbAI", 0.0);
      outputData.Add("dvbAIdB", 0.0);
      outputData.Add("dvbQE", 0.0);
      outputData.Add("dvbPJ", 0.0);
      outputData.Add("dvbSNR", 0.0);
      outputData.Add("dvbCentralCarrierV", centralCarrierVector);
      outputData.Add("dvbHPErrBitsNumbeforeViterbi", 0.0);
      outputData.Add("dvbHPBitsNumbeforeViterbi", 0.0);
      outputData.Add("dvbLPErrBitsNumbeforeViterbi", 0.0);
      outputData.Add("dvbLPBitsNumbeforeViterbi", 0.0);
      outputData.Add("dvbHPErrBitbeforeRS", 0.0);
      outputData.Add("dvbHPCodedBitbeforeRS", 0.0);
      outputData.Add("dvbLPErrBitbeforeRS", 0.0);
      outputData.Add("dvbLPCodedBitbeforeRS", 0.0);
      outputData.Add("dvbHPErrBitafterRS", 0.0);
      outputData.Add("dvbLPErrBitafterRS", 0.0);
      outputData.Add("dvbEVMvsData", 0.0);
      outputData.Add("dvbEVMvsPilots", 0.0);
      outputData.Add("dvbEVMvsTPS", 0.0);
      outputData.Add("dvbMERvsData", 0.0);
      outputData.Add("dvbMERvsPilots", 0.0);
      outputData.Add("dvbMERvsTPS", 0.0);
      outputData.Add("dvbMERvsCarrierOneSym", merVsCarrierOneSymVector);
      outputData.Add("dvbClockError", 0.0);
      outputData.Add("dvbTimingSkew", 0.0);
    }

    /// <summary>
    /// The setter prepares or releases resources under m_lock and only then records m_Enabled. As a
    /// result, Setup and Execute, which test m_Enabled, see true only after allocation has
    /// finished.
    /// </summary>
    public override bool Enabled
    {
      get => m_Enabled;
      set
      {
        base.Enabled = value;
        lock (m_lock)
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
        m_Enabled = value;
      }
    }

    /// <summary>
    /// Raises m_aborted first, so an EvmAnalysis in progress skips reading outputs once go returns.
    /// Then it asks the interface to stop and, in async mode, stops the worker thread.
    /// </summary>
    protected override void AbortTask()
    {
      m_aborted = true;
      BebopInterface.abortMeas();
      if (!m_isSyncMode)
      {
        m_thread.SafeAbort();
      }
    }

    /// <summary>
    /// Only writes a trace line; the parameterless overload does the interface preparation.
    /// </summary>
    public override void Initialize(IMac obj)
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopEVMDigitalVideoHandler");
    }

    /// <summary>
    /// Performs the same table rebuild and mediator selection as the end of PrepareResources.
    /// Nothing happens when BebopInterface is null.
    /// </summary>
    public virtual void Initialize()
    {
      if (BebopInterface != null)
      {
        ClearBebopInterface();
        ConstructOutputData(m_outputData);
        m_noError = BebopInterface.setMediator("DVB");
      }
    }

    /// <summary>
    /// Allocates each segment at its maximum size and immediately resizes it to length 0, so no
    /// trace data is visible until results arrive. It then rebuilds the output table and selects
    /// the "DVB" mediator.
    /// </summary>
    public override void PrepareResources()
    {
      base.PrepareResources();
      // For example, the equalizer segment gets 13634 floats here, while the measured segment gets
      // 681700.
      AllocSegment(m_DvbEQV, IQ_8K_1SYMBOL_CARRIER_NUM);
      m_DvbEQV.Resize(0);
      AllocSegment(m_DvbErrorV, IQ_8K_50SYMBOL_CARRIER_NUM);
      m_DvbErrorV.Resize(0);
      AllocSegment(m_DvbDvbImpulseResponseV, IQ_8K_1SYMBOL_FFT_CARRIER_NUM);
      m_DvbDvbImpulseResponseV.Resize(0);
      AllocSegment(m_DvbImpulseResponseFromDecodeV, IQ_8K_1SYMBOL_FFT_CARRIER_NUM);
      m_DvbImpulseResponseFromDecodeV.Resize(0);
      AllocSegment(m_DvbMeasuredV, IQ_8K_50SYMBOL_CARRIER_NUM);
      m_DvbMeasuredV.Resize(0);
      AllocSegment(m_DvbReferenceV, IQ_8K_50SYMBOL_CARRIER_NUM);
      m_DvbReferenceV.Resize(0);
      AllocSegment(m_DvbSpectrumV, IQ_8K_1SYMBOL_FFT_CARRIER_NUM);
      m_DvbSpectrumV.Resize(0);
      AllocSegment(m_DvbMERvsCarrier, IQ_8K_1SYMBOL_CARRIER_NUM);
      m_DvbMERvsCarrier.Resize(0);
      AllocSegment(m_DvbCentralCarrierV, 100);
      m_DvbCentralCarrierV.Resize(0);
      AllocSegment(m_MERvsCarrierOneSym, IQ_8K_1SYMBOL_CARRIER_NUM);
      m_MERvsCarrierOneSym.Resize(0);
      // The output table is rebuilt after allocation, so its vectors wrap the segments that were
      // just allocated.
      ClearBebopInterface();
      ConstructOutputData(m_outputData);
      // The segments and the output table are prepared even without an interface; only the
      // mediator call needs one.
      if (BebopInterface != null)
      {
        m_noError = BebopInterface.setMediator("DVB");
      }
    }

    /// <summary>
    /// Writes defaults back to all variables, so traces and scalars from the last run no longer
    /// show once the handler is disabled.
    /// </summary>
    public override void ReleaseResources()
    {
      ClearBebopInterface();
      ResetTracesAndScalarResults();
      base.ReleaseResources();
    }

    /// <summary>
    /// Does nothing while disabled. Otherwise it clears the abort flag and marks the next run as a
    /// restart, so Apply re-sends the parameters.
    /// </summary>
    public override void Setup()
    {
      if (m_Enabled)
      {
        SetupTask();
        m_aborted = false;
      }
    }

    public override void Execute()
    {
      if (m_Enabled)
      {
        // Runs ExecuteTask on the worker thread; the call returns without waiting for results.
        // In sync mode there is no worker thread, and ExecuteTask runs here.
        if (m_isSyncMode)
          ExecuteTask();
        else
          m_thread.SignalEvent("Execute");
      }
    }

    /// <summary>
    /// Signals the event named "Execute" plus command on the worker thread. It uses m_thread, which
    /// is created only in async mode.
    /// </summary>
    public void Execute(string command)
    {
      if (m_Enabled)
      {
        string eventName = "Execute" + command;
        m_thread.SignalEvent(eventName);
      }
    }

    /// <summary>
    /// Writes a default into every registered variable. Trace results point again at a freshly
    /// allocated one-element placeholder, and Data goes back to null.
    /// </summary>
    protected void ResetTracesAndScalarResults()
    {
      float[] initDataF = new float[1];
      ArrayManager<float> fManager = new ArrayManager<float>(initDataF);
      fManager.AllocSegment(initArraySegF, initDataF.Length);
      m_Variables["Data"].Value = null;
      m_Variables["dvbStd"].Value = 3;
      m_Variables["dvbMode"].Value = 2048;
      m_Variables["dvbGuardInterval"].Value = 4;
      m_Variables["dvbSystemBandwidth"].Value = 8000000;
      m_Variables["dvbNumDemodSymbols"].Value = 4;
      m_Variables["dvbAnalysisSymNum"].Value = 0;
      m_Variables["dvbMirrorSpectrumFlag"].Value = false;
      m_Variables["dvbSamplingFrequency"].Value = 15000000f;
      m_Variables["dvbSampleClockAdjust"].Value = 0f;
      m_Variables["dvbDoBlindEQFlag"].Value = true;
      m_Variables["dvbModulationType"].Value = 0;
      m_Variables["dvbAlpha"].Value = 1;
      m_Variables["dvbEVMType"].Value = "RMS";
      m_Variables["dvbTransmissionMode"].Value = "Non-Hierarchical";
      m_Variables["dvbHPCodeRates"].Value = "1/2";
      m_Variables["dvbLPCodeRates"].Value = "1/2";
      m_Variables["dvbInnerInterlvType"].Value = "Native";
      m_Variables["dvbNullPacketFlag"].Value = false;
      m_Variables["dvbOutofBandRejectionFilteringFlag"].Value = false;
      m_Variables["dvbSymTimeAdj"].Value = -3.125;
      m_Variables["dvbTrkAmp"].Value = true;
      m_Variables["dvbTrkPhase"].Value = true;
      m_Variables["dvbTrkTiming"].Value = true;
      m_Variables["dvbCarrierSpacing"].Value = 0.0;
      m_Variables["dvbDataPowerRatio"].Value = 0.0;
      m_Variables["dvbCHFreqResponseV"].Value = initArraySegF;
      m_Variables["dvbEVM"].Value = 0.0;
      m_Variables["dvbFrequencyError"].Value = 0.0;
      m_Variables["dvbCHImpulseResponseV"].Value = initArraySegF;
      m_Variables["dvbCIR"].Value = initArraySegF;
      m_Variables["dvbMER"].Value = 0.0;
      m_Variables["dvbMeasuredV"].Value = initArraySegF;
      m_Variables["dvbPeakEVMCarrierValuesV"].Value = initDataF;
      m_Variables["dvbPeakEVMValuesV"].Value = initDataF;
      m_Variables["dvbReferenceV"].Value = initArraySegF;
      m_Variables["dvbSpectrumV"].Value = initArraySegF;
      m_Variables["instSpectrumENBW"].Value = 0f;
      m_Variables["dvbTPSPowerRatio"].Value = 0.0;
      m_Variables["dvbTPSbits"].Value = initDataF;
      m_Variables["dvbCellIDRawData"].Value = initDataF;
      m_Variables["dvbMERvsCarrier"].Value = initArraySegF;
      m_Variables["dvbCS"].Value = 0.0;
      m_Variables["dvbAI"].Value = 0.0;
      m_Variables["dvbAIdB"].Value = 0.0;
      m_Variables["dvbQE"].Value = 0.0;
      m_Variables["dvbPJ"].Value = 0.0;
      m_Variables["dvbSNR"].Value = 0.0;
      m_Variables["dvbCentralCarrierV"].Value = initArraySegF;
      m_Variables["dvbHPErrBitsNumbeforeViterbi"].Value = 0.0;
      m_Variables["dvbHPBitsNumbeforeViterbi"].Value = 0.0;
      m_Variables["dvbLPErrBitsNumbeforeViterbi"].Value = 0.0;
      m_Variables["dvbLPBitsNumbeforeViterbi"].Value = 0.0;
      m_Variables["dvbHPErrBitbeforeRS"].Value = 0.0;
      m_Variables["dvbHPCodedBitbeforeRS"].Value = 0.0;
      m_Variables["dvbLPErrBitbeforeRS"].Value = 0.0;
      m_Variables["dvbLPCodedBitbeforeRS"].Value = 0.0;
      m_Variables["dvbHPErrBitafterRS"].Value = 0.0;
      m_Variables["dvbLPErrBitafterRS"].Value = 0.0;
      m_Variables["dvbHPErrPacketafterRS"].Value = 0.0;
      m_Variables["dvbLPErrPacketafterRS"].Value = 0.0;
      m_Variables["dvbEVMvsData"].Value = 0.0;
      m_Variables["dvbEVMvsPilots"].Value = 0.0;
      m_Variables["dvbEVMvsTPS"].Value = 0.0;
      m_Variables["dvbMERvsData"].Value = 0.0;
      m_Variables["dvbMERvsPilots"].Value = 0.0;
      m_Variables["dvbMERvsTPS"].Value = 0.0;
      m_Variables["dvbMERvsCarrierOneSym"].Value = initArraySegF;
      m_Variables["dvbClockError"].Value = 0.0;
      m_Variables["dvbTimingSkew"].Value = 0.0;
    }

    /// <summary>
    /// Selects the measurement, merges the handler parameters into the interface's full parameter
    /// set, commits it and initializes. For example, dvbNumDemodSymbols at its default of 4 selects
    /// "EVM", while any value of 136 or more selects "DECODE".
    /// </summary>
    public void Apply()
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "BebopEVMDigitalVideoHandler");
      if ((int)m_Variables["dvbNumDemodSymbols"].Value >= 136)
      {
        m_noError = BebopInterface.setMeasurement("DECODE");
      }
      else
      {
        m_noError = BebopInterface.setMeasurement("EVM");
      }
      // All interface parameters are fetched first, so keys not written below keep their interface
      // values when the table is sent back.
      m_noError = BebopInterface.getParameterData(m_parameterData, all: true);
      if (m_noError)
      {
        // Runs only when the fetch succeeded; otherwise the table is sent back without the handler
        // values.
        m_parameterData["dvbStd"] = m_Variables["dvbStd"].Value;
        m_parameterData["dvbMode"] = m_Variables["dvbMode"].Value;
        m_parameterData["dvbGuardInterval"] = m_Variables["dvbGuardInterval"].Value;
        m_parameterData["dvbSystemBandwidth"] = m_Variables["dvbSystemBandwidth"].Value;
        m_parameterData["dvbNumDemodSymbols"] = m_Variables["dvbNumDemodSymbols"].Value;
        m_parameterData["dvbAnalysisSymNum"] = m_Variables["dvbAnalysisSymNum"].Value;
        m_parameterData["dvbMirrorSpectrumFlag"] = m_Variables["dvbMirrorSpectrumFlag"].Value;
        m_parameterData["dvbSamplingFrequency"] = m_Variables["dvbSamplingFrequency"].Value;
        m_parameterData["dvbSampleClockAdjust"] = m_Variables["dvbSampleClockAdjust"].Value;
        m_parameterData["dvbDoBlindEQFlag"] = m_Variables["dvbDoBlindEQFlag"].Value;
        m_parameterData["dvbModulationType"] = m_Variables["dvbModulationType"].Value;
        m_parameterData["dvbAlpha"] = m_Variables["dvbAlpha"].Value;
        m_parameterData["dvbEVMType"] = m_Variables["dvbEVMType"].Value;
        m_parameterData["dvbTransmissionMode"] = m_Variables["dvbTransmissionMode"].Value;
        m_parameterData["dvbHPCodeRates"] = m_Variables["dvbHPCodeRates"].Value;
        m_parameterData["dvbLPCodeRates"] = m_Variables["dvbLPCodeRates"].Value;
        m_parameterData["dvbInnerInterlvType"] = m_Variables["dvbInnerInterlvType"].Value;
        m_parameterData["dvbNullPacketFlag"] = m_Variables["dvbNullPacketFlag"].Value;
        m_parameterData["dvbOutofBandRejectionFilteringFlag"] = m_Variables["dvbOutofBandRejectionFilteringFlag"].Value;
        m_parameterData["dvbSymTimeAdj"] = m_Variables["dvbSymTimeAdj"].Value;
        m_parameterData["dvbTrkAmp"] = m_Variables["dvbTrkAmp"].Value;
        m_parameterData["dvbTrkPhase"] = m_Variables["dvbTrkPhase"].Value;
        m_parameterData["dvbTrkTiming"] = m_Variables["dvbTrkTiming"].Value;
      }
      // setParameterData and init run even when the fetch failed, and m_noError ends up holding
      // only init's result.
      m_noError = BebopInterface.setParameterData(m_parameterData);
      m_noError = BebopInterface.init();
    }

    /// <summary>
    /// Disposes the worker only when disposing is true, but m_thread is set to null in both cases
    /// before the base class disposes.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && m_thread != null)
      {
        m_thread.Dispose();
      }
      m_thread = null;
      base.Dispose(disposing);
    }

    /// <summary>
    /// The worker body, or the inline call in sync mode. Apply runs only on the first run after
    /// construction, Setup or IsRestart = true, because m_isRestarted is cleared right after.
    /// OnCompleted is called even when the analysis was aborted.
    /// </summary>
    public void ExecuteTask()
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopEVMDigitalVideoHandler");
      if (m_isRestarted)
      {
        Apply();
      }
      m_isRestarted = false;
      EvmAnalysis();
      OnCompleted();
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopEVMDigitalVideoHandler");
    }

    /// <summary>
    /// Input must be set before go, and reportError is read right after go. Outputs are fetched and
    /// republished only when no abort was raised, so an aborted run leaves m_Variables.Table as the
    /// previous run left it.
    /// </summary>
    public void EvmAnalysis()
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "BebopEVMDigitalVideoHandler");
      SetInputData();
      m_noError = BebopInterface.go();
      m_error = BebopInterface.reportError();
      if (!m_aborted)
      {
        m_noError = BebopInterface.getOutputData(m_outputData, all: true);
        ApplyBebopResultTable(m_outputData);
        Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "BebopEVMDigitalVideoHandler");
      }
    }

    public virtual void SetInputData()
    {
      m_inputDataVector.Data = m_Variables["Data"].Value;
      m_inputDataVector.Type = "Complex";
      int acquisitionPoints = (int)m_Variables["AcquisitionPoints"].Value;
      // Length counts floats, two per complex sample. For example, the default AcquisitionPoints
      // of 20000 gives a length of 40000.
      m_inputDataVector.Length = acquisitionPoints * 2;
      object inputData = m_inputDataVector;
      m_noError = BebopInterface.setInputData("variableSampledV", inputData);
    }

    /// <summary>
    /// Builds a complete new result table from every output entry and then assigns it to
    /// m_Variables in one step.
    /// </summary>
    private void ApplyBebopResultTable(Hashtable bebopResults)
    {
      if (m_BebopResultTable == null)
      {
        m_BebopResultTable = new Hashtable();
      }
      else
      {
        m_BebopResultTable.Clear();
      }
      foreach (string key in bebopResults.Keys)
      {
        object target = bebopResults[key];
        ExtractResultObject(target, key);
      }
      m_Variables.Table = m_BebopResultTable;
    }

    /// <summary>
    /// Unwraps one output value. A ManagedVector yields its Data. A ManagedBitVector yields its
    /// Data only when that is bool[] or int[]; otherwise the key is left out. An Array recurses
    /// into element 0 only, and an empty array throws IndexOutOfRangeException. Anything else, such
    /// as a double, is stored as is. Each key is added at most once per table.
    /// </summary>
    private void ExtractResultObject(object target, string key)
    {
      if (target is ManagedVector)
      {
        m_BebopResultTable.Add(key, ((ManagedVector)target).Data);
      }
      else if (target is ManagedBitVector)
      {
        object bitData = ((ManagedBitVector)target).Data;
        if (bitData is bool[] || bitData is int[])
        {
          m_BebopResultTable.Add(key, ((ManagedBitVector)target).Data);
        }
      }
      else if (target is Array)
      {
        // Nested arrays unwrap one level per call. For example, a double[][] gives its first
        // double[], which is itself an Array, so the stored value is that inner array's first
        // double.
        Array array = target as Array;
        ExtractResultObject(array.GetValue(0), key);
      }
      else
      {
        m_BebopResultTable.Add(key, target);
      }
    }

    /// <summary>
    /// Has the same effect as Setup minus the m_Enabled check: it clears the abort flag and forces
    /// Apply on the next ExecuteTask.
    /// </summary>
    public void SetupTask()
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "EdgeEvmBebopHandler");
      m_aborted = false;
      m_isRestarted = true;
    }

    /// <summary>
    /// Key strings used by m_Variables and the interface tables. Every value except
    /// VariableSampledV matches a key registered in ConstructVariables; VariableSampledV is the
    /// input name passed to setInputData. Some constant names differ from their strings; for
    /// example, DvbEQV maps to "dvbCHFreqResponseV".
    /// </summary>
    public class NameStrings
    {
      public const string Data = "Data";

      public const string AcquisitionPoints = "AcquisitionPoints";

      public const string VariableSampledV = "variableSampledV";

      public const string DvbStd = "dvbStd";

      public const string DvbMode = "dvbMode";

      public const string DvbGuardInterval = "dvbGuardInterval";

      public const string DvbSystemBandwidth = "dvbSystemBandwidth";

      public const string DvbNumDemodSymbols = "dvbNumDemodSymbols";

      public const string DvbMirrorSpectrumFlag = "dvbMirrorSpectrumFlag";

      public const string DvbSamplingFrequency = "dvbSamplingFrequency";

      public const string DvbSampleClockAdjust = "dvbSampleClockAdjust";

      public const string DvbDoBlindEQFlag = "dvbDoBlindEQFlag";

      public const string DvbModulationType = "dvbModulationType";

      public const string DvbAlpha = "dvbAlpha";

      public const string DvbEVMType = "dvbEVMType";

      public const string DvbTransmissionType = "dvbTransmissionMode";

      public const string DvbHPCodeRate = "dvbHPCodeRates";

      public const string DvbLPCodeRate = "dvbLPCodeRates";

      public const string DvbInnerInterleaver = "dvbInnerInterlvType";

      public const string DvbNullPacketFlag = "dvbNullPacketFlag";

      public const string DvbOutofBandFilteringFlag = "dvbOutofBandRejectionFilteringFlag";

      public const string SymTimeAdj = "dvbSymTimeAdj";

      public const string TrkAmp = "dvbTrkAmp";

      public const string TrkPhase = "dvbTrkPhase";

      public const string TrkTiming = "dvbTrkTiming";

      public const string AnalysisSymIndex = "dvbAnalysisSymNum";

      public const string DvbCarrierSpacing = "dvbCarrierSpacing";

      public const string DvbDataPowerRatio = "dvbDataPowerRatio";

      public const string DvbEQV = "dvbCHFreqResponseV";

      public const string DvbEVM = "dvbEVM";

      public const string DvbFrequencyError = "dvbFrequencyError";

      public const string DvbImpulseResponseV = "dvbCHImpulseResponseV";

      public const string DvbImpulseResponseVFromDecode = "dvbCIR";

      public const string DvbMER = "dvbMER";

      public const string DvbMeasuredV = "dvbMeasuredV";

      public const string DvbPeakEVMCarrierValuesV = "dvbPeakEVMCarrierValuesV";

      public const string DvbPeakEVMValuesV = "dvbPeakEVMValuesV";

      public const string DvbReferenceV = "dvbReferenceV";

      public const string DvbSpectrumV = "dvbSpectrumV";

      public const string DvbSpectrumRBW = "instSpectrumENBW";

      public const string DvbTPSPowerRatio = "dvbTPSPowerRatio";

      public const string DvbTPSbits = "dvbTPSbits";

      public const string DvbCellIDRawData = "dvbCellIDRawData";

      public const string DvbMERvsCarrier = "dvbMERvsCarrier";

      public const string DvbCS = "dvbCS";

      public const string DvbAI = "dvbAI";

      public const string DvbAIdB = "dvbAIdB";

      public const string DvbQE = "dvbQE";

      public const string DvbPJ = "dvbPJ";

      public const string DvbSNR = "dvbSNR";

      public const string DvbCentralCarrierV = "dvbCentralCarrierV";

      public const string DvbHPErrNumbeforeViterbi = "dvbHPErrBitsNumbeforeViterbi";

      public const string DvbHPTotalNumbeforeViterbi = "dvbHPBitsNumbeforeViterbi";

      public const string DvbLPErrNumbeforeViterbi = "dvbLPErrBitsNumbeforeViterbi";

      public const string DvbLPTotalNumbeforeViterbi = "dvbLPBitsNumbeforeViterbi";

      public const string DvbHPErrNumbeforeRS = "dvbHPErrBitbeforeRS";

      public const string DvbHPTotalNumbeforeRS = "dvbHPCodedBitbeforeRS";

      public const string DvbLPErrNumbeforeRS = "dvbLPErrBitbeforeRS";

      public const string DvbLPTotalNumbeforeRS = "dvbLPCodedBitbeforeRS";

      public const string DvbHPErrNumafterRS = "dvbHPErrBitafterRS";

      public const string DvbLPErrNumafterRS = "dvbLPErrBitafterRS";

      public const string DvbHPErrPacketafterRS = "dvbHPErrPacketafterRS";

      public const string DvbLPErrPacketafterRS = "dvbLPErrPacketafterRS";

      public const string EVMvsData = "dvbEVMvsData";

      public const string EVMvsPilot = "dvbEVMvsPilots";

      public const string EVMvsTPS = "dvbEVMvsTPS";

      public const string MERvsData = "dvbMERvsData";

      public const string MERvsPilot = "dvbMERvsPilots";

      public const string MERvsTPS = "dvbMERvsTPS";

      public const string MERvsCarrierOneSym = "dvbMERvsCarrierOneSym";

      public const string ClockError = "dvbClockError";

      public const string TimingSkew = "dvbTimingSkew";
    }
  }
}
