/*
 * Requests the TV channel list, signed by the manager, and parses the XML reply into channels that
 * also keep their vod value, page, description, serial flag and quality names. A channel is
 * started by an object element at top level that has a title attribute; its attributes fill the
 * channel, and its qualities and story children add details. The depth of the opening object is
 * remembered, so only that object's own closing tag finishes the channel, which also gets a 14-day
 * archive time. Any parse exception yields a null list.
 */
using BaseTypes;
using ChList;
using ChList.Import;
using System.Collections.Generic;

namespace Providers.Megogo.API
{
    class ChannelListCommand : Providers.OTTBase.ChannelListBaseCommand
    {
        /// <summary>
        /// A channel record with the extra fields this reply provides beyond the base imported
        /// channel.
        /// </summary>
        private class MegogoChannel : BaseImportedChannel
        {
            public string vod;
            public string page;
            public string Description;
            public bool serial = false;
            public List<string> Qualities = new List<string>();
        }
        internal ChannelListCommand(Providers.OTTBase.OTTBaseProvider ownProvider)
            : base(MegogoApiManager._m, ownProvider, null)
        { }

        protected override string MakeUrl()
        {
            MegogoApiManager m = (MegogoApiManager)ApiManagerBase;
            // The URL carries only the signature produced by the manager; no session id is added
            // here.
            string url = string.Format("{0}/tv/channels?sign={1}", ApiManagerBase.GetProviderType().ApiServerUrl, m.GetSign());
            return url;
        }
        protected override string GetDebugXmlText()
        {
            return System.IO.File.ReadAllText(@"c:\temp\megogo_chlist.xml");
        }
        protected override List<BaseImportedChannel> ParseText(string text, ref bool isrepeat)
        {
            List<BaseImportedChannel> res = new List<BaseImportedChannel>();

            // curCh is filled until its object closes and is then replaced by a fresh object, so
            // the entries in the list never share an instance.
            MegogoChannel curCh = new MegogoChannel();
            // new ELevel() is the enum's zero value, Root.
            ELevel level = new ELevel();
            int chDepth = -1;
            try
            {
                using (System.IO.StringReader reader = new System.IO.StringReader(text))
                using (System.Xml.XmlReader xmlreader = Tools.MyFileFunctions.CreateXmlReader(reader))
                    while (xmlreader.Read())
                    {
                        switch (xmlreader.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                {
                                    switch (Tools.CfgString.ToLower(xmlreader.Name))
                                    {
                                        case "object":
                                            {
                                                // Only an object met at Root can start a channel, so
                                                // objects nested inside a channel are ignored. An
                                                // untitled object still records its depth but leaves
                                                // the level at Root, so the next object can start a
                                                // channel.
                                                if (level == ELevel.Root)
                                                {
                                                    chDepth = xmlreader.Depth;
                                                    if (xmlreader.MoveToAttribute("title"))
                                                    {
                                                        curCh.Name = xmlreader.Value.Trim();
                                                        level = ELevel.Channel;
                                                        if (xmlreader.MoveToAttribute("id"))
                                                        {
                                                            string val = xmlreader.Value.Trim();
                                                            curCh.ID = new OttID(EOttIdType.Text, val);
                                                        }
                                                        if (xmlreader.MoveToAttribute("vod"))
                                                        {
                                                            curCh.vod = xmlreader.Value.Trim();
                                                        }
                                                        if (xmlreader.MoveToAttribute("page"))
                                                        {
                                                            curCh.page = xmlreader.Value.Trim();
                                                        }
                                                        if (xmlreader.MoveToAttribute("page"))
                                                        {
                                                            curCh.page = xmlreader.Value.Trim();
                                                        }
                                                        if (xmlreader.MoveToAttribute("serial"))
                                                        {
                                                            // The serial flag is true only for "true" after
                                                            // trimming, compared without regard to case.
                                                            curCh.serial = xmlreader.Value.Trim().ToLower() == "true";
                                                        }
                                                        if (xmlreader.MoveToAttribute("genres"))
                                                        {
                                                            curCh.Сategory = xmlreader.Value.Trim();
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        case "qualities":
                                            {
                                                // Qualities are collected only when the qualities
                                                // element appears directly at channel level.
                                                if (level == ELevel.Channel)
                                                {
                                                    level = ELevel.Qualities;
                                                }
                                            }
                                            break;
                                        case "quality":
                                            {
                                                if (level == ELevel.Qualities)
                                                {
                                                    if (xmlreader.MoveToAttribute("value"))
                                                    {
                                                        // Quality values are appended in document order, and
                                                        // each is trimmed.
                                                        curCh.Qualities.Add(xmlreader.Value.Trim());
                                                    }
                                                }
                                            }
                                            break;
                                        case "story":
                                            {
                                                if (level == ELevel.Channel)
                                                {
                                                    curCh.Description = xmlreader.ReadString().Trim();
                                                }
                                            }
                                            break;

                                    }
                                }
                                break;
                            case System.Xml.XmlNodeType.EndElement:
                                {
                                    switch (Tools.CfgString.ToLower(xmlreader.Name))
                                    {
                                        // Only the closing tag of the object that started the
                                        // current channel adds it and resets to Root; nested or
                                        // untitled objects add nothing.
                                        case "object":
                                            {
                                                if (level != ELevel.Root && xmlreader.Depth == chDepth)
                                                {
                                                    // Every finished channel gets the same fixed 14-day
                                                    // archive time.
                                                    curCh.ArchiveRecordTime = System.TimeSpan.FromDays(14);
                                                    res.Add(curCh);
                                                    curCh = new MegogoChannel();
                                                    level = ELevel.Root;
                                                }
                                            }
                                            break;
                                        case "qualities":
                                            {
                                                if (level == ELevel.Qualities)
                                                {
                                                    level = ELevel.Channel;
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                    }
            }
            catch
            {
                ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser");
                return null;
            }
            return res;
        }

        /// <summary>
        /// These are the nesting levels the parser tracks: outside a channel, inside one, or inside
        /// its qualities block.
        /// </summary>
        private enum ELevel { Root, Channel, Qualities };
    }
}
