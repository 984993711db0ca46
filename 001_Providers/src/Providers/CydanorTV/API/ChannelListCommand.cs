/*
 * Builds the channel-list request from the shared session and turns the XML reply into a flat list
 * of imported channels. MakeUrl reads the session id name and value, plus an optional password,
 * from the API manager. ParseText walks the reply once with a forward-only reader and keeps a
 * level marker that says whether an element belongs to a group, a channel, or a stream or audio
 * block nested inside a channel. Channel items sit inside a group item, and each channel is bound
 * to the group that encloses it. Any exception during parsing is logged and reported as a null
 * list.
 */
using BaseTypes;
using ChList;
using ChList.Import;
using Providers.OTTBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Tools;

namespace Providers.CydanorTV.API
{
    /// <summary>
    /// Fetches the Cydanor channel list with the session id and parses groups and channels from the
    /// XML reply.
    /// </summary>
    class ChannelListCommand : Providers.OTTBase.ChannelListBaseCommand
    {
        internal ChannelListCommand(ApiManagerBase manager, OTTBaseProvider ownProvider)
            : base(manager, ownProvider, null)
        { }

        /// <summary>
        /// The URL is the provider's API server, the channel_list path, and the session id appended
        /// under whatever parameter name the session stored in m_SidName, so it reflects what login
        /// put into m_Session2.
        /// </summary>
        protected override string MakeUrl()
        {
            string pwd = ApiManagerBase.GetPassword();
            string url = string.Format("{0}/xml/channel_list?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl
                                                                              , ApiManagerBase.m_Session2.m_SidName
                                                                              , ApiManagerBase.m_Session2.m_SID);
            // The extra parameters are added only when a password is set: the request then asks
            // for all channels and passes the password as protect_code. EscapeDataString
            // percent-encodes the password, so characters such as & or = cannot split the query.
            if (!string.IsNullOrEmpty(pwd))
            {
                url += "&show=all&protect_code=" + Uri.EscapeDataString(pwd);
            }
            
            return url;
        }
        /// <summary>
        /// The owning task is told it has finished before the base error handling runs, so a task
        /// waiting on this list is notified even when the request fails.
        /// </summary>
        public override void OnError(string err, ref bool repeat)
        {
            if (m_Task != null)
                m_Task.ICustomByProviderTask_OnFinish();
            base.OnError(err, ref repeat);
        }
        protected override string GetDebugXmlText()
        {
            return File.ReadAllText(@"D:\temp\cydanorTV\chlist.xml");
        }
        /// <summary>
        /// Returns the parsed channels, or null if anything throws while reading. The isrepeat flag
        /// is never changed here.
        /// </summary>
        protected override List<BaseImportedChannel> ParseText(string text, ref bool isrepeat)
        {
            List<BaseImportedChannel> res = new List<BaseImportedChannel>();
            try
            {
                // curGroup starts as an empty group rather than null, so a channel that appears
                // before any group item still gets a non-null Group.
                ELevel level = ELevel.Root;
                BaseImportedGroup curGroup = new BaseImportedGroup();
                // curChannel holds the channel being filled. It is added to res only when the next
                // channel item starts or after the loop ends, which is why the last channel needs
                // the separate add at the end.
                BaseImportedChannel curChannel = null;

                using (StringReader reader = new StringReader(text))
                using (XmlReader xmlreader = Tools.MyFileFunctions.CreateXmlReader(reader))
                {
                    while (xmlreader.Read())
                    {
                        switch (xmlreader.NodeType)
                        {
                            case XmlNodeType.Element:
                                {
                                    // Tag names are compared in lower case, so <Item> and <item>
                                    // are handled the same way.
                                    switch (CfgString.ToLower(xmlreader.Name))
                                    {
                                        case "groups":
                                            {
                                                level = ELevel.Group;
                                            }
                                            break;
                                        case "channels":
                                            {
                                                level = ELevel.Channel;
                                            }
                                            break;
                                        // Entering stream_params or audiotracks moves the level
                                        // off Channel. Item, id and name elements inside those
                                        // blocks then match no case below, so they cannot
                                        // overwrite the channel's own id or name.
                                        case "stream_params":
                                            {
                                                level = ELevel.Stream;
                                            }
                                            break;
                                        case "audiotracks":
                                            {
                                                level = ELevel.AudioTracks;
                                            }
                                            break;
                                        case "item":
                                            {
                                                switch (level)
                                                {
                                                    case ELevel.Group:
                                                        {
                                                            // A new group item replaces curGroup with a fresh
                                                            // object. Channels created earlier keep their
                                                            // reference to the previous group, so each channel
                                                            // stays attached to its own enclosing group.
                                                            curGroup = new BaseImportedGroup();
                                                        }
                                                        break;
                                                    case ELevel.Channel:
                                                        {
                                                            // Starting a new channel item commits the previous
                                                            // channel, because a channel is only complete once
                                                            // its following sibling begins.
                                                            if (curChannel != null)
                                                            {
                                                                res.Add(curChannel);
                                                            }
                                                            curChannel = new BaseImportedChannel();
                                                            curChannel.Group = curGroup;
                                                            // The default bitrate 4194304 is 4 × 1048576, the
                                                            // same scale need_bandwidth uses, so a channel with
                                                            // no need_bandwidth element counts as a value of 4.
                                                            curChannel.Bitrate = 4194304;
                                                        }
                                                        break;
                                                }

                                            }
                                            break;
                                        case "id":
                                            {
                                                switch (level)
                                                {
                                                    case ELevel.Group:
                                                        {
                                                            curGroup.ID = xmlreader.ReadString();
                                                        }
                                                        break;
                                                    case ELevel.Channel:
                                                        {
                                                            // The channel id is kept as text through an OttID of
                                                            // type Text, whatever characters it holds.
                                                            curChannel.ID = new OttID(EOttIdType.Text, xmlreader.ReadString());
                                                        }
                                                        break;
                                                }
                                            }
                                            break;
                                        case "name":
                                            {
                                                switch (level)
                                                {
                                                    case ELevel.Group:
                                                        {
                                                            curGroup.Name = DecodeFromXml(xmlreader.ReadString());
                                                        }
                                                        break;
                                                    case ELevel.Channel:
                                                        {
                                                            curChannel.Name = DecodeFromXml(xmlreader.ReadString());
                                                        }
                                                        break;
                                                }
                                            }
                                            break;
                                        case "color":
                                            {
                                                if (level == ELevel.Group)
                                                {
                                                    curGroup.Color = xmlreader.ReadString();
                                                }
                                            }
                                            break;
                                        case "is_video":
                                            {
                                                // Any value other than "1" marks the channel as
                                                // non-video and sets its bitrate to 262144 (256 ×
                                                // 1024). Elements are handled in document order, so
                                                // a need_bandwidth element after this one still
                                                // overrides the value, and one before it is
                                                // overwritten.
                                                curChannel.IsTV = xmlreader.ReadString() == "1";
                                                if (!curChannel.IsTV)
                                                    curChannel.Bitrate = 256 * 1024;
                                            }
                                            break;
                                        case "need_bandwidth":
                                            {
                                                // The value is scaled by 1048576; for example, a
                                                // need_bandwidth of 2 gives a bitrate of 2097152.
                                                curChannel.Bitrate = MyStrings.SafeToInt(xmlreader.ReadString()) * 1048576;// * 1024 * 1024;
                                            }
                                            break;
                                        case "have_archive":
                                            {
                                                // Only "1" sets the archive time, to
                                                // TimeSpan.MaxValue; any other value leaves the
                                                // channel's archive time as it was.
                                                if (xmlreader.ReadString() == "1")
                                                    curChannel.ArchiveRecordTime = TimeSpan.MaxValue;
                                            }
                                            break;
                                        case "protected":
                                            {
                                                // Trim lets a flag surrounded by whitespace still
                                                // compare equal to "1".
                                                string flag = xmlreader.ReadString().Trim();
                                                curChannel.IsProtected = flag == "1";
                                            }
                                            break;
                                        case "icon":
                                            {
                                                string icon = xmlreader.ReadString();
                                                curChannel.IconUrl = icon;
                                            }
                                            break;
                                        case "epg_progname":
                                            {
                                                string val = xmlreader.ReadString();
                                                curChannel.EpgProgName = DecodeFromXml(val);
                                            }
                                            break;
                                        case "epg_start":
                                            {
                                                string val = xmlreader.ReadString();
                                                // The epg times are read as unsigned 32-bit numbers
                                                // of seconds since 1970-01-01 UTC.
                                                curChannel.EpgStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(MyStrings.SafeToUInt32(val)).ToLocalTime();
                                            }
                                            break;
                                        case "epg_stop":
                                            {
                                                string val = xmlreader.ReadString();
                                                // This uses the same conversion as epg_start: for
                                                // example, 86400 gives 1970-01-02 00:00 UTC before
                                                // ToLocalTime shifts it into the machine's time
                                                // zone.
                                                curChannel.EpgStop = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(MyStrings.SafeToUInt32(val)).ToLocalTime();
                                            }
                                            break;
                                        // The error element hands the reader to the manager's
                                        // helper, which reads on to the end of the reply and logs
                                        // the message and code. The outer loop then ends, and the
                                        // channels collected so far, including the pending one,
                                        // are still returned.
                                        case "error":
                                            {
                                                ((ApiManager)ApiManagerBase).ErrorXmlHelper(xmlreader);
                                            }
                                            break;
                                    }                                                                        
                                
                                }
                                break;
                            // Closing tags restore the enclosing level: groups returns to Root,
                            // channels to Group, and stream_params or audiotracks to Channel, so a
                            // following channel item is recognised again.
                            case System.Xml.XmlNodeType.EndElement:
                                {
                                    switch (CfgString.ToLower(xmlreader.Name))
                                    {
                                        case "groups":
                                            {
                                                level = ELevel.Root;
                                            }
                                            break;
                                        case "channels":
                                            {
                                                level = ELevel.Group;
                                            }
                                            break;
                                        case "stream_params":
                                        case "audiotracks":
                                            {
                                                level = ELevel.Channel;
                                            }
                                            break;
                                    }
                                }
                                break;
                        }

                    }
                    // This adds the channel that is still pending when the document ends.
                    if (curChannel != null)
                        res.Add(curChannel);
                }

            }
            catch
            {
                // An exception discards everything parsed so far; the caller receives null rather
                // than a partly filled list.
                ApiManagerBase.m_Log.WriteLine("Crash in ChannelList Xml parser");
                return null;
            }
            return res;
        }

        /// <summary>
        /// These are the sections the parser can be inside; Stream and AudioTracks exist only to
        /// keep nested elements away from the channel fields.
        /// </summary>
        private enum ELevel { Root, Group, Channel, Stream, AudioTracks };
    }
}
