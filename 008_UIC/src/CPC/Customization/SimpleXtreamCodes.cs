/*
 * Disables InternetTV and makes the Xtream Codes provider the default, with its root host taken
 * from a fixed domain plus a port. Its TV-sources action opens that provider's own dialog whenever
 * a provider for its device exists.
 */
using Providers;
using Providers.Devices;

namespace CPC.Customization
{
    class SimpleXtreamCodes : BaseCustom
    {
        /// <summary>
        /// Base address combined with the port in the constructor to form the default root host.
        /// </summary>
        string BaseDomain = "http://srv.iptv-e.example";
        public SimpleXtreamCodes()
        {

            Providers.Devices.NetProviders.g_InternetTV.m_bEnabled = false;
            Providers.Devices.NetProviders.g_InternetTV.m_bDefaultEnabled = false;

            Providers.Devices.NetProviders.g_XtreamCodes.m_bDefaultEnabled = true;
            Providers.Devices.NetProviders.g_XtreamCodes.m_bEnabled = true;
            Providers.XtreamCodesProviderType.g_DefaultRootHost = BaseDomain + ":8880";
            Providers.XtreamCodesProviderType.g_DefaultCaption = "velronix";
        }



        public override void OnShowTvSources()
        {
            Provider p = ProvidersManager._m.FindProviderForDeviceID(NetProviders.g_XtreamCodes.m_BaseDeviceID.m_ID);
            // Falls back to the base TV-sources flow only when no provider is registered yet for
            // the Xtream Codes device.
            if (p == null) base.OnShowTvSources();
            else p.GetProviderType().ShowBasicDialog(new CPC.PEWrapper.DialogOwner(null), new MyAfterTVSourceResultAction(p));
        }

    }
}
