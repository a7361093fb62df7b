using System;
using System.Collections;
using System.Collections.Generic;

using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.MAC;
using Agilent.SA.RathMath;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    #region BebopLteHandler

    public partial class BebopLteHandler : Agilent.SA.MAC.BebopHandlerBase, System.IDisposable
    {
#if REPEATED_DECLARATIONS // repeat of LteMeasType in BebopLteHandler.NBIoTNameStringsAndEnums.cs: left out of the build
        enum LteMeasType : int { EVM = 0, BER, };
#endif

        #region Bebop Interface

        /// 
        /// Only initialize common for both S/W and firmware measurement
        ///
        void InitBebopInterfaceSub()
        {
            // The mediator is set only when the direction is 2 (uplink) or 1 (downlink); any other
            // value leaves the current mediator unchanged.
            string s = BebopInterface.getMediator();
            // The stored name is compared in lower case but set in mixed case, so unless
            // getMediator returns lower case, these tests pass and setMediator is called again on
            // every init.
            if (null == s || s != "lteuplink")
            {
                if (2 == LteLinkDirection)
                {
                    BebopInterface.setMediator("LTEUplink");
                }
            }

            if (null == s || s != "ltedownlink")
            {
                if (1 == LteLinkDirection)
                {
                    BebopInterface.setMediator("LTEDownlink");
                }
            }

            // Any value other than EVM or BER, including values outside LteMeasType, falls through
            // to the hardware-accelerated EVM branch.
            if (LteMeasType.EVM == m_currentMeas)
            {
                BebopInterface.setMeasurement("EVM");

                // EVM and HWACCEVM produce no decoded-symbol outputs, so entries left from an
                // earlier BER run are removed.
                RemoveEntryIfExist(m_outputData, "lteNextAnalysisStartIndex");
                RemoveEntryIfExist(m_outputData, "lteDecodedSymCW0BV");
                RemoveEntryIfExist(m_outputData, "lteDecodedSymSoftCW0V");
                RemoveEntryIfExist(m_outputData, "lteDecodedChanTypeCW0V");
            }
            else if (m_currentMeas == LteMeasType.BER)
            {
                BebopInterface.setMeasurement("BER");

                // BER starts decoding again from index 0 and drops any decoded symbols held from
                // the previous run, in both the output map and the field.
                m_outputData["lteNextAnalysisStartIndex"] = 0;
                m_outputData["lteDecodedSymCW0BV"] = null;
                m_LteDecodedSymCW0BV = null;
                m_outputData["lteDecodedChanTypeCW0V"] = null;
                // The soft-symbol vector is created only if it is missing, so an existing buffer
                // is reused rather than replaced.
                AddManagedVectorIfNotExist(m_outputData, "lteDecodedSymSoftCW0V");
            }
            else
            {
                BebopInterface.setMeasurement("HWACCEVM");

                RemoveEntryIfExist(m_outputData, "lteNextAnalysisStartIndex");
                RemoveEntryIfExist(m_outputData, "lteDecodedSymCW0BV");
                RemoveEntryIfExist(m_outputData, "lteDecodedSymSoftCW0V");
                RemoveEntryIfExist(m_outputData, "lteDecodedChanTypeCW0V");
            }
            // Records what was configured, for later comparison with the current measurement and
            // direction.
            m_previousMeas = m_currentMeas;
            m_previousLinkDirection = LteLinkDirection;
        }

        protected void ClearBebopInterface()
        {
            // Clears both the parameter and output maps; the next init starts with no stale
            // entries.
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        /// <summary>
        /// Resets scalars to zero and empties the traces. Every name used here must already exist
        /// in m_Variables, or the indexer lookup fails.
        /// </summary>
        protected void ResetBebopTracesAndScalarResults()
        {
            //
            // Firmware Scalars
            //
            m_Variables["fofdmMeasIntOut"].Value = 0;
            m_Variables["fofdmFreqErr"].Value = 0.0;
            m_Variables["fofdmIQOffset"].Value = 0.0;
            m_Variables["fofdmIOffset"].Value = 0.0;
            m_Variables["fofdmQOffset"].Value = 0.0;
            m_Variables["fofdmSyncCorr"].Value = 0.0;
            m_Variables["fofdmCPE"].Value = 0.0;
            m_Variables["fofdmSymClkErr"].Value = 0.0;
            m_Variables["fofdmIQGainImb"].Value = 0.0;
            m_Variables["fofdmIQQuadErr"].Value = 0.0;
            m_Variables["fofdmIQTimingSkew"].Value = 0.0;
            m_Variables["fofdmEVM"].Value = 0.0;
            m_Variables["fofdmEVMPk"].Value = 0.0;
            m_Variables["fofdmEVMPkIdx"].Value = 0;
            m_Variables["fofdmEVMSubcarPkIdx"].Value = 0;
            m_Variables["fofdmDataEVM"].Value = 0.0;
            m_Variables["fofdmPilotEVM"].Value = 0.0;

            m_Variables["lte3gppPxschQpskEVM"].Value = 0.0;
            m_Variables["lte3gppPxschQam16EVM"].Value = 0.0;
            m_Variables["lte3gppPxschQam64EVM"].Value = 0.0;
            m_Variables["lte3gppPxschQam256EVM"].Value = 0.0;

            m_Variables["lteDetCpLengthMode"].Value = 0;
            m_Variables["lteReportedEvmSymTimeAdj"].Value = 0;
            m_Variables["lteAnalysisStartSlotIdx"].Value = 0;
            m_Variables["lteDetCellIdSector"].Value = 0;
            m_Variables["lteDetCellIdGroup"].Value = 0;
            m_Variables["lteDetCellId"].Value = 0;
            m_Variables["lteDetResLenInSlots"].Value = 0;

            m_Variables["lteRSTP"].Value = 0.0;
            m_Variables["lteOSTP"].Value = 0.0;
            m_Variables["lteRSRP"].Value = 0.0;
            m_Variables["lteRSRQ"].Value = 0.0;
            m_Variables["lteRSSI"].Value = 0.0;
            m_Variables["ltePowerInTimeDomain"].Value = 0.0;
            m_Variables["fofdmPreDemodStart"].Value = 0.0;

            m_Variables["InBandEmissionPassFail"].Value = 0;
            m_Variables["InBandEmissionMargin"].Value = 0.0;
            m_Variables["InBandEmissionSlot"].Value = 0;
            m_Variables["InBandEmissionRB"].Value = 0;
            m_Variables["SpectralFlatnessPassFail"].Value = 0;
            m_Variables["SpectralFlatnessMargin"].Value = 0.0;
            m_Variables["SpectralFlatnessSlot"].Value = 0;
            m_Variables["SpectralFlatnessSC"].Value = 0;
            //
            // Firmware Traces
            //

            m_Variables["lteNextAnalysisStartIndex"].Value = 0;
            // The decoded bit vector is set to null rather than emptied, which matches the BER
            // path in InitBebopInterfaceSub.
            m_Variables["lteDecodedSymCW0BV"].Value = null;

            // Resize(0) keeps the vector objects so later writes can reuse them.
            m_LteDecodedSymSoftCW0V.Resize(0);
            m_FofdmMeasV.Resize(0);
        }

        /// <summary>
        /// Marks results as invalid with a -999 sentinel instead of 0, so a failed measurement is
        /// not read as a real zero. Decoded-symbol entries and the pass/fail entries are left
        /// unchanged.
        /// </summary>
        protected void SetBebopOutputsAsInvaid()
        {
            // Trace
            double invalidTraceValue = -999.0;

            // Integer
            int invalidScalarIntegerValue = -999;

            // Integer results get an int sentinel and the rest get a double, so readers that cast
            // to the stored type still work.
            m_outputData["fofdmMeasIntOut"] = invalidScalarIntegerValue;
            m_outputData["fofdmFreqErr"] = invalidTraceValue;
            m_outputData["fofdmIQOffset"] = invalidTraceValue;
            m_outputData["fofdmIOffset"] = invalidTraceValue;
            m_outputData["fofdmQOffset"] = invalidTraceValue;
            m_outputData["fofdmSyncCorr"] = invalidTraceValue;
            m_outputData["fofdmCPE"] = invalidTraceValue;
            m_outputData["fofdmSymClkErr"] = invalidTraceValue;
            m_outputData["fofdmIQGainImb"] = invalidTraceValue;
            m_outputData["fofdmIQQuadErr"] = invalidTraceValue;
            m_outputData["fofdmIQTimingSkew"] = invalidTraceValue;
            m_outputData["fofdmEVM"] = invalidTraceValue;
            m_outputData["fofdmEVMPk"] = invalidTraceValue;
            m_outputData["fofdmEVMPkIdx"] = invalidScalarIntegerValue;
            m_outputData["fofdmEVMSubcarPkIdx"] = invalidScalarIntegerValue;
            m_outputData["fofdmDataEVM"] = invalidTraceValue;
            m_outputData["fofdmPilotEVM"] = invalidTraceValue;

            m_outputData["lte3gppPxschQpskEVM"] = invalidTraceValue;
            m_outputData["lte3gppPxschQam16EVM"] = invalidTraceValue;
            m_outputData["lte3gppPxschQam64EVM"] = invalidTraceValue;
            m_outputData["lte3gppPxschQam256EVM"] = invalidTraceValue;

            m_outputData["lteDetCpLengthMode"] = invalidScalarIntegerValue;
            m_outputData["lteReportedEvmSymTimeAdj"] = invalidScalarIntegerValue;
            m_outputData["lteAnalysisStartSlotIdx"] = invalidScalarIntegerValue;
            m_outputData["lteDetCellIdSector"] = invalidScalarIntegerValue;
            m_outputData["lteDetCellIdGroup"] = invalidScalarIntegerValue;
            m_outputData["lteDetCellId"] = invalidScalarIntegerValue;
            m_outputData["lteDetResLenInSlots"] = invalidScalarIntegerValue;

            m_outputData["lteRSTP"] = invalidTraceValue;
            m_outputData["lteOSTP"] = invalidTraceValue;
            m_outputData["lteRSRP"] = invalidTraceValue;
            m_outputData["lteRSRQ"] = invalidTraceValue;
            m_outputData["lteRSSI"] = invalidTraceValue;
            m_outputData["ltePowerInTimeDomain"] = invalidTraceValue;
            m_outputData["fofdmPreDemodStart"] = invalidTraceValue;
        }

        /// <summary>
        /// init() runs before getHWSetupData. Only the result of the second call is kept in
        /// m_noError, because it overwrites the result of the first.
        /// </summary>
        public void UpdateHwSetupData()
        {
            m_noError = BebopInterface.init();
            m_noError = BebopInterface.getHWSetupData(this.m_hwSetupData, true);
        }

        /// <summary>
        /// Returns true when any snapshot variable for the current link direction differs from its
        /// stored value; only names present in both m_Variables and the snapshot are compared, so
        /// an empty list or no overlap returns false.
        /// </summary>
        public bool IsInitNeeded()
        {
            // Any direction other than 1 uses the uplink snapshot list, so an unexpected
            // LteLinkDirection value is checked as uplink.
            List<String> snapshotTargetLinkDir = m_snapshotDownlink;
            if (1 != LteLinkDirection)
            {
                snapshotTargetLinkDir = m_snapshotUplink;
            }
            foreach (string snapshotVariableName in snapshotTargetLinkDir)
            {
                // The cast to IDictionary gives access to Contains, so names missing from either
                // side are skipped and cannot throw.
                if (m_Variables.Contains(snapshotVariableName) && m_parameterDataSnapshot.Contains(snapshotVariableName))
                {
                    object currentVariableValue = m_Variables[snapshotVariableName].Value;
                    // Values of different types are never compared and do not count as a change.
                    // Snapshot values loaded from XML as strings therefore never trigger
                    // re-initialisation.
                    object snapshotVariableValue = m_parameterDataSnapshot[snapshotVariableName];
                    // It is necessary to compare the value if variable type are same,  because the value read from XML file is always string type.
                    if (currentVariableValue.GetType() == snapshotVariableValue.GetType())
                    {
                        // float arrays compare by reference under Equals, so they are compared by
                        // length and then element by element; the first mismatch returns true.
                        if (currentVariableValue.GetType() == typeof(float[]))
                        {
                            float[] fCurrentVariableValue = (float[])currentVariableValue;
                            float[] fSnapshotVariableValue = (float[])snapshotVariableValue;
                            if (fCurrentVariableValue.Length != fSnapshotVariableValue.Length)
                            {
                                return true;
                            }
                            for (int i = 0;i < fCurrentVariableValue.Length; i++)
                            {
                                // Exact float comparison: a difference in the last bit counts as a
                                // change, and an element that is NaN in both arrays still counts
                                // as changed.
                                if (fCurrentVariableValue[i] != fSnapshotVariableValue[i])
                                {
                                    return true;
                                }
                            }
                        }
                        else if (!currentVariableValue.Equals(snapshotVariableValue))
                        {
                            //    CaptureBufferValue change problem is ignore here
                            //    Because this function is design for Meas LTE Cal or improper
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion
    }
    #endregion
}
