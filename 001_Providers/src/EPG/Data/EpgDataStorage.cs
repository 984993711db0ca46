using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BaseTypes;
using ChList;
using ChList.Storage;
using NoPCL;

namespace EPG.Data
{
    /// <summary>
    /// The guide base: one EpgMagazineDevGroup per device, stored next to the channel base
    /// (ChList.ChannelList.CurrentPath) in two files per device: "epgXXXXXXXX.dat" (a 12-byte
    /// header "EPGD", version, device, then the event block of each channel) and
    /// "epgXXXXXXXX.idx" (transponder, SID and data offset of each block). A group is read on
    /// first use; the events of a channel are read when they are first asked for. Event times
    /// include the EPG shift of the channel.
    /// </summary>
    public class EpgDataStorage
    {
        /// <summary>
        /// How long past events are kept for channels without an archive.
        /// </summary>
        public static TimeSpan BaseStorePeriod = TimeSpan.FromDays(1);
        /// <summary>
        /// Upper limit for keeping past events of channels with an archive.
        /// </summary>
        public static TimeSpan BaseArchiveStorePeriod = TimeSpan.FromDays(14);
        /// <summary>
        /// Past events of channels with an archive are kept for their archive length (at most
        /// BaseArchiveStorePeriod); off keeps BaseStorePeriod for every channel.
        /// </summary>
        public static bool bStoreArchiveMode = true;

        const uint DatFileMagic = 0x44475045; // "EPGD"
        const int DatFileVersion = 2;
        const int IndexEntrySize = 14;

        protected List<EpgMagazineDevGroup> m_DevGroups = new List<EpgMagazineDevGroup>();

        /// <summary>
        /// Raised by StopLoadingOperation; a load or merge that started under an older value stops.
        /// </summary>
        private volatile int m_StopGeneration = 0;

        /// <summary>
        /// Language of texts that come without one (JTV, most provider guides).
        /// </summary>
        public LanguageID MainBaseDefaultLanguage = LanguageID.Default();

        public EpgMagazineDevGroup GetDevGroup(uint devID)
        {
            lock (m_DevGroups)
            {
                foreach (EpgMagazineDevGroup g in m_DevGroups)
                {
                    if (g.DevID == devID)
                        return g;
                }
            }
            return null;
        }

        /// <summary>
        /// DeviceID.All of every device that has guide data, in memory or in stored files.
        /// </summary>
        public List<uint> GetDeviceIDList()
        {
            List<uint> list = new List<uint>();
            lock (m_DevGroups)
            {
                foreach (EpgMagazineDevGroup g in m_DevGroups)
                {
                    if (g.Channels.Count > 0)
                        list.Add(g.DevID);
                }
            }
            PclFolder folder = GetFolder();
            if (folder != null)
            {
                try
                {
                    foreach (string s in folder.GetShortFileNames("epg*.idx"))
                    {
                        uint id;
                        if (s.Length == 15 && uint.TryParse(s.Substring(3, 8), System.Globalization.NumberStyles.HexNumber, null, out id) && list.IndexOf(id) < 0)
                            list.Add(id);
                    }
                }
                catch
                {
                }
            }
            return list;
        }

        static string GetDatFileName(uint devID)
        {
            return string.Format("epg{0:X8}.dat", devID);
        }

        static string GetIndexFileName(uint devID)
        {
            return string.Format("epg{0:X8}.idx", devID);
        }

        static PclFolder GetFolder()
        {
            ChannelList list = ChannelList._m;
            return list == null ? null : list.CurrentPath;
        }

        /// <summary>
        /// The group of the device, read from its files on first use. Null when the channel list
        /// has no channels of the device (the stored guide could not be attached to them) or the
        /// load was stopped; with create a group without stored data is made.
        /// </summary>
        EpgMagazineDevGroup GetOrLoadDevGroup(uint devID, bool create)
        {
            ChannelList chList = ChannelList._m;
            if (chList == null)
                return null;
            int generation = m_StopGeneration;
            lock (m_DevGroups)
            {
                EpgMagazineDevGroup g = GetDevGroup(devID);
                if (g != null)
                    return g;
                DevChannelsGroup chGroup = chList.GetDevGroup(devID);
                if (chGroup == null)
                    return null;
                PclFolder folder = chList.CurrentPath;
                g = new EpgMagazineDevGroup(devID, folder.OpenFileInfo(GetDatFileName(devID)), folder.OpenFileInfo(GetIndexFileName(devID)));
                if (!LoadIndex(g, chGroup, generation))
                    return null;
                if (g.Channels.Count == 0 && !create)
                    return null;
                m_DevGroups.Add(g);
                return g;
            }
        }

        /// <summary>
        /// Reads the index of the group's files: each channel gets its data offset, its events are
        /// read later. Missing or foreign files give an empty group; false when stopped.
        /// </summary>
        bool LoadIndex(EpgMagazineDevGroup g, DevChannelsGroup chGroup, int generation)
        {
            try
            {
                if (!g.DatFile.IsExists() || !g.IndexFile.IsExists())
                    return true;
                using (Stream stm = g.DatFile.OpenExistsStreamForRead())
                {
                    BinaryReader br = new BinaryReader(stm);
                    bool good = stm.Length >= 12 && br.ReadUInt32() == DatFileMagic && br.ReadInt32() == DatFileVersion;
                    g.DatFile.AfterCloseLastStream();
                    if (!good)
                        return true;
                }
                DateTime utcNow = DateTime.UtcNow;
                using (Stream stm = g.IndexFile.OpenExistsStreamForRead())
                {
                    BinaryReader br = new BinaryReader(stm);
                    while (stm.Position + IndexEntrySize <= stm.Length)
                    {
                        if (generation != m_StopGeneration)
                        {
                            g.IndexFile.AfterCloseLastStream();
                            return false;
                        }
                        EpgChannel ch = new EpgChannel(null, g);
                        if (ch.Load2(null, br, g._utcLoadFromTime, utcNow, g.DevID, chGroup))
                        {
                            lock (g.Channels)
                                g.Channels.Add(ch);
                        }
                    }
                }
                g.IndexFile.AfterCloseLastStream();
            }
            catch (Exception e)
            {
                Log("Guide index read error " + g.IndexFile + ": " + e.Message);
                lock (g.Channels)
                    g.Channels.Clear();
            }
            return true;
        }

        static void Log(string s)
        {
            Tools.Log log = ChannelList.g_Log;
            if (log != null)
                log.WriteLine(s);
        }

        /// <summary>
        /// True when the base holds guide records of the device.
        /// </summary>
        public bool IsDevicePressentInBase(DeviceID devID)
        {
            EpgMagazineDevGroup g = GetDevGroup(devID.All);
            if (g != null && g.Channels.Count > 0)
                return true;
            PclFolder folder = GetFolder();
            if (folder == null)
                return false;
            try
            {
                PclFile index = folder.OpenFileInfo(GetIndexFileName(devID.All));
                return folder.OpenFileInfo(GetDatFileName(devID.All)).IsExists() && index.IsExists() && index.GetFileSize() >= IndexEntrySize;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The stored guide of a channel, or null when it has none.
        /// </summary>
        public EpgChannel GetEpgChannel(Channel ch)
        {
            if (ch == null)
                return null;
            return FindGlobal(ch.m_ID);
        }

        /// <summary>
        /// The guide of the channel with this ID, or null when it has none.
        /// </summary>
        public EpgChannel FindGlobal(ChannelID id)
        {
            EpgMagazineDevGroup g = GetOrLoadDevGroup(id.m_DevID.All, false);
            return g == null ? null : g.FindChannel(id);
        }

        /// <summary>
        /// The guide of the channel that is playing now, or null.
        /// </summary>
        public EpgChannel CurrentEpgChannel
        {
            get
            {
                ProvidersEngine.IProviderEngineBackApi api = PEMain.st.BackApi;
                Channel ch = api == null ? null : api.GetCurrentChannel();
                return GetEpgChannel(ch);
            }
        }

        /// <summary>
        /// Number of channels with a guide, over every device of the channel list.
        /// </summary>
        public int GetTotalChannelsCount()
        {
            int n = 0;
            ChannelList chList = ChannelList._m;
            if (chList == null)
                return 0;
            foreach (DevChannelsGroup chGroup in chList.GetDevGroups())
            {
                EpgMagazineDevGroup g = GetOrLoadDevGroup(chGroup.DevID, false);
                if (g != null)
                    n += g.Channels.Count;
            }
            return n;
        }

        /// <summary>
        /// Languages of the guide texts of the channels, the most used first.
        /// </summary>
        public List<LanguageID> GetLanguageSortedList(List<Channel> channels)
        {
            Dictionary<uint, int> counts = new Dictionary<uint, int>();
            if (channels != null)
            {
                foreach (Channel ch in channels)
                {
                    EpgChannel ec = GetEpgChannel(ch);
                    if (ec == null)
                        continue;
                    lock (ec)
                    {
                        foreach (EpgEvent ev in ec.Events)
                        {
                            foreach (uint lang in ev.Strings.Keys)
                            {
                                if (lang == 0xFEFE)
                                    continue;
                                int c;
                                counts.TryGetValue(lang, out c);
                                counts[lang] = c + 1;
                            }
                        }
                    }
                }
            }
            List<uint> keys = new List<uint>(counts.Keys);
            keys.Sort((a, b) => counts[a] != counts[b] ? counts[b].CompareTo(counts[a]) : a.CompareTo(b));
            List<LanguageID> result = new List<LanguageID>();
            foreach (uint k in keys)
                result.Add(new LanguageID(k));
            return result;
        }

        /// <summary>
        /// How far back events of the channel are kept.
        /// </summary>
        static TimeSpan GetStorePeriod(Channel ch)
        {
            TimeSpan period = BaseStorePeriod;
            if (bStoreArchiveMode && ch != null)
            {
                TimeSpan archive = ch.ArchiveRecordTime;
                if (archive > BaseArchiveStorePeriod)
                    archive = BaseArchiveStorePeriod;
                if (archive > period)
                    period = archive;
            }
            return period;
        }

        /// <summary>
        /// The guide of ch, made (empty) when it has none. Null when the channel list does not
        /// hold the channel's device.
        /// </summary>
        EpgChannel GetOrCreateEpgChannel(Channel ch, out EpgMagazineDevGroup g)
        {
            g = GetOrLoadDevGroup(ch.m_ID.m_DevID.All, true);
            if (g == null)
                return null;
            lock (g.Channels)
            {
                EpgChannel ec = g.FindChannel(ch.m_ID);
                if (ec == null)
                {
                    ec = new EpgChannel(ch, g);
                    g.Channels.Add(ec);
                }
                return ec;
            }
        }

        /// <summary>
        /// Merges imported guide data into the guide of ch: the imported events replace the stored
        /// ones in the time range they cover, older and later events stay. Times not yet shifted
        /// (imp.EpgTimeIsShifted) are moved by the channel's EPG shift. Returns false when nothing
        /// was stored (no events, channel's device not in the channel list, or stopped).
        /// </summary>
        public bool AddImportChannel(Channel ch, ImportEpgChannel imp)
        {
            if (ch == null || imp == null || imp.EpgEvents.Count == 0)
                return false;
            int generation = m_StopGeneration;
            TimeSpan shift = imp.EpgTimeIsShifted ? TimeSpan.Zero : ch.m_EpgShift;
            List<EpgEvent> events = new List<EpgEvent>(imp.EpgEvents.Count);
            foreach (EpgEvent ev in imp.EpgEvents)
            {
                EpgEvent e = ev.Clone();
                e.UtcTime += shift;
                events.Add(e);
            }
            events.Sort((a, b) => a.UtcTime.CompareTo(b.UtcTime));
            DateTime from = events[0].UtcTime;
            DateTime to = from;
            foreach (EpgEvent e in events)
            {
                if (e.UtcEndTime > to)
                    to = e.UtcEndTime;
            }

            EpgMagazineDevGroup g;
            EpgChannel ec = GetOrCreateEpgChannel(ch, out g);
            if (ec == null || generation != m_StopGeneration)
                return false;
            DateTime keepFrom = DateTime.UtcNow - GetStorePeriod(ch);
            lock (ec)
            {
                EpgEventList list = ec.Events;
                list.RemoveAll(e => (e.UtcTime < to && e.UtcEndTime > from) || e.UtcEndTime < keepFrom);
                ec.AddAndSortList(events);
            }
            g.m_bChanged = true;
            return true;
        }

        /// <summary>
        /// One event of the engine's own guide (DVB EIT) for a channel of the channel list: an
        /// event with the same start is updated, other events it overlaps are replaced.
        /// </summary>
        public void AddNewEvent(ChannelID id, EpgEvent ev)
        {
            ChannelList chList = ChannelList._m;
            Channel ch = chList == null ? null : chList.FindChannel(id);
            if (ch == null || ev == null || ev.Duration <= TimeSpan.Zero)
                return;
            ev.UtcTime += ch.m_EpgShift;
            EpgMagazineDevGroup g;
            EpgChannel ec = GetOrCreateEpgChannel(ch, out g);
            if (ec == null)
                return;
            bool changed = true;
            lock (ec)
            {
                EpgEventList list = ec.Events;
                EpgEvent same = null;
                foreach (EpgEvent e in list)
                {
                    if (e.UtcTime == ev.UtcTime)
                    {
                        same = e;
                        break;
                    }
                }
                if (same != null && same.Duration == ev.Duration)
                {
                    changed = same.AddAndUpdate(ev);
                }
                else
                {
                    list.RemoveAll(e => e.UtcTime < ev.UtcEndTime && e.UtcEndTime > ev.UtcTime);
                    ec.AddAndSortList(new List<EpgEvent> { ev });
                }
            }
            if (changed)
                g.m_bChanged = true;
        }

        /// <summary>
        /// Text the engine reports for the playing channel (radio text): it becomes a meta-text
        /// event from now on, unless the guide has a real event running now. A new text ends the
        /// previous one.
        /// </summary>
        public void AfterChannelTextInfo(ChannelID id, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            ChannelList chList = ChannelList._m;
            Channel ch = chList == null ? null : chList.FindChannel(id);
            if (ch == null)
                return;
            EpgMagazineDevGroup g;
            EpgChannel ec = GetOrCreateEpgChannel(ch, out g);
            if (ec == null)
                return;
            DateTime now = DateTime.UtcNow;
            lock (ec)
            {
                EpgEventList list = ec.Events;
                int i = list.FindEventForTime(now);
                if (i >= 0)
                {
                    EpgEvent cur = list[i];
                    if (!cur.IsMetaText)
                        return;
                    if (cur.GetDefaultCaption(MainBaseDefaultLanguage) == text)
                        return;
                    cur.Duration = now - cur.UtcTime;
                }
                EpgEvent ev = new EpgEvent();
                ev.UtcTime = now;
                ev.Duration = EpgEvent.g_ArchiveListStep;
                ev.m_ContentFlags = 0xC0;
                ev.Strings.Add(MainBaseDefaultLanguage.UIntValue, new EpgEventText(text, ""));
                list.RemoveAll(e => e.UtcTime >= now && e.UtcTime < ev.UtcEndTime && e.IsMetaText);
                ec.AddAndSortList(new List<EpgEvent> { ev });
            }
        }

        /// <summary>
        /// Moves the stored events of a channel whose EPG shift changes to newShift; called before
        /// the channel's m_EpgShift is updated, so the old value is still on the channel.
        /// </summary>
        public void OnApplayTimeOffsetChanges(Channel ch, TimeSpan newShift)
        {
            if (ch == null)
                return;
            TimeSpan delta = newShift - ch.m_EpgShift;
            if (delta == TimeSpan.Zero)
                return;
            EpgMagazineDevGroup g = GetOrLoadDevGroup(ch.m_ID.m_DevID.All, false);
            EpgChannel ec = g == null ? null : g.FindChannel(ch.m_ID);
            if (ec == null)
                return;
            lock (ec)
            {
                foreach (EpgEvent ev in ec.Events)
                    ev.UtcTime += delta;
            }
            g.m_bChanged = true;
            // The group is written by the queue thread, once for all channels changed together.
            ExchangeHub.TaskManager._m.AddTasks(new List<ExchangeHub.Task> { new ExchangeHub.AsyncEpgBaseSaving() });
        }

        /// <summary>
        /// Writes the guide of one device to its files when it changed since it was read or
        /// written.
        /// </summary>
        public void SaveOneDevID(DeviceID devID)
        {
            if (PEMain.st.g_bSkipAnyDataSaving)
                return;
            EpgMagazineDevGroup g = GetDevGroup(devID.All);
            if (g == null || !g.m_bChanged)
                return;
            lock (g.Channels)
            {
                // A change made while writing marks the group again.
                g.m_bChanged = false;
                try
                {
                    MemoryStream dat = new MemoryStream();
                    MemoryStream index = new MemoryStream();
                    BinaryWriter bw = new BinaryWriter(dat);
                    BinaryWriter indexBw = new BinaryWriter(index);
                    bw.Write(DatFileMagic);
                    bw.Write(DatFileVersion);
                    bw.Write(g.DevID);
                    DateTime now = DateTime.UtcNow;
                    foreach (EpgChannel ec in g.Channels)
                    {
                        if (ec.OrigenalChannel == null)
                            continue;
                        EpgChannel clone;
                        lock (ec)
                        {
                            clone = ec.CloneForSave();
                        }
                        DateTime keepFrom = now - GetStorePeriod(ec.OrigenalChannel);
                        clone.Events.RemoveAll(e => e.UtcEndTime < keepFrom);
                        if (!clone.SaveChannel(bw, indexBw))
                            Log("Guide save error of channel " + ec.OrigenalChannel.m_ID.GetAsString());
                    }
                    bw.Flush();
                    indexBw.Flush();

                    // Every channel has its events in memory now, so the old data file can go.
                    g.CloseDatReader();
                    // Both files are written under temporary names first, so a broken write
                    // leaves the old pair as it was.
                    PclFolder folder = GetFolder();
                    PclFile datTmp = folder.OpenFileInfo(GetDatFileName(g.DevID) + ".tmp");
                    PclFile indexTmp = folder.OpenFileInfo(GetIndexFileName(g.DevID) + ".tmp");
                    WriteFile(datTmp, dat);
                    WriteFile(indexTmp, index);
                    datTmp.MoveTo(g.DatFile);
                    indexTmp.MoveTo(g.IndexFile);
                    Log(string.Format("Guide of {0:X8} saved: {1} channels, {2} bytes", g.DevID, g.Channels.Count, dat.Length));
                }
                catch (Exception e)
                {
                    g.m_bChanged = true;
                    Log("Guide save error " + e.ToString());
                }
            }
        }

        static void WriteFile(PclFile f, MemoryStream ms)
        {
            using (Stream stm = f.OpenOrCreateStreamForWrite())
            {
                ms.WriteTo(stm);
            }
            f.AfterCloseLastStream();
        }

        /// <summary>
        /// Cancels a running load or merge of guide data (shutdown, cancel of all tasks).
        /// </summary>
        public void StopLoadingOperation()
        {
            m_StopGeneration++;
        }
    }
}
