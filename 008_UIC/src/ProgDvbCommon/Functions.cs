using System;
using System.Collections.Generic;
using BaseTypes;
using ChList;

namespace ProgDvbCommon
{
    /// <summary>
    /// Helpers of the channel lists and options pages.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// The node of that channel in the current tree (else in any tree), the channel itself or
        /// one with its ID (what plays is a copy); null when none holds it.
        /// </summary>
        public static Node FindChannelNodeByChannel(Channel ch)
        {
            if (ch == null || ChannelList._m == null)
                return null;
            ChannelTree cur = ChannelList._m.GetCurrentTree();
            Node n = cur == null ? null : cur.FindChannel(ch) ?? cur.FindNodeByID(ch.m_ID);
            if (n != null)
                return n;
            foreach (ChannelTree t in ChannelList._m.GetTreesList())
            {
                n = t.FindChannel(ch) ?? t.FindNodeByID(ch.m_ID);
                if (n != null)
                    return n;
            }
            return null;
        }

        /// <summary>
        /// The guide shifts a provider can be given, -12 h to +12 h by half hours: their texts go
        /// into captions (same order) and the shifts are returned.
        /// </summary>
        public static List<TimeSpan> GenTimeSpanList(List<string> captions)
        {
            List<TimeSpan> res = new List<TimeSpan>();
            captions.Clear();
            for (int m = -12 * 60; m <= 12 * 60; m += 30)
            {
                TimeSpan t = TimeSpan.FromMinutes(m);
                res.Add(t);
                string s = (m < 0 ? "-" : (m > 0 ? "+" : "")) + Math.Abs(m / 60).ToString() + ":" + Math.Abs(m % 60).ToString("00");
                captions.Add(s);
            }
            return res;
        }

        /// <summary>
        /// The code pages an M3U list can be read in: their captions and numbers, with the index
        /// of current in currentIndex (Auto when it is not in the list).
        /// </summary>
        public static void GetCodePages(int current, ref int currentIndex, List<string> captions, List<int> codepages)
        {
            codepages.Clear();
            captions.Clear();
            codepages.Add(0);
            captions.Add(CPC.Loc.GetString("Auto"));
            int[] pages = { 65001, 1250, 1251, 1252, 1253, 1254, 1255, 1256, 1257, 866, 20866, 21866,
                28591, 28592, 28593, 28594, 28595, 28596, 28597, 28598, 28599, 28605 };
            foreach (int cp in pages)
            {
                string name;
                try
                {
                    name = Tools.Encodings.GetEncoding(cp).WebName;
                }
                catch (Exception)
                {
                    continue;
                }
                codepages.Add(cp);
                captions.Add(cp.ToString() + " " + name);
            }
            int i = codepages.IndexOf(current);
            // a page not offered shows as Auto
            currentIndex = i >= 0 ? i : 0;
        }

        /// <summary>
        /// Whether the list shows a second line for the channel (its description, or the guide
        /// event now); progressNeed is set when that line has a progress bar (a guide event).
        /// </summary>
        public static bool IsChannelDescriptionOrEpg(Channel ch, bool showGuideDescription, ref bool progressNeed)
        {
            if (ch == null)
                return false;
            if (GetEventNow(ch) != null)
            {
                progressNeed = true;
                return true;
            }
            return showGuideDescription && !string.IsNullOrEmpty(ch.m_Description);
        }

        /// <summary>
        /// The second line of a channel in the list: the guide event now (with its progress in
        /// percent) or the channel's description; "" when there is none.
        /// </summary>
        public static string GetChannelDescriptionOrEpg(Channel ch, out int progress, bool showGuideDescription, out bool progressNeed)
        {
            progress = -1;
            progressNeed = false;
            if (ch == null)
                return "";
            EpgEvent ev = GetEventNow(ch);
            if (ev != null)
            {
                progressNeed = true;
                double total = ev.Duration.TotalSeconds;
                double done = (DateTime.UtcNow - ev.UtcTime).TotalSeconds;
                progress = total <= 0 ? 0 : (int)Math.Max(0, Math.Min(100, done * 100 / total));
                EpgEventText t = ev.GetDefaultEpgText(EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage);
                string text = t == null ? "" : t.Caption;
                if (showGuideDescription && t != null && !string.IsNullOrEmpty(t.Description))
                    text = string.IsNullOrEmpty(text) ? t.Description : text + " - " + t.Description;
                return text;
            }
            return ch.m_Description ?? "";
        }

        /// <summary>
        /// The guide event of the channel running now, or null.
        /// </summary>
        static EpgEvent GetEventNow(Channel ch)
        {
            EPG.Data.EpgChannel ec = EPG.EpgInstance.MainStorage.GetEpgChannel(ch);
            if (ec == null)
                return null;
            DateTime now = DateTime.UtcNow;
            EpgEvent ev;
            lock (ec)
            {
                ev = ec.unsafeGetEventByOrder(EPG.Data.EEventOrder.Current, now);
            }
            return ev != null && ev.UtcEndTime > now ? ev : null;
        }

        /// <summary>
        /// The source devices for the TV sources page, sorted as the page lists them: the device
        /// modules of the engine by name, then every network family the edition offers (Enabled
        /// tells whether it is switched on) by group (NetProviders.GetSortNetProviderIndex) and
        /// name.
        /// </summary>
        public static List<Providers.DeviceInfoWrapper> UI_GetSortedListOfDevices(bool fromUI)
        {
            // Every network family the edition offers, switched on or not (Enabled), then the
            // devices of the engine.
            List<Providers.DeviceInfoWrapper> list = new List<Providers.DeviceInfoWrapper>();
            foreach (KeyValuePair<Providers.Devices.NetProviders.MetaProvider, bool> mp in Providers.Devices.EnabledNetDevicesList.GetNetProvidersWithState())
            {
                Providers.DeviceInfoWrapper w = new Providers.DeviceInfoWrapper(mp.Key, true);
                w.Enabled = mp.Value;
                list.Add(w);
            }
            foreach (Providers.DeviceInfoWrapper w in Providers.DeviceInfoWrapper.GetDeviceList(Providers.DeviceInfoWrapper.EGetParams.All, fromUI))
            {
                if (!w.IsNetProvider)
                    list.Add(w);
            }
            list.Sort((a, b) =>
            {
                if (a.IsNetProvider != b.IsNetProvider)
                    return a.IsNetProvider ? 1 : -1;
                if (a.IsNetProvider)
                {
                    int ga = Providers.Devices.NetProviders.GetSortNetProviderIndex(a.m_ID.m_ID, a.m_ID.m_TunerType) & Providers.Devices.NetProviders.SI_MASK;
                    int gb = Providers.Devices.NetProviders.GetSortNetProviderIndex(b.m_ID.m_ID, b.m_ID.m_TunerType) & Providers.Devices.NetProviders.SI_MASK;
                    if (ga != gb)
                        return ga.CompareTo(gb);
                }
                return string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
            });
            return list;
        }

        /// <summary>
        /// The caption of a node as the list title shows it: the channel caption, a folder's
        /// text, the tree's caption for the root.
        /// </summary>
        public static string UniversalGetNodeCaption(Node node)
        {
            if (node == null)
                return "";
            if (node.Channel != null && !string.IsNullOrEmpty(node.Channel.m_Caption))
                return node.Channel.m_Caption;
            return node.Text ?? "";
        }

        /// <summary>
        /// The channel the engine found by parsing the stream tables, with the identity (ID and
        /// user data) of the list channel it plays (of the playing channel when the list has none):
        /// the PIDs and streams come from engineCh.
        /// </summary>
        public static Channel UpdateOldChannelAfterPmtScan(Channel engineCh, ChannelID listID)
        {
            if (engineCh == null)
                return null;
            Channel listCh = ChannelList._m == null ? null : ChannelList._m.FindChannel(listID);
            if (listCh == null)
            {
                // a URL played by itself keeps what the program knows of it
                listCh = CPC.Engines.Main.GetCurrentChannel();
                if (listCh == null || listCh.m_ID.CompareIDes(listID) != 0)
                    return engineCh;
            }
            Channel res = listCh.CloneMe();
            res.m_VideoPID = engineCh.m_VideoPID;
            res.m_PCR_PID = engineCh.m_PCR_PID;
            res.m_PMT_PID = engineCh.m_PMT_PID;
            res.m_ECM_PID = engineCh.m_ECM_PID;
            res.m_VideoFormat = engineCh.m_VideoFormat;
            if (engineCh.m_LngStreams != null)
            {
                bool same = listCh.m_LngStreams != null && listCh.m_LngStreams.Length == engineCh.m_LngStreams.Length;
                for (int i = 0; same && i < engineCh.m_LngStreams.Length; i++)
                    same = listCh.m_LngStreams[i].IsSameID(engineCh.m_LngStreams[i]);
                res.m_LngStreams = (ChannelLngStream[])engineCh.m_LngStreams.Clone();
                // other streams: the chosen ones are the engine's first
                if (!same)
                {
                    res.m_rawCurrentAudio = 0;
                    res.m_rawCurrentSubtitle = 0;
                }
            }
            return res;
        }
    }
}
