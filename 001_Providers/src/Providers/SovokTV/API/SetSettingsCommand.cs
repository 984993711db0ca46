/*
 * Sends changed Sovok settings to /settings_set in one request. The constructor compares the
 * requested settings with the manager's current ones and reports through needUdate whether any
 * differ. MakeUrl puts only the differing values into the query. ParseResult returns the server's
 * error text, or null if there is none.
 */
using System;
using System.Xml;
using Tools;
using BaseTypes;
using Providers.OTTBase;



namespace Providers.SovokTV.API
{
    class SetSettingsCommand : OTTBase.SetSettingsBaseCommand
    {
        private SessionSettings _ss;

        internal SetSettingsCommand(OTTBase.ApiManagerBase api, SessionSettings ss, out bool needUdate, bool bUpdateListAfterSettings)
            : base(api, ss, bUpdateListAfterSettings)
        {
            _ss = ss;
            // A difference in any one of source server, buffer, bitrate or time zone is enough to
            // report that an update is needed.
            needUdate = ApiManagerBase.m_SessionSettings.CurrentSourceServer.ID != _ss.m_SourceServer 
                   || ApiManagerBase.m_SessionSettings.m_HttpCaching != _ss.m_HttpCaching
                   || ApiManagerBase.m_SessionSettings.m_Bitrate != _ss.m_Bitrate
                   || ApiManagerBase.m_SessionSettings.m_TimeZone != _ss.m_TimeZone
                   ;
        }

        protected override string MakeUrl()
        {
            string query = "";
            // Parameters are joined with & only after the first one, so the query never starts
            // with a separator.
            if (ApiManagerBase.m_SessionSettings.m_SourceServer != _ss.m_SourceServer)
            {
                query = "streamer=" + _ss.m_SourceServer;
            }
            if (ApiManagerBase.m_SessionSettings.m_HttpCaching != _ss.m_HttpCaching)
            {
                if (query != "")
                {
                    query += "&";
                }
                query += "buffer=" + _ss.m_HttpCaching.ToString();
            }
            if (ApiManagerBase.m_SessionSettings.m_TimeZone != _ss.m_TimeZone)
            {
                if (query != "")
                {
                    query += "&";
                }
                // Only whole hours are sent: 3 gives "+03:00", -5 gives "-05:00" and 0 gives
                // "00:00". Every + in the query built so far then becomes %2b, so the server does
                // not read it as a space.
                int h = _ss.m_TimeZone.Hours;
                query += "timezone=" + string.Format("{0}{1:d2}:00",(h>0?"+":""),h);
                query = query.Replace("+", "%2b");
            }
            string url = string.Format(@"{0}/settings_set?{1}={2}&query=set_settings&{3}", 
                ApiManagerBase.GetProviderType().ApiServerUrl, 
                ApiManagerBase.m_Session2.m_SidName,
                ApiManagerBase.m_Session2.m_SID,
                query);
            return url;
        }

        /// <summary>
        /// Returns null when the reply has no error element. If there are several, the text of the
        /// last one wins, and a parser exception yields a fixed crash message.
        /// </summary>
        protected override string ParseResult(string text)
        {
            string err = null;
            try
            {
                using (System.IO.StringReader stringReader = new System.IO.StringReader(text))
                using (System.Xml.XmlReader reader = MyFileFunctions.CreateXmlReader(stringReader))
                {
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            switch (CfgString.ToLower(reader.Name))
                            {
                                case "error":
                                    err = ((Providers.SovokTV.SovokTvApiManager)ApiManagerBase).ErrorXmlHelper(reader);
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
                err = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in SetSettingsCommand Xml parser");
            }
            return err;
        }
    }
}
