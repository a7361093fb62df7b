namespace Agilent.SA.MAC
{
    public enum ListSequencerBasicIQDataResults
    {
        
        [QueryNameAttribute("NumOfIqPairs")]
        NumIQPairs = 0, 

        [QueryNameAttribute("IAmp")]
        IQData_I_Amp = 1,

        [QueryNameAttribute("QPhase")]
        IQData_Q_Phase = 2,

        [QueryNameAttribute("IfBw")]
        InfoBandwidth = 3,

        [QueryNameAttribute("SampleInterval")]
        SampleInterval = 4,

        /// <summary>
        /// This member is queried as SampleRate even though it is named SampleFrequency.
        /// </summary>
        [QueryNameAttribute("SampleRate")]
        SampleFrequency = 5,

        [QueryNameAttribute("AvgAmp")]
        AvgAmp = 6,

        [QueryNameAttribute("PeakAmp")]
        PeakAmp = 7
    }

}
