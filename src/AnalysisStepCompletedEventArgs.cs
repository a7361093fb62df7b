/*
 * Event arguments carrying two settable integers: an acquisition number and an analysis step
 * number.
 */
namespace Agilent.SA.MAC
{
    using System;
    public class AnalysisStepCompletedEventArgs : EventArgs
    {
        public int AcquisitionNumber { get; set; }

        public int AnalysisStepNumber { get; set; }
    }
}
