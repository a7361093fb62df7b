/*
 * Gathers compile-time defaults and limits for WiMAX digital demodulation: 802.16a OFDM values,
 * WMAN values and OFDMA frame, zone and burst values. Names end in _DEF for defaults and _MIN or
 * _MAX for bounds, and wherever a default and both bounds share a prefix, the default lies within
 * them. Every member is a const, so C# copies its value into each referencing assembly at compile
 * time, and a change needs those assemblies rebuilt. WiMaxOfdmaDownlinkZone.Preset repeats several
 * zone and burst defaults as literals, so the two places are kept in step by hand.
 */
namespace Agilent.SA.MAC
{
	/// <summary>
	/// Various constants set up for the use of measurements
	/// </summary>
	public class WiMaxConstants
	{
		//WiMAX advanced configuration dialog box limits
		public const int TIME_IN_STEP_GUESS_AT_MAX_SETTLING = 384;
		public const int TIME_IN_STEP_SPAN_RATIO_MAX = 1024;
		public const int TIME_IN_STEP_OVERSAMPLE_MAX = 20;
		public const int TIME_IN_STEP_RSMP_OFFSET_MAX = 128;

		// 802.16a-specific digital demod defines
		public const int       DIG_DEMOD_80216A_DATA_MOD_FMT_DEF       = 1;		// 1 = QPSK (BPSK=0, QPSK=1, 16QAM=2, 64QAM=3, 256QAM=4)
		/// <summary>
		/// The default guard interval of 0.25 lies inside the 0.0 to 1.0 range set by the MIN and
		/// MAX constants below.
		/// </summary>
		public const double    DIG_DEMOD_FOFDM_GUARD_INT_DEF           = 0.25;
		public const double    DIG_DEMOD_FOFDM_GUARD_INT_MAX           = 1.0;			// in percent
		public const double    DIG_DEMOD_FOFDM_GUARD_INT_MIN           = 0.0;			// in percent
		public const int       DIG_DEMOD_FOFDM_MEAS_INT_DEF            = 60;
		public const int       DIG_DEMOD_FOFDM_MEAS_INT_MIN            = 1;
		public const int       DIG_DEMOD_FOFDM_MEAS_OFFSET_DEF         = 0;
		public const int       DIG_DEMOD_FOFDM_MEAS_OFFSET_MIN         = 0;
		public const bool      DIG_DEMOD_FOFDM_MIRROR_FREQ_DEF         = false;
		public const bool      DIG_DEMOD_FOFDM_NORM_DEF                = true;
		public const bool      DIG_DEMOD_FOFDM_PULSE_SRCH_DEF          = true;
		public const int       DIG_DEMOD_FOFDM_RES_LEN_DEF             = 60;			// in symbols
		public const int       DIG_DEMOD_FOFDM_RES_LEN_MAX_DEF         = 60;
		public const int       DIG_DEMOD_FOFDM_RES_LEN_MAX_MIN         = 1;
		public const double    DIG_DEMOD_FOFDM_SRCH_LEN_DEF            = 4.8e-3;
		public const int       DIG_DEMOD_FOFDM_SUBCAR_NUM_DEF          = 1;				// 80216a doesn't use this anymore
		public const double    DIG_DEMOD_FOFDM_SUBCAR_SPACING_DEF      = 312.5e3;
		/// <summary>
		/// The default adjustment of -3.125 sits below the 0.0 cap set by the next constant; no
		/// minimum is defined here.
		/// </summary>
		public const double    DIG_DEMOD_FOFDM_SYM_TIME_ADJ_DEF        = -3.125;
		public const double    DIG_DEMOD_FOFDM_SYM_TIME_ADJ_MAX        = 0.0;			// in percent
		public const bool      DIG_DEMOD_FOFDM_TRK_AMP_DEF             = false;
		public const bool      DIG_DEMOD_FOFDM_TRK_PHASE_DEF           = true;
		public const bool      DIG_DEMOD_FOFDM_TRK_TIMING_DEF          = false;
		public const bool      DIG_DEMOD_FOFDM_UNDO_EQ_DEF             = false;
		public const bool      DIG_DEMOD_FOFDM_USE_MCFILT_DEF          = false;
		public const double    DIG_DEMOD_FOFDM_GUESS_AT_DEMOD_SETTLING = 5;			// in symbols
		public const double    DIG_DEMOD_FOFDM_SPAN_TO_BW_RATIO_MAX    = 10;
		/// <summary>
		/// 1.0 / 10.0 is 0.1, the reciprocal of the maximum, so the allowed span-to-bandwidth ratio
		/// runs from 0.1 to 10.
		/// </summary>
		public const double    DIG_DEMOD_FOFDM_SPAN_TO_BW_RATIO_MIN    = 1.0 / 10.0;

		// Digital demod WiMAN defines
		public const double    DIG_DEMOD_WMAN_BW_DEF                 = 7e6;
		/// <summary>
		/// Written as 8.0 / 7 so the division is done in double, giving about 1.142857; 8 / 7 with
		/// two integer operands would give 1.
		/// </summary>
		public const double    DIG_DEMOD_WMAN_BW_RATIO_DEF           = 8.0 / 7;
		public const double    DIG_DEMOD_WMAN_BW_RATIO_MAX           = 2.0;
		/// <summary>
		/// The WMAN ratio may range from 0.5 to 2.0, wider at the low end than the OFDMA range that
		/// follows.
		/// </summary>
		public const double    DIG_DEMOD_WMAN_BW_RATIO_MIN           = 1.0 / 2.0;
		public const bool      DIG_DEMOD_WMAN_BW_RATIO_AUTO_DEF      = true;
		public const bool      DIG_DEMOD_WMAN_DATA_MOD_256QAM_DEF    = false;				// not a choice in IEEE Std 802.16-2004
		/// <summary>
		/// 1.0 / (1 &lt;&lt; 8) is 1/256, so the guard interval moves in steps of 0.00390625.
		/// </summary>
		public const double    DIG_DEMOD_WMAN_GUARD_INT_STEP         = 1.0 / (1 << 8);
		public const int       DIG_DEMOD_WMAN_RES_LEN_MAX_MAX        = 1745;
		public const double    DIG_DEMOD_WMAN_SPAN_DEF               = 12.5e6;				// in Hz
		public const int       DIG_DEMOD_WMAN_SUBCAR_NUM_MAX         = 100;				// in IEEE Std 802.16-2004 there are 200 subcarriers
		public const int       DIG_DEMOD_WMAN_SUBCAR_NUM_MIN         = -100;
		/// <summary>
		/// The default subchannel index of 16 lies in the 1 to 31 range below.
		/// </summary>
		public const int       DIG_DEMOD_WMAN_SUBCHAN_IDX_DEF        = 16;				// middle guess at whatever
		public const int       DIG_DEMOD_WMAN_SUBCHAN_IDX_MAX        = 31;				// there are 31 subchannels
		public const int       DIG_DEMOD_WMAN_SUBCHAN_IDX_MIN        = 1;
		/// <summary>
		/// 100.0 / (1 &lt;&lt; 8) is 0.390625 percent, the same 256 divisions as the guard interval
		/// step, expressed in percent.
		/// </summary>
		public const double    DIG_DEMOD_WMAN_SYM_TIME_ADJ_STEP      = 100.0 / (1 << 8);	// in percent

		// Digital demod 802.16-2004-based (WiMAX) defines
		public const int    DIG_DEMOD_80216A_SUBCHAN_IDX_DEF = 1;
		/// <summary>
		/// The 802.16a subchannel index runs from 1 to 4 and defaults to its minimum.
		/// </summary>
		public const int    DIG_DEMOD_80216A_SUBCHAN_IDX_MAX = 4;
		public const int    DIG_DEMOD_80216A_SUBCHAN_IDX_MIN = 1;

		///////////////////////////////////////////////////////////////////////////////
		//
		// WiMAX OFDMA digital demodulation measurement constants
		//
		public const int DIG_DEMOD_WMANOFDMA_MAX_ACTIVE_BURSTS = 70;
		/// <summary>
		/// The zone length limit of 220 is repeated in DIG_DEMOD_WMANOFDMA_DLZ_LEN_MAX and
		/// DIG_DEMOD_WMANOFDMA_ULZ_LEN_MAX as separate literals, so changing one value does not
		/// change the others.
		/// </summary>
		public const int DIG_DEMOD_WMANOFDMA_MAX_ZONE_LEN = 220;
		public const bool DIG_DEMOD_WMANOFDMA_BIDIR_DEF = false;
		public const bool DIG_DEMOD_WMANOFDMA_BURST_AN_DEF = true;
		public const int DIG_DEMOD_WMANOFDMA_BOOST_MIN = -60;
		public const int DIG_DEMOD_WMANOFDMA_BOOST_MAX = 60; 
		public const double DIG_DEMOD_WMANOFDMA_BW_DEF = 10e6;
		public const double DIG_DEMOD_WMANOFDMA_BW_RATIO_DEF = 8.0 / 7;
		public const double DIG_DEMOD_WMANOFDMA_BW_RATIO_MAX = 2.0;
		/// <summary>
		/// Unlike the WMAN ratio, the OFDMA ratio cannot go below 1.0; the 8/7 default, about
		/// 1.142857, stays within 1.0 to 2.0.
		/// </summary>
		public const double DIG_DEMOD_WMANOFDMA_BW_RATIO_MIN = 1.0;
		public const WiMaxVsaOFDMADataToneModFmt DIG_DEMOD_WMANOFDMA_DATA_MOD_FMT_DEF =
				WiMaxVsaOFDMADataToneModFmt.QAM16;
		public const bool DIG_DEMOD_WMANOFDMA_DATA_MOD_256QAM_DEF = false;
		public const double DIG_DEMOD_WMANOFDMA_DL_RATIO_DEF = 0.5;
		public const bool DIG_DEMOD_WMANOFDMA_ENFORCE_STD_BW_DEF = true;
		public const bool DIG_DEMOD_WMANOFDMA_MOD_FMT_AUTO_DEF = true;

		// Burst defaults:
		public const WiMaxVsaOFDMABurstAllocType DIG_DEMOD_WMANOFDMA_DLB_ALLOC_DEF =
				WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeRect;
		/// <summary>
		/// These symbol and subchannel defaults (symbol interval 2, offsets 0, subchannel interval
		/// 4) pass the FCH assertions in WiMaxOfdmaDownlinkBurst.ComputeExtents, and Preset builds
		/// its FCH burst from the same literal values; the default burst type itself is Normal,
		/// which ComputeExtents hands straight to the base class.
		/// </summary>
		public const WiMaxVsaOFDMADownlinkBurstType DIG_DEMOD_WMANOFDMA_DLB_BURST_DEF = 
				WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeNormal;
		public const double DIG_DEMOD_WMANOFDMA_DLB_BL_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_DLB_COLOR_DEF = 80;
		public const string DIG_DEMOD_WMANOFDMA_DLB_NAME_DEF = "<FCH>";
		public const int DIG_DEMOD_WMANOFDMA_DLB_SUBCH_INT_DEF = 4;
		public const int DIG_DEMOD_WMANOFDMA_DLB_SUBCH_OFFSET_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_DLB_SYM_INT_DEF = 2;
		public const int DIG_DEMOD_WMANOFDMA_DLB_SYM_OFFSET_DEF = 0;
		public const bool DIG_DEMOD_WMANOFDMA_DLB_VERTWRAP_DEF = false;

		// Zone defaults:
		public const int DIG_DEMOD_WMANOFDMA_DLPERMBASE_MAX = 31;
		public const int DIG_DEMOD_WMANOFDMA_DLPERMBASE_MIN = 0;
		public const WiMaxVsaOFDMAAmcType DIG_DEMOD_WMANOFDMA_DLZ_AMC_DEF =
				WiMaxVsaOFDMAAmcType.Type2_3;
		public const int DIG_DEMOD_WMANOFDMA_DLZ_GAP_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_DLZ_IDCELL_DEF = 0;
		public const bool DIG_DEMOD_WMANOFDMA_DLZ_IDCELL_COUPLE_DEF = true;
		/// <summary>
		/// Length 20, symbol offset 1, PRBS id 1, gap 0, Type2_3 AMC, symbol wrap and the unnamed
		/// name match what WiMaxOfdmaDownlinkZone.Preset assigns, but Preset writes them as
		/// literals rather than reading these constants, so edits go in both places.
		/// </summary>
		public const int DIG_DEMOD_WMANOFDMA_DLZ_LEN_DEF = 20;
		public const int DIG_DEMOD_WMANOFDMA_DLZ_LEN_MIN = 1;
		public const int DIG_DEMOD_WMANOFDMA_DLZ_LEN_MAX = 220;
		public const string DIG_DEMOD_WMANOFDMA_DLZ_NAME_DEF = "<unnamed>";
		public const int DIG_DEMOD_WMANOFDMA_DLZ_PRBSID_DEF = 1;
		public const int DIG_DEMOD_WMANOFDMA_DLZ_SYM_OFFSET_DEF = 1;
		public const int DIG_DEMOD_WMANOFDMA_DLZ_SYM_OFFSET_MIN = 1;
		public const bool DIG_DEMOD_WMANOFDMA_DLZ_USEALLSC_DEF = false;
		public const bool DIG_DEMOD_WMANOFDMA_DLZ_DEDICATEDPILOTS_DEF = false;
		/// <summary>
		/// None is also what WiMaxOfdmaDownlinkZone.Update forces for every zone type other than
		/// PUSC, whatever StcType was set.
		/// </summary>
		public const WiMaxVsaOFDMADownlinkStcType DIG_DEMOD_WMANOFDMA_DLZ_STCTYPE_DEF =
				WiMaxVsaOFDMADownlinkStcType.None;
		public const WiMaxVsaOFDMADownlinkStcMatrix DIG_DEMOD_WMANOFDMA_DLZ_STCMATRIX_DEF =
				WiMaxVsaOFDMADownlinkStcMatrix.MatrixA;
		public const WiMaxVsaOFDMAWrapType DIG_DEMOD_WMANOFDMA_DLZ_WRAP_DEF =
				WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSym;

		/// <summary>
		/// An FFT length of 1024 matches the vsaOFDMAFftSize1024 value that WiMaxOfdmaDownlinkZone
		/// gives its FFT size field at construction.
		/// </summary>
		public const int DIG_DEMOD_WMANOFDMA_FFTLEN_DEF = 1024;
		public const double DIG_DEMOD_WMANOFDMA_FRAME_LEN_DEF = 5e-3;
		public const int DIG_DEMOD_WMANOFDMA_FRAME_NUM_IDX_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_FRAME_OFFSET_DEF = 0;
		/// <summary>
		/// 1.0 / 8 is 0.125; with the 1/1024 step below, that default is 128 steps.
		/// </summary>
		public const double DIG_DEMOD_WMANOFDMA_GUARD_INT_DEF = 1.0 / 8;
		public const double DIG_DEMOD_WMANOFDMA_GUARD_INT_STEP_DEF = 1.0 / 1024;
		public const int DIG_DEMOD_WMANOFDMA_IDCELL_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_IDCELL_MAX = 31;
		public const int DIG_DEMOD_WMANOFDMA_IDCELL_MIN = 0;
		public const bool DIG_DEMOD_WMANOFDMA_INCL_INACTIVE_SUBCH_DEF = false;
		public const string DIG_DEMOD_WMANOFDMA_MAP_FILENAME_DEF = "";
		public const int DIG_DEMOD_WMANOFDMA_MEAS_INT_DEF = 1;
		public const bool DIG_DEMOD_WMANOFDMA_PRE_IDX_AUTO_DEF = false;		
		public const int DIG_DEMOD_WMANOFDMA_PRE_IDX_DEF = 0;		
		public const int DIG_DEMOD_WMANOFDMA_PRE_IDX_MAX = 113;
		public const int DIG_DEMOD_WMANOFDMA_PRE_IDX_MIN = 0;
		public const bool DIG_DEMOD_WMANOFDMA_PRE_IDX_OVERRIDE_DEF = false;
		public const bool DIG_DEMOD_WMANOFDMA_PREDEM_INCLX_DEF = false;		
		public const int DIG_DEMOD_WMANOFDMA_RES_LEN_MAX = 64;		
		public const int DIG_DEMOD_WMANOFDMA_RES_LEN_MIN = 1;
		public const int DIG_DEMOD_WMANOFDMA_RES_LEN_DEF = 1;
		public const int DIG_DEMOD_WMANOFDMA_SEGMENT_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_SEGMENT_MAX = 2;
		public const int DIG_DEMOD_WMANOFDMA_SEGMENT_MIN = 0;
		public const double DIG_DEMOD_WMANOFDMA_SPAN_DEF = 12.5e6;
		public const int DIG_DEMOD_WMANOFDMA_SUBCAR_INT_DEF = 1;
		public const int DIG_DEMOD_WMANOFDMA_SUBCAR_MAX_DEF = 1023;
		public const int DIG_DEMOD_WMANOFDMA_SUBCAR_MIN_DEF = -1023;		
		public const bool DIG_DEMOD_WMANOFDMA_SUBCAR_MIRROR_DEF = false;
		public const int DIG_DEMOD_WMANOFDMA_SUBCAR_OFFSET_DEF = 1;
		public const int DIG_DEMOD_WMANOFDMA_SUBCH_BST_IDX_DEF = 0;
		/// <summary>
		/// 0x3f sets the six low bits, one per subchannel group; in a PUSC zone
		/// WiMaxOfdmaDownlinkZone.GetMaxNumSubch then counts three set bits in each subset, k = l =
		/// 3, giving 6 * 3 + 4 * 3 = 30 subchannels at FFT size 1024. The zone class starts its own
		/// mask field at the same literal.
		/// </summary>
		public const int DIG_DEMOD_WMANOFDMA_SUBCH_GRP_MASK_DEF = 0x3f;
		public const bool DIG_DEMOD_WMANOFDMA_SSLAUTO_DEF = true;
		public const double DIG_DEMOD_WMANOFDMA_SSLEN_DEF = 1.5;
		/// <summary>
		/// The SSLEN range is 1e-3 to 9, with 1.5 as the default.
		/// </summary>
		public const double DIG_DEMOD_WMANOFDMA_SSLEN_MAX = 9;
		public const double DIG_DEMOD_WMANOFDMA_SSLEN_MIN = 1e-3;
		public const double DIG_DEMOD_WMANOFDMA_SSOFFSET_DEF = 0;
		public const double DIG_DEMOD_WMANOFDMA_SSOFFSET_MIN = 0;

		// Burst defaults:
		public const WiMaxVsaOFDMABurstAllocType DIG_DEMOD_WMANOFDMA_ULB_ALLOC_DEF =
				WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeWrap;
		public const double DIG_DEMOD_WMANOFDMA_ULB_BL_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_ULB_COLOR_DEF = 1;
		public const string DIG_DEMOD_WMANOFDMA_ULB_NAME_DEF = "Burst01";
		public const int DIG_DEMOD_WMANOFDMA_ULB_SUBCH_INT_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_ULB_SUBCH_OFFSET_DEF = 0;
		/// <summary>
		/// Uplink burst defaults differ from the downlink ones: wrap allocation, symbol interval
		/// 105 and subchannel interval 0.
		/// </summary>
		public const int DIG_DEMOD_WMANOFDMA_ULB_SYM_INT_DEF = 105;
		public const int DIG_DEMOD_WMANOFDMA_ULB_SYM_OFFSET_DEF = 0;
		public const bool DIG_DEMOD_WMANOFDMA_ULB_VERTWRAP_DEF = false;

		// Zone defaults:
		public const int DIG_DEMOD_WMANOFDMA_ULPERMBASE_MAX = 69;
		public const int DIG_DEMOD_WMANOFDMA_ULPERMBASE_MIN = 0;
		public const WiMaxVsaOFDMAAmcType DIG_DEMOD_WMANOFDMA_ULZ_AMC_DEF =
				WiMaxVsaOFDMAAmcType.Type2_3;
		public const int DIG_DEMOD_WMANOFDMA_ULZ_GAP_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_ULZ_IDCELL_DEF = 1;
		public const int DIG_DEMOD_WMANOFDMA_ULZ_LEN_DEF = 12;
		public const int DIG_DEMOD_WMANOFDMA_ULZ_LEN_MAX = 220;
		public const string DIG_DEMOD_WMANOFDMA_ULZ_NAME_DEF = "<unnamed>";
		/// <summary>
		/// The uplink zone symbol offset defaults to 0 and is bounded below by 0, whereas both
		/// downlink zone values are 1.
		/// </summary>
		public const int DIG_DEMOD_WMANOFDMA_ULZ_SYM_OFFSET_DEF = 0;
		public const int DIG_DEMOD_WMANOFDMA_ULZ_SYM_OFFSET_MIN = 0;
		/// <summary>
		/// Uplink zones wrap by subchannel by default, downlink zones by symbol.
		/// </summary>
		public const WiMaxVsaOFDMAWrapType DIG_DEMOD_WMANOFDMA_ULZ_WRAP_DEF =
				WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSubch;

		public const bool DIG_DEMOD_WMANOFDMA_USE_BLIND_SYNC_DEF = true;
		public const bool DIG_DEMOD_WMANOFDMA_USE_BOOST_DEF = true;
		public const bool DIG_DEMOD_WMANOFDMA_USE_DEF_ADV_DEF = true;
		public const bool DIG_DEMOD_WMANOFDMA_USE_PFE_DEF = false;
		public const bool DIG_DEMOD_WMANOFDMA_USEMEASREG_DEF = false;
		public const bool DIG_DEMOD_WMANOFDMA_USE_ZONE_BOOSTING_DEF = true;
		public const bool DIG_DEMOD_WMANOFDMA_USE_MCFILT_DEF = true;

		public const int NumberOfDownlinkBurstProfiles = 13;
		public const int NumberOfUplinkBurstProfiles = 11;
	}
}
