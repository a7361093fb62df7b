/*
 * Holds four static readonly names, read at run time instead of being compiled into callers as
 * const values would be.
 */
namespace Agilent.SA.MAC
{
    public class NR5GEvmNames
    {
        public static readonly string IqRawDataV = "IqRawDataV";
        public static readonly string Data = "Data";
        public static readonly string DataLength = "DataLength";
        public static readonly string AcquisitionPoints = "AcquisitionPoints";
    }
}
