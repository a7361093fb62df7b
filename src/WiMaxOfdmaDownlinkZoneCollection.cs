/*
 * Holds downlink zones in an ArrayList behind a typed indexer that also links each zone it stores
 * back to this collection through ParentCollection.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using Agilent.SA;
using Agilent.SA.Types;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Physics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Collection for the Downlink Zone
    /// </summary>
   	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaDownlinkZoneCollection : System.Collections.ArrayList
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        public WiMaxOfdmaDownlinkZone this[int index]
        {
            get
            {
                WiMaxOfdmaDownlinkZone zone = null;
                // An index at or past Count yields null instead of an exception.
                if (Count > index)
                    zone = ((WiMaxOfdmaDownlinkZone)(base[index]));

                return zone;
            }
            set
            {
                // The link is set before storing, so a null value fails here before anything is
                // stored.
                value.ParentCollection = this;
                // An index at or past Count appends at the end, so with Count 2 a write to index 5
                // lands at index 2.
                if (Count <= index)
                    Add(value);
                else
                    base[index] = value;
            }
        }
    }
}
