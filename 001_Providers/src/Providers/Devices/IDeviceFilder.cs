using BaseTypes;

namespace Providers.Devices
{
    /// <summary>
    /// Lets the host (customization) hide devices and network providers from the source tree.
    /// </summary>
    public interface IDeviceFilder
    {
        bool IsHideThisDevice(DeviceID devID);
    }
}
