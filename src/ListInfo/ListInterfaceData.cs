/*
 * Serializable wrappers over the hardware list-sweep and list-IQ settings objects. Each class
 * creates its settings object in the constructor and forwards every property to it, so the wrapper
 * keeps no values of its own. ListInfo hands out that same object, so changes made through it show
 * up through the wrapper's properties and the other way round.
 */
using System;
using Agilent.Physics;

namespace Agilent.SA.MAC.ListInfo
{
    [Serializable]
    public class ListSweepInfo
    {
        private HWAccListSweepInfo m_sweepInfo;

        public ListSweepInfo()
        {
            m_sweepInfo = new HWAccListSweepInfo();
        }

        public int NBuckets
        {
            get { return m_sweepInfo.NBuckets; }
            set { m_sweepInfo.NBuckets = value; }
        }

        public double Frequency
        {
            get { return m_sweepInfo.Frequency; }
            set { m_sweepInfo.Frequency = value; }
        }

        public double GateRecovery
        {
            get { return m_sweepInfo.GateRecovery; }
            set { m_sweepInfo.GateRecovery = value; }
        }

        public ListInfoGateSource GateSource
        {
            // Gate source crosses between ListInfoGateSource and Agilent.Physics.ListGateSource by
            // a plain enum cast, which maps by numeric value, so the two enums must keep matching
            // values.
            set { m_sweepInfo.GateSource = (Agilent.Physics.ListGateSource)value; }
            get { return (ListInfoGateSource)m_sweepInfo.GateSource; }
        }

        public double EAtten
        {
            get { return m_sweepInfo.EAtten; }
            set { m_sweepInfo.EAtten = value; }
        }

        public HWAccListSweepInfo ListInfo
        {
            get { return m_sweepInfo; }
        }
    }

    [Serializable]
    public class ListIqInfo
    {
        private HWAccListIQInfo m_iqInfo;

        public ListIqInfo()
        {
            m_iqInfo = new HWAccListIQInfo();
        }

        public double Time
        {
            get { return m_iqInfo.Time; }
            set { m_iqInfo.Time = value; }
        }

        public double Frequency
        {
            get { return m_iqInfo.Frequency; }
            set { m_iqInfo.Frequency = value; }
        }

        public double GateRecovery
        {
            get { return m_iqInfo.GateRecovery; }
            set { m_iqInfo.GateRecovery = value; }
        }

        public ListInfoGateSource GateSource
        {
            // Same numeric cast as ListSweepInfo.GateSource, with the same need for matching enum
            // values.
            set { m_iqInfo.GateSource = (Agilent.Physics.ListGateSource)value; }
            get { return (ListInfoGateSource)m_iqInfo.GateSource; }
        }

        public double EAtten
        {
            get { return m_iqInfo.EAtten; }
            set { m_iqInfo.EAtten = value; }
        }

        public HWAccListIQInfo ListInfo
        {
            get { return m_iqInfo; }
        }
    }
}
