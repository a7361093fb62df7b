using System;

namespace Agilent.SA.MAC
{
	/// <summary>				
	/// CdpVectorOutputHandler class.
	/// </summary>							
	public class CdpVectorOutputHandler
	{
		/// <summary>				
		/// Maximum number of channels.
		/// </summary>							
		public const int MAX_CHANNEL = 16;
		/// <summary>
		/// The default code length that ClearVector writes for every channel, equal to MAX_CHANNEL.
		/// </summary>
		private const int CODE_LENGTH = 16;
		/// <summary>				
		/// Bar color's yellow.
		/// </summary>							
		public const int BAR_YELLOW = 7;
		/// <summary>				
		/// Bar color's red.
		/// </summary>							
		public const int BAR_RED = 14;
		/// <summary>				
		/// Bar width.
		/// </summary>							
		public const int BAR_WIDTH = 1;
		private double[] m_vresNormalizeCDP; 
		private double[] m_vresUnnormalizeCDP; 
		private double[] m_vresNormalizeCDE; 
		private double[] m_vresUnnormalizeCDE; 
		private bool[] m_vresActiveCdFlag;
		private int[] m_vresCodeLength; 
		private double[] m_vresDispCDP; 
		private double[] m_vresDispCDE; 
		private bool[] m_vresDispActFlag; 
		private int[] m_vresCdCodeColor; 
		private int[] m_vresCdCodeBarWidth; 

		/// <summary>				
		/// A double array of normalized CDP in log scale.
		/// </summary>							
		public double[] VresNormalizeCDP
		{
			get { return m_vresNormalizeCDP; }
			set { m_vresNormalizeCDP = value; }
		}
		/// <summary>				
		/// A double array of unnormalized CDP in micro-W.
		/// </summary>							
		public double[] VresUnnormalizeCDP
		{
			get { return m_vresUnnormalizeCDP; }
			set { m_vresUnnormalizeCDP = value; }
		}
		/// <summary>				
		/// A double array of normalized CDE in log scale.
		/// </summary>							
		public double[] VresNormalizeCDE
		{
			get { return m_vresNormalizeCDE; }
			set { m_vresNormalizeCDE = value; }
		}
		/// <summary>				
		/// A double array of unnormalized CDE in micro-W.
		/// </summary>							
		public double[] VresUnnormalizeCDE
		{
			get { return m_vresUnnormalizeCDE; }
			set { m_vresUnnormalizeCDE = value; }
		}	
		/// <summary>				
		/// A bool array indicating wether each channel is active or not.
		/// </summary>							
		public bool[] VresActiveCdFlag
		{
			get { return m_vresActiveCdFlag; }
			set { m_vresActiveCdFlag = value; }
		}
		/// <summary>				
		/// An int array of codelength for each channel.
		/// </summary>							
		public int[] VresCodeLength
		{
			get { return m_vresCodeLength; }
			set { m_vresCodeLength = value; }
		}	
		/// <summary>				
		/// A double array showing the CDP of each channel displayed in last measurement.
		/// This value remains unchanged until STOP/GAP/Meas off is pressed.
		/// </summary>							
		public double[] VresDispCDP
		{
			get { return m_vresDispCDP; }
			set { m_vresDispCDP = value; }
		}
		/// <summary>				
		/// A double array showing the CDE of each channel displayed in last measurement.
		/// This value remains unchanged until STOP/GAP/Meas off is pressed.
		/// </summary>							
		public double[] VresDispCDE
		{
			get { return m_vresDispCDE; }
			set { m_vresDispCDE = value; }
		}
		/// <summary>				
		/// A bool array indicating wether each channel is active or not displayed in last measurement.
		/// This value remains unchanged until STOP/GAP/Meas off is pressed.
		/// </summary>							
		public bool[] VresDispActFlag
		{
			get { return m_vresDispActFlag; }
			set { m_vresDispActFlag = value; }
		}
		/// <summary>				
		/// An int array indicating the color of each bar.By referring to Bar_yellow and Bar_red, you can control the color.
		/// </summary>							
		public int[] VresCdCodeColor
		{
			get { return m_vresCdCodeColor; }
			set { m_vresCdCodeColor = value; }
		}
		/// <summary>				
		/// An int array indicating the bar width of each bar.
		/// </summary>							
		public int[] VresCdCodeBarWidth
		{
			get { return m_vresCdCodeBarWidth; }
			set { m_vresCdCodeBarWidth = value; }
		}

		/// <summary>				
		/// Constructor
		/// </summary>
		/// <param name="vresNormalizeCDP">
		/// A double array of normlized CDP returned from GetCdpData.
		/// </param>
		/// <param name="vresUnnormalizeCDP">
		/// A double array of unnormlized CDP returned from GetCdpData.
		/// </param>
		/// <param name="vresNormalizeCDE">
		/// A double array of normlized CDE returned from GetCdpData.
		/// </param>
		/// <param name="vresUnnormalizeCDE">
		/// A double array of unnormlized CDE returned from GetCdpData.
		/// </param>
		/// <param name="vresActiveCdFlag">
		/// A bool array returned from GetCdpData;
		/// true returned for the channel which is active,false returned for the channel which is not active.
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
		public CdpVectorOutputHandler(double[] vresNormalizeCDP, double[] vresUnnormalizeCDP, 
									  double[] vresNormalizeCDE, double[] vresUnnormalizeCDE, 
									  bool[] vresActiveCdFlag, int[] vresCodeLength, 
									  double[] vresDispCDP, double[] vresDispCDE, 
									  bool[] vresDispActFlag, int[] vresCdCodeColor, 
									  int[] vresCdCodeBarWidth)
		{
			// The arrays are stored by reference, not copied, so the caller sees every write made
			// by ClearVector and the setters, and the caller owns their size.
			m_vresNormalizeCDP = vresNormalizeCDP;
			m_vresUnnormalizeCDP = vresUnnormalizeCDP;
			m_vresNormalizeCDE = vresNormalizeCDE;
			m_vresUnnormalizeCDE = vresUnnormalizeCDE;
			m_vresActiveCdFlag = vresActiveCdFlag;
			m_vresCodeLength = vresCodeLength;
			m_vresDispCDP = vresDispCDP;
			m_vresDispCDE = vresDispCDE;
			m_vresDispActFlag = vresDispActFlag;
			m_vresCdCodeColor = vresCdCodeColor;
			m_vresCdCodeBarWidth = vresCdCodeBarWidth;
			// Clearing here wipes whatever the caller put in the arrays before construction, so
			// results from any earlier measurement are lost.
			ClearVector();
		}

		/// <summary>				
		/// This function clears all the members.
		/// </summary>
		public void ClearVector()
		{
			// Every array passed to the constructor must hold at least MAX_CHANNEL (16) elements,
			// or this loop throws IndexOutOfRangeException; shorter arrays are never resized here.
			for (int i=0;i<MAX_CHANNEL;i++)
			{
				// Negative infinity marks a channel with no result, so an empty slot reads as no
				// power rather than as 0 dB or 0 micro-W.
				m_vresNormalizeCDP[i] = Double.NegativeInfinity; 
				m_vresUnnormalizeCDP[i] = Double.NegativeInfinity; 
				m_vresNormalizeCDE[i] = Double.NegativeInfinity; 
				m_vresUnnormalizeCDE[i] = Double.NegativeInfinity; 
				m_vresActiveCdFlag[i] = false;
				// Each channel falls back to the full code length of 16 until a measurement sets a
				// shorter one.
				m_vresCodeLength[i] = CODE_LENGTH;
				m_vresDispCDP[i] = Double.NegativeInfinity; 
				m_vresDispCDE[i] = Double.NegativeInfinity; 
				m_vresDispActFlag[i] = false; 
				// Bars start yellow; BAR_RED is only applied when a caller passes it through
				// SetColor.
				m_vresCdCodeColor[i] = BAR_YELLOW; 
				m_vresCdCodeBarWidth[i] = BAR_WIDTH; 
			}
		}

		/// <summary>				
		/// This function sets data to m_vresNormalizeCDP,m_vresUnnormalizeCDP.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param>
		/// <param name="normalizedCdp"> 
		/// The normalized CDP of the channel in log scale.
		/// </param>
		/// <param name="unnormalizedCdp"> 
		/// The unnormalized CDP of the channel in micro-W.
		/// </param>
		public void SetCDP(int index, double normalizedCdp, double unnormalizedCdp) 
		{
			// No bounds check: the index must lie in 0 to 15 for the 16-element arrays, or the
			// call throws.
			m_vresNormalizeCDP[index] = normalizedCdp;
			m_vresUnnormalizeCDP[index] = unnormalizedCdp;
		}
		/// <summary>				
		/// This function sets data to m_vresDispCDP.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param>
		/// <param name="data"> 
		/// The CDP of the channel displayed in last measurement.
		/// </param>
		public void SetDispCDP(int index, double data) 
		{
			m_vresDispCDP[index] = data;
		}
		/// <summary>				
		/// This function sets data to m_vresNormalizeCDE,m_vresUnnormalizeCDE.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param> 
		/// <param name="normalizedCde"> 
		/// The normalized CDE of the channel in log scale.
		/// </param>
		/// <param name="unnormalizedCde"> 
		/// The unnormalized CDE of the channel in micro-W.
		/// </param>
		public void SetCDE(int index, double normalizedCde, double unnormalizedCde) 
		{
			m_vresNormalizeCDE[index] = normalizedCde;
			m_vresUnnormalizeCDE[index] = unnormalizedCde;
		}
		/// <summary>				
		/// This function sets data to m_vresDispCDE.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param> 
		/// <param name="data"> 
		/// The CDE of the channel displayed in last measurement.
		/// </param>
		public void SetDispCDE(int index, double data) 
		{
			m_vresDispCDE[index] = data;
		}
		/// <summary>				
		/// This function sets data to m_vresActiveCdFlag.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param> 
		/// <param name="data"> 
		/// Status of the channel,true for active,false for not active.
		/// </param>
		public void SetActiveFlag(int index, bool data) 
		{
			m_vresActiveCdFlag[index] = data;
		}
		/// <summary>				
		/// This function sets data to m_vresCodeLength.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param> 
		/// <param name="data"> 
		/// The code length of the channel.
		/// </param>
		public void SetCodeLength(int index, int data) 
		{
			m_vresCodeLength[index] = data;
		}
		/// <summary>				
		/// This function sets data to m_vresDispActFlag.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param> 
		/// <param name="data"> 
		/// Status of the channel displayed in last measurement,true for active,false for not active.
		/// </param>
		public void SetDispFlag(int index, bool data)
		{
			m_vresDispActFlag[index] = data;
		}
		/// <summary>				
		/// This function sets data to m_vresCdCodeBarWidth.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param> 
		/// <param name="data"> 
		/// The width of the bar corresponding to the channel.
		/// </param>
		public void SetBarWidth(int index, int data)
		{
			m_vresCdCodeBarWidth[index] = data;
		}
		/// <summary>				
		/// This function sets data to m_vresCdCodeColor.
		/// </summary>
		/// <param name="index">
		/// The index of the channel.
		/// </param> 
		/// <param name="data"> 
		/// The color of the bar corresponding to the channel.
		/// </param>
		public void SetColor(int index, int data)
		{
			m_vresCdCodeColor[index] = data;
		}			
	}
}
