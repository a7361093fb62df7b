/*
 * Holds the state and the read-only results of a handler that runs OFDMA EVM analysis through a
 * Bebop server. Setup values for each burst are kept twice: as Bebop managed vectors and as float
 * array segments. Measured results and the decoded DL and UL MAP fields go into further float
 * segments. Burst positions are collected in array lists, once for counted data bursts and once
 * for every burst. The result properties read boxed values out of m_Variables by key, and
 * AbortTask stops the engine thread that the constructor creates.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;
using Agilent.SA.RathMath;


namespace Agilent.SA.MAC
{
	/// <summary>
	/// Wrapper for Bebop OFDMA Evm Handler.
	/// </summary>

	public partial class BebopOfdmaEvmHandler : BebopHandlerBase, IDisposable
	{
		#region private members

		/// <summary>
		/// Six flags, all enabled when the handler is built.
		/// </summary>
		bool[] m_BoolSubchannelGroupBitMask = { true, true, true, true, true, true };
		/// <summary>
		/// A private object for lock statements. Locking on it rather than on this keeps outside
		/// code from contending for the same monitor.
		/// </summary>
		object m_lock = new object();
		/// <summary>
		/// Non-generic hashtables store keys and values as object, so every read needs a cast to
		/// the expected type.
		/// </summary>
		System.Collections.Hashtable m_BebopParameters = new System.Collections.Hashtable();
		System.Collections.Hashtable m_BebopResults = new System.Collections.Hashtable();

		/// <summary>
		/// Starts as true, so the flag reads as success until something clears it.
		/// </summary>
		private bool m_IsBebopSucceeded = true;

		//Added for WiMAX parameters
		private Bebop.ManagedVector m_vBLen = new Bebop.ManagedVector();
		/// <summary>
		/// Managed vectors carry per-burst setup data in the form the Bebop side takes. Each has a
		/// float segment counterpart below with a matching name.
		/// </summary>
		private Bebop.ManagedVector m_vBBoosting = new Bebop.ManagedVector();
		private Bebop.ManagedVector m_vBModFmt = new Bebop.ManagedVector();
		private Bebop.ManagedVector m_vBType = new Bebop.ManagedVector();
		private Bebop.ManagedVector m_vBSym = new Bebop.ManagedVector();
		private Bebop.ManagedVector m_vBSubch = new Bebop.ManagedVector();
		private Bebop.ManagedVector m_vBStcMode = new Bebop.ManagedVector();
		private Bebop.ManagedVector m_vBPilotPattern = new Bebop.ManagedVector();
		private Bebop.ManagedVector m_vBManualDcdBurstProfiles = new Bebop.ManagedVector();
		private Bebop.ManagedVector m_vBManualUcdBurstProfiles = new Bebop.ManagedVector();

		/// <summary>
		/// Float segment copies of the per-burst setup vectors above. Integer-like fields such as
		/// burst type and modulation format are held as float here.
		/// </summary>
		private ArraySegmentEx<float> m_LenArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_BoostingArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ModFmtArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_TypeArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_SymArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_SubchArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_UlStcModeArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_UlPilotPatternArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ManualDcdBurstProfileArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ManualUcdBurstProfileArray = new ArraySegmentEx<float>();

		/// <summary>
		/// Float segments for measurement results such as error vectors, reference and measured
		/// points, and equalizer data.
		/// </summary>
		private ArraySegmentEx<float> m_CPEArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_CarrTypeArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_EqChanFreqArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_EqImpArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ErrVectArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_MeasArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_PmblFreqErrArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_RefArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_StatePosArray = new ArraySegmentEx<float>();
		// DUC demod handler results
		private ArraySegmentEx<float> m_DataEvmPerBurstArray = new ArraySegmentEx<float>();
		/// <summary>
		/// Bin-by-bin differences of the equalizer channel response, backing EqChanFreqDiffV.
		/// </summary>
		private ArraySegmentEx<float> m_EqChanFreqDiffArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DataBurstModFmtArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DataBurstPowerInDBArray = new ArraySegmentEx<float>();
		/// <summary>
		/// Tone-to-burst labels, backing DataBurstV.
		/// </summary>
		private ArraySegmentEx<float> m_DataBurstArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_EvmPerDataBurstArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_UnusedDataLocsArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_BurstPilotPowerArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_BurstPilotPowerPerScArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_BurstDataPowerArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_BurstDataPowerPerScArray = new ArraySegmentEx<float>();

		// Handle DLMAP/ULMAP MapInfo

		//DL MAP ZONE:
		private ArraySegmentEx<float> m_DecDlMapZoneTypeArray = new ArraySegmentEx<float>();
		/// <summary>
		/// Decoded DL MAP zone fields, one float segment per field. Offsets, counts and identifiers
		/// are stored as float values.
		/// </summary>
		private ArraySegmentEx<float> m_DecDlMapZoneSymOffsetArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapZoneSymIntervalArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapZoneStcTypeArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapZoneStcMatrixArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapZonePermBaseArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapZonePrbsIdArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapZoneAmcTypeArray = new ArraySegmentEx<float>();
		/// <summary>
		/// Number of bursts in each DL zone.
		/// </summary>
		private ArraySegmentEx<float> m_DecDlMapBurstsPerZoneArray = new ArraySegmentEx<float>();

		//DL MAP BURST:
		private ArraySegmentEx<float> m_DecDlMapBurstDiucArray = new ArraySegmentEx<float>();
		/// <summary>
		/// Decoded DL MAP burst fields. NumCidsPerBurst gives how many connection identifiers each
		/// burst has in the Cids segment.
		/// </summary>
		private ArraySegmentEx<float> m_DecDlMapBurstRepCodingArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapBurstSymOffsetArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapBurstSymIntervalArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapBurstSubchOffsetArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapBurstSubchIntervalArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapBurstBoostingArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapBurstNumCidsPerBurstArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecDlMapBurstCidsArray = new ArraySegmentEx<float>();

		//UL MAP ZONE:
		private ArraySegmentEx<float> m_DecUlMapZoneTypeArray = new ArraySegmentEx<float>();
		/// <summary>
		/// Decoded UL MAP zone fields, with slot length and region count on top of the DL set.
		/// </summary>
		private ArraySegmentEx<float> m_DecUlMapZoneSymOffsetArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapZoneSymIntervalArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapZoneStcTypeArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapZoneStcMatrixArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapZonePermBaseArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapZonePrbsIdArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapZoneAmcTypeArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapZoneSlotLenArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapZoneNumRegionsArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapBurstsPerZoneArray = new ArraySegmentEx<float>();

		//UL MAP BURST:
		private ArraySegmentEx<float> m_DecUlMapBurstUiucArray = new ArraySegmentEx<float>();
		/// <summary>
		/// Decoded UL MAP burst fields, stored in the same layout as the DL burst fields.
		/// </summary>
		private ArraySegmentEx<float> m_DecUlMapBurstRepCodingArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapBurstSymOffsetArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapBurstSymIntervalArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapBurstSubchOffsetArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapBurstSubchIntervalArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapBurstBoostingArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapBurstNumCidsPerBurstArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapBurstCidsArray = new ArraySegmentEx<float>();

		//UL MAP STC:
		private ArraySegmentEx<float> m_UsedBurstStcModeArray = new ArraySegmentEx<float>();
		/// <summary>
		/// STC mode and pattern in use for each UL burst.
		/// </summary>
		private ArraySegmentEx<float> m_UsedBurstStcPatternArray = new ArraySegmentEx<float>();

		//UL MAP REGION:
		private ArraySegmentEx<float> m_DecUlMapRegionUiucArray = new ArraySegmentEx<float>();
		/// <summary>
		/// Decoded UL MAP region fields. NumBursts and FirstBurstIndex relate each region to
		/// entries in the burst segments.
		/// </summary>
		private ArraySegmentEx<float> m_DecUlMapRegionSymOffsetArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapRegionSymIntervalArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapRegionSubchOffsetArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapRegionSubchIntervalArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapRegionNumBurstsArray = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_DecUlMapRegionFirstBurstIndexArray = new ArraySegmentEx<float>();

		#region private variables
		// the index below is constant = 1 because we assume that Bebop results only includes one symbol table. 			
		// In other words, all the symbol tables are combined to one similar to SEM logic.			
		private int[] m_pairCountV = new int[1];
		/// <summary>
		/// Length-1 arrays, so the only valid index is 0. Any access at index 1 throws
		/// IndexOutOfRangeException.
		/// </summary>
		private WiMaxVsaOFDMADataToneModFmt[] m_dataModFmtV = new WiMaxVsaOFDMADataToneModFmt[1];
		private float[] m_boostingV = new float[1];
		private int[] m_gridV = new int[1];
		private int[] m_burstIndexV = new int[1];

		/// <summary>
		/// Length-1 counterparts for the full burst set, which covers every burst type rather than
		/// only counted data bursts.
		/// </summary>
		private int[] m_pairCountAllV = new int[1];
		private int[] m_gridAllV = new int[1];

		// this array list is for counted only data bursts
		private ArrayList m_symList = new ArrayList();
		/// <summary>
		/// Untyped ArrayLists, so every element read back has to be cast.
		/// </summary>
		private ArrayList m_subchList = new ArrayList();
		private ArrayList m_burstNumber = new ArrayList();

		// this array list is for all data, preamble and ranging
		private ArrayList m_symListAll = new ArrayList();
		private ArrayList m_subchListAll = new ArrayList();
		private ArrayList m_burstNumberAll = new ArrayList();

		/// <summary>
		/// FCH and DL-MAP symbol and subchannel lists with their burst numbers. These are kept
		/// apart from the data burst lists.
		/// </summary>
		ArrayList m_FchSymV = new ArrayList();
		ArrayList m_FchSubchV = new ArrayList();
		ArrayList m_FchBurstNumber = new ArrayList();
		ArrayList m_DlmapSymV = new ArrayList();
		ArrayList m_DlmapSubchV = new ArrayList();
		ArrayList m_DlmapBurstNumber = new ArrayList();

		/// <summary>
		/// Versions of the FCH and DL-MAP lists that match the all-burst lists.
		/// </summary>
		ArrayList m_FchSymAllV = new ArrayList();
		ArrayList m_FchSubchAllV = new ArrayList();
		ArrayList m_FchBurstNumberAll = new ArrayList();
		ArrayList m_DlmapSymAllV = new ArrayList();
		ArrayList m_DlmapSubchAllV = new ArrayList();
		ArrayList m_DlmapBurstNumberAll = new ArrayList();
		#endregion

		// Decoded MAP result
		private System.Collections.Hashtable m_BebopResultTable = new System.Collections.Hashtable();

		#endregion

		/// <summary>
		/// Passes the server to the base class, then sets up the handler's own engine thread.
		/// </summary>
		public BebopOfdmaEvmHandler(IBebopServer bebopServer)
			:base(bebopServer)
		{
			// Writes a trace line only when the TraceInfo level of the switch is enabled. It costs
			// nothing otherwise.
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
				"BebopOfdmaEvmHandler",
				"BebopOfdmaEvmHandler");
			// The thread is named after this object's ToString result. AbortTask later uses it to
			// stop work.
			m_thread = new EngineThread(this.ToString());
		}

        /// <summary>Data EVM %</summary>
        [ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("rms EVM result of Data per Burst")]
		public ArraySegmentEx<float> DataEvmPerBurstV
		{	
			// Each property unboxes or casts the stored Value. A Value of another type throws
			// InvalidCastException.
			get { return (ArraySegmentEx<float>) m_Variables["ofdmaDataEvmPerBurstV"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("PRBS detection could not conclusively determine a single PRBS seed. Uusually due to too few active pilots.")]
		public bool NonUniquePrbsSeed
		{  
			// Unboxing to bool needs a boxed bool. A null Value throws NullReferenceException, and
			// a boxed int throws InvalidCastException.
			get { return (bool) m_Variables["ofdmaNonUniquePrbsSeed"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("value of detected PRBS seed")]
		public int PrbsSeed
		{
			// Needs a boxed int. A boxed long or short would not unbox here.
			get { return (int) m_Variables["ofdmaPrbsSeed"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Whether valid PRBS seed was detected")]
		public bool PrbsSeedDetected
		{
			// Presumably read together with NonUniquePrbsSeed and PrbsSeed when judging whether
			// the detected seed can be used.
			get { return (bool) m_Variables["ofdmaPrbsSeedDetected"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Rms power computed from active subcarrier of preamble (Downlink only)")]
		public double Rssi
		{
			// Needs a boxed double exactly. A boxed float, for example, throws
			// InvalidCastException even though float widens to double.
			get { return (double) m_Variables["ofdmaRssi"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Unmodulated error measurement, EVM of inactive subcarriers as per 8.4.12.3.3 of 802.16e-2005")]
		public double UnmodEVM
		{
			// Also needs a boxed double.
			get { return (double) m_Variables["ofdmaUnmodEVM"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Bin-by-bin differential flatness computed from wmanEqChanFreqV")]
		public ArraySegmentEx<float> EqChanFreqDiffV
		{		
			// Returns the stored segment reference itself, so callers that change it change the
			// stored result.
			get { return (ArraySegmentEx<float>) m_Variables["wmanEqChanFreqDiffV"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("vector for modulation formate results per burst")]
		public ArraySegmentEx<float> DataBurstModFmtV
		{
			// Modulation format per burst, as float codes.
			get { return (ArraySegmentEx<float>) m_Variables["wmanOfdmaDataBurstModFmtV"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Data Power (in dB for DL, Vrms for UL) of each burst")]
		public ArraySegmentEx<float> DataBurstPowerInDBV
		{
			// Units differ by link direction, so the caller must know whether the measurement is
			// downlink or uplink before reading values.
			get { return (ArraySegmentEx<float>) m_Variables["wmanOfdmaDataBurstPowerInDBV"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Same dims as ErrVectV, indicates which burst index each tone belongs to: burstIndex+1 for data, 32768+burstIndex+1 for pilots,32768 for common pilots, 0 for noise, -1 for empty.")]
		public ArraySegmentEx<float> DataBurstV
		{
			// Worked example of the label scheme: data tones of burst index 2 read 3, its pilot
			// tones read 32768+2+1 = 32771, and common pilots read 32768.
			get { return (ArraySegmentEx<float>) m_Variables["wmanOfdmaDataBurstV"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("RMS EVM per Data burst")]
		public ArraySegmentEx<float> EvmPerDataBurstV
		{
			// RMS EVM for each data burst, read from its own key, distinct from DataEvmPerBurstV.
			get { return (ArraySegmentEx<float>) m_Variables["wmanOfdmaEvmPerDataBurstV"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Number of sample points evaluated to copmute IQ impairment estimates (provides reliability metric to client)")]
		public int IqEstimationPoints
		{
			// Needs a boxed int. A small count means the IQ impairment estimates are less
			// reliable.
			get { return (int) m_Variables["wmanOfdmaIqEstimationPoints"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Number of data bursts analyzed")]
		public int NumDataBursts
		{
			// Count of analyzed data bursts, unboxed as int.
			get { return (int) m_Variables["wmanOfdmaNumDataBursts"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("True if PRBS detected from pilots does not match with PRBS expected from setup parameters")]
		public bool PrbsMismatch
		{
			// Unboxed as bool. True signals a conflict between the detected and configured PRBS.
			get { return (bool) m_Variables["wmanOfdmaPrbsMismatch"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("True if the Pulse searching failed, measurement will be invalid")]
		public bool PulseSearchFailed
		{
			// When true, other results from the same run should not be relied on.
			get { return (bool) m_Variables["wmanOfdmaPulseSearchFailed"].Value; }
		}
		[ Category("WiMAX-OFDMA Evm Handler Results"),
		Description("Number of points from input start where frame is detected to begin.")]
		public double TruncSearchPoints
		{
			// Offset in points, stored as double rather than int, so it must be boxed as double.
			get { return (double) m_Variables["wmanOfdmaTruncSearchPoints"].Value; }
		}

        #region Overrides

		/// <summary>
		/// Sets m_aborted even when there is no thread to abort. The null check lets abort run
		/// without error if m_thread is null.
		/// </summary>
		protected override void AbortTask()
		{
			m_aborted = true;
			if (m_thread != null)
			{
				// Stops the engine thread through its SafeAbort method.
				m_thread.SafeAbort();
			}
		}

		#endregion
	}
}
