/*
 * Keeps only the URL-generated IPTV family visible and offers six fixed presets, each with its own
 * playlist and guide templates carrying login and password markers. Each preset becomes its own
 * meta provider, numbered from 1 in list order. M3U guide links are skipped and InternetTV is
 * disabled. A fixed set of UI parts is hidden and every other flag is shown.
 */
using System.Collections.Generic;
using BaseTypes;
using Providers;
using Providers.Devices;

namespace CPC.Customization
{
    class WelriLioCustom : BaseCustom
    {
        public WelriLioCustom()
        {
            GlobalUI.IsAdsVersion2 = false;
            Providers.Devices.NetProviders.g_InternetTV.m_bEnabled = false;
            Providers.Devices.NetProviders.g_InternetTV.m_bDefaultEnabled = false;

            // Replaces the whole preset list, so the order of the Add calls fixes each preset's
            // device number in AddCustomMetaProviders.
            Providers.GenUrlIptvProvider.g_DefaultValues = new List<Providers.GenUrlIptvProvider.DefaultValue>();
            Providers.GenUrlIptvProvider.g_DefaultValues.Add(new Providers.GenUrlIptvProvider.DefaultValue("WelriLio Platinum", "http://platinum.iptv-b.example/vget?username=@login@&password=@password@&type=m3u&format=ts", "http://platinum.iptv-b.example/p2.xml.gz", 480));
            Providers.GenUrlIptvProvider.g_DefaultValues.Add(new Providers.GenUrlIptvProvider.DefaultValue("WelriLio English", "http://english.iptv-b.example/get.php?username=@login@&password=@password@&type=m3u_plus&output=ts", "http://english.iptv-b.example/xmltv.php?username=@login@&password=@password@&type=m3u&output=ts", 480));
            Providers.GenUrlIptvProvider.g_DefaultValues.Add(new Providers.GenUrlIptvProvider.DefaultValue("WelriLio Latino", "http://latino.iptv-b.example/get.php?username=@login@&password=@password@&type=m3u_plus&output=ts", "http://latino.iptv-b.example/xmltv.php?username=@login@&password=@password@", 480));
            Providers.GenUrlIptvProvider.g_DefaultValues.Add(new Providers.GenUrlIptvProvider.DefaultValue("WelriLio Platinum  VOD", "http://iptv-c.example/vget?username=@login@&password=@password@&vod=true&format=ts", "http://iptv-c.example/p2.xml.gz", 480));
            Providers.GenUrlIptvProvider.g_DefaultValues.Add(new Providers.GenUrlIptvProvider.DefaultValue("WelriLio Plus", "http://plus.iptv-b.example/id/v/@login@/@password@.m3u", "http://plus.iptv-b.example/id/epg/@login@/@password@", 480));
            Providers.GenUrlIptvProvider.g_DefaultValues.Add(new Providers.GenUrlIptvProvider.DefaultValue("WelriLio Plus Full","http://plusfull.iptv-b.example/get.php?username=@login@&password=@password@&type=m3u_plus&output=ts", "http://plus.iptv-b.example/id/epg/@login@/@password@", 480));
            Providers.Devices.NetProviders.g_GenUrlIPTV.m_bDefaultEnabled = true;
            Providers.Devices.NetProviders.g_GenUrlIPTV.m_bEnabled = true;

            // Turns on skipping of guide links from M3U playlists for custom-list providers.
            Providers.CustomListProvider.g_Custom_SkipGuideLinksFromM3u = true;
        }

        public override bool IsHide(EHideFlags f)
        {

            // Flags not listed return false directly rather than deferring to the base class.
            switch (f)
            {
                case EHideFlags.UrlsInReport:
                case EHideFlags.NewVersionNotificator:

                case EHideFlags.AboutMe_Rate:
                case EHideFlags.AboutMe_SupportEmail:
                case EHideFlags.AboutMe_Credits:
                case EHideFlags.Site:
                case EHideFlags.ChListManual_PAM:
                case EHideFlags.SplashAds:
                case EHideFlags.TooltipsMessageBoxs:
                case EHideFlags.TvSources_Import:
                case EHideFlags.ChannelFormatInOSDChannelInfo:
                case EHideFlags.OpenURL:

                    return true;
            }

            return false;
        }

        public override bool GetDefault_BoolValue(EBool v)
        {
            switch (v)
            {
                // Only this boolean is changed; the rest keep the base defaults.
                case EBool.PossibleDisableIptvUrlGenProvider:
                    return true;
            }
            return base.GetDefault_BoolValue(v);
        }

        public override void AddCustomMetaProviders(List<NetProviders.MetaProvider> list)
        {
            // Entry i gets device number i+1, so the first preset gets 1; in the URL-generated IPTV
            // family this pairs each entry with its preset.
            for (int i = 0; i < GenUrlIptvProvider.g_DefaultValues.Count; i++)
            {
                // The cast to ushort limits device numbers to 65535, far above the six presets
                // here.
                NetProviders.MetaProvider p = new NetProviders.MetaProvider(GenUrlIptvProvider.g_DefaultValues[i].Caption, new DeviceIDWT((ushort)(i + 1), NetProviders.SUB_GEN_URL_IPTV, ETunerTypes.IPTV), "", false);
                list.Add(p);
            }
        }


        /// <summary>
        /// Hides every device outside the URL-generated IPTV network base, so the per-preset
        /// devices above stay visible.
        /// </summary>
        public override bool IsHideThisDevice(DeviceID devID)
        {
            return !NetProviders.g_GenUrlIPTV.m_BaseDeviceID.m_ID.IsSameNetBase(devID);
        }

        public override void OnShowTvSources()
        {
            base.OnShowTvSources();
        }
    }
}
