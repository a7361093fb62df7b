/*
 * Holds an array of power values for each offset in a struct, which one property reads and
 * replaces.
 */
namespace Agilent.SA.MAC.Sequencer.MeasurementEngines {
    internal struct TimeOffsetInfo {

        public TimeOffsetInfo(double[] Pwrs)
        {
            // Keeps the caller's array itself rather than a copy, so later changes to it show
            // through OffsetsPower.
            m_offsetsPwr = Pwrs;
        }

        private double[] m_offsetsPwr;

        public double[] OffsetsPower
        {
            get
            {
                return m_offsetsPwr;
            }
            set
            {
                m_offsetsPwr = value;
            }
        }
    }
}
