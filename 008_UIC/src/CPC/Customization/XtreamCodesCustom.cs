using System;
using Providers;
using Providers.Devices;
using CPC.PEWrapper;

namespace CPC.Customization
{
    class XtreamCodesCustom : BaseCustom
    {
        /// <summary>
        /// The provider settings are applied only when the current UTC month is January. In any
        /// other month construction leaves every default unchanged.
        /// </summary>
        public XtreamCodesCustom()
        {
            DateTime dt = DateTime.UtcNow;
            if (dt.Month == 1)
            {
                GlobalUI.IsAdsVersion2 = false;

                Providers.Devices.NetProviders.g_InternetTV.m_bEnabled = false;

                Providers.XtreamCodesProviderType.g_DefaultRootHost = "http://iptv-g.example:25461";

                Providers.Devices.NetProviders.g_XtreamCodes.m_bDefaultEnabled = true;
            }
        }

        /// <summary>
        /// Returns a fixed edition string that begins with a space.
        /// </summary>
        public override string GetAppEdition()
        {
            return " XXXXXX";
        }

        public override bool IsHide(EHideFlags f)
        {
            // Only the new-version notice is hidden; every other flag returns false without the
            // base class.
            switch (f)
            {
                case EHideFlags.NewVersionNotificator:
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Outside January this does nothing. In January it opens the Xtream Codes provider's
        /// dialog if a provider exists, and otherwise runs the default flow.
        /// </summary>
        public override void OnShowTvSources()
        {
            DateTime dt = DateTime.UtcNow;
            if (dt.Month == 1)
            {
                Provider p = ProvidersManager._m.FindProviderForDeviceID(NetProviders.g_XtreamCodes.m_BaseDeviceID.m_ID);
                if (p == null) base.OnShowTvSources(); else p.GetProviderType().ShowBasicDialog(new DialogOwner(null), new MyAfterTVSourceResultAction(p));
            }
        }



    }
}
