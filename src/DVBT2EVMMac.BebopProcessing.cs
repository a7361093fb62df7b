/*
 * Connects this measurement's variable table to the Bebop DSP engine, feeds it acquired IQ
 * samples, and handles the engine's completion. ConstructRelations couples named settings, status
 * values, traces and scalar results between m_Variables and m_Bebop.Variables.
 * ExecutePostAcqProcess (from the IQ acquisition handler) and RunBebopEngineForCaptureBuffer (from
 * CaptureBuffer) both copy samples into the shared m_iqRawDataVr. Both then hand that vector to
 * m_Bebop and call ProcessData unless m_Aborted is set. OnBebopDone either decodes signalling
 * parameters from P1/P2 or truncates the measured and reference vectors, and raises the Completed
 * event in both cases. PrepareResources and ReleaseResources reset the shared buffers and results
 * between runs.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Agilent.SA.Utils;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC
{
	public partial class DVBT2EVMMac : MacIQMeasBase
   	{
#region construction
		// Prefer to put this in DefVars.cs but will our users know this gets called?
		private void ConstructRelations()
		{
			//member variables to/from bebop
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.T2Mode);
			// Each call couples one name from DVBT2EvmBebopHandler.NameStrings. In this first
			// block m_Variables is the first argument and m_Bebop.Variables the second; the result
			// blocks further down swap that order. Adding a new engine setting means adding a name
			// here with the same argument order.
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.SystemBandwidth);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.SamplingFrequency);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.MirrorFreq);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.SymTimeAdj);
            Utilities.CoupleVariables(m_Variables,  m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.GuardInterval);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.FFTSize);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.L1PostSize);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.L1PostInfoSize);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PilotPattern);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.ExtCarrier);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.TR);
			
			// The tracking and equalizer settings follow the same argument order as the
			// signal-structure settings above.
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.TrkAmp);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.TrkPhase);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.TrkTiming);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.EqTraining);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.AntiAliasFilter);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.L1PostMod);
            // These names carry per-frame and per-PLP structure (slices, PLP count, modulation,
            // blocks, code rate and so on). They are coupled like any other setting, with no
            // special handling here.
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.NumDataSymbols);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.L1PostScrambled);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.NumSlices);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.NumPLPs);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.SubSliceInterval);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.StaticScheduling);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPMod);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPRotation);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPNumBlocks);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPNumBlocksMax);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPShortFEC);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.TimeILLength);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPType);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPStart);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPCodeRate);
            Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.TriggerDtc);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.FrameLen);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp);

			// The three names ending in 2SetBebop are coupled in the same direction as the other
			// settings. They are used as named, without any interpretation in this method.
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.ClockRate);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.AutoDetectFlag2SetBebop);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.T2Version2SetBebop);
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.L1PostStaticFlag2SetBebop);

			// The BER controls (flag, PLP index and LDPC iteration limit) and the base-profile
			// switch are settings. BaseProfileAnalysis is also read as a property in OnBebopDone
			// to pick which L1 signalling profile is applied.
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.BERFlag);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.PLPIndexForBER);
			Utilities.CoupleVariables(m_Variables,	m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.LDPCMaxIterNum);
            Utilities.CoupleVariables(m_Variables,  m_Bebop.Variables, DVBT2EvmBebopHandler.NameStrings.BaseProfileAnalysis);

			//member variables from bebop
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PreCRC);
			// From here on m_Bebop.Variables is the first argument, the reverse of the settings
			// above. These status values (CRC results, P1 check, S1/S2, L1 fields and frequency
			// error) come out of the engine.
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PostCRC);
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.P1Check);
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.ClockErrFromDecode);
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.S1Value);
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.S2Value);
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.L1Pre);
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.L1Post);
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.SubSliceIntervalOut);
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PLPStartOutV);
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PLPNumBlocksOutV);
			Utilities.CoupleVariables(m_Bebop.Variables,	m_Variables, DVBT2EvmBebopHandler.NameStrings.FreError);
            
			//output traces
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MeasV);
			// The trace outputs use the same reversed argument order. MeasV, RefV and the L1/FEC
			// data vectors are the ones TruncateMeasRefV may later shorten in OnBebopDone.
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.RefV);
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.DataTypeV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MeasFECDataV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.RefFECDataV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MeasL1DataV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.RefL1DataV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.EVMPerSubV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MERPerSubV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ChanFreqV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ChanImpV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ChanFreq2V);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ChanImp2V);
            
			//scalar outputs
			//all EVM related
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.EVM);
			// Each EVM, MER, magnitude-error and phase-error metric is coupled as a triple:
			// average, peak, and peak position.
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.EVMPk);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.EVMPkPos);

			//scalar outputs
			//all MER related
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MER);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MERPk);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MERPkPos);

			//scalar outputs
			//all MagErr and PhaseErr related
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MagErr);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MagErrPk);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.MagErrPkPos);

			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PErr);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PErrPk);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PErrPkPos);

			//all Fre Estimation related
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.FreqErr);

			//scalar outputs for z formats
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.AIdB);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.QE);
			
			//timing skew output
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.TimingSkew);

			//all Clcok Recovery related
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ClockErr);

			//P2/L1 Pre/L1 Post/All CP/All SP/FC Pilots, Data Subcarriers related
			//all EVM
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.P2PilotsEVM);
			// Per-component EVM results, one name per pilot or signalling group plus overall data
			// EVM and its vector form.
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PreEVM);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PostEVM);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.CPEVM);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.SPEVM);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.FCPilotsEVM);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.OverallDataEVM);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.DataEVMV);

			//all MER
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.P2PilotsMER);
			// MER results mirror the EVM set above name for name, so adding a component to one
			// list usually means adding it to the other.
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PreMER);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PostMER);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.CPMER);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.SPMER);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.FCPilotsMER);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.OverallDataMER);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.DataMERV);

			//all MagErr and PErr related
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.DataMagErrV);
			// Data-subcarrier magnitude and phase error vectors, with no scalar averages coupled
			// alongside them.
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.DataPErrV);

			//peak of subcarrier EVM, MER, MagErr and PhaseErr
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PeakDataEVMV);
			// Peak-per-subcarrier vectors for the four error metrics, in the same EVM, MER,
			// MagErr, PErr order used above.
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PeakDataMERV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PeakDataMagErrV);
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.PeakDataPErrV);

			//TriggerDiff output in the unit of 13.85 ns
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.TriggerDiff);

			//AvgLDPCIterNum
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.AvgLDPCIterNum);

            //L1PreAvgLDPCIterNum and L1PostAvgLDPCIterNum
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PreAvgLDPCIterNum);
            // L1-post LDPC iteration averages are coupled twice, once under a _Dynamic name, so
            // both variants are available from the engine.
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PostAvgLDPCIterNum);
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.L1PostAvgLDPCIterNum_Dynamic);

            //ErrBitsBeforeLDPC and InfoBitsBeforeLDPC
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ErrBitsBeforeLDPC);
            // The error-count names come in pairs: an error count and the matching total for the
            // same decode stage. A ratio is formed from the pair outside this method.
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.InfoBitsBeforeLDPC);

            //ErrBitsBeforeBCH and InfoBitsBeforeBCH
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ErrBitsBeforeBCH);
            // Counts at the BCH input stage, paired the same way as the LDPC stage above.
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.InfoBitsBeforeBCH);

            //ErrBitsAfterBCH and InfoBitsAfterBCH
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ErrBitsAfterBCH);
            // Counts after BCH decoding; as with the other pairs, both must stay coupled for a
            // ratio to be formed.
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.InfoBitsAfterBCH);

            //ErrPackets and InfoPackets
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.ErrPackets);
            // Packet-level counts close the list; this is the last decode stage coupled here.
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, DVBT2EvmBebopHandler.NameStrings.InfoPackets);
		}
#endregion
#region methods to break in algorithm when needed for debugging
        /// <summary>
        /// Empties the per-run vectors before a run so that no data or truncated trace from an
        /// earlier run survives. The arrays ending in _AS are left with one element rather than
        /// none.
        /// </summary>
        public override void PrepareResources()
        {
            // Resizing to zero drops the previous capture; both acquisition paths resize this
            // vector to the new sample count before filling it.
            m_iqRawDataVr.Resize(0);
            m_TruncMeasV.Resize(0);
            m_TruncRefV.Resize(0);
            m_TruncDataTypeV.Resize(0);
            m_TruncMeasFECDataV.Resize(0);
            m_TruncRefFECDataV.Resize(0);
            m_TruncFECDataLenV.Resize(0);
            m_TruncMeasL1DataV.Resize(0);
            m_TruncRefL1DataV.Resize(0);
            // These per-PLP arrays are sized to one entry, not zero, so each keeps a single slot
            // after preparation.
            m_PLPMod_AS.Resize(1);
            m_PLPRotation_AS.Resize(1);
            m_PLPNumBlocks_AS.Resize(1);
            m_PLPNumBlocksMax_AS.Resize(1);
            m_PLPShortFEC_AS.Resize(1);
            m_TimeILLength_AS.Resize(1);
            m_PLPType_AS.Resize(1);
            m_PLPStart_AS.Resize(1);
            m_PLPCodeRate_AS.Resize(1);
        }

        /// <summary>
        /// Frees engine resources first, then clears traces and scalar results, so results from a
        /// released engine are not left visible.
        /// </summary>
        public override void ReleaseResources()
        {
            m_Bebop.ReleaseResources();
            ResetTracesAndScalarResults();
        }

#endregion
        #region non-public
        /// <summary>
        /// Only adds a trace line before deferring to the base class handler, so acquisition
        /// behaviour is unchanged.
        /// </summary>
        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            System.Diagnostics.Trace.WriteLine("DigitalVideoEvm.OnAcqDataReady() called");
            base.OnAcqDataReady(source, args);
        }

        /// <summary>
        /// Alternative entry that feeds the engine from CaptureBuffer instead of the IQ acquisition
        /// handler.
        /// </summary>
        private void RunBebopEngineForCaptureBuffer()
        {
            // A null buffer returns at once, leaving m_iqRawDataVr and the engine's data as they
            // were and running no processing.
            if (CaptureBuffer == null) return;         

            // The vector is sized to the full buffer length, because the buffer holds two values
            // per acquisition point (see the halving below).
            m_iqRawDataVr.Resize((int)CaptureBuffer.Length);
            // Copies Length elements from the start of CaptureBuffer into the vector's backing
            // array, starting at its inner lower bound. The preceding resize guarantees the
            // destination has room.
            Keysight.NativeMemory.Arrays.NativeArray.CopyTo(CaptureBuffer, m_iqRawDataVr.InnerArray(), 0, m_iqRawDataVr.InnerLowerBound, (int)CaptureBuffer.Length);
            // This path has no handler status bits, so an empty table is published in their place.
            m_Variables["StatusBits"].Value = m_emptyTable;
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
            
            // The engine gets the same vector object that was just published as IqRawDataVr.
            m_Bebop.Data = m_iqRawDataVr;
            // Points are half the buffer length by integer division. For example, 4000 values give
            // 2000 points, and 4001 values also give 2000. The SamplingFrequency is not set on
            // this path, so the engine keeps its previous value.
            m_Bebop.AcquisitionPoints = (int)(CaptureBuffer.Length / 2);
            
            //ABORT CHECK
            if (!m_Aborted)
            {
                // Processing is skipped if an abort arrived while the data was being copied.
                ProcessData();
            }
        }

        // event handler to trigger Completed event
		private void OnBebopDone(object source, EventArgs args)
		{
			// Called when the engine finishes; the trace category labels it as belonging to
			// DigitalVideoEvm.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "DigitalVideoEvm");
			// The first completion after the trigger period is known also marks the trigger delay
			// as obtained. On later completions this check does nothing.
			if (this.GotTrigPeriod == true && this.GotTrigDelay == false)
			{
				this.GotTrigDelay = true;
			}

            // The decode branch runs if any of three conditions holds: the trigger period or frame
            // length is still unknown; the signal is mixed, lacks either the base or lite L1 flag,
            // and no external trigger is used; or ForceDecode is set. Otherwise the results are
            // treated as measurement data.
            if (this.GotTrigPeriod == false || this.GotFrameLen == false //Export parameters from MeasV, RefV, etc.
                || (this.IsMixed == true && ((this.HasBaseL1Flag == false || this.HasLiteL1Flag == false) && m_useExtTrig == false))//DVBT2 decode fails
                || this.ForceDecode)//Force decode
            {
                //P1Check or L1DecodeErrFlag
                this.L1DecodeErrFlag = m_Bebop.DynamicDecodeError || this.DecodeParameterFromP1P2();

                // Signalling is applied only once per run: GotL1SignallingInMac is set after the
                // first success, and any decode error blocks it. Because of the short-circuit ||,
                // DecodeParameterFromP1P2 is not called when DynamicDecodeError is already true.
                if (this.GotL1SignallingInMac == false && this.L1DecodeErrFlag == false)//Force decode
                {
                    // && binds tighter than ||, so this reads as "base analysis with a base L1
                    // flag, or lite analysis with a lite L1 flag". If the selected profile has no
                    // flag, nothing is applied and GotL1SignallingInMac stays false.
                    if (this.BaseProfileAnalysis == true && this.HasBaseL1Flag == true ||
                        this.BaseProfileAnalysis == false && this.HasLiteL1Flag == true)
                    {
                        // Applies the decoded L1 parameters of the chosen profile and then records
                        // that this is done.
                        this.SetL1ParameterByProfile(this.BaseProfileAnalysis);
                        this.GotL1SignallingInMac = true;

                        // Only when auto-detect is on are the P1/P2-derived values also pushed to
                        // the engine. Otherwise the user's settings stay in the engine.
                        if (this.AutoDetectKeyValue == true)
                        {
                            this.SetBebopParameterFromP1P2(this.BaseProfileAnalysis);
                        }
                    }
                }

                // Completed is raised whether or not decoding succeeded, so listeners must check
                // L1DecodeErrFlag.
                this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
            else
            {
                //Truncate MeasV and RefV
                if (m_Bebop.GoDecode == false && m_Bebop.GoSync == false)
                {
                    // Truncation is skipped while the engine still reports a pending decode or
                    // sync. In that case MeasV and RefV are passed on as produced.
                    this.TruncateMeasRefV();
                }

				// Completed is raised on this branch as well, so each call to OnBebopDone ends in
				// exactly one Completed event.
				this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// Main path after an IQ acquisition: it validates the handler's data, copies it, sets the
        /// engine's point count and sampling rate, and runs processing.
        /// </summary>
        protected override void ExecutePostAcqProcess()
		{
			// The trace category names DigitalVideoEvmMac, matching the OnAcqDataReady trace text
			// rather than this class name.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "DigitalVideoEvmMac");

		    // Each of the three checks below debug-asserts and returns. Nothing is copied or
		    // handed to m_Bebop, and the previous raw data stays in place.
		    if (m_IQAcqHandler == null)
		    {
			    Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null");
			    return;
		    }

		    // Without DataFloat there is nothing to copy into m_iqRawDataVr.
		    if (m_IQAcqHandler.DataFloat == null)
		    {
			    Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.DataFloat == null");
			    return;
		    }

		    // A zero point count would leave an empty vector for the engine, so it is rejected
		    // here.
		    if (m_IQAcqHandler.ActualAcquisitionPoints == 0)
		    {
			    Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0");
			    return;
		    }

            // Need an array of size (2*AcquisitionPoints) for the IQ data array in the Bebop

			AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
			// Sampling frequency is the inverse of the sample interval. For example, an interval
			// of 1e-7 s gives 10 MHz, which is later narrowed to float for the engine.
			double samplingFreq = 1.0 / m_IQAcqHandler.SampleInterval;
			double ifBw = m_IQAcqHandler.ActualIFBw;
			double trigDelay = m_IQAcqHandler.TriggerDelay;
			double trigInterpol = m_IQAcqHandler.TriggerInterpolatorTime;

            // Two floats per point: 1000 acquisition points need 2000 entries, all copied from
            // offset 0 of DataFloat.
            m_iqRawDataVr.Resize(2 * AcquisitionPoints);
		    m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2 * AcquisitionPoints);
            // Unlike the CaptureBuffer path, real status bits from the handler are published here.
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;

            // The engine receives the same vector that was just published, along with the point
            // count and rate taken from the handler.
            m_Bebop.Data = m_iqRawDataVr;
			m_Bebop.AcquisitionPoints = AcquisitionPoints;
			// Only the sampling frequency is passed on. ifBw, trigDelay and trigInterpol are read
			// but not used in this method.
			m_Bebop.SamplingFrequency = (float)samplingFreq;

			//ABORT CHECK
			if (!m_Aborted)
			{
				// As on the CaptureBuffer path, an abort set during copying prevents the engine
				// from running.
				ProcessData();
			}
        }

        /// <summary>
        /// Single funnel for both acquisition paths: it runs the engine task on whatever data and
        /// settings were last assigned to m_Bebop.
        /// </summary>
        private void ProcessData ()
        {
    		// read out the traces from bebop
            m_Bebop.ExecuteTask();
        }

		/// <summary>
		/// Estimates capture length in seconds as the frame length plus 3072 samples (2048 + 1024),
		/// plus twice the trigger advance converted from microseconds.
		/// </summary>
		private double GetAcquisitionTime() 
		{
			double samplePeriod;
			// The exact comparison uses the truncated integer bandwidth. For example, a bandwidth
			// of 1699999.9 becomes 1699999 and takes the general formula instead.
			if ((int)SystemBandwidth == 1700000)
			{
				// 71/131 us
				samplePeriod = 5.419847328244275e-07;
			}
			else
			{
				// Sample period is 7 / (8 × bandwidth). For 8 MHz this gives 7 / 64e6 = 109.375
				// ns, so the 3072 extra samples add 336 µs.
				samplePeriod =  (double)(7.0 / (8.0f * SystemBandwidth));
			}

			// TriggerAdvSmp is read as a double, scaled by 1e-6 and doubled. A value of 10 adds 20
			// µs, so at 8 MHz the total is FrameLen + 336 µs + 20 µs.
			double acqTime = FrameLen + 2048 * samplePeriod + 1024 * samplePeriod + ((double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value) * 0.000001 * 2.0;
			return acqTime;
		}
#endregion
	}
}
