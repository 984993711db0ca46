/*
 * Scrapes a torrent TV page that the task has saved to a temp file, once the task finishes with
 * OK. For the root channel page it builds channels with caption, genre and page URL, then raises
 * ApplyChannelList through the sync controller. The handler attached in the constructor imports
 * the channels and adds an import report. For any other URL it only scans rows for player IDs.
 * Parsing exceptions are swallowed so that base.OnFinish is still called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChList;
using ExchangeHub;
using static NoPCL.API;
using ProvidersEngine;
using Tools;
using Channel = BaseTypes.Channel;

namespace Providers.TorrentTV
{
    class HtmlGrabber_Torrent_TV_ru : Task
    {

        /// <summary>
        /// The root page URL; OnFinish compares m_Url with it to choose the parser.
        /// </summary>
        private static string m_RootUrl => m_RootUrl_root + "channels.php";
        private static string m_RootUrl_root => TorrentTVProviderType.g_SiteUrl;

        public delegate void ApplyChannelListEventHandler(List<BaseTypes.Channel> list);
        public event ApplyChannelListEventHandler ApplyChannelList = null;

        private Task.EForceMode m_ForceMode;
        private Provider m_Provider;

        /// <summary>
        /// A null url selects the root channel page. The constructor subscribes
        /// ApplyChannelListProc, so the scraped list is imported as soon as the event is raised.
        /// </summary>
        public HtmlGrabber_Torrent_TV_ru(Task.EForceMode forced, Provider prov, string url) : base(url == null ? m_RootUrl : url)
        {
            m_Caption = "torrent-tv.ru";
            m_ForceMode = forced;
            m_Provider = prov;
            m_UniqClassID = "torrent-tv.ru";
            m_FileName = Owner.File_GetTempFile();
            TaskManager._m.m_Log.WriteLine("tmp file: " + m_FileName.GetLongFileName());
            ApplyChannelList += ApplyChannelListProc;
        }

        public override Task.ESortIndex GetSortIndex()
        {
            return Task.ESortIndex.ChannelList;
        }

        public override Task.EForceMode GetForceMode()
        {
            return m_ForceMode;
        }

        public override string GetUICaption()
        {
            return "Torrent TV";
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            if (result == EResult.OK)
            {
                try
                {
                    try
                    {
                        string[] text = m_FileName.ReadAllLines();
                        // This is an exact string comparison, so only the root page URL gets the
                        // channel-list parser.
                        if (m_Url == m_RootUrl)
                        {
                            TryRootParseHtml(text, newTasks);
                        }
                        else
                        {
                            TryParseChannelHtml(text);
                        }
                    }
                    catch
                    {

                    }
                }
                catch
                {

                }
            }
            base.OnFinish(result, newTasks);
        }

        private void TryParseChannelHtml(string[] text)
        {
            foreach (var row_1 in text)
            {
                // The match ignores case because the row is lowered first, but the 40 characters
                // after the marker are taken from the original row. A match at position 0 is
                // ignored.
                int p = CfgString.ToLower(row_1).IndexOf("loadplayer(\"");
                if (p > 0)
                {
                    p += "loadPlayer(\"".Length;
                    var url = row_1.Substring(p, 40);
                    string k;
                    if (MyUrl.IsAceConnendID(url, out k))
                    {
                        //k - вот она AceEnd ID
                    }
                }
            }
        }

        /// <summary>
        /// Imports the list without a dialog and records a report under the "Torrent TV" caption.
        /// </summary>
        private void ApplyChannelListProc(List<Channel> list)
        {
            ImportChannelsParams import_prm = new ImportChannelsParams(list, m_Provider, EUpdateChannelsMode.UpdateWithoutDialog);
            ChannelList._m.ImportChannels(import_prm, true);
            TaskReportManager._m.AddImportChannelsReportIfNeed(GetUICaption(), import_prm);
        }

        /// <summary>
        /// Makes a single pass and carries state between rows. genre holds the last category
        /// heading seen and applies to every channel after it. url404 holds an absolute channel
        /// page URL from an earlier row until the next channel link uses it. pos numbers the
        /// channels in page order.
        /// </summary>
        private void TryRootParseHtml(string[] text, List<Task> newTasks)
        {
            List<BaseTypes.Channel> list = new List<Channel>();
            BaseTypes.DeviceIDWT device = m_Provider.GetDeviceIDWT();
            int pos = 0;
            string genre = "";
            string url404 = "";
            foreach (string row_1 in text)
            {
                var p = row_1.IndexOf("\"/category.php?cat");
                if (p > 0)
                {
                    int ap = row_1.IndexOf('>', p);
                    int ap2 = row_1.IndexOf('<', p);
                    // The genre is the text between the first > and the first < after the category
                    // link.
                    genre = row_1.Substring(ap + 1, ap2 - ap - 1);
                }

                p = row_1.IndexOf(m_RootUrl_root + "torrent-online.php?translation=");
                if (p > 0)
                {
                    var ap = row_1.IndexOf('"', p);
                    if (ap > 0)
                    {
                        // The URL runs from the match up to two characters before the next double
                        // quote.
                        url404 = row_1.Substring(p, ap - p - 2);
                    }
                }

                p = row_1.IndexOf(" href=\"/torrent-online.php?translation=");
                if (p > 0)
                {

                    int ap = row_1.IndexOf('>', p);
                    int ap2 = row_1.IndexOf('<', p);
                    if (ap > 0 && ap2 > 0)
                    {
                        string caption = row_1.Substring(ap + 1, ap2 - ap - 1);
                        // If no absolute URL was seen earlier, this row's relative link is used
                        // and prefixed with the site root.
                        if (String.IsNullOrEmpty(url404))
                        {
                            ap = row_1.IndexOf("torrent-online", p);
                            if (ap < 0) continue;
                            ap2 = row_1.IndexOf('"', ap);
                            if (ap2 < 0) continue;
                            url404 = row_1.Substring(ap, ap2 - ap - 1);
                            url404 = m_RootUrl_root + url404;
                        }
                        Providers.InternetTV.COnlineTvChannel x = new Providers.InternetTV.COnlineTvChannel();
                        x.m_Url = url404;
                        x.m_Name = caption;
                        x.m_bIsTV = true;
                        x.m_Genre = genre;
                        x.m_ListID = "torrent-tv.ru";
                        // Every channel from this page gets the same fixed SID, and the running
                        // pos index is passed next to it.
                        x.m_ID.m_SID = 0xabcd;
                        BaseTypes.Channel newCh = new BaseTypes.Channel();
                        x.GetAsEngineChannel(newCh, device, pos++);
                        list.Add(newCh);
                        // Cleared so the next channel does not reuse this URL.
                        url404 = "";
                    }
                }

            }



            // The list is raised once after the scan, even when it is empty.
            TaskManager._m.m_SyncControl.SyncController_Invoke(ApplyChannelList, list);
            TaskManager._m.m_Log.WriteLine("Imported torrrent TV channels " + list.Count);

        }
    }
}
