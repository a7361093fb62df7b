/*
 * Replaces trace points inside exception windows with the window average, recomputes the swept
 * spectrum around intermodulation frequencies, and dispatches swept post-processing.
 * CompensateTraceForException picks an inner or outer path from the carrier layout, and a narrow
 * or wide path from widebandNoise. The narrow paths locate each window by computed index and
 * record start/stop indices into ref outputs and class properties. ModifyTraceForExceptionNarrow
 * then copies those averaged windows into the swept spectrum trace. The wide paths walk the trace
 * point by point from widebandSweptStartFreq and locate windows by frequency. The
 * CompensateTraceForIMFreq overloads feed m_binPowerEngine a copy of SweptSpectrumTrace and write
 * recomputed bin powers back over ±150 kHz windows.
 */
using System;
using System.Collections.Generic;

using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA;
using Agilent.SA.Dsp;
using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Keysight.SA.InstConfInterfaces;
using Keysight.SA.Data;

namespace Agilent.SA.MAC {
	public partial class Orfs : MacMeasBase, ISAInputOutput 
	{
		/// <summary>
		/// Half-width in Hz of the window around each exception frequency.
		/// GenerateSweptSpectrumTrace also passes it as the resolution bandwidth, which gives a 300
		/// kHz integration width.
		/// </summary>
		private const double EXCEPTION_FREQ_POINT_IGNORE = 100000; // in Hz
		/// <summary>
		/// Margin in Hz beyond the outermost carriers that bounds where intermodulation windows are
		/// recomputed; windows closer to the carriers than this are left as measured.
		/// </summary>
		private const double WIDEBAND_TOP_MARGIN = 6e6;  // in Hz

		/// <summary>
		/// Point numOfPoints/2 stands for the carrier offset. For each lower offset, the method
		/// converts both window edges to indices around that point, replaces every point between
		/// them with their average and records the indices, then mirrors this for upper offsets.
		/// Lower windows run downward from pointIndex to compensationRange and upper windows run
		/// upward. ModifyTraceForExceptionNarrow copies in the same directions. Each side stops at
		/// the first window that falls off the trace edge, so later entries on that side are not
		/// processed.
		/// </summary>
		private void CompensateOuterTraceForExceptionNarrow(
			Agilent.Common.MemoryManager.ArraySegmentEx<float> trace, double span,
			double lowerMostFreqOffset, double upperMostFreqOffset,
			double[] exceptionLowerFreqArray,
			double[] exceptionUpperFreqArray,
			int[] exceptionLowerFreqBandModeArray,
			int[] exceptionUpperFreqBandModeArray,
			ref int[] exceptionLowerStartPoint,
			ref int[] exceptionUpperStartPoint,
			ref int[] exceptionLowerStopPoint,
			ref int[] exceptionUpperStopPoint,
			ref int[] exceptionLowerPointModeList,
			ref int[] exceptionUpperPointModeList,
			ref int numOfLowerExceptionPoints,
			ref int numOfUpperExceptionPoints,
			ModAverage modulationAverageMethod) {
			// tempArray1 collects window start indices, tempArray2 stop indices, and tempArrayMode
			// each window's band mode. The three stay aligned by position and are cleared and
			// reused for the upper side.
			List<int> tempArray1 = new List<int>();
			List<int> tempArray2 = new List<int>();
			List<int> tempArrayMode = new List<int>();

			int numOfPoints = trace.Length;
			// Point spacing comes from the SweptSpan property; e.g. 10 MHz over 1001 points gives
			// 10 kHz.
			double interval = SweptSpan / (numOfPoints - 1);
			for (int count = 0; count < exceptionLowerFreqArray.Length; count++) {
				// The inner window edge sits 100 kHz nearer the carrier than the exception
				// frequency. An edge within 600 kHz of the carrier is pinned at −600 kHz, so the
				// window never reaches closer in.
				double realExceptionFreq = exceptionLowerFreqArray[count] + EXCEPTION_FREQ_POINT_IGNORE;
				if (Math.Abs(realExceptionFreq) < 600000) {
					realExceptionFreq = -600000;
				}
				// Ceiling(x − 0.5) rounds to nearest with halves going down. Example: 1001 points,
				// 10 kHz spacing, lowerMostFreqOffset 0 and exception −1.8 MHz give an edge at
				// −1.7 MHz, so the index is 500 + Ceiling(−170.5) = 330.
				int pointIndex = numOfPoints / 2 + (int)Math.Ceiling((lowerMostFreqOffset + realExceptionFreq) / interval - 0.5);
				// A non-positive index means the window begins at or beyond the low end of the
				// trace; breaking drops this and all later lower exceptions.
				if (pointIndex <= 0) {
					break;
				}
				// Far edge, 100 kHz beyond the exception frequency. In the example, −1.9 MHz gives
				// 500 + Ceiling(−190.5) = 310, so points 310 to 330 (21 points) are averaged. The
				// clamp to 1 keeps point 0 unchanged.
				int compensationRange = numOfPoints / 2 + (int)Math.Ceiling((lowerMostFreqOffset + exceptionLowerFreqArray[count] - EXCEPTION_FREQ_POINT_IGNORE) / interval - 0.5);
				compensationRange = compensationRange < 1 ? 1 : compensationRange;
				tempArray1.Add(pointIndex);
				tempArray2.Add(compensationRange);
				tempArrayMode.Add(exceptionLowerFreqBandModeArray[count]);

				int numOfOverageTracePoints = 0;
				float totalPowerOfOverageTracePoints = 0.0f;
				for (int i = pointIndex; i >= compensationRange; i--) {
					// Power averaging removes the volts-squared-to-dBm offset and converts each dB
					// point to linear, so powers are averaged; otherwise the dB values themselves
					// are averaged. The sum is held in float either way.
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						float linearPower = (float) Math.Pow(10.0, (trace[i] - ActiveInput.GetVoltsSqToDbm()) / 10.0);
						totalPowerOfOverageTracePoints += linearPower;
					}
					else {
						totalPowerOfOverageTracePoints += trace[i];
					}
					numOfOverageTracePoints++;
				}
				double newValue;
				// The count is zero only when the far edge lies above pointIndex. The fill loop
				// below then writes nothing.
				if (numOfOverageTracePoints != 0) {
					newValue = totalPowerOfOverageTracePoints / numOfOverageTracePoints;
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						// Converting back to dB restores the same offset, so a flat region comes
						// back unchanged.
						newValue = 10.0 * Math.Log10(newValue) + ActiveInput.GetVoltsSqToDbm();
					}
				}
				else {
					newValue = trace[pointIndex];
				}
				for (int i = pointIndex; i >= compensationRange; i--) {
					trace[i] = (float) newValue;
				}
			}
			// The ref outputs are replaced with new arrays, and each count equals the number of
			// windows actually kept on that side.
			exceptionLowerStartPoint = tempArray1.ToArray();
			exceptionLowerStopPoint = tempArray2.ToArray();
			exceptionLowerPointModeList = tempArrayMode.ToArray();
			numOfLowerExceptionPoints = exceptionLowerStartPoint.Length;
			tempArray1.Clear();
			tempArray2.Clear();
			tempArrayMode.Clear();

			for (int count = 0; count < exceptionUpperFreqArray.Length; count++) {
				// The upper side mirrors the lower: the inner edge is 100 kHz below the exception
				// frequency and is held at least 600 kHz above the carrier.
				double realExceptionFreq = exceptionUpperFreqArray[count] - EXCEPTION_FREQ_POINT_IGNORE;
				if (Math.Abs(realExceptionFreq) < 600000) {          // should not less than one offset
					realExceptionFreq = 600000;
				}
				// Floor(x + 0.5) rounds halves up, the mirror of the lower side's rounding.
				int pointIndex = numOfPoints / 2 + (int)Math.Floor((upperMostFreqOffset + realExceptionFreq) /
																interval + 0.5);
				// An index past the last point breaks the loop, dropping this and all later upper
				// exceptions.
				if (pointIndex > numOfPoints - 1) {
					break;
				}
				int compensationRange = numOfPoints / 2 + (int)Math.Floor((upperMostFreqOffset + exceptionUpperFreqArray[count] + EXCEPTION_FREQ_POINT_IGNORE)
																	  / interval + 0.5);
				// Clamping to numOfPoints − 2 keeps the last point unchanged.
				compensationRange = compensationRange > (numOfPoints - 2) ? (numOfPoints - 2) : compensationRange;
				tempArray1.Add(pointIndex);
				tempArray2.Add(compensationRange);
				tempArrayMode.Add(exceptionUpperFreqBandModeArray[count]);

				int numOfOverageTracePoints = 0;
				float totalPowerOfOverageTracePoints = 0.0f;
				for (int i = pointIndex; i <= compensationRange; i++) {
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						float linearPower = (float) Math.Pow(10.0, (trace[i] - ActiveInput.GetVoltsSqToDbm()) / 10.0);
						totalPowerOfOverageTracePoints += linearPower;
					}
					else {
						totalPowerOfOverageTracePoints += trace[i];
					}
					numOfOverageTracePoints++;
				}
				double newValue;
				if (numOfOverageTracePoints != 0) {
					newValue = totalPowerOfOverageTracePoints / numOfOverageTracePoints;
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						newValue = 10.0 * Math.Log10(newValue) + ActiveInput.GetVoltsSqToDbm();
					}
				}
				else {
					newValue = trace[pointIndex];
				}
				for (int i = pointIndex; i <= compensationRange; i++) {
					trace[i] = (float)newValue;
				}
			}
			exceptionUpperStartPoint = tempArray1.ToArray();
			exceptionUpperStopPoint = tempArray2.ToArray();
			exceptionUpperPointModeList = tempArrayMode.ToArray();
			numOfUpperExceptionPoints = exceptionUpperStartPoint.Length;
		}

		/// <summary>
		/// Multi-carrier with Adjacent allocation and the Inner region uses the inner variants
		/// around the allocation break point; any other case uses the outer variants over the first
		/// and last carriers. widebandNoise selects the frequency-walking wide methods, which
		/// return early. Each narrow method is followed by publishing its indices to the class
		/// properties and calling ModifyTraceForExceptionNarrow, which moves the averaged windows
		/// from trace into sweptSpectrumTrace.
		/// </summary>
		public void CompensateTraceForException(
			Agilent.Common.MemoryManager.ArraySegmentEx<float> sweptSpectrumTrace,
			Agilent.Common.MemoryManager.ArraySegmentEx<float> trace, double span,
			bool widebandNoise,
			double lowerMostCarrFreq, double upperMostCarrFreq,
			GsmCarrFreqAllocation carrFreqAllocation,
			NonContiguousRegion nonContiguousRegionSelection,
			int numOfCarriers, int carrFreqAllocBreakPt, int refCarrier,
			ModAverage modulationAverageMethod,
			double centerFrequency,
			double widebandSweptStartFreq,
			double[] carrierFrequencyOffsetList,
			double[] exceptionLowerFreqArray,
			double[] exceptionUpperFreqArray,
			int[] exceptionLowerFreqBandModeArray,
			int[] exceptionUpperFreqBandModeArray,
			ref int[] exceptionLowerStartPoint,
			ref int[] exceptionUpperStartPoint,
			ref int[] exceptionLowerStopPoint,
			ref int[] exceptionUpperStopPoint,
			ref int[] exceptionLowerPointModeList,
			ref int[] exceptionUpperPointModeList,
			ref int numOfLowerExceptionPoints,
			ref int numOfUpperExceptionPoints ) {
			double mostUpperFreq;
			double mostLowerFreq;
			double mostLowerFreqThreshold;
			double mostUpperFreqThreshold;
			// The multi-carrier test reads BtsClass and the NumOfCarriers property, not the
			// numOfCarriers parameter.
			if (GsmDefs.IsMultiCarrier(BtsClass, NumOfCarriers) &&
				carrFreqAllocation == GsmCarrFreqAllocation.Adjacent &&
				nonContiguousRegionSelection == NonContiguousRegion.Inner) {
				if (widebandNoise) {
					// Absolute frequencies of the carriers at indices carrFreqAllocBreakPt − 1 and
					// carrFreqAllocBreakPt. Each is offset from the reference carrier at index
					// refCarrier − 1 and shifted to centerFrequency. The thresholds move 1.8 MHz
					// inward from each carrier, into the gap between them.
					mostLowerFreq = carrierFrequencyOffsetList[carrFreqAllocBreakPt - 1] - carrierFrequencyOffsetList[refCarrier - 1] + centerFrequency;
					mostUpperFreq = carrierFrequencyOffsetList[carrFreqAllocBreakPt] - carrierFrequencyOffsetList[refCarrier - 1] + centerFrequency;
					mostLowerFreqThreshold = mostLowerFreq + 1.8e+06;
					mostUpperFreqThreshold = mostUpperFreq - 1.8e+06;
					// The upper carrier frequency goes to the callee's lowerMostPointFreq and the
					// lower one to upperMostPointFreq. The callee places lower exceptions relative
					// to upperMostPointFreq and upper ones relative to lowerMostPointFreq. Mode
					// lists and counts are not touched on this path.
					CompensateInnerTraceForExceptionWide(
						trace, span, mostUpperFreq, mostLowerFreq, mostLowerFreqThreshold,
						mostUpperFreqThreshold, exceptionLowerFreqArray,
						exceptionUpperFreqArray,
						ref exceptionLowerStartPoint, ref exceptionUpperStartPoint,
						ref exceptionLowerStopPoint, ref exceptionUpperStopPoint,
						widebandSweptStartFreq, modulationAverageMethod );
					// Only start and stop indices are published here, and no
					// ModifyTraceForExceptionNarrow call follows, so the result stays in trace.
					ExceptionLowerStartPoint = exceptionLowerStartPoint;
					ExceptionUpperStartPoint = exceptionUpperStartPoint;
					ExceptionLowerStopPoint = exceptionLowerStopPoint;
					ExceptionUpperStopPoint = exceptionUpperStopPoint;
					return;
				}
				// Carrier offsets rather than absolute frequencies are passed: the carrier at the
				// break point first, then the one below it.
				CompensateInnerTraceForExceptionNarrow(trace, span,carrierFrequencyOffsetList[carrFreqAllocBreakPt],
						   carrierFrequencyOffsetList[carrFreqAllocBreakPt - 1], exceptionLowerFreqArray,
						   exceptionUpperFreqArray,
						   exceptionLowerFreqBandModeArray, exceptionUpperFreqBandModeArray,
						   ref exceptionLowerStartPoint, ref exceptionUpperStartPoint,
						   ref exceptionLowerStopPoint, ref exceptionUpperStopPoint,
						   ref exceptionLowerPointModeList, ref exceptionUpperPointModeList,
						   ref numOfLowerExceptionPoints, ref numOfUpperExceptionPoints,
						   modulationAverageMethod );
				ExceptionLowerStartPoint = exceptionLowerStartPoint;
				ExceptionUpperStartPoint = exceptionUpperStartPoint;
				ExceptionLowerStopPoint = exceptionLowerStopPoint;
				ExceptionUpperStopPoint = exceptionUpperStopPoint;
				ExceptionLowerPointModeList = exceptionLowerPointModeList;
				ExceptionUpperPointModeList = exceptionUpperPointModeList;
				NumOfLowerExceptionPoints = numOfLowerExceptionPoints;
				NumOfUpperExceptionPoints = numOfUpperExceptionPoints;
				// This call must come after the narrow compensation, because it reads the index
				// arrays that call just filled.
				ModifyTraceForExceptionNarrow(sweptSpectrumTrace, trace, carrFreqAllocation, 
					nonContiguousRegionSelection, exceptionLowerStartPoint, 
					exceptionLowerStopPoint, exceptionUpperStartPoint, exceptionUpperStopPoint);
			}
			else {
				if (widebandNoise) {
					// Outer wideband case: the first and last carriers as absolute frequencies,
					// with thresholds 1.8 MHz outward from each.
					mostLowerFreq = carrierFrequencyOffsetList[0] - carrierFrequencyOffsetList[refCarrier - 1] + centerFrequency;
					mostUpperFreq = carrierFrequencyOffsetList[numOfCarriers - 1] - carrierFrequencyOffsetList[refCarrier - 1] + centerFrequency;
					mostLowerFreqThreshold = mostLowerFreq - 1.8e+06;
					mostUpperFreqThreshold = mostUpperFreq + 1.8e+06;
					CompensateOuterTraceForExceptionWide(
						trace, span, mostLowerFreq, mostUpperFreq,
						mostLowerFreqThreshold, mostUpperFreqThreshold,
						exceptionLowerFreqArray, exceptionUpperFreqArray,
						ref exceptionLowerStartPoint, ref exceptionUpperStartPoint,
						ref exceptionLowerStopPoint, ref exceptionUpperStopPoint,
						widebandSweptStartFreq, modulationAverageMethod );
					// Returns without updating the Exception* properties, so the results leave
					// only through the ref parameters.
					return;
				}
				// Offsets of the first and last carriers, measured from the trace centre point
				// inside the narrow method.
				CompensateOuterTraceForExceptionNarrow(
					trace, span, carrierFrequencyOffsetList[0],
					carrierFrequencyOffsetList[numOfCarriers - 1],
					exceptionLowerFreqArray,
					exceptionUpperFreqArray,
					exceptionLowerFreqBandModeArray, exceptionUpperFreqBandModeArray,
					ref exceptionLowerStartPoint, ref exceptionUpperStartPoint,
					ref exceptionLowerStopPoint, ref exceptionUpperStopPoint,
					ref exceptionLowerPointModeList, ref exceptionUpperPointModeList,
					ref numOfLowerExceptionPoints, ref numOfUpperExceptionPoints,
					modulationAverageMethod );
				ExceptionLowerStartPoint = exceptionLowerStartPoint;
				ExceptionUpperStartPoint = exceptionUpperStartPoint;
				ExceptionLowerStopPoint = exceptionLowerStopPoint;
				ExceptionUpperStopPoint = exceptionUpperStopPoint;
				ExceptionLowerPointModeList = exceptionLowerPointModeList;
				ExceptionUpperPointModeList = exceptionUpperPointModeList;
				NumOfLowerExceptionPoints = numOfLowerExceptionPoints;
				NumOfUpperExceptionPoints = numOfUpperExceptionPoints;
				ModifyTraceForExceptionNarrow(sweptSpectrumTrace, trace, carrFreqAllocation, 
					nonContiguousRegionSelection, 
					exceptionLowerStartPoint, exceptionLowerStopPoint, 
					exceptionUpperStartPoint, exceptionUpperStopPoint);
			}
		}


		/// <summary>
		/// Copies each recorded window from the averaged trace into sweptSpectrumTrace at the same
		/// indices, so both traces must share one point layout. Loop direction follows the caller's
		/// multi-carrier/Adjacent/Inner test. For inner, upper windows run downward from start to
		/// stop and lower ones upward; otherwise the reverse applies, matching the outer narrow
		/// method, whose lower windows have start ≥ stop. A pair ordered against its loop copies
		/// nothing.
		/// </summary>
		private void ModifyTraceForExceptionNarrow( Agilent.Common.MemoryManager.ArraySegmentEx<float> sweptSpectrumTrace, 
			Agilent.Common.MemoryManager.ArraySegmentEx<float> sweptExcepTempAvgTrace, 
			GsmCarrFreqAllocation carrFreqAllocation, NonContiguousRegion nonContiguousRegionSelection,
			int[] exceptionLowerStartPoint, int[] exceptionLowerStopPoint, 
			int[] exceptionUpperStartPoint, int[] exceptionUpperStopPoint) {
			// A null array skips that side, so either side may be absent.
			if (exceptionUpperStartPoint != null) {
				for (int i = 0; i < exceptionUpperStartPoint.Length; i++) {
					if (GsmDefs.IsMultiCarrier(BtsClass, NumOfCarriers) &&
						carrFreqAllocation == GsmCarrFreqAllocation.Adjacent &&
						nonContiguousRegionSelection == NonContiguousRegion.Inner) {
						//replace trace with narrowband excp. rbw corrected trace
						for (int j = exceptionUpperStartPoint[i]; j >= exceptionUpperStopPoint[i]; j--) {
							sweptSpectrumTrace[j] = sweptExcepTempAvgTrace[j];
						}
					}
					else {
						//replace trace with widebands excp rbw corrected trace
						for (int j = exceptionUpperStartPoint[i]; j <= exceptionUpperStopPoint[i]; j++) {
							sweptSpectrumTrace[j] = sweptExcepTempAvgTrace[j];
						}
					}
				}
			}
			if (exceptionLowerStartPoint != null) {
				for (int i = 0; i < exceptionLowerStartPoint.Length; i++) {
					if (GsmDefs.IsMultiCarrier(BtsClass, NumOfCarriers) &&
						carrFreqAllocation == GsmCarrFreqAllocation.Adjacent &&
						nonContiguousRegionSelection == NonContiguousRegion.Inner) {
						//replace trace with narrowband excp. rbw corrected trace
						for (int j = exceptionLowerStartPoint[i]; j <= exceptionLowerStopPoint[i]; j++) {
							sweptSpectrumTrace[j] = sweptExcepTempAvgTrace[j];
						}
					}
					else {
						//replace trace with widebands excp rbw corrected trace
						for (int j = exceptionLowerStartPoint[i]; j >= exceptionLowerStopPoint[i]; j--) {
							sweptSpectrumTrace[j] = sweptExcepTempAvgTrace[j];
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes one low-to-high pass over the trace, advancing frequency by one point spacing per
		/// index, so windows are found by frequency rather than by computed index. Lower windows
		/// are centred on lowerMostPointFreq plus each lower offset and cut off at
		/// channelBandBottomFrequency. Upper windows are centred on upperMostPointFreq plus each
		/// upper offset and begin no lower than channelBandTopFrequency. Points in a window are
		/// replaced by their average, and begin/end indices go to the ref outputs.
		/// </summary>
		private void CompensateOuterTraceForExceptionWide(
			Agilent.Common.MemoryManager.ArraySegmentEx<float> trace, double span,
			double lowerMostPointFreq, double upperMostPointFreq,
			double channelBandBottomFrequency, double channelBandTopFrequency,
			double[] exceptionLowerFreqArray, double[] exceptionUpperFreqArray,
			ref int[] exceptionLowerStartPoint, ref int[] exceptionUpperStartPoint,
			ref int[] exceptionLowerStopPoint, ref int[] exceptionUpperStopPoint,
			double widebandSweptStartFreq, ModAverage modulationAverageMethod) {
			int numOfPoints = trace.Length;
			// Spacing uses the span parameter; e.g. 20 MHz over 2001 points is 10 kHz.
			double interval = span / (numOfPoints - 1);

			List<int> tempArray1 = new List<int>();
			List<int> tempArray2 = new List<int>();
			float totalPower = 0.0f;
			int numOfOverageTracePoints = 0;
			int traceIndex = 0;
			double frequency = widebandSweptStartFreq;

			#region Compensation for Lower Exception region.
			// Lower offsets are taken from the last entry to the first. Because traceIndex only
			// moves forward, windows must rise in frequency in that order, or later ones are
			// passed with an empty range.
			int i = exceptionLowerFreqArray.Length - 1;
			while (traceIndex < numOfPoints && (frequency <= channelBandBottomFrequency && i >= 0)) {
				// Points below the window's lower edge are stepped over.
				if (frequency < lowerMostPointFreq + exceptionLowerFreqArray[i]
											  - EXCEPTION_FREQ_POINT_IGNORE) {
					frequency = frequency + interval;
					traceIndex++;
					continue;
				}
				totalPower = 0.0f;
				numOfOverageTracePoints = 0;
				int lowerExceptionBegin = traceIndex;
				// Collects points up to the window's upper edge, but never above
				// channelBandBottomFrequency.
				while (frequency <= (lowerMostPointFreq + exceptionLowerFreqArray[i] + EXCEPTION_FREQ_POINT_IGNORE)
					&& frequency <= channelBandBottomFrequency) {
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						float linearPower = (float) Math.Pow(10.0, (trace[traceIndex] - ActiveInput.GetVoltsSqToDbm()) / 10.0);
						totalPower += linearPower;
					}
					else {
						totalPower += trace[traceIndex];
					}
					numOfOverageTracePoints++;
					frequency = frequency + interval;
					traceIndex++;
				}
				// This is true only if no point at all has been consumed yet; the lower scan then
				// ends with no window recorded.
				if (traceIndex == 0) {
					break;
				}
				// If the scan was already above the window, begin is still recorded with end =
				// begin − 1, and the fill loop writes nothing.
				tempArray1.Add(lowerExceptionBegin);
				int lowerExceptionEnd = traceIndex - 1;
				tempArray2.Add(lowerExceptionEnd);
				double newValue;
				if (numOfOverageTracePoints > 0) {
					newValue = totalPower / numOfOverageTracePoints;
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						newValue = 10.0d * Math.Log10(newValue) + ActiveInput.GetVoltsSqToDbm();
					}
				}
				else {
					newValue = trace[lowerExceptionEnd];
				}
				for (int j = lowerExceptionBegin; j <= lowerExceptionEnd; j++) {
					trace[j] = (float)newValue;
				}
				i--;
			}
			exceptionLowerStartPoint = tempArray1.ToArray();
			exceptionLowerStopPoint = tempArray2.ToArray();
			tempArray1.Clear();
			tempArray2.Clear();
			#endregion

			#region Compensation for Upper Exception region.
			int j1 = 0;
			// Skips upper offsets whose whole window lies below channelBandTopFrequency; the first
			// remaining entry starts the scan, which then proceeds in ascending array order.
			while (j1 < exceptionUpperFreqArray.Length) {
				if (upperMostPointFreq + exceptionUpperFreqArray[j1] + EXCEPTION_FREQ_POINT_IGNORE < channelBandTopFrequency) {
					j1++;
					continue;
				}
				break;
			}

			while (j1 < exceptionUpperFreqArray.Length && traceIndex < numOfPoints) {
				// A point is skipped if it is below the window or still below the band top, so a
				// window straddling channelBandTopFrequency begins at that edge.
				if (frequency < upperMostPointFreq + exceptionUpperFreqArray[j1]
											- EXCEPTION_FREQ_POINT_IGNORE
					|| frequency < channelBandTopFrequency) {
					frequency = frequency + interval;
					traceIndex++;
					continue;
				}
				totalPower = 0.0f;
				numOfOverageTracePoints = 0;
				int upperExceptionBegin = traceIndex;
				// The upper window is bounded by the trace end instead of a band limit.
				while (frequency <= upperMostPointFreq + exceptionUpperFreqArray[j1]
									+ EXCEPTION_FREQ_POINT_IGNORE
					&& traceIndex < numOfPoints) {
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						float linearPower = (float) Math.Pow(10.0, (trace[traceIndex] - ActiveInput.GetVoltsSqToDbm()) / 10.0);
						totalPower += linearPower;
					}
					else {
						totalPower += trace[traceIndex];
					}
					numOfOverageTracePoints++;
					frequency = frequency + interval;
					traceIndex++;
				}
				tempArray1.Add(upperExceptionBegin);
				int upperExceptionEnd = traceIndex - 1;
				tempArray2.Add(upperExceptionEnd);
				double newValue;
				if (numOfOverageTracePoints > 0) {
					newValue = totalPower / numOfOverageTracePoints;
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						newValue = 10.0d * Math.Log10(newValue) + ActiveInput.GetVoltsSqToDbm();
					}
				}
				else {
					newValue = trace[upperExceptionEnd];
				}
				for (int j = upperExceptionBegin; j <= upperExceptionEnd; j++) {
					trace[j] = (float)newValue;
				}
				j1++;
			}

			exceptionUpperStartPoint = tempArray1.ToArray();
			exceptionUpperStopPoint = tempArray2.ToArray();
			#endregion
		}

		/// <summary>
		/// Counterpart for the gap between two adjacent carriers, done in one low-to-high pass.
		/// Lower windows are centred on upperMostPointFreq plus each lower offset and stop at the
		/// midpoint of the two point frequencies. Upper windows are centred on lowerMostPointFreq
		/// plus each upper offset, taken from last to first, and stop at channelBandTopFrequency.
		/// The upper scan resumes where the lower one stopped, so upper windows below that point
		/// are never reached.
		/// </summary>
		private void CompensateInnerTraceForExceptionWide(
			Agilent.Common.MemoryManager.ArraySegmentEx<float> trace, double span,
			double lowerMostPointFreq, double upperMostPointFreq,
			double channelBandBottomFrequency, double channelBandTopFrequency,
			double[] exceptionLowerFreqArray, double[] exceptionUpperFreqArray,
			ref int[] exceptionLowerStartPoint, ref int[] exceptionUpperStartPoint,
			ref int[] exceptionLowerStopPoint, ref int[] exceptionUpperStopPoint,
			double widebandSweptStartFreq, ModAverage modulationAverageMethod ) {
			int numOfPoints = trace.Length;
			double interval = span / (numOfPoints - 1);

			List<int> tempArray1 = new List<int>();
			List<int> tempArray2 = new List<int>();
			float totalPower = 0.0f;
			int numOfOverageTracePoints = 0;
			int traceIndex = 0;
			double frequency = widebandSweptStartFreq;

			#region Compensation for Lower Exception region.
			// Picks the first lower offset whose window top lies above channelBandBottomFrequency;
			// if none does, scanning starts at entry 0.
			int exceptIndexLower = 0;
			for (int k = 0; k < exceptionLowerFreqArray.Length; k++) {
				if (upperMostPointFreq + exceptionLowerFreqArray[k] + EXCEPTION_FREQ_POINT_IGNORE
							> channelBandBottomFrequency) {
					exceptIndexLower = k;
					break;
				}
			}
			int i = exceptIndexLower;
			// The midpoint caps the lower scan; e.g. point frequencies of 935 and 945 MHz give 940
			// MHz.
			while (traceIndex < numOfPoints && (frequency <= ((lowerMostPointFreq + upperMostPointFreq) / 2.0d)
				&& i <= (ExceptionLowerFreqArray.Length - 1))) {
				if (frequency < upperMostPointFreq + exceptionLowerFreqArray[i]
								- EXCEPTION_FREQ_POINT_IGNORE) {
					frequency = frequency + interval;
					traceIndex++;
					continue;
				}
				totalPower = 0.0f;
				numOfOverageTracePoints = 0;
				int lowerExceptionBegin = traceIndex;
				while (frequency <= upperMostPointFreq + exceptionLowerFreqArray[i]
									+ EXCEPTION_FREQ_POINT_IGNORE
					&& traceIndex < numOfPoints && frequency <= ((lowerMostPointFreq + upperMostPointFreq) / 2.0d)) {
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						float linearPower = (float) Math.Pow(10.0, (trace[traceIndex] - ActiveInput.GetVoltsSqToDbm()) / 10.0);
						totalPower += linearPower;
					}
					else {
						totalPower += trace[traceIndex];
					}
					numOfOverageTracePoints++;
					frequency = frequency + interval;
					traceIndex++;
				}
				tempArray1.Add(lowerExceptionBegin);
				int lowerExceptionEnd = traceIndex - 1;
				tempArray2.Add(lowerExceptionEnd);
				double newValue;
				if (numOfOverageTracePoints > 0) {
					newValue = totalPower / numOfOverageTracePoints;
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						newValue = 10.0d * Math.Log10(newValue) + ActiveInput.GetVoltsSqToDbm();
					}
				}
				else {
					newValue = trace[lowerExceptionEnd];
				}
				for (int j = lowerExceptionBegin; j <= lowerExceptionEnd; j++) {
					trace[j] = (float)newValue;
				}
				i++;
			}
			exceptionLowerStartPoint = tempArray1.ToArray();
			exceptionLowerStopPoint = tempArray2.ToArray();
			tempArray1.Clear();
			tempArray2.Clear();
			#endregion

			#region Compensation for Upper Exception region.
			int j1 = exceptionUpperFreqArray.Length - 1;
			while (traceIndex < numOfPoints && (frequency <= channelBandTopFrequency && j1 >= 0)) {
				if (frequency < lowerMostPointFreq + exceptionUpperFreqArray[j1]
										- EXCEPTION_FREQ_POINT_IGNORE) {
					frequency = frequency + interval;
					traceIndex++;
					continue;
				}
				totalPower = 0.0f;
				numOfOverageTracePoints = 0;
				int upperExceptionBegin = traceIndex;
				while (frequency <= lowerMostPointFreq + exceptionUpperFreqArray[j1]
									+ EXCEPTION_FREQ_POINT_IGNORE && frequency <= channelBandTopFrequency) {
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						float linearPower = (float) Math.Pow(10.0, (trace[traceIndex] - ActiveInput.GetVoltsSqToDbm()) / 10.0);
						totalPower += linearPower;
					}
					else {
						totalPower += trace[traceIndex];
					}
					numOfOverageTracePoints++;
					frequency = frequency + interval;
					traceIndex++;
				}
				// This is true only if nothing has been consumed since the sweep start; the upper
				// scan then ends with no window recorded.
				if (traceIndex == 0) {
					break;
				}
				tempArray1.Add(upperExceptionBegin);
				int upperExceptionEnd = traceIndex - 1;
				tempArray2.Add(upperExceptionEnd);
				double newValue;
				if (numOfOverageTracePoints > 0) {
					newValue = totalPower / numOfOverageTracePoints;
					if (modulationAverageMethod == ModAverage.PowerAverage) {
						newValue = 10.0d * Math.Log10(newValue) + ActiveInput.GetVoltsSqToDbm();
					}
				}
				else {
					newValue = trace[upperExceptionEnd];
				}
				for (int j = upperExceptionBegin; j <= upperExceptionEnd; j++) {
					trace[j] = (float)newValue;
				}
				j1--;
			}

			exceptionUpperStartPoint = tempArray1.ToArray();
			exceptionUpperStopPoint = tempArray2.ToArray();
			#endregion
		}

		/// <summary>
		/// Chooses ±150 kHz windows around intermodulation frequencies and passes each one to
		/// ExecuteTraceCompensation with clipping bounds. The list is walked once by index, and
		/// each loop stops at the first entry that fails its test or at the end of the list, so
		/// entries out of ascending order can be skipped.
		/// </summary>
		private void CompensateTraceForIMFreq(int count, int numOfPoints, double span, double interval, double[] imFreqList, 
			double lowerMostCarrFreq, double upperMostCarrFreq, 
			GsmCarrFreqAllocation carrFreqAllocation, NonContiguousRegion nonContiguousRegionSelection) {
			if (imFreqList == null) {
				return;
			}
			int carrIndex = 0;
			double startFrequency = imFreqList[carrIndex] - 150000;
			double stopFrequency = imFreqList[carrIndex] + 150000;

			if((carrFreqAllocation == GsmCarrFreqAllocation.Adjacent) 
				&& (nonContiguousRegionSelection == NonContiguousRegion.Inner)){
				// Inner case: only windows starting below lowerMostCarrFreq − 6 MHz and ending
				// above upperMostCarrFreq + 6 MHz are compensated, with the write-back clipped
				// between those two bounds.
				while (startFrequency < (lowerMostCarrFreq - WIDEBAND_TOP_MARGIN)) {
					if (stopFrequency > (upperMostCarrFreq + WIDEBAND_TOP_MARGIN))
						ExecuteTraceCompensation(count, numOfPoints, imFreqList[carrIndex], interval,
							startFrequency, stopFrequency, upperMostCarrFreq + WIDEBAND_TOP_MARGIN, lowerMostCarrFreq - WIDEBAND_TOP_MARGIN
							);
					else {
						carrIndex++;
						if (carrIndex >= imFreqList.Length) {
							break;
						}
						startFrequency = imFreqList[carrIndex] - 150000;
						stopFrequency = imFreqList[carrIndex] + 150000;
						continue;
					}
					carrIndex++;
					if (carrIndex >= imFreqList.Length) {
						break;
					}
					startFrequency = imFreqList[carrIndex] - 150000;
					stopFrequency = imFreqList[carrIndex] + 150000;

				}
			}
			else {
				// Stage one covers windows starting below lowerMostCarrFreq − 6 MHz. Windows
				// ending at or before the sweep start are skipped, and the rest are clipped
				// between the sweep start and that bound.
				while (startFrequency < (lowerMostCarrFreq - WIDEBAND_TOP_MARGIN)) {
					if (stopFrequency <= WidebandSweptStartFreq) {
						carrIndex++;
						if (carrIndex >= imFreqList.Length) {
							return;
						}
						startFrequency = imFreqList[carrIndex] - 150000;
						stopFrequency = imFreqList[carrIndex] + 150000;
						continue;
					}
					ExecuteTraceCompensation(count, numOfPoints, imFreqList[carrIndex], interval,
						startFrequency, stopFrequency, WidebandSweptStartFreq, lowerMostCarrFreq - WIDEBAND_TOP_MARGIN
						);
					carrIndex++;
					if (carrIndex >= imFreqList.Length) {
						return;
					}
					startFrequency = imFreqList[carrIndex] - 150000;
					stopFrequency = imFreqList[carrIndex] + 150000;
				}
				// Stage two skips windows that end at or below upperMostCarrFreq + 6 MHz.
				while (stopFrequency <= (upperMostCarrFreq + WIDEBAND_TOP_MARGIN)) {
					carrIndex++;
					if (carrIndex >= imFreqList.Length) {
						return;
					}
					startFrequency = imFreqList[carrIndex] - 150000;
					stopFrequency = imFreqList[carrIndex] + 150000;
				}
				// Stage three compensates windows starting before the sweep end, clipped between
				// upperMostCarrFreq + 6 MHz and the sweep end.
				while (startFrequency < (WidebandSweptStartFreq + span)) {
					ExecuteTraceCompensation(count, numOfPoints, imFreqList[carrIndex], interval, startFrequency,
											stopFrequency, upperMostCarrFreq + WIDEBAND_TOP_MARGIN, WidebandSweptStartFreq + span
												);
					carrIndex++;
					if (carrIndex >= imFreqList.Length) {
						break;
					}
					startFrequency = imFreqList[carrIndex] - 150000;
					stopFrequency = imFreqList[carrIndex] + 150000;
				}
			}
		}

		/// <summary>
		/// Copies the stretch of SweptSpectrumTrace around imFreq into m_sweptTempIntegTrace and
		/// computes bin powers from it into m_sweptIntegTrace. It then writes those powers back
		/// over the part of the window between minFrequency and maxFrequency. count serves first as
		/// the copy length and is later reused as the number of points written back.
		/// </summary>
		private void ExecuteTraceCompensation(int count, int numOfPoints, double imFreq, double interval,
			double startFrequency, double stopFrequency, double minFrequency, double maxFrequency) {
			m_sweptTempIntegTrace.Resize(count);

			// The copied region extends beyond the ±150 kHz window by half of ModFar2OffsetRbw;
			// e.g. 300 kHz gives 300 kHz each side.
			double excludeFreq = 150000 + ModFar2OffsetRbw / 2;
			double start = imFreq - excludeFreq - WidebandSweptStartFreq;
			// Ceiling picks the first point at or above the region start. The index is clamped to
			// 0, and count is trimmed so the copy ends at the last point.
			int startIndex = (int)Math.Ceiling(start / interval);
			if (startIndex < 0) {
				startIndex = 0;
			}
			if ((startIndex + count) > numOfPoints) {
				count = numOfPoints - startIndex;
			}

			SweptSpectrumTrace.CopyTo(m_sweptTempIntegTrace, startIndex, 0, count);

			m_binPowerEngine.TraceStartFrequency = imFreq - excludeFreq;
			m_binPowerEngine.TraceStopFrequency = imFreq + excludeFreq;
			m_binPowerEngine.TraceDataArraySegmentFloat = m_sweptTempIntegTrace;

			int traceLength = m_binPowerEngine.TraceDataArraySegmentFloat.Length;
			double integrationBW = ModFar2OffsetRbw;
			double traceStartFreq = m_binPowerEngine.TraceStartFrequency;
			double traceStopFreq = m_binPowerEngine.TraceStopFrequency;
			// This is the ratio of the copied span to the window span, and the output length
			// divides the copied point count by it. Example: excludeFreq 300 kHz over a 300 kHz
			// window gives a ratio of 2, so 61 copied points give 60 / 2 + 1 = 31 outputs.
			double tempInterval = (traceStopFreq - traceStartFreq) / (stopFrequency - startFrequency);
			int bufferLength = (int)((traceLength - 1) / tempInterval) + 1;
			if (m_sweptIntegTrace.Length != bufferLength) {
				m_sweptIntegTrace.Resize(bufferLength);
			}

			m_binPowerEngine.IntegrationBW = integrationBW;
			m_binPowerEngine.ResolutionBW = ModFarOffsetRbw;
			for (int j = 0; j < bufferLength; j++) {
				m_binPowerEngine.CalculateBinPower(startFrequency, j);
				m_sweptIntegTrace[j] = (float) m_binPowerEngine.ChannelPower;
			}

			double recreateStartFreq = startFrequency , recreateStopFreq = stopFrequency;
			// The write-back range is clipped so only frequencies between minFrequency and
			// maxFrequency change.
			if (recreateStartFreq < minFrequency) {
				recreateStartFreq = minFrequency;
			}
			if (recreateStopFreq > maxFrequency) {
				recreateStopFreq = maxFrequency;
			}

			// Indices are relative to WidebandSweptStartFreq, and count = stopIndex − startIndex,
			// so the point at stopIndex is not written. Each write is checked against both traces'
			// bounds.
			startIndex = (int)Math.Ceiling((recreateStartFreq - WidebandSweptStartFreq) / interval);
			int stopIndex = (int)Math.Ceiling((recreateStopFreq - WidebandSweptStartFreq) / interval);
			count = stopIndex - startIndex;

			for (int i = 0; i < count; i++) {
				int index = i + startIndex;
				if (0 <= index && index < SweptSpectrumTrace.Count && i < m_sweptIntegTrace.Count) {
					SweptSpectrumTrace[index] = m_sweptIntegTrace[i];
				}
			}
		}

		/// <summary>
		/// Selects windows the same way as the other overload, but compares the intermodulation
		/// frequency itself against the bounds, and GenerateSweptSpectrumTrace recomputes each
		/// selected window without clipping. The engine is set up once, over the whole sweep.
		/// </summary>
		private void CompensateTraceForIMFreq(double span, double interval, double[] imFreqList,
			double lowerMostCarrFreq, double upperMostCarrFreq, GsmCarrFreqAllocation carrFreqAllocation, 
			NonContiguousRegion nonContiguousRegionSelection) {
			if (imFreqList == null) {
				return;
			}
			int index = 0;

			// The copy is taken before any window is written, so later windows are computed from
			// the measured data, not from already replaced points.
			SweptSpectrumTrace.CopyTo(m_sweptTempIntegTrace);
			m_binPowerEngine.TraceStartFrequency = WidebandSweptStartFreq;
			m_binPowerEngine.TraceStopFrequency = WidebandSweptStartFreq + SweptSpan;
			m_binPowerEngine.TraceDataArraySegmentFloat = m_sweptTempIntegTrace;

			FrequencyRange freqRange = GetFrequencyRangeFromIMFreqList(imFreqList, index);

			if (carrFreqAllocation == GsmCarrFreqAllocation.Adjacent
				&& nonContiguousRegionSelection == NonContiguousRegion.Inner) {
				// Inner case: only frequencies below lowerMostCarrFreq − 6 MHz and above
				// upperMostCarrFreq + 6 MHz are recomputed. The loop ends at the first frequency
				// not below the lower bound or at the end of the list.
				while (imFreqList[index] < (lowerMostCarrFreq - WIDEBAND_TOP_MARGIN)) {
					if (imFreqList[index] <= (upperMostCarrFreq + WIDEBAND_TOP_MARGIN)) {
						index++;
						if (IsInvalid(imFreqList, index)) {
							break;
						}
						freqRange = GetFrequencyRangeFromIMFreqList(imFreqList, index);
						continue;
					}
					GenerateSweptSpectrumTrace(interval, freqRange);
					index++;
					if (IsInvalid(imFreqList, index)) {
						break;
					}
					freqRange = GetFrequencyRangeFromIMFreqList(imFreqList, index);
				}
			}
			else {
				// Stage one: windows entirely at or below the sweep start are skipped; the others
				// below lowerMostCarrFreq − 6 MHz are recomputed.
				while (imFreqList[index] < (lowerMostCarrFreq - WIDEBAND_TOP_MARGIN)) {
					if (freqRange.StopFreq <= WidebandSweptStartFreq) {
						index++;
						if (IsInvalid(imFreqList, index)) {
							return;
						}
						freqRange = GetFrequencyRangeFromIMFreqList(imFreqList, index);
						continue;
					}
					GenerateSweptSpectrumTrace(interval, freqRange);
					index++;
					if (IsInvalid(imFreqList, index)) {
						return;
					}
					freqRange = GetFrequencyRangeFromIMFreqList(imFreqList, index);
				}
				// Stage two skips frequencies at or below upperMostCarrFreq + 6 MHz.
				while (imFreqList[index] <= (upperMostCarrFreq + WIDEBAND_TOP_MARGIN)) {
					index++;
					if (IsInvalid(imFreqList, index)) {
						return;
					}
					freqRange = GetFrequencyRangeFromIMFreqList(imFreqList, index);
				}
				// Stage three recomputes windows starting before the sweep end.
				while (freqRange.StartFreq < (WidebandSweptStartFreq + span)) {
					GenerateSweptSpectrumTrace(interval, freqRange);
					index++;
					if (IsInvalid(imFreqList, index)) {
						break;
					}
					freqRange = GetFrequencyRangeFromIMFreqList(imFreqList, index);
				}
			}
		}

		/// <summary>
		/// Returns true once the walk has run past the intermodulation list, which ends the
		/// caller's loop.
		/// </summary>
		private static bool IsInvalid(double[] imFreqList, int index) {
			if ((index) < 0 || (index) >= imFreqList.Length) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Integrates with a 100 kHz resolution bandwidth and measBw 3 (300 kHz) across the window.
		/// It then writes from the first point above StartFreq; because of Floor plus one, a point
		/// exactly on StartFreq stays unchanged. Out-of-range indices are skipped.
		/// </summary>
		private void GenerateSweptSpectrumTrace(double interval, FrequencyRange freqRange) {
			MeasBwTraceCompensate(m_sweptIntegTrace, EXCEPTION_FREQ_POINT_IGNORE, 3, 0.0,
									freqRange.StartFreq,
									freqRange.StopFreq);
			int index = (int)Math.Floor((freqRange.StartFreq - WidebandSweptStartFreq) / interval) + 1;
			for (int i = 0; i < m_sweptIntegTrace.Count; i++) {
				int recreateIndex = index + i;
				if (0 <= recreateIndex && recreateIndex < SweptSpectrumTrace.Count) {
					SweptSpectrumTrace[recreateIndex] = m_sweptIntegTrace[i];
				}
			}
		}

		/// <summary>
		/// The window is the frequency ±150 kHz; e.g. 900 MHz gives 899.85 to 900.15 MHz.
		/// </summary>
		private static FrequencyRange GetFrequencyRangeFromIMFreqList(double[] imFreqList, int index) {
			var retVal = new FrequencyRange(imFreqList[index] - 150000, imFreqList[index] + 150000);
			return retVal;
		}

		/// <summary>
		/// Produces one integrated power per output point across startFrequency to stopFrequency,
		/// at the point density of the engine's trace. Example: a 12 MHz trace of 1201 points and a
		/// 300 kHz window give a ratio of 40, hence 1200 / 40 + 1 = 31 points at 10 kHz.
		/// </summary>
		private void MeasBwTraceCompensate(Agilent.Common.MemoryManager.ArraySegmentEx<float> outputAarray, double rbw,
										  int measBw, double noiseBw, double startFrequency, double stopFrequency) {
			int traceLength = m_binPowerEngine.TraceDataArraySegmentFloat.Length;
			double integrationBW = rbw * measBw;
			double tempInterval = (m_binPowerEngine.TraceStopFrequency - m_binPowerEngine.TraceStartFrequency) / (stopFrequency - startFrequency);
			int bufferLength = (int)((traceLength - 1) / tempInterval) + 1;
			if (outputAarray.Length != bufferLength) {
				outputAarray.Resize(bufferLength);
			}

			m_binPowerEngine.IntegrationBW = integrationBW;
			m_binPowerEngine.ResolutionBW = rbw;

			// Integration limits reach half the integration width less half the rbw past each end;
			// rbw 100 kHz and measBw 3 give 100 kHz.
			double calcfreq1 = startFrequency - integrationBW * 0.5 + rbw * 0.5;
			double calcfreq2 = stopFrequency + integrationBW * 0.5 - rbw * 0.5;

			double integInterval = 0;
			// With a single output point the spacing stays 0, and only startFrequency is computed.
			if (bufferLength > 1) {
				integInterval = (stopFrequency - startFrequency) / (bufferLength - 1);
			}

			for (int i = 0; i < bufferLength; i++) {
				m_binPowerEngine.CalculateBinPower(startFrequency + integInterval * i,
												   calcfreq1, calcfreq2);
				outputAarray[i] = (float) m_binPowerEngine.ChannelPower;
			}
		}

		/// <summary>
		/// Does nothing after an abort or when no acquisition data exists; otherwise it dispatches
		/// on MeasMethodSelection, and any other value does nothing.
		/// </summary>
		private void SweptPostProcess() {
			if (m_Aborted) {
				return;
			}
			if (m_sweepAcqHandler.ExData == null) {
				return;
			}
			switch (MeasMethodSelection) {
				case MeasMethod.MultiOffset:
					ProcessDtdResults();
					break;

				case MeasMethod.SingleOffset:
					ProcessSingleOffsetResults();
					break;

				case MeasMethod.Swept:
					ProcessSweptResults();
					break;

				default:
					break;
			}
		}
	}
}
