/*
 * Makes the URL-generated IPTV provider the only active source: one preset template with login and
 * password markers, and InternetTV disabled. It subscribes to the channel-list import so that each
 * import is filtered, reordered and renumbered before it lands. The remaining overrides fix UI
 * defaults, the update URLs and the hidden parts. They also route the TV-sources screen straight
 * to this provider's own dialog once a provider for it exists.
 */
using System;
using System.Collections.Generic;
using ChList;
using Providers;
using Providers.Devices;
using CPC.PEWrapper;

namespace CPC.Customization
{
    class InfinityCustom : BaseCustom
    {
        public InfinityCustom()
        {
            GlobalUI.IsAdsVersion2 = false;
            // Replaces any earlier preset list, so this edition offers exactly one preset.
            Providers.GenUrlIptvProvider.g_DefaultValues = new List<Providers.GenUrlIptvProvider.DefaultValue>();
            Providers.GenUrlIptvProvider.g_DefaultValues.Add(new Providers.GenUrlIptvProvider.DefaultValue("Infinity", "http://iptv-a.example:25461/get.php?username=@login@&password=@password@&type=m3u_plus&output=ts", "http://iptv-a.example:25461/xmltv.php?username=@login@&password=@password@", 480));
            Providers.Devices.NetProviders.g_InternetTV.m_bEnabled = false;
            Providers.Devices.NetProviders.g_InternetTV.m_bDefaultEnabled = false;
            Providers.Devices.NetProviders.g_GenUrlIPTV.m_bDefaultEnabled = true;
            Providers.Devices.NetProviders.g_GenUrlIPTV.m_bEnabled = true;


            // Each constructed instance adds one more subscription, so the handler runs once per
            // instance on every import.
            ChList.ChannelList.OnAsyncImportChannelBeforeImport += ImportChannelBeforeImport;
        }



        /// <summary>
        /// Edits the import list in place. It removes unwanted channels and moves channels whose
        /// network name starts with "24/7" to the end. It sorts both groups by their source index,
        /// then writes new contiguous indexes. For example, with five channels where index 2 is a
        /// 24/7 channel, the result is 0,1,3,4 followed by 2, renumbered 0 to 4.
        /// </summary>
        void ImportChannelBeforeImport(ImportChannelsParams _params)
        {
            if (_params.Channels == null) return;

            string[] basedSourceCaptions = new string[] { "4K LIVE TV", "AFRICAN TEST", "ARABIC TEST", "ARGENTINA", "AUSTRALIA", "BRASIL", "CHILE", "COLOMBIA", "DOMINICAN", "ECUADOR & BOLIVIA", "FRANCE & BELGIUM TEST", "GERMAN/DUTCH", "GREECE", "HONDURAS", "INDIA & PAKISTAN Test", "ITALIA TEST", "NICARAGUA", "PERU", "PHILLIPINES", "PORTUGUESE", "SALVADOR & COSTA RICA", "SOUTH AFRICA SUPERSPORTS (TEST)", "VENEZUELA & PARAGUAY", "SPAIN", "PHILIPPINES", "PANAMA & URUGUAY" };
            // Lowercased provider names used as a set for case-insensitive lookup. The entries
            // must stay distinct after lowercasing, because Add throws on a repeated key.
            SortedDictionary<string, bool> basedDic = new SortedDictionary<string, bool>();

            foreach (string item in basedSourceCaptions)
            {
                basedDic.Add(item.ToLower(), true);
            }

            List<BaseTypes.Channel> _24_7_Channels = new List<BaseTypes.Channel>();

            for (int i = 0; i < _params.Channels.Count; i++)
            {
                BaseTypes.Channel ch = _params.Channels[i];

                bool tmp;
                // A channel is dropped if it has no provider name, if its caption begins with
                // "-=", or if its provider name is in the set. The i-- keeps the loop on the
                // element that slides into the freed slot.
                if (string.IsNullOrEmpty(ch.m_ProviderName) || (ch.m_Caption != null && ch.m_Caption.IndexOf("-=") == 0) || basedDic.TryGetValue(ch.m_ProviderName.ToLower(), out tmp))
                {
                    _params.Channels.RemoveAt(i--);
                    continue;
                }

                // A 24/7 channel is taken out of the main list but is still processed below, so it
                // also gets the ratio and the logo rule.
                if (ch.m_NetworkName.Length >= 4 && ch.m_NetworkName.Substring(0, 4) == "24/7")
                {
                    _24_7_Channels.Add(ch);
                    _params.Channels.RemoveAt(i--);
                }

                // Every remaining channel, including the 24/7 ones, gets a 16:9 aspect ratio.
                ch.m_Ratio = new BaseTypes.Ratio(16, 9);

                // For this provider, the caption's first word is lowercased and, if it matches one
                // of four fixed codes, chooses an automatic logo URL named after that word.
                if (ch.m_ProviderName == "Sports Pass")
                {
                    string s = ch.m_Caption.ToLower();
                    int pos = s.IndexOf(' ');
                    if (pos > 0) s = s.Substring(0, pos);
                    if (s == "nba" || s == "nfl" || s == "nlb" || s == "nhl")
                    {
                        ch.SetLogoUrl(BaseTypes.EChangesSourceType.Auto, string.Format("http://updates-a.example/logos/{0}.jpg", s));
                    }
                }
            }
            // Sorting by the original source index restores the incoming order within each group,
            // which the removals could not disturb.
            _params.Channels.Sort(Compare);
            _24_7_Channels.Sort(Compare);
            _params.Channels.AddRange(_24_7_Channels);

            // Renumbering after the append makes the stored indexes match the final positions,
            // starting at 0.
            for (int i = 0; i < _params.Channels.Count; i++)
            {
                _params.Channels[i].m_IndexInSourceList = (ushort)i;
            }
        }

        /// <summary>
        /// Subtracts the two ushort indexes as ints, so the difference cannot overflow and gives
        /// ascending order.
        /// </summary>
        public int Compare(BaseTypes.Channel n1, BaseTypes.Channel n2)
        {
            return n1.m_IndexInSourceList - n2.m_IndexInSourceList;
        }


        public override UIOptions.EColorScheme GetDefault_ColorScheme()
        {
            return UIOptions.EColorScheme.Black;
        }

        public override int GetDefault_FontSize()
        {
            return 85;
        }

        public override string GetDefault_Update_HistoryUrlOrNull()
        {
            return "http://updates-a.example/xtv.infinity.txt";
        }

        public override string GetDefault_Update_BaseNameOrNull()
        {
            return "http://updates-a.example/apk/garrodor.std.{0}.Infinity.apk";
        }

        public override CPC.Engines.EnginesSettings.EVodPlaybackWay GetDefault_PlaybackWay_VOD()
        {
            return CPC.Engines.EnginesSettings.EVodPlaybackWay.ExoPlayer;
        }


        public override bool IsHide(EHideFlags f)
        {
            switch (f)
            {
                case EHideFlags.OpenURL:	//User is not allowed to change the URL
                case EHideFlags.Site:
                case EHideFlags.ChListManual_PAM:

                case EHideFlags.SplashAds:
                case EHideFlags.NotAskParentControlPswForTvSources:
                case EHideFlags.AboutMe_SupportEmail:
                case EHideFlags.AboutMe_Rate:
                case EHideFlags.AboutMe_Credits:
                    return true;

                // TimelineTV is stated explicitly as shown, instead of taking whatever the base
                // decides.
                case EHideFlags.TimelineTV:
                    return false;

                // Grid_nowLine falls through to the next case and is hidden as well.
                case EHideFlags.Grid_nowLine:

                case EHideFlags.HideDisableOfNotifications:
                    return true;
            }
            return base.IsHide(f);
        }

        public override bool GetDefault_BoolValue(EBool v)
        {
            switch (v)
            {
                case EBool.ForceUpdateAllOnStart:
                case EBool.GuideIfFirstInContextMenu:
                case EBool.HighVisibleColorScheme:
                    return true;
            }
            return base.GetDefault_BoolValue(v);
        }

        public override string GetGuideMenuCaption()
        {
            return "TV Guide";
        }

        public override string GetUrlErrorHint()
        {
            return "Channel temporarily offline";
        }

        /// <summary>
        /// Adds only the URL-generated IPTV meta provider to the list the caller supplies.
        /// </summary>
        public override void AddCustomMetaProviders(List<NetProviders.MetaProvider> list)
        {
            list.Add(Providers.Devices.NetProviders.g_GenUrlIPTV);
        }

        public override CPC.UI.EpgGridSettings.EGuideMode GetDefault_EpgGridMode()
        {
            return CPC.UI.EpgGridSettings.EGuideMode.GridTV;
        }

        /// <summary>
        /// If a provider already exists for the URL-generated IPTV device, its basic dialog opens
        /// directly; otherwise the default TV-sources flow runs.
        /// </summary>
        public override void OnShowTvSources()
        {
            Providers.Provider p = ProvidersManager._m.FindProviderForDeviceID(Providers.Devices.NetProviders.g_GenUrlIPTV.m_BaseDeviceID.m_ID);
            if (p == null) base.OnShowTvSources();
            else p.GetProviderType().ShowBasicDialog(new DialogOwner(null), new MyAfterTVSourceResultAction(p));
        }
    }
}
