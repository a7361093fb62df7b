/*
 * Classifies a slot or half slot of a captured signal as idle or active by comparing average power
 * in fixed chip windows. Initialize sets the rates, margin and dB threshold, and SetCapturedSignal
 * must supply the capture before any examine call, because the examine path reads its Count. The
 * public examine methods turn a slot index into chip bounds and store the matching sample indices
 * in shared fields. The bool overload then reads those fields, averages power over the idle and
 * data windows through ExecPowerCalc, and compares the dB difference with the threshold.
 */
using System;
using System.Collections.Generic;
namespace Agilent.SA.MAC
{
	public class EVDOFwdSlotTypeExaminer
	{
		private const int HALF_SLOT_LENGTH_IN_CHIPS = 1024;
		private const int ONE_BURST_CHIPS_PILOT = 96;
		private const int ONE_BURST_CHIPS_MAC = 64;
		private const int ONE_BURST_CHIPS_DATA = 400;
		private const int NUM_IDLE_PART = 2;
		private const int NUM_DATA_PART = 4;
        private System.Collections.Generic.IList<float> m_iqCapturedData;
		private double m_sampleRate;
		private double m_chipRate;
		private double m_marginInChips;
		private double m_thresholdInDB_idleToData;
		private double m_overSampleRate;
		private double m_xOffset;





		private int m_FirstSampleIndex;
		private int m_LastSampleIndex;
		private bool m_IsReady;

		public bool IsReady
		{
			get
			{
				return this.m_IsReady;
			}
		}
		/// <summary>
		/// Window tables in chips, counted from the first sample of the examined span; the idle
		/// windows start at 400 and 1424 and are 224 chips long.
		/// </summary>
		private float[] m_idlePartStartX = new float[NUM_IDLE_PART];
		private float[] m_idlePartRangeX = new float[NUM_IDLE_PART];
		/// <summary>
		/// The constructor's later assignments leave the data windows at 0, 624, 1024 and 1648,
		/// each 400 chips long.
		/// </summary>
		private float[] m_dataPartStartX = new float[NUM_DATA_PART];
		private float[] m_dataPartRangeX = new float[NUM_DATA_PART];


        public EVDOFwdSlotTypeExaminer()
        {
            this.m_sampleRate = 1228800d;
            this.m_chipRate = 1228800d;
            this.m_marginInChips = 1d;
            this.m_thresholdInDB_idleToData = -7d;
            this.m_overSampleRate = 1d;
            this.m_xOffset = 0d;
            this.m_IsReady = false;
            this.m_idlePartStartX[0] = 400f;
            this.m_idlePartRangeX[0] = 224f;
            this.m_idlePartStartX[1] = 1424f;
            this.m_idlePartRangeX[1] = 224f;
            this.m_dataPartStartX[0] = 400f;
            this.m_dataPartRangeX[0] = 224f;
            this.m_dataPartStartX[0] = 0f;
            this.m_dataPartRangeX[0] = ONE_BURST_CHIPS_DATA;
            this.m_dataPartStartX[1] = 624f;
            this.m_dataPartRangeX[1] = ONE_BURST_CHIPS_DATA;
            this.m_dataPartStartX[2] = 1024f;
            this.m_dataPartRangeX[2] = ONE_BURST_CHIPS_DATA;
            this.m_dataPartStartX[3] = 1648f;
            this.m_dataPartRangeX[3] = ONE_BURST_CHIPS_DATA;
        }
		public void Initialize(double sampleRate, double chipRate, double marginInChips, double thresholdInDB_idleToData)
		{
			this.m_sampleRate = sampleRate;
			this.m_chipRate = chipRate;
			this.m_marginInChips = marginInChips;
			this.m_thresholdInDB_idleToData = thresholdInDB_idleToData;
			// For example, 4915200 samples/s over 1228800 chips/s gives 4 samples per chip, which
			// scales every chip position into an index.
			this.m_overSampleRate = this.m_sampleRate / this.m_chipRate;
		}
        public void SetCapturedSignal(System.Collections.Generic.IList<float> dataVector, double xOffset)
		{
			this.m_iqCapturedData = dataVector;
			this.m_xOffset = xOffset;
			this.m_IsReady = true;
		}
		public EVDOFwdSlotTypeExaminer.SlotTypeID ExamineThisSlot(int slotIndex)
		{
			return this.ExamineThisSlot(slotIndex, false);
		}
		public EVDOFwdSlotTypeExaminer.SlotTypeID ExamineThisHalfSlot(int halfSlotIndex)
		{
			return this.ExamineThisSlot(halfSlotIndex, true);
		}
		private float CalculatePointIndex(float chips)
		{
			// With xOffset 10 and 4 samples per chip, chip 2058 maps to (2058 - 10) * 4 = 8192.
			return (float)(((double)chips - this.m_xOffset) * this.m_overSampleRate);
		}
		protected EVDOFwdSlotTypeExaminer.SlotTypeID ExamineThisSlot(int slotIndex, bool examineHalfSlot)
		{
			float startChips;
			float endChips;
			if (examineHalfSlot)
			{
				// Half-slot index 1 gives chips 2048 to 4096; full-slot index 1 gives 4096 to
				// 8192.
				startChips = slotIndex * HALF_SLOT_LENGTH_IN_CHIPS * 2;
				endChips = (slotIndex + 1) * HALF_SLOT_LENGTH_IN_CHIPS * 2;
			}
			else
			{
				startChips = slotIndex * 2048 * 2;
				endChips = (slotIndex + 1) * 2048 * 2;
			}
			this.m_FirstSampleIndex = (int)Math.Floor((double)this.CalculatePointIndex(startChips));
			this.m_LastSampleIndex = (int)Math.Ceiling((double)this.CalculatePointIndex(endChips));
			if (this.m_FirstSampleIndex < 0)
			{
				this.m_FirstSampleIndex = 0;
			}
			// Only the first index is raised to zero; the last index is only capped at the end of
			// the capture.
			if (this.m_FirstSampleIndex >= this.m_iqCapturedData.Count)
			{
				this.m_FirstSampleIndex = this.m_iqCapturedData.Count - 1;
			}
			if (this.m_LastSampleIndex >= this.m_iqCapturedData.Count)
			{
				this.m_LastSampleIndex = this.m_iqCapturedData.Count - 1;
			}
			return this.ExamineThisSlot(examineHalfSlot);
		}
        protected EVDOFwdSlotTypeExaminer.SlotTypeID ExamineThisSlot(bool halfSlotExam)
		{
			EVDOFwdSlotTypeExaminer.SlotTypeID result = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotIDLE;
			// Counts I/Q pairs. Half-slot index 1 at one sample per chip gives (4096 - 2048 + 1) /
			// 2 = 1024, which passes the 1023 minimum.
			int sampleCount = (this.m_LastSampleIndex - this.m_FirstSampleIndex + 1) / 2;
			if ((!halfSlotExam && sampleCount < 2047.0 * this.m_overSampleRate) || (halfSlotExam && sampleCount < 1023.0 * this.m_overSampleRate))
			{
				return EVDOFwdSlotTypeExaminer.SlotTypeID.SlotExamFail;
			}
			float idlePower = 0f;
			float dataPower = 0f;
			float idlePowerDb = 0f;
			float dataPowerDb = 0f;
			int numIdleParts;
			int numDataParts;
			if (halfSlotExam)
			{
				// A half-slot exam uses only the leading table entries: the idle window at 400 and
				// the data windows at 0 and 624.
				numIdleParts = 1;
				numDataParts = 2;
			}
			else
			{
				numIdleParts = NUM_IDLE_PART;
				numDataParts = NUM_DATA_PART;
			}
			idlePower = (float)this.ExecPowerCalc(this.m_idlePartStartX, this.m_idlePartRangeX, numIdleParts);
			dataPower = (float)this.ExecPowerCalc(this.m_dataPartStartX, this.m_dataPartRangeX, numDataParts);
			// Zero power gives negative infinity. If only idle power is zero, the difference is
			// +infinity and the slot is ACTIVE; if both are zero, the difference is NaN, the
			// comparison is false, and the slot is IDLE.
			idlePowerDb = (float)(10.0 * Math.Log10((double)idlePower));
			dataPowerDb = (float)(10.0 * Math.Log10((double)dataPower));
			if (dataPowerDb - idlePowerDb > this.m_thresholdInDB_idleToData)
			{
				result = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotACTIVE;
			}
			else
			{
				result = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotIDLE;
			}
			return result;
		}
		private double ExecPowerCalc(float[] pStartX, float[] pRangeX, int numParts)
		{
			double result = 0.0;
			double totalPower = 0.0;
			double partPower = 0.0;
			int sampleCount = (this.m_LastSampleIndex - this.m_FirstSampleIndex + 1) / 2;
			// Holds one power value per I/Q pair, starting at m_FirstSampleIndex, so window
			// offsets are relative to the span start.
			float[] samplePowers = new float[sampleCount];
			for (int i = 0; i < sampleCount; i++)
			{
				int iqIndex = 2 * i + this.m_FirstSampleIndex;
				samplePowers[i] = this.m_iqCapturedData[iqIndex] * this.m_iqCapturedData[iqIndex] + this.m_iqCapturedData[iqIndex + 1] * this.m_iqCapturedData[iqIndex + 1];
			}
			float totalPointCount = 0f;
			for (int j = 0; j < numParts; j++)
			{
				// The margin trims both ends. With a margin of 1, the data window at 0 spanning
				// 400 chips becomes 1 to 398, and the idle window at 400 becomes 401 spanning 222
				// chips.
				float partStartChips = (float)(pStartX[j] + this.m_marginInChips);
				float partRangeChips = (float)(pRangeX[j] - this.m_marginInChips * 2.0);
				float partStartPointFloat = (float)((double)partStartChips * this.m_overSampleRate);
				float partRangePointFloat = (float)((double)partRangeChips * this.m_overSampleRate);
				int partStartPoint = this.IndexRound(partStartPointFloat);
				int partPointCount = this.IndexRound(partRangePointFloat);
				partPower = 0.0;
				for (int k = 0; k < partPointCount; k++)
				{
					// Every window must end inside sampleCount; the length check in the caller is
					// what keeps these reads inside the array.
					partPower += samplePowers[k + partStartPoint];
				}
				totalPower += partPower;
				totalPointCount += partPointCount;
			}
			// Guards the division when every window rounds to zero points, for example when the
			// margin is half the window length or more.
			if ((double)totalPointCount > 1E-30)
			{
				result = totalPower / (double)totalPointCount;
			}
			else
			{
				result = 0.0;
			}
			return result;
		}
		private int IndexRound(float pointIndexFloat)
		{
			int result;
			float floorValue = (float)Math.Floor((double)pointIndexFloat);
			// Rounds halves upward: 2.5 becomes 3, 2.49 becomes 2, and -0.5 becomes 0.
			if ((double)(pointIndexFloat - floorValue) < 0.5)
			{
				result = (int)floorValue;
			}
			else
			{
				result = (int)floorValue + 1;
			}
			return result;
		}
		protected enum DataPartID
		{
			DATA1,
			DATA2,
			DATA3,
			DATA4
		}
		protected enum IdlePartID
		{
			IDLE1,
			IDLE2
		}
		/// <summary>
		/// SlotExamFail is returned when the clamped span holds too few I/Q pairs for a full slot
		/// or a half slot.
		/// </summary>
		public enum SlotTypeID
		{
			SlotIDLE,
			SlotACTIVE,
			SlotExamFail
		}
	}
}
