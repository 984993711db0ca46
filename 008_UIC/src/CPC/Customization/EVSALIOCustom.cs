/*
 * Turns off the InternetTV provider, turns on the IPTV provider, and sets that provider's default
 * caption, guide URL and playlist URL, all from the constructor. It hides a fixed set of UI parts
 * and reports every other flag as shown. It forces two start-up booleans on and uses a red default
 * colour scheme. Every other choice falls back to BaseCustom.
 */
using Providers;

namespace CPC.Customization
{
    class EVSALIOCustom : BaseCustom
    {
        public EVSALIOCustom()
        {
            // These assignments write shared static provider settings, so they take effect for
            // whatever reads them after this object is constructed.
            GlobalUI.IsAdsVersion2 = false;
            Providers.Devices.NetProviders.g_InternetTV.m_bEnabled = false;
            Providers.Devices.NetProviders.g_InternetTV.m_bDefaultEnabled = false;
            // Both the default and the current enabled flag are set, so IPTV is on whether or not
            // a stored setting already exists.
            Providers.Devices.NetProviders.g_Iptv.m_bDefaultEnabled = true;
            Providers.Devices.NetProviders.g_Iptv.m_bEnabled = true;

            IptvProviderType.g_DefaultCaption = "EVSALIO TV";
            IptvProviderType.g_DefaultGuideUrl = "http://television.iptv-d.example/index.xml";
            IptvProviderType.g_DefaultM3uUrl = "http://television.iptv-d.example/index.m3u";
        }

        public override bool IsHide(EHideFlags f)
        {
            // Flags not listed return false directly instead of asking the base class, so nothing
            // else is hidden in this edition.
            switch (f)
            {
                case EHideFlags.UrlsInReport:
                case EHideFlags.NewVersionNotificator:
                case EHideFlags.AboutMe_Rate:
                case EHideFlags.AboutMe_Credits:
                case EHideFlags.Site:
                case EHideFlags.ChListManual_PAM:
                case EHideFlags.SplashAds:
                case EHideFlags.TvSources:
                case EHideFlags.TvSourcesOnFirstStart:
                    return true;
            }
            return false;
        }

        public override bool GetDefault_BoolValue(EBool v)
        {
            switch (v)
            {
                case EBool.ForceUpdateAllOnStart:
                case EBool.StartApplicationAfterBoot:
                    return true;
            }
            // Only the two listed values change; every other boolean keeps the base default.
            return base.GetDefault_BoolValue(v);
        }

        public override UIOptions.EColorScheme GetDefault_ColorScheme()
        {
            return UIOptions.EColorScheme.Red;
        }
    }
}
