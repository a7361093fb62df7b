/*
 * Demodulates a captured EV-DO signal slot by slot through the Bebop interface and folds each
 * slot's results into shared, averaged outputs. Execute hands the whole capture to the interface
 * once and decides how many slots to process. For each slot it clears the per-slot flags, lets
 * NextBopGoSlot run the passes that CalcGos allows (pilot, MAC, data with an optional preamble
 * pass, and ORU-based data-with-preamble and overall passes), and then calls AverageResults. The
 * Go methods fill per-node output tables and set per-node flags held in instance fields, and
 * AverageResults reads those flags to either average a node's values under prefixed keys or write
 * NaN. Code-domain power averages live in CalcEngineOutputData, are built by Reset and persist
 * across runs, while the per-slot statistics are cleared on every Execute.
 */
namespace Agilent.SA.MAC.Msr
{
    using System;
    using System.Collections;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.MAC.EVDO;
    using Agilent.SA.Utils;
    using Bebop;

    /// <summary>
    /// BebopCalcEngineEvdoFwd class
    /// </summary>
    public class BebopCalcEngineEvdoFwd : BebopCalcEngine
    {
        /// <summary>
        /// Peak EVM and frequency error readings equal to this value are reported as NaN by
        /// AveragingSub instead of entering the running peak, and the NaN then sticks for the rest
        /// of that average.
        /// </summary>
        private const double INVALID_RESULT_VALUE = -999; // should be same with agilentDefaults in the target Bebop handlers.

        //---- Variables that are repeatedly used inside each slot process
        private BebopRhoCdma1xevHandler.SlotExaminedType _thisSlotType;

        /// <summary>
        /// Preamble length reported by the data pass of the current slot. A value of 0 means no
        /// preamble: the preamble pass is skipped, plain data results are used, and the data
        /// interval coefficient stays 1.
        /// </summary>
        private int _preambleLengthSlot;

        /// <summary>
        /// Holds -999 when no preamble index was found; AverageResults reports any negative value
        /// as NaN.
        /// </summary>
        private int _preambleMacIndexSlot;

        private bool _bebopSlotRtn;

        /// <summary>
        /// True only when every node requested for this slot finished and CalcGos did not mark the
        /// slot as skipped; it is forced false on abort or when the first slot has no chips for the
        /// examiner.
        /// </summary>
        private bool _thisSlotMeasured;

        /// <summary>
        /// Set by CalcGos from the slot type examination. Only when this is true can AverageResults
        /// take data results for the slot.
        /// </summary>
        private bool _thisSlotActive;

        /// <summary>
        /// Per-node success flags. SetFalseToSlotMeasValidFlags clears all of them at the start of
        /// each slot, and the Go methods set only the flags of the passes they run. AverageResults
        /// averages a node's table only when its flag is true and writes NaN otherwise.
        /// </summary>
        private bool _thisSlotMeasured_pilot;

        private bool _thisSlotMeasured_MAC;

        private bool _thisSlotMeasured_preamble;

        private bool _thisSlotMeasured_data;

        /// <summary>
        /// Set by GoDataWithPreamble. When PreambleInclude is on and a preamble was found, this
        /// flag selects the with-preamble table for the data results.
        /// </summary>
        private bool _thisSlotMeasured_dataWithPreamble;

        /// <summary>
        /// Set by GoOverall. It stays true only when the first overall run, its output read and the
        /// second run all succeed.
        /// </summary>
        private bool _thisSlotMeasured_all;

        private EvdoCdpResultStats _evdoCdpResultSlotMac;

        private EvdoCdpResultStats _evdoCdeResultSlotMac;

        private EvdoCdpResultStats _evdoCdpResultSlotData;

        private EvdoCdpResultStats _evdoCdeResultSlotData;

        private CdpResultsAverage _avgPeakCdpMac_I;

        private CdpResultsAverage _avgPeakCdpMac_Q;

        private CdpResultsAverage _avgPeakCdpData_I;

        private CdpResultsAverage _avgPeakCdpData_Q;

        /// <summary>
        /// Per-thread output table fetched in Execute. It holds the per-node tables, the slot type
        /// examiner and the per-slot statistics objects.
        /// </summary>
        private Hashtable _bebopOutputData;

        /// <summary>
        /// Per-node output tables that the Go methods fill through getOutputData and that
        /// AveragingSub reads by their 'global...' result keys.
        /// </summary>
        private Hashtable _outputsDataSlot_pilot;

        private Hashtable _outputsDataSlot_MAC;

        /// <summary>
        /// data_wop is filled by the plain data CDE pass and also carries the preamble index, the
        /// preamble length and the CDP vectors. data_wp is filled by the ORU pass run with
        /// overallRhoType 3.
        /// </summary>
        private Hashtable _outputsDataSlot_data_wop;

        private Hashtable _outputsDataSlot_data_wp;

        private Hashtable _outputsDataSlot_preamble;

        /// <summary>
        /// Filled by the two overall ORU runs, with overallRhoType 1 and 2 respectively.
        /// </summary>
        private Hashtable _outputsDataSlot_all1;

        private Hashtable _outputsDataSlot_all2;

        // For modulation format and active flag given as the correct answer to demodulation
        private float[] _dataActiveSetV = new float[1];

        /// <summary>
        /// Both start with one element. CreateDataSetupVector resizes them to the total code count
        /// of the data levels and then reuses them across slots while that count stays the same.
        /// </summary>
        private float[] _dataModSetV = new float[1];

        // Holds the ORU parameters that are read from the Bebop interface and written back to it.
        private Hashtable _parameterDataOru = new Hashtable();

        /// <summary>
        /// Initializes a new instance of the BebopCalcEngineEvdoFwd class.
        /// </summary>
        public BebopCalcEngineEvdoFwd()
        {
        }

        /// <summary>
        /// The BebopCalcEngineEvdoFwd copy constructor. /// <param name="BebopCalcEngineEvdoFwd">The
        /// instance of BebopCalcEngineEvdoFwd to clone.</param>
        /// </summary>
        protected BebopCalcEngineEvdoFwd(BebopCalcEngineEvdoFwd original)
            : base(original)
        {
            // Only configuration is carried over. The per-slot fields, output tables and averaging
            // objects are not copied; Execute and Reset set them up on the clone.
            this.SampleInterval = original.SampleInterval;
            this.TriggerSource = original.TriggerSource;
            this.HalfslotFlag = original.HalfslotFlag;
            this.ModFormatIDMode = original.ModFormatIDMode;
            this.ModFormatType = original.ModFormatType;
            this.ActiveAutoMan = original.ActiveAutoMan;
            this.OverallOnOff = original.OverallOnOff;
            this.ActiveIDThresholdSettingMode = original.ActiveIDThresholdSettingMode;
            this.ActiveIDPowerThresholdInDB = original.ActiveIDPowerThresholdInDB;
            this.RhoIdleSlotThreshold = original.RhoIdleSlotThreshold;
            this.EnableMultiChannelTimingCompensation = original.EnableMultiChannelTimingCompensation;
            this.MeasSlotTypeActive = original.MeasSlotTypeActive;
            this.PreambleInclude = original.PreambleInclude;
            this.UseMultiChannelEstimator = original.UseMultiChannelEstimator;
            this.MeasTypeLog = original.MeasTypeLog;
            this.MeasTypeRel = original.MeasTypeRel;
            this.TotalAverageNumber = original.TotalAverageNumber;
            // The clone gets a fresh table with the same keys and values, so later writes to the
            // clone's ParameterData keys leave the original's table unchanged. Reference-type
            // values are shared between the two tables.
            this.ParameterData = new Hashtable();
            foreach (string key in original.ParameterData.Keys)
            {
                this.ParameterData.Add(key, original.ParameterData[key]);
            }
        }

        /// <summary>
        /// Clone the BebopCalcEngineEvdoFwd object
        /// </summary> 
        /// <returns>The new object</returns>
        public override object Clone()
        {
            // Goes through the copy constructor, so the base part is copied by the base class
            // constructor.
            return new BebopCalcEngineEvdoFwd(this);
        }

        /// <summary>
        /// Gets or sets _halfslotFlag
        /// </summary>
        public int HalfslotFlag
        {
            // Written to the 'halfslotFlag' parameter only before the MAC pass.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets mod format ID mode
        /// </summary>
        public int ModFormatIDMode
        {
            // Sent as 'modFormatIDMode' for the data pass only; the pilot, MAC and preamble passes
            // send 0.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ModFormatType 
        /// </summary>
        public int ModFormatType
        {
            // Fills the first 16 entries of the 'modFormatUserEntryV' vector sent with the data
            // pass; the remaining entries are 0.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value that indicates whether the section of 
        /// active flag setup is "Auto(true)" or "Manual(false)"
        /// </summary>
        public bool ActiveAutoMan
        {
            // When false, the data pass uses active ID mode 9 with an 'activeFlagUserEntryV'
            // vector whose first 16 entries are 1. When true, the threshold mode set by
            // ActiveIDThresholdSettingMode applies.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value that indicates whether the overall demodulation measurement 
        /// is ON (true) or OFF (false)
        /// </summary>
        public bool OverallOnOff
        {
            // Decides whether active slots also get the two overall ORU runs; idle slots never get
            // them.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Active ID threshold setting mode
        /// </summary>
        public bool ActiveIDThresholdSettingMode
        {
            // True selects active ID mode 0 and, for the preamble pass, a fixed -10 dB threshold.
            // False selects mode 2 with ActiveIDPowerThresholdInDB.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Active ID power threshold in dB
        /// </summary>
        public float ActiveIDPowerThresholdInDB
        {
            // Sent with every CDE pass; the preamble pass replaces it with -10 dB when
            // ActiveIDThresholdSettingMode is true.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the threshold of rho for judging idle slot.
        /// </summary>
        public double RhoIdleSlotThreshold
        {
            // Passed to the slot type examiner when it is initialized on the first slot of a
            // frame.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the flag to enable/disable multi channel timing compensation.
        /// </summary>
        public bool EnableMultiChannelTimingCompensation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the measurement slot type.
        /// </summary>
        public MeasSlotType MeasSlotTypeActive
        {
            // ALL lets active slots be measured in full and makes idle slots be skipped. Any other
            // value measures idle slots (pilot and MAC only) and skips active ones, unless forceGo
            // is set; see CalcGos.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the flag to to use preamble during demodulation
        /// </summary>
        public bool PreambleInclude
        {
            // When this is on and the data pass reports a preamble, the data EVM, error and rho
            // results come from the with-preamble ORU pass instead of the plain data pass.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether to use MCE or not
        /// </summary>
        public bool UseMultiChannelEstimator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the code domain power is reported in log scale
        /// </summary>
        public bool MeasTypeLog
        {
            // When true, peak code powers are converted to dB. When false, absolute powers are
            // scaled to mW and relative ones stay as plain ratios.
            get;
            set;
        }

        /// <summary>
        /// Selects whether the relative (true) or absolute (false) max and min code powers are read
        /// from the averaging objects.
        /// </summary>
        public bool MeasTypeRel
        {
            get;
            set;
        }

        /// <summary>
        /// Total number of slots to average. Above 1, each Execute processes a whole frame of
        /// slots, cut short on the last run, and AverageCount keeps growing across runs; at 1 or
        /// below only one slot is processed and every slot counts as the first.
        /// </summary>
        public int TotalAverageNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Reset the current instance
        /// </summary>
        internal override void Reset()
        {
            // The averaging objects are rebuilt before the base reset. CreateCdpResultAverageStats
            // casts 'EVDODownSubtype' from ParameterData, so that key must hold a boxed int by
            // then.
            CreateCdpResultAverageStats();
            base.Reset();
        }

        /// <summary>
        /// Setup this instance of BebopCalcEngineEvdoFwd
        /// </summary>
        /// <param name="handler">The handler owns this instance</param>
        internal override void Setup(IMacEngine handler)
        {
            base.Setup(handler);

            // Unboxed with a direct cast, so the handler variable must hold a double. A positive
            // value later sets 'samplingFrequency' to its reciprocal for every CDE pass.
            this.SampleInterval = (double)handler.Variables["SampleInterval"].Value;
        }

        /// <summary>
        /// Execute this instance of BebopCalcEngineEvdoFwd
        /// </summary>
        internal override void Execute()
        {
            // Init-only runs just push the configuration and parameters to the handler and set it
            // up; no samples are processed.
            if (base.InitOnly)
            {
                this.BebopHandler.BopConfiguration = base.BopConfiguration;
                this.BebopHandler.ParameterData = base.ParameterData;
                this.BebopHandler.Setup();
                return;
            }

            ManagedBebopInterfaceWrapper bebopInterface = this.BebopHandler.InnerBebopInterface;

            // The configuration is written to the raw interface before the handler is initialized
            // and before any slot pass runs.
            MsrBebopHandler.SetBopConfiguration(bebopInterface, base.BopConfiguration, 1);
            
            this.InitializeBebopHandler();

            this.BebopHandler.InputData = base.Data;

            // The thread output table and the seven per-node tables it names must already exist. A
            // missing one leaves a field null, and the first indexer call on that field then
            // throws.
            this._bebopOutputData = base.ThreadData[base.ThreadOutputDataKey] as Hashtable;
            this._outputsDataSlot_pilot = (Hashtable)this._bebopOutputData["OutputPilot"];
            this._outputsDataSlot_MAC = (Hashtable)this._bebopOutputData["OutputMac"];
            this._outputsDataSlot_data_wop = (Hashtable)this._bebopOutputData["OutputDataWop"];
            this._outputsDataSlot_data_wp = (Hashtable)this._bebopOutputData["OutputDataWp"];
            this._outputsDataSlot_preamble = (Hashtable)this._bebopOutputData["OutputPreamble"];
            this._outputsDataSlot_all1 = (Hashtable)this._bebopOutputData["OutputAll1"];
            this._outputsDataSlot_all2 = (Hashtable)this._bebopOutputData["OutputAll2"];

            // Called for each vector name that AverageResults and NextBopGoSlot later look up as a
            // ManagedVector in these tables.
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("scrambledChipV", this._outputsDataSlot_pilot);
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("unnormalizedCDPV", this._outputsDataSlot_MAC);
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("unnormalizedCDEV", this._outputsDataSlot_MAC);
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("activeChannelListV", this._outputsDataSlot_MAC);
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("cdeDenominatorV", this._outputsDataSlot_MAC);
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("unnormalizedCDPV", this._outputsDataSlot_data_wop);
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("unnormalizedCDEV", this._outputsDataSlot_data_wop);
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("activeChannelListV", this._outputsDataSlot_data_wop);
            CalcEngineEvdoUtility.AddBebopVectorIfNotExist("cdeDenominatorV", this._outputsDataSlot_data_wop);

            // Clears only the per-slot statistics; the running averages in CalcEngineOutputData
            // are left as they are.
            this.CreateCdpResultStats(this._bebopOutputData);

#region Core loop run() for each calling
            if (base._aborted)
            {
                return;
            }

            // Set slot waveform frame data
            ManagedVector inputVector = new ManagedVector();
            // The whole capture is handed over once as 'variableSampledV'. Each slot pass then
            // selects its slot through 'evmSlotIndex'.
            inputVector.Data = base.Data;
            inputVector.Type = "Complex";
            inputVector.Length = base.Data.Length;
            bool boolRtn = bebopInterface.setInputData("variableSampledV", inputVector);

            int slotNumPerFrame = 1;
            if (this.TotalAverageNumber > 1)
            {
                // 'totalNumSlots' must be a boxed int for this cast.
                slotNumPerFrame = (int)this.ParameterData["totalNumSlots"];
                // On the run where RunCount equals AverageNumber, only the remainder of
                // TotalAverageNumber is processed. For example, with 10 slots in total and 4 per
                // frame, (9 % 4) + 1 = 2, so the runs give 4 + 4 + 2; with 8 in total the formula
                // gives 4. The result is never 0.
                if (base.RunCount == base.AverageNumber)
                {
                    slotNumPerFrame =  ((this.TotalAverageNumber - 1) % slotNumPerFrame) + 1;
                }
            }

            for (int iSlot = 0; iSlot < slotNumPerFrame; iSlot++)
            {
                if (base._aborted)
                {
                    return;
                }

                // Flags must be cleared before each slot because the Go methods set only the flags
                // of the passes they run, while AverageResults reads all of them.
                this.SetFalseToSlotMeasValidFlags();
                this.CompositeAnalysis(iSlot);

                if (this.TotalAverageNumber > 1)
                {
                    // Reading AverageCount, averaging and incrementing the count happen under one
                    // lock on the output table. Code that locks the same table therefore never
                    // sees a half-updated average or reuses a count.
                    lock(base.CalcEngineOutputData)
                    {
                        int tmpAvgCount = base.AverageCount;
                        this.AverageResults(this._bebopOutputData, tmpAvgCount);
                        base.AverageCount = tmpAvgCount + 1;
                    }
                }
                else
                {
                    // -1 makes averageCountForTrace equal 1 in AverageResults, so every slot is
                    // handled as the first of its average.
                    this.AverageResults(this._bebopOutputData, -1);
                }
            }
#endregion
        }

        /// <summary>
        /// Averages the overall result data
        /// </summary>
        /// <param name="bebopOutputData">bebop output data</param>
        /// <param name="averageCount">number of averaging</param>
        protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            // Turns the 0-based count into a 1-based slot position, for example 0 becomes 1. The
            // -1 passed in single-slot mode gives 0, which is raised to 1.
            int averageCountForTrace = averageCount + 1;
            if (averageCountForTrace <= 0)
            {
                averageCountForTrace = 1;
            }

            if (this._thisSlotMeasured_pilot)
            {
                // firstPcgIndex is written only for the first averaged slot; later slots leave it
                // alone.
                this.AveragingSub(this._outputsDataSlot_pilot, base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixPilot, averageCountForTrace);
                if (averageCountForTrace == 1)
                {
                    base.CalcEngineOutputData["firstPcgIndex"] = Convert.ToDouble(this._outputsDataSlot_pilot["firstPcgIndex"]);
                }
            }
            else // this._thisSlotMeasured_pilot == false
            {
                this.ReturnInvalidResults(base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixPilot);
                if (averageCountForTrace == 1)
                {
                    base.CalcEngineOutputData["firstPcgIndex"] = double.NaN;
                }
            }

            if (this._thisSlotMeasured_MAC)
            {
                this.AveragingSub(this._outputsDataSlot_MAC, base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixMac, averageCountForTrace);

                float[] unnormalizedCDPV = null;
                if (this._outputsDataSlot_MAC["unnormalizedCDPV"] is ManagedVector)
                {
                    unnormalizedCDPV = ((ManagedVector)this._outputsDataSlot_MAC["unnormalizedCDPV"]).Data as float[];
                }

                float[] unnormalizedCDEV = null;
                if (this._outputsDataSlot_MAC["unnormalizedCDEV"] is ManagedVector)
                {
                    unnormalizedCDEV = ((ManagedVector)this._outputsDataSlot_MAC["unnormalizedCDEV"]).Data as float[];
                }

                float[] activeChannelListV = null;
                if (this._outputsDataSlot_MAC["activeChannelListV"] is ManagedVector)
                {
                    activeChannelListV = ((ManagedVector)this._outputsDataSlot_MAC["activeChannelListV"]).Data as float[];
                }

                float[] cdeDenominatorV = null;
                if (this._outputsDataSlot_MAC["cdeDenominatorV"] is ManagedVector)
                {
                    cdeDenominatorV = ((ManagedVector)this._outputsDataSlot_MAC["cdeDenominatorV"]).Data as float[];
                }

                // The code-domain work runs only when all four MAC vectors came back non-empty;
                // otherwise MaxMacInactivePower is reported as NaN for this slot.
                if (unnormalizedCDPV != null && unnormalizedCDPV.Length != 0 &
                    unnormalizedCDEV != null && unnormalizedCDEV.Length != 0 &
                    activeChannelListV != null && activeChannelListV.Length != 0 &
                    cdeDenominatorV != null && cdeDenominatorV.Length != 0)
                {
                    // 'EVDODownSubtype' selects the MAC code level: 7 for subtypes 2 and 3 and 6
                    // otherwise.
                    int subType = (int)ParameterData["EVDODownSubtype"];
                    int _targetCodeLevel = 0;
                    int _minCodeLevel = 0;
                    int _maxCodeLevel = 0;
                    GetCodeLevel(BurstType.MAC, subType, ref _targetCodeLevel, ref _minCodeLevel, ref _maxCodeLevel);
                    // For MAC the target and minimum levels are equal, so element 0 of
                    // cdeDenominatorV is used.
                    double _cdeDenominator = RetrieveCdeDenomFromBV(cdeDenominatorV, _targetCodeLevel, _minCodeLevel);
                    _evdoCdeResultSlotMac.SetNewResult(unnormalizedCDEV, null, 1, _cdeDenominator);
                    _evdoCdpResultSlotMac.SetNewResult(unnormalizedCDPV, activeChannelListV, 1E00);
                    _evdoCdpResultSlotMac.SetDataForAverage();

                    double[] tmpCdpResultTraceIArray = _evdoCdpResultSlotMac.CdpResultsArray[1].CdpTraceForAverage;
                    double[] tmpCdpResultTraceQArray = _evdoCdpResultSlotMac.CdpResultsArray[2].CdpTraceForAverage;
                    bool[] tmpActiveFlagArray = _evdoCdpResultSlotMac.CdpResultsArray[1].CdpActiveTraceForAverage;
                    bool[] tmpInactiveFlagArray = _evdoCdpResultSlotMac.CdpResultsArray[2].CdpActiveTraceForAverage;
                    double tmpRefPowerInVoltMagSqrLatest = _evdoCdeResultSlotMac.IRefPowerInVoltMagSqrLatest;

                    // Re-fetched from CalcEngineOutputData when the field is null, as on a clone,
                    // whose copy constructor does not carry these fields over.
                    if (this._avgPeakCdpMac_I == null)
                    {
                        this._avgPeakCdpMac_I = (CdpResultsAverage)(base.CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpMacI]);
                    }

                    // A MAC slot enters the average with a full interval weight of 1.
                    this._avgPeakCdpMac_I.SetNewResult(tmpCdpResultTraceIArray, tmpActiveFlagArray, 1e0, tmpRefPowerInVoltMagSqrLatest);
                    if (this._avgPeakCdpMac_Q == null)
                    {
                        this._avgPeakCdpMac_Q = (CdpResultsAverage)(base.CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpMacQ]);
                    }

                    this._avgPeakCdpMac_Q.SetNewResult(tmpCdpResultTraceQArray, tmpInactiveFlagArray, 1e0, tmpRefPowerInVoltMagSqrLatest);
                    double MaxInactivePower = 0.0;
                    int MaxInactivePowerCodeLevel = 0;
                    int MaxInactivePowerCodeIndex = 0;

                    // Turns the volts-squared-to-dBm offset into a linear factor. An offset of 10
                    // dB gives 10, so an absolute linear power of 0.5 V² would be reported as 5
                    // mW.
                    double dm_const_VoltSqrToMilliW = IoUtils.GetVoltsSqToDbmForInput();
                    double v2mw = System.Math.Pow(10, dm_const_VoltSqrToMilliW / 10.0);

                    this.GrabMaxInactivePowerFromCdpResultStats(this._avgPeakCdpMac_I,
                                                                    this._avgPeakCdpMac_Q,
                                                                    this.MeasTypeRel,
                                                                    this.MeasTypeLog,
                                                                    v2mw,
                                                                    ref MaxInactivePower,
                                                                    ref MaxInactivePowerCodeIndex,
                                                                    ref MaxInactivePowerCodeLevel);

                    base.CalcEngineOutputData["MaxMacInactivePower"] = MaxInactivePower;
                }
                else
                {
                    base.CalcEngineOutputData["MaxMacInactivePower"] = double.NaN;
                }
            }
            else // this._thisSlotMeasured_MAC == false
            {
                this.ReturnInvalidResults(base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixMac);
                base.CalcEngineOutputData["MaxMacInactivePower"] = double.NaN;
            }

            // >>>>> case of non-active slot
            bool activerUse = false;
            // activerUse becomes true only when an active slot's data results were taken from one
            // of the two data tables. The CDP extremes and the preamble outputs below all depend
            // on it.
            if (this._thisSlotActive)
            {
                // Plain data results are used when preamble inclusion is off or no preamble was
                // found. The with-preamble branch needs PreambleInclude and a successful ORU pass.
                // If preamble inclusion is on, a preamble was found and the ORU pass failed,
                // neither branch runs and the data outputs become NaN.
                if (this._thisSlotMeasured_data && ((!this.PreambleInclude) || this._preambleLengthSlot == 0))
                {
                    this.AveragingSub(this._outputsDataSlot_data_wop, base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixData, averageCountForTrace);
                    activerUse = true;
                }
                else if (this._thisSlotMeasured_dataWithPreamble && (this.PreambleInclude))
                {
                    // The EVM, error and rho values come from the with-preamble table, while the
                    // active channel count and time offset come from the plain data table.
                    AveragingSub(this._outputsDataSlot_data_wp, base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixData, averageCountForTrace, false);
                    AveragingSubNac(this._outputsDataSlot_data_wop, base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixData, averageCountForTrace);
                    activerUse = true;
                }
            }

            if (activerUse)
            {
                // The CDP vectors are always taken from the plain data table, even on the
                // with-preamble path.
                float[] dataUnnormalizedCDPV = null;
                if (this._outputsDataSlot_data_wop["unnormalizedCDPV"] is ManagedVector)
                {
                    dataUnnormalizedCDPV = ((ManagedVector)this._outputsDataSlot_data_wop["unnormalizedCDPV"]).Data as float[];
                }

                float[] dataUnnormalizedCDEV = null;
                if (this._outputsDataSlot_data_wop["unnormalizedCDEV"] is ManagedVector)
                {
                    dataUnnormalizedCDEV = ((ManagedVector)this._outputsDataSlot_data_wop["unnormalizedCDEV"]).Data as float[];
                }

                float[] dataActiveChannelListV = null;
                if (this._outputsDataSlot_data_wop["activeChannelListV"] is ManagedVector)
                {
                    dataActiveChannelListV = ((ManagedVector)this._outputsDataSlot_data_wop["activeChannelListV"]).Data as float[];
                }

                float[] dataCdeDenominatorV = null;
                if (this._outputsDataSlot_data_wop["cdeDenominatorV"] is ManagedVector)
                {
                    dataCdeDenominatorV = ((ManagedVector)this._outputsDataSlot_data_wop["cdeDenominatorV"]).Data as float[];
                }

                // When any data vector is missing or empty, the data max and min powers keep
                // whatever values they had before; only the preamble outputs below are updated.
                if (dataUnnormalizedCDPV != null && dataUnnormalizedCDPV.Length != 0 &
                    dataUnnormalizedCDEV != null && dataUnnormalizedCDEV.Length != 0 &
                    dataActiveChannelListV != null && dataActiveChannelListV.Length != 0 &
                    dataCdeDenominatorV != null && dataCdeDenominatorV.Length != 0)
                {
                    // Data uses target and minimum level 4 for every subtype, so element 0 of the
                    // denominator vector is read.
                    int subType = (int)ParameterData["EVDODownSubtype"];
                    int _targetCodeLevel = 0;
                    int _minCodeLevel = 0;
                    int _maxCodeLevel = 0;
                    GetCodeLevel(BurstType.Data, subType, ref _targetCodeLevel, ref _minCodeLevel, ref _maxCodeLevel);
                    double _cdeDenominator = RetrieveCdeDenomFromBV(dataCdeDenominatorV, _targetCodeLevel, _minCodeLevel);
                    _evdoCdeResultSlotData.SetNewResult(dataUnnormalizedCDEV, null, 1, _cdeDenominator);
                    _evdoCdpResultSlotData.SetNewResult(dataUnnormalizedCDPV, dataActiveChannelListV, 1E00);
                    _evdoCdpResultSlotData.SetDataForAverage();

                    double[] tmpCdpResultTraceIArray = _evdoCdpResultSlotData.CdpResultsArray[1].CdpTraceForAverage;
                    double[] tmpCdpResultTraceQArray = _evdoCdpResultSlotData.CdpResultsArray[2].CdpTraceForAverage;
                    bool[] tmpActiveFlagArray = _evdoCdpResultSlotData.CdpResultsArray[1].CdpActiveTraceForAverage;
                    bool[] tmpInactiveFlagArray = _evdoCdpResultSlotData.CdpResultsArray[2].CdpActiveTraceForAverage;
                    double tmpRefPowerInVoltMagSqrLatest = _evdoCdeResultSlotData.IRefPowerInVoltMagSqrLatest;
                    // Weights the data slot by the part not taken by the preamble. For example, a
                    // preamble length of 64 gives (1600 - 64) / 1600 = 0.96, and no preamble gives
                    // 1.
                    double dataSlotIntervalCoeff = 1600 - this._preambleLengthSlot;
                    dataSlotIntervalCoeff = dataSlotIntervalCoeff / 1600.0;
                    
                    if (this._avgPeakCdpData_I == null)
                    {
                        this._avgPeakCdpData_I = (CdpResultsAverage)(base.CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpDataI]);
                    }

                    this._avgPeakCdpData_I.SetNewResult(tmpCdpResultTraceIArray, tmpActiveFlagArray, dataSlotIntervalCoeff, tmpRefPowerInVoltMagSqrLatest);
                    if (this._avgPeakCdpData_Q == null)
                    {
                        this._avgPeakCdpData_Q = (CdpResultsAverage)(base.CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpDataQ]);
                    }

                    this._avgPeakCdpData_Q.SetNewResult(tmpCdpResultTraceQArray, tmpInactiveFlagArray, dataSlotIntervalCoeff, tmpRefPowerInVoltMagSqrLatest);
                    double MaxActivePower = 0.0;
                    double MinActivePower = 0.0;
                    int MaxActivePowerCodeLevel = 0;
                    int MaxActivePowerCodeIndex = 0;
                    int MinActivePowerCodeLevel = 0;
                    int MinActivePowerCodeIndex = 0;

                    double dm_const_VoltSqrToDbm = IoUtils.GetVoltsSqToDbmForInput();
                    double v2mw = Math.Pow(10, dm_const_VoltSqrToDbm/10.0);
 
                    GrabMaxMinActiveCdpFromCdpResultStats(this._avgPeakCdpData_I,
                                                        this._avgPeakCdpData_Q,
                                                        this.MeasTypeRel,
                                                        this.MeasTypeLog,
                                                        v2mw,
                                                        ref MaxActivePower,
                                                        ref MaxActivePowerCodeIndex,
                                                        ref MaxActivePowerCodeLevel,
                                                        ref MinActivePower,
                                                        ref MinActivePowerCodeIndex,
                                                        ref MinActivePowerCodeLevel);

                    base.CalcEngineOutputData["MaxDataActivePower"] = MaxActivePower;
                    base.CalcEngineOutputData["MinDataActivePower"] = MinActivePower;
                }

                // A negative index, including the -999 not-found value, is reported as NaN.
                double tmpPreambleIndexFound = double.NaN;
                if (this._preambleMacIndexSlot >= 0)
                {
                    tmpPreambleIndexFound = Convert.ToDouble(this._preambleMacIndexSlot);
                }

                base.CalcEngineOutputData["EVDOPreambleIndexFound"] = tmpPreambleIndexFound;
                base.CalcEngineOutputData["EVDOPreambleLengthFound"] = Convert.ToDouble(this._preambleLengthSlot);
            }
            else // activerUse == false
            {
                // Without usable data results, every data output of this slot is NaN, including
                // the max and min powers and the preamble index and length.
                ReturnInvalidResults(base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixData);
 
                base.CalcEngineOutputData["MaxDataActivePower"] = double.NaN;
                base.CalcEngineOutputData["MinDataActivePower"] = double.NaN;
                base.CalcEngineOutputData["EVDOPreambleIndexFound"] = double.NaN;
                base.CalcEngineOutputData["EVDOPreambleLengthFound"] = double.NaN;
            }

            if (this._thisSlotMeasured_preamble)
            {
                this.AveragingSub(this._outputsDataSlot_preamble, base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixPreamble, averageCountForTrace);
            }
            else // this._thisSlotMeasured_preamble == false
            {
                this.ReturnInvalidResults(base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixPreamble);
            }

            // The two overall tables carry only EVM, error and rho results; active channel count
            // and time offset are neither averaged nor cleared for them.
            if (this._thisSlotMeasured_all)
            {
                this.AveragingSub(this._outputsDataSlot_all1, base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixOverall1, averageCountForTrace, false);               
                this.AveragingSub(this._outputsDataSlot_all2, base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixOverall2, averageCountForTrace, false);                
            }
            else // this._thisSlotMeasured_all == false
            {
                this.ReturnInvalidResults(base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixOverall1, false);
                this.ReturnInvalidResults(base.CalcEngineOutputData, NameStringsEvdoFwd.PrefixOverall2, false);
            }
        }

        /// <summary>
        /// Averages one node's results under keys formed as prefixStr plus a suffix; averageCount
        /// is this slot's 1-based position in the average. RMS EVM, magnitude and phase error, IQ
        /// offset and both rho parts go through AveragingLinearSub. Peak EVM keeps the largest
        /// value seen, and frequency error keeps the value with the largest magnitude together with
        /// its sign. Every 'global...' input must be a boxed double, or the casts throw.
        /// </summary>
        private void AveragingSub(Hashtable inputTable, Hashtable outputTable, string prefixStr, int averageCount, bool addNacAndTo = true)
        {
            // RmsEVM
            double tmpD = (double)inputTable["globalRmsEVM"];
            CalcEngineEvdoUtility.AveragingLinearSub(prefixStr + NameStringsEvdoFwd.RmsEvm, outputTable, tmpD, averageCount);

            // PeakEVM
            tmpD = (double)inputTable["globalPeakEVM"];
            // On the first slot the previous value counts as 0, so any non-negative reading is
            // taken.
            double tmpDPrevious = 0.0;
            if (averageCount > 1)
            {
                tmpDPrevious = (double)base.CalcEngineOutputData[prefixStr + NameStringsEvdoFwd.PkEvm];
            }

            // Once an invalid or NaN reading appears, the output stays NaN for the rest of the
            // average, because the stored NaN becomes the previous value on the next slot.
            if (tmpD == INVALID_RESULT_VALUE || double.IsNaN(tmpD) || double.IsNaN(tmpDPrevious))
            {
                base.CalcEngineOutputData[prefixStr + NameStringsEvdoFwd.PkEvm] = double.NaN;
            }
            else if (tmpDPrevious <= tmpD)
            {
                // A smaller new peak leaves the stored peak unchanged.
                base.CalcEngineOutputData[prefixStr + NameStringsEvdoFwd.PkEvm] = tmpD;
            }

            // Magnitude Error
            tmpD = (double)inputTable["globalRmsMagnitudeError"];
            CalcEngineEvdoUtility.AveragingLinearSub(prefixStr + NameStringsEvdoFwd.MagErr, outputTable, tmpD, averageCount);

            // Phase Error
            tmpD = (double)inputTable["globalRmsPhaseError"];
            CalcEngineEvdoUtility.AveragingLinearSub(prefixStr + NameStringsEvdoFwd.PhaseErr, outputTable, tmpD, averageCount);

            // IQOffset
            tmpD = (double)inputTable["globalIQOffset"];
            CalcEngineEvdoUtility.AveragingLinearSub(prefixStr + NameStringsEvdoFwd.IqOffset, outputTable, tmpD, averageCount);

            // Freq error
            // Because Freq error value is sometimes positive and sometime negative,
            // the above general way of averaging can not be applied.
            tmpD = (double)inputTable["globalRmsFrequencyError"];
            // The value with the larger magnitude is kept. For example, if the stored value is -3
            // and the new reading is 2, -3 stays; a new reading of -5 replaces it.
            tmpDPrevious = 0.0;
            if (averageCount > 1)
            {
                tmpDPrevious = (double)base.CalcEngineOutputData[prefixStr + NameStringsEvdoFwd.FreqErr];
            }

            if (tmpD == INVALID_RESULT_VALUE || double.IsNaN(tmpD) || double.IsNaN(tmpDPrevious))
            {
                base.CalcEngineOutputData[prefixStr + NameStringsEvdoFwd.FreqErr] = double.NaN;
            }
            else if (Math.Abs(tmpDPrevious) <= Math.Abs(tmpD))
            {
                base.CalcEngineOutputData[prefixStr + NameStringsEvdoFwd.FreqErr] = tmpD;
            }

            // Rho Numerator
            double tmpRho1Sum = CalcEngineEvdoUtility.AveragingLinearSub(prefixStr + NameStringsEvdoFwd.RhoNumerator, outputTable, (double)inputTable["globalRhoNumerator"], averageCount);

            // Rho Denominator
            double tmpRho0Sum = CalcEngineEvdoUtility.AveragingLinearSub(prefixStr + NameStringsEvdoFwd.RhoDenominator, outputTable, (double)inputTable["globalRhoDenominator"], averageCount);

            // Rho
            double tmpRho;
            // Rho is the ratio of the two values AveragingLinearSub returned for the numerator and
            // the denominator, not a per-slot rho. A zero denominator gives NaN.
            if (tmpRho0Sum != 0)
            {
                tmpRho = tmpRho1Sum / tmpRho0Sum;
            }
            else
            {
                tmpRho = double.NaN;
            }

            base.CalcEngineOutputData[prefixStr + NameStringsEvdoFwd.Rho] = tmpRho;

            // The overall tables pass false here because they have no channel count or time offset
            // to average.
            if (addNacAndTo)
            {
                this.AveragingSubNac(inputTable, outputTable, prefixStr, averageCount);
            }
        }

        /// <summary>
        /// Writes the active channel count, which is replaced on each slot rather than averaged,
        /// and folds the time offset into its average after wrapping it into one period.
        /// 'numActiveChannels' must be present and convertible to double.
        /// </summary>
        private void AveragingSubNac(Hashtable inputTable, Hashtable outputTable, string prefixStr, int averageCount)
        {
            // NumOfActiveChs
            outputTable[prefixStr + NameStringsEvdoFwd.NumOfActiveChs] = Convert.ToDouble(inputTable["numActiveChannels"]);

            // TimeOffset
            if (inputTable.ContainsKey("timeOffset"))
            {
                // 'timeOffset' must be a boxed double, and 'signalChipRate' must be present in
                // ParameterData.
                double tmpD = (double)inputTable["timeOffset"];
                double signalChipRate = Convert.ToDouble(ParameterData["signalChipRate"]);
                // One period is 32768 chips expressed with a factor of 1e6. For example, a chip
                // rate of 1.2288e6 gives 32768 / 1.2288e6 * 1e6 ≈ 26666.67, so offsets are wrapped
                // into about ±13333.33.
                double TUconvFactorMsec = (32768.0 / signalChipRate) * 1e6;

                // IEEERemainder already returns a value within half a period of zero; the two
                // checks keep the result inside that same range.
                double tmpD2 = Math.IEEERemainder(tmpD, TUconvFactorMsec);
                if (tmpD2 < -TUconvFactorMsec / 2.0)
                {
                    tmpD2 += TUconvFactorMsec;
                }
                else if (tmpD2 > TUconvFactorMsec / 2.0)
                {
                    tmpD2 -= TUconvFactorMsec;
                }

                double triggerInterpolatorTimeMicro = 0;
                // When the trigger source is not the IQ stream, 5e-05 is added to the interpolator
                // time before the sum is scaled by 1e6 and subtracted. For example, an
                // interpolator time of 1e-05 subtracts 10 + 50 = 60 from the wrapped offset.
                if (this.TriggerSource != CalcEngineTriggerSource.IQStream)
                {
                    triggerInterpolatorTimeMicro = 5e-05;
                }

                tmpD2 -= (this.TriggerInterpolatorTime + triggerInterpolatorTimeMicro) * 1e6;
                
                CalcEngineEvdoUtility.AveragingLinearSub(prefixStr + NameStringsEvdoFwd.TimeOffset, outputTable, tmpD2, averageCount);
            }
            else
            {
                // Tables without 'timeOffset' take the pilot's TimeOffset output. This relies on
                // the pilot results being written first, which AverageResults does.
                outputTable[prefixStr + NameStringsEvdoFwd.TimeOffset] = outputTable["PilotTimeOffset"];
            }
        }

        /// <summary>
        /// Writes NaN for a node's EVM, error and rho outputs for this slot. With addNacAndTo
        /// false, the active channel count and time offset are left alone, matching the overall
        /// tables that never receive them.
        /// </summary>
        private void ReturnInvalidResults(Hashtable outputTable, string prefixStr, bool addNacAndTo = true)
        {
            outputTable[prefixStr + NameStringsEvdoFwd.RmsEvm] = double.NaN;
            outputTable[prefixStr + NameStringsEvdoFwd.PkEvm] = double.NaN;
            outputTable[prefixStr + NameStringsEvdoFwd.MagErr] = double.NaN;
            outputTable[prefixStr + NameStringsEvdoFwd.PhaseErr] = double.NaN;
            outputTable[prefixStr + NameStringsEvdoFwd.IqOffset] = double.NaN;
            outputTable[prefixStr + NameStringsEvdoFwd.FreqErr] = double.NaN;
            outputTable[prefixStr + NameStringsEvdoFwd.Rho] = double.NaN;

            if (addNacAndTo)
            {
                outputTable[prefixStr + NameStringsEvdoFwd.NumOfActiveChs] = double.NaN;
                outputTable[prefixStr + NameStringsEvdoFwd.TimeOffset] = double.NaN;
            }
        }

        /// <summary>
        /// Returns the target, minimum and maximum code levels for a burst type and subtype; the
        /// target minus the minimum chooses which cdeDenominatorV element is read. For any other
        /// burst type the out parameters keep the values passed in.
        /// </summary>
        private static void GetCodeLevel(BurstType burstType, int subtype, ref int targetLevel, ref int minLevel, ref int maxLevel)
        {
            switch (burstType)
            {
                case BurstType.Pilot:
                    targetLevel = 5;
                    minLevel = 5;
                    maxLevel = 5;
                    break;
                // MAC uses a single level: 7 for subtypes 2 and 3 and 6 otherwise.
                case BurstType.MAC:
                    if (subtype == 2 || subtype == 3)
                    {
                        targetLevel = 7;
                        minLevel = 7;
                        maxLevel = 7;
                    }
                    else
                    {
                        targetLevel = 6;
                        minLevel = 6;
                        maxLevel = 6;
                    }
                    break;
                // Data always targets level 4. The upper level is 6 for subtypes 2 and 3 and 5
                // otherwise.
                case BurstType.Data:
                    if (subtype == 2)
                    {
                        targetLevel = 4;
                        minLevel = 4;
                        maxLevel = 6;
                    }
                    else if (subtype == 3)
                    {
                        targetLevel = 4;
                        minLevel = 4;
                        maxLevel = 6;
                    }
                    else
                    {
                        targetLevel = 4;
                        minLevel = 4;
                        maxLevel = 5;
                    }
                    break;
                case BurstType.Preamble:
                    if (subtype == 2)
                    {
                        targetLevel = 6;
                        minLevel = 6;
                        maxLevel = 6;
                    }
                    else if (subtype == 3)
                    {
                        targetLevel = 7;
                        minLevel = 6;
                        maxLevel = 7;
                    }
                    else
                    {
                        targetLevel = 5;
                        minLevel = 5;
                        maxLevel = 5;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the element at targetCodeLevel minus minCodeLevel; for example, target 7 with
        /// minimum 6 reads element 1. The vector must be longer than that index.
        /// </summary>
        private double RetrieveCdeDenomFromBV(float[] cdeDenomV, int targetCodeLevel, int minCodeLevel)
        {
            int targetSymbolIndex = targetCodeLevel - minCodeLevel;
            double cde_denominator = cdeDenomV[targetSymbolIndex];
            return cde_denominator;
        }

        /// <summary>
        /// This method monitors the current slot status and control the Bebop 4 flags 
        /// to enable or diable the measurement in each slot x channel.
        /// This method will set the values in the Bebop vector 
        /// which indicates what slot/channel needs measurement
        /// in response to the slot measurement type pre-selected.
        /// </summary>
        private void CompositeAnalysis(int slotIndex)
        {
            // Execute measurement of points on the array of {slot x chnl}
            if (this._aborted)
            {
                return;
            }
 
            // Passes true to request examiner initialization on slot 0 and false for forceGo. The
            // go flags therefore come only from the slot type and MeasSlotTypeActive.
            this._bebopSlotRtn = this.NextBopGoSlot(slotIndex, true, false);
        }

        /// <summary>
        /// Initializes the _thisSlotMeasured and _thisSlotMeasured_XXXXXX flags.
        /// </summary>
        private void SetFalseToSlotMeasValidFlags()
        {
            // Resetting _thisSlotType to NOT_EXAMINED makes CalcGos run the examiner again for
            // every slot instead of reusing the previous slot's type.
            this._bebopSlotRtn = false;
            this._thisSlotMeasured = false;
            this._thisSlotActive = false;
            this._thisSlotMeasured_pilot = false;
            this._thisSlotMeasured_MAC = false;
            this._thisSlotMeasured_preamble = false;
            this._thisSlotMeasured_data = false;
            this._thisSlotMeasured_dataWithPreamble = false;
            this._thisSlotMeasured_all = false;

            this._preambleLengthSlot = 0;
            // -999 is the not-found value that AverageResults detects with a negative test.
            this._preambleMacIndexSlot = -999;
            this._thisSlotType = BebopRhoCdma1xevHandler.SlotExaminedType.SLOT_TYPE_NOT_EXAMINED;
        }

        /// <summary>
        /// Configures the Bebop input data for measurement.
        /// </summary>
        private void SetInputForBebop(int slotIndex, bool skipSync, bool skipEsti)
        {
            ManagedBebopInterfaceWrapper bebopInterface = this.BebopHandler.InnerBebopInterface;

            // Set EVDO slot index in the Bebop 
            bool rtn;
            // Called between init and go on each CDE pass. The pilot pass sets both skip flags to
            // false, and the MAC, data and preamble passes set both to true. The returned flags
            // are not checked.
            rtn = bebopInterface.setInputData("evmSlotIndex", slotIndex);

            // Skip Sync 
            rtn = bebopInterface.setInputData("skipSynchronization", skipSync);

            // Skip Parameter Estimation 
            rtn = bebopInterface.setInputData("skipParameterEstimation", skipEsti);
        }

        // This method will process the errors detected by Bebop
        private void NextBopErrorCatch(int error = -1)
        {
            // The default of -1 means the error code is read from the interface; a non-negative
            // argument is mapped directly.
            if (error < 0)
            {
                error = this.BebopHandler.InnerBebopInterface.reportError();
            }

            ErrorStatusBits EVDOErrorStatusBit = ErrorStatusBits.NoError;

            // Only "no active channel found" maps to a sync error. Every other nonzero code maps
            // to a demodulation error, and no error adds no bit.
            switch ((EvdoBebopReturnErrors)error)
            {
                case EvdoBebopReturnErrors.BEBOP_RESULT_NO_ERROR:
                    EVDOErrorStatusBit = ErrorStatusBits.NoError;
                    break;
                case EvdoBebopReturnErrors.BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND:
                    EVDOErrorStatusBit = ErrorStatusBits.SyncError;
                    break;
                default:
                    EVDOErrorStatusBit = ErrorStatusBits.DemodError;
                    break;
            }

            // Bits are ORed in and never cleared here, so ErrorStatus collects every error seen
            // across the passes.
            this.ErrorStatus |= EVDOErrorStatusBit;
        }

        /// <summary>
        /// Goes to the next slot for Bebop measurement.
        /// </summary>
        private bool NextBopGoSlot(int slotIndex, bool needSlotTypeExaminerInitialization, bool forceGo)
        {
            //----- Variable delegated from outside and to  be updated by inside method
            //      set these flags which node should skip from  analysis
            bool goPilot = true, goMac = true, goData = true, goPreamble = true, goOverall = true;

            // All five go flags start true. On slot 0 with initialization requested, CalcGos is
            // deferred, so the pilot pass always runs first and produces the chips the slot type
            // examiner needs.
            bool thisSlotIsSkipped = false;
            int numActiveChs_p = 0, numActiveChs_m = 0, numActiveChs_d = 0, numActiveChs_pre = 0;

            // The examiner is created once and kept in the thread output table, so later Execute
            // calls that share the table reuse it.
            EVDOFwdSlotTypeExaminer slotTypeExaminer = this._bebopOutputData["SlotTypeExaminer"] as EVDOFwdSlotTypeExaminer;
            if (slotTypeExaminer == null)
            {
                slotTypeExaminer = new EVDOFwdSlotTypeExaminer();
                this._bebopOutputData["SlotTypeExaminer"] = slotTypeExaminer;
            }

            // Every other slot computes its go flags before any pass runs.
            if (!(slotIndex == 0 && needSlotTypeExaminerInitialization))
            {
                this.CalcGos(slotIndex,
                                ref goPilot,
                                ref goMac,
                                ref goData,
                                ref goPreamble,
                                ref goOverall,
                                slotTypeExaminer,
                                ref thisSlotIsSkipped,
                                forceGo);
            }

            //-- Pilot
            if (!this.GoPilot(slotIndex, goPilot, ref numActiveChs_p))
            {
                // A skipped or failed pilot ends the slot: the MAC, data and overall passes do not
                // run and their flags stay cleared. The return is true when the pilot was not
                // requested and false when it was requested but failed.
                this._thisSlotMeasured = false;
                if (this._aborted)
                {
                    return false;
                }

                this._thisSlotMeasured_MAC = false;
                this._thisSlotMeasured_dataWithPreamble = false;
                this._thisSlotMeasured_all = false;
                this._preambleLengthSlot = 0;
                this._preambleMacIndexSlot = -999;
                this._thisSlotMeasured_data = false;

                return !goPilot;
            }

            // On the first slot the examiner is initialized from the pilot pass's scrambled chip
            // vector, and only then are the go flags for the remaining passes computed.
            if (slotIndex == 0 & needSlotTypeExaminerInitialization)
            {
                float[] scrambledChipArray = null;
                double tmpFirstOffsetInT = 0.0;

                if (this._outputsDataSlot_pilot["scrambledChipV"] is ManagedVector)
                {
                    scrambledChipArray = ((ManagedVector)this._outputsDataSlot_pilot["scrambledChipV"]).Data as float[];
                }

                // Without chips the examiner cannot be set up, so the first slot ends after its
                // pilot pass and is reported as not measured.
                if (scrambledChipArray == null || scrambledChipArray.Length == 0)
                {
                    this._thisSlotMeasured = false;
                    return false;
                }

                double dataBurstInterval = 4.0;
                double dataReadSampleRate = 1.2288e6;
                double calcEngineFreq = 1.2288e6;
                slotTypeExaminer.Initialize(dataReadSampleRate, calcEngineFreq, dataBurstInterval, this.RhoIdleSlotThreshold);
                slotTypeExaminer.SetCapturedSignal(scrambledChipArray, tmpFirstOffsetInT);
 
                this.CalcGos(slotIndex,
                                ref goPilot,
                                ref goMac,
                                ref goData,
                                ref goPreamble,
                                ref goOverall,
                                slotTypeExaminer,
                                ref thisSlotIsSkipped,
                                forceGo);
            }

            //-- MAC
            if (!(this.GoMac(slotIndex, goMac, ref numActiveChs_m)))
            {
                // A failed MAC or data pass does not end the slot; only an abort does. A failure
                // shows only in that node's flag.
                if (this._aborted)
                {
                    this._thisSlotMeasured = false;
                    return false;
                }
            }

            //-- Data
            if (!(this.GoData(slotIndex, goData, ref numActiveChs_d, ref numActiveChs_pre)))
            {
                if (this._aborted)
                {
                    this._thisSlotMeasured = false;
                    return false;
                }
            }

            //-- Overall
            bool goLinqOru = goData && this.PreambleInclude && this._preambleLengthSlot > 0;
            // The ORU measurement is selected, and its parameters refreshed, only when a
            // with-preamble or overall pass will run. The next slot's pilot pass selects the CDE
            // measurement again.
            if (goOverall || goLinqOru)
            {
                this.BebopHandler.InnerBebopInterface.setMeasurement("NEXTBOP_ORU");
                this.SetOruParameterForBebop();
            }

            //-- DataWithPreamble
            if (!(this.GoDataWithPreamble(goLinqOru)))
            {
                if (this._aborted)
                {
                    this._thisSlotMeasured = false;
                    return false;
                }
            }

            //-- Overall
            if (!(this.GoOverall(goOverall)))
            {
                if (this._aborted)
                {
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    this._thisSlotMeasured = false;
                    return false;
                }
            }

            // Bebop has done measurement, or not
            bool sth_done_Pilot = (goPilot && this._thisSlotMeasured_pilot) || !goPilot;
            // A node counts as done when it was not requested, or when it was requested and
            // measured.
            bool sth_done_MAC = (goMac && this._thisSlotMeasured_MAC) || !goMac;
            bool sth_done_Data = (goData && this._thisSlotMeasured_data) || !goData;
            bool sth_done_Overall = (goOverall && this._thisSlotMeasured_all) || !goOverall;
            bool sth_done_DataWithPreamble = (goLinqOru && this._thisSlotMeasured_dataWithPreamble) || !goLinqOru;

            // Bebop has done measurement for ALL designated node
            bool all_done = sth_done_Pilot && sth_done_MAC && sth_done_Data && sth_done_Overall && sth_done_DataWithPreamble;

            // Bebop has done measurement for SOME designated node which is active
            this._thisSlotMeasured = all_done && !thisSlotIsSkipped;

            // The return value reflects the pilot only. Whether the other nodes finished is
            // recorded in _thisSlotMeasured and the per-node flags.
            return sth_done_Pilot;
        }

        /// <summary>
        /// Chooses which passes run for a slot from its examined type, MeasSlotTypeActive and
        /// forceGo, and marks the slot skipped when nothing runs. It also sets _thisSlotActive,
        /// which AverageResults uses to decide whether data results are taken.
        /// </summary>
        private void CalcGos(int slotIndex, ref bool goPilot, ref bool goMac, ref bool goData, ref bool goPreamble, ref bool goOverall, EVDOFwdSlotTypeExaminer slotTypeExaminer, ref bool thisSlotIsSkipped, bool forceGo)
        {
            bool shouldExamine = false;

            if (this.MeasSlotTypeActive == MeasSlotType.ALL)
            {
                shouldExamine = true;
            }

            EVDOFwdSlotTypeExaminer.SlotTypeID examinedResult;

            // The examiner is asked only when it reports IsReady; otherwise the slot is treated as
            // an exam failure.
            if (this._thisSlotType == BebopRhoCdma1xevHandler.SlotExaminedType.SLOT_TYPE_NOT_EXAMINED)
            {
                examinedResult = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotExamFail;
                if (slotTypeExaminer.IsReady)
                {
                    examinedResult = slotTypeExaminer.ExamineThisSlot(slotIndex);
                }

                if (examinedResult == EVDOFwdSlotTypeExaminer.SlotTypeID.SlotACTIVE)
                {
                    this._thisSlotType = BebopRhoCdma1xevHandler.SlotExaminedType.SLOT_TYPE_ACTIVE;
                    this._thisSlotActive = true;
                }
                else if (examinedResult == EVDOFwdSlotTypeExaminer.SlotTypeID.SlotIDLE)
                {
                    this._thisSlotType = BebopRhoCdma1xevHandler.SlotExaminedType.SLOT_TYPE_IDLE;
                    this._thisSlotActive = false;
                }
                else
                {
                    this._thisSlotType = BebopRhoCdma1xevHandler.SlotExaminedType.SLOT_TYPE_NOT_EXAMINED;
                    this._thisSlotActive = false;
                }
            }
            else if (this._thisSlotType == BebopRhoCdma1xevHandler.SlotExaminedType.SLOT_TYPE_ACTIVE)
            {
                examinedResult = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotACTIVE;
                this._thisSlotActive = true;
            }
            else // this._thisSlotType is SLOT_TYPE_IDLE
            {
                examinedResult = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotIDLE;
                this._thisSlotActive = false;
            }

            // With MeasSlotTypeActive set to ALL, an active slot runs every pass, and the overall
            // runs follow OverallOnOff. With any other setting, an active slot falls through to
            // the skip branch unless forceGo is set.
            if (examinedResult == EVDOFwdSlotTypeExaminer.SlotTypeID.SlotACTIVE && (shouldExamine || forceGo))
            {
                goPilot = goMac = goData = goPreamble = true;
                goOverall = (this.OverallOnOff);
                thisSlotIsSkipped = false;
            }
            else if (examinedResult == EVDOFwdSlotTypeExaminer.SlotTypeID.SlotIDLE && (!shouldExamine || forceGo))
            {
                // Idle slots measure only pilot and MAC; data, preamble and overall stay off.
                goPilot = goMac = true;
                goData = goPreamble = false;
                goOverall = false;
                thisSlotIsSkipped = false;
            }
            else
            {
                // Exam failures, and slots whose type does not match the selected measurement
                // type, run nothing and are marked skipped.
                goPilot = goMac = goData = goPreamble = false;
                goOverall = false;
                thisSlotIsSkipped = true;
            }
        }

        /// <summary>
        /// Runs the pilot CDE pass. Unlike the other passes, it selects the NEXTBOP_CDE measurement
        /// and writes the full parameter set with burst 'Pilot' before init, and it runs with
        /// synchronization and parameter estimation enabled.
        /// </summary>
        private bool GoPilot(int slotIndex, bool goPilot, ref int numActiveChsPilot)
        {
            if (!goPilot)
            {
                this._thisSlotMeasured_pilot = false;
                return false;
            }

            ManagedBebopInterfaceWrapper bebopInterface = this.BebopHandler.InnerBebopInterface;

            bebopInterface.setMeasurement("NEXTBOP_CDE");
            this.SetCdeParameterForBebop("Pilot", true);

            // The result of init is combined with that of go through &, so both calls run and
            // either failure marks the pass as failed.
            bool rtn = bebopInterface.init();
            this.SetInputForBebop(slotIndex, false, false);

            rtn = rtn & bebopInterface.go();
            // Errors are collected after every go, whether it succeeded or not.
            this.NextBopErrorCatch();

            if (this._aborted)
            {
                this._thisSlotMeasured = false;
                return false;
            }

            if (!rtn)
            {
                this._thisSlotMeasured_pilot = false;
                return false;
            }

            this._thisSlotMeasured_pilot = true;
            rtn = rtn & bebopInterface.getOutputData(this._outputsDataSlot_pilot);
            // 'numActiveChannels' must be a boxed int for this cast.
            numActiveChsPilot = (int)this._outputsDataSlot_pilot["numActiveChannels"];

            return true;
        }

        private bool GoMac(int slotIndex, bool goMac, ref int numActiveChsMac)
        {
            if (!goMac)
            {
                this._thisSlotMeasured_MAC = false;
                return false;
            }

            ManagedBebopInterfaceWrapper bebopInterface = this.BebopHandler.InnerBebopInterface;

            // Burst 'MAC' is stored without being written; the MAC-specific setter then writes the
            // whole ParameterData once, with halfslotFlag added.
            this.SetCdeParameterForBebop("MAC", false);
            this.SetCdeParameterForBebopMacSpecific();

            bool rtn = bebopInterface.init();
            this.SetInputForBebop(slotIndex, true, true);

            rtn = rtn & bebopInterface.go();
            this.NextBopErrorCatch();

            if (this._aborted)
            {
                this._thisSlotMeasured = false;
                return false;
            }

            if (!rtn)
            {
                this._thisSlotMeasured_MAC = false;
                return false;
            }

            rtn = rtn & bebopInterface.getOutputData(this._outputsDataSlot_MAC);
            numActiveChsMac = (int)this._outputsDataSlot_MAC["numActiveChannels"];
            this._thisSlotMeasured_MAC = true;
            return true;
        }

        private bool GoData(int slotIndex, bool goData, ref int numActiveChsData, ref int numActiveChsPreamble)
        {
            if (!goData)
            {
                this._thisSlotMeasured_data = false;
                return false;
            }

            ManagedBebopInterfaceWrapper bebopInterface = this.BebopHandler.InnerBebopInterface;

            // Burst 'Data' is stored first; the data-specific setter adds the code levels, active
            // flags and modulation vectors, then writes everything once.
            this.SetCdeParameterForBebop("Data", false);
            this.SetCdeParameterForBebopDataSpecific();

            bool rtn = bebopInterface.init();
            this.SetInputForBebop(slotIndex, true, true);

            rtn = rtn & bebopInterface.go();
            this.NextBopErrorCatch();

            if (this._aborted)
            {
                this._thisSlotMeasured = false;
                return false;
            }

            if (!rtn)
            {
                this._thisSlotMeasured_data = false;
                return false;
            }

            rtn = rtn & bebopInterface.getOutputData(this._outputsDataSlot_data_wop);

            numActiveChsData = (int)this._outputsDataSlot_data_wop["numActiveChannels"];
            // The data pass also reports the preamble index and length; both must be boxed ints.
            this._preambleMacIndexSlot = (int)this._outputsDataSlot_data_wop["EVDOPreambleIndexFound"];
            this._preambleLengthSlot = (int)this._outputsDataSlot_data_wop["EVDOPreambleLengthFound"];

            // Any negative index is normalized to the -999 not-found value.
            if (this._preambleMacIndexSlot < 0)
            {
                this._preambleMacIndexSlot = -999;
            }

            // A second CDE pass with burst 'Preamble' runs only when a preamble was found. It uses
            // the same slot and the same skip flags.
            if (this._preambleLengthSlot > 0)
            {
                this.SetCdeParameterForBebop("Preamble", false);
                this.SetBebopMeasCdeParamPreambleSpecific();
                rtn = rtn & bebopInterface.init();
                this.SetInputForBebop(slotIndex, true, true);
                rtn = rtn & bebopInterface.go();
                this.NextBopErrorCatch();

                if (this._aborted)
                {
                    this._thisSlotMeasured = false;
                    return false;
                }

                // A failed preamble pass returns before _thisSlotMeasured_data is set, so the data
                // results of this slot are then treated as unmeasured too.
                if (!rtn)
                {
                    this._thisSlotMeasured_preamble = false;
                    return false;
                }

                rtn = rtn & bebopInterface.getOutputData(this._outputsDataSlot_preamble, true);
                numActiveChsPreamble = (int)this._outputsDataSlot_preamble["numActiveChannels"];
                this._thisSlotMeasured_preamble = true;
            }
            else // this._preambleLengthSlot == 0
            {
                this._thisSlotMeasured_preamble = false;
            }

            this._thisSlotMeasured_data = true;
            return true; 
        }

        private bool GoDataWithPreamble(bool goDataWithPreamble)
        {
            if (!goDataWithPreamble)
            {
                this._thisSlotMeasured_dataWithPreamble = false;
                return false;
            }

            ManagedBebopInterfaceWrapper bebopInterface = this.BebopHandler.InnerBebopInterface;
            // 'overallRhoType' 3 selects this run. SetInputForBebop is not called before it.
            bebopInterface.setParameterData("overallRhoType", 3);
            bool rtn = bebopInterface.init();
            rtn = rtn & bebopInterface.go();
            this.NextBopErrorCatch();

            if (this._aborted)
            {
                this._thisSlotMeasured = false;
                return false;
            }

            if (!rtn)
            {
                this._thisSlotMeasured_dataWithPreamble = false;
            }
            else
            {
                rtn = rtn & bebopInterface.getOutputData(this._outputsDataSlot_data_wp, true);
                this._thisSlotMeasured_dataWithPreamble = true;
            }

            // Returns true whenever the pass ran without an abort, even if it failed; the outcome
            // is recorded in _thisSlotMeasured_dataWithPreamble.
            return true;            
        }

        private bool GoOverall(bool goOverall)
        {
            if (goOverall)
            {
                ManagedBebopInterfaceWrapper bebopInterface = this.BebopHandler.InnerBebopInterface;
                // The first run uses 'overallRhoType' 1 and fills the all1 table.
                bebopInterface.setParameterData("overallRhoType", 1);
                bool rtn = bebopInterface.init();
                rtn = rtn & bebopInterface.go();
                this.NextBopErrorCatch();

                if (this._aborted)
                {
                    this._thisSlotMeasured = false;
                    return false;
                }

                if (!rtn)
                {
                    this._thisSlotMeasured_all = false;
                }
                else
                {
                    this._thisSlotMeasured_all = true;
                    rtn = rtn & bebopInterface.getOutputData(this._outputsDataSlot_all1, true);
                }

                // The second run uses 'overallRhoType' 2 and fills the all2 table. rtn carries
                // over from the first run, so a failure there keeps the flag false even if this
                // run succeeds.
                bebopInterface.setParameterData("overallRhoType", 2);
                rtn = rtn & bebopInterface.init();
                rtn = rtn & bebopInterface.go();
                this.NextBopErrorCatch();

                if (this._aborted)
                {
                    this._thisSlotMeasured = false;
                    return false;
                }

                if (!rtn)
                {
                    this._thisSlotMeasured_all = false;
                }
                else
                {
                    rtn = rtn & bebopInterface.getOutputData(this._outputsDataSlot_all2, true);
                    this._thisSlotMeasured_all = true;
                } 
            }
            else
            {
                this._thisSlotMeasured_all = false;
                return false;
            }

            return true;            
        }

        private bool SetOruParameterForBebop()
        {
            // Reads the interface's current ORU parameter set, replaces only
            // 'evmIncludingIQOffset' with the value from ParameterData, and writes the set back.
            // On abort or a failed read, nothing is written.
            bool rtn = this.BebopHandler.InnerBebopInterface.getParameterData(this._parameterDataOru, true);
            if (!this._aborted & rtn)
            {
                this._parameterDataOru["evmIncludingIQOffset"] = this.ParameterData["evmIncludingIQOffset"];
                rtn = this.BebopHandler.InnerBebopInterface.setParameterData(this._parameterDataOru);
            }

            return rtn;
        }

        /// <summary>
        /// Fills the shared ParameterData with the settings common to all CDE passes plus the burst
        /// selection, and writes it to the interface only when doInit is true. Callers that pass
        /// false must write it themselves, as the MAC, data and preamble setters do.
        /// </summary>
        private bool SetCdeParameterForBebop(string burstSelection, bool doInit = true)
        {
            bool rtn = true;

            // On abort it reports success without changing anything.
            if (this._aborted)
            {
                return rtn;
            }

            // Set the value of Sample Frequency into the Ordinal<Real> list
            if (this.SampleInterval > 0)
            {
                // A non-positive SampleInterval leaves any earlier 'samplingFrequency' in place.
                double sampleRate = 1.0 / this.SampleInterval;
                this.ParameterData["samplingFrequency"] = sampleRate;
            }

            // These are fixed for every pass; the data-specific setter later replaces
            // 'modFormatIDMode'.
            this.ParameterData["useMultiChannelEstimator"] = false;
            this.ParameterData["enableMultiChannelTimingCompensation"] = false;
            this.ParameterData["modFormatIDMode"] = 0;

            // Set the Active ID threshold setting mode
            if (this.ActiveIDThresholdSettingMode == true)
            {
                this.ParameterData["activeIDMode"] = 0;
            }
            else
            {
                this.ParameterData["activeIDMode"] = 2;
            }

            // Set the Active ID power threshold in dB
            this.ParameterData["activeIDPowerThresholdInDB"] = this.ActiveIDPowerThresholdInDB;

            // Set burst selection
            this.ParameterData["burstSelection"] = burstSelection;
            
            // Set all parameters to the Bebop interface
            if (doInit)
            {
                rtn = this.BebopHandler.InnerBebopInterface.setParameterData(this.ParameterData); 
            }

            return rtn;
        }

        private bool SetCdeParameterForBebopMacSpecific()
        {
            this.ParameterData["halfslotFlag"] = this.HalfslotFlag;
            bool rtn = this.BebopHandler.InnerBebopInterface.setParameterData(this.ParameterData);
            return rtn;
        }

        private bool SetCdeParameterForBebopDataSpecific()
        {
            // The data code levels start at 4. The upper level is 5 below subtype 2, 6 for subtype
            // 2, 7 for subtype 3, and stays 5 for any higher subtype.
            int subType = (int)ParameterData["EVDODownSubtype"];
            int minCodeLevel = 4, maxCodeLevel = 5;
            if (subType < 2)
            {
                maxCodeLevel = 5;
            }
            else if (subType == 2)
            {
                maxCodeLevel = 6;
            }
            else if (subType == 3)
            {
                maxCodeLevel = 7;
            }

            int tmpActiveIDMode = 0;
            // Manual active flags select mode 9 and send a user vector. For levels 4 to 6 it has
            // 16 + 32 + 64 = 112 entries, of which the first 16 are 1.
            if (this.ActiveAutoMan == false)
            {
                tmpActiveIDMode = 9;
                this.CreateDataSetupVector(ref this._dataActiveSetV, 1, minCodeLevel, maxCodeLevel);
                CalcEngineEvdoUtility.PutVectorIntoBebopVector(this._dataActiveSetV, "activeFlagUserEntryV", this.ParameterData);
            }
            else
            {
                if (this.ActiveIDThresholdSettingMode == true)
                {
                    tmpActiveIDMode = 0;
                }
                else
                {
                    tmpActiveIDMode = 2;
                }
            }

            this.ParameterData["activeIDMode"] = tmpActiveIDMode;
            this.ParameterData["activeIDPowerThresholdInDB"] = this.ActiveIDPowerThresholdInDB;

            // --Mod Format
            this.ParameterData["modFormatIDMode"] = this.ModFormatIDMode;

            // The modulation vector is always sent, sized like the active vector, with
            // ModFormatType in its first 16 entries.
            this.CreateDataSetupVector(ref this._dataModSetV, this.ModFormatType, minCodeLevel, maxCodeLevel);
            CalcEngineEvdoUtility.PutVectorIntoBebopVector(this._dataModSetV, "modFormatUserEntryV", this.ParameterData);

            bool rtn = this.BebopHandler.InnerBebopInterface.setParameterData(this.ParameterData);
            return rtn;            
        }

        private bool SetBebopMeasCdeParamPreambleSpecific()
        {
            float tmpActiveIDPowerThreshold;
            if (this.ActiveIDThresholdSettingMode == true)
            {
                tmpActiveIDPowerThreshold = -10f;
            }
            else
            {
                tmpActiveIDPowerThreshold = this.ActiveIDPowerThresholdInDB;
            }

            // The preamble pass always uses active ID mode 2, whatever was set for the data pass.
            this.ParameterData["activeIDMode"] = 2;
            this.ParameterData["activeIDPowerThresholdInDB"] = tmpActiveIDPowerThreshold;
            bool rtn = this.BebopHandler.InnerBebopInterface.setParameterData(this.ParameterData);
            return rtn;            
        }

        /// <summary>
        /// Sizes pBV to 2^min + ... + 2^max entries (2 &lt;&lt; (i - 1) equals 2^i) and fills the
        /// first 16 entries with modNum and the rest with 0. Levels 4 to 5 give 16 + 32 = 48
        /// entries, and levels 4 to 7 give 240. The array is replaced only when its length differs,
        /// so the caller's field is reused between slots.
        /// </summary>
        private void CreateDataSetupVector(ref float[] pBV, int modNum, int minCodeLevel, int maxCodeLevel)
        {
            int totalVSize = 0;
            for (int i = minCodeLevel; i <= maxCodeLevel; i++)
            {
                totalVSize += 2 << (i - 1);
            }

            if (pBV == null || pBV.Length != totalVSize)
            {
                pBV = new float[totalVSize];
            }

            for (int i = 0; i < totalVSize; i++)
            {
                if (i < 16)
                {
                    pBV[i] = modNum;
                }
                else
                {
                    pBV[i] = 0.0F;
                }
            }
        }

        /// <summary>
        /// Captures CDP and other parameters from CdpResultsAverage object.
        /// </summary>
        private void GrabMaxInactivePowerFromCdpResultStats(CdpResultsAverage iAvgResults, CdpResultsAverage qAvgResults, bool powerRelative, bool powerLog, double coefficientVoltSqrToMilliW, ref double sresAvgPkCDE, ref int sresAvgPkCDECodeIndex, ref int sresAvgPkCDECodeLevel)
        {
            EvdoCdpResultStats.CdpResult iPeak;
            EvdoCdpResultStats.CdpResult qPeak;
            EvdoCdpResultStats.CdpResult maxPower = new EvdoCdpResultStats.CdpResult();
            if (powerRelative)
            {
                iPeak = iAvgResults.CdpAvgResults.maxInactiveRelPowerAvg;
                qPeak = qAvgResults.CdpAvgResults.maxInactiveRelPowerAvg;
            }
            else
            {
                iPeak = iAvgResults.CdpAvgResults.maxInactiveAbsPowerAvg;
                qPeak = qAvgResults.CdpAvgResults.maxInactiveAbsPowerAvg;
            }

            if (iPeak.Power >= qPeak.Power)
            {
                maxPower.Power = iPeak.Power;
                maxPower.Level = iPeak.Level;
                maxPower.Index = iPeak.Index;
            }
            else
            {
                maxPower.Power = qPeak.Power;
                maxPower.Level = qPeak.Level;
                maxPower.Index = qPeak.Index;
            }

            // Log output converts to dB, using the relative form when powerRelative is set. Linear
            // absolute output is scaled by the volts-squared-to-mW factor.
            double tmpVal = maxPower.Power;
            if (powerLog)
            {
                if (powerRelative)
                {
                    tmpVal = Utilities.TranslateVoltSqrToDb(tmpVal, true);
                }
                else
                {
                    tmpVal = Utilities.TranslateVoltSqrToDb(tmpVal);
                }
            }
            else
            {
                // Linear relative values are ratios and are left unscaled.
                if (!powerRelative)
                {
                    tmpVal = tmpVal * coefficientVoltSqrToMilliW; // [mW]
                }
            }

            sresAvgPkCDE = tmpVal;
            sresAvgPkCDECodeIndex = maxPower.Index;
            sresAvgPkCDECodeLevel = maxPower.Level;
        }

        /// <summary>
        /// Re-create class area of CdpResultsAverage object.
        /// </summary>
        private void CreateCdpResultAverageStats()
        {
            // MAC averages are set up for level 6, or 7 for subtypes 2 and 3, which means 64 or
            // 128 flag entries when no flags are supplied. Data averages use level 4.
            int maxOutputCodeLevel = 6;
            int tmpSubType = (int)ParameterData["EVDODownSubtype"];
             if (tmpSubType == 2 || tmpSubType == 3)
             {
                 maxOutputCodeLevel = 7;
             }

            // An object already in CalcEngineOutputData is reused and cleared rather than
            // replaced, so holders of the same reference see the reset.
            this._avgPeakCdpMac_I = CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpMacI] as CdpResultsAverage;
            if (this._avgPeakCdpMac_I == null)
            {
                this._avgPeakCdpMac_I = new CdpResultsAverage();
                CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpMacI] = this._avgPeakCdpMac_I;
            }

            this._avgPeakCdpMac_Q = CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpMacQ] as CdpResultsAverage;
            if (this._avgPeakCdpMac_Q == null)
            {
                this._avgPeakCdpMac_Q = new CdpResultsAverage();
                CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpMacQ] = this._avgPeakCdpMac_Q;
            }

            this._avgPeakCdpMac_I.ClearResults();
            this._avgPeakCdpMac_Q.ClearResults();
            this._avgPeakCdpMac_I.Initializer(maxOutputCodeLevel);
            this._avgPeakCdpMac_Q.Initializer(maxOutputCodeLevel);

            this._avgPeakCdpData_I = CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpDataI] as CdpResultsAverage;
            if (this._avgPeakCdpData_I == null)
            {
                this._avgPeakCdpData_I = new CdpResultsAverage();
                CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpDataI] = this._avgPeakCdpData_I;
            }

            this._avgPeakCdpData_Q = CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpDataQ] as CdpResultsAverage;
            if (this._avgPeakCdpData_Q == null)
            {
                this._avgPeakCdpData_Q = new CdpResultsAverage();
                CalcEngineOutputData[NameStringsEvdoFwd.AvgPeakCdpDataQ] = this._avgPeakCdpData_Q;
            }

            this._avgPeakCdpData_I.ClearResults();
            this._avgPeakCdpData_Q.ClearResults();
            maxOutputCodeLevel = 4;
            this._avgPeakCdpData_I.Initializer(maxOutputCodeLevel);
            this._avgPeakCdpData_Q.Initializer(maxOutputCodeLevel);
        }

        /// <summary>
        /// Re-create class area of EvdoCdpResultStats object in Bebop output Hash.
        /// </summary>
        /// <param name="output">The Bebop output table that holds the result statistics</param>
        private void CreateCdpResultStats(Hashtable output)
        {
            // Each statistics object is fetched from the output table or created and stored there,
            // then cleared before it is initialized for the current subtype.
            this._evdoCdpResultSlotMac = output["CdpResultSlotMac"] as EvdoCdpResultStats;
            if (this._evdoCdpResultSlotMac == null)
            {
                this._evdoCdpResultSlotMac = new EvdoCdpResultStats();
                output["CdpResultSlotMac"] = this._evdoCdpResultSlotMac;
            }

            this._evdoCdpResultSlotMac.ClearResults();

            this._evdoCdeResultSlotMac = output["CdeResultSlotMac"] as EvdoCdpResultStats;
            if (this._evdoCdeResultSlotMac == null)
            {
                this._evdoCdeResultSlotMac = new EvdoCdpResultStats();
                output["CdeResultSlotMac"] = this._evdoCdeResultSlotMac;
            }

            this._evdoCdeResultSlotMac.ClearResults();

            // MAC statistics use a single code level: 6, or 7 for subtypes 2 and 3.
            int targetCL = 6, minCL = 6, maxCL = 6, codeLevels = 6;
            int tmpSubType = (int)ParameterData["EVDODownSubtype"];
            if (tmpSubType == 2 || tmpSubType == 3)
            {
                targetCL = minCL = maxCL = codeLevels = 7;
            }
            this._evdoCdpResultSlotMac.Initialize(targetCL, maxCL, minCL, codeLevels, true, true, true, CodeOrder.Hadmard); 
            this._evdoCdeResultSlotMac.Initialize(targetCL, maxCL, minCL, codeLevels, true, true, true, CodeOrder.Hadmard); 

            this._evdoCdpResultSlotData = output["CdpResultSlotData"] as EvdoCdpResultStats;
            if (this._evdoCdpResultSlotData == null)
            {
                this._evdoCdpResultSlotData = new EvdoCdpResultStats();
                output["CdpResultSlotData"] = this._evdoCdpResultSlotData;
            }

            this._evdoCdpResultSlotData.ClearResults();

            this._evdoCdeResultSlotData = output["CdeResultSlotData"] as EvdoCdpResultStats;
            if (this._evdoCdeResultSlotData == null)
            {
                this._evdoCdeResultSlotData = new EvdoCdpResultStats();
                output["CdeResultSlotData"] = this._evdoCdeResultSlotData;
            }

            this._evdoCdeResultSlotData.ClearResults();

            // Data statistics start at level 4 and reach 6 for subtype 2, 7 for subtype 3 and 5
            // otherwise, matching the levels SetCdeParameterForBebopDataSpecific sends.
            if (tmpSubType == 2)
            {
                targetCL = 4; minCL = 4; maxCL = 6; codeLevels = 4;
            }
            else if (tmpSubType == 3)
            {
                targetCL = 4; minCL = 4; maxCL = 7; codeLevels = 4;
            }
            else
            {
                targetCL = 4; minCL = 4; maxCL = 5; codeLevels = 4;
            }
            this._evdoCdpResultSlotData.Initialize(targetCL, maxCL, minCL, codeLevels, true, true, true, CodeOrder.Hadmard);
            this._evdoCdeResultSlotData.Initialize(targetCL, maxCL, minCL, codeLevels, true, true, true, CodeOrder.Hadmard);
        }

        /// <summary>
        /// Captures CDP and other parameters from CdpResultsAverage object.
        /// </summary>
        private void GrabMaxMinActiveCdpFromCdpResultStats(CdpResultsAverage iAvgResults, CdpResultsAverage qAvgResults, bool powerRelative, bool powerLog, double coefficientVoltSqrToMilliW, ref double sresAvgMaxCdp, ref int sresAvgMaxCdpCodeIndex, ref int sresAvgMaxCdpCodeLevel, ref double sresAvgMinCdp, ref int sresAvgMinCdpCodeIndex, ref int sresAvgMinCdpCodeLevel)
        {
            EvdoCdpResultStats.CdpResult iMaxPeak;
            EvdoCdpResultStats.CdpResult qMaxPeak;
            EvdoCdpResultStats.CdpResult maxPower = new EvdoCdpResultStats.CdpResult();
            EvdoCdpResultStats.CdpResult iMinPeak;
            EvdoCdpResultStats.CdpResult qMinPeak;
            EvdoCdpResultStats.CdpResult minPower = new EvdoCdpResultStats.CdpResult();

            // Both the maxima and the minima come from the same relative or absolute set, so the
            // pair is always reported in one mode.
            if (powerRelative)
            {
                iMaxPeak = iAvgResults.CdpAvgResults.maxActiveRelPowerAvg;
                qMaxPeak = qAvgResults.CdpAvgResults.maxActiveRelPowerAvg;
                iMinPeak = iAvgResults.CdpAvgResults.minActiveRelPowerAvg;
                qMinPeak = qAvgResults.CdpAvgResults.minActiveRelPowerAvg;
            }
            else
            {
                iMaxPeak = iAvgResults.CdpAvgResults.maxActiveAbsPowerAvg;
                qMaxPeak = qAvgResults.CdpAvgResults.maxActiveAbsPowerAvg;
                iMinPeak = iAvgResults.CdpAvgResults.minActiveAbsPowerAvg;
                qMinPeak = qAvgResults.CdpAvgResults.minActiveAbsPowerAvg;
            }

            if (iMaxPeak.Power >= qMaxPeak.Power)
            {
                maxPower.Power = iMaxPeak.Power;
                maxPower.Level = iMaxPeak.Level;
                maxPower.Index = iMaxPeak.Index;
            }
            else
            {
                maxPower.Power = qMaxPeak.Power;
                maxPower.Level = qMaxPeak.Level;
                maxPower.Index = qMaxPeak.Index;
            }

            if (iMinPeak.Power <= qMinPeak.Power)
            {
                minPower.Power = iMinPeak.Power;
                minPower.Level = iMinPeak.Level;
                minPower.Index = iMinPeak.Index;
            }
            else
            {
                minPower.Power = qMinPeak.Power;
                minPower.Level = qMinPeak.Level;
                minPower.Index = qMinPeak.Index;
            }

            double iTmpMax = maxPower.Power;
            double iTmpMin = minPower.Power;
            // The same conversion is applied to both values: dB for log output, mW scaling for
            // linear absolute output, and no change for linear relative output.
            if (powerLog)
            {
                if (powerRelative)
                {
                    iTmpMax = Utilities.TranslateVoltSqrToDb(iTmpMax, true);
                    iTmpMin = Utilities.TranslateVoltSqrToDb(iTmpMin, true);
                }
                else
                {
                    iTmpMax = Utilities.TranslateVoltSqrToDb(iTmpMax);
                    iTmpMin = Utilities.TranslateVoltSqrToDb(iTmpMin);
                }
            }
            else 
            {
                if (!powerRelative)
                {
                    iTmpMax = iTmpMax * coefficientVoltSqrToMilliW; // [mW]
                    iTmpMin = iTmpMin * coefficientVoltSqrToMilliW; // [mW]
                }
            }

            sresAvgMaxCdp = iTmpMax;
            sresAvgMaxCdpCodeIndex = maxPower.Index;
            sresAvgMaxCdpCodeLevel = maxPower.Level;
            sresAvgMinCdp = iTmpMin;
            sresAvgMinCdpCodeIndex = minPower.Index;
            sresAvgMinCdpCodeLevel = minPower.Level;
        }

        #region Initialization methods
        /// <summary>
        /// Initialize Bebop handler.
        /// </summary>
        protected override void InitializeBebopHandler()
        {
            base.InitializeBebopHandler();

            object dummy = new System.Object();
	
            this.BebopHandler.BebopInterface.getParameterData("burstSelection", ref dummy);
        }

        /// <summary>
        /// Result template entry class for cdp results. 
        /// </summary>
        private class CdpResultsAverage
        {
            /// <summary>
            /// Exposes the accumulated sums, the per-code averages and the eight max and min
            /// results as last computed by SetNewResult.
            /// </summary>
            public CDPResults CdpAvgResults
            {
                get { return this.m_cdpResults; }
            }

            private CDPResults m_cdpResults = new CDPResults();
            private double[] m_CdpBV;
            private bool[] m_ActiveFlagV;
            /// <summary>
            /// Code level that sizes the all-false flag array used when no flags are supplied. It
            /// is 5 until Initializer is called.
            /// </summary>
            private int m_maxOutputCodeLevel = 5;

            public CdpResultsAverage()
            {
                this.m_cdpResults = new CDPResults();
                this.m_maxOutputCodeLevel = 5;
                this.ClearResults();
            }

            /// <summary>
            /// Changes the level and clears all sums, so a new average starts from nothing.
            /// </summary>
            public void Initializer(int maxOutputCodeLevel)
            {
                this.m_maxOutputCodeLevel = maxOutputCodeLevel;
                this.m_cdpResults.clearResults();
            }

            /// <summary>
            /// Adds one slot. Each code's power is weighted by cdpIntervalInSlot and added to the
            /// active or inactive sums according to its flag; then every per-code average and
            /// extreme is recomputed from the totals. A null power vector is ignored.
            /// </summary>
            public void SetNewResult(double[] powerV, bool[] activeFlagV, double cdpIntervalInSlot, double refPowerInVoltMagSqr)
            {
                if (powerV == null)
                {
                    return;
                }

                this.m_CdpBV = powerV;

                // With no flags supplied, every code is accumulated as inactive.
                if (activeFlagV == null)
                {
                    int i = 0;
                    int outputCodeRange = 1 << this.m_maxOutputCodeLevel; // 2^max = 2^6 = 64
                    this.m_ActiveFlagV = new bool[outputCodeRange];
                    for (i = 0; i < outputCodeRange; i++)
                    {
                        this.m_ActiveFlagV[i] = false;
                    }
                }
                else
                {
                    this.m_ActiveFlagV = activeFlagV;
                }

                this.m_cdpResults.refPowerInVoltMagSqrLatest = refPowerInVoltMagSqr;
                this.m_cdpResults.cdpIntervalInSlotLatest = cdpIntervalInSlot;

                this.SetCdpDataForAverageHadamard();
                this.CalcAverageHadamard();
            }

            public void ClearResults()
            {
                this.m_cdpResults.clearResults();
            }

            private void SetCdpDataForAverageHadamard()
            {
                // The loop runs over the power vector's length, so the flag array must have at
                // least that many entries and the vector must not exceed the 128-entry accumulator
                // arrays.
                int CDPsize = this.m_CdpBV.Length;
                int index = 0;
                bool activeFlag = false;
                double power = 0;

                for (index = 0; index < CDPsize; index++)
                {
                    power = this.m_CdpBV[index];
                    activeFlag = this.m_ActiveFlagV[index];

                    if (activeFlag)
                    {
                        // For example, a power of 2 at weight 1 followed by 4 at weight 0.5 leaves
                        // 2 + 2 = 4 in the sum and 1.5 in the interval total.
                        this.m_cdpResults.cdpDataActiveChAcc[index] += power * this.m_cdpResults.cdpIntervalInSlotLatest;
                        this.m_cdpResults.cdpDataActiveTotalPwrAcc[index] += (this.m_cdpResults.refPowerInVoltMagSqrLatest * this.m_cdpResults.cdpIntervalInSlotLatest);
                        this.m_cdpResults.cdpIntervalInSlot_activeCh[index] += this.m_cdpResults.cdpIntervalInSlotLatest;
                        this.m_cdpResults.cdpSlotCount_activeCh[index]++;
                    }
                    else
                    {
                        this.m_cdpResults.cdpDataInactiveChAcc[index] += power * this.m_cdpResults.cdpIntervalInSlotLatest;
                        this.m_cdpResults.cdpDataInactiveTotalPwrAcc[index] += (this.m_cdpResults.refPowerInVoltMagSqrLatest * this.m_cdpResults.cdpIntervalInSlotLatest);
                        this.m_cdpResults.cdpIntervalInSlot_inactiveCh[index] += this.m_cdpResults.cdpIntervalInSlotLatest;
                        this.m_cdpResults.cdpSlotCount_inactiveCh[index]++;
                    }
                }
            }

            /// <summary>
            /// Recomputes the per-code averages and the extremes from the accumulated sums. Codes
            /// never seen in a category (a zero interval total) are skipped, and the first code
            /// that is seen seeds all four extremes of that category.
            /// </summary>
            private void CalcAverageHadamard()
            {
                int CDPsize = this.m_CdpBV.Length;
                int outputCodeRange = 1 << this.m_maxOutputCodeLevel;
                int index;

                double maxActiveAbsPowerAvgTemp = double.NegativeInfinity;
                double maxActiveRelPowerAvgTemp = double.NegativeInfinity;
                double minActiveAbsPowerAvgTemp = double.NegativeInfinity;
                double minActiveRelPowerAvgTemp = double.NegativeInfinity;
                int maxActiveAbsPowerAvgTempindex = int.MinValue;
                int maxActiveRelPowerAvgTempindex = int.MinValue;
                int minActiveAbsPowerAvgTempindex = int.MinValue;
                int minActiveRelPowerAvgTempindex = int.MinValue;

                double maxInactiveAbsPowerAvgTemp = double.NegativeInfinity;
                double maxInactiveRelPowerAvgTemp = double.NegativeInfinity;
                double minInactiveAbsPowerAvgTemp = double.NegativeInfinity;
                double minInactiveRelPowerAvgTemp = double.NegativeInfinity;
                int maxInactiveAbsPowerAvgTempindex = int.MinValue;
                int maxInactiveRelPowerAvgTempindex = int.MinValue;
                int minInactiveAbsPowerAvgTempindex = int.MinValue;
                int minInactiveRelPowerAvgTempindex = int.MinValue;

                double activePowerAbsAvg;
                double activePowerRelAvg;
                double inactivePowerAbsAvg;
                double inactivePowerRelAvg;

                bool isActiveMaxMinUpdated = false;
                bool isInactiveMaxMinUpdated = false;

                for (index = 0; index < CDPsize; index++)
                {
                    // Active CDP
                    if (this.m_cdpResults.cdpIntervalInSlot_activeCh[index] > 0)
                    {
                        // The absolute average is the weighted power over the total weight; the
                        // relative average divides the same sum by the weighted reference power.
                        // With the numbers above and a reference of 8 in both slots, that gives 4
                        // / 1.5 ≈ 2.667 and 4 / (8 + 4) ≈ 0.333.
                        activePowerAbsAvg = this.m_cdpResults.cdpDataActiveChAcc[index] / this.m_cdpResults.cdpIntervalInSlot_activeCh[index];
                        activePowerRelAvg = this.m_cdpResults.cdpDataActiveChAcc[index] / this.m_cdpResults.cdpDataActiveTotalPwrAcc[index];
                        this.m_cdpResults.cdpDataActiveAbsAvg[index] = activePowerAbsAvg;
                        this.m_cdpResults.cdpDataActiveRelAvg[index] = activePowerRelAvg;

                        if ((isActiveMaxMinUpdated) == true)
                        {
                            if (maxActiveAbsPowerAvgTemp < activePowerAbsAvg)
                            {
                                maxActiveAbsPowerAvgTemp = activePowerAbsAvg;
                                maxActiveAbsPowerAvgTempindex = index;
                            }

                            if (maxActiveRelPowerAvgTemp < activePowerRelAvg)
                            {
                                maxActiveRelPowerAvgTemp = activePowerRelAvg;
                                maxActiveRelPowerAvgTempindex = index;
                            }

                            if (activePowerAbsAvg < minActiveAbsPowerAvgTemp)
                            {
                                minActiveAbsPowerAvgTemp = activePowerAbsAvg;
                                minActiveAbsPowerAvgTempindex = index;
                            }

                            if (activePowerRelAvg < minActiveRelPowerAvgTemp)
                            {
                                minActiveRelPowerAvgTemp = activePowerRelAvg;
                                minActiveRelPowerAvgTempindex = index;
                            }
                        }
                        else
                        {
                            maxActiveAbsPowerAvgTemp = activePowerAbsAvg;
                            maxActiveRelPowerAvgTemp = activePowerRelAvg;
                            minActiveAbsPowerAvgTemp = activePowerAbsAvg;
                            minActiveRelPowerAvgTemp = activePowerRelAvg;
                            maxActiveAbsPowerAvgTempindex = index;
                            maxActiveRelPowerAvgTempindex = index;
                            minActiveAbsPowerAvgTempindex = index;
                            minActiveRelPowerAvgTempindex = index;
                            isActiveMaxMinUpdated = true;
                        }
                    }

                    // Inactive CDP
                    if (this.m_cdpResults.cdpIntervalInSlot_inactiveCh[index] > 0)
                    {
                        inactivePowerAbsAvg = this.m_cdpResults.cdpDataInactiveChAcc[index] / this.m_cdpResults.cdpIntervalInSlot_inactiveCh[index];
                        inactivePowerRelAvg = this.m_cdpResults.cdpDataInactiveChAcc[index] / this.m_cdpResults.cdpDataInactiveTotalPwrAcc[index];
                        this.m_cdpResults.cdpDataInactiveAbsAvg[index] = inactivePowerAbsAvg;
                        this.m_cdpResults.cdpDataInactiveRelAvg[index] = inactivePowerRelAvg;

                        if ((isInactiveMaxMinUpdated) == true)
                        {
                            if (maxInactiveAbsPowerAvgTemp < inactivePowerAbsAvg)
                            {
                                maxInactiveAbsPowerAvgTemp = inactivePowerAbsAvg;
                                maxInactiveAbsPowerAvgTempindex = index;
                            }

                            if (maxInactiveRelPowerAvgTemp < inactivePowerRelAvg)
                            {
                                maxInactiveRelPowerAvgTemp = inactivePowerRelAvg;
                                maxInactiveRelPowerAvgTempindex = index;
                            }

                            if (inactivePowerAbsAvg < minInactiveAbsPowerAvgTemp)
                            {
                                minInactiveAbsPowerAvgTemp = inactivePowerAbsAvg;
                                minInactiveAbsPowerAvgTempindex = index;
                            }

                            if (inactivePowerRelAvg < minInactiveRelPowerAvgTemp)
                            {
                                minInactiveRelPowerAvgTemp = inactivePowerRelAvg;
                                minInactiveRelPowerAvgTempindex = index;
                            }
                        }
                        else
                        {
                            maxInactiveAbsPowerAvgTemp = inactivePowerAbsAvg;
                            maxInactiveRelPowerAvgTemp = inactivePowerRelAvg;
                            minInactiveAbsPowerAvgTemp = inactivePowerAbsAvg;
                            minInactiveRelPowerAvgTemp = inactivePowerRelAvg;
                            maxInactiveAbsPowerAvgTempindex = index;
                            maxInactiveRelPowerAvgTempindex = index;
                            minInactiveAbsPowerAvgTempindex = index;
                            minInactiveRelPowerAvgTempindex = index;
                            isInactiveMaxMinUpdated = true;
                        }
                    }
                }

                // If no code was seen in a category, its Power stays negative infinity and its
                // Index stays int.MinValue. Level receives outputCodeRange, which is 2 raised to
                // the configured level (for example 64), not the level number.
                this.m_cdpResults.maxActiveAbsPowerAvg.Power = maxActiveAbsPowerAvgTemp;
                this.m_cdpResults.maxActiveAbsPowerAvg.Index = maxActiveAbsPowerAvgTempindex;
                this.m_cdpResults.maxActiveAbsPowerAvg.Level = outputCodeRange;

                this.m_cdpResults.minActiveAbsPowerAvg.Power = minActiveAbsPowerAvgTemp;
                this.m_cdpResults.minActiveAbsPowerAvg.Index = minActiveAbsPowerAvgTempindex;
                this.m_cdpResults.minActiveAbsPowerAvg.Level = outputCodeRange;

                this.m_cdpResults.maxActiveRelPowerAvg.Power = maxActiveRelPowerAvgTemp;
                this.m_cdpResults.maxActiveRelPowerAvg.Index = maxActiveRelPowerAvgTempindex;
                this.m_cdpResults.maxActiveRelPowerAvg.Level = outputCodeRange;

                this.m_cdpResults.minActiveRelPowerAvg.Power = minActiveRelPowerAvgTemp;
                this.m_cdpResults.minActiveRelPowerAvg.Index = minActiveRelPowerAvgTempindex;
                this.m_cdpResults.minActiveRelPowerAvg.Level = outputCodeRange;

                this.m_cdpResults.maxInactiveAbsPowerAvg.Power = maxInactiveAbsPowerAvgTemp;
                this.m_cdpResults.maxInactiveAbsPowerAvg.Index = maxInactiveAbsPowerAvgTempindex;
                this.m_cdpResults.maxInactiveAbsPowerAvg.Level = outputCodeRange;

                this.m_cdpResults.minInactiveAbsPowerAvg.Power = minInactiveAbsPowerAvgTemp;
                this.m_cdpResults.minInactiveAbsPowerAvg.Index = minInactiveAbsPowerAvgTempindex;
                this.m_cdpResults.minInactiveAbsPowerAvg.Level = outputCodeRange;

                this.m_cdpResults.maxInactiveRelPowerAvg.Power = maxInactiveRelPowerAvgTemp;
                this.m_cdpResults.maxInactiveRelPowerAvg.Index = maxInactiveRelPowerAvgTempindex;
                this.m_cdpResults.maxInactiveRelPowerAvg.Level = outputCodeRange;

                this.m_cdpResults.minInactiveRelPowerAvg.Power = minInactiveRelPowerAvgTemp;
                this.m_cdpResults.minInactiveRelPowerAvg.Index = minInactiveRelPowerAvgTempindex;
                this.m_cdpResults.minInactiveRelPowerAvg.Level = outputCodeRange;

                return;
            }

            /// <summary>
            /// CDP average results with tracking count.
            /// </summary>
            public class CDPResults
            {
                /// <summary>
                /// The latest reference power and interval are set by SetNewResult before
                /// accumulation and act as the weights for that slot.
                /// </summary>
                public double refPowerInVoltMagSqrLatest;

                public double cdpIntervalInSlotLatest;

                /// <summary>
                /// Fixed capacity of every per-code array; a CDP vector longer than this cannot be
                /// accumulated.
                /// </summary>
                private const int MAX_NUMBER_OF_DATA_EVDO_CDP = 128;

                public double[] cdpDataActiveAbsAvg = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public double[] cdpDataActiveRelAvg = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                /// <summary>
                /// Per-code weighted sums: power times interval here, and reference power times
                /// interval in the TotalPwr array.
                /// </summary>
                public double[] cdpDataActiveChAcc = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public double[] cdpDataActiveTotalPwrAcc = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public double[] cdpDataInactiveAbsAvg = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public double[] cdpDataInactiveRelAvg = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public double[] cdpDataInactiveChAcc = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public double[] cdpDataInactiveTotalPwrAcc = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                /// <summary>
                /// Per-code sum of intervals, used as the divisor for the absolute average; a code
                /// with 0 here gets no average.
                /// </summary>
                public double[] cdpIntervalInSlot_activeCh = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public double[] cdpIntervalInSlot_inactiveCh = new double[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public int[] cdpSlotCount_activeCh = new int[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public int[] cdpSlotCount_inactiveCh = new int[MAX_NUMBER_OF_DATA_EVDO_CDP];

                public EvdoCdpResultStats.CdpResult maxActiveAbsPowerAvg = new EvdoCdpResultStats.CdpResult();

                public EvdoCdpResultStats.CdpResult minActiveAbsPowerAvg = new EvdoCdpResultStats.CdpResult();

                public EvdoCdpResultStats.CdpResult maxActiveRelPowerAvg = new EvdoCdpResultStats.CdpResult();

                public EvdoCdpResultStats.CdpResult minActiveRelPowerAvg = new EvdoCdpResultStats.CdpResult();

                public EvdoCdpResultStats.CdpResult maxInactiveAbsPowerAvg = new EvdoCdpResultStats.CdpResult();

                public EvdoCdpResultStats.CdpResult minInactiveAbsPowerAvg = new EvdoCdpResultStats.CdpResult();

                public EvdoCdpResultStats.CdpResult maxInactiveRelPowerAvg = new EvdoCdpResultStats.CdpResult();

                public EvdoCdpResultStats.CdpResult minInactiveRelPowerAvg = new EvdoCdpResultStats.CdpResult();

                public CDPResults()
                {
                    this.refPowerInVoltMagSqrLatest = 0;
                    this.cdpIntervalInSlotLatest = 0;
                    this.clearResults();
                }

                /// <summary>
                /// Sets the extremes to negative infinity and int.MinValue and every per-code array
                /// to 0; refPowerInVoltMagSqrLatest keeps its value.
                /// </summary>
                public void clearResults()
                {
                    this.clearCDPResult(this.maxActiveAbsPowerAvg);
                    this.clearCDPResult(this.minActiveAbsPowerAvg);
                    this.clearCDPResult(this.maxActiveRelPowerAvg);
                    this.clearCDPResult(this.minActiveRelPowerAvg);
                    this.clearCDPResult(this.maxInactiveAbsPowerAvg);
                    this.clearCDPResult(this.minInactiveAbsPowerAvg);
                    this.clearCDPResult(this.maxInactiveRelPowerAvg);
                    this.clearCDPResult(this.minInactiveRelPowerAvg);

                    for (int iii = 0; iii < MAX_NUMBER_OF_DATA_EVDO_CDP; iii++)
                    {
                        this.cdpDataActiveAbsAvg[iii] = 0;
                        this.cdpDataActiveRelAvg[iii] = 0;
                        this.cdpDataActiveChAcc[iii] = 0;
                        this.cdpDataActiveTotalPwrAcc[iii] = 0;
                        this.cdpDataInactiveAbsAvg[iii] = 0;
                        this.cdpDataInactiveRelAvg[iii] = 0;
                        this.cdpDataInactiveChAcc[iii] = 0;
                        this.cdpDataInactiveTotalPwrAcc[iii] = 0;
                        this.cdpIntervalInSlot_activeCh[iii] = 0;
                        this.cdpIntervalInSlot_inactiveCh[iii] = 0;
                        this.cdpSlotCount_activeCh[iii] = 0;
                        this.cdpSlotCount_inactiveCh[iii] = 0;
                    }

                    this.cdpIntervalInSlotLatest = 0;

                    return;
                }

                public void clearCDPResult(EvdoCdpResultStats.CdpResult cdpResult)
                {
                    cdpResult.Power = double.NegativeInfinity;
                    cdpResult.Level = int.MinValue;
                    cdpResult.Index = int.MinValue;
                    return;
                }

                public void deleteResults()
                {
                    this.cdpDataActiveAbsAvg = null;
                    this.cdpDataActiveRelAvg = null;
                    this.cdpDataActiveChAcc = null;
                    this.cdpDataActiveTotalPwrAcc = null;
                    this.cdpDataInactiveAbsAvg = null;
                    this.cdpDataInactiveRelAvg = null;
                    this.cdpDataInactiveChAcc = null;
                    this.cdpDataInactiveTotalPwrAcc = null;
                    this.cdpIntervalInSlot_activeCh = null;
                    this.cdpIntervalInSlot_inactiveCh = null;
                    this.cdpSlotCount_activeCh = null;
                    this.cdpSlotCount_inactiveCh = null;
                }
            }
        }
        #endregion Initialization methods

        #region "static class"
        /// <summary>
        /// Output reference string for BebopRhoCdma1xevHandler result. 
        /// </summary>
        public static class NameStringsEvdoFwd
        {
            /// <summary>
            /// Prefix for Pilot slot. 
            /// </summary>
            public const string PrefixPilot = "Pilot";
            /// <summary>
            /// Prefix for MAC slot. 
            /// </summary>
            public const string PrefixMac = "Mac";
            /// <summary>
            /// Prefix for Data slot. 
            /// </summary>
            public const string PrefixData = "Data";
            /// <summary>
            /// Prefix for Preamble slot. 
            /// </summary>
            public const string PrefixPreamble = "Preamble";
            /// <summary>
            /// Prefix for Overall1 slot. 
            /// </summary>
            public const string PrefixOverall1 = "Overall1";
            /// <summary>
            /// Prefix for Overall 2slot. 
            /// </summary>
            public const string PrefixOverall2 = "Overall2";
            /// <summary>
            /// Suffixes appended to a prefix to form output keys; for example, PrefixPilot + RmsEvm
            /// gives 'PilotRmsEvm'.
            /// </summary>
            public const string RmsEvm = "RmsEvm";
            public const string PkEvm = "PkEvm";
            public const string MagErr = "MagErr";
            public const string PhaseErr = "PhaseErr";
            public const string IqOffset = "IqOffset";
            public const string FreqErr = "FreqErr";
            public const string Rho = "Rho";
            public const string RhoNumerator = "RhoNumerator";
            public const string RhoDenominator = "RhoDenominator";
            public const string NumOfActiveChs = "NumOfActiveChs";
            public const string TimeOffset = "TimeOffset";
            /// <summary>
            /// These keys are written without a prefix.
            /// </summary>
            public const string MaxMacInactivePower = "MaxMacInactivePower";
            public const string MaxDataActivePower = "MaxDataActivePower";
            public const string MinDataActivePower = "MinDataActivePower";

            /// <summary>
            /// String that refers the bebop output obtained from pilot slot. 
            /// </summary>
            public const string OutputPilot = "OutputPilot";

            /// <summary>
            /// String that refers the bebop output obtained from MAC slot. 
            /// </summary>
            public const string OutputMac = "OutputMac";

            /// <summary>
            /// String that refers the bebop output obtained from Data slot without preamble. 
            /// </summary>
            public const string OutputDataWop = "OutputDataWop";

            /// <summary>
            /// String that refers the bebop output obtained from Data slot with preamble. 
            /// </summary>
            public const string OutputDataWp = "OutputDataWp";

            /// <summary>
            /// String that refers the bebop output obtained from preamble slot. 
            /// </summary>
            public const string OutputPreamble = "OutputPreamble";

            /// <summary>
            /// String that refers the bebop output obtained from demodulation of all slots except the preamble slot. 
            /// </summary>
            public const string OutputAll1 = "OutputAll1";

            /// <summary>
            /// String that refers the bebop output obtained from demodulation of all slots except the preamble slot . 
            /// </summary>
            public const string OutputAll2 = "OutputAll2";

            /// <summary>
            /// Key of the slot type examiner in the per-thread Bebop output table; the code above
            /// uses the same text as a literal.
            /// </summary>
            public const string SlotTypeExaminer = "SlotTypeExaminer";

            /// <summary>
            /// Keys of the per-slot statistics objects in the Bebop output table, also used as
            /// literals above.
            /// </summary>
            public const string CdpResultSlotMac = "CdpResultSlotMac";
            public const string CdeResultSlotMac = "CdeResultSlotMac";
            public const string AvgPeakCdpMacI = "AvgPeakCdpMacI";
            public const string AvgPeakCdpMacQ = "AvgPeakCdpMacQ";
            public const string CdpResultSlotData = "CdpResultSlotData";
            public const string CdeResultSlotData = "CdeResultSlotData";
            public const string AvgPeakCdpDataI = "AvgPeakCdpDataI";
            public const string AvgPeakCdpDataQ = "AvgPeakCdpDataQ";
        }
        #endregion "static class"
    }
}
