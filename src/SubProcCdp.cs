using System;

namespace Agilent.SA.MAC
{
	/// <summary>				
	/// SubProcCdp class.
	/// </summary>
	public class SubProcCdp
	{
		private CdpInputHandler m_inputHandler;
		private BaseCalculateCdp m_calculateVector;
		private CdpOutputRegisterInterface m_outputRegisterInterface;		
		private CdpDisplayInterface m_outputToDisplay;		
		private CdpVectorOutputHandler m_vresOutputHandler;

		/// <summary>				
		/// Constructor.
		/// </summary>
		/// <param name="vresNormalizeCDP">
		/// A double array showing the CDP of each channel normalized.
		/// </param> 
		/// <param name="vresUnnormalizeCDP">
		/// A double array showing the CDP of each channel unnormalized.
		/// </param>
		/// <param name="vresNormalizeCDE">
		/// A double array showing the CDE of each channel normalized.
		/// </param> 
		/// <param name="vresUnnormalizeCDE">
		/// A double array showing the CDE of each channel unnormalized.
		/// </param>
		/// <param name="vresActiveCdFlag">
		/// A bool array indicating wether each channel is active or not.true for active.
		/// </param>
		/// <param name="vresCodeLength">
		/// An int array for the codelength of each channel.
		/// </param>
		/// <param name="vresDispCDP">
		/// A double array showing the CDP of each channel displayed in last measurement.
		/// This value remains unchanged until STOP/GAP/Meas off is pressed.
		/// </param>
		/// <param name="vresDispCDE">
		/// A double array showing the CDE of each channel displayed in last measurement.
		/// This value remains unchanged until STOP/GAP/Meas off is pressed.
		/// </param>
		/// <param name="vresDispActFlag">
		/// A bool array indicating wether each channel is active or not displayed in the last measurement.
		/// This value remains unchanged until STOP/GAP/Meas off is pressed.
		/// </param>
		/// <param name="vresCdCodeColor">
		/// An int array for the color of each bar, used to control the color.
		/// </param>
		/// <param name="vresCdCodeBarWidth">
		/// An int array for the width of each bar.
		/// </param>
		public SubProcCdp(double[] vresNormalizeCDP, double[] vresUnnormalizeCDP, 
						  double[] vresNormalizeCDE, double[] vresUnnormalizeCDE, 
						  bool[] vresActiveCdFlag, int[] vresCodeLength, 
						  double[] vresDispCDP, double[] vresDispCDE, 
						  bool[] vresDispActFlag, int[] vresCdCodeColor, 
						  int[] vresCdCodeBarWidth)
		{
			m_inputHandler = new CdpInputHandler();
			m_calculateVector = new BaseCalculateCdp();
			m_outputRegisterInterface = new CdpOutputRegisterInterface();			
			m_outputToDisplay = new CdpDisplayInterface();	
			m_vresOutputHandler = new CdpVectorOutputHandler(vresNormalizeCDP, 
															 vresUnnormalizeCDP, 
															 vresNormalizeCDE, 
															 vresUnnormalizeCDE, 
															 vresActiveCdFlag, 
															 vresCodeLength, 
															 vresDispCDP, 
															 vresDispCDE, 
															 vresDispActFlag, 
															 vresCdCodeColor, 
															 vresCdCodeBarWidth);		
			
		}
		/// <summary>				
		/// This function sets calculation parameters
		/// </summary>
		/// <param name="normalize">
		/// A bool value determining whether to return data normalized.
		/// </param>
		/// <param name="compositeOn">
		/// A bool value indicating wether the SF is 1.
		/// </param>
		/// <param name="spreadCodeLen"> 
		/// A int value indicating the spread code length.Valid value : 1,16.
		/// </param>
		public void SetCalcParam(bool normalize, bool compositeOn, int spreadCodeLen)
		{
			int codeLevel; 
			// The spread code length is turned into a code level before it reaches the calculation
			// step.
			codeLevel = TdMacUitilities.SpreadCodeLengthToCodeLevel(spreadCodeLen);
			m_calculateVector.SetCalcParam(compositeOn, codeLevel);
			m_outputRegisterInterface.Normalize = normalize;
		}
		/// <summary>				
		/// This function sets row output data to Input Handler.
		/// </summary>
		/// <param name="justDidMeasGo">
		/// Boolean value indicating whether measurement has finished.
		/// </param>
		/// <param name="outputData">
		/// Hashtable value containing output data for display.
		/// </param>		
		public void CalcResults(bool justDidMeasGo, System.Collections.Hashtable outputData)
		{
			// The input data is replaced even when no new results are computed, so the getters
			// below read from the latest table.
			m_inputHandler.OutputData = outputData;
			// Results are computed only right after a measurement run; any other call wipes the
			// shared display arrays.
			if(justDidMeasGo)
			{				
				// Order matters: the calculation must run before the register and display steps,
				// which read its results.
				m_calculateVector.Exec(m_inputHandler);
				m_outputRegisterInterface.Exec1(m_calculateVector,m_vresOutputHandler);					
				m_outputRegisterInterface.Exec2(m_calculateVector,m_vresOutputHandler);					
				m_outputToDisplay.Exec(m_calculateVector,m_vresOutputHandler);
			}
			else
			{
				m_vresOutputHandler.ClearVector();				
			}
		}

		/// <summary>				
		/// This function clears the vectors by calling ClearVector of m_vresOutputHandler that is instance of CdpVectorOutputHandler class.
		/// </summary>
		public void ClearResults()
		{
			m_vresOutputHandler.ClearVector();			
		}	

		/// <summary>				
		/// This function gets the CDP for a particular channel.
		/// </summary>
		/// <param name="level">
		/// The code level(0~4).
		/// </param>
		/// <param name="index">
		/// The index of channel(0~15) .
		/// </param>
		/// <param name="norm">
		/// Whether normalize the data(true)or not(false).
		/// </param>
		/// <returns>
		/// A double data in micro-W or dB.
		/// </returns>
		public double GetCdpData(int level, int index, bool norm) 
		{
			double data = 0.0;
			// Reads directly from the latest output table and bypasses the calculation step.
			data = m_inputHandler.GetCdp(level,index,norm); 
			return data;
		}
	
		/// <summary>				
		/// This function gets the CDE for a particular channel.
		/// </summary>
		/// <param name="level">
		/// The code level(0~4).
		/// </param>
		/// <param name="index">
		/// The index of channel(0~15) .
		/// </param>
		/// <param name="norm">
		/// Whether normalize the data(true)or not(false).
		/// </param>
		/// <returns>
		/// A double data in micro-W or dB.
		/// </returns>
		public double getCdeData(int level, int index, bool norm)
		{
			double data = 0.0;
			data = m_inputHandler.GetCde(level,index,norm);  
			return data;
		}


		/// <summary>				
		/// This function gets a bool data determining whether the channel is active or not.
		/// </summary>
		/// <param name="level">
		/// The code level(0~4).
		/// </param>
		/// <param name="index">
		/// The index of channel(0~15) .
		/// </param>
		/// <returns>
		/// A bool data,true for active,false for not.
		/// </returns>
		public bool GetActiveStatus(int level, int index) 
		{
			bool data = false;
			data = m_inputHandler.GetStatus(level,index);
			return data;		
		}
	}

	/// <summary>
	/// SubProcCdpSummary class - calculation sub-process class for summary ui.
	/// </summary>
	public class SubProcCdpSummary
	{
		private CdpScalarInputHandler m_inputHandler;
		private CdpScalarOutputHandler m_sresOutputHandler;
		/// <summary>
		/// Set by the constructor but not read in this class.
		/// </summary>
		private bool m_isCDP;
		
		/// <summary>
		/// double type variable indicating absolute value of CDP in dBm.
		/// </summary>
		public double SresCdpIndBm
		{
			get { return m_sresOutputHandler.SresCdpIndBm; }
		}
		/// <summary>
		/// double type variable indicating normalized CDP in dB.
		/// </summary>
		public double SresCdpIndB
		{
			get { return m_sresOutputHandler.SresCdpIndB; }
		}
		/// <summary>
		/// double type variable indicating absolute value of CDE in dBm.
		/// </summary>
		public double SresCdeIndBm
		{
			get { return m_sresOutputHandler.SresCdeIndBm; }
		}
		/// <summary>
		/// double type variable indicating normalized CDE in dB.
		/// </summary>
		public double SresCdeIndB
		{
			get { return m_sresOutputHandler.SresCdeIndB; }
		}
		/// <summary>
		/// int type variable indicating number of channels that are active.
		/// </summary>
		public int SresNumOfActiveChannel
		{
			get { return m_sresOutputHandler.SresNumOfActiveChannel; }
		}
		/// <summary>
		/// double type variable indicating total signal power in dBm
		/// </summary>
		public double SresTotalPower
		{
			get { return m_sresOutputHandler.SresTotalPower; }
		}
		/// <summary>
		/// double type variable indicating CDE value in micro-W of the channel state that has the largest CDE value.
		/// </summary>
		public double SresValueOfPeakActiveCDE
		{
			get { return m_sresOutputHandler.SresValueOfPeakActiveCDE; }
		}
		/// <summary>
		/// int type variable indicating code level of the channel state with the maximum CDE.
		/// </summary>
		public int SresLevelOfPeakActiveCDE
		{
			get { return m_sresOutputHandler.SresLevelOfPeakActiveCDE; }
		}
		/// <summary>
		/// int type variable indicating code index of the channel state with the maximum CDE.
		/// </summary>
		public int SresNoOfPeakActiveCDE
		{
			get { return m_sresOutputHandler.SresNoOfPeakActiveCDE; }
		}
		/// <summary>
		/// double type variable indicating the maximum CDE value in mW.
		/// </summary>
		public double SresValueOfPeakCDE
		{
			get { return m_sresOutputHandler.SresValueOfPeakCDE; }
		}
		/// <summary>
		/// int type variable indicating the code level of the channel state with the maximum CDE value.
		/// </summary>
		public int SresLevelOfPeakCDE
		{
			get { return m_sresOutputHandler.SresLevelOfPeakCDE; }
		}
		/// <summary>
		/// int type variable indicating the code index state of the channel state with the maximum CDE value.
		/// </summary>
		public int SresNoOfPeakCDE
		{
			get { return m_sresOutputHandler.SresNoOfPeakCDE; }
		}
		/// <summary>
		/// int type variable indicating number of midamble shift value in active states.
		/// </summary>
		public int SresNumUser
		{
			get { return m_sresOutputHandler.SresNumUser; }
		}
		/// <summary>
		/// double array indicating midamble shift value in the active states. 
		/// </summary>
		public double[] VresMidambleShift
		{
			get { return m_sresOutputHandler.VresMidambleShift; }
		}
		/// <summary>
		/// int array listing the code levels for the active states of 0-enabled ones.
		/// </summary>
		public int[] VresCodeLevel
		{
			get { return m_sresOutputHandler.VresCodeLevel; }
		}
		/// <summary>
		/// int array listing the channel indices for the active states of 0-enabled ones.
		/// </summary>
		public int[] VresCodeIndex
		{
			get { return m_sresOutputHandler.VresCodeIndex; }
		}
		/// <summary>
		/// double array listing the CDPs in absolute value in dBm for the active states of 0-enabled ones.
		/// </summary>
		public double[] VresCdpInDbm
		{
			get { return m_sresOutputHandler.VresCdpInDbm; }
		}
		/// <summary>
		/// double array listing the CDPs in dB for the active states of 0-enabled ones.
		/// </summary>
		public double[] VresCdpInDb
		{
			get { return m_sresOutputHandler.VresCdpInDb; }
		}
		/// <summary>
		/// double array listing the CDEs in dB for the active states of 0-enabled ones.
		/// </summary>
		public double[] VresCdeInDb
		{
			get { return m_sresOutputHandler.VresCdeInDb; }			
		}
		/// <summary>
		/// float array listing the values of phase shift for each channel in active states.
		/// </summary>
		public float[] VresPhaseShiftForChannel
		{
			get { return m_sresOutputHandler.VresPhaseShiftForChannel; }
		}
		/// <summary>
		/// bool indicating whether the specific channel state is active or not.
		/// </summary>
		public bool ActiveFlag
		{
			get { return m_sresOutputHandler.ActiveFlag; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="isCDP">
		/// Flag indicating wether the calculation is for CDP.
		/// </param>
		public SubProcCdpSummary(bool isCDP)
		{
			// The flag is only stored; CDP and CDE results are produced the same way whatever its
			// value.
			m_isCDP = isCDP;	
			m_inputHandler = new CdpScalarInputHandler();	
			m_sresOutputHandler = new CdpScalarOutputHandler();
		}
		/// <summary>
		/// This function calls SetParam of CdpScalarOutputHandler class for setting calculation parameters.
		/// </summary>
		/// <param name="spreadCodeLen">
		/// The code length of channel under evaluation.
		/// </param>
		/// <param name="codeIndex">
		/// The index of channel under evaluation.
		/// </param>
		/// <param name="timeSlot">
		/// The time slot under evaluation.
		/// </param>
		/// <param name="maxUser">
		/// Throttled to 16.
		/// </param>
		/// <param name="subFrameIndex">
		/// The index of subframe under evaluation in the case of handover measurement.
		/// </param>
		/// <param name="phaseShiftV">
		/// A float array containing phase shift value for each channel.
		/// </param>
		public void SetCalcParam(int spreadCodeLen, int codeIndex, int timeSlot, int maxUser, int subFrameIndex, float[] phaseShiftV)
		{
			int codeLevel;
			codeLevel = TdMacUitilities.SpreadCodeLengthToCodeLevel(spreadCodeLen);
			// The subframe index must be set before Exec, because the per-slot lookups offset by
			// it (9 entries per subframe for power and 7 slots per subframe for users and shifts).
			m_inputHandler.SubFrameIndex = subFrameIndex;
			m_sresOutputHandler.SetParam(codeLevel,codeIndex,timeSlot,maxUser,phaseShiftV);
		}
		/// <summary>
		/// This function calls Exec of CdpScalarOutputHandler class when measurement has been finished.
		/// </summary>
		/// <param name="justDidMeasGo">
		/// Boolean variable indicating wether measurement has been finished.
		/// </param>
		/// <param name="outputData">
		/// Hashtable containing output data of measured results.
		/// </param>
		public void CalcResults(bool justDidMeasGo, System.Collections.Hashtable outputData)
		{
			m_inputHandler.OutputData = outputData;
			
			// Without a new measurement, every scalar and list result is reset to its no-result
			// marker.
			if(justDidMeasGo )
			{				
				m_sresOutputHandler.Exec(m_inputHandler);
			}
			else
			{
				m_sresOutputHandler.ClearAll();
			}
		}
		/// <summary>
		/// This function calls ClearAll of CdpScalarOutputHandler.
		/// </summary>
		public void ClearResults()
		{
			m_sresOutputHandler.ClearAll();
		}	
	}
}
