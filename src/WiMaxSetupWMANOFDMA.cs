/*
 * Registers a fixed set of named setup parameters, each with a default value, in a shared
 * IVariables collection, and exposes many of them as typed properties that read and write those
 * entries by string key. Construction runs the base WiMaxSetupFOFDMA constructor with the same
 * collection first, then adds this class's defaults. The static registration method likewise runs
 * the base registration before adding its own entries. Each typed getter casts the stored Value to
 * one fixed type, so every entry must keep holding a value of exactly that type. The nested
 * NameStrings class gathers the key texts as constants and extends the base class's set.
 */
using System;
using System.ComponentModel;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid show a setup instance as an expandable node
    /// that lists its public properties.
    /// </summary>
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class WiMaxSetupWMANOFDMA : WiMaxSetupFOFDMA
    {
        /// <summary>
        /// The base constructor receives the collection and runs to completion before this class's
        /// own parameters are registered in that same collection.
        /// </summary>
        public WiMaxSetupWMANOFDMA(IVariables vars)
            : base(vars)
        {
            SetupParametersInVariables(vars);
        }

        /// <summary>
        /// Add the WiMaxVsaSetup's parameters to the Variables collection.
        /// </summary>
        /// <param name="vars"></param>
        public static new void SetupParametersInVariables(IVariables vars)
        {
            // The base registration runs first, so a collection set up through this method holds
            // the base parameters as well as those below. The new modifier hides the base static
            // method rather than overriding it, which is why the base version is called through
            // its class name.
            WiMaxSetupFOFDMA.SetupParametersInVariables(vars);

            // Default bandwidth is 10.0E6, boxed as a double because the BandWidth getter unboxes
            // to double.
            vars.Add("wmanBW", 10.0E6);
            // The (double) cast makes this a floating division, so 8/7 gives about 1.142857. Plain
            // integer 8/7 would store 1 as a boxed int, which the double-typed BWRatio getter
            // could not unbox.
            vars.Add("wmanBWRatio", 8 / (double)7);
            vars.Add("wmanOfdmaUseDataBurstAnalysis", true);
            vars.Add("wmanDataMod256QAM", false);
            // This key backs DataToneModFmtAuto, not a format value; it defaults to true.
            vars.Add("fofdmDataModSel", true);
            vars.Add("DownlinkRatio", 0.5);
            vars.Add("EnforceStdBw", true);
            // The FFT size is stored as an enum; FftLen turns the enum's integer value into a
            // length by shifting.
            vars.Add("wmanOfdmaFFTLength", WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize1024);
            // 5.0E-3 is 0.005, stored as a double to match the FrameLen getter.
            vars.Add("WMANOFDMA Frame Length", 5.0E-3);
            vars.Add("wmanOfdmaFrameNumber", 0);
            // Registered as int 0 to match the int cast in FrameOffset.
            vars.Add("WMANOFDMA Frame Offset", 0);
            vars.Add("wmanOfdmaCellID", 0);
            vars.Add("wmanOfdmaEVMAllSubchan", false);
            vars.Add("Definition", WiMaxVsaOFDMADefinition.vsaOFDMADefinitionMapFile);
            vars.Add("wmanOfdmaPmblIndx", 0);
            vars.Add("wmanOfdmaPmblAuto", false);
            vars.Add("WMANOFDMA Preamble Index Override", false);
            vars.Add("WMANOFDMA Pre-Demod Includes extra", false);
            vars.Add("WMANOFDMA Pre-Demod Region", WiMaxVsaOFDMAPreDemodRegion.vsaOFDMAPreDemodRegionMeasInterval);
            vars.Add("WMANOFDMA Preset", WiMaxVsaOFDMAProfile.vsaOFDMAProfDefault);
            vars.Add("wmanOfdmaSegNum", 0);
            vars.Add("fofdmSubcarSel", WiMaxVsaOFDMASubCarrierSelect.vsaOFDMASubCarrierSelectAll);
            // 63 sets the six low bits (binary 111111) of the subchannel group bitmask.
            vars.Add("wmanOfdmaSubCarGroupBitMask", 63);
            // The expression 1-1 evaluates to 0.
            vars.Add("WMANOFDMA Subch Res Burst Index", 1-1);
            vars.Add("wmanOfdmaLinkType", WiMaxVsaOFDMASubFrameType.vsaOFDMASubFrameTypeDown);
            // Stored as the double 1.5 even though the key mentions samples, because SyncSearchLen
            // unboxes to double.
            vars.Add("wmanOfdmaSyncSearchLengthInSamples", 1.5);
            vars.Add("WMANOFDMA Sync Search Length Auto", true);
            // Using 0.0 rather than 0 keeps the boxed type double, which SyncSearchOffset requires
            // when it unboxes.
            vars.Add("wmanOfdmaSyncSearchOffsetInSamples", 0.0);
            vars.Add("wmanOfdmaUseBlindSync", true);
            vars.Add("wmanOfdmaDataBurstUseBoosting", true);
            vars.Add("WMANOFDMA Use Def Adv", true);
            vars.Add("WMANOFDMA Use Measurement Region", false);
            vars.Add("wmanOfdmaUsePreFreqEstimator", false);
            vars.Add("ofdmaUseZoneBoosting", true);
            vars.Add("wmanStd", WiMaxVsaOFDMAStandards.vsaOFDMAStaP80216_Jun05);
            // Default 1 here, while the separate wmanOfdmaCellID entry above defaults to 0; the
            // two cell IDs are distinct keys.
            vars.Add("wmanOfdmaZoneCellID", 1);
            vars.Add("ofdmaZoneDedicatedPilots", false);

            vars.Add("resamplerFilterLength", 0);
            vars.Add("antiAliasFilterEn", false);

            vars.Add("fofdmUseEqSmoothing", false);
            vars.Add("fofdmEqSmoothingAlpha", 0.5);
            vars.Add("ofdmaCompensateIqMismatch", true);

            vars.Add("ZoneNumber", 0);
            // Each zone object is created once here and held by the collection. Map, DLZone and
            // ULZone return whatever object is stored under these keys.
            vars.Add("Zone Map Info", new WiMaxOfdmaMap());
            vars.Add("Downlink Zone Info (WiMaxDownlinkZone class)", new WiMaxOfdmaDownlinkZone());
            vars.Add("Uplink Zone Info (WiMaxUplinkZone class)", new WiMaxOfdmaUplinkZone());
            vars.Add("IsAutoDetectionActive", false);
            vars.Add("ActiveBurstIndex", 0);
            // Arrays of 13 and 11 slots are allocated with every element at its type's default
            // value; nothing in this method fills them.
            vars.Add("ofdmaManualDcdBurstProfiles", new DcdMcs[13]);
            vars.Add("ofdmaManualUcdBurstProfiles", new UcdMcs[11]);

            vars.Add("MeasRegInterval", 100);
            vars.Add("MeasRegOffset", 1);
            vars.Add("SlotLen", 2);

            // 1681 is the count of indexes from -840 through 840 inclusive (840 + 840 + 1),
            // matching the lower and upper bounds registered on the next two lines.
            vars.Add("wmanOfdmaSubcarrierInterval", 1681);
            vars.Add("wmanOfdmaSubcarIndx", -840);
            vars.Add("ZoneSubcarMax", 840);
            vars.Add("wmanOfdmaZoneType", 1);

            vars.Add("Zone Number of Subchannels", 30);

            vars.Add("ofdmaStcDataEqAllow", false);

            vars.Add("ofdmaZoneAntennaIndex", 0);
            vars.Add("ofdmaUseZoneAntennaIndex", false);

            vars.Add("ofdmaMimoShowAllPaths", false);

            // One input channel by default, with index 0 selecting the first channel.
            vars.Add("ofdmaInputChannels", 1);
            vars.Add("ofdmaInputChanIndex", 0);

            vars.Add("ofdmaStcStreamIndex", 0);

            vars.Add("ofdmaUseMatrixDemod", false);
        }

        #region NativeGetSet
        /// <summary>
        /// Gets/Sets Ofdma Map parameter
        /// </summary>
        public WiMaxOfdmaMap Map
        {
			// Returns the object registered under Zone Map Info, initially the instance created in
			// SetupParametersInVariables. If a value of another type is stored there, this cast
			// throws.
			get { return (WiMaxOfdmaMap)m_Variables["Zone Map Info"].Value; }
			set { m_Variables["Zone Map Info"].Value = value; }
        }

        /// <summary>
        /// Gets/Sets Ofdma downlink zone
        /// </summary>
        public WiMaxOfdmaDownlinkZone DLZone
        {
            // Same pattern as Map: the cast succeeds only while the entry holds a
            // WiMaxOfdmaDownlinkZone.
            get { return (WiMaxOfdmaDownlinkZone) m_Variables["Downlink Zone Info (WiMaxDownlinkZone class)"].Value; }
            set { m_Variables["Downlink Zone Info (WiMaxDownlinkZone class)"].Value = value; }
        }

        /// <summary>
        /// Gets/Sets Ofdma uplink zone
        /// </summary>
        public WiMaxOfdmaUplinkZone ULZone
        {
            // The cast succeeds only while the entry holds a WiMaxOfdmaUplinkZone.
            get { return (WiMaxOfdmaUplinkZone)m_Variables["Uplink Zone Info (WiMaxUplinkZone class)"].Value; }
            set { m_Variables["Uplink Zone Info (WiMaxUplinkZone class)"].Value = value; }
        }

		/// <summary>
		/// Gets the Variables collection
		/// </summary>
		public IVariables Variables { get { return m_Variables; } }

		/// <summary>
		/// Gets/Sets the preset for the WiMax fofdma setup
		/// </summary>
		public WiMaxVsaOFDMAProfile Preset
		{
			// Registered default is vsaOFDMAProfDefault.
			get { return (WiMaxVsaOFDMAProfile)m_Variables["WMANOFDMA Preset"].Value; }
			set { m_Variables["WMANOFDMA Preset"].Value = value; }
		}


		/// <summary>
		/// Reads and writes the standard selection stored under wmanStd, registered with
		/// vsaOFDMAStaP80216_Jun05 as its default.
		/// </summary>
		public WiMaxVsaOFDMAStandards WiMaxStd
		{
            get { return (WiMaxVsaOFDMAStandards)m_Variables["wmanStd"].Value; }
            set { m_Variables["wmanStd"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets the bandwidth for the WiMax fofdma setup
		/// </summary>
		public double BandWidth
		{
			get { return (double)m_Variables["wmanBW"].Value; }
			set { m_Variables["wmanBW"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets the WiMAX FOFDM bandwidth ratio
		/// </summary>
		public double BWRatio
		{
            // Default is 8/7, about 1.142857.
            get { return (double)m_Variables["wmanBWRatio"].Value; }
            set { m_Variables["wmanBWRatio"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets the Wimax Fofdm 256QAM UL Burst Modulation bit
		/// </summary>
		public bool DataMod256QAM
		{
			get { return (bool)m_Variables["wmanDataMod256QAM"].Value; }
			set { m_Variables["wmanDataMod256QAM"].Value = value; }
		}


		/// <summary>
		/// Gets/Sets the Wimax Fofdm burst analysis bit
		/// </summary>
		public bool BurstAnalysis
		{
			get { return (bool)m_Variables["wmanOfdmaUseDataBurstAnalysis"].Value; }
			set { m_Variables["wmanOfdmaUseDataBurstAnalysis"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets the Fofdm data burst modulation format
		/// </summary>
		public WiMaxVsaOFDMADataToneModFmt DataToneModFmt
		{
			// Paired with DataToneModFmtAuto: the format lives under fofdmDataModFmt and its auto
			// flag under fofdmDataModSel.
			get { return (WiMaxVsaOFDMADataToneModFmt)m_Variables["fofdmDataModFmt"].Value; }
			set { m_Variables["fofdmDataModFmt"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets automatic selection of the Fofdm data burst modulation format
		/// </summary>
		public bool DataToneModFmtAuto
		{
            get { return (bool)m_Variables["fofdmDataModSel"].Value; }
            set { m_Variables["fofdmDataModSel"].Value = value; }
		}

	    /// <summary>
	    /// Gets/sets the Dl Ratio used for TDD downlink/uplink ratio analysis.
	    /// </summary>
	    public double DlRatio
	    {
            // Stored as a double defaulting to 0.5; assigning through the typed setter keeps the
            // boxed type double.
            get { return (double)m_Variables["DownlinkRatio"].Value; }
            set { m_Variables["DownlinkRatio"].Value = value; }
	    }

		/// <summary>
		/// Gets/sets the EnforceStdBW boolean
		/// </summary>
		public bool EnforceStdBW
		{
            get { return (bool)m_Variables["EnforceStdBw"].Value; }
			set { m_Variables["EnforceStdBw"].Value = value; }
		}


		/// <summary>
		/// Gets/Sets the FFT size parameter
		/// </summary>
		public WiMaxVsaOFDMAFftSize FFTLength
		{
            get { return (WiMaxVsaOFDMAFftSize)m_Variables["wmanOfdmaFFTLength"].Value; }
            set { m_Variables["wmanOfdmaFFTLength"].Value = value; }
		}

		/// <summary>
		/// Gets the FFT length for the WiMax fofdma setup
		/// </summary>
		public int FftLen
        {
            // Shifts 1 left by the integer value of the stored FFT-size enum, so that value acts
            // as a power of two: a stored value of 10 gives 1 << 10 = 1024. GuardIntStep divides
            // 1.0 by this result, giving 1/1024, about 0.000977, in that case. The unbox to int
            // works for an enum whose underlying type is int.
            get { return 1 << (int)m_Variables["wmanOfdmaFFTLength"].Value; }
        }


		/// <summary>
		/// Gets/sets FrameLen for the WiMax fofdma setup
		/// </summary>
		public double FrameLen
		{
    	    get { return (double)m_Variables["WMANOFDMA Frame Length"].Value; }
	        set { m_Variables["WMANOFDMA Frame Length"].Value = value; }
		}

		/// <summary>
		/// Gets/sets the frame number index of the loaded TMF to analyze
		/// </summary>
        public int FrameNumIndex
        {
			// Defaults to 0 and is stored as an int.
			get { return (int)m_Variables["wmanOfdmaFrameNumber"].Value; }
			set { m_Variables["wmanOfdmaFrameNumber"].Value = value; }
        }
		/// <summary>
		/// Gets/Sets FrameOffset for the wiMax fofdma setup
		/// </summary>
		public int FrameOffset
		{
			get { return (int)m_Variables["WMANOFDMA Frame Offset"].Value; }
			set { m_Variables["WMANOFDMA Frame Offset"].Value = value; }
		}

		/// <summary>
		/// Gets the GuardIntStep parameter
		/// </summary>
		public double GuardIntStep { get { return 1.0 / FftLen; } }


		/// <summary>
		/// Gets/Sets IdCell for the WiMax fofdma setup
		/// </summary>
		public int IdCell
		{
			// Stored under wmanOfdmaCellID with default 0, separate from the zone cell ID entry
			// registered as 1.
			get { return (int)m_Variables["wmanOfdmaCellID"].Value; }
			set { m_Variables["wmanOfdmaCellID"].Value = value; }
		}


		/// <summary>
		/// Gets/Sets IncludeInactiveSubch for the WiMax fofdma setup
		/// </summary>
		public bool IncludeInactiveSubch
		{
            // Stored under wmanOfdmaEVMAllSubchan; defaults to false.
            get { return (bool)m_Variables["wmanOfdmaEVMAllSubchan"].Value; }
			set { m_Variables["wmanOfdmaEVMAllSubchan"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets OFDMA Definition parameter
		/// </summary>
		public WiMaxVsaOFDMADefinition OFDMADefinition
		{
            get { return (WiMaxVsaOFDMADefinition)m_Variables["Definition"].Value; }
            set { m_Variables["Definition"].Value = value; }
		}


		/// <summary>
		/// Gets/sets the preamble index of the loaded TMF to analyze
		/// </summary>
		public int PreambleIdx
		{
            // The index, the auto flag and the override flag below are three separate entries,
            // registered as 0, false and false.
            get { return (int)m_Variables["wmanOfdmaPmblIndx"].Value; }
            set { m_Variables["wmanOfdmaPmblIndx"].Value = value; }
		}


		/// <summary>
		/// Gets/sets the Auto Detect Preamble setting
		/// </summary>
		public bool PreambleIdxAuto
		{
            get { return (bool)m_Variables["wmanOfdmaPmblAuto"].Value; }
            set { m_Variables["wmanOfdmaPmblAuto"].Value = value; }
		}

        /// <summary>
        /// setting to tell the setup whether to override the Preamble index based on what is detected.
        /// </summary>
		public bool PreambleIdxOverride
		{
			get { return (bool)m_Variables["WMANOFDMA Preamble Index Override"].Value; }
			set { m_Variables["WMANOFDMA Preamble Index Override"].Value = value; }
		}

		/// <summary>
		/// Gets/sets the Preload Includes Extra setting
		/// </summary>
		public bool PreDemodIncludesExtra
		{
			get { return (bool)m_Variables["WMANOFDMA Pre-Demod Includes extra"].Value; }
			set { m_Variables["WMANOFDMA Pre-Demod Includes extra"].Value = value; }
		}

		/// <summary>
		/// Gets/sets the Preload Region setting
		/// </summary>
		public WiMaxVsaOFDMAPreDemodRegion PreDemodRegion
		{
			// Registered default is vsaOFDMAPreDemodRegionMeasInterval.
			get { return (WiMaxVsaOFDMAPreDemodRegion)m_Variables["WMANOFDMA Pre-Demod Region"].Value; }
			set { m_Variables["WMANOFDMA Pre-Demod Region"].Value = value; }
		}


		/// <summary>
		/// Gets/Sets Segment parameter
		/// </summary>
        public int Segment
        {
            get { return (int)m_Variables["wmanOfdmaSegNum"].Value; }
            set { m_Variables["wmanOfdmaSegNum"].Value = value; }
        }


		/// <summary>
		/// Gets/Sets SubcarInt
		/// </summary>
		public int SubcarInt
		{
            // Shares its key with NameStrings.ZoneNumSubcarriers, so a write through either name
            // changes the same value; default 1681.
            get { return (int)m_Variables["wmanOfdmaSubcarrierInterval"].Value; }
            set { m_Variables["wmanOfdmaSubcarrierInterval"].Value = value; }
		}


		/// <summary>
		/// Gets/Sets subcarOffset
		/// </summary>
		public int SubcarOffset
		{
			// Shares its key with NameStrings.ZoneSubcarMin, so both names address one entry;
			// default -840.
			get { return (int)m_Variables["wmanOfdmaSubcarIndx"].Value; }
			set { m_Variables["wmanOfdmaSubcarIndx"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets sub-carrier selection setting
		/// </summary>
		public WiMaxVsaOFDMASubCarrierSelect SubCarrierSelect
		{
			// Same key as NameStrings.SubcarSel; the default selects all subcarriers.
			get { return (WiMaxVsaOFDMASubCarrierSelect)m_Variables["fofdmSubcarSel"].Value; }
			set { m_Variables["fofdmSubcarSel"].Value = value; }
		}


		/// <summary>
		/// Gets/Sets SubchGroupBitmask
		/// </summary>
		public int SubchGroupBitmask
		{
            // Stored as an int; the default 63 has the six low bits set.
            get { return (int)m_Variables["wmanOfdmaSubCarGroupBitMask"].Value; }
            set { m_Variables["wmanOfdmaSubCarGroupBitMask"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets subframe link type
		/// </summary>
		public WiMaxVsaOFDMASubFrameType SubframeType
		{
			// Registered default is the downlink subframe type.
			get { return (WiMaxVsaOFDMASubFrameType)m_Variables["wmanOfdmaLinkType"].Value; }
			set { m_Variables["wmanOfdmaLinkType"].Value = value; }
		}

		/// <summary>
		/// Gets/sets the Sync Search Length
		/// </summary>
		public double SyncSearchLen
		{
			// Works alongside SyncSearchLenAuto, whose entry defaults to true, while this length
			// defaults to 1.5.
			get { return (double)m_Variables["wmanOfdmaSyncSearchLengthInSamples"].Value; }
			set { m_Variables["wmanOfdmaSyncSearchLengthInSamples"].Value = value; }
		}

		/// <summary>
		/// Gets/sets either Auto or Manual Samples
		/// </summary>
		public bool SyncSearchLenAuto
		{
			get { return (bool)m_Variables["WMANOFDMA Sync Search Length Auto"].Value; }
			set { m_Variables["WMANOFDMA Sync Search Length Auto"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets the SyncSearchOffset
		/// </summary>
		public double SyncSearchOffset
		{
			// The entry must stay a double, which is why it is registered as 0.0.
			get { return (double)m_Variables["wmanOfdmaSyncSearchOffsetInSamples"].Value; }
			set { m_Variables["wmanOfdmaSyncSearchOffsetInSamples"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets UseBlindSync
		/// </summary>
		public bool UseBlindSync
		{
			// Defaults to true.
			get { return (bool)m_Variables["wmanOfdmaUseBlindSync"].Value; }
			set { m_Variables["wmanOfdmaUseBlindSync"].Value = value; }
		}

		/// <summary>
		/// Gets/sets UseBoostLevel
		/// </summary>
		public bool UseBoostLevel
		{
			// Backed by wmanOfdmaDataBurstUseBoosting and defaults to true; the zone-level
			// boosting flag is a separate entry.
			get { return (bool)m_Variables["wmanOfdmaDataBurstUseBoosting"].Value; }
			set { m_Variables["wmanOfdmaDataBurstUseBoosting"].Value = value; }
		}

		/// <summary>
		/// Gets/Sets the Use Default Advanced checkbox
		/// </summary>
		public bool UseDefAdv
		{
            // Defaults to true.
            get { return (bool)m_Variables["WMANOFDMA Use Def Adv"].Value; }
            set { m_Variables["WMANOFDMA Use Def Adv"].Value = value; }
		}

        /// <summary>
        /// Gets/Sets UsePreFreqEst
        /// </summary>
        public bool UsePreFreqEst
        {
            // Defaults to false.
            get { return (bool)m_Variables["wmanOfdmaUsePreFreqEstimator"].Value; }
            set { m_Variables["wmanOfdmaUsePreFreqEstimator"].Value = value; }
        }


		/// <summary>
		/// Gets/sets UseMeasRegion
		/// </summary>
		public bool UseMeasRegion
		{
			// Defaults to false; the interval and offset entries registered as 100 and 1 are
			// separate keys.
			get { return (bool)m_Variables["WMANOFDMA Use Measurement Region"].Value; }
			set { m_Variables["WMANOFDMA Use Measurement Region"].Value = value; }
		}


		/// <summary>
		/// Gets/sets UseZoneBoosting
		/// </summary>
		public bool UseZoneBoosting
		{
			// Defaults to true and is independent of UseBoostLevel.
			get { return (bool)m_Variables["ofdmaUseZoneBoosting"].Value; }
			set { m_Variables["ofdmaUseZoneBoosting"].Value = value;  }
		}

		#endregion NativeGetSet

		/// <summary>
		/// The new modifier hides the base NameStrings. Because this class derives from it,
		/// constants declared in the base class are reachable through this class's name alongside
		/// those below.
		/// </summary>
		public new class NameStrings : WiMaxSetupFOFDMA.NameStrings
		{
			#region NameStrings

			// COMMON
			public const string Preset = "WMANOFDMA Preset";
			/// <summary>
			/// Each constant must equal the exact text passed to vars.Add, since entries are looked
			/// up by this string. The COMMON names use spaced WMANOFDMA-prefixed text and the
			/// others use short identifiers.
			/// </summary>
			public const string SubchResBurstIdx = "WMANOFDMA Subch Res Burst Index";
			public const string UseDefAdv = "WMANOFDMA Use Def Adv";
			public const string UseMeasRegion = "WMANOFDMA Use Measurement Region";
			public const string FrameLen = "WMANOFDMA Frame Length";
			public const string FrameOffset = "WMANOFDMA Frame Offset";
			public const string PreambleIdxOverride = "WMANOFDMA Preamble Index Override";
			public const string PreDemodIncludesExtra = "WMANOFDMA Pre-Demod Includes extra";
			public const string PreDemodRegion = "WMANOFDMA Pre-Demod Region";

			// NON-COMMON
			public const string BandWidth = "wmanBW";
			/// <summary>
			/// Key of the bandwidth ratio entry registered as 8/7.
			/// </summary>
			public const string BWRatio = "wmanBWRatio";
			public const string DataMod256QAM = "wmanDataMod256QAM";
			public const string BurstAnalysis = "wmanOfdmaUseDataBurstAnalysis";
			/// <summary>
			/// Key read by DataToneModFmt; it is distinct from fofdmDataModSel, the auto flag on
			/// the next line.
			/// </summary>
			public const string DataToneModFmt = "fofdmDataModFmt";
			public const string DataToneModFmtAuto = "fofdmDataModSel";
			public const string DownlinkRatio = "DownlinkRatio";
			public const string EnforceStdBW = "EnforceStdBw";
			public const string FFTLength = "wmanOfdmaFFTLength";
            /// <summary>
            /// Key of the frame number entry, registered as int 0.
            /// </summary>
            public const string FrameNumIndex = "wmanOfdmaFrameNumber";
            public const string IdCell = "wmanOfdmaCellID";
            public const string IncludeInactiveSubch = "wmanOfdmaEVMAllSubchan";
			public const string OfdmaDefinition = "Definition";
            /// <summary>
            /// The index and its auto flag are separate keys.
            /// </summary>
            public const string PreambleIdx = "wmanOfdmaPmblIndx";
            public const string PreambleIdxAuto = "wmanOfdmaPmblAuto";
            public const string Segment = "wmanOfdmaSegNum";
            public const string WiMaxStd = "wmanStd";
			public const string SubcarInt = "wmanOfdmaSubcarrierInterval";
			/// <summary>
			/// Same text as ZoneSubcarMin below.
			/// </summary>
			public const string SubcarOffset = "wmanOfdmaSubcarIndx";
            public const string SubCarrierSelect = "fofdmSubcarSel";
            public const string SubchGroupBitmask = "wmanOfdmaSubCarGroupBitMask";
			public const string SubframeType = "wmanOfdmaLinkType";
			public const string SyncSearchLen = "wmanOfdmaSyncSearchLengthInSamples";
			public const string SyncSearchLenAuto = "WMANOFDMA Sync Search Length Auto";
			public const string SyncSearchOffset = "wmanOfdmaSyncSearchOffsetInSamples";
			public const string UseBlindSync = "wmanOfdmaUseBlindSync";
			public const string UseBoostingLevel = "wmanOfdmaDataBurstUseBoosting";
			public const string UsePreFreqEst = "wmanOfdmaUsePreFreqEstimator";
			public const string UseZoneBoosting = "ofdmaUseZoneBoosting";
			public const string ZoneCellID = "wmanOfdmaZoneCellID";

			public const string ResamplerFilterLength = "resamplerFilterLength";
			public const string AntiAliasFilterEn = "antiAliasFilterEn";
			public const string MeasRegInterval = "MeasRegInterval";
			public const string MeasRegOffset = "MeasRegOffset";
			public const string SlotLen = "SlotLen";
			public const string UsePreambleIndex = "UsePreambleIndex";

			/// <summary>
			/// Same text as SubcarInt above, and ZoneSubcarMin has the same text as SubcarOffset,
			/// so each pair addresses a single entry.
			/// </summary>
			public const string ZoneNumSubcarriers = "wmanOfdmaSubcarrierInterval";
			public const string ZoneNumSubchannels = "Zone Number of Subchannels";
			public const string ZoneSubcarMin = "wmanOfdmaSubcarIndx";
			public const string ZoneSubcarMax = "ZoneSubcarMax";
			public const string ZoneType = "wmanOfdmaZoneType";
			public const string UseEqSmoothing = "fofdmUseEqSmoothing";
			public const string EqSmoothingAlpha = "fofdmEqSmoothingAlpha";
			public const string CompensateIqMismatch = "ofdmaCompensateIqMismatch";
			/// <summary>
			/// Key of the zone number entry, registered as 0.
			/// </summary>
			public const string ZoneNumber = "ZoneNumber";

        	// OFDMA Zone Variables
			public const string DLZone = "Downlink Zone Info (WiMaxDownlinkZone class)";
			public const string ULZone = "Uplink Zone Info (WiMaxUplinkZone class)";
			public const string Map = "Zone Map Info";
            public const string IsAutoDetectionActive = "IsAutoDetectionActive";
            /// <summary>
            /// The constant name and key text differ: ActiveZoneIndex refers to the
            /// ActiveBurstIndex entry, which is registered as 0.
            /// </summary>
            public const string ActiveZoneIndex = "ActiveBurstIndex";

			/// <summary>
			/// Keys of the 13-slot and 11-slot profile arrays.
			/// </summary>
			public const string ManualDcdBurstProfiles = "ofdmaManualDcdBurstProfiles";
			public const string ManualUcdBurstProfiles = "ofdmaManualUcdBurstProfiles";

			// MIMO (General)
			public const string StcDataEqAllow = "ofdmaStcDataEqAllow";
			/// <summary>
			/// The zone antenna index and its use flag are separate entries, registered as 0 and
			/// false.
			/// </summary>
			public const string ZoneAntennaIndex = "ofdmaZoneAntennaIndex";
			public const string UseZoneAntennaIndex = "ofdmaUseZoneAntennaIndex";
			public const string MimoShowAllPaths = "ofdmaMimoShowAllPaths";
			/// <summary>
			/// The channel count and channel index entries are registered as 1 and 0.
			/// </summary>
			public const string InputChannels = "ofdmaInputChannels";
			public const string InputChanIndex = "ofdmaInputChanIndex";
			public const string StcStreamIndex = "ofdmaStcStreamIndex";
			public const string UseMatrixDemod = "ofdmaUseMatrixDemod";
            /// <summary>
            /// Use the name as spelled; its key is registered with false.
            /// </summary>
            public const string ZoneDecicatedPilots = "ofdmaZoneDedicatedPilots";

			public const string ResLenMax = "Result Length Max";
			public const string ResLenSel = "Result Length Selection";
			public const string SubcarSpacing = "Subcarrier Spacing";
			public const string MeasIntChangedSave = "MeasInt Changed Save?";
			public const string ResLenPrev = "ResLen Prev";
			public const string ResLenMaxPrev = "ResLenMax Prev";
			public const string ResLenSelPrev = "ResLenSel Prev";

            /// <summary>
            /// The text differs from FFTLength's key wmanOfdmaFFTLength, so these two constants
            /// address different entries.
            /// </summary>
            public const string FftLengthInternal = "WMANOFDMA FFT Length";

			/// <summary>
			/// Same text as SubCarrierSelect, so both constants address the fofdmSubcarSel entry.
			/// </summary>
			public const string SubcarSel = "fofdmSubcarSel";
			public const string Data = "Data";

			#endregion NameStrings
		}
    }
}
