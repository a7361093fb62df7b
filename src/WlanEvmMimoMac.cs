/*
 * Runs a multi-channel MIMO EVM measurement on top of WlanEvmMac. After each acquisition,
 * GetPhysicsResults stitches every channel's IQ block into one channel-ordered buffer: channel 1
 * comes from local data and the others from remote instruments. RunBebop then hands that buffer
 * and the channel and stream counts to m_bebop. The Transfer methods copy per-stream and
 * per-channel results, flatness and EVM traces back into m_Variables and the trace buffers. In
 * two-segment mode (IsTwo80) a second buffer and a second engine pass fill parallel Seg2 results,
 * capped at 4 channels and streams. ConstructVariables registers every key,
 * DoOnAllocateArraySegments gives buffers their storage, PrepareResources and ReleaseResources
 * bracket a run, and failures fall back to INVALID_RESULT sentinels through SetInvalidResults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.PlatformDatabase;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Agilent.SA.Dsp;
using Agilent.SA.GpsaTypes;
using Agilent.SA.SystemInternal;
using Agilent.Physics;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Measurement engine that reuses the single-channel flow of WlanEvmMac and overrides
    /// acquisition handling, engine parameters and result transfer so that several channels and
    /// streams are measured in one pass.
    /// </summary>
    [MacEngineAttribute("Wlan EVM MIMO Measurement Class", "Measurement")]
    public class WlanEvmMimoMac : WlanEvmMac
    {
        #region Constants
        /// <summary>
        /// Cap on total captured samples across all channels. GetPhysicsResults divides it by
        /// ChannelNumber and rounds up, so a 2x2 capture may hold at most 4000004 samples per
        /// channel and an 8x8 capture at most 1000001.
        /// </summary>
        public const int MAX_ACQUISITION_POINTS_MIMO = 8000008;   // memory is limited

        /// <summary>
        /// Segment 1 limits: ChannelNumber and StreamNumber never exceed 8, so
        /// CHANNEL_STREAM_NUMBER_MAX (64) is the number of frequency-response and impulse-response
        /// keys registered in ConstructVariables and read back by the list properties.
        /// </summary>
        public const int CHANNEL_NUMBER_MAX = 8;
        public const int STREAM_NUMBER_MAX = 8;
        public const int FREQ_RESP_POINT_NUMBER = 57; // equalization freq responses = 57 carriers
        public const int CHANNEL_STREAM_NUMBER_MAX = CHANNEL_NUMBER_MAX * STREAM_NUMBER_MAX;
        /// <summary>
        /// Segment 2 has its own smaller limits of 4 channels and 4 streams, giving 16 response
        /// keys and 4-entry flatness, margin and trace arrays.
        /// </summary>
        public const int SEG2_CHANNEL_NUMBER_MAX = 4;
        public const int SEG2_STREAM_NUMBER_MAX = 4;
        public const int SEG2_CHANNEL_STREAM_NUMBER_MAX = SEG2_CHANNEL_NUMBER_MAX * SEG2_STREAM_NUMBER_MAX;
        /// <summary>
        /// Defaults match the MT2x2 MimoType registered in ConstructVariables; the backing fields
        /// below start from them until a getter recomputes them.
        /// </summary>
        public const int CHANNEL_NUMBER_DEF = 2;
        public const int STREAM_NUMBER_DEF = 2;
        public const int CHANNEL_STREAM_NUMBER_DEF = CHANNEL_NUMBER_DEF * STREAM_NUMBER_DEF;
        #endregion

        #region public members
        public static bool _saveRawData = false;
        /// <summary>
        /// Static debug dump switches, shared by every instance. _saveVsaData makes
        /// GetPhysicsResults write the stitched IQ after copying. _saveVsaDataType chooses text (0)
        /// or binary (1) for single-segment captures, while two-segment captures always write text
        /// for both segments.
        /// </summary>
        public static bool _saveVsaData = false;
        public static int _saveVsaDataType = 0;  // 0:VSA .txt, 1:Bin
        #endregion

        /// <summary>
        /// Backing value for ChannelNumber. The getter overwrites it from MimoType on each read;
        /// when MimoType matches none of the listed types it keeps and returns the last value,
        /// starting at CHANNEL_NUMBER_DEF.
        /// </summary>
        private int _ChannelNumber = CHANNEL_NUMBER_DEF;
        /// <summary>
        /// Channel count taken from MimoType, e.g. MT6x6 gives 6 and MT1x1 gives 1. It sets how
        /// many IQ blocks GetPhysicsResults stitches, the per-channel capture limit, the buffer
        /// sizes, and how many channel EVM traces are transferred.
        /// </summary>
        public int ChannelNumber
        {
            get
            {
                if (MimoType == WlanMimoType.MT1x1)
                {
                    _ChannelNumber = 1;
                }
                else if (MimoType == WlanMimoType.MT2x2)
                {
                    _ChannelNumber = 2;
                }
                else if (MimoType == WlanMimoType.MT3x3)
                {
                    _ChannelNumber = 3;
                }
                else if (MimoType == WlanMimoType.MT4x4)
                {
                    _ChannelNumber = 4;
                }
                else if (MimoType == WlanMimoType.MT6x6)
                {
                    _ChannelNumber = 6;
                }
                else if (MimoType == WlanMimoType.MT8x8)
                {
                    _ChannelNumber = 8;
                }
                return _ChannelNumber;
            }
        }

        private int _StreamNumber = STREAM_NUMBER_DEF;
        /// <summary>
        /// Stream count with the same mapping and fallback as ChannelNumber; every listed type is
        /// square, so for those types it equals ChannelNumber. It bounds the per-stream loops in
        /// result transfer, flatness, denormalisation and the invalid-burst check.
        /// </summary>
        public int StreamNumber
        {
            get
            {
                if (MimoType == WlanMimoType.MT1x1)
                {
                    _StreamNumber = 1;
                }
                else if (MimoType == WlanMimoType.MT2x2)
                {
                    _StreamNumber = 2;
                }
                else if (MimoType == WlanMimoType.MT3x3)
                {
                    _StreamNumber = 3;
                }
                else if (MimoType == WlanMimoType.MT4x4)
                {
                    _StreamNumber = 4;
                }
                else if (MimoType == WlanMimoType.MT6x6)
                {
                    _StreamNumber = 6;
                }
                else if (MimoType == WlanMimoType.MT8x8)
                {
                    _StreamNumber = 8;
                }
                return _StreamNumber;
            }
        }

        private int _ChannelStreamNumber = CHANNEL_STREAM_NUMBER_DEF;
        /// <summary>
        /// Product of the stream and channel counts, e.g. MT4x4 gives 4 * 4 = 16 and MT8x8 gives
        /// 64, which equals CHANNEL_STREAM_NUMBER_MAX. Reading it also refreshes both backing
        /// fields together. The Transfer methods use it as the number of frequency and impulse
        /// responses to copy.
        /// </summary>
        public int ChannelStreamNumber
        {
            get
            {
                if (MimoType == WlanMimoType.MT1x1)
                {
                    _StreamNumber = _ChannelNumber = 1;
                }
                else if (MimoType == WlanMimoType.MT2x2)
                {
                    _StreamNumber = _ChannelNumber = 2;
                }
                else if (MimoType == WlanMimoType.MT3x3)
                {
                    _StreamNumber = _ChannelNumber = 3;
                }
                else if (MimoType == WlanMimoType.MT4x4)
                {
                    _StreamNumber = _ChannelNumber = 4;
                }
                else if (MimoType == WlanMimoType.MT6x6)
                {
                    _StreamNumber = _ChannelNumber = 6;
                }
                else if (MimoType == WlanMimoType.MT8x8)
                {
                    _StreamNumber = _ChannelNumber = 8;
                }
                // For an unlisted MimoType both fields keep their previous values, so the product
                // stays consistent with the last recognised type.
                _ChannelStreamNumber = _StreamNumber * _ChannelNumber;
                return _ChannelStreamNumber;
            }
        }

        /// <summary>
        /// Tracks the remote instruments that supply channels 2 and up. GetPhysicsResults asks it
        /// for each channel's remote index, then reads that instrument's data from
        /// DataFloatRemoteList using the IpAndInstrumentPort key.
        /// </summary>
        private IRemoteConnectionInfoManager _remoteConnInfoManager;
        /// <summary>
        /// Used only by EngineThreadAborted to raise the IO error status bit.
        /// </summary>
        private IMessageService _messageService = InstrumentServiceProvider.GetService<IMessageService>();
        /// <summary>
        /// Scratch reference to the error vector of the stream or channel currently being turned
        /// into EVM traces. Each loop in the Transfer methods reassigns it from m_bebop, and
        /// SetInvalidResults sets it to null, which is why the resource methods test for null
        /// before resizing it.
        /// </summary>
        private ArraySegmentEx<float> _ofdmErrVectV = null;

        /// <summary>
        /// Per-stream flatness summaries for segment 1, one slot for each of up to 8 streams.
        /// TransferBebopResults resets every slot to an invalid margin and a pass before
        /// CalculateSpecFlatnessFrmFreqResp fills the slots of the streams actually measured.
        /// </summary>
        private double[] _flatnessWorstMarginStrm = new double[8];
        private int[] _flatnessWorstMarginIndexStrm = new int[8];
        private bool[] _flatnessPassFailStrm = new bool[8];
        /// <summary>
        /// Segment 2 counterparts, sized 4 to match SEG2_STREAM_NUMBER_MAX and filled when
        /// CalculateSpecFlatnessFrmFreqResp runs with SEGM2.
        /// </summary>
        private double[] _flatnessWorstMarginStrmSeg2 = new double[4];
        private int[] _flatnessWorstMarginIndexStrmSeg2 = new int[4];
        private bool[] _flatnessPassFailStrmSeg2 = new bool[4];

        // arrays for vsa generation
        private ArraySegmentEx<float>[] _evmVsSymbolDataVrStrm = null;
        /// <summary>
        /// Per-channel EVM-versus-symbol buffers, one per channel up to 8. Like the per-stream
        /// buffers they are created in ConstructVariables, given storage in
        /// DoOnAllocateArraySegments, filled by TransferBebopResults and emptied through
        /// ReleaseArraySegmentExArray.
        /// </summary>
        private ArraySegmentEx<float>[] _evmVsSymbolDataVrChan = null;
        private ArraySegmentEx<float>[] _evmVsCarrierDataVrStrm = null;
        /// <summary>
        /// Holds one buffer per stream; TransferBebopResults copies m_bebop's measured data into it
        /// and may scale it by the normalisation factor.
        /// </summary>
        private ArraySegmentEx<float>[] _evmMeasuredDataVStrm = null; // measured data vector [stream][data]
        // secondary 80MHz index of 160MHz 
        private ArraySegmentEx<float>[] _evmVsSymbolDataVrStrmSeg2 = null;
        /// <summary>
        /// Segment 2 buffers with 4 entries each, filled only by TransferSegment2BebopResults and
        /// emptied by the segment 2 release calls.
        /// </summary>
        private ArraySegmentEx<float>[] _evmVsSymbolDataVrChanSeg2 = null;
        private ArraySegmentEx<float>[] _evmVsCarrierDataVrStrmSeg2 = null;
        private ArraySegmentEx<float>[] _evmMeasuredDataVStrmSeg2 = null; // measured data vector [stream][data]

        #region Constructors
        /// <summary>
        /// Marks the engine thread as remote and hooks its Aborted event. The remote connection
        /// manager must exist, because GetPhysicsResults reads its Count and looks up channel
        /// indices on every acquisition, so Trace.Assert reports a missing service at construction.
        /// </summary>
        public WlanEvmMimoMac()
        {
            m_Thread.IsRemote = true;
            m_Thread.Aborted += new EventHandler(EngineThreadAborted);
            _remoteConnInfoManager = InstrumentServiceProvider.GetService<IRemoteConnectionInfoManager>();
            System.Diagnostics.Trace.Assert(_remoteConnInfoManager != null);
        }

        /// <summary>
        /// Passes the sync configuration straight to the current IQ acquisition handler; it needs
        /// CreateConcreteIQAcqHandler to have run first.
        /// </summary>
        public void ConfigLocalSyncRoute(SyncConfig sc)
        {
            m_IQAcqHandler.ConfigLocalSyncRoute(sc);
        }

        /// <summary>
        /// Raises the questionable-integrity IO error bit only when the aborted thread recorded a
        /// remote exception; an abort without one changes no status.
        /// </summary>
        private void EngineThreadAborted(object sender, EventArgs e)
        {
            if (m_Thread.RemoteException != null)
            {
                _messageService.SetStatusBit(StatusQuestionableIntegrity.IOError);
            }
        }

        /// <summary>
        /// Reuses the supplied handler when it is already a RemoteRfAndBbIQAcqHandler, otherwise
        /// builds a new one for PhysicsServerLocation. Either way the array manager observer is
        /// attached last, so it follows whichever handler is kept. The casts elsewhere in this
        /// class rely on m_IQAcqHandler being this type.
        /// </summary>
        protected override void CreateConcreteIQAcqHandler(IMac handler)
        {
            if ((handler != null) && (handler is RemoteRfAndBbIQAcqHandler))
            {
                m_IQAcqHandler = (RemoteRfAndBbIQAcqHandler)handler;
            }
            else
            {
                m_IQAcqHandler = new RemoteRfAndBbIQAcqHandler(PhysicsServerLocation, false);
            }

            m_IQAcqHandler.AddParentArrayManagerObserver(m_arrManObserver);
        }

        /// <summary>
        /// Adds the timeout handler, or removes it when add is false. The cast throws if
        /// m_IQAcqHandler is some other type; CreateConcreteIQAcqHandler assigns only
        /// RemoteRfAndBbIQAcqHandler instances.
        /// </summary>
        public void AttachRemoteTimeoutEventHandler(EventHandler eh, bool add = true)
        {
            ((RemoteRfAndBbIQAcqHandler)m_IQAcqHandler).AttachRemoteTimeoutEventHandler(eh, add);
        }

        /// <summary>
        /// Forwards isAdd unchanged to the handler's method of the same name.
        /// </summary>
        public void ConfigRemoteRfAndBbIQAcqHandlers(bool isAdd = true)
        {
            this.m_IQAcqHandler.ConfigRemoteRfAndBbIQAcqHandlers(isAdd);
        }

        /// <summary>
        /// Registers every variable this class reads or writes, after the base set. Later code
        /// looks up m_Variables by these keys, so each key it uses must be added here. Result keys
        /// start as a shared empty array, and indexed keys get a numeric suffix, e.g.
        /// MimoFreqRespListArray0 through MimoFreqRespListArray63.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // Defaults: MT2x2, trigger timeout 0.001, wait loop count 100, matrix type 0, active
            // antenna threshold -50.0 and both multi-burst options off.
            m_Variables.Add(WlanEvmMimoMacNameStrings.MimoType, WlanMimoType.MT2x2);
            m_Variables.Add(WlanEvmMimoMacNameStrings.MimoTriggerTimeOut, 0.001);
            m_Variables.Add(WlanEvmMimoMacNameStrings.MimoWaitLoopCount, 100);
            m_Variables.Add(WlanEvmMimoMacNameStrings.Ofdm11acMatrixType, 0);
            m_Variables.Add(WlanEvmMimoMacNameStrings.ActAntThreshHold, -50.0);
            m_Variables.Add(WlanEvmMimoMacNameStrings.MimoEvmMultiBurstDetect, false);
            m_Variables.Add(WlanEvmMimoMacNameStrings.MimoEvmMultiBurstFilterShort, false);

            //MIMO results
            float[] results = new float[0];
            m_Variables.Add(WlanEvmMimoMacNameStrings.Ofdm11acStreamsOut, INVALID_RESULT_INTVALUE);
            m_Variables.Add(WlanEvmMimoMacNameStrings.StreamResultList, results);
            m_Variables.Add(WlanEvmMimoMacNameStrings.ChannelResultList, results);
            m_Variables.Add(WlanEvmMimoMacNameStrings.ChanMatrixList, results);
            // One frequency-response key and one impulse-response key for each possible
            // channel-stream pair, 64 of each.
            for (int i = 0; i < CHANNEL_STREAM_NUMBER_MAX; i++)
            {
                m_Variables.Add(WlanEvmMimoMacNameStrings.FreqRespListArray + i.ToString(), results);
                m_Variables.Add(WlanEvmMimoMacNameStrings.EqualizationImpulseResponseVectorArray + i.ToString(), results);
            }

            // Flatness trace key and both limit keys, one set per stream, up to 8.
            for (int i = 0; i < 8; i++)
            {
                m_Variables.Add(WlanEvmMimoMacNameStrings.SpectralFlatnessListArray + i.ToString(), results);
                m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessUpperLimitListArray + i.ToString(), results);
                m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessLowerLimitListArray + i.ToString(), results);
            }

            // for vsa generation
            this._ofdmErrVectV = new ArraySegmentEx<float>();
            // The buffers are only created empty here; DoOnAllocateArraySegments gives them
            // storage, and the OfdmEvm properties return them in index order.
            _evmVsCarrierDataVrStrm = new ArraySegmentEx<float>[8];
            _evmVsSymbolDataVrStrm = new ArraySegmentEx<float>[8];
            _evmMeasuredDataVStrm = new ArraySegmentEx<float>[8];
            for (int i = 0; i < 8; ++i)
            {
                _evmVsCarrierDataVrStrm[i] = new ArraySegmentEx<float>();
                _evmVsSymbolDataVrStrm[i] = new ArraySegmentEx<float>();
                _evmMeasuredDataVStrm[i] = new ArraySegmentEx<float>();
            }
            _evmVsSymbolDataVrChan = new ArraySegmentEx<float>[8];
            for (int i = 0; i < 8; ++i)
            {
                _evmVsSymbolDataVrChan[i] = new ArraySegmentEx<float>();
            }

            // The summary arrays are registered as objects here; CalculateSpecFlatnessFrmFreqResp
            // later writes into the fields directly, slot by slot.
            this.m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessWorstMarginStrm, this._flatnessWorstMarginStrm);
            this.m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessWorstMarginIndexStrm, this._flatnessWorstMarginIndexStrm);
            this.m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessPassFailStrm, this._flatnessPassFailStrm);


            //MIMO results
            m_Variables.Add(WlanEvmMimoMacNameStrings.StreamResultSeg2List, results);
            // Segment 2 result keys mirror the segment 1 set under Seg2 names, with 16 response
            // keys and 4 flatness keys to match the segment 2 limits.
            m_Variables.Add(WlanEvmMimoMacNameStrings.ChannelResultSeg2List, results);
            m_Variables.Add(WlanEvmMimoMacNameStrings.ChanMatrixSeg2List, results);
            for (int i = 0; i < SEG2_CHANNEL_STREAM_NUMBER_MAX; i++)
            {
                m_Variables.Add(WlanEvmMimoMacNameStrings.FreqRespSeg2ListArray + i.ToString(), results);
                m_Variables.Add(WlanEvmMimoMacNameStrings.EqualizationImpulseResponseSeg2VectorArray + i.ToString(), results);
            }

            for (int i = 0; i < 4; i++)
            {
                m_Variables.Add(WlanEvmMimoMacNameStrings.SpectralFlatnessSeg2ListArray + i.ToString(), results);
                m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessUpperLimitSeg2ListArray + i.ToString(), results);
                m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessLowerLimitSeg2ListArray + i.ToString(), results);
            }

            // for vsa generation
            _evmVsCarrierDataVrStrmSeg2 = new ArraySegmentEx<float>[4];
            // Four buffers of each kind for segment 2, created empty like the segment 1 set.
            _evmVsSymbolDataVrStrmSeg2 = new ArraySegmentEx<float>[4];
            _evmMeasuredDataVStrmSeg2 = new ArraySegmentEx<float>[4];
            for (int i = 0; i < 4; ++i)
            {
                _evmVsCarrierDataVrStrmSeg2[i] = new ArraySegmentEx<float>();
                _evmVsSymbolDataVrStrmSeg2[i] = new ArraySegmentEx<float>();
                _evmMeasuredDataVStrmSeg2[i] = new ArraySegmentEx<float>();
            }
            _evmVsSymbolDataVrChanSeg2 = new ArraySegmentEx<float>[4];
            for (int i = 0; i < 4; ++i)
            {
                _evmVsSymbolDataVrChanSeg2[i] = new ArraySegmentEx<float>();
            }

            // Segment 2 summary arrays are registered the same way as segment 1 and are written
            // through their fields.
            m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessWorstMarginStrmSeg2, _flatnessWorstMarginStrmSeg2);
            m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessWorstMarginIndexStrmSeg2, _flatnessWorstMarginIndexStrmSeg2);
            m_Variables.Add(WlanEvmMimoMacNameStrings.FlatnessPassFailStrmSeg2, _flatnessPassFailStrmSeg2);
        }

        /// <summary>
        /// Kept in m_Variables rather than in a field, so ChannelNumber, StreamNumber and
        /// ChannelStreamNumber pick up a change the next time they are read.
        /// </summary>
        public WlanMimoType MimoType
        {
            get
            {
                return (WlanMimoType)m_Variables[WlanEvmMimoMacNameStrings.MimoType].Value;
            }
            set
            {
                m_Variables[WlanEvmMimoMacNameStrings.MimoType].Value = value;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Parameters")]
        public double MimoTriggerTimeout
        {
            get
            {
                return (double)(m_Variables[WlanEvmMimoMacNameStrings.MimoTriggerTimeOut].Value);
            }
            set
            {
                m_Variables[WlanEvmMimoMacNameStrings.MimoTriggerTimeOut].Value = value;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Parameters")]
        public int MimoWaitLoopCount
        {
            get
            {
                return (int)(m_Variables[WlanEvmMimoMacNameStrings.MimoWaitLoopCount].Value);
            }
            set
            {
                m_Variables[WlanEvmMimoMacNameStrings.MimoWaitLoopCount].Value = value;
            }
        }

        /// <summary>
        /// Its key is the lowercase ofdm11acMatrixType, the same literal that
        /// TransferParameterVariablesToBebop reads to pass the value to m_bebop.
        /// </summary>
        [System.ComponentModel.Category("Mimo WlanEvm Parameters")]
        public int Ofdm11AcMatrixType
        {
            get
            {
                return (int)(m_Variables[WlanEvmMimoMacNameStrings.Ofdm11acMatrixType].Value);
            }
            set
            {
                m_Variables[WlanEvmMimoMacNameStrings.Ofdm11acMatrixType].Value = value;
            }
        }

        /// <summary>
        /// Sent to m_bebop as fofdmActAntThreshHold on every RunBebop; the default is -50.0.
        /// </summary>
        public double ActAntThreshHold
        {
            get
            {
                return (double)(m_Variables[WlanEvmMimoMacNameStrings.ActAntThreshHold].Value);
            }
            set
            {
                m_Variables[WlanEvmMimoMacNameStrings.ActAntThreshHold].Value = value;
            }
        }

        /// <summary>
        /// Sent to m_bebop on every run, and also combined with averaging in
        /// TransferParameterVariablesToBebop to decide ExternalBurstDetect.
        /// </summary>
        public bool MimoEvmMultiBurstDetect
        {
            get
            {
                return (bool)(m_Variables[WlanEvmMimoMacNameStrings.MimoEvmMultiBurstDetect].Value);
            }
            set
            {
                m_Variables[WlanEvmMimoMacNameStrings.MimoEvmMultiBurstDetect].Value = value;
            }
        }

        /// <summary>
        /// Sent to m_bebop as MimoEvmMultiBurstFilterShort in RunBebop.
        /// </summary>
        public bool MimoEvmMultiBurstFilterShort
        {
            get
            {
                return (bool)(m_Variables[WlanEvmMimoMacNameStrings.MimoEvmMultiBurstFilterShort].Value);
            }
            set
            {
                m_Variables[WlanEvmMimoMacNameStrings.MimoEvmMultiBurstFilterShort].Value = value;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public int Ofdm11acStreamsOut
        {
            get
            {
                return (int)m_Variables[WlanEvmMimoMacNameStrings.Ofdm11acStreamsOut].Value;
            }
        }
        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public float[] StreamResultList
        {
            get
            {
                return (float[])m_Variables[WlanEvmMimoMacNameStrings.StreamResultList].Value;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public float[] ChannelResultList
        {
            get
            {
                return (float[])m_Variables[WlanEvmMimoMacNameStrings.ChannelResultList].Value;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public float[] ChanMatrixList
        {
            get
            {
                return (float[])m_Variables[WlanEvmMimoMacNameStrings.ChanMatrixList].Value;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public List<float[]> FreqRespListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < CHANNEL_STREAM_NUMBER_MAX; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.FreqRespListArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public List<float[]> EqImplListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < CHANNEL_STREAM_NUMBER_MAX; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.EqualizationImpulseResponseVectorArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public List<float[]> SpectralFlatnessListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < 8; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.SpectralFlatnessListArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public List<float[]> FlatnessUpperLimitListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < 8; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.FlatnessUpperLimitListArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public List<float[]> FlatnessLowerLimitListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < 8; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.FlatnessLowerLimitListArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public double[] FlatnessWorstMarginStrm
        {
            get { return (double[])(m_Variables[WlanEvmMimoMacNameStrings.FlatnessWorstMarginStrm].Value); }
            set { m_Variables[WlanEvmMimoMacNameStrings.FlatnessWorstMarginStrm].Value = value; }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public int[] FlatnessWorstMarginIndexStrm
        {
            get { return (int[])(m_Variables[WlanEvmMimoMacNameStrings.FlatnessWorstMarginIndexStrm].Value); }
            set { m_Variables[WlanEvmMimoMacNameStrings.FlatnessWorstMarginIndexStrm].Value = value; }
        }

        [System.ComponentModel.Category("Mimo WlanEvm Results")]
        public bool[] FlatnessPassFailStrm
        {
            get { return (bool[])(m_Variables[WlanEvmMimoMacNameStrings.FlatnessPassFailStrm].Value); }
            set { m_Variables[WlanEvmMimoMacNameStrings.FlatnessPassFailStrm].Value = value; }
        }
        #endregion

        #region Utility functions

        /// <summary>
        /// Set invalid results to usv traces
        /// </summary>
        private void SetInvalidResults()
        {
            // streams
            float[] results = new float[WlanEvmMimoBebopHandler._streamResultNames.Length * 8];
            // Replaces every segment 1 and segment 2 result with INVALID_RESULT sentinels and
            // empties the trace buffers, so readers see sized, all-invalid results instead of
            // stale ones. Stream and channel lists get one slot per result name for each of 8
            // entries, or 4 for segment 2; e.g. 10 names would give 80 and 40 floats.
            for (int i = 0; i < results.Length; ++i)
            {
                results[i] = INVALID_RESULT_FVALUE;
            }
            this.m_Variables[WlanEvmMimoMacNameStrings.Ofdm11acStreamsOut].Value = INVALID_RESULT_INTVALUE;
            this.m_Variables[WlanEvmMimoMacNameStrings.StreamResultList].Value = results;

            // channels
            results = new float[WlanEvmMimoBebopHandler._channelResultNames.Length * 8];
            for (int i = 0; i < results.Length; ++i)
            {
                results[i] = INVALID_RESULT_FVALUE;
            }
            this.m_Variables[WlanEvmMimoMacNameStrings.ChannelResultList].Value = results;

            // chan matrix
            results = new float[128];
            // The segment 1 channel matrix list gets a fixed 128 invalid values; segment 2 below
            // gets 32.
            for (int i = 0; i < 128; ++i)
            {
                results[i] = INVALID_RESULT_FVALUE;
            }
            this.m_Variables[WlanEvmMimoMacNameStrings.ChanMatrixList].Value = results;

            // misc
            float[][] missValueArrayFr = new float[CHANNEL_STREAM_NUMBER_MAX][];
            float[][] missValueArrayEI = new float[CHANNEL_STREAM_NUMBER_MAX][];
            // Each response key gets its own one-element invalid array rather than one shared
            // array.
            for (int i = 0; i < missValueArrayFr.Length; ++i)
            {
                missValueArrayFr[i] = new float[] { INVALID_RESULT_FVALUE };
                missValueArrayEI[i] = new float[] { INVALID_RESULT_FVALUE };
            }
            for (int i = 0; i < CHANNEL_STREAM_NUMBER_MAX; ++i)
            {
                m_Variables[WlanEvmMimoMacNameStrings.FreqRespListArray + i.ToString()].Value = missValueArrayFr[i];
                m_Variables[WlanEvmMimoMacNameStrings.EqualizationImpulseResponseVectorArray + i.ToString()].Value = missValueArrayEI[i];
            }

            float[][] missValueArray = new float[8][];
            for (int i = 0; i < missValueArray.Length; ++i)
            {
                missValueArray[i] = new float[] { INVALID_RESULT_FVALUE };
            }
            for (int i = 0; i < 8; ++i)
            {
                m_Variables[WlanEvmMimoMacNameStrings.SpectralFlatnessListArray + i.ToString()].Value = missValueArray[i];
            }

            // Ofdm11nStatePos and _ofdmErrVectV are cleared; TransferBebopResults assigns both
            // again on the next successful segment 1 run.
            Ofdm11nStatePos = null;

            // for vsa generation
            _ofdmErrVectV = null;
            // The buffers keep their objects but drop to zero length, so the OfdmEvm properties
            // still return 8, or 4 for segment 2, non-null empty buffers.
            for (int i = 0; i < 8; ++i)
            {
                _evmVsCarrierDataVrStrm[i].Resize(0);
                _evmVsSymbolDataVrStrm[i].Resize(0);
                _evmMeasuredDataVStrm[i].Resize(0);
            }
            for (int i = 0; i < 8; ++i)
            {
                _evmVsSymbolDataVrChan[i].Resize(0);
            }


            // Segment 2 lists are reset in the same call, so a failure in either segment
            // invalidates both segments.
            results = new float[WlanEvmMimoBebopHandler._streamResultNames.Length * 4];
            for (int i = 0; i < results.Length; ++i)
            {
                results[i] = INVALID_RESULT_FVALUE;
            }
            this.m_Variables[WlanEvmMimoMacNameStrings.StreamResultSeg2List].Value = results;

            results = new float[WlanEvmMimoBebopHandler._channelResultNames.Length * 4];
            for (int i = 0; i < results.Length; ++i)
            {
                results[i] = INVALID_RESULT_FVALUE;
            }
            this.m_Variables[WlanEvmMimoMacNameStrings.ChannelResultSeg2List].Value = results;


            // chan matrix
            results = new float[32];
            for (int i = 0; i < 32; ++i)
            {
                results[i] = INVALID_RESULT_FVALUE;
            }
            this.m_Variables[WlanEvmMimoMacNameStrings.ChanMatrixSeg2List].Value = results;


            missValueArrayFr = new float[SEG2_CHANNEL_STREAM_NUMBER_MAX][];
            missValueArrayEI = new float[SEG2_CHANNEL_STREAM_NUMBER_MAX][];
            for (int i = 0; i < missValueArrayFr.Length; ++i)
            {
                missValueArrayFr[i] = new float[] { INVALID_RESULT_FVALUE };
                missValueArrayEI[i] = new float[] { INVALID_RESULT_FVALUE };
            }
            for (int i = 0; i < SEG2_CHANNEL_STREAM_NUMBER_MAX; ++i)
            {
                m_Variables[WlanEvmMimoMacNameStrings.FreqRespSeg2ListArray + i.ToString()].Value = missValueArrayFr[i];
                m_Variables[WlanEvmMimoMacNameStrings.EqualizationImpulseResponseSeg2VectorArray + i.ToString()].Value = missValueArrayEI[i];
            }

            missValueArray = new float[4][];
            for (int i = 0; i < missValueArray.Length; ++i)
            {
                missValueArray[i] = new float[] { INVALID_RESULT_FVALUE };
            }
            for (int i = 0; i < 4; ++i)
            {
                m_Variables[WlanEvmMimoMacNameStrings.SpectralFlatnessSeg2ListArray + i.ToString()].Value = missValueArray[i];
            }

            // for vsa generation
            for (int i = 0; i < 4; ++i)
            {
                _evmVsCarrierDataVrStrmSeg2[i].Resize(0);
                _evmVsSymbolDataVrStrmSeg2[i].Resize(0);
                _evmMeasuredDataVStrmSeg2[i].Resize(0);
            }
            for (int i = 0; i < 4; ++i)
            {
                _evmVsSymbolDataVrChanSeg2[i].Resize(0);
            }
        }
        #endregion

        /// <summary>
        /// Supplies the MIMO engine handler, whose static result-name tables also size the lists in
        /// SetInvalidResults.
        /// </summary>
        protected override WlanModAccuracyBebopHandler CreateConcreteBebopHandler()
        {
            return new WlanEvmMimoBebopHandler(BebopServer);
        }

        protected override void TransferBebopResults()
        {
            // Copies segment 1 results from m_bebop after the base transfer; nothing is copied
            // after an abort. When OFDMSubcarrierSel is 1 and m_errorId is 3100, every result is
            // made invalid instead.
            if (m_Aborted)
            {
                return;
            }
            base.TransferBebopResults();

            if (OFDMSubcarrierSel == 1 && m_errorId == 3100)
            {
                SetInvalidResults();
            }
            else
            {
                // The lists are taken whole from m_bebop under its own variable names, which do
                // not always match the m_Variables keys.
                m_Variables[WlanEvmMimoMacNameStrings.Ofdm11acStreamsOut].Value = (int)m_bebop.Variables["ofdm11acStreamsOut"].Value;
                m_Variables[WlanEvmMimoMacNameStrings.StreamResultList].Value = (float[])m_bebop.Variables["StreamResultList"].Value;
                m_Variables[WlanEvmMimoMacNameStrings.ChannelResultList].Value = (float[])m_bebop.Variables["ChannelResultList"].Value;
                m_Variables[WlanEvmMimoMacNameStrings.ChanMatrixList].Value = (float[])m_bebop.Variables["ChanMatrixList"].Value;

                // FlatnessPassFail starts true and is ANDed with each stream's result, so one
                // failing stream fails the measurement. Slots are reset first, so streams beyond
                // StreamNumber report an invalid margin and a pass.
                FlatnessPassFail = true;
                // get spectrum flatness
                for (int i = 0; i < 8; ++i)
                {
                    _flatnessWorstMarginStrm[i] = INVALID_RESULT_VALUE;
                    _flatnessWorstMarginIndexStrm[i] = INVALID_RESULT_INTVALUE;
                    _flatnessPassFailStrm[i] = true;
                }
                // Copies ChannelStreamNumber responses, e.g. 4 for MT2x2. m_bebop names them
                // FreqRespListArrayN, while the local keys carry the Mimo prefix.
                for (int i = 0; i < ChannelStreamNumber; ++i)
                {
                    float[] resp = (float[])m_bebop.Variables["FreqRespListArray" + i.ToString()].Value;
                    m_Variables[WlanEvmMimoMacNameStrings.FreqRespListArray + i.ToString()].Value = resp;
                    m_Variables[WlanEvmMimoMacNameStrings.EqualizationImpulseResponseVectorArray + i.ToString()].Value
                        = (float[])m_bebop.Variables["EqualizationImpulseResponseVectorArray" + i.ToString()].Value;
                }
                for (int i = 0; i < StreamNumber; i++)
                {
                    // Flatness uses only the responses at i * (StreamNumber + 1), the diagonal of
                    // a square StreamNumber layout: indices 0 and 3 for MT2x2, and 0, 5, 10 and 15
                    // for MT4x4. The stream index i picks the output slot.
                    int indexInEqFreqResp = i * (StreamNumber + 1);
                    float[] r = (float[])m_bebop.Variables["FreqRespListArray" + indexInEqFreqResp.ToString()].Value;
                    FlatnessPassFail &= CalculateSpecFlatnessFrmFreqResp(r, i);
                }

                // State positions and the interval length fofdmMeasIntOut come from m_bebop; the
                // length bounds every EVM trace built below.
                Ofdm11nStatePos = (ArraySegmentEx<float>)m_bebop.Variables["fofdmStatePosV"].Value;
                m_acturalResultLen = (int)m_bebop.Variables["fofdmMeasIntOut"].Value;
                for (int i = 0; i < StreamNumber; i++) // only data_v(:, 1:N1STS) are demod streams
                {
                    // The measured-data buffer is resized only when its length changes, then
                    // resultLen values are copied from offset 0.
                    int resultLen = ((ArraySegmentEx<float>)m_bebop.Variables["EvmMeasuredDataVStrmArray" + i.ToString()].Value).Length;
                    if (OfdmEvmMeasuredDataVStrm[i].Length != resultLen)
                    {
                        OfdmEvmMeasuredDataVStrm[i].Resize(resultLen);
                    }
                    OfdmEvmMeasuredDataVStrm[i].CopyFrom((ArraySegmentEx<float>)m_bebop.Variables["EvmMeasuredDataVStrmArray" + i.ToString()].Value, 0, 0, resultLen);
                    // Each stream's error vector yields an EVM-versus-carrier trace and an
                    // EVM-versus-symbol trace; 11ax radio standards use the dedicated symbol
                    // routine.
                    _ofdmErrVectV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMErrorVectorStrmArray" + i.ToString()].Value;
                    GenerateEvmCarrierVector(OfdmEvmErrorVsCarrierVStrm[i], _ofdmErrVectV, m_acturalResultLen);
                    if (WlanEvmMac.Is11ax(RadioStd))
                    {
                        GenerateEvmSymbolVectorFor11ax(OfdmEvmErrorVsSymbolVStrm[i], _ofdmErrVectV, m_acturalResultLen);
                    }
                    else
                    {
                        GenerateEvmSymbolVector(OfdmEvmErrorVsSymbolVStrm[i], _ofdmErrVectV, m_acturalResultLen);
                    }
                }
                for (int i = 0; i < ChannelNumber; i++)
                {
                    // Channel error vectors yield only EVM-versus-symbol traces, one per channel,
                    // with the same 11ax split.
                    _ofdmErrVectV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMErrorVectorChanArray" + i.ToString()].Value;
                    if (WlanEvmMac.Is11ax(RadioStd))
                    {
                        GenerateEvmSymbolVectorFor11ax(OfdmEvmErrorVsSymbolVChan[i], _ofdmErrVectV, m_acturalResultLen);
                    }
                    else
                    {
                        GenerateEvmSymbolVector(OfdmEvmErrorVsSymbolVChan[i], _ofdmErrVectV, m_acturalResultLen);
                    }
                }
                //Denormalize
                if (!OFDMIQNormalize)
                {
                    // With IQ normalisation off, measured data is scaled back by fofdmNormFactor,
                    // e.g. 0.5 with a factor of 2.0 becomes 1.0; only the first StreamNumber
                    // buffers are touched.
                    double iofdmNormFactor = (double)(m_bebop.Variables["fofdmNormFactor"].Value);
                    for (int i = 0; i < StreamNumber; i++)
                    {
                        if (OfdmEvmMeasuredDataVStrm[i] != null)
                        {
                            for (int j = 0; j < OfdmEvmMeasuredDataVStrm[i].Length; j++)
                            {
                                OfdmEvmMeasuredDataVStrm[i][j] = (float)(OfdmEvmMeasuredDataVStrm[i][j] * iofdmNormFactor);
                            }
                        }
                    }
                }

                //Special: HE_SU_SIG_B_SYMB_CHN
                int index = 14;
                // Adds _specialDelay to the block of StreamNumber channel results starting at 14 *
                // StreamNumber, e.g. entries 28 and 29 for MT2x2. Entries equal to
                // INVALID_RESULT_FVALUE keep that value, so the sentinel is never shifted.
                for (int i = index * StreamNumber; i < (index + 1) * StreamNumber; i++)
                {
                    if (ChannelResultList[i] != INVALID_RESULT_FVALUE)
                    {
                        ChannelResultList[i] += (float)_specialDelay;
                    }
                    else
                    {
                        ChannelResultList[i] = INVALID_RESULT_FVALUE;
                    }
                }
            }
        }

        private void TransferSegment2BebopResults()
        {
            // Transfer for the segment 2 pass. It reads the same m_bebop variable names, which now
            // hold segment 2 values, and writes the Seg2 keys and buffers. Unlike segment 1 it
            // calls no base transfer and stores no state positions. FlatnessPassFail restarts at
            // true here, so after a two-segment run it reflects the segment 2 streams.
            if (m_Aborted)
            {
                return;
            }
            if (OFDMSubcarrierSel == 1 && m_errorId == 3100)
            {
                SetInvalidResults();
            }
            else
            {
                m_Variables[WlanEvmMimoMacNameStrings.StreamResultSeg2List].Value = (float[])m_bebop.Variables["StreamResultList"].Value;
                m_Variables[WlanEvmMimoMacNameStrings.ChannelResultSeg2List].Value = (float[])m_bebop.Variables["ChannelResultList"].Value;
                m_Variables[WlanEvmMimoMacNameStrings.ChanMatrixSeg2List].Value = (float[])m_bebop.Variables["ChanMatrixList"].Value;

                FlatnessPassFail = true;
                // get spectrum flatness
                for (int i = 0; i < 4; ++i)
                {
                    _flatnessWorstMarginStrmSeg2[i] = INVALID_RESULT_VALUE;
                    _flatnessWorstMarginIndexStrmSeg2[i] = INVALID_RESULT_INTVALUE;
                    _flatnessPassFailStrmSeg2[i] = true;
                }
                // Response keys for segment 2 are indexed from 0 up to ChannelStreamNumber, e.g. 0
                // to 15 for MT4x4.
                for (int i = 0; i < ChannelStreamNumber; ++i)
                {
                    float[] resp = (float[])m_bebop.Variables["FreqRespListArray" + i.ToString()].Value;
                    m_Variables[WlanEvmMimoMacNameStrings.FreqRespSeg2ListArray + i.ToString()].Value = resp;
                    m_Variables[WlanEvmMimoMacNameStrings.EqualizationImpulseResponseSeg2VectorArray + i.ToString()].Value
                        = (float[])m_bebop.Variables["EqualizationImpulseResponseVectorArray" + i.ToString()].Value;
                }
                for (int i = 0; i < StreamNumber; i++)
                {
                    int indexInEqFreqResp = i * (StreamNumber + 1);
                    float[] r = (float[])m_bebop.Variables["FreqRespListArray" + indexInEqFreqResp.ToString()].Value;
                    // Passing SEGM2 sends the flatness trace, limits, margin and pass flag to the
                    // Seg2 keys and arrays.
                    FlatnessPassFail &= CalculateSpecFlatnessFrmFreqResp(r, i, WlanEvmMac.SegmentType.SEGM2);
                }

                // Segment 2 keeps its own interval length, so segment 1 traces built with
                // m_acturalResultLen are unaffected.
                m_acturalResultLenSeg2 = (int)m_bebop.Variables["fofdmMeasIntOut"].Value;
                for (int i = 0; i < StreamNumber; i++) // only data_v(:, 1:N1STS) are demod streams
                {
                    int resultLen = ((ArraySegmentEx<float>)m_bebop.Variables["EvmMeasuredDataVStrmArray" + i.ToString()].Value).Length;
                    if (OfdmEvmMeasuredDataVStrmSeg2[i].Length != resultLen)
                    {
                        OfdmEvmMeasuredDataVStrmSeg2[i].Resize(resultLen);
                    }
                    OfdmEvmMeasuredDataVStrmSeg2[i].CopyFrom((ArraySegmentEx<float>)m_bebop.Variables["EvmMeasuredDataVStrmArray" + i.ToString()].Value, 0, 0, resultLen);
                    _ofdmErrVectV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMErrorVectorStrmArray" + i.ToString()].Value;
                    GenerateEvmCarrierVector(OfdmEvmErrorVsCarrierVStrmSeg2[i], _ofdmErrVectV, m_acturalResultLenSeg2);
                    if (WlanEvmMac.Is11ax(RadioStd))
                    {
                        GenerateEvmSymbolVectorFor11ax(OfdmEvmErrorVsSymbolVStrmSeg2[i], _ofdmErrVectV, m_acturalResultLenSeg2);
                    }
                    else
                    {
                        GenerateEvmSymbolVector(OfdmEvmErrorVsSymbolVStrmSeg2[i], _ofdmErrVectV, m_acturalResultLenSeg2);
                    }
                }
                for (int i = 0; i < ChannelNumber; i++)
                {
                    _ofdmErrVectV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMErrorVectorChanArray" + i.ToString()].Value;
                    if (WlanEvmMac.Is11ax(RadioStd))
                    {
                        GenerateEvmSymbolVectorFor11ax(OfdmEvmErrorVsSymbolVChanSeg2[i], _ofdmErrVectV, m_acturalResultLenSeg2);
                    }
                    else
                    {
                        GenerateEvmSymbolVector(OfdmEvmErrorVsSymbolVChanSeg2[i], _ofdmErrVectV, m_acturalResultLenSeg2);
                    }
                }
                //Denormalize
                if (!OFDMIQNormalize)
                {
                    // The same denormalisation as segment 1, using the factor m_bebop returned for
                    // this pass.
                    double iofdmNormFactor = (double)(m_bebop.Variables["fofdmNormFactor"].Value);
                    for (int i = 0; i < StreamNumber; i++)
                    {
                        if (OfdmEvmMeasuredDataVStrmSeg2[i] != null)
                        {
                            for (int j = 0; j < OfdmEvmMeasuredDataVStrmSeg2[i].Length; j++)
                            {
                                OfdmEvmMeasuredDataVStrmSeg2[i][j] = (float)(OfdmEvmMeasuredDataVStrmSeg2[i][j] * iofdmNormFactor);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets every non-null buffer in the array to zero length; a null array or a null entry is
        /// skipped, so it is harmless before ConstructVariables has filled the fields.
        /// </summary>
        private void ReleaseArraySegmentExArray(ArraySegmentEx<float>[] asea)
        {
            if (asea != null)
            {
                foreach (var i in asea)
                {
                    if (i != null)
                    {
                        i.Resize(0);
                    }
                }
            }
        }

        /// <summary>
        /// Pins the raw IQ storage with a GCHandle that ReleaseResources frees, so the two calls
        /// must come in pairs; GCHandle.Free on a handle that was never allocated throws. It then
        /// empties the IQ, error-vector and trace buffers of both segments before PrepareVectors
        /// runs.
        /// </summary>
        public override void PrepareResources()
        {
            // for NumberToString usage
            this._gch = System.Runtime.InteropServices.GCHandle.Alloc(m_iqRawDataVr.StdArray,
                                                                 System.Runtime.InteropServices.GCHandleType.Pinned);

            if (m_iqRawDataVr != null)
                m_iqRawDataVr.Resize(0);
            if (_ofdmErrVectV != null)
                this._ofdmErrVectV.Resize(0);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrStrm);
            ReleaseArraySegmentExArray(_evmVsCarrierDataVrStrm);
            ReleaseArraySegmentExArray(_evmMeasuredDataVStrm);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrChan);

            if (m_iqRawDataSeg2Vr != null)
                m_iqRawDataSeg2Vr.Resize(0);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrStrmSeg2);
            ReleaseArraySegmentExArray(_evmVsCarrierDataVrStrmSeg2);
            ReleaseArraySegmentExArray(_evmMeasuredDataVStrmSeg2);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrChanSeg2);

            PrepareVectors();
        }

        /// <summary>
        /// Frees the pinned handle, empties the same buffers PrepareResources emptied, resets
        /// traces and scalar results, and drops the modulation scalar table.
        /// </summary>
        public override void ReleaseResources()
        {
            this._gch.Free();
            if (m_iqRawDataVr != null)
                m_iqRawDataVr.Resize(0);
            if (_ofdmErrVectV != null)
                this._ofdmErrVectV.Resize(0);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrStrm);
            ReleaseArraySegmentExArray(_evmVsCarrierDataVrStrm);
            ReleaseArraySegmentExArray(_evmMeasuredDataVStrm);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrChan);

            if (m_iqRawDataSeg2Vr != null)
                m_iqRawDataSeg2Vr.Resize(0);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrStrmSeg2);
            ReleaseArraySegmentExArray(_evmVsCarrierDataVrStrmSeg2);
            ReleaseArraySegmentExArray(_evmMeasuredDataVStrmSeg2);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrChanSeg2);

            ResetTracesAndScalarResults();

            ModScalerReslutsTable = null;
        }

        /// <summary>
        /// Runs the base demodulation only while remote acquisitions are in sync. It keeps the
        /// results when the engine succeeded and either invalid bursts are not ignored or the burst
        /// is valid. Otherwise every result is made invalid, and the burst count is cleared unless
        /// invalid bursts are ignored. When out of sync or after a failure, the segment 1 buffers
        /// are then emptied.
        /// </summary>
        protected override void ExecuteDemodMeasurement()
        {
            if (m_Aborted)
            {
                return;
            }
            if (AcqBufferBase.RemoteInSync)
            {
                base.ExecuteDemodMeasurement();
                if (m_bebopSuccess && (!IgnoreInvalidBurst || !m_isBurstInvalid))
                {
                    return;
                }
                if (!IgnoreInvalidBurst)
                {
                    m_burstNumberInOneAcq = 0;
                }
                SetInvalidResults();
            }
            // _ofdmErrVectV may already be null here, because SetInvalidResults clears it.
            if (_ofdmErrVectV != null)
                this._ofdmErrVectV.Resize(0);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrStrm);
            ReleaseArraySegmentExArray(_evmVsCarrierDataVrStrm);
            ReleaseArraySegmentExArray(_evmMeasuredDataVStrm);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrChan);
        }

        private void ExecuteSegment2DemodMeasurement()
        {
            // Second engine pass, called from RunBebop after InputData has been switched to
            // m_iqRawDataSeg2Vr. It resends the parameters, asks for all results rather than
            // scalars only, and transfers Seg2 results only after CheckError reports success.
            if (m_Aborted)
            {
                return;
            }
            if (AcqBufferBase.RemoteInSync)
            {
                TransferParameterVariablesToBebop();
                m_bebop.Variables["ScalerReslutsOnly"].Value = false; // get all results
                m_bebop.Execute();

                CheckError();
                if (this.m_bebopSuccess)
                {
                    // The multi-burst count is read before the results transfer, as in the segment
                    // 1 flow.
                    GetMultiBurstNumber();
                    TransferSegment2BebopResults();
                }

                if (m_bebopSuccess)
                {
                    return;
                }
                // On failure the segment 2 burst count is cleared, and SetInvalidResults
                // invalidates both segments.
                m_burstNumberInOnAcqSegm2 = 0;
                SetInvalidResults();
            }
            // Reached only when out of sync or after a failure; a successful pass returns above
            // with its buffers intact.
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrStrmSeg2);
            ReleaseArraySegmentExArray(_evmVsCarrierDataVrStrmSeg2);
            ReleaseArraySegmentExArray(_evmMeasuredDataVStrmSeg2);
            ReleaseArraySegmentExArray(_evmVsSymbolDataVrChanSeg2);
        }

        /// <summary>
        /// Resets the burst counters of both segments together.
        /// </summary>
        protected override void ClearMultiBurstNumber()
        {
            m_burstNumberInOneAcq = 0;
            m_burstNumberInOnAcqSegm2 = 0;
        }

        /// <summary>
        /// Gives each buffer fixed storage and then sets its length to zero, so every trace starts
        /// empty. Raw IQ gets 4 * m_maxIQPoints floats in each segment; segment 1 has 8 trace
        /// buffers of each kind and segment 2 has 4.
        /// </summary>
        protected override void DoOnAllocateArraySegments()
        {
            // iq data
            ArraySegmentEx<float> tmpArraySegEx1 = AllocSegment<float>(m_iqRawDataVr, 4 * m_maxIQPoints);
            tmpArraySegEx1.Resize(0);
            // flatness
            ArraySegmentEx<float> tmpArraySegEx2 = AllocSegment<float>(m_specFlatnessVr, 2048);
            tmpArraySegEx2.Resize(0);

            ArraySegmentEx<float> tmpArraySegEx4 = AllocSegment<float>(m_flatnessLevelVr, 2048);
            tmpArraySegEx4.Resize(0);

            ArraySegmentEx<float> tmpArraySegEx5 = AllocSegment<float>(m_flatnessLevelDBVr, 2048);
            tmpArraySegEx5.Resize(0);

            ArraySegmentEx<float> tmpArraySegEx6 = AllocSegment<float>(m_flatnessAveragedTrace, 4096);
            tmpArraySegEx6.Resize(0);

            ArraySegmentEx<float> tmpArraySegEx7 = AllocSegment<float>(m_flatnessUpperLimit, 2048);
            tmpArraySegEx7.Resize(0);

            ArraySegmentEx<float> tmpArraySegEx8 = AllocSegment<float>(m_flatnessLowerLimit, 2048);
            tmpArraySegEx8.Resize(0);

            // for vsa generation, memory allocation
            for (int i = 0; i < 8; ++i)
            {
                // The three per-stream kinds are allocated together in each iteration, so stream i
                // has a carrier, a symbol and a measured-data buffer.
                ArraySegmentEx<float> tmpArraySegEx9 = AllocSegment<float>(_evmVsCarrierDataVrStrm[i], 2048);
                tmpArraySegEx9.Resize(0);
                ArraySegmentEx<float> tmpArraySegEx10 = AllocSegment<float>(_evmVsSymbolDataVrStrm[i], 21848);
                tmpArraySegEx10.Resize(0);
                ArraySegmentEx<float> tmpArraySegEx11 = AllocSegment<float>(_evmMeasuredDataVStrm[i], 2505000);
                tmpArraySegEx11.Resize(0);
            }
            for (int i = 0; i < 8; ++i)
            {
                ArraySegmentEx<float> tmpArraySegEx12 = AllocSegment<float>(_evmVsSymbolDataVrChan[i], 21848);
                tmpArraySegEx12.Resize(0);
            }

            // iq data segment 2
            ArraySegmentEx<float> tmpArraySegEx3 = AllocSegment<float>(m_iqRawDataSeg2Vr, 4 * m_maxIQPoints);
            tmpArraySegEx3.Resize(0);
            // for vsa generation, memory allocation
            for (int i = 0; i < 4; ++i)
            {
                ArraySegmentEx<float> tmpArraySegEx13 = AllocSegment<float>(_evmVsCarrierDataVrStrmSeg2[i], 2048);
                tmpArraySegEx13.Resize(0);
                ArraySegmentEx<float> tmpArraySegEx14 = AllocSegment<float>(_evmVsSymbolDataVrStrmSeg2[i], 21848);
                tmpArraySegEx14.Resize(0);
                ArraySegmentEx<float> tmpArraySegEx15 = AllocSegment<float>(_evmMeasuredDataVStrmSeg2[i], 2505000);
                tmpArraySegEx15.Resize(0);
            }
            for (int i = 0; i < 4; ++i)
            {
                ArraySegmentEx<float> tmpArraySegEx16 = AllocSegment<float>(_evmVsSymbolDataVrChanSeg2[i], 21848);
                tmpArraySegEx16.Resize(0);
            }
        }

        protected override bool GetPhysicsResults()
        {
            // Builds the channel-ordered IQ buffer. Channel k, counted from 1, is placed at float
            // offset (k - 1) * m_acquisitionPoints; channel 1 comes from local DataFloat and the
            // others from the remote instrument mapped to that channel number. Returns true only
            // after the data passed both checks and was copied. An abort, missing data, an
            // oversize capture or lost remote sync returns false, and lost sync also empties the
            // IQ buffer.
            if (m_Aborted) 
            { 
                return false; 
            }
            if (AcqBufferBase.RemoteInSync)
            {
                //  no need to normalize
                m_acquisitionPoints = 2 * m_IQAcqHandler.ActualAcquisitionPoints;
                if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
                {
                    MessageLogger.Instance.Publish("wlanMimoEVM.GetPhysicsResults: Couldn't IQ captured correctly.", System.Diagnostics.EventLogEntryType.Warning);
                }
                else if (m_IQAcqHandler.ActualAcquisitionPoints > Math.Ceiling(WlanEvmMimoMac.MAX_ACQUISITION_POINTS_MIMO / (double)ChannelNumber))
                {
                    // Reached when ActualAcquisitionPoints exceeds
                    // ceil(MAX_ACQUISITION_POINTS_MIMO / ChannelNumber); for MT3x3 that limit is
                    // 2666670 samples. Nothing is copied, and the method returns false.
                    MessageLogger.Instance.Publish("wlanMimoEVM.GetPhysicsResults: Captured length exceeds the limit(8MSa)", System.Diagnostics.EventLogEntryType.Warning);
                }
                else
                {
                    // Single-segment path: one buffer holds ChannelNumber blocks and is resized
                    // only when its length differs, e.g. MT4x4 with 2000 floats per channel needs
                    // 8000 floats.
                    if (!WlanEvmMac.IsTwo80(RadioStd))
                    {
                        if (m_iqRawDataVr.Length != m_acquisitionPoints * ChannelNumber)
                        {
                            m_iqRawDataVr.Resize(m_acquisitionPoints * ChannelNumber);
                        }
                        // Channel 1 always comes from local data into the first block. The third
                        // CopyFrom argument is the destination offset.
                        m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, m_acquisitionPoints);

                        // With no remote connections, local data also fills the second block,
                        // whatever MimoType is.
                        if (_remoteConnInfoManager.Count < 1)
                        {
                            m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                        }
                        else if (MimoType == WlanMimoType.MT2x2)
                        {
                            // The remote channel is found by its channel number. When it is
                            // missing, a debug assertion fires and local data fills that block
                            // instead, so the buffer stays fully populated.
                            int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(2);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 2 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                        }
                        else if (MimoType == WlanMimoType.MT3x3)
                        {
                            // MT3x3 repeats the lookup for channels 2 and 3, writing at one and
                            // two times m_acquisitionPoints.
                            int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(2);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 2 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(3);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 3 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                        }
                        else if (MimoType == WlanMimoType.MT4x4)
                        {
                            // MT4x4 fills blocks 2 to 4 from channels 2 to 4, each with the same
                            // local fallback.
                            int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(2);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 2 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(3);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 3 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(4);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 4 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                        }
                        else if (MimoType == WlanMimoType.MT6x6)
                        {
                            // MT6x6 continues the pattern through channel 6 at offset 5 *
                            // m_acquisitionPoints.
                            int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(2);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 2 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(3);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 3 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(4);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 4 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(5);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 4 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 5 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 4 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(6);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 5 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 6 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 5 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                        }
                        else if (MimoType == WlanMimoType.MT8x8)
                        {
                            // MT8x8 fills all eight blocks; channel 8 lands at 7 *
                            // m_acquisitionPoints, the last block of a buffer sized 8 *
                            // m_acquisitionPoints.
                            int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(2);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 2 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(3);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 3 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(4);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 4 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(5);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 4 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 5 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 4 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(6);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 5 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 6 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 5 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(7);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 6 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 7 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 6 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(8);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 7 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 8 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 7 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                        }
                        else
                        {
                            // not supported currently
                            AssertUtil.DebugAssert("Not support higher than 8x8 yet");
                        }

                        // Dumps the stitched buffer when enabled: type 0 writes text, type 1
                        // writes binary, and any other value writes nothing.
                        if (_saveVsaData)
                        {
                            if (_saveVsaDataType == 0)
                            {
                                SaveMimoVsaData();
                            }
                            else if (_saveVsaDataType == 1)
                            {
                                SaveMimoBinData();
                            }
                        }
                    }
                    else
                    {
                        // Two-segment path: both buffers get ChannelNumber blocks of
                        // m_acquisitionPoints floats, and the channels are split between them
                        // according to MimoType.
                        if (m_iqRawDataVr.Length != m_acquisitionPoints * ChannelNumber)
                        {
                            m_iqRawDataVr.Resize(m_acquisitionPoints * ChannelNumber);
                        }
                        if (m_iqRawDataSeg2Vr.Length != m_acquisitionPoints * ChannelNumber)
                        {
                            m_iqRawDataSeg2Vr.Resize(m_acquisitionPoints * ChannelNumber);
                        }
                        m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, m_acquisitionPoints);

                        // With no remote connections, only the second block of segment 1 is filled
                        // from local data; segment 2 keeps its earlier contents.
                        if (_remoteConnInfoManager.Count < 1)
                        {
                            m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                        }
                        else if (MimoType == WlanMimoType.MT2x2)
                        {
                            // MT2x2 over two segments: channels 1 and 2 fill segment 1, and
                            // channels 3 and 4 fill blocks 0 and 1 of segment 2, each with the
                            // local fallback.
                            int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(2);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 2 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(3);
                            if (index > -1)
                            {
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 0, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 3 data.");
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(4);
                            if (index > -1)
                            {
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 4 data.");
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                        }
                        else if (MimoType == WlanMimoType.MT1x1)
                        {
                            // MT1x1 over two segments: segment 1 holds local channel 1, and
                            // segment 2 takes remote channel 2 into its only block.
                            int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(2);
                            if (index > -1)
                            {
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 0, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 1 data of segment2.");
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, m_acquisitionPoints);
                            }
                        }
                        else if (MimoType == WlanMimoType.MT4x4)
                        {
                            // MT4x4 over two segments: channels 2 to 4 complete segment 1 before
                            // channels 5 to 8 go to segment 2.
                            int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(2);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 2 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(3);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 3 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(4);
                            if (index > -1)
                            {
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 4 data.");
                                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }


                            // For 4x4 with two segments, channels 5 to 8 fill segment 2 slots 0 to
                            // 3. The local fallback copies write to the same slots.
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(5);
                            if (index > -1)
                            {
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 0, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 5 data.");
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(6);
                            if (index > -1)
                            {
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 6 data.");
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloat, 0, m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(7);
                            if (index > -1)
                            {
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 7 data.");
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 2 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            index = _remoteConnInfoManager.FindRemoteIndexByChanNum(8);
                            if (index > -1)
                            {
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                            else
                            {
                                AssertUtil.DebugAssert("Cannot find channel 8 data.");
                                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 3 * m_acquisitionPoints, m_acquisitionPoints);
                            }
                        }
                        else
                        {
                            // Other types raise a debug assertion; at this point only channel 1
                            // has been copied.
                            AssertUtil.DebugAssert("Current MIMO type is not supported");
                        }

                        if (_saveVsaData)
                        {
                            // Two-segment dumps always use the text format, one file per segment,
                            // whatever _saveVsaDataType holds.
                            SaveMimoVsaData(1);
                            SaveMimoVsaData(2);
                        }
                    }
                    return true;
                }
            }
            else
            {
                // When remote acquisitions are out of sync, the IQ buffer is emptied and the point
                // count is zeroed before false is returned.
                this.m_iqRawDataVr.Resize(0);
                m_acquisitionPoints = 0;
            }
            return false;
        }

        /// <summary>
        /// Feeds the stitched IQ and the MIMO settings to m_bebop and runs segment 1; in
        /// two-segment mode it then swaps in the segment 2 buffer and runs again. Segment 1 results
        /// are transferred inside ExecuteDemodMeasurement before the second pass, because both
        /// passes write the same m_bebop result variables.
        /// </summary>
        protected override void RunBebop()
        {
            if (m_Aborted)
            {
                return;
            }

            // Engine results are reset before any input is set.
            this.InitBebopResults();

            // The sample rate is the reciprocal of the sample interval, e.g. 1e-8 s gives 1e8
            // samples per second; it is also published as the SampleRate variable.
            m_sampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
            m_Variables["SampleRate"].Value = m_sampleRate;

            m_bebop.Variables["NewAcquistion"].Value = m_newAcq;
            m_bebop.Variables["BurstIndex"].Value = m_Variables["BurstIndex"].Value;

            m_bebop.Variables["InputData"].Value = m_iqRawDataVr;
            // AcquisitionPoints is half the float length, the IQ sample count over all channels:
            // two channels of 1000 samples give 4000 floats and 2000 points.
            m_bebop.Variables["AcquisitionPoints"].Value = m_iqRawDataVr.Length / 2;

            // wlanM parameters
            m_bebop.Variables["ChannelNumber"].Value = ChannelNumber;
            m_bebop.Variables["StreamNumber"].Value = StreamNumber;
            m_bebop.Variables["ChannelStreamNumber"].Value = ChannelStreamNumber;
            m_bebop.Variables["fofdmActAntThreshHold"].Value = ActAntThreshHold;
            m_bebop.Variables["MimoEvmMultiBurstDetect"].Value = MimoEvmMultiBurstDetect;
            m_bebop.Variables["MimoEvmMultiBurstFilterShort"].Value = MimoEvmMultiBurstFilterShort;
            // above variables are shared with MimoDemod

            // for execution of each physics acq, not MIMOEVM measurement
            m_bebop.Variables["MimoEvmTriggerDelay"].Value = m_IQAcqHandler.TriggerDelay;
            // AccumulationCount is sent together with the handler's trigger delay for this
            // acquisition.
            m_bebop.Variables["MimoEvmAccumulationCount"].Value = AccumulationCount;

            this.ExecuteDemodMeasurement();

            // Segment 2 reuses the same engine: only the input data and the shared channel and
            // stream counts are replaced before the second pass.
            if (WlanEvmMac.IsTwo80(RadioStd))
            {
                // segment 2 part
                m_bebop.Variables["InputData"].Value = m_iqRawDataSeg2Vr;
                m_bebop.Variables["AcquisitionPoints"].Value = m_iqRawDataSeg2Vr.Length / 2;
                // wlanM parameters
                m_bebop.Variables["ChannelNumber"].Value = ChannelNumber;
                m_bebop.Variables["StreamNumber"].Value = StreamNumber;
                m_bebop.Variables["ChannelStreamNumber"].Value = ChannelStreamNumber;
                // above variables are shared with MimoDemod
                this.ExecuteSegment2DemodMeasurement();
            }
        }

        /// <summary>
        /// After the base parameters, ExternalBurstDetect is on only when multi-burst detection is
        /// on and averaging is active with more than one average; Average State on with Average
        /// Number 1 gives false. The matrix type is passed under its lowercase key.
        /// </summary>
        protected override void TransferParameterVariablesToBebop()
        {
            base.TransferParameterVariablesToBebop();
            bool average = (bool)m_Variables["Average State"].Value && ((int)m_Variables["Average Number"].Value) > 1;
            m_bebop.Variables["ExternalBurstDetect"].Value = MimoEvmMultiBurstDetect && average;
            m_bebop.Variables["ofdm11acMatrixType"].Value = m_Variables["ofdm11acMatrixType"].Value;
        }

        /// <summary>
        /// When the acquisition reports a frequency out of range, the status bits are copied, every
        /// remote handler is aborted, and the completed event fires without signalling AcqDone.
        /// Otherwise the engine thread is woken through AcqDone. Nothing happens after an abort.
        /// </summary>
        protected override void OnAcqDataReady(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                if (m_IQAcqHandler.StatusBits.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
                {
                    m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
                    foreach (RemoteRfAndBbIQAcqHandler remoteHandler in RemoteRfAndBbIQAcqHandler.RemoteRfAndBbIQAcqHandlerList)
                    {
                        // Each remote handler is put into the abort state with its aborted flag
                        // cleared, and then its slave is aborted.
                        remoteHandler.AbortState(true);
                        remoteHandler.AcqAborted = false;
                        remoteHandler.AbortSlave();
                    }
                    SafeInvokeCompletedEvent(this, null);
                    return;
                }
                else
                {
                    m_Thread.SignalEvent("AcqDone"); // signal event to thread
                }
            }
        }

        /// <summary>
        /// Calculate flatness form freq resp.
        /// </summary>
        /// <param name="trace"></param>
        /// <param name="index"></param>
        /// <param name="segNum"></param>
        /// <returns></returns>
        bool CalculateSpecFlatnessFrmFreqResp(float[] trace, int index, WlanEvmMac.SegmentType segNum = WlanEvmMac.SegmentType.SEGM1)
        {
            // Turns one frequency response in dB into a flatness result for stream slot index. It
            // averages the response into m_flatnessAveragedTrace and references it to the mean
            // linear amplitude of segment A. It then finds the extremes in segments A and B, fills
            // the limit traces, and stores margins and pass/fail for the segment chosen by segNum.
            // Returns false when an in-band carrier crosses a limit or the trace length does not
            // fit the radio standard.
            this.m_flatnessAveragedTrace.Resize(trace.Length);
            // Without averaging the trace is copied as is. With averaging, the first pass
            // (AverageCounter 0) copies and later passes blend in logarithmically with the count
            // capped at AverageNumber, so counter 5 with number 3 uses 3.
            if (this.AverageState == false)
            {
                for (int i = 0; i < trace.Length; i++)
                {
                    this.m_flatnessAveragedTrace[i] = trace[i];
                }
            }
            else
            {
                for (int i = 0; i < trace.Length; ++i)
                {
                    if (AverageCounter == 0)
                    {
                        m_flatnessAveragedTrace[i] = trace[i];
                    }
                    else
                    {
                        int maxCount = AverageCounter > AverageNumber ? AverageNumber : AverageCounter;
                        this.m_flatnessAveragedTrace[i] = (float)AveragingRemove.DoAverage(trace[i], this.m_flatnessAveragedTrace[i], maxCount, AveragingMethod.Logarithmic);
                    }
                }
            }

            // WlanEvmMac tables, indexed by the radio info, give the carrier ranges of segments A
            // and B and the compensation that maps carrier numbers to array positions.
            int siso11nbaNameIndex = GetRadioInfo();
            // Max trackers start at INVALID_RESULT_VALUE and min trackers at 999, so the first
            // in-band carrier replaces both.
            MaxInSegA = INVALID_RESULT_VALUE;
            MaxToUpperInSegA = INVALID_RESULT_VALUE;
            MaxIndexInSegA = 0;
            MinInSegA = 999;
            MinToLowerInSegA = INVALID_RESULT_VALUE;
            MinIndexInSegA = 0;

            MaxInSegB = INVALID_RESULT_VALUE;
            MaxToUpperInSegB = INVALID_RESULT_VALUE;
            MaxIndexInSegB = 0;
            MinInSegB = 999;
            MinToLowerInSegB = INVALID_RESULT_VALUE;
            MinIndexInSegB = 0;

            // The trace must have 2 * compensation + 1 points, one per carrier from -compensation
            // to +compensation; a compensation of 28 needs 57 points. Any other length clears the
            // vectors and returns false.
            int CalculateLen = this.m_flatnessAveragedTrace.Length;
            if (CalculateLen != WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex] * 2 + 1)
            {
                ClearVectors();
                return false;
            }

            this.m_flatnessLevelVr.Resize(CalculateLen);
            this.m_flatnessLevelDBVr.Resize(CalculateLen);
            this.m_specFlatnessVr.Resize(CalculateLen);

            // dB values are kept, and each is also converted to linear amplitude with 10^(dB/20),
            // so 6.02 dB gives about 2.0.
            for (int i = 0; i < CalculateLen; i++)
            {
                m_flatnessLevelDBVr[i] = m_flatnessAveragedTrace[i];
                m_flatnessLevelVr[i] = (float)Math.Pow(10, m_flatnessAveragedTrace[i] / 20.0);
            }

            // The reference is the mean linear amplitude over segment A only, converted back to
            // dB. Carriers at 0 dB and 6.02 dB give amplitudes 1 and 2, mean 1.5, so the reference
            // is about 3.52 dB. Range pairs are inclusive start and stop carrier numbers shifted
            // by the compensation.
            double averagePower = 0;
            int n = 0;
            int lenA = WlanEvmMac.SubCarrierInSegmentA[siso11nbaNameIndex].Length;
            for (int i = 0; i < lenA; i = i + 2)
            {
                int tmpStart = WlanEvmMac.SubCarrierInSegmentA[siso11nbaNameIndex][i] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                int tmpStop = WlanEvmMac.SubCarrierInSegmentA[siso11nbaNameIndex][i + 1] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                for (int j = tmpStart; j < tmpStop + 1; j++)
                {
                    averagePower += m_flatnessLevelVr[j];
                    n++;
                }

            }
            double referenceLevelDB = 20.0 * Math.Log10(averagePower / n);
            // This flag becomes false when any in-band value crosses a limit in either segment, and
            // that value is returned and stored per stream.
            bool specFlatnessPassFail = true;
            // use dB unit to get spectral flatness in in-band segment

            for (int i = 0; i < m_specFlatnessVr.Length; i++)
            {
                // Every carrier, in band or not, is expressed relative to the reference; in the
                // example above 0 dB becomes -3.52 dB.
                m_specFlatnessVr[i] = (float)(m_flatnessLevelDBVr[i] - referenceLevelDB);
            }
            // Segment A extremes are tracked with their carrier numbers, array index minus
            // compensation, so index 28 with compensation 28 is reported as carrier 0.
            for (int i = 0; i < lenA; i = i + 2)
            {
                int tmpStart = WlanEvmMac.SubCarrierInSegmentA[siso11nbaNameIndex][i] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                int tmpStop = WlanEvmMac.SubCarrierInSegmentA[siso11nbaNameIndex][i + 1] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                for (int j = tmpStart; j < tmpStop + 1; j++)
                {
                    if ((m_specFlatnessVr[j]) > MaxInSegA)
                    {
                        MaxInSegA = m_specFlatnessVr[j];
                        MaxIndexInSegA = j - WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                    }
                    if ((m_specFlatnessVr[j]) < MinInSegA)
                    {
                        MinInSegA = m_specFlatnessVr[j];
                        MinIndexInSegA = j - WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                    }
                }

            }
            // Crossing either segment A limit fails the stream. The signed distances follow:
            // MaxToUpper is negative and MinToLower is positive while the values stay inside the
            // limits.
            if ((MinInSegA < LowerLimitSegmentA) || (MaxInSegA > UpperLimitSegmentA))
            {
                specFlatnessPassFail = false;
            }
            MaxToUpperInSegA = MaxInSegA - UpperLimitSegmentA;
            MinToLowerInSegA = MinInSegA - LowerLimitSegmentA;

            // Segment B gets the same search over its own ranges, and its failure also clears the
            // pass flag.
            int lenB = WlanEvmMac.SubCarrierInSegmentB[siso11nbaNameIndex].Length;
            for (int i = 0; i < lenB; i = i + 2)
            {
                int tmpStart = WlanEvmMac.SubCarrierInSegmentB[siso11nbaNameIndex][i] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                int tmpStop = WlanEvmMac.SubCarrierInSegmentB[siso11nbaNameIndex][i + 1] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                for (int j = tmpStart; j < tmpStop + 1; j++)
                {
                    if ((m_specFlatnessVr[j]) > MaxInSegB)
                    {
                        MaxInSegB = m_specFlatnessVr[j];
                        MaxIndexInSegB = j - WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                    }
                    if ((m_specFlatnessVr[j]) < MinInSegB)
                    {
                        MinInSegB = m_specFlatnessVr[j];
                        MinIndexInSegB = j - WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                    }
                }
            }
            if ((MinInSegB < LowerLimitSegmentB) || (MaxInSegB > UpperLimitSegmentB))
            {
                specFlatnessPassFail = false;
            }
            MaxToUpperInSegB = MaxInSegB - UpperLimitSegmentB;
            MinToLowerInSegB = MinInSegB - LowerLimitSegmentB;

            // The flatness trace is copied into a new array before storing, so later reuse of
            // m_specFlatnessVr does not change the stored result.
            float[] specFlatness = new float[CalculateLen];
            for (int j = 0; j < CalculateLen; j++)
            {
                specFlatness[j] = m_specFlatnessVr[j];
            }
            if (segNum == WlanEvmMac.SegmentType.SEGM1)
            {
                m_Variables[WlanEvmMimoMacNameStrings.SpectralFlatnessListArray + index.ToString()].Value = specFlatness;
            }
            else
            {
                m_Variables[WlanEvmMimoMacNameStrings.SpectralFlatnessSeg2ListArray + index.ToString()].Value = specFlatness;
            }


            // Limit traces are resized only when the length changes and are then reset: 999 upper
            // and INVALID_RESULT_FVALUE lower outside the segments. Each segment's limits then
            // overwrite its in-band carriers; segment B is written last and wins where ranges
            // overlap.
            if (m_flatnessUpperLimit.Length != CalculateLen)
            {
                m_flatnessUpperLimit.Resize(CalculateLen);
                m_flatnessLowerLimit.Resize(CalculateLen);
            }
            //Initialize limits
            for (int j = 0; j < CalculateLen; j++)
            {
                m_flatnessUpperLimit[j] = 999.0F;
                m_flatnessLowerLimit[j] = INVALID_RESULT_FVALUE;
            }

            for (int i = 0; i < lenA; i = i + 2)
            {
                int tmpStart = WlanEvmMac.SubCarrierInSegmentA[siso11nbaNameIndex][i] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                int tmpStop = WlanEvmMac.SubCarrierInSegmentA[siso11nbaNameIndex][i + 1] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                for (int j = tmpStart; j < tmpStop + 1; j++)
                {
                    m_flatnessUpperLimit[j] = (float)UpperLimitSegmentA;
                    m_flatnessLowerLimit[j] = (float)LowerLimitSegmentA;
                }
            }
            for (int i = 0; i < lenB; i = i + 2)
            {
                int tmpStart = WlanEvmMac.SubCarrierInSegmentB[siso11nbaNameIndex][i] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                int tmpStop = WlanEvmMac.SubCarrierInSegmentB[siso11nbaNameIndex][i + 1] + WlanEvmMac.SubCarrierIndexCompensation[siso11nbaNameIndex];
                for (int j = tmpStart; j < tmpStop + 1; j++)
                {
                    m_flatnessUpperLimit[j] = (float)UpperLimitSegmentB;
                    m_flatnessLowerLimit[j] = (float)LowerLimitSegmentB;
                }
            }

            // Margins are distances inside the limits. maxMarginUp is the smaller gap below an
            // upper limit over A and B, maxMarginLow the smaller gap above a lower limit, and
            // WorstMargin the smaller of the two with its carrier. Example: max 1.5 against upper
            // 2 gives 0.5, and min -3 against lower -4 gives 1, so the worst margin is 0.5 at the
            // max carrier; a negative margin means a limit was crossed.
            double maxMarginUp = 0 - MaxToUpperInSegA;
            double maxMarginLow = MinToLowerInSegA;
            int maxIndexUp = MaxIndexInSegA;
            int maxIndexLow = MinIndexInSegA;
            if (MaxToUpperInSegA < MaxToUpperInSegB)
            {
                maxMarginUp = 0 - MaxToUpperInSegB;
                maxIndexUp = MaxIndexInSegB;
            }
            if (MinToLowerInSegA > MinToLowerInSegB)
            {
                maxMarginLow = MinToLowerInSegB;
                maxIndexLow = MinIndexInSegB;
            }
            if (maxMarginUp < maxMarginLow)
            {
                WorstMargin = maxMarginUp;
                WorstMarginIndex = maxIndexUp;
            }
            else
            {
                WorstMargin = maxMarginLow;
                WorstMarginIndex = maxIndexLow;
            }

            // Limits are copied into fresh arrays and stored with the margin, index and pass flag
            // in slot index of the segment chosen by segNum.
            float[] upperLimitCopy = new float[CalculateLen];
            float[] lowerLimitCopy = new float[CalculateLen];
            for (int j = 0; j < CalculateLen; j++)
            {
                upperLimitCopy[j] = this.m_flatnessUpperLimit[j];
                lowerLimitCopy[j] = this.m_flatnessLowerLimit[j];
            }

            if (segNum == WlanEvmMac.SegmentType.SEGM1)
            {

                m_Variables[WlanEvmMimoMacNameStrings.FlatnessUpperLimitListArray + index.ToString()].Value = upperLimitCopy;
                m_Variables[WlanEvmMimoMacNameStrings.FlatnessLowerLimitListArray + index.ToString()].Value = lowerLimitCopy;
                this._flatnessWorstMarginStrm[index] = WorstMargin;
                this._flatnessWorstMarginIndexStrm[index] = WorstMarginIndex;
                this._flatnessPassFailStrm[index] = specFlatnessPassFail;
            }
            else
            {
                m_Variables[WlanEvmMimoMacNameStrings.FlatnessUpperLimitSeg2ListArray + index.ToString()].Value = upperLimitCopy;
                m_Variables[WlanEvmMimoMacNameStrings.FlatnessLowerLimitSeg2ListArray + index.ToString()].Value = lowerLimitCopy;
                this._flatnessWorstMarginStrmSeg2[index] = WorstMargin;
                this._flatnessWorstMarginIndexStrmSeg2[index] = WorstMarginIndex;
                this._flatnessPassFailStrmSeg2[index] = specFlatnessPassFail;
            }

            return specFlatnessPassFail;
        }

        protected override void SetupParameterForIqAcqHandler()
        {
            // Segment 2 follows FreqencySegment2 in two-segment mode; the base setup runs first so
            // CenterFrequency is already set for the other case.
            base.SetupParameterForIqAcqHandler();

            if (WlanEvmMac.IsTwo80(RadioStd))
            {
                m_IQAcqHandler.Segment2Frequency = FreqencySegment2;
            }
            else
            {
                // align center frequency with segement1
                m_IQAcqHandler.Segment2Frequency = m_IQAcqHandler.CenterFrequency;
            }
        }

        /// <summary>
        /// Post-acquisition sequence: stitch the IQ through GetPhysicsResults, then publish the
        /// acquisition details, mark the data as new and run the engine. If stitching fails, status
        /// bits are still copied and ExitExecutePostAcqProcess(false) ends the pass without running
        /// the engine.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess (acq complete)", "WlanMacName");
            if (m_Aborted)
            {
                return;
            }

            if (!GetPhysicsResults())
            {
                this.CopyAcqStatusBits();
                ExitExecutePostAcqProcess(false);  // absolute necessary
                return;
            }

            ExecutePostAcqProcessExtraJobs();

            // The actual acquisition values are published only after a successful stitch, so a
            // failed pass leaves the previous ones.
            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
            this.CopyAcqStatusBits();

            // RunBebop passes this flag to m_bebop as NewAcquistion.
            m_newAcq = true;
            this.RunBebop();

            ExitExecutePostAcqProcess(true);
        }


        /// <summary>
        /// Marks the burst invalid when the engine failed, when m_bebop's StreamResultList is null
        /// or empty, or when any of its first StreamNumber entries equals INVALID_RESULT_VALUE or
        /// is not below -15. NaN also counts as invalid, because the comparison is false. Entries
        /// -30 and -12 for MT2x2 make the burst invalid.
        /// </summary>
        protected override void checkInvalidBurst()
        {
            m_isBurstInvalid = false;
            float[] trace = (float[])(m_bebop.Variables["StreamResultList"].Value);
            if (trace != null && trace.Length != 0)
            {
                for (int i = 0; i < StreamNumber; ++i)
                {
                    double ev = trace[i];
                    if (!m_bebopSuccess || ev == INVALID_RESULT_VALUE || !(ev < -15))
                    {
                        m_isBurstInvalid = true;
                        break;
                    }
                }
            }
            else
            {
                m_isBurstInvalid = true;
            }
        }

        /// <summary>
        /// Converts two entries of each per-user record in Ofdm11acUserInfoV in place; 11ax records
        /// hold 20 floats and 11ac records 6. Positive values become 10*log10(x)+10 and
        /// 20*log10(x)-40, so 10 gives 20 and 100 gives 0, while zero or negative values become
        /// INVALID_RESULT_FVALUE. Other standards leave the vector unchanged.
        /// </summary>
        protected override void updateUserInfoResults()
        {
            if (WlanEvmMac.Is11ax(RadioStd))
            {
                // 11ax part, 20 points struct
                int resultNumberVectorLen = Ofdm11acUserInfoV.Length / 20;
                // Integer division ignores any partial record at the end of the vector.
                for (int i = 0; i < resultNumberVectorLen; i++)
                {
                    float resultNumber = Ofdm11acUserInfoV[i * 20 + 9];
                    if (resultNumber > 0)
                    {
                        Ofdm11acUserInfoV[i * 20 + 9] = (float)(10 * Math.Log10(resultNumber) + 10);
                    }
                    else
                    {
                        Ofdm11acUserInfoV[i * 20 + 9] = INVALID_RESULT_FVALUE;
                    }

                    resultNumber = Ofdm11acUserInfoV[i * 20 + 10];
                    if (resultNumber > 0)
                    {
                        Ofdm11acUserInfoV[i * 20 + 10] = (float)(20 * Math.Log10(resultNumber) - 40);
                    }
                    else
                    {
                        Ofdm11acUserInfoV[i * 20 + 10] = INVALID_RESULT_FVALUE;
                    }
                }
            }
            else if (WlanEvmMac.Is11ac(RadioStd))
            {
                // 11ac part, 6 points struct
                int resultNumberVectorLen = Ofdm11acUserInfoV.Length / 6;
                // Entries 4 and 5 of each 6-float record get the same conversions as entries 9 and
                // 10 of the 11ax records.
                for (int i = 0; i < resultNumberVectorLen; i++)
                {
                    //FEC, Modulation, MCS, Nsts, groupID, userPosition
                    float resultNumber = Ofdm11acUserInfoV[i * 6 + 4];
                    if (resultNumber > 0)
                    {
                        Ofdm11acUserInfoV[i * 6 + 4] = (float)(10 * Math.Log10(resultNumber) + 10);
                    }
                    else
                    {
                        Ofdm11acUserInfoV[i * 6 + 4] = INVALID_RESULT_FVALUE;
                    }

                    resultNumber = Ofdm11acUserInfoV[i * 6 + 5];
                    if (resultNumber > 0)
                    {
                        Ofdm11acUserInfoV[i * 6 + 5] = (float)(20 * Math.Log10(resultNumber) - 40);
                    }
                    else
                    {
                        Ofdm11acUserInfoV[i * 6 + 5] = INVALID_RESULT_FVALUE;
                    }
                }
            }
        }

        private bool SaveMimoVsaData(int segment = 1, bool recHeader = true)
        {
            System.Diagnostics.Trace.WriteLine("save txt start");
            bool validflag = true;
            bool bSaveSingle = false;
            string configurationName = "";

            ArraySegmentEx<float> iqRawDataVr = this.m_iqRawDataVr;
            string fileSuffix = "MimoVsaData.txt";
            int dataTotalLength;

            // prepare config folder prefix
            try
            {
                // Any failure to read the configuration name leaves an empty prefix instead of
                // stopping the dump.
                IxSAConfiguration ixSAConfiguration = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IxSAConfiguration>();
                IxSAProcessConfiguration ixSAProcessConfiguration = ixSAConfiguration.CurrentProcessConfig;
                configurationName = ixSAProcessConfiguration.ConfigurationName;
            }
            catch (Exception)
            {
                configurationName = "";
            }

            // Segment 2 adds _Seg2_ to the name and switches the source to m_iqRawDataSeg2Vr.
            if (segment == 2)
            {
                configurationName += "_Seg2_";
                iqRawDataVr = m_iqRawDataSeg2Vr;
            }

            // The block layout comes from StreamNumber; a count of 1, or any unlisted count, keeps
            // MT2x2.
            WlanMimoType lMimoType = WlanMimoType.MT2x2;
            if (StreamNumber == 2)
            {
                lMimoType = WlanMimoType.MT2x2;
            }
            else if (StreamNumber == 3)
            {
                lMimoType = WlanMimoType.MT3x3;
            }
            else if (StreamNumber == 4)
            {
                lMimoType = WlanMimoType.MT4x4;
            }
            else if (StreamNumber == 6)
            {
                lMimoType = WlanMimoType.MT6x6;
            }
            else if (StreamNumber == 8)
            {
                lMimoType = WlanMimoType.MT8x8;
            }

            dataTotalLength = iqRawDataVr.Count;
            if (dataTotalLength < 0)
            {
                AssertUtil.DebugAssert("MIMO data length cannot be negative");
                return false;
            }
            if (dataTotalLength % ((int)lMimoType * 2) != 0)
            {
                AssertUtil.DebugAssert("MIMO data cannot be odd number IQ sample");
                return false;
            }

            string filenameExtension = configurationName + fileSuffix;

            string docPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal).ToString();
            string dataFolderPath = System.IO.Path.Combine(docPath, "MimoData");

            if (!System.IO.Directory.Exists(dataFolderPath))
            {
                System.IO.Directory.CreateDirectory(dataFolderPath);
            }

            string saveFileName = System.IO.Path.Combine(dataFolderPath, filenameExtension);

            try
            {
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(saveFileName))
                {
                    // number of header line
                    if (recHeader)
                    {
                        file.WriteLine("InputCenter\t" + m_IQAcqHandler.CenterFrequency.ToString());
                        file.WriteLine("XDelta\t" + m_IQAcqHandler.SampleInterval.ToString("F15"));
                        file.WriteLine(getVsaDatSeparatorY1(lMimoType));
                    }
                    //IQ
                    int strm_len = dataTotalLength / (int)lMimoType;
                    // strm_len is the float count per block: with Count 4000 and an integer value
                    // of 2 it is 2000, and each block prints 1000 lines.
                    for (int i = 0; i < strm_len; i = i + 2)
                    {
                        file.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                    }
                    if (bSaveSingle)
                    {
                        string filenameExtensionSingle = configurationName + "MimoIqDataCh1.txt";
                        string saveFileNameSingle = System.IO.Path.Combine(dataFolderPath, filenameExtensionSingle);
                        // save individual mimo IQ
                        using (System.IO.StreamWriter sfile = new System.IO.StreamWriter(saveFileNameSingle))
                        {
                            for (int i = 0; i < strm_len; i = i + 2)
                            {
                                sfile.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                            }
                        }
                    }

                    // Blocks 2 to 8 follow the same pattern: block k is written while the integer
                    // value of lMimoType is at least k, starting at (k - 1) * strm_len, after its
                    // separator line.
                    if (((int)lMimoType >= 2))
                    {
                        // number of header line
                        if (recHeader)
                        {
                            file.WriteLine(getVsaDatSeparatorY2(lMimoType));
                        }
                        //IQ
                        int strm_start = strm_len * 1;
                        int strm_end = strm_len * 2;
                        for (int i = strm_start; i < strm_end; i = i + 2)
                        {
                            file.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                        }
                        if (bSaveSingle)
                        {
                            string filenameExtensionSingle = configurationName + "MimoIqDataCh2.txt";
                            string saveFileNameSingle = System.IO.Path.Combine(dataFolderPath, filenameExtensionSingle);
                            // save individual mimo IQ
                            using (System.IO.StreamWriter sfile = new System.IO.StreamWriter(saveFileNameSingle))
                            {
                                for (int i = strm_start; i < strm_end; i = i + 2)
                                {
                                    sfile.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                                }
                            }
                        }

                    }

                    if (((int)lMimoType >= 3))
                    {
                        // number of header line
                        if (recHeader)
                        {
                            file.WriteLine(getVsaDatSeparatorY3(lMimoType));
                        }
                        //IQ
                        int strm_start = strm_len * 2;
                        int strm_end = strm_len * 3;
                        for (int i = strm_start; i < strm_end; i = i + 2)
                        {
                            file.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                        }
                        if (bSaveSingle)
                        {
                            string filenameExtensionSingle = configurationName + "MimoIqDataCh3.txt";
                            string saveFileNameSingle = System.IO.Path.Combine(dataFolderPath, filenameExtensionSingle);
                            // save individual mimo IQ
                            using (System.IO.StreamWriter sfile = new System.IO.StreamWriter(saveFileNameSingle))
                            {
                                for (int i = strm_start; i < strm_end; i = i + 2)
                                {
                                    sfile.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                                }
                            }
                        }
                    }

                    if (((int)lMimoType >= 4))
                    {
                        // number of header line
                        if (recHeader)
                        {
                            file.WriteLine(getVsaDatSeparatorY4(lMimoType));
                        }
                        //IQ
                        int strm_start = strm_len * 3;
                        int strm_end = strm_len * 4;
                        for (int i = strm_start; i < strm_end; i = i + 2)
                        {
                            file.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                        }
                        if (bSaveSingle)
                        {
                            string filenameExtensionSingle = configurationName + "MimoIqDataCh4.txt";
                            string saveFileNameSingle = System.IO.Path.Combine(dataFolderPath, filenameExtensionSingle);
                            // save individual mimo IQ
                            using (System.IO.StreamWriter sfile = new System.IO.StreamWriter(saveFileNameSingle))
                            {
                                for (int i = strm_start; i < strm_end; i = i + 2)
                                {
                                    sfile.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                                }
                            }
                        }
                    }

                    if (((int)lMimoType >= 5))
                    {
                        // number of header line
                        if (recHeader)
                        {
                            file.WriteLine(getVsaDatSeparatorY5(lMimoType));
                        }
                        //IQ
                        int strm_start = strm_len * 4;
                        int strm_end = strm_len * 5;
                        for (int i = strm_start; i < strm_end; i = i + 2)
                        {
                            file.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                        }
                        if (bSaveSingle)
                        {
                            string filenameExtensionSingle = configurationName + "MimoIqDataCh5.txt";
                            string saveFileNameSingle = System.IO.Path.Combine(dataFolderPath, filenameExtensionSingle);
                            // save individual mimo IQ
                            using (System.IO.StreamWriter sfile = new System.IO.StreamWriter(saveFileNameSingle))
                            {
                                for (int i = strm_start; i < strm_end; i = i + 2)
                                {
                                    sfile.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                                }
                            }
                        }
                    }

                    if (((int)lMimoType >= 6))
                    {
                        // number of header line
                        if (recHeader)
                        {
                            file.WriteLine(getVsaDatSeparatorY6(lMimoType));
                        }
                        //IQ
                        int strm_start = strm_len * 5;
                        int strm_end = strm_len * 6;
                        for (int i = strm_start; i < strm_end; i = i + 2)
                        {
                            file.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                        }
                        if (bSaveSingle)
                        {
                            string filenameExtensionSingle = configurationName + "MimoIqDataCh6.txt";
                            string saveFileNameSingle = System.IO.Path.Combine(dataFolderPath, filenameExtensionSingle);
                            // save individual mimo IQ
                            using (System.IO.StreamWriter sfile = new System.IO.StreamWriter(saveFileNameSingle))
                            {
                                for (int i = strm_start; i < strm_end; i = i + 2)
                                {
                                    sfile.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                                }
                            }
                        }
                    }

                    if (((int)lMimoType >= 7))
                    {
                        // number of header line
                        if (recHeader)
                        {
                            file.WriteLine(getVsaDatSeparatorY7(lMimoType));
                        }
                        //IQ
                        int strm_start = strm_len * 6;
                        int strm_end = strm_len * 7;
                        for (int i = strm_start; i < strm_end; i = i + 2)
                        {
                            file.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                        }
                        if (bSaveSingle)
                        {
                            string filenameExtensionSingle = configurationName + "MimoIqDataCh7.txt";
                            string saveFileNameSingle = System.IO.Path.Combine(dataFolderPath, filenameExtensionSingle);
                            // save individual mimo IQ
                            using (System.IO.StreamWriter sfile = new System.IO.StreamWriter(saveFileNameSingle))
                            {
                                for (int i = strm_start; i < strm_end; i = i + 2)
                                {
                                    sfile.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                                }
                            }
                        }
                    }
                    if (((int)lMimoType >= 8))
                    {
                        // number of header line
                        if (recHeader)
                        {
                            file.WriteLine(getVsaDatSeparatorY8(lMimoType));
                        }
                        //IQ
                        int strm_start = strm_len * 7;
                        int strm_end = strm_len * 8;
                        for (int i = strm_start; i < strm_end; i = i + 2)
                        {
                            file.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                        }
                        if (bSaveSingle)
                        {
                            string filenameExtensionSingle = configurationName + "MimoIqDataCh8.txt";
                            string saveFileNameSingle = System.IO.Path.Combine(dataFolderPath, filenameExtensionSingle);
                            // save individual mimo IQ
                            using (System.IO.StreamWriter sfile = new System.IO.StreamWriter(saveFileNameSingle))
                            {
                                for (int i = strm_start; i < strm_end; i = i + 2)
                                {
                                    sfile.WriteLine(iqRawDataVr[i] + "\t" + iqRawDataVr[i + 1]);
                                }
                            }
                        }
                    }
                    file.Flush();
                    file.Close();
                }
            }
            catch (Exception e)
            {
                // Exceptions while writing are reported through a debug assertion and make the
                // method return false.
                validflag = false;
                AssertUtil.DebugAssert("Exception caught during dump mimo data", false, e.Message);
            }

            return validflag;
        }

        /// <summary>
        /// Writes the whole selected buffer as raw floats to a new binary file with no header;
        /// BinaryWriter stores each float as 4 little-endian bytes. The name combines the
        /// configuration, the type name, the rounded sample rate and the first unused index, so
        /// index 1 is used when the ..._0.bin file already exists.
        /// </summary>
        private bool SaveMimoBinData(int segment = 1, bool recHeader = false)
        {
            bool validflag = true;
            string configurationName = "";

            ArraySegmentEx<float> iqRawDataVr = this.m_iqRawDataVr;
            int dataTotalLength;

            // prepare config folder prefix
            try
            {
                IxSAConfiguration ixSAConfiguration = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IxSAConfiguration>();
                IxSAProcessConfiguration ixSAProcessConfiguration = ixSAConfiguration.CurrentProcessConfig;
                configurationName = ixSAProcessConfiguration.ConfigurationName;
            }
            catch (Exception)
            {
                configurationName = "";
            }

            if (segment == 2)
            {
                configurationName += "_Seg2_";
                iqRawDataVr = m_iqRawDataSeg2Vr;
            }

            WlanMimoType lMimoType = WlanMimoType.MT2x2;
            if (StreamNumber == 2)
            {
                lMimoType = WlanMimoType.MT2x2;
            }
            else if (StreamNumber == 3)
            {
                lMimoType = WlanMimoType.MT3x3;
            }
            else if (StreamNumber == 4)
            {
                lMimoType = WlanMimoType.MT4x4;
            }
            else if (StreamNumber == 6)
            {
                lMimoType = WlanMimoType.MT6x6;
            }
            else if (StreamNumber == 8)
            {
                lMimoType = WlanMimoType.MT8x8;
            }

            dataTotalLength = iqRawDataVr.Count;
            if (dataTotalLength < 0)
            {
                AssertUtil.DebugAssert("MIMO data length cannot be negative");
                return false;
            }
            if (dataTotalLength % ((int)lMimoType * 2) != 0)
            {
                AssertUtil.DebugAssert("MIMO data cannot be odd number IQ sample");
                return false;
            }

            // Convert.ToInt64 rounds the sample rate to the nearest integer, so an interval of
            // 1e-8 s puts Fs100000000 in the name.
            double Fs = 1.0 / m_IQAcqHandler.SampleInterval;
            long Fs_int = System.Convert.ToInt64(Fs);
            string filenameExtensionAccumulated = configurationName + "_" + lMimoType.ToString() + "_Fs" + Fs_int.ToString() + "_";

            string docPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal).ToString();
            string dataFolderPath = System.IO.Path.Combine(docPath, "MimoData");

            if (!System.IO.Directory.Exists(dataFolderPath))
            {
                System.IO.Directory.CreateDirectory(dataFolderPath);
            }

            string filenameExtension = "";
            string saveFileName = "";
            int index = 0;
            // Probes indices 0, 1, 2 and so on until a free name is found; with 50 or more
            // existing files nothing is written and the method still returns true.
            while (true)
            {
                filenameExtension = filenameExtensionAccumulated + index.ToString() + ".bin";
                saveFileName = dataFolderPath + "\\" + filenameExtension;
                if (!System.IO.File.Exists(saveFileName))
                {
                    break;
                }
                index++;
            }

            if (index < 50)
            {
                try
                {
                    using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(System.IO.File.Open(saveFileName, System.IO.FileMode.Create)))
                    {
                        for (int i = 0; i < dataTotalLength; i = i + 1)
                        {
                            writer.Write(iqRawDataVr[i]);
                        }
                    }
                }
                catch (Exception e)
                {
                    validflag = false;
                    AssertUtil.DebugAssert("Exception caught during dump mimo bin data", false, e.Message);
                }
            }
            System.Diagnostics.Trace.WriteLine("save txt end");
            return validflag;
        }

        /// <summary>
        /// The block 1 separator is Y1_ followed by the channel count of the type; an unlisted type
        /// keeps Y1 and raises a debug assertion.
        /// </summary>
        private string getVsaDatSeparatorY1(WlanMimoType mimoType)
        {
            string outputString = "Y1";
            switch (mimoType)
            {
                case WlanMimoType.MT2x2: outputString = "Y1_2"; break;
                case WlanMimoType.MT3x3: outputString = "Y1_3"; break;
                case WlanMimoType.MT4x4: outputString = "Y1_4"; break;
                case WlanMimoType.MT6x6: outputString = "Y1_6"; break;
                case WlanMimoType.MT8x8: outputString = "Y1_8"; break;
                default: AssertUtil.DebugAssert("Incorrect mimo type for Y1"); break;
            }
            return outputString;
        }
        /// <summary>
        /// Block k separators take the form Yk_N, where N is the type's channel count. A type with
        /// fewer than k channels is unlisted and falls back to Y1 with a debug assertion.
        /// </summary>
        private static string getVsaDatSeparatorY2(WlanMimoType mimoType)
        {
            string outputString = "Y1";
            switch (mimoType)
            {
                case WlanMimoType.MT2x2: outputString = "Y2_2"; break;
                case WlanMimoType.MT3x3: outputString = "Y2_3"; break;
                case WlanMimoType.MT4x4: outputString = "Y2_4"; break;
                case WlanMimoType.MT6x6: outputString = "Y2_6"; break;
                case WlanMimoType.MT8x8: outputString = "Y2_8"; break;
                default: AssertUtil.DebugAssert("Incorrect mimo type for Y2"); break;
            }
            return outputString;
        }
        /// <summary>
        /// Block 3 separator, listed only for types with at least three channels.
        /// </summary>
        private static string getVsaDatSeparatorY3(WlanMimoType mimoType)
        {
            string outputString = "Y1";
            switch (mimoType)
            {
                case WlanMimoType.MT3x3: outputString = "Y3_3"; break;
                case WlanMimoType.MT4x4: outputString = "Y3_4"; break;
                case WlanMimoType.MT6x6: outputString = "Y3_6"; break;
                case WlanMimoType.MT8x8: outputString = "Y3_8"; break;
                default: AssertUtil.DebugAssert("Incorrect mimo type for Y3"); break;
            }
            return outputString;
        }
        /// <summary>
        /// Block 4 separator, listed for MT4x4, MT6x6 and MT8x8.
        /// </summary>
        private static string getVsaDatSeparatorY4(WlanMimoType mimoType)
        {
            string outputString = "Y1";
            switch (mimoType)
            {
                case WlanMimoType.MT4x4: outputString = "Y4_4"; break;
                case WlanMimoType.MT6x6: outputString = "Y4_6"; break;
                case WlanMimoType.MT8x8: outputString = "Y4_8"; break;
                default: AssertUtil.DebugAssert("Incorrect mimo type for Y4"); break;
            }
            return outputString;
        }
        /// <summary>
        /// Blocks 5 and 6 are listed only for MT6x6 and MT8x8.
        /// </summary>
        private static string getVsaDatSeparatorY5(
            WlanMimoType mimoType
            )
        {
            string outputString = "Y1";
            switch (mimoType)
            {
                case WlanMimoType.MT6x6: outputString = "Y5_6"; break;
                case WlanMimoType.MT8x8: outputString = "Y5_8"; break;
                default: AssertUtil.DebugAssert("Incorrect mimo type for Y5"); break;
            }
            return outputString;
        }
        private static string getVsaDatSeparatorY6(
            WlanMimoType mimoType
            )
        {
            string outputString = "Y1";
            switch (mimoType)
            {
                case WlanMimoType.MT6x6: outputString = "Y6_6"; break;
                case WlanMimoType.MT8x8: outputString = "Y6_8"; break;
                default: AssertUtil.DebugAssert("Incorrect mimo type for Y6"); break;
            }
            return outputString;
        }
        /// <summary>
        /// Blocks 7 and 8 exist only for MT8x8.
        /// </summary>
        private static string getVsaDatSeparatorY7(
            WlanMimoType mimoType
            )
        {
            string outputString = "Y1";
            switch (mimoType)
            {
                case WlanMimoType.MT8x8: outputString = "Y7_8"; break;
                default: AssertUtil.DebugAssert("Incorrect mimo type for Y7"); break;
            }
            return outputString;
        }
        private static string getVsaDatSeparatorY8(
            WlanMimoType mimoType
            )
        {
            string outputString = "Y1";
            switch (mimoType)
            {
                case WlanMimoType.MT8x8: outputString = "Y8_8"; break;
                default: AssertUtil.DebugAssert("Incorrect mimo type for Y8"); break;
            }
            return outputString;
        }

        [Category("Measurement Results")]
        public List<ArraySegmentEx<float>> OfdmEvmMeasuredDataVStrm
        {
            get
            {
                List<ArraySegmentEx<float>> results = new List<ArraySegmentEx<float>>();
                for (int i = 0; i < 8; ++i)
                {
                    results.Add(_evmMeasuredDataVStrm[i]);
                }
                return results;
            }
        }

        [Category("Measurement Results")]
        public List<ArraySegmentEx<float>> OfdmEvmErrorVsSymbolVStrm
        {
            get
            {
                List<ArraySegmentEx<float>> results = new List<ArraySegmentEx<float>>();
                for (int i = 0; i < 8; ++i)
                {
                    results.Add(_evmVsSymbolDataVrStrm[i]);
                }
                return results;
            }
        }

        [Category("Measurement Results")]
        public List<ArraySegmentEx<float>> OfdmEvmErrorVsSymbolVChan
        {
            get
            {
                List<ArraySegmentEx<float>> results = new List<ArraySegmentEx<float>>();
                for (int i = 0; i < 8; ++i)
                {
                    results.Add(_evmVsSymbolDataVrChan[i]);
                }
                return results;
            }
        }

        [Category("Measurement Results")]
        public List<ArraySegmentEx<float>> OfdmEvmErrorVsCarrierVStrm
        {
            get
            {
                List<ArraySegmentEx<float>> results = new List<ArraySegmentEx<float>>();
                for (int i = 0; i < 8; ++i)
                {
                    results.Add(_evmVsCarrierDataVrStrm[i]);
                }
                return results;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public float[] StreamResultSeg2List
        {
            get
            {
                return (float[])m_Variables[WlanEvmMimoMacNameStrings.StreamResultSeg2List].Value;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public float[] ChannelResultSeg2List
        {
            get
            {
                return (float[])m_Variables[WlanEvmMimoMacNameStrings.ChannelResultSeg2List].Value;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public float[] ChanMatrixSeg2List
        {
            get
            {
                return (float[])m_Variables[WlanEvmMimoMacNameStrings.ChanMatrixSeg2List].Value;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public List<float[]> FreqRespSeg2ListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < SEG2_CHANNEL_STREAM_NUMBER_MAX; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.FreqRespSeg2ListArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public List<float[]> EqImplSeg2ListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < SEG2_CHANNEL_STREAM_NUMBER_MAX; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.EqualizationImpulseResponseSeg2VectorArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public List<float[]> SpectralFlatnessSeg2ListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < 4; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.SpectralFlatnessSeg2ListArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public List<float[]> FlatnessSeg2UpperLimitListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < 4; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.FlatnessUpperLimitSeg2ListArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public List<float[]> FlatnessSeg2LowerLimitListArray
        {
            get
            {
                List<float[]> results = new List<float[]>();
                for (int i = 0; i < 4; ++i)
                {
                    results.Add((float[])m_Variables[WlanEvmMimoMacNameStrings.FlatnessLowerLimitSeg2ListArray + i.ToString()].Value);
                }
                return results;
            }
        }

        [Category("Mimo WlanEvm Results")]
        public double[] FlatnessWorstMarginStrmSeg2
        {
            get
            {
                return (double[])(m_Variables[WlanEvmMimoMacNameStrings.FlatnessWorstMarginStrmSeg2].Value);
            }
            set { m_Variables[WlanEvmMimoMacNameStrings.FlatnessWorstMarginStrmSeg2].Value = value; }
        }

        [Category("Mimo WlanEvm Results")]
        public int[] FlatnessWorstMarginIndexStrmSeg2
        {
            get
            {
                return (int[])(m_Variables[WlanEvmMimoMacNameStrings.FlatnessWorstMarginIndexStrmSeg2].Value);
            }
            set { m_Variables[WlanEvmMimoMacNameStrings.FlatnessWorstMarginIndexStrmSeg2].Value = value; }
        }

        [Category("Mimo WlanEvm Results")]
        public bool[] FlatnessPassFailStrmSeg2
        {
            get
            {
                return (bool[])(m_Variables[WlanEvmMimoMacNameStrings.FlatnessPassFailStrmSeg2].Value);
            }
            set { m_Variables[WlanEvmMimoMacNameStrings.FlatnessPassFailStrmSeg2].Value = value; }
        }

        [Category("Measurement Results")]
        public List<ArraySegmentEx<float>> OfdmEvmMeasuredDataVStrmSeg2
        {
            get
            {
                List<ArraySegmentEx<float>> results = new List<ArraySegmentEx<float>>();
                for (int i = 0; i < 4; ++i)
                {
                    results.Add(_evmMeasuredDataVStrmSeg2[i]);
                }
                return results;
            }
        }

        [Category("Measurement Results")]
        public List<ArraySegmentEx<float>> OfdmEvmErrorVsSymbolVStrmSeg2
        {
            get
            {
                List<ArraySegmentEx<float>> results = new List<ArraySegmentEx<float>>();
                for (int i = 0; i < 4; ++i)
                {
                    results.Add(_evmVsSymbolDataVrStrmSeg2[i]);
                }
                return results;
            }
        }

        [Category("Measurement Results")]
        public List<ArraySegmentEx<float>> OfdmEvmErrorVsSymbolVChanSeg2
        {
            get
            {
                List<ArraySegmentEx<float>> results = new List<ArraySegmentEx<float>>();
                for (int i = 0; i < 4; ++i)
                {
                    results.Add(_evmVsSymbolDataVrChanSeg2[i]);
                }
                return results;
            }
        }

        [Category("Measurement Results")]
        public List<ArraySegmentEx<float>> OfdmEvmErrorVsCarrierVStrmSeg2
        {
            get
            {
                List<ArraySegmentEx<float>> results = new List<ArraySegmentEx<float>>();
                for (int i = 0; i < 4; ++i)
                {
                    results.Add(_evmVsCarrierDataVrStrmSeg2[i]);
                }
                return results;
            }
        }

        /// <summary>
        /// Keys for m_Variables. Several stored names carry a Mimo prefix, or put Seg2 in a
        /// different place, that the property names lack, so lookups must use these constants.
        /// Ofdm11acMatrixType is the lowercase key that TransferParameterVariablesToBebop also uses
        /// as a literal.
        /// </summary>
        public class WlanEvmMimoMacNameStrings
        {
            public const string MimoType = "MimoType";
            public const string MimoTriggerTimeOut = "MimoTriggerTimeOut";
            public const string MimoWaitLoopCount = "MimoWaitLoopCount";
            public const string Ofdm11acMatrixType = "ofdm11acMatrixType";
            public const string ActAntThreshHold = "ActAntThreshHold";
            public const string MimoEvmMultiBurstDetect = "MimoEvmMultiBurstDetect";
            public const string MimoEvmMultiBurstFilterShort = "MimoEvmMultiBurstFilterShort";

            public const string StreamResultList = "StreamResultList";
            public const string ChannelResultList = "ChannelResultList";
            public const string ChanMatrixList = "ChanMatrixList";
            public const string FreqRespListArray = "MimoFreqRespListArray";
            public const string EqualizationImpulseResponseVectorArray = "EqualizationImpulseResponseVectorArray";
            public const string SpectralFlatnessListArray = "MimoSpectralFlatnessListArray";
            public const string FlatnessUpperLimitListArray = "MimoFlatnessUpperLimitListArray";
            public const string FlatnessLowerLimitListArray = "MimoFlatnessLowerLimitListArray";
            public const string FlatnessWorstMarginStrm = "MimoFlatnessWorstMarginStrm";
            public const string FlatnessWorstMarginIndexStrm = "MimoFlatnessWorstMarginIndexStrm";
            public const string FlatnessPassFailStrm = "MimoFlatnessPassFailStrm";

            public const string Ofdm11acStreamsOut = "Ofdm11acStreamsOut";

            /// <summary>
            /// Segment 2 keys, registered alongside the segment 1 keys in ConstructVariables.
            /// </summary>
            public const string StreamResultSeg2List = "StreamResultSeg2List";
            public const string ChannelResultSeg2List = "ChannelResultSeg2List";
            public const string ChanMatrixSeg2List = "ChanMatrixSeg2List";
            public const string FreqRespSeg2ListArray = "MimoFreqRespSeg2ListArray";
            public const string EqualizationImpulseResponseSeg2VectorArray = "EqualizationImpulseResponseSeg2VectorArray";
            public const string SpectralFlatnessSeg2ListArray = "MimoSpectralFlatnessSeg2ListArray";
            public const string FlatnessUpperLimitSeg2ListArray = "MimoFlatnessSeg2UpperLimitListArray";
            public const string FlatnessLowerLimitSeg2ListArray = "MimoFlatnessSeg2LowerLimitListArray";
            public const string FlatnessWorstMarginStrmSeg2 = "MimoFlatnessWorstMarginStrmSeg2";
            public const string FlatnessWorstMarginIndexStrmSeg2 = "MimoFlatnessWorstMarginIndexStrmSeg2";
            public const string FlatnessPassFailStrmSeg2 = "MimoFlatnessPassFailStrmSeg2";
        }
    }
}
