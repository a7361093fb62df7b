using System;
using System.Collections;

namespace Agilent.SA.MAC
{
	/// <summary>				
	/// CdpScalarInputHandler class.
	/// </summary>
	public class CdpScalarInputHandler
	{
		private Hashtable m_outputData;
		private int m_subFrameIndex;

		/// <summary>				
		/// A variable holding the hash table of the measured results returned from measurement.
		/// </summary>
		public Hashtable OutputData
		{
			get
			{
				return m_outputData;
			}
			set
			{
				m_outputData = value;
			}
		}
		/// <summary>				
		/// The index of the subframe in the case of handover measurement,0 for current measurement.
		/// </summary>
		public int SubFrameIndex
		{
			get
			{
				return m_subFrameIndex;
			}
			set
			{
				m_subFrameIndex = value;
			}
		}
		/// <summary>				
		/// A double variable holding the measured total power compensated for active input's reference impedance
		/// </summary>
		public double TotalSignalPower
		{
			get
			{
				// return double.NegativeInfinity if m_outputData doesn't contain this value
				double totalSig = 0.0;
				// A missing key yields null from the Hashtable, so absent results become negative
				// infinity instead of throwing on the cast.
				if (m_outputData["totalSignalPowerInDBm"] == null)
				{
					totalSig = double.NegativeInfinity;
				}
				else
				{
					// The stored value is a boxed float, so it must be unboxed as float before
					// widening; a direct cast to double would throw InvalidCastException.
					totalSig = (float)m_outputData["totalSignalPowerInDBm"];
					// compensate baseband power for input's reference impedance
					if (ActiveInput.BasebandIsActive)
					{
						// Example: with a 600 ohm baseband input, 10*log10(600/50) = 10.79 dB is
						// subtracted from the reported dBm value.
						const double REFZ = 50.0;
						double baseZ = ActiveInput.BasebandReferenceImpedance;
						// At 50 ohms the correction would be 10*log10(1) = 0 dB, so it is skipped.
						if (baseZ != REFZ)
						{
							// only adjust if different from reference Z
							totalSig -= 10.0 * Math.Log10(baseZ / REFZ);
						}
					}
				}
				
				return totalSig;
			}
		}

		/// <summary>				
		/// An int variable holding the measured number of active channels.
		/// </summary>							
		public int NumOfActiveChannels
		{
			get
			{
				// return Int32.MinValue if m_outputData doesn't contain this value
				int activeChannelCount = 0;
				if (m_outputData["numberOfActiveChannels"] == null)
				{
					// Int32.MinValue is the "no result" marker for integer outputs, matching what
					// ClearAll writes for the same fields.
					activeChannelCount = Int32.MinValue;
				}
				else
				{
					// The stored value must be a boxed int; any other boxed type makes this cast
					// throw.
					activeChannelCount = (int)m_outputData["numberOfActiveChannels"];
				}

				return activeChannelCount;
			}
		}

		/// <summary>				
		/// An int variable holding the measured index of the peak of active channel.
		/// </summary>							
		public int IndexOfPeakActCDE
		{
			get
			{
				// return Int32.MinValue if m_outputData doesn't contain this value
				int index = 0;
				if (m_outputData["peakActiveCdeCodeIndex"] == null)
				{
					index = Int32.MinValue;
				}
				else
				{
					index = (int)m_outputData["peakActiveCdeCodeIndex"];
				}

				return index;
			}
		}

		/// <summary>				
		/// An int variable holding the measured index of the peak of all channels.
		/// </summary>							
		public int IndexOfPeakCDE
		{
			get
			{
				// return Int32.MinValue if m_outputData doesn't contain this value
				int index = 0;
				if (m_outputData["peakCdeCodeIndex"] == null)
				{
					index = Int32.MinValue;
				}
				else
				{
					index = (int)m_outputData["peakCdeCodeIndex"];
				}

				return index;
			}
		}

		/// <summary>				
		/// A double variable holding the measured value of the peak of active channel.
		/// </summary>							
		public double PeakActCDE
		{
			get
			{
				// return Double.Negative Infinity if m_outputData doesn't contain this value
				double cdeAct = 0.0;
				if (m_outputData["peakActiveCdeValue"] == null)
				{
					cdeAct = Double.NegativeInfinity;
				}
				else
				{
					cdeAct = (float)m_outputData["peakActiveCdeValue"];
					// The peak CDE is always converted in normalized mode (second argument true),
					// no matter which mode the per-channel values use.
					cdeAct = Utilities.TranslateVoltSqrToDb(cdeAct,true,0);
				}

				return cdeAct;
			}
		}

		/// <summary>				
		/// An int variable holding the measured code level of the peak of active channel.
		/// </summary>							
		public int LevelOfPeakActCDE
		{
			get
			{
				// return Int32.MinValue if m_outputData doesn't contain this value
				int level = 0;
				if (m_outputData["peakActiveCdeCodeLevel"] == null)
				{
					level = Int32.MinValue;
				}
				else
				{
					level = (int)m_outputData["peakActiveCdeCodeLevel"];
					// The stored code level is turned into a spreading factor as a power of two,
					// for example level 3 gives 1 << 3 = 8 and level 4 gives 16.
					level = 1 << level;
				}

				return level;
			}
		}

		/// <summary>				
		/// A double variable holding the measured value of the peak of all channels.
		/// </summary>							
		public double PeakCDE
		{
			get
			{
				// return double.NegativeInfinity if m_outputData doesn't contain this value
				double cde = 0.0;
				if (m_outputData["peakCdeValue"] == null)
				{
					cde = Double.NegativeInfinity;
				}
				else
				{
					cde = (float)m_outputData["peakCdeValue"];
					cde = Utilities.TranslateVoltSqrToDb(cde,true,0);
				}

				return cde;
			}
		}

		/// <summary>				
		/// An int variable holding the measured code level of the peak of all channels.
		/// </summary>							
		public int LevelOfPeakCDE
		{
			get
			{
				// return Int32.MinValue if m_outputData doesn't contain this value
				int level = 0;
				if (m_outputData["peakCdeCodeLevel"] == null)
				{
					level = Int32.MinValue;
				}
				else
				{
					level = (int)m_outputData["peakCdeCodeLevel"];
					level = 1 << level;
				}

				return level;
			}
		}

		/// <summary>				
		/// This function gets the CDP for a particular channel.
		/// </summary>
		/// <param name="level">
		/// The depth of code tree under evaluation.
		/// </param> 
		/// <param name="index">
		/// The index of channel in the depth under evaluation.
		/// </param> 
		/// <param name="normalize">
		/// A boolean value determining whether to normalize the data.(true for yes)
		/// </param> 
		/// <returns>
		/// A double value of the CDP.
		/// </returns> 

		public double GetCdp(int level, int index, bool normalize)
		{
			float[] cdpV = new float[0];
			double cdpVal = 0.0;

			// Key format example: level 2, index 1 gives
			// "normalizedCDPV.ChannelLevel-2.ChannelIndex-1.".
			String channelSuffix = "ChannelLevel-"+level+".ChannelIndex-"+index+".";
			String key;
			if (normalize)
			{
				key = "normalizedCDPV." + channelSuffix;
			}
			else
			{
				key = "unnormalizedCDPV." + channelSuffix;
			}
			TdMacUitilities.PutBebopVectorIntoArray(m_outputData, ref cdpV, key);

			// return double.NegativeInfinity if m_outputData doesn't contain this vector
			if (cdpV == null || cdpV.Length == 0)
			{
				cdpVal = Double.NegativeInfinity;
			}
			else
			{
				// Only the first element of the per-channel vector is used.
				cdpVal = cdpV[0];
				cdpVal = Utilities.TranslateVoltSqrToDb(cdpVal,normalize,0);
			}

			return cdpVal;
		}

	
		/// <summary>				
		/// This function gets the CDE for a particular channel.
		/// </summary>
		/// <param name="level">
		/// The depth of code tree under evaluation.
		/// </param> 
		/// <param name="index">
		/// The index of channel in the depth under evaluation.
		/// </param> 
		/// <param name="normalize">
		/// Determines whether to normalize the data.(true for yes)
		/// </param> 
		/// <returns>
		/// A double value of the CDE.
		/// </returns> 
		public double GetCde(int level, int index, bool normalize)
		{
			float[] cdeV = new float[0];
			double cdeVal = 0.0;

			String channelSuffix = "ChannelLevel-"+level+".ChannelIndex-"+index+".";
			// Translate to db and return that value
			String key;
			if (normalize)
			{
				key = "normalizedCDEV." + channelSuffix;
			}
			else
			{
				key = "unnormalizedCDEV." + channelSuffix;
			}

			TdMacUitilities.PutBebopVectorIntoArray(m_outputData, ref cdeV, key);

			// return double.NegativeInfinity if m_outputData doesn't contain this vector
			if (cdeV == null || cdeV.Length == 0)
			{
				cdeVal = Double.NegativeInfinity;
			}
			else
			{
				cdeVal = cdeV[0];
				cdeVal = Utilities.TranslateVoltSqrToDb(cdeVal,normalize,0);
			}

			return cdeVal;
		}

		/// <summary>				
		/// This function gets the measured value whether the particular channel is active or not.
		/// </summary>
		/// <param name="level">
		/// The depth of code tree under evaluation.
		/// </param> 
		/// <param name="index">
		/// The index of channel in the depth under evaluation.
		/// </param> 
		/// <returns>
		/// A bool value whether the channel is active or inactive.
		/// </returns>
		public bool GetStatus(int level, int index)
		{
			bool[] activeBitV = new bool[0];
			bool isActive = false;

			String channelSuffix = "ChannelLevel-"+level+".ChannelIndex-"+index+".";
			String key = "activeFlagBV."+channelSuffix;

			TdMacUitilities.PutBebopBitVectorIntoArray(m_outputData, ref activeBitV, key);

			// return false if m_outputData doesn't contain this vector
			if (activeBitV.Length != 0)
			{  
				if (activeBitV[0] == true)
				{
					isActive = true;
				}
			}

			return isActive;
		}
		/// <summary>				
		/// This function retrieves the measured total signal power measured at a time slot for a subframe in the case of handover measurement.
		/// </summary>
		/// <param name="timeslot">
		/// The time slot under evaluation from which the measured power should be returned.
		/// </param> 
		/// <returns>
		/// The value of total signal power measured at the time slot.
		/// </returns>
		public double GetTotalSignalPower(int timeslot)
		{
			float[] totalPowerV = new float[0];
			double totalPower = 0.0;
			int slotPosition;
			// Maps a time slot to its position within a subframe's block of 9 power entries. Slots
			// 0 and 7 to 8 sit at positions 0 to 2 and slots 1 to 6 at positions 3 to 8; any other
			// slot falls back to position 0.
			switch (timeslot)
			{
				case 0:
					slotPosition = 0;
				break;
				case 1:
					slotPosition = 3;
				break;
				case 2:
					slotPosition = 4;
				break;
				case 3:
					slotPosition = 5;
				break;
				case 4:
					slotPosition = 6;
				break;
				case 5:
					slotPosition = 7;
				break;
				case 6:
					slotPosition = 8;
				break;
				case 7:
					slotPosition = 1;
				break;
				case 8:
					slotPosition = 2;
				break;
				default:
					slotPosition = 0;
				break;
			}
			TdMacUitilities.PutBebopVectorIntoArray(m_outputData, ref totalPowerV, "totalSignalPowerInDBmV");

			// return double.NegativeInfinity if m_outputData doesn't contain this vector
			if (totalPowerV == null || totalPowerV.Length <= slotPosition + m_subFrameIndex*9)
			{
				totalPower = Double.NegativeInfinity;
			}
			else
			{
				// The vector is already in dBm, so unlike the per-channel values no conversion is
				// applied.
				totalPower = totalPowerV[slotPosition + m_subFrameIndex * 9];
			}

			return totalPower;
		}

		/// <summary>				
		/// This function retrieves the measured number of users of a time slot for a subframe.
		/// </summary>
		/// <param name="timeslot">
		/// The time slot under evaluation from which the number of users measured should be returned.
		/// </param> 
		/// <returns> 
		/// The value of number of users at the time slot.
		/// </returns> 
		public int GetNumUser(int timeslot)
		{
			float[] numUserV = new float[0];
			int userCount = 0;

			TdMacUitilities.PutBebopVectorIntoArray(m_outputData, ref numUserV, "trafficSlotNumMidAmbleShiftV");

			// return Int32.MinValue if m_outputData doesn't contain this vector
			if (numUserV == null || numUserV.Length <= timeslot + m_subFrameIndex*7)
			{
				userCount = Int32.MinValue;
			}
			else
			{
				userCount = (int)numUserV[timeslot + m_subFrameIndex*7];
			}

			return userCount;
			
		}

		/// <summary>				
		/// This function retrieves the midamble shift vector of a time slot for a subframe.
		/// </summary>
		/// <param name="timeslot">
		/// The time slot under evaluation from which the number of users measured should be returned.
		/// </param>
		/// <param name="numUser">
		/// An int value returned from GetNumUser.
		/// </param> 
		/// <param name="doublePtr">
		/// A double array that would be passed to the function for storing the output data.
		/// </param> 
		public void GetMidambleShiftVector(int timeslot, int numUser, ref double[] doublePtr)
		{
			float[] nvals = new float[0];

			TdMacUitilities.PutBebop2DVectorIntoArray(m_outputData, ref nvals, "tdscdmaTrafficSlotMidAmbleShiftsVP");
			// The shift data takes 16 entries per slot and 7 slots per subframe. Example: subframe
			// 1, timeslot 2 starts at (2 + 7)*16 = 144. A numUser of Int32.MinValue from
			// GetNumUser yields an empty result.
			if (nvals == null || nvals.Length <= (timeslot + m_subFrameIndex*7)*16 || numUser == Int32.MinValue)
			{
				doublePtr = new double[0];
				return;
			}
			else if (doublePtr == null || doublePtr.Length != numUser)
			{
				// A caller's array is reused only when its length already equals numUser. A
				// negative numUser other than Int32.MinValue would make this allocation throw.
				doublePtr = new double[numUser];
			}
				
			for (int i= (timeslot + m_subFrameIndex*7)*16; i < (timeslot + m_subFrameIndex*7)*16 + numUser; i++)
			{
				if (i < nvals.Length)
				{
					doublePtr[i-((timeslot + m_subFrameIndex*7)*16)] = nvals[i];
				}
				else
				{
					// Entries past the end of the source vector are filled with negative infinity
					// instead of throwing.
					doublePtr[i-((timeslot + m_subFrameIndex*7)*16)] = double.NegativeInfinity;
				}
			}
							
		}

	}
	/// <summary>				
	/// CdpScalarOutputHandler class.
	/// </summary>
	public class CdpScalarOutputHandler
	{
		private double m_sresCdpIndBm;
		private double m_sresCdpIndB;
		private double m_sresCdeIndBm;
		private double m_sresCdeIndB;
		private int m_sresNumOfActiveChannel;
		private double m_sresTotalPower;
		private double m_sresValueOfPeakActiveCDE;
		private int m_sresLevelOfPeakActiveCDE;
		private int m_sresNoOfPeakActiveCDE;
		private double m_sresValueOfPeakCDE;
		private int m_sresLevelOfPeakCDE;
		private int m_sresNoOfPeakCDE;
		private int m_sresNumUser;
		private double[] m_vresMidambleShift;
		private bool m_activeFlag;
		private int[] m_vresCodeLevel;
		private int[] m_vresCodeIndex;
		private double[] m_vresCdpInDbm;
		private double[] m_vresCdpInDb;
		private double[] m_vresCdeInDb;
		private float[] m_vresPhaseShiftV;
		private float[] m_vresPhaseShiftForChannelV;
		private int m_codeDepth;
		private int m_codeIndex;
		private int m_timeSlot;

		/// <summary>				
		/// Absolute value of CDP in dBm
		/// </summary>
		public double SresCdpIndBm
		{
			get { return m_sresCdpIndBm; }
			set { m_sresCdpIndBm = value; }
		}
		/// <summary>				
		/// Normalized value of CDP in dB
		/// </summary>
		public double SresCdpIndB
		{
			get	{ return m_sresCdpIndB;	}
			set	{ m_sresCdpIndB	= value; }
		}
		/// <summary>				
		/// Absolute value of CDE in dBm
		/// </summary>
		public double SresCdeIndBm
		{
			get { return m_sresCdeIndBm; }
			set { m_sresCdeIndBm = value;}
		}
		/// <summary>				
		/// Normalized value of CDE in dB
		/// </summary>
		public double SresCdeIndB
		{
			get { return m_sresCdeIndB; }
			set { m_sresCdeIndB = value; }
		}
		/// <summary>				
		/// Number of channel states that are enabled.
		/// </summary>
		public int SresNumOfActiveChannel
		{
			get { return m_sresNumOfActiveChannel; }
			set { m_sresNumOfActiveChannel = value; }
		}
		/// <summary>				
		/// Total signal power in dBm
		/// </summary>
		public double SresTotalPower
		{
			get { return m_sresTotalPower; }
			set { m_sresTotalPower = value; }
		}
		/// <summary>				
		/// CDE value in micro-W of the channel state that has the largest CDE value 
		/// </summary>
		public double SresValueOfPeakActiveCDE
		{
			get { return m_sresValueOfPeakActiveCDE; }
			set { m_sresValueOfPeakActiveCDE = value; }
		}
		/// <summary>				
		/// Code level of the channel state with the maximum CDE
		/// </summary>
		public int SresLevelOfPeakActiveCDE
		{
			get { return m_sresLevelOfPeakActiveCDE; }
			set { m_sresLevelOfPeakActiveCDE = value; }
		}
		/// <summary>				
		/// Code index of the channel state with the maximum CDE
		/// </summary>
		public int SresNoOfPeakActiveCDE
		{
			get { return m_sresNoOfPeakActiveCDE; }
			set { m_sresNoOfPeakActiveCDE = value; }
		}
		/// <summary>				
		/// Maximum CDE value in mW
		/// </summary>
		public double SresValueOfPeakCDE
		{
			get { return m_sresValueOfPeakCDE; }
			set { m_sresValueOfPeakCDE = value; }
		}
		/// <summary>				
		/// The code level of the channel state with the maximum CDE value
		/// </summary>
		public int SresLevelOfPeakCDE
		{
			get { return m_sresLevelOfPeakCDE; }
			set { m_sresLevelOfPeakCDE = value; }
		}
		/// <summary>				
		/// Code index of the channel state with the maximum CDE value
		/// </summary>
		public int SresNoOfPeakCDE
		{
			get { return m_sresNoOfPeakCDE; }
			set { m_sresNoOfPeakCDE = value; }
		}
		/// <summary>				
		/// Number of midamble shift value in active states
		/// </summary>
		public int SresNumUser
		{
			get { return m_sresNumUser; }
			set { m_sresNumUser = value; }
		}
		/// <summary>				
		/// An array of midamble shift value in the active states 
		/// </summary>
		public double[] VresMidambleShift
		{
			get { return m_vresMidambleShift; }
			set { m_vresMidambleShift = value; }
		}

		/// <summary>				
		/// An array listing the code levels for the active states of 0-enabled ones
		/// </summary>
		public int[] VresCodeLevel
		{
			get { return m_vresCodeLevel; }
			set { m_vresCodeLevel = value; }
		}
		/// <summary>				
		/// An array listing the channel indices for the active states of 0-enabled ones
		/// </summary>
		public int[] VresCodeIndex
		{
			get { return m_vresCodeIndex; }
			set { m_vresCodeIndex = value; }
		}
		/// <summary>				
		/// An array listing the CDPs in absolute value in dBm for the active states of 0-enabled ones.
		/// </summary>
		public double[] VresCdpInDbm
		{
			get { return m_vresCdpInDbm; }
			set { m_vresCdpInDbm = value; }
		}
		/// <summary>				
		/// An array listing the CDPs in dB for the active states of 0-enabled ones
		/// </summary>
		public double[] VresCdpInDb
		{
			get { return m_vresCdpInDb; }
			set { m_vresCdpInDb = value; }
		}
		/// <summary>				
		/// An array listing the CDEs in dB for the active states of 0-enabled ones.
		/// </summary>
		public double[] VresCdeInDb
		{
			get { return m_vresCdeInDb; }
			set { m_vresCdeInDb = value; }
		}
		/// <summary>				
		/// An array listing the values of phase shift for each channel in active states
		/// </summary>
		public float[] VresPhaseShiftForChannel
		{
			get { return m_vresPhaseShiftForChannelV; }
		}
		/// <summary>				
		/// true when the specific channel state is active or false otherwise.
		/// </summary>
		public bool ActiveFlag
		{
			get { return m_activeFlag; }
			set { m_activeFlag = value; }
		}
		/// <summary>				
		/// Constructor
		/// </summary>
		public CdpScalarOutputHandler()
		{
			ClearAll();
		}

		/// <summary>				
		/// This function sets parameter required for calculation
		/// </summary>
		/// <param name="level">
		/// The code depth under evaluation.
		/// </param>
		/// <param name="codeIndex">
		/// The index of the channel under evaluation.
		/// </param>
		/// <param name="timeSlot">
		/// The time slot under evaluation.
		/// </param>
		/// <param name="maxUser">
		/// Throttled to 16.
		/// </param>
		/// <param name="phaseShiftV">
		/// A float array containing phase shift value for each channel.
		/// </param>
		public void SetParam(int level, int codeIndex, int timeSlot, int maxUser, float[] phaseShiftV)
		{
			m_codeDepth = level;
			m_codeIndex = codeIndex;
			m_timeSlot = timeSlot;
			// maxUser is accepted but not stored; the phase shift array is kept by reference.
			m_vresPhaseShiftV = phaseShiftV;
		}		
		/// <summary>				
		/// This function executes the calculation.
		/// </summary>
		/// <param name="inputHandler">
		/// The CdpScalarInputHandler holding the measured data.
		/// </param>
		/// 
		public void Exec(CdpScalarInputHandler inputHandler)
		{
			// get the measurement data
			m_sresTotalPower = inputHandler.TotalSignalPower;
			m_sresNumOfActiveChannel = inputHandler.NumOfActiveChannels;
			m_sresCdpIndBm  = inputHandler.GetCdp(m_codeDepth,m_codeIndex,false);
			m_sresCdpIndB = inputHandler.GetCdp(m_codeDepth,m_codeIndex,true);
			m_sresCdeIndBm = inputHandler.GetCde(m_codeDepth,m_codeIndex,false);
			m_sresCdeIndB = inputHandler.GetCde(m_codeDepth,m_codeIndex,true);
			m_sresValueOfPeakActiveCDE = inputHandler.PeakActCDE;
			m_sresLevelOfPeakActiveCDE = inputHandler.LevelOfPeakActCDE;
			m_sresNoOfPeakActiveCDE = inputHandler.IndexOfPeakActCDE;
			m_sresValueOfPeakCDE = inputHandler.PeakCDE;
			m_sresLevelOfPeakCDE = inputHandler.LevelOfPeakCDE;
			m_sresNoOfPeakCDE = inputHandler.IndexOfPeakCDE;
			m_sresNumUser = inputHandler.GetNumUser(m_timeSlot);
			// Must come after GetNumUser, because that count sizes the midamble shift array and
			// Int32.MinValue empties it.
			inputHandler.GetMidambleShiftVector(m_timeSlot,m_sresNumUser,ref m_vresMidambleShift);
			CalcActiveChannelListResults(inputHandler);
			m_activeFlag  = inputHandler.GetStatus(m_codeDepth,m_codeIndex);
		}
		/// <summary>				
		/// This function clears all the measured data.
		/// </summary>
		public void ClearAll()
		{
			m_sresCdpIndBm = Double.NegativeInfinity;
			m_sresCdpIndB = Double.NegativeInfinity;   
			m_sresCdeIndBm = Double.NegativeInfinity;  
			m_sresCdeIndB = Double.NegativeInfinity; 
			m_sresNumOfActiveChannel = Int32.MinValue;
			m_sresTotalPower = Double.NegativeInfinity;  
			m_sresValueOfPeakActiveCDE = Double.NegativeInfinity;
			m_sresLevelOfPeakActiveCDE = Int32.MinValue;
			m_sresNoOfPeakActiveCDE = Int32.MinValue;
			m_sresValueOfPeakCDE = Double.NegativeInfinity;	
			m_sresLevelOfPeakCDE = Int32.MinValue;
			m_sresNoOfPeakCDE = Int32.MinValue;
			m_sresNumUser = Int32.MinValue;
			// Empty arrays rather than null, so callers can read Length without a null check after
			// a clear.
			m_vresMidambleShift = new double[0];
			m_activeFlag = false;
			m_vresCodeLevel = new int[0];
			m_vresCodeIndex = new int[0];
			m_vresCdpInDbm = new double[0];
			m_vresCdpInDb = new double[0];
			m_vresCdeInDb  = new double[0];
			m_vresPhaseShiftForChannelV = new float[0];
		}
		
		private int GetChannelIndex(int level, int channel)
		{
			// Flattens the code tree breadth-first: level cd starts at 2^cd - 1. Example: level 2,
			// channel 1 gives 4 + 1 - 1 = 4, and level 4 covers indices 15 to 30.
			return  (1 << level) + channel - 1;
		}

		private void CalcActiveChannelListResults(CdpScalarInputHandler inputHandler)
		{
			// Depths 0 to 4 give 1 + 2 + 4 + 8 + 16 = 31 tree nodes, all of which are queried.
			const int MAX_CODE_DEPTH = 4;
			int phaseShiftIndex = 0;
			int cd, numOfCd;

			int totalActiveChan = 0;

			// Find the total number of active channels so that 
			// we can dimension the output return channel vectors.
			for (cd = 0; cd <= MAX_CODE_DEPTH; cd++)
			{
				// how many total channels in this code depth
				numOfCd = 1 << cd;
				for(int cdIndex = 0; cdIndex < numOfCd; cdIndex++)
				{
					bool activeFlag = inputHandler.GetStatus(cd, cdIndex);
					if (activeFlag)
					{
						totalActiveChan++;
					}
				}
			}

			// If user has provided us with a vector that is the
			// correct dimension then use it
			// Otherwise, allocate a new vector
			if (m_vresCodeLevel == null || m_vresCodeLevel.Length != totalActiveChan)
			{
				m_vresCodeLevel = new Int32[totalActiveChan];
			}
			
			if (m_vresCodeIndex == null || m_vresCodeIndex.Length != totalActiveChan)
			{
				m_vresCodeIndex = new Int32[totalActiveChan];
			}

			if (m_vresCdpInDbm == null || m_vresCdpInDbm.Length != totalActiveChan)
			{
				m_vresCdpInDbm = new double[totalActiveChan];
			}

			if (m_vresCdpInDb == null || m_vresCdpInDb.Length != totalActiveChan)
			{
				m_vresCdpInDb = new double[totalActiveChan];
			}
		
			if (m_vresCdeInDb == null || m_vresCdeInDb.Length != totalActiveChan)
			{
				m_vresCdeInDb = new double[totalActiveChan];
			}

			if (m_vresPhaseShiftForChannelV == null || m_vresPhaseShiftForChannelV.Length != totalActiveChan)
			{
				m_vresPhaseShiftForChannelV = new Single[totalActiveChan]; 
			}

			// reset the channel index for returning channel results,
			// and transfer results to output vectors
			// Go through each code depth
			for (cd = 0; cd <= MAX_CODE_DEPTH; cd++)
			{
				// how many total channels in this code depth
				numOfCd = 1 << cd;

				// Go through each channel in this code depth
				for(int cdIndex = 0; cdIndex < numOfCd; cdIndex++)
				{
					// see if active
					bool activeFlag = inputHandler.GetStatus(cd, cdIndex);
					// The second pass must query the same flags in the same order as the counting
					// pass, or phaseShiftIndex could run past the arrays sized from the count.
					if (activeFlag)
					{
						// return results of each active channel in the 
						// appropriate vector					
						m_vresCodeLevel[phaseShiftIndex] = numOfCd;
						m_vresCodeIndex[phaseShiftIndex] = cdIndex;
					
						m_vresCdpInDbm[phaseShiftIndex] = inputHandler.GetCdp(cd, cdIndex, false);
						m_vresCdpInDb[phaseShiftIndex] = inputHandler.GetCdp(cd, cdIndex, true);
						m_vresCdeInDb[phaseShiftIndex] = inputHandler.GetCde(cd, cdIndex, true);

						// also fill in phase shift values
						int channelIndex = GetChannelIndex(cd, cdIndex);
						// A missing or too-short phase shift array gives NaN for that channel
						// instead of throwing.
						if (m_vresPhaseShiftV == null || channelIndex >= m_vresPhaseShiftV.Length)
						{
							m_vresPhaseShiftForChannelV[phaseShiftIndex] = Single.NaN;
						}
						else
						{
							m_vresPhaseShiftForChannelV[phaseShiftIndex] = m_vresPhaseShiftV[channelIndex];
						}

						phaseShiftIndex++;
					}
				}
			}

		}
	}
}
