using Agilent.SA.MAC;

namespace Agilent.SA.MAC.FFT
{
	public class Constants
	{
        /// <summary>
        /// The maximum number of points that the FFT can handle.
        /// </summary>
        public const int MAX_FFT_POINTS = 512 * 1024;

	}
}
