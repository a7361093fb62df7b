using Agilent.SA.GPSA;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Constants of LSEQ spectrum measurement
    /// </summary>
    public class LseqSpectrumConstants 
    {
        /// <summary>
        /// 3001 points for spectrum measuremnt decided by the DSP and Bebop team
        /// </summary>
        public const int MAX_SPECTRUM_POINTS = 3001;

        /// <summary>
        /// Bucket factor used for decimated segment only
        /// </summary>
        public const double BUCKET_FACTOR = 0.9996667777407531;  // equals to 2999/3000
    }
}
