using System;
using System.Collections.Generic;
using BaseTypes;

namespace EPG.Data
{
    /// <summary>
    /// Guide data of one channel as imported (XMLTV, JTV, provider APIs) before it is merged into
    /// the guide base. ChannelID is a field so importers can set its parts in place.
    /// </summary>
    public class ImportEpgChannel
    {
        public string Caption = "";
        public ChannelID ChannelID;
        public EImageIndex ChannelTypeImage;
        public EpgEventList EpgEvents = new EpgEventList();
        /// <summary>
        /// Set when the event times already include the channel's EPG shift (TimeOffsetCache).
        /// </summary>
        public bool EpgTimeIsShifted = false;
        /// <summary>
        /// How far back the provider keeps an archive of this channel.
        /// </summary>
        public TimeSpan ArchiveDuration = TimeSpan.Zero;
        public string Xmltv_TvgID = "";
        public string Xmltv_ChLogo = "";

        private TimeSpan m_TimeOffsetCache = TimeSpan.Zero;

        /// <summary>
        /// EPG shift of the channel the data belongs to, taken by CopyChannelParameters.
        /// </summary>
        public TimeSpan TimeOffsetCache => m_TimeOffsetCache;

        /// <summary>
        /// Takes caption, ID, archive length and EPG shift of a channel of the channel list.
        /// </summary>
        public void CopyChannelParameters(Channel ch)
        {
            if (ch == null)
                return;
            Caption = ch.m_Caption;
            ChannelID = ch.m_ID;
            ArchiveDuration = ch.ArchiveRecordTime;
            m_TimeOffsetCache = ch.m_EpgShift;
        }

        /// <summary>
        /// Adds events and sorts the whole list by start time.
        /// </summary>
        public void AddAndSortList(List<EpgEvent> list)
        {
            if (list == null)
                return;
            EpgEvents.AddRange(list);
            EpgEvents.MySort();
        }

        /// <summary>
        /// Events without a duration run up to the start of the next event; the last one runs to
        /// midnight after its start date. The list must be sorted.
        /// </summary>
        public void GenerationOfDuration()
        {
            for (int i = 0; i < EpgEvents.Count; i++)
            {
                EpgEvent ev = EpgEvents[i];
                if (ev.Duration > TimeSpan.Zero)
                    continue;
                if (i < EpgEvents.Count - 1)
                {
                    ev.Duration = EpgEvents[i + 1].UtcTime - ev.UtcTime;
                }
                else
                {
                    DateTime d = new DateTime(ev.UtcTime.Year, ev.UtcTime.Month, ev.UtcTime.Day, 0, 0, 0, ev.UtcTime.Kind);
                    ev.Duration = d.AddDays(1) - ev.UtcTime;
                }
            }
        }
    }
}
