namespace Agilent.SA.MAC.QpskEvmEnum
{
	#region SpectralInversion
	/// <summary>
	/// Spectral Inversion: Normal/Invert.
	/// </summary>
	public enum SpectralInversionType
	{
		/// <summary>
		/// Normal.
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Invert.
		/// </summary>
		Invert = 1
	}
	#endregion
}
