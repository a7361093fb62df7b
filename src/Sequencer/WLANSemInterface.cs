/*
 * Adds one boolean, the WLAN SEM limit switch, to the settings of SemInterface, on by default.
 */
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Agilent.SA.MAC.PhysicsEnums;
using System.ComponentModel;


namespace Agilent.SA.MAC.Sequencer
{
	public class WLANSemInterface : SemInterface
	{

        public WLANSemInterface() : base()
        {
        }

        [Category("SEM Parameters")]
        public bool WLANSEMLimitOn
        {
            get { return (bool)this["WLAN SEM limit on"].Value; }
            set { this["WLAN SEM limit on"].Value = value; }
        }

        protected override void DoConstructVariables()
        {
            // The base call runs first so the inherited SEM variables exist before the new key is
            // added.
            base.DoConstructVariables();

            this.Add<bool>("WLAN SEM limit on", true);
        }
    }
}
