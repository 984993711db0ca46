/*
 * Fetches programme guide data for the provider's stored channels in batches of seven: MakeUrl
 * builds the request for one slice of the channel list and ParseXml turns an XML reply into
 * ImportEpgChannel entries in m_Result. The channel list is loaded from the base only when step 0
 * builds its URL and is kept in OldEpgChannels, so GetStepCount and every later step depend on
 * that first call having run. ParseXml walks the reply with a small level state, buffers programme
 * items per channel, and hands each finished channel to ApplyChannel, which merges the items into
 * m_Result. After parsing, durations are regenerated for every result channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using EPG.Data;
using Tools;

namespace Providers.ObtaNix.API
{
    class GuideCommand : OTTBase.GuideBaseCommand
    {
        /// <summary>
        /// Filled on step 0. Its order fixes which channels each step covers, and each channel's
        /// LastTime sets how far back a request starts.
        /// </summary>
        private List<EpgChannelItem> OldEpgChannels = new List<EpgChannelItem>();

        internal GuideCommand(Providers.OTTBase.OTTBaseProvider p) : base(ObtaNixApiManager._m, p)
        {
        }

        /// <summary>
        /// Number of channels sent in one request; GetStepCount and MakeUrl both slice
        /// OldEpgChannels by it.
        /// </summary>
        static int StepSize = 7;

        protected override int GetStepCount()
        {
            // Ceiling division: 15 channels with StepSize 7 gives (15 + 6) / 7 = 3 steps, the last
            // covering one channel. Returns 0 until MakeUrl has filled the list on step 0.
            return (OldEpgChannels.Count + StepSize - 1) / StepSize;
        }

        protected override string MakeUrl()
        {
            if (m_Step == 0)
            {
                // The list is filled only on the first step, so all later steps slice the same
                // list.
                EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, Providers.Devices.NetProviders.g_ObtaNix.m_BaseDeviceID.m_ID, OldEpgChannels);
            }
            // With no stored channels there is nothing to request, and null is returned instead of
            // a URL.
            if (OldEpgChannels.Count == 0) return null;

            DateTime minTime = DateTime.MaxValue;
            string channels = "";
            // The last step may be short: with 15 channels, step 2 takes Min(7, 15 - 14) = 1
            // channel.
            int channelsInStep = Math.Min(StepSize, OldEpgChannels.Count - m_Step * StepSize);
            // Builds a comma-separated ID list and finds the earliest LastTime among this step's
            // channels, so the request starts early enough for the channel that is furthest
            // behind.
            for (int i = 0; i < channelsInStep; i++)
            {
                int index = StepSize * m_Step + i;
                if (channels != "") channels += ",";
                channels += OldEpgChannels[index].ID;

                DateTime t;
                t = OldEpgChannels[index].LastTime;
                if (t < minTime) minTime = t;
            }
            // The start is clamped to no earlier than eight hours before now (UTC), so a channel
            // with a very old or unset LastTime does not pull in days of past programmes.
            var stopwatch = DateTime.UtcNow - TimeSpan.FromHours(8);
            if (minTime < stopwatch)
            {
                minTime = stopwatch;
            }
            // The request's start time is sent as a Unix timestamp in seconds.
            var start = ConvertToUnixTimestampS(minTime);
            var period = EpgDataStorage.BaseStorePeriod + TimeSpan.FromDays(30);
            // The period sent in the URL is this fixed number of days.
            int dayDuration = 30;

            var url = String.Format("{0}/epg?token={1}&channels={2}&time={3}&period={4}", ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session2.m_Token, channels, start, dayDuration);
            return url;
        }

        /// <summary>
        /// One programme gathered while reading an item element; any field the reply omits keeps
        /// its default.
        /// </summary>
        private class EpgItem
        {
            public EpgItem() { }
            internal DateTime StartTime;
            internal DateTime EndTime;
            internal bool IsArchive;
            internal string Caption = "";
            internal string Description = "";
        }

        enum ELevel { Root, Channel, Epg }
        /// <summary>
        /// level records whether the reader is inside an epg element: start, end, text and
        /// description count only there, while id and recorded are taken at any level. Returns
        /// false if reading throws; channels applied before the exception stay in m_Result.
        /// </summary>
        protected override bool ParseXml(string text)
        {
            try
            {
                ELevel level = ELevel.Root;
                EpgItem epgItem = null;
                List<EpgItem> items = new List<EpgItem>();
                string cid = null;
                using (StringReader sr = new StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (CfgString.ToLower(reader.Name))
                                {
                                    case "epg":
                                        level = ELevel.Epg;
                                        break;
                                    case "id":
                                        // The channel ID is held until the closing item element at
                                        // channel level applies it.
                                        cid = reader.ReadString();
                                        break;
                                    case "start":
                                        if (level == ELevel.Epg)
                                        {
                                            long ts;
                                            string vs = reader.ReadString().Trim();
                                            // A start time that is not a number is skipped, which
                                            // leaves StartTime at MinValue and keeps the item out
                                            // of the list.
                                            if (long.TryParse(vs, out ts))
                                            {
                                                // Whichever field arrives first creates the item, so
                                                // field order inside an item does not matter.
                                                if (epgItem == null) epgItem = new EpgItem();
                                                epgItem.StartTime = ConvertFromUnixTimestamp(ts);
                                            }
                                        }
                                        break;
                                    case "end":
                                        if (level == ELevel.Epg)
                                        {
                                            long ts;
                                            string vs = reader.ReadString().Trim();
                                            if (long.TryParse(vs, out ts))
                                            {
                                                if (epgItem == null) epgItem = new EpgItem();
                                                epgItem.EndTime = ConvertFromUnixTimestamp(ts);
                                            }

                                        }
                                        break;
                                    case "text":
                                        if (level == ELevel.Epg)
                                        {
                                            if (epgItem == null) epgItem = new EpgItem();
                                            epgItem.Caption = DecodeFromXml(reader.ReadString());
                                        }
                                        break;
                                    case "recorded":
                                        if (epgItem == null) epgItem = new EpgItem();
                                        // Only the exact text 1 marks a programme as archived.
                                        epgItem.IsArchive = reader.ReadString() == "1";
                                        break;
                                    case "description":
                                        if (level == ELevel.Epg)
                                        {
                                            if (epgItem == null) epgItem = new EpgItem();
                                            epgItem.Description = DecodeFromXml(reader.ReadString());
                                        }
                                        break;
                                    case "msg":
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case XmlNodeType.EndElement:
                                switch (CfgString.ToLower(reader.Name))
                                {
                                    case "epg":
                                        // Leaving epg drops back to channel level, so the next
                                        // closing item ends the channel rather than a programme.
                                        level = ELevel.Channel;
                                        break;
                                    case "item":
                                        if (level == ELevel.Epg)
                                        {
                                            // Only items with a parsed start time are kept; a new
                                            // item object is started after each one that is added.
                                            if (epgItem != null && epgItem.StartTime != DateTime.MinValue)
                                            {
                                                items.Add(epgItem);
                                                epgItem = null;
                                            }
                                        }
                                        else if (level == ELevel.Channel)
                                        {
                                            // A closing item at channel level ends a channel: its
                                            // programmes are applied, then the buffer and ID are
                                            // reset for the next channel.
                                            ApplyChannel(cid, items);
                                            items.Clear();
                                            cid = "";
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
                ApiManagerBase.m_Log.WriteLine("Crash in ChannelList Xml parser");
                return false;
            }


            // Runs once over the whole of m_Result after the full reply is parsed, not once per
            // channel.
            foreach (var item in m_Result)
            {
                item.GenerationOfDuration();
            }

            return true;
        }

        /// <summary>
        /// Looks up the app channel by the reply's text ID under this provider's device and appends
        /// the programmes to its entry in m_Result. The entry is created on first use, so a
        /// repeated ID adds to the same entry. Empty IDs and channels that are not in the channel
        /// list are ignored.
        /// </summary>
        private void ApplyChannel(string cid, List<EpgItem> list)
        {
            if (string.IsNullOrEmpty(cid)) return;
            BaseTypes.ChannelID cuid = new BaseTypes.ChannelID(new BaseTypes.OttID(BaseTypes.EOttIdType.Text, cid), ApiManagerBase.GetProviderType().GetDeviceID());
            BaseTypes.Channel channel = ChList.ChannelList._m.FindChannel(cuid);
            if (channel == null) return;

            ImportEpgChannel result = null;
            foreach (var item in m_Result)
            {
                if (item.ChannelID.CompareIDes(channel.m_ID) == 0)
                {
                    result = item;
                    break;
                }
            }
            if (result == null)
            {
                result = new ImportEpgChannel();
                result.CopyChannelParameters(channel);
                m_Result.Add(result);
            }

            DateTime now = DateTime.UtcNow;
            uint lid=BaseTypes.LanguageID.Default().UIntValue;

            foreach (EpgItem it in list)
            {
                var event1 = new BaseTypes.EpgEvent();
                event1.UtcTime = it.StartTime;
                // Duration is end minus start; for example, 20:00 to 21:30 gives 90 minutes.
                event1.Duration = it.EndTime - it.StartTime;
                event1.IsArchive = it.IsArchive;
                if (it.IsArchive)
                {
                    // ArchiveDuration grows to reach back to the oldest archived start seen. If it
                    // is 2 hours and an archived programme started 3 hours ago, it becomes 3
                    // hours.
                    if (now - result.ArchiveDuration > it.StartTime)
                    {
                        result.ArchiveDuration = now - it.StartTime;
                    }
                }
                // All caption and description text is stored under the default language ID.
                event1.Strings.Add(lid, new BaseTypes.EpgEventText(it.Caption, it.Description));

                result.EpgEvents.Add(event1);
            }
        }
    }
}
