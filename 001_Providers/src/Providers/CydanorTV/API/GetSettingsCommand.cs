/*
 * Requests every session setting from the API server and parses the XML reply into a new
 * SessionSettings object, holding the current value of each setting and the values it may take.
 * ParseText wraps the reply text in an XML reader and passes it to the static ParseSettingsXml,
 * which works on any reader and needs no command instance. Parsing is a single forward pass driven
 * by a level marker. A section element, or a name element naming a section, sets the level, and
 * value, item, val, title, ip and descr elements are read according to that level. An error
 * element stops parsing and gives a null result with the message in err.
 */
using System;
using System.IO;
using System.Xml;
using Providers.OTTBase;
using Tools;

namespace Providers.CydanorTV.API
{
    /// <summary>
    /// Reads all Cydanor session settings and the allowed values for each.
    /// </summary>
    class GetSettingsCommand : GetSettingsBaseCommand
    {
        internal GetSettingsCommand(ApiManagerBase m, OTTBaseProvider.OnReceiveSettinsEventHandler proc)
            : base(m, proc)
        { }

        /// <summary>
        /// The URL asks for all variables with var=all and appends the session id under the
        /// parameter name stored in the session.
        /// </summary>
        protected override string MakeUrl()
        {
            string url = string.Format("{0}/xml/settings?var=all&{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);

            return url;
        }
        /// <summary>
        /// err is cleared first, so a reply without an error element leaves it empty. On an
        /// exception the result stays null and err holds a fixed crash text.
        /// </summary>
        protected override SessionSettings ParseText(string text, out string err)
        {
            SessionSettings result = null;

            err = "";

            try
            {
                using (StringReader reader = new StringReader(text))
                using (XmlReader xmlreader = Tools.MyFileFunctions.CreateXmlReader(reader))
                {
                    // The manager is cast to this provider's ApiManager because the parser calls
                    // its ErrorXmlHelper when the reply reports an error.
                    result = ParseSettingsXml(xmlreader, out err, (ApiManager)ApiManagerBase, ApiManagerBase.m_SessionSettings);                    
                }
            }
            catch
            {
                err = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in GetUrlCommand Xml parser");
            }
            return result;
        }

        /// <summary>
        /// Returns a freshly built SessionSettings, or null once an error element is met, in which
        /// case the values read before it are dropped.
        /// </summary>
        internal static SessionSettings ParseSettingsXml(XmlReader reader, out string err, ApiManager m, SessionSettings oldSettings)
        {
            err = "";
            ELevel level = ELevel.none;
            // ss, br and streams are scratch objects that child elements fill in. Each one is
            // added to result only when its item closes, and is then replaced, so an object
            // already in a list is not changed further.
            SessionSettings.SourceServer ss = new SessionSettings.SourceServer();
            SessionSettings.Bitrate br = new SessionSettings.Bitrate();
            SessionSettings.StreamStandart streams = new SessionSettings.StreamStandart();
            SessionSettings result = new SessionSettings();

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        {
                            string an = CfgString.ToLower(reader.Name);
                            // For a name element, the element's text replaces the tag name, so
                            // <name>bitrate</name> selects the same section as a <bitrate>
                            // element. ReadString also moves the reader past that text.
                            if (an == "name")
                                an = reader.ReadString();
                            switch (an)
                            {
                                case "error":
                                    {
                                        // The helper reads through the rest of the reply, keeping
                                        // the last message it sees, and that message is returned
                                        // in err.
                                        err = m.ErrorXmlHelper(reader);
                                        return null;
                                    }
                                case "timeshift":
                                    {
                                        level = ELevel.timeshift;
                                    }
                                    break;
                                case "stream_server":
                                    {
                                        level = ELevel.stream_server;
                                    }
                                    break;
                                case "http_caching":
                                    {
                                        level = ELevel.http_caching;
                                    }
                                    break;

                                case "bitrate":
                                    {
                                        level = ELevel.bitrate;
                                    }
                                    break;

                                case "stream_standard":
                                    {
                                        level = ELevel.stream_standart;
                                    }
                                    break;
                                case "list":
                                    {
                                        // A list element matters only inside stream_standard,
                                        // where it opens the list of allowed standards. Elsewhere
                                        // it is ignored.
                                        if (level == ELevel.stream_standart)
                                        {
                                            level = ELevel.stream_standart_list;
                                        }
                                    }
                                    break;
                                case "value":
                                    {
                                        // A value element holds the current setting of the section
                                        // it is in. Timeshift text is whole hours, so "3" becomes
                                        // a three-hour TimeSpan.
                                        switch (level)
                                        {
                                            case ELevel.timeshift:
                                                {
                                                    result.m_TimeZone = TimeSpan.FromHours(MyStrings.SafeToInt(reader.ReadString()));
                                                }
                                                break;
                                            case ELevel.stream_server:
                                                {
                                                    result.m_SourceServer = reader.ReadString();
                                                }
                                                break;
                                            case ELevel.bitrate:
                                                {
                                                    result.m_Bitrate = MyStrings.SafeToInt(reader.ReadString());
                                                }
                                                break;
                                            case ELevel.http_caching:
                                                {
                                                    result.m_HttpCaching = MyStrings.SafeToInt(reader.ReadString());
                                                }
                                                break;

                                            // Directly inside stream_standard, value is the id of
                                            // the selected standard; inside its list, it is the id
                                            // of the option currently being built.
                                            case ELevel.stream_standart:
                                                {
                                                    result.m_StreamStandartID = reader.ReadString();
                                                }
                                                break;
                                            case ELevel.stream_standart_list:
                                                {
                                                    streams.ID = reader.ReadString();
                                                }
                                                break;
                                        }
                                    }
                                    break;
                                case "val":
                                    {
                                        // A val and a title together describe one bitrate option.
                                        // Its ID is the decimal text of the parsed value, so a val
                                        // of 1500 gives the ID "1500".
                                        if (level == ELevel.bitrate)
                                        {
                                            br.m_Value = MyStrings.SafeToInt(reader.ReadString());
                                            br.ID = br.m_Value.ToString();
                                        }
                                    }
                                    break;
                                case "title":
                                    {
                                        if (level == ELevel.bitrate)
                                        {
                                            br.Caption = reader.ReadString();
                                        }
                                        else if (level == ELevel.stream_standart_list)
                                        {
                                            streams.Caption = reader.ReadString();
                                        }
                                    }
                                    break;
                                case "item":
                                    {
                                        // Timeshift and http_caching items carry their allowed
                                        // value as text and are added at once. A stream_server
                                        // item instead opens a nested level, so its ip and descr
                                        // children fill ss.
                                        switch (level)
                                        {
                                            case ELevel.timeshift:
                                                {
                                                    result.m_TimeZoneValues.Add(TimeSpan.FromHours(MyStrings.SafeToInt(reader.ReadString())));
                                                }
                                                break;
                                            case ELevel.stream_server:
                                                {
                                                    level = ELevel.stream_server_item;
                                                }
                                                break;
                                            case ELevel.http_caching:
                                                {
                                                    result.m_HttpCachingValues.Add(MyStrings.SafeToInt(reader.ReadString()));
                                                }
                                                break;
                                        }
                                    }
                                    break;
                                case "ip":
                                    {
                                        // ip and descr are read only inside a stream server item,
                                        // so elements with the same names elsewhere are skipped.
                                        if (level == ELevel.stream_server_item)
                                        {
                                            ss.Addr = reader.ReadString();
                                        }
                                    }
                                    break;
                                case "descr":
                                    {
                                        if (level == ELevel.stream_server_item)
                                        {
                                            ss.Caption = reader.ReadString();
                                        }
                                    }
                                    break;

                            }
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        {
                            // Closing a section tag resets the level to none, so stray elements
                            // between sections change nothing.
                            switch (CfgString.ToLower(reader.Name))
                            {
                                case "bitrate":
                                case "http_caching":
                                case "stream_server":
                                case "timeshift":
                                case "stream_standard":
                                    {
                                        level = ELevel.none;
                                    }
                                    break;
                                case "list":
                                    {
                                        // Closing the list returns to the stream_standard level,
                                        // so a later value element sets the selected standard
                                        // again rather than an option.
                                        if (level == ELevel.stream_standart_list)
                                            level = ELevel.stream_standart;
                                    }
                                    break;
                                case "item":
                                    {
                                        switch (level)
                                        {
                                            case ELevel.stream_server_item:
                                                {
                                                    // Stream server items are added when they close even
                                                    // if ip or descr was missing. The level stays at the
                                                    // item level for the next sibling item.
                                                    result.m_SourceServerValues.Add(ss);
                                                    ss = new SessionSettings.SourceServer();
                                                }
                                                break;
                                            case ELevel.bitrate:
                                                {
                                                    // A bitrate or standard item that closes without an
                                                    // id is not added. Its scratch object is kept, so
                                                    // any caption it collected carries over into the
                                                    // next item.
                                                    if (!string.IsNullOrEmpty(br.ID))
                                                    {
                                                        result.m_Bitrates.Add(br);
                                                        br = new SessionSettings.Bitrate();
                                                    }
                                                }
                                                break;
                                            case ELevel.stream_standart_list:
                                                {
                                                    if (!string.IsNullOrEmpty(streams.ID))
                                                    {
                                                        result.m_StreamStandarts.Add(streams);
                                                        streams = new SessionSettings.StreamStandart();
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    break;

                            }
                        }
                        break;
                }

            }
            return result;
        }

        /// <summary>
        /// stream_server_item and stream_standart_list are nested levels, entered from
        /// stream_server and stream_standart respectively.
        /// </summary>
        private enum ELevel { none, timeshift, http_caching, stream_server, stream_server_item, stream_standart, stream_standart_list, bitrate };
    }
}
