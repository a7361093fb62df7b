/*
 * Drives a Bebop measurement engine for multi-stream, multi-channel OFDM EVM analysis and turns
 * its raw outputs into display-ready variables. Settings live in the inherited m_Variables table.
 * On each Execute they are diffed into the engine's parameter table, the sampled complex input is
 * handed over, the engine runs, and its outputs are gathered into m_outputData. Those outputs are
 * then unpacked into flat per-stream, per-channel and per-stream-per-channel arrays. Preallocated
 * ArraySegmentEx buffers back the bit-vector and burst-info outputs, and m_aborted, set by
 * AbortTask, lets each stage stop early. The output table must be cleared before it is rebuilt,
 * because its keys are added rather than assigned.
 */
using System;
using System.Diagnostics;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.SA.MAC;
using System.Collections;
using Agilent.Common.MemoryManager;
using System.Windows.Forms;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Keeps engine state between calls: m_outputData and m_parameterData11n are reused across
    /// measurements, while m_inputVector is pointed at fresh input on every Execute.
    /// </summary>
    public class LseqWlanEvmMimoBebopHandler : LseqBebopHandlerBase
    {
        

        #region Const
        /// <summary>
        /// Upper bound on stream × input-channel pairs. ConstructVariables registers exactly this
        /// many FreqRespListArray and EqualizationImpulseResponseVectorArray slots, indices 0 to
        /// 15, so CalculateOutput has slots only for products up to 16, for example 4 streams on 4
        /// channels.
        /// </summary>
        private const int MAX_CHAN_STRM_NUM = 16;
        public const int MAX_SUBFRAME_INFO_LENGTH = 1252500;
        public const int MAX_SYMBOL_LENGTH = 21848;
        public const int MAX_SUBCARRIER_LENGTH = 512;
        public const int MAX_CHIP_LENGTH = 96360;
        public const int MAX_Preamble_LENGTH = 144;
        public const int MAX_Header_LENGTH = 144;
        /// <summary>
        /// Capacities passed to AllocSegment in DoOnAllocateArraySegments. MAX_HISTG_LENGTH sizes
        /// m_ofdm11nHtSigBitV and both m_ofdm11acVhtSig buffers, and MAX_LSTG_LENGTH sizes
        /// m_ofdm11nLSigBitV.
        /// </summary>
        public const int MAX_HISTG_LENGTH = 48;
        public const int MAX_LSTG_LENGTH = 24;
        public const int MAX_BURSTINFO_LENGTH = 100;
        public const int MAX_PreambleFreqErr_LENGTH = 2536;
        /// <summary>
        /// MAX_SUBCARRIER_LENGTH_OFDM is the registered default for ofdm11acFFTLen.
        /// </summary>
        public const int MAX_SUBCARRIER_LENGTH_OFDM = 64;
        public const int MAX_SUBCARRIER_LENGTH_FOFDM = 512; 
        #endregion

        /// <summary>
        /// Raw code from BebopInterface.reportError() after the last run, exposed through
        /// BebopErrorID. It is stored even when the run was then aborted and its results discarded.
        /// </summary>
        private int m_error;
        /// <summary>
        /// Exposes the live engine parameter table, the same instance that ApplyBebopInputs fetches
        /// into and patches. Readers therefore see whatever values were last fetched or sent.
        /// </summary>
        public System.Collections.Hashtable ParameterData11n
        {
            get
            {
                return m_parameterData11n;
            }
        }

        public int BebopErrorID
        {
            get
            {
                return m_error;
            }
        }

        #region Check Bebop output result if it belongs to any category which need 20LogN operation
        /// <summary>
        /// True when resultName appears in _streamChannelResultNamesLog. Both sides are trimmed and
        /// upper-cased, so " fofdmevm" matches "fofdmEVM". CalculateOutput checks this list first,
        /// so a name found in several lists gets the 20·log10 − 40 conversion.
        /// </summary>
        private bool Need20LogValue(string resultName)
        {
            foreach (string s in _streamChannelResultNamesLog)
            {
                if (s.Trim().ToUpper() == resultName.Trim().ToUpper())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same trimmed, case-insensitive match against _streamChannelResultNamesLog20. A match
        /// selects plain 20·log10 with no offset.
        /// </summary>
        private bool Need20LogNoMinusValue(string resultName)
        {
            foreach (string s in _streamChannelResultNamesLog20)
            {
                if (s.Trim().ToUpper() == resultName.Trim().ToUpper())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same match against _streamChannelResultNamesLog10, selecting 10·log10. It is consulted
        /// only when neither 20·log list matched.
        /// </summary>
        private bool Need10LogNoMinusValue(string resultName)
        {
            foreach (string s in _streamChannelResultNamesLog10)
            {
                if (s.Trim().ToUpper() == resultName.Trim().ToUpper())
                    return true;
            }
            return false;
        }

        #endregion 

        #region Driver specific variable
       
        /// <summary>
        /// Buffers the engine writes into. DoOnAllocateArraySegments reserves their capacity, and
        /// ConstructOutputDataEvm binds the four bit buffers and the burst-info buffer as Data of
        /// the output vectors, so the engine fills them in place. Resize(0) keeps the capacity but
        /// resets the logical length between runs.
        /// </summary>
        private ArraySegmentEx<float> m_ofdm11nHtSigBitV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ofdm11acVhtSigABitV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ofdm11acVhtSigBBitV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ofdm11nLSigBitV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ofdm11NSubcarTypeV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ofdm11NBurstInfoV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ofdmPreambleFreqErrV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_burstLocationV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_burstLocationTwo80V = new ArraySegmentEx<float>();

        #endregion

        #region Boolean
        /// <summary>
        /// Starts true. ApplyBebopInputs pushes the parameter table and calls init whenever this
        /// flag or m_parameterChanged is set.
        /// </summary>
        private bool m_isRestarted = true;
        /// <summary>
        /// Records whether any ApplyBebopParameter call in one ApplyBebopInputs pass changed a
        /// value, by OR-ing each result. It is reset to false at the start of every pass.
        /// </summary>
        private bool m_parameterChanged = false;
        #endregion
        #region Bebop Parameter

        /// <summary>
        /// Output table handed to getOutputData. Its keys come from ConstructOutputDataEvm, and
        /// CalculateOutput reads the same keys back after each run.
        /// </summary>
        private Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// Reused input descriptor that SetBebopInputData points at the InputData variable before
        /// each run.
        /// </summary>
        private ManagedVector m_inputVector = new ManagedVector();

        /// <summary>
        /// Parameter table fetched from the engine by getParameterData, patched key by key through
        /// ApplyBebopParameter and sent back by setParameterData.
        /// </summary>
        private Hashtable m_parameterData11n = new Hashtable();
        #endregion


        #region BaseHandler Implementation
        public LseqWlanEvmMimoBebopHandler(IBebopServer bebopServer)
            :base (bebopServer)
        { }

        protected override void ConstructVariables()
        {
            //Put variable into hashtable
            m_Variables.Add("WlanBebopModeName", WlanModAccuracyBebopHandler.ModeName.OFDM);
            // One-element placeholder until a real acquisition is stored. SetBebopInputData reads
            // it together with AcquisitionPoints to describe the complex input.
            m_Variables.Add("InputData", new float[1]);
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("InputDataSegm2", false);
            m_Variables.Add("SkipBurstSearch", false);
            m_Variables.Add("BurstIndex", 0);
            m_Variables.Add("NewAcquistion", false);
            
 
            m_Variables.Add("fofdmDataModSel", WlanModAccuracyBebopHandler.BurstInfoSel.Auto);
            m_Variables.Add("fofdmDataModFmt", WlanModAccuracyBebopHandler.DataModFmt.BPSK);
            m_Variables.Add("fofdmEqTraining", WlanModAccuracyBebopHandler.EqTraininType.CHAN_EST);
            m_Variables.Add("fofdmGuardInt", 0.25f);
            m_Variables.Add("ofdm11acGuardIntervalSel", WlanModAccuracyBebopHandler.BurstInfoSel.Man);
            m_Variables.Add("fofdmResLenMax", 60);
            m_Variables.Add("ofdm11acFFTLen", MAX_SUBCARRIER_LENGTH_OFDM);
            m_Variables.Add("fofdmMeasInt", 60);
            m_Variables.Add("fofdmMeasOffset", 0);
            m_Variables.Add("fofdmMirrorFreq", false);
            m_Variables.Add("fofdmResLenSel", true);
            m_Variables.Add("fofdmResLen", 60);
            m_Variables.Add("fofdmSmpFreq", 40000000.0f);
            m_Variables.Add("fofdmSubcarNum", 2);
            m_Variables.Add("fofdmSubcarSel", WlanModAccuracyBebopHandler.SubCarSelType.ALL);
            m_Variables.Add("fofdmSubcarSpacing", 312500.0f);
            m_Variables.Add("fofdmSymTimeAdj", -3.125);
            m_Variables.Add("fofdmSymTimeAdjSel", 1);
            m_Variables.Add("fofdmTrkAmp", false);
            m_Variables.Add("fofdmTrkPhase", true);
            m_Variables.Add("fofdmTrkTiming", false);
            m_Variables.Add("ofdm11acTrkMIMOType", WlanModAccuracyBebopHandler.PilotTrackMode.PostEQ);
            m_Variables.Add("fofdmUndoEq", false);
            // When true, ApplyBebopInputs sends fofdmResLenSel as 2, whatever fofdmResLenSel
            // holds.
            m_Variables.Add("N_FromSTG", false);
            m_Variables.Add("ofdm11acIQCompen", false);
            m_Variables.Add("fofdmBurstMode", false);
            m_Variables.Add("ofdm11acFreqEstOpt", 1);
            m_Variables.Add("ofdm11acUserSel", 2);
            m_Variables.Add("fofdmStatePosV", new float[0]);

            // These output scalars are overwritten from m_outputData by CalculateOutput after each
            // run; the values here are only the defaults before the first run.
            m_Variables.Add("ofdm11acVHTSIGAStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("ofdm11acVHTSIGBStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("ofdm11acHTSIGstat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("ofdm11acLSIGstat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("ofdm11acStd", WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n20GF);
            m_Variables.Add("ofdm11acStreamsOut", 1);
            m_Variables.Add("fofdmDataModFmtOut", WlanModAccuracyBebopHandler.DataModFmt.Unknown);
            m_Variables.Add("ofdm11acMCS", 0);
            m_Variables.Add("fofdmNormFactor", 1.0);
            m_Variables.Add("fofdmMeasIntOut", 0);
            // The input-channel and stream counts drive both the engine configuration in
            // OFDM11NChannelConfig and the result array sizes in CalculateOutput. With the default
            // 0, every per-stream and per-channel result array comes out empty.
            m_Variables.Add("ofdm11acInChans", 0);
            m_Variables.Add("ofdm11acStreams", 0);
            m_Variables.Add("ofdm11acMatrixType", 0);
            
            /////////////////////////////////////////////////////////
            float[] tmpEmpty = new float[0];
            // All three lists start out sharing one empty array instance. CalculateOutput replaces
            // each with a new array rather than writing into it.
            m_Variables.Add(LseqWlanEvmMimoBebopHandler.WlanEvmMimoBebopHandlerNameStrings.StreamResultList, tmpEmpty);
            m_Variables.Add(LseqWlanEvmMimoBebopHandler.WlanEvmMimoBebopHandlerNameStrings.ChannelResultList, tmpEmpty);
            m_Variables.Add(LseqWlanEvmMimoBebopHandler.WlanEvmMimoBebopHandlerNameStrings.ChanMatrixList, tmpEmpty);
            // Indexed slots 0 to MAX_CHAN_STRM_NUM − 1, named by appending the index, for example
            // FreqRespListArray3.
            for (int i = 0; i < MAX_CHAN_STRM_NUM; i++)
            {
                m_Variables.Add("FreqRespListArray" + i.ToString(), tmpEmpty);
                m_Variables.Add("EqualizationImpulseResponseVectorArray" + i.ToString(), tmpEmpty);
            }
        }
        /// <summary>
        /// Runs the base allocation first, then reserves this handler's own segments.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            DoOnAllocateArraySegments();
        }
        /// <summary>
        /// AllocSegment reserves capacity for each buffer, and Resize(0) leaves it logically empty
        /// until the engine writes into it. The two burst-location buffers get 20000 entries each.
        /// </summary>
        private void DoOnAllocateArraySegments()
        {
            AllocSegment<float>(m_ofdm11nHtSigBitV, MAX_HISTG_LENGTH).Resize(0);
            AllocSegment<float>(m_ofdm11acVhtSigABitV, MAX_HISTG_LENGTH).Resize(0);
            AllocSegment<float>(m_ofdm11acVhtSigBBitV, MAX_HISTG_LENGTH).Resize(0);
            AllocSegment<float>(m_ofdm11nLSigBitV, MAX_LSTG_LENGTH).Resize(0);
            AllocSegment<float>(m_ofdm11NSubcarTypeV, MAX_SUBCARRIER_LENGTH).Resize(0);
            AllocSegment<float>(m_ofdm11NBurstInfoV, MAX_BURSTINFO_LENGTH).Resize(0);
            AllocSegment<float>(m_ofdmPreambleFreqErrV, MAX_PreambleFreqErr_LENGTH).Resize(0);
            AllocSegment<float>(m_burstLocationV, 20000).Resize(0);
            AllocSegment<float>(m_burstLocationTwo80V, 20000).Resize(0);
        }

        /// <summary>
        /// Setting forwards to the base first, then acquires or frees engine resources under
        /// m_lock, and only then updates m_Enabled. The getter therefore reports the new state only
        /// after PrepareResources or ReleaseResources has finished.
        /// </summary>
        public override bool Enabled
        {

            get
            {
                return m_Enabled;
            }
            set
            {
                base.Enabled = value;


                lock (m_lock)
                {
                    if (value == true)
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
        /// Initialize this Handler, usually called before swith mode.
        /// </summary>
        /// <param name="obj">Mac object</param>
        public override void Initialize(IMac obj)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqWlanEvmMimoBebopHandler");
            // Empties the buffers first, so no data from the previous mode is reported.
            InitializeArrays();
            if (BebopInterface != null)
            {
                // Both tables are cleared before the output table is rebuilt, because
                // ConstructOutputDataEvm uses Hashtable.Add, which throws ArgumentException on a
                // key that is still present.
                ClearBebopInterface();
                ConstructOutputDataEvm(m_outputData);
                BebopInterface.setMediator("OFDM11ac");
            }
        }
        /// <summary>
        /// Setup this Handle before acquire a new trace
        /// </summary>
        public override void Setup()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "WlanBebopModHandler");
            // A disabled handler keeps any earlier abort flag; only an enabled one is re-armed for
            // the next run.
            if (!m_Enabled)
                return;
            m_aborted = false;
        }


        /// <summary>
        /// Runs the whole measurement synchronously on the calling thread, in the order shown in
        /// ExecuteTask.
        /// </summary>
        public override void Execute()
        {
            ExecuteTask();
        }
        /// <summary>
        /// Performs the same rebuild as Initialize but without the null check on BebopInterface, so
        /// a connected engine is required here. ClearArray then empties the buffers again after
        /// they are bound.
        /// </summary>
        public override void PrepareResources()
        {
            InitializeArrays();
            ClearBebopInterface();
            ConstructOutputDataEvm(m_outputData);
            BebopInterface.setMediator("OFDM11ac");
            ClearArray();
        }
        /// <summary>
        /// Drops the engine tables and result traces, and swaps InputData for a one-element array
        /// so the previous acquisition is no longer referenced.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            ResetBebopTracesAndScalarResults();
            ClearArray();
            float[] tmpVector = new float[1];
            m_Variables["InputData"].Value = tmpVector;
        }

        /// <summary>
        /// Sets the flag first so that ApplyBebopInputs, SetBebopInputData and ExecuteTask stop at
        /// their next check, then asks the engine to stop the measurement in progress.
        /// </summary>
        protected override void AbortTask()
        {
            m_aborted = true;
            if (BebopInterface != null)
            {
                BebopInterface.abortMeas();
            }
        }


        #endregion

        /// <summary>
        /// Chooses the mediator from WlanBebopModeName: OFDM gives "OFDM", OFDM11N_AC gives
        /// "OFDM11ac", and any other mode gives "WLAN". The measurement is always EVM. ExecuteTask
        /// calls this at the start of each run.
        /// </summary>
        void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                if ((WlanModAccuracyBebopHandler.ModeName)m_Variables["WlanBebopModeName"].Value == WlanModAccuracyBebopHandler.ModeName.OFDM)
                {
                    BebopInterface.setMediator("OFDM");
                    BebopInterface.setMeasurement("EVM");
                }
                else if ((WlanModAccuracyBebopHandler.ModeName)m_Variables["WlanBebopModeName"].Value == WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC)
                {
                    BebopInterface.setMediator("OFDM11ac");
                    BebopInterface.setMeasurement("EVM");
                }
                else
                {
                    BebopInterface.setMediator("WLAN");
                    BebopInterface.setMeasurement("EVM");
                }
            }
        }
        /// <summary>
        /// Empties both tables in place but keeps the Hashtable instances, so references such as
        /// the one returned by ParameterData11n stay valid.
        /// </summary>
        void ClearBebopInterface()
        {
            m_parameterData11n.Clear();
            m_outputData.Clear();
        }
        /// <summary>
        /// Resets the logical length of all nine buffers to zero while keeping the capacity set by
        /// AllocSegment.
        /// </summary>
        void InitializeArrays()
        {
           
            
            
            m_ofdm11nHtSigBitV.Resize(0);
            m_ofdm11acVhtSigABitV.Resize(0);
            m_ofdm11acVhtSigBBitV.Resize(0);
            m_ofdm11nLSigBitV.Resize(0);
            m_ofdm11NSubcarTypeV.Resize(0);
            m_ofdm11NBurstInfoV.Resize(0);
            
            m_ofdmPreambleFreqErrV.Resize(0);
            m_burstLocationV.Resize(0);
            m_burstLocationTwo80V.Resize(0);

        }

        /// <summary>
        /// Performs the same reset with null guards, covering seven of the nine buffers;
        /// m_burstLocationV and m_burstLocationTwo80V are left as they are.
        /// </summary>
        void ClearArray()
        {


            if (m_ofdm11nHtSigBitV != null)
                m_ofdm11nHtSigBitV.Resize(0);
            if (m_ofdm11acVhtSigABitV != null)
                m_ofdm11acVhtSigABitV.Resize(0);
            if (m_ofdm11acVhtSigBBitV != null)
                m_ofdm11acVhtSigBBitV.Resize(0);
            if (m_ofdm11nLSigBitV != null)
                m_ofdm11nLSigBitV.Resize(0);
            if (m_ofdm11NSubcarTypeV != null)
                m_ofdm11NSubcarTypeV.Resize(0);
            if (m_ofdm11NBurstInfoV != null)
                m_ofdm11NBurstInfoV.Resize(0);
            if (m_ofdmPreambleFreqErrV != null)
                m_ofdmPreambleFreqErrV.Resize(0);
        }

        /// <summary>
        /// Converts a percentage to dB as 20·log10(fVal/100): 10 gives 20·log10(0.1) = −20, and 100
        /// gives 0.
        /// </summary>
        private float ConvertPercentTodB(float fVal)
        {
            try
            {
                fVal = (float)(20.0 * System.Math.Log10(fVal / 100));
            }
            catch (System.Exception)
            {
                fVal = 0;
            }
            return fVal;
        }

        /// <summary>
        /// Formats a value followed by its dB equivalent in brackets, for example 10 becomes
        /// "10(-20)".
        /// </summary>
        private string ComposeDisplayString(float fVal)
        {
            string displayString = "";
            displayString = fVal.ToString() + "(" + ConvertPercentTodB(fVal).ToString() + ")";
            return displayString;
        }

        #region SubroutineToCalculateFreq
        /// <summary>
        /// Reads fa as interleaved real/imaginary pairs, so the output has half as many points.
        /// Each point is the power 10·log10(re² + im²): re 3 and im 4 give 10·log10(25) ≈ 13.98. A
        /// zero pair yields −Infinity, and an odd trailing float is ignored. The result is stored
        /// in the named variable and also returned.
        /// </summary>
        private float[] CalculateFreqResponse(float[] fa, string strListName)
        {
            int iDataLen = fa.Length / 2;
            float[] faLog = new float[iDataLen];

            for (int iCnt = 0; iCnt < iDataLen; iCnt++)
            {
                faLog[iCnt] = fa[2 * iCnt] * fa[2 * iCnt] + fa[2 * iCnt + 1] * fa[2 * iCnt + 1];
                faLog[iCnt] = (float)(10 * Math.Log10(faLog[iCnt]));
            }

            m_Variables[strListName].Value = faLog;

            return faLog;
        }
        /// <summary>
        /// Copies fa element by element into a new array, so the stored variable holds its own
        /// array rather than the engine's, then stores and returns that copy.
        /// </summary>
        private float[] CalculateEqImpl(float[] fa, string strListName)
        {
            int iDataLen = fa.Length;
            float[] faLog = new float[iDataLen];

            for (int iCnt = 0; iCnt < iDataLen; iCnt++)
            {
                faLog[iCnt] = fa[iCnt];
            }

            m_Variables[strListName].Value = faLog;

            return faLog;
        }
        #endregion



        /// <summary>
        /// Points the reused vector at the InputData array, marked "Complex", with a length of
        /// AcquisitionPoints × 2 floats for interleaved I/Q: 1000 points gives a length of 2000.
        /// </summary>
        void SetBebopInputData()
        {
            m_inputVector.Data = m_Variables["InputData"].Value;
            m_inputVector.Type = "Complex";
            m_inputVector.Length = (int) m_Variables["AcquisitionPoints"].Value * 2;
            object vectorObject = m_inputVector;
            // The abort check comes after the descriptor is filled but before it is passed to the
            // engine, so an aborted run never hands over input.
            if (m_aborted)
                return;
            BebopInterface.setInputData("variableSampledV",vectorObject );
        }

        /// <summary>
        /// Builds the output table the engine fills. The four bit-vector outputs and burst info
        /// wrap the preallocated ArraySegmentEx buffers, while every other key is added with a null
        /// value. CalculateOutput reads these exact keys, so any result it reads must be registered
        /// here.
        /// </summary>
        void ConstructOutputDataEvm(Hashtable outputData)
        {
           
            Bebop.ManagedBitVector ofdm11acVhtSigABitV = new Bebop.ManagedBitVector();
            Bebop.ManagedBitVector ofdm11acVhtSigBBitV = new Bebop.ManagedBitVector();
            Bebop.ManagedBitVector ofdm11nHtSigBitV = new Bebop.ManagedBitVector();
            Bebop.ManagedBitVector ofdm11nLSigBitV = new Bebop.ManagedBitVector();
            Bebop.ManagedVector ofdm11NBurstInfoV = new Bebop.ManagedVector();

            ofdm11nHtSigBitV.Data = m_ofdm11nHtSigBitV;
            ofdm11acVhtSigABitV.Data = m_ofdm11acVhtSigABitV;
            ofdm11acVhtSigBBitV.Data = m_ofdm11acVhtSigBBitV;
            ofdm11nLSigBitV.Data = m_ofdm11nLSigBitV;

            ofdm11NBurstInfoV.Data = m_ofdm11NBurstInfoV;

            outputData.Add("ofdm11acVHTSIGABV", ofdm11acVhtSigABitV);
            outputData.Add("ofdm11acVHTSIGBBV", ofdm11acVhtSigBBitV);
            outputData.Add("ofdm11acHTSIGBV", ofdm11nHtSigBitV);
            outputData.Add("ofdm11acLSIGBV", ofdm11nLSigBitV);
            outputData.Add("ofdm11acBurstInfo", ofdm11NBurstInfoV);

            // Null entries only reserve the key. CalculateOutput casts them to ManagedVector or
            // unboxes them, so the run must have filled them first.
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
            outputData.Add("fofdmStatePosV", null);
            outputData.Add("fofdmEqImpV", null);
            outputData.Add("fofdmMeasIntOut", null);


        }
        /// <summary>
        /// Per-stream outputs, in the order they are packed into StreamResultList. fofdmCPE is in
        /// none of the log lists, so it is copied unchanged.
        /// </summary>
        public static string[] _streamResultNames =
        {
            "ofdm11acStrmEVM", "ofdm11acStrmEVMPk",
            "ofdm11acStrmPilotEVM", "ofdm11acStrmDataEVM", "fofdmCPE"
        };

        /// <summary>
        /// Per-channel outputs, in packing order for ChannelResultList. CalculateOutput handles
        /// fofdmFreqErr, fofdmSymClkErr and ofdm11acSyncCorrV separately from the rest.
        /// </summary>
        public static string[] _channelResultNames =
        {
            "fofdmEVM", "fofdmEVMPk", "fofdmPilotEVM", "fofdmDataEVM", "fofdmFreqErr",
            "fofdmSymClkErr", "fofdmIQGainImb", "fofdmIQOffset", "fofdmIQQuadErr",
            "fofdmIQTimingSkew", "ofdm11acCrossPwr", "ofdm11acSyncCorrV"
        };
        /// <summary>
        /// Names converted with 20·log10(x) − 40. This equals 20·log10(x/100), the same
        /// percent-to-dB step as ConvertPercentTodB.
        /// </summary>
        public static string[] _streamChannelResultNamesLog =
        {
            "ofdm11acStrmEVM", "ofdm11acStrmEVMPk", "ofdm11acStrmPilotEVM", "ofdm11acStrmDataEVM",
            "fofdmEVM", "fofdmEVMPk", "fofdmPilotEVM", "fofdmDataEVM",
        };

        /// <summary>
        /// Names converted with 10·log10(x).
        /// </summary>
        public static string[] _streamChannelResultNamesLog10 =
        {
            "fofdmIQOffset", "ofdm11acCrossPwr",
        };
        /// <summary>
        /// Names converted with 20·log10(x), without the −40 offset.
        /// </summary>
        public static string[] _streamChannelResultNamesLog20 =
        {
            "fofdmIQGainImb",
        };

        /// <summary>
        /// Order matters: the mediator and measurement are set before parameters are fetched and
        /// applied, input data is set after the parameter step, and outputs are read only after go.
        /// </summary>
        void ExecuteTask()
        {
            InitBebopInterface();
            ApplyBebopInputs();
            SetBebopInputData();
            BebopInterface.go();
            // The error code is stored before the abort check, so BebopErrorID reflects the run
            // even when its results are discarded.
            m_error = BebopInterface.reportError();
            if (m_aborted)
                return;
            // Fills the entries registered by ConstructOutputDataEvm, which CalculateOutput then
            // unpacks.
            BebopInterface.getOutputData(m_outputData, false);
            CalculateOutput(m_outputData);
        }

        /// <summary>
        /// Fetches the engine's current parameters and overwrites each one that differs from
        /// m_Variables. Only when something changed, or m_isRestarted is set, does it send the
        /// table back and call init. Requires WlanBebopModeName to be OFDM11N_AC, while the
        /// registered default is OFDM; any other mode only raises a debug assertion and applies
        /// nothing.
        /// </summary>
        void ApplyBebopInputs()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "LseqWlanEvmMimoBebopModHandler");
            if (m_aborted)
                return;
            
            if ((WlanModAccuracyBebopHandler.ModeName)m_Variables["WlanBebopModeName"].Value == WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC)
            {
                    BebopInterface.getParameterData(m_parameterData11n,true);
                    // Reset before the OR chain so that only this pass's differences count.
                    // OFDM11NChannelConfig adds its own results to the same flag.
                    m_parameterChanged = false;
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmDataModSel", (int)(m_Variables["fofdmDataModSel"].Value));
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmDataModFmt", GetModFmtInBebop(true));
                    // Burst search and burst mode are sent as the constant true.
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmDoBurstSearch", true);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmBurstMode", true);

                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmEqTraining", (int)m_Variables["fofdmEqTraining"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmGuardInt", Convert.ToDouble(m_Variables["fofdmGuardInt"].Value));
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acGuardIntervalSel", (int)m_Variables["ofdm11acGuardIntervalSel"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmResLenMax", (int)m_Variables["fofdmResLenMax"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmMeasInt", (int)m_Variables["fofdmMeasInt"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmMeasOffset", (int)m_Variables["fofdmMeasOffset"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmMirrorFreq", (bool)m_Variables["fofdmMirrorFreq"].Value);
                    

                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmResLen", (int)m_Variables["fofdmResLen"].Value);

                    // fofdmResLenSel code: N_FromSTG takes precedence and sends 2; otherwise
                    // automatic selection sends 0 and manual sends 1.
                    bool N_FromSTG = (bool)m_Variables["N_FromSTG"].Value;
                    bool isAuto = (bool)m_Variables["fofdmResLenSel"].Value;
                    if (N_FromSTG == true)
                    {
                        m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmResLenSel", 2);
                    }
                    else if (isAuto == true)
                    {
                        m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmResLenSel", 0);
                    }
                    else
                    {
                        m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmResLenSel", 1);
                    }

                    int acqLen = (int)m_Variables["AcquisitionPoints"].Value;
                    double smpFreq = Convert.ToDouble(m_Variables["fofdmSmpFreq"].Value);
                    // Search length in seconds is the point count divided by the sample rate:
                    // 40000 points at the default 40 MHz gives 0.001 s.
                    double srchLen = acqLen / (double)smpFreq;

                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmSmpFreq", smpFreq);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmSrchLen", srchLen);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acFFTLen", (int)m_Variables["ofdm11acFFTLen"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmSubcarNum", (int)m_Variables["fofdmSubcarNum"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmSubcarSel", (int)m_Variables["fofdmSubcarSel"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmSubcarSpacing", Convert.ToDouble(m_Variables["fofdmSubcarSpacing"].Value));
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmSymTimeAdj", (double)m_Variables["fofdmSymTimeAdj"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmSymTimeAdjSel", (int)m_Variables["fofdmSymTimeAdjSel"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmTrkAmp", (bool)m_Variables["fofdmTrkAmp"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmTrkPhase", (bool)m_Variables["fofdmTrkPhase"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "fofdmTrkTiming", (bool)m_Variables["fofdmTrkTiming"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acTrkMIMOType", (int)m_Variables["ofdm11acTrkMIMOType"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acIQCompen", (bool)m_Variables["ofdm11acIQCompen"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acFreqEstOpt", (int)m_Variables["ofdm11acFreqEstOpt"].Value);
                    m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acUserSel", (int)m_Variables["ofdm11acUserSel"].Value);
                    // Stream and channel settings are applied last, still before the change check
                    // below.
                    OFDM11NChannelConfig();
                    // An abort between the fetch and this point skips both pushing the parameters
                    // and init.
                    if ((!m_aborted) && ((m_isRestarted) || (m_parameterChanged)))
                    {
                        // Sends the whole patched table, not just the changed keys, then
                        // reinitialises the engine with it.
                        BebopInterface.setParameterData(m_parameterData11n);
                        BebopInterface.init();
                    }

            }
            else
            {
                Utils.AssertUtil.DebugAssert("Only 11n, 11ac support switch MIMO", false, "", "", null);
            }


        }
        /// <summary>
        /// Replaces StreamResultList, ChanMatrixList and every indexed frequency-response and
        /// impulse-response slot with empty arrays.
        /// </summary>
        void ResetBebopTracesAndScalarResults()
        {
            float[] tmpEmpty = new float[0];
            m_Variables[LseqWlanEvmMimoBebopHandler.WlanEvmMimoBebopHandlerNameStrings.StreamResultList].Value = tmpEmpty;
            m_Variables[LseqWlanEvmMimoBebopHandler.WlanEvmMimoBebopHandlerNameStrings.ChanMatrixList].Value = tmpEmpty;
            for (int i = 0; i < MAX_CHAN_STRM_NUM; i++)
            {
                m_Variables["FreqRespListArray" + i.ToString()].Value = new float[0];
                m_Variables["EqualizationImpulseResponseVectorArray" + i.ToString()].Value = new float[0];
            }
        }
        /// <summary>
        /// Applies the input-channel count, stream count and matrix type from m_Variables, and
        /// always sends ofdm11acStreamsSel as 2. Each result is OR-ed into m_parameterChanged so
        /// that ApplyBebopInputs sees it.
        /// </summary>
        void OFDM11NChannelConfig()
        {


            m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acInChans", (int)m_Variables["ofdm11acInChans"].Value);

            m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acStreams", (int)m_Variables["ofdm11acStreams"].Value);
            m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acStreamsSel", 2);
            m_parameterChanged |= ApplyBebopParameter(m_parameterData11n, "ofdm11acMatrixType", (int)m_Variables["ofdm11acMatrixType"].Value);
            
        }


        /// <summary>
        /// Returns true, and stores src, only when the current value differs under Equals. The key
        /// must already be in the table: a missing key yields null, and calling Equals on it throws
        /// NullReferenceException. Equals on boxed values also compares types, so a stored int 2
        /// against a double 2.0 counts as changed and replaces the stored type.
        /// </summary>
        protected bool ApplyBebopParameter<T>(Hashtable parameters, string key, T src)
        {
            bool changed = !parameters[key].Equals(src);
            if (changed)
                parameters[key] = src;
            return changed;
        }


        /// <summary>
        /// Maps the data modulation enum to the engine's integer code. With isN true: QPSK 1, QAM16
        /// 2, QAM64 3, QAM256 4, QAM1024 6, and BPSK or any other value 0. With isN false the value
        /// comes from ofdmDataModFmtIn and any unlisted format becomes 1. CalculateOutput maps code
        /// 6 back to QAM1024.
        /// </summary>
        protected int GetModFmtInBebop(bool isN)
        {
            int mod = 0;
            if (isN == true)
            {
                WlanModAccuracyBebopHandler.DataModFmt dataModFmt = (WlanModAccuracyBebopHandler.DataModFmt)m_Variables["fofdmDataModFmt"].Value;
                mod = 0;
                switch (dataModFmt)
                {
                    case WlanModAccuracyBebopHandler.DataModFmt.QPSK:
                        mod = 1;
                        break;
                    case WlanModAccuracyBebopHandler.DataModFmt.QAM16:
                        mod = 2;
                        break;
                    case WlanModAccuracyBebopHandler.DataModFmt.QAM64:
                        mod = 3;
                        break;
                    case WlanModAccuracyBebopHandler.DataModFmt.QAM256:
                        mod = 4;
                        break;
                    case WlanModAccuracyBebopHandler.DataModFmt.QAM1024:
                        mod = 6;
                        break;
                }
               
                    
            }
            else
            {
                WlanModAccuracyBebopHandler.DataModFmt dataModeFmt = (WlanModAccuracyBebopHandler.DataModFmt)m_Variables["ofdmDataModFmtIn"].Value;
                mod = 0;
                switch (dataModeFmt)
                {
                    case WlanModAccuracyBebopHandler.DataModFmt.QPSK:
                        mod = 1;
                        break;
                    case WlanModAccuracyBebopHandler.DataModFmt.QAM16:
                        mod = 2;
                        break;
                    case WlanModAccuracyBebopHandler.DataModFmt.QAM64:
                        mod = 3;
                        break;
                    default:
                        mod = 1;
                        break;
                }
            }

            return mod;

        }
        /// <summary>
        /// Get outputs from Bebop interface 
        /// </summary>
        void CalculateOutput(Hashtable outputData)
        {
            // The result layout is sized from the configured counts, not from ofdm11acStreamsOut
            // as reported by the engine.
            int numStreams = (int)m_Variables["ofdm11acStreams"].Value;
            int numInputChans = (int)m_Variables["ofdm11acInChans"].Value;

            int channelResultLen = numInputChans;
            int streamResultLen = numStreams;          

            
            // Example: 2 streams on 3 input channels give 6 stream-channel pairs, 12 floats of
            // channel matrix, and frequency and impulse responses read from indices 0 to 5.
            int streamChannelResultLen = channelResultLen * streamResultLen;


            #region Scaler results
            m_Variables["ofdm11acVHTSIGAStat"].Value = outputData["ofdm11acVHTSIGAStat"];
            m_Variables["ofdm11acVHTSIGBStat"].Value = outputData["ofdm11acVHTSIGBStat"];
            m_Variables["ofdm11acHTSIGstat"].Value = outputData["ofdm11acHTSIGstat"];
            m_Variables["ofdm11acLSIGstat"].Value = outputData["ofdm11acLSIGstat"];
            m_Variables["ofdm11acStd"].Value = outputData["ofdm11acStd"];
            m_Variables["ofdm11acStreamsOut"].Value = outputData["ofdm11acStreamsOut"];
            // Code 6 is mapped explicitly to QAM1024, matching GetModFmtInBebop; other codes are
            // cast straight to the enum. The unboxing cast needs this entry to be a boxed int.
            if ((int)(outputData["fofdmDataModFmtOut"]) == 6)
                m_Variables["fofdmDataModFmtOut"].Value = WlanModAccuracyBebopHandler.DataModFmt.QAM1024;
            else
                m_Variables["fofdmDataModFmtOut"].Value = (WlanModAccuracyBebopHandler.DataModFmt)outputData["fofdmDataModFmtOut"];
            m_Variables["ofdm11acMCS"].Value = outputData["ofdm11acMCS"];
            m_Variables["fofdmNormFactor"].Value = outputData["fofdmNormFactor"];


            /************* Per Stream Results ****************/
            float[] vecResultsFull = new float[_streamResultNames.Length * numStreams];


            // The layout is result-major: all streams of the first name, then all streams of the
            // next. With 2 streams, index 2 is the first stream of ofdm11acStrmEVMPk. −999 marks
            // slots that receive no value.
            for (int i = 0; i < vecResultsFull.Length; i++)
                vecResultsFull[i] = -999;


            int count = 0;
            float[] vecResult = null;
            foreach (string cResult in _streamResultNames)
            {
                // The cast assumes each entry is a ManagedVector whose Data is a float[].
                vecResult = (float[])((ManagedVector)outputData[cResult]).Data;

                if (vecResult != null)
                {
                    for (int j = 0; j < numStreams; j++)
                    {
                        // Streams beyond the vector's length keep −999 but still advance count, so
                        // the values for later streams stay in their slots.
                        if (j < vecResult.Length)
                        {
                            if (Need20LogValue(cResult))
                            {


                                // EVM-style values become 20·log10(x) − 40, so x = 1 gives −40 and
                                // x = 10 gives −20. A zero gives −Infinity and a negative gives
                                // NaN, since Math.Log10 returns these rather than throwing.
                                vecResultsFull[count++] = (float)(20*Math.Log10(vecResult[j])-40);

                            }
                            else if (Need20LogNoMinusValue(cResult))
                            {
                                vecResultsFull[count++] = (float)(20 * Math.Log10(vecResult[j]));
                            }
                             else if (Need10LogNoMinusValue(cResult))
                            {
                                vecResultsFull[count++] = (float)(10 * Math.Log10(vecResult[j]));
                            }
                            else
                            {
                                vecResultsFull[count++] = vecResult[j];
                            }
                        }
                        else
                        {
                            count++;
                        }

                    }

                }
            }
            m_Variables[LseqWlanEvmMimoBebopHandler.WlanEvmMimoBebopHandlerNameStrings.StreamResultList].Value = vecResultsFull;

            /************* Per Channel Results ****************/
            vecResultsFull = new float[_channelResultNames.Length * numInputChans];


            // The channel list uses the same result-major layout with −999 filler, numInputChans
            // slots per name.
            for (int i = 0; i < vecResultsFull.Length; i++)
                vecResultsFull[i] = -999;
            

            count = 0;
            vecResult = null;

            foreach (string cResult in _channelResultNames)
            {
                switch (cResult)
                {
                    // Used only when present with exactly one value per channel; otherwise its
                    // slots stay −999. A continue here moves on to the next name in the foreach,
                    // and since this name is last in _channelResultNames, skipping it moves no
                    // other slot.
                    case "ofdm11acSyncCorrV":
                        if(outputData[cResult]==null)
                            continue;
                        vecResult = (float[])((ManagedVector)outputData[cResult]).Data;

                        
                        if(vecResult == null || vecResult.Length != numInputChans)
                            continue;

                        for (int j = 0; j < numInputChans; j++)
                        {
                            vecResultsFull[count++] = vecResult[j];
                        }
                        break;
                    // Frequency error is a single double for the whole measurement, repeated
                    // unchanged into each channel's slot.
                    case "fofdmFreqErr":
                        for (int j = 0; j < numInputChans; j++)
                        {
                            vecResultsFull[count++] = (float)(double)outputData[cResult];
                        }
                        break;
                    // Symbol clock error is a single double, scaled by 1,000,000 and repeated per
                    // channel: 2.5e-6 becomes 2.5.
                    case "fofdmSymClkErr":
                        for (int j = 0; j < numInputChans; j++)
                        {
                            vecResultsFull[count++] = (float)((double)outputData[cResult] * 1000000.0);
                        }
                        break;
                    // All other names are per-channel vectors converted like the stream results;
                    // channels the vector does not reach keep −999.
                    default:
                        vecResult = (float[])((ManagedVector)outputData[cResult]).Data;
                        if(vecResult == null)
                            continue;
                        for (int j = 0; j < numInputChans; j++)
                        {
                            if (j < vecResult.Length)
                            {
                                if (Need20LogValue(cResult))
                                {
                                    vecResultsFull[count++] = (float)(20*Math.Log10(vecResult[j]) - 40);
                                }
                                else if (Need20LogNoMinusValue(cResult))
                                {
                                    vecResultsFull[count++] = (float)(20 * Math.Log10(vecResult[j]));
                                }
                                else if (Need10LogNoMinusValue(cResult))
                                {
                                    vecResultsFull[count++] = (float)(10 * Math.Log10(vecResult[j]));
                                }
                                else
                                {
                                    vecResultsFull[count++] = vecResult[j];
                                }
                            }
                            else
                            {
                                count++;
                            }

                        }
                        break;

                }
                
            }
            m_Variables[LseqWlanEvmMimoBebopHandler.WlanEvmMimoBebopHandlerNameStrings.ChannelResultList].Value = vecResultsFull;


            /************ Per Stream Per Channel Results *************/
            vecResultsFull = new float[streamChannelResultLen * 2];
            // The channel matrix holds two floats per stream-channel pair. Values are copied up to
            // the length of the engine's vector, and the rest stay −999.
            for (int i = 0; i < vecResultsFull.Length; i++)
                vecResultsFull[i] = -999;
            vecResult = (float[])((ManagedVector)outputData["ofdm11acChannelMatrix"]).Data;
            if (vecResult != null)
            {
                for (int j = 0; j < (streamChannelResultLen * 2); j++)
                {
                    if (j < vecResult.Length)
                        vecResultsFull[j] = vecResult[j];
                }
            }

            m_Variables[LseqWlanEvmMimoBebopHandler.WlanEvmMimoBebopHandlerNameStrings.ChanMatrixList].Value = vecResultsFull;


            ///////////----------EQ frequency response---------------------///////////
            for (int i = 0; i < streamChannelResultLen; i++)
            {
                // Cleared before recomputing, after which CalculateFreqResponse stores the new
                // array. The cast needs fofdmEqChanFreqV to be a ManagedVector[] with at least
                // streamChannelResultLen entries, each holding a float[].
                m_Variables["FreqRespListArray" + i.ToString()].Value = null;
                CalculateFreqResponse((float[])((ManagedVector[])outputData["fofdmEqChanFreqV"])[i].Data, "FreqRespListArray" + i.ToString());
            }

            /*************** State Positions ****************/


           
            PutBebopVectorIntoVariable("fofdmStatePosV", "fofdmStatePosV");


            /***********************EQ impulse response*********************/
            for (int i = 0; i < streamChannelResultLen; i++)
            {
                
                // Impulse-response vectors go through CalculateEqImpl, so the taps are stored as
                // the engine gives them.
                CalculateEqImpl((float[])(((ManagedVector[])outputData["fofdmEqImpV"])[i].Data), "EqualizationImpulseResponseVectorArray" + i.ToString());
            }
            // Completion is signalled only after every result variable has been written.
            m_Variables["fofdmMeasIntOut"].Value = outputData["fofdmMeasIntOut"];
            OnCompleted();
            #endregion
        }





        /// <summary>
        /// Copies the named output's Data into the variable only when the entry is a ManagedVector
        /// whose Data is a float[]. A missing table or entry, another type, or non-float data all
        /// store an empty array instead.
        /// </summary>
        void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            if (((m_outputData != null) && (m_outputData[bebopString] != null))
                                                    && (m_outputData[bebopString] is ManagedVector))
            {
                object objData = ((ManagedVector)m_outputData[bebopString]).Data;
                if (objData is float[])
                {
                    m_Variables[variableKey].Value = ((ManagedVector)m_outputData[bebopString]).Data;
                }
                else
                {
                    m_Variables[variableKey].Value = new float[0];
                }
            }
            else
            {
                m_Variables[variableKey].Value = new float[0];
            }
        }



        /// <summary>
        /// Variable keys shared by name with other code. FreqRespListArray and
        /// EqualizationImpulseResponseVectorArray are prefixes to which the index is appended.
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
            
            public const string EqualizationImpulseResponseVectorArray = "EqualizationImpulseResponseVectorArray";            
        }

      
        /// <summary>
        /// Engine return codes in numbered groups. A member without an explicit value takes the
        /// previous value plus one, so BEBOP_NO_ERROR_DOWNLINK_PILOT is 1 and
        /// BEBOP_ERROR_DURING_SET_MEASUREMENT is 101.
        /// </summary>
        private enum WlanBebopReturnErrors
        {
            BEBOP_RESULT_NO_ERROR = 0,
            // run time errors
            BEBOP_NO_ERROR_DOWNLINK_PILOT,
            BEBOP_NO_ERROR_UPLINK_PILOT,
            BEBOP_NO_ERROR_ONE_SLOT_FOUND,
            BEBOP_NO_ERROR_TWO_SLOT_FOUND,
            BEBOP_NO_ERROR_THREE_SLOT_FOUND,
            BEBOP_NO_ERROR_FOUR_SLOT_FOUND,
            BEBOP_NO_ERROR_FIVE_SLOT_FOUND,
            BEBOP_NO_ERROR_SIX_SLOT_FOUND,
            BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND,
            BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT,
            BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND,
            BEBOP_ERROR_NO_PILOT_BURST_FOUND,
            BEBOP_ERROR_NOT_AN_ACTIVE_SLOT,
            BEBOP_ERROR_SUB_FRAME_INDEX_OUT_OF_BOUND,
            BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND,
            BEBOP_ERROR_MEMORY_FAILURE,
            BEBOP_ERROR_NO_SYNC_CODE_FOUND,
            BEBOP_ERROR_PARM,
            BEBOP_ERROR_GENERIC,
            BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED,
            BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BUSRT_NOT_ACTIVE,
            BEBOP_ERROR_PLL_FAILURE,
            BEBOP_ERROR_ZERO_DATA_LENGTH,
            BEBOP_ERROR_INCOMPLETE_BURST,
            BEBOP_ERROR_NOT_IMPLEMENTED,

            //G0 exception errors
            BEBOP_ERROR_DURING_SET_MEDIATOR = 100,
            BEBOP_ERROR_DURING_SET_MEASUREMENT,
            BEBOP_ERROR_DURING_INIT,
            BEBOP_ERROR_DURING_SET_INPUT,
            BEBOP_ERROR_DURING_GET_INPUT,
            BEBOP_ERROR_DURING_SET_PARAMS,
            BEBOP_ERROR_DURING_GET_PARAMS,
            BEBOP_ERROR_DURING_GET_OUTPUTS,
            BEBOP_ERROR_DURING_GET_HWSETUP,
            BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT,

            //Bebop failure errors
            BEBOP_WLAN_EEROR_NO_BURST_FOUND = 3000,
            BEBOP_WLAN_EEROR_NO_SDF_FOUND,
            BEBOP_WLAN_EEROR_INVALID_MOD_FMT,
            BEBOP_WLAN_EEROR_DATA_TOO_SHORT,
            BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE,
            BEBOP_WLAN_ERROR_NO_SYNC_FOUND,
            BEBOP_WLAN_ERROR_BURST_TOO_SHORT,

            BEBOP_WLAN_ERROR_UNUSED_DC_CARRIER = 3100,

            UNKNOWN_ERROR = 30000,
            
        }

    }







}
