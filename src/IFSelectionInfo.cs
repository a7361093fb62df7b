/*
 * Carries an optional IF type and two optional channel-filter bandwidth values. Each constructor
 * argument defaults to null and is stored unchanged, and private setters fix the values after
 * construction.
 */
namespace Agilent.SA.MAC
{
    using Agilent.Physics;

    public class IFSelectionInfo
    {
        public IFSelectionInfo(IFTypes? ifType = null, 
                               double? channelFilterBandwidthRatio = null, 
                               double? inputsChannelFilterBandwidth = null)
        {
            this.IFType = ifType;
            this.ChannelFilterBandwidthRatio = channelFilterBandwidthRatio;
            this.InputsChannelFilterBandwidth = inputsChannelFilterBandwidth;
        }

        public IFTypes? IFType { get; private set; }

        public double? ChannelFilterBandwidthRatio { get; private set; }

        public double? InputsChannelFilterBandwidth { get; private set; }
    }
}
