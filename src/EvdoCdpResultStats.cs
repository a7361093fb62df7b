using System;
using System.Collections.Generic;
using Agilent.SA.MAC.EVDO;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC {
	public class EvdoCdpResultStats
	{
		#region public methods

		/// <summary>
		/// Constructor of EvdoCdpResultStats
		/// </summary>
		public EvdoCdpResultStats() {
			// Composite defaults to on until Initialize sets it.
			m_CompositeOn = true; // initialize this to avoid problem in case application does not set
			m_ActiveFlagMappingArray = null;
			// create containers for I-phase, Q-phase and IQ-phase together analysis results
			for (int i = 0; i < m_CdpResultsArray.Length; ++i) {
				m_CdpResultsArray[i] = new CdpResults();
			}
			// Initialize results
			ClearResults();
			// set spread code level to m_NumCodes members
			int level = 1;
			// Level n holds 2^n codes: level 1 has 2, level 2 has 4, up to 1024 at level 10.
			// GetChildCodes and CreateResultArray rely on this doubling per level.
			m_NumCodes[level-1] = 2;
			level = 2;
			while (level <= MaxAvailableCodeLevel) {
				m_NumCodes[level-1] = m_NumCodes[level-2] * 2;
				++level;
			}
		}



		/// <summary>
		/// Initialize EvdoCdpResultStats with specific parameters.
		/// </summary>
		/// <param name="minInputCodeLevel">Min code number, obeyed by trace5.</param>
		/// <param name="maxInputCodeLevel">Max code number, obeyed by trace5.</param>
		/// <param name="minOutputCodeLevel">Min code number, obeyed by trace4.</param>
		/// <param name="maxOutputCodeLevel">Max code number, obeyed by trace4.</param>
		/// <param name="inputCdpIqSeparated">Divide the traces into I-phase and Q-phase if true, not if false, obeyed by trace5.</param>
		/// <param name="outputCdpIqSeparated">Divide the traces into I-phase and Q-phase if true, not if false, obeyed by trace4.</param>
		/// <param name="compositeOn">Applying Hadamard Transform to the code powers if true.</param>
		/// <param name="codeType">Code type</param>
		public void Initialize(int minInputCodeLevel, int maxInputCodeLevel, int minOutputCodeLevel, int maxOutputCodeLevel,
			bool inputCdpIqSeparated, bool outputCdpIqSeparated, bool compositeOn, CodeOrder codeType)  {
			// initialize members from parameters
			m_InputCdpIqSeparated = inputCdpIqSeparated;
			m_OutputIqSeparated = outputCdpIqSeparated;
			m_MinInputCodeLevel = minInputCodeLevel;
			m_MaxInputCodeLevel = maxInputCodeLevel;
			m_MinOutputCodeLevel = minOutputCodeLevel;
			m_MaxOutputCodeLevel = maxOutputCodeLevel;
			m_SpreadCodeType = codeType;
			m_CompositeOn = compositeOn;
			// set NumCodesFromMinLevel members
			int level = 1;
			while (level <= MaxAvailableCodeLevel) { 
				if (level < m_MinInputCodeLevel) {
					// Minus one marks a level below the input minimum. GetStatus treats a negative
					// value as not present and returns false.
					m_NumCodesFromInputMinLevel[level-1] = -1;
				}
				else if (level == m_MinInputCodeLevel) {
					m_NumCodesFromInputMinLevel[level-1] = 0;
				}
				else {
					m_NumCodesFromInputMinLevel[level-1] = 0;
					for (int i = 0; i < level-m_MinInputCodeLevel; ++i) {
						// Sums the code counts of every level from the minimum level up to the one
						// below this level. Example: with minimum level 2, level 4 gets 4 + 8 =
						// 12, so level-4 codes start after the 12 entries of levels 2 and 3.
						m_NumCodesFromInputMinLevel[level-1] += m_NumCodes[level-2-i];
					}
				}

				if (level < m_MinOutputCodeLevel) {
					m_NumCodesFromOutputMinLevel[level-1] = -1;
				}
				else if (level == m_MinOutputCodeLevel) {
					m_NumCodesFromOutputMinLevel[level-1] = 0;
				}
				else {
					m_NumCodesFromOutputMinLevel[level-1] = 0;
					for (int i = 0; i < level-m_MinOutputCodeLevel; ++i) {
						m_NumCodesFromOutputMinLevel[level-1] += m_NumCodes[level-2-i];
					}
				}
				++level;
			}

			// set NumCodesFromInputMaxLevel members
			level = MaxAvailableCodeLevel;
			while (1 <= level) {
				if (m_MaxInputCodeLevel < level) {
					m_NumCodesFromInputMaxLevel[level-1] = -1;
				}
				else if (m_MaxInputCodeLevel == level) {
					m_NumCodesFromInputMaxLevel[level-1] = 0;
				}
				else {
					m_NumCodesFromInputMaxLevel[level-1] = 0;
					// Sums the codes of the levels above this one, up to the input maximum level.
					// Example: with maximum 4, level 2 gets 16 + 8 = 24.
					for (int i = m_MaxInputCodeLevel; i-level>0; --i) {
						m_NumCodesFromInputMaxLevel[level-1] += m_NumCodes[i-1];
					}
				}

				--level;
			}

			// The flag array size depends on the output levels just stored, so it must be built
			// after them.
			CreateResultArray();
		}

		private void CreateResultArray() {
			// clculate vector length of cdpbv array
			m_CdpValArraySize = 0;
			for (int j = m_MinOutputCodeLevel; j <= m_MaxOutputCodeLevel; ++j) {
				int numCodesOnOneLevel = 1 << j;
				m_CdpValArraySize += numCodesOnOneLevel;
			}
			// The flag array has the same layout as the input vector, so its doubling depends on
			// the input separation and not on the output setting.
			if (m_InputCdpIqSeparated) {
				m_CdpValArraySize = m_CdpValArraySize * 2;
			}

			// create ActiveFlagMappingArray
			m_ActiveFlagMappingArray = null;
			m_ActiveFlagMappingArray = new int [m_CdpValArraySize];
			for (int i = 0; i < m_CdpValArraySize; ++i) {
				m_ActiveFlagMappingArray[i] = 0;
			}
		}

		/// <summary>
		/// Set a new CDP observation.
		/// </summary>
		/// <param name="powerV">a vector of code power observed in linear voltage squared scale. 
		/// The power must be normalized to [0, 1]. </param>
		/// <param name="activeFlagV">a vector consists of the following triplet series: 
		/// (Symbol Rate Level, Symbol Index, Active Flag). The length of the array must be 
		/// 3 * (numer of code posisions obserbed).</param>
		/// <param name="cdpIntervalInSlot">CDP repetition interval measured by the slot duration.</param>
		public void SetNewResult(float[] powerV, float[] activeFlagV, double cdpIntervalInSlot) {
			SetNewResult(powerV, activeFlagV, cdpIntervalInSlot, 0d);
		}

		/// <summary>
		/// Set a new CDP observation.
		/// </summary>
		/// <param name="powerV">a vector of code power observed in linear voltage squared scale. 
		/// The power must be normalized to [0, 1]. </param>
		/// <param name="activeFlagV">a vector consists of the following triplet series: 
		/// (Symbol Rate Level, Symbol Index, Active Flag). The length of the array must be 
		/// 3 * (numer of code posisions obserbed).</param>
		/// <param name="cdpIntervalInSlot">CDP repetition interval measured by the slot duration.</param>
		/// <param name="refPowerInVoltMagSqr">overriding power scale reference in linear voltage-squared scale</param>
		public void SetNewResult(float[] powerV, float[] activeFlagV, double cdpIntervalInSlot, double refPowerInVoltMagSqr) {
			m_CdpBv = powerV;
			m_RefPowerLatestInVoltMagSqr = refPowerInVoltMagSqr;
			foreach (PhaseTypeID i in Enum.GetValues(typeof(PhaseTypeID))) {
				int phase = (int)i;
				m_CdpResultsArray[phase].RefPowerInVoltMagSqrLatest = refPowerInVoltMagSqr;
				m_CdpResultsArray[phase].CdpIntervalInSlotLatest = cdpIntervalInSlot;
			}
			// Flags must be translated before the tree search, because GetStatus reads them.
			TranslateActiveFlagV(activeFlagV);
			CalcCdpLatest();
		}

		/// <summary>
		/// Provide latest data to trace (=DisplayTraceId2) vectors.
		/// </summary>
		/// <param name="vresCdpCodePowers">Vector of CDP power, normalized in [0, 1].</param>
		/// <param name="vresCdpCodeActive">Vector of active flags: 0 = Inactive, 1 = Active</param>
		/// <param name="vresCdpCodeColor">Vector of code colors.</param>
		/// <param name="vresCdpCodeBarWidth">Vector of widths of the bar corresponding to lines in Code Domain Power Measurement in CDP pattern</param>
		public void GetLatestDataToTraceVectors(out double[] vresCdpCodePowers, out int[] vresCdpCodeActive, out int[] vresCdpCodeColor,
			out int[] vresCdpCodeBarWidth, out double refPowerInVoltsMagSqr) {

			// Obtain the length of the vector for GetCdpResults() call
			int totalCodes = m_NumCodes[m_MaxOutputCodeLevel - 1];
			// If the I/Q is separated, the returned vector includes all I-phase power first.
			// The latter half is occupied by Q-phase power.
			if (m_OutputIqSeparated) {
				totalCodes *= 2;
			}

			vresCdpCodePowers = new double[totalCodes];
			vresCdpCodeActive = new int[totalCodes];
			vresCdpCodeColor = new int[totalCodes];
			vresCdpCodeBarWidth = new int[totalCodes];

			if (m_InputCdpIqSeparated) {
				if (m_OutputIqSeparated) {
					SetCdpResultsByPhase(PhaseTypeID.IOnly, vresCdpCodePowers, vresCdpCodeActive, vresCdpCodeColor, vresCdpCodeBarWidth);
					SetCdpResultsByPhase(PhaseTypeID.QOnly, vresCdpCodePowers, vresCdpCodeActive, vresCdpCodeColor, vresCdpCodeBarWidth);
				} else {
					SetCdpResultsByPhase(PhaseTypeID.IAndQ, vresCdpCodePowers, vresCdpCodeActive, vresCdpCodeColor, vresCdpCodeBarWidth);
				}
			} else {
				AssertUtil.DebugAssert("EVDOCdpResultsStats", false, "getLatestDataToTraceVectors", "");
			}

			// Zero means no reference power was supplied, so one is derived from the trace.
			if (m_RefPowerLatestInVoltMagSqr == 0) {
				// calculate and set normal combined reference power
				double refPower = 0;
				
				for (int index = 0, vecLen = vresCdpCodePowers.Length; index < vecLen; ++index) {
					// Each entry is repeated width times in the trace, so dividing by the width
					// counts each code's power only once. Example: a width-4 bar of power 0.2 adds
					// 4 × 0.05 = 0.2.
					refPower += vresCdpCodePowers[index]/vresCdpCodeBarWidth[index];
				}

				m_RefPowerLatestInVoltMagSqr = refPower;
			}
			refPowerInVoltsMagSqr = m_RefPowerLatestInVoltMagSqr;
		}

		/// <summary>
		/// Calculate and set the data for accumulating the average for I-phase and Q-phase separately.
		/// </summary>
		public void SetDataForAverage() {
			SetCdpDataForAverageHadamard(PhaseTypeID.IOnly);
			SetCdpDataForAverageHadamard(PhaseTypeID.QOnly);
		}

		/// <summary>
		/// Clear results. Must be called on Init State and starting new acquisition etc.
		/// </summary>
		public void ClearResults() {
			foreach (PhaseTypeID i in Enum.GetValues(typeof(PhaseTypeID))) {
				int phase = (int)i;
				m_CdpResultsArray[phase].ClearResults();
			}
		}
		#endregion

		#region private methods

		private void TranslateActiveFlagV(float[] activeFlagV) {
			// clear active flag mapping array every time
			for (int i = 0; i < m_CdpValArraySize; ++i) {
				m_ActiveFlagMappingArray[i] = 0;
			}
			// A null flag vector leaves every code inactive.
			if (activeFlagV == null) {
				return;
			}
			int vecLen = activeFlagV.Length;
			int numSymbols = vecLen / 3;
			int numChanOnOneCode = 1;
			if (m_InputCdpIqSeparated) {
				numChanOnOneCode = 2;
			}
			for (int i = 0; i < numSymbols; ++i) {
				int level = (int)activeFlagV[i * 3 + 0];
				int symbol = (int)activeFlagV[i * 3 + 1];
				int channel = (int)activeFlagV[i * 3 + 2];
				int offsetIndex = m_NumCodesFromInputMinLevel[level-1] * numChanOnOneCode;
				if (m_InputCdpIqSeparated) {
					int index = offsetIndex + symbol * numChanOnOneCode;
					switch (channel) {
						case 0 : // I-Just
							m_ActiveFlagMappingArray[index] = 1;
							break;
						case 1 : // Q-just
							m_ActiveFlagMappingArray[index+1] = 1;
							break;
						case 2 : // I-Q together
							m_ActiveFlagMappingArray[index] = 1;
							m_ActiveFlagMappingArray[index+1] = 1;
							break;
						default :
							AssertUtil.DebugAssert("EVDOCdpResultsStats", false, "Unexpected state in translateActiveFlagV");
							break;
					}
				} else {
					AssertUtil.DebugAssert("EVDOCdpResultsStats", false, "IQ combined is not supported yet in translateActiveFlagV");
				}
			}
		}

		private void CalcCdpLatest() {
			if (m_OutputIqSeparated) {
				CalcCdpByPhaseLatest(PhaseTypeID.IOnly);
				CalcCdpByPhaseLatest(PhaseTypeID.QOnly);
				// A zero reference means none was supplied. In that case both phases get the same
				// combined I + Q total taken from the result entries.
				if (m_CdpResultsArray[(int)PhaseTypeID.IOnly].RefPowerInVoltMagSqrLatest == 0 ||
					m_CdpResultsArray[(int)PhaseTypeID.QOnly].RefPowerInVoltMagSqrLatest == 0) {
					// calculate and set normal combined reference power
					double sum = 0;
					double iPower = 0;
					double qPower = 0;
				
					iPower = CalcTotalPowerOfThePhase(PhaseTypeID.IOnly);
					qPower = CalcTotalPowerOfThePhase(PhaseTypeID.QOnly);
					sum = iPower + qPower;

					m_CdpResultsArray[(int)PhaseTypeID.IOnly].RefPowerInVoltMagSqrLatest = sum;
					m_CdpResultsArray[(int)PhaseTypeID.QOnly].RefPowerInVoltMagSqrLatest = sum;
				}

				// Calc summaries of phase power
				CalcSlotMaxMinPhaseHadamard(PhaseTypeID.IOnly);
				CalcSlotMaxMinPhaseHadamard(PhaseTypeID.QOnly);
			} else {
				CalcCdpByPhaseLatest(PhaseTypeID.IAndQ);
				if (m_CdpResultsArray[(int)PhaseTypeID.IAndQ].RefPowerInVoltMagSqrLatest == 0) {
					double iqPower = 0;
					iqPower = CalcTotalPowerOfThePhase(PhaseTypeID.IAndQ);
					m_CdpResultsArray[(int)PhaseTypeID.IAndQ].RefPowerInVoltMagSqrLatest = iqPower;
				}

				// Calc summaries of phase power
				CalcSlotMaxMinPhaseHadamard(PhaseTypeID.IAndQ);
			}
		}

		private void CalcCdpByPhaseLatest(PhaseTypeID phase) {
			// The entry count restarts for each phase. CalcTotalPowerOfThePhase reads the count
			// stored for the phase afterwards.
			m_IndexOfData = 0;
			if (m_SpreadCodeType == CodeOrder.BitReverse) {
				// Starts from the four level-2 codes in the order 0, 2, 1, 3. Each call walks its
				// subtree depth first, so the result entries come out in tree order.
				DetectOVSFCode(2, 0, phase);
				DetectOVSFCode(2, 2, phase);
				DetectOVSFCode(2, 1, phase);
				DetectOVSFCode(2, 3, phase);
			} else if (m_SpreadCodeType == CodeOrder.Hadmard) {
				// In Hadamard order each leaf is written at its own code index and not in visit
				// order. The visit order only affects which ancestor first flags a subtree as
				// active.
				DetectHadamardCode(2, 0, false, false, phase);
				DetectHadamardCode(2, 2, false, false, phase);
				DetectHadamardCode(2, 1, false, false, phase);
				DetectHadamardCode(2, 3, false, false, phase);
			}

			// Number of measurement data are saved as a member to be refered by other functions.
			m_CdpResultsArray[(int)phase].NumberOfMeasDataLatest = m_IndexOfData;
		}

		/// <summary>
		/// Recursion funcion for generatinging OVSF code.
		/// </summary>
		/// <param name="level">Code level</param>
		/// <param name="index">Code index</param>
		/// <param name="phase">Phase type</param>
		private void DetectOVSFCode(int level, int index, PhaseTypeID phase) {
			int index1 = 0, index2 = 0;
			CdpResults r = m_CdpResultsArray[(int)phase];

			SetAnchorIndex(level, index);

			// An active code is stored as a single entry at its own level only when composite is
			// on. Otherwise the tree is searched down to the maximum output level and leaf entries
			// are written.
			if (GetStatus(level, index, phase) && m_CompositeOn)
			{ // non-composite code
				r.CdpDataLatest[m_IndexOfData] = GetLinearPower(level, index, phase);
				r.SymbolRateLevelLatest[m_IndexOfData] = level;
				r.ActiveFlagLatest[m_IndexOfData] = 1;
				++m_IndexOfData;
			}
			else
			{ // composite code
				// At the maximum output level the code is stored as inactive, with its leaf power,
				// because no further split is possible.
				if (level >= m_MaxOutputCodeLevel) { // reached to the top level
					r.CdpDataLatest[m_IndexOfData] = GetLinearPower(level, index, phase);
					r.SymbolRateLevelLatest[m_IndexOfData] = level;
					r.ActiveFlagLatest[m_IndexOfData] = 0;
					++m_IndexOfData;
				} else { // search the child node
					++level;
					// GetChildCodes reads the anchor set at the start of this call. The first
					// recursive call overwrites that anchor, so index1 and index2 have to be taken
					// before recursing.
					GetChildCodes(ref index, ref index1, ref index2);
					DetectOVSFCode(level, index1, phase);
					DetectOVSFCode(level, index2, phase);
				}
			}
		}

		/// <summary>
		/// Recursion function. Detect active and inactive power in Hadamard transformed code.
		/// </summary>
		/// <param name="level">Code level.</param>
		/// <param name="index">Code index at specified code level.</param>
		/// <param name="dataStatus">Whether the flag is above the threshold.</param>
		/// <param name="firstEncounterFlag">If this code is the first active code detected.</param>
		/// <param name="phase">Indicates I+Q, I only or Q only</param>
		private void DetectHadamardCode(int level, int index, bool dataStatus, bool firstEncounterFlag, PhaseTypeID phase) {
			int index1 = 0, index2 = 0;
			CdpResults r = m_CdpResultsArray[(int)phase];

			SetAnchorIndex(level, index);

			// The first active ancestor fixes m_DetectedLevel. All leaves below it report that
			// level as their symbol rate level and are marked active.
			if (!dataStatus && GetStatus(level, index, phase)) { // If the above threshold data has already encountered
				dataStatus = true;
				firstEncounterFlag = true;
				m_DetectedLevel = level;
			}
			if (m_MaxOutputCodeLevel <= level) {
				// Leaves are written at their own code index, so every index from 0 up to
				// 2^maxOutputLevel - 1 must fit in the 256-entry result arrays.
				r.CdpDataLatest[index] = GetLinearPower(level, index, phase);
				if (dataStatus) {
					r.SymbolRateLevelLatest[index] = m_DetectedLevel;
					r.ActiveFlagLatest[index] = 1;
				} else {
					r.SymbolRateLevelLatest[index] = level;
					r.ActiveFlagLatest[index] = 0;
				}
				++m_IndexOfData;
			} else {
				// The call passes level by ref so it is replaced by the anchor level + 1. This
				// only holds while SetAnchorIndex(level, index) ran at the top of this call.
				GetChildCodes(ref level, ref index1, ref index2);
				DetectHadamardCode(level, index1, dataStatus, firstEncounterFlag, phase);
				DetectHadamardCode(level, index2, dataStatus, firstEncounterFlag, phase);
			}
			return;
		}

		private void SetAnchorIndex(int level, int index) {
			m_AnchorLevel = level;
			m_AnchorIndex = index;
		}

		private bool GetStatus(int codeLevel, int codeIndex, PhaseTypeID phaseID) {
			int iqOffset = 0;
			int index;
			int numChanOnOneCode;
			if (m_InputCdpIqSeparated) {
				numChanOnOneCode = 2;
				if (phaseID == PhaseTypeID.IOnly || phaseID == PhaseTypeID.IAndQ) {
					iqOffset = 0;
				} else if (phaseID == PhaseTypeID.QOnly) {
					iqOffset = 1;
				}
			} else {
				numChanOnOneCode = 1;
				iqOffset = 0;
			}
			if (m_NumCodesFromInputMinLevel[codeLevel-1] >= 0) {
				int offsetIndex = m_NumCodesFromInputMinLevel[codeLevel-1] * numChanOnOneCode;
				index = offsetIndex + codeIndex * numChanOnOneCode + iqOffset;
			} else {
				index = -1;
			}
			// The index is bounds checked against the flag array, so a code outside the input
			// layout reads as inactive and does not throw.
			if (index >= 0 && m_CdpValArraySize-1 >= index && m_ActiveFlagMappingArray[index] > 0) {
				return true;
			} else {
				return false;
			}
		}


		/// <summary>
		/// Get the linear power of the code.
		/// </summary>
		/// <param name="codeLevel">Code level.</param>
		/// <param name="codeIndex">Code index.</param>
		/// <param name="phase">Phase type.</param>
		/// <returns>Power in linear scale.</returns>
		private double GetLinearPower(int codeLevel, int codeIndex, PhaseTypeID phase){
			double power = 0; // going to be returned
			float[] vec = m_CdpBv;
			int vecLen = m_CdpBv.Length;
			int numChanOnOneCode = 1;

			
			if (m_InputCdpIqSeparated) {
				numChanOnOneCode = 2;
			}

			int offsetIndex = m_NumCodesFromInputMinLevel[codeLevel-1] * numChanOnOneCode;
			int index = offsetIndex + codeIndex * numChanOnOneCode;
			AssertUtil.DebugAssert("EvdoCdpResultStats",
				index < vecLen,
				"index must smaller than vecLen in GetLinearPower()."
				+ Environment.NewLine + string.Join(Environment.NewLine, new List<string>()
				{
					string.Format(" {0} = {1}", "vecLen", vecLen),
					string.Format(" {0} = {1}", "index", index),
					string.Format(" {0} = {1}", "indexOffset", offsetIndex),
					string.Format(" {0} = {1}", "codeIndex", codeIndex),
					string.Format(" {0} = {1}", "numChanOnOneCode", numChanOnOneCode)
				}));
			if (m_InputCdpIqSeparated) {
				if (phase == PhaseTypeID.IOnly) {
					power = vec[index]; // [index] is I-phase
				} else if (phase == PhaseTypeID.QOnly) {
					power = vec[index + 1]; // [index + 1] is Q-phase
				} else if (phase == PhaseTypeID.IAndQ) {
					power = vec[index] + vec[index + 1];
				} else {
					AssertUtil.DebugAssert("EvdoCdpResultStats", false,
						string.Format(" {0} must not be {1}", "phase", phase)
						+ " in GetLinearPower()");
				}
			} else {
				power = vec[index];
			}
			return power;
		}

		private void GetChildCodes(ref int level, ref int index1, ref int index2) {
			int temp = 1;
			for (int i = 0; i < m_AnchorLevel; i++) {
				temp *= 2;
			}
			level = m_AnchorLevel + 1;
			index1 = m_AnchorIndex;
			// In bit-reverse tree order, the children of code k at level L are k and k + 2^L at
			// level L+1. Example: code 1 at level 2 splits into codes 1 and 5 at level 3.
			index2 = m_AnchorIndex + temp;
		}

		/// <summary>
		/// Calculate total of the power.
		/// </summary>
		/// <returns>Total of the powr.</returns>
		private double CalcTotalPowerOfThePhase(PhaseTypeID phase) {
			int i = 0;
			double totalPower = 0;

			CdpResults r = m_CdpResultsArray[(int)phase];

			for (i = 0; i < r.NumberOfMeasDataLatest; ++i) {
				totalPower += r.CdpDataLatest[i];
			}

			return totalPower;
		}

		private void CalcSlotMaxMinPhaseHadamard(PhaseTypeID phase) {
			int numActive = 0;
			int numInactive = 0;
			double p = double.NegativeInfinity;	// Temporally storage 
			double maxActive = double.NegativeInfinity;	// Maximum active power
			double minActive = double.NegativeInfinity;	// Minimum active power
			double avgActive = double.NegativeInfinity;	// Average active power
			double maxInactive = double.NegativeInfinity;	// Maximum inactive power
			double minInactive = double.NegativeInfinity; // Minimum inactive power
			double avgInactive = double.NegativeInfinity; // Average inactive power

			int maxPowerIndex = int.MinValue;		// Maximum active power index
			int minPowerIndex = int.MinValue;		// Minimum active power index
			int maxPowerLevel = int.MinValue;		// Maximum active power level
			int minPowerLevel = int.MinValue;		// Minimum active power level

			int maxInactiveIndex = int.MinValue;			// Maximum inactive power index
			int minInactiveIndex = int.MinValue;			// Minimum inactive power index
			int maxInactiveLevel = int.MinValue;			// Maximum inactive power level
			int minInactiveLevel = int.MinValue;			// Minimum inactive power level

			double totalPower = 0;
			double totalPowerActive = 0;
			double totalPowerInactive = 0;

			CdpResults r = m_CdpResultsArray[(int)phase];

			for(int index = 0; index < r.NumberOfMeasDataLatest; ++index) {
				// Power value
				p = r.CdpDataLatest[index];

				// Total 
				totalPower += p;

				// Calculate maximum active power and it index
				if(r.ActiveFlagLatest[index] > 0) {
					totalPowerActive += p;

					// The first entry of each kind seeds both the max and the min, so the
					// comparisons never rely on the negative-infinity start values.
					if (numActive == 0) {
						maxActive = p;
						minActive = p;

						minPowerIndex = index;
						maxPowerIndex = index;

						minPowerLevel = r.SymbolRateLevelLatest[index];
						maxPowerLevel = r.SymbolRateLevelLatest[index];
					}

					if (p < minActive) {
						minActive = p;
						minPowerIndex = index;
						minPowerLevel = r.SymbolRateLevelLatest[index];
					}
					if (maxActive < p) {
						maxActive = p;
						maxPowerIndex = index;
						maxPowerLevel = r.SymbolRateLevelLatest[index];
					}

					++numActive;
				} else {
					totalPowerInactive += p;

					if (numInactive == 0) {
						maxInactive = p;
						minInactive = p;

						maxInactiveIndex = index;
						minInactiveIndex = index;

						minInactiveLevel = r.SymbolRateLevelLatest[index];
						maxInactiveLevel = r.SymbolRateLevelLatest[index];
					}

					if(p < minInactive) {
						minInactive = p;
						minInactiveIndex = index;
						minInactiveLevel = r.SymbolRateLevelLatest[index];
					}
					if(maxInactive < p) {
						maxInactive = p;
						maxInactiveIndex = index;
						maxInactiveLevel = r.SymbolRateLevelLatest[index];
					}

					++numInactive;
				}	
			}

			// With no active or inactive entries, this divides 0.0 by zero and the average comes
			// out as NaN.
			avgActive = totalPowerActive / numActive;
			avgInactive = totalPowerInactive / numInactive;

			r.TotalPhaseActivePowerInVoltMagSqrLatest = totalPowerActive;

			// Set values to each CdpResult
			r.MaxActiveAbsPowerLatest.SetResult(maxActive, maxPowerLevel, maxPowerIndex);
			r.MinActiveAbsPowerLatest.SetResult(minActive, minPowerLevel, minPowerIndex);
			r.AvgActiveAbsPowerLatest.SetResult(avgActive, -1, -1);
			r.MaxInactiveAbsPowerLatest.SetResult(maxInactive, maxInactiveLevel, maxInactiveIndex);
			r.MinInactiveAbsPowerLatest.SetResult(minInactive, minInactiveLevel, minInactiveIndex);
			r.AvgInactiveAbsPowerLatest.SetResult(avgInactive, -1, -1);
		}
		#endregion

		#region private sub methods

		private void SetCdpResultsByPhase(PhaseTypeID phase, double[] vresCdpCodePowers, int[] vresCdpCodeActive, int[] vresCdpCodeColor, int[] vresCdpCodeBarWidth) {
			int barColor; int nvdiv = 0; 
			CdpResults r = m_CdpResultsArray[(int)phase];

			int barIndex = 0;
			int divIndex, threshold;
			
			switch (phase) {
				case PhaseTypeID.IOnly:
					divIndex = 2;
					threshold = 0;
					break;
				case PhaseTypeID.QOnly:
					divIndex = 2;
					threshold = 1;
					break;
				default:
					divIndex = 1;
					threshold = 0;
					break;
			}

			if (m_SpreadCodeType == CodeOrder.BitReverse)
			{
				// Each entry is repeated across as many display slots as its bar width, so a
				// lower-level code fills several leaf positions. With separated output the slots
				// step by 2 and the phase offset picks I (even) or Q (odd).
				foreach (int index in System.Linq.Enumerable.Range(0, r.NumberOfMeasDataLatest))
				{
					barColor = (r.ActiveFlagLatest[index] < 0.5 ? BarYellow : BarRed);
					for (int width = TranslateSymbolRateLevelToBarWidth(r.SymbolRateLevelLatest[index]), i = 0; i < width; ++i)
					{
						vresCdpCodePowers[divIndex*barIndex + threshold] = r.CdpDataLatest[index];
						vresCdpCodeActive[divIndex*barIndex + threshold] = r.ActiveFlagLatest[index];
						vresCdpCodeColor[divIndex*barIndex + threshold] = barColor;
						vresCdpCodeBarWidth[divIndex*barIndex + threshold] = width;
						++barIndex;
					}
				}
			}
			else // K-Bit Order
			{
				foreach (int index in System.Linq.Enumerable.Range(0, r.NumberOfMeasDataLatest))
				{
					vresCdpCodePowers[divIndex*index + threshold] = r.CdpDataLatest[index];
					vresCdpCodeActive[divIndex*index + threshold] = r.ActiveFlagLatest[index];
					barColor = (r.ActiveFlagLatest[index] < 0.5 ? BarYellow : BarRed);
					vresCdpCodeColor[divIndex*index + threshold] = barColor;
					// In Hadamard order every entry is a leaf, so the width is always the one for
					// the maximum output level, which is 1.
					nvdiv = TranslateSymbolRateLevelToBarWidth(m_MaxOutputCodeLevel);
					vresCdpCodeBarWidth[divIndex*index + threshold] = nvdiv;
				}
			}
		}

		private int TranslateSymbolRateLevelToBarWidth(int symbolRateLevel)
		{
			int barDivider = 0;
			// The width is 2^(max level − symbol level). Example: with max level 7 and symbol
			// level 5, the width is 4. Max levels not listed here give 0, and symbol levels not
			// listed give 100.
			switch (m_MaxOutputCodeLevel)
			{
				case 7:
					switch (symbolRateLevel)
					{
						case 1:
							barDivider = 64; break;
						case 2:
							barDivider = 32; break;
						case 3:
							barDivider = 16; break;
						case 4:
							barDivider = 8; break;
						case 5:
							barDivider = 4; break;
						case 6:
							barDivider = 2; break;
						case 7:
							barDivider = 1; break;
						default:
							barDivider = 100; break;
					}
					break;

				case 6:
					switch (symbolRateLevel)
					{
						case 1:
							barDivider = 32; break;
						case 2:
							barDivider = 16; break;
						case 3:
							barDivider = 8; break;
						case 4:
							barDivider = 4; break;
						case 5:
							barDivider = 2; break;
						case 6:
							barDivider = 1; break;
						default:
							barDivider = 100; break;
					}
					break;

				case 5:
					switch (symbolRateLevel)
					{
						case 1:
							barDivider = 16; break;
						case 2:
							barDivider = 8; break;
						case 3:
							barDivider = 4; break;
						case 4:
							barDivider = 2; break;
						case 5:
							barDivider = 1; break;
						default:
							barDivider = 100; break;
					}
					break;

				case 4:
					switch (symbolRateLevel)
					{
						case 1:
							barDivider = 8; break;
						case 2:
							barDivider = 4; break;
						case 3:
							barDivider = 2; break;
						case 4:
							barDivider = 1; break;
						default:
							barDivider = 100; break;
					}
					break;
			}
			return barDivider;
		}

		/// <summary>
		/// Calculate data for accumulating the average
		/// </summary>
		private void SetCdpDataForAverageHadamard(PhaseTypeID phase) {
			int numCodes = m_NumCodes[m_MaxOutputCodeLevel - 1];
			double power;
			int maxCodeLevel = m_MaxOutputCodeLevel;
			CdpResults r = m_CdpResultsArray[(int)phase];
			
			// Array allocation for the first measurement after mode setting.
			if (r.CdpTraceForAverage == null || r.CdpTraceForAverage.Length != numCodes) {
				r.CdpTraceForAverage = new double[numCodes];
			}

			if (r.CdpActiveTraceForAverage == null || r.CdpActiveTraceForAverage.Length != numCodes) {
				r.CdpActiveTraceForAverage = new bool[numCodes];
			}

			// Reads raw leaf powers at the maximum output level directly from the input vector,
			// independent of the tree search.
			for (int index = 0; index < numCodes; ++index) {
				power = GetLinearPower(maxCodeLevel, index, phase);
				var status = GetStatus(maxCodeLevel, index, phase);

				// Set data to average trace
				r.CdpTraceForAverage[index] = power;
				r.CdpActiveTraceForAverage[index] = status;
			}
		}
		#endregion

		/// <summary>
		/// Get Max Inactive Power In Either I-Phase or Q-Phase from EvdoCdpResultStats 
		/// Pick max power of those on each phases.
		/// This method is useful for updating input tables of MaxX10WCDPInactiveValue, MaxX10WCDDCodeInactive, MaxX10WCDDCodeLevel and MaxX10WCDDCodeAxis
		/// </summary>
		/// <param name="sresPkCDE">Output. Power of the maximum power inactive CDP.</param>
		/// <param name="sresPkCDECodeIndex">Output. Index of the maximum power inactive CDP.</param>
		/// <param name="sresPkCDECodeLevel">Output. Symbol rate of of the maximum power inactive CDP.</param>
		/// <param name="sresPkCDECodeAxis">Output. Phase which has the maximum inactive CDP.</param>
		public void GrabMaxInactivePowerFromCDPResultStats(out double sresPkCDE, out int sresPkCDECodeIndex, out int sresPkCDECodeLevel,
			out int sresPkCDECodeAxis) {
			CdpResult maxIPower = CdpResultsArray[(int)PhaseTypeID.IOnly].MaxInactiveAbsPowerLatest;
			CdpResult maxQPower = CdpResultsArray[(int)PhaseTypeID.QOnly].MaxInactiveAbsPowerLatest;
			// Grab max power inactive CDP
			CdpResult maxPower;
			if (maxIPower.Power >= maxQPower.Power) {
				maxPower = maxIPower;
				sresPkCDECodeAxis = 0; // I-Phase
			} else {
				maxPower = maxQPower;
				sresPkCDECodeAxis = 1; // Q-phase
			}

			double power = maxPower.Power;
			sresPkCDE = power;
			sresPkCDECodeIndex = maxPower.Index;
			// Converts the level to a spreading factor: level 4 becomes 16. An uncleared level of
			// int.MinValue does not give a meaningful factor.
			sresPkCDECodeLevel = (int)Math.Pow(2, maxPower.Level);
		}

		/// <summary>
		/// Get Max and Min Active Power In Either I-Phase or Q-Phase from EvdoCdpResultStats 
		/// Pick max or Min power of those on each phases.
		/// </summary>
		/// <param name="sresMaxCdp">Power of the maximum power active CDP.</param>
		/// <param name="sresMaxCdpCodeIndex">Index of the maximum power active CDP.</param>
		/// <param name="sresMaxCdpCodeLevel">Symbol rate of of the maximum power active CDP.</param>
		/// <param name="sresMaxCdpCodeAxis">Phase which has the maximum active CDP.</param>
		/// <param name="sresMinCdp">Power of the minimum power active CDP.</param>
		/// <param name="sresMinCdpCodeIndex">Index of the minimum power active CDP.</param>
		/// <param name="sresMinCdpCodeLevel">Symbol rate of of the minimum power active CDP.</param>
		/// <param name="sresMinCdpCodeAxis">Phase which has the minimum active CDP.</param>
		public void GrabMaxMinActiveCdpFromCDPResultStats(out double sresMaxCdp, out int sresMaxCdpCodeIndex, out int sresMaxCdpCodeLevel,
			out int sresMaxCdpCodeAxis, out double sresMinCdp, out int sresMinCdpCodeIndex, out int sresMinCdpCodeLevel, 
			out int sresMinCdpCodeAxis) {

			CdpResult maxIPower = CdpResultsArray[(int)PhaseTypeID.IOnly].MaxActiveAbsPowerLatest;
			CdpResult maxQPower = CdpResultsArray[(int)PhaseTypeID.QOnly].MaxActiveAbsPowerLatest;
			// Grab max power active CDP
			CdpResult maxPower;
			int maxPhase;
			if (maxIPower.Power >= maxQPower.Power) {
				maxPower = maxIPower;
				maxPhase = 0; // I-Phase
			} else {
				maxPower = maxQPower;
				maxPhase = 1; // Q-phase
			}

			CdpResult minIPower = CdpResultsArray[(int)PhaseTypeID.IOnly].MinActiveAbsPowerLatest;
			CdpResult minQPower = CdpResultsArray[(int)PhaseTypeID.QOnly].MinActiveAbsPowerLatest;
			// Grab min power active CDP
			CdpResult minPower;
			int minPhase;
			if (minIPower.Power <= minQPower.Power) {
				minPower = minIPower;
				minPhase = 0; // I-Phase
			} else {
				minPower = minQPower;
				minPhase = 1; // Q-phase
			}
			
			double mxp = maxPower.Power;
			double mnp = minPower.Power;
			
			// Set max CDP information
			sresMaxCdp = mxp;
			sresMaxCdpCodeIndex = maxPower.Index;
			sresMaxCdpCodeLevel = (int)Math.Pow(2, maxPower.Level);
			sresMaxCdpCodeAxis = maxPhase;

			// Set min CDP information
			sresMinCdp = mnp;
			sresMinCdpCodeIndex = minPower.Index;
			sresMinCdpCodeLevel = (int)Math.Pow(2, minPower.Level);
			sresMinCdpCodeAxis = minPhase;
		}

		#region public enums defintion
		/// <summary>
		/// These values index m_CdpResultsArray, so the array length of 4 has to match the number
		/// of members.
		/// </summary>
		public enum PhaseTypeID {IqTogether = 0, IOnly = 1, QOnly = 2, IAndQ = 3};
		#endregion

		#region public results
		/// <summary>
		/// Array of CDP results structure, indexed by PhaseTypeID.
		/// </summary>
		public CdpResults[] CdpResultsArray
		{
			get { return m_CdpResultsArray; }
		}

		/// <summary>
		/// Maximum active power in I-phase.
		/// </summary>
		public EvdoCdpResultStats.CdpResult MaxActiveAbsPowerInILatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IOnly].MaxActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MinActiveAbsPowerInILatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IOnly].MinActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult AvgActiveAbsPowerInILatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IOnly].AvgActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MaxInactiveAbsPowerInILatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IOnly].MaxInactiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MinInactiveAbsPowerInILatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IOnly].MinInactiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult AvgInactiveAbsPowerInILatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IOnly].AvgInactiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MaxActiveAbsPowerInQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.QOnly].MaxActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MinActiveAbsPowerInQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.QOnly].MinActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult AvgActiveAbsPowerInQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.QOnly].AvgActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MaxInactiveAbsPowerInQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.QOnly].MaxInactiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MinInactiveAbsPowerInQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.QOnly].MinInactiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult AvgInactiveAbsPowerInQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.QOnly].AvgInactiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MaxActiveAbsPowerInIQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IAndQ].MaxActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MinActiveAbsPowerInIQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IAndQ].MinActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult AvgActiveAbsPowerInIQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IAndQ].AvgActiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MaxInactiveAbsPowerInIQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IAndQ].MaxInactiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult MinInactiveAbsPowerInIQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IAndQ].MinInactiveAbsPowerLatest; }
		}
		public EvdoCdpResultStats.CdpResult AvgInactiveAbsPowerInIQLatest
		{
			get { return m_CdpResultsArray[(int)PhaseTypeID.IAndQ].AvgInactiveAbsPowerLatest; }
		}
		public Double IRefPowerInVoltMagSqrLatest { get { return m_CdpResultsArray[(int)PhaseTypeID.IOnly].RefPowerInVoltMagSqrLatest; } }
		public Double QRefPowerInVoltMagSqrLatest { get { return m_CdpResultsArray[(int)PhaseTypeID.QOnly].RefPowerInVoltMagSqrLatest; } }
		public Double IQRefPowerInVoltMagSqrLatest { get { return m_CdpResultsArray[(int)PhaseTypeID.IAndQ].RefPowerInVoltMagSqrLatest; } }

		#endregion

		#region public memeber structs

		/// <summary>
		/// Simple data structure for a candidate point displayed as MaxActiveCDP or MaxInactiveCDP.
		/// </summary>
		public class CdpResult
		{
			public double Power;
			public int Level;
			public int Index;

			public void SetResult(double powerIn, int levelIn, int indexIn) {
				Power = powerIn;
				Level = levelIn;
				Index = indexIn;
			}

			public void ClearResult() {
				// Negative infinity and int.MinValue mark "no result". Any real power compares
				// above this.
				Power = double.NegativeInfinity;
				Level = int.MinValue;
				Index = int.MinValue;
			}
		}


		/// <summary>
		/// Struct for CDP result data
		/// </summary>
		public class CdpResults
		{
			/// <summary>
			/// Limits the number of entries per phase. In Hadamard order, output levels above 8
			/// would overrun these arrays.
			/// </summary>
			private const int MaxNumberOfDataEvdoCdp = 256;

			public double[]		CdpDataLatest = new double [MaxNumberOfDataEvdoCdp]; // Code domain power in linear scale.
			public int[]			SymbolRateLevelLatest = new int[MaxNumberOfDataEvdoCdp];
			public int[]			ActiveFlagLatest = new int[MaxNumberOfDataEvdoCdp];
			public double       RefPowerInVoltMagSqrLatest; // Reference power level for normalization in linear scale.
			public double		      TotalPhasePowerLatest; // Total power of entire phase

			// CDP	results table.
			public CdpResult	MaxActiveAbsPowerLatest = new CdpResult();
			public CdpResult	MinActiveAbsPowerLatest = new CdpResult();
			public CdpResult	AvgActiveAbsPowerLatest = new CdpResult();
			public CdpResult	MaxInactiveAbsPowerLatest = new CdpResult();
			public CdpResult	MinInactiveAbsPowerLatest = new CdpResult();
			public CdpResult	AvgInactiveAbsPowerLatest = new CdpResult();
			public double             TotalPhaseActivePowerInVoltMagSqrLatest; // Total active power of phase
			public double		      CdpIntervalInSlotLatest;
			public int			NumberOfMeasDataLatest;

			// Results for Average state
			public double[]		CdpTraceForAverage = new double [0];
			public bool[]      CdpActiveTraceForAverage = new bool[0];

			public CdpResults() {
				RefPowerInVoltMagSqrLatest = 0;
				TotalPhaseActivePowerInVoltMagSqrLatest = 0;
				CdpIntervalInSlotLatest = 0;
				NumberOfMeasDataLatest = 0;
			}

			/// <summary>
			/// Only the summary results and the interval are reset. The data arrays, the reference
			/// power and the entry count remain.
			/// </summary>
			public void ClearResults() {
				MaxActiveAbsPowerLatest.ClearResult();
				MaxInactiveAbsPowerLatest.ClearResult();
				MinActiveAbsPowerLatest.ClearResult();
				MinInactiveAbsPowerLatest.ClearResult();
				AvgActiveAbsPowerLatest.ClearResult();
				AvgInactiveAbsPowerLatest.ClearResult();
				CdpIntervalInSlotLatest = 0;
			}
		}
		#endregion

		#region member variables
		private bool m_InputCdpIqSeparated;
		private bool m_OutputIqSeparated;
		private int m_MinInputCodeLevel;
		private int m_MaxInputCodeLevel;
		private int m_MinOutputCodeLevel;
		private int m_MaxOutputCodeLevel;
		private int m_CdpValArraySize;
		private readonly int[] m_NumCodes = new int[MaxAvailableCodeLevel];
		private readonly int[] m_NumCodesFromInputMinLevel = new int[MaxAvailableCodeLevel];
		private readonly int[] m_NumCodesFromInputMaxLevel = new int[MaxAvailableCodeLevel];
		private readonly int[] m_NumCodesFromOutputMinLevel = new int[MaxAvailableCodeLevel];
		private int[] m_ActiveFlagMappingArray;
		private readonly CdpResults[] m_CdpResultsArray = new CdpResults[4]; // Index is phase No defined in PhaseTypeID

		private float[] m_CdpBv;

		private bool m_CompositeOn;
		private int m_AnchorLevel;
		private int m_AnchorIndex;
		private int m_IndexOfData;
		private int m_DetectedLevel;
		private double m_RefPowerLatestInVoltMagSqr;
		private CodeOrder m_SpreadCodeType;

		private const int BarYellow = 7;    // Yellow bar
		private const int BarRed = 14;		// Red Bar

		private const int MaxAvailableCodeLevel = 10;
		#endregion
	}

}
