/*
 * Reads local provider files into import objects: group and channel lists stored as a JSON array
 * inside surrounding text, and an XML guide. Each parser walks a flat token or node stream, fills
 * one current object, and commits it when its closing token arrives. A fresh object is started
 * after each commit. The group and channel parsers swallow exceptions and return whatever they
 * collected before the failure. The guide parser returns null instead. Each channel ID packs the
 * caller's group number into the high 32 bits and the file's own id into the low 32 bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ChList.Import;
using Tools;
using Providers.OTTBase;
using EPG.Data;
using BaseTypes;
using System.IO;

namespace Providers.PelraRen
{
    class PelraRenImportParsers
    {
        /// <summary>
        /// Any read or parse error ends the loop silently, so the result may hold only the groups
        /// parsed before the failure.
        /// </summary>
        internal static List<BaseImportedGroup> ImportGroups(string fname)
        {
            List<BaseImportedGroup> res = new List<BaseImportedGroup>();
            try
            {
                string s = File.ReadAllText(fname, UTF8Encoding.UTF8);
                // Text before the first "[{" is dropped so the reader starts at the array. When
                // the marker is missing (-1) or already at position 0, the whole text is parsed
                // unchanged.
                int n = s.IndexOf("[{");
                if (n > 0)
                    s = s.Substring(n);

                JsonReader reader = new JsonReader(s);
                BaseImportedGroup group = new BaseImportedGroup();
                bool bContinue = true;
                while (reader.Read() && bContinue)
                {
                    switch (reader.Token)
                    {
                        case JsonReader.EToken.StartObject:
                        case JsonReader.EToken.StartArray:
                            break;
                        // Every closing brace commits the current group, but only if an id was
                        // seen. Properties are matched at any depth, so keys from nested objects
                        // land in the same group.
                        case JsonReader.EToken.EndObject:
                            if (group.ID != "")
                                res.Add(group);
                            // A fresh group is started after each closing brace, so values never
                            // leak from one object into the next.
                            group = new BaseImportedGroup();
                            break;
                        case JsonReader.EToken.String:
                        case JsonReader.EToken.Number:
                            // Keys are compared lower-cased. String and number values both arrive
                            // as reader.Value text. "target" and any unknown key are ignored.
                            switch (CfgString.ToLower(reader.PropertyName))
                            {
                                case "id":
                                    group.ID = reader.Value;
                                    break;
                                case "name":
                                    group.Name = reader.Value;
                                    break;
                                case "logo":
                                    group.Logo = reader.Value;
                                    break;
                                case "target":
                                    break;
                            }
                            break;

                    }
                }

                // Commits a group that was still being filled when the tokens ran out, for example
                // in truncated input.
                if (group.ID != "")
                    res.Add(group);
            }
            catch
            {

            }
            return res;
        }

        /// <summary>
        /// Every channel produced here references the given group. intGroupID becomes the high half
        /// of each channel's numeric id, so the same id in different groups stays distinct.
        /// </summary>
        internal static List<BaseImportedChannel> ImportChannels(BaseImportedGroup group, string fname, int intGroupID)
        {
            List<BaseImportedChannel> res = new List<BaseImportedChannel>();
            // Example: intGroupID 3 gives 0x0000000300000000. OR-ed with an id of 17, the channel
            // id becomes 0x0000000300000011.
            var groupMask = (ulong)intGroupID << 32;

            try
            {
                string s = File.ReadAllText(fname, UTF8Encoding.UTF8);
                int n = s.IndexOf("[{");
                if (n > 0)
                    s = s.Substring(n);
                // The search runs on the already trimmed text. The cut keeps "}];" itself (n + 3)
                // and drops whatever script follows the array.
                n = s.IndexOf("}];");
                if (n > 0)
                    s = s.Substring(0, n + 3);

                JsonReader reader = new JsonReader(s);
                BaseImportedChannel channel = new BaseImportedChannel();
                channel.Group = group;
                bool bContinue = true;
                while (reader.Read() && bContinue)
                {
                    switch (reader.Token)
                    {
                        case JsonReader.EToken.StartObject:
                        case JsonReader.EToken.StartArray:
                            break;
                        case JsonReader.EToken.EndObject:
                            // Objects without a name are discarded, which includes empty or
                            // wrapper objects.
                            if (channel.Name != "")
                                res.Add(channel);
                            channel = new BaseImportedChannel();
                            channel.Group = group;
                            break;
                        case JsonReader.EToken.String:
                        case JsonReader.EToken.Number:
                            switch (CfgString.ToLower(reader.PropertyName))
                            {
                                case "id":
                                    // The id text is converted with SafeToUInt32 and combined with
                                    // groupMask. The result is tagged ServerOrderOnly.
                                    channel.ID = new OttID(EOttIdType.ServerOrderOnly, MyStrings.SafeToUInt32(reader.Value) | groupMask);
                                    break;
                                case "categoryname":
                                    break;
                                case "name":
                                    channel.Name = reader.Value;
                                    break;
                                case "logo":
                                    break;
                                case "video\\/x-mp2t-rtp":
                                    channel.IsTV = true;
                                    channel.Url = reader.Value.Replace("x-igmp://", "rtp://@");
                                    break;
                                case "audio\\/x-mp2t-rtp-audio":
                                    channel.IsTV = false;
                                    channel.Url = reader.Value.Replace("x-igmp://", "rtp://@");
                                    break;
                                case "target":
                                    break;
                            }
                            break;

                    }
                }

                if (channel.Name != "")
                    res.Add(channel);
            }
            catch
            {

            }
            return res;

        }

        /// <summary>
        /// Tracks the guide parser's position in the nesting table → event → info. Elements seen at
        /// an unexpected level are ignored.
        /// </summary>
        enum ELevel
        {
            Root,
            Channel,
            Event,
            Info
        }

        /// <summary>
        /// Each table element becomes one EPG channel, keyed by its name attribute. Its event
        /// elements carry unix start and end stamps. Each info block inside an event adds text in
        /// one language.
        /// </summary>
        internal static List<ImportEpgChannel> ImportGudie(string fname)
        {
            List<ImportEpgChannel> result = new List<ImportEpgChannel>();
            try
            {
                string input = File.ReadAllText(fname, UTF8Encoding.UTF8);
                // Turning <br/> into CR LF character references makes the breaks part of the text.
                // As elements they would stop ReadString early.
                input = input.Replace("<br/>", "&#xD;&#xA;");


                ELevel level = ELevel.Root;
                ImportEpgChannel channel = new ImportEpgChannel();
                EpgEvent epgev = null;
                // Events starting more than 24 hours before now are parsed but not stored.
                // Example: at 12:00 UTC, an event starting at 11:00 the previous day is skipped.
                DateTime dtMin = DateTime.UtcNow - TimeSpan.FromHours(24);
                // Set by each info element and cleared by the first xinfo that follows some text.
                // At most one line break is therefore inserted per info block.
                bool bMultiText = false;

                // name, info and x accumulate the current language block. They are flushed into
                // the event at the next info or at the event's end.
                string name = "";
                StringBuilder info = new StringBuilder();
                string x = "";
                // Kept across events and blocks, so an info element without an iso639 attribute
                // reuses the last language seen.
                LanguageID infoLangID = new LanguageID();

                using (var sreader = new StringReader(input))
                {
                    using (var reader = MyFileFunctions.CreateXmlReader(sreader))
                    {
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case System.Xml.XmlNodeType.Element:
                                    switch (CfgString.ToLower(reader.Name))
                                    {
                                        case "table":
                                            // A table nested inside another table is ignored. Its
                                            // closing tag still adds the current channel and
                                            // resets the level to Root.
                                            if (level == ELevel.Root)
                                            {
                                                channel = new ImportEpgChannel();
                                                if (reader.MoveToAttribute("name"))
                                                {
                                                    channel.Xmltv_TvgID = reader.Value;
                                                }
                                                // Moves back from the attribute to the element so
                                                // the next Read continues after the element.
                                                reader.MoveToElement();
                                                level = ELevel.Channel;
                                            }
                                            break;
                                        case "event":
                                            if (level == ELevel.Channel)
                                            {

                                                level = ELevel.Event;
                                                epgev = new EpgEvent();
                                                bMultiText = false;

                                                // When the start stamp is missing, iStart stays 0,
                                                // and the duration then equals the raw end stamp in
                                                // seconds. Example: start 1700000000 and end
                                                // 1700003600 give 3600 seconds.
                                                int iStart = 0;
                                                if (reader.MoveToAttribute("x-mira-startstamp"))
                                                {
                                                    iStart = MyStrings.SafeToInt(reader.Value);
                                                    epgev.UtcTime = ApiCommand.ConvertFromUnixTimestamp(iStart);
                                                }
                                                if (reader.MoveToAttribute("x-mira-endstamp"))
                                                {
                                                    int iEnd = MyStrings.SafeToInt(reader.Value);
                                                    epgev.Duration = TimeSpan.FromSeconds(iEnd - iStart);
                                                }
                                                reader.MoveToElement();

                                                // The event is added before its texts are read.
                                                // Texts parsed later are attached through the same
                                                // epgev reference.
                                                if (epgev.UtcTime >= dtMin)
                                                    channel.EpgEvents.Add(epgev);
                                            }

                                            break;
                                        case "info":
                                            bMultiText = true;
                                            // A second info block in the same event first flushes
                                            // the previous block, then falls through to start a
                                            // new one.
                                            if (level == ELevel.Info)
                                            {
                                                // finish adding txt
                                                if (info.Length > 0 || name != "")
                                                {
                                                    // Strings are keyed by language, so a later block in
                                                    // the same language overwrites an earlier one.
                                                    epgev.Strings[infoLangID.UIntValue] = new EpgEventText(name, info.ToString(), x);
                                                }
                                                level = ELevel.Event;
                                            }

                                            if (level == ELevel.Event)
                                            {
                                                level = ELevel.Info;
                                                if (reader.MoveToAttribute("iso639"))
                                                {
                                                    infoLangID.SetLanguageID3(reader.Value);
                                                }
                                                reader.MoveToElement();
                                                name = "";
                                                info = new StringBuilder();
                                                x = "";
                                            }
                                            break;
                                        case "xinfo":
                                            if (bMultiText && info.Length > 0)
                                            {
                                                bMultiText = false;
                                                // Separates the text read so far from the text that
                                                // follows the xinfo element.
                                                info.Append("\r\n");
                                            }

                                            break;
                                        case "name":
                                            // ReadString returns the element's text. If several
                                            // name elements appear, the last one wins.
                                            name = reader.ReadString();
                                            break;
                                        case "text":
                                            // Multiple text elements are concatenated without a
                                            // separator.
                                            info.Append(reader.ReadString());
                                            break;
                                        case "component":
                                            LanguageID xx = new LanguageID();
                                            if (reader.MoveToAttribute("iso639"))
                                            {
                                                xx.SetLanguageID3(reader.Value);
                                            }
                                            reader.MoveToElement();
                                            // A component is kept only when it has no language or
                                            // matches the current info language. Kept values are
                                            // joined with ';', e.g. "stereo" then "16:9" gives
                                            // "stereo;16:9".
                                            if (xx.IsUnknowLanguage() || xx.UIntValue == infoLangID.UIntValue)
                                            {
                                                if (!string.IsNullOrEmpty(x))
                                                    x += ";";
                                                x += reader.ReadString();
                                            }
                                            break;
                                    }
                                    break;
                                case System.Xml.XmlNodeType.EndElement:
                                    switch (CfgString.ToLower(reader.Name))
                                    {
                                        case "event":
                                            // The closing event tag flushes the last open block
                                            // and clears the accumulators. It then returns to the
                                            // Channel level, even if an info block was still open.
                                            if (info.Length > 0 || name != "")
                                            {
                                                epgev.Strings[infoLangID.UIntValue] = new EpgEventText(name, info.ToString(), x);
                                            }
                                            name = "";
                                            info = new StringBuilder();
                                            x = "";
                                            level = ELevel.Channel;
                                            break;
                                        // A channel is added even when it has no events.
                                        case "table":
                                            if (channel != null)
                                                result.Add(channel);
                                            level = ELevel.Root;
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }

            }
            catch
            {
                // Any failure discards everything parsed so far. Callers must expect null here,
                // unlike the two parsers above, which return partial lists.
                return null;
            }

            return result;
        }
    }
}
