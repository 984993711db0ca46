/*
 * Reads an XMLTV document from a stream into ImportEpgChannel objects. ReadXmlFile wraps the
 * stream in a reader that turns control characters into spaces, opens an XmlReader on it, and
 * passes it to ParseXmlTV through the m_xml field, which is set only while that call runs.
 * ParseXmlTV walks the nodes once: channel elements create XmlTvChannel entries keyed by id, and
 * each programme element opens an XmlTVEvent that gathers the title, desc and detail elements that
 * follow it. That event is inserted into its channel's start-sorted list when the next programme
 * begins or the document ends. ReadTime2 converts times to UTC, FixTime fills in missing
 * durations, and the finished channels are collected in m_ResultList, which is also what
 * GetEpgChannelList returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Xml;
using Tools;
using BaseTypes;
using ExchangeHub;

namespace EPG.Data
{
    /// <summary>
    /// Through this Read overload every character below U+0020, including tab, CR and LF, is handed
    /// on as a space, so the XML parser does not receive raw control codes by that path.
    /// </summary>
    class MySafeStreamReaderForXml : StreamReader
    {
        public MySafeStreamReaderForXml(String fname, Encoding en) : base(fname, en)
        {

        }

        /// <summary>
        /// The base StreamReader picks the encoding from a byte-order mark and otherwise defaults
        /// to UTF-8.
        /// </summary>
        public MySafeStreamReaderForXml(Stream s) : base(s)
        {

        }

        public override int  Read (char[] buffer, int index, int count)
        {
 	        int c = base.Read(buffer, index, count);

            // Only the c characters just read, starting at index, are changed; for example, a line
            // break inside a description becomes a space.
            for (int i = index; i < index + c; i++)
            {
                if (buffer[i] < ' ')
                {
                    buffer[i] = ' ';
                }
            }

            return c;
        }
    }

    /// <summary>
    /// Holds the attributes of the tv root element from the last parse, mapped from name to value.
    /// </summary>
    public class XmlInfo
    {
        public Dictionary<string, string> m_DocAttrs = new Dictionary<string,string>();
    }

    class XmlTVImport
    {
        #region Data
        /// <summary>
        /// передача XMLTV, сравнивает события по времени начала
        /// </summary>
        class XmlTVEvent : IComparer<EpgEvent>
        {
            #region IComparer Members

            /// <summary>
            /// Compares by UtcTime alone, so the BinarySearch in ParseXmlTV treats events with
            /// equal start times as equal.
            /// </summary>
            public virtual int Compare(EpgEvent x, EpgEvent y)
            {
                return x.UtcTime.CompareTo(y.UtcTime);
            }

            #endregion

            public XmlTvChannel ParentChannel;
            /// <summary>
            /// MinValue marks a start or stop time that was missing or failed to parse.
            /// </summary>
            public DateTime StartTime = DateTime.MinValue;
            public DateTime StopTime = DateTime.MinValue;
            /// <summary>
            /// Texts are keyed by two-letter language, and repeated elements of the same language
            /// are joined with "; ".
            /// </summary>
            public MultiLanguageString Caption = new MultiLanguageString();
            public MultiLanguageString Desctiption = new MultiLanguageString();
            public MultiLanguageString TechnicalDesctiption = new MultiLanguageString();

            public XmlTVEvent(XmlTvChannel ch)
            {
                ParentChannel = ch;
            }

            public EpgEvent GetEpgEvent()
            {
                EpgEvent ev = new EpgEvent();

                // A missing stop leaves StopTime at MinValue, which makes Duration negative;
                // FixTime later replaces every duration that is not positive.
                ev.Duration = (StopTime - StartTime);
                ev.UtcTime = StartTime;

                // Only languages that have a title produce text, so an event without any title
                // ends up with no strings.
                foreach (string lang in Caption.Keys)
                {
                    LanguageID lngId = LanguageID.From2Chars(lang);

                    string title = Caption.GetValue(lang);
                    if (title == null) title = string.Empty;

                    // GetValue falls back to the first stored value, so a description in another
                    // language is used when this one has none, and null comes back only when
                    // nothing was stored.
                    string description = Desctiption.GetValue(lang);
                    if (description == null) description = string.Empty;

                    EpgEventText text;
                    string technicalDescription = TechnicalDesctiption.GetValue(lang);
                    // Null here means that no detail element was read at all; otherwise the
                    // three-part text is used and the event is marked through
                    // SetAdditionDescriptorFlag.
                    if (technicalDescription == null)
                    {
                        text = new EpgEventText(title, description);
                    }
                    else
                    {
                        text = new EpgEventText(title, description, technicalDescription);
                        ev.SetAdditionDescriptorFlag();
                    }

                    ev.Strings[lngId.UIntValue] = text;
                }

                return ev;
            }
        };

        /// <summary>
        /// Maps XMLTV channel id to channel; it is filled by channel elements and by programmes
        /// that name unknown ids, and cleared at the start of each ReadXmlFile.
        /// </summary>
        protected Dictionary<string, XmlTvChannel> m_Channels = new Dictionary<string, XmlTvChannel>();
        protected Stream m_InStream = null;

        /// <summary>
        /// Runs parallel to TimeZoneValues, so the abbreviation at index i maps to the offset
        /// string at the same index, for example "CET" at index 4 to "+0100"; both arrays hold 44
        /// entries.
        /// </summary>
        protected static string[] TimeZoneNames = new String[]{ "EET", "BST", "CEDT", "CEST", "CET", "EEDT", "CXT", "AWST", "WST", "ACST", "AEST", "ACDT", "AEDT", 
               "NFT", "HAST", "HNY", "HADT", "AKST", "HNP", "HAY", "AKDT", "PST", "HNR", "MST", "PDT", "HAP", "MDT", "HNC", "CST", "HAR", "CDT", "EST", "HAC", "HNE", "HAE",
               "HNA", "AST", "EDT", "HNT", "NST", "ADT", "HAA", "NDT", "HAT" };

        protected static string[] TimeZoneValues = new String[]{ "+0200", "+0100", "+0200", "+0200", "+0100", "+0300", "+0700", "+0800", "+0800", "+0930",
            "+1000", "+1030", "+1100", "+1130", "-1000", "-0900", "-0900", "-0900", "-0800", "-0800", "-0800", "-0800", "-0700", "-0700", "-0700", "-0700", "-0600", 
            "-0600", "-0600", "-0600", "-0500", "-0500", "-0500", "-0500", "-0400", "-0400", "-0400", "-0400", "-0330", "-0330", "-0300", "-0300", "-0230", "-0230"
        };

        /// <summary>
        /// Pairs the ImportEpgChannel being built with its events, which ParseXmlTV keeps sorted by
        /// start time.
        /// </summary>
        protected class XmlTvChannel
	    {
            internal ImportEpgChannel Channel;
            internal DateTime StopTime = DateTime.MinValue;
		    internal List<EpgEvent> EpgEvents = new List<EpgEvent>();

            /// <summary>
            /// number becomes the TransponderID, and the SID is always zero.
            /// </summary>
            public XmlTvChannel(string displayName, string xmltvChannelID, ulong number)
            {
                Channel = new ImportEpgChannel();

                Channel.Caption = displayName;
                Channel.Xmltv_TvgID = xmltvChannelID;
                Channel.ChannelTypeImage = EImageIndex.eimTV;
                Channel.ChannelID.m_SID = 0;
                Channel.ChannelID.m_TransponderID = number;
            }
	    };
        #endregion // Data

        /// <summary>
        /// Returns the same list instance that ReadXmlFile fills, and the next ReadXmlFile clears
        /// it.
        /// </summary>
        public List<ImportEpgChannel> GetEpgChannelList()
        {
            return m_ResultList;
        }

        public XmlInfo   m_LastXmlInfo = null;
        private IProgressDisplay m_ProgressDisplay = null;

        public XmlTVImport(IProgressDisplay pd)
        {
            m_ProgressDisplay = pd;
        }

        private void RaiseIncProgress()
        {
            if (m_ProgressDisplay != null)
            {
                m_ProgressDisplay.IProgressDisplay_Inc();
            }
        }

        private List<ImportEpgChannel> m_ResultList = new List<ImportEpgChannel>();

        protected XmlReader m_xml = null;

        public List<ImportEpgChannel> ReadXmlFile(Stream stream)
        {
            try
            {
                m_ResultList.Clear();
                m_Channels.Clear();

                // There are 102 steps: one when parsing starts, at most 100 as the percentage of
                // channels with programmes rises, and one after parsing.
                if (m_ProgressDisplay != null)
                    m_ProgressDisplay.IProgressDisplay_Init(102);

                XmlReaderSettings s = new XmlReaderSettings();
                s.IgnoreWhitespace = true;

                m_InStream = stream;

                List<ImportEpgChannel> result = null;

                using (MySafeStreamReaderForXml sr = new MySafeStreamReaderForXml(m_InStream))
                {
                    // m_xml is the reader that the parse helpers share; it is set back to null
                    // after disposal so that it is not reused.
                    using (m_xml = MyFileFunctions.CreateXmlReader(sr))
                    {
                        // On success this is m_ResultList itself, the same object
                        // GetEpgChannelList hands out.
                        result = ParseXmlTV() ? m_ResultList : null;
                    }
                    m_xml = null;
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception, such as an unreadable stream, is logged to the channel-list log
                // and null is returned instead of a partial list.
                ChList.ChannelList.g_Log.WriteLine("ReadXmlFile Excp! " + ex.ToString());
            }

            return null;
        }

        private MultiLanguageString ReadMultiLanguageString(string tagName)
        {
            return ReadMultiLanguageString(tagName, false);
        }

        private void ReadMultiLanguageElement(MultiLanguageString mlStr)
        {
            // Any error drops only this one element, and the parse carries on.
            try
            {
                // Keeps only the first two characters, so "ru-RU" becomes "ru"; a missing or
                // one-character value becomes "en".
                string lang = m_xml.GetAttribute("lang");
                lang = !string.IsNullOrEmpty(lang) && lang.Length >= 2 ? lang.Substring(0, 2) : "en";
                // ReadString consumes the element's text content and moves the reader past it.
                string s = m_xml.ReadString();
                s = EpgStrings.FromWeb(s).Trim();

                if (!string.IsNullOrEmpty(s))
                {
                    // A second element of the same language is appended after "; ", so two
                    // categories "News" and "Sport" give "News; Sport".
                    if(mlStr.ContainsKey(lang))
                    {
                        mlStr[lang] += "; " +s;
                    }
                    else
                    {
                        mlStr[lang] = s;
                    }
                }
            }
            catch
            {
                // пропускаем
            }
        }

        private MultiLanguageString ReadMultiLanguageString(string tagName, bool includeSubNodes)
        {
            MultiLanguageString mlString = new MultiLanguageString();

            // Reads nodes up to the first end element, collecting every element whose lower-cased
            // name equals tagName into one multi-language string.
            while (m_xml.Read())
            {
                try
                {
                    if (m_xml.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }

                    if (m_xml.NodeType == XmlNodeType.Element)
                    {
                        if (CfgString.ToLower(m_xml.Name) == tagName)
                        {
                            ReadMultiLanguageElement(mlString);
                        }
                    }
                }
                catch
                {
                    // пропускаем
                }
            }

            return mlString;
        }

        /// <summary>
        /// Parses yyyyMMddHHmm with optional seconds and an optional zone, given either as a signed
        /// hhmm offset or as a listed abbreviation, and returns the time shifted to UTC; MinValue
        /// means the string could not be parsed.
        /// </summary>
        public DateTime ReadTime2(string xmlTVTimeStr)
        {
            //yyyyMMddHHmmss +zzzz
             string timeStr = xmlTVTimeStr.Trim();
             if (timeStr.Length >= 8)
             {
                 try
                 {
                     double timeZone = 0;
                     int YYYY = int.Parse(timeStr.Substring(0, 4));
                     int MM = int.Parse(timeStr.Substring(4, 2));
                     int DD = int.Parse(timeStr.Substring(6, 2));
                     // Month and day are only range-checked here; an impossible day, such as 31 in
                     // a 30-day month, makes the DateTime constructor throw and the result is
                     // MinValue.
                     if (MM > 0 && MM <= 12 && DD > 0 && DD <= 31)
                     {
                         int hh = 0;
                         int mm = 0;
                         int ss = 0;

                         // With only 8 to 11 characters the time is midnight and no zone is read.
                         if (timeStr.Length >= 8 + 4)
                         {
                             timeZone = 0;
                             hh = int.Parse(timeStr.Substring(8, 2));
                             mm = int.Parse(timeStr.Substring(10, 2));
                             int offset = 0;
                             ss = 0;
                             // Seconds count only when the 13th character is a digit; with "HHmm
                             // +0300" after the date that character is a space, so ss stays 0 and
                             // the zone text starts at index 12.
                             if(timeStr.Length > 12 && Char.IsDigit(timeStr[12]))
                             {
                                 ss = int.Parse(timeStr.Substring(12, 2));
                                 offset = 2;
                             }

                             if (timeStr.Length > 12 + offset)
                             {
                                 string timeZoneStr = timeStr.Substring(12 + offset).Trim().ToUpper();
                                 int timeZoneInt = 0;

                                 if (timeZoneStr.Length > 0)
                                 {
                                     char ch = timeZoneStr[0];
                                     // A zone that does not start with a sign or a digit is
                                     // matched by prefix against TimeZoneNames, and the first
                                     // match wins; an unlisted name such as "UTC" is left as it
                                     // is, int.Parse fails, and MinValue is returned.
                                     if (ch != '-' && ch != '+' && (ch < '0' || ch > '9'))
                                     {
                                         for (int i = 0; i < TimeZoneNames.Length; i++)
                                         {
                                             if (timeZoneStr.StartsWith(TimeZoneNames[i]))
                                             {
                                                 timeZoneStr = TimeZoneValues[i];
                                                 break;
                                             }
                                         }
                                     }

                                     timeZoneInt = int.Parse(timeZoneStr);
                                 }

                                 // Splits hhmm into hours plus minutes over 60, so +0530 gives 5.5
                                 // hours and -0330 gives -3.5.
                                 timeZone = Math.Abs(timeZoneInt) / 100 + (((Math.Abs(timeZoneInt) % 100)) / 60.0);

                                 if (timeZoneInt < 0)
                                 {
                                     timeZone = -timeZone;
                                 }
                             }
                         }

                         // Subtracting the offset yields UTC: 18:30 at +0300 becomes 15:30, and
                         // 18:30 at -0330 becomes 22:00.
                         DateTime time = (new DateTime(YYYY, MM, DD, hh, mm, ss)).AddHours(-timeZone);
                         return time;
                     }
                 }
                 catch
                 {
                    return DateTime.MinValue;
                 }
             }

            return DateTime.MinValue;
        }

        private bool ParseXmlTV()
        {
            ulong number = 1;
            XmlTVEvent xmltv_event = null;
            
            // Holds the distinct channel ids that have had a programme; their count over the
            // channel count gives the progress percentage.
            System.Collections.SortedList progress = new System.Collections.SortedList();

            long value = 0;
            long precEvent = 0;

            RaiseIncProgress();

            // After a failed Read the reader reports NodeType None; 101 such nodes are tolerated
            // and the 102nd ends the loop, so a broken document cannot keep it spinning.
            int errCount = 100;

            while (true)
            {
                try
                {
                    // Read exceptions are swallowed here, and the None counter is what ends a
                    // broken parse.
                    if (!m_xml.Read())
                        break;
                }
                catch
                {
                }

                if(m_xml.NodeType == XmlNodeType.None)
                {
                    if (errCount-- < 0) 
                    {
                        break;
                    }
                }

                switch (m_xml.NodeType)
                {
                    case XmlNodeType.None:
                        m_xml.MoveToElement();
                        break;
                    case XmlNodeType.XmlDeclaration:
                        break;
                    case XmlNodeType.Element:
                        switch (CfgString.ToLower(m_xml.Name))
                        {
                            case "tv":
                                // Each tv element replaces the previous XmlInfo.
                                m_LastXmlInfo = new XmlInfo();
                                if (m_xml.HasAttributes)
                                {
                                    while (m_xml.MoveToNextAttribute())
                                    {
                                        m_LastXmlInfo.m_DocAttrs[m_xml.Name] = m_xml.Value;
                                    }
                                    m_xml.MoveToElement();
                                }
                                break;
                            case "channel":
                                // A channel without an id is not registered, and its child
                                // elements then fall through to the main loop.
                                string xmltvChannelID = m_xml.GetAttribute("id");

                                // Channel info
                                if (!string.IsNullOrEmpty(xmltvChannelID))
                                {
                                    string icon = null;
                                    MultiLanguageString displayName = new MultiLanguageString();

                                    // Children are read until the first end element, collecting
                                    // display names per language and the icon source.
                                    while (m_xml.Read() && m_xml.NodeType != XmlNodeType.EndElement)
                                    {
                                        try
                                        {
                                            if (m_xml.NodeType == XmlNodeType.Element)
                                            {
                                                if (CfgString.ToLower(m_xml.Name) == "display-name")
                                                {
                                                    ReadMultiLanguageElement(displayName);
                                                }
                                                else if (CfgString.ToLower(m_xml.Name) == "icon")
                                                {
                                                    icon = m_xml.GetAttribute("src");
                                                    m_xml.ReadString();
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // A channel is registered only when its first display name is
                                    // not empty; a repeated id replaces the earlier channel, and
                                    // each registered channel takes the next number.
                                    if (displayName.Values.Count > 0 && (string)displayName != "")
                                    {
                                        XmlTvChannel ch = new XmlTvChannel((string)displayName, xmltvChannelID, number++);
                                        ch.Channel.Xmltv_ChLogo = icon;
                                        m_Channels[xmltvChannelID] = ch;
                                    }
                                }
                                break;
                            case "programme":
                                string channel = m_xml.GetAttribute("channel");
                                // continue moves on to the next node, so the child elements of a
                                // skipped programme still arrive through the main loop and attach
                                // to the previous event.
                                if (string.IsNullOrEmpty(channel))
                                    continue;
                                string start = m_xml.GetAttribute("start");
                                if (string.IsNullOrEmpty(start))
                                    continue;
                                string stop = m_xml.GetAttribute("stop");
                                XmlTvChannel xmlTvChannel = null;
                                m_Channels.TryGetValue(channel, out xmlTvChannel);
                                // A programme may name a channel that was never declared; a
                                // placeholder named after the id is created so that its events are
                                // kept.
                                if (xmlTvChannel == null)
                                {
                                    xmlTvChannel = new XmlTvChannel("Unknow channel " + channel, channel, number++);
                                    m_Channels[channel] = xmlTvChannel;
                                }
                                string progressStr = channel;
                                progress[progressStr] = 0;

                                // For example, programmes seen for 3 of 10 channels give 30;
                                // progress is raised once per increase, even when the value jumps
                                // by several points.
                                if (progress.Count > 0 && m_Channels.Count > 0)
                                {
                                    value = (long)(progress.Count * 100 / m_Channels.Count);
                                    if (value > precEvent)
                                    {
                                        precEvent = value;
                                        RaiseIncProgress();
                                    }
                                }

                                // The previous programme is complete once a new one starts, so it
                                // is inserted now, and one without a valid start time is dropped.
                                if (xmltv_event != null && xmltv_event.StartTime != DateTime.MinValue)
                                {
                                    EpgEvent evt = xmltv_event.GetEpgEvent();
                                    int pos = xmltv_event.ParentChannel.EpgEvents.BinarySearch(evt, xmltv_event);
                                    // BinarySearch returns the complement of the insertion point
                                    // when no equal start exists; ~pos turns it back, which keeps
                                    // the list sorted by start time.
                                    pos = (pos < 0) ? ~pos : pos;
                                    xmltv_event.ParentChannel.EpgEvents.Insert(pos, evt);
                                }

                                xmltv_event = new XmlTVEvent(xmlTvChannel);
                                xmltv_event.StartTime = ReadTime2(start);
                                // The stop is read only when the start is valid; a missing or bad
                                // stop stays MinValue, and FixTime derives the duration instead.
                                if(xmltv_event.StartTime != DateTime.MinValue) 
                                {
                                    xmltv_event.StopTime = (string.IsNullOrEmpty(stop)) ? DateTime.MinValue : ReadTime2(stop);
                                } 
                                break;
                            case "title":
                                // Titles and the other child data go to whichever programme was
                                // opened last.
                                if (xmltv_event != null)
                                {
                                    ReadMultiLanguageElement(xmltv_event.Caption);
                                }
                                break;
                            case "desc":
                                if (xmltv_event != null)
                                {
                                    ReadMultiLanguageElement(xmltv_event.Desctiption);
                                }
                                break;
                            // подробное описание
                            case "category":
                            case "language":
                            case "orig-language":
                            case "length":
                            case "country":
                            case "episode-num":
                            case "video":
                            case "audio":
                            case "stereo":
                            case "previously-shown":
                            case "premiere":
                            case "last-chance":
                            case "subtitles":
                            case "credits":
                            case "sub-title":
                                // All of these detail elements are merged into one technical text
                                // per language.
                                if (xmltv_event != null)
                                {
                                    ReadMultiLanguageElement(xmltv_event.TechnicalDesctiption);
                                }
                                break;
                            case "date":
                                if (xmltv_event != null)
                                {
                                    try
                                    {
                                        MultiLanguageString mlStr = new MultiLanguageString();
                                        ReadMultiLanguageElement(mlStr);
                                        // The implicit conversion passes the first value read; a
                                        // value shorter than eight characters, such as a bare
                                        // year, fails ReadTime2 and is dropped.
                                        DateTime test = ReadTime2(mlStr);
                                        if(test != DateTime.MinValue)
                                        {
                                            // A valid date replaces any English technical text
                                            // gathered so far instead of being appended to it.
                                            xmltv_event.TechnicalDesctiption["en"] = mlStr;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }

            // The last programme has no successor to trigger its insertion, so it is added after
            // the loop.
            if (xmltv_event != null && xmltv_event.StartTime != DateTime.MinValue)
            {
                EpgEvent evt = xmltv_event.GetEpgEvent();
                int pos = xmltv_event.ParentChannel.EpgEvents.BinarySearch(evt, xmltv_event);
                pos = (pos < 0) ? ~pos : pos;
                xmltv_event.ParentChannel.EpgEvents.Insert(pos, evt);
            }

            RaiseIncProgress();

            // Channels come out in dictionary enumeration order; a channel that throws is logged
            // and left out of the result.
            foreach (XmlTvChannel channel in m_Channels.Values)
            {
                try
                {
                    // Durations are fixed on the sorted list before it is copied into the channel.
                    FixTime(channel);
                    channel.Channel.EpgEvents.AddRange(channel.EpgEvents);
                    m_ResultList.Add(channel.Channel);
                }
                catch (Exception e)
                {
                    TaskManager._m.m_Log.WriteLine("Epg import crash: "+e.ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// Fills each duration that is not positive from the next event's start or, for the last
        /// event, from the channel stop time or the next midnight after its start.
        /// </summary>
        private void FixTime(XmlTvChannel channel)
        {
            for (int i = 0; i < channel.EpgEvents.Count; i++)
            {
                EpgEvent epg = channel.EpgEvents[i];
                
                if(epg.Duration <= TimeSpan.Zero)
                {
                    if (i < channel.EpgEvents.Count - 1)
                    {
                        EpgEvent epgNext = channel.EpgEvents[i + 1];
                        // For example, a start of 10:00 followed by one at 10:45 gives 45 minutes,
                        // and two events with the same start give zero.
                        epg.Duration = epgNext.UtcTime-epg.UtcTime;
                    }
                    else
                    {
                        if (channel.StopTime != DateTime.MinValue)
                        {
                            epg.Duration = channel.StopTime - epg.UtcTime;
                        }
                        else
                        {
                            // For example, a last event at 22:15 runs to midnight and gets 1 hour
                            // 45 minutes.
                            DateTime d = new DateTime(epg.UtcTime.Year, epg.UtcTime.Month, epg.UtcTime.Day);
                            epg.Duration = d.AddDays(1)-epg.UtcTime;
                        }
                    }
                }
            }
        }
    }
}
