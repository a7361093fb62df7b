/*
 * Runs one Bluetooth analysis over captured IQ data: settings arrive through write-only
 * properties, DemodConductor.Go demodulates the data, and its outputs feed one of three
 * measurement paths chosen from the packet flags (ULP, EDR, or the remaining basic-rate path). All
 * results live in the name-keyed m_Variables table, which ConstructVariables fills and which Setup
 * and PresetResults reset to NaN, -1 or null, so any stage that is skipped or fails reports those
 * placeholders. The sub-engines are created once in Initialize and reused on every Execute, each
 * one given its inputs as properties immediately before its ExecuteTask call. Only the DEVM
 * handler is released in Dispose, and the Enabled flag is passed on to it.
 */
using System;

using Agilent.Physics;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.BTEnums;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// This engines handles all the Bluetooth Demodulation and measurements.<br/>
	/// It calls the demodulation conductor and the measurement engines.<br/>
	/// </summary>
	internal class BluetoothEngine : MacEngineBase
	{
        #region Variables
        /// <summary>
        /// Demodulated data magntitude volts, available as result
        /// </summary>
        public ArraySegmentEx<float> BluetoothDemodData
		{
			// The getter casts whatever object the "DemodData" entry holds, and the setter writes
			// that same entry, so Execute's direct dictionary writes and this property are
			// interchangeable.
			get {return (ArraySegmentEx<float>)m_Variables["DemodData"].Value;}
			set {m_Variables["DemodData"].Value = value;}
		}
		/// <summary>
		/// Demodulated bits (0 and 1), available as result
		/// </summary>
		public ArraySegmentEx<float> DemodBitsBin	
		{
			// Backed by the "DemodBitsBin" entry; Execute sets it only when demodulation reports
			// NoError, otherwise it keeps the null from PresetResults.
			get {return (ArraySegmentEx<float>)m_Variables["DemodBitsBin"].Value;}
			set {m_Variables["DemodBitsBin"].Value = value;}
		}
        /// <summary>
        /// Bluetooth Demodulated LE Advertisement Access address
        /// </summary>
        public float[] LEAdvA
        {
            // Written only when the conductor flags an LE advertising packet; for every other
            // packet it stays null after PresetResults.
            get { return (float[])m_Variables["LEAdvA"].Value; }
            set { m_Variables["LEAdvA"].Value = value; }
        }

		/// <summary>
		/// Demodulated block frequency error, available as result
		/// </summary>
		public ArraySegmentEx<float> BlockFreqErrorV	
		{
			// Filled only on the EDR path when the DEVM handler returns error 0 and a non-null
			// vector; the ULP and basic-rate paths leave it null.
			get {return (ArraySegmentEx<float>)m_Variables["BlockFreqErrorV"].Value;}
            set { m_Variables["BlockFreqErrorV"].Value = value; }
		}
		/// <summary>
		/// Demodulated RMS DEVM, available as result
		/// </summary>
		public ArraySegmentEx<float> RmsDEVMV	
		{
			// Like BlockFreqErrorV, it is copied from the DEVM handler only on a successful EDR
			// run and nulled on a failed one.
			get {return (ArraySegmentEx<float>)m_Variables["RmsDEVMV"].Value;}
			set {m_Variables["RmsDEVMV"].Value = value;}
		}
		/// <summary>
		/// Demodulated peak RMS DEVM, available as result
		/// </summary>
		public ArraySegmentEx<float> PeakDEVMV	
		{
			get {return (ArraySegmentEx<float>)m_Variables["PeakDEVMV"].Value;}
			set {m_Variables["PeakDEVMV"].Value = value;}
		}
        /// <summary>
        /// Sets the burst synchronization type.
        /// </summary>
        public BTEnums.BurstSyncType BurstSyncType
        {
            set
            {
                // Read by CalculateOutputPower to choose where the burst starts and ends; the
                // field defaults to IQDetection.
                m_burstSyncType = value;
            }
        }
        /// <summary>
        /// Symbol rate.  This is not output from the demod engine, but rather input to other engines.
        /// </summary>
        public double SymbolRate
        {
            // Stored until the next Execute, which passes it to DemodConductor.Go; the field
            // defaults to 1e6.
            set { _symbolRate = value; }
        }
        #endregion

        /// <summary>
        /// Both collaborators are stored before Initialize because Initialize hands the array
        /// manager and server to the sub-engines it builds; reversing the order would give those
        /// engines null fields.
        /// </summary>
        public BluetoothEngine(IMac handler, IBebopServer bebopServer, ArrayManager<float> arrayMgrFloat)
        {
            m_ArrayMgrFloat = arrayMgrFloat;
            m_bebopServer = bebopServer;
            Initialize(handler);
        }
        #region MacEngine Methods

        /// <summary>
        /// Initialization function
        /// </summary>
        /// <param name="handler">MAC engine</param>
        public override void Initialize(IMac handler)
		{
            // Each sub-engine is built fresh here and kept for the engine's life. Only
            // DemodConductor, the phase-encoding engine and the DEVM handler receive the shared
            // array manager.
            demodConductor       = new DemodConductor(m_ArrayMgrFloat);
            _outPowEngine        = new BTOutputPowerEngine();
            icftEngine           = new BTICFTEngine();
            _modCharEngine       = new BTModCharEngine();
            freqDriftEngine      = new BTCarrierFreqDriftEngine();
            edrRTPEngine         = new BTEDRRelativeTransmitPowerEngine();
            edrDPEEngine         = new BTEDRDifferentialPhaseEncodingEngine(m_ArrayMgrFloat);
            edrCFSMAEngine       = new BebopBTDevmHandler(m_bebopServer, m_ArrayMgrFloat);
            ulpFreqDriftEngine   = new BTULPCarrierFreqDriftEngine();
        }

        #region IDisposable logic

        /// <summary>
        /// The Dispose method from the IDisposable interface.
        /// </summary>
        /// <param name="disposing">
        /// The disposing flag is used to avoid accessing other objects already
        /// deleted when this is called from the finalizer. Always specify true
        /// when calling Dispose.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Makes a second Dispose call return at once.
            if (m_disposed)
                return;

            if (disposing)
            {
                // The DEVM handler is the only sub-engine disposed here, and only on the explicit
                // (disposing == true) path.
                if (edrCFSMAEngine != null)
                    edrCFSMAEngine.Dispose();
            }

            // The reference is dropped on both paths, so the Enabled setter's null check sees the
            // engine as gone afterwards.
            edrCFSMAEngine = null;

            // Call to the base class.  Has to be last in the chain:
            base.Dispose(disposing);

            // Set only after base.Dispose has run, so the guard takes effect once the whole chain
            // has finished.
            m_disposed = true;
        }

        #endregion

        /// <summary>
        /// Executes the demodulation process and the measurements on the captured IQ data.
        /// </summary>
        public override void Execute()
		{
            // A disabled engine skips even PresetResults, so the results of the previous enabled
            // run stay readable.
            if (!m_Enabled)
                return;

            // Resetting first means that any branch that stops early, or never runs, reports NaN,
            // -1 or null instead of stale values from the last capture.
            PresetResults();

            // Every later measurement reads from the conductor's outputs (FreqModV, Preamble,
            // Oversampling and so on), so those values all describe the capture passed in here.
            demodConductor.Go(m_iqV, m_sampRate, _infoBW, m_iqSamples, m_packetTypeInput, _symbolRate);

            // These three are copied even when demodulation fails, so a failed run still reports
            // its status and whatever packet type and payload length the conductor holds.
            m_Variables["ErrorStatus"].Value = demodConductor.ErrorStatus;
            m_Variables["PacketType"].Value = demodConductor.PacketType;
            m_Variables["PayloadLength"].Value = demodConductor.PayloadDataLength;
            
            // On any conductor error nothing below runs, and all other results keep their preset
            // placeholders.
            if ( demodConductor.ErrorStatus == ErrorStatus.NoError )
			{
                // The ULP and basic-rate paths later trim DemodData in place through
                // BluetoothDemodData. The EDR path may replace it with the symbol decision points,
                // or clear it on failure.
                m_Variables["DemodData"].Value = demodConductor.FreqModV;
                m_Variables["DemodBitsBin"].Value = demodConductor.DemodBits;
                if (demodConductor.IsPacketLEAdv)
                {
                    m_Variables["LEAdvA"].Value = demodConductor.AdvA;
                }
                // ULP is tested before EDR, so a packet flagged as both takes the ULP path.
                if (demodConductor.IsPacketULP)
                {
                    // CalculateModChar must run before the drift engine is configured, because
                    // PayloadType below reads _modCharEngine.PayLoad, which that call's
                    // ExecuteTask produces.
                    CalculateOutputPower();
                    CalculateModChar();
                    ulpFreqDriftEngine.FreqModV = demodConductor.FreqModV;
                    ulpFreqDriftEngine.Oversampling = demodConductor.Oversampling;
                    ulpFreqDriftEngine.Preamble = demodConductor.Preamble;
                    ulpFreqDriftEngine.PayloadDataStartSymbol = demodConductor.PayloadDataStartSymbol;
                    ulpFreqDriftEngine.PayloadDataLength = demodConductor.PayloadDataLength;
                    ulpFreqDriftEngine.PacketType = demodConductor.PacketType;
                    ulpFreqDriftEngine.CodingScheme = demodConductor.CodingScheme;
                    // The numeric payload code from the modulation engine is cast straight to
                    // ULPPayloadType.
                    ulpFreqDriftEngine.PayloadType = (ULPPayloadType)_modCharEngine.PayLoad;
                    ulpFreqDriftEngine.ExecuteTask();
                    // On the ULP path CarrierFreq and MaxFreq both come from the drift engine. The
                    // basic-rate path takes CarrierFreq from icftEngine and leaves MaxFreq at NaN.
                    m_Variables["CarrierFreq"].Value = ulpFreqDriftEngine.CarrierFreq;
                    m_Variables["MaxFreq"].Value = ulpFreqDriftEngine.MaxFreq; 
                    m_Variables["MaxDrift"].Value = ulpFreqDriftEngine.MaxDrift;
                    m_Variables["MaxDriftRate"].Value = ulpFreqDriftEngine.MaxDriftRate;
                    // Trimming comes last in the branch, after the engines have been given
                    // FreqModV and a Preamble index measured from its untrimmed start.
                    TrimDemodDataToPacket();
                }
                else if (demodConductor.IsPacketEDR)
                {
                    // The percent markers are doubles truncated to int, so a marker of 20.7
                    // becomes 20.
                    edrRTPEngine.PowerV = demodConductor.PowerV;
                    edrRTPEngine.GFSKMeasStartPercent = (int)m_GFSKStartMarker;
                    edrRTPEngine.GFSKMeasStopPercent = (int)m_GFSKStopMarker;
                    edrRTPEngine.DPSKMeasStartPercent = (int)m_DPSKStartMarker;
                    edrRTPEngine.DPSKMeasStopPercent = (int)m_DPSKStopMarker;
                    edrRTPEngine.Oversampling = demodConductor.Oversampling;
                    edrRTPEngine.BurstStart = demodConductor.Preamble;
                    edrRTPEngine.EdrSync = demodConductor.EdrSync;
                    edrRTPEngine.BurstEnd = demodConductor.PayloadDataEnd;
                    edrRTPEngine.BitsPerSymbol = demodConductor.BitsPerSymbol;

                    // GFSK and DPSK average power are read only after this call, and they are the
                    // only outputs taken from this engine.
                    edrRTPEngine.ExecuteTask();

                    m_Variables["GFSKAvgPower"].Value = edrRTPEngine.GFSKAvgPower;
                    m_Variables["DPSKAvgPower"].Value = edrRTPEngine.DPSKAvgPower;

                    // Phase encoding works on the wide-bandwidth IQ rather than FreqModV, and it
                    // gets the carrier offset estimated by the conductor.
                    edrDPEEngine.IQV = demodConductor.IQWideBwV;
                    edrDPEEngine.Oversampling = demodConductor.Oversampling;
                    edrDPEEngine.PacketType = demodConductor.PacketType;
                    edrDPEEngine.BitsPerSymbol = demodConductor.BitsPerSymbol;
                    edrDPEEngine.PayloadDataStart = demodConductor.PayloadDataStart;
                    edrDPEEngine.PayloadDataEnd = demodConductor.PayloadDataEnd;
                    edrDPEEngine.PayloadDataLength = demodConductor.PayloadDataLength;
                    edrDPEEngine.CarrierFreqOffset = demodConductor.CarrierFreqOffset;

                    edrDPEEngine.ExecuteTask();

                    // On the EDR path Payload comes from this engine; the other paths take it from
                    // _modCharEngine in CalculateModChar.
                    m_Variables["Payload"].Value = edrDPEEngine.PayLoad;
                    m_Variables["MeasuredBits"].Value = edrDPEEngine.MeasuredBits;

                    edrCFSMAEngine.DataV = demodConductor.IQWideBwV;
                    // Shifting right by one halves the float count, so 20000 floats give 10000
                    // acquisition points.
                    edrCFSMAEngine.AcquisitionPoints = demodConductor.IQWideBwV.Length >> 1;
                    // The rate is Oversampling times a fixed 1e6, so oversampling 10 gives 1e7;
                    // _symbolRate does not enter this value.
                    edrCFSMAEngine.SampleRate = demodConductor.Oversampling * 1e6f;
                    edrCFSMAEngine.PacketType = demodConductor.PacketType;
                    edrCFSMAEngine.PreamblePosition = demodConductor.Preamble;
                    edrCFSMAEngine.IQCompensation = m_IQCompensation;

                    // A falling edge of -1 falls back to the last point of the wide-bandwidth IQ,
                    // using the same halved length as AcquisitionPoints.
                    if (demodConductor.BurstFallingEdge != -1)
                        edrCFSMAEngine.BurstEndPosition = demodConductor.BurstFallingEdge;
                    else
                        edrCFSMAEngine.BurstEndPosition = demodConductor.IQWideBwV.Length >> 1;

                    // Integer division drops partial blocks: 2000 payload bits at 2 bits per
                    // symbol give 1000 symbols and 20 blocks, while 2090 bits at 3 bits per symbol
                    // give 696 symbols and 13 blocks.
                    edrCFSMAEngine.NumberOfBlocks = demodConductor.PayloadDataLength / demodConductor.BitsPerSymbol / 50;

                    edrCFSMAEngine.Init99DEVM = m_init99DEVM;
                    edrCFSMAEngine.limit8DPSK = m_limit8DPSK;
                    edrCFSMAEngine.limitDQPSK = m_limitDQPSK;

                    edrCFSMAEngine.ExecuteTask();

                    // Error 0 means success; only then are the handler's scalar metrics and
                    // vectors copied out.
                    if (edrCFSMAEngine.Error == 0)
                    {
                        m_Variables["HeaderFreqOffset"].Value = (double)edrCFSMAEngine.HeaderFreqOffset;
                        m_Variables["MaxPosBlockFreqError"].Value = (double)edrCFSMAEngine.MaxPosBlockFreqError;
                        m_Variables["MaxNegBlockFreqError"].Value = (double)edrCFSMAEngine.MaxNegBlockFreqError;
                        m_Variables["MaxRmsDEVM"].Value = (double)edrCFSMAEngine.MaxRmsDEVM;
                        m_Variables["MaxPeakDEVM"].Value = (double)edrCFSMAEngine.MaxPeakDEVM;
                        m_Variables["NinetyNinthPercentileDEVM"].Value = (double)edrCFSMAEngine.NinetyNinthPercentileDEVM;
                        m_Variables["DEVM99PassPercent"].Value = (double)edrCFSMAEngine.DEVM99PassPercent;
                        m_Variables["GuardInterval"].Value = (double)edrCFSMAEngine.GuardInterval;
                        m_Variables["BlocksIterated"].Value = edrCFSMAEngine.BlocksIterated;

                        // BER is stored as a percent, and ErrorBits rescales the raw fraction by
                        // the payload length. A fraction of 0.0015 with 2000 bits gives 0.15 and 3
                        // bits. Math.Round rounds halves to even, so 2.5 gives 2.
                        float ber = 100f * edrCFSMAEngine.BlueToothEdrBER;
                        m_Variables["BER"].Value = (double)ber;
                        m_Variables["ErrorBits"].Value = (int)(System.Math.Round((double)(edrCFSMAEngine.BlueToothEdrBER * demodConductor.PayloadDataLength)));
                        // Each vector is copied only when present; a null one keeps the null from
                        // PresetResults.
                        if (edrCFSMAEngine.SymbolDecisionPointV != null)
                            BluetoothDemodData = edrCFSMAEngine.SymbolDecisionPointV;
                        if (edrCFSMAEngine.BlockFreqErrorV != null)
                            BlockFreqErrorV = edrCFSMAEngine.BlockFreqErrorV;
                        if (edrCFSMAEngine.RmsDEVMV != null)
                            RmsDEVMV = edrCFSMAEngine.RmsDEVMV;
                        if (edrCFSMAEngine.PeakDEVMV != null)
                            PeakDEVMV = edrCFSMAEngine.PeakDEVMV;
                    }
                    else
                    {
                        // Only codes 7000 and 7001 map to an ErrorStatus. Any other nonzero code
                        // leaves the status at the conductor's NoError while the metrics below
                        // become NaN.
                        if (edrCFSMAEngine.Error == 7000)
                        {
                            m_Variables["ErrorStatus"].Value = ErrorStatus.EDRSyncNotFound;
                        }
                        else if (edrCFSMAEngine.Error == 7001)
                        {
                            m_Variables["ErrorStatus"].Value = ErrorStatus.PowerBurstNotFound;
                        }

                        m_Variables["HeaderFreqOffset"].Value = double.NaN;
                        m_Variables["MaxPosBlockFreqError"].Value = double.NaN;
                        m_Variables["MaxNegBlockFreqError"].Value = double.NaN;
                        m_Variables["MaxRmsDEVM"].Value = double.NaN;
                        m_Variables["MaxPeakDEVM"].Value = double.NaN;
                        m_Variables["NinetyNinthPercentileDEVM"].Value = double.NaN;
                        m_Variables["DEVM99PassPercent"].Value = double.NaN;
                        m_Variables["GuardInterval"].Value = double.NaN;
                        // BlocksIterated uses -1 as its placeholder, matching the other count
                        // results.
                        m_Variables["BlocksIterated"].Value = -1;

                        // This also clears the DemodData set earlier in Execute, so a failed EDR
                        // measurement reports no demodulated trace.
                        BluetoothDemodData = null;
                        m_Variables["BlockFreqErrorV"].Value = null;
                        m_Variables["RmsDEVMV"].Value = null;
                        m_Variables["PeakDEVMV"].Value = null;
                    }
                }
                else
                {
                    // The basic-rate path runs output power, then the initial carrier frequency
                    // from icftEngine, then modulation characteristics, then drift; all four read
                    // the same untrimmed FreqModV.
                    CalculateOutputPower();
                    icftEngine.FreqModV = demodConductor.FreqModV;
                    icftEngine.Oversampling = demodConductor.Oversampling;
                    icftEngine.Preamble = demodConductor.Preamble;
                    icftEngine.ExecuteTask();
                    m_Variables["CarrierFreq"].Value = icftEngine.CarrierFreq;

                    CalculateModChar();
                    freqDriftEngine.FreqModV = demodConductor.FreqModV;
                    freqDriftEngine.Oversampling = demodConductor.Oversampling;
                    freqDriftEngine.Preamble = demodConductor.Preamble;
                    freqDriftEngine.PayloadDataStartSymbol = demodConductor.PayloadDataStartSymbol;
                    freqDriftEngine.PayloadDataLength = demodConductor.PayloadDataLength;
                    freqDriftEngine.PacketType = demodConductor.PacketType;
                    // This path reports only MaxDrift and MaxDriftRate from the drift engine;
                    // MaxFreq stays NaN.
                    freqDriftEngine.ExecuteTask();
                    m_Variables["MaxDrift"].Value = freqDriftEngine.MaxDrift;
                    m_Variables["MaxDriftRate"].Value = freqDriftEngine.MaxDriftRate;
                    TrimDemodDataToPacket();
                }
            }
		}
    #endregion 
        

        #region ISupportDevice Methods
        /// <summary>
        /// Setup function.
        /// </summary>
        public override void Setup()
		{
            // Returns before touching anything when disabled, so the DEVM handler is not set up
            // either.
            if (!m_Enabled)
                return;

            m_Aborted = false;

            // The DEVM handler is prepared on every Setup, ahead of the results reset below.
            edrCFSMAEngine.Setup();

            // This reset must list the same keys and placeholder values as PresetResults. A new
            // result key has to be added to ConstructVariables, Setup and PresetResults together.
            m_Variables["ErrorStatus"].Value = ErrorStatus.NoError;
            m_Variables["DemodData"].Value = null;
            m_Variables["DemodBitsBin"].Value = null;
            m_Variables["LEAdvA"].Value = null;
            m_Variables["BlockFreqErrorV"].Value = null;
            m_Variables["RmsDEVMV"].Value = null;
            m_Variables["PeakDEVMV"].Value = null;
            m_Variables["PayloadLength"].Value = -1;
            m_Variables["Payload"].Value = -1;
            m_Variables["GFSKAvgPower"].Value = double.NaN;
            m_Variables["DPSKAvgPower"].Value = double.NaN;
            m_Variables["MeasuredBits"].Value = -1;
            m_Variables["ErrorBits"].Value = -1;
            m_Variables["BER"].Value = double.NaN;
            m_Variables["HeaderFreqOffset"].Value = double.NaN;
            m_Variables["MaxPosBlockFreqError"].Value = double.NaN;
            m_Variables["MaxNegBlockFreqError"].Value = double.NaN;
            m_Variables["MaxRmsDEVM"].Value = double.NaN;
            m_Variables["MaxPeakDEVM"].Value = double.NaN;
            m_Variables["NinetyNinthPercentileDEVM"].Value = double.NaN;
            m_Variables["DEVM99PassPercent"].Value = double.NaN;
            m_Variables["GuardInterval"].Value = double.NaN;
            m_Variables["BlocksIterated"].Value = -1;
            m_Variables["PeakPower"].Value = double.NaN;
            m_Variables["AvgPower"].Value = double.NaN;
            m_Variables["CarrierFreq"].Value = double.NaN;
            m_Variables["DeltaF1Avg"].Value = double.NaN;
            m_Variables["DeltaF1Groups"].Value = -1;
            m_Variables["DeltaF2Avg"].Value = double.NaN;
            m_Variables["DeltaF2Passes"].Value = double.NaN;
            m_Variables["DeltaF2Groups"].Value = -1;
            m_Variables["MaxDF1Max"].Value = double.NaN;
            m_Variables["MaxDF2Max"].Value = double.NaN;
            m_Variables["MinDF1Max"].Value = double.NaN;
            m_Variables["MinDF2Max"].Value = double.NaN;
            m_Variables["MaxFreq"].Value = double.NaN;
            m_Variables["MaxDrift"].Value = double.NaN;
            m_Variables["MaxDriftRate"].Value = double.NaN;
        }


        /// <summary>
        /// Constructs all result variables.
        /// </summary>
        protected override void ConstructVariables()
        {
            // Declares every result key with its placeholder: NaN for scalar measurements, -1 for
            // counts and lengths, null for vectors. PacketType is absent from Setup and
            // PresetResults, so it changes only when an enabled Execute writes it.
            m_Variables.Add("ErrorStatus", Agilent.SA.MAC.BTEnums.ErrorStatus.NoError);
            m_Variables.Add("DemodData", null);
            m_Variables.Add("DemodBitsBin", null);
            m_Variables.Add("LEAdvA", null);
            m_Variables.Add("BlockFreqErrorV", null);
            m_Variables.Add("RmsDEVMV", null);
            m_Variables.Add("PeakDEVMV", null);
            m_Variables.Add("PacketType", Agilent.SA.MAC.BTEnums.PacketTypeEnum.Null);
            m_Variables.Add("PayloadLength", -1);
            m_Variables.Add("Payload", -1);
            m_Variables.Add("GFSKAvgPower", double.NaN);
            m_Variables.Add("DPSKAvgPower", double.NaN);
            m_Variables.Add("MeasuredBits", -1);
            m_Variables.Add("ErrorBits", -1);
            m_Variables.Add("BER", double.NaN);
            m_Variables.Add("HeaderFreqOffset", double.NaN);
            m_Variables.Add("MaxPosBlockFreqError", double.NaN);
            m_Variables.Add("MaxNegBlockFreqError", double.NaN);
            m_Variables.Add("MaxRmsDEVM", double.NaN);
            m_Variables.Add("MaxPeakDEVM", double.NaN);
            m_Variables.Add("NinetyNinthPercentileDEVM", double.NaN);
            m_Variables.Add("DEVM99PassPercent", double.NaN);
            m_Variables.Add("GuardInterval", double.NaN);
            m_Variables.Add("BlocksIterated", -1);
            m_Variables.Add("PeakPower", double.NaN);
            m_Variables.Add("AvgPower", double.NaN);
            m_Variables.Add("CarrierFreq", double.NaN);
            m_Variables.Add("DeltaF1Avg", double.NaN);
            m_Variables.Add("DeltaF1Groups", -1);
            m_Variables.Add("DeltaF2Avg", double.NaN);
            m_Variables.Add("DeltaF2Passes", double.NaN);
            m_Variables.Add("DeltaF2Groups", -1);
            m_Variables.Add("MaxDF1Max", double.NaN);
            m_Variables.Add("MaxDF2Max", double.NaN); 
            m_Variables.Add("MinDF1Max", double.NaN);
            m_Variables.Add("MinDF2Max", double.NaN);
            m_Variables.Add("MaxFreq", double.NaN);
            m_Variables.Add("MaxDrift", double.NaN);
            m_Variables.Add("MaxDriftRate", double.NaN);
        }

		/// <summary>
		/// Obtains resources.
		/// </summary>
		public override void PrepareResources()
		{
			// Base resources are obtained first, then the conductor's; ReleaseResources undoes
			// them in the reverse order.
			base.PrepareResources();
			demodConductor.PrepareResources();
		}

		/// <summary>
		/// Releases resources.
		/// </summary>
		public override void ReleaseResources()
		{
			// The conductor is released before the base class, the mirror of PrepareResources.
			demodConductor.ReleaseResources();
			base.ReleaseResources();
        }

        /// <summary>
        /// Enables or disables the Measureement Enginer from execution.
        /// </summary>
        /// <value><c>true</c> to enable, <c>false</c> to disable</value>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // The flag is passed on to the DEVM handler; the null check covers the time after
                // Dispose has cleared that field.
                m_Enabled = value;

                if (edrCFSMAEngine != null)
                    edrCFSMAEngine.Enabled = value;
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// This method calculates Output Power
        /// </summary>
        private void CalculateOutputPower()
        {
            // The burst window depends on the sync type: IQDetection runs from the preamble to the
            // end of the payload, RFAmptd runs between the detected power edges, and any other
            // type spans the whole power vector. With the default markers of 20 and 80, the stop
            // and start percents are passed truncated to int.
            _outPowEngine.PowerV = demodConductor.PowerV;
            _outPowEngine.MeasStartPercent = (int)m_OutputPowerStartMarker;
            _outPowEngine.MeasStopPercent = (int)m_OutputPowerStopMarker;
            if(m_burstSyncType == BurstSyncType.IQDetection)
            {
                _outPowEngine.BurstStart = demodConductor.Preamble;
                _outPowEngine.BurstEnd = demodConductor.PayloadDataEnd;
            }
            else if(m_burstSyncType == BurstSyncType.RFAmptd)
            {
                _outPowEngine.BurstStart = demodConductor.BurstRisingEdge;
                _outPowEngine.BurstEnd = demodConductor.BurstFallingEdge;
            }
            else
            {
                // The fallback window starts at sample 0 and ends at the full PowerV length.
                _outPowEngine.BurstStart = 0;
                _outPowEngine.BurstEnd = demodConductor.PowerV.Length;
            }
            _outPowEngine.ExecuteTask();
            // PeakPower comes from the conductor rather than the power engine, so it does not
            // depend on the markers or the burst window.
            m_Variables["PeakPower"].Value = demodConductor.PeakPower;
            m_Variables["AvgPower"].Value = _outPowEngine.AvgPower;
        }
        /// <summary>
        /// This method calculates Modulation Character Metrics
        /// </summary>
        private void CalculateModChar()
        {
            // The modulation engine receives the payload header decode and the coding scheme as
            // well as the frequency trace; on the ULP path its PayLoad output then drives the
            // drift engine's payload type.
            _modCharEngine.FreqModV = demodConductor.FreqModV;
            _modCharEngine.Oversampling = demodConductor.Oversampling;
            _modCharEngine.Preamble = demodConductor.Preamble;                        
            _modCharEngine.PayloadDataStartSymbol = demodConductor.PayloadDataStartSymbol;
            _modCharEngine.PayloadDataLength = demodConductor.PayloadDataLength;
            _modCharEngine.PacketType = demodConductor.PacketType;
            _modCharEngine.CodingScheme = demodConductor.CodingScheme;
            _modCharEngine.PayloadHeaderDecodeV = demodConductor.PayloadHeaderDecodeV;
            _modCharEngine.ExecuteTask();
            m_Variables["Payload"].Value = _modCharEngine.PayLoad;
            m_Variables["MinDF1Max"].Value = _modCharEngine.MinDeltaF1Max;
            m_Variables["MaxDF1Max"].Value = _modCharEngine.MaxDeltaF1Max;
            m_Variables["MinDF2Max"].Value = _modCharEngine.MinDeltaF2Max;
            m_Variables["MaxDF2Max"].Value = _modCharEngine.MaxDeltaF2Max;
            m_Variables["DeltaF1Avg"].Value = _modCharEngine.DeltaF1Avg;
            m_Variables["DeltaF1Groups"].Value = _modCharEngine.NumDeltaF1Groups;
            m_Variables["DeltaF2Avg"].Value = _modCharEngine.DeltaF2Avg;
            m_Variables["DeltaF2Groups"].Value = _modCharEngine.NumDeltaF2Groups;
            if (_modCharEngine.DeltaF2MaxNumMeas > 0)
            {
                // Multiplying by 100.0 first keeps the division in floating point: 45 passes out
                // of 50 measurements give 90.0.
                m_Variables["DeltaF2Passes"].Value = (_modCharEngine.DeltaF2MaxNumPasses * 100.0) / _modCharEngine.DeltaF2MaxNumMeas;
            }
            else
            {
                // With no measurements the pass rate is reported as NaN rather than dividing by
                // zero.
                m_Variables["DeltaF2Passes"].Value = double.NaN;
            }
        }
        /// <summary>
        /// This method shifts the demodulated data so that it starts half a symbol before
        /// the preamble and cuts it to the length of the packet.
        /// </summary>
        private void TrimDemodDataToPacket()
        {
            // Preamble and oversampling are both sample counts on the same grid as the demodulated
            // data, and they set where the copy starts and the symbol size used for rounding.
            int preamble = demodConductor.Preamble;
            int oversampling = demodConductor.Oversampling;

            // Nothing is trimmed when the preamble is at index 0 or lies past the end of the data;
            // the trace is then left at its full length.
            if (BluetoothDemodData.Length > preamble && preamble > 0)
            {
                int newLength = BluetoothDemodData.Length - preamble;
                int packetSamples = demodConductor.PacketLength * oversampling;

                // A packet with no payload and at least two symbols of samples beyond the packet
                // keeps all of it, rounded down to whole symbols. With oversampling 10, 1237
                // samples after the preamble and an 800-sample packet, the excess is 437, so the
                // length becomes 1230.
                if (demodConductor.PayloadDataLength == 0 && newLength - packetSamples >= 2 * oversampling)
                {
                    newLength = newLength / oversampling * oversampling;
                }
                else if (newLength > packetSamples)
                {
                    // In every other case the length is capped at the packet: 1237 samples with a
                    // 1000-sample packet become 1000, and a shorter trace stays as it is.
                    newLength = packetSamples;
                }

                // The copy starts half a symbol before the preamble, or at the first sample when
                // the preamble is closer to the start than that. With oversampling 10 and
                // preamble 100, startOffset is 95, so the output begins five samples early. Index
                // plus startOffset stays below the old length because newLength is at most Length
                // minus preamble, and startOffset is never above preamble.
                int startOffset = Math.Max(0, preamble - oversampling / 2);
                // The copy runs forward and startOffset is never negative, so each read index is
                // at or after the write index and no sample is overwritten before it is read.
                for (int index = 0; index < newLength; index++)
                {
                    BluetoothDemodData[index] = BluetoothDemodData[index + startOffset];
                }
                // Resizing drops the tail that is left over after the shift.
                BluetoothDemodData.Resize(newLength);
            }
        }
        /// <summary>
        /// This method preset the results.
        /// </summary>
        private void PresetResults()
        {
            // Runs at the start of every enabled Execute, with the same keys and values as Setup,
            // so each capture starts from placeholders.
            m_Variables["ErrorStatus"].Value = ErrorStatus.NoError;
            m_Variables["DemodData"].Value = null;
            m_Variables["DemodBitsBin"].Value = null;
            m_Variables["LEAdvA"].Value = null;
            m_Variables["BlockFreqErrorV"].Value = null;
            m_Variables["RmsDEVMV"].Value = null;
            m_Variables["PeakDEVMV"].Value = null;
            m_Variables["PayloadLength"].Value = -1;
            m_Variables["Payload"].Value = -1;
            m_Variables["GFSKAvgPower"].Value = double.NaN;
            m_Variables["DPSKAvgPower"].Value = double.NaN;
            m_Variables["MeasuredBits"].Value =  -1;
            m_Variables["ErrorBits"].Value = -1;
            m_Variables["BER"].Value = double.NaN;
            m_Variables["HeaderFreqOffset"].Value = double.NaN;
            m_Variables["MaxPosBlockFreqError"].Value = double.NaN;
            m_Variables["MaxNegBlockFreqError"].Value = double.NaN;
            m_Variables["MaxRmsDEVM"].Value = double.NaN;
            m_Variables["MaxPeakDEVM"].Value = double.NaN;
            m_Variables["NinetyNinthPercentileDEVM"].Value = double.NaN;
            m_Variables["DEVM99PassPercent"].Value = double.NaN;
            m_Variables["GuardInterval"].Value = double.NaN;
            m_Variables["BlocksIterated"].Value = -1;
            m_Variables["PeakPower"].Value = double.NaN;
            m_Variables["AvgPower"].Value = double.NaN;
            m_Variables["CarrierFreq"].Value = double.NaN;
            m_Variables["DeltaF1Avg"].Value = double.NaN;
            m_Variables["DeltaF1Groups"].Value = -1;
            m_Variables["DeltaF2Avg"].Value = double.NaN;
            m_Variables["DeltaF2Passes"].Value = double.NaN;
            m_Variables["DeltaF2Groups"].Value = -1;
            m_Variables["MaxDF1Max"].Value = double.NaN;
            m_Variables["MaxDF2Max"].Value = double.NaN;
            m_Variables["MinDF1Max"].Value = double.NaN;
            m_Variables["MinDF2Max"].Value = double.NaN;
            m_Variables["MaxFreq"].Value = double.NaN;
            m_Variables["MaxDrift"].Value = double.NaN;
            m_Variables["MaxDriftRate"].Value = double.NaN;
        }
        #endregion

        #region members

        // IQ I/Q magnitude array in volts
        private ArraySegmentEx<float> m_iqV;

        // number of IQ samples
        private int m_iqSamples;

        // sample rate in Hz
        private double m_sampRate = 10000000.0;

        // default percent into burst to sample
        private double m_OutputPowerStartMarker = 20.0;
        /// <summary>
        /// These markers are cast to int when handed to the power engines, so fractional percents
        /// are truncated.
        /// </summary>
        private double m_OutputPowerStopMarker = 80.0;
        private double m_GFSKStartMarker = 20.0;
        private double m_GFSKStopMarker = 80.0;
        private double m_DPSKStartMarker = 20.0;
        private double m_DPSKStopMarker = 80.0;

        /// <summary>
        /// Information bandwidth in hertz, passed to DemodConductor.Go on every Execute; the
        /// default is 3 MHz.
        /// </summary>
        private double _infoBW = 3000000.0;

        /// <summary>
        /// Set only at the end of Dispose, after base.Dispose.
        /// </summary>
        private bool m_disposed; // track calls to Dispose/Finalize

        // Current bluetooth packet type
        private BTEnums.PacketTypeEnum m_packetTypeInput = BTEnums.PacketTypeEnum.AutoDetect;
        // Current bluetooth Symbol Rate
        private double _symbolRate = 1000000.0;

        /// <summary>
        /// Used only in Initialize, to build the DEVM handler.
        /// </summary>
        private IBebopServer m_bebopServer;

		// Demodulator Engines
        DemodConductor demodConductor;

        /// <summary>
        /// The measurement engines are created in Initialize and reused across captures. Any input
        /// not reassigned before ExecuteTask keeps its value from the previous run.
        /// </summary>
        BTOutputPowerEngine     _outPowEngine;
        BTModCharEngine         _modCharEngine;
        BTICFTEngine            icftEngine;
        BTCarrierFreqDriftEngine freqDriftEngine;
        BTULPCarrierFreqDriftEngine ulpFreqDriftEngine;
        BTEDRRelativeTransmitPowerEngine edrRTPEngine;
        BTEDRDifferentialPhaseEncodingEngine edrDPEEngine;
        BebopBTDevmHandler edrCFSMAEngine;

        /// <summary>
        /// Defaults applied when no caller sets them: IQ-detected burst limits, IQ compensation on,
        /// and the 99th-percentile DEVM initialisation on.
        /// </summary>
        private BTEnums.BurstSyncType m_burstSyncType = BTEnums.BurstSyncType.IQDetection;
        private bool m_IQCompensation = true;
        private bool m_init99DEVM = true;

        // memory managers
        private ArrayManager<float>     m_ArrayMgrFloat;

        /// <summary>
        /// Both limits are passed to the DEVM handler on each EDR run.
        /// </summary>
        private float  m_limit8DPSK = 1.0F;   //default to standard value for performance measurement
        private float  m_limitDQPSK = 1.0F;   //default to standard value for performance measurement

        #endregion

        #region public properties
        /// <summary>
        /// Like the other write-only settings here, the value is only stored and takes effect at
        /// the next Execute.
        /// </summary>
        public double SampleRate
        {
            set { m_sampRate = value; }
        }

        public double InfoBW
        {
            set { _infoBW = value; }
        }

        public double OutputPowerStartMarker
        {
            set { m_OutputPowerStartMarker = value; }
        }
        public double OutputPowerStopMarker
        {
            set { m_OutputPowerStopMarker = value; }
        }

        public double GFSKStartMarker
        {
            set { m_GFSKStartMarker = value; }
        }
        public double GFSKStopMarker
        {
            set { m_GFSKStopMarker = value; }
        }

        public double DPSKStartMarker
        {
            set { m_DPSKStartMarker = value; }
        }
        public double DPSKStopMarker
        {
            set { m_DPSKStopMarker = value; }
        }

        public BTEnums.PacketTypeEnum PacketTypeInput
        {
            set { m_packetTypeInput = value; }
        }

        public bool IQCompensation
        {
            set { m_IQCompensation = value; }
        }

        public bool Init99DEVM
        {
            set { m_init99DEVM = value; }
        }

        public float Limit8DPSK
        {
            set { m_limit8DPSK = value; }
        }

        public float LimitDQPSK
        {
            set { m_limitDQPSK = value; }
        }
        #endregion

        /// <summary>
        /// The IQ buffer and IQ_Samples are passed together to DemodConductor.Go, which receives
        /// both separately.
        /// </summary>
        public ArraySegmentEx<float> IQ_Data_Volts
        {
            set { m_iqV = value; }
        }

        public int IQ_Samples
        {
            set { m_iqSamples = value; }
        }

        /// <summary>
        /// The 89600 Licensed Bluetooth BFP enable/disable flag
        /// </summary>	
        public bool LicensedBluetoothBFP
        {
            // Unlike the other settings, this is forwarded straight to the conductor rather than
            // kept in a field; the conductor exists once Initialize has run.
            set
            {
                if (demodConductor != null)
                {
                    demodConductor.BluetoothBFPEnable = value;
                }

            }
        }

        /// <summary>
        /// The center frequency in MHz
        /// </summary>	
        public int CenterFreqMHz
        {
            // Forwarded straight to the conductor as well, in MHz and as an integer.
            set
            {
                if (demodConductor != null)
                {
                    demodConductor.CenterFreqMHz = value;
                }

            }
        }
    }
}
