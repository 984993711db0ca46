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
        /// The node of that channel in the current tree (else in any tree); null when none holds
        /// it.
        /// </summary>
        public static Node FindChannelNodeByChannel(Channel ch)
        {
            if (ch == null || ChannelList._m == null)
                return null;
            ChannelTree cur = ChannelList._m.GetCurrentTree();
            Node n = cur == null ? null : cur.FindChannel(ch);
            if (n != null)
                return n;
            foreach (ChannelTree t in ChannelList._m.GetTreesList())
            {
                n = t.FindChannel(ch);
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
        /// of current in currentIndex (left as it is when it is not in the list).
        /// </summary>
        public static void GetCodePages(int current, ref int currentIndex, List<string> captions, List<int> codepages)
        {
            // FILL: caller UIElemetModels/ComboBox/Codepage.cs:24 (the M3U list properties). Fill
            // codepages/captions with "Auto" (0, the text's own marks / Tools.Encodings detection),
            // UTF-8 (65001) and the usual single-byte pages (1250..1257, 866, 28591..28605, 20866
            // KOI8-R, 21866 KOI8-U) with their Encoding names; set currentIndex to the index of
            // current.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Whether the list shows a second line for the channel (its description, or the guide
        /// event now); progressNeed is set when that line has a progress bar (a guide event).
        /// </summary>
        public static bool IsChannelDescriptionOrEpg(Channel ch, bool showGuideDescription, ref bool progressNeed)
        {
            // FILL: caller UIElemetModels/LongList/ChListLayoutCreaterParams.cs:90 (layout of the
            // channel list). True when the channel has a guide event now (EPG.EpgInstance.MainStorage
            // .FindGlobal(ch.m_ID) with a current event: progressNeed = true) or, with
            // showGuideDescription, a description text (ch's ChannelDescription).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The second line of a channel in the list: the guide event now (with its progress in
        /// percent) or the channel's description; "" when there is none.
        /// </summary>
        public static string GetChannelDescriptionOrEpg(Channel ch, out int progress, bool showGuideDescription, out bool progressNeed)
        {
            // FILL: caller UIElemetModels/LongList/ChListCommonNodeItem.cs:111. The current event of
            // the channel's guide (EPG.EpgInstance.MainStorage.FindGlobal(ch.m_ID), event at
            // CrossPlatformCpp.ChannelTime.UtcNow() shifted by ch.m_EpgShift): its title (and with
            // showGuideDescription its short text), progress = elapsed percent, progressNeed = true;
            // else the channel description, progress 0, progressNeed false.
            throw new System.NotImplementedException("FILL");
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
        /// user data) of the list channel it plays: the PIDs and streams come from engineCh.
        /// </summary>
        public static Channel UpdateOldChannelAfterPmtScan(Channel engineCh, ChannelID listID)
        {
            // FILL: caller ProgDvbEngineGraph.cs:438 (the engine reported new media properties).
            // Take the list channel of listID (ChList.ChannelList._m.FindChannel), clone it
            // (CloneMe) and copy from engineCh what the PMT gives: m_VideoPID, m_PCR_PID, m_PMT_PID,
            // m_ECM_PID, m_VideoFormat, m_LngStreams (keeping the chosen stream indexes when the
            // streams are the same), the teletext PID; without a list channel return engineCh.
            throw new System.NotImplementedException("FILL");
        }
    }
}
