/*
 * Runs a WLAN MIMO EVM measurement on the Bebop engine and reshapes its outputs into flat result
 * arrays kept in the shared m_Variables table. ConstructVariables registers the keys and the
 * per-stream and per-channel segments. DoOnAllocateArraySegments reserves their storage, and
 * ConstructOutputDataEvm binds them into the output table read after each run. ExecuteTask drives
 * a run: on a new acquisition it may filter and search for bursts. It then pushes parameters and
 * input, runs the engine, and turns scalar and vector results into stream, channel, channel-matrix
 * and equalizer lists, converting many of them to dB. The ChannelNumber, StreamNumber and
 * ChannelStreamNumber variables size every list.
 */
#region Using Directives
using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using Bebop;
using Agilent.Common.MemoryManager;
#endregion

namespace Agilent.SA.MAC
   {
   /// <summary>
   /// Runs the WLAN MIMO EVM measurement through Bebop and collects per stream and per channel results.
   /// </summary>
   public class WlanEvmMimoBebopHandler : WlanModAccuracyBebopHandler
      {
      #region Private path and file variables

      /// <summary>
      /// Six per-stream result keys read from the engine output. Their order fixes the block order
      /// in StreamResultList, so a name's position times StreamNumber is where its block starts.
      /// </summary>
      public static string[] _streamResultNames = { "ofdm11acStrmEVM", "ofdm11acStrmEVMPk", "ofdm11acStrmPilotEVM", "ofdm11acStrmDataEVM", "fofdmCPE", "fofdmCPEDegree"};
      /// <summary>
      /// Fifteen per-channel result keys whose order fixes the block order in ChannelResultList.
      /// fofdmMimoTimeOffsetV is last, so when it is skipped without moving slotIndex no later
      /// block shifts.
      /// </summary>
      public static string[] _channelResultNames = { "fofdmEVM", "fofdmEVMPk", "fofdmPilotEVM", "fofdmDataEVM", "fofdmFreqErr", "fofdmSymClkErr", "fofdmIQGainImb",
                                                       "fofdmIQOffset", "fofdmIQQuadErr", "fofdmIQTimingSkew","ofdm11acCrossPwr","ofdm11acSyncCorrV", "ofdm11acAvgPower", "ofdm11acPeakPower","fofdmMimoTimeOffsetV"};

      /// <summary>
      /// Results reported in percent, stored as 20·log10(x) − 40 dB, which equals 20·log10(x/100).
      /// For example, 1% becomes 0 − 40 = −40 dB.
      /// </summary>
      public static string[] _streamChannelResultNamesLog = { "ofdm11acStrmEVM", "ofdm11acStrmEVMPk", "ofdm11acStrmPilotEVM", "ofdm11acStrmDataEVM", 
                                                                "fofdmEVM","fofdmEVMPk","fofdmPilotEVM","fofdmDataEVM" 
                                                            };
      /// <summary>
      /// Results stored as 10·log10(x) with no offset; for example, 0.01 becomes −20.
      /// </summary>
      public static string[] _streamChannelResultNamesLog10 = { "fofdmIQOffset", "ofdm11acCrossPwr"};

      /// <summary>
      /// Power results stored as 10·log10(x) + 10; for example, 0.1 becomes −10 + 10 = 0. Only the
      /// channel loop checks this list, and neither name appears among the stream results.
      /// </summary>
      public static string[] _streamChannelResultNamesLog10Plus10 = { "ofdm11acAvgPower", "ofdm11acPeakPower"};


      /// <summary>
      /// Results stored as 20·log10(x) with no offset; for example, 1.1 becomes about 0.83.
      /// </summary>
      public static string[] _streamChannelResultNamesLog20 = { "fofdmIQGainImb"};

      /// <summary>
      /// Key strings for the variables this handler adds to m_Variables; the same names are used
      /// when reading the values back.
      /// </summary>
      public class WlanEvmMimoBebopHandlerNameStrings
      {
          public const string Ofdm11acMatrixType = "ofdm11acMatrixType";

          public const string StreamResultList = "StreamResultList";
          public const string ChannelResultList = "ChannelResultList";
          public const string ChanMatrixList = "ChanMatrixList";
          public const string FreqRespListArray = "FreqRespListArray";
          public const string EvmMeasuredDataVStrmArray = "EvmMeasuredDataVStrmArray";
          public const string OfdmEvmErrorVStrmArray = "ofdmEVMErrorVectorStrmArray";
          public const string OfdmEvmErrorVChanArray = "ofdmEVMErrorVectorChanArray";
          public const string EqualizationImpulseResponseVectorArray = "EqualizationImpulseResponseVectorArray";
          public const string ChannelNumber = "ChannelNumber";
          public const string StreamNumber = "StreamNumber";
          public const string ChannelStreamNumber = "ChannelStreamNumber";
          public const string fofdmActAntThreshHold = "fofdmActAntThreshHold";

          #region MultiBurst Operational Constant Strings
          /// <summary>
          /// Keys for the multi-burst options that ExecuteTaskBurstSearch reads to decide whether
          /// short bursts are filtered out.
          /// </summary>
          public const string MimoEvmMultiBurstDetect = "MimoEvmMultiBurstDetect";
          public const string MimoEvmMultiBurstFilterShort = "MimoEvmMultiBurstFilterShort";

          public const string MimoEvmTriggerDelay = "MimoEvmTriggerDelay";
          public const string MimoEvmAccumulationCount = "MimoEvmAccumulationCount";
          #endregion
      }

      /// <summary>
      /// Eight segments per vector kind, created in ConstructVariables, given storage in
      /// DoOnAllocateArraySegments and wrapped in ManagedVector objects in ConstructOutputDataEvm.
      /// The same instances are stored in m_Variables, so both places see one object.
      /// </summary>
      private Agilent.Common.MemoryManager.ArraySegmentEx<Single>[] _ofdmMeasureDataVStrm;
      private Agilent.Common.MemoryManager.ArraySegmentEx<Single>[] _ofdmEvmErrorVStrm;
      private Agilent.Common.MemoryManager.ArraySegmentEx<Single>[] _ofdmEvmErrorVChan;

      /// <summary>
      /// Linear, case-insensitive match of the trimmed name against the percent-to-dB list; true
      /// selects the 20·log10 − 40 conversion.
      /// </summary>
      private bool Need20LogValue(string resultName)
      {
          foreach (string needLogResult in _streamChannelResultNamesLog)
          {
              if (needLogResult.Trim().ToUpper() == resultName.Trim().ToUpper())
                  return true;
          }
          return false;
      }

      /// <summary>
      /// Case-insensitive match against the list converted with plain 20·log10.
      /// </summary>
      private bool Need20LogNoMinusValue(string resultName)
      {
          foreach (string needLogResult in _streamChannelResultNamesLog20)
          {
              if (needLogResult.Trim().ToUpper() == resultName.Trim().ToUpper())
                  return true;
          }
          return false;
      }

      /// <summary>
      /// Case-insensitive match against the list converted with plain 10·log10.
      /// </summary>
      private bool Need10LogNoMinusValue(string resultName)
      {
          foreach (string needLogResult in _streamChannelResultNamesLog10)
          {
              if (needLogResult.Trim().ToUpper() == resultName.Trim().ToUpper())
                  return true;
          }
          return false;
      }

      /// <summary>
      /// Case-insensitive match against the list converted with 10·log10 + 10.
      /// </summary>
      private bool Need10LogPlus10Value(string resultName)
      {
          foreach (string needLogResult in _streamChannelResultNamesLog10Plus10)
          {
              if (needLogResult.Trim().ToUpper() == resultName.Trim().ToUpper())
                  return true;
          }
          return false;
      }

     
      #endregion
 
      #region Public/ Internal Properties
      /// <summary>
      /// Last value read from m_Variables, starting at 2. The getter refreshes it on every call
      /// whenever the stored value is non-null, so a null entry leaves the previous count in
      /// effect.
      /// </summary>
      private int _ChannelNumber = 2;
      /// <summary>
      /// Number of input channels. It sizes ChannelResultList, divides the acquisition length in
      /// SetMultiBurstInputData and is sent as ofdm11acInChans.
      /// </summary>
      public int  ChannelNumber 
	      {
          get
          {
              if (m_Variables[WlanEvmMimoBebopHandlerNameStrings.ChannelNumber].Value != null)
                  _ChannelNumber = (int)m_Variables[WlanEvmMimoBebopHandlerNameStrings.ChannelNumber].Value;
              return _ChannelNumber;
          }
	      }

      private int _StreamNumber = 2;
      /// <summary>
      /// Number of streams. It sizes StreamResultList and is sent as ofdm11acStreams; the getter
      /// caches it the same way as ChannelNumber.
      /// </summary>
      public int  StreamNumber
      {
          get
          {
              if (m_Variables[WlanEvmMimoBebopHandlerNameStrings.StreamNumber].Value != null)
                  _StreamNumber = (int)m_Variables[WlanEvmMimoBebopHandlerNameStrings.StreamNumber].Value;
              return _StreamNumber;
          }
      }

      private int _ChannelStreamNumber = 2;
      /// <summary>
      /// Number of channel-stream pairs. It sizes the channel matrix list and sets how many
      /// equalizer entries are filled or cleared; ConstructVariables registers 4 for it, though the
      /// cached field starts at 2.
      /// </summary>
      public int ChannelStreamNumber
      {
         
          get
          {
              if (m_Variables[WlanEvmMimoBebopHandlerNameStrings.ChannelStreamNumber].Value != null)
                  _ChannelStreamNumber = (int)m_Variables[WlanEvmMimoBebopHandlerNameStrings.ChannelStreamNumber].Value;
              return _ChannelStreamNumber;
          }
      }
      #endregion
 
      public WlanEvmMimoBebopHandler(Agilent.SA.InstInterfaces.IBebopServer bebopServer)
        : base(bebopServer)
      {
      }
      /// <summary>
      /// Registers every variable before any run, after the base variables. Keys are added with
      /// Add, so this must run once per table.
      /// </summary>
      protected override void ConstructVariables()
        {
        base.ConstructVariables();

        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.ChannelNumber, 2);
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.StreamNumber, 2);
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.ChannelStreamNumber, 4);
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.Ofdm11acMatrixType, 0);
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.fofdmActAntThreshHold, -50.0);

        // One zero-length array serves as the starting value for all list variables; results later
        // replace it with new arrays instead of writing into it.
        float[] emptyList = new float[0];
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.StreamResultList, emptyList);

        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.ChannelResultList, emptyList);

        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.ChanMatrixList, emptyList);

        // Sixty-four frequency-response and impulse-response keys are registered, but ExecuteTask
        // and the reset only touch the first ChannelStreamNumber of each.
        for (int i = 0; i < 64; i++ )
        {
            m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.FreqRespListArray + i.ToString(), emptyList);
            m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.EqualizationImpulseResponseVectorArray + i.ToString(), emptyList);
        }
        _ofdmMeasureDataVStrm = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>[8];
        _ofdmEvmErrorVStrm = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>[8];

        // Each stream's measured-data and error-vector segment is registered under its numbered
        // key, e.g. EvmMeasuredDataVStrmArray0 to EvmMeasuredDataVStrmArray7.
        for (int i = 0; i < 8; i++)
        {
            _ofdmMeasureDataVStrm[i] = new ArraySegmentEx<float>();
            _ofdmEvmErrorVStrm[i] = new ArraySegmentEx<float>();
            m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.EvmMeasuredDataVStrmArray + i.ToString(), _ofdmMeasureDataVStrm[i]);
            m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.OfdmEvmErrorVStrmArray + i.ToString(), _ofdmEvmErrorVStrm[i]);
        }

        _ofdmEvmErrorVChan = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>[8];
        for (int i = 0; i < 8; i++)
        {
            _ofdmEvmErrorVChan[i] = new ArraySegmentEx<float>();
            m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.OfdmEvmErrorVChanArray + i.ToString(), _ofdmEvmErrorVChan[i]);
        }

        // Multi-burst defaults: detection and short-burst filtering are off, the trigger delay is
        // −2e-6 and the accumulation count is 1.
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.MimoEvmMultiBurstDetect, false);
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.MimoEvmMultiBurstFilterShort, false);
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.MimoEvmTriggerDelay, -2e-6);
        m_Variables.Add(WlanEvmMimoBebopHandlerNameStrings.MimoEvmAccumulationCount, 1);
        }
      /// <summary>
      /// Reserves capacity for each segment and then sets its length to zero, so each one starts
      /// empty until the engine fills it. The stream and channel arrays must already exist from
      /// ConstructVariables.
      /// </summary>
      protected override void DoOnAllocateArraySegments()
        {
        for (int i = 0; i < 8; i++)
        {
            AllocSegment(_ofdmMeasureDataVStrm[i], MAX_SUBFRAME_INFO_LENGTH).Resize(0);
            AllocSegment(_ofdmEvmErrorVStrm[i], MAX_SUBFRAME_INFO_LENGTH).Resize(0);
        }
        for (int i = 0; i < 8; i++)
        {
            AllocSegment(_ofdmEvmErrorVChan[i], MAX_SUBFRAME_INFO_LENGTH).Resize(0);
        }
        // The remaining sizes are fixed capacities for signal-field bits, subcarrier types, burst
        // info and locations, constellation states, user info and filter output. The filter output
        // gets four times the largest IQ point count.
        AllocSegment(m_ofdm11nHtSigBitV, 48).Resize(0);
        AllocSegment(m_ofdm11acVhtSigABitV, 48).Resize(0);
        AllocSegment(m_ofdm11acVhtSigBBitV, 48).Resize(0);        
        AllocSegment(m_ofdm11nLSigBitV, 24).Resize(0);
        AllocSegment(m_ofdm11NSubcarTypeV, 2048).Resize(0);
        AllocSegment(m_ofdm11NBurstInfoV, 100).Resize(0);
        AllocSegment(m_ofdmPreambleFreqErrV, MAX_PreambleFreqErr_LENGTH).Resize(0);
        AllocSegment(m_burstLocationV, 20000).Resize(0);
        AllocSegment(m_ofdmStatePositionV, MAX_CONSTELLATION).Resize(0);
        AllocSegment(m_ofdm11acUserInfoV, MAX_USERINFO_LENGTH).Resize(0);
        AllocSegment(m_ofdm11axHESigABitV, 52).Resize(0);
        AllocSegment(m_ofdm11axHESigBBitV1, MAX_HESIGB_CH_LENGTH).Resize(0);   
        AllocSegment(m_ofdm11axHESigBBitV2, MAX_HESIGB_CH_LENGTH).Resize(0);
        AllocSegment(m_mcFilterOutV, 4 * Agilent.SA.Utils.IoUtils.MaxIQPoints).Resize(0);
          
    }

      /// <summary>
      /// After the base reset, sets every stream's measured-data and error-vector segment back to
      /// zero length so stale traces from an earlier run are not shown.
      /// </summary>
      protected override void InitializeArrays()
      {
          base.InitializeArrays();
          for (int i = 0; i < 8; i++)
          {
              _ofdmMeasureDataVStrm[i].Resize(0);
              _ofdmEvmErrorVStrm[i].Resize(0);
          }
      }

      /// <summary>
      /// Converts a percentage to dB as 20·log10(fVal/100); for example, 10% gives −20 dB. If an
      /// exception is thrown, the result is 0.
      /// </summary>
      private float ConvertPercentTodB(float fVal)
      {
          try
          {
              fVal = (float)(20 * Math.Log10(fVal / 100f));
          }
          catch (Exception)
          {
              fVal = 0.0f;
          }
          return fVal;
      }

      /// <summary>
      /// Builds the text "value(dB value)"; for example, 10 gives "10(-20)".
      /// </summary>
      private string ComposeDisplayString(float fVal)
      {
          return fVal.ToString() + "(" + ConvertPercentTodB(fVal) + ")";
      }

      /// <summary>
      /// Treats fa as interleaved pairs and stores 10·log10(re² + im²) for each pair in the named
      /// variable. For example, the pair (3, 4) gives 10·log10(25) ≈ 13.98 dB, and an odd trailing
      /// element is ignored.
      /// </summary>
      private float[] CalculateFreqResponse(float[] fa, string strListName)
      {
          int nLen = fa.Length / 2;
          float[] fResult = new float[nLen];
          double fTmp = 0.0;
          for (int i = 0; i < nLen; i++)
          {
              fTmp = fa[2 * i] * fa[2 * i] + fa[2 * i + 1] * fa[2 * i + 1];
              fResult[i] = (float)(10.0 * Math.Log10(fTmp));
          }
          m_Variables[strListName].Value = fResult;
          return fResult;
      }

      /// <summary>
      /// Copies fa element by element into a new array and stores it under the named variable, so
      /// the stored array is not the engine's own buffer.
      /// </summary>
      private float[] CalculateEqImpl(float[] fa, string strListName)
      {
          int nLen = fa.Length;
          float[] fResult = new float[nLen];
          for (int i = 0; i < nLen; i++)
          {
              fResult[i] = fa[i];
          }
          m_Variables[strListName].Value = fResult;
          return fResult;
      }

      /// <summary>
      /// Fills the output table passed to the engine. Vector entries are wrapped around
      /// handler-owned segments so their data arrives there, and null entries carry only the key
      /// for values read back after a run. The stream and channel vectors go in as arrays of eight
      /// ManagedVector objects.
      /// </summary>
      protected override void ConstructOutputDataEvm(Hashtable outputData)
      {
          ManagedBitVector mvHtSig = new ManagedBitVector { Data = m_ofdm11nHtSigBitV };
          ManagedBitVector mvVhtSigA = new ManagedBitVector { Data = m_ofdm11acVhtSigABitV };
          ManagedBitVector mvVhtSigB = new ManagedBitVector { Data = m_ofdm11acVhtSigBBitV };
          ManagedBitVector mvLSig = new ManagedBitVector { Data = m_ofdm11nLSigBitV };
          ManagedVector mvBurstInfo = new ManagedVector { Data = m_ofdm11NBurstInfoV };
          ManagedVector mvUserInfo = new ManagedVector { Data = m_ofdm11acUserInfoV };
          ManagedBitVector mv11axHEsigA = new ManagedBitVector { Data = m_ofdm11axHESigABitV };
          ManagedBitVector mv11axHEsigB1 = new ManagedBitVector { Data = m_ofdm11axHESigBBitV1 };
          ManagedBitVector mv11axHEsigB2 = new ManagedBitVector { Data = m_ofdm11axHESigBBitV2 };

          ManagedVector[] mOfdmMeasureDataVStrm = new ManagedVector[8];
          ManagedVector[] mOfdmEvmErrorVStrm = new ManagedVector[8];
         
          for (int i = 0; i < 8; i++)
          {
              mOfdmMeasureDataVStrm[i] = new ManagedVector { Data = _ofdmMeasureDataVStrm[i] };
              mOfdmEvmErrorVStrm[i] = new ManagedVector { Data = _ofdmEvmErrorVStrm[i] };
          }
          ManagedVector[] mOfdmEvmErrorVChan = new ManagedVector[8];
          for (int i = 0; i < 8; i++)
          {
              mOfdmEvmErrorVChan[i] = new ManagedVector { Data = _ofdmEvmErrorVChan[i] };
          }
          ManagedVector mStatePosition = new ManagedVector { Data = m_ofdmStatePositionV };


          outputData.Add("ofdm11acVHTSIGABV", mvVhtSigA);
          outputData.Add("ofdm11acVHTSIGBBV", mvVhtSigB);
          outputData.Add("ofdm11acHTSIGBV", mvHtSig);
          outputData.Add("ofdm11acLSIGBV", mvLSig);
          outputData.Add("ofdm11acBurstInfo", mvBurstInfo);
          outputData.Add("ofdm11acUserInfo", mvUserInfo);
          outputData.Add("ofdm11axHESIGABV", mv11axHEsigA);
          outputData.Add("ofdm11axHESIGBBV1", mv11axHEsigB1);
          outputData.Add("ofdm11axHESIGBBV2", mv11axHEsigB2);
          outputData.Add("ofdm11axHESIGAStat", null);
          outputData.Add("ofdm11axHESIGBStat", null);
          outputData.Add("ofdm11acVHTSIGAStat", null);
          outputData.Add("ofdm11acVHTSIGBStat", null);
          outputData.Add("ofdm11acHTSIGstat", null);
          outputData.Add("ofdm11acLSIGstat", null);
          outputData.Add("ofdm11acStd", null);
          outputData.Add("ofdm11acStreamsOut", null);
          outputData.Add("fofdmDataModFmtOut", null);
          outputData.Add("ofdm11acMCS", null);
          outputData.Add("fofdmNormFactor", null);
          outputData.Add("ofdm11acStrmEVM", null);
          outputData.Add("ofdm11acStrmEVMPk", null);
          outputData.Add("ofdm11acStrmPilotEVM", null);
          outputData.Add("ofdm11acStrmDataEVM", null);

          outputData.Add("fofdmCPE", null);
          outputData.Add("fofdmCPEDegree", null);
          outputData.Add("fofdmEVM", null);
          outputData.Add("fofdmEVMPk", null);
          outputData.Add("fofdmPilotEVM", null);
          outputData.Add("fofdmDataEVM", null);
          outputData.Add("fofdmFreqErr", null);
          outputData.Add("fofdmSymClkErr", null);
          outputData.Add("fofdmIQGainImb", null);
          outputData.Add("fofdmIQOffset", null);
          outputData.Add("fofdmIQQuadErr", null);
          outputData.Add("fofdmIQTimingSkew", null);
          outputData.Add("ofdm11acCrossPwr", null);
          outputData.Add("ofdm11acSyncCorrV", null);
          
          outputData.Add("ofdm11acChannelMatrix", null);
          outputData.Add("fofdmEqChanFreqV", null);
          outputData.Add("fofdmStatePosV", mStatePosition);        
          
          
          outputData.Add("fofdmMeasV", mOfdmMeasureDataVStrm);
          outputData.Add("fofdmErrVectV", mOfdmEvmErrorVStrm);
          outputData.Add("fofdmChanErrVectV", mOfdmEvmErrorVChan);

          outputData.Add("fofdmEqImpV", null);
          outputData.Add("ofdm11acAvgPower", null);
          outputData.Add("ofdm11acPeakPower", null);
          outputData.Add("fofdmMeasIntOut", null);
          outputData.Add("fofdmGuardIntOut", null);
          // Preset to the non-HT standard mode rather than null.
          outputData.Add("ofdm11acStdMode", StdModeEnum.StdModeNonHT);
          outputData.Add("fofdmTimeOffset", null);
          outputData.Add("fofdmMimoTimeOffsetV", null);
          outputData.Add("ofdm11axTPE", null);
      }
      #region multiburst

      /// <summary>
      /// Prepares the burst-search parameters. The parameter set is fetched from the engine only
      /// while empty. Each ApplyBebopParameter result is ORed into m_parameterChanged, and the set
      /// is pushed and the engine re-initialised only after a restart or a change.
      /// </summary>
      protected override void ApplyMultiBurstInputs()
      {
          if (m_aborted)
              return;

          if (m_paraBurstDetect.Count == 0)
          {
              BebopInterface.getParameterData(m_paraBurstDetect, true);
          }

          m_parameterChanged = false;

          // Burst search is forced on and the multi-channel filter flag off here; the burst count,
          // the detect-all flag and the channel count come from variables.
          m_parameterChanged |= ApplyBebopParameter<bool>(m_paraBurstDetect, "doBurstSearch", true);
          m_parameterChanged |= ApplyBebopParameter<bool>(m_paraBurstDetect, "useMcFilt", false);
          m_parameterChanged |= ApplyBebopParameter<int>(m_paraBurstDetect, "detBurstNum", (int)m_Variables["detBurstNum"].Value);
          m_parameterChanged |= ApplyBebopParameter<bool>(m_paraBurstDetect, "detAllBursts", (bool)m_Variables["detAllBursts"].Value);
          m_parameterChanged |= ApplyBebopParameter<int>(m_paraBurstDetect, "ofdm11acInChans", ChannelNumber);

          // An abort between fetching and pushing skips setParameterData and init entirely.
          if (!m_aborted)
          {
              if (m_isRestarted || m_parameterChanged)
              {
                  BebopInterface.setParameterData(m_paraBurstDetect);
                  BebopInterface.init();
              }
          }
      }

      /// <summary>
      ///  Copy data to input variableSampledV
      /// </summary>
      protected override void SetMultiBurstInputData()
      {
          if (m_aborted)
              return;

          // The filtered output is used when useMcFilt is set, so ExecuteTaskMcFilter must have
          // run first on the same acquisition.
          if ((bool)m_Variables["useMcFilt"].Value)
              m_inputVector.Data = m_Variables["mcFiltOutV"].Value;
          else
              m_inputVector.Data = m_Variables["InputData"].Value;
          m_inputVector.Type = "Complex";
          // The interleaved I/Q count is split across channels; for example, 100000 points × 2 / 2
          // channels gives 100000.
          m_inputVector.Length = ((int)m_Variables["AcquisitionPoints"].Value * 2) / ChannelNumber;  // complex records
          object inputVector = m_inputVector;
          BebopInterface.setInputData("variableSampledV", inputVector);
      }

      /// <summary>
      /// Runs one burst search in a fixed order: initialise, apply parameters, set input, go, read
      /// the error, then fetch outputs. m_burstLocationV is read afterward as pairs of values, one
      /// pair per burst.
      /// </summary>
      protected override void ExecuteTaskBurstSearch()
      {

          Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute Burst Search", "WlanBebopModHandler");
          // The engine is initialised for burst search only when the multi-channel filter is off.
          if (!(bool)m_Variables["useMcFilt"].Value)
              InitBebopMultiBurst();

          ApplyMultiBurstInputs();

          SetMultiBurstInputData();

          if (m_aborted)
              return;
          BebopInterface.go();

          m_error = BebopInterface.reportError();

          BebopInterface.getOutputData(m_outputBurstDetect, false);
          // No bursts together with searchState 1 is reported as error 3000 and clears
          // m_ExternalBurstFound, which makes ExecuteTask skip the whole EVM stage.
          if (m_burstLocationV.Length == 0 && (Int32)m_outputBurstDetect["searchState"] == 1)
          {
              m_error = 3000;
              m_ExternalBurstFound = false;
          }


          else if ((bool)m_Variables["MimoEvmMultiBurstDetect"].Value && (bool)m_Variables["MimoEvmMultiBurstFilterShort"].Value)
          {
              // With no more than detBurstNum bursts, drop any burst shorter than the first one
              if (m_burstLocationV.Length / 2 <= (int)m_Variables["detBurstNum"].Value)
              {
                  // Compares the second value of each pair against that of the first burst. A
                  // shorter burst is removed by shifting every later pair down one slot and
                  // shrinking the vector by two. For example, [100, 80, 120] becomes [100, 120].
                  // Because the vector shrinks, the loop bound is re-read on each pass and idx
                  // does not advance after a removal.
                  int totalBurstNum = m_burstLocationV.Length / 2;
                  int bestDuration = (int)m_burstLocationV[1];
                  int idx = 1;
                  while (idx < m_burstLocationV.Length / 2)
                  {
                      if ((int)m_burstLocationV[2 * idx + 1] < bestDuration)
                      {
                          totalBurstNum--;
                          for (int i = (idx + 1); i < m_burstLocationV.Length / 2; i++)
                          {
                              m_burstLocationV[(i * 2) - 2] = m_burstLocationV[(i * 2) + 0];
                              m_burstLocationV[(i * 2) - 1] = m_burstLocationV[(i * 2) + 1];
                          }
                          m_burstLocationV.Resize(totalBurstNum * 2);
                      }
                      else
                      {
                          idx++;
                      }
                  }
              }
          }
           // The burst count and searchState are published for callers, whether or not any
           // filtering happened.
           m_Variables["BurstNumber"].Value = (int)m_burstLocationV.Length / 2;
           m_Variables["searchState"].Value = m_outputBurstDetect["searchState"];

      }

      #endregion

      /// <summary>
      /// Runs one measurement. A new acquisition resets burst state and may run the filter and
      /// burst search. The EVM stage runs only while m_ExternalBurstFound is true. OnCompleted is
      /// always reached unless an abort returns early.
      /// </summary>
      protected override void ExecuteTask()
      {
          if ((bool)(m_Variables["NewAcquistion"].Value))
          {
              // Run multiburst filter if 'useMcFilt' True
              if ((bool)m_Variables["useMcFilt"].Value)
              {
                  ExecuteTaskMcFilter();
              }
              #region
              
              // Only the burst list for the segment in use is cleared. Both burst counts reset to
              // 1 and a burst is assumed found until a search says otherwise.
              if (!(bool)(m_Variables["InputDataSegm2"].Value))
                  m_burstLocationV.Resize(0);
              else
                  m_burstLocationTwo80V.Resize(0);
              m_Variables["BurstNumber"].Value = 1;
              m_Variables["BurstNumberSegm2"].Value = 1;
              m_ExternalBurstFound = true;

              // The burst search runs only when external detection or ignoreInvalidBurst is set.
              if ((bool)m_Variables["ExternalBurstDetect"].Value || (bool)m_Variables["ignoreInvalidBurst"].Value)
              {
                  ExecuteTaskBurstSearch();
              }
              #endregion
          }
          if (m_ExternalBurstFound)
          {
              if ((bool)(m_Variables["NewAcquistion"].Value))
              {
                  // The engine is switched back to EVM mode only if a filter or burst search may
                  // have reconfigured it on this acquisition.
                  if ((bool)m_Variables["ExternalBurstDetect"].Value || (bool)m_Variables["useMcFilt"].Value 
                     || (bool)m_Variables["ignoreInvalidBurst"].Value)
                      InitBebopEvm();
                  
              }

              // Parameters, then input, then go, then reportError, then getOutputData. The abort
              // checks sit between steps, so an aborted run stores no results.
              ApplyEvmInputs();

              if (m_aborted)
                  return;

              SetInputData();

              BebopInterface.go();

              m_error = BebopInterface.reportError();

              if (m_aborted)
                  return;

              BebopInterface.getOutputData(m_outputData, false);

              m_Variables["ofdm11acVHTSIGAStat"].Value = m_outputData["ofdm11acVHTSIGAStat"];
              m_Variables["ofdm11acVHTSIGBStat"].Value = m_outputData["ofdm11acVHTSIGBStat"];
              m_Variables["ofdm11acHTSIGstat"].Value = m_outputData["ofdm11acHTSIGstat"];

              m_Variables["ofdm11acLSIGstat"].Value = m_outputData["ofdm11acLSIGstat"];

              m_Variables["ofdm11acStd"].Value = m_outputData["ofdm11acStd"];
              m_Variables["ofdm11acStreamsOut"].Value = m_outputData["ofdm11acStreamsOut"];

              if ((int)m_outputData["fofdmDataModFmtOut"] == 6) // Fix bebop issue: map 6 to 1024QAM
                  m_Variables["fofdmDataModFmtOut"].Value = WlanModAccuracyBebopHandler.DataModFmt.QAM1024;
              else
                  m_Variables["fofdmDataModFmtOut"].Value = (WlanModAccuracyBebopHandler.DataModFmt)m_outputData["fofdmDataModFmtOut"];

              m_Variables["ofdm11acMCS"].Value = m_outputData["ofdm11acMCS"];
              m_Variables["fofdmNormFactor"].Value = m_outputData["fofdmNormFactor"];
              m_Variables["fofdmGuardIntOut"].Value = m_outputData["fofdmGuardIntOut"];
              m_Variables["ofdm11acStdMode"].Value = m_outputData["ofdm11acStdMode"];

              m_Variables["fofdmTimeOffset"].Value = m_outputData["fofdmTimeOffset"];

              m_Variables["fofdmMimoTimeOffsetV"].Value = m_outputData["fofdmMimoTimeOffsetV"];

              WlanModAccuracyBebopHandler.StdModeEnum stdVal = WlanModAccuracyBebopHandler.StdModeEnum.StdModeUnknown;

              // This checks that the variable entry exists, not its value. The unboxing cast
              // assumes the engine returned a StdModeEnum-compatible value.
              if (m_Variables["ofdm11acStdMode"] != null)
                  stdVal = (WlanModAccuracyBebopHandler.StdModeEnum)m_Variables["ofdm11acStdMode"].Value;

              // The TPE result is copied only for the four HE modes, so for other standards it
              // keeps whatever it held before.
              if ((stdVal == WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_SU) || 
                  (stdVal == WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_MU) || 
                  (stdVal == WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_EXT) || 
                  (stdVal == WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_TRIG_BASED))
              {
                  m_Variables["ofdm11axTPE"].Value = m_outputData["ofdm11axTPE"];
              }
              #region Stream result

              // StreamResultList holds 6 × StreamNumber floats, e.g. 12 for two streams. Each slot
              // starts at −999 as the "no value" marker, and the marker stays when the remote side
              // is out of sync.
              float[] _streamResultSet = new float[_streamResultNames.Length * StreamNumber];

              for (int idx = 0; idx < _streamResultSet.Length; idx++)
              {
                  _streamResultSet[idx] = (float)(-999.0);
              }

              int slotIndex = 0;

              ManagedVector _tempMV = null;
              float[] _tempFA = null;
              // When RemoteInSync is false, no engine results are read and the lists are published
              // as all −999.
              if (AcqBufferBase.RemoteInSync == true)
              {
                  foreach (string strRt in _streamResultNames)
                  {
                      // Each stream result is expected as a ManagedVector entry in the output
                      // table; a null Data array leaves that result's block unmoved in slotIndex.
                      _tempMV = (ManagedVector)m_outputData[strRt];
                      _tempFA = (float[])_tempMV.Data;

                      if (_tempFA != null)
                      {
                          for (int k = 0; k < StreamNumber; k++)
                          {
                              if (k < _tempFA.Length)
                              {
                                  // Slots are laid out result-major: the value for stream k of
                                  // result r sits at r·StreamNumber + k. The else branch below
                                  // still advances slotIndex, so a short vector leaves −999 in place and
                                  // the later results stay aligned.
                                  if (Need20LogValue(strRt))
                                      _streamResultSet[slotIndex++] = (float)(20 * Math.Log10(_tempFA[k]) - 40.0);
                                  else if (Need20LogNoMinusValue(strRt))
                                      _streamResultSet[slotIndex++] = (float)(20 * Math.Log10(_tempFA[k]));
                                  else if (Need10LogNoMinusValue(strRt))
                                      _streamResultSet[slotIndex++] = (float)(10 * Math.Log10(_tempFA[k]));
                                  else
                                      _streamResultSet[slotIndex++] = _tempFA[k];
                              }
                              else
                                  slotIndex++;
                          }
                      }

                  }
              }

              // Always replaced with a new array, so earlier readers keep their own snapshot.
              m_Variables[WlanEvmMimoBebopHandlerNameStrings.StreamResultList].Value = _streamResultSet;
              #endregion

              #region Channel result

              // ChannelResultList holds 15 × ChannelNumber floats, e.g. 30 for two channels, laid
              // out result-major like the stream list.
              _streamResultSet = new float[_channelResultNames.Length * ChannelNumber];
              for (int idx = 0; idx < _streamResultSet.Length; idx++)
              {
                  _streamResultSet[idx] = (float)(-999.0);
              }

              slotIndex = 0;

              _tempMV = null;
              _tempFA = null;
              if (AcqBufferBase.RemoteInSync == true)
              {
                  foreach (string strRt in _channelResultNames)
                  {
                      // Special cases take whole vectors or scalars from the engine. A `continue`
                      // here skips the result; sync correlation first moves slotIndex past its slots.
                      switch(strRt)
                      {
                          // The sync correlation vector is used only when it has exactly one value
                          // per channel. Otherwise its block is skipped and stays −999.
                          case "ofdm11acSyncCorrV":
                              if (m_outputData[strRt] == null)
                                  { slotIndex += ChannelNumber; continue; }

                              _tempMV = (ManagedVector)m_outputData[strRt];
                              _tempFA = (float[])_tempMV.Data;
                            
                              if (_tempFA == null || _tempFA.Length != ChannelNumber)
                                  { slotIndex += ChannelNumber; continue; }
                              
                              for (int j = 0; j < ChannelNumber; j++)
                              {
                                  _streamResultSet[slotIndex++] = _tempFA[j];
                              }
                              break;

                          // Frequency error is one scalar (a boxed double) copied into every
                          // channel's slot.
                          case "fofdmFreqErr":
                              for (int j = 0; j < ChannelNumber; j++)
                              {
                                  _streamResultSet[slotIndex++] = (float)((double)m_outputData[strRt]);
                              }
                              break;

                          // Symbol clock error is a scalar scaled by 1e6 and copied to every
                          // channel, so 2e-6 is stored as 2.
                          case "fofdmSymClkErr":
                              for (int j = 0; j < ChannelNumber; j++)
                              {
                                  _streamResultSet[slotIndex++] = (float)((double)m_outputData[strRt] * 1.0e6);
                              }
                              break;

                          // Time offsets must match the channel count exactly, or the block is
                          // left at −999.
                          case "fofdmMimoTimeOffsetV":

                              if (m_outputData[strRt] == null)
                                  continue;

                              _tempMV = (ManagedVector)m_outputData[strRt];
                              _tempFA = (float[])_tempMV.Data;

                              if (_tempFA == null || _tempFA.Length != ChannelNumber)
                                  continue;

                              for (int j = 0; j < ChannelNumber; j++)
                              {
                                  _streamResultSet[slotIndex++] = _tempFA[j] ;
                              }
                              break;

                          // Remaining results are per-channel vectors converted by the first
                          // matching list: percent-to-dB, 20·log10, 10·log10, 10·log10 + 10, or
                          // stored as is. Channels beyond the vector's length keep −999 while
                          // slotIndex still advances.
                          default:
                              _tempMV = (ManagedVector)m_outputData[strRt];
                              _tempFA = (float[])_tempMV.Data;

                              if (_tempFA == null)
                                  continue;

                              for (int j = 0; j < ChannelNumber; j++)
                              {
                                  if (j < _tempFA.Length)
                                  {
                                      if (Need20LogValue(strRt))
                                          _streamResultSet[slotIndex++] = (float)(20 * Math.Log10(_tempFA[j]) - 40.0);
                                      else if (Need20LogNoMinusValue(strRt))
                                          _streamResultSet[slotIndex++] = (float)(20 * Math.Log10(_tempFA[j]));
                                      else if (Need10LogNoMinusValue(strRt))
                                          _streamResultSet[slotIndex++] = (float)(10 * Math.Log10(_tempFA[j]));
                                      else if (Need10LogPlus10Value(strRt))
                                          _streamResultSet[slotIndex++] = (float)(10 * Math.Log10(_tempFA[j]) + 10.0);
                                      else
                                          _streamResultSet[slotIndex++] = _tempFA[j];
                                  }
                                  else
                                      slotIndex++;
                              }
                              break;
                      }
                  }
              }

              m_Variables[WlanEvmMimoBebopHandlerNameStrings.ChannelResultList].Value = _streamResultSet;
              #endregion

              #region Chan Matrix result

              // The channel matrix takes two floats per channel-stream entry, e.g. 8 for the
              // default of 4, copied in order from the engine. Entries the engine does not supply
              // stay −999.
              _streamResultSet = new float[ChannelStreamNumber*2];
              for (int idx = 0; idx < _streamResultSet.Length; idx++)
              {
                  _streamResultSet[idx] = (float)(-999.0);
              }

              _tempMV = null;
              _tempFA = null;
              if (AcqBufferBase.RemoteInSync == true)
              {
                  _tempMV = (ManagedVector)m_outputData["ofdm11acChannelMatrix"];
                  _tempFA = (float[])_tempMV.Data;

                  if (_tempFA != null)
                  {
                      for (int k = 0; k < ChannelStreamNumber*2; k++)
                      {
                          if (k < _tempFA.Length)
                          {
                              _streamResultSet[k] = _tempFA[k];
                          }
                      }
                  }
              }

              m_Variables[WlanEvmMimoBebopHandlerNameStrings.ChanMatrixList].Value = _streamResultSet;
              #endregion
              #region Equalizer frequency response
              // Entries are cleared to null first, so an out-of-sync run leaves no response from
              // an earlier run.
              for (int i = 0; i < ChannelStreamNumber; i++)
              {
                  m_Variables[WlanEvmMimoBebopHandlerNameStrings.FreqRespListArray + i.ToString()].Value = null;
              }
              if (AcqBufferBase.RemoteInSync == true)
              {
                  // Expects at least ChannelStreamNumber vectors of interleaved pairs; each
                  // becomes a dB magnitude list under FreqRespListArray0, 1 and so on.
                  ManagedVector[] tmpMV = (ManagedVector[])m_outputData["fofdmEqChanFreqV"];

                  for (int i = 0; i < ChannelStreamNumber; i++)
                  {
                      float[] tmpFA = (float[])tmpMV[i].Data;
                      CalculateFreqResponse(tmpFA, WlanEvmMimoBebopHandlerNameStrings.FreqRespListArray + i.ToString());
                  }
              }
              #endregion

              #region Equalizer filter tap response
              if (AcqBufferBase.RemoteInSync == true)
              {
                  // Each impulse-response vector is copied unchanged into
                  // EqualizationImpulseResponseVectorArray with the same index. These entries are
                  // not cleared beforehand, so an out-of-sync run leaves the previous copies in
                  // place.
                  ManagedVector[] tmpMV = (ManagedVector[])m_outputData["fofdmEqImpV"];

                  for (int i = 0; i < ChannelStreamNumber; i++)
                  {
                      float[] tmpFA = (float[])tmpMV[i].Data;
                      CalculateEqImpl(tmpFA, WlanEvmMimoBebopHandlerNameStrings.EqualizationImpulseResponseVectorArray+i.ToString());
                  }
              }
              #endregion

              m_Variables["fofdmMeasIntOut"].Value = m_outputData["fofdmMeasIntOut"];

          }
          // Clearing the restart flag means later runs push parameters only when a value actually
          // changed.
          m_isRestarted = false;
          OnCompleted();
      }


      /// <summary>
      /// After the base reset, the stream list, channel matrix and first ChannelStreamNumber
      /// equalizer entries are set to one shared empty array, which is replaced rather than written
      /// to.
      /// </summary>
      protected override void ResetBebopTracesAndScalarResults()
      {
          base.ResetBebopTracesAndScalarResults();

          // Reset output data
          float[] tempStreamResult = new float[0];
          m_Variables[WlanEvmMimoBebopHandlerNameStrings.StreamResultList].Value = tempStreamResult;
          m_Variables[WlanEvmMimoBebopHandlerNameStrings.ChanMatrixList].Value = tempStreamResult;
          
          for (int i = 0; i < ChannelStreamNumber; i++)
          {
                  m_Variables[WlanEvmMimoBebopHandlerNameStrings.FreqRespListArray + i.ToString()].Value = tempStreamResult;
                  m_Variables[WlanEvmMimoBebopHandlerNameStrings.EqualizationImpulseResponseVectorArray + i.ToString()].Value = tempStreamResult;
          }
      }

      
      /// <summary>
      /// Writes channel count, stream count, a fixed stream selection of 2, matrix type and
      /// active-antenna threshold into the 11n/ac or 11ax parameter set. Each change is ORed into
      /// m_parameterChanged, and any other mode changes nothing.
      /// </summary>
      protected override void OFDM11NChannelConfig(ModeName mode = ModeName.OFDM11N_AC)
      {
          if (mode == ModeName.OFDM11N_AC)
          {
              m_parameterChanged |= ApplyBebopParameter<int>(m_parameterData11n, "ofdm11acInChans", ChannelNumber);
              m_parameterChanged |= ApplyBebopParameter<int>(m_parameterData11n, "ofdm11acStreams", StreamNumber);
              m_parameterChanged |= ApplyBebopParameter<int>(m_parameterData11n, "ofdm11acStreamsSel", 2);
              m_parameterChanged |= ApplyBebopParameter<int>(m_parameterData11n, "ofdm11acMatrixType", (int)m_Variables[WlanEvmMimoBebopHandlerNameStrings.Ofdm11acMatrixType].Value);
              // The threshold is unboxed as double, so the variable must hold a double such as the
              // registered −50.0.
              m_parameterChanged |= ApplyBebopParameter<double>(m_parameterData11n, "fofdmActAntThreshHold", (double)m_Variables[WlanEvmMimoBebopHandlerNameStrings.fofdmActAntThreshHold].Value);
          }
          else if (mode == ModeName.OFDM11AX)
          {
              m_parameterChanged |= ApplyBebopParameter<int>(m_parameterData11ax, "ofdm11acInChans", ChannelNumber);
              m_parameterChanged |= ApplyBebopParameter<int>(m_parameterData11ax, "ofdm11acStreams", StreamNumber);
              m_parameterChanged |= ApplyBebopParameter<int>(m_parameterData11ax, "ofdm11acStreamsSel", 2);
              m_parameterChanged |= ApplyBebopParameter<int>(m_parameterData11ax, "ofdm11acMatrixType", (int)m_Variables[WlanEvmMimoBebopHandlerNameStrings.Ofdm11acMatrixType].Value);
              m_parameterChanged |= ApplyBebopParameter<double>(m_parameterData11ax, "fofdmActAntThreshHold", (double)m_Variables[WlanEvmMimoBebopHandlerNameStrings.fofdmActAntThreshHold].Value);
          }
}
}
}
