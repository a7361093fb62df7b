/*
 * Runs one analysis pass through the Bebop engine for LTE FDD and TDD measurements and publishes
 * its results into the named entries of m_Variables. ExecuteTask sets up the interface on a
 * restart or when init is needed, unless HardbopEnable is set. It then loads input, runs go(),
 * reads the error code and output data, and copies scalars, vectors, BER bits and in-band emission
 * and flatness verdicts into variables before calling OnCompleted. PrepareResources and
 * ReleaseResources bracket the interface's lifetime. AbortTask sets m_aborted, which makes
 * ExecuteTask return after reading the error, before any outputs are copied and before
 * m_isRestarted is cleared.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Bebop;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// This class encapsulates all operations performed with Bebop
	/// to make LTE measurement in FDD and TDD
	/// </summary>
	public partial class BebopLteHandler : BebopHandlerBase, IDisposable
	{
		#region Bebop
		/// <summary>
		/// Main method to execute analysis with bebop
		/// </summary>
		private void ExecuteTask()
		{
			SpeedMarker.Mark("ClteBebopHandler.ExecuteTask.Start");
			// First time - just create bebop instance and update snapshot
			if (m_isRestarted || IsInitNeeded())
			{
				// With HardbopEnable set, this setup is skipped even on a restart; otherwise
				// interface, inputs, outputs and snapshot are set up in that order before any data
				// is loaded.
				if (!HardbopEnable)
				{
					InitBebopInterfaceSub();
					ApplyBebopInputs();
					ApplyBebopOutputs();
					UpdateSnapshot();
				}
			}
			// Input data is loaded on every pass, after any setup and before the FPU is
			// initialised and the engine runs.
			SetInputData();
			BebopInterface.initFPU();
			SpeedMarker.Mark("CEVM.MAC.Bebop.Start");
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Bebop Start", "BebopLteFddHandler");
			BebopInterface.go();
			SpeedMarker.Mark("CEVM.MAC.Bebop.End");
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Bebop End", "BebopLteFddHandler");
			// The error is read before the abort check, so an aborted pass still records m_error
			// but leaves every output variable, OnCompleted and m_isRestarted untouched.
			m_error = BebopInterface.reportError();
			if (m_aborted)
			{
				return;
			}
			// getOutputData fills m_outputData, and the lines below copy each scalar output into
			// the variable of the same name.
			m_noError = BebopInterface.getOutputData(m_outputData, false);
			m_Variables["fofdmMeasIntOut"].Value = m_outputData["fofdmMeasIntOut"];
			m_Variables["fofdmFreqErr"].Value = m_outputData["fofdmFreqErr"];
			m_Variables["fofdmIQOffset"].Value = m_outputData["fofdmIQOffset"];
			m_Variables["fofdmIOffset"].Value = m_outputData["fofdmIOffset"];
			m_Variables["fofdmQOffset"].Value = m_outputData["fofdmQOffset"];
			m_Variables["fofdmSyncCorr"].Value = m_outputData["fofdmSyncCorr"];
			m_Variables["fofdmCPE"].Value = m_outputData["fofdmCPE"];
			m_Variables["fofdmSymClkErr"].Value = m_outputData["fofdmSymClkErr"];
			m_Variables["fofdmIQGainImb"].Value = m_outputData["fofdmIQGainImb"];
			m_Variables["fofdmIQQuadErr"].Value = m_outputData["fofdmIQQuadErr"];
			m_Variables["fofdmIQTimingSkew"].Value = m_outputData["fofdmIQTimingSkew"];
			m_Variables["fofdmEVM"].Value = m_outputData["fofdmEVM"];
			m_Variables["fofdmEVMPk"].Value = m_outputData["fofdmEVMPk"];
			m_Variables["fofdmEVMPkIdx"].Value = m_outputData["fofdmEVMPkIdx"];
			m_Variables["fofdmEVMSubcarPkIdx"].Value = m_outputData["fofdmEVMSubcarPkIdx"];
			m_Variables["fofdmDataEVM"].Value = m_outputData["fofdmDataEVM"];
			m_Variables["fofdmPilotEVM"].Value = m_outputData["fofdmPilotEVM"];
			m_Variables["lte3gppPxschQpskEVM"].Value = m_outputData["lte3gppPxschQpskEVM"];
			m_Variables["lte3gppPxschQam16EVM"].Value = m_outputData["lte3gppPxschQam16EVM"];
			m_Variables["lte3gppPxschQam64EVM"].Value = m_outputData["lte3gppPxschQam64EVM"];
			m_Variables["lte3gppPxschQam256EVM"].Value = m_outputData["lte3gppPxschQam256EVM"];
			m_Variables["lteDetCpLengthMode"].Value = m_outputData["lteDetCpLengthMode"];
			m_Variables["lteReportedEvmSymTimeAdj"].Value = m_outputData["lteReportedEvmSymTimeAdj"];
			m_Variables["lteAnalysisStartSlotIdx"].Value = m_outputData["lteAnalysisStartSlotIdx"];
			m_Variables["lteDetCellIdSector"].Value = m_outputData["lteDetCellIdSector"];
			m_Variables["lteDetCellIdGroup"].Value = m_outputData["lteDetCellIdGroup"];
			m_Variables["lteDetCellId"].Value = m_outputData["lteDetCellId"];
			m_Variables["lteDetResLenInSlots"].Value = m_outputData["lteDetResLenInSlots"];
			m_Variables["lteRSTP"].Value = m_outputData["lteRSTP"];
			m_Variables["lteOSTP"].Value = m_outputData["lteOSTP"];
			m_Variables["lteRSRP"].Value = m_outputData["lteRSRP"];
			m_Variables["lteRSRQ"].Value = m_outputData["lteRSRQ"];
			m_Variables["lteRSSI"].Value = m_outputData["lteRSSI"];
			m_Variables["ltePowerInTimeDomain"].Value = m_outputData["ltePowerInTimeDomain"];
			m_Variables["fofdmPreDemodStart"].Value = m_outputData["fofdmPreDemodStart"];

			// A missing sync is only forced when the engine reported no error and the correlation
			// is below SYNC_CORR_MIN. With the check off, a no-PSS error is cleared to NoError,
			// and any other error code is left as it is.
			if (m_CheckSyncNotFound && (FofdmSyncCorr < SYNC_CORR_MIN) && m_error == (int)LteResultCodes.NoError)
			{
				m_error = (int)LteResultCodes.AlgovitNoPssFound; // Force algovit no pss error..
			}
			else if (!m_CheckSyncNotFound && m_error == (int)LteResultCodes.AlgovitNoPssFound)
			{
				m_error = (int)LteResultCodes.NoError;
			}

			if (IsFofdmMeasVEnable)
			{
				var fofdmMeasVMWKManVector = m_outputData["fofdmMeasV"] as ManagedVector;
				System.Array measV;
				// fofdmMeasV is the source for link direction 1 or for any measurement other than
				// HWACC; only HWACC on another direction uses the layer-0 IDFT vector.
				if (LteLinkDirection == 1 || m_currentMeas != LteMeasType.HWACC)
				{
					measV = fofdmMeasVMWKManVector.Data as System.Array;
				}
				else
				{
					var lteMeasIdftLayer0VMWKManVector = m_outputData["lteMeasIdftLayer0V"] as ManagedVector;
					measV = lteMeasIdftLayer0VMWKManVector.Data as System.Array;
				}
				// An array of zero or one element counts as no data and leaves a two-zero
				// placeholder. Otherwise the copy stops at FOFDMMEASV_LENGTH, so a 10-element
				// array is copied whole when that limit is larger.
				if (measV != null && measV.Length > 1)
				{
					int length = Math.Min(measV.Length, FOFDMMEASV_LENGTH);
					m_FofdmMeasV.CopyFrom(measV, 0, 0, length, true);
				}
				else
				{
					m_FofdmMeasV.Resize(2);
					m_FofdmMeasV[0] = 0;
					m_FofdmMeasV[1] = 0;
				}
			}
			var lteEqFreqPerSlotV2D = m_outputData["lteEqFreqPerSlotV2D"] as Bebop.Managed2DVector;
			if(lteEqFreqPerSlotV2D != null)
			{
				System.Array eqFreqPerSlotV2D = lteEqFreqPerSlotV2D.Data as System.Array;
				// Only COMPLEX data is copied, starting at DataStartIndex with Length * 2 values.
				// Any other type, a short array or a missing output all leave the same two-zero
				// placeholder.
				if (eqFreqPerSlotV2D != null && eqFreqPerSlotV2D.Length > 1 && lteEqFreqPerSlotV2D.Type.ToUpper() == "COMPLEX")
				{
					m_LteEqFreqPerSlotV2D.CopyFrom(eqFreqPerSlotV2D, 0, lteEqFreqPerSlotV2D.DataStartIndex, lteEqFreqPerSlotV2D.Length * 2, true);
				}
				else
				{
					m_LteEqFreqPerSlotV2D.Resize(2);
					m_LteEqFreqPerSlotV2D[0] = 0;
					m_LteEqFreqPerSlotV2D[1] = 0;
				}				
			}
			else
			{
				m_LteEqFreqPerSlotV2D.Resize(2);
				m_LteEqFreqPerSlotV2D[0] = 0;
				m_LteEqFreqPerSlotV2D[1] = 0;
			}			

			if (m_currentMeas == LteMeasType.BER)
			{
				// Next start index, soft symbols and decoded bits are read only for BER
				// measurements.
				m_Variables["lteNextAnalysisStartIndex"].Value = m_outputData["lteNextAnalysisStartIndex"];

				System.Array decodedSymSoftV = (m_outputData["lteDecodedSymSoftCW0V"] as ManagedVector).Data as System.Array;
				if (decodedSymSoftV != null && decodedSymSoftV.Length > 1)
				{
					// Soft symbols are truncated to DEMODBITS_LENGTH; one element or fewer yields
					// the two-zero placeholder.
					int length = Math.Min(decodedSymSoftV.Length, DEMODBITS_LENGTH);
					m_LteDecodedSymSoftCW0V.CopyFrom(decodedSymSoftV, 0, 0, length, true);
				}
				else
				{
					m_LteDecodedSymSoftCW0V.Resize(2);
					m_LteDecodedSymSoftCW0V[0] = 0;
					m_LteDecodedSymSoftCW0V[1] = 0;
				}

				ManagedBitVector demodCW0BV = m_outputData["lteDecodedSymCW0BV"] as ManagedBitVector;
				if (demodCW0BV != null)
				{
					bool[] arr = demodCW0BV.Data as bool[];
					if (m_isTDD)
					{
						float[] chanType = (m_outputData["lteDecodedChanTypeCW0V"] as ManagedVector).Data as float[];
						int bitsPerSym = demodCW0BV.CodeWordLength;
						// In TDD the bit array must hold exactly bitsPerSym bits per channel-type
						// entry. If it does not, nothing is copied and the variable keeps its
						// previous value.
						if (chanType != null && chanType.Length > 1 && arr != null && arr.Length == (chanType.Length * bitsPerSym))
						{
							// the number of data and pilot channel bits outputed by Bebop
							int length = (chanType.Where(value => value >= 100.0f).Count()) * bitsPerSym;
							// Output length counts only entries with a channel type of at least
							// 100, times bitsPerSym, capped at DEMODBITS_LENGTH.
							length = Math.Min(length, DEMODBITS_LENGTH);
							// The buffer is reallocated only when the length changes, so the same
							// array object is republished across passes.
							if (m_LteDecodedSymCW0BV == null || m_LteDecodedSymCW0BV.Length != length)
							{
								m_LteDecodedSymCW0BV = new bool[length];
							}
							int chanTypeArrIdx = 0;
							int arrInIdx = 0;
							// Every entry consumes bitsPerSym input bits, but only kept entries
							// are copied. Example: chanType {100, 5, 120} with bitsPerSym 2 gives
							// length 4. Bits 0–1 go to 0–1, bits 2–3 are skipped, and bits 4–5 go
							// to 2–3. Math.Min clips the last copy when the cap cuts a symbol
							// short.
							for (int arrOutIdx = 0; (chanTypeArrIdx < chanType.Length) && (arrOutIdx < length); chanTypeArrIdx++)
							{
								if (chanType[chanTypeArrIdx] >= 100.0f)
								{
									Array.Copy(arr, arrInIdx, m_LteDecodedSymCW0BV, arrOutIdx, Math.Min(bitsPerSym, length - arrOutIdx));
									arrInIdx += bitsPerSym;
									arrOutIdx += bitsPerSym;
								}
								else
								{
									arrInIdx += bitsPerSym;
								}
							}
							m_Variables["lteDecodedSymCW0BV"].Value = m_LteDecodedSymCW0BV;
						}
					}
					else
					{
						// FDD copies the leading bits straight across, up to DEMODBITS_LENGTH,
						// with no channel-type filtering.
						int length = Math.Min(arr.Length, DEMODBITS_LENGTH);
						if (m_LteDecodedSymCW0BV == null || m_LteDecodedSymCW0BV.Length != length)
						{
							m_LteDecodedSymCW0BV = new bool[length];
						}
						Array.Copy(arr, m_LteDecodedSymCW0BV, length);
						m_Variables["lteDecodedSymCW0BV"].Value = m_LteDecodedSymCW0BV;
					}
				}
			}

			// InbandEmissions and SpectrumFlatness are evaluated at the same time for initialization purpose even if InbandEmissions' EVM window doesn't include guardband and flatness is not applicable for PRACH
			int InBandEmissionPassFail = -999;
			// The -999 and NaN values stay in place whenever the direction is not 2 or a required
			// output is absent, so readers must treat them as not evaluated.
			double InBandEmissionMargin = double.NaN;
			int InBandEmissionSlot = -999;
			int InBandEmissionRB = -999;
			int SpectralFlatnessPassFail = -999;
			double SpectralFlatnessMargin = double.NaN;
			int SpectralFlatnessSlot = -999;
			int SpectralFlatnessSC = -999;
			if (LteLinkDirection == 2)
			{
				var pwrPerRB = m_outputData["ltePwrPerRBLayer0V"] as ManagedVector;
				var inBandEmissionLimit = m_outputData["lteInbandEmissionsTestLimitPerRBLayer0V"] as ManagedVector;
				var chanTypePerRB = m_outputData["lteChanTypePerRBLayer0V"] as ManagedVector;
				if (pwrPerRB != null && inBandEmissionLimit != null && chanTypePerRB != null)
				{
					// A true return from the calculation maps to Pass, false to Fail; margin, slot
					// and RB come back through the out parameters.
					InBandEmissionPassFail = CalcInBandEmissionsResult(pwrPerRB, inBandEmissionLimit, chanTypePerRB, LteTransmissionBW, LtePRACHActive, m_isTDD, LteMeasOffsetInSlots, LteAnalysisStartSlotIdx, out InBandEmissionMargin, out InBandEmissionSlot, out InBandEmissionRB) ? (int)LteScpiEnums.BebopLteLimitFailPass.Pass : (int)LteScpiEnums.BebopLteLimitFailPass.Fail;
				}
				if (!LtePRACHActive) // If LtePRACHActive = true, None of the additional requirements are defined [3GPP TS36.104 Section 6.5.2.3]
				{
					var testlimitV = m_outputData["lteSpectrumFlatnessTestLimitV"] as ManagedVector;
					if (lteEqFreqPerSlotV2D != null && testlimitV != null)
					{
						// Flatness reuses the 2D equalizer vector read above and is evaluated only
						// without PRACH.
						SpectralFlatnessPassFail = CalcSpectrumFlatnessResult(lteEqFreqPerSlotV2D, testlimitV, LteTransmissionBW, LteMeasOffsetInSlots, LteAnalysisStartSlotIdx, out SpectralFlatnessMargin, out SpectralFlatnessSlot, out SpectralFlatnessSC) ? (int)LteScpiEnums.BebopLteLimitFailPass.Pass : (int)LteScpiEnums.BebopLteLimitFailPass.Fail;
					}
				}
			}
			// All eight results are published on every completed pass, evaluated or not, so stale
			// values from a previous pass are overwritten.
			m_Variables["InBandEmissionPassFail"].Value = InBandEmissionPassFail;
			m_Variables["InBandEmissionMargin"].Value = InBandEmissionMargin;
			m_Variables["InBandEmissionSlot"].Value = InBandEmissionSlot;
			m_Variables["InBandEmissionRB"].Value = InBandEmissionRB;
			m_Variables["SpectralFlatnessPassFail"].Value = SpectralFlatnessPassFail;
			m_Variables["SpectralFlatnessMargin"].Value = SpectralFlatnessMargin;
			m_Variables["SpectralFlatnessSlot"].Value = SpectralFlatnessSlot;
			m_Variables["SpectralFlatnessSC"].Value = SpectralFlatnessSC;

			// OnCompleted runs only after every variable is written; the restart flag is cleared
			// afterwards, so setup runs again next pass if this one aborted.
			OnCompleted();
			m_isRestarted = false;
		}
		#endregion

		#region Protected methods
		public override void PrepareResources()
		{
			// Interface creation happens here, separately from the per-pass setup in ExecuteTask.
			InitBebopInterface();
		}

		public override void ReleaseResources()
		{
			ClearBebopInterface();

			// Results are reset after the interface is cleared, so no engine output survives the
			// release.
			ResetBebopTracesAndScalarResults();

			// Flush out any traces towards Mwk.
			float[] tmp = new float[1];
			// The replacement input is a single zero-valued element.
			m_Variables["InputData"].Value = tmp;
		}

		protected override void AbortTask()
		{
			// The flag is set before abortMeas so that, once go() returns, ExecuteTask sees it and
			// skips output handling. The interface call is skipped when none exists.
			m_aborted = true;
			if (this.BebopInterface != null)
			{
				BebopInterface.abortMeas();
			}
		}
		#endregion
	}
}
