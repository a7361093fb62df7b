/*
 * Measures third-order intercept from a two-tone signal using a small state machine driven by
 * m_state. A main sweep fills m_trace, and GotMainSweep takes the two tones either from the two
 * largest peaks or from the given frequencies. It then derives the product frequencies 2f1−f2 and
 * 2f2−f1 and reads their swept amplitudes. When DoZSpan is set, DoNextState chains optional
 * frequency counts of each tone and a one-point zero-span sweep at each product.
 * DoFinalCalculation then turns the amplitudes into TOI. Results are returned through
 * DoPostProcess, or through engine-thread events for the counter steps. Every result lives in a
 * Spec ValObject read and written through the Category properties. SimulatedData replaces
 * acquisitions with a generated trace and self-signalled events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Agilent.Physics;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.GPSA;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using PhysicsEnums = Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC
{
  public class Toi : MacSweptMeasBase
  {
    // Class for X,Y sorting
    private class XYPairYCompare : IComparer<XYPair>, IComparer
    {
      #region IComparer Members

      /// <summary>
      /// Lets the comparer serve non-generic callers by casting both arguments and deferring to the
      /// typed overload; an argument that is not an XYPair fails the cast.
      /// </summary>
      public int Compare(object x, object y)
      {
        XYPair xpair = (XYPair) x;
        XYPair ypair = (XYPair) y;
        return Compare(xpair, ypair);
      }

      #endregion

      #region IComparer<XYPair> Members

      public int Compare(XYPair x, XYPair y)
      {
        XYPair xpp = x;
        XYPair ypp = y;

        // A positive result puts x after y; for example, Y values of -10 and -60 give 50, so the
        // -10 peak sorts after the -60 peak.
        return (int) (xpp.Y - ypp.Y);
      }

      #endregion
    }

    // IPC
    private const string FreqCount1Done = "FC1";
    /// <summary>
    /// Event names registered with m_Thread in the constructor; FreqCountComplete signals one of
    /// them so the matching GotFreqCount handler runs on the engine thread.
    /// </summary>
    private const string FreqCount2Done = "FC2";

    // class objects, variables
    private XYPairYCompare m_peakCompare;
    private List<XYPair> m_peaks;
    private ParamPeakSearch m_peakSearch;
    private XYPair m_pk1;
    private XYPair m_pk2;
    private State m_state;
    /// <summary>
    /// Starts signalled, is Reset just before each counter Execute and Set in FreqCountComplete, so
    /// AbortTask blocks only while a count is actually pending.
    /// </summary>
    private ManualResetEvent m_freqCountDone = new ManualResetEvent(true);
    /// <summary>
    /// Accumulates acquisition status bits for one run: cleared in ExecuteTask, merged after every
    /// acquisition in DoPostProcess, and published as the "StatusBits" variable.
    /// </summary>
    private Hashtable m_statusBits = new Hashtable();
    /// <summary>
    /// Main-sweep spectrum; after a resize in SetupTask its Y array is also what MainTrace returns.
    /// </summary>
    private Spectrum m_trace;
    private TraceSwitch m_debug;
    private FreqCount m_count;
    private SweepParms m_parms;
    /// <summary>
    /// Passed to FreqCount in Initialize, so the counter receives whatever value PlatformDatabase
    /// held when Initialize ran.
    /// </summary>
    private Hashtable m_pdb;

    public class LocalNames
    {
      public const string MainSweepOnly = "MainSweepOnly";
      public const string AutoToneScan = "AutoToneScan";
      public const string LowerToneFreq = "LowerToneFreq";
      public const string LowerToneAmpl = "LowerToneAmpl";
      public const string UpperToneFreq = "UpperToneFreq";
      public const string UpperToneAmpl = "UpperToneAmpl";
      public const string LowerThirdFreq = "LowerThirdFreq";
      public const string LowerThirdAmpl = "LowerThirdAmpl";
      public const string UpperThirdFreq = "UpperThirdFreq";
      public const string UpperThirdAmpl = "UpperThirdAmpl";
      public const string MainTrace = "MainTrace";
      public const string MainTraceValid = "MainTraceValid";
      public const string TOI = "TOI";
      public const string TOILower = "TOILower";
      public const string TOIUpper = "TOIUpper";
      public const string DoZSpan = "DoZSpan";
      public const string ZSResBW = "ZSResBW";
      public const string ZSSweepTime = "ZSSweepTime";
      public const string FreqCountTime = "FreqCountTime";
      public const string SimulatedData = "SimulatedData";
      public const string SimulatedDataNoise = "SimulatedDataNoise";
      public const string SimulatedDataPeakDelta = "SimulatedDataPeakDelta";
    }

    /// <summary>
    /// Holds every setting and result as a ValObject with its default; the properties below read
    /// and write the Value of these objects, and PutSpecInVariables registers them in m_Variables.
    /// The MainTrace default of 1001 points matches the DataAmount default set in
    /// ConstructVariables.
    /// </summary>
    protected class Spec
    {
      public ValObject MainSweepOnly = new ValObject(Toi.LocalNames.MainSweepOnly, false);
      public ValObject AutoToneScan = new ValObject(Toi.LocalNames.AutoToneScan, true);
      public ValObject LowerToneFreq = new ValObject(Toi.LocalNames.LowerToneFreq, 0.0);
      public ValObject LowerToneAmpl = new ValObject(Toi.LocalNames.LowerToneAmpl, 0.0);
      public ValObject UpperToneFreq = new ValObject(Toi.LocalNames.UpperToneFreq, 0.0);
      public ValObject UpperToneAmpl = new ValObject(Toi.LocalNames.UpperToneAmpl, 0.0);
      public ValObject LowerThirdFreq = new ValObject(Toi.LocalNames.LowerThirdFreq, 0.0);
      public ValObject LowerThirdAmpl = new ValObject(Toi.LocalNames.LowerThirdAmpl, 0.0);
      public ValObject UpperThirdFreq = new ValObject(Toi.LocalNames.UpperThirdFreq, 0.0);
      public ValObject UpperThirdAmpl = new ValObject(Toi.LocalNames.UpperThirdAmpl, 0.0);
      public ValObject MainTrace = new ValObject(Toi.LocalNames.MainTrace, new double[1001]);
      public ValObject MainTraceValid = new ValObject(Toi.LocalNames.MainTraceValid, 0);
      public ValObject TOI = new ValObject(Toi.LocalNames.TOI, 0.0);
      public ValObject TOILower = new ValObject(Toi.LocalNames.TOILower, 0.0);
      public ValObject TOIUpper = new ValObject(Toi.LocalNames.TOIUpper, 0.0);
      public ValObject DoZSpan = new ValObject(Toi.LocalNames.DoZSpan, true);
      public ValObject ZSResBW = new ValObject(Toi.LocalNames.ZSResBW, 300000.0);
      public ValObject ZSSweepTime = new ValObject(Toi.LocalNames.ZSSweepTime, 0.1);
      public ValObject FreqCountTime = new ValObject(Toi.LocalNames.FreqCountTime, 0.1);
      public ValObject SimulatedData = new ValObject(Toi.LocalNames.SimulatedData, false);
      public ValObject SimulatedDataNoise = new ValObject(Toi.LocalNames.SimulatedDataNoise, false);
      public ValObject SimulatedDataPeakDelta = new ValObject(Toi.LocalNames.SimulatedDataPeakDelta, 0.0);
    }

    protected Spec m_spec = new Spec();

    public Toi()
    {
      // Peak search uses only the excursion rule, with no absolute threshold, so peaks are found
      // at any level.
      m_peakSearch = new ParamPeakSearch();
      m_peakSearch.UseThreshold = false;
      m_peakSearch.UseExcursion = true;
      m_peakSearch.Excursion = 3; // 3 dB peaks above the noise
      m_trace = new Spectrum(1);
      m_pk1 = new XYPair();
      m_pk2 = new XYPair();
      m_peaks = new List<XYPair>();
      m_peakCompare = new XYPairYCompare();

      m_parms = new SweepParms();
      m_parms.SAInputOutputs.DebugName = "ToiParms";
      IoSettings.AddToReplicateList(m_parms.SAInputOutputs);
      IoSettings.ApplySettings(m_parms.SAInputOutputs);

      m_state = State.Idle;

      m_debug = new TraceSwitch( "TOIMac", "TOIMac" );

      // Binds the counter event names to their handlers, which then run on the engine thread when
      // the names are signalled.
      m_Thread.AddMethod(FreqCount1Done, new EngineThread.EventDelegate(GotFreqCount1));
      m_Thread.AddMethod(FreqCount2Done, new EngineThread.EventDelegate(GotFreqCount2));
    }

    #region Public members

    /// <summary>
    /// Registers the Spec values first, then the extra variables, then sets the default sweep: peak
    /// detector, 1001 points, 1 GHz centre and 1 MHz span.
    /// </summary>
    protected override void ConstructVariables()
    {
      base.ConstructVariables();

      // initializes from spec defaults
      PutSpecInVariables();

      m_Variables.Add("StatusBits", m_statusBits);
      m_Variables.Add("IfDithering", false);
      m_Variables.Add("ImageProtection", false);

      DetectorMode = PhysicsEnums.DetectorMode.Peak;
      DataAmount = 1001;
      CenterFrequency = 1e9;
      Span = 1e6;
      ResolutionBW = 9.1e3;
      VideoBW = 9.1e3;
      SweepTime = 20e-3;
    }

    /// <summary>
    /// Is called after Mac has been constructed.
    /// </summary>
    public override void Initialize(IMac handler)
    {
      base.Initialize(handler);
      // Create core SA objects we use
      IPhysicsServer physicsServer = InstrumentServiceProvider.GetService<IPhysicsServer>();
      // Prefers an in-process physics server when the service provider has one; otherwise the
      // factory is built from the server location.
      PhysicsRequestFactory physicsRequestFactory = (physicsServer == null)
        ? new PhysicsRequestFactory(PhysicsServerLocation)
        : new PhysicsRequestFactory(physicsServer);

      m_count = null;

      Hashtable database = Util.GetSystemPlatformDatabase();

      // The counter is created only when the platform reports one. Without it m_count stays null
      // and the counter steps are skipped.
      if ( (bool) database[ "FrequencyCountAvailable" ] )
      {
        // The counter shares m_parms, and RefineLowerToneFreq points m_parms.DataStore at the
        // sweep engine inputs before the first count.
        m_count = new FreqCount( physicsRequestFactory, m_parms, m_pdb, m_arrManObserver );
        m_count.PhysicsFreqCntComplete += FreqCountComplete;
      }

      Name = "TOI";
      m_AcqHandler.SweepModeAuto = false;
      // Both platform lookups unbox to bool, so the database must contain the key with a bool
      // value.
      m_AcqHandler.SweepAllowFft = (bool) database[ "SteppedBucketsAvailable" ];
    }

    /// <summary>
    /// Unsubscribes from the counter before disposing it so a late completion cannot call back into
    /// this object; both fields are nulled whether or not disposing is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        if ( m_count != null )
        {
          m_count.PhysicsFreqCntComplete -= FreqCountComplete;
          m_count.Dispose();
        }
        if (m_freqCountDone != null)
        {
          m_freqCountDone.Close();
        }
      }
      m_count = null;
      m_freqCountDone = null;
      base.Dispose( disposing );
    }

    public override void PrepareResources()
    {
      //Do nothing
    }
    public override void ReleaseResources()
    {
      //Do nothing				
    }

    /// <summary>
    /// PlatformDatabase hash table given to the Mac by TestManager.
    /// </summary>
    public override Hashtable PlatformDatabase
    {
      get
      {
        return m_pdb;
      }
      set
      {
        m_pdb = value;
      }
    }

    /// <summary>
    /// Hashtable of status bits, valid after an acquisition with overload.
    /// </summary>
    public Hashtable StatusBits
    {
      get
      {
        return (Hashtable) m_Variables[ "StatusBits" ].Value;
      }
    }

    #endregion

    #region Steps in measurement

    /// <summary>
    /// "Step 0"
    /// </summary>
    protected override void SetupTask()
    {
      // Tracks whether the trace was reallocated, since a fresh Spectrum needs its frequency axis
      // set again even when centre and span are unchanged.
      bool reallocateTrace = false;

      // allocate new XYYXY storage if data amount changes
      if ( m_trace.NumPoints != DataAmount )
      {
        // Resizing allocates a new Y array, so MainTrace is rebound to it; otherwise the published
        // trace would keep pointing at the old buffer.
        m_trace.Resize( DataAmount );
        MainTrace = m_trace.Y;
        reallocateTrace = true;
      }

      if ( m_trace.CenterFreq != CenterFrequency ||
           m_trace.Span != Span || reallocateTrace )
      {
        // The centre and span set here define StartFreq, StopFreq and bucket lookups used later
        // for the product frequencies and the range checks.
        m_trace.SetCFSpan( CenterFrequency, Span );
      }

      // Simulated runs need no partial-update interval because the whole fake trace is produced at
      // once.
      m_AcqHandler.UpdateInterval = SimulatedData ? 0.0 : 0.05;
      m_AcqHandler.ADCDitherLevel = OnOffHighAuto.High;

      Utilities.SteppedBucketParameterSetup(m_AcqHandler, m_Variables);

      base.SetupTask();
      m_state = State.Idle;
    }

    /// <summary>
    /// </summary>
    protected override void ExecuteTask()
    {
      // MainTraceValid is reset to 0 because CopyNewTraceData starts copying at that index; a
      // stale count would skip the start of the new sweep.
      m_state = State.MainSweep;
      MainTraceValid = 0;
      m_statusBits.Clear();

      if ( !SimulatedData )
      {
        // Need to setup the parent again if we changed the span of the AcqHandler for zspan
        if ( DoZSpan )
        {
          m_AcqHandler.Setup();
        }
        base.ExecuteTask();
      }
      else
      {
        // Builds the whole trace locally and signals AcqDone on the engine thread instead of
        // acquiring.
        GenerateFakeTrace();
        m_Thread.SignalEvent( "AcqDone" );
      }
    }

    /// <summary>
    /// After the base abort, a counter still running in either count state is given up to 10
    /// seconds to complete. Only then are the sweep parameters restored, so the counter is not
    /// reconfigured underneath itself.
    /// </summary>
    protected override void AbortTask()
    {
      base.AbortTask();

      if (m_state == State.FreqCount1 || m_state == State.FreqCount2)
      {
        m_freqCountDone.WaitOne(10000, true);
      }
      RestoreSweepParams();
    }


    /// <summary>
    /// Status bits are merged before dispatch so bits from every acquisition, main and zero-span,
    /// are kept. Counter results do not come through here; they arrive via the FC1 and FC2 events.
    /// </summary>
    protected override void DoPostProcess()
    {
      MergeStatusBits();
      switch ( m_state )
      {
        case State.MainSweep:
          GotMainSweep();
          break;
        case State.ZSpanSweep1:
          GotZSpan1();
          break;
        case State.ZSpanSweep2:
          GotZSpan2();
          break;
      }
    }

    /// <summary>
    /// </summary>
    protected void GotMainSweep()
    {
      // Runs after the main sweep; takes the tone pair, derives the product frequencies and their
      // swept amplitudes, then hands off to DoNextState.
      Trace.WriteLineIf( m_debug.TraceVerbose, "GotMainSweep", m_Name );

      if ( !SimulatedData )
      {
        CopyNewTraceData();
      }
      else
      {
        // In simulation the trace is already complete, so the valid count just advances by the
        // full length.
        MainTraceValid += m_trace.Y.Length;
      }

      // reset
      LowerThirdFreq = LowerThirdAmpl = LowerToneAmpl = double.NaN;
      UpperThirdFreq = UpperThirdAmpl = UpperToneAmpl = double.NaN;
      TOI = TOILower = TOIUpper = double.NaN;

      if ( MainSweepOnly )
      {
        // we're basically done
        SignalCompletion();
        return;
      }

      if ( AutoToneScan )
      {
        m_peakSearch.TargetTrace = m_trace;
        m_peaks.Clear();
        m_peakSearch.GetPeaksXYList( m_peaks );

        // The sorted peak list yields the two highest peaks in amplitude order, not frequency
        // order, which is why they are swapped below.
        bool gotIt = ProwlAroundForTwoBigPeaks( m_peaks, m_pk1, m_pk2 );

        if ( !gotIt || !m_pk1.Valid || !m_pk2.Valid )
        {
          Trace.WriteLineIf( m_debug.TraceVerbose, "Didn't get 2 peaks", m_Name );
          SignalCompletion();
          return;
        }

        // order peaks
        if ( m_pk1.X > m_pk2.X )
        {
          XYPair tmp = m_pk1;
          m_pk1 = m_pk2;
          m_pk2 = tmp;
        }

        if ( m_debug.TraceVerbose )
        {
          Trace.WriteLine( "Initial Pk1 = {" + m_pk1.X + " , " + m_pk1.Y + "}", m_Name );
          Trace.WriteLine( "Initial Pk2 = {" + m_pk2.X + " , " + m_pk2.Y + "}", m_Name );
        }
      }
      else
      {
        // Manual tone scan requested.
        // We know the exact freq's the user wants for the two tones.
        // Calc their bucket indices, and then store exact freq.
        // This is a consistency thing...the assumption is on subsequent ft/zspan steps
        // we want the two tones to be in the same places roughly as they were in the main sweep.

        // Set the X, Y for both XYPairs which we'll use to determine our 3rd points.
        m_pk1.X = LowerToneFreq;
        // FindBucket maps the requested frequency to a bucket, and the amplitude is interpolated
        // there; the frequency itself is kept exactly as entered.
        m_pk1.Y = m_trace.FindInterpolatedY( m_trace.FindBucket( m_pk1.X ) );

        m_pk2.X = UpperToneFreq;
        m_pk2.Y = m_trace.FindInterpolatedY( m_trace.FindBucket( m_pk2.X ) );
      }

      // copy freq & amplitudes
      LowerToneFreq = m_pk1.X;
      LowerToneAmpl = m_pk1.Y;
      UpperToneFreq = m_pk2.X;
      UpperToneAmpl = m_pk2.Y;

      // Third-order products sit one tone spacing outside each tone. For example, tones at 999.9
      // and 1000.1 MHz give products at 999.7 and 1000.3 MHz.
      LowerThirdFreq = 2*m_pk1.X - m_pk2.X;
      UpperThirdFreq = 2*m_pk2.X - m_pk1.X;

      int bucket;

      // clamp bucket index from out of bounds error
      bucket = ClampedBucketIndex( LowerThirdFreq );
      LowerThirdAmpl = m_trace.Y[bucket];

      // clamp bucket index from out of bounds error
      bucket = ClampedBucketIndex( UpperThirdFreq );
      UpperThirdAmpl = m_trace.Y[bucket];

      // With the default 1 MHz span about 1 GHz, tones at 999.9 and 1000.1 MHz pass this check,
      // but tones 1 MHz apart put both products outside the sweep and end the run here.
      if ( LowerThirdFreq < m_trace.StartFreq || UpperThirdFreq > m_trace.StopFreq )
      {
        Trace.WriteLineIf( m_debug.TraceVerbose, "Third out of sweep range, aborting", m_Name );
        SignalCompletion();
        return;
      }

      DoNextState();
    }

    /// <summary>
    /// Got Freq count 1
    /// </summary>
    protected void GotFreqCount1()
    {
      // Without a counter the state machine does not advance from here.
      if ( m_count == null )
      {
        return;
      }

      Trace.WriteLineIf( m_debug.TraceVerbose, "GotFreqCount1", m_Name );
      if ( !SimulatedData )
      {
        // In simulation the swept peak frequency stands in for the counted one.
        m_pk1.X = m_count.CounterResult;
      }
      LowerToneFreq = m_pk1.X;

      // recalc lower 3rd
      {
        // Both products depend on both tones, so each counter result recalculates both product
        // frequencies.
        LowerThirdFreq = 2*m_pk1.X - m_pk2.X;
        UpperThirdFreq = 2*m_pk2.X - m_pk1.X;
      }

      if ( m_debug.TraceVerbose )
      {
        Trace.WriteLine( "\tLowerTone = " + LowerToneFreq, m_Name );
      }

      DoNextState();
    }


    /// <summary>
    /// Got Freq count 2
    /// </summary>
    protected void GotFreqCount2()
    {
      if ( m_count == null )
      {
        return;
      }

      Trace.WriteLineIf( m_debug.TraceVerbose, "GotFreqCount2", m_Name );
      if ( !SimulatedData )
      {
        // The upper tone is counted after the lower one, so the products recomputed here use both
        // counted frequencies.
        m_pk2.X = m_count.CounterResult;
      }
      UpperToneFreq = m_pk2.X;

      // recalc lower 3rd
      {
        LowerThirdFreq = 2*m_pk1.X - m_pk2.X;
        UpperThirdFreq = 2*m_pk2.X - m_pk1.X;
      }

      if ( m_debug.TraceVerbose )
      {
        Trace.WriteLine( "\tUpperTone = " + UpperToneFreq, m_Name );
      }

      DoNextState();
    }

    protected void GotZSpan1()
    {
      Trace.WriteLineIf( m_debug.TraceVerbose, "GotZSpan1", m_Name );
      if ( !SimulatedData )
      {
        // SetupZSpanParams sets DataAmount to 1, so the single zero-span reading is element 0; it
        // replaces the swept product amplitude.
        LowerThirdAmpl = m_AcqHandler.Data[0];
      }

      if ( m_debug.TraceVerbose )
      {
        Trace.WriteLine( "\tLowerThirdZspan = " + LowerThirdAmpl, m_Name );
      }
      DoNextState();
    }

    protected void GotZSpan2()
    {
      Trace.WriteLineIf( m_debug.TraceVerbose, "GotZSpan2", m_Name );
      if ( !SimulatedData )
      {
        // The second zero-span sweep reuses the zero-span settings from the first, with only the
        // centre moved, so its one reading is also element 0.
        UpperThirdAmpl = m_AcqHandler.Data[0];
      }

      if ( m_debug.TraceVerbose )
      {
        Trace.WriteLine( "\tUpperThirdZspan = " + UpperThirdAmpl, m_Name );
      }
      DoNextState();
    }

    /// <summary>
    /// Do final calc
    /// </summary>
    protected void DoFinalCalculation()
    {
      // Repeats the sweep-range check because counted tone frequencies may have moved the products
      // since GotMainSweep checked them.
      m_state = State.FinalProcessing;
      if ( LowerThirdFreq < m_trace.StartFreq || UpperThirdFreq > m_trace.StopFreq )
      {
        SignalCompletion();
        return;
      }

      // Each intercept adds half the other tone, the near tone and minus half the product
      // amplitude. With both tones at -10 and both products at -60, each gives -5 - 10 + 30 = 15.
      // TOI is the worse (smaller) of the two.
      double diff1 = (UpperToneAmpl / 2.0) + LowerToneAmpl - (LowerThirdAmpl / 2.0);
      double diff2 = (LowerToneAmpl / 2.0) + UpperToneAmpl - (UpperThirdAmpl / 2.0);

      TOILower = diff1;
      TOIUpper = diff2;
      TOI = Math.Min( diff1, diff2 );

      if ( m_debug.TraceVerbose )
      {
        Trace.WriteLine( "TOI = " + TOI, m_Name );
      }
      SignalCompletion();
    }

    #endregion

    /// <summary>
    /// Below StartFreq maps to bucket 0 and above StopFreq to the last bucket; in-range values use
    /// FindIFromVal.
    /// </summary>
    protected int ClampedBucketIndex( double freq )
    {
      if ( freq < m_trace.StartFreq )
      {
        return 0;
      }
      if ( freq > m_trace.StopFreq )
      {
        return (int) m_trace.NumPoints - 1;
      }
      return m_trace.FindIFromVal( freq );
    }

    /// <summary>
    /// State transitions: the main sweep goes to the lower-tone count when DoZSpan and AutoToneScan
    /// are set. Manual tones skip the counter and go straight to the lower-product zero-span, and
    /// with DoZSpan off the swept amplitudes are used directly. From there the order is count 1,
    /// count 2, zero-span 1, zero-span 2, then the final calculation.
    /// </summary>
    protected void DoNextState()
    {
      switch ( m_state )
      {
        case State.MainSweep:
          if ( DoZSpan )
          {
            if ( AutoToneScan )
            {
              RefineLowerToneFreq();
            }
            else
            {
              RefineLowerThirdAmpl();
            }
          }
          else
          {
            DoFinalCalculation();
          }
          break;
        case State.FreqCount1:
          RefineUpperToneFreq();
          break;
        case State.FreqCount2:
          RefineLowerThirdAmpl();
          break;
        case State.ZSpanSweep1:
          RefineUpperThirdAmpl();
          break;
        case State.ZSpanSweep2:
          DoFinalCalculation();
          break;
      }
    }

    /// <summary>
    /// </summary>
    protected void RefineLowerToneFreq()
    {
      // An abort stops the chain here, and AbortTask restores the sweep settings.
      if ( m_Aborted )
      {
        return;
      }
      if ( m_count == null )
      {
        // No counter: keep the swept tone frequencies and go on to the zero-span steps.
        RefineLowerThirdAmpl();
        return;
      }

      Trace.WriteLineIf( m_debug.TraceVerbose, "RefineLowerToneFreq", m_Name );

      // The count is made at the swept or manual tone frequency.
      double aNewFreq = m_pk1.X;

      // The state is set before Execute because FreqCountComplete routes its event by m_state, and
      // the count may complete before Execute returns.
      m_state = State.FreqCount1;
      m_parms.DataStore = m_AcqHandler.SweepEngine.InputsBlock;

      if ( !SimulatedData )
      {
        // Reset must precede Execute so that an abort during the count waits for the completion
        // Set.
        m_freqCountDone.Reset();
        m_count.Execute( aNewFreq, FreqCountTime );
      }
      else
      {
        m_Thread.SignalEvent( FreqCount1Done );
      }
    }

    protected void RefineUpperToneFreq()
    {
      if ( m_Aborted )
      {
        return;
      }
      // The FreqCount1 state is entered only when a counter exists, so this guard matters only if
      // the counter is removed mid-run.
      if ( m_count == null )
      {
        return;
      }

      Trace.WriteLineIf( m_debug.TraceVerbose, "RefineUpperToneFreq", m_Name );

      double aNewFreq = m_pk2.X;

      m_state = State.FreqCount2;

      if ( !SimulatedData )
      {
        m_freqCountDone.Reset();
        m_count.Execute( aNewFreq, FreqCountTime );
      }
      else
      {
        m_Thread.SignalEvent( FreqCount2Done );
      }
    }

    protected void RefineLowerThirdAmpl()
    {
      if ( m_Aborted )
      {
        return;
      }

      if ( m_debug.TraceVerbose )
      {
        Trace.WriteLine( "RefineLowerThirdAmpl", m_Name );
        Trace.WriteLine( "\tAt Freq = " + LowerThirdFreq, m_Name );
      }

      // Set before the acquisition so DoPostProcess routes the result to GotZSpan1.
      m_state = State.ZSpanSweep1;

      if ( !SimulatedData )
      {
        // Switches the acquisition to zero-span, one-point mode once; RefineUpperThirdAmpl relies
        // on these settings and changes only the centre frequency.
        SetupZSpanParams();
        m_AcqHandler.CenterFrequency = LowerThirdFreq;
        m_AcqHandler.Setup();
        m_AcqHandler.Execute();
      }
      else
      {
        m_Thread.SignalEvent( "AcqDone" );
      }
    }

    protected void RefineUpperThirdAmpl()
    {
      if ( m_Aborted )
      {
        return;
      }

      if ( m_debug.TraceVerbose )
      {
        Trace.WriteLine( "RefineUpperThirdAmpl", m_Name );
        Trace.WriteLine( "\tAt Freq = " + UpperThirdFreq, m_Name );
      }

      m_state = State.ZSpanSweep2;

      if ( !SimulatedData )
      {
        // Only the centre moves here; RestoreSweepParams later undoes the zero-span settings.
        m_AcqHandler.CenterFrequency = UpperThirdFreq;
        m_AcqHandler.Setup();
        m_AcqHandler.Execute();
      }
      else
      {
        m_Thread.SignalEvent( "AcqDone" );
      }
    }

    /// <summary>
    /// Every exit path, whether success, too few peaks or out of range, goes through here, so the
    /// state returns to Idle and the swept settings are restored before the completed event fires.
    /// </summary>
    protected void SignalCompletion()
    {
      Trace.WriteLineIf( m_debug.TraceVerbose, "Complete", m_Name );

      m_state = State.Idle;
      RestoreSweepParams();

      SafeInvokeCompletedEvent( this, EventArgs.Empty );
    }

    public event EventHandler TraceUpdated;

    protected void MergeStatusBits()
    {
      if ( m_AcqHandler == null )
      {
        return;
      }

      // Copies each acquisition bit into the run's table; a key seen in an earlier acquisition is
      // overwritten by the later value.
      Hashtable acqStatusBits = m_AcqHandler.StatusBits;
      Hashtable maskbits = m_statusBits;

      foreach ( DictionaryEntry kvp in acqStatusBits )
      {
        maskbits[ kvp.Key ] = kvp.Value;
      }
    }

    protected void SetupZSpanParams()
    {
      // Zero span with a single data point makes the sweep a single reading at the centre
      // frequency, using the zero-span resolution bandwidth and sweep time.
      m_AcqHandler.Span = 0;
      m_AcqHandler.ResolutionBW = ZSResBW;
      m_AcqHandler.SweepTime = ZSSweepTime;
      m_AcqHandler.DataAmount = 1;
      m_AcqHandler.SignalIdActive = false;
      m_AcqHandler.Setup();
    }

    protected void RestoreSweepParams()
    {
      // Puts back the measurement's own swept settings, undoing the zero-span changes made for the
      // product readings.
      m_AcqHandler.CenterFrequency = CenterFrequency;
      m_AcqHandler.Span = Span;
      m_AcqHandler.ResolutionBW = ResolutionBW;
      m_AcqHandler.SweepTime = SweepTime;
      m_AcqHandler.DataAmount = DataAmount;
      m_AcqHandler.SignalIdActive = SignalIdActive;
    }

    /// <summary>
    /// Copies newly arrived buckets into the main trace during the sweep, then raises TraceUpdated
    /// so listeners can redraw the partial trace.
    /// </summary>
    protected override void DoPartialDataProcess()
    {
      // Call copy data
      CopyNewTraceData();

      // Do OnTraceUpdated...
      EventHelper.SafeInvokeEvent( this.TraceUpdated, this, EventArgs.Empty );
    }

    private void CopyNewTraceData()
    {
      // This is somewhat inefficient since we index bucket by bucket, and do not use memcpy tricks.

      // references for lazy typers.
      double[] destData = m_trace.Y;
      double[] readData = m_AcqHandler.Data;
      int numValidBuckets = m_AcqHandler.NumValidBuckets;

      // naive loop
      for ( int index = MainTraceValid; index < numValidBuckets; index++ )
      {
        destData[ index ] = readData[ index ];
      }

      // update valid buckets
      MainTraceValid = numValidBuckets;
    }

    /// <summary>
    /// Runs when the physics counter reports completion; it signals the engine thread according to
    /// the current count state.
    /// </summary>
    protected void FreqCountComplete()
    {
      // Note the order here to eliminate race conditions where calling from other thread ^ freq count completes really fast
      if ( m_state == State.FreqCount1 )
      {
        m_Thread.SignalEvent( FreqCount1Done );
      }
      else if ( m_state == State.FreqCount2 )
      {
        m_Thread.SignalEvent( FreqCount2Done );
      }

      // The event is Set only after the engine thread has been signalled, so AbortTask does not
      // resume before the result is queued.
      m_freqCountDone.Set();
    }

    private bool ProwlAroundForTwoBigPeaks( List<XYPair> peaks, XYPair peak1, XYPair peak2 )
    {
      int numPeaks = peaks.Count;

      // Fewer than two peaks ends the automatic scan, and GotMainSweep signals completion.
      if ( peaks.Count < 2 )
      {
        return false; // we lost, didn't get 2 peaks.
      }

      // now pipe these puppies through a y compare and sort...
      peaks.Sort( m_peakCompare );

      // biggest peak
      XYPair maxPeak = peaks[numPeaks - 1];
      peak1.X = maxPeak.X;
      peak1.Y = maxPeak.Y;
      peak1.Valid = maxPeak.Valid;

      // next biggest peak
      maxPeak = peaks[numPeaks - 2];
      peak2.X = maxPeak.X;
      peak2.Y = maxPeak.Y;
      peak2.Valid = maxPeak.Valid;

      return true; // got 2 peaks
    }

    private void GenerateFakeTrace()
    {
      // Writes directly into m_trace.Y through a DspVector wrapper.
      double[] data = m_trace.Y;
      DspVector v = new DspVector( data );

      // create a flat baseline trace
      v.Create_Line( 0, 1e-7 );

      if ( SimulatedDataNoise )
      {
        Random rand = new Random();
        for ( int i = 0; i < data.Length; i++ )
        {
          data[ i ] = data[ i ] + ( rand.NextDouble() * 1.5e-6 );
        }
      }

      // add the peaks
      Util.AddPeak( data, -10, 300, 106 );
      // SimulatedDataPeakDelta offsets the second tone peak and a quarter of it offsets the second
      // product peak, so the two intercepts can be made unequal.
      Util.AddPeak( data, -10 + SimulatedDataPeakDelta, 400, 106 );
      Util.AddPeak( data, -60, 200, 106 );
      Util.AddPeak( data, -60 + SimulatedDataPeakDelta/4, 500, 106 );

      // Converts the trace to decibels in place, after which amplitude correction is applied with
      // the handler chosen by UseMPAdapter.
      v.Inplace_Decibels( 10 );

      // use ampcor
      if ( !IoSettings.UseMPAdapter )
        m_AcqHandler.SweepEngine.AmpcorHandler.Execute( m_trace, 0, data.Length );
      else
        m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.Execute( m_trace, 0, data.Length );

      v.Dispose();
      v = null;

    }

    /// <summary>
    /// Registers each Spec ValObject in m_Variables under its name; ConstructVariables calls this
    /// before adding the other variables.
    /// </summary>
    protected void PutSpecInVariables()
    {
      m_Variables["MainSweepOnly"] = m_spec.MainSweepOnly;
      m_Variables["AutoToneScan"] = m_spec.AutoToneScan;
      m_Variables["LowerToneFreq"] = m_spec.LowerToneFreq;
      m_Variables["LowerToneAmpl"] = m_spec.LowerToneAmpl;
      m_Variables["UpperToneFreq"] = m_spec.UpperToneFreq;
      m_Variables["UpperToneAmpl"] = m_spec.UpperToneAmpl;
      m_Variables["LowerThirdFreq"] = m_spec.LowerThirdFreq;
      m_Variables["LowerThirdAmpl"] = m_spec.LowerThirdAmpl;
      m_Variables["UpperThirdFreq"] = m_spec.UpperThirdFreq;
      m_Variables["UpperThirdAmpl"] = m_spec.UpperThirdAmpl;
      m_Variables["MainTrace"] = m_spec.MainTrace;
      m_Variables["MainTraceValid"] = m_spec.MainTraceValid;
      m_Variables["TOI"] = m_spec.TOI;
      m_Variables["TOILower"] = m_spec.TOILower;
      m_Variables["TOIUpper"] = m_spec.TOIUpper;
      m_Variables["DoZSpan"] = m_spec.DoZSpan;
      m_Variables["ZSResBW"] = m_spec.ZSResBW;
      m_Variables["ZSSweepTime"] = m_spec.ZSSweepTime;
      m_Variables["FreqCountTime"] = m_spec.FreqCountTime;
      m_Variables["SimulatedData"] = m_spec.SimulatedData;
      m_Variables["SimulatedDataNoise"] = m_spec.SimulatedDataNoise;
      m_Variables["SimulatedDataPeakDelta"] = m_spec.SimulatedDataPeakDelta;
    }

    [Category( "Toi Variables" )]
    public bool MainSweepOnly
    {
      get
      {
        return (bool) m_spec.MainSweepOnly.Value;
      }
      set
      {
        m_spec.MainSweepOnly.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public bool AutoToneScan
    {
      get
      {
        return (bool) m_spec.AutoToneScan.Value;
      }
      set
      {
        m_spec.AutoToneScan.Value = value;
      }
    }

    /// <summary>
    /// An input in manual tone mode; in automatic mode it is overwritten with the swept or counted
    /// lower-tone frequency.
    /// </summary>
    [Category( "Toi Variables" )]
    public Double LowerToneFreq
    {
      get
      {
        return (double) m_spec.LowerToneFreq.Value;
      }
      set
      {
        m_spec.LowerToneFreq.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double LowerToneAmpl
    {
      get
      {
        return (double) m_spec.LowerToneAmpl.Value;
      }
      set
      {
        m_spec.LowerToneAmpl.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double UpperToneFreq
    {
      get
      {
        return (double) m_spec.UpperToneFreq.Value;
      }
      set
      {
        m_spec.UpperToneFreq.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double UpperToneAmpl
    {
      get
      {
        return (double) m_spec.UpperToneAmpl.Value;
      }
      set
      {
        m_spec.UpperToneAmpl.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double LowerThirdFreq
    {
      get
      {
        return (double) m_spec.LowerThirdFreq.Value;
      }
      set
      {
        m_spec.LowerThirdFreq.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double LowerThirdAmpl
    {
      get
      {
        return (double) m_spec.LowerThirdAmpl.Value;
      }
      set
      {
        m_spec.LowerThirdAmpl.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double UpperThirdFreq
    {
      get
      {
        return (double) m_spec.UpperThirdFreq.Value;
      }
      set
      {
        m_spec.UpperThirdFreq.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double UpperThirdAmpl
    {
      get
      {
        return (double) m_spec.UpperThirdAmpl.Value;
      }
      set
      {
        m_spec.UpperThirdAmpl.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public double[] MainTrace
    {
      get
      {
        return (double[]) m_spec.MainTrace.Value;
      }
      set
      {
        m_spec.MainTrace.Value = value;
      }
    }

    /// <summary>
    /// Number of main-trace buckets already copied, used by CopyNewTraceData as its starting index.
    /// </summary>
    [Category( "Toi Variables" )]
    public int MainTraceValid
    {
      get
      {
        return (int) m_spec.MainTraceValid.Value;
      }
      set
      {
        m_spec.MainTraceValid.Value = value;
      }
    }

    /// <summary>
    /// Lower of TOILower and TOIUpper, or NaN when the run ends early.
    /// </summary>
    [Category( "Toi Variables" )]
    public Double TOI
    {
      get
      {
        return (double) m_spec.TOI.Value;
      }
      set
      {
        m_spec.TOI.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double TOILower
    {
      get
      {
        return (double) m_spec.TOILower.Value;
      }
      set
      {
        m_spec.TOILower.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public Double TOIUpper
    {
      get
      {
        return (double) m_spec.TOIUpper.Value;
      }
      set
      {
        m_spec.TOIUpper.Value = value;
      }
    }


    /// <summary>
    /// When false, TOI uses the swept amplitudes and no counter or zero-span steps run.
    /// </summary>
    [Category( "Toi Variables" )]
    public bool DoZSpan
    {
      get
      {
        return (bool) m_spec.DoZSpan.Value;
      }
      set
      {
        m_spec.DoZSpan.Value = value;
      }
    }


    [Category( "Toi Variables" )]
    public double ZSResBW
    {
      get
      {
        return (double) m_spec.ZSResBW.Value;
      }
      set
      {
        m_spec.ZSResBW.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public double ZSSweepTime
    {
      get
      {
        return (double) m_spec.ZSSweepTime.Value;
      }
      set
      {
        m_spec.ZSSweepTime.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public double FreqCountTime
    {
      get
      {
        return (double) m_spec.FreqCountTime.Value;
      }
      set
      {
        m_spec.FreqCountTime.Value = value;
      }
    }

    [Category( "Toi Variables" )]
    public bool SimulatedData
    {
      get
      {
        return (bool) m_spec.SimulatedData.Value;
      }
      set
      {
        m_spec.SimulatedData.Value = value;
      }
    }

    [Category("Toi Variables")]
    public bool SimulatedDataNoise
    {
      get
      {
        return (bool)m_spec.SimulatedDataNoise.Value;
      }
      set
      {
        m_spec.SimulatedDataNoise.Value = value;
      }
    }

    [Category("Toi Variables")]
    public double SimulatedDataPeakDelta
    {
      get
      {
        return (double)m_spec.SimulatedDataPeakDelta.Value;
      }
      set
      {
        m_spec.SimulatedDataPeakDelta.Value = value;
      }
    }

    /// <summary>
    /// Run states: MainSweep, ZSpanSweep1 and ZSpanSweep2 are dispatched by DoPostProcess, and the
    /// two FreqCount states by the FC1 and FC2 events.
    /// </summary>
    enum State
    {
      Idle,
      MainSweep,
      FreqCount1,
      FreqCount2,
      ZSpanSweep1,
      ZSpanSweep2,
      FinalProcessing,
    };
  }
}
