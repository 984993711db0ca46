/*
 * Loads Sovok session settings in two requests made by one command object. The first pass asks
 * /settings for the current streamer, time zone and buffer and fills their choice lists.
 * ApplyResult then sets repeat, and _Step makes MakeUrl and ParseText switch to /streamers, whose
 * items become the source server choices. The streamers pass adds to the object built by the first
 * pass, so the two requests must run in this order. Only the second pass hands the finished
 * settings to ApplyResultIfNeed.
 */
using System;
using System.Xml;
using System.IO;

using BaseTypes;
using Tools;
using Providers.OTTBase;

namespace Providers.SovokTV.API
{
    class GetSettingsCommand : OTTBase.GetSettingsBaseCommand
    {
        /// <summary>
        /// 0 while fetching /settings and 1 while fetching /streamers; only ApplyResult moves it
        /// forward, and only after a parse that did not return null.
        /// </summary>
        int _Step = 0;

        /// <summary>
        /// Settings object shared by both passes; the streamers pass fails if the settings pass
        /// left it null.
        /// </summary>
        SessionSettings _SessionSettings = null;

        internal GetSettingsCommand(SovokTvApiManager api, OTTBaseProvider.OnReceiveSettinsEventHandler proc)
            : base(api, proc)
        {
        }

        protected override string MakeUrl()
        {
            if (_Step == 0)
            {
                return string.Format(@"{0}/settings?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
            }
            else
            {
                return string.Format(@"{0}/streamers?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
            }
        }

        /// <summary>
        /// A null parse result returns false with repeat false and leaves _Step unchanged, so a
        /// failed first pass never goes on to the streamers request.
        /// </summary>
        public override bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;

            SessionSettings ss = ApplyResultHelper(text);

            if (null == ss)
                return false;

            if (_Step == 0)
            {
                _Step = 1;
                repeat = true;
            }
            else
            {
                repeat = false;
                ApplyResultIfNeed(ss);
            }
            return true;
        }


        /// <summary>
        /// Any exception from reading or parsing is caught and becomes a null result with a fixed
        /// error text and a log line.
        /// </summary>
        protected override SessionSettings ParseText(string text, out string err)
        {
            err = "";
            try
            {
                using (StringReader stringReader = new System.IO.StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(stringReader))
                {
                    if (_Step == 0)
                    {
                        _SessionSettings = Settings_ParseSettingsXml(reader, out err, (SovokTvApiManager)this.ApiManagerBase, ApiManagerBase.m_SessionSettings);
                    }
                    else
                    {
                        _SessionSettings = Streamers_ParseSettingsXml(reader, out err, (SovokTvApiManager)this.ApiManagerBase, ApiManagerBase.m_SessionSettings);
                    }
                }
            }
            catch
            {
                _SessionSettings = null;
                err = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in GetUrlCommand Xml parser");
            }
            return _SessionSettings;
        }


        /// <summary>
        /// When the manager already holds a settings object, that object is changed in place, so
        /// anyone holding it sees the cleared and refilled lists. An error element returns null at
        /// once, and the lists stay cleared.
        /// </summary>
        internal SessionSettings Settings_ParseSettingsXml(XmlReader reader, out string err, SovokTvApiManager m, SessionSettings oldSettings)
        {
            err = "";
            _SessionSettings = (oldSettings == null ? new SessionSettings() : oldSettings);
            _SessionSettings.m_HttpCachingValues.Clear();
            _SessionSettings.m_TimeZoneValues.Clear();
            _SessionSettings.m_SourceServerValues.Clear();

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (CfgString.ToLower(reader.Name))
                        {
                            case "error":
                                err = m.ErrorXmlHelper(reader);
                                return null;
                            case "streamer":
                                _SessionSettings.m_SourceServer = reader.ReadString().Trim();
                                break;
                            case "timezone":
                                // The value is in whole hours, so "3" becomes a three-hour offset.
                                // The choice list is filled with every whole hour from -12 to +14,
                                // which is 27 entries.
                                _SessionSettings.m_TimeZone = TimeSpan.FromHours(MyStrings.SafeToInt(reader.ReadString().Trim()));
                                for (int i = -12; i <= 14; ++i)
                                    _SessionSettings.m_TimeZoneValues.Add(TimeSpan.FromHours(i));
                                break;
                            case "buffer":
                                _SessionSettings.m_HttpCaching = MyStrings.SafeToInt(reader.ReadString().Trim());
                                // The buffer choices run from 1000 to 20000 in steps of 1000,
                                // which is 20 entries; a second buffer element in the same reply
                                // adds them again.
                                for( int i=1; i<=20;++i)
                                    _SessionSettings.m_HttpCachingValues.Add(i*1000);
                                break;
                        }
                        break;
                }
            }
            return _SessionSettings;
        }

        internal SessionSettings Streamers_ParseSettingsXml(XmlReader reader, out string err, SovokTvApiManager m, SessionSettings oldSettings)
        {
            // err is preset so that a missing first-pass object returns null together with this
            // message; otherwise servers are appended to that object.
            err = "!SessionSettings";
            if (_SessionSettings == null)
                return _SessionSettings;
            err = "";
            SessionSettings.SourceServer ss = new SessionSettings.SourceServer();

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (CfgString.ToLower(reader.Name))
                        {
                            case "error":
                                err = m.ErrorXmlHelper(reader);
                                return null;
                            // Name and id are gathered into one SourceServer until its closing
                            // item tag, and the id is also used as the address.
                            case "name":
                                ss.Caption = reader.ReadString();
                                break;
                            case "id":
                                ss.ID = reader.ReadString();
                                ss.Addr = ss.ID;
                                break;
                        }
                        break;
                    // Each closing item tag commits the gathered entry and starts a new one. For
                    // <item><name>A</name><id>7</id></item>, one server is added with caption A
                    // and with ID and address 7.
                    case XmlNodeType.EndElement:
                        switch (CfgString.ToLower(reader.Name))
                        {
                            case "item":
                                _SessionSettings.m_SourceServerValues.Add(ss);
                                ss = new SessionSettings.SourceServer();
                                break;
                        }
                        break;
                }
            }
            return _SessionSettings;
        }
    }
}
