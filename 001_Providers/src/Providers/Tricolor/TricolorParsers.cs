/*
 * Pulls values out of JSON text with a token reader. ImportChannels cuts a channel array out of a
 * file, then tracks nesting with a three-level state so it fills one BaseImportedChannel per
 * channel object, packing the nested channelId object into one numeric ID. ParseJsonWithUrl
 * returns the first href found after a property named stream. Both catch every exception and
 * return what they have so far: the partial list, or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ChList.Import;
using Tools;

namespace Providers.Tricolor
{
    class TricolorParsers
    {
        enum ELevel { Root, Channel, ID }
        /// <summary>
        /// Levels: Root until the first object opens, Channel inside a channel object, and ID
        /// inside its channelId object. A channel without a name is not added to the result.
        /// </summary>
        internal static List<BaseImportedChannel> ImportChannels(string fname)
        {
            List<BaseImportedChannel> res = new List<BaseImportedChannel>();
            ELevel level = ELevel.Root;
            try
            {
                string json = File.ReadAllText(fname, System.Text.Encoding.UTF8);

                // Cuts out the text between the first [{ and the first }]; so that surrounding
                // text is skipped. A match at position 0 leaves the text unchanged.
                int p = json.IndexOf("[{");
                if (p > 0) json = json.Substring(p);
                p = json.IndexOf("}];");
                // p + 3 keeps the closing }]; in the text that is kept.
                if (p > 0) json = json.Substring(0, p + 3);
                JsonReader reader = new JsonReader(json);
                BaseImportedChannel item = new BaseImportedChannel();
                string name = "";
                string s = "";
                string t = "";
                string n = "";
                bool bRun = true;
                while (reader.Read() && bRun)
                {
                    switch (reader.Token)
                    {
                        case JsonReader.EToken.PropertyName:
                            name = CfgString.ToLower(reader.PropertyName);
                            break;
                        case JsonReader.EToken.StartObject:
                            if (level == ELevel.Root)
                            {
                                level = ELevel.Channel;
                            }
                            else if (level == ELevel.Channel)
                            {
                                switch (name)
                                {
                                    case "channelid":
                                        level = ELevel.ID;
                                        break;
                                }
                            }
                            break;
                        case JsonReader.EToken.EndObject:
                            if (level == ELevel.ID)
                            {
                                // Packs the three parts into one 64-bit ID: t is shifted left by
                                // 32, n by 16, and s fills the low bits. For example, t=1, n=2,
                                // s=3 gives 0x100020003.
                                var cid = ((ulong)(MyStrings.SafeToUInt32(t)) << 32) | ((UInt64)(MyStrings.SafeToUInt32(n)) << 16) | MyStrings.SafeToUInt32(s);
                                item.ID = new BaseTypes.OttID(BaseTypes.EOttIdType.Unknown, cid);
                                // The parts are reset so the next channel's ID does not reuse
                                // them.
                                s = "";
                                t = "";
                                n = "";
                                level = ELevel.Channel;
                            }
                            else if (level == ELevel.Channel)
                            {
                                // Closing a channel object keeps the item only if it has a name,
                                // then starts a fresh item.
                                if (item.Name != "")
                                {
                                    res.Add(item);
                                }
                                item = new BaseImportedChannel();
                            }
                            break;
                        case JsonReader.EToken.String:
                        case JsonReader.EToken.NotString:
                            // Values are matched by property name at any level, so s, n and t are
                            // taken wherever they appear.
                            switch (CfgString.ToLower(reader.PropertyName))
                            {
                                case "s":
                                    s = reader.Value;
                                    break;
                                case "n":
                                    n = reader.Value;
                                    break;
                                case "t":
                                    t = reader.Value;
                                    break;
                                case "channellistid":
                                    item.SecondСategory = reader.Value;
                                    break;
                                case "channellistname":
                                    item.Сategory = reader.Value;
                                    break;
                                case "channelname":
                                    item.Name = reader.Value;
                                    break;
                                case "channelnumber":
                                    // Stored one-based: a channelNumber of 0 becomes 1.
                                    item.ChannelNumber = MyStrings.SafeToInt(reader.Value) + 1;
                                    break;
                            }
                            break;
                    }

                }
                // If reading stops inside a channel object, the named item still pending is added
                // here.
                if (item.Name != "") res.Add(item);

            }
            catch (Exception ex)
            {
                TricolorTVProvider.g_Log.WriteLine("ImportChannels Crash " + ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// Returns the first href value read after any property named stream has been seen. The
        /// stream check is case-sensitive, while href matches in any case. Returns null if no such
        /// value is found or reading throws.
        /// </summary>
        public static string ParseJsonWithUrl(string json)
        {
            try
            {
                JsonReader reader = new JsonReader(json);
                bool bStream = false;
                while (reader.Read())
                {
                    switch (reader.Token)
                    {
                        case JsonReader.EToken.PropertyName:
                            if (reader.PropertyName == "stream")
                            {
                                bStream = true;
                            }
                            break;
                        case JsonReader.EToken.String:
                        case JsonReader.EToken.NotString:
                            switch (CfgString.ToLower(reader.PropertyName))
                            {
                                case "href":
                                    if (bStream) return reader.Value;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
            return null;
        }
    }
}
