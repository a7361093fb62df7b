namespace Agilent.SA.MAC
{
    /// <summary>
    /// Holds the carrier number for multi-carrier demodulation.
    /// </summary>
    public interface IMccDemodSetting
    {
        #region public properties

        /// <summary>
        /// Set/get a value indicating the carrier number
        /// </summary>
        int CcNum { get; set; }
        #endregion
    }
}
