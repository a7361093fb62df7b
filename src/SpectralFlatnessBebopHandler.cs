/*
 * Drives an external analysis engine, reached through BebopInterface, for the four OFDM-family
 * modes named in the ModeName enum, chosen by the ModeName variable. Settings live in the
 * inherited m_Variables store. Before each run, ApplyBebopInputs copies them into a parameter
 * table kept for that mode, derives result lengths from the acquisition size, and pushes the table
 * and calls init only when a value changed or the handler was just restarted. ExecuteTask then
 * feeds the captured samples and fixed burst inputs, calls go, records the error code and pulls
 * results into m_outputData, and for the FOFDM modes also into m_Variables. Enabling the handler
 * rebuilds the tables and output wrappers, and disabling it clears them and restores defaults; an
 * abort flag is checked between steps so a run stops before its next engine call.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Agilent.SA.MAC;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Text;


using System.Xml.Serialization;
using Bebop;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
  /// <summary>
  /// m_Variables, m_Enabled, m_aborted, BebopInterface, AllocSegment and OnCompleted are not
  /// declared here and come from the base class; the members below decide what goes into the engine
  /// and what is read back from it.
  /// </summary>
  public class SpectralFlatnessBebopHandler : BebopHandlerBase, IDisposable
	{
    /// <summary>
    /// Taken only by the Enabled setter, so a concurrent enable and disable cannot interleave
    /// PrepareResources with ReleaseResources.
    /// </summary>
    private object m_lock = new object();

    private Hashtable m_inputData = new Hashtable();
    /// <summary>
    /// Parameter table for ModeName.OFDM. Each mode has its own table (N for FOFDM, AH for
    /// FOFDM11ah, AX for FOFDM11ax), so change detection in ApplyBebopParameter compares against
    /// values last written for that same mode and not against another mode's keys.
    /// </summary>
    private Hashtable m_parameterData = new Hashtable();
    private Hashtable m_parameterDataN = new Hashtable();
    private Hashtable m_parameterDataAH = new Hashtable();
    private Hashtable m_parameterDataAX = new Hashtable();
    /// <summary>
    /// Result table filled by getOutputData and seeded by ConstructOutputData with vector wrappers
    /// and zeroed scalars.
    /// </summary>
    private Hashtable m_outputData = new Hashtable();
    /// <summary>
    /// Reused across runs; SetInputData repoints it at the current InputData array each time.
    /// </summary>
    private ManagedVector m_inputVector = new ManagedVector();
    /// <summary>
    /// Last value returned by reportError, exposed through BebopErrorID. It is overwritten after
    /// every go call, including runs that an abort then cuts short.
    /// </summary>
    private int m_error = 0;
    private Hashtable m_parameterDataLastlook = new Hashtable();
    /// <summary>
    /// True after construction and after each Setup on an enabled handler, false after a completed
    /// run. While true, ApplyBebopInputs pushes the table and calls init even when no value
    /// changed, so the first run after Setup always reinitialises the engine.
    /// </summary>
    private bool m_isRestarted = true;
    /// <summary>
    /// OR of every ApplyBebopParameter result in the current pass; each mode branch resets it to
    /// false before its first comparison.
    /// </summary>
    private bool m_parameterChanged = false;

    /// <summary>
    /// The first two segments are registered as variables in ConstructVariables and wrapped by the
    /// output vectors built in ConstructOutputData. Those places hold these same instances, so
    /// replacing a field would leave them pointing at the old object.
    /// </summary>
    private ArraySegmentEx<float> m_equalizationFreqResponseV = new ArraySegmentEx<float>();
    private ArraySegmentEx<float> m_eqFreqVFor11N = new ArraySegmentEx<float>();
    /// <summary>
    /// Burst-location input, sent to the engine as burstLoc by SetInputData.
    /// </summary>
    private ArraySegmentEx<float> m_burstLocationV = new ArraySegmentEx<float>();

    /// <summary>
    /// Subcarrier bounds; OnAllocateArraySegments reserves twice these, 128 and 4096 floats. 64 is
    /// also the default for both FFT-length settings.
    /// </summary>
    public const int MAX_SUBCARRIER_LENGTH_OFDM = 64;
    public const int MAX_SUBCARRIER_LENGTH_FOFDM = 2048;
    
    /// <summary>
    /// Only forwards the server to the base class.
    /// </summary>
    public SpectralFlatnessBebopHandler(Agilent.SA.InstInterfaces.IBebopServer bebopServer)
      : base(bebopServer)
    {
      
    }

    /// <summary>
    /// Registers every setting with its default under the key that the rest of the class reads
    /// back. Keys must match the OfdmNameStrings and NameStrings constants exactly, because
    /// ApplyBebopInputs looks values up by those constants and casts each boxed value to a fixed
    /// type.
    /// </summary>
    protected override void ConstructVariables()
    {
      // this is for SA which explicitly need one element at initialization. SA need use MemoryManager to initialize which only allow element count equal instrument acquisition points.
      float[] InputData = new float[1];
      ArrayManager<float> arrayManager = new ArrayManager<float>(InputData);
      arrayManager.AllocSegment(initArraySegF, InputData.Length);

      // Default mode is OFDM, so InitBebopInterface selects the OFDM mediator until this variable
      // is changed.
      m_Variables.Add(NameStrings.ModeName, ModeName.OFDM);

      m_Variables.Add("InputData", InputData);
      // Starts at zero. With zero points, the result-length formulas in ApplyBebopInputs go
      // negative and are clamped to 1.
      m_Variables.Add("AcquisitionPoints", 0);

      m_Variables.Add("ofdmDataModAuto", true);
      m_Variables.Add("ofdmDataModFmtIn", DataModFmt.BPSK);
      m_Variables.Add("ofdmDoBurstSearching", false);
      m_Variables.Add("ofdmEqTraining", EqTraininType.CHAN_EST); // CHAN_EST, If 0 (default - equalization training only on the long preamble)
      m_Variables.Add("ofdmGuardIntervalLength", c_defaultOFDMGuardIntervalLength);
      m_Variables.Add("ofdmMaximumResultLength", c_defaultMaxBitsecLength);
      m_Variables.Add("ofdmMeasInt", c_defaultMaxBitsecLength);
      m_Variables.Add("ofdmMeasOffset", c_defaultOFDMMeasOffSet);
      m_Variables.Add("ofdmMirrorFreq", c_defaultOFDMMirrorFreq);
      m_Variables.Add("ofdmResultLengthAuto", true);
      m_Variables.Add("ofdmResultLengthIn", c_defaultMaxBitsecLength);
      // Sampling frequency starts from the 40e6 constant c_defaultSrchLength, as does fofdmSmpFreq
      // below.
      m_Variables.Add("ofdmSamplingFrequency", c_defaultSrchLength);
      m_Variables.Add("ofdmStd", OFDMStd.STD_11A);
      m_Variables.Add("ofdmSubcarrierIndex", 2);
      m_Variables.Add("ofdmSubcarrierSelect", c_defaultOFDMSubCarSel);
      m_Variables.Add("ofdmSubcarrierSpacing", c_defaultOFDMSubCarSp);
      m_Variables.Add("ofdmSymbolTimeAdjust", c_defaultOFDMSymTimeAdj);
      m_Variables.Add("ofdmSyncType", SyncType.SHORT);
      m_Variables.Add("ofdmTrkAmp", c_defaultOFDMTrkAmp);
      m_Variables.Add("ofdmTrkPhase", c_defaultOFDMTrkPhase);
      m_Variables.Add("ofdmTrkTiming", c_defaultOFDMTrkTiming);
      m_Variables.Add("ofdmUndoEq", c_defaultOFDMUndoEq);

      m_Variables.Add("fofdmDataModSel", true);
      m_Variables.Add("fofdmDataModFmt", DataModFmt.BPSK);
      // Stored as a plain int, because the FOFDM branches read it back with an (int) cast.
      m_Variables.Add("fofdmEqTraining", 0);
      m_Variables.Add("fofdmGuardInt", c_defaultFOFDMGuardInternLength);
      // BurstInfoSel.Man; the FOFDM and FOFDM11ax branches send it as (int), which is 1.
      m_Variables.Add("ofdm11acGuardIntervalSel", BurstInfoSel.Man);
      m_Variables.Add("fofdmResLenMax", c_defaultMaxBitsecLength);
      // The 11ac length is sent by the FOFDM and FOFDM11ax branches, and the 11ah length by the
      // FOFDM11ah branch.
      m_Variables.Add("ofdm11acFFTLen", MAX_SUBCARRIER_LENGTH_OFDM);   // default OFDM.
      m_Variables.Add("ofdm11ahFFTLen", MAX_SUBCARRIER_LENGTH_OFDM);
      m_Variables.Add("fofdmMeasInt", c_defaultMaxBitsecLength);
      m_Variables.Add("fofdmMeasOffset", c_defaultFOFDMMeasOffSet);
      m_Variables.Add("fofdmMirrorFreq", c_defaultOFDMMirrorFreq);
      m_Variables.Add("fofdmResLenSel", true);
      m_Variables.Add("fofdmResLen", c_defaultMaxBitsecLength);
      m_Variables.Add("fofdmSmpFreq", c_defaultSrchLength);
      m_Variables.Add("fofdmSubcarNum", 2);
      m_Variables.Add("fofdmSubcarSel", SubCarSelType.ALL);
      m_Variables.Add("fofdmSubcarSpacing", c_defaultOFDMSubCarSp);
      m_Variables.Add("fofdmSymTimeAdj", c_defaultOFDMSymTimeAdj);
      m_Variables.Add("fofdmTrkAmp", false);
      m_Variables.Add("fofdmTrkPhase", true);
      m_Variables.Add("fofdmTrkTiming", false);
      m_Variables.Add("fofdmUndoEq", false);

      m_Variables.Add("fofdmBurstMode", false);
      m_Variables.Add("ofdm11ahGuardIntervalSel", true); // boolean, long: 0.25 or short: 0.125

      // 78.125 * 1000 = 78125; sent only in FOFDM11ax mode.
      m_Variables.Add("ofdm11axDataSubcarSpacing", c_OFDM11axDataSubcarrierSpacing);
      m_Variables.Add("ofdm11axHELTFMode", c_defaultOFDM11axHELTFMode);
      m_Variables.Add("ofdm11axHELTFModeSel", c_defaultOFDM11axHELTFModeSel);

      // for 11ac and 11ad
      m_Variables.Add("ofdm11acMCS", c_defaultOFDM11acMCS);
      // The 11ac MCS and standard entries, like the 11ah entries below, are also overwritten by
      // ExecuteTask with the engine's values after each run in the matching mode.
      m_Variables.Add("ofdm11acStd", c_defaultOFDM11acStd);

      // for 11ah
      m_Variables.Add("ofdm11ahMCS", c_defaultOFDM11ahMCS);
      m_Variables.Add("ofdm11ahStdMode", c_defaultOFDM11ahStdMode);
      m_Variables.Add("ofdm11ahSubcarStdData", c_defaultOFDM11ahSubcarStdData);

      // Registers the same segment instances that ConstructOutputData wraps for the engine's
      // results.
      m_Variables.Add("ofdmEqualizationFrequencyResponseVector", m_equalizationFreqResponseV);
      m_Variables.Add("fofdmEqChanFreqV", m_eqFreqVFor11N);

    }

    /// <summary>
    /// Runs the base allocation first, then reserves capacity for the three handler segments and
    /// resizes each to length 0, so they start empty within the reserved size.
    /// </summary>
    protected override void OnAllocateArraySegments(object sender, EventArgs args)
    {
      base.OnAllocateArraySegments(sender, args);

      // 2000 floats of capacity for burst locations (c_BurstLocationDataLength).
      AllocSegment(m_burstLocationV, c_BurstLocationDataLength).Resize(0);
      // Two floats per subcarrier at the 64 and 2048 maxima: 128 floats for the OFDM vector and
      // 4096 for the 11ac-style vector.
      AllocSegment(m_equalizationFreqResponseV, MAX_SUBCARRIER_LENGTH_OFDM * 2).Resize(0);
      AllocSegment(m_eqFreqVFor11N, MAX_SUBCARRIER_LENGTH_FOFDM * 2).Resize(0);

    }


    /// <summary>
    /// The setter calls base.Enabled first, so m_Enabled holds the new value before resources are
    /// prepared or released; the getter reads m_Enabled directly.
    /// </summary>
    public override bool Enabled
    {
      get { return m_Enabled; }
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
      }
    }

    /// <summary>
    /// obj is not used. When an engine interface exists, this empties the tables, rebuilds the
    /// output wrappers and selects the mediator and measurement for the current mode; with no
    /// interface it does nothing.
    /// </summary>
    public override void Initialize(IMac obj)
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "FlatnessBebopModHandler");

      if (BebopInterface != null)
      {
        ResetBebopInterface();
        InitBebopInterface();
      }
    }

    /// <summary>
    /// Selects the engine mediator for the current mode. Then, only when the handler is enabled, it
    /// clears the abort flag and marks a restart, so the next ApplyBebopInputs forces
    /// setParameterData and init.
    /// </summary>
    public override void Setup()
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "FlatnessBebopModHandler");

      // Runs before the enabled check, so the mediator follows the current mode whether or not the
      // handler is enabled.
      InitBebopInterface();

      if (this.m_Enabled == false)
      {
        return;
      }

      // This is the only place in the class that clears m_aborted. After AbortTask, Execute keeps
      // returning early until Setup runs again on an enabled handler.
      this.m_aborted = false;
      this.m_isRestarted = true;

    }

    /// <summary>
    /// Returns at once when the handler is disabled or aborted; otherwise it runs one full engine
    /// pass synchronously through ExecuteTask.
    /// </summary>
    public override void Execute()
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "FlatnessBebopModHandler");

      if (this.m_Enabled == false || this.m_aborted == true)
      {
        return;
      }

      this.ExecuteTask();
    }

    /// <summary>
    /// Runs parameters, then inputs, then go, then result retrieval. An abort seen at either
    /// checkpoint returns without reading results, without clearing m_isRestarted and without
    /// OnCompleted.
    /// </summary>
    private void ExecuteTask()
    {
      this.ApplyBebopInputs();

      if (this.m_aborted == true)
      {
        return;
      }

      this.SetInputData();

      BebopInterface.go();
      // Read right after go and before the abort check, so BebopErrorID reflects this run even
      // when the run is then abandoned.
      m_error = BebopInterface.reportError();

      if (this.m_aborted == true)
      {
        return;
      }

      // Every mode fills m_outputData the same way; the modes differ only in which scalar results
      // are copied into m_Variables. A mode outside these four skips retrieval but still completes
      // and raises OnCompleted.
      if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.OFDM)
      {
        BebopInterface.getOutputData(this.m_outputData, false);
      }
      else if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM ||
               (ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM11ax)
      {
        // FOFDM and FOFDM11ax share the 11ac MCS and standard keys, so the engine's values replace
        // ofdm11acMCS and ofdm11acStd in m_Variables.
        BebopInterface.getOutputData(this.m_outputData, false);
        m_Variables[OfdmNameStrings.Ofdm11acMcsIndex].Value = m_outputData[OfdmNameStrings.Ofdm11acMcsIndex];
        m_Variables[OfdmNameStrings.Ofdm11acStd].Value = m_outputData[OfdmNameStrings.Ofdm11acStd];
      }
      else if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM11ah)
      {
        // 11ah copies its MCS, standard mode and subcarrier data values back under its own keys.
        BebopInterface.getOutputData(this.m_outputData, false);
        m_Variables[OfdmNameStrings.Ofdm11ahMcsIndex].Value = m_outputData[OfdmNameStrings.Ofdm11ahMcsIndex];
        m_Variables[OfdmNameStrings.Ofdm11ahStd].Value = m_outputData[OfdmNameStrings.Ofdm11ahStd];
        m_Variables[OfdmNameStrings.Ofdm11ahSubcarStdData].Value = m_outputData[OfdmNameStrings.Ofdm11ahSubcarStdData];
      }

      // Only a completed pass clears the restart flag, so later runs push parameters only when
      // some value changes.
      this.m_isRestarted = false;

      OnCompleted();
    }

    /// <summary>
    /// Shrinks the two equalization vectors to one element and the burst-location vector to zero
    /// length.
    /// </summary>
    private void ClearArraySegment()
    {

      this.m_equalizationFreqResponseV.Resize(1);
      m_eqFreqVFor11N.Resize(1);
      m_burstLocationV.Resize(0);
    }

    /// <summary>
    /// Order: base preparation, then emptying the parameter tables and rebuilding m_outputData,
    /// then shrinking the result segments. The Enabled setter calls this when set to true.
    /// </summary>
    public override void PrepareResources()
    {
      base.PrepareResources();

      this.ResetBebopInterface();

      this.ClearArraySegment();
    }

    /// <summary>
    /// Reverses PrepareResources. It empties every table including m_outputData, puts the OFDM
    /// settings back to defaults and swaps InputData for a one-element array, then runs the base
    /// release.
    /// </summary>
    public override void ReleaseResources()
    {
      this.ClearBebopInterface();

      this.ResetBebopTracesAndScalarResults();

      // A new one-element array replaces any acquired samples; AcquisitionPoints keeps its value.
      m_Variables[NameStrings.InputData].Value = new float[1];

      base.ReleaseResources();
    }

    /// <summary>
    /// Sets the flag first, so the checks in ApplyBebopInputs, SetInputData and ExecuteTask see it,
    /// then calls abortMeas when an interface exists.
    /// </summary>
    protected override void AbortTask()
    {
      this.m_aborted = true;

      if (BebopInterface != null)
      {
        BebopInterface.abortMeas();
      }
    }

    /// <summary>
    /// Precondition: BebopInterface is non-null, since each branch calls it directly. One of four
    /// branches is chosen by ModeName; for any other mode the method does nothing.
    /// </summary>
    public void ApplyBebopInputs()
    {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "FlatnessBebopModHandler");

      if (this.m_aborted) return;

      if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.OFDM)
      {
        // Loads the OFDM table through getParameterData before the comparisons, so each
        // ApplyBebopParameter below tests its setting against whatever that call leaves in the
        // table.
        BebopInterface.getParameterData(this.m_parameterData, true);

        // Each call ORs in its result, so one changed key is enough to trigger setParameterData
        // and init at the end of the branch.
        m_parameterChanged = false;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.DataModAuto, (bool)m_Variables[OfdmNameStrings.DataModAuto].Value);
        // The enum is sent as its ordinal. For the five DataModFmt members this equals the code
        // GetModFmtInBebop returns (BPSK 0 through QAM256 4).
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.DataModFmtIn, (int)(DataModFmt)m_Variables[OfdmNameStrings.DataModFmtIn].Value);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.DoBurstSearching, (bool)m_Variables[OfdmNameStrings.DoBurstSearching].Value);
        double guardIntervalLength = (double)m_Variables[OfdmNameStrings.GuardIntervalLength].Value;
        // This branch sends floating-point settings as float, while the FOFDM branches send them
        // as double.
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.GuardIntervalLength, (float)guardIntervalLength);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.MirrorFreq, (bool)m_Variables[OfdmNameStrings.MirrorFreq].Value);
        double smpFreq = (double)m_Variables[OfdmNameStrings.SmpFreq].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.SmpFreq, (float)smpFreq);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.OFDMStd, (int)(OFDMStd)m_Variables[OfdmNameStrings.OFDMStd].Value);

        // Read by a string literal that equals NameStrings.AcquisitionPoints.
        int pointCount = (int)m_Variables["AcquisitionPoints"].Value;

        // Result length is always sent as auto here; the ofdmResultLengthAuto variable is not
        // read.
        bool isAuto = true;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.ResultLengthAuto, isAuto);
        double subCarSp = (double)m_Variables[OfdmNameStrings.SubcarrierSpacing].Value;
        m_parameterChanged |= ApplyBebopParameter( this.m_parameterData, OfdmNameStrings.SubcarrierSpacing, (float)subCarSp );

        
        // Capture duration in seconds, from the sample count and rate. For example, 40000 points
        // at 40e6 gives 0.001.
        double captureTime = pointCount * ( 1.0 / smpFreq );  
        // Example with 40000 points at 40e6, spacing 312500 and guard 0.25: 0.001 * 312500 =
        // 312.5, / 1.25 = 250, / 1.17 = 213.67, truncated to 213, minus 9 gives 204. The int cast
        // truncates before the 8 and the 1 are subtracted.
        int maxResLen = (int)(captureTime  * subCarSp  /  (1 + guardIntervalLength ) / 1.17 ) - 8 - 1;
        // Keeps the length at least 1; with zero acquisition points the formula gives -9.
        if( maxResLen <= 0 )
            maxResLen = 1;

        // The same derived length is sent as the maximum result length, the measurement interval
        // and the result length input.
        m_parameterChanged |= ApplyBebopParameter( this.m_parameterData, OfdmNameStrings.MaximumResultLength, maxResLen );
        m_parameterChanged |= ApplyBebopParameter( this.m_parameterData, OfdmNameStrings.MeasInterval, maxResLen );
        m_parameterChanged |= ApplyBebopParameter( this.m_parameterData, OfdmNameStrings.ResLenIn, maxResLen );

        double symTimeAdjust = (double)m_Variables[OfdmNameStrings.SymTimeAdj].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.SymTimeAdj, (float)symTimeAdjust);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterData, OfdmNameStrings.SyncType, (int)(SyncType)m_Variables[OfdmNameStrings.SyncType].Value);

        if (!this.m_aborted)
        {
          // Pushes the table and reinitialises only on a change or a restart; otherwise the engine
          // keeps its previous setup. If a pass is aborted here, the table already holds the new
          // values, so the next push depends on m_isRestarted, which Setup sets.
          if (this.m_isRestarted || m_parameterChanged)
          {
            BebopInterface.setParameterData(this.m_parameterData);
            BebopInterface.init();
          }
        }
      }
      else if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM)
      {
        // FOFDM branch: the same pattern on m_parameterDataN, with integer encodings for the
        // selection settings.
        BebopInterface.getParameterData(this.m_parameterDataN, true);

        m_parameterChanged = false;
        // The boolean selection is encoded for the engine as 2 when true and 1 when false.
        if ((bool)m_Variables[OfdmNameStrings.AcDataModSel].Value)
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcDataModSel, 2);
        else
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcDataModSel, 1);
        // Modulation format goes through GetModFmtInBebop, which reads the ofdmDataModFmtIn
        // variable in every mode.
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcDataModFmt, GetModFmtInBebop(true));
        // Burst mode decides only the burst-search flag; the burst-mode parameter itself is sent
        // as true in both cases.
        bool isBurstMod = (bool)m_Variables[OfdmNameStrings.AcBurstMode].Value;
        if (isBurstMod)
        {
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcDoBurstSearch, true);
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcBurstMode, true);
        }
        else
        {
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcDoBurstSearch, false);
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcBurstMode, true);
        }
        
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcEqTraining, (int)m_Variables[OfdmNameStrings.AcEqTraining].Value);
        // Guard interval, sampling frequency, subcarrier spacing and symbol time adjust are sent
        // as double in this branch.
        double guardInt = (double)m_Variables[OfdmNameStrings.AcGuardInterval].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcGuardInterval, (double)guardInt);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.Ofdm11acGuardIntervalSel,
                                                  (int)m_Variables[OfdmNameStrings.Ofdm11acGuardIntervalSel].Value);
        // Mirror frequency is taken from the ofdmMirrorFreq variable.
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcMirrorFreq, (bool)m_Variables[OfdmNameStrings.MirrorFreq].Value);
        
        double smpFreq = (double)m_Variables[OfdmNameStrings.AcSmpFreq].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcSmpFreq, (double)smpFreq);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.Ofdm11acFftLength,
                                                   (int)m_Variables[OfdmNameStrings.Ofdm11acFftLength].Value);
        
        double subcarSpacing = (double)m_Variables[OfdmNameStrings.AcSubcarrierSpacing].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcSubcarrierSpacing, (double)subcarSpacing);

        int pointCount = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
        double captureTime = pointCount * (1.0 / smpFreq);
        // Same shape as the OFDM formula but subtracts 13. With 40000 points at 40e6, spacing
        // 312500 and guard 0.25, the result is 213 after truncation and 200 after the subtraction.
        int maxResLen = (int)(captureTime * subcarSpacing / (1 + guardInt) / 1.17) - 12 - 1; // 12 symbols capture time for short training field.
        if (maxResLen <= 0)
          maxResLen = 1;

        // Search length is the whole capture duration in seconds: 40000 / 40e6 = 0.001. The int
        // count is promoted to double before dividing.
        double acSearchLen = pointCount / smpFreq;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcSearchLen, (double)acSearchLen);
        // Result-length selection is fixed at 2 and measurement offset at 0, whatever the
        // fofdmResLenSel and fofdmMeasOffset variables hold.
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcResultLengthAuto, 2);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcMaximumResultLength, maxResLen);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcMeasInterval, maxResLen);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcMeasOffset, 0);

        double symTimeAdjust = (double)m_Variables[OfdmNameStrings.AcSymTimeAdj].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.AcSymTimeAdj, (double)symTimeAdjust);

        // Input chains and streams are fixed at 1, with stream selection fixed at 2.
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.Ofdm11acInChains, 1);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.Ofdm11acStreams, 1);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataN, OfdmNameStrings.Ofdm11acStreamsSel, 2);

        if (!this.m_aborted)
        {
          if (this.m_isRestarted || m_parameterChanged)
          {
            BebopInterface.setParameterData(this.m_parameterDataN);
            BebopInterface.init();
          }
        }
      }
      else if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM11ax)
      {
        // FOFDM11ax branch: the same steps as FOFDM on its own table, plus the HE-LTF mode, its
        // selection and the data subcarrier spacing.
        BebopInterface.getParameterData(this.m_parameterDataAX, true);

        m_parameterChanged = false;
        if ((bool)m_Variables[OfdmNameStrings.AcDataModSel].Value)
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcDataModSel, 2);
        else
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcDataModSel, 1);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcDataModFmt, GetModFmtInBebop(true)); 
        bool isBurstMod = (bool)m_Variables[OfdmNameStrings.AcBurstMode].Value;
        if (isBurstMod)
        {
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcDoBurstSearch, true);
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcBurstMode, true);
        }
        else
        {
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcDoBurstSearch, false);
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcBurstMode, true);
        }
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcEqTraining,
                                                   (int)m_Variables[OfdmNameStrings.AcEqTraining].Value);
        double guardInt = (double)m_Variables[OfdmNameStrings.AcGuardInterval].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcGuardInterval, (double)guardInt);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.Ofdm11acGuardIntervalSel,
                                                  (int)m_Variables[OfdmNameStrings.Ofdm11acGuardIntervalSel].Value);

        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AxHELtfMode,
                                                  (int)m_Variables[OfdmNameStrings.AxHELtfMode].Value);

        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AxHELtfModeSel,
                                                  (int)m_Variables[OfdmNameStrings.AxHELtfModeSel].Value);


        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcMirrorFreq, (bool)m_Variables[OfdmNameStrings.MirrorFreq].Value);

        double smpFreq = (double)m_Variables[OfdmNameStrings.AcSmpFreq].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcSmpFreq, (double)smpFreq);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.Ofdm11acFftLength,
                                                   (int)m_Variables[OfdmNameStrings.Ofdm11acFftLength].Value);

        double subcarSpacing = (double)m_Variables[OfdmNameStrings.AcSubcarrierSpacing].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcSubcarrierSpacing, (double)subcarSpacing);

        // Defaults to 78125. It is sent as a parameter, but the maxResLen formula below uses
        // fofdmSubcarSpacing.
        double ax11DataSubcarrierSpacing = (double)m_Variables[OfdmNameStrings.Ax11DataSubcarrierSpacing].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.Ax11DataSubcarrierSpacing, (double)ax11DataSubcarrierSpacing);

        int pointCount = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
        double captureTime = pointCount * (1.0 / smpFreq);
        int maxResLen = (int)(captureTime * subcarSpacing / (1 + guardInt) / 1.17) - 12 - 1; // 12 symbols capture time for short training field.
        if (maxResLen <= 0)
          maxResLen = 1;
        double acSearchLen = pointCount / smpFreq;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcSearchLen, (double)acSearchLen);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcResultLengthAuto, 2);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcMaximumResultLength, maxResLen);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcMeasInterval, maxResLen);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcMeasOffset, 0);

        double symTimeAdjust = (double)m_Variables[OfdmNameStrings.AcSymTimeAdj].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.AcSymTimeAdj, (double)symTimeAdjust);

        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.Ofdm11acInChains, 1);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.Ofdm11acStreams, 1);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAX, OfdmNameStrings.Ofdm11acStreamsSel, 2);

        if (!this.m_aborted)
        {
          if (this.m_isRestarted || m_parameterChanged)
          {
            BebopInterface.setParameterData(this.m_parameterDataAX);
            BebopInterface.init();
          }
        }
      }
      else if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM11ah)
      {
        // FOFDM11ah branch: the same steps on m_parameterDataAH, with the guard selection, FFT
        // length, chains and streams sent under the 11ah keys.
        BebopInterface.getParameterData(this.m_parameterDataAH, true);

        m_parameterChanged = false;
        if ((bool)m_Variables[OfdmNameStrings.AcDataModSel].Value)
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcDataModSel, 2);
        else
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcDataModSel, 1);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcDataModFmt, GetModFmtInBebop(true));
        bool isBurstMod = (bool)m_Variables[OfdmNameStrings.AcBurstMode].Value;
        if (isBurstMod)
        {
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcDoBurstSearch, true);
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcBurstMode, true);
        }
        else
        {
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcDoBurstSearch, false);
          m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcBurstMode, true);
        }
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcEqTraining,
                                                  (int)m_Variables[OfdmNameStrings.AcEqTraining].Value);
        double guardInt = (double)m_Variables[OfdmNameStrings.AcGuardInterval].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcGuardInterval, (double)guardInt);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.Ofdm11ahGuardIntervalSel,
                                                  (int)m_Variables[OfdmNameStrings.Ofdm11ahGuardIntervalSel].Value);

        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcMirrorFreq, 
                                                  (bool)m_Variables[OfdmNameStrings.MirrorFreq].Value);

        double smpFreq = (double)m_Variables[OfdmNameStrings.AcSmpFreq].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcSmpFreq, (double)smpFreq);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.Ofdm11ahFftLength,
                                                   (int)m_Variables[OfdmNameStrings.Ofdm11ahFftLength].Value);

        double subcarSpacing = (double)m_Variables[OfdmNameStrings.AcSubcarrierSpacing].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcSubcarrierSpacing, (double)subcarSpacing);

        int pointCount = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
        double captureTime = pointCount * (1.0 / smpFreq);
        int maxResLen = (int)(captureTime * subcarSpacing / (1 + guardInt) / 1.17) - 12 - 1; // 12 symbols capture time for short training field.
        if (maxResLen <= 0)
          maxResLen = 1;
        double acSearchLen = pointCount / smpFreq;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcSearchLen, (double)acSearchLen);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcResultLengthAuto, 2);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcMaximumResultLength, maxResLen);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcMeasInterval, maxResLen);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcMeasOffset, 0);

        double symTimeAdjust = (double)m_Variables[OfdmNameStrings.AcSymTimeAdj].Value;
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.AcSymTimeAdj, (double)symTimeAdjust);

        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.Ofdm11ahInChains, 1);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.Ofdm11ahStreams, 1);
        m_parameterChanged |= ApplyBebopParameter(this.m_parameterDataAH, OfdmNameStrings.Ofdm11ahStreamsSel, 2);

        if (!this.m_aborted)
        {
          if (this.m_isRestarted || m_parameterChanged)
          {
            BebopInterface.setParameterData(this.m_parameterDataAH);
            BebopInterface.init();
          }
        }
      }
    }

    /// <summary>
    /// Maps ModeName to an engine mediator string; the measurement is EVM in every case, and any
    /// unlisted mode falls back to the OFDM mediator.
    /// </summary>
    protected void InitBebopInterface()
    {
      // if it's up, set mediator and meas
      if (BebopInterface != null)
      {
        // check if the property page is OFDM or n11ac
        if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.OFDM)
        {
          BebopInterface.setMediator("OFDM");
          BebopInterface.setMeasurement("EVM");
        }
        else if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM)
        {
          BebopInterface.setMediator("OFDM11ac");
          BebopInterface.setMeasurement("EVM");
        }
        else if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM11ax)
        {
          BebopInterface.setMediator("OFDM11ax");
          BebopInterface.setMeasurement("EVM");
        }
          
        else if ((ModeName)m_Variables[NameStrings.ModeName].Value == ModeName.FOFDM11ah)
        {
          BebopInterface.setMediator("OFDM11ah");
          BebopInterface.setMeasurement("EVM");
        }
        else
        {
          BebopInterface.setMediator("OFDM");
          BebopInterface.setMeasurement("EVM");
        }
      }
    }

    /// <summary>
    /// Empties all tables, then reseeds m_outputData. The clear must come first, because
    /// ConstructOutputData uses Hashtable.Add, which throws on a key already present.
    /// </summary>
    public void ResetBebopInterface()
    {
      this.ClearBebopInterface();
      this.ConstructOutputData(this.m_outputData);
    }

    /// <summary>
    /// Touches only the four parameter tables and the result table, not m_Variables or the
    /// segments.
    /// </summary>
    protected void ClearBebopInterface()
    {
      this.m_parameterData.Clear();
      this.m_parameterDataN.Clear();
      this.m_parameterDataAH.Clear();
      this.m_parameterDataAX.Clear();
      this.m_outputData.Clear();
    }

    /// <summary>
    /// Seeds the result table with vector wrappers around the handler's segments, plus zeroed
    /// scalars for the five MCS and standard keys that ExecuteTask reads back.
    /// </summary>
    protected void ConstructOutputData(Hashtable outputData)
    {
      ManagedVector equalizationFreqResponseVector = new ManagedVector();
    
      // The wrapper points at m_equalizationFreqResponseV, the segment also registered as
      // ofdmEqualizationFrequencyResponseVector.
      equalizationFreqResponseVector.Data = this.m_equalizationFreqResponseV;
      outputData.Add(OfdmNameStrings.EqualizationFreqResponseV, equalizationFreqResponseVector);

      // The 11ac-style result is a one-element array of vectors that wraps the 2048-subcarrier
      // segment.
      ManagedVector[] eqChanFreqV = new ManagedVector[1];
      ManagedVector eqChanFreqV0 = new ManagedVector();
      eqChanFreqV0.Data = this.m_eqFreqVFor11N;
      eqChanFreqV[0] = eqChanFreqV0;

      
      // Stored under fofdmEqChanFreqV, the same key under which m_eqFreqVFor11N is registered in
      // m_Variables.
      outputData.Add(OfdmNameStrings.AcEqFreqErrV, eqChanFreqV); // for 802.11ac and .11ad
      outputData.Add(OfdmNameStrings.Ofdm11acMcsIndex, 0); // for 802.11ac and .11ad
      outputData.Add(OfdmNameStrings.Ofdm11acStd, 0); // for 802.11ac and .11ad
      outputData.Add(OfdmNameStrings.Ofdm11ahMcsIndex, 0); // for 802.11ah
      outputData.Add(OfdmNameStrings.Ofdm11ahStd, 0); // for 802.11ah
      outputData.Add(OfdmNameStrings.Ofdm11ahSubcarStdData, 0); // for 802.11ah
    }

    /// <summary>
    /// Restores the OFDM-side settings to their constant defaults; FOFDM settings and
    /// AcquisitionPoints keep their values.
    /// </summary>
    protected void ResetBebopTracesAndScalarResults()
    {
      m_Variables[OfdmNameStrings.DataModAuto].Value = true; // Do auto data mod detection
      m_Variables[OfdmNameStrings.DataModFmtIn].Value = DataModFmt.BPSK; // default is BPSK
      m_Variables[OfdmNameStrings.DoBurstSearching].Value = false; // by default, no burst searching
      m_Variables[OfdmNameStrings.EqTraining].Value = EqTraininType.CHAN_EST; // CHAN_EST, If 0 (default - equalization training only on the long preamble)
      m_Variables[OfdmNameStrings.GuardIntervalLength].Value = c_defaultOFDMGuardIntervalLength;
      m_Variables[OfdmNameStrings.MaximumResultLength].Value = c_defaultMaxBitsecLength;// max length of results
      m_Variables[OfdmNameStrings.MeasInterval].Value = c_defaultMaxBitsecLength;
      m_Variables[OfdmNameStrings.MeasOffset].Value = c_defaultOFDMMeasOffSet;
      m_Variables[OfdmNameStrings.MirrorFreq].Value = c_defaultOFDMMirrorFreq;
      m_Variables[OfdmNameStrings.ResultLengthAuto].Value = true;
      m_Variables[OfdmNameStrings.ResLenIn].Value = c_defaultMaxBitsecLength; // # of symbols to decode
      m_Variables[OfdmNameStrings.SmpFreq].Value = c_defaultSrchLength;
      m_Variables[OfdmNameStrings.OFDMStd].Value = OFDMStd.STD_11A;
      m_Variables[OfdmNameStrings.SubcarrierIndex].Value = 1;
      m_Variables[OfdmNameStrings.SubcarrierSel].Value = c_defaultOFDMSubCarSel;
      m_Variables[OfdmNameStrings.SubcarrierSpacing].Value = c_defaultOFDMSubCarSp;
      m_Variables[OfdmNameStrings.SymTimeAdj].Value = c_defaultOFDMSymTimeAdj;
      m_Variables[OfdmNameStrings.SyncType].Value = SyncType.SHORT;
      m_Variables[OfdmNameStrings.TrkAmp].Value = c_defaultOFDMTrkAmp;
      m_Variables[OfdmNameStrings.TrkPhase].Value = c_defaultOFDMTrkPhase;
      m_Variables[OfdmNameStrings.TrkTiming].Value = c_defaultOFDMTrkTiming;
      m_Variables[OfdmNameStrings.UndoEq].Value = c_defaultOFDMUndoEq;
    }

    /// <summary>
    /// Builds the sample vector from InputData and sends it along with fixed burst inputs. The
    /// abort check comes after the vector is prepared but before anything reaches the engine.
    /// </summary>
    private void SetInputData()
    {
      m_inputVector.Data = m_Variables[NameStrings.InputData].Value;
      m_inputVector.Type = "Complex";
      // Length comes from AcquisitionPoints, not from the InputData array, so the two must agree;
      // 40000 points give 80000.
      m_inputVector.Length = (int)m_Variables[NameStrings.AcquisitionPoints].Value * 2; // Complex type needs length equals 2 x datapoint

      object variableSampledV = m_inputVector;

      if (this.m_aborted == true)
      {
        return;
      }

      BebopInterface.setInputData(OfdmNameStrings.VariableSampledV, variableSampledV);

      // A fresh wrapper on each call around m_burstLocationV, which PrepareResources and
      // ClearArraySegment leave at length 0.
      ManagedVector burstLocationData = new ManagedVector();
      burstLocationData.Data = m_burstLocationV;
      BebopInterface.setInputData("burstLoc", burstLocationData);
      // Burst state 1 and burst index 0 are constants and do not change between calls.
      BebopInterface.setInputData("burstState", c_defaultOFDMBurstState);
      BebopInterface.setInputData("burstIndx", c_defaultOFDMBurstIdx);
    }

    /// <summary>
    /// Writes src into the table only when it differs from the stored value, and reports whether it
    /// did. A missing key reads as null, so it counts as a change for any non-null src.
    /// </summary>
    private bool ApplyBebopParameter<T>(Hashtable parameters, string key, T src)
    {
      // object.Equals compares boxed values by type as well as value, so an int 2 equals a stored
      // int 2 but not a stored double 2.0. Each key must be sent with the same type on every pass,
      // or it counts as changed every time.
      bool DoMeas = !object.Equals(parameters[key], src);
      if (DoMeas)
      {
        parameters[key] = src;
      }

      return DoMeas;
    }

    /// <summary>
    /// Converts the modulation variable to the engine's integer code for the FOFDM branches.
    /// </summary>
    private int GetModFmtInBebop(bool isN)
    {
      // The source is ofdmDataModFmtIn, shared by all modes.
      DataModFmt modKind = (DataModFmt)m_Variables[OfdmNameStrings.DataModFmtIn].Value;
      int modFmtInBebop = 0;
      // Maps the enum to the engine's format code. BPSK maps to 0, QPSK and any unknown value map
      // to 1, and QAM16 through QAM256 map to 2 through 4.
      switch (modKind)
      {
        case DataModFmt.BPSK:
          modFmtInBebop = 0;
          break;
        case DataModFmt.QPSK:
          modFmtInBebop = 1;
          break;
        case DataModFmt.QAM16:
          modFmtInBebop = 2;
          break;
        case DataModFmt.QAM64:
          modFmtInBebop = 3;
          break;
        case DataModFmt.QAM256:
          modFmtInBebop = 4;
          break;          
        default:
          modFmtInBebop = 1;
          break;
      }

      return modFmtInBebop;
    }

    #region Properties

    /// <summary>
    /// Category groups the property in a property grid. The value is the last reportError result,
    /// and 0 before any run.
    /// </summary>
    [System.ComponentModel.Category("Bebop Wlan Flatness Handler Results")]
    public int BebopErrorID { get { return this.m_error; } }

    #endregion

    #region Nested enum

    /// <summary>
    /// String keys shared by m_Variables and the engine tables. In most calls the same constant
    /// names both the setting read from m_Variables and the engine parameter written, so renaming
    /// one constant changes both lookups.
    /// </summary>
    public class OfdmNameStrings
    {
      public const string DataModAuto = "ofdmDataModAuto"; // boolean
      public const string DataModFmtIn = "ofdmDataModFmtIn"; // Modulation format 0:BPSK; 1:QPSK; 2:16QAM; 3:64QAM; 4:256QAM
      public const string DoBurstSearching = "ofdmDoBurstSearching"; // boolean
      public const string EqTraining = "ofdmEqTraining"; // 0: equalization training only on the long preamble; 1: use preamble and data to update equalization
      public const string GuardIntervalLength = "ofdmGuardIntervalLength"; // 0.25 for long GI; 0.125 for short GI;
      public const string MaximumResultLength = "ofdmMaximumResultLength"; // max length of results
      public const string MeasInterval = "ofdmMeasInt"; // measure interval
      public const string MeasOffset = "ofdmMeasOffset"; // offset of meas
      public const string MirrorFreq = "ofdmMirrorFreq"; // boolean
      public const string ResultLengthAuto = "ofdmResultLengthAuto"; // 1: yes 0: no 2: manual setting
      public const string ResLenIn = "ofdmResultLengthIn"; // resuel length input
      public const string SmpFreq = "ofdmSamplingFrequency"; // sampling frequency
      public const string OFDMStd = "ofdmStd"; //OFDMStd
      public const string SubcarrierIndex = "ofdmSubcarrierIndex"; // If individual subcarrier selected, this is the index number
      public const string SubcarrierSel = "ofdmSubcarrierSelect"; // 0: ALL, 1: ONE, 2: PILOT.
      public const string SubcarrierSpacing = "ofdmSubcarrierSpacing"; //subcarrier spacing
      public const string SymTimeAdj = "ofdmSymbolTimeAdjust"; // symbol time adjust
      public const string SyncType = "ofdmSyncType"; // 0: short training sequences can be used to do sync. 1: using long training sequence to do sync.
      public const string TrkAmp = "ofdmTrkAmp"; // boolean
      public const string TrkPhase = "ofdmTrkPhase"; // boolean
      public const string TrkTiming = "ofdmTrkTiming"; // boolean
      public const string UndoEq = "ofdmUndoEq"; // boolean


      /// <summary>
      /// The Ac* keys and the 11ac, 11ax and 11ah keys serve the FOFDM, FOFDM11ax and FOFDM11ah
      /// branches alike.
      /// </summary>
      public const string AcDataModSel = "fofdmDataModSel"; // integer: 1 For Auto, 2 for Manual
      public const string AcDataModFmt = "fofdmDataModFmt"; // 0:BPSK; 1:QPSK; 2:16QAM; 3:64QAM; 4:256QAM
      public const string AcBurstMode = "fofdmBurstMode"; // boolean
      public const string AcEqTraining = "fofdmEqTraining"; // 0: equalization training only on the long preamble; 1: use preamble and data to update equalization
      public const string Ofdm11acFftLength = "ofdm11acFFTLen"; // FFT Lengh: 64 or 128 or 256 or 512 or 1024 or 2048
      public const string AcGuardInterval = "fofdmGuardInt"; // 0.25 for long GI; 0.125 for short GI;
      public const string Ofdm11acGuardIntervalSel = "ofdm11acGuardIntervalSel"; // 0: auto; 1: Man; 2: Decode, boolean
      public const string AcMaximumResultLength = "fofdmResLenMax"; // max length of results
      public const string AcMeasInterval = "fofdmMeasInt"; // measure interval
      public const string AcMeasOffset = "fofdmMeasOffset"; // offset of meas
      public const string AcMirrorFreq = "fofdmMirrorFreq"; // boolean/
      public const string AcResultLengthAuto = "fofdmResLenSel"; // integer: 1 For Auto, 2 for Manual
      public const string AcResLenIn = "fofdmResLen"; // resuel length input
      public const string AcSmpFreq = "fofdmSmpFreq"; // sampling frequency
      public const string AcSearchLen = "fofdmSrchLen"; // search length
      public const string AcSubcarrierNum = "fofdmSubcarNum"; // If individual subcarrier selected, this is the index number
      public const string AcSubcarrierSel = "fofdmSubcarSel"; // 0: ALL, 1: ONE, 2: PILOT.
      public const string AcSubcarrierSpacing = "fofdmSubcarSpacing";
      public const string AcSymTimeAdj = "fofdmSymTimeAdj"; // symbol time adjust
      public const string AcTrkAmp = "fofdmTrkAmp"; // boolean
      public const string AcTrkPhase = "fofdmTrkPhase"; // boolean
      public const string AcTrkTiming = "fofdmTrkTiming"; // boolean
      public const string Ax11DataSubcarrierSpacing = "ofdm11axDataSubcarSpacing";
      public const string AxHELtfMode = "ofdm11axHELTFMode"; // 0: 1x HE-LTF, 1: 2x HE_LTF, 2: Auto; 
      public const string AxHELtfModeSel = "ofdm11axHELTFModeSel"; // 0: Auto; 1: manual;
      public const string AcUndoEq = "fofdmUndoEq"; // boolean
      public const string AcDoBurstSearch = "fofdmDoBurstSearch"; // boolean
      public const string Ofdm11acInChains = "ofdm11acInChans"; // Number of input Chains
      public const string Ofdm11acStreams = "ofdm11acStreams"; // Number of tx stream
      public const string Ofdm11acStreamsSel = "ofdm11acStreamsSel"; // 1: Auto, 2: Man
      public const string Ofdm11ahFftLength = "ofdm11ahFFTLen"; // FFT Lengh: 32 or 64 or 128 or 256
      public const string Ofdm11ahGuardIntervalSel = "ofdm11ahGuardIntervalSel"; // 0: Short 1: Long; 2: Auto
      public const string Ofdm11ahInChains = "ofdm11ahInChans"; // Number of input Chains
      public const string Ofdm11ahStreams = "ofdm11ahStreams"; // Number of tx stream
      public const string Ofdm11ahStreamsSel = "ofdm11ahStreamsSel"; // 1: Auto, 2: Man

      // Inputs
      public const string VariableSampledV = "variableSampledV";

      // Outputs
      public const string BurstLengthPointsHint = "ofdmBurstLengthPointsHint";
      public const string BurstSearchStart = "ofdmBurstSearchStart";
      public const string BurstSearchEnd = "ofdmBurstSearchEnd";
      public const string CodingRateDen = "ofdmCodingRateDen";
      public const string CodingRateNum = "ofdmCodingRateNum";
      public const string CpeRMS = "ofdmCpeRMS";
      public const string InputDataIndex = "ofdmInputDataIndex";
      public const string IQGainImb = "ofdmIQGainImb";
      public const string IQOffset = "ofdmIQOffset";
      public const string IQQuadErr = "ofdmIQQuadErr";
      public const string LongSyncRMSEvm = "ofdmLongSyncRMSEvm";
      public const string ModulationFormat = "ofdmModulationFormat";
      public const string NormFactor = "ofdmNormalizationFactor";
      public const string PeakEVM = "ofdmPeakEVM";
      public const string PeakEVMIndex = "ofdmPeakEVMIndex";
      public const string PilotRMSEVM = "ofdmPilotRMSEvm";
      public const string ResultLength = "ofdmAnalysisResultLength";
      public const string RMSEVM = "ofdmRMSEVM";
      public const string RMSFreqErrInHz = "ofdmRMSFrequencyErrorInHz";
      public const string SignalSymbolBurstLength = "ofdmSignalSymbolBurstLength";
      public const string SymbolClockError = "ofdmSymbolClockError";
      public const string SyncCorrFactor = "ofdmSyncCorrelationFactor";
      public const string SyncStabOffsetTime = "ofdmSyncStabOffsetTime";
      public const string SyncStabSampTime = "ofdmSyncStabSampTime";

      /// <summary>
      /// These five keys are seeded by ConstructOutputData and copied into m_Variables by
      /// ExecuteTask. Their text matches the variable keys registered in ConstructVariables, so the
      /// copy lands on those settings.
      /// </summary>
      public const string Ofdm11acMcsIndex = "ofdm11acMCS";
      public const string Ofdm11acStd = "ofdm11acStd";
      public const string Ofdm11ahMcsIndex = "ofdm11ahMCS";
      public const string Ofdm11ahStd = "ofdm11ahStdMode";
      public const string Ofdm11ahSubcarStdData = "ofdm11ahSubcarStdData";

      // ArraySegments
      public const string EqualizationFreqResponseV = "ofdmEqualizationFrequencyResponseVector";
      public const string EVMErrorV = "ofdmEVMErrorVector";
      public const string EVMMeasuredDataV = "ofdmMeasuredDataVector";
      public const string EVMReferenceDataBitV = "ofdmEVMReferenceDataBitVector";
      public const string EVMReferenceDataV = "ofdmEVMReferenceDataVector";
      public const string PreFreqErrV = "ofdmPreFreqErrV";
      public const string SyncStabilityV = "ofdmSyncStabilityV";

      // ArraySegments for 802.11acad
      public const string AcEqFreqErrV = "fofdmEqChanFreqV";
    }

    /// <summary>
    /// Consecutive named codes from 3000 to 3004.
    /// </summary>
    public class BebopError
    {
      public const int BEBOP_WLAN_EEROR_NO_BURST_FOUND = 3000;
      public const int BEBOP_WLAN_EEROR_NO_SDF_FOUND = 3001;
      public const int BEBOP_WLAN_EEROR_INVALID_MOD_FMT = 3002;
      public const int BEBOP_WLAN_EEROR_DATA_TOO_SHORT = 3003;
      public const int BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE = 3004;
    }

    /// <summary>
    /// General keys; ModeName, InputData and AcquisitionPoints serve as m_Variables keys.
    /// </summary>
    public class NameStrings
    {
      public const string ModeName = "WlanBebopModeName";
      /// <summary>
      /// Same text as the category string passed to Trace.WriteLineIf throughout this class.
      /// </summary>
      public const string BebopModAccuracyHandlerClassName = "FlatnessBebopModHandler";
      public const string InputData = "InputData";
      public const string AcquisitionPoints = "AcquisitionPoints";
      public const string Parameters = "Parameters";
      public const string Traces = "Traces";
    }

    /// <summary>
    /// Each value selects one branch in ApplyBebopInputs, ExecuteTask and InitBebopInterface.
    /// </summary>
    public enum ModeName
    {
      OFDM,
      FOFDM, // 802.11ac
      FOFDM11ah, // For 802.11ah
      FOFDM11ax // For 802.11ax      
    }

    public enum RefFilterType
    {
      GAUSSIAN,
      RECTANGLE,
      RAISED_COS
    }

    public enum MeasFilterType
    {
      NONE,
      RRC,
    }

    /// <summary>
    /// Ordinals run from 0 to 4, so the OFDM branch's plain cast and GetModFmtInBebop give the same
    /// code for each member.
    /// </summary>
    public enum DataModFmt
    {
      BPSK,
      QPSK,
      QAM16,
      QAM64,
      QAM256
    }

    /// <summary>
    /// Specify the mode of SyncType: If there is long training field, use it; if not short training. 
    /// </summary>
    public enum SyncType
    {
      SHORT, // short training only
      LONG   //If there is no long training, uses the short training
    }

    /// <summary>
    /// Specify whether summary trace, pre, preheader or on trace
    /// </summary>
    public enum DescrType
    {
      OFF,
      PRE,
      PRE_HDR,
      ON
    }

    public enum OFDMStd
    {
      STD_11A,
      HyperLan,
      DSSSOFDM
    }

    public enum SubCarSelType
    {
      ALL,
      ONE,
      PILOT
    }

    /// <summary>
    /// CHAN_EST has ordinal 0 and CHAN_DATA_EST has ordinal 1.
    /// </summary>
    public enum EqTraininType
    {
      CHAN_EST,       //equalization training only on the long preamble
      CHAN_DATA_EST   //use preamble and data to update equalization
    }

    /// <summary>
    /// Man, with ordinal 1, is the default stored for ofdm11acGuardIntervalSel.
    /// </summary>
    public enum BurstInfoSel
    {
      Auto,
      Man,
      Decode,
      /// <summary>
      /// From early phoenix version, just use Auto-one analyzer to process for OFDM signals.
      /// Currently MAC running Auto mechanism, only the first burst will be analyzed.
      /// </summary>
      AutoOne
    }

    #endregion

    #region CSR default values
    // 802.11a OFDM
    private const int c_defaultOFDMMeasOffSet = 0;
    private const bool c_defaultOFDMMirrorFreq = false;
    private const double c_defaultOFDMSymTimeAdj = -3.125;
    private const bool c_defaultOFDMTrkAmp = false;
    private const bool c_defaultOFDMTrkPhase = true;
    private const bool c_defaultOFDMTrkTiming = false;
    private const bool c_defaultOFDMUndoEq = false;
    /// <summary>
    /// 312500 seeds the spacing for both the OFDM and the FOFDM settings; with 40e6 sampling it
    /// gives the maxResLen examples above.
    /// </summary>
    private const float c_defaultOFDMSubCarSp = 312500;
    private const SubCarSelType c_defaultOFDMSubCarSel = SubCarSelType.ALL;
    /// <summary>
    /// Sent unchanged on every SetInputData call as burstState and burstIndx.
    /// </summary>
    private const int c_defaultOFDMBurstState = 1;
    private const int c_defaultOFDMBurstIdx = 0;
    private const float c_defaultOFDMGuardIntervalLength = 0.25f;
    /// <summary>
    /// Capacity of the burst-location segment, in floats.
    /// </summary>
    private const int c_BurstLocationDataLength = 2000;

    // 802.11ac OFDM
    private const int c_defaultFOFDMMeasOffSet = 0;
    /// <summary>
    /// Default of 60 for every result-length and measurement-interval setting in both modes.
    /// ApplyBebopInputs sends the derived length in place of the OFDM and FOFDM maximum-length and
    /// measurement-interval values.
    /// </summary>
    private const int c_defaultMaxBitsecLength = 60;
    /// <summary>
    /// 40e6 is the default sampling frequency for both modes.
    /// </summary>
    private const float c_defaultSrchLength = 40e6f;
    private const float c_defaultFOFDMGuardInternLength = 0.25f;
    private const float c_OFDM11axDataSubcarrierSpacing = 78.125f * 1000;
    private const int c_defaultOFDM11axHELTFMode = 2; // 2: Auto
    private const int c_defaultOFDM11axHELTFModeSel = 0; // 0: Auto; 1: manual
    private const int c_defaultOFDM11acMCS = 1;
    private const int c_defaultOFDM11acStd = 2; // 802.11ac
    private const int c_defaultOFDM11ahMCS = 1;
    private const int c_defaultOFDM11ahStdMode = 2; // STD_MODE_S1G
    private const int c_defaultOFDM11ahSubcarStdData = 0; // STD_SUBCAR_1MHz_PHY_DATA
    #endregion

  }

}
