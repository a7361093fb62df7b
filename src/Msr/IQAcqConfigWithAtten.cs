using Agilent.SA.MAC;

namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// A description of the IQ Acquistion configuration with attenuation information.
    /// </summary>
    public class IQAcqConfigWithAtten : IQAcqConfig
    {
        #region Properties

        public double MechAttenuation { get; set; }
        public double ElecAttenuation { get; set; }
        #endregion Properties

        #region Internal Methods
        internal override void Apply(IMacEngine handler)
        {
            // Set all the properties to the IQ Bebop
            // These all particpate in the reset method.
            handler.Variables["MechAttenuation"].Value = this.MechAttenuation;
            // Attenuation is written first, then the base settings.
            handler.Variables["ElecAttenuation"].Value = this.ElecAttenuation;

            base.Apply(handler);
        }
        #endregion Internal Methods
    }
}
