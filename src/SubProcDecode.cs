using System.Collections;


namespace Agilent.SA.MAC
{
	/// <summary>
	/// Holds the despread bits of one code channel from the last measurement.
	/// </summary>
	public class SubProcDecode
	{
		// VARIABLES
		private bool[] m_deSpreadTrace;
		private Hashtable m_outputData;
		// ACCESSORS
		public bool[] DeSpreadTrace
		{
			get { return m_deSpreadTrace; }
		}

		// CONSTRUCTOR
		public SubProcDecode()
		{
			// Starts with an empty array, so DeSpreadTrace is never null before the first
			// measurement.
			ClearResults();
		}
		
		// MEMBER FUNCTIONS
		public void CalcResults(bool justDidMeasGo, int codeLength, int codeIndex, Hashtable outputData) 
		{
			if (!justDidMeasGo) 
			{
				ClearResults();
				return;
			}
			m_outputData = outputData;
			
			string codeString, demodulatedSymbolBVString;
			
			// Determine Walsh code string.  The format of a Bebop Walsh code is 
			// "ChannelLevel-N.ChannelIndex-N," where N is an integer. 
			int spreadCodeLevel = TdMacUitilities.SpreadCodeLengthToCodeLevel(codeLength);
			// Example: with spreadCodeLevel 4 and codeIndex 2 the key becomes
			// "demodulatedSymbolBV.ChannelLevel-4.ChannelIndex-2.".
			codeString = "ChannelLevel-" + spreadCodeLevel + ".ChannelIndex-" + codeIndex + ".";
			demodulatedSymbolBVString = "demodulatedSymbolBV." + codeString;
			
			TdMacUitilities.PutBebopBitVectorIntoArray(m_outputData, ref m_deSpreadTrace, demodulatedSymbolBVString);
		}
		
		// MEMBER FUNCTIONS
		private void ClearResults() 
		{
			m_deSpreadTrace = new bool[0];
		}
		
	}
}
