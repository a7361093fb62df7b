// Stand-in for the analyzer's LTE hardware-demodulation settings and FPGA image service (Agilent.SA.InstInterfaces
// LteHbBwId, LteDuplexMode, IWBDifFPGAImageControl; Agilent.SAPhysics.IQPairs LteMeasConfig, Layer3Service). No image
// service is registered: the instrument has no loadable FPGA image here.
using System.Collections;

namespace Agilent.SA.InstInterfaces
{
    /// <summary>Bandwidth codes of the LTE FPGA demodulator; the sample rate is 30.72 MHz divided by 1, 2, 4, 8, 16.</summary>
    public enum LteHbBwId
    {
        LteHbBwId200 = 1,
        LteHbBwId100 = 2,
        LteHbBwId50 = 3,
        LteHbBwId25 = 4,
        LteHbBwId15 = 5,
        LteHbBwId150 = 6,
    }

    /// <summary>Numbers as the LTE handlers send them in "lteDuplexMode".</summary>
    public enum LteDuplexMode
    {
        Tdd = 2,
    }

    /// <summary>Wideband digitizer FPGA image store: list, store and load of numbered images.</summary>
    public interface IWBDifFPGAImageControl
    {
        void ListWBDifFpgaImage();
        void StoreWBDifFpgaImage(int imageNumber, string imageFileName, string imageName);
        void LoadWBDifFpgaImage(int imageNumber);
        int CurrentFPGAImageNumber { get; }

        /// <summary>One Hashtable per image, with string entries "ImageNumber" and "ImageName".</summary>
        ArrayList ImageList { get; }
    }
}

namespace Agilent.SAPhysics.IQPairs
{
    public static class LteMeasConfig
    {
        /// <summary>Numbers as the LTE handlers send them in "lteLinkDirection".</summary>
        public enum MacLink
        {
            Downlink = 1,
        }
    }

    public static class Layer3Service
    {
        public static class HardbopLteDemod
        {
            /// <summary>Output select of the LTE FPGA demodulator.</summary>
            public enum HbLteOutputType
            {
                SssAligned = 3,
            }
        }
    }
}
