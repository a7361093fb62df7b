/*
 * Copies one of two stored L1 signalling profiles (base or lite) into the working L1 fields, then
 * turns those fields into the measurement's own settings: guard interval, FFT size and per-PLP
 * lists. It also derives frame durations and a repeat period from them, and checks that the
 * signalled cells fit into one frame. The order of calls matters. SetL1ParameterByProfile fills
 * the m_L1_* working fields, and SetBebopParameterFromP1P2 reads them to set FFTSize,
 * GuardInterval, PLPNum and the PLP lists. CalcFrameLen, CheckSettings and the cell-count helpers
 * then read those properties.
 */
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	public partial class DVBT2EVMMac : MacIQMeasBase
	{
		public void SetL1ParameterByProfile(bool isBase)
		{
			if(isBase)
			{
				m_P1_S1 = m_P1_S1Base;
				m_P1_S2Mixed = m_P1_S2MixedBase;
				m_P1_FFTSize = m_P1_FFTSizeBase;

                // The base branch has no null check, so m_L1Pre_Base and m_L1Post_Base must
                // already be set before it runs.
                m_L1Pre = new int[m_L1Pre_Base.Length];
                for(int i=0; i<m_L1Pre_Base.Length; i++)
                {
                    m_L1Pre[i] = m_L1Pre_Base[i];
                }
                m_L1Post = new int[m_L1Post_Base.Length];
                for(int i=0; i<m_L1Post_Base.Length; i++)
                {
                    m_L1Post[i] = m_L1Post_Base[i];
                }
                m_L1_Pre_TxInput = m_L1_Pre_TxInput_Base;
        	    m_L1_Pre_ExtCarrier = m_L1_Pre_ExtCarrier_Base;
        	    m_L1_Pre_S1 = m_L1_Pre_S1_Base;
        	    m_L1_Pre_FFTSize = m_L1_Pre_FFTSize_Base;
        	    m_L1_Pre_S2_Mix = m_L1_Pre_S2_Mix_Base;
                m_L1_Pre_GI = m_L1_Pre_GI_Base;
                m_L1_Pre_PAPRType = m_L1_Pre_PAPRType_Base;
                m_L1_Pre_TR = m_L1_Pre_TR_Base;
                m_L1_Pre_L1PostMod = m_L1_Pre_L1PostMod_Base;
                m_L1_Pre_L1PostCodeRate = m_L1_Pre_L1PostCodeRate_Base;
                m_L1_Pre_L1PostFECType = m_L1_Pre_L1PostFECType_Base;
                m_L1_Pre_L1PostSize = m_L1_Pre_L1PostSize_Base;
                m_L1_Pre_L1PostInfoSize = m_L1_Pre_L1PostInfoSize_Base;
                m_L1_Pre_PilotPattern = m_L1_Pre_PilotPattern_Base;
                m_L1_Pre_CellID = m_L1_Pre_CellID_Base;
                m_L1_Pre_NetworkID = m_L1_Pre_NetworkID_Base;
                m_L1_Pre_T2SysID = m_L1_Pre_T2SysID_Base;
                m_L1_Pre_T2Frames = m_L1_Pre_T2Frames_Base;
                m_L1_Pre_NumDataSymbols = m_L1_Pre_NumDataSymbols_Base;
                m_L1_Pre_L1PostExt = m_L1_Pre_L1PostExt_Base;
                m_L1_Pre_Num_RF = m_L1_Pre_Num_RF_Base;
                m_L1_Pre_T2Version = m_L1_Pre_T2Version_Base;
                m_L1_Pre_L1PostScrambled = m_L1_Pre_L1PostScrambled_Base;
                m_L1_Pre_T2BaseLite = m_L1_Pre_T2BaseLite_Base;
                m_L1_Post_SubSlices = m_L1_Post_SubSlices_Base;
                m_L1_Post_NumPLP = m_L1_Post_NumPLP_Base;
                m_L1_Post_NumAux = m_L1_Post_NumAux_Base;
                m_L1_Post_FEFLen = m_L1_Post_FEFLen_Base;
                m_L1_Post_FEFIntvl = m_L1_Post_FEFIntvl_Base;
                m_L1_Post_Dynamic_Start = m_L1_Post_Dynamic_Start_Base;
                m_L1_Post_FrameIdx = m_L1_Post_FrameIdx_Base;
                m_L1_Post_SubSliceIntvl = m_L1_Post_SubSliceIntvl_Base;
                
                // Every per-PLP array is resized to the base PLP count. The loop below reads index
                // 0 to NumPLP-1 of each *_Base array, so each of those arrays needs at least that
                // many entries.
                m_L1_Post_PLPID = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPType = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPPayloadType = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPGroupID = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPCodeRate = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPMod = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPRotation = new bool[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPShortFEC = new bool[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPNumBlocksMax = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_TimeILLength = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_TimeILType = new int[m_L1_Post_NumPLP_Base];
                // The static-flag array is only rebuilt and filled when the T2 version is above 0.
                // Otherwise m_L1_Post_StaticFlag keeps whatever array it held before this call.
                if(m_L1_Pre_T2Version_Base>0)
                {
                    m_L1_Post_StaticFlag = new int[m_L1_Post_NumPLP_Base];
                }
                m_L1_Post_PLPStart = new int[m_L1_Post_NumPLP_Base];
                m_L1_Post_PLPNumBlocks = new int[m_L1_Post_NumPLP_Base];

                for(int i=0; i<m_L1_Post_NumPLP_Base; i++)
                {
                    m_L1_Post_PLPID[i] = m_L1_Post_PLPID_Base[i];
                    m_L1_Post_PLPType[i] = m_L1_Post_PLPType_Base[i];
                    m_L1_Post_PLPPayloadType[i] = m_L1_Post_PLPPayloadType_Base[i];
                    m_L1_Post_PLPGroupID[i] = m_L1_Post_PLPGroupID_Base[i];
                    m_L1_Post_PLPCodeRate[i] = m_L1_Post_PLPCodeRate_Base[i];
                    m_L1_Post_PLPMod[i] = m_L1_Post_PLPMod_Base[i];
                    m_L1_Post_PLPRotation[i] = m_L1_Post_PLPRotation_Base[i];
                    m_L1_Post_PLPShortFEC[i] = m_L1_Post_PLPShortFEC_Base[i];
                    m_L1_Post_PLPNumBlocksMax[i] = m_L1_Post_PLPNumBlocksMax_Base[i];
                    m_L1_Post_TimeILLength[i] = m_L1_Post_TimeILLength_Base[i];
                    m_L1_Post_TimeILType[i] = m_L1_Post_TimeILType_Base[i];
                    if(m_L1_Pre_T2Version_Base>0)
                    {
                        m_L1_Post_StaticFlag[i] = m_L1_Post_StaticFlag_Base[i];
                    }
                    m_L1_Post_PLPStart[i] = m_L1_Post_PLPStart_Base[i];
                    m_L1_Post_PLPNumBlocks[i] = m_L1_Post_PLPNumBlocks_Base[i];
                }
			}
			else
			{
				m_P1_S1 = m_P1_S1Lite;
				m_P1_S2Mixed = m_P1_S2MixedLite;
				m_P1_FFTSize = m_P1_FFTSizeLite;

                // When a lite pre/post array is null, the working m_L1Pre or m_L1Post from the
                // previous profile stays in place instead of being cleared.
                if(m_L1Pre_Lite != null)
                {
                    m_L1Pre = new int[m_L1Pre_Lite.Length];
                    for(int i=0; i<m_L1Pre_Lite.Length; i++)
                    {
                        m_L1Pre[i] = m_L1Pre_Lite[i];
                    }
                }
                if(m_L1Post_Lite != null)
                {
                    m_L1Post = new int[m_L1Post_Lite.Length];
                    for(int i=0; i<m_L1Post_Lite.Length; i++)
                    {
                        m_L1Post[i] = m_L1Post_Lite[i];
                    }
                }
                    
                m_L1_Pre_TxInput = m_L1_Pre_TxInput_Lite;
        	    m_L1_Pre_ExtCarrier = m_L1_Pre_ExtCarrier_Lite;
        	    m_L1_Pre_S1 = m_L1_Pre_S1_Lite;
        	    m_L1_Pre_FFTSize = m_L1_Pre_FFTSize_Lite;
        	    m_L1_Pre_S2_Mix = m_L1_Pre_S2_Mix_Lite;
                m_L1_Pre_GI = m_L1_Pre_GI_Lite;
                m_L1_Pre_PAPRType = m_L1_Pre_PAPRType_Lite;
                m_L1_Pre_TR = m_L1_Pre_TR_Lite;
                m_L1_Pre_L1PostMod = m_L1_Pre_L1PostMod_Lite;
                m_L1_Pre_L1PostCodeRate = m_L1_Pre_L1PostCodeRate_Lite;
                m_L1_Pre_L1PostFECType = m_L1_Pre_L1PostFECType_Lite;
                m_L1_Pre_L1PostSize = m_L1_Pre_L1PostSize_Lite;
                m_L1_Pre_L1PostInfoSize = m_L1_Pre_L1PostInfoSize_Lite;
                m_L1_Pre_PilotPattern = m_L1_Pre_PilotPattern_Lite;
                m_L1_Pre_CellID = m_L1_Pre_CellID_Lite;
                m_L1_Pre_NetworkID = m_L1_Pre_NetworkID_Lite;
                m_L1_Pre_T2SysID = m_L1_Pre_T2SysID_Lite;
                m_L1_Pre_T2Frames = m_L1_Pre_T2Frames_Lite;
                m_L1_Pre_NumDataSymbols = m_L1_Pre_NumDataSymbols_Lite;
                m_L1_Pre_L1PostExt = m_L1_Pre_L1PostExt_Lite;
                m_L1_Pre_Num_RF = m_L1_Pre_Num_RF_Lite;
                m_L1_Pre_T2Version = m_L1_Pre_T2Version_Lite;
                m_L1_Pre_L1PostScrambled = m_L1_Pre_L1PostScrambled_Lite;
                m_L1_Pre_T2BaseLite = m_L1_Pre_T2BaseLite_Lite;
                m_L1_Post_SubSlices = m_L1_Post_SubSlices_Lite;
                m_L1_Post_NumPLP = m_L1_Post_NumPLP_Lite;
                m_L1_Post_NumAux = m_L1_Post_NumAux_Lite;
                m_L1_Post_FEFLen = m_L1_Post_FEFLen_Lite;
                m_L1_Post_FEFIntvl = m_L1_Post_FEFIntvl_Lite;
                // Only the lite branch sets the FEF length MSB. CalcPeriod combines it with the
                // lite FEF length, and the base branch leaves the field unchanged.
                m_L1_Post_FEFLenMSB = m_L1_Post_FEFLenMSB_Lite;
                m_L1_Post_Dynamic_Start = m_L1_Post_Dynamic_Start_Lite;
                m_L1_Post_FrameIdx = m_L1_Post_FrameIdx_Lite;
                m_L1_Post_SubSliceIntvl = m_L1_Post_SubSliceIntvl_Lite;
                
                // As in the base branch, each *_Lite per-PLP array must have at least
                // m_L1_Post_NumPLP_Lite entries, or the copy loop throws.
                m_L1_Post_PLPID = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPType = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPPayloadType = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPGroupID = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPCodeRate = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPMod = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPRotation = new bool[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPShortFEC = new bool[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPNumBlocksMax = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_TimeILLength = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_TimeILType = new int[m_L1_Post_NumPLP_Lite];
                if(m_L1_Pre_T2Version_Lite>0)
                {
                    m_L1_Post_StaticFlag = new int[m_L1_Post_NumPLP_Lite];
                }
                m_L1_Post_PLPStart = new int[m_L1_Post_NumPLP_Lite];
                m_L1_Post_PLPNumBlocks = new int[m_L1_Post_NumPLP_Lite];

                for(int i=0; i<m_L1_Post_NumPLP_Lite; i++)
                {
                    m_L1_Post_PLPID[i] = m_L1_Post_PLPID_Lite[i];
                    m_L1_Post_PLPType[i] = m_L1_Post_PLPType_Lite[i];
                    m_L1_Post_PLPPayloadType[i] = m_L1_Post_PLPPayloadType_Lite[i];
                    m_L1_Post_PLPGroupID[i] = m_L1_Post_PLPGroupID_Lite[i];
                    m_L1_Post_PLPCodeRate[i] = m_L1_Post_PLPCodeRate_Lite[i];
                    m_L1_Post_PLPMod[i] = m_L1_Post_PLPMod_Lite[i];
                    m_L1_Post_PLPRotation[i] = m_L1_Post_PLPRotation_Lite[i];
                    m_L1_Post_PLPShortFEC[i] = m_L1_Post_PLPShortFEC_Lite[i];
                    m_L1_Post_PLPNumBlocksMax[i] = m_L1_Post_PLPNumBlocksMax_Lite[i];
                    m_L1_Post_TimeILLength[i] = m_L1_Post_TimeILLength_Lite[i];
                    m_L1_Post_TimeILType[i] = m_L1_Post_TimeILType_Lite[i];
                    if(m_L1_Pre_T2Version_Lite>0)
                    {
                        m_L1_Post_StaticFlag[i] = m_L1_Post_StaticFlag_Lite[i];
                    }
                    m_L1_Post_PLPStart[i] = m_L1_Post_PLPStart_Lite[i];
                    m_L1_Post_PLPNumBlocks[i] = m_L1_Post_PLPNumBlocks_Lite[i];
                }
			}		
		}

		/// <summary>
		/// Converts the current working L1 fields into measurement parameters, so
		/// SetL1ParameterByProfile must run first. It does not read isBase; the profile choice
		/// comes entirely from which set was copied into the working fields.
		/// </summary>
		public void SetBebopParameterFromP1P2(bool isBase)
		{
            // T2Mode is only forced to 0 for S1 values 0 and 3. For any other value T2Mode keeps
            // its previous setting.
            if (m_L1_Pre_S1 == 0 || m_L1_Pre_S1 == 3)
			{
				T2Mode = 0;
			}

            // S1 values 0 and 3 map to S1_FromMeas 0, and 1 and 4 map to 1. Any other value leaves
            // S1_FromMeas unchanged, and GetCp2 later picks its table from it.
            if (m_L1_Pre_S1 == 0 || m_L1_Pre_S1 == 3)
			{
				S1_FromMeas = 0;
			}
            else if (m_L1_Pre_S1 == 1 || m_L1_Pre_S1 == 4)
			{
				S1_FromMeas = 1;
			}

            GuardInterval = m_L1_Pre_GI;

			double samples;
            // Maps the guard-interval code to a guard fraction of the symbol. Codes 3 and any
            // unknown value give 1/4. Note that CalcFrameLen sends unknown codes to 19/256
            // instead.
            switch(GuardInterval)
			{
				case 0:
					samples = 1.0/32.0;
					break;
				case 1:
					samples = 1.0/16.0;
					break;
				case 2:
					samples = 1.0/8.0;
					break;
				case 3:
				default:
					samples = 1.0/4.0;
					break;
				case 4:
					samples = 1.0/128.0;
					break;
				case 5:
					samples = 19.0/128.0;
					break;
				case 6:
					samples = 19.0/256.0;
					break;
			}
			// Worked example: GuardInterval 2 gives a fraction of 1/8, so an FFTStartPosition of
			// 0.5 yields SymTimeAdj = -0.5 * 0.125 * 100 = -6.25.
			SymTimeAdj = -FFTStartPosition * samples * 100;
            // The signalled FFT code is a power-of-two exponent: code 0 gives 1024 and code 3
            // gives 2^3 * 1024 = 8192. The size tables in CalcFrameLen and GetCp2 only recognise
            // 1024 through 32768.
            FFTSize = (int)System.Math.Pow(2, m_L1_Pre_FFTSize) * 1024;

            L1PostSize = m_L1_Pre_L1PostSize;
            L1PostInfoSize = m_L1_Pre_L1PostInfoSize;
            PilotPattern = m_L1_Pre_PilotPattern;

            PLPNum = m_L1_Post_NumPLP;

            // Each PLP list is resized to PLPNum before the loop writes indexes 0 to PLPNum-1. The
            // working m_L1_Post_* arrays must hold at least PLPNum entries.
            PLPMod.Resize(PLPNum);
            PLPRotation.Resize(PLPNum);
            PLPNumBlocks.Resize(PLPNum);
            PLPNumBlocksMax.Resize(PLPNum);
            PLPShortFEC.Resize(PLPNum);
            TimeILLength.Resize(PLPNum);
            PLPType.Resize(PLPNum);
            PLPStart.Resize(PLPNum);
            PLPCodeRate.Resize(PLPNum);

            for(int i=0; i<PLPNum; i++)
            {
                PLPMod[i] = m_L1_Post_PLPMod[i];
                // The boolean rotation and short-FEC flags are stored as 1 or 0.
                // GetCellNumofAllFECBlock later tests PLPShortFEC against EPSILON rather than
                // comparing it to true.
                PLPRotation[i] = m_L1_Post_PLPRotation[i] ? 1 : 0;
                PLPNumBlocks[i] = m_L1_Post_PLPNumBlocks[i];
                PLPNumBlocksMax[i] = m_L1_Post_PLPNumBlocksMax[i];
                PLPShortFEC[i] = m_L1_Post_PLPShortFEC[i] ? 1 : 0;
                TimeILLength[i] = m_L1_Post_TimeILLength[i];
                PLPType[i] = m_L1_Post_PLPType[i];
                PLPStart[i] = m_L1_Post_PLPStart[i];
                PLPCodeRate[i] = m_L1_Post_PLPCodeRate[i];
            }

            ExtCarrier = m_L1_Pre_ExtCarrier;
            TR = m_L1_Pre_TR;
            L1PostMod = m_L1_Pre_L1PostMod;
            NumDataSymbols = m_L1_Pre_NumDataSymbols;
            L1PostScrambled = m_L1_Pre_L1PostScrambled;

            NumSlices = m_L1_Post_SubSlices;
            SubSliceIntvl = m_L1_Post_SubSliceIntvl;
        }

		/// <summary>
		/// Computes the frame duration from the current FFTSize, GuardInterval and NumDataSymbols,
		/// so SetBebopParameterFromP1P2 must have run. It takes a fixed 2048-sample term plus (N +
		/// NumDataSymbols) symbols, each FFTSize + Nd samples long, and divides the total by
		/// ClockRate.
		/// </summary>
		public double CalcFrameLen()
		{
			double frameLen;


			int N;
			int Nd;

            // N is picked by FFT size and halves as the size doubles; 16K and 32K both give 1. Any
            // unrecognised size falls back to 16, the same as 1024.
            switch(FFTSize)
			{
				case 1024:
					N = 16;
					break;
				case 2048:
					N = 8;
					break;
				case 4096:
					N = 4;
					break;
				case 8192:
					N = 2;
					break;
				case 16384:
				case 32768:
					N = 1;
					break;
	
				default:
					N = 16;
					break;
			}
            // Nd is the guard length in samples, from integer division of FFTSize by the guard
            // fraction. Worked example: 8192 with code 5 gives 8192 * 19 / 128 = 1216.
            switch(GuardInterval)
			{
				case 0:
                    Nd = FFTSize/32;
					break;
				case 1:
                    Nd = FFTSize/16;
					break;
				case 2:
                    Nd = FFTSize/8;
					break;
				case 3:
                    Nd = FFTSize/4;
					break;
				case 4:
                    Nd = FFTSize/128;
					break;
				case 5:
                    Nd = FFTSize*19/128;
					break;
				case 6:
				default:
                    Nd = FFTSize*19/256;
					break;
			}
            // Worked example: FFTSize 8192, GuardInterval 2 (Nd = 1024), N = 2 and NumDataSymbols
            // 100 give 2048 + 102 * 9216 = 942080 samples, then divided by ClockRate.
            frameLen = (2048 + (N + NumDataSymbols) * (FFTSize + Nd)) / ClockRate;

			return frameLen;
		}
		
		/// <summary>
		/// Follows the same formula as CalcFrameLen, but reads the stored lite FFT, guard and
		/// data-symbol fields directly. It therefore does not depend on which profile is currently
		/// loaded into the working fields.
		/// </summary>
		private double CalcFrameLenLite()
		{
			double frameLen;


			int N;
			int Nd;

			// Rebuilds the FFT size from the lite exponent code, because FFTSize only reflects the
			// profile most recently applied.
			int fftSizeTmp = (int)System.Math.Pow(2, m_L1_Pre_FFTSize_Lite) * 1024;
			switch(fftSizeTmp)
			{
				case 1024:
					N = 16;
					break;
				case 2048:
					N = 8;
					break;
				case 4096:
					N = 4;
					break;
				case 8192:
					N = 2;
					break;
				case 16384:
				case 32768:
					N = 1;
					break;
	
				default:
					N = 16;
					break;
			}
			switch(m_L1_Pre_GI_Lite)
			{
				case 0:
					Nd = fftSizeTmp/32;
					break;
				case 1:
					Nd = fftSizeTmp/16;
					break;
				case 2:
					Nd = fftSizeTmp/8;
					break;
				case 3:
					Nd = fftSizeTmp/4;
					break;
				case 4:
					Nd = fftSizeTmp/128;
					break;
				case 5:
					Nd = fftSizeTmp*19/128;
					break;
				case 6:
				default:
					Nd = fftSizeTmp*19/256;
					break;
			}

			frameLen = (2048 + (N+m_L1_Pre_NumDataSymbols_Lite)*(fftSizeTmp+Nd))/ClockRate;

			return frameLen;
		}

		/// <summary>
		/// Base-profile counterpart of CalcFrameLenLite, reading only the *_Base fields, so its
		/// result does not depend on SetL1ParameterByProfile.
		/// </summary>
		private double CalcFrameLenBase()
		{
			double frameLen;


			int N;
			int Nd;

			int fftSizeTmp = (int)System.Math.Pow(2, m_L1_Pre_FFTSize_Base) * 1024;
			switch(fftSizeTmp)
			{
				case 1024:
					N = 16;
					break;
				case 2048:
					N = 8;
					break;
				case 4096:
					N = 4;
					break;
				case 8192:
					N = 2;
					break;
				case 16384:
				case 32768:
					N = 1;
					break;
	
				default:
					N = 16;
					break;
			}
			switch(m_L1_Pre_GI_Base)
			{
				case 0:
					Nd = fftSizeTmp/32;
					break;
				case 1:
					Nd = fftSizeTmp/16;
					break;
				case 2:
					Nd = fftSizeTmp/8;
					break;
				case 3:
					Nd = fftSizeTmp/4;
					break;
				case 4:
					Nd = fftSizeTmp/128;
					break;
				case 5:
					Nd = fftSizeTmp*19/128;
					break;
				case 6:
				default:
					Nd = fftSizeTmp*19/256;
					break;
			}

			frameLen = (2048 + (N+m_L1_Pre_NumDataSymbols_Base)*(fftSizeTmp+Nd))/ClockRate;

			return frameLen;
		}

		/// <summary>
		/// Returns the repeat period for the profile selected by S1Value and sets IsMixed from that
		/// profile's mixed flag. Without mixing the period is one frame length. With mixing it is
		/// the frame length times the FEF interval plus the FEF length converted by ClockRate.
		/// </summary>
		public double CalcPeriod()
		{
			double period = 0;

            // Only S1 values 0, 1, 3 and 4 are handled. Any other value returns 0 and leaves
            // IsMixed unchanged.
            if (S1Value == 0 || S1Value == 1)
			{
                IsMixed = m_L1_Pre_S2_Mix_Base;
                if (m_L1_Pre_S2_Mix_Base)
				{
                    period = (FrameLenBase * m_L1_Post_FEFIntvl_Base) + (m_L1_Post_FEFLen_Base / ClockRate);
				}
				else
				{
					period = FrameLenBase;
				}
			}
            else if (S1Value == 3 || S1Value == 4)
			{
                IsMixed = m_L1_Pre_S2_Mix_Lite;
                if (m_L1_Pre_S2_Mix_Lite)
				{
                    // The lite FEF length is assembled from two fields: MSB * 2^22 + low part.
                    // Worked example: MSB 1 and low part 100 give 4194404 samples before dividing
                    // by ClockRate.
                    period = (FrameLenLite * m_L1_Post_FEFIntvl_Lite) + (((m_L1_Post_FEFLenMSB_Lite * System.Math.Pow(2, 22)) + m_L1_Post_FEFLen_Lite) / ClockRate);
				}
				else
				{
					period = FrameLenLite;
				}
			}

			return period;
		}

		/// <summary>
		/// Returns true when the required cells fit into the available cells. Required means the
		/// L1-pre cells, the L1-post size and the cells of all FEC blocks over every PLP. Available
		/// means the per-symbol count from GetCp2 times the count from GetNp2, plus the data-symbol
		/// cells. It relies on PLPNum, the PLP lists, FFTSize, S1_FromMeas and NumDataSymbols set
		/// by SetBebopParameterFromP1P2.
		/// </summary>
		public bool CheckSettings()
		{
			// The L1-pre cell count is a fixed 1840 and does not depend on FFT size or profile.
			int l1PreCellNum = 1840;
			int l1PostCellNum = L1PostSize;
			int allFecCellNum = GetCellNumofAllFECBlock();
			int All = l1PreCellNum + l1PostCellNum + allFecCellNum;

			int Cp2 = GetCp2();
			int CdataCfc;
			int Cpreamble;
			GetCdataCfc(out CdataCfc, out Cpreamble);
			int N = GetNp2();

			// When HasFCSymbol is true, one of the NumDataSymbols symbols is counted with the
			// second value returned by GetCdataCfc instead of CdataCfc. Worked example: with 100
			// symbols the total is 99 * CdataCfc + Cpreamble.
			bool f = HasFCSymbol();
			int Other;
			if(f)
			{
				Other = Cp2*N + CdataCfc*(NumDataSymbols-1) + Cpreamble;
			}
			else
			{
				Other = Cp2*N + CdataCfc*NumDataSymbols;
			}
			
			// The comparison is inclusive, so an exact fit counts as valid.
			if(All <= Other)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Sums, over every PLP, the per-block cell count for its modulation code times its block
		/// count. Worked example: 3 normal-FEC blocks with modulation code 1 add 3 * 16200 = 48600.
		/// </summary>
		private int GetCellNumofAllFECBlock()
		{
			int cellNumofAllFECBlock = 0;

			for(int i=0; i<PLPNum; i++)
			{
				// A PLPShortFEC value below EPSILON, which is the 0 written for false, selects the
				// normal-FEC table. Any larger value selects the short-FEC table.
				if( (PLPShortFEC[i]-EPSILON) < 0)
				{
					// Modulation codes outside 0 to 3 add no cells, so such a PLP is left out of
					// the capacity check.
					switch((int)PLPMod[i])
					{
						case 0:
							cellNumofAllFECBlock += 32400 * (int)PLPNumBlocks[i];
							break;
						case 1:
							cellNumofAllFECBlock += 16200 * (int)PLPNumBlocks[i];
							break;
						case 2:
							cellNumofAllFECBlock += 10800 * (int)PLPNumBlocks[i];
							break;
						case 3:
							cellNumofAllFECBlock += 8100 * (int)PLPNumBlocks[i];
							break;
						default:
							break;
					}
				}
				else
				{
					// Each short-FEC count is exactly a quarter of the normal-FEC count for the
					// same modulation code: 32400/4 = 8100 and 8100/4 = 2025.
					switch((int)PLPMod[i])
					{
						case 0:
							cellNumofAllFECBlock += 8100 * (int)PLPNumBlocks[i];
							break;
						case 1:
							cellNumofAllFECBlock += 4050 * (int)PLPNumBlocks[i];
							break;
						case 2:
							cellNumofAllFECBlock += 2700 * (int)PLPNumBlocks[i];
							break;
						case 3:
							cellNumofAllFECBlock += 2025 * (int)PLPNumBlocks[i];
							break;
						default:
							break;
					}
				}
			}

			return cellNumofAllFECBlock;
		}

		/// <summary>
		/// Returns the per-symbol cell count used by CheckSettings, chosen from one of two tables
		/// by S1_FromMeas and then by FFTSize. An FFT size outside 1024 to 32768 returns 0, which
		/// makes the first term of the available-cell total in CheckSettings zero.
		/// </summary>
		private int GetCp2()
		{
			int Ts;
			if(S1_FromMeas == 0)
			{
				switch(FFTSize)
				{
					case 2048:
						Ts = 1118;
						break;
					case 8192:
						Ts = 4472;
						break;
					case 4096:
						Ts = 2236;
						break;
					case 1024:
						Ts = 558;
						break;
					case 16384:
						Ts = 8944;
						break;
					case 32768:
						Ts = 22432;
						break;
					default:
						Ts = 0;
						break;
				}
			}
			else
			{
				switch(FFTSize)
				{
					case 2048:
						Ts = 1098;
						break;
					case 8192:
						Ts = 4398;
						break;
					case 4096:
						Ts = 2198;
						break;
					case 1024:
						Ts = 546;
						break;
					case 16384:
						Ts = 8814;
						break;
					case 32768:
						Ts = 17612;
						break;
					default:
						Ts = 0;
						break;
				}
			}
			return Ts;
		}
	}
}
