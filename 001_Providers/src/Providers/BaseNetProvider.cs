using BaseTypes;

namespace Providers
{
    /// <summary>
    /// A provider that delivers its channels over the network (lists, OTT services); no tuner is
    /// involved.
    /// </summary>
    public class BaseNetProvider : Provider
    {
        public BaseNetProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.SubChannels | AvailableFunctions.TsDemux | AvailableFunctions.Guide;
        }

        public BaseNetProviderType GetBaseNetProviderType()
        {
            return GetProviderType() as BaseNetProviderType;
        }

        /// <summary>
        /// Whether the options dialog has a caption field for the user (then recordings get the
        /// user caption in their names).
        /// </summary>
        public virtual bool IsUserCaption()
        {
            return false;
        }
    }
}
