/*
 * Specializes LteCevmMac with traced construction, a virtual hook that sets an analysis boundary
 * of 1 and a result length of 20 slots on m_Bebop, and a fixed acquisition time.
 */
namespace Agilent.SA.MAC
{
    using System.Diagnostics;

    public class LteCevmMacFdd : LteCevmMac
    {
        public LteCevmMacFdd()
        {
            Trace.WriteLineIf(Agilent.SA.Diagnostics.TraceSwitch.TraceInfo, "LteCevmMacFdd", "LteCevm");
        }

        protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Agilent.SA.Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "LteCevm");
            base.ConstructVariables();
        }

        protected virtual void SetupSubTaskHardbopForBebop()
        {
            m_Bebop.LteAnalysisBoundary = 1;
            m_Bebop.LteResLenInSlots = 20;
        }

        protected override void SetHardbopAcquisitionTime()
        {
            // The capture margin is added once on each side of the fixed 0.020; for example, a
            // margin of 0.001 gives 0.022.
            AcquisitionTime = 0.020 + GetCaptureMargin() * 2;
        }

    }
}
