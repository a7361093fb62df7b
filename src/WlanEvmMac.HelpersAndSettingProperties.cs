/*
 * Provides WlanEvmMac's helpers that run after an analysis pass, plus the settings and result
 * properties that drive and report it. CheckError reads the error id and header status from the
 * m_bebop engine and records matching entries in the shared StatusBits table. It also sets
 * m_bebopSuccess, which checkInvalidBurst and the BebopSuccess property read, so those give a
 * current answer only after CheckError has run for the same result. updateUserInfoResults rewrites
 * per-user power and EVM entries to dB in place, and static predicates group WLANRadioStandard
 * values into standard families. Nearly every property wraps one string-keyed entry of
 * m_Variables, so a property and any code reading that key share a single value.
 */
namespace Agilent.SA.MAC
{
    using System;

    using Agilent.SA.GpsaTypes;
    using Agilent.SA.Physics;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Types;
    using Agilent.SAPhysics.Interfaces10;
    using Agilent.SAPhysics.Interfaces11;
    using System.Collections;
    using System.IO;
    using Agilent.SAPhysics.Interfaces17;
    using Agilent.SAPhysics.Interfaces3;

    using Keysight.NativeMemory.Arrays;
    using Agilent.Common.MemoryManager;

    public partial class WlanEvmMac : MacIQMeasBase
    {
        #region Helper Methods
        /// <summary>
        /// Turns the engine's error state into the success flag and status bits for the current
        /// run. It starts by assuming success, then each check below can only clear the flag or add
        /// a status entry.
        /// </summary>
        protected void CheckError()
        {
            // When the measurement is disabled or aborted nothing is read, and m_bebopSuccess
            // keeps whatever value it had from the previous call.
            if (!(m_Enabled && !m_Aborted)) return;
            m_bebopSuccess = true;
            // The id is kept in a field, so other members can see the most recent engine error
            // after this call returns.
            m_errorId = m_bebop.BebopErrorID;
            WlanMacErrorInfo errorInfo;
            // Zero or a negative id skips the error-table branch entirely. The 11n and DSSS header
            // checks further down still run in that case.
            if (m_errorId > 0)
            {
                // An id of 3100 also skips this branch, so it neither clears the success flag nor
                // adds a status bit.
                if (m_errorId != 3100) 
                {
                    // Every other positive id counts as a failure unless the override on the next
                    // lines applies.
                    m_bebopSuccess = false;
                    //if OFDM analysis success do not stop MAC
                    if (m_errorId == 3005) // no burst found //OFDM analysis success but no burst, it is not a MAC failure. Put 3005 to analyst software to handle it.
                        m_bebopSuccess = true;
                    // The table turns the numeric id into a status key and a text. That text is
                    // both stored as the status message and compared by the log-copy check below.
                    errorInfo = m_macErrorTable.GetErrorInfo(m_errorId);
                    // Hashtable.Add throws ArgumentException on a duplicate key, so the
                    // ContainsKey guard keeps a repeated error from throwing. A null StatusId is
                    // also skipped here, because Hashtable rejects null keys.
                    if (errorInfo.StatusId != null && !((Hashtable)m_Variables["StatusBits"].Value).ContainsKey(errorInfo.StatusId))
                        ((Hashtable)m_Variables["StatusBits"].Value).Add(errorInfo.StatusId, errorInfo.Error);
                    //copy log files in case of error "Data too short"
                    if (errorInfo.Error == "Data too short")
                    {
                        // Both files must exist before either is copied, so a run that wrote only
                        // one of them leaves no snapshot at all.
                        if (File.Exists(@"C:\TEMP\bebopLog.xml") && File.Exists(@"C:\TEMP\bebop_variableSampledV.bin"))
                        {
                            // The overwrite argument is true, so each "Data too short" event
                            // replaces the previous snapshot instead of failing because the target
                            // already exists.
                            File.Copy(@"C:\TEMP\bebopLog.xml", @"C:\TEMP\bebopLog-DataTooShort.xml", true);
                            File.Copy(@"C:\TEMP\bebop_variableSampledV.bin", @"C:\TEMP\bebop_variableSampledV-DataTooShort.bin", true);
                        }
                    }
                }
            }
            // This check runs only while the run still counts as a success. An engine error that
            // already cleared the flag therefore does not add a second status bit from it.
            if ((RadioStd == WLANRadioStandard.N || RadioStd == WLANRadioStandard.NLower40) && m_bebopSuccess)
            {
                // The engine variable must hold a boxed HdrState11n, or a value that unboxes as
                // that enum. Any other boxed type throws InvalidCastException here.
                WlanModAccuracyBebopHandler.HdrState11n hdr = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11acVHTSIGAStat"].Value;
                if (hdr != WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK)
                {
                    // Any header state other than HdrStatOK records error-table entry 3002 and
                    // fails the run, even when the engine reported no error id.
                    errorInfo = m_macErrorTable.GetErrorInfo(3002);
                    if (!((Hashtable)m_Variables["StatusBits"].Value).ContainsKey(errorInfo.StatusId))
                        ((Hashtable)m_Variables["StatusBits"].Value).Add(errorInfo.StatusId, errorInfo.Error);
                    m_bebopSuccess = false;
                }
            }
            // Unlike the 11n branch, this check does not look at m_bebopSuccess, and it never
            // changes it. A bad header adds a status bit but leaves the run counted as a success.
            if (RadioStd == WLANRadioStandard.DSSS) // 802.11b DSSS
            {                
                // The unbox requires a boxed int in this variable. Only the value 0 counts as a
                // bad header, so any non-zero value passes.
                int hdr = (int)m_bebop.Variables["wlanHdrStat"].Value;//Valid/invalid PLCP Header;
                if (hdr == 0)
                {
                    errorInfo = m_macErrorTable.GetErrorInfo(3001);
                    if (!((Hashtable)m_Variables["StatusBits"].Value).ContainsKey(errorInfo.StatusId))
                        ((Hashtable)m_Variables["StatusBits"].Value).Add(errorInfo.StatusId, errorInfo.Error);
                }
            }
        }
        /// <summary>
        /// Does nothing unless profiling is on. Reset zeroes the elapsed time before Start, so each
        /// InitStopWatch and StoreStopWatchData pair measures a single interval.
        /// </summary>
        public void InitStopWatch()
        {
            if (m_profiling)
            {
                m_stopWatch.Reset();
                m_stopWatch.Start();
            }
        }

        /// <summary>
        /// Stops the stopwatch started by InitStopWatch and appends one timing record to
        /// m_fileName. Without a preceding InitStopWatch, the elapsed value is whatever the
        /// stopwatch last held.
        /// </summary>
        public void StoreStopWatchData(string msg)
        {
            if (m_profiling)
            {
                m_stopWatch.Stop();
                // Creates an empty file first when it is missing, then appends. The header writer
                // is closed at once so the append below can open the same file.
                if (!File.Exists(m_fileName))
                {
                    StreamWriter header = File.CreateText(m_fileName);
                    header.Close();
                }
                StreamWriter sw = File.AppendText(m_fileName);
                // Each record is a blank line, the current local time, a line break, then msg
                // followed directly by the elapsed milliseconds. No separator is written between
                // the two, so msg has to supply one, e.g. "Analyze: " followed by 12.5.
                sw.Write("\n");
                sw.Write(System.DateTime.Now);
                sw.Write("\n");
                sw.Write(msg);

                sw.Write(m_stopWatch.Elapsed.TotalMilliseconds);
                sw.Write("\n");
                sw.Close();
            }
        }

        /// <summary>
        /// Decides m_isBurstInvalid from the RMS EVM and the success flag set by CheckError. Call
        /// it after CheckError so the flag belongs to the same run.
        /// </summary>
        protected virtual void checkInvalidBurst()
        {
            // The stored value must be a boxed float; it is unboxed as float and then widened to
            // double.
            double evm = (float)m_bebop.Variables["ofdmRMSEVM"].Value;
            // A failed run, or an EVM of zero or less, marks the burst invalid without taking a
            // logarithm, which keeps Log10 from producing -Infinity or NaN.
            if (m_bebopSuccess && evm > 0)
            {
                // Subtracting 40 equals 20·log10(evm/100). For example, evm = 1 gives -40 dB,
                // while evm = 20 gives 26.02 - 40 = -13.98 dB.
                double evm_db = 20 * Math.Log10(evm) - 40;
                // The threshold of -15 dB corresponds to a raw evm of about 17.78. So evm = 20
                // (-13.98 dB) is invalid, and evm = 10 (-20 dB) is valid.
                if (evm_db > -15)
                {
                    m_isBurstInvalid = true;//if EVM > - 15 dB; burst is invalid
                }
                else
                {
                    m_isBurstInvalid = false;//if EVM < - 15 dB; burst is valid
                }
            }
            else
            {
                m_isBurstInvalid = true;//if MAC Error occurs; burst is invalid
            }
        }

        /// <summary>
        /// Ofdm11acUserInfoV is a flat array holding USERINFO_ELEMENT_COUNT floats per user.
        /// Element 9 of each group is converted to a power value in dB and element 10 to an EVM
        /// value in dB. The values are overwritten in place, so a second call on the same data
        /// would take the log of numbers that are already in dB.
        /// </summary>
        protected virtual void updateUserInfoResults()
        {
            // Integer division drops any trailing partial group, and an array shorter than one
            // group leaves the loop with nothing to do.
            int userCount = Ofdm11acUserInfoV.Length / USERINFO_ELEMENT_COUNT;
            for (int user = 0; user < userCount; user++)
            {
                int powerIndex = user * USERINFO_ELEMENT_COUNT + 9;
                // Power becomes 10·log10(p) + 10; for example, p = 1 gives 10 and p = 0.1 gives 0.
                // Zero or negative values become INVALID_RESULT_FVALUE instead of a logarithm.
                if (Ofdm11acUserInfoV[powerIndex] > 0)
                    Ofdm11acUserInfoV[powerIndex] = (float)(10 * Math.Log10(Ofdm11acUserInfoV[powerIndex]) + 10);
                else
                    Ofdm11acUserInfoV[powerIndex] = INVALID_RESULT_FVALUE;

                int evmIndex = user * USERINFO_ELEMENT_COUNT + 10;
                // EVM becomes 20·log10(e) - 40, the same scale checkInvalidBurst uses; for
                // example, e = 1 gives -40. Non-positive values are marked invalid.
                if (Ofdm11acUserInfoV[evmIndex] > 0)
                    Ofdm11acUserInfoV[evmIndex] = (float)(20 * Math.Log10(Ofdm11acUserInfoV[evmIndex]) - 40);
                else
                    Ofdm11acUserInfoV[evmIndex] = INVALID_RESULT_FVALUE;
            }
        }
        #endregion

        #region Helper Static Methods

        /// <summary>
        /// Both the N and NLower40 values count as 11n. CheckError tests the same pair directly
        /// rather than calling this method.
        /// </summary>
        public static bool Is11n(WLANRadioStandard RadioStd)
        {
            if (RadioStd == WLANRadioStandard.N || RadioStd == WLANRadioStandard.NLower40)
                return true;

            return false;
        }

        /// <summary>
        /// Covers the five AC bandwidth variants, including 80+80. Any other value returns false.
        /// </summary>
        public static bool Is11ac(WLANRadioStandard RadioStd)
        {
            if (RadioStd == WLANRadioStandard.AC20 || RadioStd == WLANRadioStandard.AC40 || RadioStd == WLANRadioStandard.AC80 || RadioStd == WLANRadioStandard.AC160 || RadioStd == WLANRadioStandard.AC80p80 )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Covers the five AX variants, the AX80p80 mode among them. The same AX80p80 value also
        /// satisfies IsTwo80.
        /// </summary>
        public static bool Is11ax(WLANRadioStandard RadioStd)
        {
            if (RadioStd == WLANRadioStandard.AXLower80 || RadioStd == WLANRadioStandard.AX80 || RadioStd == WLANRadioStandard.AX160 || RadioStd == WLANRadioStandard.AX80p80 || RadioStd == WLANRadioStandard.AXLower40)
            {
                return true;
            }

            return false;
        }

        public static bool Is11ah(WLANRadioStandard RadioStd)
        {
            if (RadioStd == WLANRadioStandard.AH1 ||
                RadioStd == WLANRadioStandard.AH1DUP ||
                RadioStd == WLANRadioStandard.AH2 ||
                RadioStd == WLANRadioStandard.AH4 ||
                RadioStd == WLANRadioStandard.AH8)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the four Ag values listed count as 11a/g OFDM. DSSS is reported separately by
        /// Is11bg_DSSS.
        /// </summary>
        public static bool Is11ag_OFDM(WLANRadioStandard RadioStd)
        {
            switch (RadioStd)
            {
                case WLANRadioStandard.AgA5:
                case WLANRadioStandard.AgP10:
                case WLANRadioStandard.AgP5:
                case WLANRadioStandard.AgP20:
                    return true;
            }
            return false;
        }

        public static bool Is11af(WLANRadioStandard RadioStd)
        {
            if (RadioStd == WLANRadioStandard.AF6 ||
                RadioStd == WLANRadioStandard.AF7 ||
                RadioStd == WLANRadioStandard.AF8)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// DSSS is the only value that satisfies this check.
        /// </summary>
        public static bool Is11bg_DSSS(WLANRadioStandard RadioStd)
        {
            if (RadioStd == WLANRadioStandard.DSSS)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for the 80+80 variant of both the AC and the AX families, so callers can handle the
        /// two-segment case without checking each family.
        /// </summary>
        public static bool IsTwo80(WLANRadioStandard RadioStd)
        {
            if (RadioStd == WLANRadioStandard.AC80p80 || RadioStd == WLANRadioStandard.AX80p80)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Public Variables

        /// <summary>
        /// Each wrapper below unboxes an entry of m_Variables into its declared type. A getter
        /// throws InvalidCastException if the stored value has another type. The Category attribute
        /// groups the property in a property grid, and properties without it fall into the grid's
        /// default category.
        /// </summary>
        [System.ComponentModel.Category("WlanEvm Input/Output")]
        public CaptureBufferEnums.DataSourceType DataSource
        {
            get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
            set { m_Variables["DataSource"].Value = value; }
        }

        [System.ComponentModel.Category("WlanEvm Input/Output")]
        public Hashtable IQAcquisitionTable
        {
            // The getter has a side effect: each read first copies the acquisition handler's
            // current table into the store. That way, both this property and direct readers of the
            // "IQAcquisitionTable" key see the handler's latest table.
            get
            {
                m_Variables["IQAcquisitionTable"].Value = m_IQAcqHandler.Variables.Table;
                return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
            }
        }

        [System.ComponentModel.Category("WlanEvm Input/Output")]
        public SingleArray CaptureBuffer { get; set; }

        [System.ComponentModel.Category("WlanEvm Input/Output")]
        public System.Boolean AverageState
        {
            get { return (System.Boolean)m_Variables["Average State"].Value; }
            set { m_Variables["Average State"].Value = value; }
        }

        /// <summary>
        /// AverageNumber and AverageCounter have no Category attribute, so a property grid lists
        /// them apart from AverageState.
        /// </summary>
        public System.Int32 AverageNumber
        {
            get { return (System.Int32)m_Variables["Average Number"].Value; }
            set { m_Variables["Average Number"].Value = value; }
        }

        public System.Int32 AverageCounter
        {
            get { return (System.Int32)m_Variables["Average Counter"].Value; }
            set { m_Variables["Average Counter"].Value = value; }
        }

        /// <summary>
        /// The four results properties below are read-only. Their values come from whatever code
        /// writes the matching keys after acquisition.
        /// </summary>
        [System.ComponentModel.Category("WlanEvm Results")]
        public System.Double Actual_IFBW
        {
            get { return (System.Double)m_Variables["ActualIFBW"].Value; }
        }

        [System.ComponentModel.Category("WlanEvm Results")]
        public System.Double Actual_SampleInterval
        {
            get { return (System.Double)m_Variables["SampleInterval"].Value; }
        }

        [System.ComponentModel.Category("WlanEvm Results")]
        public System.Double Actual_AcquisitionTime
        {
            get { return (System.Double)m_Variables["ActualAcqTime"].Value; }
        }

        [System.ComponentModel.Category("WlanEvm Results")]
        public System.Int32 Actual_AcquisitionPoints
        {
            get { return (System.Int32)m_Variables["ActualAcquisitionPoints"].Value; }
        }

        [System.ComponentModel.Category("BebopServer")]
        public Agilent.SA.InstInterfaces.IBebopServer BebopServer
        {
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public Boolean BebopSuccess { get { return m_bebopSuccess; } }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean CaptureSuccess
        {
            // Read-only here, so code outside this class cannot set the capture result through the
            // property.
            get { return (System.Boolean)m_Variables["CaptureSuccess"].Value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean DetAllBursts
        {
            get { return (System.Boolean)m_Variables["detAllBursts"].Value; }
            set { m_Variables["detAllBursts"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 DetBurstNum
        {
            get { return (System.Int32)m_Variables["detBurstNum"].Value; }
            set { m_Variables["detBurstNum"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool UseMcFilter
        {
            get { return (System.Boolean)m_Variables["UseMcFilter"].Value; }
            set {  m_Variables["UseMcFilter"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Double McFilterPassBW
        {
            get { return (System.Double)m_Variables["McFilterPassBW"].Value; }
            set { m_Variables["McFilterPassBW"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Double McFilterTransBW
        {
            get { return (System.Double)m_Variables["McFilterTransBW"].Value; }
            set { m_Variables["McFilterTransBW"].Value = value; }
        }

        /// <summary>
        /// The three diagnostic logging switches have no Category attribute.
        /// </summary>
        public bool DiagLogBebopParameters
        {
            get { return (System.Boolean)m_Variables["DiagLogBebopParameters"].Value; }
            set { m_Variables["DiagLogBebopParameters"].Value = value; }
        }

        public bool DiagBebopLogOn
        {
            get { return (System.Boolean)m_Variables["DiagBebopLogOn"].Value; }
            set { m_Variables["DiagBebopLogOn"].Value = value; }
        }

        public bool DiagBebopLogOverwrite
        {
            get { return (System.Boolean)m_Variables["DiagBebopLogOverwrite"].Value; }
            set { m_Variables["DiagBebopLogOverwrite"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMDataModAuto
        {
            get { return (System.Boolean)m_Variables["ofdmDataModAuto"].Value;}
            set { m_Variables["ofdmDataModAuto"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMDataModFmtIn
        {
            get { return (System.Int32)m_Variables["ofdmDataModFmtIn"].Value; }
            set { m_Variables["ofdmDataModFmtIn"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMDataModFmtSel
        {
            // The key string differs from the property name. Code reading the store directly has
            // to use the key exactly as written in these accessors.
            get { return (System.Int32)m_Variables["fofdmDataModSel"].Value; }
            set { m_Variables["fofdmDataModSel"].Value = value; }
        }
        
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean DoBurstSearching
        {
            get { return (System.Boolean)m_Variables["DoBurstSearching"].Value; }
            set { m_Variables["DoBurstSearching"].Value = value; }
        }
        
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMEqTraining
        {
            get { return (System.Int32)m_Variables["ofdmEqTraining"].Value; }
            set { m_Variables["ofdmEqTraining"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Double OFDMGuardIntervalLength
        {
            get { return (System.Double)m_Variables["ofdmGuardIntervalLength"].Value; }
            set { m_Variables["ofdmGuardIntervalLength"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMMaximumResultLength
        {
            get { return (System.Int32)m_Variables["ofdmMaximumResultLength"].Value; }
            set { m_Variables["ofdmMaximumResultLength"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMMeasInterval
        {
            get { return (System.Int32)m_Variables["ofdmMeasInt"].Value; }
            set { m_Variables["ofdmMeasInt"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMMeasOffset
        {
            get { return (System.Int32)m_Variables["ofdmMeasOffset"].Value; }
            set { m_Variables["ofdmMeasOffset"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMMirrorFreq
        {
            get { return (System.Boolean)m_Variables["ofdmMirrorFreq"].Value; }
            set { m_Variables["ofdmMirrorFreq"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMResultLengthAuto
        {
            get { return (System.Boolean)m_Variables["ofdmResultLengthAuto"].Value; }
            set { m_Variables["ofdmResultLengthAuto"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMResLenIn
        {
            get { return (System.Int32)m_Variables["ofdmResultLengthIn"].Value; }
            set { m_Variables["ofdmResultLengthIn"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMStd
        {
            get { return (System.Int32)m_Variables["ofdmStd"].Value; }
            set { m_Variables["ofdmStd"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMSubcarrierIndex
        {
            get { return (System.Int32)m_Variables["ofdmSubcarrierIndex"].Value; }
            set { m_Variables["ofdmSubcarrierIndex"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMSubcarrierSel
        {
            get { return (System.Int32)m_Variables["ofdmSubcarrierSelect"].Value; }
            set { m_Variables["ofdmSubcarrierSelect"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Double OFDMSubcarrierSpacing
        {
            get { return (System.Double)m_Variables["ofdmSubcarrierSpacing"].Value; }
            set { m_Variables["ofdmSubcarrierSpacing"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Double OFDMHESubcarrierSpacing
        {
            get { return (System.Double)m_Variables["ofdmHESubcarrierSpacing"].Value; }
            set { m_Variables["ofdmHESubcarrierSpacing"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Double OFDMSymTimeAdj
        {
            get { return (System.Double)m_Variables["ofdmSymbolTimeAdjust"].Value; }
            set { m_Variables["ofdmSymbolTimeAdjust"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMSymTimeAdjSel
        {
            get { return (System.Int32)m_Variables["ofdmSymbolTimeAdjustSel"].Value; }
            set { m_Variables["ofdmSymbolTimeAdjustSel"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMSyncType
        {
            get { return (System.Int32)m_Variables["ofdmSyncType"].Value; }
            set { m_Variables["ofdmSyncType"].Value = value; }
        }


        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMTrkAmp
        {
            get { return (System.Boolean)m_Variables["ofdmTrkAmp"].Value; }
            set { m_Variables["ofdmTrkAmp"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMTrkPhase
        {
            get { return (System.Boolean)m_Variables["ofdmTrkPhase"].Value; }
            set { m_Variables["ofdmTrkPhase"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMTrkTiming
        {
            get { return (System.Boolean)m_Variables["ofdmTrkTiming"].Value; }
            set { m_Variables["ofdmTrkTiming"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMTrkMode
        {
            get { return (System.Int32)m_Variables["ofdmTrkMode"].Value; }
            set { m_Variables["ofdmTrkMode"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMCarrIQEstimation
        {
            get { return (System.Boolean)m_Variables["OfdmCarrIQEst"].Value; }
            set { m_Variables["OfdmCarrIQEst"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMUndoEq
        {
            get { return (System.Boolean)m_Variables["ofdmUndoEq"].Value; }
            set { m_Variables["ofdmUndoEq"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMFFTLength
        {
            get { return (System.Int32)m_Variables["ofdmFFTLength"].Value; }
            set { m_Variables["ofdmFFTLength"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMIQNormalize
        {
            get { return (System.Boolean)m_Variables["ofdmIQNormalize"].Value; }
            set { m_Variables["ofdmIQNormalize"].Value = value; }
        }
        
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMIQCompensation
        {
            get { return (System.Boolean)m_Variables["ofdmIQCompensation"].Value; }
            set { m_Variables["ofdmIQCompensation"].Value = value; }
        }
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMIQGainImbalanceCompensation
        {
            get { return (System.Boolean)m_Variables["ofdmIqGainImbalanceCompensation"].Value; }
            set { m_Variables["ofdmIqGainImbalanceCompensation"].Value = value; }
        }
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMIQQuadratureErrorCompensation
        {
            get { return (System.Boolean)m_Variables["ofdmIqQuadratureErrorCompensation"].Value; }
            set { m_Variables["ofdmIqQuadratureErrorCompensation"].Value = value; }
        }
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMIQTimingSkewCompensation
        {
            get { return (System.Boolean)m_Variables["ofdmIqTimingSkewCompensation"].Value; }
            set { m_Variables["ofdmIqTimingSkewCompensation"].Value = value; }
        }
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Boolean OFDMFromHTSIG
        {
            get { return (System.Boolean)m_Variables["ofdmFromHTSIG"].Value;}
            set { m_Variables["ofdmFromHTSIG"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public System.Int32 OFDMGuardIntervalSel
        {
            get { return (System.Int32)m_Variables["ofdmGuardIntervalSel"].Value; }
            set { m_Variables["ofdmGuardIntervalSel"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool OfdmEnableDecode
        {
            get { return (bool)m_Variables["ofdmEnableDecode"].Value; }
            set { m_Variables["ofdmEnableDecode"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int OFDM11acMIMOUsageType
        {
            get { return (System.Int32)m_Variables["ofdm11acMIMOUsageType"].Value; }
            set { m_Variables["ofdm11acMIMOUsageType"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int OFDM11acTxChans
        {
            get { return (System.Int32)m_Variables["ofdm11acTxChans"].Value; }
            set { m_Variables["ofdm11acTxChans"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int OFDM11acStreams
        {
            get { return (System.Int32)m_Variables["ofdm11acStreams"].Value; }
            set { m_Variables["ofdm11acStreams"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int OFDM11acUserSel
        {
            get { return (System.Int32)m_Variables["ofdm11acUserSel"].Value; }
            set { m_Variables["ofdm11acUserSel"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int OFDM11acFreqSync
        {
            get { return (System.Int32)m_Variables["ofdm11acFreqSync"].Value; }
            set { m_Variables["ofdm11acFreqSync"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool OFDM11acTwo80AvoidImage
        {
            get { return (bool)m_Variables["OFDM11acTwo80AvoidImage"].Value; }
            set { m_Variables["OFDM11acTwo80AvoidImage"].Value = value; }
        }

        /// <summary>
        /// The property name and the store key differ. OFDM11axLTFSize reads and writes the
        /// "ofdm11axHELTFMode" entry.
        /// </summary>
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int OFDM11axLTFSize
        {
            get { return (System.Int32)m_Variables["ofdm11axHELTFMode"].Value; }
            set { m_Variables["ofdm11axHELTFMode"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int OFDM11axLTFSizeModeSel
        {
            get { return (System.Int32)m_Variables["ofdm11axHELTFModeSel"].Value; }
            set { m_Variables["ofdm11axHELTFModeSel"].Value = value; }
        }

        /// <summary>
        /// Uses the same "ofdm11axRuAllocation" key as OFDM11axRuAllocation below, so setting
        /// either property changes the value both return.
        /// </summary>
        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool OFDM11axRuAllocationAutoDetect
        {
            get { return (bool)m_Variables["ofdm11axRuAllocation"].Value; }
            set { m_Variables["ofdm11axRuAllocation"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool OFDM11axUpper80M
        {
            get { return (bool)m_Variables["ofdm11axIsR80M"].Value; }
            set { m_Variables["ofdm11axIsR80M"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool OFDM11axRuAllocation
        {
            get { return (bool)m_Variables["ofdm11axRuAllocation"].Value; }
            set { m_Variables["ofdm11axRuAllocation"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int OFDM11axSIGBSymbols
        {
            // Several 11ax keys contain spaces and hyphens. They must match character for
            // character, or the indexer looks up a different entry.
            get { return (System.Int32)m_Variables["SIG-B Symbols"].Value; }
            set { m_Variables["SIG-B Symbols"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public float[] OFDM11axRuSizeV
        {
            // The per-RU and per-user vectors are stored as float arrays, except the RU state
            // vector, which holds bool[]. Each getter returns the array object held in the store.
            get { return (float[])m_Variables["Vector-RU Size"].Value; }
            set { m_Variables["Vector-RU Size"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool[] OFDM11axRuStateV
        {
            get { return (bool[])m_Variables["Vector-RU State"].Value; }
            set { m_Variables["Vector-RU State"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public float[] OFDM11axnumOfUsersPerRuV
        {
            get { return (float[])m_Variables["Vector-Number of Users Per each RU"].Value; }
            set { m_Variables["Vector-Number of Users Per each RU"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public float[] OFDM11axNumOfTxChainsPerRuV
        {
            get { return (float[])m_Variables["Vector-Number of Tx Chains Per each RU"].Value; }
            set { m_Variables["Vector-Number of Tx Chains Per each RU"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public float[] OFDM11axNumOfStsPerUserV
        {
            get { return (float[])m_Variables["Vector-Number of STS Per each user in each RU"].Value; }
            set { m_Variables["Vector-Number of STS Per each user in each RU"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public float[] OFDM11axModulationFormatPerUserV
        {
            get { return (float[])m_Variables["Vector-Modulation Format Per each user in each RU"].Value; }
            set { m_Variables["Vector-Modulation Format Per each user in each RU"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public float[] OFDM11axMcsPerUserV
        {
            get { return (float[])m_Variables["Vector-MCS Per each user in each RU"].Value; }
            set { m_Variables["Vector-MCS Per each user in each RU"].Value = value; }
        }
        /// <summary>
        /// The segment number and the two segment frequencies have no Category attribute. Their
        /// property names do not match their store keys exactly.
        /// </summary>
        public SegmentType SegmentNum
        {
            get { return (SegmentType)m_Variables["SegmentNum"].Value; }
            set { m_Variables["SegmentNum"].Value = value; }
        }
        public double FreqencySegment1
        {
            get { return (double)m_Variables["FrequencySegment1"].Value; }
            set { m_Variables["FrequencySegment1"].Value = value; }
        }
        public double FreqencySegment2
        {
            get { return (double)m_Variables["FrequencySegment2"].Value; }
            set { m_Variables["FrequencySegment2"].Value = value; }
        }

        /// <summary>
        /// The selected standard decides which header check CheckError performs: the 11n check for
        /// N and NLower40, or the DSSS check for DSSS.
        /// </summary>
        public WLANRadioStandard RadioStd //OFDM Select Radio Standard
        {
            get { return (WLANRadioStandard)m_Variables["RadioStd"].Value; }
            set { m_Variables["RadioStd"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool SmoothEqFilt
        {
            get { return (bool)m_Variables["SmoothEqFilter"].Value; }
            set { m_Variables["SmoothEqFilter"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public int SmoothEqFiltLen
        {
            get { return (int)m_Variables["SmoothEqFiltLen"].Value; }
            set { m_Variables["SmoothEqFiltLen"].Value = value; }
        }

        [System.ComponentModel.Category("Wlan Mac Parameters")]
        public bool fofdmEqUseLLtf
        {
            get { return (bool)m_Variables["EqUseLLtf"].Value; }
            set { m_Variables["EqUseLLtf"].Value = value; }
        }

        /// <summary>
        /// Reads and writes the "Enable Bebop MFG Mediator" entry. This property also has no
        /// Category attribute.
        /// </summary>
        public bool EnableBebopMFG//MFG mode or not
        {
            get { return (bool)m_Variables["Enable Bebop MFG Mediator"].Value; }
            set { m_Variables["Enable Bebop MFG Mediator"].Value = value; }
        }

        #endregion
    }
}
