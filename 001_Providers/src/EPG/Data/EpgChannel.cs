/*
 * Keeps one channel's EPG events and reads and writes them in a binary record format. The event
 * list is filled directly by the import constructor, CloneForSave, LoadOld and Load2 without an
 * index. When Load2 reads from an index, it only records an offset, and the first read of Events
 * loads the record from the owner's shared data reader. Time lookups treat the list as ordered by
 * start time. When the list is empty, GetEventsOrArchiveTimeline builds and caches an evenly
 * stepped archive timeline from the provider's bounds. SaveChannel writes the record and index
 * layout that Load2 and LoadIfNeed read back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using BaseTypes;
using ChList;
using ChList.Storage;

namespace EPG.Data
{
    public class EpgChannel : IDisposable
    {
        /// <summary>
        /// Supplies the shared data reader and the load-from time for lazy loading, and is the lock
        /// object while that reader is used; when null, lazy loading yields an empty list.
        /// </summary>
        private EpgMagazineDevGroup _Owner;

        /// <summary>
        /// Replaced by the channel lookup in LoadOld and Load2, which fail when no channel matches
        /// the stored key.
        /// </summary>
        public Channel OrigenalChannel;

        public EpgEventList Events
        {
            get
            { 
                // Locking makes concurrent first readers create and load the list once; later
                // reads find it non-null and return it.
                lock (this)
                {
                    if (_EpgEvents == null)
                    {
                        LoadIfNeed(false);
                    }
                    return _EpgEvents;
                }
            }
        }
        public void Dispose()
        {
            if (_EpgEvents != null)
                _EpgEvents.Dispose();
        }

        /// <summary>
        /// Null means "not loaded yet", and LoadIfNeed keys off this; once set, even to an empty
        /// list, no further load happens.
        /// </summary>
        EpgEventList _EpgEvents = null;
        /// <summary>
        /// Start of this channel's record in the owner's data stream, taken from the index by
        /// Load2; zero makes LoadIfNeed leave the list empty.
        /// </summary>
        UInt32 _DatFileOffset = 0;

        /// <summary>
        /// Fake archive timeline returned on later calls while the real event list stays empty, so
        /// it is not rebuilt each time.
        /// </summary>
        EpgEventList _LastArchiveList = null;


        public EpgChannel(Channel ch, EpgMagazineDevGroup owner)
        {
            OrigenalChannel = ch;
            _Owner = owner;
        }
        
        /// <summary>
        /// Copies the imported events into a fresh list, so the channel counts as loaded and never
        /// goes to the data stream.
        /// </summary>
        internal EpgChannel(Channel ch, ImportEpgChannel impChannel, EpgMagazineDevGroup owner)
        {
            _Owner = owner;
            OrigenalChannel = ch;
            _EpgEvents = new EpgEventList();
            _EpgEvents.AddRange(impChannel.EpgEvents);
        }
        
        /// <summary>
        /// Relies on the last event being the latest; an empty list gives DateTime.MinValue.
        /// </summary>
        public DateTime GetLastTime()
        {
            var events = Events;

            return events.Count > 0 ?
                events[events.Count - 1].UtcEndTime : DateTime.MinValue;
        }
        
        /// <summary>
        /// Returns the index of the event before the first one starting strictly after time. With
        /// starts 10:00, 11:00 and 12:00 and time 11:30, index 2 is the first later start, so 1 is
        /// returned. A time before all events gives 0, no later start gives the last index, and an
        /// empty list gives -1.
        /// </summary>
        public int unsafeFindFirstGoodEvent(DateTime time)
        {
            var events = Events;

            int first = -1;
            if (events.Count > 0)
            {
                first = events.Count - 1;
            }

            for (int i = 0; i < events.Count; ++i)
            {
                if (events[i].UtcTime > time)
                {
                    first = i == 0 ? 0 : i - 1;
                    break;

                }
            }
            return first;
        }
        /// <summary>
        /// Uses the local PC clock, unlike the channel-time variant below.
        /// </summary>
        internal EpgEvent unsafeGetCurrentEventByPCTime()
        {
            var events = Events;
            int i = events.FindEventForTime(DateTime.UtcNow);
            if (i < 0)
                return null;
            return events[i];
        }

        internal EpgEvent unsafeGetCurrentEventByChannelTime(DateTime utcTime)
        {
            var events = Events;
            int i = events.FindEventForTime(utcTime);
            if (i < 0)
                return null;
            return events[i];
        }
        /// <summary>
        /// Finds the current event, then steps 1 or 2 ahead for Next or NextAfterNext. Past the end
        /// gives null. For a non-current order, null is also returned when the chosen event starts
        /// two or more hours after the preceding list entry ends. For example, an end at 20:00 and
        /// a start at 22:00 gives null. For NextAfterNext, that preceding entry is the Next event,
        /// not the current one.
        /// </summary>
        public EpgEvent unsafeGetEventByOrder(EEventOrder order, DateTime utcTime)
        {
            var events = Events;
            int i = events.FindEventForTime(utcTime);
            if (i < 0)
                return null;
            switch (order)
            {
                case EEventOrder.Next: i++; break;
                case EEventOrder.NextAfterNext: i += 2; break;
            }
            if (!(i < events.Count))
                return null;
            if (order != EEventOrder.Current)
            {
                if (events[i].UtcTime - events[i - 1].UtcEndTime >= TimeSpan.FromHours(2))
                {
                    return null;
                }
            }
            return events[i];
        }

        /// <summary>
        /// Order of preference: real events, then the cached archive timeline, then a newly built
        /// one. Without a provider or bounds, the empty real list is returned uncached.
        /// </summary>
        public EpgEventList GetEventsOrArchiveTimeline()
        {

            var events = Events;
            if (events != null && events.Count > 0)
                return events;
            if (_LastArchiveList != null)
                return _LastArchiveList ;

            var provider = Providers.ProvidersManager._m.FindProviderForDeviceID(OrigenalChannel.m_ID.m_DevID);
            if (provider != null)
            {
                DateTime minTime = DateTime.MinValue;
                DateTime maxTime = DateTime.MinValue;

                if (provider.GetArchiveBounds(OrigenalChannel, this, ref minTime, ref maxTime))
                {
                    // Clamping to now keeps the fake timeline from reaching into the future.
                    if (maxTime > DateTime.UtcNow)
                        maxTime = DateTime.UtcNow;
                    events = new EpgEventList();
                    // Slots start at minTime and step forward while before maxTime. If the step
                    // were 30 minutes, bounds of 10:00 to 11:00 would give slots at 10:00 and
                    // 10:30.
                    for(DateTime t = minTime ; t < maxTime ; t += BaseTypes.EpgEvent.g_ArchiveListStep)
                    {
                        var ev = EpgEvent.GenerationForFakeArchive(t);
                        events.Add(ev);
                    }

                    _LastArchiveList = events ; 
                }
            }

            return events ;
        }



        /// <summary>
        /// True only when the provider reports archive bounds with max strictly after min; no
        /// EpgChannel is passed to the provider here.
        /// </summary>
        public static bool IsGoodForArchiveTimeLine(Channel ch)
        {
            var provider = Providers.ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID);
            if (provider != null)
            {
                DateTime minTime = DateTime.MinValue;
                DateTime maxTime = DateTime.MinValue;

                if (provider.GetArchiveBounds(ch, null, ref minTime, ref maxTime))
                {
                    return maxTime > minTime;
                }
            }
            return false;
        }

        /// <summary>
        /// The copy takes channel parameters from baseChannel. Its cloned events are shifted by
        /// that copy's TimeOffsetCache, and the copy is flagged with EpgTimeIsShifted.
        /// </summary>
        public ImportEpgChannel Clone(Channel baseChannel)
        {
            ImportEpgChannel impCh = new ImportEpgChannel();
            impCh.CopyChannelParameters(baseChannel);
            impCh.EpgTimeIsShifted = true;
            var events = Events;

            foreach (EpgEvent ev in events)
            {
                EpgEvent newEv = ev.Clone();
                newEv.UtcTime += impCh.TimeOffsetCache;
                impCh.EpgEvents.Add(newEv);
            }
            return impCh;
        }
        /// <summary>
        /// The clone gets its own list holding the same event objects, so saving can walk it while
        /// this channel's list changes.
        /// </summary>
        internal EpgChannel CloneForSave()
        {
            EpgChannel clone = new EpgChannel(OrigenalChannel, _Owner);
            clone._EpgEvents = new EpgEventList();
            clone._EpgEvents.AddRange(Events);
            return clone;
        }

        /// <summary>
        /// Reads the older format in this order: an Int16 whose doubled value is skipped as bytes,
        /// an Int32 count that is ignored, device ID, transponder and SID, three skipped Int32s,
        /// then the event count and events. Returns false when the channel is unknown, an event
        /// fails to load, or anything throws.
        /// </summary>
        public bool LoadOld(BinaryReader br, DateTime utcfromTime, DateTime utcNow)
        {
            bool property_is_not_allowed_for_write_as_text = true;
            try
            {
                _EpgEvents  = new EpgEventList();
                Int32 eventListLen = br.ReadInt16();
                eventListLen *= 2;
                br.ReadBytes(eventListLen);

                Int32 eventCount = br.ReadInt32();

                ChannelID chID = default(ChannelID);
                
                chID.m_DevID.All = br.ReadUInt32();
                chID.m_TransponderID = br.ReadUInt64();
                chID.m_SID = br.ReadUInt16();
                OrigenalChannel = ChannelList._m.FindChannel(chID);

                if (OrigenalChannel == null)
                {
                    return false;
                }

                br.ReadInt32(); 
                br.ReadInt32();
                br.ReadInt32();
                Int32 len = br.ReadInt32();
                for (Int32 i = 0; i < len; i++)
                {
                    EpgEvent ev = new EpgEvent();
                    if (!ev.Load(br))
                    {
                        property_is_not_allowed_for_write_as_text = false;
                        break;
                    }
                    // Keeps events still running at the cutoff; an event starting at 09:00 lasting
                    // an hour is kept for a cutoff of 09:30.
                    if (ev.UtcTime + ev.Duration > utcfromTime)
                    {
                        _EpgEvents.Add(ev);
                    }
                }
            }
            catch(Exception)
            {
                property_is_not_allowed_for_write_as_text = false;
            }
            return property_is_not_allowed_for_write_as_text;
        }
        
        /// <summary>
        /// Writes an optional index entry (transponder, SID, UInt32 record position), then the
        /// record (transponder, SID, event count, events). The device ID is not stored; Load2 takes
        /// it as a parameter. A null event list ends in the catch and returns false.
        /// </summary>
        internal bool SaveChannel(BinaryWriter bw, BinaryWriter indexBw)
        {
            bool res = true;
            try
            {
                ChannelID chID = OrigenalChannel.m_ID;

                if(indexBw != null)
                {
                    indexBw.Write(chID.m_TransponderID);
                    indexBw.Write(chID.m_SID);
                    // Taken before the record is written, so the index points at the record's
                    // first byte, which is what LoadIfNeed seeks to.
                    indexBw.Write((UInt32)bw.BaseStream.Position);
                }

                bw.Write(chID.m_TransponderID);
                bw.Write(chID.m_SID);


                bw.Write((Int32)_EpgEvents.Count);

                for (int i = 0; i < _EpgEvents.Count; ++i)
                {
                    if (!_EpgEvents[i].Save2(bw))
                    {
                        res = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                res = false;
            }

            return res;
        }


        /// <summary>
        /// The empty list is assigned before any early return, so repeated calls never retry the
        /// read even when no data is available.
        /// </summary>
        internal void LoadIfNeed(bool fromForceAll)
        {
            if (_EpgEvents != null)
                return ;
            _EpgEvents = new EpgEventList();
            if (_Owner == null || _DatFileOffset == 0)
                return ;
                       
            var br = _Owner.GetDatBinaryReader();
            // The data reader is shared by every channel of the owner, so seeking and reading must
            // not interleave between channels.
            lock (_Owner)
            {
                // Adding 10 skips the 8-byte transponder ID and the 2-byte SID that SaveChannel
                // writes ahead of the event count.
                br.BaseStream.Seek(_DatFileOffset + 10, SeekOrigin.Begin);

                var archiveRecordStorePeriod = OrigenalChannel.ArchiveRecordTime;
                if (archiveRecordStorePeriod > EpgDataStorage.BaseArchiveStorePeriod)
                {
                    archiveRecordStorePeriod = EpgDataStorage.BaseArchiveStorePeriod;
                }
                var utcNow = DateTime.UtcNow;

                var utcFromTime = _Owner._utcLoadFromTime;
                // The cutoff becomes the earlier of the owner's load-from time and now minus the
                // capped archive period. For example, a load-from time one hour ago with a
                // three-day period moves the cutoff back three days, so archived events survive.
                if (utcFromTime > utcNow - archiveRecordStorePeriod)
                {
                    utcFromTime = utcNow - archiveRecordStorePeriod;
                }

                int eventCount = br.ReadInt32();
                for (Int32 i = 0; i < eventCount; ++i)
                {
                    EpgEvent ev = new EpgEvent();
                    try
                    {
                        // Stops at the first event that fails to load or throws, keeping the
                        // events read before it.
                        if (!ev.Load2(br))
                        {
                            break;
                        }
                    }
                    catch(Exception ex)
                    {
                        ChannelList.g_Log.Write("Load2 1 ext " + ex.ToString());
                        break;
                    }
                    if (ev.UtcTime + ev.Duration > utcFromTime)
                    {
                        _EpgEvents.Add(ev);
                    }
                }
            }
        }


        /// <summary>
        /// Parses one event by hand from a 15-byte header. The header holds an 8-byte little-endian
        /// DateTime binary value, a 4-byte duration in milliseconds, 2 flag bytes and a 1-byte text
        /// count. Each text has a 10-byte entry (language, byte length, description length, main
        /// length) followed by UTF-16 text.
        /// </summary>
        private EpgEvent debug_Load2(BinaryReader br)
        {
            EpgEvent ev = new EpgEvent();
            var b = new byte[15];
            br.Read(b, 0, 15);

            ulong timeL = (ulong)(b[7]) << 56 |(ulong)(b[6]) << 48 |(ulong)(b[5]) << 40 |(ulong)(b[4]) << 32 |(ulong)(b[3]) << 24 |(ulong)(b[2]) << 16 |(ulong)(b[1]) << 8 |(b[0]);
             ev.UtcTime = DateTime.FromBinary((long)timeL);

            uint durIntL = (uint)(b[11]) << 24 | (uint)(b[10]) << 16 | (uint)(b[9]) << 8 | (b[8]);

            ev.Duration = TimeSpan.FromMilliseconds((double)durIntL);
            ev.m_ContentFlags = (UInt16)((b[13]) << 8 | (b[12]));

            int eventCount = b[14];

            for (int i = 0; i < eventCount; ++i)
            {
                br.Read(b, 0, 10);
                UInt32 language = (UInt32)(b[3]) << 24 | (UInt32)(b[2]) << 16 | (UInt32)(b[1]) << 8 | (b[0]);
                int descrPos = ((UInt16)(b[5]) << 8) | (b[4]);
                Int16 descrLen = (Int16)(((Int16)(b[7]) << 8) | (b[6]));
                Int16 mainLen = (Int16)(((Int16)(b[9]) << 8) | (b[8]));
 
                byte[] ttt = br.ReadBytes(descrPos);
                string textMain = Encoding.Unicode.GetString(ttt);

                // Bit 14 of the content flags is set when the decoded text is longer than the
                // stated main and description lengths together.
                if (textMain.Length > mainLen + descrLen)
                {
                    UInt16 flag = 1 << 14;
                    ev.m_ContentFlags = (UInt16)(ev.m_ContentFlags | flag);
                }
                ev.Strings.Add(language, new EpgEventText(textMain, descrLen, mainLen));

            }
            return ev;
        }

        /// <summary>
        /// With an index reader, only the channel key and record offset are read, and _EpgEvents
        /// stays null so the first Events access loads lazily. Without one, the whole record is
        /// read from the data stream at its current position. Returns false for an unknown channel,
        /// a failed event or an exception.
        /// </summary>
        internal bool Load2(BinaryReader br, BinaryReader br_index, DateTime utcfromTime, DateTime utcNow, uint devID, DevChannelsGroup chlist)
        {
            bool property_is_not_allowed_for_write_as_text = true;
            try
            {
                if (br_index != null)
                {
                    ChannelID chID = default(ChannelID);
                    chID.m_DevID.All = devID;
                    chID.m_TransponderID = br_index.ReadUInt64();
                    chID.m_SID = br_index.ReadUInt16();

                    OrigenalChannel = chlist.FindChannel(chID);
                    // Read before the check, so the next entry starts at the right place.
                    _DatFileOffset = br_index.ReadUInt32();

                    if (OrigenalChannel == null)
                    {
                        return false;
                    }

                }
                else
                {
                    _EpgEvents = new EpgEventList();
                    ChannelID chID = default(ChannelID);
                    chID.m_DevID.All = devID;
                    chID.m_TransponderID = br.ReadUInt64();
                    chID.m_SID = br.ReadUInt16();


                    OrigenalChannel = chlist.FindChannel(chID);

                    if (OrigenalChannel == null)
                    {
                        return false;
                    }

                    // Same cutoff rule as LoadIfNeed: the archive period is capped at
                    // BaseArchiveStorePeriod, and the cutoff is moved back to now minus that
                    // period if it is later.
                    var archiveRecordStorePeriod = OrigenalChannel.ArchiveRecordTime;
                    if (archiveRecordStorePeriod > EpgDataStorage.BaseArchiveStorePeriod)
                    {
                        archiveRecordStorePeriod = EpgDataStorage.BaseArchiveStorePeriod;
                    }

                    if (utcfromTime > utcNow - archiveRecordStorePeriod)
                    {
                        utcfromTime = utcNow - archiveRecordStorePeriod;
                    }



                    Int32 eventCount = br.ReadInt32();
                    for (Int32 i = 0; i < eventCount; ++i)
                    {
                        EpgEvent ev = new EpgEvent();
                        try
                        {
                            if (!ev.Load2(br))
                            {
                                property_is_not_allowed_for_write_as_text = false;
                                break;
                            }
                        }
                        catch(Exception ex)
                        {
                            property_is_not_allowed_for_write_as_text = false;
                            ChannelList.g_Log.Write("Load2 2 ext " + ex.ToString());
                            break;
                        }
                        if (ev.UtcTime + ev.Duration > utcfromTime)
                        {
                            _EpgEvents.Add(ev);
                        }
                    }
                }
            }
            catch(Exception)
            {
                property_is_not_allowed_for_write_as_text = false;
            }

            return property_is_not_allowed_for_write_as_text;
        }

        /// <summary>
        /// Goes through Events so a lazily stored list is loaded before merging. The list then
        /// sorts using itself as the comparer, restoring the time order the lookups rely on.
        /// </summary>
        internal void AddAndSortList(List<EpgEvent> list)
        {
            EpgEvent[] xx = list.ToArray();
            Events.AddRange(xx);
            xx = null;
            _EpgEvents.Sort(_EpgEvents);
        }




        static UnicodeEncoding g_enc = new UnicodeEncoding();

    }
}
