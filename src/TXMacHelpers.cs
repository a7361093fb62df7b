/*
 * Registers named variables with defaults in a shared IVariables store and runs measurement stages
 * that read their inputs from that store and write their results back. The Get methods form a
 * chain through the store. GetIQResults publishes IQ_Volts_Trace, IQ_MagSqr_Trace, MaxRfEnvPower
 * and SampleRate. GetFftResults reads those to cut a window of raw data and writes
 * ActualRfSpectrumRBW and FftData_MagSqrLog_Trace, which GetOBWResults turns into OccupiedBW.
 * GetBluetoothResults reads SampleRate and OccupiedBW, so it sees current values only when the
 * stages run in that order. The Setup methods add keys only if absent, so a key shared by several
 * setups keeps the first default registered.
 */
using System;
using System.Linq;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.MAC.BTEnums;
using Agilent.SA.MAC.FFT;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.Common;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Holds no state of its own; everything shared between the stages travels through the
    /// IVariables instance passed to each method.
    /// </summary>
    static class TXMacHelpers
    {
        #region Bluetooth

        /// <summary>
        /// Copies the acquisition and settings into the engine, picks the symbol rate, runs
        /// Execute, then copies the results back, all under the store's lock so another locked user
        /// never sees inputs and results from different runs.
        /// </summary>
        public static void GetBluetoothResults(IVariables macVariables, BluetoothEngine bluetoothEngine, ArraySegmentEx<float> acqDataFloatArray)
        {
            lock (macVariables.SyncRoot)
            {
                // update
                bluetoothEngine.IQ_Data_Volts = acqDataFloatArray;
                // These casts unbox, so each stored value must have exactly the target type or an
                // InvalidCastException is thrown; the defaults in SetupBluetoothVariables are
                // typed to match, e.g. 0 as int here and 20.0 as double for the markers.
                bluetoothEngine.IQ_Samples = (int)macVariables["ActualAcquisitionPoints"].Value;
                bluetoothEngine.SampleRate = (double)macVariables["SampleRate"].Value;
                bluetoothEngine.InfoBW = (double)macVariables["ActualIFBW"].Value;
                bluetoothEngine.BurstSyncType = (BurstSyncType)macVariables["BurstSyncType"].Value;
                bluetoothEngine.OutputPowerStartMarker = (double)macVariables["OutputPowerStartMarker"].Value;
                bluetoothEngine.OutputPowerStopMarker = (double)macVariables["OutputPowerStopMarker"].Value;
                bluetoothEngine.GFSKStartMarker = (double)macVariables["GFSKStartMarker"].Value;
                bluetoothEngine.GFSKStopMarker = (double)macVariables["GFSKStopMarker"].Value;
                bluetoothEngine.DPSKStartMarker = (double)macVariables["DPSKStartMarker"].Value;
                bluetoothEngine.DPSKStopMarker = (double)macVariables["DPSKStopMarker"].Value;
                bluetoothEngine.PacketTypeInput = (PacketTypeEnum)macVariables["PacketTypeInput"].Value;
                bluetoothEngine.IQCompensation = (bool)macVariables["IQCompensation"].Value;
                bluetoothEngine.Init99DEVM = (bool)macVariables["Init99DEVM"].Value;
                bluetoothEngine.Limit8DPSK = (float)macVariables["Limit8DPSK"].Value;
                // Reads the key exactly as spelled in SetupBluetoothVariables; changing the
                // spelling in only one place makes the lookup miss.
                bluetoothEngine.LimitDQPSK = (float)macVariables["LimistDQPSK"].Value;
                bluetoothEngine.LicensedBluetoothBFP = (bool)macVariables["LicensedBluetoothBFP"].Value;
                // Converts Hz to whole MHz by truncation: 2402.7e6 Hz becomes 2402.
                bluetoothEngine.CenterFreqMHz = (int)((double)macVariables["CenterFrequency"].Value / 1e6);

                // AutoDetect guesses the rate from OccupiedBW written by GetOBWResults: 2.1e6
                // gives 2e6, while 1.2e6 or exactly 1.75e6 gives 1e6. When GetOBWResults has
                // stored 0.0 because the bandwidth filled the span, this also falls to 1e6.
                if ((PacketTypeEnum)macVariables["PacketTypeInput"].Value == PacketTypeEnum.AutoDetect)
                {
                    double occuBW = (double)macVariables["OccupiedBW"].Value;
                    if (occuBW > 1.75e6)
                        bluetoothEngine.SymbolRate = 2e6;
                    else
                        bluetoothEngine.SymbolRate = 1e6;
                }
                else if ((PacketTypeEnum)macVariables["PacketTypeInput"].Value == PacketTypeEnum.ULPReference2M)
                    bluetoothEngine.SymbolRate = 2e6;
                else
                    bluetoothEngine.SymbolRate = 1e6;

                // call execute
                bluetoothEngine.Execute();

                // update demodData
                macVariables["DemodData"].Value = bluetoothEngine.BluetoothDemodData;
                // The lines above assign the Value of existing entries; the ones that follow
                // instead assign the engine's own variable entries through the indexer.
                macVariables["DemodBitsBin"].Value = bluetoothEngine.DemodBitsBin;
                macVariables["LEAdvA"].Value = bluetoothEngine.LEAdvA;
                macVariables["BlockFreqErrorV"].Value = bluetoothEngine.BlockFreqErrorV;
                macVariables["RmsDEVMV"].Value = bluetoothEngine.RmsDEVMV;
                macVariables["PeakDEVMV"].Value = bluetoothEngine.PeakDEVMV;

                macVariables["ErrorStatus"] = bluetoothEngine.Variables["ErrorStatus"];
                macVariables["PacketType"] = bluetoothEngine.Variables["PacketType"];
                macVariables["PayloadLength"] = bluetoothEngine.Variables["PayloadLength"];
                macVariables["Payload"] = bluetoothEngine.Variables["Payload"];
                macVariables["GFSKAvgPower"] = bluetoothEngine.Variables["GFSKAvgPower"];
                macVariables["DPSKAvgPower"] = bluetoothEngine.Variables["DPSKAvgPower"];
                macVariables["MeasuredBits"] = bluetoothEngine.Variables["MeasuredBits"];
                macVariables["ErrorBits"] = bluetoothEngine.Variables["ErrorBits"];
                macVariables["BER"] = bluetoothEngine.Variables["BER"];
                macVariables["HeaderFreqOffset"] = bluetoothEngine.Variables["HeaderFreqOffset"];
                macVariables["MaxPosBlockFreqError"] = bluetoothEngine.Variables["MaxPosBlockFreqError"];
                macVariables["MaxNegBlockFreqError"] = bluetoothEngine.Variables["MaxNegBlockFreqError"];
                macVariables["MaxRmsDEVM"] = bluetoothEngine.Variables["MaxRmsDEVM"];
                macVariables["MaxPeakDEVM"] = bluetoothEngine.Variables["MaxPeakDEVM"];
                macVariables["NinetyNinthPercentileDEVM"] = bluetoothEngine.Variables["NinetyNinthPercentileDEVM"];
                macVariables["DEVM99PassPercent"] = bluetoothEngine.Variables["DEVM99PassPercent"];
                macVariables["GuardInterval"] = bluetoothEngine.Variables["GuardInterval"];
                macVariables["BlocksIterated"] = bluetoothEngine.Variables["BlocksIterated"];
                macVariables["PeakPower"] = bluetoothEngine.Variables["PeakPower"];
                macVariables["AvgPower"] = bluetoothEngine.Variables["AvgPower"];
                macVariables["CarrierFreq"] = bluetoothEngine.Variables["CarrierFreq"];
                macVariables["DeltaF1Avg"] = bluetoothEngine.Variables["DeltaF1Avg"];
                macVariables["DeltaF1Groups"] = bluetoothEngine.Variables["DeltaF1Groups"];
                macVariables["DeltaF2Avg"] = bluetoothEngine.Variables["DeltaF2Avg"];
                macVariables["DeltaF2Passes"] = bluetoothEngine.Variables["DeltaF2Passes"];
                macVariables["MaxDF1Max"] = bluetoothEngine.Variables["MaxDF1Max"];
                macVariables["MaxDF2Max"] = bluetoothEngine.Variables["MaxDF2Max"];
                macVariables["MinDF1Max"] = bluetoothEngine.Variables["MinDF1Max"];
                macVariables["MinDF2Max"] = bluetoothEngine.Variables["MinDF2Max"];
                macVariables["MaxFreq"] = bluetoothEngine.Variables["MaxFreq"];
                macVariables["MaxDrift"] = bluetoothEngine.Variables["MaxDrift"];
                macVariables["MaxDriftRate"] = bluetoothEngine.Variables["MaxDriftRate"];
            }
        }

        /// <summary>
        /// Result keys start at NaN or -1 and are overwritten by GetBluetoothResults; input keys
        /// get the defaults the engine is fed before its first run.
        /// </summary>
        public static void SetupBluetoothVariables(IVariables macVariables)
        {
            lock (macVariables.SyncRoot)
            {
                AddVariable(macVariables, "ActualAcquisitionPoints", 0);
                AddVariable(macVariables, "DemodData", null);
                AddVariable(macVariables, "DemodBitsBin", null);
                AddVariable(macVariables, "LEAdvA", null);
                AddVariable(macVariables, "BlockFreqErrorV", null);
                AddVariable(macVariables, "RmsDEVMV", null);
                AddVariable(macVariables, "PeakDEVMV", null);
                AddVariable(macVariables, "ErrorStatus", null);
                AddVariable(macVariables, "PacketType", PacketTypeEnum.Null);
                AddVariable(macVariables, "PacketTypeInput", PacketTypeEnum.AutoDetect);
                AddVariable(macVariables, "IQCompensation", true);
                AddVariable(macVariables, "BurstSyncType", BurstSyncType.Preamble);
                AddVariable(macVariables, "Payload", -1);
                AddVariable(macVariables, "PayloadLength", -1);
                AddVariable(macVariables, "GFSKAvgPower", double.NaN);
                AddVariable(macVariables, "DPSKAvgPower", double.NaN);
                AddVariable(macVariables, "MeasuredBits", -1);
                AddVariable(macVariables, "ErrorBits", -1);
                AddVariable(macVariables, "BER", double.NaN);
                AddVariable(macVariables, "HeaderFreqOffset", double.NaN);
                AddVariable(macVariables, "MaxPosBlockFreqError", double.NaN);
                AddVariable(macVariables, "MaxNegBlockFreqError", double.NaN);
                AddVariable(macVariables, "MaxRmsDEVM", double.NaN);
                AddVariable(macVariables, "MaxPeakDEVM", double.NaN);
                AddVariable(macVariables, "NinetyNinthPercentileDEVM", double.NaN);
                AddVariable(macVariables, "DEVM99PassPercent", double.NaN);
                AddVariable(macVariables, "GuardInterval", double.NaN);
                AddVariable(macVariables, "BlocksIterated", -1);
                AddVariable(macVariables, "PeakPower", double.NaN);
                AddVariable(macVariables, "AvgPower", double.NaN);
                AddVariable(macVariables, "CarrierFreq", double.NaN);
                AddVariable(macVariables, "DeltaF1Avg", double.NaN);
                AddVariable(macVariables, "DeltaF1Groups", -1);
                AddVariable(macVariables, "DeltaF2Avg", double.NaN);
                AddVariable(macVariables, "DeltaF2Passes", double.NaN);
                AddVariable(macVariables, "DeltaF2Groups", -1);
                AddVariable(macVariables, "MaxDF1Max", double.NaN);
                AddVariable(macVariables, "MaxDF2Max", double.NaN);
                AddVariable(macVariables, "MinDF1Max", double.NaN);
                AddVariable(macVariables, "MinDF2Max", double.NaN);
                AddVariable(macVariables, "MaxFreq", double.NaN);
                AddVariable(macVariables, "MaxDrift", double.NaN);
                AddVariable(macVariables, "MaxDriftRate", double.NaN);
                AddVariable(macVariables, "OutputPowerStartMarker", 20.0); // Ton
                AddVariable(macVariables, "OutputPowerStopMarker", 80.0); //Toff
                AddVariable(macVariables, "GFSKStartMarker", 20.0); // Ton
                AddVariable(macVariables, "GFSKStopMarker", 80.0); //Toff
                AddVariable(macVariables, "DPSKStartMarker", 20.0); // Ton
                AddVariable(macVariables, "DPSKStopMarker", 80.0); //Toff
                AddVariable(macVariables, "Init99DEVM", true); 
                // Cast to float because GetBluetoothResults unboxes these as float; a plain 0
                // would box an int and fail that cast.
                AddVariable(macVariables, "LimistDQPSK", (float)0);  // no default value
                AddVariable(macVariables, "Limit8DPSK", (float)0);  // no default value
                AddVariable(macVariables, "LicensedBluetoothBFP", false);
                AddVariable(macVariables, "LicensedBluetooth3FP", false);
            }
        }
        #endregion

        #region FFT

        /// <summary>
        /// Chooses where in the IQ record the FFT window starts (burst edge or trigger delay),
        /// clamps it to the record, copies that slice into fftData, runs the FFT and publishes the
        /// spectrum and the resolution bandwidth actually achieved.
        /// </summary>
        public static void GetFftResults(IVariables macVariables, FftConductor fftConductor,
            FftResultsConductor resultsConductor, ArraySegmentEx<float> fftData)
        {
            // -1 means no burst edge found; it stays so when the trigger is not Burst or
            // FindBurstEdges finds nothing.
            int start = -1;
            int stop = -1;
            double SampleInterval = (double)macVariables["SampleInterval"].Value;
            TriggerSource triggerType = (TriggerSource)macVariables["TriggerSource"].Value;
            if (triggerType == TriggerSource.Burst)
            {
                // Puts the peak power from GetIQResults on a log scale and adds the input's
                // conversion offset: MaxRfEnvPower 0.01 gives -20 plus that offset.
                double thresholdVolts = 10 * Math.Log10((double)macVariables["MaxRfEnvPower"].Value) + ActiveInput.GetVoltsSqToDbm();
                // Minimum burst length of about 5 µs in points, truncated per microsecond:
                // SampleInterval 1e-7 gives roughly 10 points per µs, so about 50. Above 1e-6 s
                // the truncation yields 0.
                int minDurationPts = 5 * (int)(1e-6 / SampleInterval);
                // The burst search runs before the lock is taken, reading IQ_MagSqr_Trace as it
                // stands at that moment.
                BTDSPUtils.FindBurstEdges((ArraySegmentEx<float>)macVariables["IQ_MagSqr_Trace"].Value,
                    thresholdVolts, minDurationPts, ref start, ref stop, true);
            }
            lock (macVariables.SyncRoot)
            {
                // The window is always rectangular, and its length is sized for a 10 kHz
                // resolution bandwidth: length = 3 dB factor / 10000 / SampleInterval points, so
                // with SampleInterval 1e-7 it is the factor times 1000.
                WindowType windowType = WindowType.RectangularForTest;
                double WindowBW3dB = Agilent.SA.Dsp.FourierTransform.WindowBw3dB[(int)windowType];
                int WindowLengthInPoints = (int)(WindowBW3dB / 10000 / SampleInterval);
                // Rounds the window length up to a power of two: 1000 points gives log2 of about
                // 9.97, ceiling 10, FFT length 1024.
                int FftLengthInPoints = (int)Math.Pow(2, Math.Ceiling(Math.Log(WindowLengthInPoints, 2)));
                fftConductor.WindowShape = windowType;
                fftConductor.RawDataInterval = SampleInterval;
                fftConductor.WindowLengthInPoints = WindowLengthInPoints;
                fftConductor.FftLengthInPoints = FftLengthInPoints;
                int rawDataStartIndex;
                if (triggerType == TriggerSource.Burst)
                    rawDataStartIndex = (start == -1) ? 0 : 2 * start;
                else
                {
                    double triggerDelay = (double)macVariables["TriggerDelay"].Value;
                    // Only a negative (pre-trigger) delay skips data: -2e-6 s at 1e-7 s per point
                    // skips 20 points, start index 40; any delay of zero or more starts at 0.
                    triggerDelay = triggerDelay >= 0.0 ? 0.0 : Math.Abs(triggerDelay);
                    rawDataStartIndex = 2 * (int)(triggerDelay / SampleInterval);
                }

                ArraySegmentEx<float> rawData = (ArraySegmentEx<float>)macVariables["IQ_Volts_Trace"].Value;
                int rawDataLength;
                // Three cases: a full window fits after the start; else the start moves back so a
                // full window ends at the record's end; else the whole short record is used. E.g.
                // record 3000 floats, window 2000 floats, start 1600: only 1400 remain, so the
                // start becomes 1000.
                if (rawData.Length - rawDataStartIndex >= WindowLengthInPoints * 2)
                {
                    // Do not set the "Used_WindowLengthInPoints" variable here. The FftResultsConductor will do this.
                    rawDataLength = WindowLengthInPoints * 2;
                }
                else if (rawData.Length >= WindowLengthInPoints * 2)
                {
                    rawDataStartIndex = rawData.Length - WindowLengthInPoints * 2;
                    rawDataLength = WindowLengthInPoints * 2;
                    // Do not set the "Used_WindowLengthInPoints" variable here. The FftResultsConductor will do this.
                }
                else
                {
                    rawDataStartIndex = 0;
                    rawDataLength = rawData.Length;
                    // Do not set the "Used_WindowLengthInPoints" variable here. The FftResultsConductor will do this.
                }
                // A full window reports its nominal 10 kHz; a shorter one reports the wider
                // bandwidth it actually gives. rawDataLength counts floats, so
                // factor*2/(SampleInterval*floats) equals factor/(SampleInterval*points); half a
                // window gives twice the bandwidth.
                if (rawDataLength != WindowLengthInPoints * 2)
                    macVariables["ActualRfSpectrumRBW"].Value = WindowBW3dB * 2 / (SampleInterval * rawDataLength);
                else
                    macVariables["ActualRfSpectrumRBW"].Value = 10000.0;
                // fftData is a buffer owned by the caller and reused across calls; it is resized
                // only when the slice length changes.
                if (fftData.Length != rawDataLength)
                {
                    fftData.Resize(rawDataLength);
                }
                for (int i = 0; i < rawDataLength; i++)
                    fftData[i] = rawData[i + rawDataStartIndex];
                fftConductor.RawData = fftData;
                // Above 524288 (2^19) points the FFT is skipped, so the spectrum keys keep
                // whatever they held from an earlier call.
                if (FftLengthInPoints <= 524288) // this limits it to memory issues (MAC-329314)
                {
                    macVariables["AvailableFftData_Volts_Trace"].Value = fftConductor.Go();
                    // The results conductor works on the spectrum just stored, and its
                    // log-magnitude trace feeds GetOBWResults.
                    resultsConductor.CalculateFftResults((ArraySegmentEx<float>)macVariables["AvailableFftData_Volts_Trace"].Value);
                    macVariables["FftData_MagSqrLog_Trace"].Value = resultsConductor.FftData_MagSqrLog;
                    macVariables["FftDataUsed"].Value = resultsConductor.FftPointsUsed;
                }
            }
        }

        /// <summary>
        /// Used_FftLengthInPoints starts at 1024 and ActualRfSpectrumRBW at 100000 until
        /// GetFftResults writes its own value.
        /// </summary>
        public static void SetupFftVariables(IVariables macVariables)
        {
            lock (macVariables.SyncRoot)
            {
                AddVariable(macVariables, "ActualAcquisitionPoints", 0);
                AddVariable(macVariables, "SampleInterval", (double)0);
                AddVariable(macVariables, "Used_WindowLengthInPoints", 0);
                AddVariable(macVariables, "Used_FftLengthInPoints", 1024);
                AddVariable(macVariables, "AvailableFftData_Volts_Trace", null);
                AddVariable(macVariables, "FftData_MagSqrLog_Trace", null);
                AddVariable(macVariables, "FftDataUsed", 0);
                AddVariable(macVariables, "ActualRfSpectrumRBW", 100000.0);
            }
        }

        #endregion

        #region IQ
        /// <summary>
        /// Stores the raw acquisition and derives the magnitude-squared traces and peak power that
        /// GetFftResults uses for its burst threshold, plus the SampleRate that GetBluetoothResults
        /// hands to its engine.
        /// </summary>
        public static void GetIQResults(IVariables macVariables, FftResultsConductor resultsConductor, ArraySegmentEx<float> acqData)
        {
            lock (macVariables.SyncRoot)
            {
                macVariables["IQ_Volts_Trace"].Value = acqData;

                // The point count comes from ActualAcquisitionPoints, so the caller must update it
                // for this acquisition before calling.
                resultsConductor.CalculateIQResults(acqData, (int)macVariables["ActualAcquisitionPoints"].Value);
                macVariables["IQ_MagSqr_Trace"].Value = resultsConductor.IQData_MagSqr;
                macVariables["IQ_MagSqrLog_Trace"].Value = resultsConductor.IQData_MagSqrLog;
                macVariables["MaxRfEnvPower"].Value = resultsConductor.MaxRfPwr;

                resultsConductor.CalculateSampleRate((double)macVariables["SampleInterval"].Value, (double)macVariables["Span"].Value);
                macVariables["SampleRate"].Value = resultsConductor.SampleRate;
            }
        }

        /// <summary>
        /// Span defaults to 1 MHz; GetIQResults uses it for the sample rate and GetOBWResults for
        /// the trace's frequency extent.
        /// </summary>
        public static void SetupIQVariables(IVariables macVariables)
        {
            lock (macVariables.SyncRoot)
            {
                AddVariable(macVariables, "IQ_Volts_Trace", null);
                AddVariable(macVariables, "IQ_MagSqr_Trace", null);
                AddVariable(macVariables, "IQ_MagSqrLog_Trace", null);
                AddVariable(macVariables, "SampleRate", (double)0);
                AddVariable(macVariables, "Span", (double)1000000);
                AddVariable(macVariables, "ActualAcquisitionPoints", 0);
                AddVariable(macVariables, "SampleInterval", (double)0);
                AddVariable(macVariables, "MaxRfEnvPower", double.NaN);
            }
        }
        #endregion

        #region OCCUPIED_BW
        /// <summary>
        /// Runs without taking the store's lock. It maps the log-magnitude spectrum onto centre ±
        /// span/2: centre 2.44e9 and span 1e6 give 2.4395e9 to 2.4405e9 Hz.
        /// </summary>
        public static void GetOBWResults(IVariables macVariables, OccupiedBWCalcEngine obwEngine)
        {
            double span = (double)macVariables["Span"].Value;
            double cnetreFrequency = (double)macVariables["CenterFrequency"].Value;

            obwEngine.TraceDataArraySegmentFloat = new ArraySegmentExWrapper<float>((ArraySegmentEx<float>)macVariables["FftData_MagSqrLog_Trace"].Value);
            obwEngine.TraceStartFrequency = cnetreFrequency - span / 2;
            obwEngine.TraceStopFrequency = cnetreFrequency + span / 2;
            // The noise bandwidth is 1.06 times the bandwidth reported by GetFftResults: 10 kHz
            // gives 10.6 kHz.
            obwEngine.NoiseBW = 1.06 * (double)macVariables["ActualRfSpectrumRBW"].Value;
            obwEngine.AverageStateOn = false;
            obwEngine.Setup();
            // Execute is skipped on an empty trace, and OccupiedBW then holds whatever the engine
            // has after Setup.
            if (obwEngine.TraceDataArraySegmentFloat.Length > 0)
                obwEngine.Execute(typeof(ArraySegmentEx<float>));
            //if OBW is wider than 98% for the span, then set OBW to 0
            if (obwEngine.OccupiedBW > (span * 0.98))
            {
                // With a 1 MHz span, any result above 980 kHz is stored as 0.0.
                macVariables["OccupiedBW"].Value = 0.0;
            }
            else
            {
                macVariables["OccupiedBW"].Value = obwEngine.OccupiedBW;
            }
        }

        public static void SetupObwVariable(IVariables macVariables)
        {
            lock (macVariables.SyncRoot)
            {
                AddVariable(macVariables, "OccupiedBW", (double)0);
            }
        }
        #endregion

        /// <summary>
        /// Adds a key only when it is absent, so repeated setup calls never reset a value already
        /// measured or changed. The lock is re-entrant, so callers that already hold SyncRoot can
        /// call it safely.
        /// </summary>
        internal static void AddVariable(IVariables variables, string key, object value)
        {
            lock (variables.SyncRoot)
            {
                if (!variables.Contains(key))
                    variables.Add(key, value);
            }
        }
    }
}
