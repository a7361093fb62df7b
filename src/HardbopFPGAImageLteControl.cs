using Agilent.SA.InstInterfaces;
using System.Collections;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class handles the change of FPGA image when measurements using Hardbop files requested.
    /// </summary>
    public class HardbopFPGAImageLteControl
    {
        /// <summary>
        /// Version code of Hardbop FPGA.
        /// Integer value represented by 4 digits of HEX value, must be matched with image name.
        /// This version number needs to be consistent with the one calculated by Matlab scripts.
        /// </summary>
        public const string HardbopFPGAVersionDownlink = "001A";

        /// <summary>
        /// Revision code of Hardbop FPGA.
        /// Integer value represented by 4 digits of HEX value, must be matched with image name.
        /// This version number needs to be consistent with the one calculated by Matlab scripts.
        /// </summary>
        public const string HardbopFPGARevisionDownlink = "0008";

        /// <summary>
        /// Version code of Hardbop FPGA.
        /// Integer value represented by 4 digits of HEX value, must be matched with image name.
        /// This version number needs to be consistent with the one calculated by Matlab scripts.
        /// </summary>
        public const string HardbopFPGAVersionUplink = "001A";

        /// <summary>
        /// Revision code of Hardbop FPGA.
        /// Integer value represented by 4 digits of HEX value, must be matched with image name.
        /// This version number needs to be consistent with the one calculated by Matlab scripts.
        /// </summary>
        public const string HardbopFPGARevisionUplink = "0008";

        /// <summary>
        /// baseImageName of Hardbop FPGA.
        /// </summary>
        public const string HardbopFPGABaseImageNameDownlink = "Hardbop LTE XDD Downlink";
        /// <summary>
        /// baseImageName of Hardbop FPGA.
        /// </summary>
        public const string HardbopFPGABaseImageNameUplink = "Hardbop LTE XDD Uplink";

        /// <summary>
        /// File path of Hardbop FPGA. 
        /// </summary>
        public const string HardbopFPGAFilePath = @"\Common\BinaryData\";

        /// <summary>
        /// Base file name of Hardbop FPGA.
        /// </summary>
        public const string HardbopFPGABaseFileNameDownlink = "WBDIF_Hardbop_LTE_XDD_Downlink";

        /// <summary>
        /// Base file name of Hardbop FPGA.
        /// </summary>
        public const string HardbopFPGABaseFileNameUplink = "WBDIF_Hardbop_LTE_XDD_Uplink";

        /// <summary>
        /// File name of Hardbop FPGA.
        /// </summary>
        public const string HardbopFPGAFileNameDownlink = HardbopFPGABaseFileNameDownlink + "_" + HardbopFPGAVersionDownlink + "_" + HardbopFPGARevisionDownlink + ".bit";

        /// <summary>
        /// File name of Hardbop FPGA.
        /// </summary>
        public const string HardbopFPGAFileNameUplink = HardbopFPGABaseFileNameUplink + "_" + HardbopFPGAVersionUplink + "_" + HardbopFPGARevisionUplink + ".bit";

        /// <summary>
        /// Image name of Hardbop FPGA.
        /// </summary>
        public const string HardbopFPGAImageNameDownlink = HardbopFPGABaseImageNameDownlink + " " + HardbopFPGAVersionDownlink + " " + HardbopFPGARevisionDownlink;

        /// <summary>
        /// Image name of Hardbop FPGA.
        /// </summary>
        public const string HardbopFPGAImageNameUplink = HardbopFPGABaseImageNameUplink + " " + HardbopFPGAVersionUplink + " " + HardbopFPGARevisionUplink;

        /// <summary>
        /// Image number of default FPGA image.
        /// </summary>
        public const int HardbopFPGAImageNumberDefault = 0;

        /// <summary>
        /// Image number of Hardbop FPGA image.
        /// </summary>
        public const int HardbopFPGAImageNumberHardbopDownlink = 1;

        /// <summary>
        /// Image number of Hardbop FPGA image.
        /// </summary>
        public const int HardbopFPGAImageNumberHardbopUplink = 2;

        /// <summary>
        /// Cached copy of the digitizer's image state, refreshed only by WBDIFFpgaUpdateStatus
        /// after every list, store or load call, so it reflects the instrument as of the last such
        /// call.
        /// </summary>
        private bool IsHardbopFPGAImageStoredForDownlink { get; set; }
        private bool IsHardbopFPGAImageStoredForUplink { get; set; }
        private int CurrentFPGAImageNumber { get; set; }

        /// <summary>
        /// List FPGA Image
        /// </summary>
        public virtual void ListFpgaImage()
        {
            // The service is fetched on each call rather than held, so every operation uses
            // whatever IWBDifFPGAImageControl the provider currently supplies.
            IWBDifFPGAImageControl wbDifImageControl = InstrumentServiceProvider.GetService<IWBDifFPGAImageControl>();
            wbDifImageControl.ListWBDifFpgaImage();
            // Listing is what refreshes the stored and current flags; callers rely on this before
            // deciding whether to store or load.
            WBDIFFpgaUpdateStatus(wbDifImageControl);
        }

        /// <summary>
        ///  Stores Hardbop FPGA images for each direction if not stored yet.
        /// </summary>
        /// <param name="imageNumber"> Image number to specify FPGA direction to be stored. </param>
        /// <param name="imageFileName"> Full path of Hardbop FPGA file to be stored. </param>
        public virtual void StoreFPGAImage(int imageNumber, string imageFileName)
        {
            // The list is refreshed first so the stored flags reflect the instrument now rather
            // than a previous call, which keeps an already present image from being stored again.
            ListFpgaImage();
            // Only image numbers 1 and 2 are handled; any other number, including the default 0,
            // stores nothing. The imageFileName argument plays no part; the file name always comes
            // from the version constants.
            if (imageNumber == HardbopFPGAImageNumberHardbopDownlink)
            {
                if (!IsHardbopFPGAImageStoredForDownlink)
                {
                    StoreHardbopFPGAImage(HardbopFPGAImageNumberHardbopDownlink);
                    return;
                }
            }
            else if (imageNumber == HardbopFPGAImageNumberHardbopUplink)
            {
                if (!IsHardbopFPGAImageStoredForUplink)
                {
                    StoreHardbopFPGAImage(HardbopFPGAImageNumberHardbopUplink);
                }
            }
        }

        /// <summary>
        ///  Load Hardbop FPGA images for each direction if not loaded yet.
        /// </summary>
        /// <param name="imageNumber"> Image number to specify FPGA direction to be loaded. </param>
        public virtual void LoadFPGAImage(int imageNumber)
        {
            // Image numbers other than downlink and uplink reach the default load at the end.
            if (imageNumber == HardbopFPGAImageNumberHardbopDownlink)
            {
                if (CurrentFPGAImageNumber != HardbopFPGAImageNumberHardbopDownlink)
                {
                    LoadWBDifFpgaImage(HardbopFPGAImageNumberHardbopDownlink);
                }
                return;
            }
            else if (imageNumber == HardbopFPGAImageNumberHardbopUplink)
            {
                if (CurrentFPGAImageNumber != HardbopFPGAImageNumberHardbopUplink)
                {
                    LoadWBDifFpgaImage(HardbopFPGAImageNumberHardbopUplink);
                }
                return;
            }

            // Image 0 selects the digitizer's default image.
            LoadWBDifFpgaImage(HardbopFPGAImageNumberDefault);
        }

        /// <summary>
        /// Any number other than the downlink number is treated as uplink here, so callers must
        /// pass only 1 or 2.
        /// </summary>
        private void StoreHardbopFPGAImage(int imageNumber)
        {
            string imageFileName;
            string imageName;

            if (imageNumber == HardbopFPGAImageNumberHardbopDownlink)
            {
                // With the current constants this is
                // "WBDIF_Hardbop_LTE_XDD_Downlink_001A_0008.bit", and the image name is "Hardbop
                // LTE XDD Downlink 001A 0008". The version and revision constants must match the
                // file actually shipped.
                imageFileName = HardbopFPGAFileNameDownlink;
                imageName = HardbopFPGAImageNameDownlink;
            }
            else
            {
                imageFileName = HardbopFPGAFileNameUplink;
                imageName = HardbopFPGAImageNameUplink;
            }

            IWBDifFPGAImageControl wbDifImageControl = InstrumentServiceProvider.GetService<IWBDifFPGAImageControl>();
            wbDifImageControl.StoreWBDifFpgaImage(imageNumber, imageFileName, imageName);
            // The status is read back after storing so the stored flags show what the instrument
            // now holds.
            WBDIFFpgaUpdateStatus(wbDifImageControl);
        }

        private void LoadWBDifFpgaImage(int imageNumber)
        {
            IWBDifFPGAImageControl wbDifImageControl = InstrumentServiceProvider.GetService<IWBDifFPGAImageControl>();
            wbDifImageControl.LoadWBDifFpgaImage(imageNumber);
            // CurrentFPGAImageNumber is taken from the instrument after the load, not set from the
            // requested number, so a load the instrument did not apply leaves the cached number
            // unchanged.
            WBDIFFpgaUpdateStatus(wbDifImageControl);
        }

        /// <summary>
        /// Rebuilds both stored flags from scratch on every call, so an image removed from the
        /// instrument is no longer reported as stored.
        /// </summary>
        private void WBDIFFpgaUpdateStatus(IWBDifFPGAImageControl wbDifImageControl)
        {
            // Always update the retained image status
            CurrentFPGAImageNumber = wbDifImageControl.CurrentFPGAImageNumber;

            ArrayList imageList = wbDifImageControl.ImageList;
            // Both flags are cleared before the scan; an empty image list therefore means neither
            // direction is stored.
            IsHardbopFPGAImageStoredForDownlink = false;
            IsHardbopFPGAImageStoredForUplink = false;

            foreach (Hashtable h in imageList)
            {
                // Image numbers arrive as strings in the hashtable, so the constant is compared in
                // its decimal text form, for example "1". A missing or non-string entry gives null
                // and matches nothing.
                if ((h["ImageNumber"] as string) == HardbopFPGAImageNumberHardbopDownlink.ToString())
                {
                    // Search the beginning of image name.
                    int nameLen = HardbopFPGAImageNameDownlink.Length;
                    // Only the first nameLen characters are compared, so a stored name that begins
                    // with the full versioned name, such as "Hardbop LTE XDD Downlink 001A 0008"
                    // followed by more text, still counts. A name with another version or revision
                    // does not match and leads to a new store.
                    if (0 == string.Compare((h["ImageName"] as string), 0, HardbopFPGAImageNameDownlink, 0, nameLen))
                    {
                        IsHardbopFPGAImageStoredForDownlink = true;
                    }
                }
                else if ((h["ImageNumber"] as string) == HardbopFPGAImageNumberHardbopUplink.ToString())
                {
                    // Search the beginning of image name.
                    int nameLen = HardbopFPGAImageNameUplink.Length;
                    if (0 == string.Compare((h["ImageName"] as string), 0, HardbopFPGAImageNameUplink, 0, nameLen))
                    {
                        IsHardbopFPGAImageStoredForUplink = true;
                    }
                }
            }
        }

        /// <summary>
        /// Check target FPGAImage is being loaded for measurement.
        /// </summary>
        /// <param name="targetImageNumber">Using FPGA Image number</param>
        /// <returns></returns>
        public virtual bool IsCurrentLoadedFPGAImangeEqualTo(int targetImageNumber)
        {
            // The list is refreshed before comparing so the answer reflects the instrument's
            // current image, not a cached one.
            ListFpgaImage();
            if (CurrentFPGAImageNumber == targetImageNumber)
            {
                return (true);
            }

            return (false);
        }
    }
}
