/*
 * Exposes the settings and results of a WiMAX OFDMA EVM measurement as typed properties over a
 * shared table of named entries, m_Variables, and manages the memory held by large result arrays.
 * Each parameter property reads and writes one entry through a fixed string key and casts the
 * stored value to the property type. Each result property only reads its entry. Setting Enabled
 * drives the resource lifecycle. Turning it on calls PrepareResources, which selects the OFDMA
 * mediator and resizes the manual burst profile collections. Turning it off calls
 * ReleaseResources, which finds array data by reflection and drops it.
 */
using System;
using System.Data;
using Agilent.Common.MemoryManager;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Parameters and results of the Bebop OFDMA EVM handler.
    /// </summary>
    public partial class BebopOfdmaEvmHandler : BebopHandlerBase, IDisposable
    {
        /// <summary>
        /// Fixed capacity limits for zones, bursts, symbols, subchannels and subcarriers. As const
        /// fields they are static literals, so the instance-only reflection pass in
        /// ReleaseResources never visits them.
        /// </summary>
        private const int MaxZoneNumber = 16;
        private const int MaxBurstNumber = 32;
        // Maximum number of symbols is 70000.
        private const int MaxSymbolNumber = 70000;
        private const int MaxTimeSymbolNumber = 200;
        private const int MaxSubchNumber = 350;
        private const int MaxSubCarrierNumber = 4096;
        // The max subcarrier symbols are 20 symbols * 4096 subcarriers.
        private const int MaxSubCarrierSymbolNumber = 819200;

        // The engine thread.
        private EngineThread m_thread;

        /// <summary>
        /// A bool field. ReleaseResources only acts on array and ManagedVector fields, so this flag
        /// keeps its value when the handler is disabled.
        /// </summary>
        private bool parameterChanged;
       
        /// <summary>
        /// Readies the handler for measuring. The Enabled setter calls it every time Enabled is set
        /// to true. The mediator is chosen before the measurement is set, and the measurement is
        /// given String.Empty.
        /// </summary>
        public override void PrepareResources()
        {
            // When BebopInterface is null, both interface calls are skipped. The burst profile
            // resizing below still runs, so those two fields must already hold objects.
            if (BebopInterface != null)
            {
                BebopInterface.setMediator("wman_ofdma");
                BebopInterface.setMeasurement(String.Empty);
            }
            // Sets the manual downlink (DCD) burst profile collection to 13 entries and the uplink
            // (UCD) collection to 11. These are the only collections this method re-creates or
            // resizes; any array cleared by ReleaseResources is not rebuilt here.
            m_ManualDcdBurstProfileArray.Resize(13);
            m_ManualUcdBurstProfileArray.Resize(11);
        }

        /// <summary>
        /// This will free the resources and clears the large arrays in the
        /// evm handler. This is normally called when the evm handler is disabled.
        /// </summary>
        public override void ReleaseResources()
        {
            // Use reflectionn to find all the arrays and clear the memory in this
            // evm handler. When the evm handler is enabled, the arrays can be prepared
            // by calling PrepareResources().
            System.Reflection.FieldInfo[] fields = (GetType()).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            // The field list comes from the runtime type with the Instance, Public and NonPublic
            // flags. Static fields are excluded. Private fields declared in base classes are not
            // returned by reflection on a derived type, so the loop sees this class's own fields
            // plus non-private base fields.
            foreach (System.Reflection.FieldInfo fieldInfo in fields)
            {
                // IsSubclassOf(typeof(Array)) is true for every array type, such as bool[] or
                // float[], whatever its element type or rank. The field itself is set to null, so
                // code that reads such a field afterwards gets null until a new array is assigned.
                if (fieldInfo.FieldType.IsSubclassOf(typeof(Array)))
                {
                    fieldInfo.SetValue(this, null);
                }
                else if (fieldInfo.FieldType.Equals(typeof(ManagedVector)))
                {
                    // FieldType.Equals matches exactly ManagedVector, so a field declared as a
                    // subclass of it is not handled. The vector object stays in the field, and
                    // only its Data is dropped.
                    var v = (ManagedVector)fieldInfo.GetValue(this);
                    // Data is cleared only when it currently holds an array. A vector whose Data
                    // is some other kind of object keeps it.
                    if (v.Data is Array)
                    {
                        v.Data = null;
                    }
                }
            }

            // After the sweep, the demodulated-bits entry is replaced with a zero-length bool
            // array. SymBV then returns an empty array instead of the bits from the last
            // measurement.
            bool[] result = new bool[0];
            m_Variables["fofdmSymBV"].Value = result;
        }

        /// <summary>
        /// The setter updates the base flag first and then runs the matching lifecycle method, even
        /// when the value has not changed. Setting true twice calls PrepareResources twice, and
        /// setting false twice runs the reflection sweep twice.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                if (!value)
                {
                    // Disabling clears the large arrays. Enabling again does not restore them,
                    // because PrepareResources itself does not recreate them.
                    ReleaseResources();
                }
                else
                {
                    PrepareResources();
                }
            } // end set
        }

        #region Properites
        #region Evm Handler Parameters

        /// <summary>
        /// Use data burst portion of signal for evm analysis measurement.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Use Data Burst Analysis")]
        public bool UseDataBurstAnalysis
        {
            // Reads the flag stored under "wmanOfdmaUseDataBurstAnalysis". As with every property
            // here, the getter and setter share one key, so the value read is whatever was last
            // stored in that entry, by this property or by any other writer of m_Variables.
            get
            {
                return (bool)m_Variables["wmanOfdmaUseDataBurstAnalysis"].Value;
            }
            set 
            {
                this.m_Variables["wmanOfdmaUseDataBurstAnalysis"].Value = value;
            }
        }

        /// <summary>
        /// Determine if to enforce standard BW.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Determine if to enforce standard BW")]
        public bool EnforceStdBW
        {
            // Stored under "EnforceStdBw", whose casing differs from the property name. Code that
            // looks the entry up directly must use this exact spelling.
            get
            {
                return (bool)m_Variables["EnforceStdBw"].Value;
            }
            set
            {
                this.m_Variables["EnforceStdBw"].Value = value;
            }
        }

        /// <summary>
        /// Channel bandwith in Hz.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Signal Channel Bandwidth")]
        public double BW
        {
            // Bandwidth in hertz, stored as a double under "wmanBW". Together with BWRatio it
            // fixes the non-oversampled sample rate.
            get
            {
                return (double)m_Variables["wmanBW"].Value;
            }
            set 
            {
                this.m_Variables["wmanBW"].Value = value;
            }
        }

        /// <summary>
        /// Bandwidth oversampling.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Non-oversampled sample rate for OFDMA is BW*BWRatio.")]
        public double BWRatio
        {
            // The multiplier applied to BW to get the non-oversampled rate. For example, a BW of
            // 10e6 Hz with a BWRatio of 1.12 gives 11.2e6 samples per second. Only the ratio is
            // stored here; the product is not computed or cached.
            get
            {
                return (double)m_Variables["wmanBWRatio"].Value;
            }
            set 
            {
                this.m_Variables["wmanBWRatio"].Value = value;
            }
        }

        /// <summary>
        /// Determine if data are 256 QAM modulated or not.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not the signal contains 256 QAM capability, not tested at all, probably does not work.")]
        public bool DataMod256QAM
        {
            // A plain bool stored under "wmanDataMod256QAM". It is independent of DataModSel and
            // is not validated against it.
            get
            {
                return (bool)m_Variables["wmanDataMod256QAM"].Value;
            }
            set 
            {
                this.m_Variables["wmanDataMod256QAM"].Value = value;
            }
        }

        /// <summary>
        /// Data modulation selection.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("selects how data burst modulation detection is performed")]
        public bool DataModSel
        {
            // Described as selecting how modulation detection is done, but stored as a bool under
            // "fofdmDataModSel". It therefore offers exactly two choices.
            get
            {
                return (bool)m_Variables["fofdmDataModSel"].Value;
            }
            set 
            {
                this.m_Variables["fofdmDataModSel"].Value = value;
            }
        }

        /// <summary>
        /// Equalizer training.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("selects how equalizer training is performed")]
        public WiMaxVsaDigDemodFOFDMEqTraining EqTraining
        {
            // The stored entry is cast to the WiMaxVsaDigDemodFOFDMEqTraining enum on read. The
            // setter stores the given enum value without range checking.
            get
            {
                return (WiMaxVsaDigDemodFOFDMEqTraining)m_Variables["fofdmEqTraining"].Value;
            }
            set 
            {
                this.m_Variables["fofdmEqTraining"].Value = value;
            }
        }

        /// <summary>
        /// FFT length.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("fft length of signal, 128, 512, 1024, 2048")]
        public WiMaxVsaOFDMAFftSize FFTLength
        {
            // Typed as the WiMaxVsaOFDMAFftSize enum rather than an int, so callers choose a size
            // from that enum. The setter stores it unchanged.
            get
            {
                return (WiMaxVsaOFDMAFftSize)m_Variables["wmanOfdmaFFTLength"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaFFTLength"].Value = value;
            }
        }

        /// <summary>
        /// Link type.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Set/Get Link Type (Downlink/Uplink)")]
        public WiMaxVsaOFDMASubFrameType LinkType
        {
            // Selects downlink or uplink. Several parameters here apply to only one direction,
            // according to their descriptions: UseMcFilt and PmblIndx for downlink, and the sync
            // search settings and blind sync for uplink.
            get
            {
                return (WiMaxVsaOFDMASubFrameType)m_Variables["wmanOfdmaLinkType"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaLinkType"].Value = value;
            }
        }

        /// <summary>
        /// Frame length.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Frame Length in second")]
        public double FrameLen
        {
            // Frame length in seconds, stored under "WMANOFDMA Frame Length". That key contains
            // spaces and upper case and must be spelled exactly.
            get
            {
                return (double)m_Variables["WMANOFDMA Frame Length"].Value;
            }
            set 
            {
                this.m_Variables["WMANOFDMA Frame Length"].Value = value;
            }
        }

        /// <summary>
        /// Ratio of downlink portion of refram data.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Downlink ratio.")]
        public double DownlinkRatio
        {
            // The downlink share of the frame, stored as a double. The setter enforces no bounds,
            // so values outside 0 to 1 are stored as given.
            get
            {
                return (double)m_Variables["DownlinkRatio"].Value;
            }
            set 
            {
                this.m_Variables["DownlinkRatio"].Value = value;
            }
        }

        /// <summary>
        /// Use mcfilter for downlink.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Determine if use MC Filter (only for Downlink)")]
        public bool UseMcFilt
        {
            // Meaningful only for downlink according to its description. The setter stores it
            // regardless of LinkType.
            get
            {
                return (bool)m_Variables["fofdmUseMcFilt"].Value;
            }
            set 
            {
                m_Variables["fofdmUseMcFilt"].Value = value;
            }
        }

        /// <summary>
        /// Frame number index.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Frame Number Index")]
        public int FrameNumIndex
        {
            // Stored under "wmanOfdmaFrameNumber" and cast to int on read.
            get
            {
                return (int)m_Variables["wmanOfdmaFrameNumber"].Value;
            }
            set 
            {
                this.m_Variables["wmanOfdmaFrameNumber"].Value = value;
            }
        }

        /// <summary>
        /// Guard interval.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Guard Interval Ratio")]
        public double GuardInt
        {
            // The guard interval as a ratio rather than a time, stored as a double under
            // "fofdmGuardInt". Changing BW therefore does not change the stored value.
            get
            {
                return (double)m_Variables["fofdmGuardInt"].Value;
            }
            set 
            {
                m_Variables["fofdmGuardInt"].Value = value;
            }
        }

        /// <summary>
        /// Set/Get mirror frequency flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not to enable frequency mirroring")]
        public bool MirrorFreq
        {
            // Frequency mirroring flag, stored under "fofdmMirrorFreq". No other property here
            // reads or changes it.
            get
            {
                return (bool)m_Variables["fofdmMirrorFreq"].Value;
            }
            set 
            {
                m_Variables["fofdmMirrorFreq"].Value = value;
            }
        }

        /// <summary>
        /// Preamble index.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Preamble index for the Downlink signal")]
        public int PmblIndx
        {
            // Preamble index for downlink. It is stored separately from PmblAuto, and nothing here
            // makes one override the other.
            get
            {
                return (int)m_Variables["wmanOfdmaPmblIndx"].Value;
            }
            set 
            {
                this.m_Variables["wmanOfdmaPmblIndx"].Value = value;
            }
        }

        /// <summary>
        /// Preamble auto flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Preamble Index Automated ... Not work currently??")]
        public bool PmblAuto
        {
            // Stored as given under "wmanOfdmaPmblAuto". Setting it does not change PmblIndx.
            get
            {
                return (bool)m_Variables["wmanOfdmaPmblAuto"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaPmblAuto"].Value = value;
            }
        }

        /// <summary>
        /// Track amplitude flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not to enable Amplitude tracking")]
        public bool TrkAmp
        {
            // Amplitude, phase and timing tracking are three separate entries. The setters do not
            // check any combination, so all three can be on or off in any mix.
            get
            {
                return (bool)m_Variables["fofdmTrkAmp"].Value;
            }
            set 
            {
                m_Variables["fofdmTrkAmp"].Value = value;
            }
        }

        /// <summary>
        /// Track phase flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not to enable Phase tracking")]
        public bool TrkPhase
        {
            // Phase tracking flag, independent of TrkAmp and TrkTiming.
            get
            {
                return (bool)m_Variables["fofdmTrkPhase"].Value;
            }
            set 
            {
                m_Variables["fofdmTrkPhase"].Value = value;
            }
        }

        /// <summary>
        /// Track timing flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not to enable Timing tracking")]
        public bool TrkTiming
        {
            // Timing tracking flag, independent of SymTimeAdj, which stores a manual timing
            // adjustment as a separate entry.
            get
            {
                return (bool)m_Variables["fofdmTrkTiming"].Value;
            }
            set 
            {
                m_Variables["fofdmTrkTiming"].Value = value;
            }
        }

        /// <summary>
        /// Symbol timing adjustment parameter.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Manual adjustment for clock recovery/ symbol timing")]
        public double SymTimeAdj
        {
            // Stored as a double with no unit conversion or limit applied here.
            get
            {
                return (double)m_Variables["fofdmSymTimeAdj"].Value;
            }
            set 
            {
                m_Variables["fofdmSymTimeAdj"].Value = value;
            }
        }

        /// <summary>
        /// Use boosting level flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not to use the defined Boosting levels (TRUE), or to auto-detect and compensate for the boosting level from the data (FALSE)")]
        public bool UseBoostingLevel
        {
            // True uses the defined boosting levels; false auto-detects them from the data.
            // Per-burst boosting is a separate entry, UseZoneBoosting.
            get
            {
                return (bool)m_Variables["wmanOfdmaDataBurstUseBoosting"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaDataBurstUseBoosting"].Value = value;
            }
        }

        /// <summary>
        /// Use pre-frequency estimator flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not to enable the pre frequency estimation for wider lock range capability (only used if BlindSync is not used)")]
        public bool UsePreFreqEstimator
        {
            // According to its description, this takes effect only when blind sync is not used, so
            // its effect depends on UseBlinkSync. The two are still stored independently.
            get
            {
                return (bool)m_Variables["wmanOfdmaUsePreFreqEstimator"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaUsePreFreqEstimator"].Value = value;
            }
        }

        /// <summary>
        /// Use blind sync flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Determines if \"blind\" SYNC search shold be used for Uplink synchronization (more robust against setup mismatch)")]
        public bool UseBlinkSync
        {
            // Reads and writes the entry keyed "wmanOfdmaUseBlindSync".
            get
            {
                return (bool)m_Variables["wmanOfdmaUseBlindSync"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaUseBlindSync"].Value = value;
            }
        }

        /// <summary>
        /// Use zone boosting flag.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not the signal contains per burst boosting")]
        public bool UseZoneBoosting
        {
            get
            {
                return (bool)m_Variables["ofdmaUseZoneBoosting"].Value;
            }
            set 
            {
                m_Variables["ofdmaUseZoneBoosting"].Value = value;
            }
        }

        /// <summary>
        /// Cell ID of the signal.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Cell ID from standard from preamble")]
        public int CellID
        {
            // Cell identifier cast to int on read, with no range check in the setter.
            get
            {
                return (int)m_Variables["wmanOfdmaCellID"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaCellID"].Value = value;
            }
        }

        /// <summary>
        /// Segment ID of the signal.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("SegmentID from standard from preamble. Also used to define used preamble subcarriers.")]
        public int SegNum
        {
            // Segment number, also used to choose the preamble subcarriers. It is stored as an int
            // with no range check.
            get
            {
                return (int)m_Variables["wmanOfdmaSegNum"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaSegNum"].Value = value;
            }
        }

        /// <summary>
        /// Number of subcarriers to use in the calculation.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("restricts computations to SubcarSet selection by this number of subcarriers")]
        public int SubcarrierInterval
        {
            // Shares the key "wmanOfdmaSubcarrierInterval" with ZoneNumSubcarriers, so setting
            // either changes what both return. For example, setting SubcarrierInterval to 24 makes
            // ZoneNumSubcarriers read 24.
            get
            {
                return (int)m_Variables["wmanOfdmaSubcarrierInterval"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaSubcarrierInterval"].Value = value;
            }
        }

        /// <summary>
        /// Start subcarrier index to use in the calculation.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("restricts computations to SubcarSet selection starting at this subcarrier index")]
        public int SubcarIndx
        {
            // Shares the key "wmanOfdmaSubcarIndx" with ZoneSubcarMin. Writing either property
            // overwrites the value seen through the other.
            get
            {
                return (int)m_Variables["wmanOfdmaSubcarIndx"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaSubcarIndx"].Value = value;
            }
        }

        /// <summary>
        /// Number of subcarriers to use in the current zone.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Specify number of subcarriers in the zone.")]
        public int ZoneNumSubcarriers
        {
            // Reads and writes the same entry as SubcarrierInterval, so both properties always
            // hold the same number.
            get
            {
                return (int)m_Variables["wmanOfdmaSubcarrierInterval"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaSubcarrierInterval"].Value = value;
            }
        }

        /// <summary>
        /// Start subcarrier number to use in the current zone.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Specify start index of subcarrier in the zone.")]
        public int ZoneSubcarMin
        {
            // Reads and writes the same entry as SubcarIndx, so it is the same start index under
            // another name.
            get
            {
                return (int)m_Variables["wmanOfdmaSubcarIndx"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaSubcarIndx"].Value = value;
            }
        }

        /// <summary>
        /// Stop subcarrier number to use in the current zone.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Specify stop index of subcarrier in the zone.")]
        public int ZoneSubcarMax
        {
            // Unlike the start index and the count, the stop index has its own key,
            // "ZoneSubcarMax". It is not derived from ZoneSubcarMin plus ZoneNumSubcarriers, so
            // the three values can disagree if they are set inconsistently.
            get
            {
                return (int)m_Variables["ZoneSubcarMax"].Value;
            }
            set 
            {
                m_Variables["ZoneSubcarMax"].Value = value;
            }
        }

        /// <summary>
        /// Subcarrier to use in the calculation.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("used to determine how subcarrieres are analyzed by which have been selected")]
        public WiMaxVsaOFDMASubCarrierSelect SubcarSel
        {
            // Cast to the WiMaxVsaOFDMASubCarrierSelect enum on read. Together with SubcarIndx and
            // SubcarrierInterval it picks which subcarriers are analyzed.
            get
            {
                return (WiMaxVsaOFDMASubCarrierSelect)m_Variables["fofdmSubcarSel"].Value;
            }
            set 
            {
                m_Variables["fofdmSubcarSel"].Value = value;
            }
        }

        /// <summary>
        /// Subcarrier type to use in the calculation.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not to use all the subchannels in the output vector results, or to force inactive subcarriers to zero values (does not affect result metrics like EVM, just vector results like evmV)")]
        public bool EVMAllSubchan
        {
            // Per its description, this changes only vector results such as the error vector, not
            // scalar metrics like EVM.
            get
            {
                return (bool)m_Variables["wmanOfdmaEVMAllSubchan"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaEVMAllSubchan"].Value = value;
            }
        }

        /// <summary>
        /// OFDMA definition (manual or map).
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("How WiMax OFDMA map is defined: Manual/Map File/Auto. Auto is now being enhanced.")]
        public WiMaxVsaOFDMADefinition OfdmaDefinition
        {
            // Decides which object describes the frame. Map is used in map-file mode. In manual
            // mode, DLZone or ULZone is used, depending on LinkType.
            get
            {
                return (WiMaxVsaOFDMADefinition)m_Variables["Definition"].Value;
            }
            set 
            {
                m_Variables["Definition"].Value = value;
            }
        }

        /// <summary>
        /// The OFDMA map.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("WiMax Map Class instance. This is used when OfdmaDefinition is \"MapFile\"")]
        public WiMaxOfdmaMap Map
        {
            // The getter casts the stored object to WiMaxOfdmaMap, so the entry must hold that
            // type or null when read.
            get
            {
                return (WiMaxOfdmaMap)m_Variables["Zone Map Info"].Value;
            }
            set 
            {
                m_Variables["Zone Map Info"].Value = value;
            }
        }

        /// <summary>
        /// The downlink zone pareameter (manual mode).
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("WiMax Downlink Zone Class instance. This is used when OfdmaDefinition is \"Manual\" and Downlink mode")]
        public WiMaxOfdmaDownlinkZone DLZone
        {
            // Stored under a long descriptive key, "Downlink Zone Info (WiMaxDownlinkZone class)",
            // which must match exactly.
            get
            {
                return (WiMaxOfdmaDownlinkZone)m_Variables["Downlink Zone Info (WiMaxDownlinkZone class)"].Value;
            }
            set 
            {
                m_Variables["Downlink Zone Info (WiMaxDownlinkZone class)"].Value = value;
            }
        }

        /// <summary>
        /// The uplink zone pareameter (manual mode).
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("WiMax Uplink Zone Class instance. This is used when OfdmaDefinition is \"Manual\" and Uplink mode")]
        public WiMaxOfdmaUplinkZone ULZone
        {
            // Uplink counterpart of DLZone, stored under "Uplink Zone Info (WiMaxUplinkZone
            // class)".
            get
            {
                return (WiMaxOfdmaUplinkZone)m_Variables["Uplink Zone Info (WiMaxUplinkZone class)"].Value;
            }
            set 
            {
                m_Variables["Uplink Zone Info (WiMaxUplinkZone class)"].Value = value;
            }
        }

        /// <summary>
        /// Measurement region interval setting.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Measurement region interval (in symbols)")]
        public int MeasRegInterval
        {
            // Measured in symbols, not samples. The result PreDemodPts reports the sample count
            // that corresponds to this interval.
            get
            {
                return (int)m_Variables["MeasRegInterval"].Value;
            }
            set 
            {
                m_Variables["MeasRegInterval"].Value = value;
            }
        }

        /// <summary>
        /// Measurement region offset setting
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Measurement region offset (in symbols)")]
        public int MeasRegOffset
        {
            // Symbol offset of the measurement region. The result PreDemodStart reports the
            // matching sample position.
            get
            {
                return (int)m_Variables["MeasRegOffset"].Value;
            }
            set 
            {
                m_Variables["MeasRegOffset"].Value = value;
            }
        }

        /// <summary>
        /// Set/Get the enable state of pulse detection search parameter
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("True/False, whether or not to enable Pulse detection")]
        public bool PulsSearchEnabled
        {
            // Pulse detection flag, stored under "wmanOfdmaPulsSearchEnabled".
            get
            {
                return (bool)m_Variables["wmanOfdmaPulsSearchEnabled"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaPulsSearchEnabled"].Value = value;
            }
        }

        /// <summary>
        /// Set/Get the OFDMA Sync Search length
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Length in samples to search over for uplink synchronization method (pilot sync)")]
        public int SyncSearchLengthInSamples
        {
            // Measured in samples, unlike the measurement region, which is in symbols. With an
            // offset of 1000 and a length of 5000, the uplink sync search covers a 5000-sample
            // window that begins 1000 samples into the input.
            get
            {
                return (int)m_Variables["wmanOfdmaSyncSearchLengthInSamples"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaSyncSearchLengthInSamples"].Value = value;
            }
        }

        /// <summary>
        /// Set/Get the SyncSearchOffsetInSamples
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Number of samples to offset from start of input data to search for signal synchronization (uplink only)")]
        public int SyncSearchOffsetInSamples
        {
            // The sample offset into the input at which the uplink sync search starts. It is
            // stored without bounds checking.
            get
            {
                return (int)m_Variables["wmanOfdmaSyncSearchOffsetInSamples"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaSyncSearchOffsetInSamples"].Value = value;
            }
        }

        /// <summary>
        /// Subchannel Group Bit Mask.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Subchannel Group Bit Mask of 6 subch groups.")]
        public bool[] SubchannelGroupBitmMask
        {
            get
            {
                // The six subchannel groups are packed as bits 0 to 5 of one int entry, and the
                // getter unpacks them.
                int mask = (int)m_Variables["wmanOfdmaSubCarGroupBitMask"].Value;

                // Only the low six bits are read. Any higher bits in the stored int are ignored.
                for (int i = 0; i < 6; i++)
                {
                    // Bit i becomes element i. For example, a stored mask of 37 (binary 100101)
                    // gives true, false, true, false, false, true.
                    m_BoolSubchannelGroupBitMask[i] = (mask & (1 << i)) != 0;
                }
                // Returns the same array instance on every call. Its contents are overwritten by
                // each read, so a caller that keeps the array sees it change on the next get.
                return m_BoolSubchannelGroupBitMask;

            }
            set
            {
                // Rebuilds the mask from scratch, so every bit not set by value ends up zero.
                int mask = 0;
                // Reads at most six elements. A shorter array leaves the missing groups cleared,
                // and extra elements are ignored. A null array throws when value.Length is read.
                for (int i = 0; i < 6 && i < value.Length; i++)
                {
                    // Convert.ToInt32 turns true into 1 and false into 0, so each true adds 2 to
                    // the power i. For example, true, true, false gives 1 + 2 = 3.
                    mask = mask + (Convert.ToInt32(value[i])) * (1 << i);
                }
                // Only the packed int is stored. The setter does not update the bool array
                // returned by the getter; that array is refreshed on the next read.
                m_Variables["wmanOfdmaSubCarGroupBitMask"].Value = mask;
            }
        }

        /// <summary>
        /// Set/Get Zonetype for Bebop handler.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Parameters")]
        [System.ComponentModel.Description("Zone Type for Bebop. 1 = PUSC, 2 = AMC, 3 = FUSC, 4 = OFUSC, 5 = OPUSC")]
        public int ZoneTypeBebop
        {
            get
            {
                // Plain int zone type code. The setter does not check it against the listed codes.
                return (int)m_Variables["wmanOfdmaZoneType"].Value;
            }
            set 
            {
                m_Variables["wmanOfdmaZoneType"].Value = value;
            }
        }
        #endregion

        #region EVM Handler Results

        /// <summary>
        /// Determines if a zone collision has occurred.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Zone Collision")]
        public bool ZoneCollision
        {
            // Result properties have no setter, so their entries change only through direct writes
            // to m_Variables. Reading them between runs returns the last values stored.
            get
            {
                return (bool)m_Variables["Zone Collided"].Value;
            }
        }

        /// <summary>
        /// Bits per symbol after slicing.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("number of bits per symbol for the output constelation results")]
        public int BitsPerSym
        {
            get
            {
                // Number of bits per symbol in the output constellation, cast to int.
                return (int)m_Variables["fofdmBitsPerSym"].Value;
            }
        }

        /// <summary>
        /// Common pilot error.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("common pilot error result")]
        public double CPE
        {
            get
            {
                // The single composite common pilot error value. CPEV holds the per-symbol values.
                return (double)m_Variables["fofdmCPE"].Value;
            }
        }

        /// <summary>
        /// Common pilot error vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("common pilot error result per symbol")]
        public ArraySegmentEx<float> CPEV
        {
            get
            {
                // Per-symbol common pilot error as a float segment, read from "fofdmCPEV".
                return (ArraySegmentEx<float>)m_Variables["fofdmCPEV"].Value;
            }
        }

        /// <summary>
        /// Carrier type vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("vector for subcarrier typing, enum for the protocal for subcarrier type. (0 Unused,1 Data (If it doesn't match one of the below values),2 Pilot,3 BPSK (Data),4 QPSK (Data),5 16QAM (Data),6 64QAM (Data),7 256QAM (Data),8 Unknown (Usually used for midambles, etc.)")]
        public ArraySegmentEx<float> CarrTypeV
        {
            get
            {
                // Carrier type codes are stored as floats. Comparisons must use values such as
                // 2.0f for pilots rather than an enum.
                return (ArraySegmentEx<float>)m_Variables["fofdmCarrTypeV"].Value;
            }
        }

        /// <summary>
        /// RMS EVM value.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("composite rms evm result")]
        public double EVM
        {
            get
            {
                // Composite RMS EVM across the analyzed carriers. The data-only figure is DataEVM.
                return (double)m_Variables["fofdmEVM"].Value;
            }
        }

        /// <summary>
        /// Peak EVM value.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("composite peak evm result")]
        public double EVMPk
        {
            get
            {
                // Composite peak EVM. Its location is given by EVMPkIdx and EVMPkSubcarIdx.
                return (double)m_Variables["fofdmEVMPk"].Value;
            }
        }

        /// <summary>
        /// Pk EVM symbol.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("composite peak evm result symbol index")]
        public int EVMPkIdx
        {
            get
            {
                // Symbol index of the composite peak. Together with EVMPkSubcarIdx it pins the
                // peak to one symbol and subcarrier.
                return (int)m_Variables["fofdmEVMPkIdx"].Value;
            }
        }

        /// <summary>
        /// Pk EVM symbol subcarrier.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("composite peak evm result subcarrier index")]
        public int EVMPkSubcarIdx
        {
            get
            {
                // Subcarrier index of the composite peak.
                return (int)m_Variables["fofdmEVMPkSubcarIdx"].Value;
            }
        }

        /// <summary>
        /// Equalization channel frequency response vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Equalization channel frequency response (spectral flatness)")]
        public ArraySegmentEx<float> EqChanFreqV
        {
            get
            {
                // Equalizer channel frequency response used for spectral flatness. The equalizer
                // impulse response is in EqImpV.
                return (ArraySegmentEx<float>)m_Variables["fofdmEqChanFreqV"].Value;
            }
        }

        /// <summary>
        /// Equalization impulse response vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Equalization impulse response vector")]
        public ArraySegmentEx<float> EqImpV
        {
            get
            {
                // Equalizer impulse response as a float segment.
                return (ArraySegmentEx<float>)m_Variables["fofdmEqImpV"].Value;
            }
        }

        /// <summary>
        /// Error vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Error Vector result")]
        public ArraySegmentEx<float> ErrVectV
        {
            get
            {
                // Error vector result. It relates to the measured IQ in MeasV and the reference IQ
                // in RefV.
                return (ArraySegmentEx<float>)m_Variables["fofdmErrVectV"].Value;
            }
        }

        /// <summary>
        /// Frequency error.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Composite Frequency error result")]
        public double FreqErr
        {
            get
            {
                // Composite frequency error. The downlink preamble-based estimate is reported
                // separately in PmblFreqErrV.
                return (double)m_Variables["fofdmFreqErr"].Value;
            }
        }

        /// <summary>
        /// IQ gain imbalance.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Composite I/Q Gain Imbalance")]
        public double IQGainImb
        {
            get
            {
                // The composite IQ impairments are read as four independent doubles: gain
                // imbalance, offset, quadrature error and timing skew.
                return (double)m_Variables["fofdmIQGainImb"].Value;
            }
        }

        /// <summary>
        /// IQ offset.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Composite I/Q Offset Result")]
        public double IQOffset
        {
            get
            {
                // Composite IQ offset.
                return (double)m_Variables["fofdmIQOffset"].Value;
            }
        }

        /// <summary>
        /// IQ qudrature error.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Composite I/Q Quadrature Error")]
        public double IQQuadErr
        {
            get
            {
                // Composite IQ quadrature error.
                return (double)m_Variables["fofdmIQQuadErr"].Value;
            }
        }

        /// <summary>
        /// IQ timing skew.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Composite I/Q Timing Skew")]
        public double IQTimingSkew
        {
            get
            {
                // Composite IQ timing skew.
                return (double)m_Variables["fofdmIQTimingSkew"].Value;
            }
        }

        /// <summary>
        /// IQ Measurement vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("IQ measured data used in EVM calculation")]
        public ArraySegmentEx<float> MeasV
        {
            get
            {
                // Measured IQ data used for EVM, as a float segment.
                return (ArraySegmentEx<float>)m_Variables["fofdmMeasV"].Value;
            }
        }

        /// <summary>
        /// IQ normalized factor.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("composite normalization factor for measured data (normalized to 1.0)")]
        public double NormFactor
        {
            get
            {
                // Normalization factor applied to the measured data, which is scaled to 1.0.
                return (double)m_Variables["fofdmNormFactor"].Value;
            }
        }

        /// <summary>
        /// Pilot error vecor magnitude (pilot EVM).
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("RMS Pilot EVM")]
        public double PilotEVM
        {
            get
            {
                // RMS EVM over pilots only.
                return (double)m_Variables["fofdmPilotEVM"].Value;
            }
        }

        /// <summary>
        /// Preamble frequency error vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("frequency error using Preamble sequency (downlink only)")]
        public ArraySegmentEx<float> PmblFreqErrV
        {
            get
            {
                // Frequency error from the preamble sequence. It is available for downlink only.
                return (ArraySegmentEx<float>)m_Variables["fofdmPmblFreqErrV"].Value;
            }
        }

        /// <summary>
        /// Number of samples for demodulation operation.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("number of samples for demod associated with  measurement interval parameter")]
        public double PreDemodPts
        {
            get
            {
                // A sample count, but stored and cast as a double, so the entry must hold a
                // double.
                return (double)m_Variables["fofdmPreDemodPts"].Value;
            }
        }

        /// <summary>
        /// Starting position of the demodulation before any adjustment.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("number of samples prior to demod associated with  measurement offset parameter")]
        public double PreDemodStart
        {
            get
            {
                // Sample position before demodulation that corresponds to MeasRegOffset, also
                // stored as a double.
                return (double)m_Variables["fofdmPreDemodStart"].Value;
            }
        }

        /// <summary>
        /// Reference vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("IQ reference vector")]
        public ArraySegmentEx<float> RefV
        {
            get
            {
                // Reference IQ vector for the EVM comparison.
                return (ArraySegmentEx<float>)m_Variables["fofdmRefV"].Value;
            }
        }

        /// <summary>
        /// State position vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Vector of ideal state positions")]
        public ArraySegmentEx<float> StatePosV
        {
            get
            {
                // Vector of ideal constellation state positions.
                return (ArraySegmentEx<float>)m_Variables["fofdmStatePosV"].Value;
            }
        }

        /// <summary>
        /// Symbol bits.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Demod Bits")]
        public bool[] SymBV
        {
            get
            {
                // Returns the stored array reference. After ReleaseResources, this is the
                // zero-length array placed there.
                return (bool[])m_Variables["fofdmSymBV"].Value;
            }
        }

        /// <summary>
        /// Symbol clock error vector.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("composite symbol clock error (timing error)")]
        public double SymClkErr
        {
            get
            {
                // Composite symbol clock (timing) error.
                return (double)m_Variables["fofdmSymClkErr"].Value;
            }
        }

        /// <summary>
        /// OFDM Sync correlation.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("sychronization correlation factor")]
        public double SyncCorr
        {
            get
            {
                // Synchronization correlation factor.
                return (double)m_Variables["fofdmSyncCorr"].Value;
            }
        }

        #region In MeasScience build

        /// <summary>
        /// Data-only RMS EVM.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Data only RMS EVM")]
        public double DataEVM
        {
            get
            {
                // Data-only RMS EVM, which leaves out pilots, unlike the composite EVM.
                return (double)m_Variables["ofdmaDataEVM"].Value;
            }
        }

        /// <summary>
        /// Max EVM.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Data only Peak EVM")]
        public double DataEVMPk
        {
            get
            {
                // Data-only peak EVM. Its location is given by DataEVMPkIdx and
                // DataEVMPkSubcarIdx.
                return (double)m_Variables["ofdmaDataEVMPk"].Value;
            }
        }

        /// <summary>
        /// Peak EVM symbol index.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Data only Peak EVM symbol index")]
        public int DataEVMPkIdx
        {
            get
            {
                // Symbol index of the data-only peak.
                return (int)m_Variables["ofdmaDataEVMPkIdx"].Value;
            }
        }

        /// <summary>
        /// Peak EVM subcarrier index.
        /// </summary>
        [System.ComponentModel.Category("WiMAX-OFDMA Evm Handler Results")]
        [System.ComponentModel.Description("Data only Peak EVM subcarrier index")]
        public int DataEVMPkSubcarIdx
        {
            get
            {
                // Subcarrier index of the data-only peak, paired with DataEVMPkIdx.
                return (int)m_Variables["ofdmaDataEVMPkSubcarIdx"].Value;
            }
        }
        #endregion

        #endregion

#endregion//Properties
    }
}
