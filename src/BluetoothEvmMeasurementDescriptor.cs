/*
 * Turns one Bluetooth EVM measurement-engine run into stored results, display text, averages and
 * limit verdicts. The constructor builds the engine and clears every result. Prepare loads the
 * limits and averaging method from the variable set, and SetupMeasEngine copies the remaining
 * variables onto the engine. After a run, CollectResultsFromMeasEngine fills only the fields that
 * belong to the reported radio format (basic rate, EDR or low energy), and
 * CalculateAmplitudeCorrectedResults shifts the absolute powers. CalculateAverages can merge
 * several descriptors into this one, CalculatePassFailTestResults compares the fields with the
 * limits, and the two Get methods read out any single result by selector.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Types;
using Agilent.SA.Instrument.Measurement;
using Agilent.SA.Instrument.InstrumentConfiguration.CaliCheckup;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The bluetooth class description.
    /// Contains the results parameters, limits and description of the bluetooth EVM measurement
    /// </summary>
    /// 
    #region EVM Bluetooth Meas Descriptor

    public class BluetoothEvmMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {

        /// <summary>
        /// Passes the BTEVM bitmap entry and MeasRadioDeviceSupported.BOTH to the base, creates a
        /// matching engine under mMeasurementName, and ends by clearing results. Without that last
        /// clear, every double result would start at 0 and every count at 0. Those would read as
        /// measured zeros instead of the NaN and -999 values that clearing writes.
        /// </summary>
        public BluetoothEvmMeasurementDescriptor(IAnalysisStepCompletion analysisStep,
            IVariables macVariables, double frequency)
            : base(ListSequencerMeasBitMap.BTEVM, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {

            mFrequency = frequency;
            // Later methods cast mMeasEngine back to BluetoothEvmMeasEngine, so they rely on this
            // line having created that type.
            mMeasEngine = Sequencer.MeasurementEngines.BluetoothEvmMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
        }
        #region Declarations

        /// <summary>
        /// Radio format codes as compared with the engine's RadioFormatRes. Their values double as
        /// indices into the RadioFormat_ToString table, so 2 shows as Basic Rate, 3 as EDR and 4 as
        /// Low Energy.
        /// </summary>
        private const int RadioFormatBasicRate = 2;
        private const int RadioFormatEdr = 3;
        private const int RadioFormatLowEnergy = 4;

        /// <summary>
        /// Basic-rate packet codes used to pick the carrier-drift limit set. Each equals its index
        /// in the basic-rate name table in PacketType_ToString; for example, 11 names DH3.
        /// </summary>
        private const int BtPacketTypeDH1 = 4;
        private const int BtPacketTypeDH3 = 11;
        private const int BtPacketTypeDH5 = 15;

        /// <summary>
        /// EDR packet codes used to pick DQPSK or D8PSK DEVM limits. Their names come from the low
        /// four bits: 26 &amp; 0x0F is 10, which is 2-DH3 in the EDR table, and 31 &amp; 0x0F is
        /// 15, which is 3-DH5. Codes named 2- select the DQPSK limits and codes named 3- the D8PSK
        /// ones.
        /// </summary>
        private const int BtPacketType2DH1 = 20;
        private const int BtPacketType2EV3 = 22;
        private const int BtPacketType3EV3 = 23;
        private const int BtPacketType3DH1 = 24;
        private const int BtPacketType2DH3 = 26;
        private const int BtPacketType3DH3 = 27;
        private const int BtPacketType2EV5 = 28;
        private const int BtPacketType3EV5 = 29;
        private const int BtPacketType2DH5 = 30;
        private const int BtPacketType3DH5 = 31;

        private double mFrequency;
        /// <summary>
        /// Set from the LimitTestState variable in Prepare. While it is false,
        /// CalculatePassFailTestResults leaves every verdict, the overall one included, at -1.
        /// </summary>
        private bool mLimitTestState;
        /// <summary>
        /// Averaging mode read in Prepare and used by CalculateAverages. AbsAverage and LogAverage
        /// may swap it for a related mode per field before averaging.
        /// </summary>
        private AveragingMethod mAverageMethod;

        /// <summary>
        /// Limit values, each loaded by Prepare from the variable of the same name. A limit only
        /// takes part in testing when its result belongs to the reported radio format, and every
        /// bound is inclusive.
        /// </summary>
        private double mAvgPowerUpper;
        private double mAvgPowerLower;
        private double mPeakPowerUpper;
        private double mICFTUpper;
        private double mICFTLower;
        private double mDF1AvgUpper;
        private double mDF1AvgLower;
        private double mDF2MaxLower;
        private double mDF2DF1RatioLower;

        /// <summary>
        /// Carrier drift and drift rate limits, one pair per basic-rate packet length (DH1, DH3,
        /// DH5) plus one pair for low energy. CalculatePassFailTestResults chooses a set from the
        /// radio format and, for basic rate, the packet type.
        /// </summary>
        private double mDH1DriftUpper;
        private double mDH1DriftLower;
        private double mDH1DriftRateUpper;
        private double mDH1DriftRateLower;

        private double mDH3DriftUpper;
        private double mDH3DriftLower;
        private double mDH3DriftRateUpper;
        private double mDH3DriftRateLower;

        private double mDH5DriftUpper;
        private double mDH5DriftLower;
        private double mDH5DriftRateUpper;
        private double mDH5DriftRateLower;

        private double mLEDriftUpper;
        private double mLEDriftLower;
        private double mLEDriftRateUpper;
        private double mLEDriftRateLower;

        /// <summary>
        /// EDR limits: relative power, the three frequency offset measures, and DEVM limits split
        /// between DQPSK and D8PSK. The two Pcnt99 limits are also handed straight to the engine in
        /// SetupMeasEngine.
        /// </summary>
        private double mRelPowerUpper;
        private double mRelPowerLower;
        private double mFreqOffsetWIUpper;
        private double mFreqOffsetWILower;
        private double mFreqOffsetWOUpper;
        private double mFreqOffsetWOLower;
        private double mTotalFreqOffsetUpper;
        private double mTotalFreqOffsetLower;
        private double mRmsDevmDQPSKUpper;
        private double mRmsDevmD8PSKUpper;
        private double mPeakDevmDQPSKUpper;
        private double mPeakDevmD8PSKUpper;
        private double mPcnt99DevmDQPSKUpper;
        private double mPcnt99DevmD8PSKUpper;

        /// <summary>
        /// Result fields, public and also wrapped by the properties below.
        /// DoClearMeasurementResults resets doubles to NaN, integer counts to -999 and the
        /// modulation text to None. CollectResultsFromMeasEngine then fills only the subset the
        /// reported radio format uses, so the rest keep their cleared values.
        /// </summary>
        public double mAvgCarrierFreqRes;
        public double mMaxDriftRes;
        public double mMaxDriftRateRes;
        public double mMaxFreqOffsetRes;
        public double mDeltaF1F0Res;

        public double mICFTCarrierFreqRes;
        public double mAvgPowerRes;
        public double mPeakPowerRes;
        public double mDeltaF1MinRes;
        public double mDeltaF1MaxRes;
        public double mDeltaF1AvgRes;
        public int mDeltaF1NumMeasRes;
        public double mDeltaF2MinRes;
        public double mDeltaF2MaxRes;
        public double mDeltaF2AvgRes;
        public int mDeltaF2NumMeasRes;
        public int mDeltaF2NumPassesRes;
        public double mDeltaF2PassesRes;
        public double mDeltaF2F1RatioRes;
        public double mBerRes;
        public double mErrorBitsRes;
        public string mModulationRes;
        public double mPacketTypeRes;
        public int mRadioFormatRes;
        public double mPayloadLengthRes;
        public int mEDRBitsPerSymbolRes;
        public double mEDRGFSKPowerRes;
        public double mEDRDPSKPowerRes;
        public double mEDRRelPowerRes;
        public double mEDRFreqOffsetWiRes;
        /// <summary>
        /// Used as an input to ComputeWo together with the negative block error. Unlike its
        /// neighbours it has no property and is not read by GetMeasurementResult.
        /// </summary>
        public double mEDRMaxPosBlockFreqErrorRes;
        public double mEDRMaxNegBlockFreqErrorRes;
        public double mEDRFreqOffsetWoRes;
        public double mEDRFreqOffsetWiplusWoRes;
        public double mEDRMaxRmsDEVMRes;
        public double mEDRMaxPeakDEVMRes;
        public double mEDRNinetyNinthPercentileDEVMRes;
        public double mEDRNinetyNinthPercentileDEVMRateRes;
        public int mBlocksIteratedRes;
        public double mEDRGuardIntervalRes;

        public double mULPMaxGroupFreqRes;
        public int mULPNumGroupsRes;

        /// <summary>
        /// Per-test verdicts: -1 means not tested or result unavailable, 0 means pass and 1 means
        /// fail. ClearPassFail resets them to -1, and the Test helpers write them through out
        /// parameters.
        /// </summary>
        private double mAvgPowerPassFail = -1;
        private double mPeakPowerPassFail = -1;
        private double mICFTPassFail = -1;
        private double mDF1AvgPassFail = -1;
        private double mDF2MaxPassFail = -1;
        private double mDF2DF1RatioPassFail = -1;
        private double mModCharPassFail = -1;

        private double mCarrierDriftPassFail = -1;
        private double mDriftRatePassFail = -1;

        /// <summary>
        /// Verdicts for EDR results. Each one is read back through its own selector in both Get
        /// methods.
        /// </summary>
        private double mRelPowerPassFail = -1;
        private double mRelPowerUpperPassFail = -1;
        private double mRelPowerLowerPassFail = -1;
        private double mFDriftModCharPassFail = -1;
        private double mFreqOffsetWIPassFail = -1;
        private double mFreqOffsetWOPassFail = -1;
        private double mTotalFreqPassFail = -1;
        private double mPeakDevmPassFail = -1;
        private double mRmsDevmPassFail = -1;
        private double mPcnt99DevmPassFail = -1;

        /// <summary>
        /// Properties over the result fields. CalculateAverages reads the other descriptors through
        /// them, and both Get methods read this instance through them.
        /// </summary>
        public double AvgCarrierFreqRes
        {
            get { return mAvgCarrierFreqRes; }
            set { mAvgCarrierFreqRes = value; }
        }
        public double MaxDriftRes
        {
            get { return mMaxDriftRes; }
            set { mMaxDriftRes = value; }
        }
        public double MaxDriftRateRes
        {
            get { return mMaxDriftRateRes; }
            set { mMaxDriftRateRes = value; }
        }
        public double MaxFreqOffsetRes
        {
            get { return mMaxFreqOffsetRes; }
            set { mMaxFreqOffsetRes = value; }
        }
        public double DeltaF1F0Res
        {
            get { return mDeltaF1F0Res; }
            set { mDeltaF1F0Res = value; }
        }
        public double ICFTCarrierFreqRes
        {
            get { return mICFTCarrierFreqRes; }
            set { mICFTCarrierFreqRes = value; }
        }
        public double AvgPowerRes
        {
            get { return mAvgPowerRes; }
            set { mAvgPowerRes = value; }
        }
        public double PeakPowerRes
        {
            get { return mPeakPowerRes; }
            set { mPeakPowerRes = value; }
        }
        public double DeltaF1MinRes
        {
            get { return mDeltaF1MinRes; }
            set { mDeltaF1MinRes = value; }
        }
        public double DeltaF1MaxRes
        {
            get { return mDeltaF1MaxRes; }
            set { mDeltaF1MaxRes = value; }
        }
        public double DeltaF1AvgRes
        {
            get { return mDeltaF1AvgRes; }
            set { mDeltaF1AvgRes = value; }
        }
        public int DeltaF1NumMeasRes
        {
            get { return mDeltaF1NumMeasRes; }
            set { mDeltaF1NumMeasRes = value; }
        }
        public double DeltaF2MinRes
        {
            get { return mDeltaF2MinRes; }
            set { mDeltaF2MinRes = value; }
        }
        public double DeltaF2MaxRes
        {
            get { return mDeltaF2MaxRes; }
            set { mDeltaF2MaxRes = value; }
        }
        public double DeltaF2AvgRes
        {
            get { return mDeltaF2AvgRes; }
            set { mDeltaF2AvgRes = value; }
        }
        public int DeltaF2NumMeasRes
        {
            get { return mDeltaF2NumMeasRes; }
            set { mDeltaF2NumMeasRes = value; }
        }
        public int DeltaF2NumPassesRes
        {
            get { return mDeltaF2NumPassesRes; }
            set { mDeltaF2NumPassesRes = value; }
        }
        public double DeltaF2PassesRes
        {
            get { return mDeltaF2PassesRes; }
            set { mDeltaF2PassesRes = value; }
        }
        public double DeltaF2F1RatioRes
        {
            get { return mDeltaF2F1RatioRes; }
            set { mDeltaF2F1RatioRes = value; }
        }
        public double BerRes
        {
            get { return mBerRes; }
            set { mBerRes = value; }
        }
        public double ErrorBitsRes 
        {
            get { return mErrorBitsRes; }
            set { mErrorBitsRes = value; }
        }
        public string ModulationRes
        {
            get { return mModulationRes; }
            set { mModulationRes = value; }
        }
        public double PacketTypeRes
        {
            get { return mPacketTypeRes; }
            set { mPacketTypeRes = value; }
        }
        public int RadioFormatRes
        {
            get { return mRadioFormatRes; }
            set { mRadioFormatRes = value; }
        }
        public double PayloadLengthRes
        {
            get { return mPayloadLengthRes; }
            set { mPayloadLengthRes = value; }
        }
        public int EDRBitsPerSymbolRes
        {
            get { return mEDRBitsPerSymbolRes; }
            set { mEDRBitsPerSymbolRes = value; }
        }
        public double EDRGFSKPowerRes
        {
            get { return mEDRGFSKPowerRes; }
            set { mEDRGFSKPowerRes = value; }
        }
        public double EDRRelPowerRes
        {
            get { return mEDRRelPowerRes; }
            set { mEDRRelPowerRes = value; }
        }
        public double EDRDPSKPowerRes
        {
            get { return mEDRDPSKPowerRes; }
            set { mEDRDPSKPowerRes = value; }
        }
        public double EDRFreqOffsetWiRes
        {
            get { return mEDRFreqOffsetWiRes; }
            set { mEDRFreqOffsetWiRes = value; }
        }
        public double EDRFreqOffsetWoRes
        {
            get { return mEDRFreqOffsetWoRes; }
            set { mEDRFreqOffsetWoRes = value; }
        }
        public double EDRFreqOffsetWiplusWoRes
        {
            get { return mEDRFreqOffsetWiplusWoRes; }
            set { mEDRFreqOffsetWiplusWoRes = value; }
        }
        public double EDRMaxNegBlockFreqErrorRes
        {
            get { return mEDRMaxNegBlockFreqErrorRes; }
            set { mEDRMaxNegBlockFreqErrorRes = value; }
        }
        public double EDRMaxRmsDEVMRes
        {
            get { return mEDRMaxRmsDEVMRes; }
            set { mEDRMaxRmsDEVMRes = value; }
        }
        public double EDRMaxPeakDEVMRes
        {
            get { return mEDRMaxPeakDEVMRes; }
            set { mEDRMaxPeakDEVMRes = value; }
        }
        public double EDRNinetyNinthPercentileDEVMRes
        {
            get { return mEDRNinetyNinthPercentileDEVMRes; }
            set { mEDRNinetyNinthPercentileDEVMRes = value; }
        }
        public double EDRNinetyNinthPercentileDEVMRateRes
        {
            get { return mEDRNinetyNinthPercentileDEVMRateRes; }
            set { mEDRNinetyNinthPercentileDEVMRateRes = value; }
        }
        public int BlocksIteratedRes
        {
            get { return mBlocksIteratedRes; }
            set { mBlocksIteratedRes = value; }
        }
        public double EDRGuardIntervalRes
        {
            get { return mEDRGuardIntervalRes; }
            set { mEDRGuardIntervalRes = value; }
        }
        public double ULPMaxGroupFreqRes
        {
            get { return mULPMaxGroupFreqRes; }
            set { mULPMaxGroupFreqRes = value; }
        }
        public int ULPNumGroupsRes
        {
            get { return mULPNumGroupsRes; }
            set { mULPNumGroupsRes = value; }
        }

        /// <summary>
        /// Averaging mode and limit properties, all assigned in Prepare from variables of the same
        /// names.
        /// </summary>
        public AveragingMethod AverageMethod
        {
            get { return mAverageMethod; }
            set { mAverageMethod = value; }
        }
        public bool LimitTestState
        {
            get { return mLimitTestState; }
            set { mLimitTestState = value; }
        }
        public double AvgPowerUpper
        {
            get { return mAvgPowerUpper; }
            set { mAvgPowerUpper = value; }
        }
        public double AvgPowerLower
        {
            get { return mAvgPowerLower; }
            set { mAvgPowerLower = value; }
        }
        public double PeakPowerUpper
        {
            get { return mPeakPowerUpper; }
            set { mPeakPowerUpper = value; }
        }
        public double ICFTUpper
        {
            get { return mICFTUpper; }
            set { mICFTUpper = value; }
        }
        public double ICFTLower
        {
            get { return mICFTLower; }
            set { mICFTLower = value; }
        }
        public double DF1AvgUpper
        {
            get { return mDF1AvgUpper; }
            set { mDF1AvgUpper = value; }
        }
        public double DF1AvgLower
        {
            get { return mDF1AvgLower; }
            set { mDF1AvgLower = value; }
        }
        public double DF2MaxLower
        {
            get { return mDF2MaxLower; }
            set { mDF2MaxLower = value; }
        }
        public double DF2DF1RatioLower
        {
            get { return mDF2DF1RatioLower; }
            set { mDF2DF1RatioLower = value; }
        }
        public double DH1DriftUpper
        {
            get { return mDH1DriftUpper; }
            set { mDH1DriftUpper = value; }
        }
        public double DH1DriftLower
        {
            get { return mDH1DriftLower; }
            set { mDH1DriftLower = value; }
        }

        public double DH1DriftRateUpper
        {
            get { return mDH1DriftRateUpper; }
            set { mDH1DriftRateUpper = value; }
        }
        public double DH1DriftRateLower
        {
            get { return mDH1DriftRateLower; }
            set { mDH1DriftRateLower = value; }
        }
        public double DH3DriftUpper
        {
            get { return mDH3DriftUpper; }
            set { mDH3DriftUpper = value; }
        }
        public double DH3DriftLower
        {
            get { return mDH3DriftLower; }
            set { mDH3DriftLower = value; }
        }
        public double DH3DriftRateUpper
        {
            get { return mDH3DriftRateUpper; }
            set { mDH3DriftRateUpper = value; }
        }
        public double DH3DriftRateLower
        {
            get { return mDH3DriftRateLower; }
            set { mDH3DriftRateLower = value; }
        }
        public double DH5DriftUpper
        {
            get { return mDH5DriftUpper; }
            set { mDH5DriftUpper = value; }
        }
        public double DH5DriftLower
        {
            get { return mDH5DriftLower; }
            set { mDH5DriftLower = value; }
        }
        public double DH5DriftRateUpper
        {
            get { return mDH5DriftRateUpper; }
            set { mDH5DriftRateUpper = value; }
        }
        public double DH5DriftRateLower
        {
            get { return mDH5DriftRateLower; }
            set { mDH5DriftRateLower = value; }
        }

        public double LEDriftUpper
        {
            get { return mLEDriftUpper; }
            set { mLEDriftUpper = value; }
        }
        public double LEDriftLower
        {
            get { return mLEDriftLower; }
            set { mLEDriftLower = value; }
        }

        public double LEDriftRateUpper
        {
            get { return mLEDriftRateUpper; }
            set { mLEDriftRateUpper = value; }
        }
        public double LEDriftRateLower
        {
            get { return mLEDriftRateLower; }
            set { mLEDriftRateLower = value; }
        }

        public double RelPowerUpper
        {
            get { return mRelPowerUpper; }
            set { mRelPowerUpper = value; }
        }
        public double RelPowerLower
        {
            get { return mRelPowerLower; }
            set { mRelPowerLower = value; }
        }
        public double FreqOffsetWIUpper
        {
            get { return mFreqOffsetWIUpper; }
            set { mFreqOffsetWIUpper = value; }
        }
        public double FreqOffsetWILower
        {
            get { return mFreqOffsetWILower; }
            set { mFreqOffsetWILower = value; }
        }
        public double FreqOffsetWOUpper
        {
            get { return mFreqOffsetWOUpper; }
            set { mFreqOffsetWOUpper = value; }
        }
        public double FreqOffsetWOLower
        {
            get { return mFreqOffsetWOLower; }
            set { mFreqOffsetWOLower = value; }
        }
        public double TotalFreqOffsetUpper
        {
            get { return mTotalFreqOffsetUpper; }
            set { mTotalFreqOffsetUpper = value; }
        }
        public double TotalFreqOffsetLower
        {
            get { return mTotalFreqOffsetLower; }
            set { mTotalFreqOffsetLower = value; }
        }
        public double RmsDevmDQPSKUpper
        {
            get { return mRmsDevmDQPSKUpper; }
            set { mRmsDevmDQPSKUpper = value; }
        }
        public double RmsDevmD8PSKUpper
        {
            get { return mRmsDevmD8PSKUpper; }
            set { mRmsDevmD8PSKUpper = value; }
        }
        public double PeakDevmDQPSKUpper
        {
            get { return mPeakDevmDQPSKUpper; }
            set { mPeakDevmDQPSKUpper = value; }
        }
        public double PeakDevmD8PSKUpper
        {
            get { return mPeakDevmD8PSKUpper; }
            set { mPeakDevmD8PSKUpper = value; }
        }
        public double Pcnt99DevmDQPSKUpper
        {
            get { return mPcnt99DevmDQPSKUpper; }
            set { mPcnt99DevmDQPSKUpper = value; }
        }
        public double Pcnt99DevmD8PSKUpper
        {
            get { return mPcnt99DevmD8PSKUpper; }
            set { mPcnt99DevmD8PSKUpper = value; }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Resets every result to its not-measured value: NaN for doubles, -999 for the integer
        /// fields (an int cannot hold NaN), None for the modulation text, and -1 for the overall
        /// verdict. The per-test verdicts are left alone; ClearPassFail resets those. It runs in
        /// the constructor, at the start of collection and of averaging, and whenever a radio
        /// format is not one of the three known codes.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mMeasOverallPassFail = -1;
            mAvgCarrierFreqRes = double.NaN;
            mMaxDriftRes = double.NaN;
            mMaxDriftRateRes = double.NaN;
            mMaxFreqOffsetRes = double.NaN;
            mDeltaF1F0Res = double.NaN;

            mICFTCarrierFreqRes = double.NaN;
            mAvgPowerRes = double.NaN;
            mPeakPowerRes = double.NaN;
            mDeltaF1MinRes = double.NaN;
            mDeltaF1MaxRes = double.NaN;
            mDeltaF1AvgRes = double.NaN;
            mDeltaF1NumMeasRes = -999;
            mDeltaF2MinRes = double.NaN;
            mDeltaF2MaxRes = double.NaN;
            mDeltaF2AvgRes = double.NaN;
            mDeltaF2NumMeasRes = -999;
            mDeltaF2NumPassesRes = -999;
            mDeltaF2PassesRes = double.NaN;
            mDeltaF2PassesRes = double.NaN;
            mDeltaF2F1RatioRes = double.NaN;
            mBerRes = double.NaN;
            mErrorBitsRes = double.NaN;
            // GetFormattedMeasurementResult returns this text unchanged, so an unmeasured
            // modulation shows as None rather than dashes.
            mModulationRes = "None";
            mPacketTypeRes = double.NaN;
            // Clearing the format to -999 also routes a later pass/fail step into its reset
            // branch, because -999 matches none of the three format codes.
            mRadioFormatRes = -999;
            mPayloadLengthRes = double.NaN;
            mEDRBitsPerSymbolRes = -999;
            mEDRGFSKPowerRes = double.NaN;
            mEDRDPSKPowerRes = double.NaN;
            mEDRRelPowerRes = double.NaN;
            mEDRFreqOffsetWiRes = double.NaN;
            mEDRMaxPosBlockFreqErrorRes = double.NaN;
            mEDRMaxNegBlockFreqErrorRes = double.NaN;
            mEDRFreqOffsetWoRes = double.NaN;
            mEDRFreqOffsetWiplusWoRes = double.NaN;
            mEDRMaxRmsDEVMRes = double.NaN;
            mEDRMaxPeakDEVMRes = double.NaN;
            mEDRNinetyNinthPercentileDEVMRes = double.NaN;
            mEDRNinetyNinthPercentileDEVMRateRes = double.NaN;
            mBlocksIteratedRes = -999;
            mEDRGuardIntervalRes = double.NaN;

            mULPMaxGroupFreqRes = double.NaN;
            mULPNumGroupsRes = -999;
        }

        /// <summary>
        /// Maps a radio format code to text by direct index into a six-entry table. Codes 0 and 1
        /// read as Undefined. Any code below 0 or above 5 is first replaced with 5, so a cleared
        /// value of -999 reads as Unknown instead of throwing IndexOutOfRangeException.
        /// </summary>
        private string RadioFormat_ToString(int format)
        {
            string[] FormatString = { "Undefined", "Undefined", "Basic Rate", "EDR", "Low Energy", "Unknown" };

            // The clamp keeps the index inside the table; for example, 7 becomes 5 and gives
            // Unknown.
            if ((format < 0) || (format > 5)) format = 5;
            return (FormatString[format]);
        }

        /// <summary>
        /// Names a packet type for a radio format using only the low four bits of the code. The
        /// index therefore stays between 0 and 15, inside the 16-entry tables, even for negative
        /// codes (-1 &amp; 0x0F is 15). A radio format other than basic rate, EDR or low energy
        /// yields an error string rather than an exception.
        /// </summary>
        private string PacketType_ToString(int radio, int type)
        {
            string[] PacketTypesBasicRate = { "NULL", "POLL", "FHS", "DM1", "DH1", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED1", "AUX1", "DM3", "DH3", "UNDEFINED", "UNDEFINED", "DM5", "DH5" };
            string[] PacketTypesEDR = { "NULL", "POLL", "FHS", "DM1", "2-DH1", "UNDEFINED", "2-EV3", "3-EV3", "3-DH1", "AUX1", "2-DH3", "3-DH3", "2-EV5", "3-EV5", "2-DH5", "3-DH5" };
            string[] PacketTypesLowEnergy = { "REFERENCE" };

            if (radio == RadioFormatEdr)
            {
                // Example: code 20 masks to 4, which is 2-DH1 in the EDR table; code 24 masks to
                // 8, which is 3-DH1.
                return (PacketTypesEDR[type & 0x0F]);
            }
            else if (radio == RadioFormatBasicRate)
            {
                // Example: code 15 is unchanged by the mask and names DH5; code 4 names DH1.
                return (PacketTypesBasicRate[type & 0x0F]);
            }
            else if (radio == RadioFormatLowEnergy)
            {
                // Masking with 0x00 always gives index 0, so every low energy packet reads
                // REFERENCE whatever its code.
                return (PacketTypesLowEnergy[type & 0x00]);
            }
            else
            {
                return ("ERROR: UNEXPECTED TYPE");
            }
        }

        #endregion

        #region Implementation of MeasurementDescriptorBase
        
        /// <summary>
        /// Loads the averaging method, the limit switch and every limit from m_Variables into
        /// fields, then reports fixed acquisition needs. Each cast unboxes, so a variable holding a
        /// value of another type throws InvalidCastException. SetupMeasEngine copies DF2MaxLower to
        /// the engine and CalculatePassFailTestResults reads every limit here, so both need this
        /// method to have run first; otherwise they see each field's default of 0.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard,
            out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            IVariables vars = m_Variables;
            AverageMethod = (AveragingMethod)vars["AverageMethod"].Value;
            LimitTestState = (bool)vars["LimitTestState"].Value;
            AvgPowerUpper = (double)vars["AvgPowerUpper"].Value;
            AvgPowerLower = (double)vars["AvgPowerLower"].Value;
            PeakPowerUpper = (double)vars["PeakPowerUpper"].Value;
            ICFTUpper = (double)vars["ICFTUpper"].Value;
            ICFTLower = (double)vars["ICFTLower"].Value;
            DF1AvgUpper = (double)vars["DF1AvgUpper"].Value;
            DF1AvgLower = (double)vars["DF1AvgLower"].Value;
            DF2MaxLower = (double)vars["DF2MaxLower"].Value;
            DF2DF1RatioLower = (double)vars["DF2DF1RatioLower"].Value;

            DH1DriftUpper = (double)vars["DH1DriftUpper"].Value;
            DH1DriftLower = (double)vars["DH1DriftLower"].Value;

            DH1DriftRateUpper = (double)vars["DH1DriftRateUpper"].Value;
            DH1DriftRateLower = (double)vars["DH1DriftRateLower"].Value;

            DH3DriftUpper = (double)vars["DH3DriftUpper"].Value;
            DH3DriftLower = (double)vars["DH3DriftLower"].Value;

            DH3DriftRateUpper = (double)vars["DH3DriftRateUpper"].Value;
            DH3DriftRateLower = (double)vars["DH3DriftRateLower"].Value;

            DH5DriftUpper = (double)vars["DH5DriftUpper"].Value;
            DH5DriftLower = (double)vars["DH5DriftLower"].Value;

            DH5DriftRateUpper = (double)vars["DH5DriftRateUpper"].Value;
            DH5DriftRateLower = (double)vars["DH5DriftRateLower"].Value;

            LEDriftUpper = (double)vars["LEDriftUpper"].Value;
            LEDriftLower = (double)vars["LEDriftLower"].Value;

            LEDriftRateUpper = (double)vars["LEDriftRateUpper"].Value;
            LEDriftRateLower = (double)vars["LEDriftRateLower"].Value;

            RelPowerUpper = (double)vars["RelPowerUpper"].Value;
            RelPowerLower = (double)vars["RelPowerLower"].Value;
            FreqOffsetWIUpper = (double)vars["FreqOffsetWIUpper"].Value;
            FreqOffsetWILower = (double)vars["FreqOffsetWILower"].Value;
            FreqOffsetWOUpper = (double)vars["FreqOffsetWOUpper"].Value;
            FreqOffsetWOLower = (double)vars["FreqOffsetWOLower"].Value;
            TotalFreqOffsetUpper = (double)vars["TotalFreqOffsetUpper"].Value;
            TotalFreqOffsetLower = (double)vars["TotalFreqOffsetLower"].Value;
            RmsDevmDQPSKUpper = (double)vars["RmsDevmDQPSKUpper"].Value;
            RmsDevmD8PSKUpper = (double)vars["RmsDevmD8PSKUpper"].Value;
            PeakDevmDQPSKUpper = (double)vars["PeakDevmDQPSKUpper"].Value;
            PeakDevmD8PSKUpper = (double)vars["PeakDevmD8PSKUpper"].Value;
            Pcnt99DevmDQPSKUpper = (double)vars["Pcnt99DevmDQPSKUpper"].Value;
            Pcnt99DevmD8PSKUpper = (double)vars["Pcnt99DevmD8PSKUpper"].Value;

            // These values are fixed; none depends on the variables read above. The minimum sample
            // interval is 100E-9, the minimum IF bandwidth is 8e6, and the noise bandwidth bound
            // is tied to that same 8e6.
            minRequiredSampleInterval = 100E-9;
            minRequiredIFBW = 8e6;
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        /// <summary>
        /// Collects meas results from measurement engine.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            // Clearing first makes fields outside the reported radio format keep NaN or -999
            // rather than values from an earlier run.
            DoClearMeasurementResults();

            // The direct cast throws InvalidCastException if mMeasEngine holds any other engine
            // type.
            Sequencer.MeasurementEngines.BluetoothEvmMeasEngine me = (Sequencer.MeasurementEngines.BluetoothEvmMeasEngine)mMeasEngine;

            // The OR adds the engine's integrity bits to those the descriptor already holds. A run
            // with any result other than INTEGRITY_OK stores no results at all.
            mMeasurementIntegrity |= me.Integrity;
            if (me.Integrity != IntegrityResult.INTEGRITY_OK)
            {
                DoClearMeasurementResults();
                // Returning here leaves every result cleared, including the radio format. A later
                // pass/fail step then finds no known format and leaves every verdict at -1.
                return;
            }
            // Set through the property before the branches, because the branch choice below reads
            // it.
            RadioFormatRes = me.RadioFormatRes;
            // Payload length is scaled by 8 before storing; for example, an engine value of 27
            // becomes 216.
            mPayloadLengthRes = me.PayloadLengthRes * 8;

            //All of the following switch statements assume that we pass
            //radio format back from the pascal measurement by both reporting
            //it as a separate quantity and by returning radio format-specific constants for each piece of radio format data
            if (RadioFormatRes == RadioFormatBasicRate)
            {
                // normal Bluetooth
                mAvgCarrierFreqRes = ConverResultFromBebop(me.AvgCarrierFreqRes);
                // Each floating value goes through ConverResultFromBebop, which turns the -999 and
                // 999 markers into NaN. Counts such as DeltaF1NumMeasRes and DeltaF2NumPassesRes
                // are copied as integers without conversion.
                mMaxDriftRes = ConverResultFromBebop(me.MaxDriftRes);
                mMaxDriftRateRes = ConverResultFromBebop(me.MaxDriftRateRes);

                mICFTCarrierFreqRes = ConverResultFromBebop(me.ICFTCarrierFreqRes);
                mAvgPowerRes = ConverResultFromBebop(me.AvgPowerRes);
                mPeakPowerRes = ConverResultFromBebop(me.PeakPowerRes);
                mDeltaF1MinRes = ConverResultFromBebop(me.DeltaF1MinRes);
                mDeltaF1MaxRes = ConverResultFromBebop(me.DeltaF1MaxRes);
                mDeltaF1AvgRes = ConverResultFromBebop(me.DeltaF1AvgRes);
                mDeltaF1NumMeasRes = me.DeltaF1NumMeasRes;
                mDeltaF2MinRes = ConverResultFromBebop(me.DeltaF2MinRes);
                mDeltaF2MaxRes = ConverResultFromBebop(me.DeltaF2MaxRes);
                mDeltaF2AvgRes = ConverResultFromBebop(me.DeltaF2AvgRes);
                mDeltaF2NumMeasRes = me.DeltaF2NumMeasRes;
                mDeltaF2NumPassesRes = me.DeltaF2NumPassesRes;
                mDeltaF2PassesRes = ConverResultFromBebop(me.DeltaF2PassesRes);
                mDeltaF2F1RatioRes = ConverResultFromBebop(me.DeltaF2F1RatioRes);
                mBerRes = ConverResultFromBebop(me.BerRes);
                mErrorBitsRes = ConverResultFromBebop(me.ErrorBits);
                mModulationRes = me.ModulationRes;
                mPacketTypeRes = ConverResultFromBebop(me.PacketTypeRes);
                mRadioFormatRes = me.RadioFormatRes;
            }
            else if (RadioFormatRes == RadioFormatEdr)
            {
                // EDR fills power, frequency offset, DEVM, BER and guard interval results, while
                // the basic-rate frequency and deviation fields stay cleared. Bits per symbol and
                // the two powers are copied as they come, without marker conversion.
                mEDRBitsPerSymbolRes = me.EDRBitsPerSymbolRes;
                mEDRGFSKPowerRes = me.EDRGFSKPowerRes;
                mEDRDPSKPowerRes = me.EDRDPSKPowerRes;
                // Relative power is DPSK minus GFSK, taken from the raw engine values; GFSK -10.0
                // and DPSK -11.5 give -1.5. CalculateAmplitudeCorrectedResults adds the same
                // offset to both powers and leaves this field alone, so the difference stays
                // consistent with them.
                mEDRRelPowerRes = me.EDRDPSKPowerRes - me.EDRGFSKPowerRes;
                // The Wi result is the engine's header frequency offset, converted like the other
                // floating results.
                mEDRFreqOffsetWiRes = ConverResultFromBebop(me.EDRHeaderFreqOffsetRes);
                mEDRMaxPosBlockFreqErrorRes = ConverResultFromBebop(me.EDRMaxPosBlockFreqErrorRes);
                mEDRMaxNegBlockFreqErrorRes = ConverResultFromBebop(me.EDRMaxNegBlockFreqErrorRes);

                // Wo is whichever block error has the larger magnitude, with its sign kept; +3000
                // and -5000 give -5000.
                mEDRFreqOffsetWoRes = ComputeWo(mEDRMaxPosBlockFreqErrorRes, mEDRMaxNegBlockFreqErrorRes);

                // The total offset is Wi plus Wo; Wi 2000 with Wo -5000 gives -3000. If either
                // input is NaN, the total is NaN.
                mEDRFreqOffsetWiplusWoRes = ComputeWiPlusWo(mEDRFreqOffsetWiRes, mEDRFreqOffsetWoRes);
                mEDRMaxRmsDEVMRes = ConverResultFromBebop(me.EDRMaxRmsDEVMRes);
                mEDRMaxPeakDEVMRes = ConverResultFromBebop(me.EDRMaxPeakDEVMRes);
                mEDRNinetyNinthPercentileDEVMRes = ConverResultFromBebop(me.EDRNinetyNinthPercentileDEVMRes);
                mEDRNinetyNinthPercentileDEVMRateRes = ConverResultFromBebop(me.EDRNinetyNinthPercentileDEVMRateRes);
                mBerRes = ConverResultFromBebop(me.BerRes);
                mErrorBitsRes = ConverResultFromBebop(me.ErrorBits);
                mBlocksIteratedRes = me.BlocksIteratedRes;
                mEDRGuardIntervalRes = ConverResultFromBebop(me.EDRGuardIntervalRes);
                mModulationRes = me.ModulationRes;
                mPacketTypeRes = ConverResultFromBebop(me.PacketTypeRes);
                mRadioFormatRes = me.RadioFormatRes;
            }
            else if (RadioFormatRes == RadioFormatLowEnergy)
            {
                // Low energy reuses the basic-rate frequency, drift, deviation and power fields,
                // and adds the group frequency, group count, DeltaF1F0 and maximum frequency
                // offset. BER and error bits are not filled here and stay NaN.
                mAvgCarrierFreqRes = ConverResultFromBebop(me.AvgCarrierFreqRes);
                mULPMaxGroupFreqRes = ConverResultFromBebop(me.ULPMaxGroupFreqRes);
                mMaxDriftRes = ConverResultFromBebop(me.MaxDriftRes);
                mMaxDriftRateRes = ConverResultFromBebop(me.MaxDriftRateRes);
                mICFTCarrierFreqRes = ConverResultFromBebop(me.ICFTCarrierFreqRes);
                mULPNumGroupsRes = me.ULPNumGroupsRes;

                mDeltaF1MinRes = ConverResultFromBebop(me.DeltaF1MinRes);
                mDeltaF1MaxRes = ConverResultFromBebop(me.DeltaF1MaxRes);
                mDeltaF1AvgRes = ConverResultFromBebop(me.DeltaF1AvgRes);
                mDeltaF1NumMeasRes = me.DeltaF1NumMeasRes;
                mDeltaF2MinRes = ConverResultFromBebop(me.DeltaF2MinRes);
                mDeltaF2MaxRes = ConverResultFromBebop(me.DeltaF2MaxRes);
                mDeltaF2AvgRes = ConverResultFromBebop(me.DeltaF2AvgRes);
                mDeltaF2NumMeasRes = me.DeltaF2NumMeasRes;
                mDeltaF2NumPassesRes = me.DeltaF2NumPassesRes;
                mDeltaF2PassesRes = ConverResultFromBebop(me.DeltaF2PassesRes);
                mDeltaF2F1RatioRes = ConverResultFromBebop(me.DeltaF2F1RatioRes);

                mAvgPowerRes = ConverResultFromBebop(me.AvgPowerRes);
                mPeakPowerRes = ConverResultFromBebop(me.PeakPowerRes);

                mModulationRes = me.ModulationRes;
                mPacketTypeRes = ConverResultFromBebop(me.PacketTypeRes);
                mRadioFormatRes = me.RadioFormatRes;

                mDeltaF1F0Res = ConverResultFromBebop(me.DeltaF1F0Res);
                mMaxFreqOffsetRes = ConverResultFromBebop(me.MaxFreqOffsetRes);
            }
            else
            {
                // An unrecognised radio format clears everything again, including RadioFormatRes,
                // so the pass/fail step falls through to its reset branch.
                DoClearMeasurementResults();
            }
        }

        /// <summary>
        /// Adds one amplitude correction to the four absolute power results. NaN fields stay NaN,
        /// so powers the current radio format did not produce remain unavailable. Relative power is
        /// not adjusted because both of its terms shift equally. Each call adds the offset again,
        /// so apply it once per collected result; for example, -20.0 with a correction of 1.5
        /// becomes -18.5.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            //Add Acquisition and IF path amplitude corrections to the measured results in Measurement Engines
            mAvgPowerRes += AcqAmpCorr;
            mPeakPowerRes += AcqAmpCorr;
            mEDRGFSKPowerRes += AcqAmpCorr;
            mEDRDPSKPowerRes += AcqAmpCorr;
            
        }
            
        /// <summary>
        /// Internal override that runs the same reset the constructor uses. Per-test verdicts are
        /// not reset here.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Turns one result, chosen by a ListSequencerBluetoothEVMResults selector, into display
        /// text with units. Numeric results use the engineering formatter and show dashes with the
        /// unit when NotAvailable reports the value missing. Verdicts show --- for -1, Pass for 0
        /// and Fail for anything else, and the modulation text comes back as stored. Selectors with
        /// no case here, such as ErrorBitsRes, MaxFreqOffsetRes, DeltaF1F0Res or the
        /// 99th-percentile DEVM rate, reach the default and throw ApplicationException.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            // get static number format for use with ToString below
            System.IFormatProvider doubleFormatter = Agilent.TMFrameworkInternal.EngineeringFormatter.Default;

            // Get measured data and format for string output
            string result = null;
            // The enum cast does no checking; a number with no matching case lands in default and
            // throws.
            switch ((ListSequencerBluetoothEVMResults)resultNumber)
            {
                case ListSequencerBluetoothEVMResults.MaxDriftRes:
                    result = (!NotAvailable(MaxDriftRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", MaxDriftRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.MaxDriftRateRes:
                    // The drift rate is shown per 50 us, as the unit text states; the value itself
                    // is printed unscaled.
                    result = (!NotAvailable(MaxDriftRateRes)) ? string.Format(doubleFormatter, "{0:A4}Hz/50us", MaxDriftRateRes) : "--- Hz/50us";
                    break;
                case ListSequencerBluetoothEVMResults.ICFTCarrierFreqRes:
                    result = (!NotAvailable(ICFTCarrierFreqRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", ICFTCarrierFreqRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.AvgPowerRes:
                    result = (!NotAvailable(AvgPowerRes)) ? string.Format(doubleFormatter, "{0:A4}dBm", AvgPowerRes) : "--- dBm";
                    break;
                case ListSequencerBluetoothEVMResults.PeakPowerRes:
                    result = (!NotAvailable(PeakPowerRes)) ? string.Format(doubleFormatter, "{0:A4}dBm", PeakPowerRes) : "--- dBm";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF1MinRes:
                    result = (!NotAvailable(DeltaF1MinRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", DeltaF1MinRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF1MaxRes:
                    result = (!NotAvailable(DeltaF1MaxRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", DeltaF1MaxRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF1AvgRes:
                    result = (!NotAvailable(DeltaF1AvgRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", DeltaF1AvgRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF1NumMeasRes:
                    // Counts print with plain {0}, not the engineering format used for measured
                    // values.
                    result = (!NotAvailable(DeltaF1NumMeasRes)) ? string.Format(doubleFormatter, "{0}", DeltaF1NumMeasRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2MinRes:
                    result = (!NotAvailable(DeltaF2MinRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", DeltaF2MinRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2MaxRes:
                    result = (!NotAvailable(DeltaF2MaxRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", DeltaF2MaxRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2AvgRes:
                    result = (!NotAvailable(DeltaF2AvgRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", DeltaF2AvgRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2NumMeasRes:
                    result = (!NotAvailable(DeltaF2NumMeasRes)) ? string.Format(doubleFormatter, "{0}", DeltaF2NumMeasRes) : "--- ";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2NumPassesRes:
                    result = (!NotAvailable(DeltaF2NumPassesRes)) ? string.Format(doubleFormatter, "{0}", DeltaF2NumPassesRes) : "--- ";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2PassesRes:
                    result = (!NotAvailable(DeltaF2PassesRes)) ? string.Format(doubleFormatter, "{0:A4}%", DeltaF2PassesRes) : "--- ";
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2F1RatioRes:
                    result = (!NotAvailable(DeltaF2F1RatioRes)) ? string.Format(doubleFormatter, "{0:A4}%", DeltaF2F1RatioRes) : "--- %";
                    break;
                case ListSequencerBluetoothEVMResults.BerRes:
                    result = (!NotAvailable(BerRes)) ? string.Format(doubleFormatter, "{0:A4}%", BerRes) : "--- %";
                    break;
                case ListSequencerBluetoothEVMResults.ModulationRes:
                    result = ModulationRes;
                    break;
                case ListSequencerBluetoothEVMResults.PacketTypeRes:
                    // The stored double is truncated to int and named using the stored radio
                    // format, so the text depends on both results; format 3 with type 26 gives
                    // 2-DH3.
                    result = (NotAvailable(PacketTypeRes)) ? "---" : PacketType_ToString(RadioFormatRes, (int)PacketTypeRes);
                    break;
                case ListSequencerBluetoothEVMResults.RadioFormatRes:
                    // Known codes 2, 3 and 4 give Basic Rate, EDR and Low Energy; other available
                    // codes reach the table's Undefined or Unknown entries.
                    result = (NotAvailable(RadioFormatRes)) ? "---" : RadioFormat_ToString(RadioFormatRes);
                    break;
                case ListSequencerBluetoothEVMResults.PayloadLengthRes:
                    result = (!NotAvailable(PayloadLengthRes)) ? string.Format(doubleFormatter, "{0}", PayloadLengthRes) : "--- ";
                    break;
                case ListSequencerBluetoothEVMResults.EDRBitsPerSymbolRes:
                    result = (NotAvailable(EDRBitsPerSymbolRes)) ? "---" : string.Format(doubleFormatter, "{0}", EDRBitsPerSymbolRes);
                    break;
                case ListSequencerBluetoothEVMResults.EDRGFSKPowerRes:
                    result = (!NotAvailable(EDRGFSKPowerRes)) ? string.Format(doubleFormatter, "{0:A4}dBm", EDRGFSKPowerRes) : "--- dBm";
                    break;
                case ListSequencerBluetoothEVMResults.EDRDPSKPowerRes:
                    result = (!NotAvailable(EDRDPSKPowerRes)) ? string.Format(doubleFormatter, "{0:A4}dBm", EDRDPSKPowerRes) : "--- dBm";
                    break;
                case ListSequencerBluetoothEVMResults.EDRRelPowerRes:
                    result = (!NotAvailable(EDRRelPowerRes)) ? string.Format(doubleFormatter, "{0:A4}dB", EDRRelPowerRes) : "--- dB";
                    break;
                case ListSequencerBluetoothEVMResults.EDRFreqOffsetWiRes:
                    result = (!NotAvailable(EDRFreqOffsetWiRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", EDRFreqOffsetWiRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.EDRFreqOffsetWoRes:
                    result = (!NotAvailable(EDRFreqOffsetWoRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", EDRFreqOffsetWoRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.EDRFreqOffsetWiplusWoRes:
                    result = (!NotAvailable(EDRFreqOffsetWiplusWoRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", EDRFreqOffsetWiplusWoRes) : "--- Hz";
                    break;
                case ListSequencerBluetoothEVMResults.EDRMaxRmsDEVMRes:
                    result = (!NotAvailable(EDRMaxRmsDEVMRes)) ? string.Format(doubleFormatter, "{0:A4}%", EDRMaxRmsDEVMRes) : "--- %";
                    break;
                case ListSequencerBluetoothEVMResults.EDRMaxPeakDEVMRes:
                    result = (!NotAvailable(EDRMaxPeakDEVMRes)) ? string.Format(doubleFormatter, "{0:A4}%", EDRMaxPeakDEVMRes) : "--- %";
                    break;
                case ListSequencerBluetoothEVMResults.EDRNinetyNinthPercentileDEVMRes:
                    result = (!NotAvailable(EDRNinetyNinthPercentileDEVMRes)) ? string.Format(doubleFormatter, "{0:A4}%", EDRNinetyNinthPercentileDEVMRes) : "--- %";
                    break;
                case ListSequencerBluetoothEVMResults.BlocksIteratedRes:
                    result = (NotAvailable(BlocksIteratedRes)) ? "---" : string.Format(doubleFormatter, "{0}", BlocksIteratedRes);
                    break;
                case ListSequencerBluetoothEVMResults.EDRGuardIntervalRes:
                    // The guard interval prints with a seconds unit.
                    result = (!NotAvailable(EDRGuardIntervalRes)) ? string.Format(doubleFormatter, "{0:A4}s", EDRGuardIntervalRes) : "--- s";
                    break;
                case ListSequencerBluetoothEVMResults.ULPMaxGroupFreqRes:
                    result = (!NotAvailable(ULPMaxGroupFreqRes)) ? string.Format(doubleFormatter, "{0:A4}Hz", ULPMaxGroupFreqRes) : "---Hz";
                    break;
                case ListSequencerBluetoothEVMResults.ULPNumGroupsRes:
                    result = (NotAvailable(ULPNumGroupsRes)) ? "---" : string.Format(doubleFormatter, "{0}", ULPNumGroupsRes);
                    break;
                case ListSequencerBluetoothEVMResults.AvgPowerPassFail:
                    // The comparisons are exact. This class writes only -1, 0 or 1 into the
                    // per-test verdicts, so no rounding can arise.
                    result = (mAvgPowerPassFail == -1) ? "---" : ((0.0 == mAvgPowerPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.PeakPowerPassFail:
                    result = (mPeakPowerPassFail == -1) ? "---" : ((0.0 == mPeakPowerPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.ICFTPassFail:
                    result = (mICFTPassFail == -1) ? "---" : ((0.0 == mICFTPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.DF1AvgPassFail:
                    result = (mDF1AvgPassFail == -1) ? "---" : ((0.0 == mDF1AvgPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.DF2MaxPassFail:
                    result = (mDF2MaxPassFail == -1) ? "---" : ((0.0 == mDF2MaxPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.DF2DF1RatioPassFail:
                    result = (mDF2DF1RatioPassFail == -1) ? "---" : ((0.0 == mDF2DF1RatioPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.ModCharPassFail:
                    result = (mModCharPassFail == -1) ? "---" : ((0.0 == mModCharPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.CarrierDriftPassFail:
                    result = (mCarrierDriftPassFail == -1) ? "---" : ((0.0 == mCarrierDriftPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.DriftRatePassFail:
                    result = (mDriftRatePassFail == -1) ? "---" : ((0.0 == mDriftRatePassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.RelPowerPassFail:
                    result = (mRelPowerPassFail == -1) ? "---" : ((0.0 == mRelPowerPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.RelPowerUpperPassFail:
                    result = (mRelPowerUpperPassFail == -1) ? "---" : ((0.0 == mRelPowerUpperPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.RelPowerLowerPassFail:
                    result = (mRelPowerLowerPassFail == -1) ? "---" : ((0.0 == mRelPowerLowerPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.FDriftModCharPassFail:
                    result = (mFDriftModCharPassFail == -1) ? "---" : ((0.0 == mFDriftModCharPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.FreqOffsetWIPassFail:
                    result = (mFreqOffsetWIPassFail == -1) ? "---" : ((0.0 == mFreqOffsetWIPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.FreqOffsetWOPassFail:
                    result = (mFreqOffsetWOPassFail == -1) ? "---" : ((0.0 == mFreqOffsetWOPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.TotalFreqPassFail:
                    result = (mTotalFreqPassFail == -1) ? "---" : ((0.0 == mTotalFreqPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.PeakDevmPassFail:
                    result = (mPeakDevmPassFail == -1) ? "---" : ((0.0 == mPeakDevmPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.RmsDevmPassFail:
                    result = (mRmsDevmPassFail == -1) ? "---" : ((0.0 == mRmsDevmPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.Pcnt99DevmPassFail:
                    result = (mPcnt99DevmPassFail == -1) ? "---" : ((0.0 == mPcnt99DevmPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBluetoothEVMResults.OverallPassFail:
                    // The overall verdict is 0 whenever limits were tested and nothing failed,
                    // even if every single test was unavailable, because the helpers only ever
                    // raise it to 1.
                    result = (mMeasOverallPassFail == -1) ? "---" : ((0.0 == mMeasOverallPassFail) ? "Pass" : "Fail");
                    break;
                default:
                    // InvariantCulture keeps the message text independent of the machine's locale.
                    throw new System.ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected ListSequencerBluetoothEVMResults selector value {0}", resultNumber));
            }
            return result;
      }

        /// <summary>
        /// Gets a specific measurement result.
        /// </summary>
        /// <param name="resultNumber">int</param>
        /// <param name="extension">extension</param>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {

            // Returns the raw numeric result behind a selector: doubles as stored (NaN when
            // unavailable), integer counts widened to double (-999 when cleared), and verdicts as
            // -1, 0 or 1. Unlike the formatted version it also covers ErrorBitsRes, the
            // 99th-percentile DEVM rate, MaxFreqOffsetRes and DeltaF1F0Res.
            double result = double.NaN;
            switch ((ListSequencerBluetoothEVMResults)resultNumber)
            {
                case ListSequencerBluetoothEVMResults.MaxDriftRes:
                    result = MaxDriftRes;
                    break;
                case ListSequencerBluetoothEVMResults.MaxDriftRateRes:
                    result = MaxDriftRateRes;
                    break;
                case ListSequencerBluetoothEVMResults.ICFTCarrierFreqRes:
                    result = ICFTCarrierFreqRes;
                    break;
                case ListSequencerBluetoothEVMResults.AvgPowerRes:
                    result = AvgPowerRes;
                    break;
                case ListSequencerBluetoothEVMResults.PeakPowerRes:
                    result = PeakPowerRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF1MinRes:
                    result = DeltaF1MinRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF1MaxRes:
                    result = DeltaF1MaxRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF1AvgRes:
                    result = DeltaF1AvgRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF1NumMeasRes:
                    result = DeltaF1NumMeasRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2MinRes:
                    result = DeltaF2MinRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2MaxRes:
                    result = DeltaF2MaxRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2AvgRes:
                    result = DeltaF2AvgRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2NumMeasRes:
                    result = DeltaF2NumMeasRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2NumPassesRes:
                    result = DeltaF2NumPassesRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2PassesRes:
                    result = DeltaF2PassesRes;
                    break;
                case ListSequencerBluetoothEVMResults.DeltaF2F1RatioRes:
                    result = DeltaF2F1RatioRes;
                    break;
                case ListSequencerBluetoothEVMResults.BerRes:
                    result = BerRes;
                    break;
                case ListSequencerBluetoothEVMResults.ErrorBitsRes:
                    result = ErrorBitsRes;
                    break;
                case ListSequencerBluetoothEVMResults.ModulationRes:
                    // Modulation is text and has no numeric form, so this selector always yields
                    // -999; GetFormattedMeasurementResult returns the text itself.
                    result = -999;
                    break;
                case ListSequencerBluetoothEVMResults.PacketTypeRes:
                    // The packet type comes back as its numeric code, for example 26, not its
                    // name.
                    result = PacketTypeRes;
                    break;
                case ListSequencerBluetoothEVMResults.RadioFormatRes:
                    // The radio format comes back as its numeric code, 2, 3 or 4, or -999 after a
                    // clear.
                    result = RadioFormatRes;
                    break;
                case ListSequencerBluetoothEVMResults.PayloadLengthRes:
                    result = PayloadLengthRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRBitsPerSymbolRes:
                    result = EDRBitsPerSymbolRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRGFSKPowerRes:
                    result = EDRGFSKPowerRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRDPSKPowerRes:
                    result = EDRDPSKPowerRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRRelPowerRes:
                    result = EDRRelPowerRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRFreqOffsetWiRes:
                    result = EDRFreqOffsetWiRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRFreqOffsetWoRes:
                    result = EDRFreqOffsetWoRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRFreqOffsetWiplusWoRes:
                    result = EDRFreqOffsetWiplusWoRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRMaxRmsDEVMRes:
                    result = EDRMaxRmsDEVMRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRMaxPeakDEVMRes:
                    result = EDRMaxPeakDEVMRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRNinetyNinthPercentileDEVMRes:
                    result = EDRNinetyNinthPercentileDEVMRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRNinetyNinthPercentileDEVMRateRes:
                    result = EDRNinetyNinthPercentileDEVMRateRes;
                    break;
                case ListSequencerBluetoothEVMResults.BlocksIteratedRes:
                    result = BlocksIteratedRes;
                    break;
                case ListSequencerBluetoothEVMResults.EDRGuardIntervalRes:
                    result = EDRGuardIntervalRes;
                    break;
                case ListSequencerBluetoothEVMResults.ULPMaxGroupFreqRes:
                    result = ULPMaxGroupFreqRes;
                    break;
                case ListSequencerBluetoothEVMResults.ULPNumGroupsRes:
                    result = ULPNumGroupsRes;
                    break;
                case ListSequencerBluetoothEVMResults.AvgPowerPassFail:
                    result = mAvgPowerPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.PeakPowerPassFail:
                    result = mPeakPowerPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.ICFTPassFail:
                    result = mICFTPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.DF1AvgPassFail:
                    result = mDF1AvgPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.DF2MaxPassFail:
                    result = mDF2MaxPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.DF2DF1RatioPassFail:
                    result = mDF2DF1RatioPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.ModCharPassFail:
                    result = mModCharPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.CarrierDriftPassFail:
                    result = mCarrierDriftPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.DriftRatePassFail:
                    result = mDriftRatePassFail;
                    break;
                case ListSequencerBluetoothEVMResults.RelPowerPassFail:
                    result = mRelPowerPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.RelPowerUpperPassFail:
                    result = mRelPowerUpperPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.RelPowerLowerPassFail:
                    result = mRelPowerLowerPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.FDriftModCharPassFail:
                    result = mFDriftModCharPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.FreqOffsetWIPassFail:
                    result = mFreqOffsetWIPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.FreqOffsetWOPassFail:
                    result = mFreqOffsetWOPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.TotalFreqPassFail:
                    result = mTotalFreqPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.PeakDevmPassFail:
                    result = mPeakDevmPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.RmsDevmPassFail:
                    result = mRmsDevmPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.Pcnt99DevmPassFail:
                    result = mPcnt99DevmPassFail;
                    break;
                case ListSequencerBluetoothEVMResults.OverallPassFail:
                    result = mMeasOverallPassFail;
                    break;

                case ListSequencerBluetoothEVMResults.MaxFreqOffsetRes:
                    result = MaxFreqOffsetRes;
                    break;
                
                case ListSequencerBluetoothEVMResults.DeltaF1F0Res:
                    result = DeltaF1F0Res;
                    break;

                default:
                    // Any selector outside the listed cases throws, as in the formatted version.
                    throw new System.ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected ListSequencerBluetoothEVMResults selector value {0}", resultNumber));
            }
            return result;
        }

        /// <summary>
        /// Calculates the averages of several MeasurementDescriptor instances.
        /// </summary>
        /// <param name="measurements">measurements</param>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // Average 
            int i = 0;
            // Rebuilds this instance's results from the list one descriptor at a time. The counter
            // i runs from 1, so the first entry seeds each average. An empty list leaves
            // everything cleared. The typed foreach casts each element and throws
            // InvalidCastException if the list holds another descriptor type.
            DoClearMeasurementResults();
            foreach (BluetoothEvmMeasurementDescriptor rd in measurements)
            {
                i++;
                // Each entry's own format picks the fields it feeds, so entries of different
                // formats update different field sets of this one instance.
                RadioFormatRes = rd.RadioFormatRes;
                if (RadioFormatRes == RadioFormatBasicRate)
                {
                    // AbsAverage receives the running count; at i = 1 it returns rd's value
                    // directly, ignoring the NaN left by clearing.
                    mAvgCarrierFreqRes = AbsAverage(rd.AvgCarrierFreqRes, mAvgCarrierFreqRes, i, mAverageMethod);
                    mMaxDriftRes = AbsAverage(rd.MaxDriftRes, mMaxDriftRes, i, mAverageMethod);
                    mMaxDriftRateRes = AbsAverage(rd.MaxDriftRateRes, mMaxDriftRateRes, i, mAverageMethod);

                    mICFTCarrierFreqRes = AbsAverage(rd.ICFTCarrierFreqRes, mICFTCarrierFreqRes, i, mAverageMethod);
                    // Powers go through LogAverage. Other quantities go through AbsAverage, so max
                    // and min hold compare magnitudes of signed values.
                    mAvgPowerRes = LogAverage(rd.AvgPowerRes, mAvgPowerRes, i, mAverageMethod);
                    mPeakPowerRes = LogAverage(rd.PeakPowerRes, mPeakPowerRes, i, mAverageMethod);
                    mDeltaF1MinRes = AbsAverage(rd.DeltaF1MinRes, mDeltaF1MinRes, i, mAverageMethod);
                    mDeltaF1MaxRes = AbsAverage(rd.DeltaF1MaxRes, mDeltaF1MaxRes, i, mAverageMethod);
                    mDeltaF1AvgRes = AbsAverage(rd.DeltaF1AvgRes, mDeltaF1AvgRes, i, mAverageMethod);
                    mDeltaF2MinRes = AbsAverage(rd.DeltaF2MinRes, mDeltaF2MinRes, i, mAverageMethod);
                    mDeltaF2MaxRes = AbsAverage(rd.DeltaF2MaxRes, mDeltaF2MaxRes, i, mAverageMethod);
                    mDeltaF2AvgRes = AbsAverage(rd.DeltaF2AvgRes, mDeltaF2AvgRes, i, mAverageMethod);
                    mDeltaF2F1RatioRes = AbsAverage(rd.DeltaF2F1RatioRes, mDeltaF2F1RatioRes, i, mAverageMethod);
                    mBerRes = AbsAverage(rd.BerRes, mBerRes, i, mAverageMethod);
                    mErrorBitsRes = AbsAverage(rd.ErrorBitsRes, mErrorBitsRes, i, mAverageMethod);
                    // Modulation, packet type and format take the last entry's value. The integer
                    // counts and DeltaF2PassesRes are not averaged and keep their cleared values.
                    mModulationRes = rd.ModulationRes;
                    mPacketTypeRes = rd.PacketTypeRes;
                    mRadioFormatRes = rd.RadioFormatRes;
                }
                else if (RadioFormatRes == RadioFormatEdr)
                {
                    mEDRGFSKPowerRes = LogAverage(rd.EDRGFSKPowerRes, mEDRGFSKPowerRes, i, mAverageMethod);
                    mEDRDPSKPowerRes = LogAverage(rd.EDRDPSKPowerRes, mEDRDPSKPowerRes, i, mAverageMethod);
                    // Relative power is recomputed from the averaged powers rather than averaged
                    // itself; averaged GFSK -10.0 and DPSK -11.2 give -1.2.
                    mEDRRelPowerRes = mEDRDPSKPowerRes - mEDRGFSKPowerRes;
                    mEDRFreqOffsetWiRes = AbsAverage(rd.EDRFreqOffsetWiRes, mEDRFreqOffsetWiRes, i, mAverageMethod);
                    // Wo and the total offset are averaged as already-derived values; they are not
                    // recomputed from averaged block errors.
                    mEDRFreqOffsetWoRes = AbsAverage(rd.EDRFreqOffsetWoRes, mEDRFreqOffsetWoRes, i, mAverageMethod);
                    mEDRFreqOffsetWiplusWoRes = AbsAverage(rd.EDRFreqOffsetWiplusWoRes, mEDRFreqOffsetWiplusWoRes, i, mAverageMethod);
                    mEDRMaxRmsDEVMRes = AbsAverage(rd.EDRMaxRmsDEVMRes, mEDRMaxRmsDEVMRes, i, mAverageMethod);
                    mEDRMaxPeakDEVMRes = AbsAverage(rd.EDRMaxPeakDEVMRes, mEDRMaxPeakDEVMRes, i, mAverageMethod);
                    mEDRNinetyNinthPercentileDEVMRes = AbsAverage(rd.EDRNinetyNinthPercentileDEVMRes, mEDRNinetyNinthPercentileDEVMRes, i, mAverageMethod);
                    mEDRGuardIntervalRes = AbsAverage(rd.EDRGuardIntervalRes, mEDRGuardIntervalRes, i, mAverageMethod);
                    mBerRes = AbsAverage(rd.BerRes, mBerRes, i, mAverageMethod);
                    mErrorBitsRes = AbsAverage(rd.ErrorBitsRes, mErrorBitsRes, i, mAverageMethod);
                    mModulationRes = rd.ModulationRes;
                    mPacketTypeRes = rd.PacketTypeRes;
                    mRadioFormatRes = rd.RadioFormatRes;
                    // The 99th-percentile DEVM rate is not averaged; the last entry's value is
                    // kept.
                    mEDRNinetyNinthPercentileDEVMRateRes = rd.EDRNinetyNinthPercentileDEVMRateRes;
                }
                else if (RadioFormatRes == RadioFormatLowEnergy)
                {
                    mAvgCarrierFreqRes = AbsAverage(rd.AvgCarrierFreqRes, mAvgCarrierFreqRes, i, mAverageMethod);
                    mULPMaxGroupFreqRes = AbsAverage(rd.ULPMaxGroupFreqRes, mULPMaxGroupFreqRes, i, mAverageMethod);
                    mMaxDriftRes = AbsAverage(rd.MaxDriftRes, mMaxDriftRes, i, mAverageMethod);
                    mMaxDriftRateRes = AbsAverage(rd.MaxDriftRateRes, mMaxDriftRateRes, i, mAverageMethod);
                    // The maximum frequency offset and DeltaF1F0 are averaged only in this branch,
                    // in line with collection, which fills them only for low energy.
                    mMaxFreqOffsetRes = AbsAverage(rd.MaxFreqOffsetRes, mMaxFreqOffsetRes, i, mAverageMethod);
                    mDeltaF1F0Res = AbsAverage(rd.DeltaF1F0Res, mDeltaF1F0Res, i, mAverageMethod);

                    mICFTCarrierFreqRes = AbsAverage(rd.ICFTCarrierFreqRes, mICFTCarrierFreqRes, i, mAverageMethod);
                    mAvgPowerRes = LogAverage(rd.AvgPowerRes, mAvgPowerRes, i, mAverageMethod);
                    mPeakPowerRes = LogAverage(rd.PeakPowerRes, mPeakPowerRes, i, mAverageMethod);

                    mDeltaF1MinRes = AbsAverage(rd.DeltaF1MinRes, mDeltaF1MinRes, i, mAverageMethod);
                    mDeltaF1MaxRes = AbsAverage(rd.DeltaF1MaxRes, mDeltaF1MaxRes, i, mAverageMethod);
                    mDeltaF1AvgRes = AbsAverage(rd.DeltaF1AvgRes, mDeltaF1AvgRes, i, mAverageMethod);
                    mDeltaF2MinRes = AbsAverage(rd.DeltaF2MinRes, mDeltaF2MinRes, i, mAverageMethod);
                    mDeltaF2MaxRes = AbsAverage(rd.DeltaF2MaxRes, mDeltaF2MaxRes, i, mAverageMethod);
                    mDeltaF2AvgRes = AbsAverage(rd.DeltaF2AvgRes, mDeltaF2AvgRes, i, mAverageMethod);
                    mDeltaF2F1RatioRes = AbsAverage(rd.DeltaF2F1RatioRes, mDeltaF2F1RatioRes, i, mAverageMethod);

                    mBerRes = AbsAverage(rd.BerRes, mBerRes, i, mAverageMethod);
                    mErrorBitsRes = AbsAverage(rd.ErrorBitsRes, mErrorBitsRes, i, mAverageMethod);

                    mModulationRes = rd.ModulationRes;
                    mPacketTypeRes = rd.PacketTypeRes;
                    mRadioFormatRes = rd.RadioFormatRes;

                }

                else
                {
                    // An unknown format clears every result gathered so far, including those from
                    // earlier entries.
                    DoClearMeasurementResults();
                }
            }
        }

        /// <summary>
        /// Peform Absolut Average with selectable AbsWhateverHold average type 
        /// to correctly perform Min and Max Hold and Average on signed values
        /// </summary>
        private double AbsAverage(double input, double averaged, int count, AveragingMethod averagingMethod)
        {

            // The first sample seeds the result directly, so the NaN left by clearing never enters
            // the averaging arithmetic.
            if (count == 1)
            {
                averaged = input;
            }
            else
            {

                // Max hold and min hold are swapped for their Abs variants before averaging; any
                // other method, Linear for example, passes through unchanged.
                if (averagingMethod == AveragingMethod.MaxHold)
                {
                    averaged = AveragingRemove.DoAverage(input, averaged, count, AveragingMethod.AbsMaxHold);
                }
                else if (averagingMethod == AveragingMethod.MinHold)
                {
                    averaged = AveragingRemove.DoAverage(input, averaged, count, AveragingMethod.AbsMinHold);
                }
                else
                {
                    averaged = AveragingRemove.DoAverage(input, averaged, count, averagingMethod);
                }
            }
            return (averaged);
        }

        /// <summary>
        /// Peform Straight Average with selectable LogAverage average type 
        /// to correctly perform Min and Max Hold and Log Average on power values
        /// </summary>
        private double LogAverage(double input, double averaged, int count, AveragingMethod averagingMethod)
        {

            // As in AbsAverage, a count of 1 seeds the result with the input alone.
            if (count == 1)
            {
                averaged = input;
            }
            else
            {
                // Linear is swapped for Logarithmic. Max hold, min hold and any other method pass
                // through unchanged.
                if (averagingMethod == AveragingMethod.Linear)
                {
                    averaged = AveragingRemove.DoAverage(input, averaged, count, AveragingMethod.Logarithmic);
                }
                else
                {
                    averaged = AveragingRemove.DoAverage(input, averaged, count, averagingMethod);
                }
            }
            return (averaged);
        }

        /// <summary>
        /// Copies acquisition and analysis settings from m_Variables onto the engine before a run.
        /// Names come from LseqBluetoothEvmBebopHandler.NameStrings, except the two Pcnt99 limits,
        /// which are read by literal name. Each unboxing cast throws InvalidCastException if the
        /// stored value has another type. The as cast gives null for any other engine type, and the
        /// first assignment would then throw NullReferenceException.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            // retVal is never changed, so the method always reports success, and any problem
            // surfaces as an exception.
            bool retVal = true;

            //we do not use the standard wrapper for GetTMVariableByNameVar
            //because we need all variables including local variables
            //(e.g. FlexModulationFormat) and the built in mechanism for doing this
            //wrongly restricted this to global/standard variables only
            var me = mMeasEngine as Sequencer.MeasurementEngines.BluetoothEvmMeasEngine;

            //ordering should not matter here, as long as all variables are set and have valid (non-empty string) values
            me.FlexModulationFormat = (string)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat].Value;
            me.CodeWordLength= (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength].Value;
            me.CompensateIQOffset = (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset].Value;
            me.IterationNumber = (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber].Value;
            me.BlueToothPacketType = (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType].Value;
            me.BlueToothMeasurementType = (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType].Value;
            me.BlueToothPNSequenceLength = (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength].Value;
            me.GfskPowerMeasurementInterval = (double)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval].Value;
            me.GfskPowerMeasurementOffset= (double)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset].Value;
            me.DpskPowerMeasurementOffset = (double)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset].Value;
            me.DpskPowerMeasurementInterval = (double)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval].Value;
            me.BlueToothULPResampleRatio = (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio].Value;

            me.BlueToothMeasurementFilteringOn = (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn].Value;
            me.BlueToothPowerMeasurementFilteringOn = (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn].Value;

            me.BlueToothSearchDesiredPattern = (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern].Value;

            // The engine gets both 99th-percentile DEVM limits straight from the variables, under
            // the same names Prepare reads into its limit fields.
            me.limit8DPSK = (double)m_Variables["Pcnt99DevmD8PSKUpper"].Value;
            me.limitDQPSK = (double)m_Variables["Pcnt99DevmDQPSKUpper"].Value;
            // Tells the engine whether this is the first acquisition of an averaging run; see
            // Get99DEVMInitValue.
            me.initEvm99 = Get99DEVMInitValue(); 

            // Narrowed from double to float. The value comes from the field set in Prepare, so
            // without that call the engine receives 0.
            me.DF2MaxLimit = (float)DF2MaxLower;

            return retVal;
        }

        /// <summary>
        /// Compares the current results with the limits and stores one verdict per test plus an
        /// overall verdict. All verdicts are reset first, so with limit testing off they stay at -1
        /// and the overall verdict reads ---. The Test helpers raise mMeasOverallPassFail to 1 on
        /// any failure and leave it alone when a result is unavailable. Which tests run depends on
        /// the radio format and, for drift and DEVM, on the packet type. The method always returns
        /// true.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            ClearPassFail();

            if (mLimitTestState == true)
            {
                //start with aggregate pass and switch to fail - aggregate is 0 if every measurement is a Pass
                mMeasOverallPassFail = 0;
                // Basic rate and low energy share the power, ICFT and modulation deviation tests;
                // only their drift limits differ.
                if ((RadioFormatRes == RadioFormatBasicRate) || (RadioFormatRes == RadioFormatLowEnergy))
                {
                    //power and center frequency
                    TestUpperLower(mAvgPowerRes, mAvgPowerUpper, mAvgPowerLower, out mAvgPowerPassFail);
                    TestUpperOnly(mPeakPowerRes, mPeakPowerUpper, out mPeakPowerPassFail);
                    TestUpperLower(mICFTCarrierFreqRes, mICFTUpper, mICFTLower, out mICFTPassFail);

                    //modulation char test
                    TestUpperLower(mDeltaF1AvgRes, mDF1AvgUpper, mDF1AvgLower, out mDF1AvgPassFail);
                    // The minimum DeltaF2 result is what gets compared with the DF2MaxLower limit,
                    // as a lower bound only, inclusive.
                    TestLowerOnly(mDeltaF2MinRes, mDF2MaxLower, out mDF2MaxPassFail);
                    TestLowerOnly(mDeltaF2F1RatioRes, mDF2DF1RatioLower, out mDF2DF1RatioPassFail);
                    // The combined verdict is a bitwise OR of the three verdicts as integers:
                    // 0|0|0 is 0 (pass) and 0|1|0 is 1 (fail). Because -1 has all bits set, any
                    // unavailable input makes the result -1, shown as ---, even if another test
                    // failed.
                    mModCharPassFail = (int)mDF1AvgPassFail | (int)mDF2MaxPassFail | (int)mDF2DF1RatioPassFail;

                    //carrier drift and drift rate
                    if (RadioFormatRes == RadioFormatBasicRate)
                    {
                        // The packet type is a double compared exactly with the integer code.
                        // Basic-rate types other than DH1, DH3 and DH5 leave both drift verdicts
                        // at -1.
                        if (mPacketTypeRes == BtPacketTypeDH1)
                        {
                            TestUpperLower(mMaxDriftRes, mDH1DriftUpper, mDH1DriftLower, out mCarrierDriftPassFail);
                            TestUpperLower(mMaxDriftRateRes, mDH1DriftRateUpper, mDH1DriftRateLower, out mDriftRatePassFail);
                        }
                        else if (mPacketTypeRes == BtPacketTypeDH3)
                        {
                            TestUpperLower(mMaxDriftRes, mDH3DriftUpper, mDH3DriftLower, out mCarrierDriftPassFail);
                            TestUpperLower(mMaxDriftRateRes, mDH3DriftRateUpper, mDH3DriftRateLower, out mDriftRatePassFail);
                        }
                        else if (mPacketTypeRes == BtPacketTypeDH5)
                        {
                            TestUpperLower(mMaxDriftRes, mDH5DriftUpper, mDH5DriftLower, out mCarrierDriftPassFail);
                            TestUpperLower(mMaxDriftRateRes, mDH5DriftRateUpper, mDH5DriftRateLower, out mDriftRatePassFail);
                        }

                    }
                    else if (RadioFormatRes == RadioFormatLowEnergy)
                    {
                        // Low energy uses a single drift limit set, whatever the packet type.
                        TestUpperLower(mMaxDriftRes, mLEDriftUpper, mLEDriftLower, out mCarrierDriftPassFail);
                        TestUpperLower(mMaxDriftRateRes, mLEDriftRateUpper, mLEDriftRateLower, out mDriftRatePassFail);
                    }
                }
                else if (RadioFormatRes == RadioFormatEdr)
                {
                    //GFSK/DPSK ratio limits and then packet type based limits
                    TestUpperLower(mEDRRelPowerRes, mRelPowerUpper, mRelPowerLower, out mRelPowerPassFail);
                    // Wi, Wo and their sum are each tested against their own inclusive range.
                    TestUpperLower(mEDRFreqOffsetWiRes, mFreqOffsetWIUpper, mFreqOffsetWILower, out mFreqOffsetWIPassFail);
                    TestUpperLower(mEDRFreqOffsetWoRes, mFreqOffsetWOUpper, mFreqOffsetWOLower, out mFreqOffsetWOPassFail);
                    TestUpperLower(mEDRFreqOffsetWiplusWoRes, mTotalFreqOffsetUpper, mTotalFreqOffsetLower, out mTotalFreqPassFail);
                    // Packet codes named 2- take the DQPSK DEVM limits, so code 26 (2-DH3) matches
                    // here. Packet types in neither list leave all three DEVM verdicts at -1.
                    if ((mPacketTypeRes == BtPacketType2DH1) || (mPacketTypeRes == BtPacketType2DH3) || (mPacketTypeRes == BtPacketType2DH5) || (mPacketTypeRes == BtPacketType2EV3) || (mPacketTypeRes == BtPacketType2EV5))
                    {
                        TestUpperOnly(mEDRMaxRmsDEVMRes, mRmsDevmDQPSKUpper, out mRmsDevmPassFail);
                        TestUpperOnly(mEDRMaxPeakDEVMRes, mPeakDevmDQPSKUpper, out mPeakDevmPassFail);
                        TestUpperOnly(mEDRNinetyNinthPercentileDEVMRes, mPcnt99DevmDQPSKUpper, out mPcnt99DevmPassFail);
                    }
                    else if ((mPacketTypeRes == BtPacketType3DH1) || (mPacketTypeRes == BtPacketType3DH3) || (mPacketTypeRes == BtPacketType3DH5) || (mPacketTypeRes == BtPacketType3EV3) || (mPacketTypeRes == BtPacketType3EV5))
                    {
                        // Packet codes named 3- take the D8PSK DEVM limits, so code 31 (3-DH5)
                        // matches here.
                        TestUpperOnly(mEDRMaxRmsDEVMRes, mRmsDevmD8PSKUpper, out mRmsDevmPassFail);
                        TestUpperOnly(mEDRMaxPeakDEVMRes, mPeakDevmD8PSKUpper, out mPeakDevmPassFail);
                        TestUpperOnly(mEDRNinetyNinthPercentileDEVMRes, mPcnt99DevmD8PSKUpper, out mPcnt99DevmPassFail);
                    }

                }
                else
                {
                    // An unknown format, including the -999 left by clearing, resets the overall
                    // verdict to -1 as well, so nothing reads as a pass.
                    ClearPassFail();
                }
            }

            return true;
        }

        //default all pass/fail results to equal -1
        private void ClearPassFail()
        {
            // The reset covers the overall verdict too. It stays -1 until
            // CalculatePassFailTestResults sets it to 0 under active limit testing.
            mMeasOverallPassFail = -1;
            mAvgPowerPassFail = -1;
            mPeakPowerPassFail = -1;
            mICFTPassFail = -1;
            mDF1AvgPassFail = -1;
            mDF2MaxPassFail = -1;
            mDF2DF1RatioPassFail = -1;
            mModCharPassFail = -1;

            mCarrierDriftPassFail = -1;
            mDriftRatePassFail = -1;

            mRelPowerPassFail = -1;
            mRelPowerUpperPassFail = -1;
            mRelPowerLowerPassFail = -1;
            mFDriftModCharPassFail = -1;
            mFreqOffsetWIPassFail = -1;
            mFreqOffsetWOPassFail = -1;
            mTotalFreqPassFail = -1;
            mPeakDevmPassFail = -1;
            mRmsDevmPassFail = -1;
            mPcnt99DevmPassFail = -1;
        }
        /// <summary>
        /// Inclusive range test. With upper 5 and lower -5, an input of 5 or -5 passes (0), while
        /// 5.1 fails (1) and also sets the overall verdict to 1. An unavailable input gives -1 and
        /// leaves the overall verdict unchanged. A NaN limit makes a comparison false, so any
        /// available input fails, and a lower bound above the upper bound fails every input.
        /// </summary>
        private void TestUpperLower(double input, double ruleUpper, double ruleLower, out double passFailResult)
        {
            //if result is not available, return -1 since we cannot do a meaningful limit test
            if (NotAvailable(input))
            {
                passFailResult = -1;
                return;
            }

            //equality = pass for both upper and lower test
            if ((input <= ruleUpper) && (input >= ruleLower))
            {
                passFailResult = 0;
                return;
            }
            //else fail
            passFailResult = 1;
            mMeasOverallPassFail = 1;
            return;
        }
        /// <summary>
        /// Upper bound only, inclusive: with a limit of 10, an input of 10 passes and 10.01 fails.
        /// A failure also sets the overall verdict to 1.
        /// </summary>
        private void TestUpperOnly(double input, double ruleUpper, out double passFailResult)
        {
            //if result is not available, return -1 since we cannot do a meaningful limit test
            if (NotAvailable(input))
            {
                passFailResult = -1;
                return;
            }

            if (input <= ruleUpper)
            {
                passFailResult = 0;
                return;
            }
            //else fail
            passFailResult = 1;
            mMeasOverallPassFail = 1;
            return;
        }
        /// <summary>
        /// Lower bound only, inclusive: with a limit of 100, an input of 100 passes and 99.9 fails.
        /// A failure also sets the overall verdict to 1.
        /// </summary>
        private void TestLowerOnly(double input, double ruleLower, out double passFailResult)
        {
            //if result is not available, return -1 since we cannot do a meaningful limit test
            if (NotAvailable(input))
            {
                passFailResult = -1;
                return;
            }

            if (input >= ruleLower)
            {
                passFailResult = 0;
                return;
            }
            //else fail
            passFailResult = 1;
            mMeasOverallPassFail = 1;
            return;
        }

        /// <summary>
        /// Picks the block error with the larger magnitude and keeps its sign; on a tie the first
        /// argument wins, so +4000 and -4000 give +4000. The NaN checks come first because
        /// Math.Abs(NaN) compares false, which would otherwise return the other input and hide the
        /// missing value.
        /// </summary>
        private double ComputeWo(double input1, double input2)
        {
            if (double.IsNaN(input1)) return (double.NaN);
            if (double.IsNaN(input2)) return (double.NaN);

            if (Math.Abs(input1) >= Math.Abs(input2)) 
                return (input1);
            else 
                return (input2);
        }
        /// <summary>
        /// Sum of the two offsets, or NaN if either is missing; 2000 and -5000 give -3000.
        /// </summary>
        private double ComputeWiPlusWo(double input1, double input2)
        {
            if (double.IsNaN(input1)) return (double.NaN);
            if (double.IsNaN(input2)) return (double.NaN);

            return (input1 + input2);
        }
        /// <summary>
        /// Widens the engine's float result to double and maps exactly -999 or 999 to NaN. Any
        /// other value, such as -998.5, passes through unchanged apart from the widening.
        /// </summary>
        private double ConverResultFromBebop(float bebopValue)
        {
            if ((bebopValue == -999) || (bebopValue == 999)) return (double.NaN);
            return (bebopValue);
        }

        /// <summary>
        /// True for the first acquisition of an averaging run, and always true when AverageCount is
        /// 1. With AverageCount 4, AverageIndex 0 gives true and indices 1 to 3 give false.
        /// SetupMeasEngine hands this to the engine as initEvm99.
        /// </summary>
        private bool Get99DEVMInitValue()
        {
            if (mAnalysisStep.AverageCount == 1)
                return (true);

            if (mAnalysisStep.AverageIndex == 0)
                return (true);

            return (false);
        }
        #endregion
    }
    #endregion

}
