using System.Collections.Generic;
using BaseTypes;
using Providers;
using Providers.Devices;

namespace CPC.Customization
{
    /// <summary>
    /// Edition that installs a settings file forcing the ObtaNix provider on and hides the other OTT
    /// providers.
    /// </summary>
    class ObtaNixCustom : BaseCustom
    {
        public ObtaNixCustom()
        {
            CPC.Helpers.MyFolders.InstallTvstFile("MeldaTraInternetTV", "API=ott:ObtaNix||ProviderName=Force enable ObtaNix provider");
        }

        public override bool IsHide(EHideFlags f)
        {
            switch (f)
            {
                case EHideFlags.TimelineTV:
                    return false;
                case EHideFlags.NewVersionNotificator:
                    return true;
            }

            return base.IsHide(f);
        }

        public override void AddCustomMetaProviders(List<NetProviders.MetaProvider> list)
        {
            list.Add(NetProviders.g_ObtaNix);
        }

        /// <summary>
        /// Left empty so that no devices are forced on.
        /// </summary>
        public override void GetForcedDevices(List<DeviceIDWT> forceEnabledList)
        {
        }

        public override bool IsHideThisDevice(DeviceID devID)
        {
            // Hides only OTT devices other than ObtaNix; non-OTT devices stay visible.
            return !NetProviders.g_ObtaNix.m_BaseDeviceID.m_ID.IsSameNetBase(devID) && NetProviders.IsOttProvider(devID);
        }
    }
}
