/*
 * Reduces the per-slot results of a WCDMA demodulation engine into summary measurement results.
 * ExecuteBebop loads the captured complex samples, then runs the engine once per slot, or in STTD
 * mode runs a three-pass timing sequence on slot 0, and stores each slot's outputs plus its
 * reportError code in a per-slot hashtable. AverageResults then folds those slot tables into
 * CalcEngineOutputData, either as a fresh snapshot or as a running average or max hold keyed by
 * result name. Slot reductions skip slots that IsActiveSlot rejects and yield NaN when no slot is
 * left. Code-domain lookups index flat OVSF vectors through GetLevelOffset, whose layout depends
 * on link direction and on the HSPA flag in the handler's parameter data.
 */
namespace Agilent.SA.MAC.Msr
{
	using System;
	using System.Collections;

	using Agilent.SA.InstInterfaces;
	using Agilent.SA.Physics;
	using Agilent.SA.Types;
	using Bebop;

	/// <summary>
	/// Implementation sample calculation engine
	/// </summary>
	public class BebopCalcEngineWcdma : BebopCalcEngine
	{
		#region Constants
		/// <summary>
		/// These use the same signs that CalcActiveMaxRcde writes as the uplink peak IQ part: 1
		/// when a channel's third list entry is 0, and -1 otherwise.
		/// </summary>
		public const int IQ_BRANCH_TYPE_I = 1;
		public const int IQ_BRANCH_TYPE_Q = -1;
		public const int IQ_BRANCH_TYPE_IQ = 0;
		public const double INVALID_RESULT_VALUE = Double.NaN;
		/// <summary>
		/// Each level and index pair is matched against active channel lists. ExecuteWcdmaRhoSttd
		/// uses all three pairs to tell which antenna's pilot was found, and GetCpichPower reads
		/// the level 8 block.
		/// </summary>
		public const int CPICH_CODE_LEVEL = 8;
		public const int CPICH_CODE_INDEX = 0;
		public const int CPICH1_CODE_LEVEL = 9;
		public const int CPICH1_CODE_INDEX = 0;
		public const int CPICH2_CODE_LEVEL = 9;
		public const int CPICH2_CODE_INDEX = 1;
        /// <summary>
        /// ExecuteWcdmaRhoSttd seeds offsetCalc with this value until both pilots are confirmed.
        /// Once it is scaled to chips, the result falls far outside the ±0.5 chip window. Its
        /// negative is stored when the final pass cannot locate both pilots.
        /// </summary>
        public const double INVALID_TIMEOFFSET_VALUE = 3840000.0;
		#endregion

		// Properties
		#region Properties
		public int TotalSlots { get; set; }
		/// <summary>
		/// Converts time to chips. ExecuteWcdmaRhoSttd and GetAvgTimeOffsetResult both multiply a
		/// time scaled by 1e-6 by this rate.
		/// </summary>
		public double SignalChipRate { get; set; }
		/// <summary>
		/// When true, ExecuteBebop runs the STTD sequence instead of per-slot demodulation, and
		/// GetAvgTimeOffsetResult returns slot 0's stored offset without further adjustment.
		/// </summary>
		public bool SttdMode { get; set; }
		/// <summary>
		/// This is the slot index that single-slot results are read from: first PCG index, detected
		/// scramble code, DPCCH slot format and preamble signature. It must be a key present in the
		/// slot table.
		/// </summary>
		public int MeasOffset { get; set; }
		/// <summary>
		/// GetDetectedPScrambleCode subtracts this value, multiplied by 8192, from the raw detected
		/// code before dividing by 16.
		/// </summary>
		public int ScrambleCodeType { get; set; }
		/// <summary>
		/// A detected scramble code is reported only when this is true and the configuration is
		/// downlink; otherwise the result is NaN.
		/// </summary>
		public bool ScrambleCodeAuto { get; set; }
        #endregion

        #region Private Data Property
        /// <summary>
        /// This one-element NaN array is stored for both slot traces when no channels are active.
        /// The field initializer runs in every constructor, so a clone gets its own array.
        /// </summary>
        double[] INVALID_RESULT_TRACE = { Double.NaN };
		#endregion
		// Constructors
		#region Constructors
		public BebopCalcEngineWcdma() { }

		/// <summary>
		/// Used by Clone. The base copies its own state, and only the WCDMA settings are copied
		/// here.
		/// </summary>
		protected BebopCalcEngineWcdma(BebopCalcEngineWcdma original)
			: base(original)
		{
			this.TotalSlots = original.TotalSlots;
			this.SttdMode = original.SttdMode;
			this.MeasOffset = original.MeasOffset;
			this.SignalChipRate = original.SignalChipRate;
			this.ScrambleCodeType = original.ScrambleCodeType;
			this.ScrambleCodeAuto = original.ScrambleCodeAuto;
        }
		#endregion

		#region public methods
		/// <summary>
		/// Handler is set when being attached to GPSA
		/// </summary>
		/// <param name="handler">Reference to the new handler</param>
		internal override void Setup(IMacEngine handler)
		{
			base.Setup(handler);
		}

		protected override void InitializeBebopHandler()
		{
			base.InitializeBebopHandler();
			// Get Default
			object o = new object();
			this.BebopHandler.BebopInterface.getParameterData("syncSlotFormat", ref o);
		}

		/// <summary>
		/// A negative averageCount selects the snapshot path, which overwrites the results.
		/// Otherwise averageCount is treated as the number of results already accumulated. Error
		/// bits are OR-ed in, so bits set earlier survive. The zero check does not fire for the
		/// sync-EVM configuration, because numActiveChannels is NaN there and NaN never equals 0.0.
		/// </summary>
		protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
		{
			if (averageCount < 0)
			{
				// Snapshot
				this.GetSnapshotData(bebopOutputData, this.CalcEngineOutputData);
			}
			else
			{
				this.AverageOutputData(averageCount, bebopOutputData);
			}
			ErrorStatusBits thisErr = ErrorStatusBits.NoError;
			if ((double)this.CalcEngineOutputData["numActiveChannels"] == 0.0)
			{
				thisErr = ErrorStatusBits.SyncError;
			}
			this.ErrorStatus |= thisErr;
		}

		/// <summary>
		/// Accumulates the slot results into the averaged output results
		/// </summary>
		/// <param name="avgCount">Total averages</param>
		/// <param name="slotResTable">Slot result table</param>
		private void AverageOutputData(int avgCount, Hashtable slotResTable)
		{
			// These mode flags come from BopConfiguration and from syncModeSelection in the
			// handler's parameter data, so they must be read after the handler is initialized.
			bool isDownlink = IsDownlink();
			bool isUplinkPrach = IsPrachSync();
			bool isUplinkDpcch = !IsPrachSync();
			bool isSyncEvmOnly = this.IsSyncEvm();
			bool isUplinkSync = this.IsDpcchSync();

			// Orig summary results
			double avgEvm = this.GetAvgResult("globalRmsEVM", slotResTable);
			double peakEvm = this.GetMaxResult("globalPeakEVM", slotResTable);
			double avgMagError = this.GetAvgResult("globalRmsMagnitudeError", slotResTable);
			double avgPhaseError = this.GetAvgResult("globalRmsPhaseError", slotResTable);
			double avgIQOffset = this.GetAvgResult("globalIQOffset", slotResTable);
			double avgFreqErr = this.GetAvgResult("globalRmsFrequencyError", slotResTable);
			double avgRho = this.GetAvgResult("globalRho", slotResTable);
			double peakCdeValue = Double.NaN;
			double peakCdeCodeIndex = Double.NaN;
			int peakCdeIndex = this.GetMaxCdeSlotIndex(slotResTable);
			// GetMaxCdeSlotIndex returns -999 when no slot is active, so this range check leaves
			// the peak CDE as NaN in that case and in sync-EVM mode.
			if (!isSyncEvmOnly && peakCdeIndex >= 0 && peakCdeIndex < this.TotalSlots)
			{
				Hashtable slotData = slotResTable[peakCdeIndex] as Hashtable;
				// The slot table holds peak CDE as a boxed float linear power, so the unbox must
				// be to float before the value is converted to dB.
				peakCdeValue = Agilent.SA.Dsp.MathUtilities.LinearPowerToDb((float)slotData["peakCdeValue"]);
				peakCdeCodeIndex = (int)slotData["peakCdeCodeIndex"];
			}

			// The sync-EVM configuration reports no channel count. The resulting NaN also blanks
			// the first PCG index and the scramble code below.
			double activeChannels = isSyncEvmOnly ? Double.NaN : this.GetAvgResult("numActiveChannels", slotResTable);			
			double timeOffset = this.GetAvgTimeOffsetResult(slotResTable);
            double pilotPower = isDownlink ? this.GetCpichPower(slotResTable) : Double.NaN;
			// Sync-EVM uses slot 0's full-length power. The other configurations average the
			// per-slot power over active slots.
			double totalPower = isSyncEvmOnly ? this.GetResult("totalPowerFullLengthInDBm", slotResTable, 0) : this.GetAvgResult("totalPowerInThisSlotInDBm", slotResTable);
			double firstPcgIndex = (double.IsNaN(activeChannels) || activeChannels == 0) ? Double.NaN : this.GetFirstPcgIndex(slotResTable);
			double detectedScCode = (double.IsNaN(activeChannels) || activeChannels == 0) ? Double.NaN : this.GetDetectedPScrambleCode(slotResTable);
			// The slot format is only decoded for uplink sync modes 0 and 5, and the preamble
			// signature only for modes 1 and 2. Both checks are false for downlink.
			double slotFormatDecoded = isUplinkSync ? this.GetDpcchSlotFormatUsed(slotResTable) : Double.NaN;
			double preambleSigIndex = isUplinkPrach ? this.GetPreambleSignatureDetected(slotResTable) : Double.NaN;
			double avg64QamCde = Double.NaN;
			double peak64QamCde = Double.NaN;
			double peakRcde = Double.NaN;
			double peakRcdeCodeLevel = Double.NaN;
			double peakRcdeCodeIndex = Double.NaN;
			double peakRcdeCodeIqPart = Double.NaN;
			double peakRcdeSymbolRate = Double.NaN;
			// The 64-QAM RCDE is computed only for downlink, and the peak RCDE only for the uplink
			// CDE configuration. Every other configuration leaves all of these as NaN.
			if (isDownlink)
			{
				this.GetAvgAndPeak64QAMRcde(slotResTable, out avg64QamCde, out peak64QamCde);
			}
			else if (this.BopConfiguration == MsrBopConfiguration.WcdmaUplinkCde)
			{
				this.GetPeakRcde(slotResTable, isDownlink, out peakRcde, out peakRcdeCodeLevel, out peakRcdeCodeIndex, out peakRcdeCodeIqPart);
				if (!Double.IsNaN(peakRcde))
				{
					// The symbol rate is derived from the peak channel's code level, so it is only
					// computed when a peak was found.
					peakRcdeSymbolRate = WcdmaDemodCommon.GetSymbolRate((int)peakRcdeCodeLevel);
				}
				else
				{
					peakRcdeSymbolRate = Double.NaN;
				}
			}
            // This is the worst single-slot RMS EVM, which differs from globalPeakEVM, the maximum
            // of the per-slot peak EVM values.
            double peakSlotRmsEvm = this.GetMaxResult("globalRmsEVM", slotResTable);
			double iqGainImbalanceAvg = this.GetAvgResult("globalGainImbalance", slotResTable);
			// The absolute-max helpers return the signed value with the largest magnitude, so a
			// -0.5 imbalance beats 0.3 and is reported as -0.5.
			double iqGainImbalancePeak = this.GetAbsMaxResult("globalGainImbalance", slotResTable);
			double iqQuadErrAvg = this.GetAvgResult("globalQuadratureError", slotResTable);
			double iqQuadErrPeak = this.GetAbsMaxResult("globalQuadratureError", slotResTable);
			// Also Bebop output vectors
			double[] slotRmsEvmVr = (double[])this.CalcEngineOutputData[NameStringsWcdma.SlotRmsEvmVr];
			double[] slotFreqErrVr = (double[])this.CalcEngineOutputData[NameStringsWcdma.SlotFreqErrVr];

			// Accumulate into meas results

			// from Bebop summary info
			this.DoAverage("globalRmsEVM", avgCount, avgEvm);
			this.DoMaxHold("globalPeakEVM", avgCount, peakEvm);
			this.DoAverage("globalRmsMagnitudeError", avgCount, avgMagError);
			this.DoAverage("globalRmsPhaseError", avgCount, avgPhaseError);
			this.DoAverage("globalIQOffset", avgCount, avgIQOffset);
			this.DoAverage("globalRmsFrequencyError", avgCount, avgFreqErr);
			this.DoAverage("globalRho", avgCount, avgRho);

			// This is a max hold done by hand so that the code index follows the value. For
			// example, a stored -20 dB is replaced by a new -18 dB together with that slot's code
			// index. A NaN newcomer never wins the comparison, and a stored NaN is only cleared
			// when avgCount drops to 0.
			if ((avgCount <= 0) || (((double)this.CalcEngineOutputData["peakCdeValue"]) < peakCdeValue))
			{
				this.CalcEngineOutputData["peakCdeValue"] = peakCdeValue;
				this.CalcEngineOutputData["peakCdeCodeIndex"] = peakCdeCodeIndex;
			}
			this.DoAverage("numActiveChannels", avgCount, activeChannels);
			this.DoAverage("timeOffset", avgCount, timeOffset);
			this.DoAverage("totalPowerInThisSlotInDBm", avgCount, totalPower);
			// From here on, single-slot and derived results are overwritten with the latest value
			// rather than averaged. The exceptions are pilot power and the IQ results, which go
			// through DoAverage and DoAbsMaxHold.
			this.CalcEngineOutputData["firstPcgIndex"] = firstPcgIndex;
			this.CalcEngineOutputData[NameStringsWcdma.PeakSlotRmsEvmSr] = peakSlotRmsEvm;
			this.DoAverage(NameStringsWcdma.IQGainImbalanceAvgSr, avgCount, iqGainImbalanceAvg);
			this.DoAbsMaxHold(NameStringsWcdma.IQGainImbalancePeakSr, avgCount, iqGainImbalancePeak);
			this.DoAverage(NameStringsWcdma.IQQuadErrorAvgSr, avgCount, iqQuadErrAvg);
			this.DoAbsMaxHold(NameStringsWcdma.IQQuadErrorPeakSr, avgCount, iqQuadErrPeak);
			this.DoAverage("PilotPowerSr", avgCount, pilotPower);
			this.CalcEngineOutputData["3gppDownlinkPrimaryScramblingCodeNoDetected"] = detectedScCode;
			this.CalcEngineOutputData[NameStringsWcdma.Average64QAMRcdeSr] = avg64QamCde;
			this.CalcEngineOutputData[NameStringsWcdma.Peak64QAMRcdeSr] = peak64QamCde;
			this.CalcEngineOutputData[NameStringsWcdma.DpcchSlotFormatSr] = slotFormatDecoded;
			this.CalcEngineOutputData[NameStringsWcdma.PrachPreambleSignatureSr] = preambleSigIndex;
			this.CalcEngineOutputData[NameStringsWcdma.PeakRCDESr] = peakRcde;
			this.CalcEngineOutputData[NameStringsWcdma.PeakRCDESymbolRateSr] = peakRcdeSymbolRate;
			this.CalcEngineOutputData[NameStringsWcdma.PeakRCDEChannelNumberSr] = peakRcdeCodeIndex;
			this.CalcEngineOutputData[NameStringsWcdma.PeakRCDEChannelIQSr] = peakRcdeCodeIqPart;
			// With no active channels, the traces collapse to the one-element NaN array instead of
			// TotalSlots points.
			if (!isSyncEvmOnly)
			{
				this.CalcEngineOutputData[NameStringsWcdma.SlotRmsEvmVr] = (double.IsNaN(activeChannels) || activeChannels == 0) ? this.INVALID_RESULT_TRACE : this.GetTraceResult(slotResTable, slotRmsEvmVr, "globalRmsEVM");
				this.CalcEngineOutputData[NameStringsWcdma.SlotFreqErrVr] = (double.IsNaN(activeChannels) || activeChannels == 0) ? this.INVALID_RESULT_TRACE : this.GetTraceResult(slotResTable, slotFreqErrVr, "globalRmsFrequencyError");
			}
			else
			{
				// If syncEvmOnly, needed for demod EVM.
				this.CalcEngineOutputData[NameStringsWcdma.SlotRmsEvmVr] = this.GetTraceResult(slotResTable, slotRmsEvmVr, "globalRmsEVM");
				this.CalcEngineOutputData[NameStringsWcdma.SlotFreqErrVr] = this.GetTraceResult(slotResTable, slotFreqErrVr, "globalRmsFrequencyError");
			}
		}
		private bool IsDownlink()
		{
			if (this.BopConfiguration == MsrBopConfiguration.WcdmaDownlinkCde)
			{
				return true;
			}
			return false;
		}
		private bool IsSyncEvm()
		{
			if (this.BopConfiguration == MsrBopConfiguration.WcdmaUplinkSyncEvm)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Handles ongoing averaging for specific named accumulated result
		/// </summary>
		/// <param name="key">Name</param>
		/// <param name="avgCount">Total averages</param>
		/// <param name="value">Newer value to be accumulated into average</param>
		private void DoAverage(string key, int avgCount, double value)
		{
			// Running mean in which avgCount is the number of earlier results. For example, a
			// stored 2.0 after 3 results (avgCount 3) with a new 6.0 becomes (2*3+6)/4 = 3.0. A
			// NaN value contaminates the mean until avgCount is 0 again. The stored entry must be
			// a boxed double for the cast.
			if (avgCount <= 0)
			{
				this.CalcEngineOutputData[key] = value;
			}
			else
			{
				this.CalcEngineOutputData[key] = (((double)this.CalcEngineOutputData[key] * avgCount) + value) / (avgCount + 1);
			}
		}

		/// <summary>
		/// Handles ongoing max holding for specific named accumulated result
		/// </summary>
		/// <param name="key">Name</param>
		/// <param name="avgCount">Total averages</param>
		/// <param name="value">Newer value to be accumulated into max</param>
		private void DoMaxHold(string key, int avgCount, double value)
		{
			// Math.Max returns NaN if either argument is NaN, so one NaN result holds the value at
			// NaN until the count restarts.
			if (avgCount <= 0)
			{
				this.CalcEngineOutputData[key] = value;
			}
			else
			{
				this.CalcEngineOutputData[key] = System.Math.Max((double)this.CalcEngineOutputData[key], value);
			}
		}

		/// <summary>
		/// Handles ongoing absolute value max holding for specific named accumulated result
		/// </summary>
		/// <param name="key">Name</param>
		/// <param name="avgCount">Total averages</param>
		/// <param name="value">Newer value to be accumulated into max</param>
		private void DoAbsMaxHold(string key, int avgCount, double value)
		{
			// Keeps the signed value with the larger magnitude, so a stored 0.3 and a new -0.5
			// give -0.5. A NaN newcomer never replaces the stored value because the comparison is
			// false.
			if (avgCount <= 0)
			{
				this.CalcEngineOutputData[key] = value;
			}
			else
			{
				if (System.Math.Abs(value) > System.Math.Abs((double)this.CalcEngineOutputData[key]))
				{
					this.CalcEngineOutputData[key] = value;
				}
			}
		}

		/// <summary>
		/// Handles getting snapshot results from array of results and copying into output table
		/// </summary>
		/// <param name="slotResTable">Slot result table</param>
		/// <param name="output">Output table</param>
		private void GetSnapshotData(Hashtable slotResTable, Hashtable output)
		{
			// Uses the same reductions as AverageOutputData, but assigns them directly. The
			// preamble condition below is equivalent to isUplinkPrach, because IsPrachSync is
			// already false for downlink.
			bool isDownlink = IsDownlink();
			bool isUplinkPrach = IsPrachSync();
			bool isUplinkDpcch = !IsPrachSync();
			bool isSyncEvmOnly = this.IsSyncEvm();
			bool isUplinkSync = this.IsDpcchSync();
			// Orig summary results
			double avgEvm = this.GetAvgResult("globalRmsEVM", slotResTable);
			double peakEvm = this.GetMaxResult("globalPeakEVM", slotResTable);
			double avgMagError = this.GetAvgResult("globalRmsMagnitudeError", slotResTable);
			double avgPhaseError = this.GetAvgResult("globalRmsPhaseError", slotResTable);
			double avgIQOffset = this.GetAvgResult("globalIQOffset", slotResTable);
			double avgFreqErr = this.GetAvgResult("globalRmsFrequencyError", slotResTable);
			double avgRho = this.GetAvgResult("globalRho", slotResTable);
			double peakCdeValue = Double.NaN;
			double peakCdeCodeIndex = Double.NaN;
			int peakCdeIndex = this.GetMaxCdeSlotIndex(slotResTable);
			if (!isSyncEvmOnly && peakCdeIndex >= 0 && peakCdeIndex < this.TotalSlots)
			{
				Hashtable slotData = slotResTable[peakCdeIndex] as Hashtable;
				peakCdeValue = Agilent.SA.Dsp.MathUtilities.LinearPowerToDb((float)slotData["peakCdeValue"]);
				peakCdeCodeIndex = (int)slotData["peakCdeCodeIndex"];
			}

			double activeChannels = isSyncEvmOnly ? Double.NaN : this.GetAvgResult("numActiveChannels", slotResTable);
			double timeOffset = this.GetAvgTimeOffsetResult(slotResTable);
            double pilotPower = isDownlink ? this.GetCpichPower(slotResTable) : Double.NaN;
			double totalPower = isSyncEvmOnly ? this.GetResult("totalPowerFullLengthInDBm", slotResTable, 0) : this.GetAvgResult("totalPowerInThisSlotInDBm", slotResTable);
			double firstPcgIndex = (double.IsNaN(activeChannels) || activeChannels == 0) ? Double.NaN : this.GetFirstPcgIndex(slotResTable);
			double detectedScCode = (double.IsNaN(activeChannels) || activeChannels == 0) ? Double.NaN : this.GetDetectedPScrambleCode(slotResTable);
			double slotFormatDecoded = isUplinkSync ? this.GetDpcchSlotFormatUsed(slotResTable) : Double.NaN;
			double preambleSigIndex = (isDownlink || isUplinkDpcch) ? Double.NaN : this.GetPreambleSignatureDetected(slotResTable);
			double avg64QamCde = Double.NaN;
			double peak64QamCde = Double.NaN;
			double peakRcde = Double.NaN;
			double peakRcdeCodeLevel = Double.NaN;
			double peakRcdeCodeIndex = Double.NaN;
			double peakRcdeCodeIqPart = Double.NaN;
			double peakRcdeSymbolRate = Double.NaN;
			if (isDownlink)
			{
				this.GetAvgAndPeak64QAMRcde(slotResTable, out avg64QamCde, out peak64QamCde);
			}
			else if (this.BopConfiguration == MsrBopConfiguration.WcdmaUplinkCde)
			{
				this.GetPeakRcde(slotResTable, isDownlink, out peakRcde, out peakRcdeCodeLevel, out peakRcdeCodeIndex, out peakRcdeCodeIqPart);
				if (!Double.IsNaN(peakRcde))
				{
					peakRcdeSymbolRate = WcdmaDemodCommon.GetSymbolRate((int)peakRcdeCodeLevel);
				}
				else
				{
					peakRcdeSymbolRate = Double.NaN;
				}
			}
			double peakSlotRmsEvm = this.GetMaxResult("globalRmsEVM", slotResTable);
			double iqGainImbalanceAvg = this.GetAvgResult("globalGainImbalance", slotResTable);
			double iqGainImbalancePeak = this.GetAbsMaxResult("globalGainImbalance", slotResTable);
			double iqQuadErrAvg = this.GetAvgResult("globalQuadratureError", slotResTable);
			double iqQuadErrPeak = this.GetAbsMaxResult("globalQuadratureError", slotResTable);
			// Also Bebop output vectors
			double[] slotRmsEvmVr = (double[])this.CalcEngineOutputData[NameStringsWcdma.SlotRmsEvmVr];
			double[] slotFreqErrVr = (double[])this.CalcEngineOutputData[NameStringsWcdma.SlotFreqErrVr];

			// from Bebop summary info
			output["globalRmsEVM"] = avgEvm;
			output["globalPeakEVM"] = peakEvm;
			output["globalRmsMagnitudeError"] = avgMagError;
			output["globalRmsPhaseError"] = avgPhaseError;
			output["globalIQOffset"] = avgIQOffset;
			output["globalRmsFrequencyError"] = avgFreqErr;
			output["globalRho"] = avgRho;
			output["peakCdeValue"] = peakCdeValue;
			output["peakCdeCodeIndex"] = peakCdeCodeIndex;
			output["numActiveChannels"] = activeChannels;
			output["timeOffset"] = timeOffset;
			output["totalPowerInThisSlotInDBm"] = totalPower;
			output["firstPcgIndex"] = firstPcgIndex;
			output[NameStringsWcdma.PeakSlotRmsEvmSr] = peakSlotRmsEvm;
			// The IQ results are written to CalcEngineOutputData rather than output.
			// AverageResults passes that same table as output, so both end up in one place.
			this.CalcEngineOutputData[NameStringsWcdma.IQGainImbalanceAvgSr] = iqGainImbalanceAvg;
			this.CalcEngineOutputData[NameStringsWcdma.IQGainImbalancePeakSr] = iqGainImbalancePeak;
			this.CalcEngineOutputData[NameStringsWcdma.IQQuadErrorAvgSr] = iqQuadErrAvg;
			this.CalcEngineOutputData[NameStringsWcdma.IQQuadErrorPeakSr] = iqQuadErrPeak;
			output["PilotPowerSr"] = pilotPower;
			output["3gppDownlinkPrimaryScramblingCodeNoDetected"] = detectedScCode;
			output[NameStringsWcdma.Average64QAMRcdeSr] = avg64QamCde;
			output[NameStringsWcdma.Peak64QAMRcdeSr] = peak64QamCde;
			output[NameStringsWcdma.DpcchSlotFormatSr] = slotFormatDecoded;
			output[NameStringsWcdma.PrachPreambleSignatureSr] = preambleSigIndex;
			output[NameStringsWcdma.PeakRCDESr] = peakRcde;
			output[NameStringsWcdma.PeakRCDESymbolRateSr] = peakRcdeSymbolRate;	
			output[NameStringsWcdma.PeakRCDEChannelNumberSr] = peakRcdeCodeIndex;	
			output[NameStringsWcdma.PeakRCDEChannelIQSr] = peakRcdeCodeIqPart;	
			if (!isSyncEvmOnly)
			{
				// Also Bebop output vectors
				this.CalcEngineOutputData[NameStringsWcdma.SlotRmsEvmVr] = (double.IsNaN(activeChannels) || activeChannels == 0) ? this.INVALID_RESULT_TRACE : this.GetTraceResult(slotResTable, slotRmsEvmVr, "globalRmsEVM");
				this.CalcEngineOutputData[NameStringsWcdma.SlotFreqErrVr] = (double.IsNaN(activeChannels) || activeChannels == 0) ? this.INVALID_RESULT_TRACE : this.GetTraceResult(slotResTable, slotFreqErrVr, "globalRmsFrequencyError");
			}
			else
			{
				// If syncEvmOnly, needed for demod EVM.
				this.CalcEngineOutputData[NameStringsWcdma.SlotRmsEvmVr] = this.GetTraceResult(slotResTable, slotRmsEvmVr, "globalRmsEVM");
				this.CalcEngineOutputData[NameStringsWcdma.SlotFreqErrVr] = this.GetTraceResult(slotResTable, slotFreqErrVr, "globalRmsFrequencyError");
			}
		}

		private double GetResult(string key, Hashtable slotResTable, int index)
		{
			Hashtable slotRes = slotResTable[index] as Hashtable;
			return System.Convert.ToDouble(slotRes[key]);
		}
		private double GetAvgResult(string key, Hashtable slotResTable)
		{
			double sum = 0;
			int numOfActive = 0;
			for (int i = 0; i < this.TotalSlots; i++)
			{
				Hashtable slotRes = slotResTable[i] as Hashtable;
				if (IsActiveSlot(slotRes))
				{
					sum += System.Convert.ToDouble(slotRes[key]);
					numOfActive++;
				}
			}
			if (numOfActive != 0)
			{
				return sum / numOfActive;
			}
			return Double.NaN;
		}
		private double GetMaxResult(string key, Hashtable slotResTable)
		{
			// The result starts at double.MinValue. The active count separates "no active slot",
			// which returns NaN, from a genuine maximum.
			double max = double.MinValue;
			int numOfActive = 0;
			for (int i = 0; i < this.TotalSlots; i++)
			{
				Hashtable slotRes = slotResTable[i] as Hashtable;
				if (IsActiveSlot(slotRes))
				{
					max = System.Math.Max(System.Convert.ToDouble(slotRes[key]), max);
					numOfActive++;
				}
			}
			if (numOfActive != 0)
			{
				return max;
			}
			return Double.NaN;
		}
		private double GetAbsMaxResult(string key, Hashtable slotResTable)
		{
			// The result starts at 0, so if every active value is 0 the result is 0. The sign of
			// the winning value is preserved.
			double absMax = 0;
			int numOfActive = 0;
			for (int i = 0; i < this.TotalSlots; i++)
			{
				Hashtable slotRes = slotResTable[i] as Hashtable;
				if (IsActiveSlot(slotRes))
				{
					double val = System.Convert.ToDouble(slotRes[key]);
					if(System.Math.Abs(val) > System.Math.Abs(absMax))
					{
						absMax = val;
					}
					numOfActive++;
				}
			}
			if (numOfActive != 0)
			{
				return absMax;
			}
			return Double.NaN;
		}

		/// <summary>
		/// The trace takes every slot, active or not, so inactive slots still contribute a point. A
		/// missing key reads as 0.
		/// </summary>
		private double[] GetTraceResult(Hashtable slotResTable, double[] traceArray, string key)
		{
			Utilities.AllocateArray<double>(ref traceArray, this.TotalSlots);
			for (int i = 0; i < this.TotalSlots; i++)
			{
				Hashtable slotRes = slotResTable[i] as Hashtable;
				traceArray[i] = System.Convert.ToDouble(slotRes[key]);
			}
			return traceArray;
		}

		/// <summary>
		/// Uses a strict comparison, so the earliest slot wins a tie. Returns -999 when no slot is
		/// active, and callers range-check the result against TotalSlots.
		/// </summary>
		private int GetMaxCdeSlotIndex(Hashtable slotResTable)
		{
			double max = double.MinValue;
			double cde;
			int ret = -999;
			for (int i = 0; i < this.TotalSlots; i++)
			{
				Hashtable slotRes = slotResTable[i] as Hashtable;
				if (IsActiveSlot(slotRes))
				{
					cde = (float)slotRes["peakCdeValue"];
					if (cde > max)
					{
						max = cde;
						ret = i;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// In STTD mode, slot 0 already holds a chip offset written by ExecuteWcdmaRhoSttd, so it
		/// is returned unchanged.
		/// </summary>
		private double GetAvgTimeOffsetResult(Hashtable slotResTable)
		{
			if (this.SttdMode)
			{
				Hashtable slotRes = slotResTable[0] as Hashtable;
				return (double)slotRes["timeOffset"];
			}
			else
			{
				double sum = 0;
				double adjustedTO;
				double timeOffsetInChip;
				int numOfActive = 0;
				for (int i = 0; i < this.TotalSlots; i++)
				{
					Hashtable slotRes = slotResTable[i] as Hashtable;
					if (IsActiveSlot(slotRes))
					{
						adjustedTO = WcdmaDemodCommon.AdjustTimeOffset((double)slotRes["timeOffset"], this.SignalChipRate);
						// The adjusted offset is scaled by 1e-6, the trigger interpolator time and
						// a fixed 5e-5 are subtracted, and the result is converted to chips. For
						// example, 60 with a zero interpolator time at 3.84e6 gives (60e-6 -
						// 50e-6) * 3.84e6 = 38.4.
						timeOffsetInChip = (adjustedTO * 1e-6 - this.TriggerInterpolatorTime - 5e-5) * this.SignalChipRate;
						sum += timeOffsetInChip;
						numOfActive++;
					}
				}
				if (numOfActive != 0)
				{
					return sum / numOfActive;
				}
				return Double.NaN;
			}
		}
		/// <summary>
		/// Reads only the MeasOffset slot, whatever its reportError. The value must be a boxed int.
		/// </summary>
		private int GetFirstPcgIndex(Hashtable slotResTable)
		{
			Hashtable slotRes = slotResTable[this.MeasOffset] as Hashtable;
			return (int)slotRes["firstPcgIndex"];
		}
		/// <summary>
		/// Averages in dB rather than linear power. For example, values of 0.1 and 0.01 give -10
		/// and -20 dB and an average of -15 dB. A non-positive value counts as -120 dB. Slots whose
		/// vector data is not a float array are skipped and not counted.
		/// </summary>
		private double GetCpichPower(Hashtable slotResTable)
		{
			float[] valuePtr;
			int offset = WcdmaDemodCommon.GetLevelOffset(2, CPICH_CODE_LEVEL);
			double sum = 0;
			int numOfActive = 0;
			double cpich;
			for (int i = 0; i < this.TotalSlots; i++)
			{
				Hashtable slotRes = slotResTable[i] as Hashtable;
				if (IsActiveSlot(slotRes))
				{
					Bebop.ManagedVector normalizedCDPV = slotRes["normalizedCDPV"] as Bebop.ManagedVector;
					valuePtr = normalizedCDPV.Data as float[];
					if (valuePtr != null)
					{
						cpich = valuePtr[offset]; // CPICH_CODE_INDEX = 0
						if (cpich > 0)
						{
							sum += 10 * System.Math.Log10(cpich);
						}
						else
						{
							sum += -120;
						}
						numOfActive++;
					}
				}
			}
			if (numOfActive != 0)
			{
				return sum / numOfActive;
			}
			return Double.NaN;
		}
		private double GetDetectedPScrambleCode(Hashtable slotResTable)
		{
			if (this.IsDownlink() && this.ScrambleCodeAuto)
			{
				Hashtable slotRes = slotResTable[this.MeasOffset] as Hashtable;
				// Integer division truncates. For example, a raw 1616 with ScrambleCodeType 0
				// gives 101, and so does a raw 9808 with type 1. Any result outside 0 to 511 is
				// reported as NaN.
				int detectedScCode = ((int)slotRes["3gppDownlinkPrimaryScramblingCodeNoDetected"] - this.ScrambleCodeType * 8192) / 16;
				if (detectedScCode >= 0 && detectedScCode <= 511)
				{
					return detectedScCode;
				}
			}
			return Double.NaN;
		}
		/// <summary>
		/// Both of these single-slot reads use the MeasOffset slot, and the engine must store the
		/// value as a boxed int.
		/// </summary>
		private int GetDpcchSlotFormatUsed(Hashtable slotResTable)
		{
			Hashtable slotRes = slotResTable[this.MeasOffset] as Hashtable;
			return (int)slotRes["syncSlotFormatUsed"];
		}
		private int GetPreambleSignatureDetected(Hashtable slotResTable)
		{
			Hashtable slotRes = slotResTable[this.MeasOffset] as Hashtable;
			return (int)slotRes["detectedPreambleSignature"];
		}

		/// <summary>
		/// Get the relative code domain power for 64-QAM channel
		/// </summary>
		/// <param name="slotResTable">Slot result table</param>
		/// <param name="avg64QamRcde">Average 64QAM channel's Rcde</param>
		/// <param name="peak64QamRcde">Peak 64QAM channel's Rcde</param>
		private void GetAvgAndPeak64QAMRcde(Hashtable slotResTable, out double avg64QamRcde, out double peak64QamRcde)
		{
			float[] valuePtr, channelListPtr, modSchemePtr;
			double sum = 0;
			int numOfActive = 0;
			double param;
			double peak = double.MinValue;
			for (int i = 0; i < this.TotalSlots; i++)
			{
				Hashtable slotRes = slotResTable[i] as Hashtable;
				if (IsActiveSlot(slotRes))
				{
					Bebop.ManagedVector relativeCDEV = slotRes["relativeCDEV"] as Bebop.ManagedVector;
					valuePtr = relativeCDEV.Data as float[];
					Bebop.ManagedVector activeChannelListV = slotRes["activeChannelListV"] as Bebop.ManagedVector;
					channelListPtr = activeChannelListV.Data as float[];
					Bebop.ManagedVector modFormatListV = slotRes["modFormatListV"] as Bebop.ManagedVector;
					modSchemePtr = modFormatListV.Data as float[];
					if (valuePtr != null)
					{
						param = CalcActive64QamAvgRcde(valuePtr, channelListPtr, modSchemePtr);
						sum += param;
						if (peak < param || Double.IsNaN(param))
						{
							peak = param;
						}
						numOfActive++;
					}
				}
			}
			if (numOfActive != 0)
			{
				avg64QamRcde = sum / numOfActive;
				peak64QamRcde = peak;
			}
			else
			{
				avg64QamRcde = Double.NaN;
				peak64QamRcde = Double.NaN;
			}
		}

		/// <summary>
		/// The active channel list holds triples. Channels whose mod scheme entry equals 34 are
		/// averaged in linear power and then converted to dB. For example, 0.01 and 0.001 average
		/// to 0.0055, which is about -22.6 dB. A mean below 1e-60 is floored to -120, and no
		/// matching channel gives NaN.
		/// </summary>
		private double CalcActive64QamAvgRcde(float[] relativeCDEV, float[] activeChannelListV, float[] modSchemeV)
		{
			bool linear = true;
			int nitems = activeChannelListV.Length;
			int num64QamChannels = 0;
			double leveledCode = 0;
			double ret;
			int level, offset, codeIndex;
			double modScheme;
			// ActiveChannelList
			for (int j = 0; j < nitems; j += 3)
			{
				level = (int)activeChannelListV[j];
				offset = (int)activeChannelListV[j + 1];
				codeIndex = (int)activeChannelListV[j + 2];
				modScheme = GetSlotModScheme(modSchemeV, linear, level, offset, codeIndex);
				if (modScheme == 34)
				{
					num64QamChannels++;
					leveledCode += GetSlotRCde(relativeCDEV, linear, level, offset, codeIndex, true);
				}
			}
			if (num64QamChannels > 0)
			{
				double tmpRatio = leveledCode / num64QamChannels;
				if (tmpRatio >= 1e-60)
				{
					ret = 10 * System.Math.Log10(tmpRatio);
				}
				else
				{
					ret = -120;
				}
			}
			else
			{
				ret = Double.NaN;
			}
			return ret;
		}

		/// <summary>
		/// numOfActive counts slots examined, not slots that had channels. If every examined slot
		/// has an empty list, the peak stays at double.MinValue instead of NaN.
		/// </summary>
		private void GetPeakRcde(Hashtable slotResTable, bool isBase, out double peakRCde, out double peakCodeLevel, out double peakCodeIndex, out double peakIqPart)
		{
			float[] valuePtr, channelListPtr, modSchemePtr;
			int numOfActive = 0;
			double peak = double.MinValue;
			double absMax;
			double psLevel = 0;
			double psIndex = 0;
			double psIqPart = 0;
			int peakLevel;
			int peakCodeIND;
			int peakIQ;
			for (int i = 0; i < this.TotalSlots; i++)
			{
				Hashtable slotRes = slotResTable[i] as Hashtable;
				if (IsActiveSlot(slotRes))
				{
					Bebop.ManagedVector relativeCDEV = slotRes["relativeCDEV"] as Bebop.ManagedVector;
					valuePtr = relativeCDEV.Data as float[];
					Bebop.ManagedVector activeChannelListV = slotRes["activeChannelListV"] as Bebop.ManagedVector;
					channelListPtr = activeChannelListV.Data as float[];
					Bebop.ManagedVector modFormatListV = slotRes["modFormatListV"] as Bebop.ManagedVector;
					modSchemePtr = activeChannelListV.Data as float[];
					if (valuePtr != null)
					{
						this.CalcActiveMaxRcde(valuePtr, channelListPtr, isBase, out absMax, out peakLevel, out peakCodeIND, out peakIQ);
						if (peak < absMax)
						{
							peak = absMax;
							psLevel = peakLevel;
							psIndex = peakCodeIND;
							psIqPart = peakIQ;
						}
						numOfActive++;
					}
				}
			}
			if (numOfActive != 0)
			{
				peakRCde = peak;
				peakCodeLevel = psLevel;
				peakCodeIndex = psIndex;
				peakIqPart = psIqPart;
			}
			else
			{
				peakRCde = Double.NaN;
				peakCodeLevel = Double.NaN;
				peakCodeIndex = Double.NaN;
				peakIqPart = Double.NaN;
			}
		}

		/// <summary>
		/// Gets the  allChannelActive Max Rcde in the active slot
		/// </summary>
		/// <param name="relativeCDEV">Relative code domain power vector</param>
		/// <param name="activeChannelList">Active code channel list</param>
		/// <param name="isBase">True for Downlink</param>
		private void CalcActiveMaxRcde(float[] relativeCDEV, float[] activeChannelList, bool isBase, out double peakRCde, out int peakCodeLevel, out int peakCodeIndex, out int peakIqPart)
		{
			int nitems = activeChannelList.Length;
			int nchannels = nitems / 3; // nitems is divisible by 3 since 3 parameters per active channel...
			double max = -999;
			int iCode = 0;
			int iCell = 0;
			int iqPart = 0;
			int axisCode, axisCell;
			double slotRcde;
			for (int i = 0; i < nitems; i += 3)
			{
				axisCode = (int)activeChannelList[i];
				axisCell = (int)activeChannelList[i + 1];
				int activeQ = (int)activeChannelList[i + 2];

				slotRcde = 10 * System.Math.Log10(this.GetSlotRCde(relativeCDEV, isBase, axisCode, axisCell, activeQ, true));

				if (max < slotRcde)
				{
					max = slotRcde;
					iCode = axisCode;
					iCell = axisCell;

					if (isBase)
					{
						// downlink
						iqPart = 0;
					}
					else
					{
						iqPart = (activeQ == 0) ? 1 : -1;
					}
				}
			}

			if (nchannels != 0)
			{
				peakRCde = max;
				peakCodeLevel = iCode;
				peakCodeIndex = iCell;
				peakIqPart = iqPart;
			}
			else
			{
				peakRCde = Double.NaN;
				peakCodeLevel = 0;
				peakCodeIndex = 0;
				peakIqPart = 0;
			}
		}

		/// <summary>
		/// A vector of one element or fewer yields NaN instead of an index lookup.
		/// </summary>
		private double GetSlotRCde(float[] relativeCDEV, bool isBase, int level, int index, int iqPart, bool isLinear)
		{
			int baseLevel = this.MinSpreadingCodeLevel(isBase);
			int offset = GetLevelOffset(isBase, level);
			double ret = Double.NaN;
			if (relativeCDEV.Length > 1)
			{
				ret = GetValueFromOvsfVector(isBase, relativeCDEV, offset, index, iqPart, isLinear);
			}
			
			return ret;
		}
		private double GetValueFromOvsfVector(bool isBase, float[] ovsfVector, int levelOffset, int index, int iqPart)
		{
			return GetValueFromOvsfVector(isBase, ovsfVector, levelOffset, index, iqPart, false);
		}
		private double GetValueFromOvsfVector(bool isBase, float[] ovsfVector, int levelOffset, int index, int iqPart, bool isLinear)
		{
			double value;
			if (isBase)
			{
				value = ovsfVector[levelOffset + index];
			}
			else
			{
				value = ovsfVector[(levelOffset * 2) + (index * 2) + iqPart];
			}
			if (isLinear)
			{
				return value;
			}
			if (value >= 1e-120)
			{
				value = 10 * System.Math.Log10(value);
			}
			else
			{
				value = -120;
			}
			return value;
		}
		/// <summary>
		/// Uses the same indexing as the OVSF power vector, but returns the raw entry with no dB
		/// conversion.
		/// </summary>
		private double GetSlotModScheme(float[] modSchemeV, bool isBase, int level, int index, int iqPart)
		{
			int offset = GetLevelOffset(isBase, level);
			double ret = Double.NaN;
			if (modSchemeV.Length > 1)
			{
				ret = GetValueFromModSchemeVector(isBase, modSchemeV, offset, index, iqPart);
			}

			return ret;
		}
		/// <summary>
		/// Levels are stored one after another, with level i holding 2^i codes, so the offset is
		/// the sum of 2^i from the base level up to level-1. For example, base 2 and level 4 give
		/// 4+8 = 12. A level at or below the base gives 0.
		/// </summary>
		private int GetLevelOffset(bool isBase, int level)
		{
			int baseLevel = this.MinSpreadingCodeLevel(isBase);
			int offset = 0;
			int sum = 0;
			if (level != baseLevel)
			{
				for (int i = baseLevel; i < level; i++)
				{
					sum = (int)System.Math.Pow(2.0, i);
					offset += sum;
				}
			}
			return offset;
		}
		private double GetValueFromModSchemeVector(bool isBase, float[] ovsfVector, int levelOffset, int index, int iqPart)
		{
			double value;
			if (isBase)
			{
				value = ovsfVector[levelOffset + index];
			}
			else
			{
				value = ovsfVector[(levelOffset * 2) + (index * 2) + iqPart];
			}
			return value;
		}

		/// <summary>
		/// The entry must exist in ParameterData as a boxed bool, or the unbox fails.
		/// </summary>
		private bool IsHspaEnable()
		{
			bool isHspa = (bool)this.BebopHandler.ParameterData["enableHSDPAFeatures"];
			return isHspa;
		}

		private bool IsHspaPlusEnable()
		{
			bool isHspaPlus = (bool)this.BebopHandler.ParameterData["enableEHSPAFeatures"];
			return isHspaPlus;
		}

		/// <summary>
		/// Downlink is never DPCCH-synced. Uplink counts as DPCCH sync for syncModeSelection 0 or
		/// 5.
		/// </summary>
		private bool IsDpcchSync()
		{
			bool isDpcchSync;
			if ( IsDownlink() )
			{
				isDpcchSync = false;
			}
			else
			{
				int syncMode = (int)this.BebopHandler.ParameterData["syncModeSelection"];
				if (syncMode == 0 || syncMode == 5)
				{
					isDpcchSync = true;
				}
				else
				{
					isDpcchSync = false;
				}
			}
			return isDpcchSync;
		}

		/// <summary>
		/// Uplink counts as PRACH sync for syncModeSelection 1 or 2. Every other mode, and every
		/// downlink case, gives false.
		/// </summary>
		private bool IsPrachSync()
		{
			bool isPrachSync;
			if ( IsDownlink() )
			{
				isPrachSync = false;
			}
			else
			{
				int syncMode = (int)this.BebopHandler.ParameterData["syncModeSelection"];
				if (syncMode == 2 || syncMode == 1)
				{
					isPrachSync = true;
				}
				else
				{
					isPrachSync = false;
				}
			}
			return isPrachSync;
		}

		/// <summary>
		/// Downlink always starts at level 2. Uplink starts at level 1 when HSDPA features are
		/// enabled. The HSDPA flag is read even for downlink, so the parameter must be present in
		/// every configuration.
		/// </summary>
		private int MinSpreadingCodeLevel(bool isBase)
		{
			bool isHspa = IsHspaEnable();
			int ret;
			if (isBase)
			{
				ret = 2;
			}
			else
			{
				if (isHspa)
				{
					ret = 1;
				}
				else
				{
					ret = 2;
				}
			}
			return ret;
		}

		/// <summary>
		/// A slot counts only if its table exists and carries a reportError that is not 11. Slots
		/// that were never run, or that lack the key, are ignored by every average.
		/// </summary>
		private bool IsActiveSlot(Hashtable slotRes)
		{
			bool isActive = false;
			if (slotRes != null &&
				slotRes.Contains("reportError") &&
				(int)slotRes["reportError"] != 11)
			{
				isActive = true;
			}
			return isActive;
		}

		/// <summary>
		/// The input samples must be loaded before either execution path runs, because both call
		/// the engine's go step.
		/// </summary>
		protected override void ExecuteBebop()
		{
			this.SetInputData();

			if (this.SttdMode)
			{
				this.ExecuteWcdmaRhoSttd();
			}
			else
			{
				this.ExecuteWcdmaRho(this.TotalSlots);
			}
		}

		/// <summary>
		/// Set ContinuousWaveform
		/// </summary>
		private bool SetInputData()
		{
			ManagedVector v = new ManagedVector();
			v.Data = BebopHandler.InputData;
			v.Type = "Complex";
			v.Length = BebopHandler.InputData.Length;
			return BebopHandler.InnerBebopInterface.setInputData("variableSampledV", v);
		}

		/// <summary>
		/// Only slot 0 synchronizes, and later slots skip synchronization so they reuse its timing.
		/// Each iteration sets the inputs, initializes, runs, records reportError into that slot's
		/// table and then appends the engine outputs into the same table. An abort returns
		/// immediately, leaving later slot tables as they were.
		/// </summary>
		public void ExecuteWcdmaRho(int totalSlots)
		{
			Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper innerBebopInterface = BebopHandler.InnerBebopInterface;
			bool result = true;

			for (int evmSlotIndex = 0; evmSlotIndex < totalSlots; evmSlotIndex++)
			{
				// requirement for synch slot
				if (evmSlotIndex == 0)
				{
					result &= innerBebopInterface.setInputData("skipSynchronization", false);
				}
				else
				{
					result &= innerBebopInterface.setInputData("skipSynchronization", true);
				}

				result &= innerBebopInterface.setInputData("evmSlotIndex", evmSlotIndex);
				if (_aborted)
					return;

				result &= innerBebopInterface.initFPU();

				innerBebopInterface.go();
				if (_aborted)
					return;

				Hashtable outputData = BebopHandler.OutputData[evmSlotIndex] as Hashtable;
				outputData["reportError"] = innerBebopInterface.reportError();

				result &= innerBebopInterface.getOutputData(outputData, false);
			}
		}

		/// <summary>
		/// Runs three passes on slot 0. The first, in sync mode 4, times the level 9 index 1 pilot.
		/// The second, in mode 0, times the level 9 index 0 or level 8 index 0 pilot. The third
		/// runs only if those offsets differ by at most half a chip, and then measures both pilots
		/// with the multi-channel estimator. The chip offset is written into slot 0's timeOffset.
		/// </summary>
		public void ExecuteWcdmaRhoSttd()
		{
			Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper innerBebopInterface = BebopHandler.InnerBebopInterface;

			// First, scout 1st Slot to determine time offset of the second antenna's CPICH
			int orgSyncModeSelection = 4;

			innerBebopInterface.setParameterData("syncModeSelection", orgSyncModeSelection);
			innerBebopInterface.init();
			if (_aborted)
				return;

			innerBebopInterface.setInputData("skipSynchronization", false);
			innerBebopInterface.setInputData("evmSlotIndex", 0);
			innerBebopInterface.go();

			if (_aborted)
				return;

			ManagedVector allChannelActivelistTypeVector = new ManagedVector();
			ManagedVector allChannelActiveListTauVector = new ManagedVector();

			float[] allChannelActiveList = BebopInterfaceUtil.GetOutputDataInArray(innerBebopInterface, "activeChannelListV", ref allChannelActivelistTypeVector);

			int nAllActiveChannelsonW = BebopInterfaceUtil.GetOutputDataInInt(innerBebopInterface, "numActiveChannels");
			bool IsSyncCode9PairActive = this.IsChannelActive(allChannelActiveList, nAllActiveChannelsonW, CPICH2_CODE_LEVEL, CPICH2_CODE_INDEX, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART);

			double offsetCode9PairInterval;

            if (IsSyncCode9PairActive)
            {
                // An inactive pilot leaves this offset at 0, but offsetCalc is then never computed
                // from it.
                offsetCode9PairInterval = BebopInterfaceUtil.GetOutputDataInDouble(innerBebopInterface, "timeOffset");
            }
            else
            {
                offsetCode9PairInterval = 0;
            }

            // Second, determine time offset of the first antenna's CPICH
			int measModeMulti = 0;

			innerBebopInterface.setParameterData("syncModeSelection", measModeMulti);
			innerBebopInterface.init();
			// This runs slot 0 through the normal path with synchronization, filling
			// OutputData[0], whose outputs are read back below.
			this.ExecuteWcdmaRho(1);

			allChannelActiveList = BebopInterfaceUtil.GetOutputDataInArray(innerBebopInterface, "activeChannelListV", ref allChannelActivelistTypeVector);

			nAllActiveChannelsonW = BebopInterfaceUtil.GetOutputDataInInt(innerBebopInterface, "numActiveChannels");
			bool isCpichAntenna1Active = this.IsChannelActive(allChannelActiveList, nAllActiveChannelsonW, CPICH1_CODE_LEVEL, CPICH1_CODE_INDEX, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART);
			bool isCpichActive = this.IsChannelActive(allChannelActiveList, nAllActiveChannelsonW, CPICH_CODE_LEVEL, CPICH_CODE_INDEX, WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART);

			double offsetTransmitAntInverval = 0;

            if (isCpichAntenna1Active || isCpichActive)
            {
                offsetTransmitAntInverval = BebopInterfaceUtil.GetOutputDataInDouble(innerBebopInterface, "timeOffset");
            }

            // At last, calculate time diff of the first 2 signs of 9 pair. 
            bool isReadyToCalc = false;

			double offsetCalc = INVALID_TIMEOFFSET_VALUE;

			if (IsSyncCode9PairActive && (isCpichAntenna1Active || isCpichActive))
			{
				offsetCalc = offsetCode9PairInterval - offsetTransmitAntInverval;
				isReadyToCalc = true;
			}

		    // For example, a difference of 0.1 at a chip rate of 3.84e6 gives 0.384 chips, which
		    // is inside the ±0.5 window, so the third pass runs.
		    double actualOffsetInChips = offsetCalc * this.SignalChipRate * 1e-6;

			if (isReadyToCalc && actualOffsetInChips <= 0.5 && actualOffsetInChips >= -0.5)
			{
				int measModeMultiCpichNew = 0;
				float[] tmpChList;

				// Both estimator flags are set on the engine, and the following init applies them
				// before the pass.
				innerBebopInterface.setParameterData("syncModeSelection", measModeMultiCpichNew);
				innerBebopInterface.setParameterData("useMultiChannelEstimator", true);
				innerBebopInterface.setParameterData("enableMultiChannelTimingCompensation", true);

				innerBebopInterface.init();
				this.ExecuteWcdmaRho(1);

				allChannelActiveList = BebopInterfaceUtil.GetOutputDataInArray(innerBebopInterface, "activeChannelListV", ref allChannelActivelistTypeVector);

				tmpChList = BebopInterfaceUtil.GetOutputDataInArray(innerBebopInterface, "activeChannelTauV", ref allChannelActiveListTauVector);

				nAllActiveChannelsonW = BebopInterfaceUtil.GetOutputDataInInt(innerBebopInterface, "numActiveChannels");

				bool isAntenna1Found = false;
				bool isAntenna2Found = false;

				float ant1Tau = 0;
				float ant2Tau = 0;

				// activeChannelTauV holds one value per channel, while the channel list holds
				// three entries per channel, hence the different indexing.
				for (int index = 0; index < nAllActiveChannelsonW; index++)
				{
					if ((int)allChannelActiveList[3 * index] == CPICH1_CODE_LEVEL && (int)allChannelActiveList[3 * index + 1] == CPICH1_CODE_INDEX)
					{
						ant1Tau = tmpChList[index];
						isAntenna1Found = true;
					}
					if ((int)allChannelActiveList[3 * index] == CPICH2_CODE_LEVEL && (int)allChannelActiveList[3 * index + 1] == CPICH2_CODE_INDEX)
					{
						ant2Tau = tmpChList[index];
						isAntenna2Found = true;
					}
					if (isAntenna1Found && isAntenna2Found) break;
				}

				if (isAntenna1Found && isAntenna2Found)
				{
					// The tau difference replaces the coarse offset. If either pilot is missing,
					// the negative of INVALID_TIMEOFFSET_VALUE is stored instead.
					actualOffsetInChips = ant2Tau - ant1Tau;
				}
				else 
				{
					actualOffsetInChips = -INVALID_TIMEOFFSET_VALUE;
				}

			}

			// This overwrites the timeOffset that the second or third pass's getOutputData put
			// into slot 0, so GetAvgTimeOffsetResult reads the STTD chip offset.
			Hashtable outputData = BebopHandler.OutputData[0] as Hashtable;

            outputData["timeOffset"] = actualOffsetInChips;

		}

		/// <summary>
		/// Check whether a specific channel is present in the active channels
		/// </summary>
		/// <param name="activeChannelList">Active channel list</param>
		/// <param name="numOfActiveChannels">number of active channels</param>
		/// <param name="codeLevel">code level</param>
		/// <param name="codeIndex">code index</param>
		/// <param name="iqPart">iq part</param>
		/// <returns>To denote whether the channel is active or not</returns>
		private bool IsChannelActive(float[] activeChannelList, int numOfActiveChannels, int codeLevel, int codeIndex, WcdmaDemodCommon.DemodIQPartType iqPart)
		{
			// Each channel has three list entries. The float entries are compared with the int
			// level, the int index and the enum's integer value, and the first match returns true.
			// numOfActiveChannels must not exceed the list length divided by 3.
			if (numOfActiveChannels <= 0)
			{
				return false;
			}

			for (int i = 0; i < numOfActiveChannels; i++)
			{
				if (activeChannelList[3 * i] == codeLevel && activeChannelList[3 * i + 1] == codeIndex && activeChannelList[3 * i + 2] == (int)iqPart)
				{
					return true;
				}
			}

			return false;
		}

		#endregion
		/// <summary>
		/// Return a copy of this
		/// </summary>
		/// <returns>copy</returns>
		public override object Clone()
		{
			// Delegates to the copy constructor, so the clone shares no trace array with this
			// engine.
			return new BebopCalcEngineWcdma(this);
		}

		/// <summary>
		/// Name string for Bebop names
		/// </summary>
		public class NameStringsWcdma
		{
			#region WCDMA specific
			/// <summary>
			/// These are keys into CalcEngineOutputData for the WCDMA-only results. The shared
			/// results use literal key strings instead.
			/// </summary>
			public const string DpcchSlotFormatSr = "DpcchSlotFormat";
			public const string PrachPreambleSignatureSr = "PrachPreambleSignatureSr";
			public const string Average64QAMRcdeSr = "Average64QAMRcde";
			public const string Peak64QAMRcdeSr = "Peak64QAMRcde";
			public const string PeakSlotRmsEvmSr = "PeakSlotRmsEvm";
			public const string PeakRCDESr = "PeakRCDE";
			public const string PeakRCDESymbolRateSr = "PeakRCDESymbolRate";
			public const string PeakRCDEChannelNumberSr = "PeakRCDEChannelNumber";
			public const string PeakRCDEChannelIQSr = "PeakRCDEChannelIQ";
            public const string IQGainImbalanceAvgSr = "AverageIQGainImbalance";
            public const string IQGainImbalancePeakSr = "PeakIQGainImbalance";
            public const string IQQuadErrorAvgSr = "AverageIQQuadError";
            public const string IQQuadErrorPeakSr = "PeakIQQuadError";
			public const string SlotRmsEvmVr = "SlotRmsEvmVr";
			public const string SlotFreqErrVr = "SlotFreqErrVr";
			#endregion
		}
	}
}
