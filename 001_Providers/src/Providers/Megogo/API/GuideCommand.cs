/*
 * Builds guide requests in steps, each step covering up to seven channels from the stored channel
 * list, and merges returned events into import channels. The stored list is loaded on step 0 and
 * shared by the later steps through OldEpgChannels. ApplyChannel matches a channel id to the
 * channel list, reuses or creates its import entry in m_Result, and adds the events with archive
 * bookkeeping.
 */
using BaseTypes;
using EPG.Data;
using Providers.OTTBase;
using System;
using System.Collections.Generic;

namespace Providers.Megogo.API
{
    class GuideCommand : Providers.OTTBase.GuideBaseCommand
    {
        private class EpgItem
        {
            internal DateTime StartTime = DateTime.MinValue;
            internal DateTime EndTime = DateTime.MinValue;
            internal string Caption = "";
            internal string Description = "";
            internal bool IsArchive = false;
        }

        internal GuideCommand(OTTBaseProvider p)
            : base(MegogoApiManager._m, p)
        { }

        List<EpgChannelItem> OldEpgChannels = new List<EpgChannelItem>();

        protected override int GetStepCount()
        {
            // This is ceiling division: 15 channels with a StepSize of 7 give (15 + 6) / 7 = 3
            // steps, covering 7, 7 and 1 channels.
            return (OldEpgChannels.Count + StepSize - 1) / (StepSize);
        }

        private static int StepSize = 7;

        protected override string MakeUrl()
        {
            // The stored channels are loaded only on the first step; later steps index into the
            // same list.
            if (m_Step == 0)
                EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, Providers.Devices.NetProviders.g_ObtaNix.m_BaseDeviceID.m_ID, OldEpgChannels);

            // No URL is built when there are no stored channels.
            if (OldEpgChannels.Count == 0)
                return null;

            DateTime minDT = DateTime.MaxValue;

            string ids = "";

            // count limits the last step to the channels that remain: with 15 channels, step 2
            // takes min(7, 15 − 14) = 1.
            int count = Math.Min(StepSize, OldEpgChannels.Count - m_Step * StepSize);
            for (int i = 0; i < count; i++)
            {
                int ii = StepSize * m_Step + i;
                if (ids != "")
                    ids += ",";
                ids += OldEpgChannels[ii].ID;
                // The request starts from the earliest last-known time among the batch, so no
                // channel in the batch misses events.
                DateTime dt = OldEpgChannels[ii].LastTime;
                if (dt < minDT)
                    minDT = dt;
            }

            // The start is never earlier than eight hours before now, so a channel last updated
            // two days ago is asked for from eight hours ago.
            DateTime fromMinDate = DateTime.UtcNow - TimeSpan.FromHours(8);
            if (minDT < fromMinDate)
            {
                minDT = fromMinDate;
            }

            string time = ConvertToUnixTimestampS(minDT);
            TimeSpan MaxPeriod = EpgDataStorage.BaseStorePeriod + TimeSpan.FromDays(30);
            int period = 30;

            // The request uses the session token, the comma-separated ids, the start time and a
            // period of 30.
            string url = string.Format("{0}/epg?token={1}&channels={2}&time={3}&period={4}"
                                       , ApiManagerBase.GetProviderType().ApiServerUrl
                                       , ApiManagerBase.m_Session2.m_Token
                                       , ids
                                       , time
                                       , period
                    );

            return url;
        }

        protected override bool ParseXml(string text)
        {
            try
            {
            }
            catch
            {
                ApiManagerBase.m_Log.WriteLine("Crash in ChannelList Xml parser");
                return false;
            }

            // Each collected channel is passed to GenerationOfDuration once the events are in.
            foreach (ImportEpgChannel ch in m_Result)
            {
                ch.GenerationOfDuration();
            }

            return true;
        }

        /// <summary>
        /// Events for an empty id, or for an id not found in the channel list, are dropped. An
        /// existing import entry for the same channel is reused, so repeated calls append to one
        /// entry.
        /// </summary>
        private void ApplyChannel(string cid, List<EpgItem> list)
        {
            if (string.IsNullOrEmpty(cid))
                return;

            ChannelID id = new ChannelID(new OttID(EOttIdType.Text, cid), ApiManagerBase.GetProviderType().GetDeviceID());
            BaseTypes.Channel baseCh = ChList.ChannelList._m.FindChannel(id);
            if (baseCh == null)
                return;

            ImportEpgChannel epgCh = null;
            foreach (ImportEpgChannel c in m_Result)
            {
                if (c.ChannelID.CompareIDes(baseCh.m_ID) == 0)
                {
                    epgCh = c;
                    break;
                }
            }

            if (epgCh == null)
            {
                epgCh = new ImportEpgChannel();
                epgCh.CopyChannelParameters(baseCh);
                m_Result.Add(epgCh);
            }
            DateTime now = DateTime.UtcNow;
            uint langId = LanguageID.Default().UIntValue;
            foreach (EpgItem epgItem in list)
            {
                EpgEvent item = new EpgEvent();
                item.UtcTime = epgItem.StartTime;
                item.Duration = epgItem.EndTime - epgItem.StartTime;
                item.IsArchive = epgItem.IsArchive;
                if (epgItem.IsArchive)
                {
                    // For an archived event, ArchiveDuration is widened to reach back to its
                    // start. With now at 12:00, a duration of 2 hours and an event at 08:00, 10:00
                    // is later than 08:00, so the duration becomes 4 hours.
                    if (now - epgCh.ArchiveDuration > epgItem.StartTime)
                    {
                        epgCh.ArchiveDuration = now - epgItem.StartTime;
                    }
                }

                // Caption and description are stored under the default language only.
                item.Strings.Add(langId, new EpgEventText(epgItem.Caption, epgItem.Description));
                epgCh.EpgEvents.Add(item);
            }
        }

        private enum ELevel { Root, Channel, Epg };
    }
}
