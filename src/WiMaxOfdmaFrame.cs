using System.Xml.Serialization;
using System.Collections;  //for ArrayList
using System.ComponentModel;



//This class is used internally to generate WiMax OFDMA Uplink and Downlink bursts Map generation

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Collection of ULZ and DLZ
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaFrame
    {
        #region Private Members
        private WiMaxOfdmaDownlinkZoneCollection m_vDownlinkZones = new WiMaxOfdmaDownlinkZoneCollection();
        private WiMaxOfdmaUplinkZoneCollection m_vUplinkZones = new WiMaxOfdmaUplinkZoneCollection();
        #endregion

        #region public methods

        /// <summary>
        /// Get Downlink zone count
        /// </summary>
        [Browsable(false)]
        public int DLZCount
        {
            get { return m_vDownlinkZones.Count; }
        }

        /// <summary>
        /// Get Uplink zone count
        /// </summary>
        [Browsable(false)]
        public int ULZCount
        {
            get { return m_vUplinkZones.Count; }
        }
        /// <summary>
        /// Gets the Downlink zones
        /// </summary>
        public WiMaxOfdmaDownlinkZoneCollection DLZ
        {
            get {return m_vDownlinkZones;}
        }

        /// <summary>
        /// Gets the Uplink zones
        /// </summary>
        public WiMaxOfdmaUplinkZoneCollection ULZ
        {
            get {return m_vUplinkZones;}
        } 
        
        /// <summary>
        /// Clears both zone lists in place and recreates either one only if it is null, so any
        /// references already handed out through DLZ and ULZ stay valid.
        /// </summary>
        public void Reset()
        {
            if (m_vDownlinkZones != null)
                m_vDownlinkZones.Clear();
            else
                m_vDownlinkZones = new WiMaxOfdmaDownlinkZoneCollection();

            if (m_vUplinkZones != null)
                m_vUplinkZones.Clear();
            else
                m_vUplinkZones = new WiMaxOfdmaUplinkZoneCollection();
        }
        #endregion
    }
}
